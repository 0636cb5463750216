/*
 * Lets the player pick one of a party member's arts and seal it, using two touch layers that share
 * one window. m_proc is both the step and the layer index: 0 chooses an art from the list, and 1
 * confirms or cancels the seal. m_select keeps a separate cursor for each layer. SetWindow redraws
 * everything from the member's art table, which it reads again on every call, so a seal or a party
 * change shows at once. LBtn and RBtn switch members only in step 0, and Cancel in step 0 writes
 * the member shown last back to the earlier MenuSub before leaving.
 */
using UnityEngine;

public class MenuShopArtsSeal : MenuBase
{
	const int	LIST_NUM = 8;

	/// <summary>
	/// These layer constants index both m_touchLists and m_select, and their values match the
	/// values m_proc takes.
	/// </summary>
	const int	TOUCH_LAYER_MAX = 2;

	const int	TOUCH_LAYER_SELECT_ARTS = 0;
	const int	TOUCH_LAYER_SEAL_CHECK = 1;

	private MenuSub	m_prevMenu;
	private int		m_partyIdx;

	private int[]	m_artsTable;
	/// <summary>
	/// One cursor index per layer, so backing out of the confirm step keeps the art that was
	/// chosen.
	/// </summary>
	private int[]	m_select;

	private int		m_proc;

	public MenuShopArtsSeal( MENU_ID type ) : base( type ){
		m_menuWindowName = "shopmenu0203";

		m_touchLists = new string[TOUCH_LAYER_MAX][];

		m_touchLists[TOUCH_LAYER_SELECT_ARTS] = new string[]{
			"mtxt_mgcp_001",	"mtxt_mgcp_002",
			"mtxt_mgcp_003",	"mtxt_mgcp_004",
			"mtxt_mgcp_005",	"mtxt_mgcp_006",
			"mtxt_mgcp_007",	"mtxt_mgcp_008",
		};
		m_touchLists[TOUCH_LAYER_SEAL_CHECK] = new string[]{
			"mtxt_cmd_022", "mtxt_cmd_170",
		};

		// Kept for later use: Cancel writes the shown member back into it, and LBtn and RBtn use
		// its table to skip members.
		m_prevMenu = GetFindPrevMenu<MenuSub>(1);
		m_partyIdx = m_prevMenu.GetSelect();

		m_select = new int[TOUCH_LAYER_MAX];

		m_proc = 0;
	}

	override protected void Initialize(){
		//リストズレ修正
		for( int i = 0 ; i < LIST_NUM ; i++ ){
			MenuObjectFont	mTmp = GetMenuObjectFont( "mtxt_mgcp_" + ( i + 1 ).ToString( "000" ) );
			var pos = mTmp.position;
			pos.x += 27;
			mTmp.position = pos;
		}
		m_menuManager.SetSign( "pic_n_002", MenuSign.SIGN_ID.SEAL, MenuSign.Point.NO_CANGE );

		SetWindow();
	}

	override protected void Update(){
        // A touch release is handled first. Key input is read only when no button name came back.
        string name = InputManager.get_button_name_touch_up(0);
        if ((uint)name.Length > 0)
        {
            switch (name)
            {
                //右ボタン
                case "btn_R_btn":
                    RBtn();
                    break;

                //左ボタン
                case "btn_L_btn":
                    LBtn();
                    break;

                //決定
                case "btn_center":
                    Decision();
                    break;

                //キャンセル
                case "btn_right":
                    Cancel();
                    break;

                //閉じる
                case "btn_left":
                    Close();
                    break;

                default :
		            // A touch moves the cursor of the current layer. A true result confirms the
		            // entry; otherwise the sound plays and the art details are refreshed from the
		            // step-0 cursor.
		            if (CursorTouch(ref m_select[ m_proc ], m_currentTouchList, name))
		            {
		               Decision();
		            }
					else
					{
		               SEselect();
		               SetExplain();
		            }
                	break;
            }
        }
		else
		{
		    int nMenuInput = InputManager.GetMenuInput(false);
		    if (nMenuInput > 0)
		    {

		        switch (nMenuInput)
		        {

		            //決定
		            case (int)E_KEY.R1:
		                Decision();	//	決定
		                break;

		            //キャンセル
		            case (int)E_KEY.L1:
		                Cancel();
		                break;

		            //閉じる
		            case (int)E_KEY.L2:
		                Close();
		                break;

					//PCのA
		            case (int)E_KEY.AXIS_3_MINUS:
		                LBtn();
		            	break;
		            //PCのＥ
		            case (int)E_KEY.AXIS_3_PLUS:
		                RBtn();
		                break;
		            default:
		                // Moving with keys in layer 0 also refreshes the art details. In layer 1
		                // only the two confirm and cancel entries can be reached.
		                if (m_proc == 0)
		                {
		                    if (CursorInput(ref m_select[0], nMenuInput, 2, m_artsTable.Length, null))
		                    {
		                        SetSelectObject(m_currentTouchList[m_select[0]], true, true);
		                        SEselect();		//	カーソル移動
		                        SetExplain();
		                    }
		                }
		                else
		                {
		                    if (CursorInput(ref m_select[1], nMenuInput, 2, 2, null))
		                    {
		                        SetSelectObject(m_currentTouchList[m_select[1]], true, true);
		                        SEselect();		//	カーソル移動
		                    }
		                }
		                break;
		        }


		    }
		}
	}

