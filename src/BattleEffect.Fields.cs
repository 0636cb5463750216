/*
 * Declares the instance state of BattleEffect and sets all of it through field initializers, with
 * no methods in this part. The state is mostly fixed-size per-slot arrays, many of them 20 long
 * and others 2, 3, 5, 6, 7, 8, 10, 11 or 100 long, alongside 16-entry Color32 palettes, integer
 * and string lookup tables, and helper objects such as faders, shakers, move managers and queues.
 * C# instance field initializers cannot read other instance fields, so each value here stands
 * alone; the only outside value read is the statically accessed EffectData.ZERO_VECTOR. Arrays are
 * allocated at their final length, so any index at or past that length throws
 * IndexOutOfRangeException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PrivaRia;

public partial class BattleEffect
{
	/// <summary>
	/// Vector2 is a struct, so this field and every other Vector2 field here holds its own
	/// coordinates; assigning it elsewhere copies the values rather than sharing them.
	/// </summary>
	private Vector2 skillServantPos = Vector2.zero;
	/// <summary>
	/// Sixteen entries. Index 0 is fully transparent (alpha 0), index 2 is opaque grey (64, 64,
	/// 64), and every other index is opaque black.
	/// </summary>
	private Color32[] skillServantDefaultPalette = new Color32[]
	{
		new Color32(0, 0, 0, 0),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(64, 64, 64, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue),
		new Color32(0, 0, 0, byte.MaxValue)
	};
	/// <summary>
	/// Same 16-entry layout as skillServantDefaultPalette, but indices 1 to 15 are all black at
	/// alpha 192, with no grey at index 2. Only index 0 stays fully transparent.
	/// </summary>
	private Color32[] skillServantStartPalette = new Color32[]
	{
		new Color32(0, 0, 0, 0),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192),
		new Color32(0, 0, 0, 192)
	};
	/// <summary>
	/// Being readonly, the field cannot be reassigned after construction, and reading a struct
	/// field yields a copy, so the offset (13, -13) stays fixed for the instance.
	/// </summary>
	public readonly Vector2 SEPARATED_SUPPORT_ARROW_OFS = new Vector2(13f, -13f);
	/// <summary>
	/// m_shadow_tex, m_is_shadow_draw_flag and m_shadow_tex_color all have 20 slots. Textures start
	/// null, flags start false and colors start at the default Color, so a slot holds nothing
	/// usable until it is written.
	/// </summary>
	private Texture2D[] m_shadow_tex = new Texture2D[20];
	private bool[] m_is_shadow_draw_flag = new bool[20];
	private Color[] m_shadow_tex_color = new Color[20];
	/// <summary>
	/// Integer offset of -70, fixed after construction.
	/// </summary>
	public readonly int STATUS_WINDOW_OFFSET_Y = -70;
	/// <summary>
	/// Both command lists start empty and are public, so any holder of the instance can add to or
	/// clear them directly.
	/// </summary>
	public List<string> m_cmds = new List<string>();
	public List<string> m_cmds_arg = new List<string>();
	/// <summary>
	/// Only the 20-slot array is allocated here; no BattleEffectEvangelion constructor runs for its
	/// elements. The same holds for the five ArrowStorm slots below.
	/// </summary>
	private BattleEffect.BattleEffectEvangelion[] bee = new BattleEffect.BattleEffectEvangelion[20];
	private ArrowStorm[] arrowstormEffect = new ArrowStorm[5];
	/// <summary>
	/// A non-generic Hashtable types its keys and values as object, so readers must cast. Its
	/// indexer returns null for a missing key instead of throwing.
	/// </summary>
	private Hashtable m_resist_effect_path = new Hashtable();
	private List<int> m_raster_target_idx_list = new List<int>();
	/// <summary>
	/// 16 rows of 16 Color32 each, read as palroll[row][entry], and every row has entry 0 fully
	/// transparent. Many rows are symmetric ramps. For example, row 0 holds 220 at entries 1 to 3,
	/// falls by 30 per entry to 40 at entry 9, then climbs back by 30 to 220 at entry 15. Rows 10
	/// and 11 hold the same values as dokuPalette and sekikaPalette, and rows 11 to 13 also have
	/// entry 3 transparent.
	/// </summary>
	private Color32[][] palroll = new Color32[][]
	{
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(220, 220, 220, byte.MaxValue),
			new Color32(220, 220, 220, byte.MaxValue),
			new Color32(220, 220, 220, byte.MaxValue),
			new Color32(190, 190, 190, byte.MaxValue),
			new Color32(160, 160, 160, byte.MaxValue),
			new Color32(130, 130, 130, byte.MaxValue),
			new Color32(100, 100, 100, byte.MaxValue),
			new Color32(70, 70, 70, byte.MaxValue),
			new Color32(40, 40, 40, byte.MaxValue),
			new Color32(70, 70, 70, byte.MaxValue),
			new Color32(100, 100, 100, byte.MaxValue),
			new Color32(130, 130, 130, byte.MaxValue),
			new Color32(160, 160, 160, byte.MaxValue),
			new Color32(190, 190, 190, byte.MaxValue),
			new Color32(220, 220, 220, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(30, 30, 30, byte.MaxValue),
			new Color32(150, 150, 150, byte.MaxValue),
			new Color32(150, 150, 150, byte.MaxValue),
			new Color32(50, 50, 50, byte.MaxValue),
			new Color32(70, 70, 70, byte.MaxValue),
			new Color32(90, 90, 90, byte.MaxValue),
			new Color32(110, 110, 110, byte.MaxValue),
			new Color32(130, 130, 130, byte.MaxValue),
			new Color32(150, 150, 150, byte.MaxValue),
			new Color32(130, 130, 130, byte.MaxValue),
			new Color32(110, 110, 110, byte.MaxValue),
			new Color32(90, 90, 90, byte.MaxValue),
			new Color32(70, 70, 70, byte.MaxValue),
			new Color32(50, 50, 50, byte.MaxValue),
			new Color32(30, 30, 30, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(byte.MaxValue, 45, 45, byte.MaxValue),
			new Color32(byte.MaxValue, 45, 45, byte.MaxValue),
			new Color32(byte.MaxValue, 45, 45, byte.MaxValue),
			new Color32(225, 45, 45, byte.MaxValue),
			new Color32(195, 45, 45, byte.MaxValue),
			new Color32(165, 45, 45, byte.MaxValue),
			new Color32(135, 45, 45, byte.MaxValue),
			new Color32(105, 45, 45, byte.MaxValue),
			new Color32(75, 45, 45, byte.MaxValue),
			new Color32(105, 45, 45, byte.MaxValue),
			new Color32(135, 45, 45, byte.MaxValue),
			new Color32(165, 45, 45, byte.MaxValue),
			new Color32(195, 45, 45, byte.MaxValue),
			new Color32(225, 45, 45, byte.MaxValue),
			new Color32(byte.MaxValue, 45, 45, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(0, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(0, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(0, 225, 225, byte.MaxValue),
			new Color32(0, 195, 195, byte.MaxValue),
			new Color32(0, 165, 165, byte.MaxValue),
			new Color32(0, 135, 135, byte.MaxValue),
			new Color32(0, 135, 135, byte.MaxValue),
			new Color32(0, 105, 105, byte.MaxValue),
			new Color32(0, 75, 75, byte.MaxValue),
			new Color32(0, 105, 105, byte.MaxValue),
			new Color32(0, 135, 135, byte.MaxValue),
			new Color32(0, 165, 165, byte.MaxValue),
			new Color32(0, 195, 195, byte.MaxValue),
			new Color32(0, 225, 225, byte.MaxValue),
			new Color32(0, byte.MaxValue, byte.MaxValue, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(byte.MaxValue, 125, 0, byte.MaxValue),
			new Color32(byte.MaxValue, 125, 0, byte.MaxValue),
			new Color32(byte.MaxValue, 125, 0, byte.MaxValue),
			new Color32(225, 110, 0, byte.MaxValue),
			new Color32(195, 95, 0, byte.MaxValue),
			new Color32(165, 80, 0, byte.MaxValue),
			new Color32(135, 65, 0, byte.MaxValue),
			new Color32(105, 50, 0, byte.MaxValue),
			new Color32(75, 35, 0, byte.MaxValue),
			new Color32(105, 50, 0, byte.MaxValue),
			new Color32(135, 65, 0, byte.MaxValue),
			new Color32(165, 80, 0, byte.MaxValue),
			new Color32(195, 95, 0, byte.MaxValue),
			new Color32(225, 110, 0, byte.MaxValue),
			new Color32(byte.MaxValue, 125, 0, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue),
			new Color32(225, 225, 0, byte.MaxValue),
			new Color32(195, 195, 0, byte.MaxValue),
			new Color32(165, 165, 0, byte.MaxValue),
			new Color32(135, 135, 0, byte.MaxValue),
			new Color32(105, 105, 0, byte.MaxValue),
			new Color32(75, 75, 0, byte.MaxValue),
			new Color32(105, 105, 0, byte.MaxValue),
			new Color32(135, 135, 0, byte.MaxValue),
			new Color32(165, 165, 0, byte.MaxValue),
			new Color32(195, 195, 0, byte.MaxValue),
			new Color32(225, 225, 0, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(0, byte.MaxValue, 0, byte.MaxValue),
			new Color32(0, byte.MaxValue, 0, byte.MaxValue),
			new Color32(0, byte.MaxValue, 0, byte.MaxValue),
			new Color32(0, 225, 0, byte.MaxValue),
			new Color32(0, 195, 0, byte.MaxValue),
			new Color32(0, 165, 0, byte.MaxValue),
			new Color32(0, 135, 0, byte.MaxValue),
			new Color32(0, 105, 0, byte.MaxValue),
			new Color32(0, 75, 0, byte.MaxValue),
			new Color32(0, 105, 0, byte.MaxValue),
			new Color32(0, 135, 0, byte.MaxValue),
			new Color32(0, 165, 0, byte.MaxValue),
			new Color32(0, 195, 0, byte.MaxValue),
			new Color32(0, 225, 0, byte.MaxValue),
			new Color32(0, byte.MaxValue, 0, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(byte.MaxValue, 0, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, 0, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, 0, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, 0, byte.MaxValue, byte.MaxValue),
			new Color32(195, 0, 195, byte.MaxValue),
			new Color32(165, 0, 165, byte.MaxValue),
			new Color32(135, 0, 135, byte.MaxValue),
			new Color32(105, 0, 105, byte.MaxValue),
			new Color32(75, 0, 75, byte.MaxValue),
			new Color32(105, 0, 105, byte.MaxValue),
			new Color32(135, 0, 135, byte.MaxValue),
			new Color32(165, 0, 165, byte.MaxValue),
			new Color32(195, 0, 195, byte.MaxValue),
			new Color32(byte.MaxValue, 0, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, 0, byte.MaxValue, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(64, 64, 64, byte.MaxValue),
			new Color32(0, 0, 153, byte.MaxValue),
			new Color32(153, 204, byte.MaxValue, byte.MaxValue),
			new Color32(102, 102, 204, byte.MaxValue),
			new Color32(0, 51, 153, byte.MaxValue),
			new Color32(0, 0, 153, byte.MaxValue),
			new Color32(0, 0, 153, byte.MaxValue),
			new Color32(0, 0, 153, byte.MaxValue),
			new Color32(0, 0, 153, byte.MaxValue),
			new Color32(0, 0, 153, byte.MaxValue),
			new Color32(0, 0, 153, byte.MaxValue),
			new Color32(0, 0, 153, byte.MaxValue),
			new Color32(0, 51, 153, byte.MaxValue),
			new Color32(102, 102, 204, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(64, 64, 64, byte.MaxValue),
			new Color32(204, 204, 51, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, 102, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue),
			new Color32(204, 204, 51, byte.MaxValue),
			new Color32(204, 204, 51, byte.MaxValue),
			new Color32(204, 204, 51, byte.MaxValue),
			new Color32(204, 204, 51, byte.MaxValue),
			new Color32(204, 204, 51, byte.MaxValue),
			new Color32(204, 204, 51, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(204, 153, 204, byte.MaxValue),
			new Color32(204, 102, 204, byte.MaxValue),
			new Color32(153, 102, 153, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(51, 51, 51, byte.MaxValue),
			new Color32(0, 0, 0, 0),
			new Color32(153, 153, 153, byte.MaxValue),
			new Color32(102, 102, 102, byte.MaxValue),
			new Color32(102, 102, 102, byte.MaxValue),
			new Color32(80, 80, 80, byte.MaxValue),
			new Color32(64, 64, 64, byte.MaxValue),
			new Color32(80, 80, 80, byte.MaxValue),
			new Color32(102, 102, 102, byte.MaxValue),
			new Color32(153, 153, 153, byte.MaxValue),
			new Color32(153, 153, 153, byte.MaxValue),
			new Color32(153, 153, 153, byte.MaxValue),
			new Color32(153, 153, 153, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(51, 51, 51, byte.MaxValue),
			new Color32(0, 0, 0, 0),
			new Color32(30, 144, byte.MaxValue, byte.MaxValue),
			new Color32(65, 105, byte.MaxValue, byte.MaxValue),
			new Color32(53, 0, byte.MaxValue, byte.MaxValue),
			new Color32(0, 0, 153, byte.MaxValue),
			new Color32(0, 0, 153, byte.MaxValue),
			new Color32(0, 0, 153, byte.MaxValue),
			new Color32(75, 0, 130, byte.MaxValue),
			new Color32(75, 0, 130, byte.MaxValue),
			new Color32(128, 0, 128, byte.MaxValue),
			new Color32(128, 0, 128, byte.MaxValue),
			new Color32(128, 0, 128, byte.MaxValue),
			new Color32(128, 0, 128, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(51, 51, 51, byte.MaxValue),
			new Color32(0, 0, 0, 0),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
			new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(0, 0, 0, byte.MaxValue),
			new Color32(0, 0, 0, byte.MaxValue),
			new Color32(20, 20, 20, byte.MaxValue),
			new Color32(40, 40, 40, byte.MaxValue),
			new Color32(60, 60, 60, byte.MaxValue),
			new Color32(80, 80, 80, byte.MaxValue),
			new Color32(100, 100, 100, byte.MaxValue),
			new Color32(100, 100, 100, byte.MaxValue),
			new Color32(80, 80, 80, byte.MaxValue),
			new Color32(60, 60, 60, byte.MaxValue),
			new Color32(40, 40, 40, byte.MaxValue),
			new Color32(20, 20, 20, byte.MaxValue),
			new Color32(0, 0, 0, byte.MaxValue),
			new Color32(0, 0, 0, byte.MaxValue),
			new Color32(0, 0, 0, byte.MaxValue)
		},
		new Color32[]
		{
			new Color32(0, 0, 0, 0),
			new Color32(195, 0, 195, byte.MaxValue),
			new Color32(66, 0, 66, byte.MaxValue),
			new Color32(148, 0, 148, byte.MaxValue),
			new Color32(123, 0, 123, byte.MaxValue),
			new Color32(99, 0, 99, byte.MaxValue),
			new Color32(82, 0, 82, byte.MaxValue),
			new Color32(66, 0, 66, byte.MaxValue),
			new Color32(49, 0, 49, byte.MaxValue),
			new Color32(49, 0, 49, byte.MaxValue),
			new Color32(66, 0, 66, byte.MaxValue),
			new Color32(82, 0, 82, byte.MaxValue),
			new Color32(99, 0, 99, byte.MaxValue),
			new Color32(123, 0, 123, byte.MaxValue),
			new Color32(148, 0, 148, byte.MaxValue),
			new Color32(173, 0, 173, byte.MaxValue)
		}
	};
	/// <summary>
	/// m_btl_fader and hikarinotubasa_fader each get their own BattleFader at construction.
	/// m_crimson_fader, by contrast, only allocates three slots and constructs none of them.
	/// </summary>
	public BattleEffect.BattleFader m_btl_fader = new BattleEffect.BattleFader();
	private BattleEffect.BattleFader hikarinotubasa_fader = new BattleEffect.BattleFader();
	private BattleEffect.BattleFader[] m_crimson_fader = new BattleEffect.BattleFader[3];
	private List<Character> m_debug_party_ch = new List<Character>();
	private List<BattleAction> m_cmd_task = new List<BattleAction>();
	/// <summary>
	/// Eight PROV_POSITION values built from integer pairs, with the last one being (0, 0). The
	/// field is public and not readonly, so other code can replace the array or its elements.
	/// </summary>
	public BattleEffect.PROV_POSITION[] partypos_org = new BattleEffect.PROV_POSITION[]
	{
		new BattleEffect.PROV_POSITION(31, 17),
		new BattleEffect.PROV_POSITION(23, 13),
		new BattleEffect.PROV_POSITION(23, 21),
		new BattleEffect.PROV_POSITION(25, 9),
		new BattleEffect.PROV_POSITION(25, 25),
		new BattleEffect.PROV_POSITION(2, 10),
		new BattleEffect.PROV_POSITION(3, 16),
		new BattleEffect.PROV_POSITION(0, 0)
	};
	/// <summary>
	/// partypos has 20 slots against the 8 in partypos_org, and none of its elements are built from
	/// values here.
	/// </summary>
	public BattleEffect.PROV_POSITION[] partypos = new BattleEffect.PROV_POSITION[20];
	/// <summary>
	/// Twenty positions, all starting at (0, 0).
	/// </summary>
	public Vector2[] m_position = new Vector2[20];
	/// <summary>
	/// Twenty entries, each set to 6, which matches the length of the other 20-slot per-character
	/// arrays.
	/// </summary>
	public int[] m_shape = new int[]
	{
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6,
		6
	};
	/// <summary>
	/// These five public arrays each have 20 slots; the int slots start at 0 and the bool slots
	/// start at false.
	/// </summary>
	public int[] m_characters_health = new int[20];
	public bool[] m_acted = new bool[20];
	public bool[] m_isDefence = new bool[20];
	public bool[] m_isDefenceForm = new bool[20];
	public bool[] m_isSpell = new bool[20];
	private List<int> survival_no = new List<int>();
	/// <summary>
	/// Eight counters, all starting at 0.
	/// </summary>
	private int[] appear_chmv_cnt = new int[8];
	/// <summary>
	/// raster_param_x and raster_param_y hold five Vector4 each, with every component zero until
	/// assigned.
	/// </summary>
	public Vector4[] raster_param_x = new Vector4[5];
	public Vector4[] raster_param_y = new Vector4[5];
	/// <summary>
	/// Starts as the literal "なし" rather than empty or null, so string.IsNullOrEmpty returns false
	/// for the initial value.
	/// </summary>
	public string current_chisou_name = "なし";
	/// <summary>
	/// All five slots start at -1 rather than 0, so a 0 written later can be told apart from the
	/// initial state.
	/// </summary>
	private int[] saveSeMain = new int[]
	{
		-1,
		-1,
		-1,
		-1,
		-1
	};
	/// <summary>
	/// Mirrors saveSeMain: five slots, each starting at -1.
	/// </summary>
	private int[] saveSeSub = new int[]
	{
		-1,
		-1,
		-1,
		-1,
		-1
	};
	/// <summary>
	/// Eleven slots here against ten in mons_shippo_count and mons_taiotoshi_count, so index 10 is
	/// valid only in this array.
	/// </summary>
	private int[] mons_one_arrow_count = new int[11];
	private int[] mons_shippo_count = new int[10];
	private int[] mons_taiotoshi_count = new int[10];
	/// <summary>
	/// Three entries rising by 2 (3, 5, 7). Despite the upper-case name, the field is neither
	/// readonly nor const, and its values can be changed.
	/// </summary>
	private int[] MONS_INOCHINOMIZU_DROP_NUM = new int[]
	{
		3,
		5,
		7
	};
	private int[] alltgtse_count = new int[2];
	private int[] alltgtse_target_count = new int[2];
	/// <summary>
	/// Both hit indices start at -1, which no array index can equal, so they read as unset until
	/// assigned.
	/// </summary>
	private int mondetarame_first_hit_index = -1;
	private int mondetarame_last_hit_index = -1;
	/// <summary>
	/// Holds (244, 108) from construction. It is not readonly, so it can still be reassigned.
	/// </summary>
	private Vector2 GLIDER_SPIKE_TOP_POSITION = new Vector2(244f, 108f);
	private int[] dmgnahatoinner_frame_count = new int[10];
	/// <summary>
	/// shake_frame_count and shake_init_position both have 20 slots, counters at 0 and positions at
	/// (0, 0).
	/// </summary>
	private int[] shake_frame_count = new int[20];
	private Vector2[] shake_init_position = new Vector2[20];
	/// <summary>
	/// jinryuumaione_sequence_count, jinryuumaione_sequence and jinryuumai_motions all have five
	/// slots, and no element constructors run here.
	/// </summary>
	private int[] jinryuumaione_sequence_count = new int[5];
	private BattleEffect.JinryuumaiSequence[] jinryuumaione_sequence = new BattleEffect.JinryuumaiSequence[5];
	private BattleEffect.JinryuumaiMotion[] jinryuumai_motions = new BattleEffect.JinryuumaiMotion[5];
	/// <summary>
	/// Both kioku palettes have the same 16-entry length as the other palettes, but every entry is
	/// the default Color32 (all channels 0) until filled.
	/// </summary>
	private Color32[] palette_kioku_dpalsekika = new Color32[16];
	private Color32[] palette_kioku_palsekika = new Color32[16];
	/// <summary>
	/// Eight ids in ascending order: the run 107 to 109 and the run 251 to 255.
	/// </summary>
	private int[] cantMVCommandId = new int[]
	{
		107,
		108,
		109,
		251,
		252,
		253,
		254,
		255
	};
	/// <summary>
	/// Jagged table whose rows have lengths 0, 5 or 7. Some rows are empty, one row holds only 0,
	/// 1, 2, 4, 6, and every other row holds 0, 1, 2, 4, 6 followed by two consecutive values such
	/// as 94, 95. Reading a fixed position like [row][5] therefore needs a length check first. Rows
	/// are not ordered by their trailing pair; a row ending 288, 289 comes before one ending 85,
	/// 86.
	/// </summary>
	private int[][] gweinCoopNoneMoveFrame = new int[][]
	{
		new int[0],
		new int[0],
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			94,
			95
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			101,
			102
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			108,
			109
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			115,
			116
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			122,
			123
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			129,
			130
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			136,
			137
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			144,
			145
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			150,
			151
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			157,
			158
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			157,
			158
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			158,
			159
		},
		new int[0],
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			139,
			140
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			193,
			194
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			248,
			249
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			288,
			289
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			85,
			86
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			123,
			124
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			70,
			71
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			88,
			89
		},
		new int[0],
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			175,
			176
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			117,
			118
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			133,
			134
		},
		new int[0],
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			193,
			194
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			93,
			94
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			161,
			162
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			120,
			121
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			158,
			159
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			153,
			154
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			207,
			208
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			156,
			157
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			127,
			128
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			149,
			150
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			166,
			167
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			136,
			137
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			101,
			102
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			132,
			133
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			172,
			173
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			142,
			143
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			141,
			142
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			245,
			246
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			119,
			120
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			181,
			182
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			207,
			208
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			146,
			147
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			93,
			94
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			150,
			151
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			173,
			174
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			143,
			144
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			144,
			145
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			119,
			120
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			176,
			177
		},
		new int[0],
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			153,
			154
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			142,
			143
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			97,
			98
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			97,
			98
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			16,
			17
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			20,
			21
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			31,
			32
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			13,
			14
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			19,
			20
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			29,
			30
		},
		new int[]
		{
			0,
			1,
			2,
			4,
			6,
			32,
			33
		}
	};
	/// <summary>
	/// btlEff, wpnEff and hitEff each allocate 20 SSObject slots, and none of the elements are
	/// constructed here.
	/// </summary>
	private BattleEffect.SSObject[] btlEff = new BattleEffect.SSObject[20];
	private BattleEffect.SSObject[] wpnEff = new BattleEffect.SSObject[20];
	private BattleEffect.SSObject[] hitEff = new BattleEffect.SSObject[20];
	/// <summary>
	/// keepPositon and tgtDmgCounter have 20 slots each, starting at (0, 0) and 0.
	/// </summary>
	private Vector2[] keepPositon = new Vector2[20];
	private int[] tgtDmgCounter = new int[20];
	/// <summary>
	/// Four values in ascending order. As a plain int[], it is searched by scanning, not hashing.
	/// </summary>
	private int[] monEffChangePrioTbl = new int[]
	{
		58,
		87,
		89,
		113
	};
	/// <summary>
	/// Holds a single field name; more names are added by extending this initializer.
	/// </summary>
	private string[] exclusionFldNames = new string[]
	{
		"wt_btl_d19a"
	};
	/// <summary>
	/// Constructed once per instance here, like the other helper objects created with new in their
	/// initializers.
	/// </summary>
	private BattleEffect.BattleEffectBgFader btlEffBgFader = new BattleEffect.BattleEffectBgFader();
	private int[] tgtMikiriCount = new int[20];
	private float[] incX = new float[20];
	/// <summary>
	/// Six scapegoat arrays (start, end, current position, x and y increments, and the target
	/// counter in tgtscapegoatCounter) all have length 5.
	/// </summary>
	private Vector2[] scapegoatStartPos = new Vector2[5];
	private Vector2[] scapegoatEndPos = new Vector2[5];
	private Vector2[] scapegoatPos = new Vector2[5];
	private float[] scapegoatIncX = new float[5];
	private float[] scapegoatIncY = new float[5];
	private int[] tgtscapegoatCounter = new int[5];
	/// <summary>
	/// mulmonmvCounter, mulmonmvStartPos and mulmonmvEndPos all have length 10.
	/// </summary>
	private int[] mulmonmvCounter = new int[10];
	private Vector2[] mulmonmvStartPos = new Vector2[10];
	private Vector2[] mulmonmvEndPos = new Vector2[10];
	/// <summary>
	/// Color.white is (1, 1, 1, 1), so the starting tint is fully opaque.
	/// </summary>
	private Color texColor = Color.white;
	/// <summary>
	/// Eighteen names, most paired with a "calc" variant, such as mv/mvcalc and tgtmv/tgtmvcalc.
	/// For mveldead the variant is mvelcalcdead, with "calc" inside the name. Two entries add a
	/// prefix to tgtmv or tgtmvmonreverse: missonly_ and missandkaihitateonly_. As a string[], a
	/// lookup scans all 18 entries.
	/// </summary>
	private string[] SORT_TARGET_MOVE_COMMANDS = new string[]
	{
		"mv",
		"mvcalc",
		"dmgskullcrash",
		"dmgskullcrashcalc",
		"tgtmv",
		"missonly_tgtmv",
		"tgtmvcalc",
		"kouryuumv",
		"kouryuumvcalc",
		"mveldead",
		"mvelcalcdead",
		"bunshinmv",
		"bunshinmvcalc",
		"dmgnahato",
		"dmgnahatocalc",
		"missandkaihitateonly_tgtmvmonreverse",
		"tgtmvmonreverse",
		"tgtmvmonreversecalc"
	};
	/// <summary>
	/// Eight names forming four base/calc pairs: avaeldead/avaelcalcdead, avamv/avamvcalc,
	/// bunshinavamv/bunshinavamvcalc and dmgnahatoinner/dmgnahatoinnercalc. None of them appears in
	/// SORT_TARGET_MOVE_COMMANDS.
	/// </summary>
	private string[] SORT_TARGET_MOVE_COMMANDS_MULTI = new string[]
	{
		"avaeldead",
		"avaelcalcdead",
		"avamv",
		"avamvcalc",
		"bunshinavamv",
		"bunshinavamvcalc",
		"dmgnahatoinner",
		"dmgnahatoinnercalc"
	};
	/// <summary>
	/// Starts empty.
	/// </summary>
	private List<BattleEffect.SortCommandMulti> sortCommandMulti = new List<BattleEffect.SortCommandMulti>();
	/// <summary>
	/// tgt_spos, tgt_epos and tgtmv_count all have length 5.
	/// </summary>
	private Vector2[] tgt_spos = new Vector2[5];
	private Vector2[] tgt_epos = new Vector2[5];
	private int[] tgtmv_count = new int[5];
	/// <summary>
	/// Starts at 1, not 0.
	/// </summary>
	private int dir = 1;
	/// <summary>
	/// mulavaCount has 10 slots, while mul_eff_cnt, all_eff_s and all_eff_e have 20 each.
	/// </summary>
	private int[] mulavaCount = new int[10];
	private int[] mul_eff_cnt = new int[20];
	private Vector2[] all_eff_s = new Vector2[20];
	private Vector2[] all_eff_e = new Vector2[20];
	private int mvelDefaultCycle = 7;
	/// <summary>
	/// The down frames are 10, 28, 46, 62, and the up frames below are 20, 38, 56. Each up frame is
	/// 10 after the down frame at the same index. The down table has one extra entry (62), so any
	/// loop that pairs the two by index must stop the up lookup at index 2.
	/// </summary>
	private int[] mvelDeadlyPriorityDownFrame = new int[]
	{
		10,
		28,
		46,
		62
	};
	private int[] mvelDeadlyPriorityUpFrame = new int[]
	{
		20,
		38,
		56
	};
	/// <summary>
	/// These readonly floats are fixed once the instance exists. mvelavaelObitHeight (75) sits 25
	/// above mvelavaelObitHeightMin (50).
	/// </summary>
	private readonly float mvelavaelBunshinkenHeightMin = 30f;
	private readonly float mvelavaelObitHeight = 75f;
	private readonly float mvelavaelObitHeightMin = 50f;
	/// <summary>
	/// sld_th_count has 20 slots, and wd_cnt has 2.
	/// </summary>
	private int[] sld_th_count = new int[20];
	private int[] wd_cnt = new int[2];
	/// <summary>
	/// EffectData.ZERO_VECTOR is read when the instance is built. Because Vector2 is a struct,
	/// bunshinHeight and avaSpos each hold their own copy, and changing one affects neither the
	/// other nor the source.
	/// </summary>
	private Vector2 bunshinHeight = EffectData.ZERO_VECTOR;
	private Vector2 avaSpos = EffectData.ZERO_VECTOR;
	/// <summary>
	/// Seven positions, all starting at (0, 0).
	/// </summary>
	private Vector2[] ava_s = new Vector2[7];
	/// <summary>
	/// Integer frame value of 14.
	/// </summary>
	private int zanzouFrame = 14;
	/// <summary>
	/// Only 10 quake counters exist against 20 initial positions, so indices 10 to 19 are valid
	/// only in quake_init_positions.
	/// </summary>
	private int[] quake_cnt = new int[10];
	private Vector2[] quake_init_positions = new Vector2[20];
	private int[] mul_punch_cnt = new int[5];
	/// <summary>
	/// 100 slots, the largest array declared here, and none of the elements are constructed.
	/// </summary>
	private BattleEffect.SSObject[] multi_sso = new BattleEffect.SSObject[100];
	/// <summary>
	/// mul_mv_cnt has 10 slots, while mul_spos and mul_epos have 5 each.
	/// </summary>
	private int[] mul_mv_cnt = new int[10];
	private Vector2[] mul_spos = new Vector2[5];
	private Vector2[] mul_epos = new Vector2[5];
	/// <summary>
	/// Both member tables are ascending, and spell_fusion3_member is spell_fusion2_member with 0
	/// added in front.
	/// </summary>
	private int[] spell_fusion2_member = new int[]
	{
		3,
		4
	};
	private int[] spell_fusion3_member = new int[]
	{
		0,
		3,
		4
	};
	/// <summary>
	/// Integer shape value of 44, compared with the 6 that every m_shape slot starts with.
	/// </summary>
	private int genjituMirrorShape = 44;
	/// <summary>
	/// tgt_pos, start_pos, detarameCounter and detarameKeisuu have 20 slots each, while isInvert
	/// below has 10.
	/// </summary>
	private Vector2[] tgt_pos = new Vector2[20];
	private Vector2[] start_pos = new Vector2[20];
	private int[] detarameCounter = new int[20];
	private int[] detarameKeisuu = new int[20];
	private int[] isInvert = new int[10];
	private int[] nhMvCounter = new int[20];
	/// <summary>
	/// Integer index starting at 2.
	/// </summary>
	private int nhPlayEffectIdx = 2;
	/// <summary>
	/// Rectangular array accessed as p_a[i, j], with i from 0 to 2 and j from 0 to 5. It has the
	/// same 3 by 6 shape as the trish arrays.
	/// </summary>
	private Vector2[,] p_a = new Vector2[3, 6];
	/// <summary>
	/// Same values as jackYariMainAnimIdx, but a separate array, so changing one leaves the other
	/// as it is.
	/// </summary>
	private int[] formskillYariAnimIdx = new int[]
	{
		6,
		7,
		8
	};
	private int[] xkougekiCounter = new int[2];
	private int[] nabraFrameCounter = new int[3];
	private int[] jackYariMainAnimIdx = new int[]
	{
		6,
		7,
		8
	};
	/// <summary>
	/// Each entry is 10 more than the entry at the same index in jackYariMainAnimIdx: 6 to 16, 7 to
	/// 17 and 8 to 18.
	/// </summary>
	private int[] jackYariSubAnimIdx = new int[]
	{
		16,
		17,
		18
	};
	/// <summary>
	/// Three counters, the same length as the two jack animation index tables.
	/// </summary>
	private int[] jackFrameCounter = new int[3];
	/// <summary>
	/// Same values as palroll[10], but held in a separate array, so editing one does not change the
	/// other. Entries 1 to 5 and 9 to 15 are opaque white, and entries 6 to 8 hold (204, 153, 204),
	/// (204, 102, 204) and (153, 102, 153).
	/// </summary>
	private Color32[] dokuPalette = new Color32[]
	{
		new Color32(0, 0, 0, 0),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(204, 153, 204, byte.MaxValue),
		new Color32(204, 102, 204, byte.MaxValue),
		new Color32(153, 102, 153, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue)
	};
	/// <summary>
	/// Same values as palroll[11], again in a separate array. Entries 0 and 3 are transparent. From
	/// entry 4 the grey falls from 153 to 64 at entry 8, climbs back to 153, and ends white at
	/// entry 15.
	/// </summary>
	private Color32[] sekikaPalette = new Color32[]
	{
		new Color32(0, 0, 0, 0),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue),
		new Color32(51, 51, 51, byte.MaxValue),
		new Color32(0, 0, 0, 0),
		new Color32(153, 153, 153, byte.MaxValue),
		new Color32(102, 102, 102, byte.MaxValue),
		new Color32(102, 102, 102, byte.MaxValue),
		new Color32(80, 80, 80, byte.MaxValue),
		new Color32(64, 64, 64, byte.MaxValue),
		new Color32(80, 80, 80, byte.MaxValue),
		new Color32(102, 102, 102, byte.MaxValue),
		new Color32(153, 153, 153, byte.MaxValue),
		new Color32(153, 153, 153, byte.MaxValue),
		new Color32(153, 153, 153, byte.MaxValue),
		new Color32(153, 153, 153, byte.MaxValue),
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue)
	};
	/// <summary>
	/// avoidEffect and avoidChara have 20 slots each, and none are filled here.
	/// </summary>
	private BattleEffect.SSObject[] avoidEffect = new BattleEffect.SSObject[20];
	private Character[] avoidChara = new Character[20];
	/// <summary>
	/// An empty array rather than null, so its Length is 0 and a loop over it runs zero times
	/// without a null check. enemySkillFixedScaleTable, enemySkillVariableScaleTable and
	/// formSkillFixedScaleTable below are empty in the same way.
	/// </summary>
	private int[] pcSkillFixedScaleTable = new int[0];
	/// <summary>
	/// Two entries, 81 and 95.
	/// </summary>
	private int[] pcSkillVariableScaleTable = new int[]
	{
		81,
		95
	};
	private int[] enemySkillFixedScaleTable = new int[0];
	private int[] enemySkillVariableScaleTable = new int[0];
	private int[] formSkillFixedScaleTable = new int[0];
	/// <summary>
	/// Two consecutive entries, 21 and 22.
	/// </summary>
	private int[] formSkillVariableScaleTable = new int[]
	{
		21,
		22
	};
	/// <summary>
	/// trishEffect, trishCounter, trishStartPos and trishEndPos share the 3 by 6 rectangular shape.
	/// </summary>
	private BattleEffect.SSObject[,] trishEffect = new BattleEffect.SSObject[3, 6];
	private int[,] trishCounter = new int[3, 6];
	private Vector2[,] trishStartPos = new Vector2[3, 6];
	private Vector2[,] trishEndPos = new Vector2[3, 6];
	/// <summary>
	/// mondCounter, mondStartPos and mondEndPos have 20 slots each.
	/// </summary>
	private int[] mondCounter = new int[20];
	private Vector2[] mondStartPos = new Vector2[20];
	private Vector2[] mondEndPos = new Vector2[20];
	/// <summary>
	/// taiatariStartPos and taiatariEndPos have 20 slots each, and taiatariLength starts at (0, 0).
	/// </summary>
	private Vector2[] taiatariStartPos = new Vector2[20];
	private Vector2[] taiatariEndPos = new Vector2[20];
	private Vector2 taiatariLength = new Vector2(0f, 0f);
	/// <summary>
	/// shokusyuAdjustPosY is -50, and shokusyuOffset below is (5, -10).
	/// </summary>
	private float shokusyuAdjustPosY = -50f;
	private Vector2 shokusyuOffset = new Vector2(5f, -10f);
	/// <summary>
	/// shokusyuStartPos, shokusyuEndPos, addX, addY and pos all have eight slots.
	/// </summary>
	private Vector2[] shokusyuStartPos = new Vector2[8];
	private Vector2[] shokusyuEndPos = new Vector2[8];
	private float[] addX = new float[8];
	private float[] addY = new float[8];
	private Vector2[] pos = new Vector2[8];
	/// <summary>
	/// monLightConter, monLightStartPos and monLightEndPos have 20 slots each.
	/// </summary>
	private int[] monLightConter = new int[20];
	private Vector2[] monLightStartPos = new Vector2[20];
	private Vector2[] monLightEndPos = new Vector2[20];
	/// <summary>
	/// spDartCounter, spDartStartPos and spDartEndPos have 11 slots each.
	/// </summary>
	private int[] spDartCounter = new int[11];
	private Vector2[] spDartStartPos = new Vector2[11];
	private Vector2[] spDartEndPos = new Vector2[11];
	/// <summary>
	/// lifeStartPos, lifeDistance and oneLifeDistance all start at (0, 0).
	/// </summary>
	private Vector2 lifeStartPos = Vector2.zero;
	private Vector2 lifeDistance = Vector2.zero;
	private Vector2 oneLifeDistance = Vector2.zero;
	/// <summary>
	/// Jagged array with 20 outer slots, each null until a Color32[] is assigned. Reading
	/// copyPal[i][j] before that throws NullReferenceException.
	/// </summary>
	private Color32[][] copyPal = new Color32[20][];
	/// <summary>
	/// The six daikai arrays all have length 10.
	/// </summary>
	private int[] daikaiCounter = new int[10];
	private Vector2[] daikaiStartPos = new Vector2[10];
	private Vector2[] daikaiEndPos = new Vector2[10];
	private float[] daikaiAddX = new float[10];
	private float[] daikaiAddY = new float[10];
	private Vector2[] daikaiPos = new Vector2[10];
	/// <summary>
	/// twinMvCount, twinStarPos and twinEndPos have 20 slots each.
	/// </summary>
	private int[] twinMvCount = new int[20];
	private Vector2[] twinStarPos = new Vector2[20];
	private Vector2[] twinEndPos = new Vector2[20];
	private Vector2 shadowPos = Vector2.zero;
	/// <summary>
	/// Starts at -1, which no array index can equal.
	/// </summary>
	private int missatuCharaIdx = -1;
	/// <summary>
	/// Integer priority value of 2652.
	/// </summary>
	private int shadowPriority = 2652;
	private Vector2 shadowStartPos = Vector2.zero;
	private Vector2 shadowEndPos = Vector2.zero;
	private Vector2 chrUpStartPos = Vector2.zero;
	private Vector2 chrUpEndPos = Vector2.zero;
	/// <summary>
	/// Every servant array from here through servantHoleEndPos has length 6. servantShape starts
	/// with all zeros, unlike m_shape, which starts with all sixes.
	/// </summary>
	private Vector2[] servantShadowPos = new Vector2[6];
	private Vector2[] servantShadowStartPos = new Vector2[6];
	private Vector2[] servantShadowEndPos = new Vector2[6];
	private float[] servantShadowDepth = new float[6];
	private float[] servantOffX = new float[6];
	private float[] servantOffY = new float[6];
	private float[] servantIncX = new float[6];
	private float[] servantIncY = new float[6];
	private int[] servantKageMvCounter = new int[6];
	private Vector2[] servantMovePos = new Vector2[6];
	private int[] servantShape = new int[6];
	private Vector2[] servantPos = new Vector2[6];
	private Vector2[] servantHoleStartPos = new Vector2[6];
	private Vector2[] servantHoleEndPos = new Vector2[6];
	/// <summary>
	/// The six syuugou arrays all have length 6.
	/// </summary>
	private Vector2[] syuugouStartPos = new Vector2[6];
	private Vector2[] syuugouEndPos = new Vector2[6];
	private int[] syuugouCounter = new int[6];
	private float[] syuugouIncX = new float[6];
	private float[] syuugouIncY = new float[6];
	private Vector2[] syuugouPos = new Vector2[6];
	private Vector2 howlingOffset = Vector2.zero;
	/// <summary>
	/// Twenty SSObject slots, none constructed.
	/// </summary>
	private BattleEffect.SSObject[] hikariEff = new BattleEffect.SSObject[20];
	/// <summary>
	/// Integer value of 50.
	/// </summary>
	private int scareTerm = 50;
	/// <summary>
	/// kassatux and kassatuy start as zero Vector4s. The fixed values below are 2.25 and 1.95 for
	/// the two scales and -0.05 for kassatuParamYY.
	/// </summary>
	private Vector4 kassatux = Vector4.zero;
	private Vector4 kassatuy = Vector4.zero;
	private float kassatuScaleX = 2.25f;
	private float kassatuScaleY = 1.95f;
	private float kassatuParamYY = -0.05f;
	/// <summary>
	/// noukezux and noukezuy start as zero Vector4s, and noukezuOneActFrame is 16.
	/// </summary>
	private Vector4 noukezux = Vector4.zero;
	private Vector4 noukezuy = Vector4.zero;
	private int noukezuOneActFrame = 16;
	/// <summary>
	/// Integer frame value of 10.
	/// </summary>
	private int phmvEndFrame = 10;
	/// <summary>
	/// kuukinageEndPos and kuukinageStartPos both start at (0, 0).
	/// </summary>
	private Vector2 kuukinageEndPos = Vector2.zero;
	private Vector2 kuukinageStartPos = Vector2.zero;
	/// <summary>
	/// Float value of 256.
	/// </summary>
	private float anndettoParam = 256f;
	/// <summary>
	/// bundanMonsterIdx starts at -1, and bundanDir starts as string.Empty rather than null, so
	/// string members can be called on it before it is assigned.
	/// </summary>
	private int bundanMonsterIdx = -1;
	private string bundanDir = string.Empty;
	/// <summary>
	/// heatVec4 holds (10, 0.02, 2, 0). heatX and heatY have no initializer, so they start as zero
	/// Vector4s.
	/// </summary>
	private Vector4 heatVec4 = new Vector4(10f, 0.02f, 2f, 0f);
	private Vector4 heatX;
	private Vector4 heatY;
	/// <summary>
	/// Five counters. HEAT_FRAME is 42 and is not readonly or const, despite its upper-case name.
	/// </summary>
	private int[] heatCounter = new int[5];
	private int HEAT_FRAME = 42;
	/// <summary>
	/// Five counters, all starting at 0.
	/// </summary>
	private int[] ootunamiCounter = new int[5];
	private BattleEffect.EffectObserver _eff_observer = new BattleEffect.EffectObserver();
	/// <summary>
	/// All four lists start empty. _enemy_shaker is public while _player_shaker is private.
	/// </summary>
	private List<MoveManager> _enemy_pos_ctrl = new List<MoveManager>();
	private List<MoveManager> _player_pos_ctrl = new List<MoveManager>();
	public List<Shake> _enemy_shaker = new List<Shake>();
	private List<Shake> _player_shaker = new List<Shake>();
	/// <summary>
	/// Public MoveManager, constructed with Vector2.zero.
	/// </summary>
	public MoveManager _event_ctrl = new MoveManager(Vector2.zero);
	/// <summary>
	/// _flash, _sso_exec and _special_eff are each constructed once per instance; _sso_exec is a
	/// nested type of BattleLogic.
	/// </summary>
	private Flash _flash = new Flash();
	private BattleLogic.SSOExecter _sso_exec = new BattleLogic.SSOExecter();
	private SpecialEffMonster _special_eff = new SpecialEffMonster();
	/// <summary>
	/// Starts empty. Each entry is a delegate that takes one int argument and returns nothing.
	/// </summary>
	private List<Action<int>> _appear_methods = new List<Action<int>>();
	/// <summary>
	/// Queue is first-in first-out, so Dequeue returns the oldest message, and Dequeue on an empty
	/// queue throws InvalidOperationException.
	/// </summary>
	public Queue<BattleMess> _mess_queue = new Queue<BattleMess>();
	/// <summary>
	/// Evaluated left to right: Vector2.right * 960f gives (960, 0), times 2f gives (1920, 0), and
	/// divided by 5f gives (384, 0).
	/// </summary>
	public Vector2 _excel_driver_offs = Vector2.right * 960f * 2f / 5f;
}
