/*
 * Lets the player rebind pad buttons and keyboard keys and swap the two mouse settings, using a
 * grid of 33 touch entries in three columns of 11 (pad icons, keyboard icons, text rows), where
 * m_select / 11 gives the column. Update runs in one of two states. In Normal it moves the cursor
 * and calls Decision, which either swaps the mouse settings or enters Change. In Change,
 * FuncKeyConfig polls KeyConfig each frame for a new button or key and writes it into
 * GameCore.m_commonWork, while Cancel backs out. SetWindow and SetExplain redraw from m_commonWork
 * after each change, and leaving from Normal saves it.
 */
using UnityEngine;
using Rewired;

/// <summary>
/// コンフィグのボタン設定
/// </summary>
class MenuKeyConfig : MenuBase
{
    /// <summary>
    /// Cursor spacing per column, indexed by m_select / 11: entries 0–10 are pad icons, 11–21
    /// keyboard icons and 22–32 text rows.
    /// </summary>
    private readonly int[] CursorSpace =
    {
        25, 30, 60
    };

    int m_select;
    /// <summary>
    /// Holds a Proc value as an int; Update, Decision, Cancel and FuncKeyConfig compare and set it
    /// through casts.
    /// </summary>
    int m_proc = 0;
    enum Proc
    {
        Normal,
        Change
    }
    /// <summary>
    /// Icon that FlashIcon pulses while waiting for input in Change; null when nothing is flashing.
    /// m_alpha and m_addition hold its current alpha and per-frame step.
    /// </summary>
    MenuObjectTexture m_flashIcon;
    float m_alpha;
    float m_addition;
    /// <summary>
    /// True for entries the cursor skips and whose touch Initialize disables; indexed the same way
    /// as m_currentTouchList.
    /// </summary>
    bool[] m_notSelectTable;
    bool m_isJoyPad;
    bool m_isKeyBoard;
    bool m_isMouse;

    public MenuKeyConfig(MENU_ID type)
        : base(type)
	{
        // The pad column counts as present only if a joystick is connected when the menu is built;
        // keyboard and mouse are set present unconditionally.
        if (ReInput.controllers.joystickCount > 0)
        {
            m_isJoyPad = true;
        }
        m_isKeyBoard = true;
        m_isMouse = true;

        m_menuWindowName = "config_b1";
        // 33 entries, three columns of 11 rows, matching the 11-row step that Update passes to
        // CursorInputVertical.
        int num = 11 + 11 + 2 + 9;

        m_currentTouchList = new string[num];
        m_notSelectTable = new bool[num];
        // Indices 0–21 are the pad and keyboard icons pic_n_001–022; on Xbox One the keyboard half
        // (11–21) is locked.
        for (int i = 0; i < 22; i++)
        {
            m_currentTouchList[i] = "pic_n_" + (i + 1).ToString("000");
            if (GameMain.isXboxOne)
            {
                m_notSelectTable[i] = i > 10;
            }
            else
            {
                m_notSelectTable[i] = false;
            }
        }
        // Text rows occupy 22–32. Off Xbox One only rows 26 and 27 stay selectable; these are
        // mtxt_cmd_n_005_C and 006_C, the mouse entries written by SetMouseFont. On Xbox One no
        // text row is selectable.
        for (int i = 0; i < 11; i++)
        {
            int k = 22 + i;
            m_currentTouchList[k] = string.Format("mtxt_cmd_n_{0:000}_C", i + 1);
            if (GameMain.isXboxOne)
            {
                m_notSelectTable[k] = true;
            }
            else
            {
                m_notSelectTable[k] = i == 4 || i == 5 ? false : true;
            }
        }

        m_proc = 0;
        m_select = 0;
        m_flashIcon = null;
        m_alpha = 1.0f;
        // The pulse starts at full alpha and moves downward; SetFlashIcon resets to the same
        // values.
        m_addition = -0.1f;
	}

