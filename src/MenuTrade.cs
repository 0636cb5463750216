/*
 * Three trade menus built on MenuBase, each loading a named window, laying out its objects in
 * Initialize and reacting to touch or key input in Update. MenuTradeChangeSecretary pages through
 * the town's secretary table ten portraits at a time and writes the chosen id into _tr_cnf[3].
 * MenuTradeReult runs a small state machine in m_proc: a delay, the settlement through
 * TradeManager, then a first-in first-out queue of event messages shown one per confirm before
 * moving on to the ranking or trade-top menu. MenuTradeWork shows the property and company held in
 * TradeManager's propertyTradeWork and companyTradeWork and, on confirm, stores them as the
 * selection and exits to the trade game state.
 */
using UnityEngine;
using Rewired;

public class MenuTradeChangeSecretary : MenuBase {
	/// <summary>
	/// Portrait slots per page; matches the ten names in m_charaArray.
	/// </summary>
	const int LIST_SIZE = 10;
	int[] m_secretaryPicList;
	int m_page;
	/// <summary>
	/// Last page index, 0-based: with 23 entries (23-1)/10 = 2, so three pages; an empty table
	/// still gives 0 because integer division truncates toward zero.
	/// </summary>
	int m_pageMax;
	/// <summary>
	/// Index into m_secretaryPicList, cursor + page*LIST_SIZE; only cursor moves update it, so it
	/// stays 0 until the cursor is moved.
	/// </summary>
	int m_select;
	int m_cursor;
	
	readonly string[] m_charaArray = {
		"chpic_n_001","chpic_n_002","chpic_n_003","chpic_n_004","chpic_n_005",
		"chpic_n_006","chpic_n_007","chpic_n_008","chpic_n_009","chpic_n_010"
	};
	
	public MenuTradeChangeSecretary ( MENU_ID type) : base(type)
	{
		m_menuWindowName = "trademenu010503";
		// The touch list is the ten slot names, so m_cursor indexes both m_currentTouchList and
		// m_charaArray.
		m_currentTouchList = m_charaArray;
		
		m_secretaryPicList = MenuManager.GetTownSecretaryTable(TradeManager.agent+1);
		m_page = 0;
		m_pageMax = (m_secretaryPicList.Length - 1) / LIST_SIZE;
		m_select = 0;
		m_cursor = 0;
	}
	
