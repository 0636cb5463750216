/*
 * Four menu screens for saving, loading and browsing the story: a paged slot picker for save, load
 * and handover modes, a yes/no confirmation that runs the chosen save or load, a story guide top
 * menu and a two-level world memories menu. The picker turns its page and row into a slot number
 * of the static SaveData.m_SaveData table, and the confirmation reads that number in its
 * constructor through GetPrevMenu(1), so it must sit directly on top of the picker. After yes, the
 * confirmation starts SaveData.Save or SaveData.Load, polls SaveData.IsCurrentSaveLoad each frame,
 * and then returns to a menu or rebuilds the field from GameCore data. The story guide opens the
 * memories menu from its third row, and both screens show new marks from ScenarioManager flags 3
 * and 4. Outside that wait, each Update reads a touch release first and key input only when no
 * object was touched.
 */
using UnityEngine;

internal class MenuSaveLoadSelect : MenuBase
{
    /// <summary>
    /// Rows per page. With 16 slots the constructor derives m_pageMax 3, so pages 0 to 3 cover
    /// slots 1 to 16.
    /// </summary>
    private const int LIST_SIZE = 4;
    /// <summary>
    /// Row index of the emergency row. It equals LIST_SIZE, which is the value GetSaveSlot tests to
    /// map that row to slot 0.
    /// </summary>
    private const int AUTO_SAVE = 4;

    /// <summary>
    /// Rows 0 to 3 map to paged slots and row 4 maps to slot 0. This holds only when m_currentTouchList has five
    /// entries.
    /// </summary>
    private int m_select;       // com seleção no menu (quando 4, significa que está selecionado o save de emergência)
    private int m_selectNum;
    private int m_page;         // índice da página selecionada
    /// <summary>
    /// Highest page index, not the page count; the page total label shows m_pageMax+1.
    /// </summary>
    private int m_pageMax;

    /// <summary>
    /// Marker placed by CursorFunc; assigned in Initialize.
    /// </summary>
    private MenuObject m_tatsujin;
    private readonly int[]  m_saveSlotTable = new int[5]{1,2,3,4,0};
    /// <summary>
    /// Occupancy per row of the visible page, filled by SetSaveSlotWindow and read by Decision to
    /// refuse empty slots in load and handover mode; index 4 is the emergency row.
    /// </summary>
    private bool[]          m_isSaveTable = new bool[5];
    
    public MenuSaveLoadSelect(MENU_ID type) : base(type)
    {
        m_menuWindowName = "mainmenu0801";
        m_type = type;
        // Save mode gets only four rows, so slot 0 is never offered for saving; load and handover
        // add the fifth row that GetSaveSlot maps to slot 0.
        if(type == MENU_ID.SAVE_SELECT)
            m_currentTouchList = new string[]{"mtxt_cmd_039_001_C", "mtxt_cmd_039_002_C", "mtxt_cmd_039_003_C", "mtxt_cmd_039_004_C"};
        else
            m_currentTouchList = new string[]{"mtxt_cmd_039_001_C", "mtxt_cmd_039_002_C", "mtxt_cmd_039_003_C", "mtxt_cmd_039_004_C", "mtxt_cmd_039_005_C"};
        
        m_select    = 0;
        int totalSaveSlot = 16;
        m_page      = 0;
        // Integer division: (16-1)/4 = 3, giving four pages. A total of 17 would give 4 and a
        // fifth page holding only slot 17.
        m_pageMax   = (totalSaveSlot-1) / LIST_SIZE;

        // Reopens the cursor on the last used slot. Example: slot 7 gives row (7-1)%4 = 2 on page
        // (7-1)/4 = 1. Slot 0 leaves row 0 on page 0.
        if(SaveData.m_CurrentSaveLoadSlot > 0)
        {
            m_select = (SaveData.m_CurrentSaveLoadSlot-1) % LIST_SIZE;
            m_page   = (SaveData.m_CurrentSaveLoadSlot-1) / LIST_SIZE;
        }
    }
    
    ~MenuSaveLoadSelect()
    {
        
    }
    
