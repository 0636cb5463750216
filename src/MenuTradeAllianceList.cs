/// <summary>
/// Lists the entries of one of two alliance tables from MenuManager.GetTradeAlianceTable, ten per
/// page, with their count and total assets. It lets the user turn pages and, when both tables have
/// entries, switch between them. m_proc picks the table: 0 requests the true table and 1 the false
/// one. The constructor starts on the false table when it is non-empty and enables switching only
/// if the true table also has entries. SetWindow reloads the table and resets the page and labels,
/// while BtnR and BtnL wrap around the pages.
/// </summary>
public class MenuTradeAllianceList : MenuBase
{
	private int m_page;

	private int m_pageMax;

	private int m_proc;

	private bool m_isAbyss;

	private bool m_isAlliance;

	/// <summary>
	/// Ids of the currently shown table; SetPage indexes it by page and slot.
	/// </summary>
	private int[] m_doumeiTable;

	private const int LIST_SIZE = 10;

	public MenuTradeAllianceList(MENU_ID type)
		: base(type)
	{
		m_menuWindowName = "trademenu010502a";
		// If the false table is empty, m_proc stays 0 and both flags stay false, so only the true
		// table can be shown.
		if (MenuManager.GetTradeAlianceTable(false).Length > 0)
		{
			m_isAbyss = true;
			m_proc = 1;
			if (MenuManager.GetTradeAlianceTable(true).Length > 0)
			{
				m_isAlliance = true;
			}
		}
	}

	protected override void Initialize()
	{
		MenuObject menuObject = GetMenuObject("pic_coin");
		MenuObjectFont menuObjectFont = GetMenuObjectFont("trtxt_alfu_R");
		// The coin icon is placed at the left edge of the asset text, which then shifts right by
		// the icon's width. For example, text centred at 100 with width 60 and an icon of width 20
		// puts the icon at 80 and the text at 120.
		FbxObjSetX(menuObject, menuObjectFont.position.x - menuObjectFont.width * 0.5f + menuObject.width * 0.5f);
		FbxObjSetX(menuObjectFont, menuObjectFont.position.x + menuObject.width);
		menuObjectFont.SetBasePoint(BasePointType.LEFT);
		MenuManager.TradeMenuBalloon(m_menuWindow);
		if (GameCore.m_userProfile.language == 0)
		{
			FbxObjPlusX("mtxt_cmd_954", 30f);
			FbxObjPlusX("trtxt_acnum_R", 30f);
		}
		GetMenuObjectFont("sttxt_page_R").SetColor(7);
		GetMenuObjectFont("sttxt_pagex_R").SetColor(7);
		GetMenuObject("mtxt_cmd_1033").SetVisible(false);
		MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"), GetMenuObjectCharacter("chpic_n_002"));
		SetWindow();
		if (GameCore.m_userProfile.language == 1)
		{
			MenuObjectFont obj = GetMenuObjectFont("mtxt_cmd_940");
			MenuObjectFont menuObjectFont2 = GetMenuObjectFont("trtxt_perio_R");
			FbxObjSetX(obj, menuObjectFont2.position.x - menuObjectFont2.width * 0.5f + obj.width * 0.5f);
			FbxObjSetX(menuObjectFont2, obj.position.x + obj.width * 0.5f + menuObjectFont2.width * 0.5f);
			obj.SetBasePoint(BasePointType.RIGHT);
			menuObjectFont2.SetBasePoint(BasePointType.LEFT);
			obj.SetText(obj.GetText() + " ");
			MenuObjectFont menuObjectFont3 = GetMenuObjectFont("mtxt_cmd_954");
			menuObjectFont3.SetText(" " + menuObjectFont3.GetText());
			// The coin and asset text move 100 in total across the two calls each.
			FbxObjPlusX("pic_coin", -20f);
			FbxObjPlusX("trtxt_alfu_R", -20f);
			FbxObjPlusX("trtxt_acnum_R", -100f);
			FbxObjPlusX("mtxt_cmd_954", -100f);
			FbxObjPlusX("pic_coin", -80f);
			FbxObjPlusX("trtxt_alfu_R", -80f);
		}
	}