	protected override void Initialize()
	{
		FbxObjSetX("chpic_n_011",-302.8329f);
		FbxObjSetX("chpic_n_012",302.8329f);
		
		MenuManager.TradeMenuBalloon(m_menuWindow);
		
		MenuObjectFont pageFont = GetMenuObjectFont("sttxt_page_R");
		MenuObjectFont pageNumFont = GetMenuObjectFont("sttxt_pagex_R");
		pageFont.SetColor(7);
		pageNumFont.SetColor(7);
		// Total page count, shown 1-based.
		pageNumFont.SetStatusOptionId(m_pageMax+1);
		
		MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_011"),GetMenuObjectCharacter("chpic_n_012"));

		SetListWindow();

		SetSelectObject(m_currentTouchList[m_cursor],true,true);

		// Language 1 layout: label is moved so its left edge sits where label2's left edge was,
		// then label2 is placed right after it; e.g. label2 at x 100 width 40 and label width 20
		// give label x 90 and label2 x 120.
		if( GameCore.m_userProfile.language == 1 ){
			MenuObjectFont label = GetMenuObjectFont("mtxt_cmd_940");
			MenuObjectFont label2 = GetMenuObjectFont("trtxt_perio_R");

			FbxObjSetX(label,label2.position.x-label2.width*0.5f+label.width*0.5f);
			FbxObjSetX(label2,label.position.x+label.width*0.5f+label2.width*0.5f);

			label.SetBasePoint(BasePointType.RIGHT);
			label2.SetBasePoint(BasePointType.LEFT);

			label.SetText( label.GetText() + " " );
		}

		SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE,
		              MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN,true);
	}
	
	protected override void Update()
	{
		// Touch is handled first; keys are read only in frames with no released touch button.
		string touchButton = InputManager.get_button_name_touch_up(0);
		
		if(touchButton.Length>0)
		{
			switch(touchButton)
			{
			case "btn_R_btn":
				BtnR();
				break;
			case "btn_L_btn":
				BtnL();
				break;
			case "btn_center":
				Decision();
				break;
			case "btn_left":
				Close();
				break;
			case "btn_right":
				Cancel();
				break;
			default:
				// A slot touch: when CursorTouch returns true the touch confirms at once,
				// otherwise only the selection and highlight are refreshed, and the portraits are
				// not redrawn because the page has not changed.
				if(CursorTouch(ref m_cursor,m_currentTouchList,touchButton))
				{
					Decision();
				}
				else
				{
					SEselect();
					m_select = m_cursor + m_page*LIST_SIZE;
					SetSelectObject(m_currentTouchList[m_cursor],true,true);
				}
				break;
			}
		}
		else
		{
			// Codes 256 and 512 go to the same page handlers as the R and L touch buttons, 16, 64
			// and 32 to confirm, close and cancel; any other positive code moves the cursor.
			int input = InputManager.GetMenuInput(false,0,InputManager.KeyInputType.Normal);
			if(input > 0)
			{
				switch(input)
				{
				case 256:
					BtnR();
					break;
				case 512:
					BtnL();
					break;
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
					CursorInput(input);
					break;
				}
			}
		}
	}

	void CursorInput(int input)
	{
		// Page before the move, compared afterwards to decide whether the portraits must be
		// redrawn.
		int page = m_page;
		if(CursorInputPage(ref m_cursor,ref m_page,input,LIST_SIZE,m_secretaryPicList.Length,5,6))
		{
			SEselect();
			m_select = m_cursor + m_page*LIST_SIZE;
			SetSelectObject(m_currentTouchList[m_cursor],true,true);
			
			if(m_page != page)
			{
				SetListWindow();
			}
		}
	}
	
	/// <summary>
	/// Fills the ten slots for m_page: slot i shows entry i + m_page*10, e.g. slot 3 on page 2
	/// shows entry 23; slots past the end of the table are hidden and not touchable.
	/// </summary>
	void SetListWindow()
	{
		MenuObjectFont pageNumFont = GetMenuObjectFont("sttxt_page_R");
		pageNumFont.SetStatusOptionId(m_page+1);
		
		for(int i=0;i<m_charaArray.Length;i++)
		{
			int index = i + m_page*LIST_SIZE;
			
			MenuObjectCharacter chara = GetMenuObjectCharacter(m_charaArray[i]);
			
			if(index < m_secretaryPicList.Length)
			{
				chara.SetEnableTouch(true);
				chara.SetVisible(true);
				// Table ids are 1-based, hence the -1.
				chara.SetCharacterId(m_secretaryPicList[index]-1,true);
				chara.SetDir(1);
				chara.SetFrameAnime(false);
				chara.SetPriority(5000);
			}
			else
			{
				chara.SetEnableTouch(false);
				chara.SetVisible(false);
			}
		}
	}
	
	/// <summary>
	/// Goes through CursorInput with the key code so page buttons and keys share the same page
	/// logic.
	/// </summary>
	void BtnR()
	{
		CursorInput(256);
	}
	
	void BtnL()
	{
		CursorInput(512);
	}
	
	void Cancel()
	{
		SEcancel();
		PrevMenu(MENU_ID.NONE);
	}
	
	void Close()
	{
		SEclose();
		m_menuManager.MenuExit(true);
	}
	
	void Decision()
	{
		SEkettei1();
		// Stored 0-based like the portrait ids; with an unmoved cursor this is the first entry.
		GameCore.m_partyWork._tr_cnf[3] = m_secretaryPicList[m_select]-1;
		PrevMenu(MENU_ID.NONE);
	}
	
}

public class MenuTradeReult : MenuBase {
	private struct eventData{
		public int data1;
		public int data2;
		
	}
	/// <summary>
	/// Phase: 0 waiting before settlement, 1 settled and waiting for confirm, 2 about to check
	/// events, 3 showing queued events.
	/// </summary>
	int m_proc;
	/// <summary>
	/// Frames spent in phase 0.
	/// </summary>
	int m_count;
	
	/// <summary>
	/// Queued (category, detail) pairs; CheckEvent appends and FuncEvent removes from the front, so
	/// messages appear in the order they were registered.
	/// </summary>
	System.Collections.Generic.List<eventData> m_eventDataList = new System.Collections.Generic.List<eventData>();
	
	public MenuTradeReult(MENU_ID type) : base(type)
	{
		m_menuWindowName = "trademenu0101";
		m_proc = 0;
		m_count = 0;
		
		// The second result screen skips the wait and settlement and starts at event checking.
		if(type == MENU_ID.TRADE_RESULT_SECOND) m_proc = 2;
	}
	
