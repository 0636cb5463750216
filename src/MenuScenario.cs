/*
 * Three chained menus let the player browse the synopses of recorded scenarios.
 * MenuScenarioSelectOther lists either area numbers or one of two flat scenario lists. Choosing an
 * area passes it to SetBrowseMenuIdScenario and opens MENU_ID.SCENARIO_SELECT, while choosing a
 * scenario writes its id into ScenarioManager.selectId and opens MENU_ID.SCENARIO.
 * MenuScenarioSelect builds its list from ScenarioManager.selectIdTable, keeps only ids whose
 * _record_flag is set, and hands its pick on through selectId in the same way. MenuScenario reads
 * selectId, clears that scenario's new flag and pages through its text. The list classes keep a
 * row within a six-row page plus a page number, and derive the selected index as row + page * 6.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuScenarioSelect : MenuBase
{
	/// <summary>
	/// Rows per page; it matches the six touch names set in the constructor.
	/// </summary>
	private const int LIST_SIZE = 6;
	
	/// <summary>
	/// Recorded scenario ids in selectIdTable order; m_select indexes into this array.
	/// </summary>
	private	int[]	m_idTable;

	/// <summary>
	/// Row within the current page, 0 to 5.
	/// </summary>
	private int m_cursor;
	/// <summary>
	/// Index into m_idTable, set only by ChangeCursor as m_cursor + m_page * LIST_SIZE.
	/// </summary>
	private int m_select;
	private int m_page;
	private int m_pageMax;	
	
	private MenuObjectTexture m_areaTexture;


	public	MenuScenarioSelect( MENU_ID type ) : base( type )
	{
		m_menuWindowName = "synopsismenu02a";
		List<int> list = new List<int>();
		for( int i=0; i<ScenarioManager.selectIdTable.Length; i++ )
		{
			int id = ScenarioManager.selectIdTable[i];
			if( GameCore.m_partyWork._record_flag[id] == true )
			{
				list.Add( id );
			}
		}
		m_idTable = list.ToArray();

		m_currentTouchList =	new string[LIST_SIZE]{
			"mtxt_rcdti_n_001",
			"mtxt_rcdti_n_002",
			"mtxt_rcdti_n_003",
			"mtxt_rcdti_n_004",
			"mtxt_rcdti_n_005",
			"mtxt_rcdti_n_006"
		};

		m_cursor	=	0;
		m_select	=	0;
		m_page	=	0;
		// Zero-based last page: 13 ids give 12 / 6 = 2 (three pages) and 6 ids give 0. An empty
		// table gives -1 / 6, which truncates to 0.
		m_pageMax = ( m_idTable.Length - 1 ) / LIST_SIZE;
	}

	protected override void Initialize()
	{
		m_menuManager.SetSign( "pic_n_002", MenuSign.SIGN_ID.SCENARIO, MenuSign.Point.NO_CANGE );

		MenuObjectFont pageText = GetMenuObjectFont( "sttxt_page_R" );
		MenuObjectFont pageMaxText = GetMenuObjectFont( "sttxt_pagex_R" );
		
		pageText.SetColor( 7 );
		pageMaxText.SetColor( 7 );
		// The page total is written once here, counted from 1.
		pageMaxText.SetStatusOptionId( m_pageMax + 1 );
		
		m_areaTexture = GetMenuObjectTexture( "pic_n_001" );
		
		// Passing true also fills the rows through SetPage, so this is where the list is first
		// drawn.
		ChangeCursor( true );
		
		// Only language setting 1 moves the place label's X; other languages keep the layout
		// position.
		if( GameCore.m_userProfile.language == 1 )
		{
			FbxObjSetX( "mtxt_placem_n", -236.20f );
		}

		SetMenuButton(
			MenuButton.BUTTON_TYPE.CLOSE,
			MenuButton.BUTTON_TYPE.OK,
			MenuButton.BUTTON_TYPE.RETURN,
			true
		);
	}

	protected override void Update()
	{
		// A released touch button takes priority; key or pad input is read only on frames with no
		// touch release.
		string btnName = InputManager.get_button_name_touch_up(0);
		if( btnName.Length > 0 )
		{
			switch( btnName )
			{
	    		case "btn_left":
	    			Close(); break;
	    		case "btn_right":
	    			Cancel(); break;
	    		case "btn_center":
	    			Decision(); break;
	
				case "btn_R_btn":
					// The shoulder buttons pass codes 256 and 512 to FuncInputCursor, the same
					// path that other menu input codes take in the default case below.
					FuncInputCursor( 256 ); break;
				case "btn_L_btn":
					FuncInputCursor( 512 ); break;
				default:	
					// CursorTouch receives m_cursor by reference. A true result opens the touched
					// row; otherwise the highlight, selection and area info are refreshed without
					// redrawing the page.
					if( CursorTouch( ref m_cursor, m_currentTouchList, btnName ) == true )
					{
						Decision();
					}
					else
					{
						ChangeCursor( false );				
					}
					break;
			}
		}
		else
		{
			int input = InputManager.GetMenuInput();
			if( input > 0 )
			{
				switch( input )
				{
	    			// Code 16 opens the entry, 32 steps back and 64 closes the menu; any other
	    			// positive code is handled as cursor movement.
	    			case 16:
	    				Decision(); break;
	    			case 32:
	    				Cancel(); break;
	    			case 64:
	    				Close(); break;
	    			default:
						FuncInputCursor( input ); break;
				}
			}			
		}
	}
	
		private void FuncInputCursor( int input )
	{
		// The old page is kept so that ChangeCursor redraws the rows only when CursorInputPage
		// actually turned the page.
		int oldPage = m_page;
		bool move = CursorInputPage(
			ref m_cursor,
			ref m_page,
			input,
			LIST_SIZE, m_idTable.Length,
			1, 0
		);
		if( move == true )
		{
			SEselect();
			ChangeCursor( !(oldPage == m_page) );			
		}	
	}
	
	private void ChangeCursor( bool isChangePage )
	{
		SetSelectObject( m_currentTouchList[m_cursor], true, true );
		// Example: row 2 on page 1 gives index 8, the ninth recorded scenario.
		m_select = m_cursor + ( m_page * LIST_SIZE );
		ChangeAreaInfo();
		
		if( isChangePage == true )
		{
			SetPage();
		}
	}
	
	private void ChangeAreaInfo()
	{
		// With no recorded scenarios there is no record to read, so only the area image is hidden.
		if( m_idTable.Length > 0 )
		{
			m_areaTexture.SetVisible( true );
			ScenarioRecord rec = ScenarioManager.scenarioRecord[ m_idTable[m_select] ];
			
			MenuObjectFont area = GetMenuObjectFont( "mtxt_rcdar_n" );
			MenuObjectFont map = GetMenuObjectFont( "mtxt_placem_n" );
			
			// An area of 0 hides the area name.
			if( rec.area > 0 )
			{
				area.SetVisible( true );
				area.SetMenuListMsgId( rec.area );
				m_areaTexture.ChangeTexture( "menu/scenario/" + rec.area.ToString( "00" ) + ".png" );	
			}
			else
			{
				area.SetVisible( false );
			}
			
			// The image left on screen comes from this remapped id, because this step runs after
			// the one above and either replaces the texture or hides it. Example: area 1 maps to
			// 6, which loads menu/scenario/06.png.
			int areaTextureId = GetAreaTextureId( rec.area );
			if( areaTextureId > 0 )
			{
				m_areaTexture.SetVisible( true );
				m_areaTexture.ChangeTexture( "menu/scenario/" + areaTextureId.ToString( "00" ) + ".png" );	
			}
			else
			{
				m_areaTexture.SetVisible( false );
			}
			map.SetMenuListMsgId( rec.map );	
		}
		else
		{
			m_areaTexture.SetVisible( false );
		}
	}
	
	private int GetAreaTextureId( int areaId )
	{
		// Indexed directly by area id, so areaId must lie within 0 to 17. Ids 0, 12, 16 and 17 map
		// to 0, and ChangeAreaInfo then hides the image.
		int[] table = {0, 6, 3, 8, 2, 1, 5, 4, 7, 11, 9, 12, 0, 15, 14, 16, 0, 0 };
		
		return ( table[areaId] );
	}
	
	private void SetPage()
	{
		GetMenuObjectFont( "sttxt_page_R" ).SetStatusOptionId( m_page + 1 );
		for( int i=0; i<LIST_SIZE; i++ )
		{
			string number = ( i + 1 ).ToString( "000" );
			// Example: with 8 ids on page 1, slots 0 and 1 show ids 6 and 7, and slots 2 to 5 are
			// hidden and untouchable.
			int idx = i + ( m_page * LIST_SIZE );
			
			MenuObjectFont title = GetMenuObjectFont( "mtxt_rcdti_n_" + number );
			MenuObject newPic = GetMenuObject( "pic_new_" + number );
			
			if( idx < m_idTable.Length )
			{
				title.SetVisible( true );
				title.SetEnableTouch( true );
				int id = m_idTable[idx];
				title.SetMenuListMsgId( id );
				// The NEW marker reads the live flag, so a scenario opened in MenuScenario shows
				// without it the next time this page is drawn.
				newPic.SetVisible( GameCore.m_partyWork._record_new_flag[id] );
			}
			else
			{
				// Empty slots also lose touch, so they cannot be tapped.
				title.SetEnableTouch( false );
				title.SetVisible( false );
				
				newPic.SetVisible( false );
			}
		}
	}
	
		private void Decision()
	{
		// 空リスト
		if( m_idTable.Length == 0 )
		{
			SEbuzzer();
			return;
		}
		
		
		SEkettei2();
		// MenuScenario reads this id in its Initialize.
		ScenarioManager.selectId = m_idTable[m_select];
		NextMenu( MENU_ID.SCENARIO );		
	}

	/// <summary>
	/// Close leaves the menu system through MenuExit, while Cancel steps back one menu with
	/// PrevMenu.
	/// </summary>
	private void Close()
	{
		SEclose();		
		m_menuManager.MenuExit( true );
	}
	
	private void Cancel()
	{
		SEcancel();	
		m_menuManager.PrevMenu( MENU_ID.NONE );		
	}
}

/// <summary>
/// Serves three menu types. SCENARIO_SELECT_AREA lists area numbers; SCENARIO_SELECT_OTHER and the
/// remaining type list recorded scenarios returned by GetMenuIdToScenarioId with first argument 4
/// or 5.
/// </summary>
public class MenuScenarioSelectOther : MenuBase
{
	private const int LIST_SIZE = 6;
	/// <summary>
	/// Number of place texts, mtxt_placem_n_001 to _011, that SetInfo fills for the area list.
	/// </summary>
	private const int INFO_SIZE	=	11;
	
	/// <summary>
	/// Area numbers from 1 to 16 for the area list, scenario ids for the other types.
	/// </summary>
	private	int[]	m_itemTable;
	/// <summary>
	/// NEW marker for each m_itemTable entry, at the same index.
	/// </summary>
	private	bool[]	m_newFlagTable;

	private int m_cursor;
	private int m_select;
	private int m_page;
	private int m_pageMax;
	private int m_itemNum;

	/// <summary>
	/// Set by Decision before leaving and never cleared, so every later Initialize rechecks the
	/// selected row's marker.
	/// </summary>
	private bool m_isPrev;

	public	MenuScenarioSelectOther( MENU_ID type ) : base( type )
	{
		m_menuWindowName = "synopsismenu0303";
		m_currentTouchList	= new string[6]{ 
			"mtxt_n_001",
			"mtxt_n_002",
			"mtxt_n_003",
			"mtxt_n_004",
			"mtxt_n_005",
			"mtxt_n_006"
		};
		
		m_itemNum = m_currentTouchList.Length;
		
		List<int> items = new List<int>();
		List<bool> newFlags = new List<bool>();
		
		if( m_type == MENU_ID.SCENARIO_SELECT_AREA )
		{
			// Areas 1 to 16 are probed. An area with no scenarios is left out, and an area is
			// marked NEW if any of its scenarios carries the flag.
			for( int i=0; i<16; i++ )
			{
				int[] searchWorkIdTable = ScenarioManager.GetMenuIdToScenarioId( 3, i + 1 );
				if( searchWorkIdTable.Length > 0 )
				{
					items.Add( i + 1 );
					bool isNew = false;
					for( int j=0; j<searchWorkIdTable.Length; j++ )
					{
						if( GameCore.m_partyWork._record_new_flag[searchWorkIdTable[j]] == true )
						{
							isNew = true;
							break;
						}
					}
					newFlags.Add( isNew );
				}
			}
			
			m_itemTable = items.ToArray();
			m_newFlagTable = newFlags.ToArray();
		}
		else
		{
			int[] scenarioIdTable;
			if( m_type == MENU_ID.SCENARIO_SELECT_OTHER )
			{	
				scenarioIdTable = ScenarioManager.GetMenuIdToScenarioId( 4, 0 );
			}
			else
			{
				scenarioIdTable = ScenarioManager.GetMenuIdToScenarioId( 5, 0 );
			}
			for( int i=0; i<scenarioIdTable.Length; i++ )
			{
				int id = scenarioIdTable[i];
				// Only scenarios with _record_flag set are listed; the third menu type uses
				// argument 5 here.
				if( GameCore.m_partyWork._record_flag[id] == true )
				{
					items.Add( id );
				}
			}
			
			m_itemTable = items.ToArray();
			m_newFlagTable = new bool[m_itemTable.Length];
			for( int i=0; i<m_itemTable.Length; i++ )
			{
				bool isNew = GameCore.m_partyWork._record_new_flag[m_itemTable[i]];
				m_newFlagTable[i] = isNew;
			}
		}	
		
		m_isPrev = false;
				
		m_pageMax = ( m_itemTable.Length - 1 ) / LIST_SIZE;
		m_page = 0;
	}

	protected override void Initialize()
	{
		m_menuManager.SetSign( "pic_n_001", MenuSign.SIGN_ID.SCENARIO, MenuSign.Point.NO_CANGE );
		
		// On returning from an area's scenario list or the reader, reading an entry there may have
		// cleared its new flag, so this row's marker is worked out again: by area number for the
		// area list, by the row's own scenario id for the other lists.
		if( m_isPrev == true )
		{
			// このメニューに戻ってきた時だけ一つ下のメニューの新着情報をチェックする
			bool isNew = false;
			int[] searchWorkIdTable = ( m_type == MENU_ID.SCENARIO_SELECT_AREA ) ? ScenarioManager.GetMenuIdToScenarioId( 3, m_itemTable[m_select] ) : new int[]{ m_itemTable[m_select] };
			for( int j=0; j<searchWorkIdTable.Length; j++ )
			{
				if( GameCore.m_partyWork._record_new_flag[searchWorkIdTable[j]] == true )
				{
					isNew = true;
					break;
				}
			}
			
			m_newFlagTable[m_select] = isNew;
		}
		
		InitWindow();
		SetSelectObject( (MenuObject) m_menuWindow.GetMenuObject<MenuObjectFont>(m_currentTouchList[m_cursor]), true, true );

		SetMenuButton(
			MenuButton.BUTTON_TYPE.CLOSE,
			MenuButton.BUTTON_TYPE.OK,
			MenuButton.BUTTON_TYPE.RETURN,
			true
		);
	}

	protected override void Update()
	{
		string btnName = InputManager.get_button_name_touch_up(0);
		if( btnName.Length > 0 )
		{
			switch( btnName )
			{
	    		case "btn_L_btn":
	    			FuncCursorInput( 512 ); break;
	    		case "btn_R_btn":
	    			FuncCursorInput( 256 ); break;
	    		case "btn_left":
	    			Close(); break;
	    		case "btn_right":
	    			Cancel(); break;
	    		case "btn_center":
	    			Decision(); break;
	    		default:
					// A tapped row opens at once; any other tap refreshes the selection and info
					// without redrawing the page.
					if( CursorTouch( ref m_cursor, m_currentTouchList, btnName ) == true )
					{
						Decision();
					}
					else
					{
						SEselect();
						SetCursor( false );
					}
					break;
			}
		}
		else
		{
			int input = InputManager.GetMenuInput();
			if( input > 0 )
			{
				switch( input )
				{
	    			case 16:
	    				Decision(); break;
	    			case 32:
	    				Cancel(); break;
	    			case 64:
	    				Close(); break;
	    			default:
						FuncCursorInput( input ); break;
				}
			}
		}
	}

	private void FuncCursorInput( int input )
	{
		int oldPage = m_page;
		bool move = CursorInputPage(
			ref m_cursor,
			ref m_page,
			input,
			LIST_SIZE, m_itemTable.Length,
			1, 0
		);
		if( move == true )
		{			
			SetCursor( !(oldPage == m_page) );			
		}		
	}
	
	private void SetCursor( bool isSetPage )
	{
		SEselect();
		m_select = m_cursor + m_page * LIST_SIZE;
		SetSelectObject( m_currentTouchList[m_cursor], true, true );			
		SetInfo();
		
		if( isSetPage == true )
		{
			SetPage();
		}
	}	

	private void Decision()
	{
		// An empty list only buzzes, and m_isPrev is left unchanged.
		if( m_itemTable.Length == 0 )
		{
			SEbuzzer();
			return;
		}
		
		// Makes the next Initialize recheck this row's NEW marker.
		m_isPrev = true;
		SEkettei2();
		if( m_type == MENU_ID.SCENARIO_SELECT_AREA )
		{
			// The area number goes to SetBrowseMenuIdScenario with argument 3, the same argument
			// used to look up the area's scenarios, before MENU_ID.SCENARIO_SELECT opens.
			ScenarioManager.SetBrowseMenuIdScenario( 3, m_itemTable[m_select] );
			m_menuManager.NextMenu( MENU_ID.SCENARIO_SELECT ) ;
			
		}
		else
		{
			ScenarioManager.selectId = m_itemTable[m_select];	
			NextMenu( MENU_ID.SCENARIO );
		}
	}

	private void Close()
	{
		SEclose();
		m_menuManager.MenuExit( true );
	}
	
	private void Cancel()
	{
		SEcancel();
		m_menuManager.PrevMenu( MENU_ID.NONE );
	}
	
	private void SetInfo()
	{
		// 空リスト対応
		if( m_itemTable.Length == 0 )
		{
			return;
		}
		
		if( m_type == MENU_ID.SCENARIO_SELECT_AREA )
		{
			List<int> list = new List<int>();
			// The area's places are its scenarios' map ids, with duplicates dropped and sorted
			// ascending. Example: maps 5, 2, 5 and 9 fill the first three slots with 2, 5 and 9
			// and hide the other eight. Places beyond eleven are not shown.
			int[] idList = ScenarioManager.GetMenuIdToScenarioId( 3, m_itemTable[m_select] );
			for( int i=0; i<idList.Length; i++ )
			{
				int id = ScenarioManager.scenarioRecord[idList[i]].map;
				if( list.Contains(id) == false )
				{
					list.Add( id );
				}
			}
			list.Sort();
			
			for( int i=0; i<INFO_SIZE; i++ )
			{
				string number = ( i + 1 ).ToString( "000" );
				MenuObjectFont placeText = GetMenuObjectFont( "mtxt_placem_n_" + number );
				if( i < list.Count )
				{
					placeText.SetVisible( true );
					placeText.SetMenuListText( MenuSheetType.PLACE_M, list[i] );
				}
				else
				{
					placeText.SetVisible( false );
				}
			}
		}
		else if( m_type == MENU_ID.SCENARIO_SELECT_OTHER && m_itemTable.Length > 0 )
		{
			// 場所テキストは、一つのIDについて一つしか設定しない
			int placeId = ScenarioManager.scenarioRecord[m_itemTable[m_select]].map;
			GetMenuObjectFont( "mtxt_placem_n_001" ).SetMenuListText( MenuSheetType.PLACE_M, placeId );
		}
	}
	
	private void SetPage()
	{
		GetMenuObjectFont( "sttxt_page_R" ).SetStatusOptionId( m_page + 1 );
		for( int i=0; i<LIST_SIZE; i++ )
		{
			int idx = i + ( m_page * LIST_SIZE );
			string number = ( i + 1 ).ToString( "000" );
			MenuObjectFont title = GetMenuObjectFont( "mtxt_n_" + number );
			MenuObject newPic = GetMenuObject( "pic_new_" + number );
			
			if( idx < m_itemTable.Length )
			{
				title.SetEnableTouch( true );
				title.SetVisible( true );	
				if( m_type == MENU_ID.SCENARIO_SELECT_AREA )
				{
					// Area rows take names from the RCD_AR sheet by area number; scenario rows
					// take them from RCD_TI by scenario id.
					title.SetMenuListText( MenuSheetType.RCD_AR, m_itemTable[idx]);
				}
				else
				{
					title.SetMenuListText( MenuSheetType.RCD_TI, m_itemTable[idx] );
				}
				// Markers come from m_newFlagTable, which the constructor builds and Initialize
				// patches, not from the live flags.
				newPic.SetVisible( m_newFlagTable[idx] );
			}
			else
			{
				title.SetEnableTouch( false );
				title.SetVisible( false );
				newPic.SetVisible( false );
			}			
			
		}		
	}
	
	private void InitWindow()
	{
		MenuObjectFont cmdText =	GetMenuObjectFont( "mtxt_cmd_n" );
		if( m_type == MENU_ID.SCENARIO_SELECT_AREA )
		{
			// のエリアを見る
			cmdText.SetMenuListMsgId( 718 );
		}
		else 	
		{			
			cmdText.SetMenuListMsgId( 710 );
		}

		
		MenuObjectFont pageText =		GetMenuObjectFont( "sttxt_page_R" );
		MenuObjectFont pageMaxText = GetMenuObjectFont( "sttxt_pagex_R" );

		pageText.SetColor( 7 );
		pageMaxText.SetColor( 7 );	
		pageMaxText.SetStatusOptionId( m_pageMax + 1 );		
		
		
		// SetInfo runs before SetPage; both read the saved m_select and m_page.
		SetInfo();
		SetPage();
	}
}

/// <summary>
/// Shows one recorded scenario's synopsis, one message per page.
/// </summary>
public class MenuScenario : MenuBase
{
	private int m_page;
	private int m_pageMax;
	private int m_id;

	public	MenuScenario( MENU_ID type ) : base( type )
	{
		m_menuWindowName = "synopsismenu05";
	}

	protected override void Initialize()
	{
		m_menuManager.SetSign( "pic_n_001", MenuSign.SIGN_ID.SCENARIO, MenuSign.Point.NO_CANGE );
		
		m_id = ScenarioManager.selectId;
		// Opening a scenario clears its NEW flag, which the list menus read when they build or
		// redraw.
		GameCore.m_partyWork._record_new_flag[m_id] = false;
		
		MenuObject rcdti = GetMenuObject( "mtxt_rcdti_n" );
		float x = 0.00f;
		float y = 96.90651f;
		float width = 605.66570f;
		float height = 27.95380f;
		
		Rect rect = new Rect( 0.00f,0.00f,width,height );
		// The body text object is created in code and added before SetPage, which writes into it
		// by the name sttxt_n_n.
		MenuObject sttxt = new MenuObjectFont( "sttxt_n_n", rect, string.Empty );
		sttxt.SetPosition( x, y );
		m_menuWindow.AddMenuObject( sttxt ) ;
		
		// 少しずらす
		MenuObject btnL =	GetMenuObject( "btn_L_btn" );
		MenuObject btnR = GetMenuObject( "btn_R_btn" );
		
		// The paging buttons and the page counter all move by the same amount, so they stay
		// aligned with each other.
		FbxObjPlusY( btnL, -62.09150f );
		FbxObjPlusY( btnR, -62.09150f );
		
		FbxObjPlusY( "sttxt_page_R", -62.09150f );
		FbxObjPlusY( "pic_slashbl", -62.09150f );
		FbxObjPlusY( "sttxt_pagex_R", -62.09150f );
		
		btnL.RegisterTouchList( true );
		btnR.RegisterTouchList( true );
		
		m_page = 0;
		// The record's page count starts at 1, so a record with page 3 allows m_page 0 to 2.
		m_pageMax = ScenarioManager.scenarioRecord[m_id].page - 1;
		
		MenuObjectFont pageText =		GetMenuObjectFont( "sttxt_page_R" );
		MenuObjectFont pageMaxText =	GetMenuObjectFont( "sttxt_pagex_R" );
		
		pageText.SetColor( 7 );
		pageMaxText.SetColor( 7 );
		
		pageMaxText.SetStatusOptionId( m_pageMax + 1 );
		
		SetPage();
		
		GetMenuObjectFont( "mtxt_rcdti_n" ).SetMenuListText( MenuSheetType.RCD_TI, m_id );
		
		// 行間を広めに確保する
		GS.m_linesSpace = 8;
		
		SetMenuButton(
			MenuButton.BUTTON_TYPE.CLOSE,
			MenuButton.BUTTON_TYPE.NONE,
			MenuButton.BUTTON_TYPE.RETURN,
			true
		);
	}
	
	protected override void Update()
	{
		string btnName = InputManager.get_button_name_touch_up(0);
		if( btnName.Length > 0 )
		{
			switch( btnName )
			{
				case "btn_R_btn":
					InputPage( 256 ); break;
				case "btn_L_btn":
					InputPage( 512 ); break;
				case "btn_left":
					Close(); break;
				case "btn_right":
					Cancel(); break;
			}
		}
		else
		{
			int input = InputManager.GetMenuInput();
			
			if( input > 0 )
			{
				// There is no case for 16 here, so that code goes to InputPage like other codes;
				// taps on anything other than the four listed buttons are ignored.
				switch( input )
				{
					case 32:
						Cancel(); break;
					case 64:
						Close(); break;
					default:
						InputPage( input ); break;
				}
			}			
		}
	}
	
		private void InputPage( int input )
	{
		// Each page counts as a one-row list of m_pageMax + 1 rows, so CursorInputPage moves only
		// m_page and the local cursor stays at 0.
		int cursor = 0;
		bool move = CursorInputPage(
			ref cursor,
			ref m_page,
			input,
			1, m_pageMax+1,
			1, 6			
		);
		
		if( move == true )
		{
			SEselect();
			SetPage();	
		}
	}

	private void SetPage()
	{
		GetMenuObjectFont( "sttxt_page_R" ).SetStatusOptionId( m_page + 1 );
		// Page messages are consecutive from the record's msgNum. Example: msgNum 300 on page 2
		// reads message 302.
		int msgId = ScenarioManager.scenarioRecord[m_id].msgNum + m_page;
		GetMenuObjectFont( "sttxt_n_n" ).SetText( ScenarioManager.GetMessage( msgId ) );
	}
	
	private void Close()
	{
		SEclose();		
		m_menuManager.MenuExit( true );
	}
	
	private void Cancel()
	{
		SEcancel();	
		PrevMenu( MENU_ID.NONE );	
	}
}
