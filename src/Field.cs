/*
 * Runs one loaded field map: it builds the background, the player and the NPCs from floor and map
 * tables, moves them cell by cell against per-cell attribute bits, and turns contacts and cell or
 * edge codes into scripts, encounters, area-map openings and map jumps. Each frame, Update
 * switches on m_state. In the NORMAL state, UpdateNormal reads input into CharaMove, which
 * validates a step with can_move and commits it with CharaMoveCell. CharaUpdate then walks the
 * pixel position toward the new cell, and CharaUpdate2 calls CharaMoveEnd once the character is at
 * rest. A map change is queued by MapJumpSet and carried out by MapJump only after the MAPJUMP
 * states have waited on the fade. Shared state includes m_npc (which also holds the player), the
 * single m_field_event slot that the nested effect classes fill and clear, and the packed
 * m_jump_event code that EventCheck consumes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using UnityEngine;

public class Field
{
	/// <summary>
	/// Update switches on this value. The order of the first six members also matters: Draw shows
	/// the field buttons only while (int)m_state is 5 or less, which covers NORMAL through
	/// MAPJUMP_END.
	/// </summary>
	public enum State {
		NORMAL,
		PAUSE,
		MAPJUMP_START,
		MAPJUMP,
		MAPJUMP2,
		MAPJUMP_END,
		MENU_JUMP,
		MENU_END,
		AREA_MAP_OPEN,
		AREA_MAP_OPEN_MENU,
		AREA_MAP,
		MASK_CHANGE,
		MASK_CHANGE2,
		MASK_CHANGE_END,
		ENCOUNT,
	};
	public const State FS_MAIN = State.NORMAL;

	/// <summary>
	/// These offsets are added to every projected character position in SetPlayerPos and
	/// SetDrawPos. The two background offsets also feed m_bg.SetPos in Draw. The constructor
	/// assigns the same values again.
	/// </summary>
	public int m_offset_x = (-12);
	public int m_offset_y = 6;
	public int m_bg_offset_x = 4;
	public int m_bg_offset_y = 5;

	/// <summary>
	/// PlayerInit replaces this object on every map load and appends it to m_npc. Loops over m_npc
	/// therefore update and draw the player as well, and after MapJump the player sits at index 0
	/// while the NPC with m_npc_id k sits at index k + 1.
	/// </summary>
	public Character m_player;
	public BgMap m_bg;
	/// <summary>
	/// Camera position in world units, at 8 units per cell, as written by SetBgPos. Screen math
	/// scales it by 36/16, so one cell is 18 screen units.
	/// </summary>
	public int m_bg_x;
	public int m_bg_y;
	public MapInfo m_map_info;
	public BgMap.FloorInfo m_floor_info;
	/// <summary>
	/// Added to every projected screen position and to the background position. Reset clears it.
	/// </summary>
	public int m_bg_shake_x;
	public int m_bg_shake_y;
	/// <summary>
	/// MapJump sets this at the end of a load. The next UpdateNormal clears it instead of running
	/// CharaUpdate, so the first frame on a new map does not move anyone.
	/// </summary>
	public bool m_map_change;
	public int m_effect_param = 0;	//特替え演出パラメータ
	public Color m_effect_color = Color.black;
	private bool m_menu_world_btn;
	/// <summary>
	/// MapJump saves the departure map, cell and facing here. Return jumps (event code 23, jump
	/// type 0x17, ReturnMapJump) use them to place the player one cell beside the saved cell. On a
	/// restore, the saved party values overwrite them.
	/// </summary>
	public int m_prev_map_id;
	public int m_prev_map_pos_x;
	public int m_prev_map_pos_y;
	public int m_prev_map_dir;
	/// <summary>
	/// Holds 1 while an event owns the field. Update then runs UpdateEvent instead of UpdateNormal,
	/// TalkStart refuses to start anything, and, while it is non-zero, CharaMoveCell runs door
	/// checks for every character. TBoxOpen, SetEventMode and d10out3Evnet write it.
	/// </summary>
	public int m_event_state;
	public bool m_menu_button_display;
	/// <summary>
	/// Every character on the map, the player included, in load order. NPC ids index into it
	/// through GetNpc, and sort_character copies it so that this order is never changed by draw
	/// sorting.
	/// </summary>
	public List<Character> m_npc = new List<Character>();
	public int m_npc_count;
	/// <summary>
	/// Countdown used by MASK_CHANGE2; the mask flip happens when it reaches zero after the
	/// transition ends.
	/// </summary>
	private int m_wait_timer;
	/// <summary>
	/// Camera lock driven by SetScrollFlag: while set, SetBgPos holds the camera at the stored
	/// position; once the end flag is set, it eases back to the player one unit per call.
	/// </summary>
	private bool m_scroll_rock;
	private bool m_scroll_rock_end;
	private int m_scroll_rock_x;
	private int m_scroll_rock_y;
	/// <summary>
	/// TalkStart stores the NPC being talked to and its old facing in m_dir_bak before turning it
	/// toward the player; SetEventMode(false) puts that facing back and clears this reference.
	/// </summary>
	private Character m_talk_char;
	public Character m_encount_char;
	public EncountInfo m_encount_info = new EncountInfo();
	/// <summary>
	/// While true, CharaUpdate2 skips distance interrupts and TalkStart refuses to start anything.
	/// MapJump resets it on each load.
	/// </summary>
	public bool m_intr_stop;
	public int m_encount_event_id;
	public int m_dir_bak;
	public bool m_fader_on = true;

	/// <summary>
	/// The ATTR_OBN and ATTR_OBF bits of the event attribute under the player. CharaMoveEnd
	/// compares them on each stop and, when they change on a map with masks, enters MASK_CHANGE so
	/// the mask is switched behind a circle transition.
	/// </summary>
	private int m_black_out_attr;
	/// <summary>
	/// Copied from the collision debug flag on each NORMAL UpdateNormal. It is passed as
	/// CharaMove's force argument and suppresses the automatic moves in CharaUpdate2.
	/// </summary>
	private bool m_force_move;
	public int m_player_pic_id;
	/// <summary>
	/// Cleared by MapJumpSet and set again when MAPJUMP_END returns to NORMAL or by Reset. While it
	/// is false, UpdateNormal ignores movement input and TalkStart will not start an encounter.
	/// </summary>
	private bool m_player_active;
	public bool m_fader_in_on;
	public bool m_fade_white;
	public bool m_black_map;
	public bool m_restore;
	/// <summary>
	/// Per-edge mask tested by x1_y1_check for edges whose code is below 16: bit 0 is the top edge,
	/// 1 the bottom, 2 the left and 3 the right. A set bit makes that edge impassable. MapJump
	/// clears it.
	/// </summary>
	public int m_mout_unavailable;
	public bool m_is_field_mosaic;
	public Color m_inn_bg_color = Color.black;
	public MapInfo.TBox m_tbox_info;
	/// <summary>
	/// CharaMoveCell sets this when the player's cell actually changes. CharaMoveEnd runs every
	/// frame the player is at rest, so a cell script fires only while this is set and then clears
	/// it; standing on the same cell does not refire.
	/// </summary>
	private bool m_player_moved;
	/// <summary>
	/// Set only for map/f12out2. It makes SetCharacterDrawPos push a character's render queue above
	/// its y-sorted neighbour when the two are within 12 units horizontally.
	/// </summary>
	private bool m_after_sort;
	public State m_state;
	/// <summary>
	/// Target of a queued jump: MapJumpSet stores it, and the MAPJUMP state passes it to MapJump
	/// once the fade has ended.
	/// </summary>
	private int m_next_map_no;
	private int m_next_map_x;
	private int m_next_map_y;
	private int m_next_map_dir;
	public UiField m_uifield;
	/// <summary>
	/// Packed (code &lt;&lt; 8) + operand from x1_y1_check or the world button. EventCheck
	/// dispatches and clears it at the player's next stop. While it is non-zero, TalkStart refuses
	/// and CharaMove will not slide around a blocked cell.
	/// </summary>
	private int m_jump_event;
	/// <summary>
	/// Selects which trajectory table and speed the current jump uses, either ATTR_JP1 or ATTR_JP2.
	/// CharaMove sets it when any character starts a jump.
	/// </summary>
	private int m_jump_attr;
	private int m_in_event;
	/// <summary>
	/// Set when UpdatePause resumes. The next action press in NORMAL is consumed to clear it
	/// instead of calling NpcEventCheck, so the key that closed the pause does not also talk to an
	/// NPC.
	/// </summary>
	private bool m_pause_resume;
	public bool m_tex_released;
	/// <summary>
	/// Raster parameters animated by laster_test.
	/// </summary>
	private static Vector4 m_raster_param_x;
	private static Vector4 m_raster_param_y;
	private static Color32 m_debug_line_color = new Color32(0, 0, 255, 255);

	/// <summary>
	/// Accumulates camera movement from SetBgPos as old minus new position; Draw passes minus a
	/// quarter of it to m_bg.SetPos, and MapJump zeroes it.
	/// </summary>
	int m_bg_scrll_x;
	int m_bg_scrll_y;
	/// <summary>
	/// Vertical draw offsets for a JP1 jump. CharaUpdate reads index Length - m_jump_cnt, so with
	/// m_jump_cnt starting at 8 the entries play first to last and the landing frame uses the final
	/// 0.
	/// </summary>
	short[] m_jump_kidou =
	{
		((16)),//初期値
		((25)),
		((36)),
		((49)),
		((36)),
		((24)),
		((16)),
		0
	};
	/// <summary>
	/// The same offset table for JP2 jumps, indexed the same way from its own length.
	/// </summary>
	short[] m_jump_kidou2 =
	{
		((16)),//初期値
		((25)),
		((36)),
		((49)),
		((36)),
		((24)),
		((16)),
		0
	};
	//イベントスクロール
	public int m_bg_event_scroll_x;
	/// <summary>
	/// Added to the camera after clamping in SetBgPos, so it can scroll past the map limits.
	/// UpdateEventScroll writes it, and so do d10out3Evnet, AbissEvent and d12outEvnet directly.
	/// </summary>
	public int m_bg_event_scroll_y;
	private int m_bg_event_scroll_targetX;
	private int m_bg_event_scroll_targetY;
	private int m_bg_event_scroll_originalX;
	private int m_bg_event_scroll_originalY;
	/// <summary>
	/// An end frame of 0 means no scroll is running; UpdateEventScroll then returns at once and
	/// IsEndEventScroll reports true.
	/// </summary>
	private int m_bg_event_scroll_frame;
	private int m_bg_event_scroll_end_frame;

	/// <summary>
	/// Bit masks for the per-cell attribute words that m_bg returns. Callers test them with btst
	/// (any bit shared) or bequ (all bits present). ATTR_OBF (16) and ATTR_OBN (32) also serve as
	/// event codes in map tables, ATTR_OBF is the divisor in every *36/16 screen conversion, and
	/// ATTR_F1 (128) is the threshold that splits approach and leave distance interrupts.
	/// </summary>
	public const int ATTR_OB1 = 0xE0;
	public const int ATTR_OB2 = 0xF0;
	public const int ATTR_F1 = 0x80;
	public const int ATTR_F2 = 0x40;
	public const int ATTR_FA = 0x00;
	public const int ATTR_OBN = 0x20;
	public const int ATTR_OBF = 0x10;
	public const int ATTR_OBD = 0x08;
	public const int ATTR_OBU = 0x04;
	public const int ATTR_OBR = 0x02;
	public const int ATTR_OBL = 0x01;
	public const int ATTR_CROS = 0x8000;
	public const int ATTR_KAN = 0x4000;
	public const int ATTR_JP1 = 0x2000;
	public const int ATTR_JP2 = 0x1000;
	public const int ATTR_PR1 = 0x0800;
	public const int ATTR_PR2 = 0x0400;
	public const int ATTR_BT0 = 0x0000;
	public const int ATTR_BT1 = 0x0100;
	public const int ATTR_BT2 = 0x0200;
	public const int ATTR_BT3 = 0x0300;
	public const int ATTR_NORM = 0x0000;
	/// <summary>
	/// The automatic-move group is composed from one base bit: ATU is 0x800000, ATD 0x880000, ATL
	/// 0x900000 and ATR 0x980000. SP2 to SP4 add bits 17 and 18 (0x820000, 0x840000, 0x860000) to
	/// set the speed, so one cell word can carry both a direction and a speed.
	/// </summary>
	public const int ATTR_MIZU = 0x400000;
	public const int ATTR_ATU =  8388608;
	public const int ATTR_ATD = 8912896;
	public const int ATTR_ATL = 9437184;
	public const int ATTR_ATR = 9961472;
	public const int ATTR_SP1 = 8388608;
	public const int ATTR_SP2 = 8519680;
	public const int ATTR_SP3 = 8650752;
	public const int ATTR_SP4 = 8781824;
	public const int ATTR_STP = 8454144;
	public const int ATTR_MV2 = 0x100000;
	public const int ATTR_DOR = 0x080000;
	public const int ATTR_DOR2 = 0x090000;
	public const int ATTR_MSTP = 0x020000;
	public const int ATTR_TBOX = 0x040000;
	public const int ATTR_LUP = 0x00000000;
	/// <summary>
	/// The sign bit. btst still works on it because the test is a plain bitwise AND; CharaMove uses
	/// it to mirror the one-way slope moves.
	/// </summary>
	public const int ATTR_RUP = unchecked((int)0x80000000);
	public const int ATTR_NAU = 0x40000000;
	public const int ATTR_NAD = 0x20000000;
	public const int ATTR_NAL = 0x10000000;
	public const int ATTR_NAR = 0x08000000;
	public const int ATTR_NA2 = 0x04000000;
	/// <summary>
	/// These are compared after masking with ATTR_FXR in CharaUpdate, which maps them to
	/// m_force_dir values 2, 1, 3 and 4.
	/// </summary>
	public const int ATTR_FXD = 0x0120_0000; //fxd 
	public const int ATTR_FXU = 0x0020_0000; //fxu 
	public const int ATTR_FXL = 0x0220_0000; //fxl 
	public const int ATTR_FXR = 0x0320_0000; //fxr 
	public const int ATTR_BEF = 0x0100_0000; //before
	public const int ATTR_AFT = 0x0200_0000; //after
	/// <summary>
	/// Operands of ReturnMapJump, which places the player one cell below, left, right or above the
	/// saved position and sets the facing to match; operand 4 behaves like 0.
	/// </summary>
	public const int RETJUMP_1D = 0;
	public const int RETJUMP_1L = 1;
	public const int RETJUMP_1R = 2;
	public const int RETJUMP_1U = 3;
	public const int RETJUMP_NO = 4;

	/// <summary>
	/// Builds the UI and a player that is not yet in m_npc. SetPlayerPos(-1, ...) then centres the
	/// player on the freshly constructed background.
	/// </summary>
	public Field()
	{
		m_uifield = new UiField();
		m_uifield.Initialize();
		m_offset_x = -12;
		m_offset_y = 6;
		m_bg_offset_x = 4;
		m_bg_offset_y = 5;
		m_player = new Character();
		m_player.Init(0);
		m_player.m_npc_id = -1;
		m_player.SetSpeed(1);
		m_bg = new BgMap();
		SetPlayerPos(-1, 0, 0);
		m_player_active = true;
		m_menu_button_display = true;
	}

	/// <summary>
	/// Masks bits 1 to 4 and requires exactly the pattern 26 (binary 11010). For example, a setting
	/// of 0x1B masks to 0x1A and counts, while 0x1E masks to 0x1E and does not. It is false when no
	/// map info is loaded.
	/// </summary>
	private bool is_warp_map()
	{
		if (m_map_info != null && (m_map_info.m_setting_ex2 & 0x1E) == 26)
		{
			return true;
		}
		return false;
	}
/// <summary>
/// Per-map setup that MapJump runs after the player and camera are placed. It picks by background
/// file name and starts effects that take the single m_field_event slot, so a later Init in the
/// same call replaces an earlier one. x is the arrival column passed to MapJump.
/// </summary>
private void FieldEventInit(int x, int y)
{
	switch (m_bg.m_fname)
	{
	case "map/m02out":
		if (!m_restore)
		{
			GameCore.m_scriptDrive.SetNamedFlag("floawarrior", 0);
		}
		break;
	case "map/d30f1b":
		if (x == 22)
		{
			m_bg.m_offset_x -= 7;
			d30f1bEvent.Init();
		}
		break;
	case "map/m19outb":
		VangardMoveEvnet.Init();
		break;
	case "map/e08out7":
		VangardMoveEvnet.Init();
		break;
	case "map/d10out3":
		if (!m_restore)
		{
			d10out3Evnet.Init();
		}
		break;
	case "map/d12out":
		d12outEvnet.Init();
		GameCore.m_scriptDrive.SetNamedFlag("fseicof", 0);
		break;
	case "map/d12f1b":
	case "map/d12f1j":
	case "map/d12b1a":
		GameCore.m_scriptDrive.SetNamedFlag("fseicof", 0);
		break;
	case "map/e01out":
		//ステラ王子追加対策
		m_player.m_hide = true;
		m_player.m_hide_move = true;
		break;
	case "map/e03out":
		e03outEvnet.Init();
		break;
	case "map/f14out":
	case "map/f14outb":
	case "map/e08out16":
		ShipMoveEvnet_f14.Init(4);
		break;
	case "map/m21outb":

		break;
	}
	// IndexOf == 0 is a prefix test, so every background whose name begins with map/f11out gets
	// its NPC overlay colour set to fully transparent black.
	if (m_bg.m_fname.IndexOf("map/f11out") == 0)
	{
		foreach (var npc in m_npc)
		{
			if (npc.m_ch != null)
			{
				npc.m_ch.m_mtla.color = new Color(0f, 0f, 0f, 0f);
			}
		}
	}
	// The event-call code, rather than the file name, selects the ship bobbing effect for these
	// two codes.
	if (m_map_info.m_evecall != null)
	{
		switch (m_map_info.m_evecall.m_event_code)
		{
		case 0x173D:
		case 0x173E:
			ShipMoveEvnet.Init();
			break;
		}
	}
}

/// <summary>
/// Runs after the script side has set up NPCs for the new map, so this placement of the first
/// visible NPC using picture 89 takes precedence over it.
/// </summary>
private void LastFieldEventInit()
{
	switch (m_bg.m_fname)
	{
	case "map/m06f1":
		foreach (var npc in m_npc)
		{
			if (npc.m_pic_no == 89 && !npc.m_hide)
			{
				npc.SetCellPos(44, 43);
				break;
			}
		}
		break;
	}
}


	/// <summary>
	/// Nudges the background offset by one on each arrow key press, one axis per frame, with left
	/// and up taking precedence.
	/// </summary>
	public void EditOffset()
	{
		//debug
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			m_bg.m_offset_x -= 1;
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			m_bg.m_offset_x += 1;
		}
		else if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			m_bg.m_offset_y -= 1;
		}
		else if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			m_bg.m_offset_y += 1;
		}
	}
	/// <summary>
	/// Only queues the jump: it stores the target and enters MAPJUMP_START. Update performs the
	/// load once the fade has ended. dir carries the facing in its low 2 bits; when both bits of 48
	/// are also set, the white fade is used. On warp maps a WarpEvent starts, and MAPJUMP_START
	/// waits for it to clear m_field_event.
	/// </summary>
	public void MapJumpSet(int no, int x, int y, int dir)
	{
		m_tex_released = false;

		m_next_map_no = no;
		m_next_map_x = x;
		m_next_map_y = y;
		m_next_map_dir = dir;
		m_state = State.MAPJUMP_START;
		if (bequ(dir, 48))//黒落ち(目覚めの儀式)
		{
			m_fade_white = true;
		}
		m_player_active = false;
		if (is_warp_map())
		{
			WarpEvent.Init(0);
		}
	}
/// <summary>
/// Drops the current FieldEvent and destroys a GameObject named SpecialEvent. That is the name the
/// MonoBehaviour effects and the rain object give themselves, so this ends both kinds of effect.
/// </summary>
private void EventTerm()
{
	var oj = GameObject.Find("SpecialEvent");
	m_field_event = null;
	if (oj != null)
	{
		UnityEngine.Object.Destroy(oj);
	}
}

/// <summary>
/// True when any visible background object's name starts with gfs.
/// </summary>
private bool check_gfs()
{
	foreach (var obj in m_bg.m_objects)
	{
		if (obj.m_name.IndexOf("gfs") == 0 && obj.m_visible)
		{
			return true;
		}
	}
	return false;
}

	/// <summary>
	/// Loads a floor synchronously. It releases the old characters and background, resets per-map
	/// flags, chooses music from the area bits of no, loads graphics and attributes, and builds
	/// NPCs and treasure-box attributes from MapInfo. It then overlays saved state when m_restore
	/// is set, places the player and camera, runs map-specific effects and script setup, and
	/// autosaves. _dir packs the facing in bits 0 and 1 plus modifier bits 4 (0x10), 5 (0x20) and 2
	/// (value 4).
	/// </summary>
	public void MapJump(int no, int x, int y, int _dir, bool isLoadJump = false)
	{
		Character.ClearMeshCache();

		if (m_bg != null)
		{
			m_bg.Term();
		}
		System.GC.Collect();
		m_bg = new BgMap();
		// Only the low 2 bits are a facing: 0 up, 1 down, 2 left, 3 right. For example, _dir 0x31
		// gives dir 1 and, because both bits of 48 are set, also turns on the white fade.
		int dir = _dir & 3;
		m_fade_white = false;
		if (bequ(_dir, 48))//黒落ち(目覚めの儀式)
		{
			m_fade_white = true;
		}

		//jump前の場所を保存
		m_prev_map_id = GameCore.m_partyWork._hero_map_id;
		m_prev_map_pos_x = m_player.m_cell_x;
		m_prev_map_pos_y = m_player.m_cell_y;
		m_prev_map_dir = m_player.m_dir;
		GameCore.m_partyWork._hero_map_id = no;

		m_effect_color = Color.black;
		m_effect_param = 0;
		m_intr_stop = false;
		m_menu_world_btn = false;
		ResetFieldRaster();
		
		Debug.Log("map_jump=label_" + string.Format("{0:x3} ({1},{2},{3})", no, x, y, dir));

		m_is_inn_bg_change = false;
		m_inn_bg_color = Color.black;
		m_scroll_rock = false;
		m_scroll_rock_end = false;
		AreaMap.m_hide_close = 0;
		// NpcTerm must run before PlayerInit: it terms the current player and empties m_npc, and
		// PlayerInit then appends the new player as the first entry.
		GameCore.CloseAllWindow();
		NpcTerm();
		EventTerm();
		EventUtil.ReleaseSSMovie();
		PlayerInit();

		m_mout_unavailable = 0;

		//地域番号
		int area = (no & 0xFC00) >> 10;

		// The top 6 bits of the 16-bit map number select the area and its music. For example, no
		// 0x0C05 gives area 3, so BGM 4 plays, and the floor index after masking is 5. Area 0
		// keeps the current music unless bit 2 of _dir asks for a stop.
		if (area > 0)
		{
			if (area == 19)
			{
				//浅き夢で エルディビア対策
				int[] tbl = { 25, 19, 24, 22, 20, 21, 23, 26 };
				// Area 19 picks its music from the player's picture number through tbl. Picture
				// 108 is treated as 7 and 106 as 0. For example, picture 108 gives tbl[7] = 26, so
				// BGM 27 plays. Pictures of 8 or more other than those two keep area 19.
				int work = m_player.m_pic_no;
				if (work == 108)
				{
					work = 7;
				}
				if (work == 106)
				{
					work = 0;
				}
				if (work < tbl.Length)
				{
					area = tbl[work];
				}
			}
			// When not restoring, the new field BGM is stored. A restore instead plays and stores
			// the saved music later in this method.
			SoundManager.PlayBGM(area + 1);
			if (!m_restore)
			{
				SoundManager.StoreFieldBGM();
			}
		}
		else
		{
			if (btst(_dir, 4))
			{
				SoundManager.StopBGM();
				if (!m_restore)
				{
					SoundManager.StoreFieldBGM();
				}
			}
		}

		// Strips the area bits so only the floor index (0 to 1023) reaches the floor table; 0x0C05
		// becomes 5.
		no &= 0x3FF;//エリア部分除去

		//フロア情報セット

		m_floor_info = BgMap.GetFloorInfo(no, true);

		//背景読み込み
		m_bg.Load("map/" + m_floor_info.data_name);
		//アトリビュート読み込み
		m_bg.LoadAttr("map/" + m_floor_info.data_name);

		// A floor with org_id -1 has no MapInfo. NPCs, edges, treasure boxes and encounter data
		// are then skipped, and m_map_info is not reassigned here.
		if (m_floor_info.org_id != -1)
		{
			m_map_info = MapInfo.GetMapInfo(m_floor_info.org_id);

			// Bit value 4 of m_setting hides the menu button.
			m_uifield.SetVisibleMenuButton(!btst(m_map_info.m_setting, 4));

			// Edge codes below 16 move that side's edge one cell outward (top and left down by
			// one, bottom and right up by one). This shifts the frame and edge cells that
			// x1_y1_check and CharaMoveEnd test. Order is top, bottom, left, right.
			if (m_map_info.m_map_out != null)
			{
				if (m_map_info.m_map_out[0].m_ev < ATTR_OBF)
				{
					m_bg.m_yo1--;
				}
				if (m_map_info.m_map_out[1].m_ev < ATTR_OBF)
				{
					m_bg.m_yo2++;
				}
				if (m_map_info.m_map_out[2].m_ev < ATTR_OBF)
				{
					m_bg.m_xo1--;
				}
				if (m_map_info.m_map_out[3].m_ev < ATTR_OBF)
				{
					m_bg.m_xo2++;
				}
			}
			// A non-zero exit jump code enables the world button; UpdateNormal copies that code
			// into m_jump_event when the button is pressed.
			if (m_map_info.m_exit_jump != 0)
			{
				m_uifield.SetVisibleWorldButton(true);
			}
			else
			{
				m_uifield.SetVisibleWorldButton(false);
			}
			// ATTR_F1 (0x80) in m_setting makes the map wrap, which switches off camera clamping
			// and enables the wrap-around code in CharaMoveCell and SetDrawPos.
			if (btst(m_map_info.m_setting, ATTR_F1))
			{
				m_bg.m_loop = true;
			}
			if (m_map_info.m_objs != null)
			{
				// NPC ids count from 0 in MapInfo order, but the player is already at index 0, so
				// id k ends up at m_npc index k + 1. Pixel position is cell * 8, so cell (5, 7)
				// starts at (40, 56). Move pattern 30 is run as 1, event 0x708 gets zero hit
				// width, flyers draw without depth testing, and NPCs whose flag check failed are
				// hidden.
				int ncnt = 0;
				foreach (var ob in m_map_info.m_objs)
				{
					Character ch = new Character();
					ch.Init(ob.m_pic);
					ch.m_npc_id = ncnt;
					ch.m_cell_x = ob.m_x;
					ch.m_cell_y = ob.m_y;
					ch.m_x = ch.m_cell_x * 8;
					ch.m_y = ch.m_cell_y * 8;
					ch.m_event = ob.m_event;
					ch.m_event_type = ob.m_event_type;
					ch.m_collision_type = ob.m_collision_type;
					ch.m_move_ptn = ob.m_move_ptn;
					if (ch.m_move_ptn == 30)
					{
						ch.m_move_ptn = 1;
					}
					if (ch.m_event == 0x708)
					{
						ch.m_hit_size_x = 0;
					}
					ch.m_chkflag = ob.m_chk_flag;
					ch.m_flagllow = ob.m_flag_low;
					ch.m_flaghigh = ob.m_flag_hi;
					ch.m_flag_ok = ob.m_flag_ok;
					ch.SetDir(ob.m_dir);
					ch.SetSpeed(ob.m_spd);
					ch.m_flags = ob.m_obj_flags;
					SetFloorID(ch);
					if (ch.m_collision_type == ATTR_OBF && ch.m_ch != null)
					{
						ShaderUtil.SetDepthTest(ch.m_ch.m_mtl, UnityEngine.Rendering.CompareFunction.Always);
						ShaderUtil.SetDepthTest(ch.m_ch.m_mtla, UnityEngine.Rendering.CompareFunction.Always);
					}
					//ラストボスもどき
					if (!ch.m_flag_ok)
					{
						ch.m_hide = true;
					}
					m_npc.Add(ch);
					ncnt++;
				}
			}
			// Counts the player as well as the NPCs.
			m_npc_count = m_npc.Count;
			#region restore
			// Overlays saved per-slot state on the freshly built list, index for index, up to the
			// shorter of the saved count and the list length. _npc_dir packs the facing in bits 0
			// and 1, flag_ok in bit 7, the event type in bits 8 to 15 (version 3 and up) and the
			// speed in bits 16 to 23 (version 4 and up). For example, 0x020581 gives facing 1,
			// flag_ok true, event type 5 and speed 2. Slot 0 is never re-skinned.
			if (m_restore)
			{
				PartyWork pw = GameCore.m_partyWork;
				for (int i = 0; (i < GameCore.m_partyWork._map_npc_count) && (i < m_npc.Count); i++)
				{
					if (pw._data_version >= 3)
					{
						m_npc[i].m_flag_ok = ((pw._npc_dir[i] & ATTR_F1) != 0);
						m_npc[i].m_event_type = (pw._npc_dir[i] >> 8) & 0xff;
					}
					if (pw._data_version >= 4)
					{
						m_npc[i].SetSpeed((pw._npc_dir[i] >> 16) & 0xff);
					}
					int objno = pw._npc_obj_no[i];

					if (i != 0 && objno != m_npc[i].m_obj_no && objno != 0)
					{
						m_npc[i].Chage(objno);
					}
					m_npc[i].m_event = pw._npc_event[i];
					m_npc[i].m_move_ptn = pw._npc_move_ptn[i];
					m_npc[i].m_cell_x = pw._npc_cell_x[i];
					m_npc[i].m_cell_y = pw._npc_cell_y[i];
					m_npc[i].m_x = pw._npc_x[i];
					m_npc[i].m_y = pw._npc_y[i];
					m_npc[i].m_dir = pw._npc_dir[i] & 3;
					//ラストボスもどき
					if (m_npc[i].m_flag_ok)
					{
						m_npc[i].m_hide = pw._npc_hide[i];
					}
					else
					{
						m_npc[i].m_hide = true;
					}
				}
				m_prev_map_id = pw._hero_prev_map_id;
				m_prev_map_pos_x = pw._hero_prev_pos_x;
				m_prev_map_pos_y = pw._hero_prev_pos_y;
				SoundManager.PlayBGM(pw._field_music);
				SoundManager.StoreFieldBGM();
			}
			#endregion

			// Each box is drawn open or closed from its saved flag. Its cell and the cells to its
			// left, right and the row above are marked ATTR_TBOX, a 3×2 block; box graphics 7, 8
			// and 15 also mark two cells two rows up. Marked cells block movement in can_move, and
			// NpcEventCheck opens the box from any of them.
			if (m_map_info.m_tbox != null)
			{
				Debug.Log("TboxNum="+m_map_info.m_tbox.Count);
				int type = 0;
				bool flag;
				foreach (var ob in m_map_info.m_tbox)
				{
					type = ob.m_tflag;
					flag = GameCore.GetTBoxFlag(type) != 0;
					//宝箱出現状態セット
					m_bg.TBoxSet(ob.m_gid, ob.m_x, ob.m_y, flag);
					//宝箱アトリビュートマッピング
					m_bg.SetObjAttr(ob.m_x, ob.m_y, Field.ATTR_TBOX);
					m_bg.SetObjAttr(ob.m_x + 1, ob.m_y, Field.ATTR_TBOX);
					m_bg.SetObjAttr(ob.m_x - 1, ob.m_y, Field.ATTR_TBOX);
					m_bg.SetObjAttr(ob.m_x, ob.m_y - 1, Field.ATTR_TBOX);
					m_bg.SetObjAttr(ob.m_x + 1, ob.m_y - 1, Field.ATTR_TBOX);
					m_bg.SetObjAttr(ob.m_x - 1, ob.m_y - 1, Field.ATTR_TBOX);
					if (ob.m_gid == 7 || ob.m_gid == 8 || ob.m_gid == 15)
					{
						m_bg.SetObjAttr(ob.m_x, ob.m_y - 2, Field.ATTR_TBOX);
						m_bg.SetObjAttr(ob.m_x + 1, ob.m_y - 2, Field.ATTR_TBOX);
					}
				}
			}
			// The battle background name is stored both in the encounter info and in BattleWork;
			// the monster and dungeon levels also come from MapInfo.
			m_encount_info.m_btl_bg_fname = BgMap.GetBtlMapName(m_floor_info.btl_id);
			BattleWork.bg_filename = m_encount_info.m_btl_bg_fname;
			m_encount_info.m_monster_lv = m_map_info.m_monster_lv;
			m_encount_info.m_dungeon_lv = m_map_info.m_dungeon_lv;
			ActionVM.isSlimeDivision = false;
		}

		// Clears any event scroll before SetPlayerPos and SetBgPos so that a scroll left over from
		// the previous map does not offset the new camera.
		InitEventScroll();
		// Bit 4 of _dir without bit 5 starts the falling-arrival effect; with both bits set, the
		// value is the white-fade case instead.
		if (btst(_dir, ATTR_OBF) && !bequ(_dir, 48))
		{
			PlayerDropEvent.Init();
		}
		// The player is placed and the camera centred before FieldEventInit, so per-map effects
		// see the arrival cell and final camera.
		SetPlayerPos(x, y, dir);
		SetBgPos(m_player.m_x, m_player.m_y);
		m_bg_scrll_x = 0;
		m_bg_scrll_y = 0;
		m_jump_event = 0;
		m_map_change = true;
		
		//イベント演出初期化
		FieldEventInit(x, y);

		//自動スクリプト設定
		if (GameCore.m_scriptDrive.alreadySetup)
		{
			//ファイルから再ロードした時、イベントコール中の場合はNPCをDump側から再ロードする
			#region dump npc			
			GameCore.m_scriptDrive.DumpNPCInfo(true);
			#endregion

			#region init type setting
			GameCore.m_scriptDrive.DumpMapObjInfo(true);
			#endregion

			// When a saved game is being restored while a script call was active, the remaining
			// slots are rebuilt from saved data. Slots beyond the map's own list are created here
			// and get their action VM started. Every saved slot then gets its action counter back,
			// and positions, background and door state are refreshed at once so the first frame is
			// already correct.
			GameCore.m_scriptDrive.InitAfterMapJump();
			if (m_restore)
			{
				PartyWork pw = GameCore.m_partyWork;
				int num = m_npc.Count;
				for (int i = 0; (i < pw._map_npc_count); i++)
				{
					if (i >= num)
					{
						Character ch = new Character();
						ch.Init(pw._npc_obj_no[i]);
						ch.m_npc_id = i;
						ch.m_cell_x = pw._npc_cell_x[i];
						ch.m_cell_y = pw._npc_cell_y[i];
						ch.m_x = ch.m_cell_x * 8;
						ch.m_y = ch.m_cell_y * 8;
						ch.m_event = pw._npc_event[i];
						ch.m_move_ptn = pw._npc_move_ptn[i];
						ch.m_dir = pw._npc_dir[i] & 3;
						ch.m_flag_ok = ((pw._npc_dir[i] & ATTR_F1) != 0);
						ch.m_event_type = (pw._npc_dir[i] >> 8) & 0xff;
						if (pw._data_version >= 4)
						{
							ch.SetSpeed((pw._npc_dir[i] >> 16) & 0xff);
						}
						if (ch.m_flag_ok)
						{
							ch.m_hide = pw._npc_hide[i];
						}
						else
						{
							ch.m_hide = true;
						}
						m_npc.Add(ch);
						GameCore.m_scriptDrive.StaertUpActionVM(i);
					}
					GameCore.m_scriptDrive.r3Actor[i].setActionCounter(pw._npc_actionVM_counter[i]);
				}
				SetDrawPos(m_player, 3);
				m_bg.SetPos(
				((m_bg_x + m_bg_offset_x) * 36 / ATTR_OBF + m_bg_shake_x), //背景左端
				((m_bg_y + m_bg_offset_y) * 36 / ATTR_OBF + m_bg_shake_y), //背景上端
				(-m_bg_scrll_x / 4),
				(-m_bg_scrll_y / 4) //中央微調整
				);
				// The door state under the restored player is reapplied with attr_prev 0, so any
				// door bits there count as a change; the door sound flag is raised only for this
				// call.
				m_bg.m_disable_door_se = true;
				DoorOpenCheck(m_player, m_bg.GetAttr(m_player.m_cell_x, m_player.m_cell_y), 0);
				m_bg.m_disable_door_se = false;
			}
		}
		// Runs after the script setup and after m_restore has been used above; m_restore is
		// cleared further down.
		LastFieldEventInit();
		if (isLoadJump )
		{
			// A load jump only sets the fade delay; it skips the autosave below.
			GS.m_fade_delay = 2;
		}
		// Floor ids are copied back last, after scripts may have rebuilt NPCs, so the saved floors
		// survive.
		if (m_restore)
		{
			for (int i = 0; (i < GameCore.m_partyWork._map_npc_count); i++)
			{
				m_npc[i].m_floor = GameCore.m_partyWork._npc_floor[i];
			}
		}
		// Autosaves to slot 0 after ordinary arrivals, but not during a script-driven jump or a
		// load.
		if (!GameCore.m_scriptDrive.eventCall && !isLoadJump)
		{
			GameCore.Store();
			SaveData.Save(0);
		}
		// On warp maps, the arrival runs WarpEvent in mode 3, which restores the palette that the
		// departure mode had greyed.
		if (is_warp_map() && !m_restore)
		{
			WarpEvent.Init(3);
		}
		// NPCs on move pattern 1 start on animation frame 0 or 1 by the parity of their id, except
		// pictures 230 and 118. Neighbouring walkers with ids 4 and 5 therefore start a frame
		// apart.
		foreach (var npc in m_npc)
		{
			if (npc.m_move_ptn == 1)
			{
				if (npc.m_pic_no != 230 && npc.m_pic_no != 118)
				{
					npc.m_frame = npc.m_npc_id & 1;
				}
			}
		}
		m_restore = false;
		m_after_sort = false;
if (m_bg.m_fname == "map/f12out2")
{
	m_after_sort = true;
}

	}
	/// <summary>
	/// Creates a fresh player with the current picture id and appends it to m_npc. Call it only
	/// after NpcTerm has emptied the list, or the list will hold two players.
	/// </summary>
	public void PlayerInit()
	{
		m_player = new Character();
		m_player.Init(m_player_pic_id);
		m_player.m_npc_id = -1;
		m_player.m_flag_ok = true;
		m_player.SetSpeed(1);
		m_player.m_flags = 0x04;
		m_player.m_can_move_event = true;
		m_npc.Add(m_player);
	}
	/// <summary>
	/// Calls Term on the current player and on every listed character, then empties m_npc. The
	/// caller must rebuild the list with PlayerInit.
	/// </summary>
	public void NpcTerm()
	{
		//NPCのみ解放
		m_player.Term();
		foreach (var npc in m_npc)
		{
			npc.Term();
		}
		m_npc.Clear();
	}
	/// <summary>
	/// A name missing from the floor table is loaded directly, with only the player in m_npc and no
	/// MapInfo processing. A known name goes through the full MapJump at cell (0, 0) facing up.
	/// </summary>
	public void MapJump(string name)
	{
		int no = BgMap.GetFloorIndex(name);
		if (no == -1)
		{
			NpcTerm();
			PlayerInit();
			m_bg.Load("map/" + name);
			m_bg.LoadAttr("map/" + name);
		}
		else
		{
			MapJump(BgMap.GetFloorIndex(name), 0, 0, 0);
		}
	}
	/// <summary>
	/// 背景オフセット座標のセット
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	public void SetBgPos(int x, int y)
	{
		// A scroll lock in its holding phase pins the camera to the stored position. In its ending
		// phase the stored position moves one world unit per call toward the requested x and y,
		// and the lock releases once they match. UpdateNormal calls this twice per frame, so the
		// camera catches up at 2 units per frame.
		if (m_scroll_rock)
		{
			if (!m_scroll_rock_end)
			{
				x = m_scroll_rock_x;
				y = m_scroll_rock_y;
			}
			else
			{
				if (x == m_scroll_rock_x && y == m_scroll_rock_y)
				{
					m_scroll_rock = false;
					m_scroll_rock_end = false;
				}
				if (m_scroll_rock_end)
				{
					if (x < m_scroll_rock_x)
					{
						m_scroll_rock_x--;
						x = m_scroll_rock_x;
					}
					if (x > m_scroll_rock_x)
					{
						m_scroll_rock_x++;
						x = m_scroll_rock_x;
					}
					if (y < m_scroll_rock_y)
					{
						m_scroll_rock_y--;
						y = m_scroll_rock_y;
					}
					if (y > m_scroll_rock_y)
					{
						m_scroll_rock_y++;
						y = m_scroll_rock_y;
					}
				}
			}
		}
		// Keeps the camera inside the map less a screen margin of 17 cells left and right, 16 at
		// the top and 13 at the bottom. For example, m_x1 0 and m_x2 30 give x1 136 and x2 104. x2
		// is raised to 136, so the camera stays at 136 on a map narrower than the screen. Wrapping
		// maps skip the clamp.
		int x1 = (m_bg.m_x1 + 17) * 8;
		int x2 = (m_bg.m_x2 - 17) * 8;
		int y1 = (m_bg.m_y1 + 16) * 8;
		int y2 = (m_bg.m_y2 - 13) * 8;
		int old_bg_x = m_bg_x;
		int old_bg_y = m_bg_y;
		if (!m_bg.m_loop)
		{
			if (x2 < x1)
			{
				x2 = x1;
			}
			if (y2 < y1)
			{
				y2 = y1;
			}
			if (x < x1)
			{
				m_bg_x = x1;
			}
			else if (x > x2)
			{
				m_bg_x = x2;
			}
			else
			{
				m_bg_x = x;
			}
			if (y < y1)
			{
				m_bg_y = y1;
			}
			else if (y > y2)
			{
				m_bg_y = y2;
			}
			else
			{
				m_bg_y = y;
			}
		}
		else
		{
			m_bg_x = x;
			m_bg_y = y;
		}
		// The event scroll is added after the clamp, so scripted scrolls may move past the map
		// limits.
		m_bg_x += m_bg_event_scroll_x;
		m_bg_y += m_bg_event_scroll_y;
		// m_bg_scrll builds up the camera movement; Draw feeds minus a quarter of it to
		// m_bg.SetPos as a sub-cell shift.
		if (!m_bg.m_loop)
		{
			m_bg_scrll_x += old_bg_x - m_bg_x;
			m_bg_scrll_y += old_bg_y - m_bg_y;
		}
	}
	/// <summary>
	/// Changes only the cell. The pixel position stays behind, so the next CharaUpdate walks the
	/// character toward the new cell. Facing 0 moves up, 1 down, 2 left and 3 right.
	/// </summary>
	public void CharaStepFront(Character ch)
	{
		switch (ch.m_dir)
		{
		case 2:
			ch.m_cell_x--;
			break;
		case 3:
			ch.m_cell_x++;
			break;
		case 0:
			ch.m_cell_y--;
			break;
		case 1:
			ch.m_cell_y++;
			break;
		}
	}
	/// <summary>
	/// Called when a jump lands: it takes the character one cell ahead and, if it is an NPC, lets
	/// the player talk to it, or touch or be tackled by it. TalkStart receives check_opt true,
	/// which limits what can start.
	/// </summary>
	private void test_hit_npc(Character ch)
	{
		Character npc = npc_hit_check(ch, CharaNextX(ch, 1), CharaNextY(ch, 1));
		if (npc != null)
		{
			if (ch.IsPlayer())
			{
				if (!npc.m_transparent && !npc.m_talk_only)
				{
					if (TalkStart(npc, true))
					{
						return;
					}
				}
				//touch or tackle別対策
				if (ch.IsPlayer() && npc.IsTouchType() && TalkStart(npc, true))
				{
					return;
				}
			}
			else
			{
				if (npc.IsPlayer() && ch.IsTackleType())
				{
					if (TalkStart(ch, true))
					{
						return;
					}
				}
			}
		}
	}
	/// <summary>
	/// Cell reached by stepping step cells along the facing. Facings 0 and 1 leave x unchanged; for
	/// example, facing 2 at x 10 with step 4 gives 6. CharaNextY does the same for y.
	/// </summary>
	private int CharaNextX(Character ch, int step)
	{
		int pos = ch.m_cell_x;
		switch (ch.m_dir)
		{
		case 2:
			pos -= step;
			break;
		case 3:
			pos += step;
			break;
		}
		return pos;
	}
	private int CharaNextY(Character ch, int step)
	{
		int pos = ch.m_cell_y;
		switch (ch.m_dir)
		{
		case 0:
			pos -= step;
			break;
		case 1:
			pos += step;
			break;
		}
		return pos;
	}
	/// <summary>
	/// Returns the floor bits (attr &amp; 0xC0), or 0 on cells whose attribute contains all the
	/// bits of ATTR_OB1. For example, attr 0x80 gives floor 0x80, while 0xE3 gives 0.
	/// </summary>
	private int get_floor_id(int x, int y)
	{
		int attr = m_bg.GetAttr(x, y);
		int floor = 0;
		if (bequ(attr, ATTR_OB1) || bequ(attr, ATTR_OB2))
		{
		}
		else
		{
			floor = (attr & 0xC0);
		}
		return floor;
	}
	/// <summary>
	/// Also puts non-player characters standing on a crossing cell on the ATTR_OBN flag with
	/// priority 9999.
	/// </summary>
	private void SetFloorID(Character ch)
	{
		ch.m_floor = get_floor_id(ch.m_cell_x, ch.m_cell_y);
		if (!ch.IsPlayer())
		{
			int attr = m_bg.GetAttr(ch.m_cell_x, ch.m_cell_y);
			if (btst(attr, ATTR_CROS))
			{
				ch.m_flags |= ATTR_OBN;
				ch.SetPriority(9999);
			}
		}
	}
	/// <summary>
	/// Stores each character's per-axis cell distance from the player. It runs after SetPlayerPos
	/// and again each UpdateNormal, after movement.
	/// </summary>
	private void CalcDistance()
	{
		int px = m_player.m_cell_x;
		int py = m_player.m_cell_y;
		for (int i = 0; i < m_npc.Count; i++)
		{
			Character npc = m_npc[i];
			npc.m_distance_x = Math.Abs(npc.m_cell_x - px);
			npc.m_distance_y = Math.Abs(npc.m_cell_y - py);
		}
	}
	/// <summary>
	/// A negative x centres the player on the map and keeps the current facing. Otherwise the
	/// player is placed at (x, y) facing dir. The screen position uses (world - camera) * 36 / 16
	/// plus offsets, with y negated, so a player 16 units right of the camera draws 36 units right.
	/// </summary>
	public void SetPlayerPos(int x, int y, int dir)
	{
		if (x < 0)
		{
			m_player.m_cell_x = m_bg.m_map_w / 2;
			m_player.m_cell_y = m_bg.m_map_h / 2;
		}
		else
		{
			m_player.m_cell_x = x;
			m_player.m_cell_y = y;
			m_player.m_dir = dir;
		}
		m_player.m_x = m_player.m_cell_x * 8;
		m_player.m_y = m_player.m_cell_y * 8;
		m_player.SetScreenPos(
		((m_player.m_x - m_bg_x) * 36 / ATTR_OBF + m_offset_x + m_bg_offset_x + m_bg_shake_x),
		(-(m_player.m_y - m_bg_y) * 36 / ATTR_OBF + m_offset_y + m_bg_offset_y + m_bg_shake_y)
		);
		SetFloorID(m_player);
		m_black_out_attr = m_bg.GetEventAttr(m_player.m_cell_x, m_player.m_cell_y) & (ATTR_OBN | ATTR_OBF);
// map/d28b1a picks its mask layers from the requested x and y rather than from the attribute.
// Columns up to 44 show layer 0 plus layer 2 when y < 32, or layer 1 otherwise; larger columns
// show layers 1 and 2.
if (m_bg.m_fname == "map/d28b1a")
{
	if (x <= 44)
	{
		m_bg.set_mask_visible(0, 1, 0xB54);
		if (y < ATTR_OBN)
		{
			m_bg.set_mask_visible(2, 1, 0xB54);
		}
		else
		{
			m_bg.set_mask_visible(1, 1, 0xB54);
		}
	}
	else
	{
		m_bg.set_mask_visible(1, 1, 0xB54);
		m_bg.set_mask_visible(2, 1, 0xB54);
	}
}
else
{
		m_bg.SetMaskVisible(m_black_out_attr, 0);
}
		// The water half-alpha only applies while the player has no vertical offset, so a jump
		// over water is drawn solid.
		CalcDistance();
		int attr = m_bg.GetAttr(m_player.m_cell_x, m_player.m_cell_y);
		if (btst(attr, Field.ATTR_MIZU) && m_player.m_ofs_y == 0)
		{
			m_player.m_water_draw = true;
			m_player.m_ch.m_half_alpha = true;
		}
		else
		{
			m_player.m_water_draw = false;
			m_player.m_ch.m_half_alpha = false;
		}
	}

	/// <summary>
	/// Applies a fixed per-map change: it shows an object and rewrites cells. It is reached from
	/// cell event code 26 and from NPC events whose high byte is 0x1A, which is 26 as well.
	/// </summary>
	private void RenzokuEvent()
	{
		switch (m_bg.m_fname)
		{
		case "map/d22b1a":
			m_bg.SetObjDisp("d22b1a_door", true);
			m_bg.SetObjAttr(19, 22, 0x1F);
			SoundManager.PlaySE(Sound.getSeName((int)Sound.EFFECT_ID.SE_DOORS, (int)Sound.SE_DOORS.SE_GATE_METAL));
			break;
		case "map/d29f1m":
			m_bg.SetObjDisp("d29f1m_kaidan", true);
			m_bg.SetAttr(15, 13, 0);
			m_bg.SetAttr(15, 14, 0);
			break;
		}
	}
	/// <summary>
	/// Later checks overwrite earlier ones, and SP4's bits contain SP2's and SP3's, so the highest
	/// matching speed wins. For example, attr 0x860000 gives 4, 0x820000 gives 2 and a plain
	/// 0x800000 gives 1.
	/// </summary>
	private int GetATSpeed(int attr)
	{
		int speed = 1;
		if (bequ(attr, ATTR_ATU))
		{
			speed = 1;
		}
		if (bequ(attr, ATTR_SP2))
		{
			speed = 2;
		}
		if (bequ(attr, ATTR_SP3))
		{
			speed = 3;
		}
		if (bequ(attr, ATTR_SP4))
		{
			speed = 4;
		}
		return speed;
	}
	/// <summary>
	/// Handles a character at rest, but only the player in NORMAL state does anything. It
	/// dispatches a pending m_jump_event, swaps mask layers, and runs the cell's event through a
	/// jump table or a script, or does the same for an edge's code. Each jump only queues
	/// MapJumpSet and returns.
	/// </summary>
	private void CharaMoveEnd(Character ch)//移動終了時の事後処理
	{
		int attr = m_bg.GetEventAttr(ch.m_cell_x, ch.m_cell_y);//イベントアトリビュートを見る
		if (ch.IsPlayer() && m_state == State.NORMAL)
		{
			// A pending edge or world-button code takes priority; when it changes state, the
			// cell's own event waits.
			if (EventCheck())
			{
				return;
			}
			//黒画面アトリビュート変化
			int black_out_attr = m_bg.GetEventAttr(ch.m_cell_x, ch.m_cell_y) & (ATTR_OBN | ATTR_OBF);
			// Only a change in these bits triggers the circle transition. Maps without masks just
			// record the new value.
			if (m_black_out_attr != black_out_attr)
			{
				m_black_out_attr = black_out_attr;
				if (m_bg.m_bg_masks != null)
				{
					m_state = State.MASK_CHANGE;
				}
			}
			if (m_bg.m_fname == "map/d30f1b")
			{
				// The elevator effect restarts at cell (15, 185) when no instance exists.
				if (ch.m_cell_x == 15 && ch.m_cell_y == 185 && UnityEngine.Object.FindObjectOfType<d30f1bEvent>() == null)
				{
					d30f1bEvent.Init();
				}
			}
//マップジャンプ処理
			if (btst(attr, 0x08))
			{
				// Bit 0x08 of the event attribute marks a cell with an event id. The id is looked
				// up in MapInfo, and a missing entry is ignored.
				int eid = m_bg.GetEventID(ch.m_cell_x, ch.m_cell_y);
Debug.Log("eid="+eid);
				MapInfo.EventInfo eve = m_map_info.GetEventInfo(eid);
				if (eve != null)
				{
					m_fader_on = true;
					Debug.Log("event="+eve.m_event);
					// Event codes: 16 is a local jump, 23 a return jump, 17 a global jump, 22
					// opens the area map, 32 does nothing, and 26 runs RenzokuEvent after being
					// rewritten to 32 so it fires once. Any other code becomes the script id (code
					// << 8) + op.
					if (eve.m_event == ATTR_OBF)
					{
					Debug.Log("sub_jump="+eve.m_op);
						MapInfo.JumpInfo info = m_map_info.GetJumpInfo(eve.m_op);
						if (info != null)
						{
							MapJumpSet(info.m_map, info.m_x, info.m_y, info.m_dir);
							return;
						}
					}
					else if (eve.m_event == 23)
					{
						//一つ前のエリアマップ番号に戻る
						int x = m_prev_map_pos_x;
						int y = m_prev_map_pos_y;
						int dir = 0;
						// The return jump lands beside the saved position. For example, op 1 with
						// a saved cell of (10, 4) lands on (9, 4) facing left (2); op 0 lands one
						// cell below, facing down.
						switch (eve.m_op)
						{
							case 0:
								y++;
								dir = 1;
								break;
							case 1:
								x--;
								dir = 2;
								break;
							case 2:
								x++;
								dir = 3;
								break;
							case 3:
								y--;
								dir = 0;
								break;
						}
						MapJumpSet(m_prev_map_id, x, y, dir);
						return;
					}
					else if (eve.m_event == 17)
					{
					Debug.Log("global_jump="+eve.m_op);
						MapInfo.JumpInfo info = m_map_info.GetGlobalJumpInfo(eve.m_op);
						if (info != null)
						{
							MapJumpSet(info.m_map, info.m_x, info.m_y, info.m_dir);
							return;
						}
					}
					else if (eve.m_event == 22)
					{
						GameCore.StartAreaMap((eve.m_event << 8) | eve.m_op);
						m_state = State.AREA_MAP_OPEN;
						return;
					}
					else if (eve.m_event == ATTR_OBN)
					{

					}
					else if (eve.m_event == 26)//連続実行
					{
						eve.m_event = ATTR_OBN;
						RenzokuEvent();
					}
					else
					{
						// For example, code 6 with op 0xCE gives script 0x6CE. That falls in 0x6CE
						// to 0x6E1, so the cell starts d03in5Event and is rewritten to 32 instead
						// of running a script.
						int script_id = (eve.m_event << 8) + eve.m_op;
						if (script_id >= 0x6CE && script_id <= 0x6E1)
						{
							d03in5Event.Init();
							eve.m_event = ATTR_OBN;
							eve.m_op = 0;
						}
						// Fires only on the first rest after a real step and only when no event is
						// running; m_player_moved is cleared so the script does not refire.
						if (!GameCore.IsEvent() && m_player_moved)
						{
							m_player_moved = false;
Debug.Log("script_id="+script_id);
							GameCore.EventSet(script_id, -1);
						}
					}
				}
			}
			// Edge cells: the left edge is xo1, the right xo2, the top yo1 + 4 and the bottom yo2,
			// checked in that order. Each index selects m_map_out[0..3] in the order top, bottom,
			// left, right.
			if (m_map_info != null && m_map_info.m_map_out != null)
			{
				int apos = -1;
				if (ch.m_cell_x == m_bg.m_xo1)
				{
					apos = 2;
				}
				else if (ch.m_cell_x == m_bg.m_xo2)
				{
					apos = 3;
				}
				else if (ch.m_cell_y == m_bg.m_yo1 + 4)
				{
					apos = 0;
				}
				else if (ch.m_cell_y == m_bg.m_yo2)
				{
					apos = 1;
				}
				if (apos != -1)
				{
					// Edge codes: 16 is a jump, 18 a jump that keeps the player's coordinate along
					// the edge, 17 a global jump, 22 the area map, 23 a return jump and 32
					// nothing. Any other code runs as script (code << 8) + op once, after which
					// the edge is set to 32; RestoreMapOut copies the original values back.
					if (m_map_info.m_map_out[apos].m_ev == ATTR_OBF)
					{
		//ジャンプ情報
Debug.Log("mout="+apos);
						MapInfo.JumpInfo info = m_map_info.GetJumpInfo(m_map_info.m_map_out[apos].m_op);
						if (info != null)
						{
							MapJumpSet(info.m_map, info.m_x, info.m_y, info.m_dir);
							return;
						}
					}
					else if (m_map_info.m_map_out[apos].m_ev == 18)
					{
		//ジャンプ情報
Debug.Log("mout="+apos);
						MapInfo.JumpInfo info = m_map_info.GetJumpInfo(m_map_info.m_map_out[apos].m_op);
						if (info != null)
						{
							// Code 18 keeps the along-edge coordinate. For example, leaving
							// through the top edge at column 12 lands at column 12 on the target
							// map, with the table's y and facing.
							if (apos == 0 || apos == 1)
							{
								info.m_x = m_player.m_cell_x;
							}
							else
							{
								info.m_y = m_player.m_cell_y;
							}
							MapJumpSet(info.m_map, info.m_x, info.m_y, info.m_dir);
							return;
						}
					}
					else if (m_map_info.m_map_out[apos].m_ev == 17)
					{
		//ジャンプ情報
Debug.Log("global_jump="+apos);
						MapInfo.JumpInfo info = m_map_info.GetGlobalJumpInfo(m_map_info.m_map_out[apos].m_op);
						if (info != null)
						{
							MapJumpSet(info.m_map, info.m_x, info.m_y, info.m_dir);
							return;
						}
					}
					else if (m_map_info.m_map_out[apos].m_ev == 22)
					{
						GameCore.StartAreaMap((m_map_info.m_map_out[apos].m_ev << 8) | m_map_info.m_map_out[apos].m_op);
						m_state = State.AREA_MAP_OPEN;
						return;
					}
					else if (m_map_info.m_map_out[apos].m_ev == 23)
					{
						//一つ前のエリアマップ番号に戻る
						int x = m_prev_map_pos_x;
						int y = m_prev_map_pos_y;
						int dir = 0;
						switch (m_map_info.m_map_out[apos].m_op)
						{
							case 0:
								y++;
								dir = 1;
								break;
							case 1:
								x--;
								dir = 2;
								break;
							case 2:
								x++;
								dir = 3;
								break;
							case 3:
								y--;
								dir = 0;
								break;
						}
						MapJumpSet(m_prev_map_id, x, y, dir);
						return;
					}
					else if (m_map_info.m_map_out[apos].m_ev == ATTR_OBN)
					{
					}
					else
					{
						int script_id = (m_map_info.m_map_out[apos].m_ev << 8) + m_map_info.m_map_out[apos].m_op;
Debug.Log("script_id="+script_id);
						if (script_id != 0x2000) //残存エネルギー消えちゃう対策
						{
							GameCore.EventSet(script_id, 0);
						}
						m_map_info.m_map_out[apos].m_ev = ATTR_OBN;
					}
				}
			}
		}
	}
	/// <summary>
	/// Unlike MapJumpSet, these jumps load at once, with no fade or state change, using the local
	/// table, the saved return position or the global table.
	/// </summary>
	public void LocalMapJump(int localID)
	{
Debug.Log("sub_jump="+localID);
		MapInfo.JumpInfo info = m_map_info.GetJumpInfo(localID);
		if (info != null)
		{
			MapJump(info.m_map, info.m_x, info.m_y, info.m_dir, false);
		}
	}
	/// <summary>
	/// Operand 4 behaves like 0: it lands one cell below the saved position facing down.
	/// </summary>
	public void ReturnMapJump(int returnID)
	{
		//一つ前のエリアマップ番号に戻る
		int x = m_prev_map_pos_x;
		int y = m_prev_map_pos_y;
		int dir = 0;
		switch (returnID)
		{
			case 0:
				y++;
				dir = 1;
				break;
			case 1:
				x--;
				dir = 2;
				break;
			case 2:
				x++;
				dir = 3;
				break;
			case 3:
				y--;
				dir = 0;
				break;
			case 4:
				y++;
				dir = 1;
				break;
		}
		MapJump(m_prev_map_id, x, y, dir, false);
	}
	/// <summary>
	/// glb_jump stores fixed-size records of END ints; each field is read at globalID * END plus
	/// its offset.
	/// </summary>
	public void GlobalMapJump(int globalID)
	{
		int index = globalID * (int)Data.GLB_JUMP.END;
		int map = Data.glb_jump[index + (int)Data.GLB_JUMP.MAP];
		int dir = Data.glb_jump[index + (int)Data.GLB_JUMP.DIR];
		int ix = Data.glb_jump[index + (int)Data.GLB_JUMP.X];
		int iy = Data.glb_jump[index + (int)Data.GLB_JUMP.Y];
		MapJump(map, ix, iy, dir, false);
	}
	/// <summary>
	/// Opens the area map with (code &lt;&lt; 8) | op from the chosen edge and goes straight to
	/// AREA_MAP, without the AREA_MAP_OPEN repositioning.
	/// </summary>
	public void AreaMapJump(int areaID)
	{
		GameCore.OpenAreaMap((
			(m_map_info.m_map_out[areaID].m_ev << 8) |
			m_map_info.m_map_out[areaID].m_op));
		m_state = State.AREA_MAP;
	}
	/// <summary>
	/// Second per-frame pass for one character. When the pixel position reaches the cell it ends
	/// the step and calls CharaMoveEnd, then starts any automatic move for the cell under it
	/// (conveyor directions, speeds and the slide), then checks distance-triggered scripts.
	/// </summary>
	public void CharaUpdate2(Character ch)
	{
		if (!ch.m_flag_ok)
		{
			return;
		}
		int nx = ch.m_cell_x * 8;
		int ny = ch.m_cell_y * 8;
		int attr = m_bg.GetAttr(ch.m_cell_x, ch.m_cell_y);
		// Clearing m_moving here is what lets CharaMove accept the next step; CharaMove returns
		// early until this happens.
		if (ch.m_x == nx && ch.m_y == ny)
		{
			ch.m_moving = false;
		}
		if (!ch.m_moving)
		{
			if (ch.m_anim_stop)
			{
				ch.m_anim_stop = false;
				if (ch.IsPlayer())
				{
					ch.SetSpeed(1);
				}
			}
			//事後スクリプト
			CharaMoveEnd(ch);
		}
		if(!ch.m_moving && ch.m_collision_type == 0 && !m_force_move)
		{
			if (ch.m_jump_cnt <= 0)
			{
				// The mask keeps the direction and slide bits and drops the speed bits, so
				// direction can be compared with ==. For example, 0x8A0000 masks to 0x880000 (ATD)
				// and moves down, while GetATSpeed still reads speed 2 from the full value.
				int attr_f = attr & (ATTR_ATR | ATTR_KAN);
				if (attr_f == ATTR_ATD)
				{
					// m_jump_cnt -1 marks a JP1 landing. Holding left or right there lets the
					// player walk off sideways instead of being carried down; either way the
					// counter leaves that state.
					if (ch.m_jump_cnt == -1)
					{
						if (IsKeyLeft() || IsKeyRight())
						{
							ch.m_jump_cnt = 0;
							CharaMove(ch, ch.m_dir, false);
						}
						else
						{
							ch.m_anim_stop = true;
							ch.SetSpeed(GetATSpeed(attr));
							CharaMove(ch, 1, false);
						}
					}
					else
					{
						ch.m_anim_stop = true;
						ch.SetSpeed(GetATSpeed(attr));
						CharaMove(ch, 1, false);
					}
				}
				if (attr_f == Field.ATTR_ATU)
				{
					ch.m_anim_stop = true;
					ch.SetSpeed(GetATSpeed(attr));
					CharaMove(ch, 0, false);
				}
				if (attr_f == Field.ATTR_ATL)
				{

					ch.m_anim_stop = true;
					ch.SetSpeed(GetATSpeed(attr));
					CharaMove(ch, 2, false);
				}
				if (attr_f == Field.ATTR_ATR)
				{
					ch.m_anim_stop = true;
					ch.SetSpeed(GetATSpeed(attr));
					CharaMove(ch, 3, false);
				}
				// The slide moves the character forced toward down-left, facing 6, with speed 2
				// while dash is held.
				if (attr_f == Field.ATTR_KAN)
				{
					ch.m_anim_stop = true;
					ch.m_stop_frame = 1;
					if (IsKeyDash())
					{
						ch.SetSpeed(2);
					}
					else
					{
						ch.SetSpeed(1);
					}
					CharaMove(ch, 6, true);
				}
			}
		}
		// m_touch_distance of 128 or less fires when the player comes within that many cells on
		// both axes, then flags the NPC with ATTR_OBF so it cannot fire again. Values above 128
		// fire when the player leaves a square of (distance - 128) cells; for example, 130 fires
		// once the player is more than 2 cells away on either axis.
		if (!m_intr_stop)
		{ //連続接触禁止
			if (ch.m_touch_distance > 0)
			{
				if (GameCore.m_escape_counter == 0 && (!btst(ch.m_flags, Field.ATTR_OBF)))
				{
					if (DebugMenu.m_hide_npc || !ch.IsInCell())
					{
						//何もしない
					}
					else
					{
						int xd = ch.m_x / 8 - m_player.m_x / 8;
						int yd = ch.m_y / 8 - m_player.m_y / 8;
						xd = System.Math.Abs(xd);
						yd = System.Math.Abs(yd);
						if (ch.m_touch_distance <= ATTR_F1)
						{
							if (xd <= ch.m_touch_distance && yd <= ch.m_touch_distance)
							{
								GameCore.m_scriptDrive.SetDistanceInterrupt(ch);
								ch.m_touch_distance = 0;
								ch.m_flags |= Field.ATTR_OBF;
							}
						}
						else
						{
							int chk = ch.m_touch_distance - ATTR_F1;
							if (xd > chk || yd > chk)
							{
								GameCore.m_scriptDrive.SetDistanceInterrupt(ch);
								ch.m_touch_distance = 0;
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// First per-frame pass for one character. It picks the pixel speed from dash, jump and
	/// half-speed cells, sets water drawing and forced facing, and runs the character's own update.
	/// It then advances any jump frame, steps m_x and m_y toward the cell (diagonally on slope
	/// cells), and feeds queued command moves into CharaMove.
	/// </summary>
	public void CharaUpdate(Character ch)
	{
		if (DebugMenu.m_hide_npc && !ch.IsPlayer())
		{
			return;
		}
		//ラストボスもどき
		if (!ch.m_flag_ok)
		{
			return;
		}
		int speed = ch.GetSpeedDot();
		int attr = m_bg.GetAttr(ch.m_cell_x, ch.m_cell_y);
		if (ch.m_jump_cnt > 0 && m_jump_attr == ATTR_JP1)
		{
			ch.m_dash = true;
		}
		// Dash speed 4 applies only when both coordinates are multiples of 4; otherwise 4-unit
		// steps would overshoot the 8-unit cell grid from an odd position.
		if (ch.m_dash && (ch.m_x & 3) == 0 && (ch.m_y & 3) == 0)
		{
			speed = 4;
		}
		if (ch.m_jump_cnt > 0 && m_jump_attr == ATTR_JP2)
		{
			ch.m_dash = false;
			speed = 2;
		}
		if (ch.m_jump_cnt > 0 && m_jump_attr == ATTR_JP1)
		{
			speed = 4;
		}
		// Bit 0x80 of m_flags marks half-speed movement. It is recomputed each frame: cleared here
		// and set below.
		ch.m_flags &= (~0x80);

		// Half speed (ATTR_MV2) applies only when bit 23 of the start cell is clear. While moving,
		// the attribute saved by CharaMoveCell at the start of the step is used; at rest, the
		// current cell's is. For example, speed 4 drops to 2, or stays 2 when dashing on even
		// coordinates.
		if ((ch.m_bg_attr & 0x800000) == 0x000000)
		{
			if (ch.m_moving)
			{
				if (btst(ch.m_bg_attr, ATTR_MV2))
				{
					if (speed >= 2)
					{
						ch.m_flags |= 0x80;
						speed /= 2;
						if (ch.m_dash && (ch.m_x & 1) == 0 && (ch.m_y & 1) == 0)
						{
							speed = 2;
						}
					}
				}
			}
			else
			{
				if (btst(attr, ATTR_MV2))
				{
					if (speed >= 2)
					{
						ch.m_flags |= 0x80;
						speed /= 2;
						if (ch.m_dash && (ch.m_x & 1) == 0 && (ch.m_y & 1) == 0)
						{
							speed = 2;
						}
					}
				}
			}
		}
		// Only characters flagged ATTR_OBU are drawn half-submerged on water; everyone else is
		// reset to normal drawing whenever their cell is not water or they have a vertical offset.
		if (ch.m_ch != null)
		{
			if (btst(attr, ATTR_MIZU) && ch.m_ofs_y == 0)
			{
				if (btst(ch.m_flags, ATTR_OBU))
				{
					ch.m_water_draw = true;
					ch.m_ch.m_half_alpha = true;
				}
			}
			else
			{
				ch.m_water_draw = false;
				ch.m_ch.m_half_alpha = false;
			}
		}
		// btst on ATTR_FXR also matches cells carrying only ATTR_BEF or ATTR_AFT. Those match no
		// case, so m_force_dir stays 0.
		ch.m_force_dir = 0;
		if (btst(attr, ATTR_FXR))
		{
			switch (attr & ATTR_FXR)
			{
				case Field.ATTR_FXD:
					ch.m_force_dir = 2;
					break;
				case Field.ATTR_FXU:
					ch.m_force_dir = 1;
					break;
				case Field.ATTR_FXL:
					ch.m_force_dir = 3;
					break;
				case Field.ATTR_FXR:
					ch.m_force_dir = 4;
					break;
			}
		}

		// Script-driven characters are moved by their own update, so the grid stepping below is
		// skipped for them.
		ch.Update();
		if (ch.m_script_move)
		{
			return;
		}

		// Each jump frame calls CharaMove forced in the current facing. It only takes effect once
		// the previous step has finished, so the character hops cell by cell while m_ofs_y follows
		// the table. JP1 ends with m_jump_cnt -1 as a landing marker; JP2 ends at 0.
		if (ch.m_jump_cnt > 0)
		{
			if (m_jump_attr == ATTR_JP1)
			{
				CharaMove(ch, ch.m_dir, true);
				ch.m_ofs_y = m_jump_kidou[(m_jump_kidou.Length) - ch.m_jump_cnt];
				ch.m_jump_cnt--;
				if (ch.m_jump_cnt == 0)
				{
					ch.m_jump_cnt = -1;
					test_hit_npc(ch);
				}
			}
			if (m_jump_attr == ATTR_JP2)
			{
				CharaMove(ch, ch.m_dir, true);
				ch.m_ofs_y = m_jump_kidou2[(m_jump_kidou2.Length) - ch.m_jump_cnt];
				ch.m_jump_cnt--;
				if (ch.m_jump_cnt == 0)
				{
					test_hit_npc(ch);
				}
			}
		}

		// On slope cells (ATTR_NA2) and for command option 1, y moves at half speed while x is
		// still moving. For example, speed 4 moves x by 4 and y by 2 per frame. Once x arrives, y
		// finishes at full speed only for up or down facings.
		int nx = ch.m_cell_x * 8;
		int ny = ch.m_cell_y * 8;
		if (btst(attr, ATTR_NA2) || ch.m_cmd_opt == 1)
		{
			if (ch.m_dash && (ch.m_x & 3) == 0)
			{
				speed = 4;
			}
			if (ch.m_x != nx)
			{
				ch.m_moving = true;
				if (ch.m_x < nx)
				{
					ch.m_x += speed;
				}
				else
				{
					ch.m_x -= speed;
				}
				if (ch.m_y < ny)
				{
					ch.m_y += (speed / 2);
				}
				else
				{
					ch.m_y -= (speed / 2);
				}
			}
			else
			{
				ch.m_moving = false;
			}
			if (ch.m_dir == 0 || ch.m_dir == 1)
			{
				if (ch.m_y != ny)
				{
					if (ch.m_y < ny)
					{
						ch.m_y += speed;
					}
					else
					{
						ch.m_y -= speed;
					}
				}
			}
		}
		else
		{
			if (ch.m_x != nx)
			{
				ch.m_moving = true;
				if (ch.m_x < nx)
				{
					ch.m_x += speed;
				}
				else
				{
					ch.m_x -= speed;
				}
			}
			if (ch.m_y != ny)
			{
				ch.m_moving = true;
				if (ch.m_y < ny)
				{
					ch.m_y += speed;
				}
				else
				{
					ch.m_y -= speed;
				}
			}
		}
		//制御用
		bool cmd = (ch.m_cmd_opt & 4) != 0;
		// Option bit 4 runs a command move until the target cell is reached, adding one more step
		// each frame that the target has not been reached.
		if (cmd)
		{
			if (ch.m_cmd_target_x == ch.m_cell_x && ch.m_cmd_target_y == ch.m_cell_y)
			{
				ch.m_cmd_nmove = 0;
				ch.m_cmd_opt = 0;
			}
			else
			{
				ch.m_cmd_nmove++;
			}
		}
		// A queued command step starts only when the character is aligned on x (and on y unless
		// option 1). Option 2 restores the facing afterwards so the character can move without
		// turning. The last step resets the command direction and clears flag 0x10.
		if (ch.m_cmd_nmove > 0)
		{
			if (ch.m_x == nx)
			{
				if (ch.m_y == ny || ch.m_cmd_opt == 1)
				{
					if (ch.m_x == nx && ch.m_y == ny)
					{
						ch.m_cmd_nmove--;
					}
					ch.m_moving = false;
					//内部的に移動
					int bak = ch.m_dir;
					CharaMove(ch, ch.m_cmd_dir, ch.m_cmd_force);
					if (ch.m_cmd_opt == 2)
					{
						ch.SetDir(bak);
					}
					ch.m_moving = true;
					//終了判定
					if (ch.m_cmd_nmove == 0)
					{
						ch.m_cmd_dir = -1;
						ch.m_flags &= (~0x10);
					}
				}
			}
		}
		else
		{
			ch.m_cmd_dir = -1;
			if (ch.m_x == nx)
			{
				if (ch.m_cmd_opt == 1)
				{
					ch.m_moving = false;
				}
			}
		}
	}
	//--------------------------------------------------------------------------
	// 説明：アトリビュートへのbit演算
	//--------------------------------------------------------------------------
	private bool btst(int a, int b)
	{
		// True when a and b share any set bit. For example, btst(0x800000, ATTR_ATD) is true
		// because ATD includes bit 23, so a plain up-conveyor cell also matches.
		return (a & b) != 0;
	}
	//--------------------------------------------------------------------------
	// 説明：アトリビュートへのbit演算ビットが同じ立っているか
	//--------------------------------------------------------------------------
	private bool bequ(int a, int b)
	{
		// True when every bit of b is present in a. For example, bequ(0x980000, ATTR_ATD) is true
		// because ATR contains ATD's bits, which is why CharaUpdate2 compares a masked value with
		// == instead.
		return ((a & b) == b);
	}
	private bool atb_equ(int a, int b)
	{
		// Compares only the low 16 bits of a with b.
		return ((a & 0xFFFF) == b);
	}
	//--------------------------------------------------------------------------
	// 説明：キャラクターNO
	//--------------------------------------------------------------------------
	public Character GetNpc(int no)
	{
		// Index into m_npc, where 0 is the player after a map load. An index past the end logs an
		// error and returns null.
		if (no >= m_npc.Count)
		{
			Debug.LogError("npc no error:"+no);
			return null;
		}
		return m_npc[no];
	}
	/// <summary>
	/// Acts only when the door bits (ATTR_DOR2) differ between the two attributes. On map/m24out,
	/// crossing the two door spans at column 12 (rows 44 to 46) or column 43 (rows 32 to 34) starts
	/// m24Event instead. Elsewhere, visible characters trigger DoorOpen at their screen position.
	/// </summary>
	private void DoorOpenCheck(Character ch, int attr_now, int attr_prev)
	{
		if ((attr_now & ATTR_DOR2) != (attr_prev & ATTR_DOR2))
		{
			if (m_bg.m_fname == "map/m24out")
			{
				switch (ch.m_cell_x)
				{
				case 12:
					if (ch.m_cell_y >= 44 && ch.m_cell_y <= 46)
					{
						m24Event.Init();
					}
					break;
				case 43:
					if (ch.m_cell_y >= 32 && ch.m_cell_y <= 34)
					{
						m24Event.Init();
					}
					break;
				}
			}
			else if (!ch.m_hide)
			{
				m_bg.DoorOpen(ch.GetScreenX(), ch.GetScreenY(), -2, attr_now & ATTR_DOR2);
			}
		}
	}
	/// <summary>
	/// Commits a one-cell step in cell coordinates only; CharaUpdate later moves the pixels. It
	/// also records the start cell's attribute for half-speed checks, leaves footprints, wraps
	/// across the map edge on looping maps, updates the floor, runs door checks and notes player
	/// movement.
	/// </summary>
	public void CharaMoveCell(Character ch, int dx, int dy, bool force = false)
	{
if (ch == null)
{
	return;
}
		int old_x = ch.m_cell_x;
		int old_y = ch.m_cell_y;
		int attr = m_bg.GetAttr(ch.m_cell_x, ch.m_cell_y);
		ch.m_bg_attr = attr;
		// Footprints need the high 16 bits of the start cell to equal ATTR_AFT exactly, and a
		// visible, active, non-flying character.
		if ((attr & 0xffff0000) == Field.ATTR_AFT &&
			!ch.m_hide &&
			ch.m_flag_ok && ch.m_collision_type != Field.ATTR_OBF)
		{
			m_bg.SetAshiato(ch.m_cell_x, ch.m_cell_y, ch.m_dir);
		}
		//x移動
		if (dx != 0 && ch.m_x % 8 == 0)
		{
			//ループ
			if (m_bg.m_loop)
			{
				// Wrapping sets the cell just outside the opposite edge so the step lands on the
				// edge. For example, on a 64-wide map, cell 63 moving right becomes -1 with m_x
				// -8, then 0; cell 0 moving left becomes 64, then 63.
				if (dx > 0)
				{
					if (ch.m_cell_x >= m_bg.m_map_w - 1)
					{
						ch.m_cell_x = -dx;
						ch.m_x = ch.m_cell_x * 8;
					}
				}
				else
				{
					if (ch.m_cell_x <= 0)
					{
						ch.m_cell_x = m_bg.m_map_w - 1 - dx;
						ch.m_x = ch.m_cell_x * 8;
					}
				}
			}
			ch.m_cell_x += dx;
		}
		//y移動
		if (dy != 0)
		{
			// A vertical step needs y on the cell grid unless force is set; CharaMove passes force
			// when the facing just changed.
			if (ch.m_y % 8 == 0 || force)
			{
				//ループ
				if (m_bg.m_loop)
				{
					if (dy > 0)
					{
						if (ch.m_cell_y >= m_bg.m_map_h - 1)
						{
							ch.m_cell_y = -dy;
							ch.m_y = ch.m_cell_y * 8;
						}
					}
					else
					{
						if (ch.m_cell_y <= 0)
						{
							ch.m_cell_y = m_bg.m_map_h - 1 - dy;
							ch.m_y = ch.m_cell_y * 8;
						}
					}
				}
				ch.m_cell_y += dy;
			}
		}

		//フロアフラグ設定
		int nattr = m_bg.GetAttr(ch.m_cell_x, ch.m_cell_y);
		// Mid-jump steps keep the floor. Otherwise a character on floor 0 takes the new floor
		// bits, and a character on a floor drops to 0 only on a cell whose attribute is entirely
		// 0. For example, floor 0x80 stepping onto 0x40 stays 0x80.
		if (ch.m_jump_cnt == 0)
		{
			if ((nattr & 0xC0) != (attr & 0xC0))
			{
				if (ch.m_floor == 0)
				{
					ch.m_floor = (nattr & 0xC0);
				}
				else if (nattr == 0)
				{
					ch.m_floor = 0;
				}
			}
		}
		if ((ch.IsPlayer() && !ch.m_hide) || m_event_state != 0)
		{
			DoorOpenCheck(ch, nattr, attr);
		}
		if (ch.IsPlayer())
		{
			if (ch.m_cell_x != old_x || ch.m_cell_y != old_y)
			{
				m_player_moved = true;
			}
		}
		//開始
		ch.m_moving = true;
	}

	/// <summary>
	/// On maps with a second floor, two non-flying characters only count as touching when they
	/// share a floor or either is on floor 0. The mover's floor is worked out as CharaMoveCell
	/// would for the target x and the cells one hit width either side, using only positions that
	/// can_move allows without the NPC check. Returns false to cancel the hit.
	/// </summary>
	private bool check_floor_id(Character ch, Character npc, int x, int y)
	{
		//フロア状態チェック
		if (m_bg.m_has_2f)
		{
			if (ch.m_collision_type != ATTR_OBF)
			{
				if (npc.m_collision_type != ATTR_OBF)
				{
					int[] atack = {x, x - ch.m_hit_size_x, x + ch.m_hit_size_x};
					int oat = m_bg.GetAttr(ch.m_cell_x, ch.m_cell_y);
					for (int i = 0; i < 3; i++)
					{
						if (can_move(ch, atack[i], y, false))
						{
							int xfloor = ch.m_floor;
							int at = m_bg.GetAttr(atack[i], ch.m_cell_y);
							if ((at & 0xC0) != (oat & 0xC0))
							{
								if (xfloor == 0)
								{
									xfloor = (at & 0xC0);
								}
								else if (at == 0)
								{
									xfloor = 0;
								}
							}
							if (npc.m_floor != xfloor && npc.m_floor != 0 && xfloor != 0)
							{
								return false;
							}
						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the first character in m_npc order whose hit box contains (x, y). The box spans
	/// hit_size_x cells either side of the NPC and hit_size_y cells above it but none below. For
	/// example, an NPC at (10, 20) with sizes 1 and 2 covers x 9 to 11 and y 18 to 20. Inactive,
	/// hidden, jumping, command-forced and auto-moving characters are skipped on both sides.
	/// </summary>
	public Character npc_hit_check(Character ch, int x, int y, bool talk = false)
	{
		if (DebugMenu.m_hide_npc)
		{
			return null;
		}
		// ラストボスもどき
		if (!ch.m_flag_ok)
		{
			return null;
		}
		if (ch.m_jump_cnt > 0)
		{
			return null;
		}
		//コマンド移動中
		if (ch.m_cmd_force)
		{
			return null;
		}
		Character hitch = null;
		for (int i = 0; i < m_npc.Count; i++)
		{
			Character npc = m_npc[i];
			// ラストボスもどき
			if (!npc.m_flag_ok)
			{
				continue;
			}
			//移動終了チェック
			if (npc.m_anim_stop)
			{
				continue;
			}
			//コマンド移動中
			if (npc.m_cmd_force)
			{
				continue;
			}
			if (npc.m_hide)
			{
				continue;
			}
			if (npc.m_jump_cnt > 0)
			{
				continue;
			}
			if (ch.m_npc_id != npc.m_npc_id)
			{
				if (x >= npc.m_cell_x - npc.m_hit_size_x &&
					x <= npc.m_cell_x + npc.m_hit_size_x &&
					y >= npc.m_cell_y - npc.m_hit_size_y &&
					y <= npc.m_cell_y)
				{
					if (check_floor_id(ch, npc, x, y))
					{
						hitch = npc;
						break;
					}
				}
			}
		}
		return hitch;
	}
	/// <summary>
	/// Allows or refuses moving to (x, y) against the map frame: columns xo1 to xo2 and rows yo1 +
	/// 4 to yo2. Looping maps always pass. On an edge cell, only the player may pass, and only if
	/// that edge's code permits it. For codes below 16, the player's attempt also stores (code
	/// &lt;&lt; 8) + op in m_jump_event for EventCheck, so this check has a side effect.
	/// </summary>
	public bool x1_y1_check(Character ch, int x, int y)
	{
		//リターンジャンプフレームチェック
		bool ret = true;
		if (m_bg.m_loop)
		{
			return true;
		}
		if (x < m_bg.m_xo1)
		{
			ret = false;
		}
		else if (x > m_bg.m_xo2)
		{
			ret = false;
		}
		else if (y < m_bg.m_yo1 + 4)
		{
			ret = false;
		}
		else if (y > m_bg.m_yo2)
		{
			ret = false;
		}
		int apos = -1;
		if (x == m_bg.m_xo1)
		{
			apos = 2;
		}
		else if (x == m_bg.m_xo2)
		{
			apos = 3;
		}
		else if (y == m_bg.m_yo1 + 4)
		{
			apos = 0;
		}
		else if (y == m_bg.m_yo2)
		{
			apos = 1;
		}
		if (apos != -1)
		{
			// For example, the left edge with code 0x0A and op 3 stores 0x0A03. Because
			// EventCheck's named cases are all 0x10 or higher, that value runs as a script on the
			// next stop. Bits in m_mout_unavailable close an edge instead.
			if (m_map_info.m_map_out == null || !ch.IsPlayer())
			{
				ret = false;
			}
			else
			{
				if (m_map_info.m_map_out[apos].m_ev == ATTR_OBF)
				{
					MapInfo.JumpInfo info = m_map_info.GetJumpInfo(m_map_info.m_map_out[apos].m_op);
					if (info == null)
					{
						ret = false;
					}
				}
				else if (m_map_info.m_map_out[apos].m_ev == ATTR_OBN)
				{
					ret = false;
				}
				else if (m_map_info.m_map_out[apos].m_ev < ATTR_OBF)
				{
					if ((apos == 0 && ((m_mout_unavailable & 0x1) != 0)) || (apos == 1 && ((m_mout_unavailable & 0x2) != 0))  || (apos == 2 && ((m_mout_unavailable & 0x4) != 0)) || (apos == 3 && ((m_mout_unavailable & 0x8) != 0)))
					{
						ret = false;
					}
					else
					{
						if (ch.IsPlayer())
						{
							m_jump_event = (m_map_info.m_map_out[apos].m_ev << 8) + m_map_info.m_map_out[apos].m_op;
						}
						else
						{
							ret = false;
						}
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Fails only when the position lies on one of the four edge lines and the map has no edge
	/// table.
	/// </summary>
	public bool x1_y2_check_xxx(Character ch, int x, int y)
	{
		//リターンジャンプフレームチェック
		bool ret = true;
		int apos = -1;
		if (x == m_bg.m_xo1)
		{
			apos = 2;
		}
		else if (x == m_bg.m_xo2)
		{
			apos = 3;
		}
		else if (y == m_bg.m_yo1 + 4)
		{
			apos = 0;
		}
		else if (y == m_bg.m_yo2)
		{
			apos = 1;
		}
		if (apos != -1)
		{
			if (m_map_info.m_map_out == null)
			{
				ret = false;
			}
		}
		return ret;
	}

	/// <summary>
	/// Movement test for flying characters. It ignores floors, one-way bits and solid tiles; it
	/// blocks only on NPCs, the ATTR_OBF bit, ATTR_MSTP for non-players and the frame check.
	/// </summary>
	public bool can_move_fly(Character ch, int x, int y, bool check_npc = true)
	{
		bool ret = true;
		//コマンド移動中
		if (ch.m_cmd_force)
		{
			return ret;
		}
		int self_attr = m_bg.GetAttr(ch.m_cell_x, ch.m_cell_y);
		int target_attr = m_bg.GetAttr(x, y);
		if (check_npc)
		{
			ret = (npc_hit_check(ch, x, y) == null);
		}
		if (btst(target_attr, ATTR_OBF))
		{
			ret = false;
		}
		if (btst(target_attr, Field.ATTR_MSTP))
		{
			if (!ch.IsPlayer())
			{
				ret = false;
			}
		}
		if (ret)
		{
			ret = x1_y1_check(ch, x, y);
		}
		return ret;
	}
	/// <summary>
	/// 空間座標上マス座標にアトリビュートでおけるかチェック
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	public bool can_move(Character ch, int x, int y, bool check_npc = true)
	{
		// Each later test can only clear ret, so the tests' order does not change the answer. The
		// exception is x1_y1_check, which runs only when no NPC blocks the cell, so an NPC
		// standing on an edge stops the edge code from being recorded.
		bool ret = true;
		//コマンド移動中
		if (ch.m_cmd_force)
		{
			return ret;
		}
		if (ch.m_collision_type == ATTR_OBF)
		{
			return can_move_fly(ch, x, y, check_npc);
		}
		int self_attr = m_bg.GetAttr(ch.m_cell_x, ch.m_cell_y);
		int target_attr = m_bg.GetAttr(x, y);
		int target_attr_event = m_bg.GetEventAttr(x, y);
		//キャラクターがいる場合移動不能
		if (check_npc)
		{
			Character hitch = npc_hit_check(ch, x, y);
			ret = (hitch == null);
		}
		//イベントじゃない場合
		if (ret)
		{
			ret = x1_y1_check(ch, x, y);
		}

		// Non-player characters are also kept off event cells, door cells, jump cells (0x3000) and
		// ATTR_MSTP cells.
		if (!ch.IsPlayer())
		{
			if (btst(target_attr_event, 0x08))
			{
				ret = false;
			}
			//ドア固定の場合移動不能
			if (btst(target_attr, ATTR_DOR2))
			{
				ret = false;
			}
			//海禁止
			if (btst(target_attr, 0x3000))
			{
				ret = false;
			}
			if (btst(target_attr, ATTR_MSTP))
			{
				ret = false;
			}
		}
		if (bequ(target_attr, ATTR_OB1) || bequ(target_attr, ATTR_OB2))
		{
			ret = false;
		}
		//水場判定
		if (btst(ch.m_flags, 0x02))
		{
			if (!btst(target_attr, Field.ATTR_MIZU))
			{
				ret = false;
			}
		}
		// Masking with ATTR_SP3 keeps bits 23 and 18, so this matches treasure-box cells that are
		// not on an automatic-move cell.
		if ((target_attr & Field.ATTR_SP3) == Field.ATTR_TBOX)
		{
			ret = false;
		}

		//一方通行
		if (btst(target_attr, 0x0F))
		{
			if (ch.m_dir == 0 && btst(target_attr, 0x08))
			{
				ret = false;
			}
			if (ch.m_dir == 1 && btst(target_attr, 0x04))
			{
				ret = false;
			}
			if (ch.m_dir == 2 && btst(target_attr, 0x02))
			{
				ret = false;
			}
			if (ch.m_dir == 3 && btst(target_attr, 0x01))
			{
				ret = false;
			}
		}
		//フロア判断
		if (btst(target_attr, ATTR_CROS) && ch.m_floor == ATTR_F1 && btst(target_attr, ATTR_F2))
		{
			ret = false;
		}
		if (ch.m_floor == ATTR_F1 && btst(self_attr, ATTR_F2) && !btst(target_attr, ATTR_F2 | ATTR_F1))
		{
			ret = false;
		}
		if (ch.m_floor == ATTR_F2 && btst(target_attr, ATTR_F1))
		{
			ret = false;
		}
		return ret;
	}
	/// <summary>
	/// 文字キャラクターをソート
	/// </summary>
	private Character[] sort_character()
	{
		// Stable insertion sort by m_y ascending on a copy, so m_npc keeps its order and equal
		// rows keep list order. For example, y values 40, 16, 32 come out as 16, 32, 40.
		Character[] arr = new Character[m_npc.Count];
		var i = 0;
		for (i = 0; ((i < m_npc.Count)); (i) += (1))
		{
			arr[i] = m_npc[i];
		}
		int end = arr.Length;
		var k = 0;
		for (i = 1; ((i < end)); (i) += (1))
		{
			Character tmp = arr[i];
			if (arr[i - 1].m_y > tmp.m_y)
			{
				k = i;
				do
				{
					arr[k] = arr[k - 1];
					k--;
				}while((k > 0 && arr[k - 1].m_y > tmp.m_y));
				arr[k] = tmp;
			}
		}
		return arr;
	}
	/// <summary>
	/// Sets render priority, depth and screen position for one character. The base priority is 2650
	/// + cell_y. A floor-0x80 character with a 0xC0 event cell within 4 rows above it, or any
	/// flyer, uses 2600 or 2800 plus pri_val instead. Script-controlled priorities and render queue
	/// 3990 are left alone.
	/// </summary>
	private void SetDrawPos(Character ch, int pri_val)
	{
		int chy = 2650 + ch.m_cell_y;

		if (ch.m_floor == ATTR_F1)
		{
			for (int i = -4; i <= 0; i++)
			{
				int attr2 = m_bg.GetEventAttr(ch.m_cell_x, ch.m_cell_y + i);
				if (attr2 == (ATTR_F1 | ATTR_F2))
				{
					chy = 2600 + pri_val;
					break;
				}
			}
		}
		if (ch.m_collision_type == ATTR_OBF)
		{
			chy = 2800 + pri_val;
		}
		if (!ch.m_is_prio_script_ctrl && ch.m_ch != null)
		{
			if (ch.m_ch.m_mtl.renderQueue != 3990)
			{
				ch.SetPriority(chy);
			}
		}
		// The inner division is integer division. For example, m_y 80 and offset_y 5 give (180 +
		// 90) / 18 = 15, so the depth is 1 - 0.075 = 0.925.
		ch.SetDepth(1.0f - ((ch.m_y * 36 / Field.ATTR_OBF + m_bg.m_offset_y * 18 ) / 18) * 0.005f);
		int x = ch.m_x - m_bg_x;
		int y = ch.m_y - m_bg_y;
		// On looping maps, the offset from the camera is folded into half the map size either way.
		// For example, width 64 gives a wrap of 512, so x 400 becomes -112 and the character draws
		// on the near side.
		if (m_bg.m_loop)
		{
			int loopw = m_bg.m_map_w * 8;
			int looph = m_bg.m_map_h * 8;
			if (x < -loopw / 2)
			{
				x += loopw;
			}
			if (x > loopw / 2)
			{
				x -= loopw;
			}
			if (y < -looph / 2)
			{
				y += looph;
			}
			if (y > looph / 2)
			{
				y -= looph;
			}
		}
		int dx = (x * 36 / Field.ATTR_OBF + m_offset_x + m_bg_offset_x + m_bg_shake_x);
		int dy = (-y * 36 / Field.ATTR_OBF + m_offset_y + m_bg_offset_y + m_bg_shake_y);
		ch.SetScreenPos(dx , dy);
		ch.m_shadow_draw = false;
		// Flagged NPCs show their shadow only while the player is dashing.
		if (btst(ch.m_flags, Field.ATTR_OBL) && ch != m_player)
		{
			if (m_player.m_dash)
			{
				ch.m_shadow_draw = true;
			}
		}
	}
	/// <summary>
	/// A JP1 jump needs something to clear: the next cell must be solid (ATTR_OB1/OB2) or carry any
	/// automatic-move or slide bit.
	/// </summary>
	private bool jump_check(Character ch)
	{
		int next_attr = m_bg.GetAttr(CharaNextX(ch, 1), CharaNextY(ch, 1));
		bool ret = false;
		if (bequ(next_attr, Field.ATTR_OB1) || bequ(next_attr, Field.ATTR_OB2))
		{
			ret = true;
		}
		if (btst(next_attr, ATTR_ATR | ATTR_KAN))
		{
			ret = true;
		}
		return ret;
	}
	/// <summary>
	/// Turns a requested direction into a step. It remaps the direction on slope cells, handles
	/// diagonals 4 to 7, and sets the facing. It starts JP1 or JP2 jumps, triggers touch and tackle
	/// contact, and then commits the step through CharaMoveCell or tries to slide around the
	/// obstacle. Calls made while the character is still moving are ignored.
	/// </summary>
	public void CharaMove(Character ch, int dir, bool force, bool nest = false)
	{
		int dx = 0;
		int dy = 0;
		int ox = ch.m_cell_x;
		int oy = ch.m_cell_y;
		int old_dir = 0;
		bool retry = false;

		Character hitch = null;

		//移動中は操作しない
		if (ch.m_moving)
		{
			return;
		}
		int attr = m_bg.GetAttr(ch.m_cell_x, ch.m_cell_y);
		// On a slope cell that also carries ATTR_NAR, up is turned into right and down into left.
		if (btst(attr, ATTR_NA2) && btst(attr, ATTR_NAR))
		{
			if (dir == 0)
			{
				dir = 3;
			}
			if (dir == 1)
			{
				dir = 2;
			}
		}

		switch (dir)
		{
			case 2:
				dx = -1;
				if (ch.IsPlayer())
				{
					// The player walking left onto a down-conveyor cell whose cell below carries
					// ATTR_NAU also steps down, making the move diagonal.
					int next_attr1 = m_bg.GetAttr(ch.m_cell_x - 1, ch.m_cell_y);
					int next_attr2 = m_bg.GetAttr(ch.m_cell_x - 1, ch.m_cell_y + 1);
					if (btst(next_attr1, ATTR_ATD))
					{
						if (btst(next_attr2, ATTR_NAU))
						{
							dy = 1;
						}
					}
				}
				break;
			case 3:
				dx = 1;
				break;
			case 0:
				dy = -1;
				break;
			case 1:
				dy = 1;
				break;
			case 4:
				dir = 2;
				dx = -1;
				dy = -1;
				break;
			case 5:
				dir = 3;
				dx = 1;
				dy = -1;
				break;
			case 6:
				dir = 2;
				dx = -1;
				dy = 1;
				break;
			case 7:
				dir = 3;
				dx = 1;
				dy = 1;
				break;
		}
		old_dir = ch.m_dir;

		ch.SetDir(dir);
		// A forced move skips every check and commits the step in the new facing.
		if (force)
		{
			CharaMoveCell(ch, dx, dy);
			return;
		}


		//一方通行：上下ミラー状態移動方向変換
		if (btst(attr, (ATTR_NAU | ATTR_NAD | ATTR_NAL | ATTR_NAR)))
		{
			switch (ch.m_dir)
			{
				case 2:
					if (btst(attr, (ATTR_NAL)))
					{
						if (btst(attr, (ATTR_RUP)))
						{
							dy++;
						}
						else
						{
							dy--;
						}
					}
					break;
				case 3:
					if (btst(attr, (ATTR_NAR)))
					{
						if (btst(attr, (ATTR_RUP)))
						{
							dy--;
						}
						else
						{
							dy++;
						}
					}
					break;
				case 0:
					if (btst(attr, (ATTR_NAU)))
					{
						if (btst(attr, (ATTR_RUP)))
						{
							ch.m_dir = 3;
							dx++;
						}
						else
						{
							ch.m_dir = 2;
							dx--;
						}
					}
					break;
				case 1:
					if (btst(attr, (ATTR_NAD)))
					{
						if (btst(attr, (ATTR_RUP)))
						{
							ch.m_dir = 2;
							dx--;
						}
						else
						{
							ch.m_dir = 3;
							dx++;
						}
					}
					break;
			}
		}

		//ジャンプ
		if (ch.m_collision_type != ATTR_OBF)
		{
			// JP1 needs dash and a free landing cell 4 ahead plus an obstacle in between; JP2
			// needs only a free cell 2 ahead. A blocked landing makes the player record the NPC
			// there as the contact target.
			if (btst(attr, ATTR_JP1))
			{
				if (ch.m_jump_cnt == 0)
				{
					if (ch.m_dash || IsKeyDash())
					{
						if (can_move(ch, CharaNextX(ch, 4), CharaNextY(ch, 4)))
						{
							if (jump_check(ch))
							{
								m_jump_attr = ATTR_JP1;
								ch.m_jump_cnt = m_jump_kidou.Length;
							}
						}
						else
						{                   
							if (ch.IsPlayer())
							{
								hitch = npc_hit_check(ch, CharaNextX(ch, 4), CharaNextY(ch, 4));
							}                
						}
					}
				}
			}

			if (btst(attr, ATTR_JP2))
			{
				if (ch.m_jump_cnt == 0)
				{
					if (can_move(ch, CharaNextX(ch, 2), CharaNextY(ch, 2)))
					{
						m_jump_attr = ATTR_JP2;
						ch.m_jump_cnt = m_jump_kidou2.Length;
					}
					else
					{
						if (ch.IsPlayer())
						{
							hitch = npc_hit_check(ch, CharaNextX(ch, 2), CharaNextY(ch, 2));
						}  
					}
				}
			}
		}

		//接触イベント処理
		bool check = can_move(ch, ox + dx, oy + dy);
		if (hitch == null)
		{
			hitch = npc_hit_check(ch, ox + dx, oy + dy);
		}

		// Contact handling. The player starts touch or tackle NPCs (tackle ones only if the cell
		// is free apart from NPCs), and an NPC tackling the player starts unless the player is on
		// an ATTR_MSTP cell. A cell blocked only by an NPC sets nest so no slide is tried.
		if (hitch != null)
		{
			if (!hitch.m_transparent && !hitch.m_talk_only)
			{
				if (ch.IsPlayer())
				{
					if (hitch.IsTouchType() || hitch.IsTackleType())
					{
						if (!hitch.IsTackleType() || can_move(ch, ox + dx, oy + dy, false))
						{
							if (TalkStart(hitch))
							{
								return;
							}
						}
					}
				}
				if (hitch.IsPlayer())
				{
					if (ch.IsTackleType())
					{
						int resolv = m_bg.GetAttr(hitch.m_cell_x, hitch.m_cell_y);
						if (!btst(resolv, ATTR_MSTP))
						{
							if (TalkStart(ch))
							{
								return;
							}
						}
					}
				}
				if (can_move(ch, ox + dx, oy + dy, false))
				{
					nest = true;
				}
			}
		}

		//進める場合
		if (check)
		{
			// A changed facing is passed on as force so the vertical step is not refused for being
			// off the grid.
			if (old_dir != ch.m_dir)
			{
				retry = true;
			}
			CharaMoveCell(ch, dx, dy, retry);
		}
		//進めない場合斜め調整
		else
		{
			int next_attr = m_bg.GetAttr(ox + dx, oy + dy);
			if ((next_attr & (ATTR_SP3)) == Field.ATTR_TBOX)
			{
				nest = true;
			}
			if (m_jump_event != 0)
			{
				nest = true;
			}
			if (btst(attr, 0x3000))
			{
				nest = true;
			}
			// When blocked, the character tries to slide around. A vertical move checks the
			// diagonal cells left, then right, in the target row; a horizontal move checks up,
			// then down, in the target column. It sidesteps toward the first open one. For
			// example, moving up from (10, 10) past a wall with (9, 9) open steps left to (9, 10).
			// The nested call sets nest, so there is at most one extra step.
			if (dy != 0 && !nest)
			{
				check = can_move(ch, ox - 1, oy + dy, false);
				if (check)
				{
					CharaMove(ch, 2, false, true);
				}
				else
				{
					check = can_move(ch, ox + 1, oy + dy, false);
					if (check)
					{
						CharaMove(ch, 3, false, true);
					}
				}
			}
			else if (dx != 0 && !nest)
			{
				check = can_move(ch, ox + dx, oy - 1, false);
				if (check)
				{
					CharaMove(ch, 0, false, true);
				}
				else
				{
					check = can_move(ch, ox + dx, oy + 1, false);
					if (check)
					{
						CharaMove(ch, 1, false, true);
					}
				}

			}
		}
	}
	/// <summary>
	/// One frame of the field, chosen by m_state. NORMAL updates (or only draws while paused). The
	/// MAPJUMP states wait on GS.FadeIsEnd before and after MapJump. Menu and area-map states hand
	/// control elsewhere and come back. The MASK states run the circle transition, and ENCOUNT
	/// plays EncountEvent and then starts the battle. Most paths end with Draw.
	/// </summary>
	public void Update()
	{
		m_uifield.PadControl();
		switch (m_state)
		{
		case State.NORMAL:
			if (GameCore.IsPause())
			{
				Draw();
				return;
			}
			if(m_tex_released)
			{
				ReloadTexture();
			}
			if (m_event_state == 1)
			{
				UpdateEvent();
			}
			else
			{
				UpdateNormal();
			}
			break;
		case State.PAUSE:
			UpdatePause();
			break;
		case State.MAPJUMP_START:
			UpdateNormal();
			// On warp maps the jump waits here until WarpEvent clears m_field_event.
			if (is_warp_map() && m_field_event != null)
			{
				break;
			}
			if (m_fader_on)
			{
				if (m_fade_white)
				{
					GS.FadeOut_White(20);
				}
				else
				{
					GS.FadeOut(20);
				}
			}
			m_player.Stop();
			m_uifield.SetEnableTouch(false);
			m_state = State.MAPJUMP;
			break;
		case State.MAPJUMP:
			UpdateNormal();
			// The load waits until both the fade has ended and no save load is running;
			// UpdateNormal runs again straight after so the new map's positions are current before
			// drawing.
			if (GS.FadeIsEnd() && !SaveData.IsCurrentSaveLoad())
			{
				MapJump(m_next_map_no, m_next_map_x, m_next_map_y, m_next_map_dir);
				UpdateNormal();
				if (m_fader_on || m_fader_in_on)
				{
					GS.m_fade_delay = 2;					
					if (m_fade_white)
					{
						GS.FadeIn_White(20);
					}
					else
					{
						GS.FadeIn(20);
					}
					m_fader_in_on = false;
					m_fader_on = true;
				}
				m_state = State.MAPJUMP_END;
				m_black_map = false;
				m_fade_white = false;
			}
			break;
		case State.MAPJUMP_END:
			UpdateNormal();
			// With m_fader_on false, no fade is waited for, so the field returns to NORMAL on the
			// first MAPJUMP_END frame.
			if (GS.FadeIsEnd() || !m_fader_on)
			{
				if (is_warp_map() && m_field_event != null)
				{
					break;
				}
				m_state = State.NORMAL;
				m_uifield.SetEnableTouch(true);
				m_player_active = true;
			}
			break;
		case State.MENU_JUMP:
			if (GS.FadeIsEnd())
			{
				MenuManager.Instance.NextMenu(MENU_ID.MAIN);
				GS.m_fade_delay = 1;
				GS.FadeIn(20);
				m_state = State.MENU_END;
				GameCore.m_state = GameCore.State.MENU;
			}
			break;
		case State.MENU_END:
			m_state = State.NORMAL;
			m_uifield.SetEnableTouch(true);
			break;
		case State.AREA_MAP_OPEN:
			if (GS.FadeIsEnd())
			{
				// Before the area map opens, the player is moved one cell back against the facing
				// and turned round, unless the opening came from the world button or an event. For
				// example, facing right at (20, 5) gives (19, 5) facing left. map/m13out always
				// uses (4, 14) facing right.
				if (m_event_state == 0 && !m_menu_world_btn)
				{
					//エリアマップジャンプ時の立ち位置決定
					switch (m_player.m_dir)
					{
						case 2:
							if(m_bg.m_fname == "map/m27out" && m_player.m_cell_y < 7)
							{
								//バハラグ南入口対策
								SetPlayerPos(m_player.m_cell_x + 1, m_player.m_cell_y + 1, 3);
							}
							else
							{
								SetPlayerPos(m_player.m_cell_x + 1, m_player.m_cell_y, 3);
							}
							break;
						case 3:
							SetPlayerPos(m_player.m_cell_x - 1, m_player.m_cell_y, 2);
							break;
						case 0:
							SetPlayerPos(m_player.m_cell_x, m_player.m_cell_y + 1, 1);
							break;
						case 1:
							SetPlayerPos(m_player.m_cell_x, m_player.m_cell_y - 1, 0);
							break;
					}
					if(m_bg.m_fname == "map/m13out")
					{
						SetPlayerPos(4, 14, 3);
					}
				}
				m_menu_world_btn = false;
				m_state = State.AREA_MAP;
			}
			break;
		case State.AREA_MAP_OPEN_MENU:
			if (GS.FadeIsEnd())
			{
				m_state = State.AREA_MAP;
			}
			break;
		case State.AREA_MAP:
			// While the area map stays open, Update returns without drawing the field.
			GameCore.m_areamp.Update();
			if (GameCore.IsAreaMapClosed())
			{
				if (m_state == State.AREA_MAP)
				{
					ReloadTexture();
					m_state = State.NORMAL;
				}
			}
			else
			{
				return;
			}
			break;
		case State.MASK_CHANGE:
			GS.TransitionSetCircle(
				480,
				270, 960, 960, 30,
				GS.TransitionMode.CIRCLE_FADE_OUT);
			m_state = State.MASK_CHANGE2;
			m_wait_timer = 8;
			break;
		case State.MASK_CHANGE2:
			if (GS.TransitionIsEnd())
			{
				// The mask layers switch after the fade-out transition ends and the 8-frame
				// countdown expires, then the fade-in runs.
				if (--m_wait_timer == 0)
				{
					m_bg.SetMaskVisible(m_black_out_attr, 0);
					GS.TransitionSetCircle(
						480,
						270, 960, 960, 30,
						GS.TransitionMode.CIRCLE_FADE_IN);
					m_state = State.MASK_CHANGE_END;
				}
			}
			break;
		case State.MASK_CHANGE_END:
			if (GS.TransitionIsEnd())
			{
				m_state = State.NORMAL;
			}
			break;
		case State.ENCOUNT:
			// The battle starts on the frame after EncountEvent clears itself. The monster id
			// comes from the low nibble of the NPC event and the place id from the next nibble.
			// Events of 0x1900 and up also pass (low byte + 1) as the event id. For example,
			// 0x1923 gives monster 3, place 2 and event id 0x24.
			if (m_field_event == null)
			{
				m_state = State.NORMAL;
				m_encount_info.m_monster_id = m_encount_char.m_event & 15;
				m_encount_info.m_place_id = (m_encount_char.m_event >> 4) & 15;
				BattleWork.special_number = 0;
				if (m_encount_char.m_event >= 0x1900)
				{
					m_encount_event_id = (m_encount_char.m_event & 0xff) + 1;
				}
				GameCore.ZakoBattleStart(-1, m_encount_char, m_encount_event_id);
				m_encount_event_id = 0;
				return;
			}
			else
			{
				m_field_event.Update();
			}
			break;
		}

		Draw();
	}

	private static SSObject m_tisou;

	/// <summary>
	/// Renders the player into render texture 1 and advances the raster parameters, with the y
	/// amplitude taken from the debug value divided by 10.
	/// </summary>
	private void laster_test()
	{
		if (m_tisou == null)
		{
			m_tisou = new SSObject();
			m_tisou.Load("effect/dmg_230_lightball.ssb", true);
			m_tisou.SetAlpha(1.0f);
		}

		GS.BeginRenderTexture(1);
		m_player.Draw();
		GS.EndRenderTexture(1);
		m_raster_param_x.x = 0.0f;
		m_raster_param_x.y = 0.0f;
		m_raster_param_x.z += 0.01f;

		m_raster_param_y.x = 1.0f;
		m_raster_param_y.y = Util.m_debug_x / 10f;
		m_raster_param_y.z += 0.00f;
	}
	/// <summary>
	/// Renders the background and layer 2 into two render textures and draws both with the current
	/// mosaic size. The size rises by 20 per call until it passes 300 (reaching 320), then falls by
	/// 20 until it drops below 30 (reaching 20).
	/// </summary>
	private void mosaic_test()
	{
		GS.BeginRenderTexture(0);
		m_bg.Draw(true);
		GS.EndRenderTexture(0);
		int bg_x = (m_bg.m_draw_x);
		int bg_y = (m_bg.m_draw_y);
		GS.BeginRenderTexture(1);
		m_bg.m_layers[2].DrawLayer(bg_x - 60, bg_y - 127, 0, 1080, 792);
		GS.EndRenderTexture(1);

		GS.DrawMosaicTexture(0, 0, GS.GetRenderTexture(0), Color.white, m_mosaic_param, 2600, 0);
		GS.DrawMosaicTexture(0, 0, GS.GetRenderTexture(1), Color.white, m_mosaic_param, 2920, 0);
		if (m_mosaic_flag == false)
		{
			m_mosaic_param += 20;
			if (m_mosaic_param > 300)
			{
				m_mosaic_flag = true;
			}
		}
		else if (m_mosaic_flag == true)
		{
			m_mosaic_param -= 20;
			if (m_mosaic_param < 30)
			{
				m_mosaic_flag = false;
			}
		}
	}
	public static float m_mosaic_param = 0;

	//--------------------------------------------------------------------------
	// 説明：画面の描画
	//--------------------------------------------------------------------------
	private int m_prev_draw_frame = 0;
	public bool m_mosaic_flag = false;

	/// <summary>
	/// Draws at most once per Unity frame, keyed on Time.frameCount, so the colour fades advanced
	/// here step once per frame however often Draw is called. Characters are drawn before the
	/// m_black_map check, and the background after it, with its position computed from the camera
	/// at 36/16 scale.
	/// </summary>
	public void Draw()
	{
		if (m_bg == null || m_bg.m_fname == null)
		{
			return;
		}
		if (m_prev_draw_frame != Time.frameCount)//描画スキップ
		{
			m_prev_draw_frame = Time.frameCount;
		}
		else
		{
			return;
		}
		// Any non-zero effect parameter tints the background and every character each frame.
		if (m_effect_param != 0)
		{
			m_bg.SetColor(m_effect_color);
			for (int i = 0; i < m_npc.Count; i++)
			{
				Character npc = m_npc[i];
				npc.SetColor(m_effect_color);
			}
		}
		//背景フェードカラー更新
		if (m_is_inn_bg_change)
		{
			m_bg.SetColor(m_inn_bg_color);
			SetInnBgColorFlag(false);
		}
		if (m_bg_fade)
		{
			UpdateFadeOutBG();
		}

		//オブジェフェードカラー更新
		if (m_change_obj)
		{
			UpdateFadeOutObj();
		}
		if (!DebugMenu.m_hide_npc)
		{
			for (int i = 0; i < m_npc.Count; i++)
			{
				Character npc = m_npc[i];
				npc.Draw();
			}
		}
		else
		{
			m_player.Draw();
		}
		if (m_black_map)
		{
			return;
		}
		//背景
		m_bg.SetPos(
			((m_bg_x + m_bg_offset_x) * 36 / Field.ATTR_OBF + m_bg_shake_x), //背景左端
			((m_bg_y + m_bg_offset_y) * 36 / Field.ATTR_OBF + m_bg_shake_y),
			(- m_bg_scrll_x / 4),
			(- m_bg_scrll_y / 4)	//中央微調整
		);
		if (m_state != State.ENCOUNT)
		{
			if (m_is_field_raster)
			{
				DrawFieldRaster();
			}
			else
			{
				m_bg.Draw(true);
			}
		}
		// The field buttons draw only in states NORMAL through MAPJUMP_END.
		if (m_menu_button_display && (int)m_state <= 5)
		{
			m_uifield.Draw();
		}

		// The debug overlay draws the edge frame (xo1 to xo2, yo1 + 4 to yo2) and the camera clamp
		// frame used by SetBgPos, converted with the same 8 * 36 / 16 scaling.
		if (DebugMenu.m_disp_x1_y1)
		{
			int bgx = m_bg.m_draw_x - m_bg.m_offset_x * 8 * 36 / ATTR_OBF;
			int bgy = m_bg.m_draw_y - m_bg.m_offset_y * 8 * 36 / ATTR_OBF;

			int r1x = m_bg.m_xo1 * 8 * 36 / Field.ATTR_OBF - bgx;
			int r1y = (m_bg.m_yo1 + 4)* 8 * 36 / Field.ATTR_OBF - bgy;
			int r2x = (m_bg.m_xo2 + 1) * 8 * 36 / Field.ATTR_OBF - bgx;
			int r2y = (m_bg.m_yo2 + 1) * 8 * 36 / Field.ATTR_OBF - bgy;
			GS.DrawBoxLine(r1x, r1y, r2x, r2y, m_debug_line_color, 4000);

			int xs = m_bg.m_x1 + 17;
			int xe = m_bg.m_x2 - 17;
			int ys = m_bg.m_y1 + 16;
			int ye = m_bg.m_y2 - 13;
			int x1 = xs * 8 * 36 / Field.ATTR_OBF - bgx;
			int y1 = ys * 8 * 36 / Field.ATTR_OBF - bgy;
			int x2 = (xe + 1) * 8 * 36 / Field.ATTR_OBF - bgx;
			int y2 = (ye + 1) * 8 * 36 / Field.ATTR_OBF - bgy;
			GS.DrawBoxLine(x1, y1, x2, y2, Color.cyan, 4000);
		}
	}
	//--------------------------------------------------------------------------
	
	public bool IsKeyLeft()
	{
		// Pad direction keys compare the whole pad value, so a combined pad value matches none of
		// them; InputManager is checked as an alternative.
		return m_uifield.GetPadKey() == 0x04 || InputManager.IsInput(0x04, 0);
	}
	public bool IsKeyRight()
	{
		return m_uifield.GetPadKey() == 0x08 || InputManager.IsInput(0x08, 0);
	}
	public bool IsKeyUp()
	{
		return m_uifield.GetPadKey() == 0x01 || InputManager.IsInput(0x01, 0);
	}
	public bool IsKeyDown()
	{
		return m_uifield.GetPadKey() == 0x02 || InputManager.IsInput(0x02, 0);
	}
	private bool IsPlayerDash()
	{
		if (IsKeyDash())
		{
			return IsKeyLeft() || IsKeyRight() || IsKeyUp() || IsKeyDown();
		}
		return false;
	}
	/// <summary>
	/// The party's dash setting inverts the button, so with it on, the player dashes unless the
	/// button is held.
	/// </summary>
	private bool IsKeyDash()
	{
		bool dash = m_uifield.IsTouchDashButton() || InputManager.IsInput(0x20, 0);
		if (GameCore.m_partyWork._dash_flag)
		{
			dash = !dash;
		}
		return dash;
	}
	private bool IsKeyAction()
	{
		return (m_uifield.GetPadKey() == 0x10) || m_uifield.IsInputSelect() || InputManager.IsInputOne(0x10);
	}
	private bool IsKeyEndDialog()
	{
		return false;//通常移動で確認ボタンを押すと誤認する
	}
	/// <summary>
	/// Splits the amount into three bytes in workMem[1..3], low byte first. For example, 123456
	/// (0x01E240) stores 0x40, 0xE2, 0x01.
	/// </summary>
	private void set_tbox_money(int money)
	{
		GameCore.m_scriptDrive.data.workMem[1] = money & 0xff;
		GameCore.m_scriptDrive.data.workMem[2] = (money >> 8) & 0xff;
		GameCore.m_scriptDrive.data.workMem[3] = (money >> 16) & 0xff;
	}
	/// <summary>
	/// Opens the first unopened box within one column and two rows of (x, y). On map/m21out the
	/// player must face up. It plays the box sound, shows the box open, sets event state 1, saves
	/// the box info, and starts the message or script chosen by the low nibble of m_flag.
	/// </summary>
	private void TBoxOpen(int x, int y)
	{
		if (m_map_info.m_tbox == null)
		{
			return;
		}
		foreach (MapInfo.TBox info in m_map_info.m_tbox)
		{
			if (System.Math.Abs(info.m_x - x) <= 1 && System.Math.Abs(info.m_y - y) <= 2)
			{
				if (GameCore.GetTBoxFlag(info.m_tflag) == 0)
				{
					if (m_bg.m_fname == "map/m21out")
					{
						if (m_player.m_dir != 0)
						{
							return;
						}
					}
					SoundManager.PlaySE(Sound.getSeName((int)Sound.EFFECT_ID.SE_SYSTEM, m_map_info.m_tbox_se));
					m_bg.TBoxSet(info.m_gid, info.m_x, info.m_y, true);
					m_event_state = 1;
					int syubetsu = info.m_flag & 0x0F;
					Debug.Log("Tbox kind:" + syubetsu.ToString("X2"));
					m_tbox_info = info;
					GameCore.m_partyWork.saveTBoxInfo(info);

					switch (syubetsu)
					{
						case 0x00://アイテム
						{
							Debug.Log("val=" + info.m_val.ToString());
							int item = info.m_val;
							GameCore.m_scriptDrive.data.workMem[1] = item;
							GameCore.EventSet("mes801", m_player.m_npc_id);
						}
							break;

						case 0x04://お金箱
						case 0x05:
						case 0x06:
						case 0x07:
						{
							Debug.Log("val=" + info.m_val.ToString());
							int money = info.m_val;
							// Kinds 4 to 7 scale the value by powers of ten. For example, value 25
							// of kind 6 gives 2500.
							for (int i = 4; i < syubetsu; i++)
							{
								money *= 10;
							}
							set_tbox_money(money);
							Debug.Log("money=" + money.ToString());
							GameCore.EventSet("mes802", m_player.m_npc_id);
						}
							break;

						case 0x08://封印
						{
							string script_name = Data.GetScriptName(info.m_val);
							Debug.Log("val=" + info.m_val.ToString() + ":event=" + script_name);
							GameCore.EventSet(script_name, 0);
						}
							break;

						default:
							Debug.Log("Tbox syubetsu unknown:0x" + syubetsu.ToString("X2"));
							break;
					}
					return;
				}
			}
		}
	}
	/// <summary>
	/// Action-button check on the cell in front of the player. Any ATTR_TBOX cell returns true even
	/// when the box there is already open. An NPC is talked to except for picture 86 tackle NPCs on
	/// a cell the player could not enter.
	/// </summary>
	public bool NpcEventCheck(Character ch)
	{
		int x = ch.m_cell_x;
		int y = ch.m_cell_y;
		switch (ch.m_dir)
		{
		case 2:
			x--;
			break;
		case 3:
			x++;
			break;
		case 0:
			y--;
			break;
		case 1:
			y++;
			break;
		}
		int attr = m_bg.GetAttr(x, y);
		if (btst(attr, ATTR_TBOX))
		{
			TBoxOpen(x, y);
			return true;
		}
		Character npc = npc_hit_check(ch, x, y, true);
		if (npc != null)
		{
			//静かなる大地へ行かせない対策
			if (npc.m_pic_no == 86 && npc.IsTackleType() && !can_move(ch, x, y, false))
			{
				return false;
			}
			TalkStart(npc);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Entering event mode hides the menu and disables touch. Leaving it restores the talk
	/// partner's facing, re-enables both, and resets the player's move pattern to 0.
	/// </summary>
	public void SetEventMode(bool sw)
	{
		if (sw)
		{
			m_menu_button_display = false;
			m_uifield.SetEnableTouch(false);
			m_event_state = 1;
		}
		else
		{
			if (m_talk_char != null)
			{
				m_talk_char.m_dir = m_dir_bak;
				m_talk_char = null;
			}
			m_menu_button_display = true;
			m_uifield.SetEnableTouch(true);
			m_event_state = 0;
			m_player.m_move_ptn = 0;
		}
	}
	/// <summary>
	/// Starts whatever an NPC carries, in this order: a named event label, a numeric script below
	/// 0x1800 (the NPC turns to face the player), RenzokuEvent for high byte 0x1A, nothing for
	/// 0x2000, and otherwise an encounter. It returns false when an event, a pending jump code, a
	/// non-NORMAL state, a floor mismatch or the interrupt stop blocks it.
	/// </summary>
	private bool TalkStart(Character npc, bool check_opt = false)
	{
		if (m_event_state != 0)
		{
			return false;
		}
		if (m_jump_event != 0)
		{
			return false;
		}
		if (m_state != State.NORMAL)
		{
			return false;
		}
		// During a jump landing (check_opt) or an automatic move, only encounter NPCs (event
		// 0x1800 or higher) can start, and only while the player's cell attribute carries an
		// ATTR_ATD bit.
		if (m_player.m_anim_stop || check_opt)
		{
			if (npc.m_event >= 0x1800)
			{
				if (btst(m_player.m_bg_attr, ATTR_ATD))
				{
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		if (m_intr_stop)
		{
			return false;
		}
		if (npc.m_event_label != null && npc.m_event_label != "")
		{
			m_talk_char = npc;
			m_dir_bak = npc.m_dir;
			if (!npc.IsTurn())
			{
				switch (m_player.m_dir)
				{
				case 2:
					npc.m_dir = 3;
					break;
				case 3:
					npc.m_dir = 2;
					break;
				case 0:
					npc.m_dir = 1;
					break;
				case 1:
					npc.m_dir = 0;
					break;
				}
			}
			GameCore.EventSet(npc.m_event_label, npc.m_npc_id);
			return true;
		}
		if(npc.m_event == -1)
		{
			return false;
		}
		if (m_bg.m_has_2f)
		{
			if (npc.m_collision_type != Field.ATTR_OBF)
			{
				if (m_player.m_floor != npc.m_floor)
				{
					return false;
				}
			}
		}
		if (npc.m_event < 0x1800)
		{
			m_talk_char = npc;
			m_dir_bak = npc.m_dir;
			if (!npc.IsTurn()
				&& npc.m_obj_no != 152) //ベルトリオタン対策
			{
				switch (m_player.m_dir)
				{
				case 2:
					npc.m_dir = 3;
					break;
				case 3:
					npc.m_dir = 2;
					break;
				case 0:
					npc.m_dir = 1;
					break;
				case 1:
					npc.m_dir = 0;
					break;
				}
			}
			GameCore.EventSet(npc.m_event, npc.m_npc_id);
		}
		else if (npc.m_event >> 8 == 0x1A)
		{
			RenzokuEvent();
		}
		else if (npc.m_event == 0x2000)
		{
			//なにもしない
		}
		else
		{
			// An encounter needs a visible NPC, encounters switched on, an active player and no
			// escape countdown. Dash is not carried into battle when both the player's and the
			// NPC's cells are exactly ATTR_MV2.
			if (!npc.m_hide && !DebugMenu.m_encount_off && m_player_active && GameCore.m_escape_counter == 0)
			{
				m_encount_char = npc;
				m_encount_info.m_dash = m_player.m_dash;
				if ((m_bg.GetAttr(m_player.m_cell_x, m_player.m_cell_y) == Field.ATTR_MV2) &&
					(m_bg.GetAttr(npc.m_cell_x, npc.m_cell_y) == Field.ATTR_MV2))
				{
					m_encount_info.m_dash = false;
				}
				m_state = State.ENCOUNT;
				EncountEvent.Init(m_encount_char);
			}
		}
		return true;
	}
	/// <summary>
	/// Dispatches the packed m_jump_event by its high byte: 0x10 local jump, 0x16 area map, 0x11
	/// global jump, 0x17 return jump, 0x20 nothing, anything else a script with the full value as
	/// id. It always clears the code and returns true only when the field state changed.
	/// </summary>
	private bool EventCheck()
	{
		bool state_change = false;
		if (m_jump_event == 0)
		{
			return state_change;
		}
		int etype = m_jump_event >> 8;
		int eid = m_jump_event & 0xff;
		switch (etype)
		{
		case 0x10:
			{
				MapInfo.JumpInfo info = m_map_info.GetJumpInfo(eid);
				if (info != null)
				{
					MapJumpSet(info.m_map, info.m_x, info.m_y, info.m_dir);
					state_change = true;
				}
			}
			break;
		case 0x16:
			GameCore.StartAreaMap(m_jump_event);
			m_state = State.AREA_MAP_OPEN;
			state_change = true;
			break;
		case 0x11:
Debug.Log("global_jump="+eid);
			{
				MapInfo.JumpInfo info = m_map_info.GetGlobalJumpInfo(eid);
				if (info != null)
				{
					MapJumpSet(info.m_map, info.m_x, info.m_y, info.m_dir);
					state_change = true;
				}
			}
			break;
		case 0x17:
			//一つ前のエリアマップ番号に戻る
			int x = m_prev_map_pos_x;
			int y = m_prev_map_pos_y;
			int dir = 0;
			switch (eid)
			{
				case 0:
					y++;
					dir = 1;
					break;
				case 1:
					x--;
					dir = 2;
					break;
				case 2:
					x++;
					dir = 3;
					break;
				case 3:
					y--;
					dir = 0;
					break;
			}
			MapJumpSet(m_prev_map_id, x, y, dir);
			break;
		case 0x20:
			break;
		default:
Debug.Log("script_id="+m_jump_event);
			GameCore.EventSet(m_jump_event, 0);
			break;
		}
		m_jump_event = 0;
		return state_change;
	}
	/// <summary>
	/// The NORMAL frame. It counts down the escape timer and turns input into CharaMove,
	/// NpcEventCheck, menu, world-button or pause actions. It then runs CharaUpdate for everyone
	/// (skipped on the first frame after a load), recomputes distances and the camera, sets draw
	/// order, runs CharaUpdate2 and ticks the field event.
	/// </summary>
	public void UpdateNormal()
	{
		GameCore.CheckSignedIn();  //まだ認証処理が完了していなかった場合には、状態を取得して更新する。

		int pad_key = m_uifield.GetPadKey();
		string button_name = "";
		// Takes the first of the two touch-up button names that is not empty.
		for(int n=0;n<2;n++)
		{
			button_name = InputManager.get_button_name_touch_up(n);
			if(button_name!="")break;
		}

		if (GameCore.m_escape_counter > 0)
		{
			GameCore.m_escape_counter--;
		}
		SetBgPos(m_player.m_x, m_player.m_y);
		if (m_state == State.NORMAL)
		{
			bool force = false;
			if (DebugMenu.m_disalbe_collision)
			{
				force = true;
			}
			m_force_move = force;

			//NORMALの入力処理
			if (m_player.m_jump_cnt <= 0 && m_player_active)
			{
				m_player.m_jump_cnt = 0;
				bool event_start = false;
				if (IsKeyAction())
				{
					if(m_pause_resume)
					{
						m_pause_resume = false;
					}
					else
					{
						event_start = NpcEventCheck(m_player);
					}

				}
				if (!event_start)
				{
					if (IsKeyLeft())
					{
						CharaMove(m_player, 2, force);
					}
					else if (IsKeyRight())
					{
						CharaMove(m_player, 3, force);
					}
					else if (IsKeyUp())
					{
						CharaMove(m_player, 0, force);
					}
					else if (IsKeyDown())
					{
						CharaMove(m_player, 1, force);
					}
					else if (!m_player.m_moving)
					{
						//ポーズ
						if (InputManager.IsInputOne(0x40) && !m_uifield.IsVisibleMenuButton())
						{
							SoundManager.PlaySE(Sound.getSeName((int)Sound.EFFECT_ID.SE_SYSTEM, (int)Sound.SE_SYSTEM.SE_CANCEL));
						}

						if (button_name == "menu" || (m_uifield.IsVisibleMenuButton() && InputManager.IsInputOne(0x40)))
						{
							MenuJump();
						}
						else if (button_name == "world" || (m_uifield.IsVisibleWorldButton() && InputManager.IsInputOne(0x80)))
						{
							// The world button reuses the edge dispatch: the exit code is handled
							// by EventCheck at the player's next stop. m_menu_world_btn stops
							// AREA_MAP_OPEN from stepping the player back.
							m_jump_event = m_map_info.m_exit_jump;
							m_menu_world_btn = true;
						}
						if (m_state == State.NORMAL)
						{
							if (button_name == "stop" || InputManager.IsInputOne(0x400))
							{
								m_state = State.PAUSE;
								SoundManager.PlaySE(Sound.getSeName((int)Sound.EFFECT_ID.SE_SYSTEM, (int)Sound.SE_SYSTEM.SE_SELECT));
								m_menu_button_display = false;
							}
						}
						if (IsKeyEndDialog())
						{
							GameCore.m_collResetDialog = true;
						}
					}
					if (button_name == "stop")
					{
						m_state = State.PAUSE;
						SoundManager.PlaySE(Sound.getSeName((int)Sound.EFFECT_ID.SE_SYSTEM, (int)Sound.SE_SYSTEM.SE_SELECT));
						m_menu_button_display = false;
					}
				}
			}
		}

		// Dash is recomputed each frame and holds only while the player is moving under player
		// control.
		m_player.m_dash = false;
		if (GameCore.m_commonWork._touch_button == 0)
		{
			m_uifield.SetVisibleDashButton(true);
		}
		if (IsKeyDash() && m_player.m_moving && !m_player.m_anim_stop)
		{
			m_player.m_dash = true;
		}
		if (m_map_change)
		{
			m_map_change = false;
		}
		else
		{
			for (int i = 0; i < m_npc.Count; i++)
			{
				Character npc = m_npc[i];
				CharaUpdate(npc);
			}
		}
		//距離の事前計算
		CalcDistance();

		UpdateEventScroll();
		//カメラ位置設定
		SetBgPos(m_player.m_x, m_player.m_y);
		if (!DebugMenu.m_hide_npc)
		{
			//描画優先順設定
			SetCharacterDrawPos();
		}
		else
		{
			SetDrawPos(m_player, 3);
		}
		for (int i = 0; i < m_npc.Count; i++)
		{
			Character npc = m_npc[i];
			CharaUpdate2(npc);
		}

		if (m_field_event != null)
		{
			m_field_event.Update();
		}
	}
	/// <summary>
	/// Rebuilds the centred pause window every frame: 208×80 at (376, 230), with the text centred
	/// less 24. Play time is paused. A touch or key mask 0x410 closes it, returns to NORMAL and
	/// sets m_pause_resume.
	/// </summary>
	private void UpdatePause()
	{
		GameCore.CheckSignedIn();  //まだ認証処理が完了していなかった場合には、状態を取得して更新する。

		Window win = GameCore.m_window[2];
		int wx = 208;
		int wy = 80;
		string str = MenuListText.GetText(MenuSheetType.CMD, 373);
		win.Clear();
		win.SetType(0);
		win.SetPos(480 - wx / 2, 270 - wy / 2);
		win.SetSize(wx, wy);
		win.AddString(str, ((wx - GS.StrDot(str)) / 2) - 24, 5, 0);
		win.m_disp_cursor = true;

		GameCore.PausePlayTime(true);

		if (InputManager.is_touch_down_list(true).Length > 0 || (InputManager.GetKeyInputOneAll(0) & 0x410) > 0 || IsKeyEndDialog())
		{
			win.Clear();
			SoundManager.PlaySE(Sound.getSeName((int)Sound.EFFECT_ID.SE_SYSTEM, (int)Sound.SE_SYSTEM.SE_SELECT));
			m_menu_button_display = true;
			m_state = State.NORMAL;
			GameCore.PausePlayTime(false);
			m_pause_resume = true;
		}
	}
	/// <summary>
	/// Priorities follow the y-sorted order starting at 3, so characters lower on screen draw
	/// later.
	/// </summary>
	private void SetCharacterDrawPos()
	{
		Character[] ch_s = sort_character();
		for (int i = 0; i < ch_s.Length; i++)
		{
			SetDrawPos(ch_s[i], i + 3);
		}
		//後方優先補正
		if (m_after_sort)
		{
			for (int i = 1; i < ch_s.Length; i++)
			{
				if (ch_s[i].m_ch != null && ch_s[i - 1].m_ch != null)
				{
					if (Math.Abs(ch_s[i].m_x - ch_s[i - 1].m_x) <= 12)
					{
						if (ch_s[i].m_ch.m_mtl.renderQueue < ch_s[i - 1].m_ch.m_mtl.renderQueue)
						{
							ch_s[i].m_ch.m_mtl.renderQueue = ch_s[i - 1].m_ch.m_mtl.renderQueue + 1;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// The event-mode frame: only characters flagged m_can_move_event are updated. The camera, draw
	/// order and field event still run, but there is no input.
	/// </summary>
	private void UpdateEvent()
	{
		for (int i = 0; i < m_npc.Count; i++)
		{
			Character npc = m_npc[i];
			if (npc.m_can_move_event)
			{
				CharaUpdate(npc);
			}
		}
		//スクロール処理
		UpdateEventScroll();
		//カメラ位置調整
		SetBgPos(m_player.m_x, m_player.m_y);
		SetDrawPos(m_player, 3);
		if (!DebugMenu.m_hide_npc)
		{
			SetCharacterDrawPos();
		}
		for (int i = 0; i < m_npc.Count; i++)
		{
			Character npc = m_npc[i];
			if (npc.m_can_move_event)
			{
				CharaUpdate2(npc);
			}
		}
		if (m_field_event != null)
		{
			m_field_event.Update();
		}
	}
	/// <summary>
	/// Leaves the field through MENU_JUMP, which switches to the main menu once GS.FadeIsEnd
	/// reports the fade finished.
	/// </summary>
	private void MenuJump()
	{
		m_state = State.MENU_JUMP;
		GS.FadeOut(20);
		m_uifield.SetEnableTouch(false);
	}
	/// <summary>
	/// True when the player or any listed character has not finished moving.
	/// </summary>
	private bool IsMoveingCharaExist()
	{
		bool exist = !m_player.IsMoveEnd();
		if (!exist)
		{
			for (int i = 0; i < m_npc.Count; i++)
			{
				var npc = m_npc[i];
				exist = !npc.IsMoveEnd();
				if (exist)
				{
					break;
				}
			}
		}
		return exist;
	}

	private void InitEventScroll()
	{
		m_bg_event_scroll_frame = 0;
		m_bg_event_scroll_end_frame = 0;
		m_bg_event_scroll_x = 0;
		m_bg_event_scroll_y = 0;
		m_bg_event_scroll_originalX = 0;
		m_bg_event_scroll_originalY = 0;
		m_bg_event_scroll_targetX = 0;
		m_bg_event_scroll_targetY = 0;
	}

	/// <summary>
	/// The new scroll starts from the current offset and adds (x, y) over frame updates. The offset
	/// reads 0 until the first UpdateEventScroll. For example, (80, 0, 20) from 0 reaches 40 after
	/// 10 frames. A frame count of 0 never runs.
	/// </summary>
	public void SetEventScroll(int x, int y, int frame)
	{
		m_bg_event_scroll_originalX = m_bg_event_scroll_x;
		m_bg_event_scroll_originalY = m_bg_event_scroll_y;
		m_bg_event_scroll_x = 0;
		m_bg_event_scroll_y = 0;
		m_bg_event_scroll_targetX = m_bg_event_scroll_originalX + x;
		m_bg_event_scroll_targetY = m_bg_event_scroll_originalY + y;
		m_bg_event_scroll_frame = 0;
		m_bg_event_scroll_end_frame = frame;
	}

	/// <summary>
	/// Also true when no scroll was ever set, because both counters are then 0.
	/// </summary>
	public bool IsEndEventScroll()
	{
		return m_bg_event_scroll_frame == m_bg_event_scroll_end_frame;
	}

	/// <summary>
	/// Interpolates linearly, then snaps to the target and resets the counters on the last frame.
	/// The reached offset stays in m_bg_event_scroll_x and m_bg_event_scroll_y as the origin for
	/// the next scroll.
	/// </summary>
	private void UpdateEventScroll()
	{
		if(m_bg_event_scroll_end_frame == 0)return;
		m_bg_event_scroll_frame++;

		float lerp = (float)m_bg_event_scroll_frame / (float)m_bg_event_scroll_end_frame;
		m_bg_event_scroll_x = (int)Mathf.Lerp(m_bg_event_scroll_originalX, m_bg_event_scroll_targetX, lerp);
		m_bg_event_scroll_y = (int)Mathf.Lerp(m_bg_event_scroll_originalY, m_bg_event_scroll_targetY, lerp);

		if(m_bg_event_scroll_frame == m_bg_event_scroll_end_frame)
		{
			m_bg_event_scroll_x = m_bg_event_scroll_targetX;
			m_bg_event_scroll_y = m_bg_event_scroll_targetY;

			m_bg_event_scroll_targetX = 0;
			m_bg_event_scroll_targetY = 0;
			m_bg_event_scroll_frame = 0;
			m_bg_event_scroll_end_frame = 0;
		}
	}
	public bool m_is_field_raster;
	private static Vector4 rasterParamX;
	private static Vector4 rasterParamY;
	private static Vector4 drawRasterParamX;
	private static Vector4 drawRasterParamY;
	/// <summary>
	/// Turns on the raster background in Draw. Only x, y and z are copied; z is a per-frame
	/// increment that DrawFieldRaster adds to its running phase.
	/// </summary>
	public void SetFieldRasterParam(Vector4 paramX, Vector4 paramY)
	{
		m_is_field_raster = true;
		rasterParamX.x = paramX.x;
		rasterParamX.y = paramX.y;
		rasterParamX.z = paramX.z;
		rasterParamY.x = paramY.x;
		rasterParamY.y = paramY.y;
		rasterParamY.z = paramY.z;
	}
	public void ResetFieldRaster()
	{
		m_is_field_raster = false;
		rasterParamX.x = 0.0f;
		rasterParamX.y = 0.0f;
		rasterParamX.z = 0.0f;
		rasterParamY.x = 0.0f;
		rasterParamY.y = 0.0f;
		rasterParamY.z = 0.0f;
	}
	/// <summary>
	/// Renders the background to texture 0, advances each phase by its z step, and draws the
	/// texture with the raster parameters at priority 2601.
	/// </summary>
	private void DrawFieldRaster()
	{
		if (!m_is_field_raster)
		{
			return;
		}
		GS.BeginRenderTexture(0);
		m_bg.Draw(true);
		GS.EndRenderTexture(0);
		drawRasterParamX.x = rasterParamX.x;
		drawRasterParamX.y = rasterParamX.y;
		drawRasterParamX.z += rasterParamX.z;
		drawRasterParamY.x = rasterParamY.x;
		drawRasterParamY.y = rasterParamY.y;
		drawRasterParamY.z += rasterParamY.z;
		GS.DrawRasterTexture(0, 0, GS.GetRenderTexture(0), Color.white, drawRasterParamX, drawRasterParamY, 2601);
	}

	public bool m_bg_fade;
	public int m_bg_fade_frame;
	public int m_bg_fade_end_frame;
	public int m_target_fade_bg_num;
	public Color m_bg_ori_color;
	public Color m_bg_new_color;
	public enum BgFadeMode
	{
		Init,       // 初期状態
		FadeOut,    // フェードアウト中
		FadeOutWait,// フェードアウト待ち
		FadeIn,     // フェードイン中
		FadeInWait, // フェードイン待ち
	};
	BgFadeMode m_bg_fade_mode;

	/// <summary>
	/// Advances 2 frames per Draw call, clamped to the end frame. For example, the default 20 takes
	/// 10 draws. Layer -1 or an out-of-range index tints the whole background; otherwise only that
	/// layer changes.
	/// </summary>
	public void UpdateFadeOutBG()
	{
		if (IsFadeEnd())
		{
			m_bg_fade_mode = BgFadeMode.Init;
			m_bg_fade = false;
		}
		else
		{
			m_bg_fade_frame = Math.Min(m_bg_fade_frame + 2, m_bg_fade_end_frame);
			float t = (float)m_bg_fade_frame / (float)m_bg_fade_end_frame;
			Color color = Color.Lerp(m_bg_ori_color, m_bg_new_color, t);
			if (m_target_fade_bg_num == -1)
			{
				m_bg.SetColor(new Color(color.r, color.g, color.b));
			}
			else if (m_target_fade_bg_num < m_bg.m_layers.Length)
			{
				m_bg.m_layers[m_target_fade_bg_num].m_color = new Color(color.r, color.g, color.b);
			}
			else
			{
				m_bg.SetColor(new Color(color.r, color.g, color.b));
			}
		}
	}

	/// <summary>
	/// An end frame of 0 counts as finished immediately, so a zero-length fade never divides.
	/// </summary>
	public bool IsFadeEnd()
	{
		return m_bg_fade_frame == m_bg_fade_end_frame;
	}

	/// <summary>
	/// Colours are given inverted: each channel becomes 1 - value/255, so 0 is full strength and
	/// 255 is black. Draw applies this once when m_is_inn_bg_change is set.
	/// </summary>
	public void SetInnBgColor(int r, int g, int b)
	{
		m_inn_bg_color.r = 1 - (r / 255f);
		m_inn_bg_color.g = 1 - (g / 255f);
		m_inn_bg_color.b = 1 - (b / 255f);
	}

	/// <summary>
	/// Fades from white to the inverted colour. For example, (255, 0, 0) ends at (0, 1, 1).
	/// SetFadeInBgColor later fades from that colour back to white.
	/// </summary>
	public void SetFadeOutBgColor(int r, int g, int b, int frame = 20, int bgNum = -1)
	{
		m_bg_ori_color.r = 1.0f;
		m_bg_ori_color.g = 1.0f;
		m_bg_ori_color.b = 1.0f;
		m_bg_new_color.r = 1 - (r / 255f);
		m_bg_new_color.g = 1 - (g / 255f);
		m_bg_new_color.b = 1 - (b / 255f);

		m_bg_fade_end_frame = frame;
		m_bg_fade_frame = 0;
		m_target_fade_bg_num = bgNum;

		m_bg_fade = true;
	}

	public void SetFadeInBgColor(int frame = 20, int bgNum = -1)
	{
		m_bg_ori_color.r = m_bg_new_color.r;
		m_bg_ori_color.g = m_bg_new_color.g;
		m_bg_ori_color.b = m_bg_new_color.b;
		m_bg_new_color = Color.white;

		m_bg_fade_frame = 0;
		m_bg_fade_end_frame = frame;
		m_target_fade_bg_num = bgNum;

		m_bg_fade = true;
	}

	public bool m_is_inn_bg_change;

	public void SetInnBgColorFlag(bool b)
	{
		m_is_inn_bg_change = b;
	}

	//オブジェ色更新
	public bool m_change_obj;
	public int m_obj_fade_frame;
	public int m_obj_fade_end_frame;
	public Color m_obj_ori_color;
	public Color m_obj_new_color;
	public string m_target_obj_name = String.Empty;

	public enum ObjFadeMode
	{
		Init,       // 初期状態
		FadeOut,    // フェードアウト中
		FadeOutWait,// フェードアウト待ち
		FadeIn,     // フェードイン中
		FadeInWait, // フェードイン待ち
	};
	ObjFadeMode m_obj_fade_mode;

	/// <summary>
	/// Same stepping as the background fade, applied to every background object and field object
	/// named m_target_obj_name. An empty name only advances the counters.
	/// </summary>
	public void UpdateFadeOutObj()
	{
		if (IsFadeObjEnd())
		{
			m_obj_fade_mode = ObjFadeMode.Init;
			m_change_obj = false;
		}
		else
		{
			m_obj_fade_frame = Math.Min(m_obj_fade_frame + 2, m_obj_fade_end_frame);
			float t = (float)m_obj_fade_frame / (float)m_obj_fade_end_frame;
			Color color = Color.Lerp(m_obj_ori_color, m_obj_new_color, t);

			if (m_target_obj_name != String.Empty)
			{
				var objects = GameCore.m_field.m_bg.m_objects;
				var fld_list = GameCore.m_field.m_bg.m_fld_list;
				// リスト内のオブジェクト検索
				if (objects != null)
				{
					foreach (var ob in objects)
					{
						if (ob.m_name == m_target_obj_name)
						{
							if (ob.m_sprite != null)
							{
								ob.m_sprite.SetColor(color);
							}
							if (ob.m_bg != null)
							{
								ob.m_bg.SetColor(color);
							}
						}
					}
				}
				// fldオブジェクト検索
				if (fld_list != null)
				{
					foreach (var fld in fld_list)
					{
						if (fld.m_name == m_target_obj_name)
						{
							fld.SetMaterialColor(new Color(color.r, color.g, color.b));
						}
					}
				}
			}
		}
	}

	public bool IsFadeObjEnd()
	{
		return m_obj_fade_frame == m_obj_fade_end_frame;
	}

	/// <summary>
	/// Fades named objects from white to the inverted colour (1 - value/255 per channel);
	/// ResetChangeObjColor fades them back from the last target to white.
	/// </summary>
	public void SetChangeObjColor(int r, int g, int b, int frame = 20, string targetName = "")
	{
		m_obj_ori_color.r = 1.0f;
		m_obj_ori_color.g = 1.0f;
		m_obj_ori_color.b = 1.0f;
		m_obj_new_color.r = 1 - (r / 255f);
		m_obj_new_color.g = 1 - (g / 255f);
		m_obj_new_color.b = 1 - (b / 255f);

		m_obj_fade_end_frame = frame;
		m_obj_fade_frame = 0;
		m_target_obj_name = targetName;

		m_change_obj = true;
	}

	public void ResetChangeObjColor(int frame = 20, string targetName = "")
	{
		m_obj_ori_color.r = m_obj_new_color.r;
		m_obj_ori_color.g = m_obj_new_color.g;
		m_obj_ori_color.b = m_obj_new_color.b;
		m_obj_new_color = Color.white;

		m_obj_fade_frame = 0;
		m_obj_fade_end_frame = frame;
		m_target_obj_name = targetName;

		m_change_obj = true;
	}
	/// <summary>
	/// Uses a 0 to 31 scale per channel, inverted, so 31 gives 0 and 0 gives 1. Bit 1 of
	/// m_effect_param makes Draw apply it.
	/// </summary>
	public void SetEffectColor(int r, int g, int b)
	{
		m_effect_color.r = 1 - (r / 31f);
		m_effect_color.g = 1 - (g / 31f);
		m_effect_color.b = 1 - (b / 31f);
		m_effect_param |= 1;
	}
	public void SetEffectParam(int param)
	{
		m_effect_param = param;
	}
	/// <summary>
	/// The first call locks the camera at the player's position; the next call starts easing back
	/// to the player, and SetBgPos releases the lock once the camera has caught up.
	/// </summary>
	public void SetScrollFlag()
	{
		if (!m_scroll_rock)
		{
			m_scroll_rock = true;
			m_scroll_rock_end = false;
			m_scroll_rock_x = m_player.m_x;
			m_scroll_rock_y = m_player.m_y;
		}
		else
		{
			m_scroll_rock_end = true;
		}
	}
	//******************************************************
	//	終了処理
	//******************************************************
	public void Term()
	{
		// Tears down the pad state, any running field effect, all characters and the background.
		m_uifield.initPad();
		EventTerm();
 		NpcTerm();
		if (m_bg != null)
		{
			m_bg.Term();
		}
	}
	public void ReleaseTexture()
	{
	}
	public void ReloadTexture()
	{
	}
	/// <summary>
	/// Copies the original edge codes back over the ones that CharaMoveEnd set to 32 after firing
	/// an edge script.
	/// </summary>
	public void RestoreMapOut()
	{
		if (m_map_info.m_map_out != null)
		{
			for (int i = 0; i < 4; i++)
			{
				m_map_info.m_map_out[i].m_ev = m_map_info.m_map_out2[i].m_ev;
				m_map_info.m_map_out[i].m_op = m_map_info.m_map_out2[i].m_op;
			}
		}
	}
	/// <summary>
	/// Clears shake and blackout and re-enables fading and player control.
	/// </summary>
	public void Reset()
	{
		m_bg_shake_x = 0;
		m_bg_shake_y = 0;
		m_black_map = false;
		m_tex_released = false;
		m_fader_on = true;
		m_player_active = true;
	}
//--------------------------------------------------------
	public abstract class FieldEvent
	{
		/// <summary>
		/// One effect at a time lives in Field.m_field_event. UpdateNormal, UpdateEvent or the
		/// ENCOUNT state call Update each frame, and an effect ends by setting that field to null.
		/// </summary>
		public abstract void Update();
	}
	/// <summary>
	/// Closes the screen with black stripes over 24 frames. One mesh holds 68 strips 4 units tall
	/// on an 8-unit pitch. It is drawn twice, sliding in from the left and from the right, the
	/// second copy 4 units lower, so together they fill the screen. After that it only calls
	/// GS.FillRect with black at queue 8000.
	/// </summary>
	public class StripeFadeEvent: FieldEvent
	{
		Matrix4x4 m_mtx1;
		Matrix4x4 m_mtx2;
		int m_frame;
		public StripeFadeEvent()
		{
			
		}
		public override void Update()
		{
			float lerp = m_frame / 24.0f;
			if (lerp >= 1.0f)
			{
				GS.FillRect(0, 0, 8000, 960, 540, Color.black);
			}
			else
			{
				m_frame++;
				Material mat = GS.GetTempMaterial(ShaderUtil.Type.COLOR_2D);
				ShaderUtil.SetDepthTest(mat, UnityEngine.Rendering.CompareFunction.Always);
				ShaderUtil.SetCullMode(mat, UnityEngine.Rendering.CullMode.Off);
				ShaderUtil.SetDepthWrite(mat, false);
				mat.color = Color.black;
				mat.renderQueue = 8000;
				float dx1 = Mathf.Lerp(-960, 0, lerp);
				float dx2 = Mathf.Lerp(960, 0, lerp);
				m_mtx1.SetTRS(new Vector3(-480 + dx1, -270,0),Quaternion.identity, Vector3.one);
				m_mtx2.SetTRS(new Vector3(-480 + dx2, -266,0),Quaternion.identity, Vector3.one);
				Mesh mesh = GS.GetTempMesh();
				int max_v = 68 * 4;
				Vector3[] vertices = new Vector3[max_v];
				float x1 = -8;
				float w1 = 968;
				int v = 0;
				for (int i = 0; i <= 540; i += 4)
				{
					vertices[v] = new Vector3(x1, i, 0);
					vertices[v + 1] = new Vector3(w1, i, 0);
					v += 2;
				}
				int[] triangle_index = new int[max_v];
				v = 0;
				for (int i = 0; i < max_v; i += 4)
				{
					triangle_index[v] = i;
					triangle_index[v+1] = i + 1;
					triangle_index[v+2] = i + 3;
					triangle_index[v+3] = i + 2;
					v += 4;
				}
				mesh.vertices =  vertices;
				mesh.SetIndices(triangle_index, MeshTopology.Quads, 0);
				Graphics.DrawMesh(mesh, m_mtx1, mat, GS.m_cur_layer, GS.m_cur_camera);
				Graphics.DrawMesh(mesh, m_mtx2, mat, GS.m_cur_layer, GS.m_cur_camera);
			}
		}
		public static void Init()
		{
			StripeFadeEvent e = new StripeFadeEvent();
			GameCore.m_field.m_field_event = e;
		}
	}
	/// <summary>
	/// Renders the background to a texture and draws it as one quad whose UVs all share the moving
	/// value y1, over 30 frames. Mode 0 runs y1 from 540 to 0 and calls GS.FadeOut at frame 15; any
	/// other mode runs 0 to 540. NPCs draw at 2921, above the quad at 2920. At frame 30 it flags
	/// the special effect done.
	/// </summary>
	public class WaveEvent: FieldEvent
	{
		Matrix4x4 m_mtx;
		Vector4 m_param_x;
		float m_y1;
		float m_y2;
		int m_frame;
		int m_opt;
		public WaveEvent()
		{
			
		}
		public override void Update()
		{
			GS.BeginRenderTexture(0);
			GameCore.m_field.m_bg.Draw(true);
			GS.EndRenderTexture(0);
			Texture tex = GS.GetRenderTexture(0);

			Material mat = GS.GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_RASTER_X);
			m_param_x.x = 1.0f;
			m_param_x.y = 0.0f;
			m_param_x.z = 0.0f;
			mat.SetVector("_Param",m_param_x);

			float y1 = Mathf.Lerp(m_y1,m_y2, m_frame/30f);
			m_frame++;
			if (m_opt == 0 && m_frame == 15)
			{
				GS.FadeOut(20);
			}
			if (m_frame >= 30)
			{
				GameCore.m_fieldSpecialEnd = true;
				GameCore.m_field.m_field_event = null;
			}
			{
				for (int i = 0; i < GameCore.m_field.m_npc.Count; i++)
				{
					Character npc = GameCore.m_field.m_npc[i];
					npc.SetPriority(2921);
					npc.Draw();
				}
			}

			ShaderUtil.SetDepthTest(mat, UnityEngine.Rendering.CompareFunction.Always);
			ShaderUtil.SetCullMode(mat, UnityEngine.Rendering.CullMode.Off);
			ShaderUtil.SetDepthWrite(mat, false);
			ShaderUtil.SetTexture(mat, tex);
			mat.renderQueue = 2920;

			m_mtx.SetTRS(new Vector3(-480, 270,0),Quaternion.identity, Vector3.one);
			float dx1 = 0;
			float dy1 = 0 - y1;
			float dx2 = (float)tex.width;
			float dy2 = (float)(-tex.height);
			float u1 = 0;
			float u2 = tex.width;
			Mesh mesh = GS.GetTempMesh();
			Vector3[] vertices = new Vector3[4];
			Vector2[] uv = new Vector2[4];
			vertices[0].Set(dx1, dy1, 0);
			vertices[1].Set(dx1, dy2, 0);
			vertices[2].Set(dx2, dy2, 0);
			vertices[3].Set(dx2, dy1, 0);
			uv[0].Set(u1, y1);
			uv[1].Set(u1, y1);
			uv[2].Set(u2, y1);
			uv[3].Set(u2, y1);
			mesh.vertices =  vertices;
			mesh.uv = uv;
			mesh.SetIndices(GS.m_triangle_index, MeshTopology.Quads, 0);
			Graphics.DrawMesh(mesh, m_mtx, mat, GS.m_cur_layer, GS.m_cur_camera);
		}
		public static void Init(int opt)
		{
			WaveEvent e = new WaveEvent();
			GameCore.m_field.m_field_event = e;
			e.m_opt = opt;
			if (opt == 0)
			{
				e.m_y1 = 540;
				e.m_y2 = 0;
			}
			else
			{
				e.m_y1 = 0;
				e.m_y2 = 540;
			}
		}
	}
	/// <summary>
	/// Warp effect run as a state machine. State 0 blends the player's 16 palette entries toward
	/// greyscale over 15 frames. States 1 and 2 stretch the rendered player upward with
	/// accelerating speed until the offset passes 200. State 3, used on arrival, blends back to
	/// colour over 30 frames and does no drawing.
	/// </summary>
	public class WarpEvent : FieldEvent
	{
		public Color[] org_col;	//一時保管用変数
		public Color[] dst_col;	//一時保管用変数
		public Color[] tmp_col;	//一時保管用変数
		Matrix4x4 m_mtx;
		float m_y;
		float m_yspd;
		int m_state;
		Vector3 param_y = new Vector3();
		public Texture2D m_pal;
		private float m_ds;
		public WarpEvent()
		{
		}
		public override void Update()
		{
			Character player = GameCore.GetPlayer();
			switch (m_state)
			{
			case 0:
{
Texture2D pal = player.m_ch.m_mtl.GetTexture("_PaletteTex") as Texture2D;
m_ds += 1.0f / 15f;
	for (int j = 0; j < 16; j++)
	{
		tmp_col[j] = Color.Lerp(org_col[j], dst_col[j], m_ds);
	}
pal.SetPixels(tmp_col);
pal.Apply();
if (m_ds >= 1.0f)
{
	m_state = 1;
}
}
				break;
			case 1:
				param_y.x = 1.0f;
				param_y.y -= 0.1f;
				param_y.z = 0.5f;
				m_yspd = m_yspd + 0.5f;
				if (param_y.y < -0.5f)
				{
					m_state = 2;
				}
				break;
			case 2:
				param_y.y -= 0.1f;
				m_yspd = m_yspd + 4.0f;
				if (m_y > 200)
				{
					GameCore.m_field.m_field_event = null;
				}
				break;
			case 3://モジャンPAL戻し

{
Texture2D pal = m_pal as Texture2D;
m_ds += 1.0f / 30f;
for (int i = 0; i < 16; i++)
{
		tmp_col[i] = Color.Lerp(dst_col[i], org_col[i], m_ds);
}
pal.SetPixels(tmp_col);
pal.Apply();
if (m_ds >= 1.0f)
{
	GameCore.m_field.m_field_event = null;
}
}
			return;
			default:
				break;
			}
			//その他の場合
			player.m_hide = false;
			GS.BeginRenderTexture(0);
			player.Draw();
			GS.EndRenderTexture(0);
			player.m_hide = true;
			Texture tex = GS.GetRenderTexture(0);

			int py = player.GetScreenY();
			int h = py + 8;

			Material mat = GS.GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_RASTER_Y);

			m_y += m_yspd;
			if(param_y.y < -1.0f)
			{
				param_y.y = -1.0f;
			}
			param_y.z = h/540f;
			mat.SetVector("_Param",param_y);

			ShaderUtil.SetDepthTest(mat, UnityEngine.Rendering.CompareFunction.Always);
			ShaderUtil.SetCullMode(mat, UnityEngine.Rendering.CullMode.Off);
			ShaderUtil.SetTexture(mat, tex);
			mat.renderQueue = 5000;
			m_mtx.SetTRS(new Vector3(-480, 270,0),Quaternion.identity, Vector3.one);
			float dx1 = 0;
			float dy1 = 0;
			float dx2 = (float)tex.width;
			float dy2 = (float)(-h);
			float u1 = 0;
			float v1 = m_y;
			float u2 = tex.width;
			float v2 = h;
			Mesh mesh = GS.GetTempMesh();
			Vector3[] vertices = new Vector3[4];
			Vector2[] uv = new Vector2[4];
			vertices[0].Set(dx1, dy1, 0);
			vertices[1].Set(dx1, dy2, 0);
			vertices[2].Set(dx2, dy2, 0);
			vertices[3].Set(dx2, dy1, 0);
			uv[0].Set(u1, v1);
			uv[1].Set(u1, v2);
			uv[2].Set(u2, v2);
			uv[3].Set(u2, v1);
			mesh.vertices =  vertices;
			mesh.uv = uv;
			mesh.SetIndices(GS.m_triangle_index, MeshTopology.Quads, 0);
			Graphics.DrawMesh(mesh, m_mtx, mat, GS.m_cur_layer, GS.m_cur_camera);
		}
		/// <summary>
		/// All three colour arrays start as copies of the palette. dst_col gets saturation 0 for
		/// the first 16 entries. Mode 3 runs its first frame immediately; the other modes play the
		/// warp sound.
		/// </summary>
		public static void Init(int opt)
		{
			WarpEvent e = new WarpEvent();
			GameCore.m_field.m_field_event = e;
			Character player = GameCore.GetPlayer();
			e.m_pal = (player.m_ch.m_mtl.GetTexture("_PaletteTex") as Texture2D);
			e.org_col = e.m_pal.GetPixels();	//パレットをすべて保管
			e.dst_col = e.m_pal.GetPixels();	//パレットをすべて保管
			e.tmp_col = e.m_pal.GetPixels();	//パレットをすべて保管
			for (int i = 0; i < 16; i++)
			{
				Color col = e.org_col[i];
				GS.HsvColor hsv = GS.HsvColor.FromRgb(col);
				hsv.m_s = 0;
				e.dst_col[i] = GS.HsvColor.ToRgb(hsv, col.a);
			}

			e.m_state = opt;
			if (opt == 3)
			{
				e.Update();
			}
			else
			{
				SoundManager.PlaySE(Sound.getSeName(
					(int)Sound.EFFECT_ID.SE_TRAP,
					(int)Sound.SE_TRAP.SE_MAGIC_SILLY_MAMEINU));
			}
		}
	}

	/// <summary>
	/// Opens a path on map/m24out: on start it rewrites a fixed block of cells, and when the player
	/// leaves the starting cell it shows an object and ends. Column 12 uses the block near (12,
	/// 45); column 43 shifts it by (31, -12), which is why the door spans in DoorOpenCheck sit at
	/// rows 32 to 34.
	/// </summary>
	public class m24Event: FieldEvent
	{
		public int prev_x;
		public int prev_y;
		public BgMap m_bg;
		public m24Event()
		{
		}
		public override void Update()
		{
			if (prev_x != GameCore.m_field.m_player.m_cell_x || prev_y != GameCore.m_field.m_player.m_cell_y)
			{
				if (prev_x == 12)
				{
					GameCore.m_field.m_bg.m_objects[2].m_visible = true;
				}
				if (prev_x == 43)
				{
					GameCore.m_field.m_bg.m_objects[0].m_visible = true;//肩
				}
				GameCore.m_field.m_field_event = null;
				GameCore.m_fieldSpecialEnd = true;
			}
		}
		public void set_attr()
		{
			int i = 0;
			int j = 0;
			if (prev_x == 12)
			{
				m_bg.m_objects[3].m_visible = true;
			}
			if (prev_x == 43)
			{
				m_bg.m_objects[1].m_visible = true;//肩に続いて
				//肩へ
				i = 31;
				j = -12;
			}

			m_bg.SetAttr(12 + i, 45 + j, 0x01);
			m_bg.SetAttr(12 + i, 46 + j, 0x01);
			m_bg.SetAttr(13 + i, 44 + j, 0x63);
			m_bg.SetAttr(13 + i, 43 + j, 0x63);
			m_bg.SetAttr(14 + i, 43 + j, 0x63);
			m_bg.SetAttr(14 + i, 42 + j, 0x63);
			m_bg.SetAttr(15 + i, 42 + j, 0x63);
			m_bg.SetAttr(16 + i, 42 + j, 0x63);
			m_bg.SetAttr(16 + i, 41 + j, 0x01);
			m_bg.SetAttr(15 + i, 41 + j, 0x00);//範囲指定
			m_bg.SetAttr(13 + i, 42 + j, 0x01);
		}
		public static void Init()
		{
			m24Event e = new m24Event();
			GameCore.m_field.m_field_event = e;
			e.prev_x = GameCore.m_field.m_player.m_cell_x;
			e.prev_y = GameCore.m_field.m_player.m_cell_y;
			e.m_bg = GameCore.m_field.m_bg;
			e.set_attr();
		}
	}
	/// <summary>
	/// For 30 frames, sets the brightness of every picture 68 NPC's palette to palette 45 plus
	/// m_dv. Each frame starts from palette 45, so the change does not build up. Mode 0 raises the
	/// value from 0 to 0.375; other modes lower it from 0.375 to 0.
	/// </summary>
	public class VangurdEvent : FieldEvent
	{
		public VangurdEvent()
		{
		}
		private int m_cnt;
		private float m_dv;
		private float m_spd;
		public override void Update()
		{
			if (m_cnt++ < 30)
			{
				m_dv += m_spd;
				foreach (var npc in GameCore.m_field.m_npc)
				{
					if (npc.m_pic_no == 68)
					{
						Texture2D pal = npc.m_ch.m_mtl.GetTexture("_PaletteTex") as Texture2D;
						Color32[] org = Data.GetPalette(45);
						Color[] c = pal.GetPixels();
						for (int i = 0; i < 16; i++)
						{
							var ao = org[i];
							var org_c = (Color)ao;
							GS.HsvColor hsv = GS.HsvColor.FromRgb(org_c);
							hsv.m_v += m_dv;
							c[i] = GS.HsvColor.ToRgb(hsv, ao.a/255.0f);
						}
						pal.SetPixels(c);
						pal.Apply();
					}
				}
			}
			else
			{
				GameCore.m_field.m_field_event = null;
			}
		}
		public static void Init(int opt)
		{
			VangurdEvent e = new VangurdEvent();
			GameCore.m_field.m_field_event = e;
			if (opt == 0)
			{
				e.m_dv = 0f;
				e.m_spd = 0.375f/30;
			}
			else
			{
				e.m_dv = 0.75f/2;
				e.m_spd = (-0.375f/30);
			}
		}
	}

	/// <summary>
	/// Rotates layer 0 of one object by 2 degrees a frame from 0 to -180, which takes 90 frames,
	/// then flags the effect done.
	/// </summary>
	public class d07Event: FieldEvent
	{
		float rz;
		public d07Event()
		{
		}
		public override void Update()
		{
			if (rz > -180)
			{
				BgMap m_bg = GameCore.m_field.m_bg;
				BgMap.MapObject ob = m_bg.GetBgObj("d07b1a_hkr");
				if (ob != null)
				{
					ob.m_bg.m_layers[0].m_rot = Quaternion.Euler (0, 0, rz);
				}
				rz -= 2;
			}
			else
			{
				GameCore.m_field.m_field_event = null;
				GameCore.m_fieldSpecialEnd = true;
			}
		}
		public static void Init()
		{
			GameCore.m_field.m_field_event = new d07Event();
		}
	}
	/// <summary>
	/// Moves one object by -2 on frames 0 to 15 and 25 to 35, 27 steps or -54 in total; Finish
	/// applies the same -54 at once. Init also sends list entry 1 on a move command and rewrites
	/// nine cells, which Finish repeats together with four more.
	/// </summary>
	public class d12f1aEvent: FieldEvent
	{
		int timer;
		public d12f1aEvent()
		{
		}
		public override void Update()
		{
			BgMap m_bg = GameCore.m_field.m_bg;
			if (timer < 16 || timer > 24)
			{
				m_bg.SetObjMove("d12f1a_hitsugi", 0, -2);
			}
			if (timer == 35)
			{
				GameCore.m_field.m_field_event = null;
				GameCore.m_fieldSpecialEnd = true;
			}
			++timer;
		}
		public static void Init()
		{
			GameCore.m_field.m_field_event = new d12f1aEvent();
			Character c = GameCore.m_field.GetNpc(1);
			c.SetMoveCommand(0, 3, false);


			BgMap m_bg = GameCore.m_field.m_bg;
			m_bg.SetObjAttr(30, 40, 0);
			m_bg.SetObjAttr(29, 40, 0);
			m_bg.SetObjAttr(29, 39, 0);
			m_bg.SetObjAttr(34, 40, 0);
			m_bg.SetObjAttr(35, 40, 0);
			m_bg.SetObjAttr(35, 39, 0);
			m_bg.SetObjAttr(31, 37, 0x1f);
			m_bg.SetObjAttr(32, 37, 0x1f);
			m_bg.SetObjAttr(33, 37, 0x1f);
		}
		public static void Finish()
		{
			GameCore.m_field.m_field_event = new d12f1aEvent();
			BgMap m_bg = GameCore.m_field.m_bg;
			m_bg.SetObjAttr(30, 40, 0);
			m_bg.SetObjAttr(29, 40, 0);
			m_bg.SetObjAttr(29, 39, 0);
			m_bg.SetObjAttr(34, 40, 0);
			m_bg.SetObjAttr(35, 40, 0);
			m_bg.SetObjAttr(35, 39, 0);
			m_bg.SetObjAttr(31, 37, 0x1f);
			m_bg.SetObjAttr(32, 37, 0x1f);
			m_bg.SetObjAttr(33, 37, 0x1f);
			m_bg.SetAttr(31, 40, 0);
			m_bg.SetAttr(33, 40, 0);
			m_bg.SetAttr(31, 38, 0x1f);
			m_bg.SetAttr(33, 38, 0x1f);
			m_bg.SetObjMove("d12f1a_hitsugi", 0, -54);
			GameCore.m_field.m_field_event = null;//戻してダメージイベント起こさせよう
			GameCore.m_fieldSpecialEnd = true;
		}
	}
	/// <summary>
	/// A Unity component on a SpecialEvent GameObject rather than a FieldEvent, so Unity drives its
	/// Update and EventTerm removes it. The player falls from offset 256 by 16 a frame, landing
	/// after 16 frames with the fall sound and pose 26. Priority is 9999 for the first 14 frames
	/// and 2650 for the next two, and the component destroys itself at frame 24. OnDestroy pairs
	/// with EventStart in Init.
	/// </summary>
	public class PlayerDropEvent : MonoBehaviour
	{
		int frame;
		public PlayerDropEvent()
		{
		}
		public void Update()
		{
			Character ch = GameCore.m_field.m_player;
			if (ch.m_ofs_y > 0)
			{
				ch.m_ofs_y -= 16;
			}
			if (ch.m_ofs_y == 0)
			{
				if (ch.m_pose_no != 26)
				{
					SoundManager.PlaySE(Sound.getSeName(
						(int)Sound.EFFECT_ID.SE_MAP,
						(int)Sound.SE_MAP.MAP_FALL));
					ch.SetPose(26);
				}
			}
			if (frame < 14)
			{
				ch.SetPriority(9999);
			}
			else if (frame < 16)
			{
				ch.SetPriority(2650);
			}
			else if (frame >= 24)
			{
				ch.ResetPose();
				Destroy(this);
			}
			frame++;
		}

		public void OnDestroy()
		{
			GameCore.EventEnd();
		}

		public static void Init()
		{
			GameObject obj = new GameObject("SpecialEvent");
			obj.AddComponent<PlayerDropEvent>();
			Character ch = GameCore.m_field.m_player;
			ch.m_ofs_y = 256;

			GameCore.EventStart();
			SoundManager.PlaySE(Sound.getSeName(
				(int)Sound.EFFECT_ID.SE_MAP,
				(int)Sound.SE_MAP.MAP_SCENE_TRANSITION_APPEARANCE));
		}

	}

	/// <summary>
	/// A Unity component on a SpecialEvent GameObject. It draws one object at a position following
	/// the player's screen position, 544 left and 63 up from the projected point, until the
	/// vertical value reaches -187. From then on it draws at that last position and shows the menu
	/// button again. The menu is hidden from Init until then.
	/// </summary>
	public class d30f1bEvent: MonoBehaviour
	{
		int xpos, ypos;
		bool stop = false;
		public d30f1bEvent()
		{

		}

		public void Update()
		{
			BgMap m_bg = GameCore.m_field.m_bg;
			BgMap.MapObject bg_obj = m_bg.GetBgObj("d30f1b_elevator");

			Character player = GameCore.m_field.m_player;

			if (bg_obj != null)
			{
				if (stop == true)
				{
					if (GameCore.m_state == GameCore.State.FIELD)
					{
						m_bg.DrawSubBg2(bg_obj.m_bg, xpos, ypos);
					}
					GameCore.m_field.m_uifield.SetVisibleMenuButton(true);
				}
				else
				{
					bg_obj.m_bg.m_layers[0].set_priority(2649);
					bg_obj.m_visible = false;

					xpos = player.GetScreenX() - 480 - 64;
					ypos = -player.GetScreenY() + 270 - 63;

					if (ypos <= -187)
					{
						stop = true;
					}

					if (GameCore.m_state == GameCore.State.FIELD)
					{
						m_bg.DrawSubBg2(bg_obj.m_bg, xpos, ypos);
					}
				}
			}
		}

		public void OnDestroy()
		{
			GameCore.m_field.m_uifield.SetVisibleMenuButton(true);
		}

		public static void Init()
		{
			GameObject obj = new GameObject("SpecialEvent");
			obj.AddComponent<d30f1bEvent>();

			GameCore.m_field.m_uifield.SetVisibleMenuButton(false);
		}
	}
	/// <summary>
	/// One-shot: in the 7×7 block centred on the player, every cell with any ATTR_ATR bit becomes
	/// attribute 1, then the effect clears itself.
	/// </summary>
	public class d03in5Event: FieldEvent
	{
		public d03in5Event()
		{

		}
		public override void Update()
		{
			int x = GameCore.m_field.m_player.m_cell_x;
			int y = GameCore.m_field.m_player.m_cell_y;
			for (int i = 0; i < 7; i++)
			{
				for (int j = 0; j < 7; j++)
				{
					int attr = GameCore.m_field.m_bg.GetAttr(x + i - 3, y + j - 3);
					if ((attr & Field.ATTR_ATR) != 0)
					{
						GameCore.m_field.m_bg.SetAttr(x + i - 3, y + j - 3, 1);
					}
				}
			}
			GameCore.m_field.m_field_event = null;
		}
		public static void Init()
		{
			GameCore.m_field.m_field_event = new d03in5Event();
		}
	}

	/// <summary>
	/// Bobs a ship object and every character by 0 to 8 units on a cosine. The step of 0.1308997 is
	/// π/24, giving a 48-frame cycle. The background also pans horizontally at m_spd_x / 256 units
	/// per frame, rightward for m_ascr bit 2 and leftward for bit 3. Field objects without wave in
	/// their name get the opposite offset.
	/// </summary>
	public class ShipMoveEvnet: FieldEvent
	{
		public float m_rad;
		public int m_x;
		public int m_y;
		public string m_ship_name;
		public int m_spd_x;
		public int m_acc_x;
		public int m_ascr;
		public int m_bg_x;
		public int m_bg_y;
		public ShipMoveEvnet()
		{

		}
		public override void Update()
		{
			BgMap field_bg = GameCore.m_field.m_bg;
			BgMap.MapObject bg_obj = field_bg.GetBgObj(m_ship_name);
			int dy = -(int)((Mathf.Cos(m_rad) - 1.0f) * 4.0f);
			field_bg.SetObjPos(m_ship_name, m_x, m_y + dy);
			m_rad += 0.1308997f;
			for (int i = 0; i < GameCore.m_field.m_npc.Count; i++)
			{
				Character npc = GameCore.m_field.m_npc[i];
				npc.m_ofs_y = -dy;
			}

			m_spd_x += m_acc_x;
			int ddx = 0;
			if (m_spd_x < 0)
			{
				m_spd_x = 0;
			}
			if ((m_ascr & (1 << 2)) != 0)
			{
				ddx = m_spd_x >> 8;
			}
			if ((m_ascr & (1 << 3)) != 0)
			{
				ddx = -(m_spd_x >> 8);
			}
			m_bg_x += ddx;
			for (int i = 0; i < field_bg.m_layers.Length; i++)
			{
				field_bg.m_layers[i].m_disp_offset_x = m_bg_x;
				field_bg.m_layers[i].m_disp_offset_y = m_bg_y;
			}
			foreach (FldObject f in field_bg.m_fld_list)
			{
				if (f.m_name.IndexOf("wave") == -1)
				{
					f.m_disp_offset_x = -m_bg_x;
					f.m_disp_offset_y = -m_bg_y;
				}
			}
		}
		/// <summary>
		/// The ship object is the first found of three names. Bits 10 and 11 of m_ascr choose the
		/// pan. Value 3 accelerates from rest by 4 a frame, reaching 1 unit per frame after 64
		/// frames. Value 2 starts at 1024 (4 units per frame), slows by 4 to a stop after 256
		/// frames, and starts the pan offset at ±480. On map/m04ev1 with flag 128 at 7 or below,
		/// the acceleration is halved and the speed starts at 64 times it.
		/// </summary>
		public static void Init()
		{
			ShipMoveEvnet e = new ShipMoveEvnet();
			GameCore.m_field.m_field_event = e;
			BgMap field_bg = GameCore.m_field.m_bg;

			//ヤガラ
			e.m_ship_name = "ship_a01";
			BgMap.MapObject bg_obj = field_bg.GetBgObj(e.m_ship_name);
			//某国
			if (bg_obj == null)
			{
				e.m_ship_name = "ship_b01";
				bg_obj = field_bg.GetBgObj(e.m_ship_name);
			}
			//サンタマリア
			if (bg_obj == null)
			{
				e.m_ship_name = "ship_c01";
				bg_obj = field_bg.GetBgObj(e.m_ship_name);
			}
			if (bg_obj != null)
			{
				e.m_x = bg_obj.m_x;
				e.m_y = bg_obj.m_y;
			}
			e.m_ascr = GameCore.m_field.m_map_info.m_ascr;

			int tbl = (e.m_ascr & (0xC00)) >> 10;
			if (tbl == 3)
			{
				e.m_acc_x = 4;	//ロマリア
			}
			if (tbl == 2)
			{
				//某国
				if ((e.m_ascr & 0x0004) != 0)
				{
					e.m_spd_x = 1024;
					e.m_acc_x = -4;
					e.m_bg_x = -480;
				}
				else
				{
					e.m_spd_x = 1024;
					e.m_acc_x = -4;
					e.m_bg_x = 480;
				}
			}
			if (GameCore.GetFlag(128) <= 7 && GameCore.m_field.m_bg.m_fname == "map/m04ev1")//密航初回
			{
				e.m_acc_x /= 2;
				e.m_spd_x = e.m_acc_x * 64;
			}
		}
	}
	/// <summary>
	/// Bobs every character except picture 120, and all background layers, by 0 to 2 × m_dy on the
	/// same 48-frame cosine. Picture 120 characters are instead drawn without depth testing and
	/// kept posing.
	/// </summary>
	public class ShipMoveEvnet_f14: FieldEvent
	{
		public float m_rad;
		public float m_dy;
		public ShipMoveEvnet_f14()
		{

		}
		public override void Update()
		{
			BgMap field_bg = GameCore.m_field.m_bg;
			int dy = -(int)((Mathf.Cos(m_rad) - 1.0f) * m_dy);
			m_rad += 0.1308997f;
			foreach (Character npc in GameCore.m_field.m_npc)
			{
				if (npc.m_pic_no == 120)
				{
					ShaderUtil.SetDepthTest(npc.m_ch.m_mtl, UnityEngine.Rendering.CompareFunction.Always);
					if (npc.m_pose_no != 0)
					{
						npc.m_posing = true;
					}
				}
				else
				{
					npc.m_ofs_y = -dy;
				}
			}
			for (int i = 0; i < field_bg.m_layers.Length; i++)
			{
				field_bg.m_layers[i].m_disp_offset_y = -dy;
			}
		}
		public static void Init(int dy)
		{
			ShipMoveEvnet_f14 e = new ShipMoveEvnet_f14();
			e.m_dy = dy;
			GameCore.m_field.m_field_event = e;
		}
	}
	/// <summary>
	/// Bobs all characters, background layers 3 to 5 and objects whose names start with door on a
	/// cosine with step π/36, a 72-frame cycle. The lift is 8 minus the 0 to 8 wave, and characters
	/// get its negation.
	/// </summary>
	public class VangardMoveEvnet: FieldEvent
	{
		public float m_rad;
		public int m_x;
		public int m_y;
		public int m_x2;
		public int m_y2;
		public int m_x3;
		public int m_y3;
		public string m_ship_name;
		public VangardMoveEvnet()
		{

		}
		public override void Update()
		{
			int dy = -(int)((Mathf.Cos(m_rad) - 1.0f) * 4.0f);
			BgMap field_bg = GameCore.m_field.m_bg;
			m_rad += 0.08726647f;
			dy -= 8;
			dy = -dy;
			foreach (Character npc in GameCore.m_field.m_npc)
			{
				{
					npc.m_ofs_y = -dy;

				}
			}
			field_bg.m_layers[3].m_aho_y = -dy;
			field_bg.m_layers[4].m_aho_y = -dy;
			field_bg.m_layers[5].m_aho_y = -dy;
			foreach (var obj in field_bg.m_objects)
			{
				if (obj.m_name.IndexOf("door") == 0)
				{
					obj.m_dy = dy;
				}
			}
		}
		public static void Init()
		{
			VangardMoveEvnet e = new VangardMoveEvnet();
			GameCore.m_field.m_field_event = e;
			BgMap field_bg = GameCore.m_field.m_bg;
			//現在値保管
			e.m_x = GameCore.m_field.m_bg_offset_x;
			e.m_y = GameCore.m_field.m_bg_offset_y;
			e.m_x2 = field_bg.GetBgObj("mask_m19outb").m_x;
			e.m_y2 = field_bg.GetBgObj("mask_m19outb").m_y;
		}
	}
	/// <summary>
	/// On creation, puts the player at (32, 76) facing up, scrolls the camera 328 units up, and
	/// locks input in event mode. After 30 frames it scrolls back 2 units a frame, 164 frames, and
	/// hands control back when the offset reaches 0.
	/// </summary>
	public class d10out3Evnet: FieldEvent
	{
		Character m_ch;
		int m_timer;
		int m_state;
		FldObject m_fld;
		d10out3Evnet()
		{
			BgMap m_bg = GameCore.m_field.m_bg;
			m_ch = GameCore.m_field.m_player;
			m_ch.m_cell_x = 32;
			m_ch.m_cell_y = 76;
			m_ch.m_x = (m_ch.m_cell_x * 8);
			m_ch.m_y = (m_ch.m_cell_y * 8);
			m_ch.m_dir= 0;

			GameCore.m_field.m_bg_event_scroll_y = -328;
			GameCore.m_field.m_event_state = 1;

			m_fld = m_bg.GetFldObj("enkei_d10out3");
			m_fld.m_is_fix_pos = 2;

			GameCore.m_field.m_uifield.SetEnableTouch(false);
		}
		public override void Update()
		{
			if (m_state == 0)
			{
				if (m_timer >= 30)
				{
					GameCore.m_field.m_bg_event_scroll_y += 2;
					if (GameCore.m_field.m_bg_event_scroll_y == 0)
					{
						GameCore.m_field.m_event_state = 0;
						GameCore.m_field.m_uifield.SetEnableTouch(true);
						m_state = 1;
					}

				}
				m_timer++;
			}
		}
		public static void Init()
		{
			d10out3Evnet e = new d10out3Evnet();
			GameCore.m_field.m_field_event = e;
		}
	}
	public class AbissEvent: FieldEvent
	{
		Character m_ch;
		int m_timer;
		int m_state;
		AbissEvent()
		{
			BgMap m_bg = GameCore.m_field.m_bg;
			m_ch = GameCore.m_field.m_player;
			m_bg.m_offset_y = -3;
			GameCore.m_field.m_bg_event_scroll_y = -256;
		}
		public override void Update()
		{
			if (m_state == 0)
			{
				GameCore.m_field.m_bg_event_scroll_y += 2;
				if (GameCore.m_field.m_bg_event_scroll_y == -8)
				{
					m_state = 1;
				}
				m_timer++;
			}
		}
		public static void Init()
		{
			AbissEvent e = new AbissEvent();
			GameCore.m_field.m_field_event = e;
			Character ch = GameCore.GetPlayer();
			GameCore.m_field.m_bg.SetEventID(16, 45, 0);
		}
	}

	//月の通り道
	public class d12outEvnet: FieldEvent
	{
		/// <summary>
		/// Ties the background's vertical scroll to the player: it is -m_y / 2 + 124, so m_y 400
		/// gives -76. Init also forces the map to loop.
		/// </summary>
		Character m_ch;
		int m_y;
		FldObject m_fld;
		d12outEvnet()
		{
			BgMap m_bg = GameCore.m_field.m_bg;
			m_ch = GameCore.m_field.m_player;
			GameCore.m_field.m_bg_event_scroll_y = -96;
			m_fld = m_bg.GetFldObj("enkei2_d12out");
			m_bg.m_scroll_bg_y = -m_ch.m_y / 2 + 160 - 36;
		}
		public override void Update()
		{
			BgMap m_bg = GameCore.m_field.m_bg;
			m_bg.m_scroll_bg_y = -m_ch.m_y / 2 + 160 - 36;
		}
		public static void Init()
		{
			d12outEvnet e = new d12outEvnet();
			GameCore.m_field.m_field_event = e;
			GameCore.m_field.m_bg.m_loop = true;
		}
	}
	//静かなる大地
	public class e03outEvnet : FieldEvent
	{
		/// <summary>
		/// Parallax scene. Layers follow the event scroll at different rates: the sky moves by y -
		/// y/8 and the forest and light by y - y/4. For example, y -80 moves the sky by 52 and the
		/// forest by 100 from their stored positions. List entries 1 and 2 are drawn 600 and 628
		/// units left, and EventStart is called every frame.
		/// </summary>
		BgMap.MapObject light;
		BgMap.MapObject bg2;
		BgMap.MapObject bg1;
		BgMap.MapObject sora;
		BgMap.MapObject mori;

		int mori_y;
		int sora_y;
		int light_y;
		int bg2_x;

		int mori_x;
		int sora_x;
		int light_x;

		bool stop;

		int bg_ofs_y;

		int ofs_x = 0 - 600;
		int bg_ofs_x = 0 - 600;

		GameObject m_rain_obj;
		ParticleSystem m_rain;

		e03outEvnet()
		{
			BgMap m_bg = GameCore.m_field.m_bg;
			foreach (var obj in m_bg.m_objects)
			{
				if (obj.m_bg != null)
				{
					obj.m_bg.m_loop = true;
				}
			}
			light = m_bg.GetBgObj("e03out_light");
			bg2 = m_bg.GetBgObj("e03out_bg2");
			bg1 = m_bg.GetBgObj("e03out_bg1");
			sora = m_bg.GetBgObj("e03out_sora");
			mori = m_bg.GetBgObj("e03out_mori");
			light.m_visible = false;

			sora_y = sora.m_y;
			mori_y = mori.m_y;
			light_y = light.m_y;
			sora_x = sora.m_x; 
			mori_x = mori.m_x; 
			light_x = light.m_x; 
			InitRain();
		}
		public void Appar()
		{
			light.m_visible = true;
		}
		public void InitRain()
		{
			// The rain starts stopped with zero particles and is named SpecialEvent so EventTerm
			// removes it. Once StartRain plays it, Update raises the particle limit by one a frame
			// up to 1000.
			m_rain_obj = GameObject.Instantiate(Resources.Load("e03rain")) as GameObject;
			m_rain = m_rain_obj.GetComponent<ParticleSystem>();
			m_rain.maxParticles = 0;
			m_rain.Stop();
			m_rain_obj.name = "SpecialEvent";
		}
		public void StartRain()
		{
			m_rain.Play();
			m_rain.gameObject.AddComponent<ParticleCtrl>();
		}
		public override void Update()
		{
			BgMap m_bg = GameCore.m_field.m_bg;
			Field f = GameCore.m_field;
			int x = GameCore.m_field.m_bg_event_scroll_x;
			int y = GameCore.m_field.m_bg_event_scroll_y;
			if (m_rain.isPlaying)
			{
				if (m_rain.maxParticles < 1000)
				{
					m_rain.maxParticles++;
				}
			}
			m_bg.m_fld_list[0].m_disp_offset_y = -7 * 8;

			sora.m_y = sora_y + y - (y / 8) + 120 + 2;
			mori.m_y = mori_y + y - (y / 4) + 120 + 40;
			light.m_y = light_y + y - (y / 4) + 120 + 40;

			bg_ofs_x = -500;
			bg2.m_x = -x + bg_ofs_x;
			sora.m_x = sora_x + x - (x / 8);
			mori.m_x = mori_x + x - (x / 4) + bg_ofs_x + 16;
			light.m_x = light_x + x - (x / 4) + bg_ofs_x + 16;
			bg1.m_x = bg_ofs_x;
			GameCore.GetNpc(1).m_ofs_x = ofs_x;
			GameCore.GetNpc(2).m_ofs_x =  ofs_x - 28;
			GameCore.EventStart();
		}
		public static void Init()
		{
			e03outEvnet e = new e03outEvnet();
			GameCore.m_field.m_field_event = e;
		}

	}
	/// <summary>
	/// Plays the encounter zoom: over max_frame frames (10, or 15 for collision type 0x30) the NPC
	/// scales from 1 to 8 (and rotates to -180 for that type) above red and black fills that
	/// alternate every two frames, under a darkening overlay. On the last frame it restores the NPC
	/// and clears itself, and Field's ENCOUNT state then starts the battle.
	/// </summary>
	public class EncountEvent: FieldEvent
	{
		public Character m_npc;
		public int frame;
		public int max_frame = 10;
		public float m_scale;
		public EncountEvent()
		{

		}
		public override void Update()
		{
			float scale;
			float lerp = (float)frame / (float)max_frame;
			if (lerp > 1.0f)
			{
				lerp = 1.0f;
			}
			scale = Mathf.Lerp(1.0f, 8.0f, lerp);
			m_npc.m_event_priority = 7998;
			m_npc.m_scale = scale;
			m_npc.m_shadow_draw = false;
			if (m_npc.m_collision_type == (Field.ATTR_OBF | Field.ATTR_OBN)) //穴
			{
				m_npc.m_ch.m_rot = Mathf.Lerp(0, -180, lerp);
			}
			if (0 != (frame & 2))
			{
				GS.FillRect(0, 0, 7996, 960, 540, new Color(0.9f, 0f, 0f));
			}
			else
			{
				GS.FillRect(0, 0, 7996, 960, 540, Color.black);
			}
			GS.FillRect(0, 0, 8000, 960, 540, new Color(0, 0, 0, lerp));
			if (frame == max_frame)
			{
				m_npc.m_anim_stop = false;
				m_npc.m_script_move = false;
				m_npc.m_scale = 1.0f;
				if (m_npc.m_ch != null)
				{
					m_npc.m_ch.m_rot = 0;
				}
				m_npc.m_event_priority = 0;
				GameCore.m_field.m_field_event = null;
			}
			frame++;
		}
		public static void Init(Character npc)
		{
			EncountEvent e = new EncountEvent();
			e.m_npc = npc;
			npc.m_stop_frame = npc.m_frame;
			npc.m_anim_stop = true;
			npc.m_script_move = true;
			e.m_scale = 1.0f;
			if (npc.m_collision_type == (Field.ATTR_OBF | Field.ATTR_OBN)) //穴
			{
				e.max_frame = 15;
			}
			GameCore.m_field.m_field_event = e;
			SoundManager.PlaySE(Sound.getSeName(
					(int)Sound.EFFECT_ID.SE_MAP,
					(int)Sound.SE_MAP.MAP_BOSS_APPEARANCE));
		}
	}
	/// <summary>
	/// The single running effect. The Init methods of the nested classes overwrite it, so starting
	/// one effect ends the previous one, and EventTerm clears it on every map load.
	/// </summary>
	public FieldEvent m_field_event;
}
