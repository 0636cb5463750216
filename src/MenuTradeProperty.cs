/*
 * Four trade menu screens, each built on MenuBase. Each reads its list from game state when
 * constructed, lays out its labels in Initialize, and polls input every frame in Update.
 * MenuTradeProperty pages one at a time through the indices whose _bukken_flag is set.
 * MenuTradeGroupTecSelect lists the groups flagged in _tr_group, ten rows per page, and on
 * decision opens a screen. MenuTradeGroupTec reads that screen's index through GetSelect and hands
 * it back through SetSelect on Cancel. MenuTradeBeardTec lists IDs from GetTradeTacticsIdTable,
 * eight rows per page, with an explanation and a cost for the highlighted entry.
 */
using System.Collections.Generic;
/// <summary>
/// Shows one flagged property per page with its figures, groups and items; L/R wrap around the
/// list, Cancel steps back to the select menu and Close leaves the whole menu.
/// </summary>
public class MenuTradeProperty : MenuBase
{
    /// <summary>
    /// The screen this one was opened from. The constructor reads the starting index from it, and
    /// Cancel writes the final index back so both screens stay on the same entry.
    /// </summary>
    private MenuTradePropertySelect m_menuTradePropertySelect;

    /// <summary>
    /// Positions in _bukken_flag that are true, in ascending order; for flags {false, true, false,
    /// true} this is {1, 3}. m_select indexes this array, not the property data.
    /// </summary>
    private int[] m_propertyTable;

    /// <summary>
    /// Position within m_propertyTable; BtnL and BtnR wrap it so it stays in 0..Length-1.
    /// </summary>
    private int m_select;

    public MenuTradeProperty(MENU_ID type) : base(type)
    {
        //ctor
        this.m_menuWindowName = "trademenu01030202";
        this.m_menuTradePropertySelect = base.GetFindPrevMenu<MenuTradePropertySelect>(1);
        List<int> list = new List<int>();
        bool[] tr_bukken_flag = GameCore.m_partyWork._bukken_flag;
        for (int i = 0; i < tr_bukken_flag.Length; i++)
        {
            if (tr_bukken_flag[i])
            {
                list.Add(i);
            }
        }
        // SetPage indexes m_propertyTable with this value without checking it, so at least one
        // flag must be set and the select menu's index must be below the flagged count.
        this.m_select = this.m_menuTradePropertySelect.GetSelect();
        this.m_propertyTable = list.ToArray();
        // Language 1 keeps the layout positions; any other language shifts the third coin icon and
        // its paired value text 30 units left.
        if (GameCore.m_userProfile.language == 1)
        {
        }
        else
        {
            FbxObjPlusX("pic_coin_003", -30f);
            FbxObjPlusX("trtxt_proac_R", -30f);
        }
    }

    protected override void Initialize()
    {
        string[] array = new string[3]
        {
            "trtxt_refo_R",
            "trtxt_tofu_R",
            "trtxt_proac_R"
        };
        // For each coin/text pair, the icon's centre is set to the text's old left edge plus half
        // the icon width, the text is then moved right by the icon width and anchored left.
        // Example: text x 100, width 60, icon width 20 gives icon x 80 and text x 120.
        for (int i = 0; i < array.Length; i++)
        {
            MenuObject menuObject = GetMenuObject("pic_coin_" + (i + 1).ToString("000"));
            MenuObjectFont menuObjectFont = GetMenuObjectFont(array[i]);
            FbxObjSetX(menuObject, menuObjectFont.position.x - menuObjectFont.width * 0.5f + menuObject.width * 0.5f);
            FbxObjSetX(menuObjectFont, menuObjectFont.position.x + menuObject.width);
            menuObjectFont.SetBasePoint(BasePointType.LEFT);
        }
        MenuManager.TradeMenuBalloon(this.m_menuWindow);
        MenuObjectFont menuObjectFont3 = GetMenuObjectFont("sttxt_page_R");
        MenuObjectFont menuObjectFont2 = GetMenuObjectFont("sttxt_pagex_R");
        // The total page count is the number of flagged properties; the current page number is
        // filled in by SetPage.
        menuObjectFont2.SetStatusOptionId(this.m_propertyTable.Length);
        menuObjectFont3.SetColor(7);
        menuObjectFont2.SetColor(7);
        MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"), GetMenuObjectCharacter("chpic_n_002"));
        SetPage();
        // For language 1, mtxt_cmd_940 is moved so its left edge sits at trtxt_perio_R's old left
        // edge, then trtxt_perio_R is placed right after it using the sum of both half widths; the
        // order matters because the second move reads the first label's new position.
        if (GameCore.m_userProfile.language == 1)
        {
            MenuObjectFont menuObjectFont4 = GetMenuObjectFont("mtxt_cmd_940");
            MenuObjectFont menuObjectFont5 = GetMenuObjectFont("trtxt_perio_R");
            FbxObjSetX(menuObjectFont4, menuObjectFont5.position.x - menuObjectFont5.width * 0.5f + menuObjectFont4.width * 0.5f);
            FbxObjSetX(menuObjectFont5, menuObjectFont4.position.x + (menuObjectFont4.width * 0.5f + menuObjectFont5.width * 0.5f));
            menuObjectFont4.SetBasePoint(BasePointType.RIGHT);
            menuObjectFont5.SetBasePoint(BasePointType.LEFT);
            menuObjectFont4.SetText(menuObjectFont4.GetText() + " ");
        }
        // No centre button is set on this screen, so it has no decision action; only paging, Close
        // and Cancel respond.
        SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
    }

