/*
 * Runs a settings hub whose ten touch-list slots serve both as touch targets and as keyboard/pad
 * cursor positions, with m_select holding a slot index. Slots 0, 2 and 4 save and then open the
 * key config, sound and window config menus. Slots 6 and 7 set the input guide and slots 8 and 9
 * set the touch button mode directly in GameCore.m_commonWork. On Xbox One, slots marked in
 * m_isXboxNotIdx are drawn in colour 2, hide the flash and buzz instead of acting. Cancel saves
 * and returns to the previous menu with a fade.
 */
using UnityEngine;
using Rewired;

/// <summary>
/// Settings hub. m_currentTouchList interleaves items with pic_active_* names that can never be picked, so a step
/// of 2 moves between rows.
/// </summary>
internal class MenuOptionCommon : MenuBase
{
    private int m_select;
    /// <summary>
    /// True at slots 1, 3 and 5; CursorInput receives it as its skip table.
    /// </summary>
    private bool[] m_notSelectTable;
    /// <summary>
    /// One flag per m_currentTouchList slot, read with m_select, so both arrays must keep the same
    /// length and order.
    /// </summary>
    private bool[] m_isXboxNotIdx;

    public MenuOptionCommon(MENU_ID type)
        : base(type)
    {
        this.m_menuWindowName = "config_a1-3";

        this.m_currentTouchList = new string[]
        {
            "mtxt_cmd_1402",
            "pic_active_001",
            "mtxt_cmd_1403",
            "pic_active_002",
            "mtxt_cmd_1416",
            "pic_active_004",
            "mtxt_cmd_1411",
            "mtxt_cmd_1412",
            "mtxt_cmd_1405",
            "mtxt_cmd_1406",
        };

        this.m_isXboxNotIdx = new bool[]
        {
            false,
            false,
            false,
            false,
            true,
            false,
            true,
            true,
            true,
            true
        };

        // Sized from the touch list so every slot has an entry; unset entries stay false.
        this.m_notSelectTable = new bool[this.m_currentTouchList.Length];
        this.m_notSelectTable[1] = true;
        this.m_notSelectTable[3] = true;
        this.m_notSelectTable[5] = true;

        this.m_select = 0;
    }

