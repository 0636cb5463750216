/*
 * Shows the warehouse item list in one of two modes chosen by m_type: depositing from the party
 * inventory or withdrawing from warehouse stock. InitTable builds the parallel id and count arrays
 * (m_syurui, m_sub) and the page limit. For withdrawal it filters stock by the category picked on
 * the preceding MenuWarehousSelect screen. Initialize binds four rows of name, count and icon
 * objects. Decision performs one transfer per confirm, rebuilds or adjusts the tables, then clamps
 * selection, page and cursor before redrawing the list.
 */
using System.Collections.Generic;
using static GS;
using UnityEngine;

//
// 倉庫メニュー リスト画面
//
public class MenuWarehousList : MenuBaseItem
{
    //============================================================
    // コンストラクタ
    //============================================================
    public MenuWarehousList(MENU_ID type) : base(type)
    {
        m_menuWindowName = "storagemenu02";
        // Touch targets are the four item-name labels, one per visible row; the row index doubles
        // as the cursor position within a page.
        m_currentTouchList = new string[4] {
												"mtxt_itm_n_001",
												"mtxt_itm_n_002",
												"mtxt_itm_n_003",
												"mtxt_itm_n_004"
											   };
        // The tables are built here, before Initialize runs, so the list data exists when the
        // window is first set up.
        InitTable();
    }
    //============================================================
    // 初期化処理
    //============================================================
    protected override void Initialize()
    {
        MenuObjectFont mtxt_explian0		   = GetMenuObjectFont("mtxt_cmd_n_001");
        MenuObjectFont sttxt_combat_power_value = GetMenuObjectFont("sttxt_n_001_R");

        // Extra label and value objects are created at the same rectangles as the existing
        // explanation label and value and added to the window.
        MenuObjectFont mtxt_explian02 = new MenuObjectFont("mtxt_cmd_n_003", mtxt_explian0.rect);
        MenuObjectFont sttxt_combat_power_value2 = new MenuObjectFont("sttxt_n_003_R", sttxt_combat_power_value.rect);
        sttxt_combat_power_value2.SetBasePoint(BasePointType.RIGHT);

        m_menuWindow.AddMenuObject(mtxt_explian02);
		m_menuWindow.AddMenuObject(sttxt_combat_power_value2);

        if (m_type == MENU_ID.WAREHOUSE_DEPOSIT)
        {
            m_menuManager.SetSign("pic_n_005", MenuSign.SIGN_ID.ITEM, MenuSign.Point.NO_CANGE);
        }
        else
        {
            m_menuManager.SetSign("pic_n_005", MenuSign.SIGN_ID.WAREHOUSE, MenuSign.Point.NO_CANGE);
        }

        // Row objects follow numbered names: row 0 uses mtxt_itm_n_001, sttxt_motisu_001_R and
        // pic_n_001, up to 004 for row 3.
        for (int i = 0; i < 4; i++)
        {
            m_itemNameTable[i] = GetMenuObjectFont("mtxt_itm_n_" + (i + 1).ToString("000"));
            m_itemSubTable[i] = GetMenuObjectFont("sttxt_motisu_" + (i + 1).ToString("000") + "_R");
            m_itemIconTable[i] = GetMenuObjectTexture("pic_n_" + (i + 1).ToString("000"));
        }
        base.Initialize();

        SetMenuButton(MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN);
    }
    //============================================================
    // アイテム解説開閉
    //============================================================
    private void SetVisibleItemExplain(bool isVisible)
    {
        foreach (string objName in m_itemExplain)
        {
            GetMenuObject(objName).SetVisible(isVisible);
        }
    }
    //============================================================
    // アイテム解説表示制御
    //============================================================
    protected override void SetExplain(int arrayIdx)
    {
        MenuObject mtxt_explian0 = GetMenuObject("mtxt_cmd_n_001");
        MenuObject sttxt_combat_power_value = GetMenuObject("sttxt_n_001_R");

        // 表示するアイテムを決定する
        int table_idx = m_syurui[arrayIdx];
        // The category of the item on that row decides the label position below.
        int item_type = MenuManager.GetItemTypeItemId(table_idx);

        // 言語によって配置が変わるかも
        if (GameCore.m_userProfile.language == 1)
        {
            // Only for language 1 is the explanation moved: the label goes to one of two fixed x
            // positions by category and the value keeps its original distance from the label. For
            // example, label at -250 and value at -100 give sub 150; for category 1 or 3 the label
            // goes to -291.7907 and the value to -141.7907.
            float x = mtxt_explian0.position.x;
            float sub = sttxt_combat_power_value.position.x - x;

            if ((item_type == 1) || (item_type == 3)) { x = -291.7907f; }
            else { x = -234.8119f; }

            FbxObjSetX(mtxt_explian0, x);
            FbxObjSetX(sttxt_combat_power_value, x + sub);
        }

        base.SetExplain(arrayIdx);
    }
    //============================================================
    // 決定
    //============================================================
    protected override void Decision()
    {
        // An empty list has nothing to select, so confirming does nothing.
        if (m_itemSyuruiNum == 0)
        {
            return;
        }

        if (m_type == MENU_ID.WAREHOUSE_DEPOSIT)
        {//	預け入れ
            // Deposit takes the selected inventory position, one item at a time; success and
            // failure differ only in the sound, and the table is rebuilt either way from the party
            // inventory.
            if (MenuManager.WarehouseDepositIemIdx(m_select, true, 1))
            {
                SEkettei3();				// 足りるので預け入れ
            }
            else
            {
                SEbuzzer();				// 足りないのでブザー
            }

            InitTable();
        }
        else
        {
            // Withdrawal passes the item id of the selected row. On success the local count drops
            // by one, and the table is rebuilt only when it reaches zero so the emptied row
            // disappears; otherwise the list keeps its order.
            if (MenuManager.WarehousePull(m_syurui[m_select]))
            {
                SEkettei3();
                m_sub[m_select]--;
                if (m_sub[m_select] == 0)
                {
                    InitTable();
                }
            }
            else
            {
                SEbuzzer();
            }
        }

        //----- 個数を更新しておく ------
        MenuObjectFont fontText = GetMenuObjectFont("sttxt_pagex_R");
        // The page total shown is m_pageMax + 1, so an empty list still reports one page.
        fontText.SetStatusOptionId(m_pageMax + 1);

        // At most one row vanishes per confirm, so stepping the selection and page back by one
        // brings them into range. Example: 5 items, select 4 on page 1; withdrawing the last of
        // that item leaves 4 items, so select becomes 3, m_pageMax 0, page 0 and cursor 3.
        if (m_itemSyuruiNum > 0)
        {
            if (m_select >= m_itemSyuruiNum)
            {
                m_select--;
            }
            if (m_page > m_pageMax)
            {
                m_page--;
            }

            m_cursor = m_select - m_page * 4;
            SetSelectObject(m_currentTouchList[m_cursor], true, true);

            SetExplain();
        }
        else
        {
            // With nothing left, the explanation objects are hidden instead of being refreshed.
            SetVisibleItemExplain(false);
        }

        SetListWindow();
    }
    //============================================================
    // テーブルを作成する
    //============================================================
    private void InitTable()
    {
        if (m_type == MENU_ID.WAREHOUSE_DEPOSIT)
        {//	預け入れ
            m_itemSyuruiNum = MenuManager.GetItemListNum();
            m_syurui = GameCore.m_partyWork._party_item_syurui;
            m_sub = GameCore.m_partyWork._party_item_kazu;
        }
        else
        {//	引出し
            // The category comes from the selection screen one step back in the menu chain; its
            // index 0, 1 or 2 is compared with menu_type below.
            MenuWarehousSelect menuWarehousSelect = GetFindPrevMenu<MenuWarehousSelect>(1);
            int select = menuWarehousSelect.GetSelect();

            List<int> tmp_syurui = new List<int>();
            List<int> tmp_sub = new List<int>();
            int[] stock_item = GameCore.m_partyWork._stock_item;
            // Maps an item category to the selection index that lists it: categories 0 to 2 appear
            // under selection 0, category 3 under 1 and category 4 under 2.
            int[] menu_type = new int[5] {
											0,		// ESI_NONE
											0,		// ESI_ITEM
											0,		// ESI_EQUIPMENT
											1,		// ESI_IMPORTANT
											2		// ESI_RUNE
										  };
            // The stock array is indexed by item id, so i is stored as the id and its value as the
            // count; zero-stock items and items of the ESIX_PAPER category are left out.
            for (int i = 0; i < stock_item.Length; i++)
            {
                if (stock_item[i] <= 0) { continue; }
                int item_type = MenuManager.GetItemTypeItemId((ushort)i);
                if (item_type == (int)EquipSyouhinItem.ESIX_PAPER) { continue; }	// 倉庫には札は表示しない
                if (menu_type[item_type] != select) { continue; }
                tmp_syurui.Add(i);
                tmp_sub.Add(stock_item[i]);
            }
            m_syurui = tmp_syurui.ToArray();
            m_sub = tmp_sub.ToArray();
            m_itemSyuruiNum = m_syurui.Length;
        }
        // Four rows per page, counted from zero: 1 to 4 items give 0, 5 to 8 give 1 and 9 gives 2.
        // With 0 items, (0 - 1) / 4 truncates to 0.
        m_pageMax = (m_itemSyuruiNum - 1) / 4;
    }
}
