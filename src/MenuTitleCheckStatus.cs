/*
 * Shows party member 0's stats on a two-page screen before play starts. Page 0 holds the stat
 * values and growth columns; page 1 holds the favoured weapon, five weapon-skill values and at
 * most one special skill. The shoulder buttons, or key codes 256 and 512, toggle between the
 * pages. The constructor calls PlayerCleate.SetPlayerParam before Initialize reads
 * GameCore.m_playerWork to fill both pages. Entry 0 commits the character, leaves the menu for the
 * FIELD state and starts the scenario; entry 1 or cancel resets the creation data and goes back,
 * and close returns to TITLE with a fade.
 */
using UnityEngine;

public class MenuTitleCheckStatus : MenuBase {
    private int m_select;
    private int m_page;
    /// <summary>
    /// Objects shown only on page 0: stat labels, growth labels (mtxt_cmd_167_*), and the stat and
    /// growth values. VisibleSkill hides every one of them.
    /// </summary>
    private string[] m_display1 = new string[] {"mtxt_cmd_158", "mtxt_cmd_159", "mtxt_cmd_160", "mtxt_cmd_161", "mtxt_cmd_162", "mtxt_cmd_163", "mtxt_cmd_164", "mtxt_cmd_165", "mtxt_cmd_166", "mtxt_cmd_167_001", "mtxt_cmd_167_002", "mtxt_cmd_167_003", "mtxt_cmd_167_004", "mtxt_cmd_167_005", "mtxt_cmd_167_008", "mtxt_cmd_167_009", "sttxt_ude_R", "sttxt_kiyo_R", "sttxt_maryo_R", "sttxt_speed_R", "sttxt_tairyo_R", "sttxt_boumax_R", "sttxt_mabomax_R", "sttxt_will_R", "sttxt_charm_R", "sttxt_upude_R", "sttxt_upkiyo_R", "sttxt_upmary_R", "sttxt_upspd_R", "sttxt_uptai_R", "sttxt_upwill_R", "sttxt_upcham_R"};
    /// <summary>
    /// Objects shown only on page 1. VisibleSkill turns on sttxt_n_006_R, pic_n and
    /// pic_statuswin_006 here, then SetSkill hides them again when no special skill is above zero.
    /// </summary>
    private string[] m_display2 = new string[] {"mtxt_cmd_168", "sttxt_buki", "pic_statuswin_001", "pic_statuswin_002", "pic_statuswin_003", "pic_statuswin_004", "pic_statuswin_005", "pic_statuswin_006", "pic_skillzan", "pic_skillou", "pic_skilltotsu", "pic_skillsya", "pic_skilltai", "pic_n", "sttxt_n_001_R", "sttxt_n_002_R", "sttxt_n_003_R", "sttxt_n_004_R", "sttxt_n_005_R", "sttxt_n_006_R"};

    public MenuTitleCheckStatus(MENU_ID type) : base(type) {
        // Entry 0 leads to the commit path in Decision; entry 1 leads to Cancel.
        this.m_currentTouchList = new string[] {"mtxt_cmd_022", "mtxt_cmd_170"};
        this.m_menuWindowName = "titlemenu0305";
        // Called in the constructor, so it runs before Initialize reads GameCore.m_playerWork for
        // the texts.
        PlayerCleate.SetPlayerParam();
    }

