/*
 * Runs the commander-mode battle menu as a state machine. Each Update call sends the state field
 * to one handler, which reads touch and stick input, refreshes text and window visibility, and
 * draws the widgets for that call. Entering a sub-menu (info, tactics, formation, target choice,
 * reset) pushes the current state on prevStateStack, and return or cancel pops it; cursor line,
 * page and scroll are saved into PartyWork fields so they can be restored. A finished decision
 * appends battleCommander and battleCommanderTactics to the GameCore.m_battle lists, sets Default,
 * hides the UI and invokes commandEnd. Init must run first because _SetUp creates every helper the
 * handlers use; Init, Update, Reset and Release do nothing unless IsCommander is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// 司令塔モード
/// </summary>
public class CommanderMode
{
    // --- Enum ---
    public enum State
    {
        /// <summary>
        /// Each value selects one handler in _Update. Default is set by SetUpAction and after every
        /// finished command, and _Update answers it only by hiding every widget.
        /// </summary>
        CommanderNormal, // 司令塔モード	
        CommanderInfo,
        CommanderReset,
        CommanderResetWait,
        CommanderTactics, // 司令塔モード-tatics
        CommanderFormation, // 司令塔モード-formation
        CommanderEscape, // 司令塔モード-escape
        CommanderChoose, // 司令塔モード-choose 指示対象
        CommanderTacticsChoose, // ClashMode-choose/TACTICS
        CommanderFormationChoose, // ClashMode-choose/FORMATION
        FormaionToChooseSpinChara, // FORMATION⇒SpinChara
        CommandToChooseSpinChara, // COMMAND⇒SpinChara
        Default,
    }

    /// <summary>
    /// The value is cast to int and passed to cmdCursor.SetTargetCursor, and in tactics target
    /// choice also to CharaCursorInput. Enemy makes CommanderChoosePushDecide store the target
    /// index plus 10 in battleCommander._you; any other value stores the index unchanged.
    /// </summary>
    private enum CursorTargetType
    {
        Enemy,      // 全敵
        Player,     // 全仲良し
        Not_Leonid, // レオニド以外
        None,       // キャラクター非選択
        Default,
    }

    /// <summary>
    /// GetStringColor scales the current flashing level by type: WHITE keeps it, GRAY halves it,
    /// and RED takes the default branch, which leaves it unscaled.
    /// </summary>
    private enum COLOR_TYPE
    {
        WHITE,
        GRAY,
        RED
    }

    // --- Define ---
    private const int MENU_MAX = 6;
    /// <summary>
    /// Text layout: rows are placed 40 units apart, starting from COMMAND_POS_Y when language is 1
    /// and from COMMAND_POS_Y_JAP otherwise. The cost column starts at COST_POS_X, and the numeric
    /// column sits at POINT_POS_X - 12, two units below COST_POS_Y or JAP_POINT_POS_Y.
    /// </summary>
    private const int COMMAND_POS_X = 200;
    private const int COST_POS_X = 465;
    private const int POINT_POS_X = 593;
    private const int COMMAND_POS_Y = 126;
    private const int COMMAND_POS_Y_JAP = 120;
    private const int COST_POS_Y = 126;
    private const int JAP_POINT_POS_Y = 123;

    // --- Field ---
    private State state = State.Default;        // 本戦モード.司令塔状態
    /// <summary>
    /// Set to Enemy or Player when a target list is opened, and read when the chosen target is
    /// stored.
    /// </summary>
    private CursorTargetType cursorTargetType = CursorTargetType.Default;
    /// <summary>
    /// Absolute index of the first visible row. cursorLine - menuScroll is the visible row, and it
    /// must stay within 0..MENU_MAX-1 because it indexes commandTouch.
    /// </summary>
    private int menuScroll;
    /// <summary>
    /// Row count of the list being shown, refreshed by the text step of the current state. It
    /// bounds cursor movement and decides whether scrolling, the down button and the tall window
    /// size apply.
    /// </summary>
    private int menuElement;
    private int cursorLine;
    private int cursorPage;
    /// <summary>
    /// Index into charaTouch of the highlighted target during any target-choice state.
    /// </summary>
    public int targetIdx;              // 仮ターゲット番号
    /// <summary>
    /// Filled through ref by menuTouch.AddTouchMonster or AddTouchParty, and passed to
    /// CharaCursorInput as the number of selectable targets.
    /// </summary>
    private int targetCursorCount;      // 仮ターゲットのカーソルの数
    /// <summary>
    /// prevTouchObjName holds the last touched or cursor-synced object name. A touch whose name
    /// equals it counts as a second tap and triggers the decision.
    /// </summary>
    private string curTouchObjName;		// 現在心ターゲットしているオブジェクトの名前
    private string prevTouchObjName;	// 仮ターゲットしているオブジェクトの名前
    /// <summary>
    /// Same double-tap pair for the reset dialog rows, used by CommanderResetInput.
    /// </summary>
    private string curTouchResetName;		// 現在心ターゲットしているオブジェクトの名前
    private string prevTouchResetName;		// 現在心ターゲットしているオブジェクトの名前
    /// <summary>
    /// Indexes GameCore.m_battle._unit_players in SetPoint and DrawColorString; InitMenu sets it to
    /// 0.
    /// </summary>
    public int actCharaNum;            // 現在のキャラクター
    private int actCount;               // アクションカウント

    private int memberMax; // 存在するキャラスロット数
    private int cursorStickId; // カーソルスティックの番号
    /// <summary>
    /// Row of the reset dialog. StateCommanderResetPushDicide treats 0 as confirming the reset and
    /// any other row as cancelling; opening the dialog preselects 1.
    /// </summary>
    private int resetCursorLine; // リセット時のカーソルライン

    /// <summary>
    /// Six names, one per visible row, matching MENU_MAX. They are addressed by cursorLine -
    /// menuScroll, not by the absolute line.
    /// </summary>
    private string[] commandTouch = { "cmd_txt_00", "cmd_txt_01", "cmd_txt_02", "cmd_txt_03", "cmd_txt_04", "cmd_txt_05", };
    /// <summary>
    /// Eleven target slots; targetIdx indexes this array in every target-choice state.
    /// </summary>
    private string[] charaTouch = { "cmd_chr_00", "cmd_chr_01", "cmd_chr_02", "cmd_chr_03", "cmd_chr_04", "cmd_chr_05", "cmd_chr_06", "cmd_chr_07", "cmd_chr_08", "cmd_chr_09", "cmd_chr_10", };
    /// <summary>
    /// The two reset dialog rows; index 0 confirms and 1 cancels, per
    /// StateCommanderResetPushDicide.
    /// </summary>
    private string[] resetTouch = { "reset_txt_00","reset_txt_01"};

    /// <summary>
    /// Pushed with the current state before entering a sub-state and popped by return or cancel.
    /// Stack.Pop throws InvalidOperationException when empty, so every path that pops needs a
    /// matching push. Cleared when a command is decided and by _Reset.
    /// </summary>
    private Stack<State> prevStateStack; // ステートのスタック
    /// <summary>
    /// Three pages built by MakeCommanderPage: page 0 holds formation-skill ids, page 1 backpack
    /// item ids, and page 2 a single fixed entry; cursorPage indexes it.
    /// </summary>
    private List<List<int>> commanderPageList;
    /// <summary>
    /// Formation ids from menuPage.MakePageFormation, one per row of the formation list.
    /// </summary>
    private List<int> formationPageList;
    /// <summary>
    /// Tactics ids from menuPage.MakePageTactics; CommanderTacticsPushDecide stores the entry under
    /// the cursor.
    /// </summary>
    private List<int> tacticsPageList;
    /// <summary>
    /// Filled through ref by PageFuncGetBackPackItem. PageDrawBackPack reads its entry at the same
    /// index as the row of page 1, so both lists must stay in the same order.
    /// </summary>
    private List<int> backpackPageList;

    private List<List<int>> commandPageList;
    /// <summary>
    /// Name of the row under the cursor, recomputed by each text step and passed to
    /// DrawColorString.
    /// </summary>
    private string curTargetString;
    /// <summary>
    /// Flashing level of the highlighted row and its per-call step; StrFlashingUpdate keeps the
    /// level between 0 and 1.
    /// </summary>
    private float strColor;
    private float strColorAdd;
    /// <summary>
    /// True when the latest touch hit the same object as prevTouchObjName, or prevTouchResetName in
    /// the reset dialog.
    /// </summary>
    private bool isDoubleTouch;

    /// <summary>
    /// Cleared by InitMenu and ResetVariables.
    /// </summary>
    private bool isDefence; // 防御フラグ
    private bool isSpell; // スペルフラグ
    private bool isSpined; // 回転したか

    private BattleFormationWindow formationWindow; // フォーメーション
    private CommanderPageNameWin cmdPageNameWindow; // キャラ名
    private CommanderDescText cmdDescWindow; // 説明文
    private CommanderCursor cmdCursor; // カーソル
    private BattleCommander battleCommander;
    private BattleCommanderTactics battleCommanderTactics;
    private BattleCommandWindow commandWindow;
    private BattleArtPointWindow artPointWindow;
    private BattleResetWindow resetWindow;
    private BattleCharaNameWindow charaNameWindow;
    private BattleEscapeWindow escapeWindow;
    private BattleMenu.BattleMenuInfo menuInfo;
    private BattleMenu.BattleMenuTouch menuTouch;
    private BattleMenu.BattleMenuPage menuPage;
    private BattleMenu.BattleMenuCursor menuCursor;
    private BattleMenu.BattleMenuConfiguration menuConfig;

    private BattleButtonReturn returnButton;
    private BattleButtonReset resetButton;
    private BattleButtonTri triangleButton;
    /// <summary>
    /// Invoked after a command is appended to the battle lists. It is set by SetUpAction and called
    /// without a null check, so it must be set before the menu can finish a command.
    /// </summary>
    private Action commandEnd;
    private BattleEffect battleEffect;

    // --- Function ---
	private void SetState(State s) { state = s; }

    /// <summary>
    /// Shows the down button only when the list has more rows than fit: 7 rows shows it, 6 hides
    /// it.
    /// </summary>
    private void SetDownButton() {
        if (MENU_MAX < menuElement) { triangleButton.SetDownButton(true); }
        else { triangleButton.SetDownButton(false); }
    }

	/// <summary>
	/// Clamps menuScroll so the cursor row is visible and the window never scrolls past the end.
	/// With 9 rows, cursorLine 7 and menuScroll 0, the last rule gives 7 - 6 + 1 = 2, showing rows
	/// 2..7 with the cursor on visible row 5. With 9 rows, the second rule caps scroll at 3.
	/// </summary>
	private void SetMenuScroll() {
		if(menuElement < MENU_MAX) { menuScroll = 0; }
		if (MENU_MAX <= menuElement && (menuElement - MENU_MAX) < menuScroll) { menuScroll = menuElement - MENU_MAX; }
		if (cursorLine < menuScroll) { menuScroll = cursorLine; }
		if ((menuScroll + MENU_MAX) <= cursorLine) { menuScroll = (cursorLine - MENU_MAX) + 1; }
	}

    /// <summary>
    /// Applies the same visibility to every window, button and the three menu buttons, then draws
    /// or updates each once, so the change shows in the same call. The down button follows b here
    /// regardless of the row count.
    /// </summary>
    public void SetVisibleAllUI(bool b){
        commandWindow.SetVisible(b);
        artPointWindow.SetVisible(b);
        resetWindow.SetVisible(b);
        charaNameWindow.SetVisible(b);
        escapeWindow.SetVisible(b);

        returnButton.SetVisible(b);
        resetButton.SetVisible(b);
        triangleButton.SetDownButton(b);
        triangleButton.SetHorizontalButton(b);

        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, b);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, b);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, b);

        commandWindow.Draw();
        artPointWindow.Draw();
        resetWindow.Draw();
        charaNameWindow.Draw();
        escapeWindow.Draw();
        returnButton.Update();
        resetButton.Update();
        triangleButton.Draw ();

        // グラブボタン必須
        MenuManager.Instance.Update();
    }

    /// <summary>
    /// Empties the five page lists; ResetPage does the same.
    /// </summary>
    private void ClearAllPage() {
        commanderPageList.Clear();
        backpackPageList.Clear();
        formationPageList.Clear();
        tacticsPageList.Clear();
        commandPageList.Clear();
    }

    /// <summary>
    /// Chooses which points the art point window shows for the acting unit. A unit with
    /// _reoneed_flag always shows wp and max_wp. Otherwise page 5 shows jp and max_jp, and any
    /// other page shows wp and max_wp.
    /// </summary>
    private void SetPoint() {
        BattleLogic.BattleUnit[] players = GameCore.m_battle._unit_players;
        int act = actCharaNum;
        int page = cursorPage;
        int cp = 0,
            mcp = 0;

        bool is_leonid = players[act]._reoneed_flag;
        cp = is_leonid ? players[act].wp : ((page == 5) ? players[act].jp : players[act].wp);
        mcp = is_leonid ? players[act].max_wp : ((page == 5) ? players[act].max_jp : players[act].max_wp);
        artPointWindow.SetCommandPoint(cp, mcp);
    }

	public BattleCommanderTactics GetCommanderTactics ()
	{
		return this.battleCommanderTactics;
	}

	/// <summary>
	/// Returns false when BattleWork.op_ev_btl_flag or BattleWork.sarah_commander_flag is set, or
	/// when the party is not in commander mode. Init, Update, Reset, Release, CreateUiInfo and
	/// InfoStatusDraw all return early on false.
	/// </summary>
	public bool IsCommander ()
	{
		if (BattleWork.op_ev_btl_flag)			return false;
		if (BattleWork.sarah_commander_flag)	return false;
		if (!GameCore.m_partyWork.Is_CommanderMode())		return false;
		return true;
	}

	/// <summary>
	/// Resets menu state, releases every window, button and cursor, hides the three menu buttons
	/// and removes all guides, then drops the references. After this, Init has to run again before
	/// Update, because the handlers dereference these fields.
	/// </summary>
	private void _Release () 
	{
        // _Reset uses the page lists, the stack and the touch helpers, so it must run before they
        // are nulled below.
        _Reset();
        commandWindow.ReleaseWindow();
        artPointWindow.Release();
        resetWindow.Release();
        charaNameWindow.Release();
        escapeWindow.Release();
        menuInfo.Release();
        returnButton.Release();
        resetButton.Release();
        triangleButton.Release();
        formationWindow.Release();
        cmdPageNameWindow.Release();
        cmdDescWindow.Release();
        cmdCursor.Release();

        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false, MenuButton.BUTTON_TYPE.INFO);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false, MenuButton.BUTTON_TYPE.TACTICS);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false, MenuButton.BUTTON_TYPE.FORMATION);
        MenuManager.Instance.MenuGuideAllRemove();
        
        commandWindow = null;
        artPointWindow = null;
        resetWindow = null;
        charaNameWindow = null;
        escapeWindow = null;
        menuInfo = null;
        returnButton = null;
        resetButton = null;
        triangleButton = null;
        formationWindow = null;
        cmdPageNameWindow = null;
        cmdDescWindow = null;
        cmdCursor = null;
        prevStateStack = null;
        commanderPageList = null;
        formationPageList = null;
        tacticsPageList = null;
        backpackPageList = null;
        battleCommander = null;
        battleCommanderTactics = null;
    }
	/// <summary>
	/// Per-battle values come first (InitMenu builds the pages), then each widget's own
	/// initialisation.
	/// </summary>
	private void _Init () 
	{
        InitMenu();
        InitObj();
    }

    /// <summary>
    /// Clears every registered touch rectangle, zeroes cursor and scroll state, preselects the
    /// cancel row of the reset dialog, and starts the flash at full brightness going down. It then
    /// builds the commander, tactics and formation lists. MakeCommanderPage appends, so
    /// commanderPageList must be empty here, as it is right after _SetUp.
    /// </summary>
    private void InitMenu() {
        InputManager.remove_touch_rect_all();
        menuScroll = 0;
        menuElement = 0;
        cursorLine = 0;
        cursorPage = 0;
        targetIdx = 0;
        targetCursorCount = 0;
        curTouchObjName = string.Empty;
        prevTouchObjName = string.Empty;
        curTouchResetName = string.Empty;
        prevTouchResetName = string.Empty;
        actCharaNum = 0;
        actCount = 0;
        resetCursorLine = 1;
        cursorStickId = 0 ;
        curTargetString = string.Empty;
        strColor = 1.0f;
        strColorAdd = -0.1f;
        isDoubleTouch = false;
        isDefence = false;
        isSpell = false;
        isSpined = false;
        memberMax = GameCore.m_battle.memberMax;
        MakeCommanderPage();
        // These two lists are replaced by new ones from menuPage, unlike commanderPageList, which
        // is filled in place.
        tacticsPageList = menuPage.MakePageTactics();
        formationPageList = menuPage.MakePageFormation();
    }

    private void InitObj() {
        commandWindow.Init();
        artPointWindow.Initialize();
        resetWindow.Init();
        charaNameWindow.InitCommander();
        escapeWindow.Init();
        menuInfo.Init();
        returnButton.Init();
        resetButton.Init();
        triangleButton.Init();
        formationWindow.Init();
        cmdPageNameWindow.Init();
        cmdDescWindow.Init();
        cmdCursor.Init();
    }

    /// <summary>
    /// Builds the three commander pages and appends them to commanderPageList. Page 0 is the base
    /// commander entry followed by every formation-skill number; page 1 is the backpack item ids,
    /// with their counts going into backpackPageList through ref; page 2 is the single entry 258. A
    /// local BattleMenuPage is used rather than the menuPage field.
    /// </summary>
    private void MakeCommanderPage(){
        BattleMenu.BattleMenuPage battleMenuPage = new BattleMenu.BattleMenuPage();
        List<int>[] array = new List<int>[3];

        int[] backPackItem = battleMenuPage.PageFuncGetBackPackItem (ref backpackPageList);
        int[] formSkill = BattleWork.FormSkillNum ();



        for (int i = 0; i < 3; i++) {
            array[i] = new List<int>();
        }

        // The base entry is always row 0 of page 0, so page 0 is never empty.
        array[0].Add(battleMenuPage.PageFuncSetBaseCommander ());

        for (int i = 0; i < formSkill.Length; i++) {
            array[0].Add (formSkill[i]);
        }

        for (int i = 0; i < backPackItem.Length; i++) {
            array[1].Add(backPackItem[i]);
        }

        array[2].Add (258);


        // Appending rather than replacing means callers must clear the list first; _Reset does so
        // through ResetPage.
        for (int i = 0; i < 3; i++) {
            commanderPageList.Add (array[i]);
        }
    }

    /// <summary>
    /// Redraws the cursor row's text with the flashing colour. The _line argument is overwritten
    /// with cursorLine - menuScroll: in English, cursorLine 4 with menuScroll 2 gives row 2 and y =
    /// 126 + 80 = 206. In CommanderNormal on page 0, the text is grey when the skill costs more
    /// than the current form points and white otherwise.
    /// </summary>
    private void DrawColorString(string _str, int _line) {
        List<FormationSkillData> formSkillData = BattleDataList.formSkillDataList;
        List<CommandSkillData> cmdSkillData = BattleDataList.commandSkillDataList;
        List<List<int>> cmdPageList = commandPageList;
        List<List<int>> cmddPageList = commanderPageList;
        BattleLogic.BattleUnit[] players = GameCore.m_battle._unit_players;
        int cursorPageNum = cursorPage;
        int cursorLineNum = cursorLine;
        bool isLeonid = players[actCharaNum]._reoneed_flag;
        int strClass = 0;
        BattleLogic.BattleUnit actChara = players[actCharaNum]; // アクションキャラ
        Color color = Color.white;

        // Advances the flash once per call. Each text step calls this method once per Update, so
        // the flash speed is tied to how often Update runs.
        StrFlashingUpdate();
        _line = cursorLine - menuScroll;
        int strPosX = 0, strPosY = 0;

        if (GameCore.m_userProfile.language == 1) {
            strPosX = COMMAND_POS_X;
            strPosY = COMMAND_POS_Y + (_line * 40);
        }
        else {
            strPosX = COMMAND_POS_X;
            strPosY = COMMAND_POS_Y_JAP + (_line * 40);
        }

        if (state == State.CommanderNormal && cursorPageNum == 0) {
            // Rows beyond page 0's length fall back to white instead of indexing past the list.
            if (cursorLineNum < cmddPageList[0].Count) {
                if (formSkillData[cmddPageList[0][cursorLineNum]].costPoint > BattleWork._current_form_point) {
                    color = GetStringColor(COLOR_TYPE.GRAY);
                }
                else { 
                    color = GetStringColor(COLOR_TYPE.WHITE);
                }
            }
            else {
                color = GetStringColor(COLOR_TYPE.WHITE);
            }
        }
        else {
            color = GetStringColor(COLOR_TYPE.WHITE);
        }
        GS.DrawStringMenu(_str, strPosX, strPosY, strClass, color, GS.FontEffect.CURSOR, 0, 3, 0.9f);
    }

    /// <summary>
    /// Moves strColor by the step and reverses at the ends. From 1.0 it falls for about ten calls,
    /// is clamped to 0 once it goes negative, and starts rising; once above 1.0 it is clamped back
    /// to 1.0 and falls again.
    /// </summary>
    private void StrFlashingUpdate() {        
        strColor += strColorAdd;

        if (1.0f < strColor && 0.0f < strColorAdd) {
            strColor = 1.0f;
            strColorAdd = -0.1f;
        }

        if (strColor < 0.0f && strColorAdd < 0.0f) {
            strColor = 0.0f;
            strColorAdd = 0.1f;
        }
    }

    /// <summary>
    /// strColor 0.8 gives (0.8, 0.8, 0.8) for WHITE and (0.4, 0.4, 0.4) for GRAY; alpha is always
    /// 1.
    /// </summary>
    private UnityEngine.Color GetStringColor(COLOR_TYPE _type) {
        float r = strColor;
        float g = strColor;
        float b = strColor;

        switch (_type)
        {
            case COLOR_TYPE.WHITE:
                r *= 1.0f;
                g *= 1.0f;
                b *= 1.0f;
                break;
            case COLOR_TYPE.GRAY:
                r /= 2.0f;
                b /= 2.0f;
                g /= 2.0f;
                break;
            default:
                break;
        }
        return new Color (r, g, b, 1.0f);
    }

    /// <summary>
    /// Shows the shared form points from BattleWork rather than a unit's own points.
    /// </summary>
    private void SetTacticsPoint ()
    {
        int nCommandPoint = BattleWork._current_form_point;
        int nMaxCommandPoint = BattleWork._max_form_point;
        artPointWindow.SetCommandPoint (nCommandPoint, nMaxCommandPoint);
    }

    /// <summary>
    /// Height grows by 40 per row plus 20, so 3 rows give 140. More than six rows use the six-row
    /// height of 260, because the rest scrolls.
    /// </summary>
    private void SetWindowSize() {
        if (MENU_MAX < menuElement) { commandWindow.SetWindowSize(450, 260); }
        else { commandWindow.SetWindowSize(450, 20 + (menuElement * 40)); }
    }

    /// <summary>
    /// Scrolls the list down one row and wraps to the top past the end: with 9 rows, scroll 3
    /// becomes 4, exceeds the limit of 3, and goes back to 0. The cursor is then pulled into the
    /// visible window. Lists of six rows or fewer are left unchanged.
    /// </summary>
    private void PushDownButton() {
        if(MENU_MAX < menuElement){
            ++menuScroll;
            // スクロールが上限に達しているなら　＝＞ スクロール0の位置にカーソルを移動する
            if ((menuElement - MENU_MAX) < menuScroll) { menuScroll = 0; }
            // カーソル位置がスクロール位置よりも上なら　＝＞　カーソル位置をスクロール位置に調整
            if (cursorLine < menuScroll) { cursorLine = menuScroll; }

            // スクロール位置+メニューの最大要素数がカーソル位置よりも小さいなら ＝＞ カーソル位置をスクロール位置+メニューの最大要素数に調整
            if ((menuScroll + MENU_MAX) <= cursorLine) {
                // 司令塔ステートなら先頭へ
                if (state == State.CommanderFormation) {
                    cursorLine = 0;
                    menuScroll = 0;
                }
                else cursorLine = (menuScroll + MENU_MAX) - 1;
            }

            // Syncs the double-tap reference to the row now under the cursor, so the next tap on
            // that row decides.
            prevTouchObjName = commandTouch[cursorLine - menuScroll];
        }
    }

	private void SetUp() {
		_SetUp();
	}

    /// <summary>
    /// _SetUp creates the helpers and sets CommanderNormal; _Init then fills them.
    /// </summary>
    public void Init () {
        if (!IsCommander ())
			return;

        SetUp ();
        _Init ();
    }

    /// <summary>
    /// Each state handler draws its widgets, so this has to be called on every frame the menu is
    /// active.
    /// </summary>
    public void Update () {
        if (!IsCommander ())
			return;

        _Update ();
    }

    public void Reset () {
        if (!IsCommander ())
			return;

        _Reset ();
    }

    public void Release () {
        if (!IsCommander ())
			return;

        _Release ();
    }

	/// <summary>
	/// Returns the menu to its starting point. The stack is cleared, touch and command choices are
	/// undone, and the page lists are emptied before MakeCommanderPage refills them, because it
	/// appends. ResetCursor comes after the rebuild since it reads commanderPageList.
	/// </summary>
	private void _Reset ()
    {
        prevStateStack.Clear();
		ResetPage();
        ResetTouch();
        ResetAction();
        ResetInfo();
        ResetVariables();
		MakeCommanderPage ();
		tacticsPageList = menuPage.MakePageTactics ();
		formationPageList = menuPage.MakePageFormation ();
        ResetCursor();
		SetState (State.CommanderNormal);
    }

	private void ResetPage() {
		commanderPageList.Clear();
		formationPageList.Clear();
		backpackPageList.Clear();
		tacticsPageList.Clear ();
		commandPageList.Clear();
	}

	/// <summary>
	/// Forgets double-tap history and unregisters both the target and the row touch rectangles.
	/// </summary>
	private void ResetTouch() {
		curTouchObjName = string.Empty;
		prevTouchObjName = string.Empty;
		curTouchResetName = string.Empty;
		prevTouchResetName = string.Empty;
		menuTouch.RemoveTouchCharacter(charaTouch);
		menuTouch.RemoveTouchCommand (commandTouch);
    }

	/// <summary>
	/// battleCommander goes back to type NONE with -1 for _number and _you, and the tactics object
	/// gets -1 for both of its fields.
	/// </summary>
	private void ResetAction() {
		battleCommander._number	= -1;
		battleCommander._type		= BattleCommander.CommandType.NONE;
		battleCommander._you		= -1;
		battleCommanderTactics._number = -1;
		battleCommanderTactics._you = -1;
	}

    /// <summary>
    /// On first use (saved line -1), zeroes the saved commander cursor in PartyWork. The live page,
    /// line and scroll are then taken from menuCursor based on commanderPageList. curTouchObjName
    /// is set to that row's touch name, which needs cursorLine - menuScroll to be within 0..5.
    /// </summary>
    private void ResetCursor() {
        PartyWork party_work = GameCore.m_partyWork;
        List<List<int>> cmddPage = commanderPageList;

        // 司令塔モードのログがない場合は初期化
        if(party_work._commander_cursor_line == -1) {
            party_work._commander_cursor_line 	= 0; 
            party_work._commander_cursor_page 	= 0; 
            party_work._commander_cursor_scroll = 0;
        }

        // 司令塔モードのログがあった場合は再調整
        int line_num 		= party_work._commander_cursor_line;
        int page_num 		= party_work._commander_cursor_page;
        int scroll_num 		= party_work._commander_cursor_scroll;

        targetIdx 	= menuCursor.GetResetTargetCursor(targetIdx, true);
        cursorPage 	= menuCursor.GetResetCommanderCursorPage(commanderPageList);
        cursorLine 	= menuCursor.GetResetCommanderCursorLine(commanderPageList, cursorPage);
        menuScroll 	= menuCursor.GetResetCommanderCursorScroll(commanderPageList, cursorPage);

        curTouchObjName = commandTouch[cursorLine - menuScroll];
    }

	private void ResetVariables () {
        isDefence 		= false;
        isSpell 		= false;
        isSpined 		= false;
	}

	private void ResetInfo() {
        menuInfo.Reset();
    }

    /// <summary>
    /// Creates every helper, window, button and list the state handlers use. It hides the three
    /// menu buttons while assigning them INFO, TACTICS and FORMATION, and installs the page and
    /// reset guides hidden. Everything else in the class dereferences these fields, so this must
    /// run first.
    /// </summary>
    private void _SetUp() 
	{
        commandWindow 		= new BattleCommandWindow();
        artPointWindow 		= new BattleArtPointWindow();
        resetWindow 		= new BattleResetWindow();
        charaNameWindow 	= new BattleCharaNameWindow();
        escapeWindow 		= new BattleEscapeWindow();
        menuInfo 			= new BattleMenu.BattleMenuInfo();
        menuTouch 			= new BattleMenu.BattleMenuTouch();
        menuPage 			= new BattleMenu.BattleMenuPage();
        menuCursor 			= new BattleMenu.BattleMenuCursor();
        menuConfig 			= new BattleMenu.BattleMenuConfiguration();
        returnButton 		= new BattleButtonReturn();
        resetButton 		= new BattleButtonReset();
        triangleButton 		= new BattleButtonTri();
        formationWindow 	= new BattleFormationWindow();
        cmdPageNameWindow 	= new CommanderPageNameWin();
        cmdDescWindow 		= new CommanderDescText();
        cmdCursor				= new CommanderCursor();
        battleCommander 			= new BattleCommander(BattleCommander.CommandType.NONE, -1, -1);
        // The tactics object starts with 0 and GameCore.m_partyWork._party_number - 1.
        battleCommanderTactics = new BattleCommanderTactics(0, GameCore.m_partyWork._party_number - 1);
        prevStateStack 		= new Stack<State>();
        commanderPageList 	= new List<List<int>>();
        formationPageList 	= new List<int>();
        tacticsPageList 	= new List<int>();
        backpackPageList 	= new List<int>();
        commandPageList 	= new List<List<int>>();

        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false, MenuButton.BUTTON_TYPE.INFO);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false, MenuButton.BUTTON_TYPE.TACTICS);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false, MenuButton.BUTTON_TYPE.FORMATION);

        MenuManager.Instance.SetMenuGuide(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, MenuGuide.GUIDE_TYPE.PAGE); // key:guide向き(消すのみ),value:リセットぼたんの画像
        MenuManager.Instance.SetMenuGuideVisible(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, false);
        MenuManager.Instance.SetMenuGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.RESET); // key:guide向き(消すのみ),value:リセットぼたんの画像
        MenuManager.Instance.SetMenuGuideVisible(MenuGuide.GUIDE_POSITION.RIGHT, false);

        SetState(State.CommanderNormal);
    }
    /// <summary>
    /// Stores the finish callback and parks the menu in Default, where _Update only hides widgets.
    /// The menu returns to CommanderNormal through Reset or Init.
    /// </summary>
    public void SetUpAction(Action action) {
        SetState(State.Default);
        commandEnd = action;
    }
    public void SetUpEffect(BattleEffect refEffect) {
        battleEffect = refEffect;
    }

    /// <summary>
    /// Runs exactly one state handler per call. Most UI steps check the state again, so a
    /// transition made by input mostly shows in layout only from the next call.
    /// </summary>
    private void _Update () {
        switch (state) {
            /* 司令塔モード */
            case State.CommanderNormal:
                StateCommanderNormal();
                break;
            case State.CommandToChooseSpinChara:
                StateCommandToChooseSpinChara();
                break;
            /* 司令塔モード-Info */
            case State.CommanderInfo:
                StateCommanderInfo();    
                break;
            /* 司令塔モード-Reset */ 
            case State.CommanderReset:
                StateCommanderReset();    
                break;

            case State.CommanderResetWait:
                StateResetWaitUpdate();
                break;

            /* 司令塔モード-Tactics */ 
            case State.CommanderTactics:
                StateCommanderTactics();
                break;
            /* 司令塔モード-Retreat */ 
            case State.CommanderEscape:
                StateCommanderEscape();
                break;
            /* 司令塔モード-Choose */ 
            case State.CommanderChoose:
                StateCommanderChoose();
                break;
            /* 司令塔モード-Formation */ 
            case State.CommanderFormation:
                StateCommanderFormation();
                break;
            /* 司令塔モード-FormationChoose */ 
            case State.CommanderFormationChoose:
                StateCommanderFormationChoose();
                break;
            /* 司令塔モード-TacticsChoose */ 
            case State.CommanderTacticsChoose:
                StateCommanderTacticsChoose();
                break;

            /* 司令塔モード-FormaionToChooseSpinChara */ 
            case State.FormaionToChooseSpinChara:
                StateFormaionToChooseSpinChara();
                break;
            default:
                SetVisibleAllUI(false);
                break;
        }
    }

    /// <summary>
    /// Target choice after a command. Input may finish the command or go back; the UI and draw
    /// steps then skip themselves because the state has changed.
    /// </summary>
    private void StateCommanderChoose () {
        CommanderChooseInput();
        CommanderChooseUI();
        CommanderChooseDraw();
    }
    /// <summary>
    /// A touch counts only when CursorTouch2 accepts it for targetIdx and menuTouch has the name
    /// registered; the first touch selects, and a second touch on the same name decides. Stick or
    /// button input is read next through menuConfig, which also takes the touch name and the return
    /// button.
    /// </summary>
    private void CommanderChooseInput () {
        string objName = InputManager.get_button_name_touch_up(0);

        switch (objName)
        {
            case "btn_return":
                CommanderChooseReturn();
                break;
            default:
                if (objName != string.Empty && cmdCursor.CursorTouch2(ref targetIdx, charaTouch, objName, 0) && menuTouch.IsTouch(objName, charaTouch)) {
                    if (objName == prevTouchObjName) { isDoubleTouch = true; }
                    if (objName != prevTouchObjName) {
                        curTouchObjName = objName;
                        prevTouchObjName = objName;
                        isDoubleTouch = false;
                        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                    }

                    // The decision runs before the cursor update below, so a finished command
                    // still gets its target cursor set once.
                    if (isDoubleTouch){ CommanderChoosePushDecide(); }
                    cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                }
                break;
        }

        // スティック入力
        int stick_id = menuConfig.GetMenuInputRelatedToTouch(objName, returnButton, true);
        switch (stick_id)
        {
            case InputManager.MenuInputDef.KETTEI:
                CommanderChoosePushDecide();
                break;
            case InputManager.MenuInputDef.KYANSERU:
                CommanderChooseReturn();
                break;
            default:
                if (stick_id > -1) {
                    // The stick mapping for the target cursor comes from the command under the
                    // commander cursor. This local has the same name as the cursorStickId field,
                    // which is left unchanged.
                    int commandNum				= commanderPageList[cursorPage][cursorLine];
                    int cursorStickId			= menuCursor.GetCommanderCursorStick(cursorPage, commandNum);

                    if (cmdCursor.CharaCursorInput(ref targetIdx, stick_id, targetCursorCount, cursorStickId)) {
                        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                        cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                        prevTouchObjName = charaTouch[targetIdx];
                    }
                }
                break;
        }

        // Keeps the target cursor and the double-tap reference in step with targetIdx only while
        // choosing continues.
        if(state == State.CommanderChoose){ 
            cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
            prevTouchObjName = charaTouch[targetIdx];
        }
    }
    /// <summary>
    /// Leaves only cursor layer 1 and the return button (lower position) on screen. Every menu
    /// window, the three menu buttons, the triangle buttons and cursor layer 0 are hidden.
    /// </summary>
    private void CommanderChooseUI () {
        if (state != State.CommanderChoose) { return; }

        cmdCursor.SetVisible (true, 1);
        returnButton.SetPos(BattleButtonReturn.POS_TYPE.DOWN);
        returnButton.SetVisible(true);
        commandWindow.SetVisible(false);
        cmdDescWindow.SetVisible(false);
        cmdPageNameWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetHorizontalButton(false);
        triangleButton.SetDownButton(false);        
        formationWindow.SetVisible(false);
        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);
            cmdCursor.SetVisible (false, 0);
    }
    private void CommanderChooseDraw () {
        if (state != State.CommanderChoose) { return; }

        cmdCursor.Draw();
        commandWindow.Draw();
        triangleButton.Draw ();
        cmdPageNameWindow.Draw (false);
        cmdDescWindow.Draw ();
        charaNameWindow.Draw ();
        returnButton.Update();
        artPointWindow.Draw ();
        // グラブボタン必須
        MenuManager.Instance.Update();
    }
    /// <summary>
    /// Stores the target and finishes the command. Enemies are offset by 10 (targetIdx 2 gives _you
    /// 12), while party members keep their index. The state stack is cleared because no return
    /// follows, and both command objects are appended to the battle lists before commandEnd runs.
    /// </summary>
    private void CommanderChoosePushDecide () {
        int num = targetIdx;
        int cnum = battleCommander._number;
        BattleCommander.CommandType ctype = battleCommander._type;

        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
        prevStateStack.Clear();
        menuTouch.RemoveTouchCharacter(charaTouch);

        if (cursorTargetType == CursorTargetType.Enemy) { battleCommander._you = num + 10; }
        else { battleCommander._you = num; }

        // Both branches append the same two fields and finish. The FORMATION branch also resets
        // the target type and index; the other branch hides the UI before appending.
        if (ctype == BattleCommander.CommandType.FORMATION) {
            cursorTargetType = CursorTargetType.Default;
            targetIdx = 0;

            GameCore.m_battle.battle_commander.Add(battleCommander);
            GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);

            SetState(State.Default);
            SetVisibleAllUI(false);
            commandEnd.Invoke();
        }
        else {
            SetState(State.Default);
            SetVisibleAllUI(false);
            GameCore.m_battle.battle_commander.Add(battleCommander);
            GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);
            commandEnd.Invoke();
        }
    }
    /// <summary>
    /// Goes back to the state pushed before target choice and restores the commander cursor saved
    /// in PartyWork. When a command type is set, it undoes the character shape change through
    /// ResetShapeSarahCommander.
    /// </summary>
    private void CommanderChooseReturn () {
        BattleEffect effect = GameCore.m_battle._effect;
        BattleWork.PlayEventSe (BattleWork.EventSe.Cancel);
        menuTouch.RemoveTouchCommand(charaTouch);
        PartyWork party_work 	= GameCore.m_partyWork;
        cursorLine 				= party_work._commander_cursor_line;
        cursorPage 				= party_work._commander_cursor_page;
        menuScroll 				= party_work._commander_cursor_scroll;

        // 司令塔モード
        if (battleCommander._type != BattleCommander.CommandType.NONE) {  
            effect.ResetShapeSarahCommander (BattleWork.ActFormSkill);
        }

        // Needs a matching push; CommanderNormalDecideNext pushes on its case 0, 1 and 3 paths
        // into this state.
        State _nextState = prevStateStack.Pop ();
        SetState(_nextState);
    }

    /// <summary>
    /// Skipped in demo battles and outside commander mode; otherwise builds the info textures.
    /// </summary>
    public void CreateUiInfo()
    {
        if (BattleWork.demo_battle_flag) return;    // デモバトルの時はUI無し

        if (IsCommander() == false) return;  // 司令塔モード
        menuInfo.InfoTextureCreate();
    }

    /// <summary>
    /// Same guards as CreateUiInfo; CommanderInfoDraw calls it on every call of the info screen.
    /// </summary>
    public void InfoStatusDraw()
    {
        if (BattleWork.demo_battle_flag) return;    // デモバトルの時はUI無し

        if (IsCommander() == false) return;  // 司令塔モード
        menuInfo.Update();
    }

    /* 司令塔モード-Normal */
    private void StateCommandToChooseSpinChara ()
    {
        // Waits, one check per call, until effect.SpinChara reports true, then reads the skill's
        // targetFlag from formSkillDataList at battleCommander._number. Flags 0 and 1 open enemy
        // selection: 1 uses every monster and resets the target with false, 0 uses the front ones
        // with true. Any other flag finishes the command at once.
        BattleEffect effect = GameCore.m_battle._effect;

        // キャラ回転中なら抜ける
        if (!effect.SpinChara(BattleWork.ActFormSkill)) { return; }

        // コマンドキャラ回転後に進む

        int formSkillNum			= battleCommander._number;
        int targetFlag = BattleDataList.formSkillDataList[formSkillNum].targetFlag;

        switch (targetFlag)
        {
            case 0: // 単体（前衛）
            case 1: // 全体拡散ショット
            {
                cursorTargetType = CursorTargetType.Enemy;
                menuTouch.RemoveTouchCommand(commandTouch);
                menuTouch.AddTouchMonster(ref targetCursorCount, targetFlag, charaTouch, targetFlag == 1 ? BattleMenu.BattleMenuTouch.DebugTouchType.AllMonster : BattleMenu.BattleMenuTouch.DebugTouchType.FwdMonster);
                targetIdx = menuCursor.GetResetTargetCursor(targetIdx, targetFlag != 1);
                prevTouchObjName = charaTouch[targetIdx];
                SetState(State.CommanderChoose);
                // The choice layout is applied by CommanderChooseUI on the next call; this only
                // hides the previous widgets.
                SetVisibleAllUI(false);
            }
                break;
            default :
            {
                // No target is needed, so the command is appended and finished like the other
                // finishing paths.
                GameCore.m_battle.battle_commander.Add(battleCommander);
                GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);
                cursorTargetType = CursorTargetType.Default;
                targetIdx = 0;
                SetState(State.Default);
                SetVisibleAllUI(false);
                commandEnd.Invoke();
                break;
            }
        }
    }



    /// <summary>
    /// Shown when escape is not allowed; any menu input returns to the pushed state.
    /// </summary>
    private void StateCommanderEscape () {
        CommanderEscapeInput();
        CommanderEscapeUI();
        CommanderEscapeDraw();

    }
    private void CommanderEscapeInput () {
        // Any id of 0 or more counts as input and leaves the escape notice.
        int stickId = InputManager.GetMenuInput (false);
        if (-1 < stickId) {
            State _nextState = prevStateStack.Pop ();
            SetState(_nextState);
        }
    }
    /// <summary>
    /// Only the escape window stays visible; both cursor layers and the return button are hidden.
    /// </summary>
    private void CommanderEscapeUI () {
        escapeWindow.SetVisible(true);
        commandWindow.SetVisible(false);
        returnButton.SetPos(BattleButtonReturn.POS_TYPE.UP);
        returnButton.SetVisible(false);
        cmdDescWindow.SetVisible(false);
        cmdPageNameWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetDownButton(false);
        triangleButton.SetHorizontalButton(false);
        formationWindow.SetVisible(false);
        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);

          cmdCursor.SetVisible (false, 0);
          cmdCursor.SetVisible (false, 1);
    }
    private void CommanderEscapeDraw () {
        escapeWindow.Draw();
        cmdCursor.Draw();
        commandWindow.Draw();
        triangleButton.Draw ();
        cmdPageNameWindow.Draw (false);
        cmdDescWindow.Draw ();
        charaNameWindow.Draw ();
        returnButton.Update();
        artPointWindow.Draw ();
        // グラブボタン必須
        MenuManager.Instance.Update();
    }

    /* 司令塔モード-Formation */ 
    private void StateCommanderFormation () {
        // The text and UI steps return early once input has left this state, while the draw step
        // always runs.
        CommanderFormationInput();
        CommanderFormationText();
        CommanderFormationUI();
        CommanderFormationDraw();
    }
    /// <summary>
    /// Handles the formation list. The left menu button or RB opens info, return or cancel goes
    /// back to the commander list, the down button scrolls, and a row is picked by two taps or
    /// decide.
    /// </summary>
    private void CommanderFormationInput () {
        PartyWork party = GameCore.m_partyWork;
        string command = InputManager.get_button_name_touch_up(0);
        switch (command) {
            case "btn_battle_left":
                CommanderFormationPushInfo();
                break;
            case "btn_return":
                menuTouch.RemoveTouchCommand (commandTouch);
                BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
                // Restores the commander cursor that CommanderNormalPushFormation saved before
                // switching lists.
                cursorLine = party._commander_cursor_line;
                cursorPage = party._commander_cursor_page;
                menuScroll = party._commander_cursor_scroll;
                State _nextState = prevStateStack.Pop ();
                SetState(_nextState);
                break;
            case "D_btn":
                BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                PushDownButton();
                break;
            default:
                if (command != string.Empty && cmdCursor.CursorTouch2 (ref cursorLine, commandTouch, command, menuScroll) && menuTouch.IsTouch (command, commandTouch)) {
                    if (command == prevTouchObjName) { isDoubleTouch = true; }
                    if (command != prevTouchObjName) {
                        curTouchObjName = command;
                        prevTouchObjName = command;
                        isDoubleTouch = false;
                    }
                    if (isDoubleTouch) { CommanderFormationPushDecide(); }
                    BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                    SetMenuScroll();
                    // Visible row of the cursor, the index used for commandTouch.
                    int menuCursor = cursorLine - menuScroll;
                    cmdCursor.SetCursor (commandTouch, commandTouch[menuCursor]);
                }
                break;
        }
        int stickId = menuConfig.GetMenuInputRelatedToTouch(command, returnButton, true);
        switch (stickId) {
            case InputManager.MenuInputDef.KETTEI:
                CommanderFormationPushDecide();
                break;
            case InputManager.MenuInputDef.RB:
                CommanderFormationPushInfo();
                break;
            case InputManager.MenuInputDef.KYANSERU:
                menuTouch.RemoveTouchCommand (commandTouch);
                BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
                cursorLine = party._commander_cursor_line;
                cursorPage = party._commander_cursor_page;
                menuScroll = party._commander_cursor_scroll;
                State _nextState = prevStateStack.Pop ();
                SetState(_nextState);
                break;
            default:
                if (-1 < stickId) {
                    // menuElement is refreshed by CommanderFormationText, which runs after this
                    // step, so the bound here is the count set on the previous call.
                    if (cmdCursor.CursorInput(ref cursorLine, stickId, 1, menuElement)) {
                        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                        SetMenuScroll();
                        cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
                        prevTouchObjName = commandTouch[cursorLine - menuScroll];
                    }
                }
                break;
        }

        if (state == State.CommanderFormation) { 
            cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
            prevTouchObjName = commandTouch[cursorLine - menuScroll];
        }
    }
    /// <summary>
    /// Sets menuElement to the formation count and registers touch for at most six rows. It passes
    /// the visible names in the user's language, then the cursor row again with the flashing
    /// colour.
    /// </summary>
    private void CommanderFormationText () {
        if (state != State.CommanderFormation) { return; }
        int elem_max = 0;

        {
            menuElement = formationPageList.Count;
            elem_max = menuElement;
            if (MENU_MAX < menuElement) { elem_max = MENU_MAX; }
            menuTouch.AddTouchCommand(commandTouch, elem_max);
        }

        List<FormNameMenuData> formName = BattleDataList.formNameDataList;
        for (int i = 0; i < MENU_MAX; i++) {
            // Fewer than six formations stop the loop at the last one, so 4 rows handle i = 0..3.
            // With six or more, all six slots are filled from menuScroll.
            if (menuElement < MENU_MAX && menuElement <= i) { break; }
            int index = menuScroll + i;
            int formationNum = formationPageList[index];

            if (GameCore.m_userProfile.language == 1) {
                GS.DrawStringMenu(formName[formationNum].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
            }
            else {
                GS.DrawStringMenu(formName[formationNum].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
            }
        }
        // cursorLine is absolute, so it indexes formationPageList directly.
        int lineNum = formationPageList[cursorLine]; 
        if (GameCore.m_userProfile.language == 1) {
            curTargetString = formName[lineNum].nameEng;
        }
        else {
            curTargetString = formName[lineNum].nameJpn;
        }
        DrawColorString(curTargetString, cursorLine);
    }
    /// <summary>
    /// Shows the list, the description, the formation window and the return button (upper
    /// position); only the left menu button stays available.
    /// </summary>
    private void CommanderFormationUI () {
        if (state != State.CommanderFormation) { return; }

        SetMenuScroll();
        SetWindowSize();
        SetDownButton();
        returnButton.SetPos(BattleButtonReturn.POS_TYPE.UP);
        returnButton.SetVisible(true);
        formationWindow.SetVisible(true);
        commandWindow.SetVisible(true);
        cmdDescWindow.SetVisible(true);
        cmdPageNameWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, true);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetHorizontalButton(false);
        escapeWindow.SetVisible(false);
        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);

        cmdCursor.SetVisible (false, 1);

        // The description follows the formation id under the cursor, and the formation window
        // shows the party's current formation.
        cmdDescWindow.SetDescText(CommanderDescText.TEXT_TYPE.FORMATION, formationPageList[cursorLine]);
        formationWindow.SetFormString(GameCore.m_partyWork._formation);
    }
    private void CommanderFormationDraw () {
        formationWindow.Update();
        cmdCursor.Draw();
        commandWindow.Draw();
        triangleButton.Draw ();
        cmdPageNameWindow.Draw (false);
        cmdDescWindow.Draw ();
        charaNameWindow.Draw ();
        returnButton.Update();
        artPointWindow.Draw ();
        // グラブボタン必須
        MenuManager.Instance.Update();
    }
    /// <summary>
    /// Picking the formation already in use returns to the commander list without a command.
    /// Otherwise a FORMATION command is recorded with that id and the formation cursor is saved.
    /// The formation's base skill (base id - 1, so 5 gives 4) then decides whether a character spin
    /// and target choice follow or the command finishes now.
    /// </summary>
    private void CommanderFormationPushDecide () {
        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
        menuTouch.RemoveTouchCommand(commandTouch);
        PartyWork party = GameCore.m_partyWork;
        BattleCommander.CommandType type = BattleCommander.CommandType.FORMATION;
        int cursor = cursorLine;

        if (party._formation == formationPageList[cursor]) {
            cursorLine = party._commander_cursor_line;
            cursorPage = party._commander_cursor_page;
            menuScroll = party._commander_cursor_scroll;
            State _nextState = prevStateStack.Pop ();
            SetState(_nextState);
            return;
        }

        battleCommander._type 		= type;
        battleCommander._number = 	formationPageList[cursor] ;
        party._commander_formation_cursor_line		= cursor;
        party._commander_formation_cursor_scroll	= menuScroll;

        // スキルならキャラ指定後に

        int formSkillNum			= battleCommander._number;
        int baseSkillId = DataTable.formation_base_data_table[formSkillNum]._base_formation_skill_id;
        int formSkillId = baseSkillId - 1;

        // The spin state is entered without a push, so the top of the stack still holds the state
        // saved on entering the formation list.
        if(menuConfig.CanFormSkill(formSkillId)){
            SetVisibleAllUI(false);
            returnButton.SetVisible(false);
            SetState(State.FormaionToChooseSpinChara);
            return;
        }

        // 通常の司令塔モードフォーメーションなら司令塔の仕事を終わる
        GameCore.m_battle.battle_commander.Add(battleCommander);
        GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);
        SetState(State.Default);
        SetVisibleAllUI(false);
        commandEnd.Invoke();
    }
    /// <summary>
    /// Saves the formation cursor for CommanderInfoPushReturn and pushes CommanderFormation so info
    /// returns here; a negative scroll is clamped to 0 first.
    /// </summary>
    private void CommanderFormationPushInfo () {
        PartyWork party 	= GameCore.m_partyWork;
        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
        menuConfig.SetResetGuideVisible(true);
        menuTouch.RemoveTouchCommand (commandTouch);
        menuInfo.InfoTextureCreate();

        if(menuScroll < 0) { menuScroll = 0; }
        int cursor 									= cursorLine;
        party._commander_formation_cursor_line		= cursor;
        party._commander_formation_cursor_scroll	= menuScroll;        
        prevStateStack.Push(state);
        SetState(State.CommanderInfo);
    }

    /* 司令塔モード-FormationChoose */ 
    private void StateCommanderFormationChoose () {
        CommanderFormationChooseInput();
        CommanderFormationChooseUI();
        CommanderFormationChooseDraw();
    }
    /// <summary>
    /// Mirrors CommanderChooseInput for a formation skill's target, but the stick mapping comes
    /// from the targetFlag of the formation's base skill.
    /// </summary>
    private void CommanderFormationChooseInput () {
        if (state != State.CommanderFormationChoose) { return; }
        string objName = InputManager.get_button_name_touch_up(0);

        switch (objName)
        {
            case "btn_return":
                CommanderFormationChooseReturn();
                break;
            default:
                if (objName != string.Empty && cmdCursor.CursorTouch2(ref targetIdx, charaTouch, objName, 0) && menuTouch.IsTouch(objName, charaTouch)) {
                    if (objName == prevTouchObjName) { isDoubleTouch = true; }
                    if (objName != prevTouchObjName) {
                        curTouchObjName = objName;
                        prevTouchObjName = objName;
                        isDoubleTouch = false;
                        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                    }

                    if (isDoubleTouch){ CommanderFormationChoosePushDecide(); }
                    cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                }
                break;
        }

        // スティック入力
        int stick_id = menuConfig.GetMenuInputRelatedToTouch(objName, returnButton, true);
        switch (stick_id)
        {
            case InputManager.MenuInputDef.KETTEI:
                CommanderFormationChoosePushDecide();
                break;
            case InputManager.MenuInputDef.KYANSERU:
                CommanderFormationChooseReturn();
                break;
            default:
                if (stick_id > -1) {

                    List<FormationSkillData> SkillData = BattleDataList.formSkillDataList;
                    int			targetNum		= battleCommander._number;
                    int			baseId			= DataTable.formation_base_data_table[targetNum]._base_formation_skill_id;
                    int 		cursorFlagId 	= baseId - 1;
                    // A base id of 5 reads formSkillDataList[4].targetFlag.
                    int			cursorStickId	= SkillData[cursorFlagId].targetFlag;

                    if (cmdCursor.CharaCursorInput(ref targetIdx, stick_id, targetCursorCount, cursorStickId)) {
                        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                        cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                        prevTouchObjName = charaTouch[targetIdx];
                    }
                }
                break;
        }

        if(state == State.CommanderFormationChoose){ 
            cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
            prevTouchObjName = charaTouch[targetIdx];
        }
    }
    /// <summary>
    /// Same layout as CommanderChooseUI.
    /// </summary>
    private void CommanderFormationChooseUI () {
        if (state != State.CommanderFormationChoose) { return; }

        cmdCursor.SetVisible (true, 1);
        returnButton.SetPos(BattleButtonReturn.POS_TYPE.DOWN);
        returnButton.SetVisible(true);
        commandWindow.SetVisible(false);
        cmdDescWindow.SetVisible(false);
        cmdPageNameWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetHorizontalButton(false);
        triangleButton.SetDownButton(false);        
        formationWindow.SetVisible(false);
        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);
            cmdCursor.SetVisible (false, 0);
    }
    private void CommanderFormationChooseDraw () {
        if (state != State.CommanderFormationChoose) { return; }

        cmdCursor.Draw();
        commandWindow.Draw();
        triangleButton.Draw ();
        cmdPageNameWindow.Draw (false);
        cmdDescWindow.Draw ();
        charaNameWindow.Draw ();
        returnButton.Update();
        artPointWindow.Draw ();
        // グラブボタン必須
        MenuManager.Instance.Update();
    }
    /// <summary>
    /// Always stores the target with the enemy offset of 10, then finishes the command, so the
    /// formation id and its skill target are sent in the same battleCommander.
    /// </summary>
    private void CommanderFormationChoosePushDecide () {
        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
        prevStateStack.Clear();

        battleCommander._you = targetIdx + 10;


        PartyWork party = GameCore.m_partyWork;
        menuTouch.RemoveTouchCharacter(charaTouch);

        // フォーメーションなので司令塔モードを抜ける
        GameCore.m_battle.battle_commander.Add(battleCommander);
        GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);

        SetState(State.Default);
        SetVisibleAllUI(false);
        commandEnd.Invoke();
    }
    /// <summary>
    /// Passes each active formation skill to SetShapeCommanderMode, restores the commander cursor
    /// and pops. Since the spin state pushed nothing, this returns to the state saved when the
    /// formation list opened.
    /// </summary>
    private void CommanderFormationChooseReturn () {
        BattleEffect effect = GameCore.m_battle._effect;
        BattleWork.PlayEventSe (BattleWork.EventSe.Cancel);
        menuTouch.RemoveTouchCommand (charaTouch);
        PartyWork party 		= GameCore.m_partyWork;
        cursorLine				= party._commander_cursor_line;
        cursorPage				= party._commander_cursor_page;
        menuScroll				= party._commander_cursor_scroll;

        for (int i = 0; i < BattleWork.ActFormSkill.Count; i++) {
            effect.SetShapeCommanderMode (BattleWork.ActFormSkill[i], 6);
        }

        State _nextState = prevStateStack.Pop ();
        SetState(_nextState);
    }

    /* 司令塔モード-FormationChoose⇒SpinChara */ 
    private void StateFormaionToChooseSpinChara ()
    {
        // Like StateCommandToChooseSpinChara, but for a formation change. After the spin,
        // menuConfig.CanFormBaseSkill on the formation id chooses between enemy target choice and
        // finishing at once. targetFlag 1 uses all monsters and resets the target with false; any
        // other flag uses the front monsters with true.
        BattleEffect effect = GameCore.m_battle._effect;

        // キャラ回転中
        if (!effect.SpinChara (BattleWork.ActFormSkill)) { return; }


        int formSkillNum			= battleCommander._number;

        if(menuConfig.CanFormBaseSkill(formSkillNum)){
            List<FormationSkillData> SkillData = BattleDataList.formSkillDataList;
            int			targetNum		= battleCommander._number;
            int			baseId			= DataTable.formation_base_data_table[targetNum]._base_formation_skill_id;
            int 		number 			= baseId - 1;
            menuTouch.RemoveTouchCommand (commandTouch);
            cursorTargetType						= CursorTargetType.Enemy;
            int cursorStickId			= SkillData[number].targetFlag;

            if(cursorStickId != 1)
            {
                menuTouch.AddTouchMonster (ref targetCursorCount, cursorStickId, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.FwdMonster);
                targetIdx = menuCursor.GetResetTargetCursor (targetIdx, true);
            }
            else
            {
                menuTouch.AddTouchMonster (ref targetCursorCount, cursorStickId, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.AllMonster);
                targetIdx = menuCursor.GetResetTargetCursor (targetIdx, false);
            }
            prevTouchObjName =	charaTouch[targetIdx];
            SetState(State.CommanderFormationChoose);
            SetVisibleAllUI(false);
        }
        else{
            GameCore.m_battle.battle_commander.Add(battleCommander);
            GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);
            SetState(State.Default);
            SetVisibleAllUI(false);
            commandEnd.Invoke();
        }
    }

    /* 司令塔モード-Info */ 
    private void StateCommanderInfo () {
        CommanderInfoInput();
        CommanderInfoUI();
        CommanderInfoDraw();
    }
    /// <summary>
    /// Return or cancel leaves the info screen; the reset button or RB opens the reset dialog.
    /// </summary>
    private void CommanderInfoInput () {
        string command = InputManager.get_button_name_touch_up(0);

        switch (command)
        {
            case "btn_return":
                CommanderInfoPushReturn();
                break;
            case "btn_reset":
                CommanderInfoPushReset();
                break;
            default:
                break;
        }

        switch (menuConfig.GetMenuInputRelatedToTouch(command, returnButton, true))
        {
            case InputManager.MenuInputDef.KYANSERU:
                CommanderInfoPushReturn();
                break;
            case InputManager.MenuInputDef.RB:
                CommanderInfoPushReset ();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Hides the menu and shows only the reset and return buttons; the info itself comes from
    /// InfoStatusDraw in the draw step.
    /// </summary>
    private void CommanderInfoUI () {
        if (state != State.CommanderInfo) { return; }

        commandWindow.SetVisible(false);
        triangleButton.SetHorizontalButton(false);
        triangleButton.SetDownButton(false);        
        cmdPageNameWindow.SetVisible(false);
        cmdDescWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);
        formationWindow.SetVisible(false);
        resetWindow.SetVisible(false);

        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        resetButton.SetPos();
        resetButton.SetVisible(true);
        returnButton.SetPos(BattleButtonReturn.POS_TYPE.DOWN);
        returnButton.SetVisible(true);
    }
    private void CommanderInfoDraw () {
        InfoStatusDraw();
        commandWindow.Draw();
        triangleButton.Draw ();
        cmdPageNameWindow.Draw (false);
        cmdDescWindow.Draw ();
        charaNameWindow.Draw ();
        artPointWindow.Draw ();
        resetButton.Update();
        returnButton.Update();
        // グラブボタン必須
        MenuManager.Instance.Update();
    }
    /// <summary>
    /// Restores the cursor for whichever list is popped. CommanderNormal recomputes it from
    /// menuCursor; CommanderFormation and CommanderTactics read their own saved line and scroll
    /// from PartyWork; other states keep the current values.
    /// </summary>
    private void CommanderInfoPushReturn () {
        PartyWork party = GameCore.m_partyWork;
        BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
        State returnState = prevStateStack.Pop();
        if(returnState == State.CommanderNormal) {
            cursorPage 					= menuCursor.GetResetCommanderCursorPage(commanderPageList);
            cursorLine 					= menuCursor.GetResetCommanderCursorLine(commanderPageList, cursorPage); 
            menuScroll 					= menuCursor.GetResetCommanderCursorScroll(commanderPageList, cursorPage);
        }
        if(returnState == State.CommanderFormation)	{ 
            cursorLine 			= party._commander_formation_cursor_line;
            menuScroll 			= party._commander_formation_cursor_scroll;
        }
        if(returnState == State.CommanderTactics)		{
            cursorLine 			= party._commander_tactics_cursor_line;
            menuScroll 			= party._commander_tactics_cursor_scroll;
        }

        // Hides the reset guide that opening info showed, and resets the info display.
        menuConfig.SetResetGuideVisible (false);
        menuInfo.Reset ();
        SetState(returnState);
    }
    /// <summary>
    /// Opens the reset dialog on row 1, which StateCommanderResetPushDicide treats as cancel.
    /// prevTouchResetName is set to that row, so a first tap on it already counts as a second tap.
    /// </summary>
    private void CommanderInfoPushReset () {
        menuConfig.SeSelect();
        resetCursorLine = 1;
        resetWindow.SetCursor(resetTouch, resetTouch[1]);
        resetWindow.AddTouchResetChoices (resetTouch);
        prevTouchResetName = resetTouch [1];
        menuConfig.SetResetGuideVisible (false);
        // Pushes CommanderInfo so cancelling the dialog returns to the info screen.
        prevStateStack.Push (state);   
        SetState (State.CommanderReset);
    }
    
    /* 司令塔モード-Normal */ 
    private void StateCommanderNormal () {
        CommanderNormalInput();
        CommanderNormalText();
        CommanderNormalUI();
        CommanderNormalDraw();
    }
    /// <summary>
    /// Main list input. Touch: the three menu buttons open info, tactics and formation, R and L
    /// change page, D scrolls, and a row is decided by two taps. Pad: decide, RB for info, cancel
    /// for formation, LB for tactics, START or ZL for the next page, SELECT or ZR for the previous
    /// page; other ids move the cursor.
    /// </summary>
    private void CommanderNormalInput () {
        string command = InputManager.get_button_name_touch_up(0);

        switch (command)
        {
            case "btn_battle_left":
                CommanderNormalPushInfo();
                break;
            case "btn_battle_center":
                CommanderNormalPushTactics();
                break;
            case "btn_battle_right":
                CommanderNormalPushFormation();
                break;
            case "R_btn":
                CommanderNormalPushRightButton();
                break;
            case "L_btn":
                CommanderNormalPushLeftButton();
                break;
            case "D_btn":
                menuConfig.SeSelect ();
                PushDownButton();
                break;
            default:
                if (command != string.Empty && cmdCursor.CursorTouch2 (ref cursorLine, commandTouch, command, menuScroll) && menuTouch.IsTouch (command, commandTouch)) {
                    if (command == prevTouchObjName) { isDoubleTouch = true; }
                    if (command != prevTouchObjName) {
                        menuConfig.SeSelect ();
                        curTouchObjName = command;
                        prevTouchObjName = command;
                        isDoubleTouch = false;
                    }
                    if (isDoubleTouch) { CommanderNormalPushDicide(); }
                    SetMenuScroll();
                    int menuCursor = cursorLine - menuScroll;
                    cmdCursor.SetCursor (commandTouch, commandTouch[menuCursor]);
                }
                break;
        }
        int stickId = menuConfig.GetMenuInputRelatedToTouch(command, returnButton, true);
        switch (stickId)
        {
            case InputManager.MenuInputDef.KETTEI:
                CommanderNormalPushDicide();
                break;
            case InputManager.MenuInputDef.RB:
                CommanderNormalPushInfo();
                break;
            case InputManager.MenuInputDef.KYANSERU:
                CommanderNormalPushFormation();
                break;
            case InputManager.MenuInputDef.LB:
                CommanderNormalPushTactics();
                break;
            case InputManager.MenuInputDef.START:
            case InputManager.MenuInputDef.ZL:
                CommanderNormalPushRightButton();
                break;
            case InputManager.MenuInputDef.SELECT:
            case InputManager.MenuInputDef.ZR:
                CommanderNormalPushLeftButton();
                break;
            default:
                if (-1 < stickId) {
                    if (cmdCursor.CursorInput(ref cursorLine, stickId, 1, menuElement)) {
                        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                        SetMenuScroll();
                        cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
                        prevTouchObjName = commandTouch[cursorLine - menuScroll];
                    }
                }
                break;
        }

            // Unlike the other lists, this sync is not guarded by the state. It also runs right
            // after a transition, using whatever cursorLine and menuScroll the transition left,
            // and these must still give a visible row within 0..5.
            cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
            prevTouchObjName = commandTouch[cursorLine - menuScroll];
    }
    /// <summary>
    /// Shows the page list with its name and description, the commander name, the form point
    /// counter and all three menu buttons; the return and reset buttons are hidden here.
    /// </summary>
    private void CommanderNormalUI () {
        if (state != State.CommanderNormal) { return; }

        SetMenuScroll();
        SetWindowSize();
        SetDownButton();
        commandWindow.SetVisible(true);
        triangleButton.SetHorizontalButton(true);
        cmdPageNameWindow.SetVisible(true);
        cmdDescWindow.SetVisible(true);
        charaNameWindow.SetCommanderName();
        charaNameWindow.SetVisible(true);
        artPointWindow.SetCommandPoint(BattleWork._current_form_point, BattleWork._max_form_point);
        artPointWindow.SetVisible(true);
        cmdCursor.commandCursor.SetVisible(true);

        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, true);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, true);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, true);

        formationWindow.SetVisible(false);
        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);
        returnButton.SetVisible(false);
    }
    private void CommanderNormalText () {
        if (state != State.CommanderNormal) { return; }

        PageDraw();
    }
    /// <summary>
    /// Pages 0 and 1 match MakeCommanderPage; any other page number shows the single-entry page 2.
    /// </summary>
    private void PageDraw () {
        int pageNum = cursorPage;

        if (pageNum == 0) { PageDrawFormationSkill(); }
        else if (pageNum == 1) { PageDrawBackPack(); }
        else { PageDrawLeave(); }

    }
    /// <summary>
    /// For each visible row, looks up the skill, greys the name when its cost exceeds the current
    /// form points, and passes the cost text and cost number. It then redraws the cursor row
    /// flashing and sets the page name and description.
    /// </summary>
    private void PageDrawFormationSkill () {
        int pageNum 							= cursorPage;

        int langNum 							= GameCore.m_userProfile.language;

        CommanderPageNameWin.TYPE nameType		= CommanderPageNameWin.TYPE.WAZA;
        CommanderDescText.TEXT_TYPE descType	= CommanderDescText.TEXT_TYPE.WAZA;

        int elem_max = 0;

        List<FormationSkillData> formData = BattleDataList.formSkillDataList;
        List<List<int>> cmddPageList = commanderPageList;

        menuElement = commanderPageList[pageNum].Count;
        elem_max = menuElement;
        if (MENU_MAX < menuElement) { elem_max = MENU_MAX; }
        menuTouch.AddTouchCommand(commandTouch, elem_max);

        for (int i = 0; i < elem_max; i++) {
            // Absolute row: scroll 2 makes visible rows 0..5 show rows 2..7.
            int index = menuScroll + i;
            if (langNum == 1) {
                if (formData[cmddPageList[pageNum][index]].costPoint > BattleWork._current_form_point) {
                    GS.DrawStringMenu(formData[cmddPageList[pageNum][index]].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else {
                    GS.DrawStringMenu(formData[cmddPageList[pageNum][index]].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                GS.DrawStringMenu(formData[cmddPageList[pageNum][index]].costDescEng, COST_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                // In English the number is placed at x 581 and y 128 plus 40 per row.
                GS.DrawStringMenu(formData[cmddPageList[pageNum][index]].costPoint.ToString(), POINT_POS_X - 12, COST_POS_Y + 2 + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);

                // Set on every pass from the same cursor row, so it is refreshed only when at
                // least one row is handled.
                curTargetString = formData[cmddPageList[pageNum][cursorLine]].nameEng;
            }
            else {
                if (formData[cmddPageList[pageNum][index]].costPoint > BattleWork._current_form_point) {
                    GS.DrawStringMenu(formData[cmddPageList[pageNum][index]].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else {
                    GS.DrawStringMenu(formData[cmddPageList[pageNum][index]].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                GS.DrawStringMenu(formData[cmddPageList[pageNum][index]].costDescJpn, COST_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                GS.DrawStringMenu(formData[cmddPageList[pageNum][index]].costPoint.ToString(), POINT_POS_X - 12, JAP_POINT_POS_Y + 2 + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);

                curTargetString = formData[cmddPageList[pageNum][cursorLine]].nameJpn;
            }
        }

        DrawColorString(curTargetString, cursorLine);
        cmdPageNameWindow.SetEquipNameText(nameType);
        // The description uses the skill id under the cursor.
        cmdDescWindow.SetDescText(descType, cmddPageList[pageNum][cursorLine]);
    }
    /// <summary>
    /// Same layout as the skill page, showing the item's rest text and its count from
    /// backpackPageList at the row's index.
    /// </summary>
    private void PageDrawBackPack () {
        int pageNum 							= cursorPage;

        int langNum 							= GameCore.m_userProfile.language;

        CommanderPageNameWin.TYPE nameType		= CommanderPageNameWin.TYPE.BAGPACK;
        CommanderDescText.TEXT_TYPE descType	= CommanderDescText.TEXT_TYPE.ITEM;

        int elem_max = 0;

        List<BackPackMenuData> backPackMenuDataList		= BattleDataList.backPackMenuDataList;
        List<List<int>> cmddPageList = commanderPageList;

        menuElement = commanderPageList[pageNum].Count;
        elem_max = menuElement;
        if (MENU_MAX < menuElement) { elem_max = MENU_MAX; }
        menuTouch.AddTouchCommand(commandTouch, elem_max);

        int[] BagPackCount = backpackPageList.ToArray ();
        for (int i = 0; i < elem_max; i++) {
            int index = menuScroll + i;
            if (langNum == 1) {
                GS.DrawStringMenu(backPackMenuDataList[cmddPageList[pageNum][index]].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                GS.DrawStringMenu(backPackMenuDataList[cmddPageList[pageNum][index]].restDescEng, COST_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                GS.DrawStringMenu((BagPackCount[index]).ToString(), POINT_POS_X - 12, COST_POS_Y + 2 + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);
                curTargetString = backPackMenuDataList[cmddPageList[pageNum][cursorLine]].nameEng;
            }
            else {
                GS.DrawStringMenu(backPackMenuDataList[cmddPageList[pageNum][index]].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                GS.DrawStringMenu(backPackMenuDataList[cmddPageList[pageNum][index]].restDescJpn, COST_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                GS.DrawStringMenu((BagPackCount[index]).ToString(), POINT_POS_X - 12, JAP_POINT_POS_Y + 2 + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);
                curTargetString = backPackMenuDataList[cmddPageList[pageNum][cursorLine]].nameJpn;
            }
        }
        DrawColorString(curTargetString, cursorLine);
        cmdPageNameWindow.SetEquipNameText(nameType);
        cmdDescWindow.SetDescText(descType, cmddPageList[pageNum][cursorLine]);
    }
    /// <summary>
    /// Shows page 2's names. Unlike the other pages, the description is chosen by the row number,
    /// not the entry id.
    /// </summary>
    private void PageDrawLeave () {
        int pageNum 							= cursorPage;

        int langNum 							= GameCore.m_userProfile.language;

        CommanderPageNameWin.TYPE nameType		= CommanderPageNameWin.TYPE.LEAVE;
        CommanderDescText.TEXT_TYPE descType	= CommanderDescText.TEXT_TYPE.LEAVE;

        int elem_max = 0;

        List<CommandSkillData> cmdSkillDataList		= BattleDataList.commandSkillDataList;
        List<List<int>> cmddPageList = commanderPageList;

        menuElement = commanderPageList[pageNum].Count;
        elem_max = menuElement;
        if (MENU_MAX < menuElement) { elem_max = MENU_MAX; }
        menuTouch.AddTouchCommand(commandTouch, elem_max);

        for (int i = 0; i < elem_max; i++) {
            int index = menuScroll + i;
            if (langNum == 1) {
                GS.DrawStringMenu(cmdSkillDataList[cmddPageList[pageNum][index]].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                curTargetString = cmdSkillDataList[cmddPageList[pageNum][cursorLine]].nameEng;
            }
            else {
                GS.DrawStringMenu(cmdSkillDataList[cmddPageList[pageNum][index]].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                curTargetString = cmdSkillDataList[cmddPageList[pageNum][cursorLine]].nameJpn;
            }
        }

        DrawColorString(curTargetString, cursorLine);
        cmdPageNameWindow.SetEquipNameText(nameType);
        cmdDescWindow.SetDescText(descType, cursorLine);
    }
    private void CommanderNormalDraw () {
        commandWindow.Draw();
        triangleButton.Draw();
        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();
        charaNameWindow.Draw();
        artPointWindow.Draw();
        cmdCursor.commandCursor.Draw();
        // グラブボタン必須
        MenuManager.Instance.Update();
    }
    /// <summary>
    /// Row touch areas are removed before the page changes; PageDraw registers them again on the
    /// next call for the new page's row count. PushRightButton updates page, line and scroll
    /// through ref.
    /// </summary>
    private void CommanderNormalPushRightButton () {
		menuTouch.RemoveTouchCommand (commandTouch);
        menuConfig.SeSelect ();
		List<List<int>> cmddPageList = commanderPageList;
		menuPage.PushRightButton(ref cursorPage, ref cursorLine, ref menuScroll, cmddPageList, BattleMenu.BattleMenuPage.Mode.COMMANDER);
    }
    private void CommanderNormalPushLeftButton () {
		menuTouch.RemoveTouchCommand (commandTouch);
        menuConfig.SeSelect ();
		List<List<int>> cmddPageList = commanderPageList;
		menuPage.PushLeftButton(ref cursorPage, ref cursorLine, ref menuScroll, cmddPageList, BattleMenu.BattleMenuPage.Mode.COMMANDER);
    }
    /// <summary>
    /// Saves the commander cursor to PartyWork before cursorLine and menuScroll are replaced by the
    /// tactics list's saved position, and pushes CommanderNormal for the way back.
    /// </summary>
    private void CommanderNormalPushTactics () {
		menuTouch.RemoveTouchCommand (commandTouch);
        menuConfig.SeSelect ();

        prevStateStack.Push(state);

        PartyWork party 		= GameCore.m_partyWork;
        party._commander_cursor_line 		= cursorLine;
        party._commander_cursor_page 		= cursorPage;
        party._commander_cursor_scroll 		= menuScroll;

        cursorLine 				= menuCursor.GetResetTacticsCursorLine (); 
        menuScroll 				= menuCursor.GetResetTacticsMenuScroll (cursorLine); 
        prevTouchObjName 		= commandTouch[cursorLine - menuScroll];
        cmdPageNameWindow.SetLineType(cursorLine);
        SetState (State.CommanderTactics);
    }
    private void CommanderNormalPushFormation () {
        // When changing formation is not allowed, only a buzzer sounds; nothing is pushed or
        // saved.
        if(!BattleWork.can_change_form_at_commander_mode) { menuConfig.SeBuzzer (); return; }
		menuTouch.RemoveTouchCommand (commandTouch);
        menuConfig.SeSelect ();

        prevStateStack.Push(state);

        PartyWork party 		= GameCore.m_partyWork;
        party._commander_cursor_line 		= cursorLine;
        party._commander_cursor_page 		= cursorPage;
        party._commander_cursor_scroll 		= menuScroll;
        cursorLine 				= menuCursor.GetResetFormationCursor (formationPageList);
        menuScroll 				= menuCursor.GetResetFormationCursorScroll (formationPageList, cursorLine);
        prevTouchObjName 		= commandTouch[cursorLine - menuScroll];

        SetState (State.CommanderFormation);
    }
    /// <summary>
    /// Checks in order. The first row of page 2 while escape is forbidden opens the escape notice.
    /// A page 0 skill that costs more than the current form points only buzzes (cost 3 with 2
    /// points). Otherwise the command type follows the page (SKILL, ITEM, LEAVE), the cursor is
    /// saved, and the selected id's cursor stick id picks the next step.
    /// </summary>
    private void CommanderNormalPushDicide () {
        PartyWork party							= GameCore.m_partyWork;
        List<FormationSkillData> formSkillData 	= BattleDataList.formSkillDataList;
        List<List<int>> cmdddPageList = commanderPageList;
        BattleCommander.CommandType ctype		= BattleCommander.CommandType.NONE;
        int cursor								= cursorLine;
        int page								= cursorPage;
        int stickId 							= 0;
        int formSkillNum 						= cmdddPageList[page][cursor];

        if (!BattleWork.can_escape_flag && cursor == 0 && page == 2)
        {
            menuConfig.SeBuzzer ();
            prevStateStack.Push(state);
            SetState(State.CommanderEscape);
            return;
        }
        if (page == 0)
        {
            int commandPoint 	= BattleWork._current_form_point;
            if (commandPoint < formSkillData [formSkillNum].costPoint) { menuConfig.SeBuzzer (); return; }
        }

        menuConfig.SeSelect ();
        if (page == 0) { ctype	= BattleCommander.CommandType.SKILL; }
        if (page == 1) { ctype	= BattleCommander.CommandType.ITEM; }
        if (page == 2) { ctype	= BattleCommander.CommandType.LEAVE; }

        party._commander_cursor_line 		= cursorLine;
        party._commander_cursor_page 		= cursorPage;
        party._commander_cursor_scroll 		= menuScroll;

        battleCommander._type 		= ctype;
        battleCommander._number 	= formSkillNum;

        stickId = menuCursor.GetCommanderCursorStick (page, formSkillNum);

        CommanderNormalDecideNext (stickId);
    }
    private void CommanderNormalPushInfo () {
        menuInfo.InfoTextureCreate();
        menuConfig.SeSelect ();
        menuConfig.SetResetGuideVisible (true);
        prevStateStack.Push(state);
        SetState(State.CommanderInfo);
    }
    /// <summary>
    /// Routes by stick id. Ids 0 and 1 go through the formation-skill check, 3 opens party targets,
    /// and anything else finishes unless a SKILL can start a spin. ActFormSkill is cleared before
    /// any check.
    /// </summary>
    private void CommanderNormalDecideNext (int stickId) {
        menuTouch.RemoveTouchCommand (commandTouch);
        BattleCommander command = battleCommander;
        BattleEffect effect = GameCore.m_battle._effect;
        int commandNum = command._number;

        BattleWork.ActFormSkill.Clear ();
        switch (stickId)
        {
                /* 敵単体 サポート以外の0~2*/
            case 0:

                // Type NONE goes straight to enemy choice with the front-monster touch set.
                if(battleCommander._type == BattleCommander.CommandType.NONE)
                {
                    menuTouch.RemoveTouchCommand (commandTouch);
                    cursorTargetType = CursorTargetType.Enemy;
                    menuTouch.AddTouchMonster (ref targetCursorCount, stickId, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.FwdMonster);
                    targetIdx = menuCursor.GetResetTargetCursor (targetIdx, true);
                    prevTouchObjName =	charaTouch[targetIdx];
                    prevStateStack.Push(state);	
                    SetState(State.CommanderChoose);
                }
                else
                {
                    // Ids at or past skill_formation_data_table.Length use the current formation's
                    // base skill instead. With a table of 10, id 12 is replaced by base id - 1,
                    // while id 4 is checked as it is.
                    if(DataTable.skill_formation_data_table.Length <= commandNum)
                    {
                        int formationNum = GameCore.m_partyWork._formation;
                        int baseSkillId = DataTable.formation_base_data_table[formationNum]._base_formation_skill_id;
                        commandNum = baseSkillId - 1;
		                // A usable formation skill spins the characters first; the push lets
		                // target choice return to this list.
		                if(BattleWork.can_FormSkill(commandNum))
		                {
                            cursorTargetType = CursorTargetType.Enemy;
		                    targetIdx = menuCursor.GetResetTargetCursor (targetIdx, true);
		                    SetVisibleAllUI (false);
		                    returnButton.SetVisible(false);
		                    prevStateStack.Push (state);
		                    SetState (State.CommandToChooseSpinChara);
		                    return;
		                }

                        // Otherwise the command finishes with no target.
                        cursorTargetType 		= CursorTargetType.Default;

                        targetIdx				= 0;
                        GameCore.m_battle.battle_commander.Add(battleCommander);
                        GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);
                        SetState(State.Default);
                        SetVisibleAllUI(false);
                        commandEnd.Invoke();                    
                    }
                    else
                    {
		                if(BattleWork.can_FormSkill(commandNum))
		                {
                            cursorTargetType = CursorTargetType.Enemy;
		                    targetIdx = menuCursor.GetResetTargetCursor (targetIdx, true);
		                    SetVisibleAllUI (false);
		                    returnButton.SetVisible(false);
		                    prevStateStack.Push (state);
		                    SetState (State.CommandToChooseSpinChara);
		                    return;
		                }
                        cursorTargetType 		= CursorTargetType.Default;

                        targetIdx				= 0;
                        GameCore.m_battle.battle_commander.Add(battleCommander);
                        GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);
                        SetState(State.Default);
                        SetVisibleAllUI(false);
                        commandEnd.Invoke();
                    }
                }
                break;
            // Same as case 0, except type NONE uses every monster and resets the target with
            // false.
            case 1:
                    
                if(battleCommander._type == BattleCommander.CommandType.NONE)
                {
                    menuTouch.RemoveTouchCommand (commandTouch);
                    cursorTargetType = CursorTargetType.Enemy;
                    menuTouch.AddTouchMonster (ref targetCursorCount, stickId, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.AllMonster);
                    targetIdx = menuCursor.GetResetTargetCursor (targetIdx, false);
                    prevTouchObjName =	charaTouch[targetIdx];
                    prevStateStack.Push(state);	
                    SetState(State.CommanderChoose);
                }
                else
                {
                    if(DataTable.skill_formation_data_table.Length <= commandNum)
                    {
                        int formationNum = GameCore.m_partyWork._formation;
                        int baseSkillId = DataTable.formation_base_data_table[formationNum]._base_formation_skill_id;
                        commandNum = baseSkillId - 1;
		                if(BattleWork.can_FormSkill(commandNum))
		                {
                            cursorTargetType = CursorTargetType.Enemy;
		                    targetIdx = menuCursor.GetResetTargetCursor (targetIdx, true);
		                    SetVisibleAllUI (false);
		                    returnButton.SetVisible(false);
		                    prevStateStack.Push (state);
		                    SetState (State.CommandToChooseSpinChara);
		                    return;
		                }

                        cursorTargetType 		= CursorTargetType.Default;

                        targetIdx				= 0;
                        GameCore.m_battle.battle_commander.Add(battleCommander);
                        GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);
                        SetState(State.Default);
                        SetVisibleAllUI(false);
                        commandEnd.Invoke();
                    }
                    else
                    {
		                if(BattleWork.can_FormSkill(commandNum))
		                {
                            cursorTargetType = CursorTargetType.Enemy;
		                    targetIdx = menuCursor.GetResetTargetCursor (targetIdx, true);
		                    SetVisibleAllUI (false);
		                    returnButton.SetVisible(false);
		                    prevStateStack.Push (state);
		                    SetState (State.CommandToChooseSpinChara);
		                    return;
		                }
                        cursorTargetType 		= CursorTargetType.Default;

                        targetIdx				= 0;
                        GameCore.m_battle.battle_commander.Add(battleCommander);
                        GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);
                        SetState(State.Default);
                        SetVisibleAllUI(false);
                        commandEnd.Invoke();
                    }
                }
                    break;
            // Party targets start at index 0 and are stored without the enemy offset.
            case 3:
                menuTouch.AddTouchParty (ref targetCursorCount, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.Party);
                cursorTargetType 		= CursorTargetType.Player;
                targetIdx				= 0;
                prevStateStack.Push(state);	
                SetState(State.CommanderChoose);
                break;

            // Only SKILL commands can start a spin here, and they do so without a push; ITEM and
            // LEAVE commands on these ids finish at once.
            default:
            {
                int formSkillNum			= battleCommander._number;
                BattleCommander.CommandType formType = battleCommander._type;
                if (formType == BattleCommander.CommandType.SKILL)
                {
                    commandNum = command._number;

                    if(DataTable.skill_formation_data_table.Length <= commandNum)
                    {
                        int formationNum = GameCore.m_partyWork._formation;
                        int baseSkillId = DataTable.formation_base_data_table[formationNum]._base_formation_skill_id;
                        commandNum = baseSkillId - 1;
		                if(BattleWork.can_FormSkill(commandNum))
		                {
		                    SetVisibleAllUI (false);
		                    returnButton.SetVisible(false);
		                    SetState (State.CommandToChooseSpinChara);
		                    return;
		                }
                    }

		            // The id, fallen back or not, is checked again; this is the only check when
		            // the id is inside the table.
		            if(BattleWork.can_FormSkill(commandNum))
		            {
		                SetVisibleAllUI (false);
		                returnButton.SetVisible(false);
		                SetState (State.CommandToChooseSpinChara);
		                return;
		            }

                        cursorTargetType 		= CursorTargetType.Default;

                        targetIdx				= 0;
                        GameCore.m_battle.battle_commander.Add(battleCommander);
                        GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);
                        SetState(State.Default);
                        SetVisibleAllUI(false);
                        commandEnd.Invoke();
                }
                else
                {
                    cursorTargetType 		= CursorTargetType.Default;

                    targetIdx				= 0;
                    GameCore.m_battle.battle_commander.Add(battleCommander);
                    GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);
                    SetState(State.Default);
                    SetVisibleAllUI(false);
                    commandEnd.Invoke();
                }

            }
 
                break;
        }
    }

    /* 司令塔モード-Reset */ 
    private void StateCommanderReset () {
        // The UI step both lays out and draws the dialog.
        CommanderResetInput();
        CommanderResetUI();
    }
    /// <summary>
    /// Any non-empty touch name is compared with prevTouchResetName, so a second tap on the same
    /// object decides with the current resetCursorLine. When CursorTouch accepts the tap, the
    /// cursor is set on that row first. Pad codes 16 and 32 decide and cancel.
    /// </summary>
    private void CommanderResetInput () {
        string command = InputManager.get_button_name_touch_up(0);

        if (command != string.Empty) {
            if (resetWindow.CursorTouch (ref resetCursorLine, resetTouch, command)) {
                resetWindow.SetCursor(resetTouch, resetTouch[resetCursorLine]);
            }
            if (command == prevTouchResetName) { isDoubleTouch = true; }
            else {
                BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                curTouchResetName = command;
                prevTouchResetName= command;
                isDoubleTouch = false;
            }
            if (isDoubleTouch){ StateCommanderResetPushDicide(); }
        }

        bool is_android = Application.platform == RuntimePlatform.Android;
        int stick_id = menuConfig.GetMenuInputRelatedToTouchWithResetMode(command, is_android);
        switch (stick_id)
        {
            // 決定
            case 16:
                StateCommanderResetPushDicide();
                break;
            // キャンセル
            case 32:
                menuConfig.SeCancel ();
                resetWindow.RemoveTouchResetChoices(resetTouch);

                // Cancel returns to the state pushed when the dialog opened.
                State returnState = prevStateStack.Pop();
                SetState(returnState);
                break;
            default:
                if (-1 < stick_id) {
                    // The cursor is bounded by the two dialog rows.
                    if (resetWindow.CursorInput (ref resetCursorLine, stick_id, resetTouch.Length)) {
                        resetWindow.SetCursor(resetTouch, resetTouch[resetCursorLine]);
                        prevTouchObjName= resetTouch [resetCursorLine];
                        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                    }
                }
                break;
       }
    }
    /// <summary>
    /// menuConfig decides whether the dialog is laid out and drawn on this call.
    /// </summary>
    private void CommanderResetUI () {
        if(!menuConfig.IsDrawingSettingAtReset(state)){ return; }

        commandWindow.SetVisible(false);
        triangleButton.SetHorizontalButton(false);
        triangleButton.SetDownButton(false);        
        cmdPageNameWindow.SetVisible(false);
        cmdDescWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);
        formationWindow.SetVisible(false);
        resetButton.SetVisible(false);
        returnButton.SetVisible(false);
        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        resetWindow.SetVisible(true);

        CommanderResetDraw();
    }
    private void CommanderResetDraw () {
        commandWindow.Draw();
        triangleButton.Draw ();
        cmdPageNameWindow.Draw (false);
        cmdDescWindow.Draw ();
        charaNameWindow.Draw ();
        artPointWindow.Draw ();
        resetButton.Update();
        returnButton.Update();
        resetWindow.Draw();
        // グラブボタン必須
        MenuManager.Instance.Update();
    }

    /// <summary>
    /// Row 0 starts the reset: it enters the wait state, drops the dialog's touch and begins the
    /// fade. Any other row cancels, shows the reset guide again and pops back.
    /// </summary>
    private void StateCommanderResetPushDicide () {
        if (resetCursorLine == 0) {
            menuConfig.SeKettei();
            // リセットにするために次の状態を設定
            SetState(State.CommanderResetWait);

            // リセット時はタッチを切る
            menuTouch.RemoveTouchCommand(resetTouch);

            // フェードアウト開始
            GS.FadeOut(20);
        }
        else {
            menuConfig.SeCancel();
            menuConfig.SetResetGuideVisible (true);
            resetWindow.RemoveTouchResetChoices (resetTouch);

            State returnState = prevStateStack.Pop ();
            SetState(returnState);
        }
    }

    // リセット待ち ---------------------------------
    private void StateResetWaitUpdate()
    {
        // Each call checks whether the fade has ended and the sound named by GetSeFileName(5) is
        // no longer playing; only then is the game reset. The dialog stays drawn while waiting.
        string seName = menuConfig.GetSeFileName(5);

        // フェードが完全に黒になったら
        if (GS.FadeIsEnd() && menuConfig.IsPlaySe(seName) == false) {
            menuConfig.ResetGame();
        }

        StateResetWaitUi();
    }

    private void StateResetWaitUi()
    {
        if (state != State.CommanderResetWait) { return; }

        resetWindow.SetVisible(true);
        resetWindow.Draw();

        resetButton.SetVisible(false);
        resetButton.Update();

        returnButton.SetVisible(false);
        returnButton.Update();
    }

    /* 司令塔モード-Tactics */ 
    private void StateCommanderTactics () {
        CommanderTacticsInput();
        CommanderTacticsText();
        CommanderTacticsUI();
        CommanderTacticsDraw();
    }
    /// <summary>
    /// Same input layout as the formation list; the left menu button or RB opens info.
    /// </summary>
    private void CommanderTacticsInput () {
        string command = InputManager.get_button_name_touch_up(0);
        switch (command) {
            case "btn_battle_left":
                CommanderTacticsPushBattleLeft();
                break;
            case "btn_return":
                menuTouch.RemoveTouchCommand (commandTouch);
                BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
                PartyWork party = GameCore.m_partyWork;
                // Restores the commander cursor saved when the tactics list opened.
                cursorLine = party._commander_cursor_line;
                cursorPage = party._commander_cursor_page;
                menuScroll = party._commander_cursor_scroll;

                State _nextState = prevStateStack.Pop ();
                SetState(_nextState);
                break;
            case "D_btn":
                BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                PushDownButton();
                break;
            default:
                if (command != string.Empty && cmdCursor.CursorTouch2 (ref cursorLine, commandTouch, command, menuScroll) && menuTouch.IsTouch (command, commandTouch)) {
                    if (command == prevTouchObjName) { isDoubleTouch = true; }
                    if (command != prevTouchObjName) {
                        curTouchObjName = command;
                        prevTouchObjName = command;
                        isDoubleTouch = false;
                    }
                    if (isDoubleTouch) { CommanderTacticsPushDecide(); }
                    BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                    SetMenuScroll();
                    int menuCursor = cursorLine - menuScroll;
                    cmdCursor.SetCursor (commandTouch, commandTouch[menuCursor]);
                }
                break;
        }
        int stickId = menuConfig.GetMenuInputRelatedToTouch(command, returnButton, true);
        switch (stickId)
        {
            case InputManager.MenuInputDef.KETTEI:
                CommanderTacticsPushDecide();
                break;
            case InputManager.MenuInputDef.RB:
                CommanderTacticsPushBattleLeft();
                break;
            case InputManager.MenuInputDef.KYANSERU:
                menuTouch.RemoveTouchCommand (commandTouch);
                BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
                PartyWork party = GameCore.m_partyWork;
                cursorLine = party._commander_cursor_line;
                cursorPage = party._commander_cursor_page;
                menuScroll = party._commander_cursor_scroll;

                State _nextState = prevStateStack.Pop ();
                SetState(_nextState);
                break;
            default:
                if (-1 < stickId) {
                    // menuElement comes from CommanderTacticsText, which always sets 7.
                    if (cmdCursor.CursorInput(ref cursorLine, stickId, 1, menuElement)) {
                        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                        SetMenuScroll();
                        cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
                        prevTouchObjName = commandTouch[cursorLine - menuScroll];
                    }
                }
                break;
        }

        if (state == State.CommanderTactics) { 
            cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
            prevTouchObjName = commandTouch[cursorLine - menuScroll];
        }
    }
    /// <summary>
    /// Shows the tactics list with its description by row, the page name set to tactics, the point
    /// window and the return button (upper position).
    /// </summary>
    private void CommanderTacticsUI () {
        if (state != State.CommanderTactics) { return; }

        SetMenuScroll();
        SetWindowSize();
        SetDownButton();
        commandWindow.SetVisible(true);
        returnButton.SetPos(BattleButtonReturn.POS_TYPE.UP);
        returnButton.SetVisible(true);
        cmdDescWindow.SetVisible(true);
        cmdPageNameWindow.SetVisible(true);
        charaNameWindow.SetVisible(true);
        artPointWindow.SetVisible(true);

        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, true);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetHorizontalButton(false);
        formationWindow.SetVisible(false);
        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);

        cmdCursor.SetVisible (false, 1);

        cmdDescWindow.SetDescText(CommanderDescText.TEXT_TYPE.TACTICS, cursorLine);
        cmdPageNameWindow.SetEquipNameText(CommanderPageNameWin.TYPE.TACTICS);
    }
    /// <summary>
    /// menuElement is fixed at 7, so six rows are touchable and scroll can reach 1. All six slots
    /// are read from tacName at menuScroll + i, so scroll 1 uses entries 1..6.
    /// </summary>
    private void CommanderTacticsText () {
        if (state != State.CommanderTactics) { return; }
        int elem_max = 0;

        menuElement = 7;
        elem_max = menuElement;
        if (MENU_MAX < menuElement) { elem_max = MENU_MAX; }
        menuTouch.AddTouchCommand(commandTouch, elem_max);

        List<TacticsNameMenuData> tacName = BattleDataList.tacticsNameDataList;
        for (int i = 0; i < MENU_MAX; i++) {
            int index = menuScroll + i;
            if (GameCore.m_userProfile.language == 1) {
                GS.DrawStringMenu(tacName[index].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
            }
            else {
                GS.DrawStringMenu(tacName[index].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
            }
        }
        if (GameCore.m_userProfile.language == 1) {
            curTargetString = tacName[cursorLine].nameEng;
        }
        else {
            curTargetString = tacName[cursorLine].nameJpn;
        }
        DrawColorString(curTargetString, cursorLine);
    }
    /// <summary>
    /// cmdPageNameWindow is drawn with true here and with false in every other state.
    /// </summary>
    private void CommanderTacticsDraw () {
        cmdCursor.Draw();
        commandWindow.Draw();
        triangleButton.Draw ();
        cmdPageNameWindow.Draw (true);
        cmdDescWindow.Draw ();
        charaNameWindow.Draw ();
        returnButton.Update();
        artPointWindow.Draw ();
        // グラブボタン必須
        MenuManager.Instance.Update();
    }
    /// <summary>
    /// Saves the tactics cursor and stores the picked tactic in battleCommanderTactics. Row 0 needs
    /// an enemy target and opens front-monster choice, pushing CommanderTactics for the way back.
    /// Other rows return straight to the commander list with the stack cleared. A tactic alone does
    /// not finish the turn; it is appended with the next finished command.
    /// </summary>
    private void CommanderTacticsPushDecide () {
        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
        PartyWork party = GameCore.m_partyWork;
        party._commander_tactics_cursor_line 	= cursorLine;
        party._commander_tactics_cursor_scroll	= menuScroll;
        battleCommanderTactics._number	= tacticsPageList[cursorLine];
        cmdPageNameWindow.SetLineType(tacticsPageList[cursorLine]);
        if (cursorLine == 0) {
            cursorTargetType = CursorTargetType.Enemy;

            int stickId		= 0;
            menuTouch.RemoveTouchCommand (commandTouch);
            menuTouch.AddTouchMonster(ref targetCursorCount, stickId, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.FwdMonster);
            targetIdx 		= menuCursor.GetResetTargetCursor(targetIdx, true);
            prevTouchObjName = charaTouch[targetIdx];
            prevStateStack.Push(State.CommanderTactics);
            SetState(State.CommanderTacticsChoose);
        }
        else {
            cursorLine				= party._commander_cursor_line;
            cursorPage				= party._commander_cursor_page;
            menuScroll				= party._commander_cursor_scroll;
            menuTouch.RemoveTouchCommand (commandTouch);
            prevStateStack.Clear ();
            SetState(State.CommanderNormal);
        }
    }
    /// <summary>
    /// Saves the tactics cursor so CommanderInfoPushReturn can restore it, then opens info.
    /// </summary>
    private void CommanderTacticsPushBattleLeft () {
        PartyWork party 		= GameCore.m_partyWork;
        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
        menuTouch.RemoveTouchCommand(commandTouch);
        menuInfo.InfoTextureCreate();
        party._commander_tactics_cursor_line	= cursorLine;
        party._commander_tactics_cursor_scroll	= menuScroll;
        menuConfig.SetResetGuideVisible (true);
        prevStateStack.Push(state);
        SetState(State.CommanderInfo);
    }

    /* 司令塔モード-TacticsChoose */ 
    private void StateCommanderTacticsChoose () {
        CommanderTacticsChooseInput();
        CommanderTacticsChooseUI();
        CommanderTacticsChooseDraw();
    }
    /// <summary>
    /// Mirrors the other target-choice inputs, but the stick mapping passed to CharaCursorInput is
    /// the cursorTargetType value itself.
    /// </summary>
    private void CommanderTacticsChooseInput () {
        string command = InputManager.get_button_name_touch_up(0);

        switch (command)
        {
            case "btn_return":
                CommanderTacticsChooseReturn();
                break;
            default:
                if (command != string.Empty && cmdCursor.CursorTouch2(ref targetIdx, charaTouch, command, 0) && menuTouch.IsTouch(command, charaTouch)) {
                    if (command == prevTouchObjName) { isDoubleTouch = true; }
                    if (command != prevTouchObjName) {
                        curTouchObjName = command;
                        prevTouchObjName = command;
                        isDoubleTouch = false;
                        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                    }

                    if (isDoubleTouch) {
                        CommanderTacticsChoosePushDecide();
                    }
                    cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                }
                break;
        }

        // スティック入力
        int stickId = menuConfig.GetMenuInputRelatedToTouch(command, returnButton, true);
        switch (stickId)
        {
            case InputManager.MenuInputDef.KETTEI:
                CommanderTacticsChoosePushDecide();
                break;
            case InputManager.MenuInputDef.KYANSERU:
                CommanderTacticsChooseReturn();
                break;
            default:
                if (stickId > -1 && cmdCursor.CharaCursorInput(ref targetIdx, stickId, targetCursorCount, (int)cursorTargetType)) {
                    BattleWork.PlayEventSe (BattleWork.EventSe.Select);
                    cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                    prevTouchObjName = charaTouch[targetIdx];
                }
                break;
        }

        if (state == State.CommanderTacticsChoose) { 
            cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
            prevTouchObjName = charaTouch[targetIdx];
        }
    }
    /// <summary>
    /// Same layout as CommanderChooseUI, without the state guard.
    /// </summary>
    private void CommanderTacticsChooseUI () {
        cmdCursor.SetVisible (true, 1);
        returnButton.SetPos(BattleButtonReturn.POS_TYPE.DOWN);
        returnButton.SetVisible(true);
        commandWindow.SetVisible(false);
        cmdDescWindow.SetVisible(false);
        cmdPageNameWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        // グラブボタン
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetHorizontalButton(false);
        triangleButton.SetDownButton(false);
        formationWindow.SetVisible(false);
        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);
            cmdCursor.SetVisible (false, 0);
    }
    private void CommanderTacticsChooseDraw () {
        cmdCursor.Draw();
        commandWindow.Draw();
        triangleButton.Draw ();
        cmdPageNameWindow.Draw (false);
        cmdDescWindow.Draw ();
        charaNameWindow.Draw ();
        returnButton.Update();
        artPointWindow.Draw ();
        // グラブボタン必須
        MenuManager.Instance.Update();
    }
    /// <summary>
    /// Stores the enemy target (index plus 10), restores the commander cursor and goes back to
    /// CommanderNormal with the stack cleared; nothing is appended to the battle lists here.
    /// </summary>
    private void CommanderTacticsChoosePushDecide () {
        BattleWork.PlayEventSe (BattleWork.EventSe.Select);
        prevStateStack.Clear();
        PartyWork party					= GameCore.m_partyWork;
        battleCommanderTactics._you		= targetIdx + 10;
        cursorLine						= party._commander_cursor_line;
        cursorPage						= party._commander_cursor_page;
        menuScroll						= party._commander_cursor_scroll;
        prevTouchObjName 				= commandTouch[cursorLine - menuScroll];

        menuTouch.RemoveTouchCharacter(charaTouch);

        SetState(State.CommanderNormal);
    }
    /// <summary>
    /// Pops back to the tactics list that CommanderTacticsPushDecide pushed, loading the saved
    /// commander cursor values.
    /// </summary>
    private void CommanderTacticsChooseReturn () {
        BattleWork.PlayEventSe (BattleWork.EventSe.Cancel);
        menuTouch.RemoveTouchCommand (charaTouch);
        PartyWork party = GameCore.m_partyWork;
        cursorLine	= party._commander_cursor_line;
        cursorPage	= party._commander_cursor_page;
        menuScroll	= party._commander_cursor_scroll;
        State returnState = prevStateStack.Pop ();
        SetState(returnState);
    }
};
