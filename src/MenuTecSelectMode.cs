/// <summary>
/// Shows a member's weapon skills and offers a choice between the TEC and TEC_SELECT_TYPE menus.
/// m_nextMenu must stay parallel to m_currentTouchList.
/// </summary>
internal class MenuTecSelectMode : MenuBase
{
	/// <summary>
	/// Created in Initialize with -1 and dropped in Release.
	/// </summary>
	private MenuSimpleStatusDisplay m_charaDis;

	private int m_select;

	/// <summary>
	/// Party index chosen in the MenuSub one step back. It fixes whose picture and skill values are
	/// shown.
	/// </summary>
	private int m_selectParty;

	private MENU_ID[] m_nextMenu;

	public MenuTecSelectMode(MENU_ID type) : base(type)
	{
		m_menuWindowName = "mainmenu0602";
		m_select = 0;
		m_currentTouchList = new string[2] { "mtxt_cmd_560", "mtxt_cmd_561" };
		m_nextMenu = new MENU_ID[2]
		{
			MENU_ID.TEC,
			MENU_ID.TEC_SELECT_TYPE
		};
	}

	protected override void Initialize()
	{
		m_charaDis = new MenuSimpleStatusDisplay(m_menuWindow, -1);
		m_selectParty = GetFindPrevMenu<MenuSub>(1).GetSelect();
		SetSelectObject(m_currentTouchList[m_select], true, true);
		SetWindow();
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Release()
	{
		m_charaDis = null;
	}

	protected override void Update()
	{
		string touchName = InputManager.get_button_name_touch_up(0);
		if (touchName.Length > 0)
		{
			switch (touchName)
			{
			case "btn_left":
				Close();
				break;
			case "btn_right":
				Cancel();
				break;
			default:
				// A touch that CursorTouch accepts confirms that entry at once; any other touch
				// only plays the select sound.
				if (CursorTouch(ref m_select, m_currentTouchList, touchName))
				{
					Decision();
				}
				else
				{
					SEselect();
				}
				break;
			}
			return;
		}
		int input = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
		if (input <= 0)
		{
			return;
		}
		switch (input)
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
			if (CursorInput(ref m_select, input, 1, 2, null))
			{
				SEselect();
				SetSelectObject(m_menuWindow.GetMenuObject<MenuObject>(m_currentTouchList[m_select]), true, true);
			}
			break;
		}
	}

	private void SetWindow()
	{
		// Picture names are 1-based, so party index 0 uses chpic_1.
		MenuObjectCharacter character = GetMenuObjectCharacter("chpic_" + (m_selectParty + 1).ToString());
		character.TecPose();
		SetSkill();
	}

	private void SetSkill()
	{
		int partyCharaId = MenuManager.GetPartyCharaId(m_selectParty);
		PlayerWork playerWork = GameCore.m_playerWork[partyCharaId];
		// Slots 0–4 always show the five fixed weapon values. Slots 5 and 6 take at most two extra
		// values, filled in order from the nonzero ones below.
		int slot = 5;
		string[] windowNames = new string[7] { "pic_statuswin_001", "pic_statuswin_002", "pic_statuswin_003", "pic_statuswin_004", "pic_statuswin_005", "pic_statuswin_006", "pic_statuswin_07" };
		string[] iconNames = new string[7] { "pic_skillzan", "pic_skillou", "pic_skilltotsu", "pic_skillsya", "pic_skilltai", "pic_n_001", "pic_n_002" };
		MenuObjectFont[] values = new MenuObjectFont[7];
		MenuObjectTexture[] windows = new MenuObjectTexture[7];
		MenuObjectTexture[] icons = new MenuObjectTexture[7];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = GetMenuObjectFont("sttxt_n_" + (i + 1).ToString("000") + "_R");
			values[i].SetColor(1);
			windows[i] = GetMenuObjectTexture(windowNames[i]);
			icons[i] = GetMenuObjectTexture(iconNames[i]);
		}
		values[0].SetText(playerWork._slash.ToString());
		values[1].SetText(playerWork._beat.ToString());
		values[2].SetText(playerWork._thrust.ToString());
		values[3].SetText(playerWork._shoot.ToString());
		values[4].SetText(playerWork._wrestle.ToString());
		// Extra slots are made visible first so that the final loop can hide whatever stays
		// unused.
		for (int i = slot; i < values.Length; i++)
		{
			values[i].SetVisible(true);
			windows[i].SetVisible(true);
			icons[i].SetVisible(true);
		}
		// The first two checks need no bound because slot starts at 5. From the third on, a full
		// slot skips the rest. For example, with _souryu 0, _syuchoh 3, _byakko 2 and _genbu 5,
		// slot 5 shows 3, slot 6 shows 2, and _genbu is not shown.
		if (playerWork._souryu > 0)
		{
			values[slot].SetText(playerWork._souryu.ToString());
			icons[slot].ChangeTexture("menu/menu/skill_seiryu.png", false);
			slot++;
		}
		if (playerWork._syuchoh > 0)
		{
			values[slot].SetText(playerWork._syuchoh.ToString());
			icons[slot].ChangeTexture("menu/menu/skill_suzaku.png", false);
			slot++;
		}
		if (slot < 7 && playerWork._byakko > 0)
		{
			values[slot].SetText(playerWork._byakko.ToString());
			icons[slot].ChangeTexture("menu/menu/skill_byakko.png", false);
			slot++;
		}
		if (slot < 7 && playerWork._genbu > 0)
		{
			values[slot].SetText(playerWork._genbu.ToString());
			icons[slot].ChangeTexture("menu/menu/skill_genbu.png", false);
			slot++;
		}
		if (slot < 7 && playerWork._sun > 0)
		{
			values[slot].SetText(playerWork._sun.ToString());
			icons[slot].ChangeTexture("menu/menu/skill_sun.png", false);
			slot++;
		}
		if (slot < 7 && playerWork._moon > 0)
		{
			values[slot].SetText(playerWork._moon.ToString());
			icons[slot].ChangeTexture("menu/menu/skill_moon.png", false);
			slot++;
		}
		// With no extra value both slots are hidden; with one, only slot 6 is hidden.
		for (int i = slot; i < values.Length; i++)
		{
			values[i].SetVisible(false);
			windows[i].SetVisible(false);
			icons[i].SetVisible(false);
		}
	}

	private void Decision()
	{
		SEkettei2();
		// Entry 0 opens TEC and entry 1 opens TEC_SELECT_TYPE.
		m_menuManager.NextMenu(m_nextMenu[m_select], false);
	}

	private void Close()
	{
		SEclose();
		m_menuManager.MenuExit(true);
	}

	private void Cancel()
	{
		SEcancel();
		// Goes back one menu, unlike Close, which leaves the menus through MenuExit.
		m_menuManager.PrevMenu(MENU_ID.NONE);
	}
}
