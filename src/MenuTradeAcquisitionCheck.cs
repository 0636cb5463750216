/// <summary>
/// Shows a confirmation window for acquiring the property chosen in the acquisition list, and on
/// acceptance hands that choice to TradeManager and leaves for the trade state. The constructor
/// copies the property id and the alliance and abyss flags from the MenuTradePropertyAcquisition
/// found one menu back, so that menu must precede this one. Initialize lays out the fonts and calls
/// SetWindow to fill in the owner, rank, assets, market price, fee and income. Update sends touch
/// and pad input to Decision, Close or Cancel. After an accepted alliance purchase, m_proc becomes
/// 1 and Update only counts down m_changeSceneTime before exiting.
/// </summary>
public class MenuTradeAcquisitionCheck : MenuBase
{
	private int m_propertyId;

	private int m_select;

	/// <summary>
	/// Seconds to wait after an accepted alliance purchase; Update subtracts each frame's delta, so
	/// the exit comes about 0.8 seconds later.
	/// </summary>
	private float m_changeSceneTime = 0.8f;

	private bool m_isAliance;

	private bool m_isAbyss;

	/// <summary>
	/// 0 while the menu takes input; Decision sets it to 1 for alliance purchases, after which
	/// Update skips all input handling.
	/// </summary>
	private int m_proc;

	public MenuTradeAcquisitionCheck(MENU_ID type)
		: base(type)
	{
		m_menuWindowName = "trademenu010402a";
		// Decision treats index 0 as acceptance, and any other index cancels.
		m_currentTouchList = new string[2] { "mtxt_cmd_022", "mtxt_cmd_021" };
		// The selection is read once here, so the previous menu must already hold its final choice
		// when this menu is built.
		MenuTradePropertyAcquisition gecoTargetPreMenu = GetFindPrevMenu<MenuTradePropertyAcquisition>(1);
		m_propertyId = gecoTargetPreMenu.GetSelectPropertyId();
		m_isAliance = gecoTargetPreMenu.IsSelectAliance();
		m_isAbyss = gecoTargetPreMenu.IsSelectAbyss();
		// The cursor starts on index 1, so an immediate confirm cancels rather than buys.
		m_select = 1;
	}

	protected override void Initialize()
	{
		string[] array = new string[4] { "trtxt_refo_R", "trtxt_toas_R", "trtxt_marpri_R", "trtxt_fee_R" };
		for (int i = 0; i < array.Length; i++)
		{
			MenuObjectFont menuObjectFont = GetMenuObjectFont(array[i]);
			menuObjectFont.SetBasePoint(BasePointType.LEFT);
		}
		MenuManager.TradeMenuBalloon3(m_menuWindow);
		MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"), GetMenuObjectCharacter("chpic_n_002"));
		MenuObjectCharacter menuObjectCharacter = GetMenuObjectCharacter("chpic_n_002");
		// The town's broker value, minus one, gives the character id for the secretary portrait.
		menuObjectCharacter.SetCharacterId(TradeData.town[TradeManager.agent].broker - 1);
		GetMenuObjectFont("mtxt_trdar_1016").SetMenuListText(MenuSheetType.CMD, 1016);
		SetWindow();
		SetSelectObject(m_currentTouchList[m_select]);
		// This runs after SetWindow because it moves the rank value SetWindow wrote into
		// mtxt_cmd_951 and puts command text 951 into the rank field, swapping their roles.
		if (GameCore.m_userProfile.language == 1)
		{
			MenuObjectFont menuObjectFont2 = GetMenuObjectFont("mtxt_trdar_002");
			FbxObjSetX(menuObjectFont2, 69.4f);
			MenuObjectFont menuObjectFont3 = GetMenuObjectFont("mtxt_cmd_951");
			MenuObjectFont menuObjectFont4 = GetMenuObjectFont("trtxt_tarank_R");
			menuObjectFont3.SetBasePoint(BasePointType.RIGHT);
			menuObjectFont3.SetText(menuObjectFont4.GetText());
			menuObjectFont4.SetMenuListText(MenuSheetType.CMD, 951);
			menuObjectFont4.SetBasePoint(BasePointType.LEFT);
			FbxObjPlusX(menuObjectFont3, 41f);
		}
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
	}

