/*
 * Shows up to 20 entries from TradeManager's ranking, three per page, with a detail window for the
 * selected entry. The constructor picks the starting page from the player's ranking. Initialize
 * rebuilds the rank and class graphics, then SetPage fills the rows and SetWindow fills the
 * details. Update turns touch or key input into cursor moves, which keep m_cursor, m_page and
 * m_select in step. TradeManager's rank monitor is started in Initialize and ended in Release. The
 * menu behaves differently when opened as TRADE_RANKTABLE than in its other mode.
 */
using UnityEngine;

// ---TradeRankTable---
public class MenuTradeRankTable : MenuBase
{
	/// <summary>
	/// Rows per page; it also matches the three-entry touch list, so m_cursor stays in 0..2.
	/// </summary>
	private static readonly int LIST_SIZE = 3;
	
	private int m_page = 0;
	private int m_pageMax = 0;
	private int m_cursor = 0;
	private int m_select = 0;
	
	/// <summary>
	/// Ranking ids read from TradeManager; entries are used by absolute index m_page * LIST_SIZE +
	/// row.
	/// </summary>
	private int[] m_ranking = null;
	/// <summary>
	/// Number of ranking entries shown, capped at 20.
	/// </summary>
	private int m_itemMax = 0;
	
	public MenuTradeRankTable(MENU_ID type) : base(type)
	{
		m_menuWindowName = "trademenu010305";

		m_currentTouchList = new string[]
		{
			"mtxt_trdar_001",
			"mtxt_trdar_002",
			"mtxt_trdar_003",
		};
		
		// 初期ページ設定
		m_ranking = TradeManager.ranking;
		// For example, 25 entries give m_itemMax 20 and m_pageMax (20 - 1) / 3 = 6, which is seven
		// pages counted from zero.
		m_itemMax = (m_ranking.Length < 20) ? m_ranking.Length : 20;
		m_pageMax = (m_itemMax - 1) / LIST_SIZE;
		
		m_cursor = 0;
		m_select = 0;
		
		// A player ranking of 20 or less opens on the player's page. For example, 8 gives page 7 /
		// 3 = 2, cursor 7 % 3 = 1 and select 7. A larger value keeps the first page with the top
		// entry selected.
		int id = TradeManager.playerRanking;
		if (id <= 20)
		{
			m_page = (id - 1) / LIST_SIZE;
			m_cursor = (id - 1) % LIST_SIZE;
			m_select = m_cursor + m_page * LIST_SIZE;
		}
	}
	
