/*
 * Shows a confirmation window for buying or sealing one art for one party member, and uses a
 * single window layout for both. The constructor takes the party member and the art list or art
 * menu this window was opened from. Initialize fills the window and chooses between the buy, seal
 * and full-list layouts. While m_proc is 0, Update reads input. Once m_proc is 1, Update counts
 * m_buySellPrevCount down and then steps back. Decision applies the purchase or seal through
 * MenuManager and sets m_proc to 1, so every finished action ends with that timed return.
 */
using UnityEngine;
using System;

public class MenuShopArtCheck : MenuBase
{
    /// <summary>
    /// Number of art slots a member's list shows. Initialize also treats a list with exactly this
    /// many arts as full.
    /// </summary>
    const int	LIST_NUM = 8;

	private int		m_partyIdx;
	private int		m_select;
	private int		m_selectArtId;
	private int		m_price;
	/// <summary>
	/// 0 while the window takes input. 1 once a result or warning is shown, after which Update only
	/// counts down to PrevMenu.
	/// </summary>
	private int		m_proc;
	/// <summary>
	/// Number of Update calls left before the automatic PrevMenu, set in Initialize.
	/// </summary>
	private int		m_buySellPrevCount;
	/// <summary>
	/// The constructor sets only one of these two, depending on the menu type. Initialize reads the
	/// chosen art id from whichever one applies.
	/// </summary>
	private MenuShopArtList	m_prevMenuBuy;
	private MenuArt			m_prevMenuSeal;
	/// <summary>
	/// Set when GetPartyTohurtArtsTypeId returns a positive type for the chosen art. At the end of
	/// Initialize it selects the layout with the EXIT button.
	/// </summary>
	private bool	m_isExit;

	public MenuShopArtCheck( MENU_ID type ) : base( type ){
		m_menuWindowName = "shopmenu020204";

		m_currentTouchList = new string[]{
			"mtxt_cmd_022",
			"mtxt_cmd_170",
		};

		// m_partyIdx is the selection of the MenuSub returned by GetFindPrevMenu and stays fixed
		// for the life of this window.
		m_partyIdx = GetFindPrevMenu<MenuSub>( 1 ).GetSelect();

		// Both buy types read from a MenuShopArtList. Every other type is handled as sealing and
		// reads from a MenuArt.
		if( type == MENU_ID.SHOP_ART_BUY_CHECK || type == MENU_ID.STRONG_ART_BUY_CHECK ){
			m_prevMenuBuy = GetFindPrevMenu<MenuShopArtList>( 1 );
		}else{
			m_prevMenuSeal = GetFindPrevMenu<MenuArt>( 1 );
		}

		// Cursor starts on the second entry of m_currentTouchList, the cancel choice, so an accidental confirm
		// does not buy or seal.
		m_select = 1;
	}