    protected override void Initialize()
    {
        this.m_menuManager.ChangeWall(1);
        MenuObject menuObject = this.GetMenuObject("pic_active_001");
        // Touch is turned off on the three pic_active objects, the same slots m_notSelectTable
        // marks for key input.
        menuObject.SetEnableTouch(false);
        menuObject = this.GetMenuObject("pic_active_002");
        menuObject.SetEnableTouch(false);
        menuObject = this.GetMenuObject("pic_active_004");
        menuObject.SetEnableTouch(false);
        this.m_menuManager.SetSign("pic_n", MenuSign.SIGN_ID.SETTING, MenuSign.Point.NO_CANGE);
        // The cursor starts on slot 0, the key config entry.
        this.SetSelectObject(this.m_currentTouchList[this.m_select]);

        if (GameMain.isXboxOne)
        {
            MenuObjectFont font1 = GetMenuObjectFont("mtxt_cmd_1416");
            MenuObjectFont font2 = GetMenuObjectFont("mtxt_cmd_1411");
            MenuObjectFont font3 = GetMenuObjectFont("mtxt_cmd_1412");
            MenuObjectFont font4 = GetMenuObjectFont("mtxt_cmd_1405");
            MenuObjectFont font5 = GetMenuObjectFont("mtxt_cmd_1406");

            // Slots 4 and 6 to 9 get colour 2, matching the entries m_isXboxNotIdx marks.
            font1.SetColor(2);
            font4.SetColor(2);
            font5.SetColor(2);
            font2.SetColor(2);
            font3.SetColor(2);

            // Indexed by m_currentTouchList position; entries 4 and 6 to 9 are off on Xbox One.
            if (this.m_isXboxNotIdx[this.m_select])
            {
                m_flashText.SetVisible(false);
            }
        }

        // The button bar follows the stored touch button mode: 0 shows OK and Return buttons, and
        // any other value shows only a Return guide on the right, as Decision sets up for slots 8
        // and 9.
        if (GameCore.m_commonWork._touch_button == 0)
        {
            this.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN);
        }
        else
        {
            m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.RETURN);
        }
    }

    protected override void Update()
    {
        string touchName = InputManager.get_button_name_touch_up(0);
        if (touchName.Length > 0)
        {
            // btn_center confirms and btn_right goes back; any other name goes through
            // CursorTouch, where a true result confirms and otherwise only the sound and the Xbox
            // flash state change.
            switch (touchName)
            {
                case "btn_center":
                {
                    this.Decision();
                }break;
                case "btn_right":
                {
                    this.Cancel();
                }break;
                default:
                {
                     if (this.CursorTouch(ref this.m_select, this.m_currentTouchList, touchName))
                    {
                        this.Decision();
                    }
                    else
                    {
                        SEselect();

                        FlashObj();
                    }
                }break;
            }
            return;
        }
        int num = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
        if (num <= 0)
        {
            return;
        }

        // 32 goes back, 16 confirms, and every other positive value is treated as a direction.
        switch (num)
        {
            case 32:
            {
                this.Cancel();
                return;
            }
    case 16:
            //入力決定
            Decision();
            return;
// 四方
        default:
        {
            int m_select_old = this.m_select;
            // Steps by 2 across the m_currentTouchList entries and skips the ones marked in m_notSelectTable.
            // Sound and redraw happen only when the cursor really moves.
            if (this.CursorInput(ref this.m_select, num, 2, this.m_currentTouchList.Length, this.m_notSelectTable))
            {
                if(m_select_old != m_select)
                {
                    SEselect();

                    this.SetSelectObject(this.m_currentTouchList[this.m_select]);

                    FlashObj();
                }
            }
        }
            break;
        }
    }

    /// <summary>
    /// On Xbox One, hides the flash while the cursor is on a disabled slot and shows it again on
    /// any other slot.
    /// </summary>
    private void FlashObj()
    {
        if (GameMain.isXboxOne)
        {
            if (this.m_isXboxNotIdx[this.m_select])
            {
                this.m_flashText.SetVisible(false);
            }
            else
            {
                this.m_flashText.SetVisible(true);
            }
        }
    }

    /// <summary>
    /// Works on the slot index directly; slots 1, 3 and 5 match no branch and do nothing. Menu
    /// changes save first, while slots 6 to 9 only change values in memory, and those reach the
    /// save through the Write in Cancel or a later menu change.
    /// </summary>
    private void Decision()
    {
        CommonWork commonWork = GameCore.m_commonWork;
        if (GameMain.isXboxOne && this.m_isXboxNotIdx[this.m_select])
        {
            this.SEbuzzer();
            return;
        }
        if (this.m_select == 0)
        {
            this.SEselect();
            CommonWorkSaveLoad.Write();
            this.NextMenu(MENU_ID.KEY_CONFIG, false);
            return;
        }
        if (this.m_select == 2)
        {
            this.SEselect();
            CommonWorkSaveLoad.Write();
            this.NextMenu(MENU_ID.SOUND, false);
            return;
        }
        if (this.m_select == 4)
        {
            this.SEselect();
            CommonWorkSaveLoad.Write();
            this.NextMenu(MENU_ID.CONFIG_WINDOW, false);
            return;
        }
        else if (this.m_select == 6)
        {
            this.SEselect();
            commonWork._input_guide = 0;

            m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.NONE);
            m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.RETURN);
            return;
        }
        else if (this.m_select == 7)
        {
            this.SEselect();
            commonWork._input_guide = 1;
            m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.NONE);
            m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.RETURN);
            return;
        }
        else if (this.m_select == 8)
        {
            this.SEselect();
            commonWork._touch_button = 0;
            this.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN);
            return;
        }
        else if (this.m_select == 9)
        {
            this.SEselect();
            commonWork._touch_button = 1;
            // Mode 1 clears all three buttons and leaves only the Return guide, the same layout
            // Initialize builds for a non-zero mode.
            this.SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE);
            m_menuGuide.CreateGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.RETURN);
            return;
        }
    }

    /// <summary>
    /// Saves, returns to the previous menu, then turns on fade change for that switch.
    /// </summary>
    private void Cancel()
    {
        CommonWorkSaveLoad.Write();
        this.SEcancel();
        this.m_menuManager.PrevMenu(MENU_ID.NONE);
        this.m_menuManager.SetIsFadeChange(true, false);
    }
}
