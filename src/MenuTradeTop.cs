/*
 * Runs the top trade menu as a small state machine in m_proc: 0 is a timed intro, 1 the three
 * basic commands, 2 the property and trading commands, 3 the alliance, secretary and end commands,
 * 4 the end confirmation and 5 a timed secretary message. Update routes touch and key input to
 * Decision, Cancel and Close, which change m_proc and call windowInitialize to redraw the command
 * set for the new state. Each state keeps its own cursor in m_select, so returning to a state
 * restores its last choice unless Cancel resets it. The constructor also advances trade progress
 * from a script flag and refreshes ranking data before the screen is built.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuTradeTop : MenuBase {

	/// <summary>
	/// Number of Update calls the cursor stays hidden when the menu opens directly in state 1.
	/// </summary>
	const int CURSOR_NOT_VISIBLE_COUNT = 1;

	int m_proc;
	/// <summary>
	/// State to resume once state 5 times out.
	/// </summary>
	int m_prevProc;//メッセージ表示中は中断中のプロセスを記憶
	/// <summary>
	/// One cursor per state 0 to 4; state 5 returns from Update before anything indexes this array.
	/// </summary>
	int [] m_select;
	/// <summary>
	/// Frame countdown for states 0 and 5; starting from 30 it drops below zero on the 31st Update
	/// call.
	/// </summary>
	int m_count;
	int m_cursorNotVisibleCount;
	/// <summary>
	/// Horizontal width per state passed to CursorInput, indexed by m_proc.
	/// </summary>
	readonly int [] inputWidth = new int [] {
		1/*開始待ち*/,
		2/*基本コマンド*/,
		3/*保有物件と売買*/,
		2/*同盟・秘書・終了*/,
		2/*終了確認*/
	};

	/// <summary>
	/// SetTouchLayer index per state; the values match m_touchLists rows, with states 1 and 3
	/// sharing the three-entry row and state 4 using the two-entry row.
	/// </summary>
	readonly int[] touchLayer = new int[]{
		0,//開始待ち
		1,//基本コマンド
		2,//保有物件と売買
		1,//同盟・秘書・終了
		3,//終了確認
	};

	/// <summary>
	/// Every command text that windowInitialize hides before showing the current state's set.
	/// </summary>
	readonly string [] touchNameTable = new string [] {
		"mtxt_cmd_021",
		"mtxt_cmd_022",

		"mtxt_cmd_n_001",
		"mtxt_cmd_n_002",
		"mtxt_cmd_n_003",
		"mtxt_cmd_n_004",
		"mtxt_cmd_n_005",
		"mtxt_cmd_n_006",
		"mtxt_cmd_n_007",
		"mtxt_cmd_n_008",
		"mtxt_cmd_n_009",
		"mtxt_cmd_n_010",
	};

	/// <summary>
	/// Menus opened from state 2, indexed by the selection there; m_nextMenu3 does the same for the
	/// first two choices of state 3, whose third choice opens the end confirmation instead.
	/// </summary>
	MENU_ID [] m_nextMenu2 = new MENU_ID [] {
		MENU_ID.TRADE_PROPERTY_SELECT,
		MENU_ID.TRADE_GROUPTEC_SELECT,
		MENU_ID.TRADE_RANKTABLE,
		MENU_ID.TRADE_BEARDTEC,
		MENU_ID.TRADE_TRANSLINECHART,
		MENU_ID.TRADE_TOWNINFO,
	};

	MENU_ID [] m_nextMenu3 = new MENU_ID [] {
		MENU_ID.TRADE_ALLIANCELIST,
		MENU_ID.TRADE_CHANGESECRETARY,
	};

	//コンストラクタ
	public MenuTradeTop(MENU_ID type) : base(type){
		m_menuWindowName = "trademenu0101";

		m_proc = 0;
		m_select = new int [5];
		m_count = 0;
		// The TRADE_TOP_NOT_WEIGHT entry skips the intro countdown and starts at the basic
		// commands.
		if( type == MENU_ID.TRADE_TOP_NOT_WEIGHT)
			m_proc = 1;

		m_touchLists = new string [4][];
		// Layer 0 is empty, so the intro state has nothing selectable.
		m_touchLists[0] = new string [0];

		m_touchLists[1] = new string[]{
			"mtxt_cmd_n_001",
			"mtxt_cmd_n_002",
			"mtxt_cmd_n_003",
		};

		m_touchLists[2] = new string[]{
			"mtxt_cmd_n_005",
			"mtxt_cmd_n_006",
			"mtxt_cmd_n_007",
			"mtxt_cmd_n_008",
			"mtxt_cmd_n_009",
			"mtxt_cmd_n_010",
		};
		
		m_touchLists[3] = new string[]{
			"mtxt_cmd_022",
			"mtxt_cmd_021",
		};

		TradeManager.InitTrade();

		// Only a plain TRADE_TOP entry checks story progress and rebuilds ranking data.
		if( type == MENU_ID.TRADE_TOP ) {
			PartyWork party = GameCore.m_partyWork;
			int index = GameCore.m_scriptDrive.data.IndexOfFlagName( "ftrade0" );
			int f = party._flag_tbl[ index ];
			// _tr_cnf[0] remembers the last seen ftrade0 value, so each start routine runs once
			// when the flag changes; values other than 1, 3 and 5 are stored but start nothing.
			if( f != party._tr_cnf[ 0 ] ) {
				party._tr_cnf[ 0 ] = f;
				//残留思念脱出後（2回めの任務開始）
				if (f == 1){
					TradeManager.TradeStart01();
				}
				//残留思念 2回め脱出
				if (f == 3){
					TradeManager.TradeStart02();
				}
				//先進文化3管区への移動
				if (f == 5){
					TradeManager.TradeStart03();
				}
			}

			// ランキング情報に送る会社情報などを初期化
			TradeManager.InitRanking();
			TradeManager.PlayerRankingToMakeItLatest();
			// 特産品ランキング情報に送る会社情報などを初期化
			TradeManager.InitItemRanking();
		}
	}
	
	//初期化
	override protected void Initialize(){
		
		MenuObjectFont  town = GetMenuObjectFont("mtxt_placem_n");//現在地
		MenuObject bgText = GetMenuObject("mtxt_cmd_n_012");
		MenuObject windowBase = GetMenuObject("mtxt_cmd_n_013");
		MenuObjectFont  scoreCount = GetMenuObjectFont("mtxt_cmd_944");
		// The message window base takes the background text's rectangle and is then pinned to a
		// fixed height.
		windowBase.ReCreateMeshRect(bgText.rect);
		FbxObjSetY( windowBase, -141.8f );

		string [] coinKeys = new string [] {
			"trtxt_toas_R",//所有総資産
			"trtxt_tofu_R",
			"trtxt_alfu_R",//同盟資産
			"trtxt_refo_R",
		};
		for(int i = 0; i < coinKeys.Length; ++i) {
			MenuObject coinText = GetMenuObject("pic_coin_"+(i+1).ToString("000"));
			FbxObjSetX(coinText, 5f);

			MenuObjectFont objCost = GetMenuObjectFont( coinKeys[i] );
			// Each amount is placed so its left edge meets the right edge of its coin icon; with
			// the icon at x 5 and width 20, an amount 40 wide is centred at 35.
			FbxObjSetX(objCost, coinText.position.x + coinText.width * 0.5f +objCost.width*0.5f );
			objCost.SetBasePoint( BasePointType.LEFT );
		}
		string[] rankKeys = new string[]{
			"trtxt_tarank_R",//貿易ランク
			"mtxt_cmd_951",//位
			"trtxt_acnum_R",
			"mtxt_cmd_954",//社
		};
		for(int i = 0; i < rankKeys.Length; ++i) {
			FbxObjPlusX(rankKeys[i], -5f);
		}

		scoreCount.SetBasePoint(BasePointType.RIGHT);//右寄せにする

		MenuManager.TradeMenuBalloon( m_menuWindow );

		int prevLocationGroupId = GameCore.m_partyWork._tr_cnf[2];
		town.SetText( MenuManager.GetTradeTownIdName( prevLocationGroupId+1 ) );

		int tokusanmono = MenuManager.GetTownActiveTable().Length;
		MenuObjectFont scoreText = GetMenuObjectFont("mtxt_cmd_943");
		// In Japanese a suffix is added only for single-digit counts; language 1 and counts of ten
		// or more show the bare number.
		if(GameCore.m_userProfile.language == 1){
			//海外言語
			MenuListText.SetTokusyumoji( "T_SCORE", tokusanmono.ToString());
		} else{
			//日本語
			if (tokusanmono >= 10){
				MenuListText.SetTokusyumoji( "T_SCORE", tokusanmono.ToString());
			} else{
				MenuListText.SetTokusyumoji( "T_SCORE", tokusanmono.ToString() + "つ");
			}
		}
		// The T_SCORE token is filled in above, before message 1315 is applied.
		scoreText.SetMenuListMsgId(1315);
		int propertyCount = MenuManager.GetMyPropertyIdTable().Length;
		GetMenuObjectFont("trtxt_prope_R").SetText( propertyCount.ToString() );

		//キャラクター情報
		MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"),GetMenuObjectCharacter("chpic_n_002"));

		//会社名
		MenuObjectFont companyName = GetMenuObjectFont( "mtxt_n_001" );
		companyName.SetText( MenuManager.GetMyCompanyName() );

		MenuObjectFont playerRankText = GetMenuObjectFont("trtxt_tarank_R");//貿易ランク
		playerRankText.SetText( TradeManager.playerRanking.ToString() );

		MenuObjectFont myAssets = GetMenuObjectFont("trtxt_toas_R");//所有総資産
		myAssets.SetText( MenuManager.GetTradeMoneyText( TradeManager.pTotalAssets, false ) );

		MenuObjectFont allianceCompany = GetMenuObjectFont("trtxt_acnum_R");//同盟会社数
		MenuObjectFont allianceAssets = GetMenuObjectFont("trtxt_alfu_R");//同盟資産

		allianceCompany.SetText( MenuManager.GetTradeAlianceTable(true).Length.ToString() );
		allianceAssets.SetText( MenuManager.GetTradeMoneyText( MenuManager.GetTradeAlianceAssets(true), false ) );

		MenuObjectFont allianceRankText = GetMenuObjectFont("mtxt_cmd_n_011");
		allianceRankText.SetMenuListText(MenuSheetType.CMD, 955);

		MenuObjectFont tradRepText = GetMenuObjectFont("trtxt_refo_R");//収入見込み
		tradRepText.SetText( MenuManager.GetTradeMoneyText( MenuManager.GetForecastOfIncome(), false ) );

		GetMenuObject ("trtxt_ffnt_R").SetVisible (false);//非表示

		//海外言語
		if(GameCore.m_userProfile.language == 1){
			// For language 1 the rank number moves into the label object and the label text into
			// the number object, swapping their order on screen, and the pair is realigned.
			MenuObjectFont playerRankText01 = GetMenuObjectFont("mtxt_cmd_951");
			playerRankText01.SetBasePoint( BasePointType.RIGHT );
			playerRankText01.SetText( playerRankText.GetText() );
			playerRankText.SetMenuListText(MenuSheetType.CMD, 951);
			playerRankText.SetBasePoint( BasePointType.LEFT );
			FbxObjPlusX(playerRankText01, 41f );

			MenuObjectFont alianceName = GetMenuObjectFont("mtxt_cmd_954");
			alianceName.SetText( " "+alianceName.GetText() );

			MenuObjectFont sale = GetMenuObjectFont("mtxt_cmd_940");
			MenuObjectFont toPay = GetMenuObjectFont("trtxt_perio_R");
			// Same side-by-side placement as in the property list: the first label starts at the
			// second's old left edge and the second is then set against the first's new right
			// edge, which needs this order.
			FbxObjSetX(sale, toPay.position.x - toPay.width * 0.5f + sale.width * 0.5f);
			FbxObjSetX(toPay, sale.position.x + sale.width * 0.5f + toPay.width * 0.5f);
			sale.SetBasePoint(BasePointType.RIGHT);
			toPay.SetBasePoint(BasePointType.LEFT);
			sale.SetText(sale.GetText() + " ");
		}

		SoundManager.PlayBGM( GameCore.m_partyWork._field_music );

		windowInitialize();
		// State 1 here means the menu opened without the intro, so the cursor and its target are
		// hidden for CURSOR_NOT_VISIBLE_COUNT Update calls.
		if( m_proc == 1 ) {
				m_cursorNotVisibleCount = CURSOR_NOT_VISIBLE_COUNT;//カウントがゼロになったらカーソルを表示する
				m_cursorObj.SetCursorVisible( false, 0 );//カーソルとターゲットオブジェクトを非表示にする
				m_cursorObj.SetIsTargetObjVisible(false);
		}	
	}

	//更新
	override protected void Update(){
		
		//開始待ち
		if( m_proc == 0 ) {
			// Intro countdown; when it expires the window is rebuilt for state 1.
			if( --m_count < 0 ) {		
				m_proc = 1;
				m_count = 0;
				windowInitialize();
			}
			return;
		}

		// Shows the cursor again when the hidden count reaches zero; with a count of 1 that is the
		// first Update past the intro check.
		if(m_cursorNotVisibleCount > 0){
			if(--m_cursorNotVisibleCount == 0){
				m_cursorObj.SetCursorVisible(true,0);
				m_cursorObj.SetIsTargetObjVisible(true);
			}
		}

		// While a secretary message is up, input is ignored; after the countdown the previous
		// state returns and SetExplain replaces the message with that state's explanation.
		if( m_proc == 5 ) {
			if( --m_count < 0 ) {		
				m_proc = m_prevProc;
				m_count = 0;
				SetExplain();
			}
			return;
		}
		
		//入力
		string s = InputManager.get_button_name_touch_up(0);
		// Touch releases take priority over key input in the same frame.
		if( s.Length > 0 ) {
			switch( s ) {
				case "btn_left":
					Close();
					break;

				case "btn_center":
					Decision();
					break;

				case "btn_right":
					Cancel();
					break;

				default:
					// When CursorTouch returns true the touch confirms the command; otherwise the
					// selection changed and only the explanation is refreshed.
					if( CursorTouch( ref m_select[m_proc], m_currentTouchList, s )) {
						Decision();
					} else {
						SEselect();
						SetExplain();
					}
					break;
			}
		}else{ 
			int input = InputManager.GetMenuInput(false,0);
			if( input > 0 ) {
				switch( input ) {
					case (int)InputManager.KeyInput.BTN_B:
						Cancel();
						break;
					case (int)InputManager.KeyInput.LEFT_SHOULDER:
						Close();
						break;
					case (int)InputManager.KeyInput.BTN_A:
						Decision();
						break;
					default:
						int width = inputWidth[ m_proc ];//左右移動用
						//現在のカーソルの位置、キー入力情報、カーソルの移動できる幅、移動できるグループ内のメニューの合計数
						if( CursorInput( ref m_select[m_proc], input, width, m_currentTouchList.Length )) {
							SetSelectObject(m_currentTouchList[ m_select[m_proc] ], true, true);
							SEselect();
							SetExplain();
						}
						break;
				}
			}
		}
	}