    protected override void Initialize()
    {   
        m_menuManager.ChangeWall(1);

        MenuObjectButton btn_L_btn = GetMenuObjectButton("btn_L_btn001");
        // The shared L/R buttons are unregistered, renamed and registered again, so touches report
        // the names btn_L_btn and btn_R_btn that Update switches on.
        btn_L_btn.ReleaseTouchList();
        btn_L_btn.SetName("btn_L_btn");
        btn_L_btn.ChangeTexture("L_btn", false);
        btn_L_btn.RegisterTouchList(true);

        MenuObjectButton btn_R_btn = GetMenuObjectButton("btn_R_btn002");
        btn_R_btn.ReleaseTouchList();
        btn_R_btn.SetName("btn_R_btn");
        btn_R_btn.ChangeTexture("R_btn", false);
        btn_R_btn.RegisterTouchList(true);

        MenuObjectFont sttxt_page_R     = GetMenuObjectFont("sttxt_page_R");
        MenuObjectFont sttxt_pagex_R    = GetMenuObjectFont("sttxt_pagex_R");
        // The page total is written once here; the current page number is rewritten by
        // SetSaveSlotWindow on every page change.
        sttxt_pagex_R.SetStatusOptionId(m_pageMax+1);
        
        sttxt_page_R.SetColor(7);
        sttxt_pagex_R.SetColor(7);

        MenuObjectFont mtxt_cmd_034 = GetMenuObjectFont("mtxt_cmd_034");
        MenuObjectFont mtxt_cmd_035     = GetMenuObjectFont("mtxt_cmd_035");
        mtxt_cmd_034.SetMenuListMsgId(35);
        mtxt_cmd_035.SetMenuListMsgId(34);

		// Sign and bottom buttons depend on the mode; load mode gets no Close button, save and
		// handover do.
		switch(m_type)
        {
            case MENU_ID.SAVE_SELECT :
            {
                m_menuManager.SetSign("pic_n_001", MenuSign.SIGN_ID.SAVE, MenuSign.Point.NO_CANGE);
                SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
                break;
            }

            case MENU_ID.LOAD_SELECT :
            {
                m_menuManager.SetSign("pic_n_001", MenuSign.SIGN_ID.LOAD, MenuSign.Point.NO_CANGE);
                SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
                break;
            }
			
			default :
                m_menuManager.SetSign("pic_n_001", MenuSign.SIGN_ID.HANDOVER, MenuSign.Point.NO_CANGE);
                SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
                break;
        }
        // CursorFunc becomes the base cursor callback and is also called directly by BtnL and
        // BtnR; it reads m_select, m_page and m_tatsujin, so all three must be set before either
        // path runs.
        m_cursorInputFunc = new MenuBase.CursorInputFunc(CursorFunc);
        // Titles and m_isSaveTable are filled before the first selection, so Decision reads
        // occupancy for the page that is shown.
        SetSaveSlotWindow();
        
        // Assigned before anything here can reach CursorFunc, which dereferences it without a null
        // check.
        m_tatsujin = GetMenuObject("pic_tatsujin");
        SetSelectObject(m_menuWindow.GetMenuObject<MenuObjectFont>(m_currentTouchList[m_select]), true, true);
    }