	protected override void Initialize()
	{
		MenuObjectFont nameFont = GetMenuObjectFont("mtxt_placem_n");
		
		MenuObject line1 = GetMenuObject("mtxt_cmd_n_012");
		MenuObject line2 = GetMenuObject("mtxt_cmd_n_013");
		
		MenuObjectFont returnText = GetMenuObjectFont("mtxt_cmd_944");
		
		// line2 takes line1's mesh rect and is then moved to a fixed y, so both lines share one
		// size.
		line2.ReCreateMeshRect(line1.rect);
		Vector3 pos = line2.position;
		pos.y = -141.8f;
		line2.position = pos;
		
		string[] moneyPicFonts = {"trtxt_toas_R","trtxt_tofu_R","trtxt_alfu_R","trtxt_refo_R"};
		// Each coin icon is put at x 5 and its amount starts at the icon's right edge,
		// left-anchored so it grows rightward.
		for(int i=0;i<moneyPicFonts.Length;i++)
		{
			MenuObject pic = GetMenuObject("pic_coin_" + (i+1).ToString("000") );
			FbxObjSetX(pic,5.0f);
			MenuObjectFont font = GetMenuObjectFont(moneyPicFonts[i]);
			FbxObjSetX(font,pic.position.x + pic.width*0.5f + font.width*0.5f);
			font.SetBasePoint(BasePointType.LEFT);
		}
		
		string[] leftPlusList = {"trtxt_tarank_R","mtxt_cmd_951","trtxt_acnum_R","mtxt_cmd_954"};
		for(int i=0;i<leftPlusList.Length;i++)
		{
			FbxObjPlusX(leftPlusList[i],-5.0f);
		}
		
		MenuManager.TradeMenuBalloon(m_menuWindow);
		
		returnText.SetBasePoint(BasePointType.RIGHT);
		
		int secId = GameCore.m_partyWork._tr_cnf[2];
		
		nameFont.SetText(MenuManager.GetTradeTownIdName(secId+1));
		
		int activeNum = MenuManager.GetTownActiveTable().Length;
		MenuObjectFont resultFont = GetMenuObjectFont("mtxt_cmd_943");
		// T_SCORE token: a plain number for language 1 or for counts of ten or more, otherwise a
		// suffix is appended; it is set just before message 1315 is assigned.
		if(GameCore.m_userProfile.language == 1)
		{
			MenuListText.SetTokusyumoji("T_SCORE",activeNum.ToString());
		}
		else if(activeNum >= 10)
		{
			MenuListText.SetTokusyumoji("T_SCORE",activeNum.ToString());
		}
		else
		{
			MenuListText.SetTokusyumoji("T_SCORE",activeNum.ToString() + "つ");
		}
		
		resultFont.SetMenuListMsgId(1315);
		
		MenuObjectFont propertyFont = GetMenuObjectFont("trtxt_prope_R");
		int myPropertyNum = MenuManager.GetMyPropertyIdTable().Length;
		propertyFont.SetText(myPropertyNum.ToString());
		
		MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"),GetMenuObjectCharacter("chpic_n_002"));
		
		MenuObjectFont nameFont1 = GetMenuObjectFont("mtxt_n_001");
		nameFont1.SetText(MenuManager.GetMyCompanyName());
		
		MenuObjectFont endMessageFont = GetMenuObjectFont("mtxt_cmd_n_011");
		endMessageFont.SetMenuListText(MenuSheetType.CMD,1045);
		
		// First draw runs in phase 0, with income hidden, unless the constructor already moved to
		// phase 2.
		SetWindow();
		
		GetMenuObject("pic_active").SetVisible(false);
		GetMenuObject("mtxt_cmd_022").SetVisible(false);
		GetMenuObject("mtxt_cmd_021").SetVisible(false);
		GetMenuObject("trtxt_ffnt_R").SetVisible(false);
		
		if(m_type == MENU_ID.TRADE_RESULT)
		{
			SoundManager.PlayBGM(82);
		}
		else
		{
			SoundManager.PlaySE(Sound.getSeName(1,5));
		}

		// Language 1 swaps roles: mtxt_cmd_951 becomes the right-anchored rank number filled by
		// SetWindow and trtxt_tarank_R shows text 951 on the left; the period labels use the same
		// left-edge alignment as in MenuTradeChangeSecretary.
		if( GameCore.m_userProfile.language == 1 ){
			///////////////////
			// ランキング
			MenuObjectFont label = GetMenuObjectFont("mtxt_cmd_951");
			MenuObjectFont label2 = GetMenuObjectFont("trtxt_tarank_R");

			label.SetBasePoint(BasePointType.RIGHT);
			label2.SetMenuListText(MenuSheetType.CMD, 951);
			label2.SetBasePoint(BasePointType.LEFT);

			FbxObjPlusX(label,41);

			label = GetMenuObjectFont("mtxt_cmd_954");
			label.SetText( " " + label.GetText() );
///////////////////
			// 期間
			MenuObjectFont label1 = GetMenuObjectFont("mtxt_cmd_940");				// 期間 ***
			label2 = GetMenuObjectFont("trtxt_perio_R");
			
			FbxObjSetX(label1,label2.position.x-label2.width*0.5f+label1.width*0.5f);
			FbxObjSetX(label2,label1.position.x+label1.width*0.5f+label2.width*0.5f);
			
			label1.SetBasePoint(BasePointType.RIGHT);
			label2.SetBasePoint(BasePointType.LEFT);
			
			label1.SetText( label1.GetText() + " " );
		}
	}
	