    protected override void Update()
    {
        // Touch input is checked first; any non-empty button name ends the frame's handling, even
        // an unmatched one, so key input is not read in the same frame.
        string text = InputManager.get_button_name_touch_up(0);
        if (text.Length > 0)
        {
            switch (text)
            {
                case "btn_L_btn":
                    BtnL();
                    break;
                case "btn_R_btn":
                    BtnR();
                    break;
                case "btn_left":
                    Close();
                    break;
                case "btn_right":
                    Cancel();
                    break;
            }
            return;
        }
        // Key codes 4 and 512 page left, 8 and 256 page right, 64 closes and 32 cancels; any other
        // positive code is ignored.
        int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
        if (menuInput <= 0)
        {
            return;
        }
        switch (menuInput)
        {
            case 4:
            case 512:
                BtnL();
                break;
            case 8:
            case 256:
                BtnR();
                break;
            case 64:
                Close();
                break;
            case 32:
                Cancel();
                break;
        }
    }

    /// <summary>
    /// Refreshes every label for the property at m_propertyTable[m_select]; sheet and message
    /// lookups take the property index plus one.
    /// </summary>
    private void SetPage()
    {
        MenuObjectFont menuObjectFont = GetMenuObjectFont("sttxt_page_R");
        menuObjectFont.SetStatusOptionId(this.m_select + 1);
        MenuObjectFont menuObjectFont2 = GetMenuObjectFont("mtxt_n_001");
        menuObjectFont2.SetMenuListText(MenuSheetType.TRD_AR, this.m_propertyTable[this.m_select] + 1);
        int num = this.m_propertyTable[this.m_select];
        TradeProperty tradeProperty = TradeData.property[num];
        MenuObjectFont menuObjectFont3 = GetMenuObjectFont("trtxt_refo_R");
        long propertyIncomeAnticipate = TradeManager.GetPropertyIncomeAnticipate(num);
        menuObjectFont3.SetText(MenuManager.GetTradeMoneyText(propertyIncomeAnticipate, false));
        MenuObjectFont menuObjectFont4 = GetMenuObjectFont("trtxt_tofu_R");
        long propertyAsset = TradeManager.GetPropertyAsset(num);
        menuObjectFont4.SetText(MenuManager.GetTradeMoneyText(propertyAsset, false));
        MenuObjectFont menuObjectFont5 = GetMenuObjectFont("mtxt_placem_n");
        menuObjectFont5.SetText(MenuManager.GetPropertyPlace(num));
        MenuObjectFont menuObjectFont6 = GetMenuObjectFont("trtxt_proac_R");
        long propertyFundAnticipate = TradeManager.GetPropertyFundAnticipate(num);
        // Only amounts of 1000000 or more pass true as GetTradeMoneyText's second argument; the
        // other two amounts always pass false.
        menuObjectFont6.SetText(MenuManager.GetTradeMoneyText(propertyFundAnticipate, propertyFundAnticipate >= 1000000));
        int[] partyBelongGroupTable = MenuManager.GetPropartyBelongGroupTable(this.m_propertyTable[this.m_select]);
        // Only four group slots exist, so a fifth and later group from the table is not shown;
        // slots past the table's end are hidden.
        for (int i = 0; i < 4; i++)
        {
            MenuObjectFont menuObjectFont7 = GetMenuObjectFont("mtxt_trdar_" + (i + 1).ToString("000"));
            if (i < partyBelongGroupTable.Length)
            {
                menuObjectFont7.SetVisible(true);
                menuObjectFont7.SetMenuListText(MenuSheetType.TRD_GR_SK, partyBelongGroupTable[i] + 1);
                continue;
            }
            menuObjectFont7.SetVisible(false);
        }
        // One row per itemID entry, whose label objects are named from j+1, so the layout needs as
        // many mtxt_trdit_ and trtxt_trdar_ objects as itemID has entries; an ID of zero or less
        // hides both labels of its row.
        for (int j = 0; j < tradeProperty.itemID.Length; j++)
        {
            MenuObjectFont menuObjectFont8 = GetMenuObjectFont("mtxt_trdit_" + (j + 1).ToString("000"));
            MenuObjectFont menuObjectFont9 = GetMenuObjectFont("trtxt_trdar_" + (j + 1).ToString("000") + "_R");
            if (tradeProperty.itemID[j] > 0)
            {
                menuObjectFont8.SetVisible(true);
                menuObjectFont9.SetVisible(true);
                menuObjectFont8.SetMenuListMsgId(tradeProperty.itemID[j]);
                menuObjectFont9.SetText(TradeManager.GetPropertyItemGrowth(num, j).ToString());
            }
            else
            {
                menuObjectFont8.SetVisible(false);
                menuObjectFont9.SetVisible(false);
            }
        }
        MenuObjectCharacter menuObjectCharacter = GetMenuObjectCharacter("chpic_n_002");
        // The character shown is propertyRace minus one, passed as the character ID.
        menuObjectCharacter.SetCharacterId(tradeProperty.propertyRace - 1, false);
    }

