/// <summary>
/// Fills a menu window's six character slots (portrait, name, HP, LP and two labels) from either
/// the current party or a save-data slot. The constructor works out how many slots the window
/// supports, hides all six, then calls SetDisplay, which shows and fills only the slots that have a
/// character. SetCursor points the menu cursor at one of the shown portraits.
/// </summary>
public class MenuSimpleStatusDisplay
{
    public MenuSimpleStatusDisplay(MenuWindow menuWindow, int statusSlot = -1)
    {
        // A null window leaves every field at its default and draws nothing.
        if (menuWindow == null)
        {
            return;
        }

        m_menuWindow = menuWindow;
        m_statusSlot = statusSlot;
        m_displayNum = 0;

        // Slot count: the party or save-slot size when the window has mtxt_player_n_001, one when
        // it has only mtxt_player_n, otherwise 0. An empty save slot also gives 0.
        if (m_menuWindow.GetMenuObject("mtxt_player_n_001") != null)
        {
            if (statusSlot < 0)
            {
                m_displayNum = MenuManager.GetPartyMemberNum();
            }
            else
            {
                if (SaveData.m_SaveData[statusSlot] == null)
                {
                    m_displayNum = 0;
                }
                else
                {
                    m_displayNum = SaveData.m_SaveData[statusSlot].m_playerWork.Length;
                }
            }
        }
        else if(m_menuWindow.GetMenuObject("mtxt_player_n") != null)
        {
            m_displayNum = 1;
        }


        m_charaObjDisplay = new MenuObjectCharacter[6];
        m_charaNameDisplay = new MenuObjectFont[6];
        m_hpDisplay = new MenuObjectFont[6];
        m_lpDisplay = new MenuObjectFont[6];
        m_cmd032Display = new MenuObjectFont[6];
        m_cmd033Display = new MenuObjectFont[6];

        // オブジェクトを取得
        for (int dspCnt = 0; dspCnt < 6; dspCnt++)
        {
            // All six of each object are looked up and hidden regardless of m_displayNum, so the
            // code expects the window to hold every one of them.
            m_charaObjDisplay[dspCnt] = m_menuWindow.GetMenuObject<MenuObjectCharacter>("chpic_" + (dspCnt + 1));
            m_charaNameDisplay[dspCnt] = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_player_n" + "_" + (dspCnt + 1).ToString("000"));
            m_hpDisplay[dspCnt] = m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_hp_" + (dspCnt + 1).ToString("000") + "_R");
            m_lpDisplay[dspCnt] = m_menuWindow.GetMenuObject<MenuObjectFont>("sttxt_lp_" + (dspCnt + 1).ToString("000") + "_R");
            m_cmd032Display[dspCnt] = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_032_" + (dspCnt + 1).ToString("000"));
            m_cmd033Display[dspCnt] = m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_033_" + (dspCnt + 1).ToString("000"));
            m_charaObjDisplay[dspCnt].SetVisible(false);
            m_charaNameDisplay[dspCnt].SetVisible(false);
            m_hpDisplay[dspCnt].SetVisible(false);
            m_lpDisplay[dspCnt].SetVisible(false);
            m_cmd032Display[dspCnt].SetVisible(false);
            m_cmd033Display[dspCnt].SetVisible(false);
        }

        // SetDisplay does nothing unless this is set.
        m_isVisible = true;

        SetDisplay();
    }

