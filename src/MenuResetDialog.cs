/*
 * Shows a modal dialog for quitting the application, for a sign-out notice and for save storage
 * errors, chosen by the MENU_ID passed in. Initialize builds its own window, flash text and
 * cursor, switches to touch layer 9, locks input 0 and hides the shared menu cursor; Release
 * restores the previous touch layer, unlocks input 0 and shows that cursor again. Update draws
 * everything itself each frame and then reads touch and menu input. The outcome is exposed only
 * through IsCancel, which a caller can poll.
 */
using Rewired;
using UnityEngine;

internal class MenuResetDialog : MenuBase
{
    private const int INPUT_IDX = 1;
    private const int TOUCH_LAYER = 9;
    private CVariableWindow m_window;
    /// <summary>
    /// Touch layer in force before the dialog opened, restored in Release.
    /// </summary>
    private int m_prevTouchLayer;
    private int m_select;
    /// <summary>
    /// Set once the dialog should close and never cleared in this class.
    /// </summary>
    private bool m_isCancel;
    private MenuObjectFont m_mtxt_cmd_n_001;
    private MenuObjectFont m_mtxt_cmd_n_002;
    private MenuObjectFont m_mtxt_cmd_n_003;

    public MenuResetDialog(MENU_ID type)
        : base(type)
    {
        // Quit starts on the second choice, which Decision treats as cancel, so an immediate
        // confirm does not exit.
        if (type == MENU_ID.QUIT)
        {
            this.m_select = 1;
        }
        else
        {
            this.m_select = 0;
        }

        this.m_isCancel = false;
    }

    protected override void Initialize()
    {
        this.m_flashText = new MenuFlashText();
        this.m_flashText.SetFlashColor(0f, 0f, 0f, 0);
        this.m_flashText.SetFlashFontEffect(GS.FontEffect.DIALOG_CURSOR, 0);
        this.m_cursorObj = new MenuCursor();
        this.m_cursorObj.SetCursorPriority(9100, 0);
        this.m_menuWindow = new MenuWindow("ResetDialog");
        // Message line. Quit adds two choices below it; every other type has no choices and an
        // empty m_currentTouchList.
        this.m_mtxt_cmd_n_001 = new MenuObjectFont("m_mtxt_cmd_n_001", new Rect(0f, 0f, 200.7646f, 27.9538f), string.Empty);
        this.m_mtxt_cmd_n_001.SetPosition(0f, 40f);
        this.m_mtxt_cmd_n_001.SetColor(1);
        this.m_mtxt_cmd_n_001.SetBasePoint(BasePointType.CENTER);
        this.m_mtxt_cmd_n_001.SetFontEffect(GS.FontEffect.DIALOG_SHADOW);
        this.m_menuWindow.AddMenuObject(this.m_mtxt_cmd_n_001);

        // Only quit gets the two touchable choice fonts, both on touch layer 9; for other types
        // they stay null, which Release checks.
        if (this.m_type == MENU_ID.QUIT)
        {
            this.m_mtxt_cmd_n_002 = new MenuObjectFont("m_mtxt_cmd_n_002", new Rect(0f, 0f, 80f, 27.9538f), string.Empty);
            this.m_mtxt_cmd_n_002.SetPosition(0f, -50f);
            this.m_mtxt_cmd_n_002.SetColor(1);
            this.m_mtxt_cmd_n_002.SetFontEffect(GS.FontEffect.DIALOG_SHADOW);
            m_mtxt_cmd_n_002.RegisterTouchList(true, 9);
            this.m_menuWindow.AddMenuObject(this.m_mtxt_cmd_n_002);
            this.m_mtxt_cmd_n_003 = new MenuObjectFont("m_mtxt_cmd_n_003", new Rect(0f, 0f, 80f, 27.9538f), string.Empty);
            this.m_mtxt_cmd_n_003.SetPosition(0f, -90f);
            this.m_mtxt_cmd_n_003.SetColor(1);
            this.m_mtxt_cmd_n_003.SetFontEffect(GS.FontEffect.DIALOG_SHADOW);
            m_mtxt_cmd_n_003.RegisterTouchList(true, 9);
            this.m_menuWindow.AddMenuObject(this.m_mtxt_cmd_n_003);
            this.m_mtxt_cmd_n_001.SetMenuListText(MenuSheetType.CMD, 1251);
            this.m_mtxt_cmd_n_002.SetMenuListText(MenuSheetType.CMD, 1252);
            this.m_mtxt_cmd_n_003.SetMenuListText(MenuSheetType.CMD, 1253);
            this.m_currentTouchList = new string[]
            {
                "m_mtxt_cmd_n_002",
                "m_mtxt_cmd_n_003",
            };
        }
        else if (this.m_type == MENU_ID.UWP_SIGN_OUT)
        {
            // The sign-out text comes from MenuListText sheet 13 rather than the CMD sheet the
            // other types use.
            this.m_currentTouchList = new string[0];
            this.m_mtxt_cmd_n_001.SetText(MenuListText.GetText(13, 1231, -1));
        }
        else if (this.m_type == MENU_ID.SAVE_STORAGE_ERROR)
        {
            this.m_currentTouchList = new string[0];
            this.m_mtxt_cmd_n_001.SetMenuListText(MenuSheetType.CMD, 1505);
        }
        else if (this.m_type == MENU_ID.SAVE_BROKEN_ERROR)
        {
            this.m_currentTouchList = new string[0];
            this.m_mtxt_cmd_n_001.SetMenuListText(MenuSheetType.CMD, 1528);
        }
        else if (this.m_type == MENU_ID.SAVE_BROKEN_ERROR_AUTO)
        {
            this.m_currentTouchList = new string[0];
            this.m_mtxt_cmd_n_001.SetMenuListText(MenuSheetType.CMD, 1527);
        }

        this.m_window = new CVariableWindow();
        this.m_window.Initialize(0);
        this.m_window.SetPos(240, 135);
        this.m_window.SetSize(480, 270);
        this.m_window.SetPriority(8500);
        // The previous layer is saved before switching to layer 9, the layer the choice fonts were
        // registered on, and input 0 stays locked until Release.
        this.m_prevTouchLayer = InputManager.GetTouchLayer();
        InputManager.SetTouchLayer(9);
        InputManager.SetInputLock(0, true);
        // Skips the cursor for a null list or a start index past its end, such as the empty lists
        // of the notice types.
        if (this.m_currentTouchList != null && this.m_currentTouchList.Length > this.m_select)
        {
            this.SetSelectObject(this.m_currentTouchList[this.m_select]);
        }

        // The shared menu cursor is hidden while the dialog shows its own.
        MenuManager.Instance.cursor.objBody.SetActive(false);
    }