	protected override void Initialize()
    {
        string[] str =
        {
            "mtxt_cmd_1430", "mtxt_cmd_1431", "mtxt_cmd_1432", "mtxt_cmd_1433",
            "mtxt_cmd_1434", "mtxt_cmd_1435", "mtxt_cmd_1436", "mtxt_cmd_1437",
            "mtxt_cmd_1438", "mtxt_cmd_1439", "mtxt_cmd_1440", "mtxt_cmd_1441_C",
            "mtxt_cmd_1442_C", "mtxt_cmd_1443_C"
        };

        m_menuManager.SetSign("pic_n_035", MenuSign.SIGN_ID.SETTING, MenuSign.Point.NO_CANGE);

        MenuObjectFont[] menuObj = new MenuObjectFont[str.Length];
        // The first 11 labels move to a shared X; the last three (the _C texts) keep their layout
        // position.
        for (int i = 0, iMax = menuObj.Length; i < iMax; i++)
        {
            menuObj[i] = GetMenuObjectFont(str[i]);
            menuObj[i].SetScale(0.8f);
            if (i < iMax - 3)
            {
                FbxObjSetX(menuObj[i], -253.51f);
            }
        }

        //特殊入力用
        MenuObject baseObject = GetMenuObject("mtxt_cmd_1446");
        // The label and icons of SetExplain's last group (pic_n_033, slash, pic_n_034) are moved
        // to the Y of mtxt_cmd_1446, whose own row is hidden just below, so they take that row's
        // place.
        string[] str2 = { "mtxt_cmd_1447", "pic_n_033", "pic_slashbk003", "pic_n_034" };
        for (int i = 0; i < str2.Length; i++)
        {
            FbxObjSetY(str2[i], baseObject.position.y);
        }
        // mtxt_cmd_1446 and the icons, plus signs and slash that SetExplain lays out for its
        // middle group (pic_n_027–032) are hidden.
        string[] str3 =
        {
            "mtxt_cmd_1446",
            "pic_n_027", "pic_plusbk_003", "pic_n_028", "pic_plusbk_004", "pic_n_029",
            "pic_slashbk002",
            "pic_n_030", "pic_plusbk_005", "pic_n_031", "pic_plusbk_006", "pic_n_032"
        };
        for (int i = 0; i < str3.Length; i++)
        {
            GetMenuObject(str3[i]).SetVisible(false);
        }


        for (int i = 0; i < 11; i++)
        {
            MenuObjectFont font = GetMenuObjectFont(string.Format("mtxt_cmd_n_{0:000}_C", i + 1));
            font.SetScale(0.82f);
        }
        for (int i = 0; i < 3; i++)
        {
            MenuObjectTexture texture = GetMenuObjectTexture("pic_slashbk" + (i + 1).ToString("000"));
            texture.ChangeTexture("menu/menu/slashbk.png", false);
        }

        //ボタン操作用
        for (int i = 0; i < m_notSelectTable.Length; i++)
        {
            if (m_notSelectTable[i])
            {
                InputManager.set_enable_touch(m_currentTouchList[i], false);
            }
        }
        // On Xbox One the locked keyboard icons, both in the column and in the explanation panel
        // (pic_n_025, 026, 034), are drawn at half alpha and the mouse texts are recoloured.
        if (GameMain.isXboxOne)
        {
            for (int i = 11; i < 22; i++)
            {
                MenuObjectTexture texture = GetMenuObjectTexture(string.Format("pic_n_{0:000}", i + 1));
                texture.SetAlpha(0.5f);
            }
            GetMenuObjectTexture("pic_n_025").SetAlpha(0.5f);
            GetMenuObjectTexture("pic_n_026").SetAlpha(0.5f);
            GetMenuObjectTexture("pic_n_034").SetAlpha(0.5f);

            //テキストで選択肢を表していたやつを半透明
            GetMenuObjectFont("mtxt_cmd_n_005_C").SetColor(2);
            GetMenuObjectFont("mtxt_cmd_n_006_C").SetColor(2);

            m_flashText.SetVisible(false);

            //キー入力用
            GetMenuObjectFont("mtxt_cmd_1447").SetColor(2);
            GetMenuObjectTexture("pic_n_033").SetAlpha(0.5f);
            GetMenuObjectTexture("pic_slashbk003").SetAlpha(0.5f);
        }

        SetWindow();
        SetExplain();
        // Cursor spacing is set for the starting column (m_select 0 gives 25) before the first
        // entry is selected.
        m_cursorObj.SetSpace(CursorSpace[m_select / 11]);
        m_cursorObj.SetIsOriginPoint(true);
        SetSelectObject(m_currentTouchList[m_select], true, true);
        SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
	}
	