	override protected void Initialize(){
		//クリアしていない技を選択したときのフラグ
		m_isExit = false;

		//花丸位置調整
		var mBaseFont0 = GetMenuObjectFont( "sttxt_crown_001_R" );
		var mObjCoin = GetMenuObject( "pic_coin" );
		
		mBaseFont0.SetBasePoint( BasePointType.LEFT );
		
		// Places the coin so its left edge lines up with the font's left edge, then moves the font
		// to just right of the coin at the font's own height. For example, font x 100 and width 40
		// with coin width 20 give coin x = 100 - 20 + 10 = 90 and font x = 90 + 20 + 10 = 120.
		// pos1 also carries the coin's z over to the font.
		var pos1 = mObjCoin.position;
		pos1.x = mBaseFont0.position.x - mBaseFont0.width / 2 + mObjCoin.width / 2;
		mObjCoin.position = pos1;
		
		pos1.y = mBaseFont0.position.y;
		pos1.x += ( mBaseFont0.width / 2 ) + ( mObjCoin.width / 2 );
		mBaseFont0.position = pos1;

		if( m_type == MENU_ID.SHOP_ART_BUY_CHECK ){
			m_menuManager.SetSign( "pic_n_010", MenuSign.SIGN_ID.BUY, MenuSign.Point.NO_CANGE );
		}else{
			m_menuManager.SetSign( "pic_n_010", MenuSign.SIGN_ID.SEAL, MenuSign.Point.NO_CANGE );
		}

		int	partyCharaId = MenuManager.GetPartyCharaId( m_partyIdx );

		//前のウィンドウと同じメンバーリスト
		MenuObjectFont mString		= GetMenuObjectFont( "mtxt_n_001" );//解説文
		MenuObjectFont mCursor 	= GetMenuObjectFont( "mtxt_cmd_n" );
		MenuObjectTexture mTecImage = GetMenuObjectTexture( "pic_n_009" );//技きりふだ
		MenuObjectFont mName		= GetMenuObjectFont( "mtxt_mgcp_009" );//技名
		MenuObjectFont mLevel		= GetMenuObjectFont( "mtxt_cmd_532" );//LV
		MenuObjectFont mCost		= GetMenuObjectFont( "sttxt_cost_R" );//コスト
		MenuObjectFont mHaving	= GetMenuObjectFont( "sttxt_crown_002_R" );//所持金
		MenuObjectFont mConsume	= GetMenuObjectFont( "mtxt_cmd_051" );//消費技
		MenuObjectFont mSelect1	= GetMenuObjectFont( "mtxt_cmd_022" );//決定
		MenuObjectFont mSelect2	= GetMenuObjectFont( "mtxt_cmd_170" );//キャンセル

		//技リスト部分
		for( int i = 0 ; i < LIST_NUM + 1 ; i++ ){
			MenuObjectFont	mTmp = GetMenuObjectFont( "mtxt_mgcp_" + ( i + 1 ).ToString( "000" ) );
			var pos = mTmp.position;
			pos.x += 27;
			mTmp.position = pos;

		}

		//パーティ部分
		SetCharaIconAndName( m_partyIdx, 1 );
		MenuObjectFont mCharaSword = GetMenuObjectFont( "sttxt_jutsux_R" );
		MenuObjectFont mCharaArts = GetMenuObjectFont( "sttxt_jutsu_R" );

		mCharaSword.SetStatusOptionId( partyCharaId );
		mCharaArts.SetStatusOptionId( partyCharaId );

		SetArts();

		// While m_proc is 1, Update subtracts one per call and calls PrevMenu once the count drops
		// below zero. Starting from 15, that takes 16 calls.
		m_buySellPrevCount = 15;

		//どちらもWindowを使い回すから、最初に条件つけるのが重要
		//購入時
		if( m_type == MENU_ID.SHOP_ART_BUY_CHECK || m_type == MENU_ID.STRONG_ART_BUY_CHECK ){
			m_selectArtId = m_prevMenuBuy.GetSelectArtsId();

			//技リスト満杯&&まだ持っていない技を買おうとしていた
			if( MenuManager.GetPartyArtsNum(m_partyIdx) == LIST_NUM && MenuManager.GetPartyTohurtArtsTypeId(m_partyIdx, m_selectArtId) == 0 ){
			    //技リスト満杯を表示
				mString.SetColor( (int)( MenuObjectFont.COLOR.ORANGE ) );
				mString.SetMenuListText( MenuSheetType.CMD, 594 );

				//以下全部非表示
				mTecImage.SetVisible( false );
				mName.SetText( string.Empty );
				mLevel.SetText( string.Empty );
				mCost.SetText( string.Empty );
				mHaving.SetText( string.Empty );
				mConsume.SetText( string.Empty );
				mCursor.SetText( string.Empty );
				//こんなとこに置く必要ないというか実際はリストにあるんだが消しておく
				mSelect1.SetText( string.Empty );
				mSelect2.SetText( string.Empty );

				SetCharaIconAndName( m_partyIdx, 1 );
				mCharaSword = GetMenuObjectFont( "sttxt_jutsux_R" );
				mCharaArts = GetMenuObjectFont( "sttxt_jutsu_R" );

				mCharaSword.SetStatusOptionId( partyCharaId );
				mCharaArts.SetStatusOptionId( partyCharaId );

				SetArts();
				
				// m_proc 1 with all buttons set to NONE means no input is read. The window just
				// shows the warning and returns after the countdown.
				m_proc = 1;
				SetMenuButton( MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, true );

				return;
			}

			// For STRONG_ART_BUY_CHECK, m_price is never assigned, so it keeps its default of 0.
			// Decision then compares 0 with the party's money.
			if( m_type == MENU_ID.STRONG_ART_BUY_CHECK ){
				mHaving.SetText( string.Empty );
				mConsume.SetText( string.Empty );
			}else{
				m_price = m_prevMenuBuy.GetSelectPrice();
				mHaving.SetText( m_price.ToString() );
				SetMenuButton( MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, true );
			}
			//Tohurt arts
			int nTohurtArtsType = MenuManager.GetPartyTohurtArtsTypeId( m_partyIdx, m_selectArtId );
			if( nTohurtArtsType > 0 ){
				mCursor.SetVisible( false );
				// Builds the message by putting the art type's own text in place of {SPELL_KIND}
				// in text 830 of sheet 13.
				string slevel2 = MenuListText.GetText( 13, 830, -1 );
				string slevel3 = MenuListText.GetText( 13, MenuManager.GetArtsTypeMsgId( nTohurtArtsType ), -1 );
				slevel2 = slevel2.Replace("{SPELL_KIND}", slevel3);
				mString.SetText( slevel2 );
				mString.SetColor( (int)( MenuObjectFont.COLOR.ORANGE ) );
				m_isExit = true;
			}else{
				mString.SetText( MenuManager.GetTecArtsExplain( m_selectArtId ) );
				mCursor.SetMenuListText( MenuSheetType.CMD, 808 );
			}
		}else{
			// Seal path. The price is hidden because Decision does not touch money when sealing,
			// and the art id comes from the art menu's selection.
			m_selectArtId = m_prevMenuSeal.GetSelectArtsId();
			mHaving.SetVisible( false );
			mCursor.SetMenuListText( MenuSheetType.CMD, 832 );
		}

		DataStruct.Skill.skill_player	skillData = DataTable.skill_player_table[ m_selectArtId ];
		// Art ids are shifted up by one when indexing the list text, the same offset SetArts uses.
		mName.SetMenuListText( MenuSheetType.MAGIC_PC, m_selectArtId + 1 );
		mTecImage.ChangeTexture( MenuManager.GetTecArtsIconPath( m_selectArtId ), false );
		mCost.SetText( MenuManager.GetArtsCostText( m_selectArtId ) );

		m_proc = 0;
		// Puts the cursor on m_currentTouchList[m_select], which the constructor set to the cancel
		// entry.
		SetSelectObject( m_currentTouchList[ m_select ], true, true );

	    if (GameCore.m_userProfile.language == 1)
		{
			mConsume.SetText( " "+mConsume.GetText() );
		}

		// With m_isExit set, the left button itself shows EXIT. Otherwise the left button stays
		// NONE and only a left EXIT guide is created.
		if( m_isExit ){
			SetMenuButton( MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true );
		}else{
			SetMenuButton( MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true );
			m_menuGuide.CreateGuide( MenuButton.BUTTON_ID.LEFT, MenuButton.BUTTON_TYPE.EXIT );
		}

	}