    protected override void Release()
    {
        // Choice fonts exist only for quit, so the null checks keep the other types from releasing
        // touch entries they never registered.
        if (this.m_mtxt_cmd_n_002 != null)
        {
            this.m_mtxt_cmd_n_002.ReleaseTouchList();
        }
        
        if (this.m_mtxt_cmd_n_003 != null)
        {
            this.m_mtxt_cmd_n_003.ReleaseTouchList();
        }

        this.m_menuWindow.Release();
        this.m_window.Release();
        this.m_cursorObj.Release();
        this.m_flashText.Release();
        InputManager.SetTouchLayer(this.m_prevTouchLayer);
        InputManager.SetInputLock(0, false);

        MenuManager.Instance.cursor.objBody.SetActive(true);
    }

    protected override void Update()
    {
        // The dialog draws its own frame, contents, flash and cursor every frame before reading
        // any input.
        this.m_window.Draw(false);
        this.m_menuWindow.Update();
        this.m_menuWindow.Draw();
        this.m_flashText.Update();
        this.m_cursorObj.Update();
        this.m_flashText.Draw();
        this.m_cursorObj.Draw();
        string touchName = InputManager.get_button_name_touch_up(0);
        // Touch is handled first and key input is skipped on that frame; a true result from
        // CursorTouch confirms, otherwise only the select sound plays.
        if (touchName.Length > 0)
        {
            if (this.CursorTouch(ref this.m_select, this.m_currentTouchList, touchName))
            {
                this.Decision();
            }
            else
            {
                this.SEselect();
            }
            return;
        }
        // Menu input is read from index 1 while index 0 is locked; 16 confirms, 32 cancels and
        // other positive values go to cursor movement.
        int num = InputManager.GetMenuInput(false, 1, InputManager.KeyInputType.Normal);
        if (num <= 0)
        {
            return;
        }

        switch (num)
        {
            case 16:
            {
                this.Decision();
                break;
            }
            case 32:
            {
                this.Cancel();
                break;
            }
            default:
            {
                // With no choices, m_currentTouchList.Length is 0 and the cursor has nothing to move to.
                if (this.CursorInput(ref this.m_select, num, 1, this.m_currentTouchList.Length, null))
                {
                    this.SEselect();
                    this.SetSelectObject(this.m_currentTouchList[this.m_select]);
                }
            }break;
        }
    }
    
    /// <summary>
    /// For quit, choice 0 plays the confirm sound and calls Application.Quit, and choice 1 cancels.
    /// Sign-out requests a software reset and closes; the error notices just close.
    /// </summary>
    private void Decision()
    {
        // 終了
        if (this.m_type == MENU_ID.QUIT)
        {
            if (this.m_select == 0)
            {
                SEkettei2();
                Application.Quit();
            }
            else
            {
                this.Cancel();
            }
        }
        else if (this.m_type == MENU_ID.UWP_SIGN_OUT)
        {
            SEkettei2();
            GameCore.m_isSoftWareReset = true;
            this.m_isCancel = true;
        }
        else if((this.m_type == MENU_ID.SAVE_STORAGE_ERROR) || (this.m_type == MENU_ID.SAVE_BROKEN_ERROR) || (this.m_type == MENU_ID.SAVE_BROKEN_ERROR_AUTO))
        {
            this.m_isCancel = true;
        }
    }

    /// <summary>
    /// Ignored for sign-out, so only confirming dismisses that notice; every other type plays the
    /// cancel sound and closes.
    /// </summary>
    private void Cancel()
    {
        if (this.m_type != MENU_ID.UWP_SIGN_OUT)
        {
            this.SEcancel();
            this.m_isCancel = true;
        }
    }

    /// <summary>
    /// True after Decision or Cancel has asked the dialog to close.
    /// </summary>
    public bool IsCancel()
    {
        return this.m_isCancel;
    }
}
