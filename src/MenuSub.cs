/*
 * Shows a party-member picker that is shared by several MENU_ID values, for equipment, techniques,
 * arts, status and the art shops. The constructor builds one touch entry per party member. It also
 * builds m_notSelectTable, where true means the member can be chosen, and only the art-shop types
 * clear entries in it. Initialize rearranges the status labels and collects them into parallel
 * arrays, and SetCursor then fills those arrays for the member at m_select. m_select indexes party
 * order in every array, in the touch list and in the MenuManager party lookups. Decision maps
 * m_type to the next menu, and a blocked member only gets the buzzer.
 */
using UnityEngine;

public class MenuSub : MenuBase
{
	private MenuSimpleStatusDisplay m_charaDis;

	private int m_select;

	private MenuObjectCharacter[] m_chara;

	private MenuObjectFont[] m_skillLevel;

	private MenuObjectTexture[] m_skillIcon;

	private MenuObjectTexture[] m_skillWaku;

	private MenuObjectFont[] m_status;

	private MenuObjectFont[] m_bonus;

	private MenuObjectFont[] m_plusObj;

	private MenuObject m_tatsujin;

	private bool[] m_notSelectTable;

	public MenuSub(MENU_ID type)
		: base(type)
	{
		m_menuWindowName = "mainmenu0201";
		// One touch name per party member, with a three-digit 1-based suffix, so index 0 becomes
		// "mtxt_player_n_001".
		m_currentTouchList = new string[MenuManager.GetPartyMemberNum()];
		string text = string.Empty;
		for (int i = 0; i < m_currentTouchList.Length; i++)
		{
			text = "mtxt_player_n_" + (i + 1).ToString("000");
			m_currentTouchList[i] = text;
			SetTouchRectAdjust(text, 0, 0, 32, 48);
		}
		// Every member starts selectable, and only the art-shop branches below clear entries.
		m_notSelectTable = new bool[m_currentTouchList.Length];
		for (int j = 0; j < m_notSelectTable.Length; j++)
		{
			m_notSelectTable[j] = true;
		}
		if (type == MENU_ID.SHOP_ART_BUY_CHARA || type == MENU_ID.STRONG_ART_BUY_CHARA)
		{
			// The arts type comes from the MenuShopArtSelect found by GetFindPrevMenu with
			// argument 1.
			int selectArtsType = GetFindPrevMenu<MenuShopArtSelect>(1).GetSelectArtsType();
			for (int k = 0; k < MenuManager.GetPartyMemberNum(); k++)
			{
				int charaId = MenuManager.GetPartyCharaId(k);
				PlayerWork playerWork = GameCore.m_playerWork[charaId];
				int fixed_spell_id = playerWork._fixed_spell_id;
				// A member with fixed spell id 0 stays selectable whatever the arts type is.
				if (fixed_spell_id == 0)
				{
					continue;
				}
				if (fixed_spell_id == 7)
				{
					m_notSelectTable[k] = false;
				}
				// Unless the arts type is 13 or 14, a member is blocked when fixed_spell_id + 8
				// differs from it. For example, fixed id 3 with type 11 stays selectable, while
				// with type 12 it is blocked.
				if (selectArtsType != 13 && selectArtsType != 14 && fixed_spell_id + 8 != selectArtsType)
				{
					m_notSelectTable[k] = false;
				}
			}
		}
		if (type == MENU_ID.SHOP_ART_SEAL_CHARA)
		{
			// The seal shop blocks only members whose fixed spell id is 7.
			for (int l = 0; l < MenuManager.GetPartyMemberNum(); l++)
			{
				int charaId2 = MenuManager.GetPartyCharaId(l);
				PlayerWork playerWork2 = GameCore.m_playerWork[charaId2];
				if (playerWork2._fixed_spell_id == 7)
				{
					m_notSelectTable[l] = false;
				}
			}
		}
		m_select = 0;
	}

