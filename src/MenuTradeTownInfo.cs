/*
 * Lists the active towns four per page, with the stored property count and forecast income for
 * each. It also shows the selected town's level, trust and secretary character. Initialize moves
 * the coin and forecast columns, then SetPage fills the rows and SetWindow fills the details.
 * Cursor input keeps m_cursor, m_page and m_select in step and repaints the rows only when the
 * page changes.
 */
using UnityEngine;

// ---TradeTownInfo---
public class MenuTradeTownInfo : MenuBase
{
	/// <summary>
	/// Rows per page. Only the first four touch list entries are filled by SetPage.
	/// </summary>
	private static readonly int LIST_SIZE = 4;
	
	private int m_page = 0;
	private int m_pageMax = 0;
	private int m_cursor = 0;
	private int m_select = 0;
	
	/// <summary>
	/// Town ids from GetTownActiveTable. They are treated as starting at one, since SetWindow
	/// indexes party and town data with id - 1.
	/// </summary>
	private int[] m_townTable = null;
	
	public MenuTradeTownInfo(MENU_ID type) : base(type)
	{
		m_menuWindowName = "trademenu010306";

		m_currentTouchList = new string[]
		{
			"mtxt_placem_n_001",
			"mtxt_placem_n_002",
			"mtxt_placem_n_003",
			"mtxt_placem_n_004",
			"mtxt_placem_n_005",
		};
		
		m_townTable = MenuManager.GetTownActiveTable();
		m_cursor = 0;
		m_select = 0;
		m_page = 0;
		// For example, 10 towns give (10 - 1) / 4 = 2, shown as three pages.
		m_pageMax = (m_townTable.Length - 1) / LIST_SIZE;
	}
	
	protected override void Initialize()
	{
		// 予想冨は街数表示しているので、コインをずらす
		string[] temp = new string[]
		{
			"trtxt_refo_001_R",
			"trtxt_refo_002_R",
			"trtxt_refo_003_R",
			"trtxt_refo_004_R",
		};
		
		for (int i = 0; i < temp.Length; i++)
		{
			MenuObject obj = GetMenuObject("pic_coin_" + (i + 1).ToString("000"));
			MenuObjectFont mof = GetMenuObjectFont(temp[i]);
			
			// Puts the coin's left edge at the forecast text's old left edge and moves the text
			// right by the coin's width, anchoring it left.
			FbxObjSetX(obj, mof.position.x - (mof.width * 0.5f) + (obj.width * 0.5f));
			FbxObjSetX(mof, mof.position.x + obj.width);
			
			mof.SetBasePoint(BasePointType.LEFT);
		}
		
		// Both the coin and the forecast text then move left by the same amount, so they keep
		// their spacing.
		for (int i = 0; i < LIST_SIZE; i++)
		{
			FbxObjPlusX("pic_coin_" + (i + 1).ToString("000"), -41.721f);
			FbxObjPlusX("trtxt_refo_" + (i + 1).ToString("000") + "_R", -41.721f);
		}
		
		FbxObjSetX("mtxt_cmd_999", 165.3f);
		
		MenuManager.TradeMenuBalloon2(m_menuWindow);

		// ポイント絵チップ消す
		GetMenuObject("mtxt_trdtoe_002").SetVisible(false);
		
		MenuObjectFont mofPage = GetMenuObjectFont("sttxt_page_R");
		MenuObjectFont mofPageMax = GetMenuObjectFont("sttxt_pagex_R");
		mofPage.SetColor(NGUIText.ColorType.MENU_BASE);
		mofPageMax.SetColor(NGUIText.ColorType.MENU_BASE);
		
		mofPageMax.SetStatusOptionId(m_pageMax + 1);
		
		MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"), GetMenuObjectCharacter("chpic_n_002"));
		
		GetMenuObjectFont("mtxt_n_001").SetMenuListText(MenuSheetType.CMD, 969);
		
		// With a single page the page-turn buttons are hidden. Their touch names are still handled
		// in Update.
		if (m_pageMax == 0)
		{
			GetMenuObject("btn_R_btn").SetVisible(false);
			GetMenuObject("btn_L_btn").SetVisible(false);
		}
		
		// Rows are filled before the window and the cursor, because both depend on the selected
		// row being set up.
		SetPage();
		SetWindow();
		SetSelectObject(m_currentTouchList[m_cursor], true, true);
		
		if (GameCore.m_userProfile.language == 1)
		{
			MenuObjectFont mof_perio = GetMenuObjectFont("mtxt_cmd_940");
			MenuObjectFont mof_perio_n = GetMenuObjectFont("trtxt_perio_R");
			
			// Butts the label against the value: the label starts at the value's old left edge,
			// the value starts at the label's right edge, and the anchors keep them joined.
			FbxObjSetX(mof_perio, mof_perio_n.position.x - (mof_perio_n.width * 0.5f) + (mof_perio.width * 0.5f));
			FbxObjSetX(mof_perio_n, mof_perio.position.x + (mof_perio.width * 0.5f) + (mof_perio_n.width * 0.5f));
			
			mof_perio.SetBasePoint(BasePointType.RIGHT);
			mof_perio_n.SetBasePoint(BasePointType.LEFT);
			
			mof_perio.SetText(mof_perio.GetText() + " ");
			
			// 都市開発度
			MenuObjectFont dev = GetMenuObjectFont("mtxt_cmd_998");
			MenuObjectFont dev_n = GetMenuObjectFont("trtxt_prope_006_R");
			
			// Anchors the label right and moves it and its value right by 20 together.
			dev.SetBasePoint(BasePointType.RIGHT);
			FbxObjPlusX(dev, 20.0f);
			FbxObjPlusX(dev_n, 20.0f);
		}
		
		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
	}
	