	protected override void Update()
	{
		string button_name_touch_ = InputManager.get_button_name_touch_up(0);
		if (button_name_touch_.Length > 0)
		{
			switch (button_name_touch_)
			{
			case "btn_R_btn":
				BtnR();
				break;
			case "btn_L_btn":
				BtnL();
				break;
			case "btn_center":
				ChangeWindow();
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
		// Codes 8 and 256 turn to the next page, 4 and 512 to the previous one, and 128 switches
		// tables.
		int menuInput = InputManager.GetMenuInput(true);
		if (menuInput <= 0)
		{
			return;
		}
		switch (menuInput)
		{
		case 8:
		case 256:
			BtnR();
			break;
		case 4:
		case 512:
			BtnL();
			break;
		case 64:
			Close();
			break;
		case 32:
			Cancel();
			break;
		case 128:
			ChangeWindow();
			break;
		}
	}

	/// <summary>
	/// Slot i shows table index i + m_page * 10; for example, page 1, slot 3 shows index 13, and
	/// slots past the end are hidden.
	/// </summary>
	private void SetPage()
	{
		GetMenuObjectFont("sttxt_page_R").SetStatusOptionId(m_page + 1);
		for (int i = 0; i < 10; i++)
		{
			MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_trdar_" + (i + 1).ToString("000"));
			int num = i + m_page * 10;
			if (num < m_doumeiTable.Length)
			{
				menuObjectFont.SetVisible(true);
				int num2 = m_doumeiTable[num];
				int companyHeadOfficeId = MenuManager.GetCompanyHeadOfficeId(num2);
				// Entries with a head office id show that company's name; otherwise the TRD_AR
				// list text at id plus one is used.
				if (companyHeadOfficeId >= 0)
				{
					menuObjectFont.SetText(MenuManager.GetOtherCompanyName(companyHeadOfficeId));
				}
				else
				{
					menuObjectFont.SetMenuListText(MenuSheetType.TRD_AR, num2 + 1);
				}
			}
			else
			{
				menuObjectFont.SetVisible(false);
			}
		}
	}

	private void SetWindow()
	{
		// SetTable must run before SetPage reads m_doumeiTable, and the page is reset because the
		// new table may have fewer pages.
		SetTable();
		m_page = 0;
		GetMenuObjectFont("sttxt_pagex_R").SetStatusOptionId(m_pageMax + 1);
		SetPage();
		MenuObjectTexture menuObjectTexture = GetMenuObjectTexture("pic_n");
		if (m_proc == 0)
		{
			menuObjectTexture.ChangeTexture("menu/menu/trjisya.png");
			GetMenuObjectFont("mtxt_cmd_n").SetMenuListMsgId(1031);
			GetMenuObjectFont("mtxt_cmd_953").SetMenuListMsgId(953);
			GetMenuObjectFont("mtxt_cmd_1030").SetMenuListMsgId(1030);
		}
		else
		{
			menuObjectTexture.ChangeTexture("menu/menu/trtasya.png");
			GetMenuObjectFont("mtxt_cmd_n").SetMenuListMsgId(1032);
			GetMenuObjectFont("mtxt_cmd_953").SetMenuListMsgId(1033);
			GetMenuObjectFont("mtxt_cmd_1030").SetMenuListMsgId(1036);
		}
		GetMenuObjectFont("trtxt_acnum_R").SetText(m_doumeiTable.Length.ToString());
		// The asset total uses the same table flag as SetTable, so the figures match the listed
		// entries.
		GetMenuObjectFont("trtxt_alfu_R").SetText(MenuManager.GetTradeMoneyText(MenuManager.GetTradeAlianceAssets(m_proc == 0), true));
		// The centre button is only offered when both tables exist; its label names the table that
		// is not shown.
		if (m_isAbyss && m_isAlliance)
		{
			if (m_proc == 0)
			{
				SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.ABYSS, MenuButton.BUTTON_TYPE.RETURN);
			}
			else
			{
				SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.PARTNERS, MenuButton.BUTTON_TYPE.RETURN);
			}
		}
		else
		{
			SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
		}
	}

	private void SetTable()
	{
		m_doumeiTable = MenuManager.GetTradeAlianceTable(m_proc == 0);
		// Integer division gives 10 entries as 0, 11 as 1, and an empty table as 0, since -1 / 10
		// truncates to 0, so there is always one page.
		m_pageMax = (m_doumeiTable.Length - 1) / 10;
	}

	/// <summary>
	/// Flips m_proc and rebuilds the whole window; without both tables this does nothing and plays
	/// no sound.
	/// </summary>
	private void ChangeWindow()
	{
		if (m_isAbyss && m_isAlliance)
		{
			SEkettei2();
			MenuTradeAllianceList menuTradeAllianceList = this;
			int proc;
			if (m_proc != 0)
			{
				proc = 0;
			}
			else
			{
				proc = 1;
			}
			menuTradeAllianceList.m_proc = proc;
			SetWindow();
		}
	}

	private void BtnR()
	{
		SEselect();
		// Wraps around: with m_pageMax 2, page 2 advances to 0.
		m_page++;
		if (m_page > m_pageMax)
		{
			m_page = 0;
		}
		SetPage();
	}

	private void BtnL()
	{
		SEselect();
		m_page--;
		if (m_page < 0)
		{
			// Going back from page 0 wraps to the last page.
			m_page = m_pageMax;
		}
		SetPage();
	}

	private void Cancel()
	{
		SEcancel();
		PrevMenu();
	}

	private void Close()
	{
		SEclose();
		m_menuManager.MenuExit(true);
	}
}