	protected override void Update()
    {
        // Runs every frame in both states, so the icon waiting for input keeps pulsing.
        FlashIcon();
        string name = InputManager.get_button_name_touch_up();

        if (m_proc == (int)Proc.Change)
        {
            // FuncKeyConfig returns true on the frame it captures an input; only on other frames
            // can btn_right or the menu cancel input abort the capture.
            if (!FuncKeyConfig())
            {
                if (name == "btn_right" || InputManager.GetMenuInput(false) == InputManager.MENU_BC)
                {
                    Cancel();
                }
            }
        }
        else
        {
            // Holding both special inputs reinitialises pad and keyboard bindings and redraws.
            // This check does not return, so touch or menu input in the same frame is still
            // handled.
            if (InputManager.IsInput(InputManager.MENU_SPECIAL_INPUT_0) && InputManager.IsInput(InputManager.MENU_SPECIAL_INPUT_1))
            {
                SEkettei2();
                GameCore.m_commonWork.KeyConfigInit();
                KeyConfig.InitKeyBoardConfig();
                SetWindow();
                SetExplain();
            }

            if (name.Length > 0)
            {
                switch (name)
                {
                    case "btn_right":
                        Cancel();
                        break;
                    default:
                        // When CursorTouch returns true the entry is acted on through Decision;
                        // otherwise m_select may now be in another column, so the cursor spacing
                        // follows it.
                        if (CursorTouch(ref m_select, m_currentTouchList, name))
                        {
                            Decision();
                        }
                        else
                        {
                            m_cursorObj.SetSpace(CursorSpace[m_select / 11]);
                            SEselect();
                        }
                        break;
                }
            }
            else
            {
                int input = InputManager.GetMenuInput(false);
                if (input > 0)
                {
                    switch (input)
                    {
                        case InputManager.MENU_DC:
                            Decision();
                            break;
                        case InputManager.MENU_BC:
                            Cancel();
                            break;
                        default:
                            // Moves m_select vertically in an 11-row grid over all 33 entries,
                            // skipping flagged ones; spacing is refreshed after the move because
                            // the column may change.
                            if (CursorInputVertical(ref m_select, input, 11, m_currentTouchList.Length, false, m_notSelectTable))
                            {
                                SEselect();
                                m_cursorObj.SetSpace(CursorSpace[m_select / 11]);
                                SetSelectObject(m_currentTouchList[m_select], true, true);
                            }
                            break;
                    }
                }
            }
        }
	}

    /// <summary>
    /// ウィンドウセット
    /// </summary>
    void SetWindow()
    {
        SetJoyIcon();
        SetKeyIcon();
        SetMouseFont();
    }
    
    /// <summary>
    /// パッドアイコンセット
    /// </summary>
    void SetJoyIcon()
    {
        CommonWork commonWork = GameCore.m_commonWork;

        // For each function 0–10, the inner loop keeps the last button index whose _joy entry
        // equals the function, and that button's icon is shown; with no match it falls back to
        // button 0. Example: if _joy[2] and _joy[7] both hold 3, function 3 shows button 7's icon.
        for (int i = 0; i < 11; i++)
        {
            MenuObjectTexture texture = GetMenuObjectTexture("pic_n_" + (i + 1).ToString("000"));
            int cnt = 0;
            for (int j = 0; j < commonWork._joy.Length; j++)
            {
                if (commonWork._joy[j] == i)
                {
                    cnt = j;
                }
            }
            texture.ChangeTexture(KeyConfig.GetJoyIconTexturePath(cnt), true);
            texture.SetScale(1.0f / 5.0f);
            if (!m_isJoyPad)
            {
                texture.SetAlpha(0.5f);
            }
        }
    }