	protected override void Initialize()
	{
		// ランク関係のメニューオブジェクトのオフセット調整
		MenuObject pic1 = GetMenuObject("pic_tr2");
		MenuObject pic2 = GetMenuObject("pic_tr3");
		MenuObject pic3 = GetMenuObject("pic_n_001");
		MenuObject pic4 = GetMenuObject("pic_n_002");
		MenuObjectFont coe = GetMenuObjectFont("mtxt_cmd_944");
		
		// The two existing class pictures take the names for rows 2 and 3, which frees pic_n_001
		// for the texture made below. SetPage later asks for pic_n_001 to pic_n_003 by row.
		pic4.objBody.name = "pic_n_003";
		pic3.objBody.name = "pic_n_002";
		
		// 追加したメニューオブジェクト作成
		MenuObjectTexture mot = new MenuObjectTexture("menu/menu/trjisya.png", "pic_n_001", null);
		Vector3 v1 = pic3.position;
		Vector3 v2 = pic4.position;
		// Places the new picture one row step beyond pic3, opposite pic4. For example, pic3 at y
		// 100 and pic4 at y 150 put it at y 50.
		Vector3 v3 = v1 + (v1 - v2);
		Rect r1 = pic3.rect;
		
		mot.ReCreateMeshRect(r1);
		mot.position = v3;
		mot.scale = pic3.scale;
		
		m_menuWindow.AddMenuObject(mot);
		
		// メニューオプジェクト用意
		Vector3 v4a = pic1.position;
		Vector3 v5a = pic2.position;
		Rect r2 = pic1.rect;
		Rect r3 = pic2.rect;
		// Three empty centred text fields take the place of the rank picture chips. Rows 2 and 3
		// sit where pic_tr2 and pic_tr3 were, and row 1 is one step further out.
		MenuObjectFont mof1 = new MenuObjectFont("mtxt_rank_n_001", r2, string.Empty);
		MenuObjectFont mof2 = new MenuObjectFont("mtxt_rank_n_002", r2, string.Empty);
		MenuObjectFont mof3 = new MenuObjectFont("mtxt_rank_n_003", r3, string.Empty);
		
		mof1.position = v4a + (v4a - v5a);
		mof2.position = v4a;
		mof3.position = v5a;
		
		mof1.scale = pic1.scale;
		mof2.scale = pic1.scale;
		mof3.scale = pic2.scale;
		
		mof1.SetBasePoint(BasePointType.CENTER);
		mof2.SetBasePoint(BasePointType.CENTER);
		mof3.SetBasePoint(BasePointType.CENTER);
		
		m_menuWindow.AddMenuObject(mof1);
		m_menuWindow.AddMenuObject(mof2);
		m_menuWindow.AddMenuObject(mof3);
		
		// ランク絵チップは消す
		pic1.SetVisible(false);
		pic2.SetVisible(false);
		
		// ポイント絵チップ消す
		GetMenuObject("mtxt_trdcoe_002").SetVisible(false);
		
		coe.SetBasePoint(BasePointType.RIGHT);
		
		// 予想収入
		string[] temp = new string[]
		{
			"trtxt_toas_001_R",
			"trtxt_toas_002_R",
			"trtxt_toas_003_R",
		};
		
		for (int i = 0; i < temp.Length; i++)
		{
			MenuObject coin = GetMenuObject("pic_coin_" + (i + 1).ToString("000"));
			MenuObjectFont mof = GetMenuObjectFont(temp[i]);
			
			// Moves the coin so its left edge meets the text's old left edge, then moves the text
			// right by the coin's width. For example, text at x 200 with width 100 and a coin 20
			// wide put the coin at 160 and the text at 220, anchored left.
			FbxObjSetX(coin, mof.position.x - (mof.width * 0.5f) + (coin.width * 0.5f));
			FbxObjSetX(mof, mof.position.x + coin.width);
			
			mof.SetBasePoint(BasePointType.LEFT);
		}
		
		MenuManager.TradeMenuBalloon2(m_menuWindow);
		
		MenuObjectFont mofPage = GetMenuObjectFont("sttxt_page_R");
		MenuObjectFont mofPageMax = GetMenuObjectFont("sttxt_pagex_R");
		mofPage.SetColor(NGUIText.ColorType.MENU_BASE);
		mofPageMax.SetColor(NGUIText.ColorType.MENU_BASE);
		// The page total is shown counted from one, so m_pageMax 6 reads as 7.
		mofPageMax.SetStatusOptionId(m_pageMax + 1);
		
		MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"), GetMenuObjectCharacter("chpic_n_002"));
		
		GetMenuObjectFont("mtxt_n_001").SetMenuListText(MenuSheetType.CMD, 968);
		
		// SetPage must run before SetWindow and before the cursor is placed, because it fills and
		// enables the rows that the cursor and touch list point at.
		SetPage();
		SetWindow();
		
		m_cursorObj.SetSpace(72.0f);
		SetSelectObject(m_currentTouchList[m_cursor], true, true);
		
		// Only TRADE_RANKTABLE mode gets the close button. In the other mode only the return
		// button is set and a fade sound plays.
		if (m_type == MENU_ID.TRADE_RANKTABLE)
		{
			// ×OK
			SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
		}
		else
		{
			// ○キャンセル
			SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN);
			
			SoundManager.PlaySE(Sound.getSeName(Sound.SE.MENU_FADE));
		}
		