    /// <summary>
    /// Wraps backward: with three entries, 0 becomes -1 and then 2. The page is redrawn before the
    /// select sound plays.
    /// </summary>
    private void BtnL()
    {
        this.m_select--;
        if (this.m_select < 0)
        {
            this.m_select = this.m_propertyTable.Length - 1;
        }
        SetPage();
        SEselect();
    }

    /// <summary>
    /// Wraps forward: with three entries, 2 becomes 3 and then 0.
    /// </summary>
    private void BtnR()
    {
        this.m_select++;
        if (this.m_select >= this.m_propertyTable.Length)
        {
            this.m_select = 0;
        }
        SetPage();
        SEselect();
    }

    /// <summary>
    /// Stores the position within m_propertyTable back on the select menu before returning to it.
    /// </summary>
    private void Cancel()
    {
        this.m_menuTradePropertySelect.SetSelect(this.m_select);
        PrevMenu(MENU_ID.NONE);
        SEcancel();
    }

    /// <summary>
    /// Exits the whole menu through the manager instead of stepping back one screen.
    /// </summary>
    private void Close()
    {
        this.m_menuManager.MenuExit(true);
        SEclose();
    }
}
/// <summary>
/// Lists the flagged groups ten rows per page; the absolute index m_select is shared with
/// MenuTradeGroupTec through GetSelect and SetSelect.
/// </summary>
public class MenuTradeGroupTecSelect : MenuBase
{
    private const int LIST_SIZE = 10;

    /// <summary>
    /// Row on the current page, 0..9; it matches the index into m_currentTouchList.
    /// </summary>
    private int m_cursor;

    /// <summary>
    /// Absolute index into m_wazaArray, always recomputed as m_cursor + 10 * m_page.
    /// </summary>
    private int m_select;

    /// <summary>
    /// Only the first m_wazaMax slots hold group indices, in ascending order; the rest keep their
    /// default value.
    /// </summary>
    private int[] m_wazaArray = new int[48];

    private int m_wazaMax;

    private int m_page;

    private int m_pageMax;

    public MenuTradeGroupTecSelect(MENU_ID type)
        : base(type)
    {
        // ctor
        this.m_menuWindowName = "trademenu01030301";
        // Touch names follow row order (mtxt_trdgrs_001 is row 0), so CursorTouch can map a
        // touched name to a row index.
        this.m_currentTouchList = new string[10];
        for (int i = 0; i < this.m_currentTouchList.Length; i++)
        {
            this.m_currentTouchList[i] = "mtxt_trdgrs_" + (i + 1).ToString("000");
        }
        this.m_wazaMax = 0;
        // Only the first 48 _tr_group flags are scanned, matching the array size.
        for (int j = 0; j < this.m_wazaArray.Length; j++)
        {
            if (GameCore.m_partyWork._tr_group[j])
            {
                this.m_wazaArray[this.m_wazaMax++] = j;
            }
        }
        this.m_cursor = 0;
        this.m_select = 0;
        this.m_page = 0;
        // Highest zero-based page: 10 entries give 0 and 11 give 1; with no entries, integer
        // division of -1 by 10 truncates to 0.
        this.m_pageMax = (this.m_wazaMax - 1) / 10;
    }