	protected override void Update()
	{
		switch(m_proc)
		{
		case 0:
			// Post-increment: the check sees the old count, so settlement runs on the 62nd frame
			// of phase 0.
			if(m_count++ > 60)
			{
				SoundManager.StopBGM();
				SoundManager.PlaySE(Sound.getSeName(2,124));
				m_proc = 1;
				TradeManager.Settlement();
				// Redrawn after Settlement with m_proc already 1, so the income and the OK button
				// now show.
				SetWindow();
				
				TradeManager.TradeWork();
				
				// With a negative companyTradeWork the phase 1 confirm step is skipped and events
				// are checked in this same frame.
				if(TradeManager.companyTradeWork < 0)
				{
					m_proc = 2;
					goto case 2;
				}
			}
			break;
		// Runs once: CheckEvent queues events, then the phase moves to 3 and this frame already
		// listens for confirm.
		case 2:
			CheckEvent();
			m_proc = 3;
			goto default;
		// Phases 1 and 3 wait for a center touch or key code 16; phase 0 never reaches here, so
		// confirm is ignored during the wait.
		default:
			if( InputManager.get_button_name_touch_up(0) == "btn_center" ||
			    InputManager.GetKeyInput(0,InputManager.KeyInputType.Normal) == 16 )
			{
				Decision();
			}
			break;
		}
	}
	
	/// <summary>
	/// Recalculates assets and rankings before reading them, so each call shows current values;
	/// called from Initialize and again after Settlement.
	/// </summary>
	void SetWindow()
	{
		PartyWork pw = GameCore.m_partyWork;
		
		TradeManager.CalcPlayerTotalAssets();
		TradeManager.InitRanking();
		TradeManager.InitItemRanking();
		
		// Language 0 puts the rank number in trtxt_tarank_R; other languages put it in
		// mtxt_cmd_951.
		if( GameCore.m_userProfile.language == 0 ){
			MenuObjectFont rankFont = GetMenuObjectFont("trtxt_tarank_R");
			rankFont.SetText(MenuManager.GetTradeMyRunk().ToString());
		}else{
			MenuObjectFont rankFont = GetMenuObjectFont("mtxt_cmd_951");
			rankFont.SetText(MenuManager.GetTradeMyRunk().ToString());
		}
		
		MenuObjectFont moneyFont = GetMenuObjectFont("trtxt_toas_R");
		moneyFont.SetText(MenuManager.GetTradeMoneyTextZero(TradeManager.pTotalAssets));
		
		MenuObjectFont moneyFont1 = GetMenuObjectFont("trtxt_tofu_R");
		moneyFont1.SetText(MenuManager.GetTradeMoneyTextZero(pw._tr_money));
		
		MenuObjectFont pointFont = GetMenuObjectFont("trtxt_point_R");
		pointFont.SetText(TradeManager.GetWorldTrust().ToString());
		
		MenuObjectFont accFont = GetMenuObjectFont("trtxt_acnum_R");
		MenuObjectFont aliFont = GetMenuObjectFont("trtxt_alfu_R");
		accFont.SetText(MenuManager.GetTradeAlianceTable(true).Length.ToString());
		aliFont.SetText(MenuManager.GetTradeMoneyText(MenuManager.GetTradeAlianceAssets(true)));
		
		MenuObjectFont pickFont = GetMenuObjectFont("trtxt_refo_R");
		
		// Before settlement the income shows as dots and no buttons are offered.
		if(m_proc == 0)
		{
			pickFont.SetText("・・・・・・・・・・・・・・");
			SetMenuButton(MenuButton.BUTTON_TYPE.NONE,MenuButton.BUTTON_TYPE.NONE,MenuButton.BUTTON_TYPE.NONE,true);
		}
		else
		{
			pickFont.SetText(MenuManager.GetTradeMoneyTextZero(TradeManager.currentIncome));
			SetMenuButton(MenuButton.BUTTON_TYPE.NONE,MenuButton.BUTTON_TYPE.OK,MenuButton.BUTTON_TYPE.NONE,true);
		}
		
		MenuObjectFont messageFont = GetMenuObjectFont("mtxt_cmd_n_013");
		if(m_type == MENU_ID.TRADE_RESULT)
		{
			messageFont.SetMenuListText(MenuSheetType.CMD,1046);
		}
		else
		{
			messageFont.SetMenuListText(MenuSheetType.CMD,1047);
		}
	}
	
