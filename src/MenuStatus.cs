/// <summary>
/// Shows the status page of one party member, starting from the member selected in the previous
/// MenuSub, and lets the player step through the party with wraparound. SetStatus refreshes the
/// picture, job and all stat texts for m_select. Cancel hands the final choice back to MenuSub
/// before going back, while Close leaves the menus entirely.
/// </summary>
internal class MenuStatus : MenuBase
{
	private MenuSub m_prevMenu;

	private int m_select;

	public MenuStatus(MENU_ID type) : base(type)
	{
		m_menuWindowName = "mainmenu0202";
		// The menu one step back is cast to MenuSub. Its selection is both the starting member
		// here and where Cancel writes the result.
		m_prevMenu = (MenuSub)m_menuManager.GetPrevMenu(1);
		m_select = m_prevMenu.GetSelect();
	}

	protected override void Initialize()
	{
		SetStatus();
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
	}

	protected override void Update()
	{
		string touchName = InputManager.get_button_name_touch_up(0);
		if (touchName.Length > 0)
		{
			switch (touchName)
			{
			case "btn_R_btn":
				NextChara();
				break;
			case "btn_L_btn":
				PrevChara();
				break;
			case "btn_left":
				Close();
				break;
			case "btn_right":
				Cancel();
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
		case 8:
		case 256:
			NextChara();
			break;
		case 4:
		case 512:
			PrevChara();
			break;
		case 32:
			Cancel();
			break;
		case 64:
			Close();
			break;
		}
	}

	private void Cancel()
	{
		SEcancel();
		// Writing the index back lets the previous menu keep the member the player ended on.
		m_prevMenu.SetSelect(m_select);
		m_menuManager.PrevMenu(MENU_ID.NONE);
	}

	private void Close()
	{
		SEclose();
		m_menuManager.MenuExit(true);
	}

	private void NextChara()
	{
		SEselect();
		// Wraps from the last party member to index 0.
		m_select++;
		if (m_select >= MenuManager.GetPartyMemberNum())
		{
			m_select = 0;
		}
		SetStatus();
	}

	private void PrevChara()
	{
		SEselect();
		// Wraps from index 0 to the last party member.
		m_select--;
		if (m_select < 0)
		{
			m_select = MenuManager.GetPartyMemberNum() - 1;
		}
		SetStatus();
	}

	private void SetStatus()
	{
		int partyCharaId = MenuManager.GetPartyCharaId(m_select);
		SetCharaIconAndName(m_select, 1);
		GetMenuObjectFont("mtxt_job_n").SetMenuListMsgId(MenuManager.GetPartyJobId(m_select));
		string[] array = new string[17]
		{
			"sttxt_sex", "sttxt_hp_R", "sttxt_lp_R", "sttxt_lpmax_R", "sttxt_jutsu_R", "sttxt_jutsux_R", "sttxt_waza_R", "sttxt_wazax_R", "sttxt_ude_R", "sttxt_kiyo_R01",
			"sttxt_maryo_R", "sttxt_speed_R", "sttxt_tairyo_R", "sttxt_boumax_R", "sttxt_mabomax_R", "sttxt_will_R", "sttxt_charm_R"
		};
		string[] array2 = new string[7] { "sttxt_upude_R", "sttxt_upkiyo_R", "sttxt_upmary_R", "sttxt_upspd_R", "sttxt_uptai_R", "sttxt_upwill_R", "sttxt_upcham_R" };
		int i = 0;
		for (int num = array.Length; i < num; i++)
		{
			m_menuWindow.GetMenuObject<MenuObjectFont>(array[i]).SetStatusOptionId(partyCharaId);
		}
		int j = 0;
		for (int num2 = array2.Length; j < num2; j++)
		{
			MenuObjectFont menuObject = m_menuWindow.GetMenuObject<MenuObjectFont>(array2[j]);
			menuObject.SetStatusOptionId(partyCharaId);
			// Growth values of 0 are blanked and their label hidden. Labels skip two numbers after
			// the fifth: j 0–4 map to 001–005, j 5 to 008 and j 6 to 009.
			if (menuObject.GetText() == "0")
			{
				menuObject.SetText(string.Empty);
				m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_167_" + ((j < 5) ? (j + 1) : (j + 3)).ToString("000")).SetVisible(false);
			}
		}
	}
}