	protected override void Initialize()
	{
		string[] array = new string[46]
		{
			"mtxt_cmd_163", "mtxt_cmd_164", "mtxt_cmd_033", "mtxt_cmd_035", "mtxt_cmd_034", "mtxt_cmd_158", "mtxt_cmd_159", "mtxt_cmd_161", "mtxt_cmd_162", "mtxt_cmd_160",
			"mtxt_cmd_165", "mtxt_cmd_166", "sttxt_boumax_R", "sttxt_mabomax_R", "sttxt_ude_R", "sttxt_kiyo_R", "sttxt_speed_R", "sttxt_tairyo_R", "sttxt_maryo_R", "sttxt_will_R",
			"sttxt_charm_R", "sttxt_lp_R", "pic_slashbk_001", "sttxt_lpmax_R", "sttxt_waza_R", "sttxt_jutsu_R", "pic_slashbk_003", "pic_slashbk_002", "sttxt_wazax_R", "sttxt_jutsux_R",
			"mtxt_cmd_150", "sttxt_sex", "mtxt_cmd_167_001", "mtxt_cmd_167_002", "mtxt_cmd_167_003", "mtxt_cmd_167_004", "mtxt_cmd_167_005", "mtxt_cmd_167_008", "mtxt_cmd_167_009", "sttxt_upude_R",
			"sttxt_upkiyo_R", "sttxt_upspd_R", "sttxt_uptai_R", "sttxt_upmary_R", "sttxt_upwill_R", "sttxt_upcham_R"
		};
		string[] array2 = new string[21]
		{
			"pic_skillzan", "pic_skillou", "pic_skilltotsu", "pic_skillsya", "pic_skilltai", "pic_n_001", "pic_n_002", "pic_statuswin_001", "pic_statuswin_002", "pic_statuswin_003",
			"pic_statuswin_004", "pic_statuswin_005", "pic_statuswin_006", "pic_statuswin_07", "sttxt_n_001_R", "sttxt_n_002_R", "sttxt_n_003_R", "sttxt_n_004_R", "sttxt_n_005_R", "sttxt_n_006_R",
			"sttxt_n_007_R"
		};
		// All 46 labels are scaled to 0.9. The index positions in this array are relied on by the
		// layout steps and by the m_status, m_bonus and m_plusObj tables below.
		MenuObject[] array3 = new MenuObject[array.Length];
		for (int i = 0; i < array3.Length; i++)
		{
			array3[i] = GetMenuObject(array[i]);
			array3[i].SetScale(0.9f);
		}
		((MenuObjectFont)array3[11]).SetMenuListMsgId(437);
		MenuObject[] array4 = new MenuObject[array2.Length];
		for (int j = 0; j < array4.Length; j++)
		{
			array4[j] = GetMenuObject(array2[j]);
			FbxObjPlusX(array4[j], 20f);
		}
		// The offset is taken before entries 12 to 20 are moved to x 120, because afterwards entry
		// 12 would already sit at 120. For example, entry 12 at x 200 gives an offset of 80, and
		// entries 32 to 45 are shifted by +80.
		float num = array3[12].position.x - 120f;
		for (int k = 12; k < 21; k++)
		{
			FbxObjSetX(array3[k], 120f);
		}
		for (int l = 32; l < 46; l++)
		{
			FbxObjPlusX(array3[l], num);
		}
		// The bonus values (entries 39 to 45) get a further 14 on top of that shift.
		for (int m = 39; m < 46; m++)
		{
			FbxObjPlusX(array3[m], 14f);
		}
		// Entries 22 and 23 move by the same amount as entry 21, so they keep their offset from
		// it.
		num = 120f - array3[21].position.x;
		FbxObjSetX(array3[21], 120f);
		for (int n = 22; n < 24; n++)
		{
			FbxObjPlusX(array3[n], num);
		}
		// Measured after entry 22 has moved, this shift places entry 26 at entry 22's x, and
		// entries 24 to 29 move together with it.
		num = array3[22].position.x - array3[26].position.x;
		for (int num2 = 24; num2 < 30; num2++)
		{
			FbxObjPlusX(array3[num2], num);
		}
		FbxObjSetX(array3[30], 188f);
		FbxObjSetX(array3[31], 282f);
		// Entry 23 is placed last, so this fixed x replaces its earlier shift.
		FbxObjSetX(array3[23], 185f);
		int language = GameCore.m_userProfile.language;
		string print_txt = string.Empty;
		// Language 0 uses a full-width colon, and any other language uses ASCII.
		if (language == 0)
		{
			print_txt = "：";
		}
		else
		{
			print_txt = ":";
		}
		MenuObjectFont[] array5 = new MenuObjectFont[12];
		for (int num3 = 0; num3 < array5.Length; num3++)
		{
			// Twelve colon texts are created at the positions of the first twelve labels and use
			// entry 12's rect. Their x is then set to 95 for the first two and 80 for the rest.
			array5[num3] = new MenuObjectFont("comma_" + (num3 + 1).ToString("000"), array3[12].rect, print_txt);
			array5[num3].position = array3[num3].position;
			array5[num3].SetBasePoint(BasePointType.CENTER);
			m_menuWindow.AddMenuObject(array5[num3]);
		}
		FbxObjSetX(array5[0], 95f);
		FbxObjSetX(array5[1], 95f);
		for (int num4 = 2; num4 < array5.Length; num4++)
		{
			FbxObjSetX(array5[num4], 80f);
		}
		for (int num5 = 0; num5 < 12; num5++)
		{
			MenuObjectFont menuObjectFont = (MenuObjectFont)array3[num5];
			string text = menuObjectFont.GetText();
			// Drops the last character of each of the first twelve label texts. An empty text
			// would make Remove throw.
			text = text.Remove(text.Length - 1);
			menuObjectFont.SetText(text);
		}
		MenuObjectFont menuObjectFont2 = GetMenuObjectFont("mtxt_job_n");
		MenuObject menuObject = GetMenuObject("mtxt_cmd_163");
		Vector3 position = menuObjectFont2.position;
		Vector3 position2 = menuObject.position;
		float num6 = menuObjectFont2.width;
		float height = menuObjectFont2.height;
		float width = menuObject.width;
		_ = menuObject.height;
		// Rebuilds the job text so its left edge lines up with the left edge of mtxt_cmd_163,
		// keeping its own width, height and y. For example, a command at x 100 with width 60 has
		// its left edge at 70, so a job text of width 80 is centred at 110.
		menuObjectFont2.RecreMeshWidthHeight(position2.x - width * 0.5f + num6 * 0.5f, position.y, num6, height);
		// The art-shop types show a fixed heading here, and SetStatus leaves it unchanged for
		// them.
		if (m_type == MENU_ID.SHOP_ART_BUY_CHARA || m_type == MENU_ID.STRONG_ART_BUY_CHARA)
		{
			menuObjectFont2.SetText(MenuListText.GetText(13, 822));
		}
		if (m_type == MENU_ID.SHOP_ART_SEAL_CHARA)
		{
			menuObjectFont2.SetText(MenuListText.GetText(13, 823));
		}
		m_charaDis = new MenuSimpleStatusDisplay(m_menuWindow);
		string[] array6 = new string[7] { "sttxt_n_001_R", "sttxt_n_002_R", "sttxt_n_003_R", "sttxt_n_004_R", "sttxt_n_005_R", "sttxt_n_006_R", "sttxt_n_007_R" };
		string[] array7 = new string[7] { "pic_statuswin_001", "pic_statuswin_002", "pic_statuswin_003", "pic_statuswin_004", "pic_statuswin_005", "pic_statuswin_006", "pic_statuswin_07" };
		// The level, frame and icon arrays are parallel with 7 slots. Slots 0 to 4 hold the fixed
		// weapon skills, and SetSkill reuses slots 5 and 6.
		string[] array8 = new string[7] { "pic_skillzan", "pic_skillou", "pic_skilltotsu", "pic_skillsya", "pic_skilltai", "pic_n_001", "pic_n_002" };
		m_chara = new MenuObjectCharacter[MenuManager.GetPartyMemberNum()];
		for (int num7 = 0; num7 < m_chara.Length; num7++)
		{
			// Character names have no zero padding, for example chpic_1.
			m_chara[num7] = GetMenuObjectCharacter("chpic_" + (num7 + 1));
		}
		m_skillLevel = new MenuObjectFont[array6.Length];
		for (int num8 = 0; num8 < m_skillLevel.Length; num8++)
		{
			m_skillLevel[num8] = GetMenuObjectFont(array6[num8]);
			m_skillLevel[num8].SetColor(1);
		}
		m_skillWaku = new MenuObjectTexture[array7.Length];
		for (int num9 = 0; num9 < m_skillWaku.Length; num9++)
		{
			m_skillWaku[num9] = GetMenuObjectTexture(array7[num9]);
		}
		m_skillIcon = new MenuObjectTexture[array8.Length];
		for (int num10 = 0; num10 < m_skillIcon.Length; num10++)
		{
			m_skillIcon[num10] = GetMenuObjectTexture(array8[num10]);
		}
		// SetStatus gives each of these 16 fonts the selected character id. The order follows the
		// label array indices, not the screen layout.
		m_status = new MenuObjectFont[16]
		{
			(MenuObjectFont)array3[31],
			(MenuObjectFont)array3[21],
			(MenuObjectFont)array3[23],
			(MenuObjectFont)array3[25],
			(MenuObjectFont)array3[29],
			(MenuObjectFont)array3[24],
			(MenuObjectFont)array3[28],
			(MenuObjectFont)array3[14],
			(MenuObjectFont)array3[15],
			(MenuObjectFont)array3[18],
			(MenuObjectFont)array3[16],
			(MenuObjectFont)array3[17],
			(MenuObjectFont)array3[12],
			(MenuObjectFont)array3[13],
			(MenuObjectFont)array3[19],
			(MenuObjectFont)array3[20]
		};
		m_bonus = new MenuObjectFont[7]
		{
			(MenuObjectFont)array3[39],
			(MenuObjectFont)array3[40],
			(MenuObjectFont)array3[41],
			(MenuObjectFont)array3[42],
			(MenuObjectFont)array3[43],
			(MenuObjectFont)array3[44],
			(MenuObjectFont)array3[45]
		};
		for (int num11 = 0; num11 < m_bonus.Length; num11++)
		{
			m_bonus[num11].SetColor(5);
		}
		// Each plus sign pairs with the bonus at the same index. Entries 34 and 35 are swapped
		// here compared with label order, to match that pairing.
		m_plusObj = new MenuObjectFont[7]
		{
			(MenuObjectFont)array3[32],
			(MenuObjectFont)array3[33],
			(MenuObjectFont)array3[35],
			(MenuObjectFont)array3[36],
			(MenuObjectFont)array3[34],
			(MenuObjectFont)array3[37],
			(MenuObjectFont)array3[38]
		};
		for (int num12 = 0; num12 < m_plusObj.Length; num12++)
		{
			m_plusObj[num12].SetColor(5);
		}
		m_tatsujin = GetMenuObject("pic_tatsujin");
		SetWindow();
		// SetCursor indexes the touch list, so it is skipped for an empty party.
		if (m_currentTouchList.Length != 0)
		{
			SetCursor();
		}
		m_isAutoCursor = false;
		// Language 1 moves the sex label 12 further right.
		if (GameCore.m_userProfile.language == 1)
		{
			FbxObjPlusX("sttxt_sex", 12f);
		}
		// Only the art buy and seal shops show EXIT, while STRONG_ART_BUY_CHARA and all other
		// types show CLOSE.
		if (m_type == MENU_ID.SHOP_ART_BUY_CHARA || m_type == MENU_ID.SHOP_ART_SEAL_CHARA)
		{
			SetMenuButton(MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
		}
		else
		{
			SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
		}
	}

	protected override void Release()
	{
		m_charaDis = null;
	}

	protected override void Update()
	{
		string text = InputManager.get_button_name_touch_up();
		if (text.Length > 0)
		{
			switch (text)
			{
			case "btn_left":
				// The left button leaves the whole menu through MenuExit, while the right button
				// goes back one menu.
				Close();
				break;
			case "btn_right":
				Cancel();
				break;
			default:
				if (CursorTouch(ref m_select, m_currentTouchList, text))
				{
					Decision();
				}
				else
				{
					// A touch on another member that does not confirm moves the cursor and
					// refreshes the display.
					SEselect();
					SetCursor();
				}
				break;
			}
			return;
		}
		int num = InputManager.GetMenuInput();
		if (num <= 0)
		{
			return;
		}
		switch (num)
		{
		case 16:
			Decision();
			break;
		case 32:
			Cancel();
			break;
		case 64:
			Close();
			break;
		default:
			// Cursor limit uses the party size, which equals m_currentTouchList.Length from the
			// constructor.
			if (CursorInput(ref m_select, num, 1, MenuManager.GetPartyMemberNum()))
			{
				SEselect();
				SetCursor();
			}
			break;
		}
	}

	private void SetWindow()
	{
		for (int i = 0; i < m_currentTouchList.Length; i++)
		{
			MenuObjectFont menuObjectFont = GetMenuObjectFont(m_currentTouchList[i]);
			// Colour 0 marks a selectable member and colour 3 a blocked one.
			if (m_notSelectTable[i])
			{
				menuObjectFont.SetColor(0);
			}
			else
			{
				menuObjectFont.SetColor(3);
			}
		}
	}

	private void SetCursor()
	{
		// Highlights the entry, moves the simple status display cursor, and then refreshes skills,
		// status and the character poses.
		SetSelectObject(m_currentTouchList[m_select]);
		m_charaDis.SetCursor(m_select);
		FuncCursor();
	}

	private void FuncCursor()
	{
		SetSkill();
		SetStatus();
		MenuObjectCharacter[] chara = m_chara;
		// Every character is reset (dash off, animation ended, direction 1) before only the
		// selected one poses. This stops an earlier pose from continuing.
		foreach (MenuObjectCharacter menuObjectCharacter in chara)
		{
			menuObjectCharacter.SetDash(false);
			menuObjectCharacter.AnimeEnd();
			menuObjectCharacter.SetDir(1);
		}
		if (m_type == MENU_ID.CHARA_SELECT_TEC)
		{
			m_chara[m_select].TecPose();
		}
		else if (m_type == MENU_ID.CHARA_SELECT_ART)
		{
			m_chara[m_select].ArtsPose();
		}
		else
		{
			m_chara[m_select].Dash();
		}
	}

	private void Decision()
	{
		// A blocked member plays the buzzer and no menu change happens.
		if (!m_notSelectTable[m_select])
		{
			SEbuzzer();
			return;
		}
		SEkettei2();
		if (m_type == MENU_ID.SHOP_ART_SEAL_CHARA)
		{
			m_menuManager.NextMenu(MENU_ID.SHOP_ART_SEAL);
		}
		else if (m_type == MENU_ID.SHOP_ART_BUY_CHARA)
		{
			m_menuManager.NextMenu(MENU_ID.SHOP_ART_BUY_LIST);
		}
		else if (m_type == MENU_ID.STRONG_ART_BUY_CHARA)
		{
			m_menuManager.NextMenu(MENU_ID.STRONG_ART_BUY_LIST);
		}
		else if (m_type == MENU_ID.CHARA_SELECT_EQU)
		{
			m_menuManager.NextMenu(MENU_ID.EQUIP);
		}
		else if (m_type == MENU_ID.CHARA_SELECT_ART)
		{
			m_menuManager.NextMenu(MENU_ID.ART);
		}
		else if (m_type == MENU_ID.CHARA_SELECT_TEC)
		{
			m_menuManager.NextMenu(MENU_ID.TEC);
		}
		else
		{
			m_menuManager.NextMenu(MENU_ID.STATUS);
		}
	}

	private void Close()
	{
		SEclose();
		m_menuManager.MenuExit(true);
	}

	private void Cancel()
	{
		SEcancel();
		m_menuManager.PrevMenu();
	}

	public int GetSelect()
	{
		return m_select;
	}

	/// <summary>
	/// Stores the index without a range check or a display refresh. SetCursor must run for the
	/// screen to follow it.
	/// </summary>
	public void SetSelect(int select)
	{
		m_select = select;
	}

	public bool[] GetNotSelectTable()
	{
		// Returns the array itself, so any changes a caller makes affect Decision and SetWindow.
		return m_notSelectTable;
	}

	private void SetStatus()
	{
		int charaId = MenuManager.GetPartyCharaId(m_select);
		// The art-shop types keep the heading set in Initialize, so the job text is written only
		// for the other types.
		if (m_type != MENU_ID.SHOP_ART_BUY_CHARA && m_type != MENU_ID.SHOP_ART_SEAL_CHARA && m_type != MENU_ID.STRONG_ART_BUY_CHARA)
		{
			MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_job_n");
			menuObjectFont.SetText(MenuListText.GetText(7, MenuManager.GetPartyJobId(m_select)));
		}
		for (int i = 0; i < m_status.Length; i++)
		{
			m_status[i].SetStatusOptionId(charaId);
		}
		int[] array = new int[m_bonus.Length];
		// Sums the stat bonuses of the armor in equipment slots 4 to 7 into seven totals. Slots
		// with no armor data are skipped.
		for (int j = 0; j < 4; j++)
		{
			int charaEquipId = MenuManager.GetCharaEquipId(charaId, j + 4);
			DataStruct.Item.item_armor_data? item_armor_data = DataTable.search_armor(charaEquipId);
			if (item_armor_data.HasValue)
			{
				array[0] += item_armor_data.Value._bonus_strength;
				array[1] += item_armor_data.Value._bonus_dexterity;
				array[2] += item_armor_data.Value._bonus_agility;
				array[3] += item_armor_data.Value._bonus_endure;
				array[4] += item_armor_data.Value._bonus_force;
				array[5] += item_armor_data.Value._bonus_will;
				array[6] += item_armor_data.Value._bonus_fascination;
				// This specific equipment and character pair adds 5 more to the seventh total.
				if (charaEquipId == 246 && charaId == 4)
				{
					array[6] += 5;
				}
			}
		}
		// A zero total blanks the text and hides its plus sign. For example, +2 and +3 strength
		// from two pieces show "5" with the plus sign visible.
		for (int k = 0; k < m_bonus.Length; k++)
		{
			m_bonus[k].SetText(array[k].ToString());
			if (array[k] == 0)
			{
				m_bonus[k].SetText(string.Empty);
				m_plusObj[k].SetVisible(false);
			}
			else
			{
				m_plusObj[k].SetVisible(true);
			}
		}
		PlayerWork playerWork = GameCore.m_playerWork[charaId];
		float num = playerWork._waza_p_max;
		float num2 = playerWork._jyutu_p_max;
		m_tatsujin.SetVisible(true);
		// The marker goes on the mtxt_cmd_035 row when the waza maximum is at least 45 + 10 × the
		// jutsu maximum. It goes on the mtxt_cmd_034 row in the reverse case, and is hidden
		// otherwise. For example, waza 100 and jutsu 5 pass the first test, since 45 + 50 = 95.
		if (num >= 45f + 10f * num2)
		{
			FbxObjSetY(m_tatsujin, GetMenuObject("mtxt_cmd_035").position.y);
		}
		else if (num2 >= 45f + 10f * num)
		{
			FbxObjSetY(m_tatsujin, GetMenuObject("mtxt_cmd_034").position.y);
		}
		else
		{
			m_tatsujin.SetVisible(false);
		}
	}

	private void SetSkill()
	{
		int charaId = MenuManager.GetPartyCharaId(m_select);
		PlayerWork playerWork = GameCore.m_playerWork[charaId];
		int num = 5;
		m_skillLevel[0].SetText(playerWork._slash.ToString());
		m_skillLevel[1].SetText(playerWork._beat.ToString());
		m_skillLevel[2].SetText(playerWork._thrust.ToString());
		m_skillLevel[3].SetText(playerWork._shoot.ToString());
		m_skillLevel[4].SetText(playerWork._wrestle.ToString());
		// Slots 5 and 6 are made visible first, and the loop at the end hides whichever stay
		// unfilled.
		for (int i = num; i < m_skillLevel.Length; i++)
		{
			m_skillLevel[i].SetVisible(true);
			m_skillWaku[i].SetVisible(true);
			m_skillIcon[i].SetVisible(true);
		}
		// The first two checks need no bound because num starts at 5 and can reach at most 7 after
		// them. Later checks stop once both extra slots are filled.
		if (playerWork._souryu > 0)
		{
			m_skillLevel[num].SetText(playerWork._souryu.ToString());
			m_skillIcon[num++].ChangeTexture("menu/menu/skill_seiryu.png", false);
		}
		if (playerWork._syuchoh > 0)
		{
			m_skillLevel[num].SetText(playerWork._syuchoh.ToString());
			m_skillIcon[num++].ChangeTexture("menu/menu/skill_suzaku.png", false);
		}
		if (num < 7 && playerWork._byakko > 0)
		{
			m_skillLevel[num].SetText(playerWork._byakko.ToString());
			m_skillIcon[num++].ChangeTexture("menu/menu/skill_byakko.png", false);
		}
		if (num < 7 && playerWork._genbu > 0)
		{
			m_skillLevel[num].SetText(playerWork._genbu.ToString());
			m_skillIcon[num++].ChangeTexture("menu/menu/skill_genbu.png", false);
		}
		if (num < 7 && playerWork._sun > 0)
		{
			m_skillLevel[num].SetText(playerWork._sun.ToString());
			m_skillIcon[num++].ChangeTexture("menu/menu/skill_sun.png", false);
		}
		if (num < 7 && playerWork._moon > 0)
		{
			m_skillLevel[num].SetText(playerWork._moon.ToString());
			m_skillIcon[num++].ChangeTexture("menu/menu/skill_moon.png", false);
		}
		// Hides the unused extra slots. For example, a character whose only extra skill is genbu
		// shows it in slot 5 and hides slot 6.
		for (int j = num; j < m_skillLevel.Length; j++)
		{
			m_skillLevel[j].SetVisible(false);
			m_skillWaku[j].SetVisible(false);
			m_skillIcon[j].SetVisible(false);
		}
	}
}