    protected override void Initialize()
    {
        MenuObject menuObject = GetMenuObject("pic_coin");
        MenuObjectFont menuObjectFont = GetMenuObjectFont("trtxt_proac_R");
        FbxObjSetX(menuObject, menuObjectFont.position.x - menuObjectFont.width * 0.5f + menuObject.width * 0.5f);
        FbxObjSetX(menuObjectFont, menuObjectFont.position.x + menuObject.width);
        menuObjectFont.SetBasePoint(BasePointType.LEFT);
        MenuManager.TradeMenuBalloon2(this.m_menuWindow);
        SetMenuFontSheetMsgId("mtxt_n_001", MenuSheetType.CMD, 966);
        MenuObjectFont menuObjectFont2 = GetMenuObjectFont("sttxt_page_R");
        MenuObjectFont menuObjectFont3 = GetMenuObjectFont("sttxt_pagex_R");
        menuObjectFont3.SetStatusOptionId(this.m_pageMax + 1);
        menuObjectFont2.SetColor(7);
        menuObjectFont3.SetColor(7);
        // With a single page the L/R page buttons are hidden.
        if (this.m_pageMax == 0)
        {
            GetMenuObject("btn_R_btn").SetVisible(false);
            GetMenuObject("btn_L_btn").SetVisible(false);
        }
        // Cursor and page are derived from m_select, so a value set through SetSelect is reflected
        // here; for example 23 gives page 2, row 3.
        this.m_cursor = this.m_select % 10;
        this.m_page = this.m_select / 10;
        // The highlight is set only when there is at least one row to point at.
        if (this.m_wazaMax > 0)
        {
            SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
        }
        MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"), GetMenuObjectCharacter("chpic_n_002"));
        GetMenuObject("mtxt_trdgre_002").SetVisible(false);
        SetPage();
        SetWindow();
        if (GameCore.m_userProfile.language == 1)
        {
            MenuObjectFont menuObjectFont4 = GetMenuObjectFont("mtxt_cmd_940");
            MenuObjectFont menuObjectFont5 = GetMenuObjectFont("trtxt_perio_R");
            FbxObjSetX(menuObjectFont4, menuObjectFont5.position.x - menuObjectFont5.width * 0.5f + menuObjectFont4.width * 0.5f);
            FbxObjSetX(menuObjectFont5, menuObjectFont4.position.x + (menuObjectFont4.width * 0.5f + menuObjectFont5.width * 0.5f));
            menuObjectFont4.SetBasePoint(BasePointType.RIGHT);
            menuObjectFont5.SetBasePoint(BasePointType.LEFT);
            menuObjectFont4.SetText(menuObjectFont4.GetText() + " ");
            // Language 1 additionally shifts the coin icon and value text 56 units left.
            FbxObjPlusX("pic_coin", -56f);
            FbxObjPlusX("trtxt_proac_R", -56f);
        }
        // Unlike the property screen, the centre button is set to OK and leads to Decision.
        SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
    }

    protected override void Update()
    {
        string text = InputManager.get_button_name_touch_up(0);
        if (text.Length > 0)
        {
            switch (text)
            {
                case "btn_L_btn":
                    BtnL();
                    break;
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
                // When CursorTouch returns true the touch goes straight to Decision; otherwise the
                // row it wrote into m_cursor becomes the new selection and the detail window is
                // refreshed.
                default:
                    if (CursorTouch(ref this.m_cursor, this.m_currentTouchList, text))
                    {
                        Decision();
                        break;
                    }
                    this.m_select = this.m_cursor + 10 * this.m_page;
                    SEselect();
                    SetWindow();
                    break;
            }
            return;
        }
        int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
        if (menuInput <= 0)
        {
            return;
        }
        switch (menuInput)
        {
            case 64:
                Close();
                break;
            case 32:
                Cancel();
                break;
            // Key 16 decides; any code not matched here goes to CursorInput for cursor and page
            // movement.
            case 16:
                Decision();
                break;
            default:
                CursorInput(menuInput);
                break;
        }
    }

    /// <summary>
    /// CursorInputPage moves the row and page over m_wazaMax entries, ten per page; the last two
    /// arguments are passed through unchanged. Nothing is updated unless it reports a move.
    /// </summary>
    private void CursorInput(int input)
    {
        int num = this.m_page;
        if (CursorInputPage(ref this.m_cursor, ref this.m_page, input, 10, this.m_wazaMax, 2, 0))
        {
            SEselect();
            SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
            this.m_select = this.m_cursor + 10 * this.m_page;
            SetWindow();
            // The row labels are rebuilt only when the page changed; a move within a page only
            // updates the highlight and the detail.
            if (this.m_page != num)
            {
                SetPage();
            }
        }
    }

