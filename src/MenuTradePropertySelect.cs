/*
 * Shows the player's owned properties five to a page and lets one be picked for the property menu.
 * m_select is the absolute index into m_propertyTable, while m_cursor (row 0 to 4) and m_page
 * split it, and every path that moves the selection rebuilds m_select as m_cursor + m_page *
 * LIST_SIZE. SetPage redraws the five rows for the current page and SetWindow redraws the detail
 * panel for m_select, so SetPage is only needed when the page changes. SetSelect can be called
 * before Initialize, which turns the stored index back into page and row.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuTradePropertySelect : MenuBase {

	/// <summary>
	/// Rows per page; the row object names numbered 001 to 005 and all page arithmetic assume five.
	/// </summary>
	const int LIST_SIZE = 5;
	int m_cursor;
	int m_select;
	int m_page;
	int m_pageMax;
	//所有物件
	int [] m_propertyTable;

	//コンストラクタ
	public MenuTradePropertySelect(MENU_ID type) : base(type){
		m_menuWindowName = "trademenu01030201";

		m_currentTouchList = new string[]{
			"mtxt_trdar_001",
			"mtxt_trdar_002",
			"mtxt_trdar_003",
			"mtxt_trdar_004",
			"mtxt_trdar_005",
		};

		m_propertyTable = MenuManager.GetMyPropertyIdTable();

		m_cursor = 0;
		m_select = 0;
		m_page = 0;
		// Highest zero-based page index: 12 properties give (12-1)/5 = 2, so pages 0 to 2 and 3 is
		// shown as the page count. Five properties, or an empty table (C# integer division
		// truncates -1/5 to 0), give 0.
		m_pageMax = (m_propertyTable.Length-1)/LIST_SIZE;
	}

	//初期化
	override protected void Initialize(){

		string [] coinKeys = new string [] {"trtxt_refo_001_R","trtxt_refo_002_R","trtxt_refo_003_R","trtxt_refo_004_R","trtxt_refo_005_R","trtxt_proac_R"
		};
		for(int i = 0; i < coinKeys.Length; ++i) {
			MenuObject coinText = GetMenuObject("pic_coin_"+(i+1).ToString("000"));
			MenuObjectFont objCost = GetMenuObjectFont( coinKeys[i] );
			// Puts the coin icon's left edge where the amount's left edge was, then moves the
			// amount right by the icon width; text at x 100, width 60, icon width 20 puts the icon
			// at 100-30+10 = 80 and the text centre at 120.
			FbxObjSetX(coinText, objCost.position.x - objCost.width * 0.5f + coinText.width*0.5f );
			FbxObjSetX(objCost, objCost.position.x + coinText.width );
			objCost.SetBasePoint( BasePointType.LEFT );
		}
		for(int i = 0; i < LIST_SIZE; i++) {
			// Shifts only the five row amounts and icons; the sixth pair, the fund total, is moved
			// by the language branch further down.
			FbxObjPlusX("pic_coin_"+(i+1).ToString("000"), -46.721f);
			FbxObjPlusX("trtxt_refo_"+(i+1).ToString("000")+"_R", -46.721f);
		}


		MenuManager.TradeMenuBalloon( m_menuWindow );
		
		GetMenuObjectFont("sttxt_page_R").SetColor(7);
		MenuObjectFont pageMax = GetMenuObjectFont( "sttxt_pagex_R" );
		pageMax.SetColor(7);
		pageMax.SetStatusOptionId(m_pageMax+1);
		 
		MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"),GetMenuObjectCharacter("chpic_n_002"));
		 
		//位置合わせ
		m_cursor = m_select % LIST_SIZE;
		// Together with the line above, turns the absolute selection into row and page; m_select 7
		// gives row 2 on page 1.
		m_page = m_select / LIST_SIZE;

		//資産一覧
		GetMenuObjectFont("mtxt_n_001").SetMenuListText(MenuSheetType.CMD, 965);

		//初期化出力
		SetPage();
		// SetWindow reads m_propertyTable[m_select], so it relies on m_select being a valid index.
		SetWindow();

		//カーソル移動間隔
		m_menuManager.SetCursorSpace( 78f, 0);

		if( m_pageMax == 0) {
			// ページ送り
			GetMenuObject("btn_L_btn").SetVisible(false);
			GetMenuObject("btn_R_btn").SetVisible(false);
		}

		// Highlights the row under the cursor only when there is at least one property to point
		// at.
		if( m_propertyTable.Length > 0 ) {
			SetSelectObject(m_currentTouchList[m_cursor], true, true);
		}

//海外言語の場合
		if( GameCore.m_userProfile.language == 1 ) {
			MenuObjectFont hoy = GetMenuObjectFont( "mtxt_cmd_940" );
			MenuObjectFont togained = GetMenuObjectFont( "trtxt_perio_R" );
			// For language 1 the first label is moved so its left edge lands at the second label's
			// old left edge, then the second is placed against the first one's right edge; the
			// first is right-aligned and padded with a space to keep a gap.
			FbxObjSetX( hoy, togained.position.x - togained.width * 0.5f + hoy.width*0.5f );
			FbxObjSetX( togained, hoy.position.x+hoy.width*0.5f+togained.width*0.5f );
			hoy.SetBasePoint( BasePointType.RIGHT );//配置を右寄せ
			togained.SetBasePoint( BasePointType.LEFT );//配置を左寄せ
			hoy.SetText( hoy.GetText()+" " );//hoyにスペースを入れる
		}else{
			// Otherwise the fund total icon and amount are nudged left by a fixed amount instead.
			FbxObjPlusX("pic_coin_006", -30f);
			FbxObjPlusX("trtxt_proac_R", -30f);
		}

		SetMenuButton( MenuButton.BUTTON_TYPE.CLOSE,MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true );
	}

	//更新
	override protected void Update(){
		//入力
		string s = InputManager.get_button_name_touch_up(0);
		// Touch releases take priority; key input is only read on frames with no touch.
		if( s.Length > 0 ) {
			switch( s ) {
				//左ボタン
				case "btn_L_btn":
					BtnL();
					break;
				//右ボタン
				case "btn_R_btn":
					BtnR();
					break;

				case "btn_left":
					Close();
					break;
				case "btn_center":
					Decision();
					break;
				case "btn_right":
					Cancel();
					break;
				
				//タッチを押したとき
				default:
					// When CursorTouch returns true the touch confirms the row; otherwise only the
					// selection moved, so m_select and the detail panel are refreshed without
					// redrawing the page.
					if( CursorTouch( ref m_cursor, m_currentTouchList, s ) ) {
						Decision();
					} else {
						m_select = m_cursor + m_page * LIST_SIZE;
						SetWindow();
						SEselect();
					}
					break;
			}
		}
		else{
			int input = InputManager.GetMenuInput(false,0);
			if( input > 0 ) {
				switch( input ) {
					//左ボタン
					case (int)InputManager.KeyInput.LEFT_SHOULDER:
						Close();
						break;
					case (int)InputManager.KeyInput.BTN_B:
						Cancel();
						break;
					case (int)InputManager.KeyInput.BTN_A:
						Decision();
						break;
					default:
						CursorInput(input);
						break;
				}
			}
		}
	}

	//カーソルの移動や、ウインドウの更新
	private void CursorInput( int input ){
		int prevPage = m_page;//前のページ情報を記憶しておく
		// CursorInputPage moves row and page together within m_propertyTable.Length items and
		// returns true only when something changed; the saved page is compared afterwards so the
		// rows are redrawn only on a page change.
		if( CursorInputPage( ref m_cursor, ref m_page, input, LIST_SIZE, m_propertyTable.Length, 1, 0) ) {
			SEselect();
			m_select = m_cursor + m_page * LIST_SIZE;
			SetSelectObject( m_currentTouchList[ m_cursor ], true, true );
			SetWindow();
			//ページ情報を変更した場合は情報を更新する
			if( prevPage != m_page ) {
				SetPage();
			}
		}
	} 

	//ページ表示の更新
	private void SetPage(){
		//ページ x/x
		GetMenuObjectFont("sttxt_page_R").SetStatusOptionId(m_page+1);

		for( int i = 0; i < LIST_SIZE; i++ ){

			// Absolute index for row i; on page 2, row 3 is item 13.
			int index = i + m_page * LIST_SIZE;
			MenuObjectFont propertyText = GetMenuObjectFont("mtxt_trdar_" + (i+1).ToString("000"));//物件名
			MenuObjectFont yenText = GetMenuObjectFont("trtxt_refo_" + (i+1).ToString("000") + "_R");//円
			MenuObjectTexture coinFrame = GetMenuObjectTexture( "pic_coin_" + (i+1).ToString("000") );//お金表示ウィンドウ枠
			// Stars are fetched highest first: row i uses pic_star_(4i+4) down to pic_star_(4i+1),
			// so row 1 uses 008, 007, 006, 005.
			MenuObjectTexture[] starFrame = new MenuObjectTexture[] {//★
				GetMenuObjectTexture( "pic_star_"+((i*4)+3+1).ToString("000") ),
				GetMenuObjectTexture( "pic_star_"+((i*4)+2+1).ToString("000") ),
				GetMenuObjectTexture( "pic_star_"+((i*4)+1+1).ToString("000") ),
				GetMenuObjectTexture( "pic_star_"+((i*4)+1).ToString("000") )
			};

			if( index < m_propertyTable.Length ) {
				int id = m_propertyTable[index];
				propertyText.SetMenuListMsgId(id + 1);//物件名

				//物件の収入見込み
				long costText = TradeManager.GetPropertyIncomeAnticipate( id );
				yenText.SetText( MenuManager.GetTradeMoneyText( costText, false ) );

				//可視
				propertyText.SetVisible( true );
				propertyText.SetEnableTouch( true );
				yenText.SetVisible( true );
				coinFrame.SetVisible( true );
			
				//物件の所属グループ数
				int star = MenuManager.GetPropartyBelongGroupTable( m_propertyTable[index] ).Length;
				for( int j = 0; j < starFrame.Length; j++ ) {
					starFrame[j].SetVisible( j<star );
				}

			} else {
				// Rows past the end of the table are hidden and made untouchable so a touch cannot
				// select a missing property.
				propertyText.SetVisible( false );
				propertyText.SetEnableTouch( false );
				yenText.SetVisible( false );
				coinFrame.SetVisible(false);

				for( int j = 0; j < starFrame.Length; j++ ) {
					starFrame[j].SetVisible( false );
				}
			}
		}
	}
	
	//ウインドウの更新
	private void SetWindow(){
		int propertyId = m_propertyTable[m_select];

		long fundText = TradeManager.GetPropertyFundAnticipate( propertyId );
		
		MenuObjectFont pictureBox = GetMenuObjectFont("mtxt_placem_n");//所有物件等の下の部分
		MenuObjectFont tofundText = GetMenuObjectFont("trtxt_proac_R");
		MenuObjectCharacter secretaryFace = GetMenuObjectCharacter("chpic_n_002");
		
		pictureBox.SetText( MenuManager.GetPropertyPlace( propertyId ) );
		
		tofundText.SetText( MenuManager.GetTradeMoneyText( fundText, false ) );
		
		// propertyRace is shifted down by one to get the character id for the secretary portrait.
		secretaryFace.SetCharacterId( TradeData.property[ propertyId ].propertyRace - 1, false );
	}
	
	private void BtnL(){
		// The arrow buttons pass fixed input codes into CursorInput so they page through the same
		// logic as key input.
		CursorInput(512);
	}
	private void BtnR(){
		CursorInput(256);
	}
	//決定
	private void Decision(){
		// Confirms only when the selection points inside the table.
		if( m_select < m_propertyTable.Length ) {
			SEkettei2();
			NextMenu( MENU_ID.TRADE_PROPERTY, false );
		}
	}

	//キャンセル
	private void Cancel(){

		SEcancel();

		//前の画面を呼び出す
		PrevMenu( MENU_ID.NONE );
	}

	//閉じる
	private void Close(){
		 
		SEclose();

		m_menuManager.MenuExit( true );
	}

	/// <summary>
	/// Lets the caller read and restore the absolute selection; row and page are derived from it
	/// only in Initialize.
	/// </summary>
	public int GetSelect(){
		return m_select;
	} 
 
	public void SetSelect(int select){
		m_select = select;
	}
}