	protected override void Update()
	{
		// While the exit timer runs, input is ignored; MenuExit is called once the time drops
		// below zero.
		if (m_proc == 1)
		{
			m_changeSceneTime -= UnityEngine.Time.deltaTime;
			if (m_changeSceneTime < 0f)
			{
				m_menuManager.MenuExit(GameCore.State.TRADE, true, false);
			}
			return;
		}
		string button_name_touch_ = InputManager.get_button_name_touch_up(0);
		if (button_name_touch_.Length > 0)
		{
			switch (button_name_touch_)
			{
			case "btn_left":
				Close();
				break;
			case "btn_right":
				Cancel();
				break;
			default:
				// When CursorTouch returns true, it goes straight to Decision with the updated
				// m_select; otherwise only the select sound plays.
				if (CursorTouch(ref m_select, m_currentTouchList, button_name_touch_))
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
		// Pad codes 16, 64 and 32 map to Decision, Close and Cancel; any other positive code moves
		// left or right over the two entries.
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
			if (CursorInput(ref m_select, menuInput, MOVE_MODE.LR, m_currentTouchList.Length))
			{
				SetSelectObject(m_currentTouchList[m_select]);
				SEselect();
			}
			break;
		}
	}

	/// <summary>
	/// Property 106 takes a branch with fixed values that returns before TradeData.property is
	/// indexed; every other property is filled from the owner and price data.
	/// </summary>
	private void SetWindow()
	{
		MenuObjectTexture menuObjectTexture = GetMenuObjectTexture("pic_n");
		MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_trdar_001");
		MenuObjectFont menuObjectFont2 = GetMenuObjectFont("mtxt_trdar_002");
		MenuObjectFont menuObjectFont3 = GetMenuObjectFont("mtxt_placem_n");
		MenuObjectFont menuObjectFont4 = GetMenuObjectFont("trtxt_prope_R");
		MenuObjectFont menuObjectFont5 = GetMenuObjectFont("trtxt_tarank_R");
		MenuObjectFont menuObjectFont6 = GetMenuObjectFont("trtxt_toas_R");
		MenuObjectFont menuObjectFont7 = GetMenuObjectFont("trtxt_marpri_R");
		MenuObjectFont menuObjectFont8 = GetMenuObjectFont("trtxt_fee_R");
		MenuObjectFont menuObjectFont9 = GetMenuObjectFont("trtxt_refo_R");
		MenuObjectFont menuObjectFont10 = GetMenuObjectFont("mtxt_cmd_n");
		MenuObjectFont menuObjectFont11 = GetMenuObjectFont("mtxt_cmd_n_10");
		MenuObjectCharacter menuObjectCharacter = GetMenuObjectCharacter("chpic_n_003");
		menuObjectCharacter.SetDir(1);
		menuObjectCharacter.SetFrameAnime(false);
		int language = GameCore.m_userProfile.language;
		int id = 0;
		menuObjectFont.SetText(MenuManager.GetPropertyName(m_propertyId));
		if (m_propertyId == 106)
		{
			menuObjectTexture.SetVisible(false);
			menuObjectFont2.SetText(MenuManager.GetPropertyName(m_propertyId));
			menuObjectFont3.SetText(MenuManager.GetTradeTownIdName(11));
			menuObjectFont4.SetText("1");
			menuObjectFont5.SetText("・・");
			menuObjectFont6.SetText("1");
			menuObjectFont7.SetText("1");
			menuObjectFont10.SetMenuListMsgId(1020);
			menuObjectFont11.SetMenuListText(MenuSheetType.TRD_CO_EX, 26);
			menuObjectCharacter.SetCharacterId(215);
			return;
		}
		TradeProperty tradeProperty = TradeData.property[m_propertyId];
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
		int propertyPossessCompanyId = MenuManager.GetPropertyPossessCompanyId(m_propertyId);
		string text = string.Empty;
		int num = 0;
		// Owner ids below 20 take name, rank and portrait race from company data. Other owners use
		// list sheet 16 at property id plus one, with a rank only for owners 21, 22 and 23.
		if (propertyPossessCompanyId < 20)
		{
			text = MenuManager.GetOtherCompanyName(propertyPossessCompanyId);
			num = MenuManager.GetCompanyRank(propertyPossessCompanyId);
			id = TradeData.company[propertyPossessCompanyId].race - 1;
		}
		else
		{
			text = MenuListText.GetText(16, m_propertyId + 1);
			if (propertyPossessCompanyId == 21 || propertyPossessCompanyId == 22 || propertyPossessCompanyId == 23)
			{
				num = MenuManager.GetPropertyRank(m_propertyId);
			}
			id = tradeProperty.propertyRace - 1;
		}
		menuObjectFont2.SetText(text);
		// A rank of zero, including an owner outside the rank branch, shows the placeholder.
		if (num > 0)
		{
			menuObjectFont5.SetText(num.ToString());
		}
		else
		{
			menuObjectFont5.SetText("・・");
		}
		long money = 0L;
		if (propertyPossessCompanyId < 20)
		{
			money = MenuManager.GetCompanyTotalAssets(propertyPossessCompanyId);
		}
		else
		{
			money = TradeManager.GetPropertyAcquireAsset(m_propertyId);
		}
		menuObjectFont6.SetText(MenuManager.GetTradeMoneyText(money));
		if (propertyPossessCompanyId < 20)
		{
			int headProperty = TradeData.company[propertyPossessCompanyId].headProperty;
			// The head property is kept one higher than a property id, so subtracting one gives
			// the id GetPropertyPlace expects.
			menuObjectFont3.SetText(MenuManager.GetPropertyPlace(headProperty - 1));
		}
		else
		{
			menuObjectFont3.SetText(MenuManager.GetPropertyPlace(m_propertyId));
		}
		int companyPossessPropertyNum = MenuManager.GetCompanyPossessPropertyNum(propertyPossessCompanyId);
		menuObjectFont4.SetText(companyPossessPropertyNum.ToString());
		long propertyMarketPrice = TradeManager.GetPropertyMarketPrice(m_propertyId);
		menuObjectFont7.SetText(MenuManager.GetTradeMoneyText(propertyMarketPrice));
		// The fee is shown as a tenth of the market price with integer division; for example,
		// 12345 gives 1234.
		long money2 = propertyMarketPrice / 10;
		menuObjectFont8.SetText(MenuManager.GetTradeMoneyText(money2));
		long propertyIncomeAnticipate = TradeManager.GetPropertyIncomeAnticipate(m_propertyId);
		menuObjectFont9.SetText(MenuManager.GetTradeMoneyText(propertyIncomeAnticipate));
		if (m_isAliance)
		{
			menuObjectFont10.SetMenuListMsgId(1021);
		}
		else
		{
			menuObjectFont10.SetMenuListMsgId(1020);
		}
		// The owner id plus one picks the TRD_CO_EX entry; the special property uses entry 26
		// instead.
		menuObjectFont11.SetMenuListText(MenuSheetType.TRD_CO_EX, propertyPossessCompanyId + 1);
		menuObjectCharacter.SetCharacterId(id);
	}

	private void Decision()
	{
		if (m_select == 0)
		{
			SEkettei1();
			SoundManager.FadeStopBGM(750);
			// The special property skips the fee and the alliance handling, and fixes
			// enemyCompanyId at 25 before exiting at once.
			if (m_propertyId == 106)
			{
				TradeManager.obtainProperty = null;
				TradeManager.type = 0;
				TradeManager.selectPropertyId = m_propertyId;
				TradeManager.enemyCompanyId = 25;
				m_menuManager.MenuExit(GameCore.State.TRADE, true, false);
				return;
			}
			if (m_isAliance)
			{
				MenuManager.TradeAllianceRemoveAll(true);
			}
			// The list menu only opens this check when _tr_money is at least GetPropertyFee for
			// the property.
			GameCore.m_partyWork._tr_money -= TradeManager.GetPropertyFee(m_propertyId);
			// These TradeManager fields carry the chosen property, the owning company and the
			// abyss flag into the trade state entered by MenuExit.
			TradeManager.obtainProperty = null;
			TradeManager.type = 0;
			TradeManager.selectPropertyId = m_propertyId;
			int propertyPossessCompanyId = MenuManager.GetPropertyPossessCompanyId(m_propertyId);
			TradeManager.enemyCompanyId = propertyPossessCompanyId;
			TradeManager.isAbysss = m_isAbyss;
			if (m_isAliance)
			{
				// Alliance purchases show message 1350 and leave through Update's timer instead of
				// exiting here.
				m_proc = 1;
				GetMenuObjectFont("mtxt_cmd_n").SetMenuListMsgId(1350);
			}
			else
			{
				m_menuManager.MenuExit(GameCore.State.TRADE, true, false);
			}
		}
		else
		{
			Cancel();
		}
	}

	private void Close()
	{
		SEclose();
		// Close leaves the menus entirely, while Cancel returns to the list.
		m_menuManager.MenuExit(true);
	}

	private void Cancel()
	{
		SEcancel();
		PrevMenu();
	}
}