	/// <summary>
	/// Rolls random events and checks progress conditions, queuing messages in this order: buy,
	/// get, estate, ranking, alliances, then _tr_cnf[0] milestones.
	/// </summary>
	void CheckEvent()
	{
		PartyWork pw = GameCore.m_partyWork;
		
		// 買ったイベント追加
		bool buy = false;
		// 手に入れたイベント追加
		bool get = false;
		// 不動産屋資格で声かけ追加
		bool estate = false;
		
		// Random.Range(0,4) returns 0 to 3, so each == 0 test is a 1 in 4 chance; the trend 7 roll
		// happens only when the first roll did not hit.
		if(pw._tr_trend_1 == 6 || pw._tr_trend_2==6)
		{
			if(UnityEngine.Random.Range(0,4)==0)
			{
				buy = true;
			}
		}
		
		if(buy == false)
		{
			if(pw._tr_trend_1 == 7 || pw._tr_trend_2==7)
			{
				if(UnityEngine.Random.Range(0,4)==0)
				{
					buy = true;
				}
			}
		}
		
		// Item 29 among the newly obtained properties gives 1 in 4; failing that, owning it gives
		// 1 in 8.
		if(TradeManager.obtainProperty != null)
		{
			int[] list = TradeManager.obtainProperty;
			if(MenuManager.CheckPropertyInItem(list,29))
			{
				if(UnityEngine.Random.Range(0,4)==0)
				{
					get = true;
				}
			}
		}
		
		if(get == false)
		{
			if(MenuManager.CheckPropertyInItem(MenuManager.GetMyPropertyIdTable(),29))
			{
				if(UnityEngine.Random.Range(0,8)==0)
				{
					get = true;
				}
			}
		}
		
		// 1 in 24 when bukken flag 127 is set.
		if(pw._bukken_flag[127])
		{
			if(UnityEngine.Random.Range(0,24)==0)
			{
				estate = true;
			}
		}
		
		if(buy)
		{
			RegisterEvent(0,0);
		}
		
		// The get and estate messages appear at most once, latched by _tr_flag 21 and 22; the buy
		// message can repeat on every result.
		if(pw._tr_flag[21] == false && get)
		{
			RegisterEvent(0,1);
			pw._tr_flag[21] = true;
		}
		
		if(pw._tr_flag[22] == false && estate)
		{
			RegisterEvent(0,2);
			pw._tr_flag[22] = true;
		}
		
		// ランキングイベントが先に読まれる
		int historyRank = TradeManager.playerRanking;
		int currentRank = MenuManager.GetTradeMyRunk();
		if(historyRank > 1 && currentRank == 1)
		{
			RegisterEvent(1,2);
		}
		else if(historyRank > 10 && currentRank <= 10)
		{
			RegisterEvent(1,1);
		}
		else if(historyRank > 20 && currentRank <= 20)
		{
			RegisterEvent(1,0);
		}
		
		// プレイヤーランキングを更新
		TradeManager.PlayerRankingToMakeItLatest();
		
		// One message per alliance id returned, then all of them are added to the table.
		int[] result = TradeManager.GetCanAlliance();
		for(int i=0;i<result.Length;i++)
		{
			RegisterEvent(2,result[i]);
		}
		MenuManager.TradeAlianceAdd(result,true);
		
		// _tr_cnf[0] steps: 1 moves to 2 once total assets reach 100,000,000, and 3 moves to 4
		// when bukken flag 20 or 21 is set.
		if(pw._tr_cnf[0] == 1 && TradeManager.pTotalAssets >= 100000000)
		{
			GameCore.m_scriptDrive.SetNamedFlag("ftraderesult",2);
			pw._tr_cnf[0] = 2;
			
			RegisterEvent(3,0);
		}
		
		if(pw._tr_cnf[0] == 3)
		{
			if(pw._bukken_flag[21] || pw._bukken_flag[20])
			{
				GameCore.m_scriptDrive.SetNamedFlag("ftraderesult",4);
				pw._tr_cnf[0] = 4;
				
				RegisterEvent(3,1);
			}
		}
		
		// At step 5 the ids from GetCanAbyss(false) are added to the false-side alliance table; if
		// that table is empty afterwards the step is set to 4 with message (3,3), otherwise (3,2)
		// is queued.
		if(pw._tr_cnf[0] == 5)
		{
			int[] abysslist = TradeManager.GetCanAbyss(false);
			MenuManager.TradeAlianceAdd(abysslist,false);
			
			if(MenuManager.GetTradeAlianceTable(false).Length == 0)
			{
				GameCore.m_scriptDrive.SetNamedFlag("ftraderesult",6);
				pw._tr_cnf[0] = 4;
				
				RegisterEvent(3,3);
			}
			else
			{
				RegisterEvent(3,2);
			}
		}
	}
	
