/// <summary>
/// Lists the properties the current agent can acquire, four per page, and shows details of the
/// highlighted one. Confirming opens TRADE_ACQUISITIONCHECK only when the party's money covers the
/// fee. m_cursor is the slot on the page and m_select the absolute index (cursor + page * 4).
/// Update and CursorInput keep both in step before SetWindow redraws. SetWindow recomputes
/// m_isAliance and m_isAbyss for the selected property, and the check menu reads them back through
/// the public getters together with the property id.
/// </summary>
public class MenuTradePropertyAcquisition : MenuBase
{
	private int m_cursor;

	private int m_select;

	private bool m_isAliance;

	private bool m_isAbyss;

	private int m_page;

	private int m_pageMax;

	/// <summary>
	/// Acquirable property ids for the agent, fixed for the life of this menu.
	/// </summary>
	private int[] m_propatyIdTable;

	/// <summary>
	/// Indexes into TradeData.groupTec of groups with at least one property whose _bukken_flag is
	/// set; SetWindow uses it to decide whether to show the star.
	/// </summary>
	private int[] m_learnGroupTable;

	private const int LIST_SIZE = 4;

	public MenuTradePropertyAcquisition(MENU_ID type)
		: base(type)
	{
		m_menuWindowName = "trademenu010401a";
		m_currentTouchList = new string[4] { "mtxt_trdar_001", "mtxt_trdar_002", "mtxt_trdar_003", "mtxt_trdar_004" };
		m_propatyIdTable = MenuManager.GetAgentIdAcquirePropaty(TradeManager.agent);
		m_cursor = 0;
		m_select = 0;
		m_page = 0;
		// Integer division gives the last page index; for example, 9 properties give 2, which
		// means three pages.
		m_pageMax = (m_propatyIdTable.Length - 1) / 4;
		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
		for (int i = 0; i < TradeData.groupTec.Length; i++)
		{
			TradeGroupTec tradeGroupTec = TradeData.groupTec[i];
			for (int j = 0; j < tradeGroupTec.property.Length; j++)
			{
				// Group property entries are one higher than property ids, so values of zero or
				// below become negative and are skipped. The break adds each group at most once.
				int num = tradeGroupTec.property[j] - 1;
				if (num >= 0 && GameCore.m_partyWork._bukken_flag[num])
				{
					list.Add(i);
					break;
				}
			}
		}
		m_learnGroupTable = list.ToArray();
	}