	override protected void Update(){
		// Input is handled only while m_proc is 0. A touch release takes priority, and key input
		// is read only when no button name came back.
		if(m_proc == 0){
			String name = InputManager.get_button_name_touch_up(0);
		    if ((uint)name.Length > 0)
		    {
				switch( name ){
		            //キャンセル
		            case "btn_right":
		            	Cancel();
		            	break;
					//装備変更
					case "btn_left":
						Exit();
						break;
		            default   :
			            // A true result from CursorTouch counts as confirming the touched entry.
			            // Otherwise only the cursor sound plays.
			            if (CursorTouch(ref m_select, m_currentTouchList, name))
			            {
							Decision();	//	決定
			            }
						else
						{
			               SEselect();		//	カーソル移動
			            }
		            	break;
		        }
		    }
			else
			{
				var key = InputManager.GetMenuInput( false, 0 );
			    if (key > 0)
			    {
					switch (key)
					{
						//装備変更
						case (int)E_KEY.L2:
							Exit();
							break;

						//キャンセル
						case (int)E_KEY.L1:
							Cancel();
						break;

						//決定
						case (int)E_KEY.R1:
							Decision();	//	決定
						break;
						default   :
				            //入力方法変数変化チェック
				           if (CursorInput(ref m_select, key, m_currentTouchList.Length, m_currentTouchList.Length, null))
				            {
				               SetSelectObject(m_currentTouchList[m_select], true, true);
				               SEselect();		//	カーソル移動
				            }
						break;
					}
			    }
			}
		}else{
			m_buySellPrevCount -= 1;
			if( m_buySellPrevCount < 0 ){
				PrevMenu();
			}
		}
	}