	void RegisterEvent(int data1,int data2)
	{
		eventData ed;
		ed.data1 = data1;
		ed.data2 = data2;
		m_eventDataList.Add(ed);
	}
	
	/// <summary>
	/// Shows the oldest queued event in mtxt_cmd_n_013 and drops it from the queue; an empty queue
	/// leaves the text unchanged.
	/// </summary>
	void FuncEvent()
	{
		if(m_eventDataList.Count == 0)
		{
			return;
		}
		
		eventData ed = m_eventDataList[0];
		m_eventDataList.RemoveAt(0);
		
		MenuObjectFont textFont = GetMenuObjectFont("mtxt_cmd_n_013");
		
		switch(ed.data1)
		{
		case 0:
			if(ed.data2==0)
			{
				textFont.SetMenuListText(MenuSheetType.CMD,1120);
			}
			else if(ed.data2==1)
			{
				textFont.SetMenuListText(MenuSheetType.CMD,1121);
			}
			else if(ed.data2==2)
			{
				textFont.SetMenuListText(MenuSheetType.CMD,1122);
			}
			break;
		case 1:
			if(ed.data2==0)
			{
				textFont.SetMenuListText(MenuSheetType.CMD,1300);
			}
			else if(ed.data2==1)
			{
				textFont.SetMenuListText(MenuSheetType.CMD,1301);
			}
			else if(ed.data2==2)
			{
				textFont.SetMenuListText(MenuSheetType.CMD,1302);
			}
			break;
		case 2:
			// Two lines: text 1305 of sheet 13, then an indented sheet 16 entry for id data2+1.
			string str = MenuListText.GetText(13,1305);
			str += "\n";
			str += "    ";
			str += MenuListText.GetText(16,ed.data2+1);
			
			textFont.SetText(str);
			break;
		case 3:
			if(ed.data2 == 0)
			{
				textFont.SetMenuListText(MenuSheetType.CMD,1320);
			}
			else if(ed.data2 == 1)
			{
				textFont.SetMenuListText(MenuSheetType.CMD,1321);
			}
			else if(ed.data2 == 2)
			{
				// T_SCORE is set to the current table size just before message 1323 is assigned.
				MenuListText.SetTokusyumoji("T_SCORE",MenuManager.GetTradeAlianceTable(false).Length.ToString());
				textFont.SetMenuListText(MenuSheetType.CMD,1323);
			}
			else if(ed.data2 == 3)
			{
				textFont.SetMenuListText(MenuSheetType.CMD,1324);
			}
			break;
		}
	}
	
	/// <summary>
	/// Phase 1 goes on to the trade work menu. Otherwise each confirm shows one queued event; once
	/// the queue is empty, the ranking updated in CheckEvent picks the next menu, with rank 20 or
	/// less going to the rank screen.
	/// </summary>
	void Decision()
	{
		m_menuManager.SetIsFadeChange(true,true);

		if(m_proc == 1)	// 締め処理
		{
			SEkettei2();
			NextMenu(MENU_ID.TRADE_WORK,false);
		}	
		else		// きまったシークエンス
		{
			if(m_eventDataList.Count > 0)
			{
				SEkettei1();
				FuncEvent();
			}
			else
			{
				SEkettei2();
				if(TradeManager.playerRanking <= 20)
				{
					NextMenu(MENU_ID.TRADE_RESULT_RANK,false);
				}
				else
				{
					NextMenu(MENU_ID.TRADE_TOP_NOT_WEIGHT,false);
				}
				
			}
		}
	}
	
}

public class MenuTradeWork : MenuBase {
	public MenuTradeWork(MENU_ID type) : base(type)
	{
		m_menuWindowName = "trademenu010603";
	}
	