    /// <summary>
    /// キーボードアイコンセット
    /// </summary>
    void SetKeyIcon()
    {
        CommonWork commonWork = GameCore.m_commonWork;

        for (int i = 0; i < 11; i++)
        {
            int j = i + 12;
            MenuObjectTexture texture = GetMenuObjectTexture("pic_n_" + j.ToString("000"));
            // _key is indexed by function number and holds a key code, which selects the icon
            // texture for pic_n_012–022.
            texture.ChangeTexture(KeyConfig.GetKeyIconTexturePath((int)commonWork._key[i]), true);
            texture.SetScale(1.0f / 5.0f);
            if (!m_isKeyBoard)
            {
                texture.SetAlpha(0.5f);
            }
        }
    }

    /// <summary>
    /// マウステキストセット
    /// </summary>
    void SetMouseFont()
    {
        CommonWork commonWork = GameCore.m_commonWork;

        // Only mtxt_cmd_n_005_C and 006_C are written; a _mouse value other than 0 or 1 leaves the
        // previous text.
        for (int i = 0; i < 2; i++)
        {
            int j = i + 4;
            MenuObjectFont font = GetMenuObjectFont(string.Format("mtxt_cmd_n_{0:000}_C", j + 1));
            if (commonWork._mouse[i] == 0)
            {
                font.SetMenuListMsgId(1429);
            }
            else if (commonWork._mouse[i] == 1)
            {
                font.SetMenuListMsgId(1428);
            }
            if (!m_isMouse)
            {
                font.SetColor(2);
                m_flashText.SetVisible(false);
            }
        }
    }

    /// <summary>
    /// 説明パネルのセットアップ
    /// </summary>
    void SetExplain()
    {
        // Each inner array lists function numbers for one row of the explanation panel. Each group
        // is drawn twice: pad icons (k = 0), then a slash, then keyboard icons (k = 1), with a
        // plus sign between icons.
        byte[] meta = { 6, 8 };
        byte[] cross = { 8, 9, 10 };
        byte[] hotbar = { 11 };
        byte[][] type = { meta, cross, hotbar };
        CommonWork commonWork = GameCore.m_commonWork;
        // The counters run across all groups, so objects are used in order: 12 icons
        // pic_n_023–034, 6 plus signs pic_plusbk_001–006 and 3 slashes pic_slashbk001–003.
        int plusCnt = 0, slashCnt = 0, cnt = 0;
        for (int i = 0; i < type.Length; i++)
        {
            // x is the running right edge of the row; each item is centred half its width past x,
            // and x then advances by the other half.
            float x = 0.0f;
            for (int k = 0; k < 2; k++)
            {
                if (k > 0)
                {
                    MenuObjectTexture slash = GetMenuObjectTexture("pic_slashbk" + (slashCnt + 1).ToString("000"));
                    x += slash.width * 0.5f;
                    FbxObjSetX(slash, x);
                    x += slash.width * 0.5f;
                    slashCnt++;
                }

                for (int j = 0; j < type[i].Length; j++)
                {
                    if (j > 0)
                    {
                        MenuObjectTexture plus = GetMenuObjectTexture("pic_plusbk_" + (plusCnt + 1).ToString("000"));
                        x += plus.width * 0.5f;
                        FbxObjSetX(plus, x);
                        x += plus.width * 0.5f;
                        plusCnt++;
                    }

                    // cnt counts icons from 0, so the first icon is pic_n_023.
                    int a = (cnt) + 23;
                    int b = type[i][j];
                    MenuObjectTexture texture = GetMenuObjectTexture("pic_n_" + a.ToString("000"));
                    // Pad icons come from searching _joy for the function number, as in
                    // SetJoyIcon; keyboard icons read _key[b] directly.
                    if (k == 0)
                    {
                        int cntTemp = 0;
                        for (int idx = 0; idx < commonWork._joy.Length; idx++)
                        {
                            if (commonWork._joy[idx] == b)
                            {
                                cntTemp = idx;
                            }
                        }
                        texture.ChangeTexture(KeyConfig.GetJoyIconTexturePath(cntTemp), true);
                    }
                    else
                    {
                        texture.ChangeTexture(KeyConfig.GetKeyIconTexturePath((int)commonWork._key[b]), true);
                    }
                    texture.SetScale(1.0f / 5.0f);

                    // The first icon of a row (x still 0) keeps its layout X and anchors the row.
                    // Example: at X 100 with width 40, x becomes 120; a 10-wide plus is centred at
                    // 125, making x 130; the next 40-wide icon is centred at 150. A first icon
                    // whose layout X is exactly 0 takes the else branch and is centred at half its
                    // width.
                    if (x == 0.0f)
                    {
                        x = texture.position.x;
                    }
                    else
                    {
                        x += texture.width * 0.5f;
                        FbxObjSetX(texture, x);
                    }
                    x += texture.width * 0.5f;
                    cnt++;
                }
            }
        }
    }