    /// <summary>
    /// Row i shows entry i + 10 * m_page; rows past m_wazaMax are hidden and made untouchable so
    /// they cannot be picked. Example: 13 entries on page 1 show entries 10..12 in rows 0..2.
    /// </summary>
    private void SetPage()
    {
        GetMenuObjectFont("sttxt_page_R").SetStatusOptionId(this.m_page + 1);
        for (int i = 0; i < 10; i++)
        {
            MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_trdgrs_" + (i + 1).ToString("000"));
            int num = i + this.m_page * 10;
            if (num < this.m_wazaMax)
            {
                menuObjectFont.SetMenuListMsgId(this.m_wazaArray[num] + 1);
                menuObjectFont.SetVisible(true);
                menuObjectFont.SetEnableTouch(true);
            }
            else
            {
                menuObjectFont.SetVisible(false);
                menuObjectFont.SetEnableTouch(false);
            }
        }
    }

    /// <summary>
    /// Fills the detail window with the selected group's name and its fund amount, using the same
    /// 1000000 threshold as the other screens.
    /// </summary>
    private void SetWindow()
    {
        MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_trdgre_001");
        MenuObjectFont menuObjectFont2 = GetMenuObjectFont("trtxt_proac_R");
        menuObjectFont.SetMenuListMsgId(this.m_wazaArray[this.m_select] + 1);
        long groupFundAnticipate = TradeManager.GetGroupFundAnticipate(true, this.m_wazaArray[this.m_select], false);
        menuObjectFont2.SetText(MenuManager.GetTradeMoneyText(groupFundAnticipate, groupFundAnticipate >= 1000000));
    }

    /// <summary>
    /// Uses the same path as key code 512 (and BtnR as 256), so the on-screen page buttons and the
    /// keys behave alike.
    /// </summary>
    private void BtnL()
    {
        CursorInput(512);
    }

    private void BtnR()
    {
        CursorInput(256);
    }

    /// <summary>
    /// Does nothing when no group is listed. MenuTradeGroupTec reads m_select through GetSelect
    /// when it is constructed, so the selection must be current before this runs.
    /// </summary>
    private void Decision()
    {
        if (this.m_wazaMax == 0)
        {
            return;
        }
        SEkettei2();
        NextMenu(MENU_ID.TRADE_GROUPTEC, false);
    }

    private void Cancel()
    {
        SEcancel();
        PrevMenu(MENU_ID.NONE);
    }

    private void Close()
    {
        SEclose();
        this.m_menuManager.MenuExit(true);
    }

    public int GetSelect()
    {
        return this.m_select;
    }

    /// <summary>
    /// Sets only m_select; m_cursor and m_page are recomputed from it in Initialize.
    /// </summary>
    public void SetSelect(int select)
    {
        this.m_select = select;
    }
}
/// <summary>
/// Shows one flagged group per page with its fund, properties, bonuses and explanation; L/R wrap
/// through every flagged group.
/// </summary>
public class MenuTradeGroupTec : MenuBase
{
    private const int PROPERTY_MAX = 10;

    private MenuTradeGroupTecSelect m_menuTradeGroupTecSelect;

    private int m_select;

    /// <summary>
    /// Indices of every true _tr_group flag in ascending order, the same ordering the select screen
    /// uses, so a shared index names the same group.
    /// </summary>
    private int[] m_groupTable;

    public MenuTradeGroupTec(MENU_ID type)
        : base(type)
    {
        // ctor
        this.m_menuWindowName = "trademenu01030302";
        this.m_menuTradeGroupTecSelect = base.GetFindPrevMenu<MenuTradeGroupTecSelect>(1);
        List<int> list = new List<int>();
        for (int i = 0; i < GameCore.m_partyWork._tr_group.Length; i++)
        {
            if (GameCore.m_partyWork._tr_group[i])
            {
                list.Add(i);
            }
        }
        this.m_groupTable = list.ToArray();
        // Position within m_groupTable, taken from the select screen; SetPage uses it without a
        // range check.
        this.m_select = this.m_menuTradeGroupTecSelect.GetSelect();
    }