	protected override void Initialize()
	{
		MenuObjectCharacter playerChar = GetMenuObjectCharacter("chpic_n_001");
		// These two are created here instead of looked up, positioned by hand and added to the
		// window further down.
		MenuObjectCharacter propertyChar = new MenuObjectCharacter("chpic_n_003");
		MenuObjectCharacter enemyChar = new MenuObjectCharacter("chpic_n_004");
		
		propertyChar.SetPosition(-254f,189.4f);
		enemyChar.SetPosition(-254f,12.9f);
		
		string[] moneyFontTable = {"trtxt_tofu_R","trtxt_refo_R","trtxt_toas_R"};
		
		MenuObjectFont[] moneyFont = new MenuObjectFont[moneyFontTable.Length];
		for(int i=0;i<moneyFontTable.Length;i++)
		{
			moneyFont[i] = GetMenuObjectFont(moneyFontTable[i]);
		}
		
		// moneyFont[1] gets moneyFont[0]'s rect but keeps its own y.
		Vector3 basePos = moneyFont[1].position;
		moneyFont[1].ReCreateMeshRect(moneyFont[0].rect);
		FbxObjSetY(moneyFont[1],basePos.y);
		
		FbxObjSetX(moneyFont[2],114.3f);
		
		// Each coin icon's left edge is put at its amount's left edge, then the amount moves right
		// by the icon width and is left-anchored.
		for(int i=0;i<moneyFont.Length;i++)
		{
			MenuObject pic = GetMenuObject("pic_coin_" + (i+1).ToString("000"));
			MenuObjectFont font = moneyFont[i];
			FbxObjSetX(pic,font.position.x - font.width*0.5f + pic.width*0.5f);
			FbxObjSetX(font,font.position.x + pic.width);
			font.SetBasePoint(BasePointType.LEFT);
		}
		
		//物資管理メニューバルーン設置
		MenuManager.TradeMenuBalloon(m_menuWindow);
		
		string[] rightAlignTable = {"mtxt_cmd_1013","pic_coin_002","trtxt_refo_R"};
		
		MenuObject[] rightAlign = new MenuObject[rightAlignTable.Length];
		for(int i=0;i<rightAlignTable.Length;i++)
		{
			rightAlign[i] = GetMenuObject(rightAlignTable[i]);
			FbxObjPlusX(rightAlign[i],70f);
		}
		
		MenuObjectFont policy = GetMenuObjectFont("mtxt_trdar_001");
		// Left edge of mtxt_cmd_1013 after its 70 shift; the policy text and the name column are
		// both aligned to it.
		float targetPos = rightAlign[0].position.x - rightAlign[0].width*0.5f;
		policy.SetPosition(targetPos + policy.width*0.5f,policy.position.y);
		
		string[] nameTable = {"mtxt_trdar_1016","mtxt_trdar_002","pic_n","mtxt_cmd_942","mtxt_placem_n",
			"mtxt_cmd_944","trtxt_prope_R"};
		MenuObject[] nameList = new MenuObject[nameTable.Length];
		for(int i=0;i<nameTable.Length;i++)
		{
			nameList[i] = GetMenuObject(nameTable[i]);
		}
		
		float startPos = nameList[0].position.x - nameList[0].width*0.5f;
		// Shift that brings nameList[0]'s left edge to targetPos, applied to the whole group to
		// keep their spacing; e.g. targetPos 150 and a first item at x 50 width 60 (left edge 20)
		// give 130.
		float plus = targetPos - startPos;
		
		for(int i=0;i<nameList.Length;i++)
		{
			FbxObjPlusX(nameList[i],plus);
		}
		
		m_menuWindow.AddMenuObject(propertyChar);
		m_menuWindow.AddMenuObject(enemyChar);
		
		int propertyId = TradeManager.propertyTradeWork;
		int companyId = TradeManager.companyTradeWork;

		// The offered property's bukken flag is cleared before the screen is shown.
		GameCore.m_partyWork._bukken_flag[propertyId] = false;
		
		MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"),GetMenuObjectCharacter("chpic_n_002"));
		
		MenuObjectTexture propertyLandPic = GetMenuObjectTexture("pic_n");
		propertyLandPic.SetVisible(false);
		
		// headProperty is 1-based; the company image shows only when that property passes the
		// alliance check.
		int companyAliance = TradeData.company[companyId].headProperty-1;
		if(MenuManager.CheckTradePropertyAliance(companyAliance,false))
		{
			propertyLandPic.SetVisible(true);
			propertyLandPic.ChangeTexture("menu/menu/trtasya.png");
		}
		
		GetMenuObjectFont("mtxt_n_001").SetMenuListText(MenuSheetType.CMD,1050);
		
		//不動産の名前
		GetMenuObjectFont("mtxt_trdar_1016").SetMenuListText(MenuSheetType.CMD,1016);
		
		//会社の名前
		GetMenuObjectFont("mtxt_trdar_002").SetText(MenuManager.GetOtherCompanyName(companyId));
		
		//物件の名前
		GetMenuObjectFont("mtxt_trdar_001").SetMenuListMsgId(propertyId+1);
		
		//物件の利益
		long income = TradeManager.GetPropertyIncomeAnticipate(propertyId);
		GetMenuObjectFont("trtxt_refo_R").SetText(MenuManager.GetTradeMoneyText(income));
		
		//★が出るかどうか
		MenuObject star = GetMenuObject("pic_star");
		star.SetVisible(MenuManager.IsPropertyBelongToGroup(propertyId));
		
		TradeProperty work = TradeData.property[propertyId];
		
		for(int i=0;i<4;i++)
		{
			MenuObjectFont item = GetMenuObjectFont("mtxt_trdit_" + (i+1).ToString("000"));
			MenuObjectFont itemNum = GetMenuObjectFont("trtxt_proctiv_" + (i+1).ToString("000") + "_R001");
			
			// itemID entries are 1-based; 0 or less leaves the slot hidden.
			int itemId = work.itemID[i]-1;
			
			if(itemId >= 0)
			{
				item.SetVisible(true);
				itemNum.SetBasePoint(BasePointType.RIGHT);
				itemNum.SetVisible(true);
				item.SetMenuListMsgId(itemId+1);
				itemNum.SetText(TradeManager.GetPropertyItemGrowth(propertyId,i).ToString());
			}
			else
			{
				item.SetVisible(false);
				itemNum.SetVisible(false);
			}
		}
		
		//物件の所在地
		GetMenuObjectFont("mtxt_placem_n").SetText(MenuManager.GetPropertyPlace(TradeData.company[companyId].headProperty - 1));
		
		//会社の社有物件数
		int propertyNum = MenuManager.GetCompanyPossessPropertyNum(companyId);
		GetMenuObjectFont("trtxt_prope_R").SetText(propertyNum.ToString());
		
		//会社のランキング
		int rank = MenuManager.GetCompanyRank(companyId);
		MenuObjectFont rankFont = GetMenuObjectFont("trtxt_tarank_R");
		rankFont.SetText(rank.ToString());
		
		//会社の総資産
		long total = MenuManager.GetCompanyTotalAssets(companyId);
		GetMenuObjectFont("trtxt_toas_R").SetText(MenuManager.GetTradeMoneyText(total));
		
		//この土地の意見
		MenuListText.SetTokusyumoji("ART_NAME",MenuListText.GetText(16,propertyId+1));
		
		GetMenuObjectFont("mtxt_trdar_003").SetMenuListText(MenuSheetType.CMD,1051);
		GetMenuObjectFont("mtxt_cmd_1051").SetVisible(false);
		
		MenuObjectFont experienceCount = GetMenuObjectFont("mtxt_trdcoe");
		experienceCount.SetMenuListText(MenuSheetType.TRD_CO_EX,companyId+1);
		
		propertyChar.SetCharacterId(work.propertyRace-1,true);
		enemyChar.SetCharacterId(TradeData.company[companyId].race-1,true);
		propertyChar.SetDir(1);
		enemyChar.SetDir(1);
		propertyChar.SetFrameAnime(false);
		enemyChar.SetFrameAnime(false);
		
		// Language 1 moves the rank number into mtxt_cmd_951 and shows text 951 in trtxt_tarank_R,
		// as MenuTradeReult does.
		if( GameCore.m_userProfile.language == 1 ){
			///////////////////
			// ランキング
			MenuObjectFont label = GetMenuObjectFont("mtxt_cmd_951");		// 位 （英語版では位の後ろに表示）
			label.SetBasePoint(BasePointType.RIGHT);
			label.SetText( rankFont.GetText() );
			
			rankFont.SetMenuListText(MenuSheetType.CMD, 951);				// ランキング（英語版は位の前に表示）
			rankFont.SetBasePoint(BasePointType.LEFT);
			
			FbxObjPlusX(label ,41 );
		}
		
		SoundManager.PlayBGM(72);
		
		SetMenuButton(MenuButton.BUTTON_TYPE.NONE,MenuButton.BUTTON_TYPE.OK,MenuButton.BUTTON_TYPE.NONE,true);
	}
	
	protected override void Update()
	{
		if( InputManager.get_button_name_touch_up(0) == "btn_center" ||
		   InputManager.GetKeyInput(0,InputManager.KeyInputType.Normal) == 16 )
		{
			Decision();
		}
	}
	
	/// <summary>
	/// Hands the shown property and company to TradeManager as the selection with type 1, then
	/// exits the menu into the TRADE game state.
	/// </summary>
	void Decision()
	{
		SEkettei1();
		TradeManager.type = 1;
		TradeManager.selectPropertyId = TradeManager.propertyTradeWork;
		TradeManager.enemyCompanyId = TradeManager.companyTradeWork;
		m_menuManager.MenuExit(GameCore.State.TRADE,true,false);
	}
	
}