		if (GameCore.m_userProfile.language == 1)
		{
			MenuObjectFont mof_perio = GetMenuObjectFont("mtxt_cmd_940");
			MenuObjectFont mof_perio_n = GetMenuObjectFont("trtxt_perio_001_R");
			
			// Puts the label's left edge where the value's left edge was, then starts the value at
			// the label's right edge. It then anchors them right and left so that text length
			// changes keep them butted together.
			FbxObjSetX(mof_perio, mof_perio_n.position.x - (mof_perio_n.width * 0.5f) + (mof_perio.width * 0.5f));
			FbxObjSetX(mof_perio_n, mof_perio.position.x + (mof_perio.width * 0.5f) + (mof_perio_n.width * 0.5f));
			
			mof_perio.SetBasePoint(BasePointType.RIGHT);
			mof_perio_n.SetBasePoint(BasePointType.LEFT);
			
			mof_perio.SetText(mof_perio.GetText() + " ");
			
			// 発表中
			MenuObjectFont hyo = GetMenuObjectFont("trtxt_perio_002_R");
			hyo.SetVisible(false);
		}
		
		// Paired with RankMonitorEnd in Release.
		TradeManager.RankMonitorInit();
	}
	
	protected override void Release()
	{
		TradeManager.RankMonitorEnd();
	}
	
	protected override void Update()
    {
		// マウス入力
		string input = InputManager.get_button_name_touch_up(0);
		
		// A touch-up button name takes priority. Key input is read only when no button was
		// released this frame.
		if (input.Length > 0)
		{
			switch (input)
			{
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
				
			default:
				// Only when CursorTouch returns false is m_select rebuilt from the cursor and
				// page, and the detail window refreshed.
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
		
		// When CursorInputPage reports a move, the highlight, m_select and the window are updated.
		// The rows are repainted only if the page changed. For example, cursor 2 on page 1 gives
		// select 5.
		if (CursorInputPage(ref m_cursor, ref m_page, input, LIST_SIZE, m_itemMax, 1, 0))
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
		MenuObjectFont status_page = GetMenuObjectFont("sttxt_page_R");
		status_page.SetStatusOptionId(m_page + 1);
		
		for (int i = 0; i < LIST_SIZE; i++)
		{
			int bkid = i + (m_page * LIST_SIZE);
			
			string txtI = (i + 1).ToString("000");
			
			MenuObjectFont mofName = GetMenuObjectFont("mtxt_trdar_" + txtI);
			MenuObjectFont mofRank = GetMenuObjectFont("mtxt_rank_n_" + txtI);
			MenuObjectTexture motClass = GetMenuObjectTexture("pic_n_" + txtI);
			MenuObjectFont mofCost = GetMenuObjectFont("trtxt_toas_" + txtI + "_R");
			MenuObject objCoin = GetMenuObject("pic_coin_" + txtI);
			
			// Rows past m_itemMax on the last page are hidden and made untouchable so they cannot
			// be selected.
			if (bkid < m_itemMax)
			{
				int id = m_ranking[bkid];
				bool d = false;
				bool ka = false;

				// Entry 255 is shown with the player's company name. Any other id takes its name
				// from the TRD_AR sheet at id + 1.
				if (id == 255)
				{
					// 自社
					mofName.SetText(MenuManager.GetMyCompanyName());
					
					d = true;
					
					if (GameCore.m_partyWork._tr_cnf[0] >= 3)
					{
						d = true;
					}
				}
				else
				{
					// 他社
					mofName.SetMenuListText(MenuSheetType.TRD_AR, id + 1);
					
					if (MenuManager.CheckTradePropertyAliance(id, true) == true)
					{
						d = true;
					}
					else if (MenuManager.CheckTradePropertyAliance(id, false) == true)
					{
						ka = true;
					}
				}
				
				motClass.SetVisible(true);
				
				// d picks the trjisya texture and ka picks trtasya. With neither set, the class
				// picture is hidden.
				if (d == true)
				{
					motClass.ChangeTexture("menu/menu/trjisya.png", false);
				}
				else if (ka == true)
				{
					motClass.ChangeTexture("menu/menu/trtasya.png");
				}
				else
				{
					motClass.SetVisible(false);
				}
				
				// The rank number is the absolute index counted from one, so page 2 row 0 shows 7.
				mofRank.SetText((bkid + 1).ToString());
				
				long pay = TradeManager.GetPropertyAcquireAsset(id);
				mofCost.SetText(MenuManager.GetTradeMoneyText(pay, false));
				
				mofName.SetEnableTouch(true);
				mofName.SetVisible(true);
				mofRank.SetVisible(true);
				mofCost.SetVisible(true);
				objCoin.SetVisible(true);
			}
			else
			{
				mofName.SetEnableTouch(false);
				mofName.SetVisible(false);
				mofRank.SetVisible(false);
				mofCost.SetVisible(false);
				objCoin.SetVisible(false);
				motClass.SetVisible(false);
			}
		}

		MenuObject objMeijin = GetMenuObject("pic_tatsujin");
		MenuObjectFont mofTopClass = GetMenuObjectFont("mtxt_rank_n_001");
		
		// On the first page, pic_tatsujin replaces the rank number of the top row.
		if (m_page == 0)
		{
			objMeijin.SetVisible(true);
			mofTopClass.SetVisible(false);
		}
		else
		{
			objMeijin.SetVisible(false);
			mofTopClass.SetVisible(true);
		}
	}
	
	private void SetWindow()
	{
		// m_select must stay below m_itemMax. Every path that sets it uses a row that SetPage made
		// visible.
		int id = m_ranking[m_select];
		
		MenuObjectFont mofTerm = GetMenuObjectFont("mtxt_trdcoe_001");
		MenuObjectFont mofPlace = GetMenuObjectFont("mtxt_placem_n");
		MenuObjectFont mofProp = GetMenuObjectFont("trtxt_prope_R");
		
		// For entry 255, the place comes from _tr_cnf[2] plus one, and the term and property count
		// use fixed ids. Other entries look up the owning company and use its id.
		if (id == 255)
		{
			int townId = GameCore.m_partyWork._tr_cnf[2];

			mofPlace.SetText(MenuManager.GetTradeTownIdName(townId + 1));
			mofTerm.SetMenuListMsgId(31);
			mofProp.SetText(MenuManager.GetCompanyPossessPropertyNum(30).ToString());
		}
		else
		{
			int a = MenuManager.GetPropertyPossessCompanyId(id);

			mofPlace.SetText(MenuManager.GetPropertyPlace(id));
			mofTerm.SetMenuListMsgId(a + 1);
			mofProp.SetText(MenuManager.GetCompanyPossessPropertyNum(a).ToString());
		}
		
		if (GameCore.m_userProfile.language == 1)
		{
			// Resets the scale first so a shrink from an earlier selection does not carry over. A
			// dot width over 480 scales scale.y by 480 / width; for example, a width of 600 gives
			// 0.8.
			mofTerm.SetScale(1.0f);
			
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
	}
	
	// 決定
	private void Decision()
	{
		// Acts only in TRADE_RESULT_RANK mode, fading back to the trade top menu.
		if (m_type == MENU_ID.TRADE_RESULT_RANK)
		{
			SEkettei2();
			m_menuManager.SetIsFadeChange(true, true);
			NextMenu(MENU_ID.TRADE_TOP_NOT_WEIGHT);
		} 
	}
	
	// 戻る
	private void Cancel()
	{
		SEcancel();
		
		// TRADE_RANKTABLE returns to the previous menu. The other mode fades to the trade top menu
		// instead.
		if (m_type == MENU_ID.TRADE_RANKTABLE)	PrevMenu(MENU_ID.NONE);
		else
		{
			m_menuManager.SetIsFadeChange(true, true);
			NextMenu(MENU_ID.TRADE_TOP_NOT_WEIGHT);
		}
	}
	// 閉じる
	private void Close()
	{
		// Close does nothing outside TRADE_RANKTABLE, which matches that mode having no close
		// button.
		if (m_type == MENU_ID.TRADE_RANKTABLE)
		{
			SEclose();
			
			m_menuManager.MenuExit();
		}
	}
}