	/// <summary>
	/// Applies the visibility rules for the current step and table. An empty table swaps the detail
	/// objects for the centered alert. Step 0 hides the seal command texts and clears the cursor
	/// marker. Step 1 shows the command texts, pins the marker on the chosen art, and dims the
	/// party buttons to alpha 0.5 while locking them.
	/// </summary>
	void SetArtsList(){
		MenuObjectFont	mAlert = GetMenuObjectFont( "mtxt_n_002" ); //封印できるものがありません

		MenuObject[] mObjectDisable = new MenuObject[]{
			GetMenuObject( "mtxt_cmd_532_R" ),	//LVテキスト
			GetMenuObject( "sttxt_cost_R" ),	//コスト
			GetMenuObject( "mtxt_cmd_531_R" ),	//必要技テキスト
			GetMenuObject( "pic_n_001" ),		//技の画像
			GetMenuObject( "mtxt_n_001" ),		//技の解説文
		};

		MenuObjectFont[] mFontSealSelect = new MenuObjectFont[]{
			GetMenuObjectFont( "mtxt_cmd_n" ), // 封印コマンド
			GetMenuObjectFont( "mtxt_cmd_022" ), // 決定
			GetMenuObjectFont( "mtxt_cmd_170" ), // キャンセル
		};

		MenuObjectButton[] mButtonChange = new MenuObjectButton[]{
			GetMenuObjectButton( "btn_L_btn" ),	//パーティ
			GetMenuObjectButton( "btn_R_btn" ),	//パーティ
		};

		//技がある場合
		bool	isExplain = true;
		if( m_artsTable.Length == 0 ){
			isExplain = false;
			mAlert.SetColor( (int)MenuObjectFont.COLOR.ORANGE );
			mAlert.SetMenuListText( MenuSheetType.CMD, 831 );
			mAlert.SetBasePoint( BasePointType.CENTER );
		}

		bool	isVisible = true;
		if( m_proc == 0 ){
			isVisible = false;
			m_cursorObj.SetCursor( null, MenuCursor.MODE.MENU, -1 );
		}else{
			mFontSealSelect[0].SetMenuListMsgId( 832 );
			// The marker stays on the art chosen in step 0 while the live cursor moves between
			// confirm and cancel.
			m_cursorObj.SetCursor( GetMenuObject( m_touchLists[0][m_select[0]] ), MenuCursor.MODE.MENU, -1 );
		}

		//封印コマンド、カーソルヘルプ、カーソル
		for( int i = 0 ; i < mFontSealSelect.Length ; i++ ){
			mFontSealSelect[i].SetVisible( isVisible );
			mFontSealSelect[i].SetColor( (int)MenuObjectFont.COLOR.ORANGE );
		}

		//パーティ移動
		for( int i = 0 ; i < mButtonChange.Length ; i++ ){
			if( isVisible ){
				mButtonChange[i].SetAlpha( 0.5f );
			}else{
				mButtonChange[i].SetAlpha( 1.0f );
			}
			mButtonChange[i].SetEnableTouch( !isVisible );
		}

		for( int i = 0 ; i < mObjectDisable.Length ; i++ ){
			mObjectDisable[i].SetVisible( isExplain );
		}

		mAlert.SetVisible( !isExplain );

		//一覧ウィンドウのテキストの表示制御
		for( int i = 0 ; i < LIST_NUM ; i++ ){
			MenuObjectFont	mFontList = GetMenuObjectFont( "mtxt_mgcp_" + ( i + 1 ).ToString( "000" ) );
			if( i < m_artsTable.Length ){
				mFontList.SetMenuListMsgId( m_artsTable[i] + 1 );
				mFontList.SetVisible( true );
				mFontList.SetEnableTouch( true );
			}else{
				mFontList.SetEnableTouch( false );
				mFontList.SetVisible( false );
			}
		}
	}