    protected override void Initialize() {
        // Language 1 only: lines the two max columns up with the will value, puts mtxt_cmd_n_002
        // 67.4897 units right of mtxt_cmd_136, and left-anchors the two max-point texts.
        if (GameCore.m_userProfile.language == 1) {
            MenuObjectFont menuObjectFont = this.GetMenuObjectFont("sttxt_will_R");
            this.FbxObjSetX("sttxt_boumax_R", menuObjectFont.position.x);
            this.FbxObjSetX("sttxt_mabomax_R", menuObjectFont.position.x);
            MenuObject menuObject = this.GetMenuObject("mtxt_cmd_136");
            this.FbxObjSetX("mtxt_cmd_n_002", menuObject.position.x + 67.4897f);
            MenuObjectFont menuObjectFont2 = this.GetMenuObjectFont("sttxt_jutsux_R");
            MenuObjectFont menuObjectFont3 = this.GetMenuObjectFont("sttxt_wazax_R");
            menuObjectFont2.SetBasePoint(BasePointType.LEFT);
            menuObjectFont3.SetBasePoint(BasePointType.LEFT);
        }
        // Star name id is 121 plus _hero_star, the same offset (0x79) that MenuTitleStar adds to
        // the star index for its captions.
        this.GetMenuObjectFont("mtxt_cmd_n_002").SetMenuListMsgId(121 + GameCore.m_partyWork._hero_star);
        this.GetMenuObjectFont("mtxt_cmd_169").SetColor(3);
        this.GetMenuObjectFont("mtxt_cmd_022").SetColor(3);
        this.GetMenuObjectFont("mtxt_cmd_170").SetColor(3);
        this.GetMenuObjectFont("mtxt_job_n").SetMenuListMsgId(MenuManager.GetPartyJobId(0));
        MenuObjectCharacter menuObjectCharacter = this.GetMenuObjectCharacter("chpic_n");
        menuObjectCharacter.SetCharacterId(MenuManager.GetPartyPictureId(0), true);
        menuObjectCharacter.SetDir(1);
        // SetSkill fills page 1 while m_page is still 0, and SetPage then hides it, so both pages
        // are filled before the first toggle.
        this.SetStatus();
        this.SetSkill();
        this.SetPage();
        // The cursor starts on entry 1, so confirming at once runs Cancel rather than the scenario
        // start.
        this.m_select = 1;
        this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
        this.SetMenuButton(MenuButton.BUTTON_TYPE.CLOSE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
    }

    protected override void Update() {
        // A released touch takes priority; key input is read only on frames with no touch name.
        string name = InputManager.get_button_name_touch_up(0);
        if (name.Length > 0) {
            // Either shoulder button toggles, because there are only two pages.
            if (name == "btn_R_btn" || name == "btn_L_btn") {
                this.ChangePage();
            } else if (name == "btn_left") {
                this.Close();
            } else if (name == "btn_right") {
                this.Cancel();
            } else if (this.CursorTouch(ref this.m_select, this.m_currentTouchList, name)) {
                this.Decision();
            } else {
                this.SEselect();
            }
        } else {
            int menuInput = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);
            if (menuInput > 0) {
                switch (menuInput) {
                    case 16:
                        this.Decision();
                        return;
                    case 32:
                        this.Cancel();
                        return;
                    case 64:
                        this.Close();
                        return;
                    case 256:
                    case 512:
                        this.ChangePage();
                        return;
                    default:
                        if (this.CursorInput(ref this.m_select, menuInput, 2, 2, null)) {
                            this.SEselect();
                            this.SetSelectObject(this.m_currentTouchList[this.m_select], true, true);
                        }
                        return;
                }
            }
        }
    }

    private void Decision() {
        // Commit order: slot 7's _looks is taken from the default table's slot-7 name (Cancel puts
        // 108 there instead). Next, the first member in _tsuikajun is marked as joined and the
        // best skill level is recorded. Only then does the menu exit to FIELD, the BGM stop and
        // the scenario start.
        if (this.m_select == 0) {
            this.SEkettei3();
            this.RichPresence();
            GameCore.m_playerWork[7]._looks = GameCore.m_scriptDrive.NpcNameToPicNumber(PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[7]._name);
            GameCore.m_playerWork[GameCore.m_partyWork._tsuikajun[0]]._once_join = true;
            HeroStats.SkillHighestLevel(GameCore.m_partyWork.get_best_skill_lv());
            this.m_menuManager.MenuExit(GameCore.State.FIELD, true, false);
            SoundManager.StopBGM();
            GameCore.ScenarioStart();
        }
        if (this.m_select == 1) {
            this.Cancel();
        }
    }

    private void Cancel() {
        // Resets the creation state and puts slot 7's _looks back to 108, the value Decision
        // overwrites. Unlike Close, it passes NONE to PrevMenu and asks for no fade.
        PlayerCleate.InitCleatePlayer();
        GameCore.m_playerWork[7]._looks = 108;
        this.SEcancel2();
        this.PrevMenu(MENU_ID.NONE);
    }

    private void Close() {
        this.SEcancel2();
        this.PrevMenu(MENU_ID.TITLE);
        this.m_menuManager.SetIsFadeChange(true, false);
    }

