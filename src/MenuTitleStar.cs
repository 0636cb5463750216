/// <summary>
/// Lets the player pick one of five star entries for party member 0, next to that member's name,
/// job, age text and picture. Each star's caption and description come from MenuListText.GetText
/// with 13. The cursor starts at the saved _hero_star. Confirming stores the cursor back there and
/// opens TITLE_WEAPON; cancel goes back one menu, and close returns to TITLE with a fade.
/// </summary>
internal class MenuTitleStar : MenuBase {
    private int m_Cursor;
    /// <summary>
    /// Star caption objects, which are also the touch list; index i holds star i.
    /// </summary>
    private string[] m_Star = new string[]{"mtxt_cmd_n_001", "mtxt_cmd_n_002", "mtxt_cmd_n_003", "mtxt_cmd_n_004", "mtxt_cmd_n_005"};
    /// <summary>
    /// Description objects, paired with m_Star by index.
    /// </summary>
    private string[] m_StarText = new string[]{"sttxt_zoku_001", "sttxt_zoku_002", "sttxt_zoku_003", "sttxt_zoku_004", "sttxt_zoku_005"};

    public MenuTitleStar(MENU_ID type) : base(type) {
        this.m_menuWindowName = "titlemenu0303";
        this.m_currentTouchList = new string[]{"mtxt_cmd_n_001", "mtxt_cmd_n_002", "mtxt_cmd_n_003", "mtxt_cmd_n_004", "mtxt_cmd_n_005"};
    }

    ~MenuTitleStar() {
    }

    protected override void Initialize() {
        this.SetName();
        this.SetJob();
        this.SetAge(MenuManager.GetCharaAgeCMDID());
        MenuObjectCharacter menuObjectCharacter = this.GetMenuObjectCharacter("chpic_n");
        menuObjectCharacter.SetCharacterId(MenuManager.GetPartyPictureId(0), true);
        menuObjectCharacter.SetDir(1);
        // Index and id are equal, so star i gets caption 0x79 + i and description 0x7e + i.
        for (int i = 0; i < this.m_Star.Length; i++) {
            this.SetStar(i, i);
        }
        for (int j = 0; j < this.m_StarText.Length; j++) {
            this.SetStarText(j, j);
        }
        // _hero_star indexes m_Star directly, so it must be 0 to 4 here.
        this.m_Cursor = GameCore.m_partyWork._hero_star;
        this.SetSelectObject(this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_Star[this.m_Cursor]), true, true);
        this.SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.OK, MenuButton.BUTTON_TYPE.RETURN, true);
    }

    protected override void Release() {
    }

    protected override void Update() {
        string name = InputManager.get_button_name_touch_up(0);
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
                        // m_Star.Length (5) is passed to CursorInput; when it reports a move, the
                        // select sound plays and the highlight follows.
                        if (this.CursorInput(ref this.m_Cursor, menuInput, 1, this.m_Star.Length, null)) {
                            this.SEselect();
                            this.SetSelectObject(this.m_Star[this.m_Cursor], true, true);
                        }
                        return;
                }
            }
        }
    }

    public void SetName() {
        this.m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_player_n").SetMenuListMsgId(0);
    }

    public void SetJob() {
        this.GetMenuObjectFont("mtxt_job_n").SetMenuListMsgId(MenuManager.GetPartyJobId(0));
    }

    public void SetAge(int AgeID) {
        string text = MenuListText.GetText(13, AgeID, -1);
        this.m_menuWindow.GetMenuObject<MenuObjectFont>("mtxt_cmd_n_006").SetText(text);
    }

    public void SetStar(int Index, int ID) {
        // Captions use ids 0x79-0x7d (121-125); e.g. ID 2 gives 123. MenuTitleCheckStatus adds the
        // same 121 to _hero_star.
        string text = MenuListText.GetText(13, 0x79 + ID, -1);
        this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_Star[Index]).SetText(text);
    }

    public void SetStarText(int Index, int ID) {
        // Descriptions start at 0x7e (126), right after the five captions; e.g. ID 2 gives 128.
        string text = MenuListText.GetText(13, 0x7e + ID, -1);
        this.m_menuWindow.GetMenuObject<MenuObjectFont>(this.m_StarText[Index]).SetText(text);
    }

    private void ProceesOK() {
        this.SEkettei3();
        MenuManager.Instance.NextMenu(MENU_ID.TITLE_WEAPON, false);
        // The chosen index becomes _hero_star, which MenuTitleCheckStatus reads for its star name.
        GameCore.m_partyWork._hero_star = this.m_Cursor;
    }

    private void ProceesCancel() {
        this.SEcancel2();
        // Goes back through the menu manager with NONE. Unlike close, it names no title target and
        // asks for no fade.
        this.m_menuManager.PrevMenu(MENU_ID.NONE);
    }

    private void ProceesClose() {
        this.SEcancel2();
        this.PrevMenu(MENU_ID.TITLE);
        this.m_menuManager.SetIsFadeChange(true, false);
    }
}