    protected override void Initialize()
    {
        MenuObject menuObject = GetMenuObject("pic_coin");
        MenuObjectFont menuObjectFont = GetMenuObjectFont("trtxt_proac_R");
        FbxObjSetX(menuObject, menuObjectFont.position.x - menuObjectFont.width * 0.5f + menuObject.width * 0.5f);
        FbxObjSetX(menuObjectFont, menuObjectFont.position.x + menuObject.width);
        menuObjectFont.SetBasePoint(BasePointType.LEFT);
        MenuManager.TradeMenuBalloon2(this.m_menuWindow);
        MenuObjectFont menuObjectFont3 = GetMenuObjectFont("sttxt_page_R");
        MenuObjectFont menuObjectFont2 = GetMenuObjectFont("sttxt_pagex_R");
        // The total page count is the number of flagged groups.
        menuObjectFont2.SetStatusOptionId(this.m_groupTable.Length);
        menuObjectFont3.SetColor(7);
        menuObjectFont2.SetColor(7);
        MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"), GetMenuObjectCharacter("chpic_n_002"));
        SetPage();
        if (GameCore.m_userProfile.language == 1)
        {
            MenuObjectFont menuObjectFont4 = GetMenuObjectFont("mtxt_cmd_940");
            MenuObjectFont menuObjectFont5 = GetMenuObjectFont("trtxt_perio_R");
            FbxObjSetX(menuObjectFont4, menuObjectFont5.position.x - menuObjectFont5.width * 0.5f + menuObjectFont4.width * 0.5f);
            FbxObjSetX(menuObjectFont5, menuObjectFont4.position.x + (menuObjectFont4.width * 0.5f + menuObjectFont5.width * 0.5f));
            menuObjectFont4.SetBasePoint(BasePointType.RIGHT);
            menuObjectFont5.SetBasePoint(BasePointType.LEFT);
            menuObjectFont4.SetText(menuObjectFont4.GetText() + " ");
        }
        SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
    }

    protected override void Update()
    {
        string text = InputManager.get_button_name_touch_up(0);
        if (text.Length > 0)
        {
            switch (text)
            {
                case "btn_L_btn":
                    BtnL();
                    break;
                case "btn_R_btn":
                    BtnR();
                    break;
                case "btn_left":
                    Close();
                    break;
                case "btn_right":
                    Cancel();
                    break;
            }
            return;
        }
        int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
        if (menuInput <= 0)
        {
            return;
        }
        switch (menuInput)
        {
            case 4:
            case 512:
                BtnL();
                break;
            case 8:
            case 256:
                BtnR();
                break;
            case 64:
                Close();
                break;
            case 32:
                Cancel();
                break;
        }
    }

    private void SetPage()
    {
        // Index of the shown group; every lookup below uses it, and sheet entries take it plus
        // one.
        int num = this.m_groupTable[this.m_select];
        MenuObjectFont menuObjectFont = GetMenuObjectFont("sttxt_page_R");
        MenuObjectFont menuObjectFont2 = GetMenuObjectFont("mtxt_n_001");
        MenuObjectFont menuObjectFont3 = GetMenuObjectFont("trtxt_proac_R");
        menuObjectFont.SetStatusOptionId(this.m_select + 1);
        menuObjectFont2.SetMenuListText(MenuSheetType.TRD_GR_SK, num + 1);
        long groupFundAnticipate = TradeManager.GetGroupFundAnticipate(true, num, false);
        menuObjectFont3.SetText(MenuManager.GetTradeMoneyText(groupFundAnticipate, groupFundAnticipate >= 1000000));
        int[] groupTecPropertyTable = TradeManager.GetGroupTecPropertyTable(true, num, false);
        // Up to ten property names from the group's table are shown; unused slots are hidden.
        for (int i = 0; i < 10; i++)
        {
            MenuObjectFont menuObjectFont4 = GetMenuObjectFont("mtxt_trdar_" + (i + 1).ToString("000"));
            if (i < groupTecPropertyTable.Length)
            {
                menuObjectFont4.SetMenuListMsgId(groupTecPropertyTable[i] + 1);
                menuObjectFont4.SetVisible(true);
            }
            else
            {
                menuObjectFont4.SetVisible(false);
            }
        }
        MenuObjectFont menuObjectFont5 = GetMenuObjectFont("trtxt_funbo_R");
        menuObjectFont5.SetText(TradeManager.GetGroupFundBonus(true, num, false).ToString());
        MenuObjectFont menuObjectFont6 = GetMenuObjectFont("trtxt_probo_R");
        menuObjectFont6.SetText(TradeManager.GetGroupProduceBonus(num).ToString());
        MenuObjectFont menuObjectFont7 = GetMenuObjectFont("mtxt_trdtae_001");
        menuObjectFont7.SetMenuListText(MenuSheetType.TRD_GR_EX, num + 1);
        // Only the first explanation line is used; the second is hidden on every refresh.
        GetMenuObjectFont("mtxt_trdtae_002").SetVisible(false);
    }