    /// <summary>
    /// 切り替える説明の内容を ガイド方式(true) -> 決定、キャンセルの丸バツ方式(false) にする。
    /// </summary>
    /// <param name="isGuide"> ガイド方式か。 </param>
    public void ChangeExplain(bool isGuide)
    {
        // These are the explanation objects of the first and last groups plus the last group's
        // label; the middle group stays hidden from Initialize. false hides them while a keyboard
        // key is being captured.
        string[] str2 = { "mtxt_cmd_1447", "pic_n_023", "pic_plusbk_001", "pic_n_024", "pic_slashbk001", "pic_n_025", "pic_plusbk_002", "pic_n_026"
        , "pic_n_033", "pic_slashbk003", "pic_n_034"
        };
        for (int i = 0; i < str2.Length; i++)
        {
            GetMenuObject(str2[i]).SetVisible(isGuide);
        }
        MenuObjectFont menuObj = GetMenuObjectFont("mtxt_cmd_1445");
        // The label mtxt_cmd_1445 switches between message 1445 and message 1448.
        if (isGuide)
        {
            menuObj.SetMenuListMsgId(1445);
        }
        else
        {
            menuObj.SetMenuListMsgId(1448);
        }
    }

    /// <summary>
    /// パッド、キーボードのボタンを変更する
    /// </summary>
    /// <returns></returns>
    bool FuncKeyConfig()
    {
        bool end = false;
        // In the pad column m_select is the function number itself.
        if (m_select < 11)
        {
            int functionNo = m_select;
            // A negative id means no pad button has been captured yet; the state stays Change and
            // the next frame tries again.
            int buttonActionId = KeyConfig.GetJoyActionId();
            if (buttonActionId >= 0)
            {
                SEkettei2();
                KeyConfig.ChangeJoyButton(functionNo, buttonActionId);

                SetJoyIcon();
                SetExplain();
                end = true;
            }
        }
        else
        {
            // Keyboard entries 11–21 map to functions 0–10; for example, m_select 15 gives
            // function 4.
            int functionNo = m_select % 11;
            int keyCodeTableIdx = KeyConfig.GetKeyCodeTableIdx();
            if (keyCodeTableIdx >= 0)
            {
                SEkettei2();
                KeyConfig.ChangeKeyButton(functionNo, keyCodeTableIdx);
                SetKeyIcon();
                // Restores the explanation objects that Decision hid for keyboard capture, then
                // rebuilds their icons.
                ChangeExplain(true);
                SetExplain();
                KeyConfig.InitKeyBoardConfig();
                end = true;
            }
        }
        // Undoes everything Decision set when entering Change: flashing, input stop, touch layer 1
        // and the state.
        if (end)
        {
            SetFlashIcon(-1);
            InputManager.IsInputStop = false;
            InputManager.SetTouchLayer(0);
            m_menuButton.SetTouchLayer(0);
            m_proc = (int)Proc.Normal;
        }

        return end;
    }

