/*
 * Runs an area map and a world map as a frame-driven state machine fed by the flat ushort table
 * Data.area_data. OpenAreaMap or OpenWorldMap set an init state. Update then waits for the fade to
 * end, builds the background, buttons and cursor, and reads input each frame until a confirm or
 * close records a destination in m_ji, m_next_area or m_next_event and enters END. When END's fade
 * ends, Update acts on the first destination that is set. Buttons named wld_btn_NN point at
 * m_icons[NN] in area mode and at m_world_id[NN] in world mode.
 */
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AreaMap
{
	/// <summary>
	/// When nonzero, the close button and its guide are not created, and the close inputs
	/// (WLD_CLOSE, 64 and 32) are ignored in both map modes.
	/// </summary>
	public static int m_hide_close;

	/// <summary>
	/// Used only as flag_a00_0 &lt;&lt; 11 (8192): a confirmed area event equal to that value does
	/// nothing.
	/// </summary>
	private const int flag_a00_0 = 4;
	private const int flag_a12_1 = 41;

	public BgMap m_bg;

	/// <summary>
	/// Indexed by m_area_no in AreaInit; the byte is formatted with two digits into the map/wld_NN
	/// background path.
	/// </summary>
	private static byte[] m_fname_id = new byte[]
	{
		1,
		4,
		7,
		10,
		2,
		5,
		8,
		11,
		3,
		6,
		9,
		12,
		14,
		14,
		13,
		16,
		15,
		16,
		16
	};

	/// <summary>
	/// Maps a world button index (the NN of wld_btn_NN) to a world cursor position, the value kept
	/// in m_cursor_idx_wld; Draw and get_layer_id search it in reverse.
	/// </summary>
	private static byte[] m_world_id = new byte[]
	{
		0,
		4,
		8,
		1,
		5,
		9,
		2,
		6,
		10,
		3,
		7,
		11,
		14,
		13,
		16,
		18
	};

	/// <summary>
	/// Neighbour table for the world cursor, read as [position * 4 + slot], where WorldMoveCursor
	/// picks the slot from the input. An entry equal to its own position means the cursor stays put
	/// and no sound plays.
	/// </summary>
	private static byte[] m_world_move_tbl = new byte[]
	{
		0,
		4,
		0,
		1,
		1,
		5,
		0,
		2,
		2,
		6,
		1,
		3,
		3,
		7,
		2,
		3,
		0,
		8,
		4,
		5,
		1,
		9,
		4,
		6,
		2,
		10,
		5,
		7,
		3,
		11,
		6,
		7,
		4,
		8,
		8,
		9,
		5,
		13,
		8,
		10,
		6,
		13,
		9,
		11,
		7,
		14,
		10,
		11,
		0,
		0,
		0,
		0,
		9,
		16,
		13,
		14,
		11,
		16,
		13,
		16,
		0,
		0,
		0,
		0,
		13,
		18,
		13,
		14,
		0,
		0,
		0,
		0,
		16,
		18,
		18,
		18
	};

	private const string WLD_CLOSE = "WLD_CLOSE";

	private const string WLD_ENTER = "WLD_ENTER";

	private const string WLD_LEFT = "WLD_LEFT";

	private const string WLD_RIGHT = "WLD_RIGHT";

	private const string WLD_UP = "WLD_UP";

	private const string WLD_DOWN = "WLD_DOWN";

	/// <summary>
	/// m_waku points at whichever of these two frames is drawn: the opening one after AREA_INIT,
	/// the closing one in END.
	/// </summary>
	private FldObject m_waku_open;

	private FldObject m_waku_close;

	private FldObject m_waku;

	public SSObject m_sky;

	/// <summary>
	/// Sky clip number, cycled 0 through 5 by Draw.
	/// </summary>
	public int m_sky_anim_no;

	private SSObject m_aurora;

	/// <summary>
	/// Aurora opacity, 0..1. Besides drawing, a nonzero value makes is_enable accept points tied to
	/// flag 0, bit value 8.
	/// </summary>
	private float m_aurora_alpha;

	/// <summary>
	/// In area mode, index NN matches the button wld_btn_NN. Entries made for icon-less points hold
	/// a null m_obj.
	/// </summary>
	public List<AreaMap.AreaIcon> m_icons = new List<AreaMap.AreaIcon>();

	/// <summary>
	/// Points of the open area; the list index is the point id, and each m_tbl entry indexes back
	/// into this list.
	/// </summary>
	private List<AreaMap.AreaData> m_areas = new List<AreaMap.AreaData>();

	private List<Util.GuiButton> m_btn = new List<Util.GuiButton>();

	public GS.Sprite m_cursor;

	/// <summary>
	/// Index into m_areas, or -1 for no selection.
	/// </summary>
	private int m_cursor_idx;

	/// <summary>
	/// World cursor position, -1 in area mode; a value of -1 also switches off Draw's world-mask
	/// branch.
	/// </summary>
	private int m_cursor_idx_wld;

	/// <summary>
	/// Cursor anchor in virtual screen units; the quill is drawn 40 above it.
	/// </summary>
	private int m_cursor_x;

	private int m_cursor_y;

	private AreaMap.State m_state;

	/// <summary>
	/// Decoded area number, never a jump code.
	/// </summary>
	public int m_area_no;

	/// <summary>
	/// Raw value passed to OpenAreaMap, jump code included, so world-map ENTER reopens exactly the
	/// same call.
	/// </summary>
	private int m_cur_area;

	/// <summary>
	/// Area or jump code that input 32 returns to; -1 means none.
	/// </summary>
	public int m_start_area_no = -1;

	public MapInfo.JumpInfo m_ji;

	/// <summary>
	/// -1 means none, 100 means the world map, and anything else is handed to GameCore.OpenAreaMap.
	/// </summary>
	private int m_next_area;

	/// <summary>
	/// Number of world area masks and buttons, 14 or 16.
	/// </summary>
	private int m_narea;

	/// <summary>
	/// Event to start when END finishes, -1 for none.
	/// </summary>
	public int m_next_event;

	/// <summary>
	/// Last event started from END; AreaUpdate and WorldMapUpdate compare it with 1172 on close.
	/// </summary>
	public int m_prev_event;

	private int m_fingerId = -1;

	/// <summary>
	/// The literal -6 and 22 (sometimes -22 in y) shifts applied to background, buttons and frames
	/// match these values.
	/// </summary>
	private const int ADJ_X = -6;

	private const int ADJ_Y = 22;

	/// <summary>
	/// Per-frame input copied in Update. Cases compare whole values, so a combination of codes
	/// matches none of them.
	/// </summary>
	private int m_input;

	private MenuManager m_menuManager
	{
		get
		{
			return MenuManager.Instance;
		}
	}

	private void SE_Cursor()
	{
		SoundManager.PlaySE(Sound.getSeName(1, 17));
	}

	private void SE_Close()
	{
		SoundManager.PlaySE(Sound.getSeName(1, 3));
	}

	/// <summary>
	/// Accepts a plain area number or a jump code of at least 5632 (22 &lt;&lt; 8). For a jump
	/// code, the low byte selects a GetAreaJump entry whose high byte is the area and whose low
	/// byte is the start point; an entry of 0x0305 opens area 3 with point 5 selected. Only the
	/// state is set here; loading waits for Update's AREA_INIT step.
	/// </summary>
	public void OpenAreaMap(int no)
	{
		// Sets bit 1 of flag 0 on every open.
		GameCore.SetFlag(0, GameCore.GetFlag(0) | 1);
		GameCore.m_field.m_fader_on = true;
		this.m_cur_area = no;
		this.m_cursor_idx = -1;
		this.m_fingerId = -1;
		if (no >= 5632)
		{
			int areaJump = AreaMap.GetAreaJump(no & 255);
			// Initializes the curseur with the position of the exit from previous area.
			this.m_cursor_idx = (areaJump & 255);
			no = areaJump >> 8;
		}
		this.m_area_no = no;
		GameCore.m_partyWork._hero_area = no;
		this.m_state = AreaMap.State.AREA_INIT;
		if (this.m_cursor_idx != -1)
		{
			AreaMap.AreaData areaData = AreaMap.GetAreaData(this.m_area_no, this.m_cursor_idx);
			// If no point among the first 16 is enabled, the scan below leaves the index at 16.
			if (!this.is_enable(areaData))
			{
				// Rewind on the first location of the current area.
				this.m_cursor_idx = 0;
				while (this.m_cursor_idx < 16)
				{
					areaData = AreaMap.GetAreaData(this.m_area_no, this.m_cursor_idx);
					if (this.is_enable(areaData))
					{
						break;
					}
					this.m_cursor_idx++;
				}
			}
		}
		// Turns off the three battle touch buttons while the map opens.
		InputManager.set_enable_touch("btn_battle_left", false);
		InputManager.set_enable_touch("btn_battle_center", false);
		InputManager.set_enable_touch("btn_battle_right", false);
	}

	/// <summary>
	/// Releases each loaded object and button, clears the menu guides and m_ji, and resets the
	/// state to INIT, which is what IsClosed reports. Afterwards Draw returns early because m_bg is
	/// null.
	/// </summary>
	public void Term()
	{
		this.m_state = AreaMap.State.INIT;
		if (this.m_bg != null)
		{
			this.m_bg.Term();
			this.m_bg = null;
		}
		if (this.m_cursor != null)
		{
			this.m_cursor.Term();
			this.m_cursor = null;
		}
		if (this.m_sky != null)
		{
			this.m_sky.Term();
			this.m_sky = null;
		}
		if (this.m_aurora != null)
		{
			this.m_aurora.Term();
			this.m_aurora = null;
		}
		if (this.m_waku_open != null)
		{
			this.m_waku_open.Term();
			this.m_waku_open = null;
		}
		if (this.m_waku_close != null)
		{
			this.m_waku_close.Term();
			this.m_waku_close = null;
		}
		// m_waku only aliases one of the two frames released above, so it is just cleared.
		this.m_waku = null;
		foreach (Util.GuiButton current in this.m_btn)
		{
			current.Term();
		}
		this.m_btn.Clear();
		this.m_menuManager.MenuGuideAllRemove();
		this.m_ji = null;
	}

	public void CloseAreaMap()
	{
		this.m_state = AreaMap.State.END;
		// Zeroing the alpha also ends is_enable's aurora exception.
		this.m_aurora_alpha = 0f;
	}

	public bool IsClosed()
	{
		return this.m_state == AreaMap.State.INIT;
	}

	public void OpenWorldMap()
	{
		this.m_state = AreaMap.State.WORLD_INIT;
	}

	public void CloseWorldMap()
	{
		this.m_state = AreaMap.State.END;
	}

	/// <summary>
	/// With this constant, GetWorldData reads its base offset from area_data[28].
	/// </summary>
	private int get_world_size()
	{
		return 1;
	}

	/// <summary>
	/// m_flag holds a flag index in the bits above the low two, and 3 minus a bit number in those
	/// two bits; 1 &lt;&lt; 3 - x parses as 1 &lt;&lt; (3 - x). Raw table values 5 and 2 give
	/// m_flag 5*4+3-2 = 21, so flag 5 is tested against 1 &lt;&lt; 2 = 4. A point on flag 0 with
	/// bit value 8 counts as enabled whenever the aurora alpha is nonzero.
	/// </summary>
	private bool is_enable(AreaMap.AreaData area)
	{
		int num = (area.m_flag >> 2);
		int num2 = 1 << 3 - (area.m_flag & 3);
		if (num == 0 && num2 == 8 && this.m_aurora_alpha != 0f)
		{
			return true;
		}
		int flag = GameCore.GetFlag(num);
		return (flag & num2) != 0;
	}

	/// <summary>
	/// Sets flag 0 and flags 4 through 41 to 15, which covers all four bits is_enable can test.
	/// </summary>
	public void DebugFullOpen()
	{
		GameCore.SetFlag(0, 15);
		for (int i = 4; i <= 41; i++)
		{
			GameCore.SetFlag(i, 15);
		}
	}

	/// <summary>
	/// Builds the world screen: background, close and enter buttons unless the script drives the
	/// map, one rect button per area mask, the sky and the optional aurora. It ends by placing the
	/// cursor on the current area's world position.
	/// </summary>
	public void WorldMapInit()
	{
		string text = "map/wld_17";
		this.m_narea = 14;
		// Bit 4 of flag 0 selects the larger layout with 16 areas.
		if ((GameCore.GetFlag(0) & 4) != 0)
		{
			text = "map/wld_18";
			this.m_narea = 16;
		}
		this.m_sky_anim_no = 0;
		this.m_bg = new BgMap();
		this.m_bg.Load(text, -1);
		this.m_bg.SetPos(this.m_bg.m_width / 2 + -6, this.m_bg.m_height / 2 + 22, 0, 0);
		this.cursor_init();
		this.m_cursor_idx = -1;
		// The world cursor starts at the current area number, so area numbers and world positions
		// share one numbering, which m_world_id maps button indices into.
		this.m_cursor_idx_wld = this.m_area_no;
		this.m_fingerId = -1;
		if (!GameCore.m_scriptDrive.areaMapControl)
		{
			if (AreaMap.m_hide_close == 0)
			{
				// touch_button == 0 gates only the on-screen button; the menu guide is set either
				// way.
				if (GameCore.m_commonWork._touch_button == 0)
				{
					this.m_btn.Add(Util.CreateGuiButton("WLD_CLOSE", "btn_close", 214, 472, 1, true));
				}
				this.m_menuManager.SetMenuGuide(MenuGuide.GUIDE_POSITION.LEFT, MenuGuide.GUIDE_TYPE.CLOSE);
			}
			if (GameCore.m_commonWork._touch_button == 0)
			{
				this.m_btn.Add(Util.CreateGuiButton("WLD_ENTER", "btn_chiiki", -214, 472, 1, true));
			}
			this.m_menuManager.SetMenuGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.AREA);
		}
		for (int i = 0; i < this.m_narea; i++)
		{
			// Button i takes its rectangle from mask m_narea-1-i, counting from the end, so with
			// 14 areas wld_btn_00 uses mask 13. The rectangle is shifted by -6 in x and -22 in y.
			this.m_bg.set_mask_visible(this.m_narea - 1 - i, 1, 2800);
			string name = string.Format("wld_btn_{0:00}", i);
			BgMap.Layer layer = this.m_bg.m_bg_masks[this.m_narea - 1 - i].m_layers[0];
			int h = layer.m_height;
			int w = layer.m_width;
			int x = layer.m_x + -6;
			int y = layer.m_y - 22;
			this.m_btn.Add(Util.CreateRectButton(name, x, y, w, h, true));
		}
		if (Util.IsFileExists("effect/13_world_anime.ssb"))
		{
			this.m_sky = new SSObject();
			this.m_sky.Load("effect/13_world_anime.ssb", true);
			this.m_sky.SetPriority(2590);
			this.m_sky.Play(this.m_sky_anim_no);
			this.m_sky.SetLoop(false);
			// The aurora exists only when the sky file exists and flag 253 equals 4; its alpha
			// starts at 0 and Draw fades it in and out.
			if (GameCore.GetFlag(253) == 4)
			{
				this.m_aurora = new SSObject();
				this.m_aurora.Load("effect/07_Aurora_change.ssb", true);
				this.m_aurora.SetPriority(2592);
				this.m_aurora_alpha = 0f;
			}
		}
		this.WorldSetCursorPos();
	}

	private void cursor_init()
	{
		// Quill at half scale, priority 5999, above the map layers at 2590 to 2801.
		this.m_cursor = new GS.Sprite(false);
		this.m_cursor.Load("menu/btn/quill.png");
		this.m_cursor.SetScale(0.5f);
		this.m_cursor.SetPriority(5999);
	}

	/// <summary>
	/// Builds the area screen: background from m_fname_id, close and world buttons, one icon per
	/// relevant map object, then up to 32 points linked to icons, with disabled points hidden.
	/// Setting m_cursor_idx_wld to -1 keeps Draw out of world-mask mode.
	/// </summary>
	private void AreaInit()
	{
		string path = string.Format("map/wld_{0:00}", AreaMap.m_fname_id[this.m_area_no]);
		this.m_bg = new BgMap();
		this.m_bg.Load(path, -1);
		this.m_bg.SetPos(this.m_bg.m_width / 2 + -6, this.m_bg.m_height / 2 + 22, 0, 0);
		this.cursor_init();
		this.m_cursor_idx_wld = -1;
		this.m_next_area = -1;
		this.m_next_event = -1;
		if (!GameCore.m_scriptDrive.areaMapControl)
		{
			if (AreaMap.m_hide_close == 0)
			{
				if (GameCore.m_commonWork._touch_button == 0)
				{
					this.m_btn.Add(Util.CreateGuiButton("WLD_CLOSE", "btn_close", 214, 472, 1, true));
				}
				this.m_menuManager.SetMenuGuide(MenuGuide.GUIDE_POSITION.LEFT, MenuGuide.GUIDE_TYPE.CLOSE);
			}
			if (GameCore.m_commonWork._touch_button == 0)
			{
				this.m_btn.Add(Util.CreateGuiButton("WLD_ENTER", "btn_zentai", -214, 472, 1, true));
			}
			this.m_menuManager.SetMenuGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.ALL);
		}
		// Icons and wld_btn_NN buttons share the counter num, so button NN always names
		// m_icons[NN]. Under script control the L/R/D/U objects still add an icon and advance the
		// counter without a button, which keeps later names aligned.
		this.m_icons.Clear();
		int num = 0;
		using (List<BgMap.MapObject>.Enumerator enumerator = this.m_bg.m_objects.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BgMap.MapObject current = enumerator.Current;
				string name = string.Format("wld_btn_{0:00}", num);
				// Objects whose name starts with wld_icon become tappable rects; the L/R/D/U_btn_s
				// objects are hidden, moved and shown as GUI buttons instead.
				if (current.m_name.IndexOf("wld_icon") == 0)
				{
					this.m_btn.Add(Util.CreateRectButton(name, current.m_x, current.m_y - 22, current.m_sprite.m_tex.width, current.m_sprite.m_tex.height, true));
					this.m_icons.Add(new AreaMap.AreaIcon(current, 0));
					num++;
				}
				if (current.m_name == "L_btn_s")
				{
					current.m_x += 32;
					if (!GameCore.m_scriptDrive.areaMapControl)
					{
						this.m_btn.Add(Util.CreateGuiButton(name, "$L_btn_s", current.m_x, current.m_y, 1, true));
					}
					current.m_visible = false;
					this.m_icons.Add(new AreaMap.AreaIcon(current, 0));
					num++;
				}
				if (current.m_name == "R_btn_s")
				{
					if (!GameCore.m_scriptDrive.areaMapControl)
					{
						this.m_btn.Add(Util.CreateGuiButton(name, "$R_btn_s", current.m_x, current.m_y, 1, true));
					}
					current.m_visible = false;
					this.m_icons.Add(new AreaMap.AreaIcon(current, 0));
					num++;
				}
				if (current.m_name == "D_btn_s")
				{
					current.m_y += 12;
					current.m_x = 455;
					if (!GameCore.m_scriptDrive.areaMapControl)
					{
						this.m_btn.Add(Util.CreateGuiButton(name, "$D_btn_s", current.m_x, current.m_y - 36, 1, true));
					}
					current.m_visible = false;
					this.m_icons.Add(new AreaMap.AreaIcon(current, 0));
					num++;
				}
				if (current.m_name == "U_btn_s")
				{
					current.m_y += 24;
					current.m_x = 455;
					if (!GameCore.m_scriptDrive.areaMapControl)
					{
						// U_btn_s uses the $D_btn_s graphic, passing 0 where the other arrows pass
						// 1.
						this.m_btn.Add(Util.CreateGuiButton(name, "$D_btn_s", current.m_x, current.m_y - 10, 0, true));
					}
					current.m_visible = false;
					this.m_icons.Add(new AreaMap.AreaIcon(current, 0));
					num++;
				}
			}
		}
		this.m_areas.Clear();
		// Reads at most 32 points and stops at the first terminated entry, for which GetAreaData
		// returns null.
		for (int i = 0; i < 32; i++)
		{
			AreaMap.AreaData areaData = AreaMap.GetAreaData(this.m_area_no, i);
			if (areaData == null)
			{
				break;
			}
			this.m_areas.Add(areaData);
			// m_cg_id is a 1-based icon number. The point takes the icon's position, and when the
			// point is disabled both the icon and its wld_btn button are hidden. Icons named by no
			// point keep m_id 0.
			if (areaData.m_cg_id > 0)
			{
				if ((int)areaData.m_cg_id <= this.m_icons.Count)
				{
					AreaMap.AreaIcon areaIcon = this.m_icons[(areaData.m_cg_id - 1)];
					areaIcon.m_id = i;
					areaData.m_x = (ushort)areaIcon.m_obj.m_x;
					areaData.m_y = (ushort)areaIcon.m_obj.m_y;
					if (!this.is_enable(areaData))
					{
						areaIcon.m_obj.m_visible = false;
						string btn_name = string.Format("wld_btn_{0:00}", areaData.m_cg_id - 1);
						using (List<Util.GuiButton>.Enumerator enumerator2 = this.m_btn.GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								Util.GuiButton current2 = enumerator2.Current;
								if (current2.name == btn_name)
								{
									current2.SetVisible(false);
								}
							}
						}
					}
				}
			}
			else
			{
				// A point without an icon gets a 64x64 button only if it is enabled, its event
				// type is not 22 and m_cursor_xy is nonzero. Its coordinates are converted to
				// screen space here, so later reads of m_x/m_y see screen positions.
				if (this.is_enable(areaData) && areaData.m_event >> 8 != 22 && areaData.m_cursor_xy != 0)
				{
					string name2 = string.Format("wld_btn_{0:00}", num);
					this.m_btn.Add(Util.CreateRectButton(name2, Sys.get_screen_x(areaData.m_x) + -6, Sys.get_screen_y(areaData.m_y) + 22, 64, 64, true));
					this.m_icons.Add(new AreaMap.AreaIcon(null, i));
					areaData.m_x = (ushort)(Sys.get_screen_x(areaData.m_x) + -6);
					areaData.m_y = (ushort)(Sys.get_screen_y(areaData.m_y) + 22);
					num++;
				}
			}
		}
		// Both frames share scale, rotation, priority and the -6/22 offset, so switching m_waku
		// between them does not move the image.
		this.m_waku_open = new FldObject();
		this.m_waku_open.Load("fld/wld_waku_open");
		this.m_waku_open.m_scale = new Vector3(36f, 36f, 36f);
		this.m_waku_open.m_rot = new Vector3(90f, 0f, 0f);
		this.m_waku_open.SetPriority(2800);
		this.m_waku_open.SetPositon(-6f, 22f, 0f);
		this.m_waku_close = new FldObject();
		this.m_waku_close.Load("fld/wld_waku_close");
		this.m_waku_close.m_scale = new Vector3(36f, 36f, 36f);
		this.m_waku_close.m_rot = new Vector3(90f, 0f, 0f);
		this.m_waku_close.SetPriority(2800);
		this.m_waku_close.SetPositon(-6f, 22f, 0f);
		this.AreaSetCursorPos();
	}

	/// <summary>
	/// Draws the selected enabled point's name (text list 2, entry m_name_id + 1) at the point, 48
	/// higher for icon points, plus black copies one pixel off in four directions. AreaUpdate calls
	/// it whenever the name is not script-controlled.
	/// </summary>
	private void debug_draw()
	{
		for (int i = 0; i < this.m_areas.Count; i++)
		{
			AreaMap.AreaData areaData = this.m_areas[i];
			int x = (int)areaData.m_x;
			int num = (int)areaData.m_y;
			string text = MenuListText.GetText(2, (areaData.m_name_id + 1), -1);
			if (areaData.m_cg_id > 0)
			{
				num -= 48;
			}
			if (i == this.m_cursor_idx && this.is_enable(areaData))
			{
				GS.DrawString(text, x, num, 0, Color.white, GS.FontEffect.NONE);
				GS.DrawString(text, x - 1, num - 1, 0, Color.black, GS.FontEffect.NONE);
				GS.DrawString(text, x + 1, num + 1, 0, Color.black, GS.FontEffect.NONE);
				GS.DrawString(text, x - 1, num, 0, Color.black, GS.FontEffect.NONE);
				GS.DrawString(text, x, num + 1, 0, Color.black, GS.FontEffect.NONE);
			}
		}
	}

	private void debug_world_draw()
	{
	}

	/// <summary>
	/// Reverse lookup in m_world_id: returns the button index whose entry equals m_cursor_idx_wld,
	/// or 0 when none matches.
	/// </summary>
	private int get_layer_id()
	{
		int result = 0;
		int num = 0;
		while (num < AreaMap.m_world_id.Length)
		{
			if ((int)AreaMap.m_world_id[num] == this.m_cursor_idx_wld)
			{
				result = num;
				break;
			}
			num++;
		}
		return result;
	}

	/// <summary>
	/// Returns true for input 16 when a point is selected. Inputs 1 and 2 use neighbour slots 2 and
	/// 3 and step -1 or +1 through a y-sorted list; inputs 4 and 8 use slots 0 and 1 and an
	/// x-sorted list. The table walk runs first, and the sorted-list step runs only if the walk
	/// leaves the cursor where it was.
	/// </summary>
	private bool AreaMoveCursor()
	{
		bool result = false;
		int cursor = -1;
		int num = this.m_input;
		int num2 = 0;
		int num3 = 0;
		switch (num)
		{
			case 1:
				cursor = 2;
				num3 = -1;
				break;
			case 2:
				cursor = 3;
				num3 = 1;
				break;
			case 4:
				cursor = 0;
				num2 = -1;
				break;
			case 8:
				cursor = 1;
				num2 = 1;
				break;
			case 16:
				result = this.m_cursor_idx != -1;
				break;
			default:
				if (num != -1)
				{
					Debug.Log("input=" + num);
				}
				break;
		}
		// In area 0, while point 0 is disabled, point 7's slot-3 neighbour is rewritten to 1 in
		// the loaded m_areas copy.
		if (this.m_area_no == 0 && !this.is_enable(this.m_areas[0]))
		{
			this.m_areas[7].m_tbl[3] = 1;
		}
		if (cursor != -1 && this.m_cursor_idx != -1)
		{
			int cursor_idx = this.m_cursor_idx;
			// Follows neighbour links at most 8 times and stops on the first enabled point; if
			// none is reached, the start point is restored.
			for (int i = 8; i > 0; i--)
			{
				this.m_cursor_idx = (int)this.m_areas[this.m_cursor_idx].m_tbl[cursor];
				if (this.is_enable(this.m_areas[this.m_cursor_idx]))
				{
					break;
				}
			}
			if (!this.is_enable(this.m_areas[this.m_cursor_idx]))
			{
				this.m_cursor_idx = cursor_idx;
			}
			// Any exception here is swallowed. m_cursor_idx is assigned only after num6 is
			// computed, so on an exception the cursor keeps the table-walk result.
			try
			{
				if (this.m_cursor_idx == cursor_idx)
				{
					// Collects enabled points that have wld_btn buttons, keyed by x or y, sorts
					// them and takes the next or previous one, wrapping at both ends. Sorted ids
					// [3, 0, 5] with the cursor on 5 and step +1 give index 3, which wraps to 0
					// and selects point 3.
					List<AreaMap.Info> list = new List<AreaMap.Info>();
					foreach (Util.GuiButton current in this.m_btn)
					{
						if (current.name.IndexOf("wld_btn_") >= 0)
						{
							// Characters 8 and 9 follow the eight-character prefix wld_btn_ and
							// are read as a two-digit decimal index.
							int num5 = (current.name[8] - 48) * 10 + (current.name[9] - 48);
							AreaMap.AreaIcon areaIcon = this.m_icons[num5];
							if (this.is_enable(this.m_areas[areaIcon.m_id]))
							{
								if (num2 != 0)
								{
									list.Add(new AreaMap.Info(areaIcon.m_id, current.m_x));
								}
								else
								{
									list.Add(new AreaMap.Info(areaIcon.m_id, current.m_y));
								}
							}
						}
					}
					list.Sort();
					for (int j = 0; j < list.Count; j++)
					{
						if (list[j].m_id == this.m_cursor_idx)
						{
							int num6 = j + num2 + num3;
							if (num6 < 0)
							{
								num6 = list.Count - 1;
							}
							else
							{
								if (num6 >= list.Count)
								{
									num6 = 0;
								}
							}
							this.m_cursor_idx = list[num6].m_id;
							break;
						}
					}
				}
			}
			catch
			{
			}
			// The sound and cursor move happen only when the selection actually changed.
			if (this.m_cursor_idx != cursor_idx)
			{
				this.SE_Cursor();
				this.AreaSetCursorPos();
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the same input codes as AreaMoveCursor to pick a slot in m_world_move_tbl; input 16
	/// returns true to confirm the current world position. Without bit 4 of flag 0, any move to a
	/// position above 14 is undone.
	/// </summary>
	private bool WorldMoveCursor()
	{
		bool result = false;
		int cursor = -1;
		switch (this.m_input)
		{
			case 1:
				cursor = 2;
				break;
			case 2:
				cursor = 3;
				break;
			default:
				if (this.m_input == 16)
				{
					result = true;
				}
				break;
			case 4:
				cursor = 0;
				break;
			case 8:
				cursor = 1;
				break;
		}
		if (cursor != -1)
		{
			ushort cursor_idx = (ushort)this.m_cursor_idx_wld;
			this.m_cursor_idx_wld = (int)AreaMap.m_world_move_tbl[this.m_cursor_idx_wld * 4 + cursor];
			if ((GameCore.GetFlag(0) & 4) == 0 && this.m_cursor_idx_wld > 14)
			{
				this.m_cursor_idx_wld = (int)cursor_idx;
			}
			if (this.m_cursor_idx_wld != (int)cursor_idx)
			{
				this.SE_Cursor();
				this.WorldSetCursorPos();
			}
		}
		return result;
	}

	/// <summary>
	/// Handles one frame of area input unless the script drives the map, in this priority: close,
	/// world map, tapping a point, return to start, cursor keys. A confirmed point is dispatched by
	/// its event's high byte. Names are then drawn and the menu updated.
	/// </summary>
	private void AreaUpdate()
	{
		if (!GameCore.m_scriptDrive.areaMapControl)
		{
			string button_name_touch_up = InputManager.get_button_name_touch_up(0);

			if (!string.IsNullOrEmpty(button_name_touch_up))
			{
				Debug.Log(button_name_touch_up);
			}
			bool flag = false;
			if ((button_name_touch_up == "WLD_CLOSE" || this.m_input == 64) && AreaMap.m_hide_close == 0)
			{
				// Closing after event 1172 on map/m02out queues that event again; the stored
				// previous event is cleared either way.
				if (this.m_prev_event == 1172)
				{
					if (GameCore.m_field.m_bg.m_fname == "map/m02out")
					{
						this.m_next_event = this.m_prev_event;
					}
					this.m_prev_event = 0;
				}
				this.SE_Close();
				GameCore.CloseAreaMap();
			}
			else if (button_name_touch_up == "WLD_ENTER" || this.m_input == 128)
			{
				this.SE_Cursor();
				GameCore.CloseAreaMap();
				// 100 is the value that Update's END state turns into GameCore.OpenWorldMapMap.
				this.m_next_area = 100;
			}
			else
			{
				if (button_name_touch_up.IndexOf("wld_btn_") >= 0)
				{
					int num = (button_name_touch_up[8] - '0') * 10 + (button_name_touch_up[9] - '0');
					AreaMap.AreaIcon areaIcon = this.m_icons[num];
					AreaMap.AreaData areaData = AreaMap.GetAreaData(this.m_area_no, areaIcon.m_id);
					// Tapping a different enabled point selects it, and a type-22 point is also
					// confirmed at once; tapping the selected point confirms it.
					if (this.m_cursor_idx != areaIcon.m_id)
					{
						if (this.is_enable(areaData))
						{
							this.m_cursor_idx = areaIcon.m_id;
							this.SE_Cursor();
							this.AreaSetCursorPos();
							if (areaData.m_event >> 8 == 22)
							{
								flag = true;
							}
						}
					}
					else
					{
						flag = true;
					}
				}
				else
				{
					if (this.m_input == 32 && AreaMap.m_hide_close == 0)
					{
						// A jump code is decoded only to compare area numbers. m_next_area
						// receives the raw code, so the start point is restored too. With no start
						// area, or the same area, this acts as close.
						int num2 = this.m_start_area_no;
						if (num2 >= 5632)
						{
							int areaJump = AreaMap.GetAreaJump(num2 & 255);
							num2 = areaJump >> 8;
						}
						if (this.m_start_area_no != -1 && num2 != this.m_area_no)
						{
							this.SE_Cursor();
							this.m_next_area = this.m_start_area_no;
							Debug.Log("AREA JUMP:" + (this.m_start_area_no & 255));
							GameCore.CloseAreaMap();
						}
						else
						{
							if (this.m_prev_event == 1172)
							{
								if (GameCore.m_field.m_bg.m_fname == "map/m02out")
								{
									this.m_next_event = this.m_prev_event;
								}
								this.m_prev_event = 0;
							}
							this.SE_Close();
							GameCore.CloseAreaMap();
						}
					}
					else
					{
						if (this.AreaMoveCursor())
						{
							flag = true;
						}
					}
				}
			}
			if (flag)
			{
				this.SE_Cursor();
				AreaMap.AreaData areaData2 = AreaMap.GetAreaData(this.m_area_no, this.m_cursor_idx);
				// High byte 17 is a global jump keyed by the low byte, with 193 overridden to
				// floor d40in1 at 32,60 facing 0. High byte 22 opens another area, the whole event
				// value being a jump code of at least 5632. High byte 16 does nothing. Any other
				// value except 8192 starts that event.
				int num3 = areaData2.m_event >> 8;
				if (num3 == 17)
				{
					this.m_ji = GameCore.m_field.m_map_info.GetGlobalJumpInfo((areaData2.m_event & 255));
					// When no jump info is found, the map stays open.
					if (this.m_ji != null)
					{
						if ((areaData2.m_event & 255) == 193)
						{
							this.m_ji.m_dir = 0;
							this.m_ji.m_x = 32;
							this.m_ji.m_y = 60;
							this.m_ji.m_map = BgMap.GetFloorIndex("d40in1");
						}
						GameCore.CloseAreaMap();
					}
				}
				else
				{
					if (num3 != 22)
					{
						if (num3 != 16)
						{
							if ((int)areaData2.m_event != (AreaMap.flag_a00_0 << 11))
							{
								this.m_next_event = (int)areaData2.m_event;
								GameCore.CloseAreaMap();
							}
						}
					}
					else
					{
						this.SE_Cursor();
						this.m_next_area = (int)areaData2.m_event;
						GameCore.CloseAreaMap();
					}
				}
			}
		}
		if (!GameCore.m_scriptDrive.areaMapNameControl)
		{
			this.debug_draw();
		}
		this.m_menuManager.Update();
	}

	/// <summary>
	/// World-mode input: close leaves m_next_area at -1, enter returns to m_cur_area, input 32 goes
	/// to the start area, and a second tap on a world button or a key confirm opens the area given
	/// by GetWorldData's jump id.
	/// </summary>
	private void WorldMapUpdate()
	{
		string button_name_touch_up = InputManager.get_button_name_touch_up(0);
		if ((button_name_touch_up == "WLD_CLOSE" || this.m_input == 64) && AreaMap.m_hide_close == 0)
		{
			if (this.m_prev_event == 1172)
			{
				if (GameCore.m_field.m_bg.m_fname == "map/m02out")
				{
					this.m_next_event = this.m_prev_event;
				}
				this.m_prev_event = 0;
			}
			this.SE_Close();
			GameCore.CloseWorldMap();
			this.m_next_area = -1;
		}
		else if (button_name_touch_up == "WLD_ENTER" || this.m_input == 128)
		{
			this.SE_Cursor();
			GameCore.CloseWorldMap();
			this.m_next_area = this.m_cur_area;
		}
		else
		{
			if (this.m_input == 32 && AreaMap.m_hide_close == 0)
			{
				this.SE_Close();
				GameCore.CloseWorldMap();
				this.m_next_area = this.m_start_area_no;
			}
			else
			{
				if (button_name_touch_up.IndexOf("wld_btn_") >= 0)
				{
					int num = (button_name_touch_up[8] - '0') * 10 + (button_name_touch_up[9] - '0');
					int num2 = (int)AreaMap.m_world_id[num];
					// The first tap only moves the cursor; tapping the same position again
					// confirms.
					if (this.m_cursor_idx_wld == num2)
					{
						this.SE_Cursor();
						AreaMap.WorldData worldData = AreaMap.GetWorldData(this.get_world_size(), num2);
						GameCore.CloseWorldMap();
						this.m_next_area = (int)worldData.m_jump_id;
					}
					else
					{
						this.m_cursor_idx_wld = num2;
						this.SE_Cursor();
						this.WorldSetCursorPos();
					}
				}
				else
				{
					if (this.WorldMoveCursor())
					{
						AreaMap.WorldData worldData2 = AreaMap.GetWorldData(this.get_world_size(), this.m_cursor_idx_wld);
						GameCore.CloseWorldMap();
						this.m_next_area = (int)worldData2.m_jump_id;
						this.SE_Cursor();
					}
				}
			}
		}
		this.debug_world_draw();
		this.m_menuManager.Update();
	}

	public void Update()
	{
		// While paused, the map only draws, and the state and input are left untouched.
		if (GameCore.IsPause())
		{
			this.Draw();
			return;
		}
		this.m_input = GameCore.m_scriptDrive.m_input;
		switch (this.m_state)
		{
			case AreaMap.State.INIT:
				break;
			case AreaMap.State.AREA_INIT:
				// Loading waits for the fade to end, then fades back in on the built screen.
				if (GS.FadeIsEnd())
				{
					this.AreaInit();
					this.m_state = AreaMap.State.AREA;
					this.m_waku = this.m_waku_open;
					GS.FadeIn(20);
				}
				break;
			case AreaMap.State.AREA:
				this.AreaUpdate();
				break;
			case AreaMap.State.WORLD_INIT:
				if (GS.FadeIsEnd())
				{
					this.WorldMapInit();
					this.m_state = AreaMap.State.WORLD;
					GS.FadeIn(20);
				}
				break;
			case AreaMap.State.WORLD:
				this.WorldMapUpdate();
				break;
			// Switches to the closing frame and hides buttons whose names start with lowercase
			// wld_; the WLD_ GUI buttons stay until Term. After the fade, m_ji wins, then
			// m_next_area, then m_next_event, and otherwise a plain close fades back in.
			case AreaMap.State.END:
				this.m_waku = this.m_waku_close;
				foreach (Util.GuiButton current in this.m_btn)
				{
					if (current.name.IndexOf("wld_") == 0)
					{
						current.SetVisible(false);
					}
				}
				if (GS.FadeIsEnd())
				{
					if (this.m_ji != null)
					{
						GS.m_fade_delay = 2;
						GameCore.m_field.m_fader_on = false;
						GameCore.m_field.m_fader_in_on = true;
						GameCore.m_field.MapJumpSet(this.m_ji.m_map, this.m_ji.m_x, this.m_ji.m_y, this.m_ji.m_dir & 3);
						this.Term();
					}
					else
					{
						if (this.m_next_area != -1)
						{
							// Term resets m_state to INIT and clears the buttons, so it runs
							// before the next map is opened.
							this.Term();
							if (this.m_next_area == 100)
							{
								GameCore.OpenWorldMapMap();
							}
							else
							{
								GameCore.OpenAreaMap(this.m_next_area);
							}
						}
						else
						{
							if (this.m_next_event != -1)
							{
								GS.m_fade_delay = 2;
								this.Term();
								GameCore.m_field.m_tex_released = false;
								// Records the started event so a later close can compare it with
								// 1172.
								this.m_prev_event = this.m_next_event;
								GameCore.EventSet(this.m_next_event, 0);
							}
							else
							{
								this.Term();
								GS.FadeIn(20);
							}
						}
					}
				}
				break;
		}
		this.Draw();
	}

	/// <summary>
	/// Converts screen pixels to a 540-high virtual space, removing half of any width beyond 960.
	/// On 2400x1080 the scale is 0.5 and the extra is 240, so (1200, 540) maps to (480, 270), the
	/// same result as the centre of 1920x1080.
	/// </summary>
	private void SetCursorPosByScreenPos(float x, float y)
	{
		float num = 540f / (float)Screen.height;
		float num2 = (float)Screen.width * num - 960f;
		this.m_cursor_x = (int)(x * num - num2 / 2f);
		this.m_cursor_y = (int)(y * num);
	}

	/// <summary>
	/// Places the cursor at the centre of the button mapped to the current world position; if no
	/// button matches, the cursor stays where it was, and with no position it goes to the screen
	/// centre.
	/// </summary>
	private void WorldSetCursorPos()
	{
		if (this.m_cursor_idx_wld != -1)
		{
			using (List<Util.GuiButton>.Enumerator enumerator = this.m_btn.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Util.GuiButton current = enumerator.Current;
					if (current.name.IndexOf("wld_btn_") >= 0)
					{
						int num = (current.name[8] - '0') * 10 + (current.name[9] - '0');
						int num2 = (int)AreaMap.m_world_id[num];
						if (num2 == this.m_cursor_idx_wld)
						{
							this.m_cursor_x = current.m_x + current.m_w / 2;
							this.m_cursor_y = current.m_y + current.m_h / 2;
							break;
						}
					}
				}
			}
		}
		else
		{
			this.SetCursorPosByScreenPos((float)(Screen.width / 2), (float)(Screen.height / 2));
		}
	}

	/// <summary>
	/// Uses the point's stored position with y + 16; icon points add half the texture width.
	/// Type-22 icon points use the icon position nudged in from the edges, each test seeing earlier
	/// changes: an icon at (350, 100) becomes (382, 118) by x &lt; 400, then (400, 146) by y &lt;
	/// 120.
	/// </summary>
	private void AreaSetCursorPos()
	{
		if (this.m_cursor_idx != -1)
		{
			AreaMap.AreaData areaData = this.m_areas[this.m_cursor_idx];
			int num = (int)areaData.m_x;
			int num2 = (int)areaData.m_y + 16;
			if (areaData.m_cg_id > 0)
			{
				AreaMap.AreaIcon areaIcon = this.m_icons[(areaData.m_cg_id - 1)];
				if (areaData.m_event >> 8 == 22)
				{
					num = areaIcon.m_obj.m_x;
					num2 = areaIcon.m_obj.m_y;
					if (num < 400)
					{
						num += 32;
						num2 += 18;
					}
					if (num > 600)
					{
						num2 += 18;
					}
					if (num2 < 120)
					{
						num += 18;
						num2 += 28;
					}
					if (num2 > 400)
					{
						num += 18;
						num2 -= 32;
					}
				}
				else
				{
					num += areaIcon.m_obj.m_sprite.m_tex.width / 2;
				}
			}
			this.m_cursor_x = num;
			this.m_cursor_y = num2;
		}
		else
		{
			this.SetCursorPosByScreenPos((float)(Screen.width / 2), (float)(Screen.height / 2));
		}
	}

	/// <summary>
	/// Hit-tests the cursor point against wld_btn rects. The last matching button wins, points with
	/// name id 255 are skipped, and the result is -1 when nothing matches.
	/// </summary>
	private int GetCursorIdx()
	{
		int result = -1;
		using (List<Util.GuiButton>.Enumerator enumerator = this.m_btn.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Util.GuiButton current = enumerator.Current;
				if (this.m_cursor_x >= current.m_x && this.m_cursor_x <= current.m_x + current.m_w && this.m_cursor_y >= current.m_y && this.m_cursor_y <= current.m_y + current.m_h && current.name.IndexOf("wld_btn_") >= 0)
				{
					int num = (current.name[8] - '0') * 10 + (current.name[9] - '0');
					AreaMap.AreaIcon areaIcon = this.m_icons[num];
					AreaMap.AreaData areaData = AreaMap.GetAreaData(this.m_area_no, areaIcon.m_id);
					if (areaData.m_name_id != 255)
					{
						result = areaIcon.m_id;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same hit test as GetCursorIdx, returning the world position of the last matching button, or
	/// -1.
	/// </summary>
	private int WorldGetCursorIdx()
	{
		int result = -1;
		using (List<Util.GuiButton>.Enumerator enumerator = this.m_btn.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Util.GuiButton current = enumerator.Current;
				if (this.m_cursor_x >= current.m_x && this.m_cursor_x <= current.m_x + current.m_w && this.m_cursor_y >= current.m_y && this.m_cursor_y <= current.m_y + current.m_h && current.name.IndexOf("wld_btn_") >= 0)
				{
					int num = (current.name[8] - '0') * 10 + (current.name[9] - '0');
					result = (int)AreaMap.m_world_id[num];
				}
			}
		}
		return result;
	}

	public void Draw()
	{
		if (this.m_bg == null)
		{
			return;
		}
		if (this.m_sky != null)
		{
			this.m_sky.Update();
			this.m_sky.Draw();
			// The sky plays with looping off, so IsEnd fires at the end of each clip and the next
			// of the six clips starts.
			if (this.m_sky.IsEnd())
			{
				this.m_sky_anim_no++;
				if (this.m_sky_anim_no >= 6)
				{
					this.m_sky_anim_no = 0;
				}
				this.m_sky.Play(this.m_sky_anim_no);
			}
			if (this.m_aurora != null)
			{
				// During clip 3 the alpha rises by 1/180 per Draw call, and during clip 5 it falls
				// by 1/120, so a fade from 0 to full takes 180 calls.
				if (this.m_sky_anim_no == 3)
				{
					this.m_aurora_alpha += 0.0055555557f;
				}
				if (this.m_sky_anim_no == 5)
				{
					this.m_aurora_alpha -= 0.008333334f;
				}
				this.m_aurora_alpha = Mathf.Clamp(this.m_aurora_alpha, 0f, 1f);
				if (this.m_aurora_alpha > 0f)
				{
					this.m_aurora.SetAlpha(this.m_aurora_alpha);
					this.m_aurora.Update();
					this.m_aurora.Draw();
				}
			}
		}
		if (this.m_cursor != null && !GameCore.m_scriptDrive.areaMapControl && this.m_state != AreaMap.State.END)
		{
			this.m_cursor.Draw((float)this.m_cursor_x, (float)(this.m_cursor_y - 40));
		}
		// World-mode highlight: masks m_narea through 2*m_narea-1 are reset to mode 0, then the
		// hovered area's mask is set to mode 3; with nothing hovered, index 0 is highlighted.
		if (this.m_cursor_idx_wld >= 0 && !GameCore.m_scriptDrive.areaMapControl)
		{
			int num = 0;
			int num2 = this.WorldGetCursorIdx();
			for (int i = 0; i < AreaMap.m_world_id.Length; i++)
			{
				if ((int)AreaMap.m_world_id[i] == num2)
				{
					num = i;
					break;
				}
			}
			for (int j = 0; j < this.m_narea; j++)
			{
				this.m_bg.set_mask_visible(this.m_narea * 2 - 1 - j, 0, 2801);
			}
			this.m_bg.set_mask_visible(this.m_narea * 2 - 1 - num, 3, 2801);
			if (this.m_state != AreaMap.State.END)
			{
				this.m_cursor.Draw((float)this.m_cursor_x, (float)(this.m_cursor_y - 40));
			}
		}
		this.m_bg.Draw(true);
		if (this.m_waku != null)
		{
			// The frame is advanced two updates per drawn frame.
			this.m_waku.Update();
			this.m_waku.Update();
			this.m_waku.Draw();
		}
	}

	/// <summary>
	/// The jump table starts at area_data[29] with two words per id, packed as area * 256 + point;
	/// id 3 reads words 35 and 36.
	/// </summary>
	public static int GetAreaJump(int id)
	{
		ushort[] area_data = Data.area_data;
		int num = 29 + id * 2;
		return (int)area_data[num] * 256 + (int)area_data[num + 1];
	}

	/// <summary>
	/// area_data[id] gives the area's base offset, and points follow from base + 1 at 17 words
	/// each; a first word of 255 ends the list and returns null. Base 100 with point 2 reads from
	/// 135. Each call builds a new object, so edits to one copy stay in that copy.
	/// </summary>
	public static AreaMap.AreaData GetAreaData(int id, int point_id)
	{
		ushort[] area_data = Data.area_data;
		int num = (int)area_data[id] + 1 + point_id * 17;
		if (area_data[num] == 255)
		{
			return null;
		}
		return new AreaMap.AreaData
		{
			m_flag = (ushort)((int)area_data[num] * 4 + 3 - (int)area_data[num + 1]),
			m_name_id = area_data[num + 2],
			m_event = (ushort)((int)area_data[num + 3] * 256 + (int)area_data[num + 4]),
			m_cursor_xy = area_data[num + 5],
			m_pal = area_data[num + 6],
			m_x = area_data[num + 7],
			m_y = area_data[num + 8],
			m_poing_id = area_data[num + 9],
			m_offset_x = area_data[num + 10],
			m_offset_y = area_data[num + 11],
			m_cg_id = area_data[num + 12],
			m_tbl = 
			{
				[0] = area_data[num + 13],
				[1] = area_data[num + 14],
				[2] = area_data[num + 15],
				[3] = area_data[num + 16]
			}
		};
	}

	/// <summary>
	/// World entries are 8 words each from the base stored at area_data[size + 27]; only words 6
	/// and 7, packed high then low, are read, as the jump id.
	/// </summary>
	public static AreaMap.WorldData GetWorldData(int size, int id)
	{
		ushort[] area_data = Data.area_data;
		int num = (int)area_data[size + 27] + id * 8;
		if (area_data[num] == 255)
		{
			return null;
		}
		return new AreaMap.WorldData
		{
			m_jump_id = (ushort)((int)area_data[num + 6] * 256 + (int)area_data[num + 7])
		};
	}

	public static void Test()
	{
	}

	/// <summary>
	/// One decoded map point. m_x/m_y start as table values but are replaced by icon or screen
	/// positions in AreaInit's m_areas copies.
	/// </summary>
	public class AreaData
	{
		public ushort m_flag;

		public ushort m_name_id;

		public ushort m_event;

		public ushort m_cursor_xy;

		public ushort m_pal;

		public ushort m_x;

		public ushort m_y;

		public ushort m_poing_id;

		public ushort m_offset_x;

		public ushort m_offset_y;

		public ushort m_cg_id;

		/// <summary>
		/// Neighbour point indices for cursor slots 0 to 3, read by AreaMoveCursor.
		/// </summary>
		public ushort[] m_tbl = new ushort[4];
	}

	public class AreaIcon
	{
		public BgMap.MapObject m_obj;

		public int m_id;

		/// <summary>
		/// Pairs a background object (null for generated buttons) with the index of the point it
		/// selects.
		/// </summary>
		public AreaIcon(BgMap.MapObject obj, int id)
		{
			this.m_obj = obj;
			this.m_id = id;
		}
	}

	/// <summary>
	/// Sort key for AreaMoveCursor's fallback: ascending by m_pos, with ties left in no set order.
	/// </summary>
	private class Info : IComparable
	{
		public int m_id;

		public int m_pos;

		public Info(int id, int pos)
		{
			this.m_id = id;
			this.m_pos = pos;
		}

		public int CompareTo(object obj)
		{
			AreaMap.Info info = obj as AreaMap.Info;
			return this.m_pos - info.m_pos;
		}
	}

	public class WorldData
	{
		public ushort m_jump_id;
	}

	/// <summary>
	/// INIT is idle; the *_INIT states wait for the fade and then build; AREA and WORLD take input;
	/// END waits for the fade and then dispatches.
	/// </summary>
	private enum State
	{
		INIT,
		AREA_INIT,
		AREA,
		WORLD_INIT,
		WORLD,
		END
	}
}