    private void SetPage() {
        if (this.m_page == 0) {
            this.visibileStatus();
        } else {
            this.VisibleSkill();
        }
    }

    private void ChangePage() {
        // Wraps 0 -> 1 -> 0.
        this.m_page += 1;
        if (this.m_page > 1) {
            this.m_page = 0;
        }
        this.SEselect();
        this.SetPage();
    }

    private void visibileStatus() {
        foreach (string name in this.m_display2) {
            this.GetMenuObjectBase(name).SetVisible(false);
        }
        foreach (string name2 in this.m_display1) {
            this.GetMenuObjectBase(name2).SetVisible(true);
        }
    }

    private void VisibleSkill() {
        foreach (string name in this.m_display1) {
            this.GetMenuObjectBase(name).SetVisible(false);
        }
        foreach (string name2 in this.m_display2) {
            this.GetMenuObjectBase(name2).SetVisible(true);
        }
        // Runs after the blanket SetVisible(true) so that the sixth skill row, pic_n and
        // pic_statuswin_006 are hidden again when the character has no special skill.
        this.SetSkill();
    }

    private void SetStatus() {
        int id = MenuManager.GetPartyCharaId(0);
        this.GetMenuObjectFont("mtxt_player_n").SetMenuListMsgId(0);
        // Entries here that appear in neither display list (sex, HP, LP and the point values) are
        // never touched by a page toggle.
        string[] array = new string[] {"sttxt_sex", "sttxt_hp_R", "sttxt_lp_R", "sttxt_lpmax_R", "sttxt_jutsu_R", "sttxt_jutsux_R", "sttxt_waza_R", "sttxt_wazax_R", "sttxt_ude_R", "sttxt_kiyo_R", "sttxt_maryo_R", "sttxt_speed_R", "sttxt_tairyo_R", "sttxt_boumax_R", "sttxt_mabomax_R", "sttxt_will_R", "sttxt_charm_R"};
        string[] array2 = new string[] {"sttxt_upude_R", "sttxt_upkiyo_R", "sttxt_upmary_R", "sttxt_upspd_R", "sttxt_uptai_R", "sttxt_upwill_R", "sttxt_upcham_R"};
        foreach (string name in array) {
            this.GetMenuObjectFont(name).SetStatusOptionId(id);
        }
        // A growth value of "0" blanks both the value and its label. k 0-4 map to
        // mtxt_cmd_167_001-005 and k 5-6 to 008-009; e.g. k = 5 (sttxt_upwill_R) gives 5 + 3 = 8,
        // "mtxt_cmd_167_008". Blanking the text instead of hiding the object keeps these empty
        // after a toggle sets them visible.
        for (int k = 0, num2 = array2.Length; k < num2; k++) {
            MenuObjectFont menuObjectFont = this.GetMenuObjectFont(array2[k]);
            menuObjectFont.SetStatusOptionId(id);
            if (menuObjectFont.GetText() == "0") {
                menuObjectFont.SetText(string.Empty);
                this.GetMenuObjectFont("mtxt_cmd_167_" + ((k < 5) ? (k + 1) : (k + 3)).ToString("000")).SetText(string.Empty);
            }
        }
        // pic_tatsujin is in neither display list, so its visibility is decided only here.
        MenuObject menuObject = this.GetMenuObject("pic_tatsujin");
        PlayerWork playerWork = GameCore.m_playerWork[id];
        int num3 = playerWork._waza_p_max;
        int num4 = playerWork._jyutu_p_max;
        menuObject.SetVisible(true);
        // The marker moves to mtxt_cmd_035's row when max waza points are at least 45 + 10 × max
        // jutsu points; e.g. jutsu 3 needs waza 75 or more. The reverse test uses mtxt_cmd_034's
        // row, and if neither side dominates the marker is hidden; only y is changed.
        if (num3 >= 0x2d + (10 * num4)) {
            UnityEngine.Vector3 position = menuObject.position;
            position.y = this.GetMenuObject("mtxt_cmd_035").position.y;
            menuObject.position = position;
            return;
        }
        if (num4 >= 0x2d + (10 * num3)) {
            UnityEngine.Vector3 vector2 = menuObject.position;
            vector2.y = this.GetMenuObject("mtxt_cmd_034").position.y;
            menuObject.position = vector2;
            return;
        }
        menuObject.SetVisible(false);
    }