//-------------------------------------------------------------------//
	// 決定
	private void Decision(){
		// State 1: choice 0 opens state 2 and choice 2 opens state 3; choice 1 goes to acquisition
		// only if the agent has acquirable properties, otherwise a buzzer sounds and a secretary
		// message puts the menu in state 5.
		if( m_proc == 1 ) {
			if( m_select[m_proc] == 0 ) {
				SEkettei2();
				m_proc = 2;
				windowInitialize();
			}
			else if( m_select[m_proc] == 1 ) {
				if( MenuManager.GetAgentIdAcquirePropaty( TradeManager.agent ).Length == 0 ) {
					SEbuzzer();
					SetSecretaryMessage( MenuListText.GetText( 13, 1313 ) );
				}else{
					SEkettei2();
					NextMenu( MENU_ID.TRADE_PROPERTYACQUISITION, false );
				}
			}
			else{
				SEkettei2();
				m_proc = 3;
				windowInitialize();
			}
		}
		else if( m_proc == 2 ) {
			bool ab = true;
			// Choices whose target list would be empty are refused with a buzzer; choices 2 and 5
			// always open their menu.
			if( m_select[m_proc] == 0 && MenuManager.GetMyPropertyIdTable().Length == 0) { ab = false; }
			if( m_select[m_proc] == 1 && MenuManager.GetTradeGroupIdTable().Length == 0) { ab = false; }
			if( m_select[m_proc] == 3 && MenuManager.GetTradeTacticsIdTable().Length == 0 ) { ab = false; }
			if( m_select[m_proc] == 4 && MenuManager.GetAllTradeItemTable( true ).Length == 0) { ab = false; }

			if( !ab ) {
				SEbuzzer();
				return;
			}
			SEkettei2();
			NextMenu( m_nextMenu2[m_select[m_proc]], false );
		} 
		else if( m_proc == 3 ) {
			if( m_select[m_proc] == 2 ) {
				SEkettei2();
				m_proc = 4;
				// The confirmation starts on choice 1, which returns to state 3, so confirming at
				// once does not end trading.
				m_select[4] = 1;
				windowInitialize();
			}
			else{
				// The alliance list needs at least one entry in either alliance table.
				if( m_select[m_proc] == 0 && MenuManager.GetTradeAlianceTable( true ).Length == 0 && MenuManager.GetTradeAlianceTable( false ).Length == 0) {
					SEbuzzer();
					return;
				}
				
				NextMenu( m_nextMenu3[m_select[m_proc]], false );
				SEkettei2();
			}
		}
		else if( m_proc == 4 ) {
			SEcancel();
			// Choice 0 sets the ftraderesult script flag and leaves the menu; choice 1 returns to
			// state 3. Both play the cancel sound first.
			if( m_select[m_proc] == 0 ) {
				GameCore.m_scriptDrive.SetNamedFlag("ftraderesult",15);
				m_menuManager.MenuExit( true );
			}
			if ( m_select[m_proc] == 1) {
				m_proc = 3;
				windowInitialize();
			}
		}
	}
	
	// キャンセル処理
	private void Cancel(){
		// State 1 exits the menu. Backing out of states 2 and 3 resets their cursor to the first
		// item, while leaving state 4 keeps state 3's cursor on its end command. States 0 and 5
		// have no branch.
		if( m_proc == 1 ) {
			SEcancel();
			m_menuManager.MenuExit( true );
		}
		else if( m_proc == 2 ) {
			SEcancel();
			m_proc = 1;
			m_select[2] = 0;
			windowInitialize();
		}
		else if( m_proc == 3 ) {
			SEcancel();
			m_proc = 1;
			m_select[3] = 0;
			windowInitialize();
		}
		else if( m_proc == 4 ) {
			SEcancel();
			m_proc = 3;
			windowInitialize();
		}
	}
	
	// 閉じる
	private void Close(){
		// Close only acts in states 2 and 3, which are the states that set up the close button.
		if( m_proc == 2 || m_proc == 3) {
			SEclose();
			m_menuManager.MenuExit( true );
		}
	}
	
	//ウインドウ状態初期化
	private void windowInitialize(){
		
		// All command texts are hidden first so only the new state's set stays visible.
		for( int i = 0; i < touchNameTable.Length; i++ ) {
			GetMenuObject( touchNameTable[i] ).SetVisible( false );
		}
		//ターゲットオブジェクトのレイヤー番号
		SetTouchLayer( touchLayer[m_proc] );
		// mof has one entry per current touch name; the label writes below index up to 5 in state
		// 2 and up to 2 in states 1 and 3.
		MenuObjectFont[] mof = new MenuObjectFont[m_currentTouchList.Length];
		
		//配列分繰り返し
		for( int i = 0; i < mof.Length; i++ ){

			mof[i] = GetMenuObjectFont( m_currentTouchList[i] );
			mof[i].SetVisible(true);	//可視メニューに表示

		}
		if( m_currentTouchList.Length > 0 ) {
			// Requires m_select[m_proc] to be below m_currentTouchList.Length for the current layer.
			SetSelectObject( m_currentTouchList[ m_select[m_proc] ], true, true );
		}

		//開始待ち
		if( m_proc == 0 ) {
			// The intro has an empty touch list, so the three basic commands are fetched by name
			// to show them while the countdown runs.
			SetTouchLayer( 0 );
			mof = new MenuObjectFont[]{
				GetMenuObjectFont( "mtxt_cmd_n_001" ),
				GetMenuObjectFont( "mtxt_cmd_n_002" ),
				GetMenuObjectFont( "mtxt_cmd_n_003" )
			};

			for( int i = 0; i < 3; i++ ) {
				mof[i].SetVisible( true );
			}

			mof[0].SetMenuListMsgId(960);
			mof[1].SetMenuListMsgId(961);
			mof[2].SetMenuListMsgId(962);

			// Starts the intro countdown that Update reads.
			m_count = 30;
			MenuObjectFont messageWindow = GetMenuObjectFont("mtxt_cmd_n_013");
			// The intro text depends on the trade progress value stored by the constructor: 1 and
			// 3 have their own messages, anything else the default.
			int taskNum = GameCore.m_partyWork._tr_cnf[0];

			//任務状態に応じた説明欄
			if( taskNum == 1 ) {

				messageWindow.SetMenuListMsgId(1055);

			} else if( taskNum == 3 ) {				
				messageWindow.SetMenuListMsgId(1056);
			} else {
					messageWindow.SetMenuListMsgId(1057);
			}

			// No buttons during the intro, since Update ignores input until it ends.
			SetMenuButton( MenuButton.BUTTON_TYPE.NONE,MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, true );
		
		}
		//基本コマンド
		else if( m_proc == 1 ){ 
			SetExplain();

			mof[0].SetMenuListMsgId(960);
			mof[1].SetMenuListMsgId(961);
			mof[2].SetMenuListMsgId(962);
			SetMenuButton( MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true );
		}
		//保有物件と売買
		else if( m_proc == 2 ) {
			SetExplain();

			// Labels are set in the order 965, 966, 968, 967, 970, 969; SetExplain uses each
			// label's id plus 100 for the same index.
			mof[0].SetMenuListMsgId(965);
			mof[1].SetMenuListMsgId(966);
			mof[2].SetMenuListMsgId(968);
			mof[3].SetMenuListMsgId(967);
			mof[4].SetMenuListMsgId(970);
			mof[5].SetMenuListMsgId(969);

			SetMenuButton( MenuButton.BUTTON_TYPE.CLOSE,MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true );
			
		}
		//同盟・秘書・終了
		else if( m_proc == 3 ) {
			SetExplain();
			mof[0].SetMenuListMsgId(1025);
			mof[1].SetMenuListMsgId(1026);
			mof[2].SetMenuListMsgId(1027);

			SetMenuButton( MenuButton.BUTTON_TYPE.CLOSE,MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true );
		} 
		//終了確認
		else if( m_proc == 4 ) {

			// The confirmation puts its question in the message window; the two choices are the
			// touch names of layer 3.
			MenuObjectFont messageWindow = GetMenuObjectFont("mtxt_cmd_n_013");
			messageWindow.SetMenuListMsgId(1041);

				SetMenuButton( MenuButton.BUTTON_TYPE.NONE,MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, true );

		}
	}

	//解説欄
	private void  SetExplain(){
		// Only states 1 to 3 have explanations; in other states the window keeps its current text.
		MenuObjectFont windowText = GetMenuObjectFont("mtxt_cmd_n_013");//本文ウィンドウ

		//基本コマンド
		if( m_proc == 1 ) {

				if( m_select[m_proc] == 0) {
					windowText.SetMenuListMsgId(1060);
				}
				if( m_select[m_proc] == 1) {
					windowText.SetMenuListMsgId(1061);
				}
				if( m_select[m_proc] == 2) {
					windowText.SetMenuListMsgId(1062);
				}
		}
		//保有物件と売買
		if( m_proc == 2 ) {
			if( m_select[m_proc] == 0 ){
				windowText.SetMenuListMsgId(1065);
			}
			if( m_select[m_proc] == 1 ){
				windowText.SetMenuListMsgId(1066);
			}
			if( m_select[m_proc] == 2 ){
				windowText.SetMenuListMsgId(1068);
			}
			if( m_select[m_proc] == 3 ){
				windowText.SetMenuListMsgId(1067);
			}
			if( m_select[m_proc] == 4 ){
				// The NUM_OF_KINDS token is filled with the number of trade items before message
				// 1070 is applied.
				MenuListText.SetTokusyumoji( "NUM_OF_KINDS", MenuManager.GetAllTradeItemTable(true).Length.ToString());//○種類
				windowText.SetMenuListMsgId(1070);
			}
			if( m_select[m_proc] == 5 ){
				windowText.SetMenuListMsgId(1069);
			}
		}
		//同盟・秘書・終了
		if( m_proc == 3 ) {
			if( m_select[m_proc] == 0 ){
				windowText.SetMenuListMsgId(1075);
			}
			if( m_select[m_proc] == 1 ){
				windowText.SetMenuListMsgId(1076);
			}
			if( m_select[m_proc] == 2 ){
				windowText.SetMenuListMsgId(1077);
			}
		}
	}
	
	//秘書メッセージ表示
	private void SetSecretaryMessage(string str ){
		// Shows str for 30 frames: the current state is saved in m_prevProc and Update stays in
		// state 5 until the countdown ends.
		MenuObjectFont windowText = GetMenuObjectFont( "mtxt_cmd_n_013" );
		m_count = 30;
		m_prevProc = m_proc;
		m_proc = 5;
		windowText.SetText( str );
	}
}
