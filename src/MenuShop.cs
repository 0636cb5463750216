/*
 * Shop entry menus and the shop item list. MenuShopTop is one two-choice menu reused for the title
 * handover screen, the warehouse, the item shop, the art shop and the strong-art shop; m_type
 * picks its sign, labels, button bar, back behaviour and the next menu each choice opens.
 * MenuShopItemList extends MenuBaseItem to show four items per page. For buying, it gathers the
 * selected shop's products with their prices; for selling, it points at the party's own item
 * arrays. Its Initialize binds the rows and clamps page and selection before base.Initialize runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuShopTop : MenuBase
{
	/// <summary>
	/// Chosen row, 0 or 1; it drives both the highlight and Decision.
	/// </summary>
	private int m_select;
	
	public	MenuShopTop( MENU_ID type ) : base( type )
	{
		m_menuWindowName = "shopmenu0101";
		m_currentTouchList	= new string[2]{ 
			"mtxt_cmd_n_002",
			"mtxt_cmd_n_003"
		};
		
		m_select = 0;
	}

	protected override void Initialize()
	{
		m_menuManager.ChangeWall( 1 );
		
		SetMenuFontBasePoint( "mtxt_cmd_n_001", BasePointType.CENTER );
		
		// Each type sets header text 001 and the two choices 002 and 003. The final else serves
		// SHOP_ART_TOP, STRONG_ART_TOP and any other type, using the SHOP_TEC sign.
		if( m_type == MENU_ID.TITLE_HANDOVER_TOP )
		{
			m_menuManager.SetSign( "pic_n_001", MenuSign.SIGN_ID.HANDOVER, MenuSign.Point.NO_CANGE );

			SetMenuFontMsgId( "mtxt_cmd_n_001",	20 );
			SetMenuFontMsgId( "mtxt_cmd_n_002",	22 );
			SetMenuFontBasePoint( "mtxt_cmd_n_002", BasePointType.CENTER );
			SetMenuFontMsgId( "mtxt_cmd_n_003",	21 );
			SetMenuFontBasePoint( "mtxt_cmd_n_003", BasePointType.CENTER );
		}
		else if( m_type == MENU_ID.WAREHOUSE_TOP )
		{
			m_menuManager.SetSign( "pic_n_001", MenuSign.SIGN_ID.WAREHOUSE, MenuSign.Point.NO_CANGE );
				
			SetMenuFontMsgId( "mtxt_cmd_n_001",	871 );
			SetMenuFontMsgId( "mtxt_cmd_n_002",	872 );
			SetMenuFontBasePoint( "mtxt_cmd_n_002", BasePointType.CENTER );
			SetMenuFontMsgId( "mtxt_cmd_n_003",	873 );
			SetMenuFontBasePoint( "mtxt_cmd_n_003", BasePointType.CENTER );
			
			m_menuManager.SetCursorSpace( 25.00f, 0 );
		}
		else if( m_type == MENU_ID.SHOP_ITEM_TOP )
		{
			m_menuManager.SetSign( "pic_n_001", MenuSign.SIGN_ID.SHOP_ITEM, MenuSign.Point.NO_CANGE );
			SetMenuFontMsgId( "mtxt_cmd_n_001", 785 );
			SetMenuFontMsgId( "mtxt_cmd_n_002", 782 );
			SetMenuFontMsgId( "mtxt_cmd_n_003", 783 );
		}
		else
		{
			m_menuManager.SetSign( "pic_n_001", MenuSign.SIGN_ID.SHOP_TEC, MenuSign.Point.NO_CANGE );
			SetMenuFontMsgId( "mtxt_cmd_n_001", 785 );
			SetMenuFontMsgId( "mtxt_cmd_n_002", 782 );
			SetMenuFontMsgId( "mtxt_cmd_n_003", 784 );	
		}
		
		if( m_type == MENU_ID.TITLE_HANDOVER_TOP )
		{
			m_cursorObj.SetSpace( 10.00f, 0 );
		}
		SetSelectObject( m_currentTouchList[m_select], true, true );
		
		// The handover screen shows only a return button, and Exit does nothing there; the shop
		// screens show only an exit button.
		if( m_type == MENU_ID.TITLE_HANDOVER_TOP )
		{
			SetMenuButton(
				MenuButton.BUTTON_TYPE.NONE,
				MenuButton.BUTTON_TYPE.NONE,
				MenuButton.BUTTON_TYPE.RETURN,
				true
			);
		}
		else
		{
			SetMenuButton(
				MenuButton.BUTTON_TYPE.EXIT,
				MenuButton.BUTTON_TYPE.NONE,
				MenuButton.BUTTON_TYPE.NONE,
				true
			);
		}
	}
	
	protected override void Update()
	{
		string btnName = InputManager.get_button_name_touch_up(0);
		if( btnName.Length > 0 )
		{
			switch( btnName )
			{
	    		case "btn_left":
	    			Exit(); break;
	    		case "btn_right":
	    			Cancel(); break;
	    		default:
					// A tap on a choice opens it at once; any other tap only plays the select
					// sound.
					if( CursorTouch( ref m_select, m_currentTouchList, btnName ) == true )
					{
						Decision();
					}
					else
					{
						SEselect();
					}
					break;
			}
		}
		else
		{	
			int input = InputManager.GetMenuInput();
			// Input 0 is not filtered out here and falls through to CursorInput, which is given
			// the list length 2.
			switch( input )
			{
				case 64:
					Exit(); break;
				case 32:
					Cancel(); break;
				case 16:
					Decision(); break;
				default:
					if( CursorInput( ref m_select, input, 1, m_currentTouchList.Length ) == true )
					{
						SetSelectObject( m_currentTouchList[m_select], true, true );
						SEselect();
					}
					break;
			}
		}
	}
	
	private void Exit()
	{
		if( m_type != MENU_ID.TITLE_HANDOVER_TOP )
		{
			SEclose();
			m_menuManager.MenuExit( true );
		}
	}
	
	private void Cancel()
	{
		// Back from the handover screen returns to the previous menu with fade flags set. Every
		// shop or warehouse type leaves the menu system entirely, and any other type does nothing.
		switch( m_type )
		{
			case MENU_ID.TITLE_HANDOVER_TOP:
				SEcancel2();
				m_menuManager.PrevMenu( MENU_ID.NONE ) ;
				m_menuManager.SetIsFadeChange( true, false );
				break;
			case MENU_ID.SHOP_ITEM_TOP:
			case MENU_ID.SHOP_ART_TOP:
			case MENU_ID.WAREHOUSE_TOP:
			case MENU_ID.STRONG_ART_TOP:
				SEcancel();
				m_menuManager.MenuExit( true );
				break;
			default:
				break;
		}		
	}
	
	private void Decision()
	{
		if( m_type == MENU_ID.TITLE_HANDOVER_TOP )
		{
			SEkettei2();
			if( m_select == 0 )
			{
				NextMenu( MENU_ID.TITLE_HANDOVER_SELECT );
			}
			else
			{
				// The second handover choice resets game work with GameCore.InitWork before the
				// mode menu opens.
				GameCore.InitWork();
				NextMenu( MENU_ID.TITLE_MODE );
			}
		}
		else if( m_type == MENU_ID.WAREHOUSE_TOP )
		{
			if( m_select == 0 )
			{
				SEkettei2();
				NextMenu( MENU_ID.WAREHOUSE_DEPOSIT );
			}
			else
			{
				SEkettei2();
				NextMenu( MENU_ID.WAREHOUSE_WITHDRAW_SELECT );
			}
		}
		else if( m_type == MENU_ID.SHOP_ITEM_TOP )
		{
			SEkettei2();
			if( m_select == 0 )
			{
				NextMenu( MENU_ID.SHOP_ITEM_BUY_LIST );
			}
			else
			{
				NextMenu( MENU_ID.SHOP_ITEM_SELL_LIST );
			}
		}
		else if( m_type == MENU_ID.SHOP_ART_TOP )
		{
			SEkettei2();
			if( m_select == 0 )
			{
				NextMenu( MENU_ID.SHOP_ART_SELECT );
			}
			else
			{
				// The art shop and the strong-art shop both send their second choice to
				// SHOP_ART_SEAL_CHARA.
				NextMenu( MENU_ID.SHOP_ART_SEAL_CHARA );
			}
		}
		else if( m_type == MENU_ID.STRONG_ART_TOP )
		{
			SEkettei2();
			if( m_select == 0 )
			{
				NextMenu( MENU_ID.STRONG_ART_SELECT );
			}
			else
			{
				NextMenu( MENU_ID.SHOP_ART_SEAL_CHARA );
			}
		}
	}
}

public class MenuShopItemList : MenuBaseItem
{
	public	MenuShopItemList( MENU_ID type ) : base( type )
	{
		m_menuWindowName = "shopmenu010201";
		m_currentTouchList	= new string[4]{ 
			"mtxt_itm_n_001",
			"mtxt_itm_n_002",
			"mtxt_itm_n_003",
			"mtxt_itm_n_004" 
		};
				
		bool isTecShop = false;
		// Shop ids 33 to 37 set isTecShop, which adds a named-flag check for each product.
		if( ShopData.selectShopId >= 33 && ShopData.selectShopId <= 37 )
		{
			isTecShop = true;
		}
		
		if( type == MENU_ID.SHOP_ITEM_BUY_LIST )
		{
			// Shop ids start at 1, so shop 1 is itemShopData[0].
			ItemShopData shop = ShopData.itemShopData[ShopData.selectShopId - 1];
			List<int> buyItemIdList = new List<int>();
			
			for( int i=0; i<shop.product.Length; i++ )
			{
				if( shop.product[i] == 0 )
				{
					continue;
				}
				// Products are stored plus one so that 0 can mark an empty slot. Example: 12
				// becomes item index 11.
				int itemStudioId = shop.product[i] - 1;
				
				if( isTecShop == true )
				{
					// A negative id from GetItemIdByStudioID skips the product.
					int itemId = MenuManager.GetItemIdByStudioID( itemStudioId );
					if( itemId < 0 )
					{
						// 有効なアイテムが無い
						continue;
					}
										
					string flagName = ShopData.itemStudioData[itemId].flagCode;
					if( GameCore.m_scriptDrive.CheckNamedFlag( flagName, GlobalDefine.NamedFlagCategory.FIELD ) == false )
					{
						// 技術書のドラマ実行フラグが立っていないとアイテムが表示されない
						continue;
					}
				}
				
				buyItemIdList.Add( shop.product[i] - 1 );
			}
			
			m_syurui = buyItemIdList.ToArray();
	        m_itemSyuruiNum	= m_syurui.Length;
			// When buying, m_sub holds each item's price instead of a held count.
			m_sub = new int[m_itemSyuruiNum];
	        for(int i = 0; i < m_sub.Length; i++ ){
	            m_sub[i]   =   DataTable.item_basic_data_table[m_syurui[i]]._price;    /* アイテムの値段                               */
			}
		}
		else
		{
	        m_itemSyuruiNum	= MenuManager.GetItemListNum();        
	        // Selling reads the party's own arrays by reference, not by copy, so m_sub is the held
	        // count of each item type and changes made to the party arrays show up here.
	        m_syurui	= GameCore.m_partyWork._party_item_syurui;
	        m_sub	= GameCore.m_partyWork._party_item_kazu;
		}
		
		m_page = 0;
		// Four rows per page: 9 items give 8 / 4 = 2, which means three pages.
		m_pageMax = ( m_itemSyuruiNum - 1 ) / 4;
	}
	
	protected override void Initialize()
	{
		// ウインドウごとに合わせた表示調整
		MenuObjectFont cmd =	GetMenuObjectFont( "mtxt_cmd_n_001" );
		MenuObjectFont sttxt = GetMenuObjectFont( "sttxt_n_001_R" );
		
		// Third-row copies of the command and status texts reuse the first row's rects, with the
		// status text right-aligned.
		MenuObjectFont cmd_ = new MenuObjectFont( "mtxt_cmd_n_003", cmd.rect, string.Empty );
		MenuObjectFont sttxt_ = new MenuObjectFont( "sttxt_n_003_R", sttxt.rect, string.Empty );
		sttxt_.SetBasePoint( BasePointType.RIGHT );
		
		m_menuWindow.AddMenuObject( cmd_ ) ;
		m_menuWindow.AddMenuObject( sttxt_ ) ;
		
		
		MenuObjectFont sttxt_crown_R =	GetMenuObjectFont( "sttxt_crown_R" );
		MenuObject pic_coin =	GetMenuObject( "pic_coin" );
		

		sttxt_crown_R.SetBasePoint( BasePointType.LEFT );

		Vector3 pos = pic_coin.position;
		// Coin and crown text are laid out side by side. Example: text at x 100 with width 80 and
		// a coin 20 wide puts the coin at 100 - 40 + 10 = 70 and the text at 70 + 40 + 10 = 120.
		pos.x = sttxt_crown_R.position.x - sttxt_crown_R.width/2.00f + pic_coin.width/2.00f;
		pic_coin.position = pos;
		
		pos.y = sttxt_crown_R.position.y;
		pos.x += ( sttxt_crown_R.width/2.00f + pic_coin.width/2.00f );
		sttxt_crown_R.position = pos;
		
		if( m_type == MENU_ID.SHOP_ITEM_BUY_LIST )
		{
			m_menuManager.SetSign( "pic_n_005", MenuSign.SIGN_ID.BUY, MenuSign.Point.NO_CANGE );
		}
		else
		{
			m_menuManager.SetSign( "pic_n_005", MenuSign.SIGN_ID.SELL, MenuSign.Point.NO_CANGE );
		}

		// Binds each of the four rows' name, sttxt_motisu text and icon into the base tables by
		// row number, 001 to 004.
		for( int i=0; i<4; i++ )
		{
			m_itemNameTable[i] = GetMenuObjectFont( m_currentTouchList[i] );
			m_itemNameTable[i].SetMenuListText( MenuSheetType.ITEM, 0 );
			m_itemSubTable[i] = GetMenuObjectFont( "sttxt_motisu_" + (i+1).ToString( "000" ) + "_R" );

			m_itemIconTable[i] = GetMenuObjectTexture( "pic_n_" + (i+1).ToString( "000" ) );	
		}
		
		// Items may have been sold since the list was built, so the count and last page are read
		// again and the page is pulled back onto the last page.
		if( m_type == MENU_ID.SHOP_ITEM_SELL_LIST )
		{
		    /* MenuItemList 初期化          */
		    m_itemSyuruiNum =   MenuManager.GetItemListNum();
			m_pageMax = ( m_itemSyuruiNum - 1 ) / 4;
			if( m_page > m_pageMax )
			{
				m_page = m_pageMax;
			}
		}
        
        // Selection is clamped to the last item and its row recomputed. Example: select 8 with 8
        // items left becomes 7, on row 3.
        if( m_select >= m_itemSyuruiNum )
	    {        	
        	m_select = m_itemSyuruiNum - 1;
        	m_cursor = m_select % 4;
	    }

		// Runs after the clamps, so the shared setup starts from the adjusted page and selection.
		base.Initialize();
		
		SetMenuButton(
			MenuButton.BUTTON_TYPE.EXIT,
			MenuButton.BUTTON_TYPE.OK,
			MenuButton.BUTTON_TYPE.RETURN,
			true
		);
	}
	
	protected override void SetExplain( int arrayIdx )
	{
		if( m_isExplain == false ){
			return;
		}
		// An empty list switches the explanation off instead of reading m_syurui.
		if( m_itemSyuruiNum == 0 )
		{
			m_isExplain = false;
			return;
		}

		int itemIdx = m_syurui[arrayIdx];

		MenuObjectFont cmd =	GetMenuObjectFont( "mtxt_cmd_n_001" );
		MenuObjectFont sttxt = GetMenuObjectFont( "sttxt_n_001_R" );
		
		float x = cmd.position.x;
		float y = cmd.position.y;
	
		// The gap between the two texts is kept while the command text moves to an X chosen by
		// whether the item type is 3.
		float sttxt_add_x = ( sttxt.position.x - x );
	
		if( MenuManager.GetItemTypeItemId( itemIdx ) == 3 /*ART*/ )
		{
			x = -222.46f;
		}
		else
		{
			x = -192.88f;
		}
	
		cmd.SetPosition( x, y );
		sttxt.SetPosition( x + sttxt_add_x, y );
		
		MenuManager.SetItemExplain( m_menuWindow, itemIdx, m_itemExplain );
	}
	
	protected override void Decision()
	{
		// An empty list does nothing, not even play a sound.
		if( m_itemSyuruiNum == 0 )
		{
			return;
		}
		
		if( m_type == MENU_ID.SHOP_ITEM_BUY_LIST )
		{
			// 持ちきれないので購入出来ない場合もあります
			bool isBuy = true;
			
			// A buy is refused at 99 held. When every item slot is in use, it is allowed only for
			// an item already held 1 to 98 times. Example: full list with 5 held buys; full list
			// with 0 held buzzes.
			int itemNum = MenuManager.GetItemNum( m_syurui[m_select] );
			if( itemNum == 99 )
			{
				// アイテム個数は99まで
				isBuy = false;
			}
			else if( GameCore.m_partyWork._party_item_syurui.Length == MenuManager.GetItemListNum() )
			{
				if( itemNum <= 0 || itemNum >= 99 )
				{
					// アイテムリストがいっぱい
					isBuy = false;
				}
			}
			
			if( isBuy == true )
			{
				SEkettei2();
				NextMenu( MENU_ID.SHOP_ITEM_BUY_CHECK );
			}
			else
			{
				SEbuzzer();
			}
		}
		else
		{
			SEkettei2();
			NextMenu( MENU_ID.SHOP_ITEM_SELL_CHECK );
		}			
	}
	
	/// <summary>
	/// The current row across all pages, and the item index it points to in m_syurui.
	/// </summary>
	public int GetSelect()
	{
		return( m_select );
	}
	
	public int GetSelectItemId()
	{
		return( m_syurui[m_select] );
	}	
}