    /// <summary>
    /// アイコンを点滅させる
    /// </summary>
    void FlashIcon()
    {
        if (m_flashIcon == null)
        {
            return;
        }

        // Alpha moves 0.1 per frame and reverses at 0 or 1, clamping because float steps need not
        // land exactly on either bound. From 1.0 it reaches 0 in about ten frames and climbs back
        // over the next ten.
        m_alpha += m_addition;
        if (m_alpha >= 1.0f)
        {
            m_alpha = 1.0f;
            m_addition *= -1.0f;
        }
        else if (m_alpha <= 0.0f)
        {
            m_alpha = 0.0f;
            m_addition *= -1.0f;
        }
        m_flashIcon.SetAlpha(m_alpha);
    }

    void SetFlashIcon(int picId)
    {
        // The previous icon is restored to full alpha before switching, so stopping never leaves
        // it half faded.
        if (m_flashIcon != null)
        {
            m_flashIcon.SetAlpha(1.0f);
            m_flashIcon = null;
        }
        // Any id outside the 22 icon entries, such as the -1 from Cancel and FuncKeyConfig, only
        // stops the flashing.
        if (picId < 0 || picId >= 22)
        {
            return;
        }
        // picId is an index into m_currentTouchList, so picId + 1 names the same pic_n_ object.
        m_flashIcon = GetMenuObjectTexture("pic_n_" + (picId + 1).ToString("000"));
        m_alpha = 1.0f;
        m_addition = -0.1f;
    }

    /// <summary>
    /// パッド、キーボードのボタン 変更 状態に移行する
    /// </summary>
    void Decision()
    {
        // Choosing a column whose device was flagged absent only sounds a buzzer, with no state
        // change.
        bool buzzer = false;
        // パッドがない時のパッド選択
        if (!m_isJoyPad && m_select < 11)
        {
            buzzer = true;
        }

        // キーボードがない時のキーボード選択
        if (!m_isKeyBoard && m_select > 10 && m_select < 22)
        {
            buzzer = true;
        }

        // マウスがない時のマウス選択
        if (!m_isMouse && m_select > 21)
        {
            buzzer = true;
        }

        if (buzzer)
        {
            SEbuzzer();
            return;
        }

        SEkettei2();

        // Rows 26 and 27 are the two mouse entries; choosing either swaps _mouse[0] and _mouse[1]
        // immediately, without entering Change.
        if (m_select == 26 || m_select == 27)
        {
            CommonWork commonWork = GameCore.m_commonWork;
            byte temp = commonWork._mouse[0];
            commonWork._mouse[0] = commonWork._mouse[1];
            commonWork._mouse[1] = temp;
            SetMouseFont();
            SetSelectObject(m_currentTouchList[m_select], true, true);
        }

        else if (m_select < 22)
        {
            // Only the 22 icon entries enter Change.
            m_proc = (int)Proc.Change;
            SetFlashIcon(m_select);
            // IsInputStop and touch layer 1 stay set until FuncKeyConfig captures an input or
            // Cancel runs.
            InputManager.IsInputStop = true;
            InputManager.SetTouchLayer(1);
            m_menuButton.SetTouchLayer(1);
            // Only keyboard capture hides the explanation objects; ChangeExplain(true) in
            // FuncKeyConfig or Cancel brings them back.
            if (m_select > 10)
            {
                ChangeExplain(false);
            }
        }
    }

    /// <summary>
    /// キャンセル処理
    /// </summary>
    void Cancel()
    {
        SEcancel();

        // In Change, Cancel only abandons the capture and restores input. From Normal it writes
        // the common work data through CommonWorkSaveLoad and leaves the menu.
        if (m_proc == (int)Proc.Change)
        {
            InputManager.SetTouchLayer(0);
            m_menuButton.SetTouchLayer(0);
            InputManager.IsInputStop = false;
            SetFlashIcon(-1);
            ChangeExplain(true);
            SetExplain();
            m_proc = (int)Proc.Normal;
        }
        else
        {
            CommonWorkSaveLoad.Write();
            m_menuManager.PrevMenu(MENU_ID.NONE);
        }
    }
}