	protected override void Update()
    {
		string input = InputManager.get_button_name_touch_up(0);
		
		// Touch-up names take priority. Key input is read only when no button was released this
		// frame.
		if (input.Length > 0)
		{
			switch (input)
			{
			case "btn_R_btn":
				CursorInput(256);
				break;
			case "btn_L_btn":
				CursorInput(512);
				break;

			case "btn_left":
				Close();
				break;
			case "btn_right":
				Cancel();
				break;				
				
			default:
				// A false result from CursorTouch rebuilds m_select from the cursor and page and
				// refreshes the window.
				if (CursorTouch(ref m_cursor, m_currentTouchList, input))
				{
				}
				else
				{
					m_select = m_cursor + m_page * LIST_SIZE;
					
					SetWindow();
					SEselect();
				}
				break;
			}
		}
		else
		{
			int key = InputManager.GetMenuInput(false);
			if (key > 0)
			{
				switch (key)
				{
				case 64:
					Close();
					break;
				case 32:
					Cancel();
					break;
					
				default:
					CursorInput(key);
					break;
				}
			}
		}
    }
	
	// 縦移動
	private void CursorInput(int input)
	{
		int bkPage = m_page;
		
		// The town count bounds cursor moves. The rows are repainted only when CursorInputPage
		// changes the page.
		if (CursorInputPage(ref m_cursor, ref m_page, input, LIST_SIZE, m_townTable.Length, 1, 0))
		{
			SEselect();
			SetSelectObject(m_currentTouchList[m_cursor], true, true);
			
			m_select = m_cursor + m_page * LIST_SIZE;
			SetWindow();
			
			if (m_page != bkPage)
			{
				SetPage();
			}
		}
	}
	
	private void SetPage()
	{
		MenuObjectFont mofPage = GetMenuObjectFont("sttxt_page_R");
		mofPage.SetStatusOptionId(m_page + 1);
		
		for (int i = 0; i < LIST_SIZE; i++)
		{
			// Absolute town index; for example, page 1 row 2 gives 6. Rows beyond the table are
			// hidden and made untouchable.
			int bkid = i + (m_page * LIST_SIZE);
			
			MenuObjectFont mofName = GetMenuObjectFont("mtxt_placem_n_" + (i + 1).ToString("000"));
			MenuObjectFont mofTotal = GetMenuObjectFont("trtxt_prope_" + (i + 1).ToString("000") + "_R");
			MenuObjectFont mofForecast = GetMenuObjectFont("trtxt_refo_" + (i + 1).ToString("000") + "_R");
			MenuObject objCoin = GetMenuObject("pic_coin_" + (i + 1).ToString("000"));
			
			if (bkid < m_townTable.Length)
			{
				int id = m_townTable[bkid];
				
				mofName.SetEnableTouch(true);
				mofName.SetVisible(true);
				
				mofTotal.SetVisible(true);
				// Shows the number of entries returned for the town, not a stored total.
				mofTotal.SetText(MenuManager.GetTownAcquirePropaty(id).Length.ToString());

				mofForecast.SetVisible(true);
				long output = MenuManager.GetTownForecastOfIncome(id);

				mofForecast.SetText(MenuManager.GetTradeMoneyText(output, false));

				objCoin.SetVisible(true);
				
				mofName.SetText(MenuManager.GetTradeTownIdName(id));
			}
			else
			{
				mofTotal.SetVisible(false);
				
				mofName.SetEnableTouch(false);
				mofName.SetVisible(false);
				
				mofForecast.SetVisible(false);
				objCoin.SetVisible(false);
			}
		}
	}
	
	private void SetWindow()
	{
		MenuObjectFont mofTerm = GetMenuObjectFont("mtxt_trdtoe_001");
		MenuObjectFont mofProperty = GetMenuObjectFont("trtxt_prope_006_R");
		MenuObjectFont mofLevel = GetMenuObjectFont("trtxt_towpop_R");
		MenuObjectFont mofAffinity = GetMenuObjectFont("trtxt_trust_R");
		MenuObjectCharacter mofSecretary = GetMenuObjectCharacter("chpic_n_002");
		
		// The town id itself is the term message id, while the level, trust and town data arrays
		// use id - 1. For example, town 3 reads the entries at index 2.
		int id = m_townTable[m_select];
		mofTerm.SetMenuListMsgId(id);
		
		if (GameCore.m_userProfile.language == 1)
		{
			mofTerm.SetScale(1.0f);
			
			// Resets the scale, then shrinks scale.y by 480 / dot width when the text is wider
			// than 480. For example, a width of 960 gives 0.5.
			int baseX = 480;
			int strLen = GS.StrDot2(mofTerm.GetText());
			strLen = (int)(strLen * mofTerm.fontScale);
			
			if (strLen > baseX)
			{
				float scX = 1.0f * baseX / strLen;
				Vector3 s = mofTerm.scale;
				s.y = scX;
				
				mofTerm.scale = s;
			}
		}
		
		mofProperty.SetText(MenuManager.GetMyPropertyIdTableTown(id).Length.ToString());
		mofLevel.SetText(GameCore.m_partyWork._t_lv[id - 1].ToString());
		mofAffinity.SetText(GameCore.m_partyWork._town_trust[id - 1].ToString());
		
		// The secretary image follows the selected town's existentRace, less one.
		mofSecretary.SetCharacterId(TradeData.town[id - 1].existentRace - 1, false);
	}
	
	// 戻る 
	private void Cancel()
	{
		SEcancel();
		
		PrevMenu(MENU_ID.NONE);
	}
	// 閉じる
	private void Close()
	{
		SEclose();

		m_menuManager.MenuExit();
	}
}