	protected override void Initialize()
	{
		MenuObjectFont menuObjectFont = GetMenuObjectFont("trtxt_tofu_R");
		menuObjectFont.SetBasePoint(BasePointType.LEFT);
		MenuManager.TradeMenuBalloon(m_menuWindow);
		MenuObjectFont menuObjectFont2 = GetMenuObjectFont("sttxt_page_R");
		MenuObjectFont menuObjectFont3 = GetMenuObjectFont("sttxt_pagex_R");
		menuObjectFont2.SetColor(7);
		menuObjectFont3.SetColor(7);
		// The page total is set once because the table never changes.
		menuObjectFont3.SetStatusOptionId(m_pageMax + 1);
		MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"), GetMenuObjectCharacter("chpic_n_002"));
		MenuObjectCharacter menuObjectCharacter = GetMenuObjectCharacter("chpic_n_002");
		menuObjectCharacter.SetCharacterId(TradeData.town[TradeManager.agent].broker - 1);
		// SetWindow reads m_propatyIdTable[m_select], starting at index 0.
		SetPage();
		SetWindow();
		if (m_propatyIdTable.Length > 0)
		{
			SetSelectObject(m_currentTouchList[m_cursor]);
		}
		if (GameCore.m_userProfile.language == 1)
		{
			MenuObjectFont obj = GetMenuObjectFont("mtxt_trdar_005_R");
			obj.SetBasePoint(BasePointType.LEFT);
			FbxObjSetX(obj, -67.94f);
			FbxObjSetX("pic_n", 231f);
		}
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN);
	}

	protected override void Update()
	{
		string button_name_touch_ = InputManager.get_button_name_touch_up(0);
		if (button_name_touch_.Length > 0)
		{
			switch (button_name_touch_)
			{
			// The on-screen page buttons reuse the pad codes 512 and 256 through CursorInput.
			case "btn_L_btn":
				CursorInput(512);
				break;
			case "btn_R_btn":
				CursorInput(256);
				break;
			case "btn_left":
				Close();
				break;
			case "btn_right":
				Cancel();
				break;
			case "btn_center":
				Decision();
				break;
			default:
				// When CursorTouch returns true, it confirms; otherwise the touched slot becomes
				// the selection and the details are redrawn.
				if (CursorTouch(ref m_cursor, m_currentTouchList, button_name_touch_))
				{
					Decision();
					break;
				}
				m_select = m_cursor + m_page * 4;
				SEselect();
				SetWindow();
				break;
			}
		}
		else
		{
			int menuInput = InputManager.GetMenuInput();
			if (menuInput <= 0)
			{
				return;
			}
			switch (menuInput)
			{
			case 16:
				Decision();
				break;
			case 64:
				Close();
				break;
			case 32:
				Cancel();
				break;
			default:
				CursorInput(menuInput);
				break;
			}
		}
	}

	private void CursorInput(int input)
	{
		// The old page is kept so the list labels are rebuilt only when CursorInputPage crossed a
		// page.
		int num = m_page;
		if (CursorInputPage(ref m_cursor, ref m_page, input, 4, m_propatyIdTable.Length))
		{
			SEselect();
			// For example, page 2 with cursor 1 gives absolute index 9.
			m_select = m_cursor + m_page * 4;
			SetSelectObject(m_currentTouchList[m_cursor]);
			SetWindow();
			if (num != m_page)
			{
				SetPage();
			}
		}
	}

	private void SetPage()
	{
		GetMenuObjectFont("sttxt_page_R").SetStatusOptionId(m_page + 1);
		for (int i = 0; i < 4; i++)
		{
			MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_trdar_" + (i + 1).ToString("000"));
			int num = i + m_page * 4;
			if (num < m_propatyIdTable.Length)
			{
				menuObjectFont.SetEnableTouch(true);
				menuObjectFont.SetVisible(true);
				menuObjectFont.SetText(MenuManager.GetPropertyName(m_propatyIdTable[num]));
			}
			else
			{
				// Empty slots are also made untouchable, so CursorTouch cannot select past the end
				// of the table.
				menuObjectFont.SetEnableTouch(false);
				menuObjectFont.SetVisible(false);
			}
		}
	}

	private void SetWindow()
	{
		int num = m_propatyIdTable[m_select];
		int language = GameCore.m_userProfile.language;
		MenuObjectCharacter menuObjectCharacter = GetMenuObjectCharacter("chpic_n_003");
		menuObjectCharacter.SetDir(1);
		menuObjectCharacter.SetFrameAnime(false);
		// Property 106 shows fixed values, hides the item rows, star and badge, and returns before
		// TradeData.property is indexed.
		if (num == 106)
		{
			for (int i = 0; i < 4; i++)
			{
				MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_trdit_" + (i + 1).ToString("000"));
				MenuObjectFont menuObjectFont2 = GetMenuObjectFont("trtxt_proctiv_" + (i + 1).ToString("000") + "_R");
				menuObjectFont.SetVisible(false);
				menuObjectFont2.SetVisible(false);
			}
			GetMenuObjectFont("trtxt_marpri").SetText("1");
			GetMenuObjectFont("trtxt_fee").SetText("0");
			GetMenuObjectFont("trtxt_refo_R").SetText("0");
			GetMenuObjectFont("trtxt_refo_R").SetBasePoint(BasePointType.LEFT);
			GetMenuObject("pic_n").SetVisible(false);
			GetMenuObject("pic_star").SetVisible(false);
			string text = MenuManager.GetPropertyName(num);
			string text2 = MenuListText.GetText(13, 1011);
			text = ((language != 0) ? (text + " " + text2) : (text + text2));
			GetMenuObjectFont("mtxt_trdar_005_R").SetText(text);
			menuObjectCharacter.SetCharacterId(215);
			return;
		}
		TradeProperty tradeProperty = TradeData.property[num];
		menuObjectCharacter.SetCharacterId(tradeProperty.propertyRace - 1);
		int propertyPossessCompanyId = MenuManager.GetPropertyPossessCompanyId(num);
		TradeCompany tradeCompany = TradeData.company[propertyPossessCompanyId];
		MenuObject menuObject = GetMenuObject("pic_star");
		MenuObjectTexture menuObjectTexture = GetMenuObjectTexture("pic_n");
		// The flags are cleared on every call so they describe only the current selection. The
		// alliance check runs first and wins over abyss.
		m_isAliance = false;
		m_isAbyss = false;
		if (MenuManager.CheckTradePropertyAliance(num))
		{
			m_isAliance = true;
		}
		else if (MenuManager.CheckTradePropertyAliance(num, false))
		{
			m_isAbyss = true;
		}
		// When the property itself is unflagged and a company owns it, the owner's head property
		// decides the badge instead.
		if (!m_isAliance && !m_isAbyss && propertyPossessCompanyId < 20)
		{
			int num2 = TradeData.company[propertyPossessCompanyId].headProperty - 1;
			if (MenuManager.CheckTradePropertyAliance(num2))
			{
				m_isAliance = true;
			}
			else if (MenuManager.CheckTradePropertyAliance(num2, false))
			{
				m_isAbyss = true;
			}
		}
		menuObjectTexture.SetVisible(true);
		if (m_isAliance)
		{
			menuObjectTexture.ChangeTexture("menu/menu/trjisya.png");
		}
		else if (m_isAbyss)
		{
			menuObjectTexture.ChangeTexture("menu/menu/trtasya.png");
		}
		else
		{
			menuObjectTexture.SetVisible(false);
		}
		// The star shows if any learned group contains this property; the second break leaves the
		// outer loop after the first match.
		bool flag = false;
		for (int j = 0; j < m_learnGroupTable.Length; j++)
		{
			TradeGroupTec tradeGroupTec = TradeData.groupTec[m_learnGroupTable[j]];
			for (int k = 0; k < tradeGroupTec.property.Length; k++)
			{
				if (tradeGroupTec.property[k] - 1 == num)
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				break;
			}
		}
		menuObject.SetVisible(flag);
		for (int l = 0; l < 4; l++)
		{
			MenuObjectFont menuObjectFont3 = GetMenuObjectFont("mtxt_trdit_" + (l + 1).ToString("000"));
			MenuObjectFont menuObjectFont4 = GetMenuObjectFont("trtxt_proctiv_" + (l + 1).ToString("000") + "_R");
			// Item ids are also stored one higher, so zero hides the row; otherwise the growth
			// value for slot l is shown.
			int num3 = tradeProperty.itemID[l] - 1;
			if (num3 >= 0)
			{
				menuObjectFont3.SetVisible(true);
				menuObjectFont3.SetMenuListMsgId(num3 + 1);
				menuObjectFont4.SetVisible(true);
				menuObjectFont4.SetText(TradeManager.GetPropertyItemGrowth(num, l).ToString());
			}
			else
			{
				menuObjectFont3.SetVisible(false);
				menuObjectFont4.SetVisible(false);
			}
		}
		MenuObjectFont menuObjectFont5 = GetMenuObjectFont("mtxt_trdar_005_R");
		menuObjectFont5.SetVisible(false);
		string text3 = string.Empty;
		string text4 = string.Empty;
		// A property owned by a company, other than its head property, shows the company name with
		// text 1010; all others show their sheet 16 name with text 1011.
		if (propertyPossessCompanyId < 20 && tradeCompany.headProperty != num + 1)
		{
			text3 = MenuManager.GetOtherCompanyName(propertyPossessCompanyId);
			text4 = MenuListText.GetText(13, 1010);
		}
		else
		{
			text3 = MenuListText.GetText(16, num + 1);
			text4 = MenuListText.GetText(13, 1011);
		}
		// Language 0 joins the two parts directly, and other languages add a space between them.
		text3 = ((language != 0) ? (text3 + " " + text4) : (text3 + text4));
		menuObjectFont5.SetVisible(true);
		menuObjectFont5.SetText(text3);
		MenuObjectFont menuObjectFont6 = GetMenuObjectFont("trtxt_marpri");
		long propertyMarketPrice = TradeManager.GetPropertyMarketPrice(num);
		menuObjectFont6.SetText(MenuManager.GetTradeMoneyText(propertyMarketPrice));
		MenuObjectFont menuObjectFont7 = GetMenuObjectFont("trtxt_fee");
		// The fee shown here is a tenth of the market price with integer division, as in the check
		// menu.
		long money = propertyMarketPrice / 10;
		menuObjectFont7.SetText(MenuManager.GetTradeMoneyText(money));
		MenuObjectFont menuObjectFont8 = GetMenuObjectFont("trtxt_refo_R");
		long propertyIncomeAnticipate = TradeManager.GetPropertyIncomeAnticipate(num);
		menuObjectFont8.SetText(MenuManager.GetTradeMoneyText(propertyIncomeAnticipate));
		menuObjectFont8.SetBasePoint(BasePointType.LEFT);
	}

	private void Decision()
	{
		// The money check uses GetPropertyFee rather than the displayed tenth, and the check menu
		// deducts that same value.
		if (GameCore.m_partyWork._tr_money >= TradeManager.GetPropertyFee(m_propatyIdTable[m_select]))
		{
			SEkettei2();
			NextMenu(MENU_ID.TRADE_ACQUISITIONCHECK);
		}
		else
		{
			SEbuzzer();
		}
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

	/// <summary>
	/// The getters are read by MenuTradeAcquisitionCheck's constructor while this menu is still the
	/// previous one.
	/// </summary>
	public int GetSelectPropertyId()
	{
		return m_propatyIdTable[m_select];
	}

	public bool IsSelectAliance()
	{
		return m_isAliance;
	}

	public bool IsSelectAbyss()
	{
		return m_isAbyss;
	}
}