    /// <summary>
    /// Unlike the property screen, the sound plays before the index changes; wrap works as in
    /// MenuTradeProperty.
    /// </summary>
    private void BtnR()
    {
        SEselect();
        this.m_select++;
        if (this.m_select >= this.m_groupTable.Length)
        {
            this.m_select = 0;
        }
        SetPage();
    }

    private void BtnL()
    {
        SEselect();
        this.m_select--;
        if (this.m_select < 0)
        {
            this.m_select = this.m_groupTable.Length - 1;
        }
        SetPage();
    }

    /// <summary>
    /// Writes the current position back so the select screen's m_select follows the group last
    /// shown here.
    /// </summary>
    private void Cancel()
    {
        SEcancel();
        this.m_menuTradeGroupTecSelect.SetSelect(this.m_select);
        PrevMenu(MENU_ID.NONE);
    }

    private void Close()
    {
        SEclose();
        this.m_menuManager.MenuExit(true);
    }
}
/// <summary>
/// Lists the IDs from GetTradeTacticsIdTable eight rows per page, with the highlighted entry's
/// explanation and cost; it has no decision action.
/// </summary>
public class MenuTradeBeardTec : MenuBase
{
    private const int LIST_SIZE = 8;

    private int m_cursor;

    private int m_select;

    private int[] m_wazaTable;

    private int m_page;

    private int m_pageMax;

    public MenuTradeBeardTec(MENU_ID type) : base(type)
    {
        // ctor
        this.m_menuWindowName = "trademenu010304";
        this.m_currentTouchList = new string[8];
        for (int i = 0; i < this.m_currentTouchList.Length; i++)
        {
            this.m_currentTouchList[i] = "mtxt_trdtas_" + (i + 1).ToString("000");
        }
        this.m_wazaTable = MenuManager.GetTradeTacticsIdTable();
        this.m_cursor = 0;
        this.m_select = 0;
        this.m_page = 0;
        // Highest zero-based page, as in the group select: 8 entries give 0 and 9 give 1.
        this.m_pageMax = (this.m_wazaTable.Length - 1) / 8;
    }

    protected override void Initialize()
    {
        MenuObject menuObject = GetMenuObject("pic_coin");
        MenuObjectFont menuObjectFont = GetMenuObjectFont("trtxt_proac_R");
        FbxObjSetX(menuObject, menuObjectFont.position.x - menuObjectFont.width * 0.5f + menuObject.width * 0.5f);
        FbxObjSetX(menuObjectFont, menuObjectFont.position.x + menuObject.width);
        menuObjectFont.SetBasePoint(BasePointType.LEFT);
        MenuManager.TradeMenuBalloon2(this.m_menuWindow);
        GetMenuObject("mtxt_trdtae_002").SetVisible(false);
        MenuObjectFont menuObjectFont3 = GetMenuObjectFont("sttxt_page_R");
        MenuObjectFont menuObjectFont2 = GetMenuObjectFont("sttxt_pagex_R");
        menuObjectFont2.SetStatusOptionId(this.m_pageMax + 1);
        menuObjectFont3.SetColor(7);
        menuObjectFont2.SetColor(7);
        // The highlight is set only when the table is not empty.
        if (this.m_wazaTable.Length != 0)
        {
            SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
        }
        GetMenuObjectFont("mtxt_n_001").SetMenuListText(MenuSheetType.CMD, 967);
        MenuManager.InitTradeMenuPlayarAndSecretary(GetMenuObjectCharacter("chpic_n_001"), GetMenuObjectCharacter("chpic_n_002"));
        SetPage();
        SetExplain();
        if (GameCore.m_userProfile.language == 1)
        {
            MenuObjectFont menuObjectFont4 = GetMenuObjectFont("mtxt_cmd_940");
            MenuObjectFont menuObjectFont5 = GetMenuObjectFont("trtxt_perio_R");
            FbxObjSetX(menuObjectFont4, menuObjectFont5.position.x - menuObjectFont5.width * 0.5f + menuObjectFont4.width * 0.5f);
            FbxObjSetX(menuObjectFont5, menuObjectFont4.position.x + (menuObjectFont4.width * 0.5f + menuObjectFont5.width * 0.5f));
            menuObjectFont4.SetBasePoint(BasePointType.RIGHT);
            menuObjectFont5.SetBasePoint(BasePointType.LEFT);
            menuObjectFont4.SetText(menuObjectFont4.GetText() + " ");
        }
        SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
    }