    private void SetDisplay()
    {
        if (m_menuWindow == null)
        {
            return;
        }

        if (!m_isVisible)
        {
            return;
        }

        if (m_statusSlot < 0)
        {
            // 現在の選択キャラクターデータを求める
            int num = MenuManager.GetPartyMemberNum();

            // 選択されているキャラクターの情報を表示
            for (int dspCnt = 0; dspCnt < m_displayNum; dspCnt++)
            {
                // A slot is filled only if it is within both the window's count and the current
                // party size; the rest stay hidden.
                if (dspCnt < num)
                {
                    m_charaObjDisplay[dspCnt].SetVisible(true);
                    // The portrait and the HP and LP fields are bound by party position and
                    // character id rather than by fixed values.
                    m_charaObjDisplay[dspCnt].SetPartyNumber(dspCnt);
                    m_charaObjDisplay[dspCnt].SetDir(1);
                    m_charaObjDisplay[dspCnt].SetPriority(5000);
                    m_charaNameDisplay[dspCnt].SetVisible(true);
                    m_charaNameDisplay[dspCnt].SetMenuListMsgId(MenuManager.GetPartyCharaNameId(dspCnt));
                    m_hpDisplay[dspCnt].SetVisible(true);
                    m_hpDisplay[dspCnt].SetStatusOptionId(MenuManager.GetPartyCharaId(dspCnt));
                    m_lpDisplay[dspCnt].SetVisible(true);
                    m_lpDisplay[dspCnt].SetStatusOptionId(MenuManager.GetPartyCharaId(dspCnt));
                    m_cmd032Display[dspCnt].SetVisible(true);
                    m_cmd033Display[dspCnt].SetVisible(true);
                }
            }
        }
        else
        {
            SaveData.SaveDataOne dat = SaveData.m_SaveData[m_statusSlot];
            int num = 0;
            // A null save slot leaves num at 0, so nothing is shown.
            if (dat != null)
            {
                num = dat.m_playerWork.Length;
            }
            // 選択されているキャラクターの情報を表示
            for (int dspCnt = 0; dspCnt < m_displayNum; dspCnt++)
            {
                if (dspCnt < num)
                {
                    m_charaObjDisplay[dspCnt].SetVisible(true);
                    SaveData.SimplePlayerWork tmp = dat.m_playerWork[dspCnt];
                    m_charaObjDisplay[dspCnt].SetCharacterId(tmp._looks, true);
                    m_charaObjDisplay[dspCnt].SetDir(1);
                    m_charaObjDisplay[dspCnt].SetPriority(5000);
                    m_charaNameDisplay[dspCnt].SetVisible(true);
                    string name;
                    // Slot 0 uses the stored hero name. Other names come from sheet 0 of
                    // MenuListText, whose ids start at 1, hence _number + 1.
                    if (dspCnt == 0)
                    {
                        name = dat.m_partyWork._hero_name;
                    }
                    else
                    {
                        name = MenuListText.GetText(0, tmp._number + 1);
                    }
                    m_charaNameDisplay[dspCnt].SetText(name);
                    m_hpDisplay[dspCnt].SetVisible(true);
                    m_hpDisplay[dspCnt].SetText(tmp._hp.ToString());
                    m_lpDisplay[dspCnt].SetVisible(true);
                    int lp = tmp._lp;
                    int lpmax = tmp._lp_max;
                    // LP colour uses a truncated percentage, and an lpmax of 0 or less counts as
                    // 100. Examples: 12/12 gives 100 and colour 0; 4/12 gives 33 and colour 5;
                    // 3/12 gives 25 and colour 3.
                    int per = 100;
                    if (lpmax > 0)
                    {
                        per = (int)(1.0f * lp / lpmax * 100);
                    }
                    if (per == 100)
                    {
                        m_lpDisplay[dspCnt].SetColor(0);
                    }
                    else if (per > 25)
                    {
                        m_lpDisplay[dspCnt].SetColor(5);
                    }
                    else
                    {
                        m_lpDisplay[dspCnt].SetColor(3);
                    }
                    m_lpDisplay[dspCnt].SetText(lp.ToString());
                    m_cmd032Display[dspCnt].SetVisible(true);
                    m_cmd033Display[dspCnt].SetVisible(true);
                }
            }
        }
    }

    public void SetCursor(int select)
    {
        // Selections at or beyond the shown count are ignored.
        if (select >= m_displayNum)
        {
            return;
        }
        MenuManager.Instance.SetCursorHeight(-10f);
        MenuManager.Instance.SetCursor(m_charaObjDisplay[select]);
    }
    

    MenuWindow m_menuWindow           = null; // 使用メニューウィンドウ
    int m_statusSlot                   = -1; // 読み込むセーブデータのスロット、-1で現在のパーティー

    private MenuObjectCharacter[] m_charaObjDisplay = null; // キャラクター
    private MenuObjectFont[] m_charaNameDisplay = null; // キャラクター名
    private MenuObjectFont[] m_hpDisplay = null;
    private MenuObjectFont[] m_lpDisplay = null;
    private MenuObjectFont[] m_cmd032Display = null;
    private MenuObjectFont[] m_cmd033Display = null;

    private int m_displayNum                      = 0; // 表示数
    private bool m_isVisible = false; 
}