    private void SetSkill() {
        int id = MenuManager.GetPartyCharaId(0);
        PlayerWork playerWork = GameCore.m_playerWork[id];
        string[] array = new string[] {"sttxt_n_001_R", "sttxt_n_002_R", "sttxt_n_003_R", "sttxt_n_004_R", "sttxt_n_005_R", "sttxt_n_006_R"};
        int num2 = 0;
        MenuObjectFont[] fontArray = new MenuObjectFont[array.Length];
        MenuObjectTexture textureN = this.GetMenuObjectTexture("pic_n");
        MenuObjectTexture menuObjectTexture2 = this.GetMenuObjectTexture("pic_statuswin_006");
        // Weapon caption id: favourite 4 gives 0x8e and favourite 5 gives 0x8d. Any other
        // favourite gives 0x89 + favourite; e.g. favourite 2 gives 0x8b.
        if (GameCore.m_partyWork._hero_favorite == 4) {
            this.GetMenuObjectFont("sttxt_buki").SetMenuListText(MenuSheetType.CMD, 0x8e);
        } else if (GameCore.m_partyWork._hero_favorite == 5) {
            this.GetMenuObjectFont("sttxt_buki").SetMenuListText(MenuSheetType.CMD, 0x8d);
        } else {
            this.GetMenuObjectFont("sttxt_buki").SetMenuListText(MenuSheetType.CMD, 0x89 + GameCore.m_partyWork._hero_favorite);
        }
        for (int i = 0; i < fontArray.Length; i++) {
            fontArray[i] = this.GetMenuObjectFont(array[i]);
            fontArray[i].SetColor(1);
        }
        fontArray[0].SetText(playerWork._slash.ToString());
        fontArray[1].SetText(playerWork._beat.ToString());
        fontArray[2].SetText(playerWork._thrust.ToString());
        fontArray[3].SetText(playerWork._shoot.ToString());
        fontArray[4].SetText(playerWork._wrestle.ToString());
        // The sixth row shows only the first nonzero value of _souryu, _syuchoh, _byakko, _genbu,
        // _sun and _moon, checked in that order, with its matching icon. num2 becomes 1 at the
        // first hit and blocks the later checks; e.g. souryu 0, byakko 3, genbu 5 shows byakko's
        // 3.
        if (playerWork._souryu > 0) {
            fontArray[5].SetText(playerWork._souryu.ToString());
            textureN.ChangeTexture("menu/menu/skill_seiryu.png", false);
            num2++;
        }
        if ((num2 == 0) && (playerWork._syuchoh > 0)) {
            fontArray[5].SetText(playerWork._syuchoh.ToString());
            textureN.ChangeTexture("menu/menu/skill_suzaku.png", false);
            num2++;
        }
        if ((num2 == 0) && (playerWork._byakko > 0)) {
            fontArray[5].SetText(playerWork._byakko.ToString());
            textureN.ChangeTexture("menu/menu/skill_byakko.png", false);
            num2++;
        }
        if ((num2 == 0) && (playerWork._genbu > 0)) {
            fontArray[5].SetText(playerWork._genbu.ToString());
            textureN.ChangeTexture("menu/menu/skill_genbu.png", false);
            num2++;
        }
        if ((num2 == 0) && (playerWork._sun > 0)) {
            fontArray[5].SetText(playerWork._sun.ToString());
            textureN.ChangeTexture("menu/menu/skill_sun.png", false);
            num2++;
        }
        if ((num2 == 0) && (playerWork._moon > 0)) {
            fontArray[5].SetText(playerWork._moon.ToString());
            textureN.ChangeTexture("menu/menu/skill_moon.png", false);
            num2++;
        }
        // With no hit, the sixth value, the icon and pic_statuswin_006 are hidden. Text or texture
        // set by an earlier call stays in place but unseen.
        if (num2 > 0) {
            fontArray[5].SetVisible(true);
            textureN.SetVisible(true);
            menuObjectTexture2.SetVisible(true);
        } else {
            fontArray[5].SetVisible(false);
            textureN.SetVisible(false);
            menuObjectTexture2.SetVisible(false);
        }
    }

    private void RichPresence() {
    }
}