    protected override void Update()
    {
        string text = InputManager.get_button_name_touch_up(0);
        if (text.Length > 0)
        {
            switch (text)
            {
                case "btn_L_btn":
                    BtnL();
                    break;
                case "btn_R_btn":
                    BtnR();
                    break;
                case "btn_left":
                    Close();
                    break;
                case "btn_right":
                    Cancel();
                    break;
                // A true result from CursorTouch does nothing here; otherwise the touched row
                // updates m_select and the explanation.
                default:
                    if (CursorTouch(ref this.m_cursor, this.m_currentTouchList, text))
                        break;
                    this.m_select = this.m_cursor + 8 * this.m_page;
                    SetExplain();
                    SEselect();
                    break;
            }
            return;
        }
        int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
        if (menuInput <= 0)
        {
            return;
        }
        switch (menuInput)
        {
            case 64:
                Close();
                break;
            case 32:
                Cancel();
                break;
            default:
                CursorInput(menuInput);
                break;
        }
    }

    /// <summary>
    /// Same paging scheme as the group select screen, with eight rows per page over the table
    /// length.
    /// </summary>
    private void CursorInput(int input)
    {
        int num = this.m_page;
        if (CursorInputPage(ref this.m_cursor, ref this.m_page, input, 8, this.m_wazaTable.Length, 2, 0))
        {
            SEselect();
            SetSelectObject(this.m_currentTouchList[this.m_cursor], true, true);
            this.m_select = this.m_cursor + 8 * this.m_page;
            SetExplain();
            if (this.m_page != num)
            {
                SetPage();
            }
        }
    }

    /// <summary>
    /// Shows the explanation and cost for m_wazaTable[m_select]; with an empty table both labels
    /// are hidden.
    /// </summary>
    private void SetExplain()
    {
        MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_trdtae_001");
        MenuObjectFont menuObjectFont2 = GetMenuObjectFont("trtxt_proac_R");
        if (this.m_wazaTable.Length != 0)
        {
            TradeBeardTec tradeBeardTec = TradeData.beardTec[this.m_wazaTable[this.m_select]];
            menuObjectFont.SetMenuListText(MenuSheetType.TRD_TA_EX, this.m_wazaTable[this.m_select] + 1);
            if (GameCore.m_userProfile.language == 1)
            {
                menuObjectFont.SetScale(1f);
                // For language 1 the scale is reset to 1 first, so a shrink from an earlier entry
                // does not carry over. The text width, scaled by fontScale, is then compared with
                // 480; a width of 600 sets the y scale to 480 / 600 = 0.8.
                int maxWidthSize = 480;
                int num = GS.StrDot2(menuObjectFont.GetText());
                num = (int)((float)num * menuObjectFont.fontScale);
                if (num > maxWidthSize)
                {
                    float num2 = 1f * (float)maxWidthSize / (float)num;
                    UnityEngine.Vector3 scale = menuObjectFont.scale;
                    scale.y = num2;
                    menuObjectFont.scale = scale;
                }
            }
            menuObjectFont2.SetText(MenuManager.GetTradeMoneyText(tradeBeardTec.cost, false));
        }
        else
        {
            // Hidden labels are not shown again here; this branch runs only when the table is
            // empty, and the table is set once in the constructor.
            menuObjectFont.SetVisible(false);
            menuObjectFont2.SetVisible(false);
        }
    }

    /// <summary>
    /// Row i shows entry i + 8 * m_page; rows past the table's end are made untouchable and hidden.
    /// </summary>
    private void SetPage()
    {
        GetMenuObjectFont("sttxt_page_R").SetStatusOptionId(this.m_page + 1);
        for (int i = 0; i < 8; i++)
        {
            MenuObjectFont menuObjectFont = GetMenuObjectFont("mtxt_trdtas_" + (i + 1).ToString("000"));
            int num = i + this.m_page * 8;
            if (num < this.m_wazaTable.Length)
            {
                menuObjectFont.SetMenuListMsgId(this.m_wazaTable[num] + 1);
                menuObjectFont.SetEnableTouch(true);
                menuObjectFont.SetVisible(true);
            }
            else
            {
                menuObjectFont.SetEnableTouch(false);
                menuObjectFont.SetVisible(false);
            }
        }
    }

    private void BtnL()
    {
        CursorInput(512);
    }

    private void BtnR()
    {
        CursorInput(256);
    }

    /// <summary>
    /// Returns to the previous screen; no selection is written back from this screen.
    /// </summary>
    private void Cancel()
    {
        SEcancel();
        PrevMenu(MENU_ID.NONE);
    }

    private void Close()
    {
        SEclose();
        this.m_menuManager.MenuExit(true);
    }
}
