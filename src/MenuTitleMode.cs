/// <summary>
/// Presents a two-entry choice on the title flow and turns the chosen entry into the script flag
/// "faddcontent" (1 for entry 0, 0 for entry 1) before opening TITLE_CHARA. Touch and key input
/// both lead to ProceesOK, ProceesCancel or ProceesClose. Cancel goes back to TITLE_HANDOVER_TOP;
/// close goes back to TITLE and asks the menu manager for a fade.
/// </summary>
internal class MenuTitleMode : MenuBase {
    private int m_Cursor;

    public MenuTitleMode(MENU_ID type) : base(type) {
        this.m_menuWindowName = "titlemenu0204";
        this.m_currentTouchList = new string[] {"mtxt_cmd_072", "mtxt_cmd_073"};
    }

    ~MenuTitleMode() {
    }

    protected override void Initialize() {
        // The heading stays left-anchored during setup. For language 1 it is switched back to
        // center at the end; for other languages it stays left.
        MenuObjectFont menuObjectFont = this.GetMenuObjectFont("mtxt_cmd_071_C");
        menuObjectFont.SetBasePoint(BasePointType.LEFT);
        // Language 1 layout: pic_active is widened by 10% on x, the two entries move to x -30.62
        // and mtxt_cmd_074 moves to x 58.28.
        if (GameCore.m_userProfile.language == 1) {
            MenuObjectTexture menuObjectTexture = this.GetMenuObjectTexture("pic_active");
            menuObjectTexture.SetScale(1.1f, 1f);
            MenuObjectFont menuObjectFont2 = this.GetMenuObjectFont("mtxt_cmd_072");
            UnityEngine.Vector3 position = menuObjectFont2.position;
            position.x = -30.62f;
            menuObjectFont2.position = position;
            MenuObjectFont menuObjectFont3 = this.GetMenuObjectFont("mtxt_cmd_073");
            position = menuObjectFont3.position;
            position.x = -30.62f;
            menuObjectFont3.position = position;
            MenuObjectFont menuObjectFont4 = this.GetMenuObjectFont("mtxt_cmd_074");
            position = menuObjectFont4.position;
            position.x = 58.28f;
            menuObjectFont4.position = position;
        }
        this.m_menuManager.ChangeWall(1);
        this.m_menuManager.SetSign("pic_n_001", MenuSign.SIGN_ID.MODE_SELECT, MenuSign.Point.NO_CANGE);
        // Entries are registered for touch before the highlight is set. m_Cursor is 0 on a new
        // instance, so entry 0 starts highlighted.
        for (int i = 0; i < this.m_currentTouchList.Length; i++) {
            this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_currentTouchList[i]).RegisterTouchList(true, 0);
        }
        this.SetSelectObject(this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_currentTouchList[this.m_Cursor]), true, true);
        this.SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
        if (GameCore.m_userProfile.language == 1) {
            menuObjectFont.SetBasePoint(BasePointType.CENTER);
        }
    }

    protected override void Release() {
    }

    protected override void Update() {
        string name = InputManager.get_button_name_touch_up(0);
        // Touch wins over key input on the same frame. Touching an entry moves m_Cursor through
        // ref and confirms it at once.
        if (name.Length > 0) {
            if (name == "btn_left") {
                this.ProceesClose();
            } else if (name == "btn_center") {
                this.ProceesOK();
            } else if (name == "btn_right") {
                this.ProceesCancel();
            } else if (this.CursorTouch(ref this.m_Cursor, this.m_currentTouchList, name)) {
                this.ProceesOK();
            } else {
                this.SEselect();
            }
        } else {
            int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
            if (menuInput > 0) {
                switch (menuInput) {
                    case 16:
                        this.ProceesOK();
                        return;
                    case 32:
                        this.ProceesCancel();
                        return;
                    case 64:
                        this.ProceesClose();
                        return;
                    default:
                        // The entry count is passed to CursorInput; when it reports a move, the
                        // highlight follows m_Cursor.
                        if (this.CursorInput(ref this.m_Cursor, menuInput, 1, this.m_currentTouchList.Length, null)) {
                            this.SetSelectObject(this.m_currentTouchList[this.m_Cursor], true, true);
                            this.SEselect();
                        }
                        return;
                }
            }
        }
    }

    public void ProceesOK() {
        // The flag is written before NextMenu, so it is already set when TITLE_CHARA is requested.
        if (this.m_Cursor == 0) {
            GameCore.m_scriptDrive.SetNamedFlag("faddcontent", 1);
        } else {
            GameCore.m_scriptDrive.SetNamedFlag("faddcontent", 0);
        }
        this.SEkettei2();
        MenuManager.Instance.NextMenu(MENU_ID.TITLE_CHARA, false);
    }

    private void ProceesCancel() {
        this.SEcancel2();
        this.PrevMenu(MENU_ID.TITLE_HANDOVER_TOP);
    }

    private void ProceesClose() {
        this.SEcancel2();
        this.PrevMenu(MENU_ID.TITLE);
        this.m_menuManager.SetIsFadeChange(true, false);
    }
}