	/// <summary>
	/// Refreshes the eight list slots from the member's current art table. Slot i shows the name
	/// and icon of table entry i, and slots past the end of the table are hidden, so an empty table
	/// hides all eight.
	/// </summary>
	void SetArts(){
		int[]	partyArtsTable = MenuManager.GetPartyCharaArtsTable( m_partyIdx );
		for( int i = 0 ; i < LIST_NUM ; i++ ){
			MenuObjectTexture	mTecIcon = GetMenuObjectTexture( "pic_n_" + ( i + 1 ).ToString( "000" ) );
			MenuObjectFont	mTecName = GetMenuObjectFont( "mtxt_mgcp_" + ( i + 1 ).ToString( "000" ) );

			if( i < partyArtsTable.Length ){
				mTecName.SetMenuListMsgId( partyArtsTable[ i ] + 1 );
				mTecIcon.ChangeTexture( MenuManager.GetTecArtsIconPath( partyArtsTable[ i ] ), false );
				mTecIcon.SetVisible( true );
				mTecName.SetVisible( true );
			}else{
				mTecIcon.SetVisible( false );
				mTecName.SetVisible( false );
			}
		}

	}

	/// <summary>
	/// Only index 0, the confirm entry, acts here. Index 1 behaves exactly like Cancel.
	/// </summary>
	void Decision(){
		if( m_select == 0 ){

			//不必要なオブジェクトを消す
			MenuObject mFrame = GetMenuObject( "pic_n_009" );
			MenuObjectFont mName = GetMenuObjectFont( "mtxt_mgcp_009" );
			MenuObjectFont mLevel = GetMenuObjectFont( "mtxt_cmd_532" );
			MenuObjectFont mCost = GetMenuObjectFont( "sttxt_cost_R" );
			MenuObjectFont mHaving = GetMenuObjectFont( "sttxt_crown_002_R" );
			MenuObjectFont mConsume = GetMenuObjectFont( "mtxt_cmd_051" );
			MenuObjectFont mExplain = GetMenuObjectFont( "mtxt_n_001" );
			MenuObjectFont mPoint = GetMenuObjectFont( "mtxt_cmd_n" );
			MenuObjectFont mCtrlExplain1 = GetMenuObjectFont( "mtxt_cmd_022" );
			MenuObjectFont mCtrlExplain2 = GetMenuObjectFont( "mtxt_cmd_170" );

			// The order matters. The path for too little money hides only from index 6 on
			// (explanation, point text and both control texts). That leaves the frame, name,
			// level, cost, price and consume text visible.
			MenuObject[] mObjectArray = new MenuObject[]{
				mFrame,
				mName,
				mLevel,
				mCost,
				mHaving,
				mConsume,
				mExplain,
				mPoint,
				mCtrlExplain1,
				mCtrlExplain2,
			};

			//ショップへのコメント
			MenuObjectFont	mComment = GetMenuObjectFont( "mtxt_n_002" );
			
			mComment.SetVisible( true );
			mComment.SetColor( (int)MenuObjectFont.COLOR.ORANGE );

			//購入の場合
			if( m_type == MENU_ID.SHOP_ART_BUY_CHECK || m_type == MENU_ID.STRONG_ART_BUY_CHECK ){
				SetMenuButton( MenuButton.BUTTON_ID.RIGHT, MenuButton.BUTTON_TYPE.NONE );
				//お金
				if( m_price <= GameCore.m_partyWork._party_money ){
					mComment.SetMenuListText( MenuSheetType.CMD, 840 );
					for( int i = 0 ; i < mObjectArray.Length ; i++ ){
						mObjectArray[i].SetVisible( false );
					}
					SEkettei1();
					MenuManager.ReduceMoney( m_price );
					MenuManager.PartyTolearnArts( m_partyIdx, m_selectArtId );
					SetArts();
				}else{
					//トランペットいれなくてok
					for( int i = 6 ; i < mObjectArray.Length ; i++ ){
						mObjectArray[i].SetVisible( false );
					}
					SEbuzzer();
					mComment.SetMenuListText( MenuSheetType.CMD, 841 );
				}
			}else{ //封印ならもう買ってる
				// Sealing only plays the sound, shows message 843 and calls PartySealArts. The
				// detail objects and the art list are left as they are.
				SEkettei1();
				mComment.SetMenuListMsgId( 843 );
				MenuManager.PartySealArts( m_partyIdx, m_selectArtId );
			}
	
			// From here on, Update ignores input and returns to the previous menu once the
			// m_buySellPrevCount countdown runs out.
			m_proc = 1;
			ClearSelectObject();
		}else{
			Cancel();
		}

	}

	void Cancel(){
		SEcancel();
		// Steps back one menu, unlike Exit, which closes the whole menu through MenuExit.
		m_menuManager.PrevMenu() ;
	}

	void Exit(){
		SEclose();
		m_menuManager.MenuExit() ;
	}
	
}
