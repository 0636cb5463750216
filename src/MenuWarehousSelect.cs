/*
 * Presents three warehouse choices and keeps the chosen index in m_select. Update handles one
 * input per frame, a released touch button first and keys otherwise, and routes it to Exit,
 * Decision or Cancel or moves the cursor. Decision always opens the withdrawal list. That list
 * reads the chosen index back through GetSelect to decide which item category to show.
 */
using static GS;
using UnityEngine;

//
// 倉庫メニュー 選択画面
//
public class MenuWarehousSelect : MenuBase
{
    //============================================================
    // メンバ変数
    //============================================================
    private int m_select;											// 選択中のID

    //============================================================
    // コンストラクタ
    //============================================================
    public MenuWarehousSelect(MENU_ID type) : base(type)
    {
        m_menuWindowName = "storagemenu03";
        m_currentTouchList = new string[3]  {
                                            "mtxt_cmd_455",
                                            "mtxt_cmd_163",
                                            "mtxt_cmd_164"
                                        };
        m_select = 0;
    }
    //============================================================
    // 初期化処理
    //============================================================
    protected override void Initialize()
    {
        m_menuManager.SetSign("pic_n_001", MenuSign.SIGN_ID.WAREHOUSE, MenuSign.Point.NO_CANGE);

        SetMenuFontMsgId("mtxt_cmd_455", (int)CommandMessageID.CMNMSG_STORAGE_1);
        SetMenuFontMsgId("mtxt_cmd_163", (int)CommandMessageID.CMNMSG_STORAGE_2);
        SetMenuFontMsgId("mtxt_cmd_164", (int)CommandMessageID.CMNMSG_STORAGE_3);

        // Highlights the entry held in m_select, which starts at 0 from the constructor.
        SetSelectObject(m_currentTouchList[m_select], true, true);

        SetMenuButton(MenuButton.BUTTON_TYPE.EXIT, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN);
    }
    //============================================================
    // 更新処理
    //============================================================
    protected override void Update()
    {
        // タッチ操作
        string button = InputManager.get_button_name_touch_up(0);
        // Touch input takes priority: keys are read only on frames with no released touch button.
        if (button != string.Empty)
        {
            switch(button)
            {
                case "btn_left": Exit(); break;
                case "btn_center": Decision(); break;
                case "btn_right": Cancel(); break;
                default:
                    // Any other touched name goes to CursorTouch. When it returns true the touch
                    // counts as a confirm; otherwise only the select sound plays.
                    if (CursorTouch(ref m_select, m_currentTouchList, button))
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
            int iKeyTrg = InputManager.GetMenuInput(false);

            switch (iKeyTrg)
            {
                // Key codes map to actions here: 64 exits the whole menu, 32 goes back one screen
                // and 16 confirms.
                case 64: Exit(); break;
                case 32: Cancel(); break;
                case 16: Decision(); break;
                default:
                    // Other keys move the cursor one step within the three entries; the sound and
                    // highlight change only when CursorInput reports a move.
                    if (this.CursorInput(ref m_select, iKeyTrg, 1, m_currentTouchList.Length))
                    {
                        SEselect();
                        SetSelectObject(m_currentTouchList[m_select], true, true);
                    }
                    break;
            }
        }
    }
    //==============================================================
    // 終了
    //==============================================================
    private void Exit()
    {
        SEclose();
        // Closes the whole menu system rather than returning to the previous screen.
        m_menuManager.MenuExit();
    }
    //==============================================================
    // 決定
    //==============================================================
    private void Decision()
    {
        SEkettei2();
        // The selection is not passed on; the next screen fetches it through GetSelect.
        NextMenu(MENU_ID.WAREHOUSE_WITHDRAW);
    }
    //==============================================================
    // 取り消し
    //==============================================================
    private void Cancel()
    {
        SEcancel();
        PrevMenu();
    }
    //----------------------------------------------------------
    // 選択結果を取得
    //----------------------------------------------------------
    public int GetSelect()
    {
        return m_select;
    }
}