    protected override void Update()
    {
        // A touch release takes priority; keys are read only on a frame where no object name was
        // reported.
        string objName = InputManager.get_button_name_touch_up(0);

        if(objName.Length > 0)
        {
            switch (objName)
            {
                case "btn_L_btn":   BtnL();         break;
                case "btn_R_btn":   BtnR();         break;
                case "btn_left":    Close();        break;
                case "btn_right":   Cancel();       break;
                default :
                {
                    // When CursorTouch returns true the touched row is decided at once; otherwise
                    // only the select sound plays.
                    if(CursorTouch(ref m_select, m_currentTouchList, objName)) // alterando a seleção do cursor
                        Decision();
                    else
                        SEselect();

                    break;
                }
            }
        }
        else
        {
            int input = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);//メニューの操作を取得
            if(input > 0)
            {
                switch(input)
                {
                    default :
                    {
                        // Vertical moves span every row, including the emergency row in load and
                        // handover mode.
                        if(CursorInput(ref m_select, input, 1, m_currentTouchList.Length)) // mudando seleção no cursor
                        {
                            SetSelectObject(m_currentTouchList[m_select], true, true);
                            SEselect();
                        }
                        break;
                    }
                    
                    case InputManager.Key.DECIDE : Decision();  break;
                    
                    case InputManager.Key.CANCEL :  Cancel();   break; // voltar
                    
                    case InputManager.Key.CLOSE :   Close();    break; // fechar (semelhante ao cancel mas, envia SEclose)
                    
                    case InputManager.Key.LEFT : case InputManager.Key.L3:
                    {
                        // On the emergency row LEFT does nothing, because that row does not page;
                        // L3 still pages, and the row stays 4, so GetSaveSlot keeps returning 0.
                        if(input == InputManager.Key.LEFT && m_select == AUTO_SAVE)
                            break;
                        
                        BtnL();
                        break;
                    }

                    case InputManager.Key.RIGHT :   case InputManager.Key.R3:
                    {
                        // Same rule as LEFT: RIGHT is ignored on the emergency row, R3 is not.
                        if(input == InputManager.Key.RIGHT && m_select == AUTO_SAVE)
                            break;
                        
                        BtnR();
                        break;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Converts row and page into an index of SaveData.m_SaveData: rows 0 to 3 give row + 1 +
    /// 4*page, so row 1 on page 2 gives 10, and row 4 gives 0. MenuSaveLoadCheck reads this through
    /// GetPrevMenu(1).
    /// </summary>
    public int GetSaveSlot()
    {
        return (m_select == LIST_SIZE) ? 0 : m_select+1 + m_page*LIST_SIZE;
    }

    private void SetSaveSlotWindow()
    {   
        // Redraws the visible page's four titles and occupancy flags; called from Initialize and
        // after every page change.
        MenuObjectFont mtxt_page_num_R = GetMenuObjectFont("sttxt_page_R");
        mtxt_page_num_R.SetStatusOptionId(m_page+1);

        // Five names are listed but the loop uses only the first four; the fifth row is handled
        // after the loop.
        string[] titleStr = new string[]{"mtxt_cmd_039_001_C", "mtxt_cmd_039_002_C", "mtxt_cmd_039_003_C", "mtxt_cmd_039_004_C", "mtxt_cmd_039_005_C"};
        var saveData = SaveData.m_SaveData;
        for(int i=0; i<4; i++) // save data
        {
            MenuObjectFont titleText = GetMenuObjectFont(titleStr[i]);
            // Same formula as GetSaveSlot for rows 0 to 3; page 3, row 3 gives 16, the highest
            // slot.
            int slot = i+1 + m_page*LIST_SIZE;
            // An occupied slot shows the hero name stored in it; an empty one shows list text 39
            // and is marked false, so Decision refuses it outside save mode.
            if(saveData[slot] != null) // there's a save already
            {
                m_isSaveTable[i] = true;

                titleText.SetText(saveData[slot].m_partyWork._hero_name);
            }
            else
            {
                m_isSaveTable[i] = false;

                titleText.SetMenuListText(MenuSheetType.CMD, 39);
            }
        }
        
        // Save mode hides the fifth row and its highlight. Other modes show the emergency slot's
        // hero name only when slot 0 is occupied; m_isSaveTable[4] is only ever set here and
        // starts false.
        if(m_type == MENU_ID.SAVE_SELECT)
        {
            GetMenuObject("pic_active_002").SetVisible(false);
            GetMenuObject("mtxt_cmd_039_005_C").SetVisible(false);
        }
        else    // emergency save
        {
            if(saveData[0] != null)
            {
                MenuObjectFont titleText5 = GetMenuObjectFont("mtxt_cmd_039_005_C");
                titleText5.SetText(saveData[0].m_partyWork._hero_name);
                m_isSaveTable[4] = true;
            }
        }
    }

    /// <summary>
    /// Advances one page, wrapping from m_pageMax to 0, then redraws titles and details. The row
    /// index is kept, so the cursor stays on the same row of the new page.
    /// </summary>
    private void BtnR()
    {
        SEselect();
        if(++m_page > m_pageMax) 
            m_page = 0;

        SetSaveSlotWindow();
        CursorFunc();
    }
    
    /// <summary>
    /// Goes back one page, wrapping from 0 to m_pageMax.
    /// </summary>
    private void BtnL()
    {
        SEselect();
        if(--m_page < 0) 
            m_page = m_pageMax;

        SetSaveSlotWindow();
        CursorFunc();
    }

    /// <summary>
    /// Save mode goes to SAVE_CHECK even for an empty slot; load and handover play the buzzer and
    /// stay unless the row is occupied. The slot is not passed on here; the next menu reads
    /// GetSaveSlot.
    /// </summary>
    private void Decision()
    {
        if(m_type == MENU_ID.SAVE_SELECT)
        {
            SEkettei2();
            NextMenu(MENU_ID.SAVE_CHECK, false);
        }
        else if(m_type == MENU_ID.LOAD_SELECT)
        {
            if(m_isSaveTable[m_select]) { SEkettei2(); NextMenu(MENU_ID.LOAD_CHECK, false); }
            else                          SEbuzzer();
        }
        else // TITLE_HANDOVER_SELECT
        {
            if(m_isSaveTable[m_select]) { SEkettei2();
                NextMenu(MENU_ID.TITLE_HANDOVER_CHECK, false); }
            else                            SEbuzzer();
        }
    }

    /// <summary>
    /// In save mode Close leaves the whole menu; from load or handover it returns to the title menu
    /// with a fade. Handover plays the second cancel sound instead of the close sound.
    /// </summary>
    private void Close()
    {
        if(m_type == MENU_ID.TITLE_HANDOVER_SELECT)  SEcancel2();
        else                                         SEclose();

        if(m_type == MENU_ID.SAVE_SELECT)
            m_menuManager.MenuExit(true);
        else
        {
            PrevMenu(MENU_ID.TITLE);
            m_menuManager.SetIsFadeChange(true, false);
        }
    }

    /// <summary>
    /// Steps back one menu; only load mode requests a fade for that step.
    /// </summary>
    private void Cancel()
    {
        if(m_type == MENU_ID.TITLE_HANDOVER_SELECT)  SEcancel2();
        else                                         SEcancel();
                                                    
        if(m_type == MENU_ID.LOAD_SELECT)
            m_menuManager.SetIsFadeChange(true, false);

        m_menuManager.PrevMenu(MENU_ID.NONE);
    }
//  =========================================================================================
    private void CursorFunc()
    {
        // Redraws the detail panel for the slot under the cursor. An empty slot hides the listed
        // labels and shows mtxt_cmd_040; an occupied one fills them from the slot's party data and
        // its first player entry.
        int slot = GetSaveSlot();
        bool exist = (SaveData.m_SaveData[slot] != null);
        
        MenuObjectCharacter chpic_n = GetMenuObjectCharacter("chpic_n");
        MenuObjectFont mtxt_cmd_031     = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_031");
        MenuObjectFont mtxt_cmd_032     = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_032");
        MenuObjectFont mtxt_cmd_033     = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_033");
        MenuObjectFont mtxt_cmd_034     = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_034");
        MenuObjectFont mtxt_cmd_035     = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_035");
        MenuObjectFont sttxt_time       = m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_time");
        MenuObjectFont sttxt_hp_R       = m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_hp_R");
        MenuObjectFont sttxt_lp_R       = m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_lp_R");
        MenuObjectFont sttxt_lpmax_R    = m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_lpmax_R");
        MenuObjectFont sttxt_waza_R     = m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_waza_R");
        MenuObjectFont sttxt_wazax_R    = m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_wazax_R");
        MenuObjectFont sttxt_jutsu_R    = m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_jutsu_R");
        MenuObjectFont sttxt_jutsux_R   = m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_jutsux_R");
        MenuObjectFont mtxt_placem_n    = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_placem_n");
        MenuObjectTexture pic_chimei    = m_menuWindow.GetMenuObject<MenuObjectTexture>("pic_chimei");
        MenuObjectTexture pic_slashbk_001 = m_menuWindow.GetMenuObject<MenuObjectTexture>("pic_slashbk_001");
        MenuObjectTexture pic_slashbk_002 = m_menuWindow.GetMenuObject<MenuObjectTexture>("pic_slashbk_002");
        MenuObjectTexture pic_slashbk_003 = m_menuWindow.GetMenuObject<MenuObjectTexture>("pic_slashbk_003");
        MenuObjectFont mtxt_cmd_040 = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_040_C");

        // These 18 objects switch together with the occupancy; chpic_n and m_tatsujin are handled
        // in the branches below because they need more than visibility.
        MenuObjectBase[] objTable = new MenuObjectBase[]{mtxt_cmd_031,mtxt_cmd_032,mtxt_cmd_033,mtxt_cmd_034,mtxt_cmd_035,sttxt_time,
                                                    sttxt_hp_R,sttxt_lp_R,sttxt_lpmax_R,sttxt_jutsu_R,sttxt_jutsux_R,
                                                    sttxt_waza_R,sttxt_wazax_R,mtxt_placem_n,pic_chimei,
                                                    pic_slashbk_001,pic_slashbk_002,pic_slashbk_003};

        for(int i=0; i<objTable.Length; i++) objTable[i].SetVisible(exist);

        mtxt_cmd_040.SetVisible(!exist);

        if(exist)
        {
            var partyWork = SaveData.m_SaveData[slot].m_partyWork;
            // The panel uses index 0 of m_playerWork, not the _tsuikajun order that SaveLoadEnd
            // uses for the field player.
            var playerWork = SaveData.m_SaveData[slot].m_playerWork[0];
            chpic_n.SetVisible(true);
            chpic_n.SetCharacterId(playerWork._looks, true);

            // The divisions treat the value as seconds: 7384 gives 7384/3600 = 2 hours and
            // (7384/60)%60 = 3 minutes, shown as "02:03". The "00" format pads but does not cap,
            // so 100 hours shows "100".
            int playTime = partyWork._play_time;
            int playHour = playTime/ 3600;
            int playMinute = (playTime/ 60) % 60;
            sttxt_time.SetText(playHour.ToString("00") + ":" + playMinute.ToString("00"));

            int hp = playerWork._hp;
            sttxt_hp_R.SetText(hp.ToString());

            int lp = playerWork._lp;
            int lpMax= playerWork._lp_max;
            // A truncated percent picks the color: exactly 100 gives 0, above 25 gives 5, 25 or
            // less gives 3. Example: 30 of 120 is 25, so color 3. A max of 0 leaves rate at 100; a
            // value above its max gives more than 100 and color 5.
            int rate = 100;
            if(lpMax > 0)   rate = (int)(1.0f*lp/lpMax*100.0f);

            if(rate == 100)     sttxt_lp_R.SetColor(0);
            else if(rate > 25)  sttxt_lp_R.SetColor(5);
            else                sttxt_lp_R.SetColor(3);

            sttxt_lp_R.SetText(lp.ToString());
            sttxt_lpmax_R.SetText(lpMax.ToString());

            int wazaP = playerWork._waza_p;
            int wazaMax= playerWork._waza_p_max;
            // Rate is reset to 100 before each pair, so a zero max never inherits the previous
            // pair's percent.
            rate = 100;
            if(wazaMax > 0)   rate = (int)(1.0f*wazaP/wazaMax*100.0f);

            if(rate == 100)  sttxt_jutsu_R.SetColor(0);
            else if(rate > 25) sttxt_jutsu_R.SetColor(5);
            else             sttxt_jutsu_R.SetColor(3);

            sttxt_jutsu_R.SetText(wazaP.ToString());
            sttxt_jutsux_R.SetText(wazaMax.ToString());

            int jutsuP = playerWork._jyutu_p;
            int jutsuMax = playerWork._jyutu_p_max;
            rate = 100;
            if(jutsuMax > 0)   rate = (int)(1.0f*jutsuP/jutsuMax*100.0f);

            if(rate == 100)      sttxt_waza_R.SetColor(0);
            else if(rate > 25) sttxt_waza_R.SetColor(5);
            else                sttxt_waza_R.SetColor(3);

            sttxt_waza_R.SetText(jutsuP.ToString());
            sttxt_wazax_R.SetText(jutsuMax.ToString());

            mtxt_placem_n.SetText(partyWork._hero_map_name);
            
            // The marker shows only when one max dominates: wazaMax at least 45 + 10*jutsuMax puts
            // it on sttxt_jutsu_R's row, jutsuMax at least 45 + 10*wazaMax on sttxt_waza_R's row.
            // Example: wazaMax 60, jutsuMax 1 gives 60 >= 55, the first row. Only y changes; with
            // non-negative maxima both tests cannot hold at once.
            m_tatsujin.SetVisible(true);
            Vector2 pos = m_tatsujin.position;

            if(wazaMax >= 45+10*jutsuMax)
            {
                pos.y = sttxt_jutsu_R.position.y;
                m_tatsujin.position = pos;
            }
            else if(jutsuMax >= 45+10*wazaMax)
            {
                pos.y = sttxt_waza_R.position.y;
                m_tatsujin.position = pos;
            }
            else
                m_tatsujin.SetVisible(false);
        }
        else
        {
            chpic_n.SetVisible(false); // simple person portrait
            // Hidden for an empty slot, so no marker from the previously viewed slot remains.
            m_tatsujin.SetVisible(false);
        }
    }
}

//=============================================================================================
// e quando altera para a aba de ações
//=============================================================================================

internal class MenuSaveLoadCheck : MenuBase
{
    /// <summary>
    /// Built in Initialize from m_saveSlot.
    /// </summary>
    private MenuSimpleStatusDisplay m_charaDis;
    /// <summary>
    /// Null when saving into an empty slot; Initialize then hides the summary objects.
    /// </summary>
    private SaveData.SaveDataOne m_saveData;
    private int m_select;
    /// <summary>
    /// Captured once in the constructor and used by the status display, Save and Load.
    /// </summary>
    private int m_saveSlot;
    private int m_proc; // quando não zero, leva para ação: Save... (Exe: SaveLoadEnd())

    public MenuSaveLoadCheck(MENU_ID type) : base(type)
    {
        m_menuWindowName = "mainmenu0802";

        // The menu at depth 1 must be a MenuSaveLoadSelect; any other type makes this cast throw
        // InvalidCastException, so this screen can only be opened directly over the picker.
        m_saveSlot = ((MenuSaveLoadSelect)m_menuManager.GetPrevMenu(1)).GetSaveSlot();
        m_saveData = SaveData.m_SaveData[m_saveSlot];

        // Row 0 is yes and row 1 is no, as Decision reads them.
        m_currentTouchList = new string[]{"mtxt_cmd_022_C", "mtxt_cmd_021_C"};

        m_select    = 0;
        m_proc      = 0;
    }
    
    ~MenuSaveLoadCheck()
    {
        m_charaDis  = null;
    }

    protected override void Initialize()
    {
        MenuObject pic_chimei = GetMenuObject("pic_chimei");
        MenuObject pic_coin   = GetMenuObject("pic_coin");
        MenuObjectFont sttxt_crown_R= GetMenuObjectFont("sttxt_crown_R");
        sttxt_crown_R.SetBasePoint(BasePointType.LEFT);

        // The coin icon takes the place name icon's x; the money text then gets x = coin x + coin
        // width/2 + text width/2 and keeps its own y.
        Vector3 pos = pic_coin.position;
        pos.x = pic_chimei.position.x;
        pic_coin.position = pos;
        pos.x += pic_coin.width/2 + sttxt_crown_R.width/2;
        pos.y = sttxt_crown_R.position.y;
        sttxt_crown_R.position = pos;

        m_charaDis  = new MenuSimpleStatusDisplay(m_menuWindow, m_saveSlot);

        MenuObjectFont mtxt_cmd_672_C = GetMenuObjectFont("mtxt_cmd_672_C");
        mtxt_cmd_672_C.SetColor(3);
        
        if(m_saveData != null)
        {
            // The formation is shown as list message _formation+1, so formation 0 uses id 1.
            GetMenuObjectFont("mtxt_frm_n").SetMenuListMsgId(m_saveData.m_partyWork._formation + 1);
            GetMenuObjectFont("mtxt_placem_n").SetText(m_saveData.m_partyWork._hero_map_name);
            GetMenuObjectFont("sttxt_crown_R").SetText(m_saveData.m_partyWork._party_money.ToString());

            // Load and handover replace the prompt with list text 52; save keeps the window's
            // default text.
            if(m_type == MENU_ID.LOAD_CHECK || m_type == MENU_ID.TITLE_HANDOVER_CHECK)
                mtxt_cmd_672_C.SetMenuListText(MenuSheetType.CMD, 52); // Quando métodos come Load e TITLE_HANDOVER_CHECK
            
            m_menuWindow.GetMenuObject("mtxt_cmd_040").SetVisible(false);
        }
        else // save não exite
        {
            m_menuWindow.GetMenuObject("mtxt_frm_n").    SetVisible(false);
            m_menuWindow.GetMenuObject("mtxt_placem_n"). SetVisible(false);
            m_menuWindow.GetMenuObject("pic_chimei").    SetVisible(false);
            m_menuWindow.GetMenuObject("pic_coin").      SetVisible(false);
            m_menuWindow.GetMenuObject("pic_jinkei").    SetVisible(false);
            m_menuWindow.GetMenuObject("sttxt_crown_R"). SetVisible(false); 
        }

        // The cursor starts on no (row 1), so a single decide press declines.
        m_select = 1;
        SetSelectObject(m_currentTouchList[m_select], true, true);

        // SAVE_CHECK gets no Close button, matching Close, which does nothing in save mode.
        if(m_type == MENU_ID.SAVE_CHECK)
        {
            SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
        }
        else
        {
            SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
        }
    }

    protected override void Update()
    {
        // After yes, m_proc is nonzero and all input is ignored; each frame polls
        // SaveData.IsCurrentSaveLoad and calls SaveLoadEnd once it reports false. m_proc is never
        // cleared, so leaving this state depends on the menu change made in SaveLoadEnd.
        if(m_proc != 0)
        {
            if(!SaveData.IsCurrentSaveLoad())     // finished loading
            {
                SaveLoadEnd();
            }
            
            return;
        }
        
        string objName = InputManager.get_button_name_touch_up(0); // Touch

        if(objName.Length > 0)
        {
            switch (objName)
            {
                case "btn_right":   Cancel(); break;
                case "btn_left":    Close();  break;
                default :
                {
                    if(CursorTouch(ref m_select, m_currentTouchList, objName))
                        Decision();
                    else
                        SEselect();

                    break;
                }
            }
        }
        else
        {
            int input = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
            switch(input)
            {
                case InputManager.Key.DECIDE :    Decision(); break;  //Sim - Decide

                case InputManager.Key.CANCEL :    Cancel();   break;  //Não - Cancel

                case InputManager.Key.CLOSE :     Close();    break;  //Fechar - Close

                default :
                {
                    // Only two rows, so the cursor moves between yes and no.
                    if(CursorInput(ref m_select, input, 1, 2)) // Escolhendo cursor "Sim/Não"
                    {
                        SetSelectObject(m_menuWindow.GetMenuObject<MenuObject>(m_currentTouchList[m_select]), true, true);
                        SEselect();
                    }

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Save mode returns to MAIN without checking IsSaveLoadSuccess; load and handover step back
    /// one menu when the load failed.
    /// </summary>
    private void SaveLoadEnd()
    {
        if(m_type == MENU_ID.SAVE_CHECK) // fim do save
            m_menuManager.PrevMenu(MENU_ID.MAIN);

        else if(m_type == MENU_ID.LOAD_CHECK) // fim do carregamento
        {
            if(!SaveData.IsSaveLoadSuccess()) // não foi bem sucedido
            {
                m_menuManager.PrevMenu(MENU_ID.NONE);
            }
            else
            {
                // Success path order: leave the menu into FIELD, stop music, Restore, then rebuild
                // the field player and jump. Restore comes before the reads below, which take from
                // GameCore.m_partyWork and GameCore.m_playerWork.
                m_menuManager.MenuExit(GameCore.State.FIELD, true, false);
                SoundManager.StopBGM();

                GameCore.Restore();
                
                // _tsuikajun[0] is used as an index into m_playerWork; that entry's _looks sets
                // both the field player and m_player_pic_id.
                int listOrder = GameCore.m_partyWork._tsuikajun[0];
                var playerWork = GameCore.m_playerWork[listOrder];
                
                int looks = playerWork._looks;
                GameCore.m_field.m_player.Init(looks);
                GameCore.m_field.m_player_pic_id = looks;

                // Map, position and direction all come from the restored party data.
                GameCore.m_field.MapJump(
                    GameCore.m_partyWork._hero_map_id,
                    GameCore.m_partyWork._hero_pos_x,
                    GameCore.m_partyWork._hero_pos_y,
                    GameCore.m_partyWork._hero_dir, true);
            }
        }
        else // TITLE_HANDOVER_CHECK 
        {
            if(!SaveData.IsSaveLoadSuccess())
            {
                m_menuManager.PrevMenu(MENU_ID.NONE);
            }
            else
            {
                // On success the character menu opens and Inheritance is then called on the party
                // data that the load put into GameCore.
                NextMenu(MENU_ID.TITLE_CHARA, false);
                                        
                GameCore.m_partyWork.Inheritance();
            }
        }
    }

    private void Decision()
    {
        // Save mode calls GameCore.Store before SaveData.Save, so the slot receives the current
        // state; load and handover start SaveData.Load. Every yes path sets m_proc to 1, which
        // switches Update to waiting.
        if(m_select == 0) // SIM
        {
            if(m_type == MENU_ID.SAVE_CHECK)
            {
                SEkettei3();

                GameCore.Store();
                SaveData.Save(m_saveSlot);

                m_proc = 1;
            }
            else if(m_type == MENU_ID.LOAD_CHECK)
            {
                SEkettei3();
                
                SaveData.Load(m_saveSlot);

                m_proc = 1;
            }
            else // TITLE_HANDOVER_CHECK
            {
                SEkettei2(); // sound

                SaveData.Load(m_saveSlot);
                
                m_proc = 1;
            }

            // Cursor and flash message are removed, so nothing stays selectable while waiting.
            m_cursorObj.SetCursor(null, 0, -1); // retira cursor
            m_flashText.Clear(0); // retira a mensagem do flashtext
        }
        else             // Não
        {
            // Declining plays the mode's cancel sound and steps back one menu, to the picker.
            if(m_type == MENU_ID.LOAD_CHECK)  SEcancel();
            else if(m_type == MENU_ID.TITLE_HANDOVER_CHECK)  SEcancel2();
            else  SEcancel();
            
            m_menuManager.PrevMenu(MENU_ID.NONE);
        }
    }

    /// <summary>
    /// Acts only in load and handover modes, returning to the title menu with a fade; in save mode
    /// it does nothing.
    /// </summary>
    private void Close()
    {
        if(m_type == MENU_ID.LOAD_CHECK || m_type == MENU_ID.TITLE_HANDOVER_CHECK)
        {
            if(m_type == MENU_ID.TITLE_HANDOVER_CHECK)  SEcancel2();
            else                                        SEclose();
                
            PrevMenu(MENU_ID.TITLE);
            m_menuManager.SetIsFadeChange(true, false);
        }
    }

    private void Cancel()
    {
        // Handover uses the second cancel sound; every mode steps back one menu.
        if(m_type == MENU_ID.TITLE_HANDOVER_CHECK)  SEcancel2();
        else                                        SEcancel();
        
        m_menuManager.PrevMenu(MENU_ID.NONE);
    }
}
//=============================================================================================
// scenario story guide
//=============================================================================================
internal class MenuScenarioTop : MenuBase
{
    private int m_select;
    /// <summary>
    /// One new-mark flag per row, shown through pic_new_001 to pic_new_004.
    /// </summary>
    private bool[] m_newFlag = new bool[4];

    public MenuScenarioTop(MENU_ID type) : base(type)
    {
        m_menuWindowName = "synopsismenu01";

        m_select = 0;
        // The fourth row exists only when the first _tsuikajun entry is 5; Initialize hides its
        // label and clears its flag otherwise.
        if(GameCore.m_partyWork._tsuikajun[0] == 5)
            m_currentTouchList = new string[]{"mtxt_cmd_696", "mtxt_cmd_697", "mtxt_cmd_698", "mtxt_cmd_699"};
        else
            m_currentTouchList = new string[]{"mtxt_cmd_696", "mtxt_cmd_697", "mtxt_cmd_698"};
    }

    protected override void Initialize()
    {
        m_menuManager.SetSign("pic_n_001", MenuSign.SIGN_ID.SCENARIO, MenuSign.Point.NO_CANGE);
        
        m_newFlag[0] = ScenarioManager.CheckNewFlag(1);
        m_newFlag[1] = ScenarioManager.CheckNewFlag(2);
        // Row 2 is marked new if either flag 3 or 4 is set, the two flags MenuScenarioMemory shows
        // on its own rows.
        m_newFlag[2] = ScenarioManager.CheckNewFlag(3) || ScenarioManager.CheckNewFlag(4);
        m_newFlag[3] = ScenarioManager.CheckNewFlag(5);

        if(GameCore.m_partyWork._tsuikajun[0] != 5)
        {
            GetMenuObject("mtxt_cmd_699").SetVisible(false);
            m_newFlag[3] = false;
        }

        SetSelectObject(m_menuWindow.GetMenuObject<MenuObjectFont>(m_currentTouchList[m_select]), true, true);
        // i+1 formatted as "000" gives pic_new_001 to pic_new_004; all four are set, so the fourth
        // mark stays hidden when its row is absent because its flag was cleared above.
        for (int i=0; i<4; i++)
            GetMenuObject("pic_new_"+(i+1).ToString("000")).SetVisible(m_newFlag[i]);

        SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
    }

    protected override void Update()
    {
        string objName = InputManager.get_button_name_touch_up(0);

        if(objName.Length > 0)
        {
            switch (objName)
            {
                case "btn_left":    Close();    break;
                case "btn_right":   Cancel();   break;
                case "btn_center":  Decision(); break;
                default :
                {
                    if(CursorTouch(ref m_select, m_currentTouchList, objName))
                        Decision();
                    else
                        SEselect();
                    
                    break;
                }
            }
        }
        else
        {
            int input = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
            if(input > 0)
            {
                switch(input)
                {
                    case InputManager.Key.DECIDE :  Decision(); break;

                    case InputManager.Key.CANCEL :  Cancel();   break;

                    case InputManager.Key.CLOSE :   Close();    break;

                    default :
                    {
                        if(CursorInput(ref m_select, input, 1, m_currentTouchList.Length))
                        {
                            SEselect();
                            SetSelectObject(m_menuWindow.GetMenuObject<MenuObject>(m_currentTouchList[m_select]), true, true);
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rows 0 and 1 both open SCENARIO_SELECT, told apart by browse id 1 or 2 set first; row 2
    /// opens SCENARIO_MEMORY and row 3 the government select. The decide sound plays for any row.
    /// </summary>
    private void Decision()
    {
        SEkettei2();
        if(m_select == 0)
        {
            ScenarioManager.SetBrowseMenuIdScenario(1);
            m_menuManager.NextMenu(MENU_ID.SCENARIO_SELECT, false);
        }
        else if(m_select == 1)
        {
            ScenarioManager.SetBrowseMenuIdScenario(2);
            m_menuManager.NextMenu(MENU_ID.SCENARIO_SELECT, false);
        }
        else if(m_select == 2)
        {
            m_menuManager.NextMenu(MENU_ID.SCENARIO_MEMORY, false);
        }
        else if(m_select == 3)
        {
            m_menuManager.NextMenu(MENU_ID.SCENARIO_SELECT_GOVERNMENT, false);
        }
    }

    private void Close()
    {
        SEclose();
        m_menuManager.MenuExit(true);
    }

    private void Cancel()
    {
        SEcancel();
        m_menuManager.PrevMenu(MENU_ID.NONE);
    }
    
    /// <summary>
    /// Exposes the chosen row to the menus opened from here.
    /// </summary>
    public int GetSelect()
    {
        return m_select;
    }
}

// próxima etapa: story guide > world memories
public class MenuScenarioMemory : MenuBase
{
    private int m_select;
    private int m_selectPrev;
    /// <summary>
    /// Current level, 0 or 1, shown in the same window; m_selectPrev is the row restored when
    /// cancelling back to level 0.
    /// </summary>
    private int m_proc;
    private bool[] m_newFlag = new bool[2];

    public MenuScenarioMemory(MENU_ID type) : base(type)
    {
        m_menuWindowName = "synopsismenu0301";

        m_select = 0;
        m_selectPrev = 0;
        m_proc = 0;
        m_currentTouchList = new string[]{"mtxt_cmd_n_001","mtxt_cmd_n_002"};
    }

    protected override void Initialize()
    {
        var CmdText1_F = GetMenuObjectFont("mtxt_cmd_n_001");
        var CmdText2_F = GetMenuObjectFont("mtxt_cmd_n_002");
        var ActiveBar = GetMenuObject("pic_active");
        
        // Labels are centered and the highlight bar is widened by 10 percent horizontally.
        CmdText1_F.SetBasePoint(BasePointType.CENTER);
        CmdText2_F.SetBasePoint(BasePointType.CENTER);
        ActiveBar.SetScale(1.1f, 1.0f);
        
        // For language 1 the first new mark is moved and the cursor spacing widened.
        if(GameCore.m_userProfile.language == 1)
        {
            // English Thingys
            this.FbxObjSetX("pic_new_001", 163.23f);
            m_cursorObj.SetSpace(48, 0);
        }
        
        m_menuManager.SetSign("pic_n_001", MenuSign.SIGN_ID.SCENARIO, MenuSign.Point.NO_CANGE);

        // m_newFlag is indexed by row, so m_currentTouchList.Length must not exceed 2 where SetSelectMessage
        // reads it.
        m_newFlag[0] = ScenarioManager.CheckNewFlag(3);
        m_newFlag[1] = ScenarioManager.CheckNewFlag(4);
        // Labels and new marks for level 0 are written before the cursor is placed.
        SetSelectMessage();
        SetSelectObject(m_menuWindow.GetMenuObject<MenuObjectFont>(m_currentTouchList[m_select]), true, true);

        SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
    }
    
    protected override void Update()
    {
        string objName = InputManager.get_button_name_touch_up(0);

        if(objName.Length > 0)
        {
            switch (objName)
            {
                case "btn_left":    Close();    break;
                case "btn_right":   Cancel();   break;
                case "btn_center":  Decision(); break;
                default :
                {
                    if(CursorTouch(ref m_select, m_currentTouchList, objName))
                        Decision();
                    else
                        SEselect();
                    
                    break;
                }
            }
        }
        else
        {
            int input = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
            if(input > 0)
            {
                switch(input)
                {
                    case InputManager.Key.DECIDE :  Decision(); break;

                    case InputManager.Key.CANCEL :  Cancel();   break;

                    case InputManager.Key.CLOSE :   Close();    break;

                    default :
                    {
                        if(CursorInput(ref m_select, input, 1, 2))
                        {
                            SEselect();
                            SetSelectObject(m_menuWindow.GetMenuObject<MenuObject>(m_currentTouchList[m_select]), true, true);
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// At level 0, row 0 descends to level 1 in place: it saves the row, resets the cursor to row 0
    /// and relabels; row 1 opens SCENARIO_SELECT_OTHER. At level 1, row 0 sets the progression
    /// order before SCENARIO_SELECT and row 1 opens SCENARIO_SELECT_AREA.
    /// </summary>
    private void Decision()
    {
        // Nível 1
        if(m_proc == 0)
        {
            if(m_select == 0)
            {
                SEkettei2();
                m_proc++;
                m_selectPrev = m_select;
                m_select = 0;
                SetSelectMessage();
            }
            else if(m_select == 1)
            {
                SEkettei2();
                m_menuManager.NextMenu(MENU_ID.SCENARIO_SELECT_OTHER, false);
            }
        }
        
        // Nível 2
        else if(m_proc == 1)
        {
            if(m_select == 0)
            {
                SEkettei2();
                ScenarioManager.SetProgressionOrder();
                m_menuManager.NextMenu(MENU_ID.SCENARIO_SELECT, false);
            }
            else if(m_select == 1)
            {
                SEkettei2();
                m_menuManager.NextMenu(MENU_ID.SCENARIO_SELECT_AREA, false);
            }
        }
    }

    private void Close()
    {
        SEclose();
        m_menuManager.MenuExit(true);
    }

    /// <summary>
    /// At level 1, Cancel steps back to level 0 and restores the saved row; since only row 0
    /// descends, that row is 0. At level 0 it leaves to the previous menu.
    /// </summary>
    private void Cancel()
    {
        SEcancel();
        if(m_proc > 0)
        {
            m_proc--;
            m_select = m_selectPrev;
            SetSelectMessage();
            SetSelectObject(m_menuWindow.GetMenuObject<MenuObject>(m_currentTouchList[m_select]), true, true);
        }
        else
        {
            m_menuManager.PrevMenu(MENU_ID.NONE);
        }
    }
    
    /// <summary>
    /// Relabels the two rows for the current level: level 0 uses ids 716 and 717 and shows the new
    /// marks, level 1 uses 719 and 720 and hides every mark. Any other m_proc value changes
    /// nothing.
    /// </summary>
    private void SetSelectMessage()
    {
        switch(m_proc)
        {
            case 0:
            {
                GetMenuObjectFont("mtxt_cmd_n_001").SetMenuListMsgId(716);
                GetMenuObjectFont("mtxt_cmd_n_002").SetMenuListMsgId(717);

                for(int i=0; i<m_currentTouchList.Length; i++)
                    GetMenuObject("pic_new_"+(i+1).ToString("000")).SetVisible(m_newFlag[i]);
                
                break;
            }
            case 1:
            {
                GetMenuObjectFont("mtxt_cmd_n_001").SetMenuListMsgId(719);
                GetMenuObjectFont("mtxt_cmd_n_002").SetMenuListMsgId(720);

                for(int i=0; i<m_currentTouchList.Length; i++)
                    GetMenuObject("pic_new_"+(i+1).ToString("000")).SetVisible(false);
                
                break;
            }
        }
    }
}