	/// <summary>
	/// Shows the cost, explanation and icon of the art under the step-0 cursor. Nothing changes
	/// when the table is empty.
	/// </summary>
	void SetExplain(){
		if( m_artsTable.Length == 0 ){
			return;
		}

		int	artsId = m_artsTable[ m_select[0] ];

		MenuObjectFont	mExplain = GetMenuObjectFont( "sttxt_cost_R" );
		mExplain.SetText( MenuManager.GetArtsCostText( artsId ) );

		MenuObjectFont	mString = GetMenuObjectFont( "mtxt_n_001" );
		mString.SetText( MenuManager.GetTecArtsExplain( artsId ) );

		MenuObjectTexture	mImage = GetMenuObjectTexture( "pic_n_001" );
		mImage.ChangeTexture( MenuManager.GetTecArtsIconPath( artsId ) );
	}

	void SetChara(){
		SetCharaIconAndName( m_partyIdx, 1 );

		int	partyCharaId = MenuManager.GetPartyCharaId( m_partyIdx );

		MenuObjectFont	mCharaAtk = GetMenuObjectFont( "sttxt_jutsu_R" );
		MenuObjectFont	mCharaInt = GetMenuObjectFont( "sttxt_jutsux_R" );

		mCharaAtk.SetStatusOptionId( partyCharaId );
		mCharaInt.SetStatusOptionId( partyCharaId );
	}

	/// <summary>
	/// Passing false keeps m_select[0]. Decision passes true only after a seal, so the cursor goes
	/// back to the first art of the re-read table.
	/// </summary>
	void SetWindow( bool cursorInit = true ){
		m_artsTable = MenuManager.GetPartyCharaArtsTable( m_partyIdx );
		if( cursorInit ){
			m_select[0] = 0;
		}

		SetChara();
		SetArtsList();
		SetExplain();

		// With no arts there is no entry to select, so no selection object is set.
		if( m_artsTable.Length > 0 ){
			SetSelectObject( m_currentTouchList[ m_select[ m_proc ] ], true, true );
		}

		// The middle SEAL button appears only in step 0 and only when there is at least one art.
		if( m_proc == 0 ){
			if( m_artsTable.Length == 0 ){
				SetMenuButton( MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN );
			}else{
				SetMenuButton( MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.SEAL, MenuButton.BUTTON_TYPE.RETURN );
			}
		}else{
			SetMenuButton( MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, false );
			m_menuGuide.CreateGuide( MenuButton.BUTTON_ID.LEFT, MenuButton.BUTTON_TYPE.EXIT );
		}
	}

    void Decision()
    {
		// Does nothing when the table is empty. In step 0 it enters the confirm layer with the
		// cursor on cancel (index 1). In step 1 it seals only when confirm (index 0) is chosen,
		// then returns to step 0 in either case.
		if( m_artsTable.Length == 0 ){
			return;
		}
		if( m_proc == 0 ){
			SEkettei2();
			m_proc++;
			SetTouchLayer(1);
			m_select[1] = 1;
			SetWindow(false);
		}else{
			bool	isReset = false;
			if( m_select[1] == 0 ){
				MenuManager.PartySealArts( m_partyIdx, m_artsTable[ m_select[ 0 ] ] );
				isReset = true;
				SEcancel2();
			}else{
				SEcancel();
			}
			m_proc = 0;
			SetTouchLayer( 0 );
			SetWindow( isReset );
		}
	}

	void Cancel()
	{
		SEcancel();
		if( m_proc == 0 ){
			// Hands the member shown last back to the earlier menu, so that menu's selection
			// follows any L/R switching done here.
			m_prevMenu.SetSelect( m_partyIdx );
			PrevMenu() ;
		}else{
			m_proc = 0;
			SetTouchLayer( 0 );
			SetWindow( false );
		}
	}

	void Close()
	{
		SEclose();
		m_menuManager.MenuExit() ;
	}

	/// <summary>
	/// Ignored in the confirm step. Steps to the previous member and calls itself again while that
	/// member's GetNotSelectTable entry is false, so only members with a true entry are ever shown.
	/// </summary>
	void LBtn(){
		if( m_proc != 0 ){
			return;
		}
		m_partyIdx = m_menuManager.PrevPartyNum( m_partyIdx );
		if( !m_prevMenu.GetNotSelectTable()[ m_partyIdx ] ){
			LBtn();
			return;
		}
		SEselect();
		SetWindow();
	}

	/// <summary>
	/// Same as LBtn, but steps to the next member.
	/// </summary>
	void RBtn(){
		if( m_proc != 0 ){
			return;
		}
		m_partyIdx = m_menuManager.NextPartyNum( m_partyIdx );
		if( !m_prevMenu.GetNotSelectTable()[ m_partyIdx ] ){
			RBtn();
			return;
		}
		SEselect();
		SetWindow();
	}

}
