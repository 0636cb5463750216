/*
 * Runs a battle command menu as a per-frame state machine: Update dispatches on state to handlers
 * that read touch and key input, set window visibility, draw list text and then draw widgets. A
 * commander phase picks a formation skill, item, leave entry, formation or tactic, and may hand
 * over to a command phase where each acting party member picks a skill and target in turn.
 * Finishing appends battleCommander and battleCommanderTactics to GameCore.m_battle (the command
 * phase also fills BattleWork.selected_command) and invokes commandEnd. prevStateStack records
 * where info, reset, escape and target screens return to. Init must come first, and Init, Update,
 * Reset and Release do nothing unless BattleWork.sarah_commander_flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SarahCommander
{
    /// <summary>
    /// Number of list rows a window shows at once. Longer lists scroll through menuScroll, and
    /// commandTouch has exactly this many names, one per visible row, so every window row index
    /// must stay in 0..5.
    /// </summary>
    const int MENU_MAX = 6;
    /// <summary>
    /// Horizontal text positions: item names start at COMMAND_POS_X, cost descriptions at
    /// COST_POS_X and cost numbers at POINT_POS_X. Each list row sits 40 units below the one above
    /// it.
    /// </summary>
    const int COMMAND_POS_X = 200;
    const int COST_POS_X = 465;
    const int POINT_POS_X = 593;
    /// <summary>
    /// Row 0 baseline for English text; other languages use COMMAND_POS_Y_JAP and JAP_POINT_POS_Y.
    /// Row r is drawn at base + r * 40, so row 2 lands at 126 + 80 = 206 in English and 120 + 80 =
    /// 200 otherwise.
    /// </summary>
    const int COMMAND_POS_Y = 126;
    const int COMMAND_POS_Y_JAP = 120;
    const int COST_POS_Y = 126;
    const int JAP_POINT_POS_Y = 123;
    /// <summary>
    /// Menu screens. Commander* states belong to the commander phase and Command* states to the
    /// per-member phase. The Choose states pick a target, the Info, Reset and Escape states are
    /// entered after pushing the current state onto prevStateStack, and the spin states wait on a
    /// battle effect before moving on. Default only hides the UI each frame.
    /// </summary>
    public enum State
    {
        CommanderNormal,

        CommanderInfo,
        CommanderReset,
        CommanderResetWait,

        CommanderTactics,
        CommanderFormation,
        CommanderEscape,

        CommanderChoose,
        CommanderTacticsChoose,
        CommanderFormationChoose,

        CommandNormal,
        CommandChoose,

        CommandInfo,
        CommandReset,
        CommandResetWait,
        CommandEscape,

        SpinChara,
        CommanderToCommand,
        FormaionToChooseSpinChara,
        CommandToChooseSpinChara,

        Default,
    }
    /// <summary>
    /// Starts at Default, so _Update only hides the UI until _SetUp or _Reset moves it to
    /// CommanderNormal.
    /// </summary>
    State state = State.Default;

    /// <summary>
    /// Brightness choices for the flashing cursor text. GetStringColor has no RED case, so RED
    /// takes the default branch and comes back the same as WHITE.
    /// </summary>
    enum COLOR_TYPE
    {
        WHITE, GRAY, RED,
    }
    /// <summary>
    /// Kind of target the current Choose screen is selecting. Enemy makes the decide handlers store
    /// targetIdx + 10 instead of the bare index, and the int value is passed to SetTargetCursor
    /// and, on the tactics target screen, to CharaCursorInput.
    /// </summary>
    CursorTargetType cursorTargetType = CursorTargetType.Default;
    enum CursorTargetType
    {
        Enemy,
        Player,
        Not_Leonid,
        None,
        Default
    }

    /// <summary>
    /// Index of the first list entry shown in the window; visible row r holds entry menuScroll + r.
    /// </summary>
    int menuScroll = 0;

    /// <summary>
    /// Entry count of the page being shown. The page-drawing methods set it every frame, and
    /// SetMenuScroll, SetWindowSize, SetDownButton, PushDownButton and CursorInput all read it.
    /// </summary>
    int menuElement = 0;

    /// <summary>
    /// Absolute index of the highlighted entry within the current page, not its row in the window.
    /// The row is cursorLine - menuScroll, and it indexes commandTouch, so it must stay within
    /// 0..MENU_MAX-1.
    /// </summary>
    int cursorLine = 0;
    /// <summary>
    /// Index of the current page in commanderPageList during the commander phase or in
    /// commandPageList during the member phase.
    /// </summary>
    int cursorPage = 0;

    /// <summary>
    /// Highlighted target slot on the Choose screens; it indexes charaTouch and becomes the stored
    /// target when confirmed.
    /// </summary>
    public int targetIdx = 0;
    /// <summary>
    /// Filled through ref by the menuTouch AddTouch* calls and passed to CharaCursorInput as its
    /// count argument, so key movement stays within the registered target slots.
    /// </summary>
    int targetCursorCount = 0;

    /// <summary>
    /// Names of the touch buttons tapped last. A tap whose name equals prevTouchObjName counts as
    /// the second of a double touch and confirms. The input handlers also set prevTouchObjName to
    /// the cursor's row every frame, so tapping the row that is already highlighted confirms at
    /// once.
    /// </summary>
    string curTouchObjName = string.Empty;
    string prevTouchObjName = string.Empty;

    /// <summary>
    /// The same double-touch tracking, kept separate for the two reset-prompt choices.
    /// </summary>
    string curTouchResetName = string.Empty;
    string prevTouchResetName = string.Empty;

    /// <summary>
    /// Index into GameCore.m_battle._unit_players of the member whose command is being entered.
    /// </summary>
    public int actCharaNum = 0;
    /// <summary>
    /// Number of members already passed in this command phase. It is compared with
    /// menuConfig.GetActableEndNum() - 1 to decide whether another member follows, and zero makes
    /// the return button go back to the commander phase.
    /// </summary>
    int actCount = 0;

    /// <summary>
    /// Copied from GameCore.m_battle.memberMax; ThrowAllCommands builds one slot per member up to
    /// this count.
    /// </summary>
    int memberMax = 0;

    /// <summary>
    /// Target style of the last decided member command, kept for CharaCursorInput on the
    /// CommandChoose screen.
    /// </summary>
    int cursorStickId = 0;

    /// <summary>
    /// Reset-prompt cursor: 0 performs the reset and any other value cancels. It is set to 1
    /// whenever the prompt opens, so the cancel choice is highlighted first.
    /// </summary>
    int resetCursorLine = 1;

    /// <summary>
    /// Name of the highlighted entry. DrawColorString redraws it over its list row in the flashing
    /// color.
    /// </summary>
    string curTargetString = string.Empty;
    /// <summary>
    /// Flash brightness in 0..1 and the step StrFlashingUpdate adds per call; the step flips sign
    /// at either end.
    /// </summary>
    float strColor = 1.0f;
    float strColorAdd = -0.1f;

    /// <summary>
    /// Touch-rect names for the six window rows, indexed by window row (cursorLine - menuScroll),
    /// not by list entry.
    /// </summary>
    string[] commandTouch =
    {
        "cmd_txt_00", "cmd_txt_01", "cmd_txt_02", "cmd_txt_03", "cmd_txt_04", "cmd_txt_05"
    };
    /// <summary>
    /// Touch-rect names for up to six target slots, indexed by targetIdx.
    /// </summary>
    string[] charaTouch =
    {
        "cmd_chr_00", "cmd_chr_01", "cmd_chr_02", "cmd_chr_03", "cmd_chr_04", "cmd_chr_05"
    };
    /// <summary>
    /// Touch-rect names for the reset prompt: index 0 performs the reset and index 1 cancels.
    /// </summary>
    string[] resetTouch =
    {
        "reset_txt_00", "reset_txt_01",
    };
    /// <summary>
    /// Set when a tap repeats the previous tap's name; the handlers act on it within the same
    /// frame.
    /// </summary>
    bool isDoubleTouch = false;

    /// <summary>
    /// Set when the decided member command is on the SPELL page (isSpell) or is the first entry of
    /// the LEAVE page (isDefence), and passed to battleEffect.ReturnShape when that member's turn
    /// ends.
    /// </summary>
    bool isDefence = false;
    bool isSpell = false;

    /// <summary>
    /// Becomes true once battleEffect.SpinCharacter reports the spin for actCharaNum finished.
    /// Every path into SpinChara clears it first; if it stayed true the next member would skip its
    /// spin.
    /// </summary>
    bool isSpined = false;

    /// <summary>
    /// States to return to from overlay and target screens. Handlers push before entering and pop
    /// on return or cancel, and decisions that commit or change phase clear it so nothing returns
    /// past them. Popping an empty Stack throws InvalidOperationException, so each pop relies on a
    /// matching push.
    /// </summary>
    Stack<State> prevStateStack = new Stack<State>();

    //PageList
    List<List<int>> commanderPageList = new List<List<int>>();
    /// <summary>
    /// Formation ids offered on the formation screen; commanderPageList, declared just above, holds
    /// the three commander pages built by MakeCommanderPage. Both are rebuilt by InitMenu and
    /// _Reset.
    /// </summary>
    List<int> formationPageList = new List<int>();
    /// <summary>
    /// Tactics ids from menuPage. The tactics screen draws seven names from
    /// BattleDataList.tacticsNameDataList but stores tacticsPageList[cursorLine] as the chosen
    /// number.
    /// </summary>
    List<int> tacticsPageList = new List<int>();
    /// <summary>
    /// Filled through ref by PageFuncGetBackPackItem. PageDrawBackPack prints backpackPageList[i]
    /// as the number column of backpack entry i, so it must stay parallel to page 1 of
    /// commanderPageList.
    /// </summary>
    List<int> backpackPageList = new List<int>();
    /// <summary>
    /// Command pages of member actCharaNum, rebuilt with menuPage.MakePageCommand each time the
    /// acting member changes.
    /// </summary>
    List<List<int>> commandPageList = new List<List<int>>();

    /// <summary>
    /// Display widgets: all are created in _SetUp, initialised in InitObj and released and nulled
    /// in _Release.
    /// </summary>
    BattleFormationWindow formationWindow = null;
    CommanderPageNameWin cmdPageNameWindow = null;
    CommanderDescText cmdDescWindow = null;
    CommanderCursor cmdCursor = null;

    /// <summary>
    /// The commander decision being built: _type, _number and _you (the target, with 10 added for
    /// enemies). _number holds a formation id for FORMATION and a commander page entry otherwise.
    /// It is appended to GameCore.m_battle.battle_commander when a phase commits.
    /// </summary>
    BattleCommander battleCommander = null;
    /// <summary>
    /// Tactics decision (_number and _you), appended next to battleCommander on every commit.
    /// </summary>
    BattleCommanderTactics battleCommanderTactics = null;

    BattleCommandWindow commandWindow = null;
    BattleArtPointWindow artPointWindow = null;
    BattleResetWindow resetWindow = null;

    BattleCharaNameWindow charaNameWindow = null;
    BattleEscapeWindow escapeWindow = null;

    /// <summary>
    /// Helper objects: menuTouch registers touch rects, menuPage builds pages and turns them left
    /// and right, menuCursor supplies starting cursor positions, and menuConfig maps input to
    /// result codes, plays sounds and answers capability checks.
    /// </summary>
    BattleMenu.BattleMenuInfo menuInfo = null;
    BattleMenu.BattleMenuTouch menuTouch = null;
    BattleMenu.BattleMenuPage menuPage = null;
    BattleMenu.BattleMenuCursor menuCursor = null;
    BattleMenu.BattleMenuConfiguration menuConfig = null;

    BattleButtonReturn returnButton = null;
    BattleButtonReset resetButton = null;
    BattleButtonTri triangleButton = null;


    /// <summary>
    /// Callback run when command input is finished. It is invoked without a null check, so
    /// SetUpAction must supply it before any commit path runs.
    /// </summary>
    System.Action commandEnd;

    /// <summary>
    /// Effect object supplied by SetUpEffect and used for spins and ReturnShape in the member
    /// phase; other spots use GameCore.m_battle._effect instead.
    /// </summary>
    BattleEffect battleEffect = null;
    /////////////////////////////////////////////////////////////////////////
    /// [method] 初期化処理
    /////////////////////////////////////////////////////////////////////////
    void _Init()
    {
        // Menu state comes first because InitMenu builds the pages; InitObj then initialises the
        // widgets _SetUp created.
        InitMenu();
        InitObj();
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] メニュー周りの初期化処理
    /////////////////////////////////////////////////////////////////////////
    void InitMenu()
    {
        // Drops every registered touch rect so no button from an earlier screen stays tappable.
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

        cursorStickId = 0;

        curTargetString = string.Empty;
        strColor = 1.0f;
        strColorAdd = -0.1f;

        isDoubleTouch = false;
        isDefence = false;
        isSpell = false;
        isSpined = false;

        // Read before pages are built; ThrowAllCommands later sizes its slot array with this
        // value.
        memberMax = GameCore.m_battle.memberMax;

        // Appends to commanderPageList, which is still empty here because _SetUp has just created
        // it.
        MakeCommanderPage();

        // Tactics and formation lists are replaced with fresh lists from menuPage rather than
        // appended to.
        tacticsPageList = menuPage.MakePageTactics();
        formationPageList = menuPage.MakePageFormation();
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] オブジェクト周りの初期化処理
    /////////////////////////////////////////////////////////////////////////
    void InitObj()
    {
        // Every widget here was created by _SetUp; running InitObj before SetUp would dereference
        // null fields.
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

    /////////////////////////////////////////////////////////////////////////
    /// [method] オブジェクトをセットアップする
    /////////////////////////////////////////////////////////////////////////
    void SetUp()
    {
        _SetUp();
    }
    /////////////////////////////////////////////////////////////////////////
    /// [method] 初期化処理
    /////////////////////////////////////////////////////////////////////////
    public void Init()
    {
        // Without the flag no widget or helper is created, which is why Update, Reset and Release
        // test the same flag before touching them.
        if (BattleWork.sarah_commander_flag == false)
        {
            return;
        }

        // SetUp creates the objects and _Init then resets and initialises them; the reverse order
        // would touch null fields.
        SetUp();
        _Init();
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] 更新処理
    /////////////////////////////////////////////////////////////////////////
    public void Update()
    {
        if (BattleWork.sarah_commander_flag == false)
        {
            return;
        }

        // Called once per frame by the owner; the state handler chosen in _Update does all input,
        // text and drawing for that frame.
        _Update();
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] リセット
    /////////////////////////////////////////////////////////////////////////
    public void Reset()
    {
        if (BattleWork.sarah_commander_flag == false)
        {
            return;
        }
        // Returns to the commander list with fresh pages and empty decisions, as at the start of a
        // turn.
        _Reset();
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] 解放する
    /////////////////////////////////////////////////////////////////////////
    public void Release()
    {
        if (BattleWork.sarah_commander_flag == false)
        {
            return;
        }

        _Release();
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] 解放する実装
    /////////////////////////////////////////////////////////////////////////
    void _Release()
    {
        // _Reset runs first, while the helpers and lists still exist, to clear touch rects, pages
        // and decisions before the widgets are released.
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

        // Hides the three battle menu buttons and removes all guides, undoing what _SetUp set up
        // on the shared MenuManager.
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false, MenuButton.BUTTON_TYPE.INFO);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false, MenuButton.BUTTON_TYPE.TACTICS);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false, MenuButton.BUTTON_TYPE.FORMATION);
        MenuManager.Instance.MenuGuideAllRemove();

        // References are dropped after release, so any later call that reaches a widget needs Init
        // to run again first.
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
    /////////////////////////////////////////////////////////////////////////
    /// [method] リセット実装
    /////////////////////////////////////////////////////////////////////////
    void _Reset()
    {
        // Order matters: pages are cleared before MakeCommanderPage appends to commanderPageList,
        // and ResetCursor then reads the rebuilt pages.
        prevStateStack.Clear();

        ResetPage();
        // Forgets last-touched names so the first tap on the fresh list only selects instead of
        // confirming.
        ResetTouch();
        // Empties both decisions before the new turn starts.
        ResetAction();
        ResetInfo();
        ResetVariables();

        // commanderPageList was cleared by ResetPage above, so this yields exactly three pages.
        MakeCommanderPage();

        tacticsPageList = menuPage.MakePageTactics();
        formationPageList = menuPage.MakePageFormation();

        // Cursor positions depend on the freshly built pages, so this runs after them; the state
        // then returns to the commander list.
        ResetCursor();
        SetState(State.CommanderNormal);
    }
    /////////////////////////////////////////////////////////////////////////
    /// [method] リセットページ
    /////////////////////////////////////////////////////////////////////////
    void ResetPage()
    {
        // Clears the contents in place; the list objects themselves stay the same.
        commanderPageList.Clear();
        formationPageList.Clear();
        backpackPageList.Clear();
        tacticsPageList.Clear();
        commandPageList.Clear();
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] リセットタッチ
    /////////////////////////////////////////////////////////////////////////
    void ResetTouch()
    {
        curTouchObjName = string.Empty;
        prevTouchObjName = string.Empty;

        curTouchResetName = string.Empty;
        prevTouchResetName = string.Empty;

        // Unregisters both the target and row touch rects so no stale tap reaches the next screen.
        menuTouch.RemoveTouchCharacter(charaTouch);
        menuTouch.RemoveTouchCommand(commandTouch);
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] リセットアクション
    /////////////////////////////////////////////////////////////////////////
    void ResetAction()
    {
        // -1 and NONE mark an empty decision; the commit paths append these objects as they stand,
        // so an unchanged field reaches the battle as -1.
        battleCommander._number = -1;
        battleCommander._type = BattleCommander.CommandType.NONE;
        battleCommander._you = -1;

        // Only number and target are reset on tactics; the object built in _SetUp is reused.
        battleCommanderTactics._number = -1;
        battleCommanderTactics._you = -1;

    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] リセットカーソル
    ////////////////////////////////////////////////////////////////////////
    void ResetCursor()
    {
        // Commander cursor memory lives in PartyWork so it survives between turns.
        PartyWork pw = GameCore.m_partyWork;

        List<List<int>> pageList = commanderPageList;

        // -1 in _commander_cursor_line marks that no commander cursor has been saved yet; it is
        // replaced by the first line of the first page.
        if (pw._commander_cursor_line == (-1))
        {
            pw._commander_cursor_line = 0;
            pw._commander_cursor_page = 0;
            pw._commander_cursor_scroll = 0;
        }

        int line = pw._commander_cursor_line;
        int page = pw._commander_cursor_page;
        int scro = pw._commander_cursor_scroll;

        // The cursor actually used comes from menuCursor for the rebuilt commanderPageList and
        // from targetIdx.
        targetIdx = menuCursor.GetResetTargetCursor(targetIdx, true);
        cursorPage = menuCursor.GetResetCommanderCursorPage(commanderPageList);
        cursorLine = menuCursor.GetResetCommanderCursorLine(commanderPageList, cursorPage);
        menuScroll = menuCursor.GetResetCommanderCursorScroll(commanderPageList, cursorPage);
        // Window row is cursorLine - menuScroll; cursor 7 with scroll 2 picks commandTouch[5], the
        // last row. The result must fall in 0..5.
        curTouchObjName = commandTouch[cursorLine - menuScroll];
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] リセットフラグ
    /////////////////////////////////////////////////////////////////////////
    void ResetVariables()
    {
        // Flags that travel to ReturnShape start false for each turn.
        isDefence = false;
        isSpell = false;
        isSpined = false;
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] リセット情報
    /////////////////////////////////////////////////////////////////////////
    void ResetInfo()
    {
        // Drops whatever the info overlay built the last time it was opened.
        menuInfo.Reset();
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] オブジェクトをセットアップする実装
    /////////////////////////////////////////////////////////////////////////
    void _SetUp()
    {
        // Creates every widget and helper. Init runs this before _Init, and all these fields stay
        // null until then.
        commandWindow = new BattleCommandWindow();
        artPointWindow = new BattleArtPointWindow();
        resetWindow = new BattleResetWindow();
        charaNameWindow = new BattleCharaNameWindow();

        escapeWindow = new BattleEscapeWindow();
        menuInfo = new BattleMenu.BattleMenuInfo();

        menuTouch = new BattleMenu.BattleMenuTouch();
        menuPage = new BattleMenu.BattleMenuPage();
        menuCursor = new BattleMenu.BattleMenuCursor();
        menuConfig = new BattleMenu.BattleMenuConfiguration();

        returnButton = new BattleButtonReturn();
        resetButton = new BattleButtonReset();
        triangleButton = new BattleButtonTri();

        formationWindow = new BattleFormationWindow();
        cmdPageNameWindow = new CommanderPageNameWin();
        cmdDescWindow = new CommanderDescText();
        cmdCursor = new CommanderCursor();

        // Empty commander decision; tactics start with 0 and the party count minus one as
        // constructor arguments.
        battleCommander = new BattleCommander(BattleCommander.CommandType.NONE, -1, -1);
        battleCommanderTactics = new BattleCommanderTactics(0, GameCore.m_partyWork._party_number - 1);

        // Fresh stack and page lists; Release nulls them, so a new Init recreates them here.
        prevStateStack = new Stack<State>();

        commanderPageList = new List<List<int>>();
        formationPageList = new List<int>();
        tacticsPageList = new List<int>();
        backpackPageList = new List<int>();
        commandPageList = new List<List<int>>();

        // The battle buttons start hidden and CommanderNormalUI turns them on when the list is
        // shown. The page guide and reset guide are registered hidden as well.
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false, MenuButton.BUTTON_TYPE.INFO);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false, MenuButton.BUTTON_TYPE.TACTICS);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false, MenuButton.BUTTON_TYPE.FORMATION);
        MenuManager.Instance.SetMenuGuide(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, MenuGuide.GUIDE_TYPE.PAGE);
        MenuManager.Instance.SetMenuGuideVisible(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, false);

        MenuManager.Instance.SetMenuGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.RESET);
        MenuManager.Instance.SetMenuGuideVisible(MenuGuide.GUIDE_POSITION.RIGHT, false);

        // _SetUp itself leaves the menu on the commander list.
        SetState(State.CommanderNormal);
    }

    /// <summary>
    /// Stores the finish callback and parks the menu in Default, which only hides the UI until
    /// Reset sets CommanderNormal.
    /// </summary>
    public void SetUpAction(System.Action action)
    {
        SetState(State.Default);
        commandEnd = action;
    }
    /// <summary>
    /// Supplies the effect used for member spins and ReturnShape calls; it must be set before the
    /// member phase starts.
    /// </summary>
    public void SetUpEffect(BattleEffect refEffect)
    {
        battleEffect = refEffect;
    }
    /////////////////////////////////////////////////////////////////////////
    /// [method] 更新処理
    /////////////////////////////////////////////////////////////////////////
    void _Update()
    {
        // Each state handler runs input, then text, then visibility, then drawing in one frame.
        // The later steps check state again because input may already have switched screens.
        switch (state)
        {
            case State.CommanderNormal: StateCommanderNormal(); break;
            case State.CommandToChooseSpinChara: StateCommandToChooseSpinChara(); break;
            case State.CommanderInfo: StateCommanderInfo(); break;
            case State.CommanderReset: StateCommanderReset(); break;
            case State.CommanderResetWait: StateCommanderResetWait(); break;

            case State.CommanderTactics: StateCommanderTactics(); break;
            case State.CommanderEscape: StateCommanderEscape(); break;

            case State.CommanderChoose: StateCommanderChoose(); break;
            case State.CommanderFormation: StateCommanderFormation(); break;

            case State.CommanderTacticsChoose: StateCommanderTacticsChoose(); break;
            case State.CommanderFormationChoose: StateCommanderFormationChoose(); break;

            case State.CommandNormal: StateCommandNormal(); break;
                   
            case State.CommandChoose: StateCommandChoose(); break;
                   
            case State.SpinChara: StateCommandSpinChara(); break;
            case State.FormaionToChooseSpinChara: StateFormaionToChooseSpinChara(); break;
            case State.CommanderToCommand: StateCommanderToCommand(); break;

            case State.CommandInfo: StateCommandInfo(); break;
            case State.CommandEscape: StateCommandEscape(); break;

            case State.CommandReset: StateCommandReset(); break;
            case State.CommandResetWait: StateCommandResetWait(); break;
            // Default, and any state without a case here, keeps all widgets hidden every frame.
            default:

                SetVisibleAllUI(false);
                break;
        }
    }
    /////////////////////////////////////////////////////////////////////////
    /// [method] ステートをセットする
    /////////////////////////////////////////////////////////////////////////
    void SetState(State s)
    {
        // Only the field is assigned; setup for the new screen is done by the caller before or
        // after this call.
        state = s;
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] ボタンを下に移動する
    /////////////////////////////////////////////////////////////////////////
    void SetDownButton()
    {
        // The down-scroll arrow shows only when entries exceed six; 7 entries show it and 6 do
        // not.
        if (MENU_MAX < menuElement)
        {
            triangleButton.SetDownButton(true);
        }
        else
        {
            triangleButton.SetDownButton(false);
        }
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] メニュースクロール
    /////////////////////////////////////////////////////////////////////////
    void SetMenuScroll()
    {
        // Clamps menuScroll so the window is not scrolled past the end and the cursor row stays
        // visible. With 9 entries, cursor 7 and scroll 0 the last check gives 7 - 6 + 1 = 2, so
        // entries 2..7 show.
        if (menuElement < MENU_MAX)
        {
            menuScroll = 0;
        }

        // Maximum scroll is menuElement - MENU_MAX. With 8 entries scroll may be 0..2, so a scroll
        // of 4 left over from a longer page drops to 2.
        if ((MENU_MAX <= menuElement) && ((menuElement - MENU_MAX) < menuScroll))
        {
            menuScroll = menuElement - MENU_MAX;
        }

        // Cursor above the window: scroll up so the cursor becomes the top row.
        if (cursorLine < menuScroll)
        {
            menuScroll = cursorLine;
        }

        // Cursor below the window: scroll so the cursor becomes the bottom row.
        if ((menuScroll + MENU_MAX) <= cursorLine)
        {
            menuScroll = cursorLine - MENU_MAX + 1;
        }
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] 司令官ページを作る
    /////////////////////////////////////////////////////////////////////////
    void MakeCommanderPage()
    {
        // Builds the three commander pages with a local page helper and appends them to
        // commanderPageList. Callers clear that list first; otherwise the new pages would follow
        // the old ones and page indexes 0..2 would still show the old data.
        BattleMenu.BattleMenuPage page = new BattleMenu.BattleMenuPage();

        List<int>[] pageList = new List<int>[3];

        //アイテム取得//
        int[] backpackItem = page.PageFuncGetBackPackItem(ref backpackPageList);

        //陣形適力取得
        int[] formSkill = BattleWork.FormSkillNum();

        // All three lists exist before filling, so an empty backpack still yields an empty page 1
        // rather than a missing page.
        for (int i = 0; i < 3; i++)
        {
            pageList[i] = new List<int>();
        }

        //陣形技追加
        pageList[0].Add(page.PageFuncSetBaseCommander());
        // Page 0 holds the entry from PageFuncSetBaseCommander followed by each formation skill
        // from BattleWork.FormSkillNum, so formation skill k sits at line k + 1.
        for (int i = 0; i < formSkill.Length; i++)
        {
            pageList[0].Add(formSkill[i]);
        }
        //ｱｲﾃﾑ追加
        for (int i = 0; i < backpackItem.Length; i++)
        {
            // Page 1 lists backpack entries in the order returned, parallel to the counts left in
            // backpackPageList.
            pageList[1].Add(backpackItem[i]);
        }
        //Restr
        pageList[2].Add(258);

        // Page 2 is the single fixed entry added above, which PageDrawLeave reads as a
        // commandSkillDataList id. Appending in order makes indexes 0, 1 and 2 match PageDraw's
        // dispatch.
        for (int i = 0; i < 3; i++)
        {
            commanderPageList.Add(pageList[i]);
        }
    }

    ////////////////////////////////////////////////
    // コマンドステートのリストの項目に、現在、行動不能な技があれば色を薄くしてグレーにして表示する
    ////////////////////////////////////////////////
    void DrawColorString(string _str, int _line)
    {
        // Overdraws the highlighted entry's name in the flashing color: gray at half brightness
        // when it cannot be afforded, otherwise white. The _line argument is ignored; it is
        // replaced below by the cursor's window row.
        List<FormationSkillData> f_skill_list = BattleDataList.formSkillDataList;
        List<CommandSkillData> c_skill_list = BattleDataList.commandSkillDataList;
        List<List<int>> command_list = commandPageList;
        List<List<int>> commander_list = commanderPageList;

        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;

        int cursor_page = cursorPage;
        int cursor_line = cursorLine;
        // 現在の行動キャラが行動済みか
        bool reoneed_flag = member[actCharaNum]._reoneed_flag;

        // Cost compared with the member's gauge; it stays 0 for battle items, and a cost of 0
        // never grays on its own.
        int point = 0;//技の必要コストを入れる

        BattleLogic.BattleUnit bu = member[actCharaNum];

        Color color = Color.white;

  

 
        // Advances the flash once per call. Each page-drawing method calls DrawColorString once
        // per frame, so the pulse speed follows the frame rate.
        StrFlashingUpdate();

        // Window row of the cursor; cursorLine 4 with menuScroll 2 draws on row 2, at y 126 + 80 =
        // 206 in English.
        _line = cursorLine - menuScroll;

        int posX = 0;
        int posY = 0;

        if (GameCore.m_userProfile.language == Language.ENGLISH)
        {
            posX = COMMAND_POS_X;
            posY = COMMAND_POS_Y + (_line * 40);
        }
        else
        {
            posX = COMMAND_POS_X;
            posY = COMMAND_POS_Y_JAP + (_line * 40);
        }

        // Commander page 0: gray when the formation skill costs more than the current formation
        // points. A cursor past the page's end falls back to white.
        if (state == State.CommanderNormal && cursor_page == 0)
        {
            if (cursorLine < commander_list[0].Count)
            {
                if (f_skill_list[commander_list[0][cursorLine]].costPoint > BattleWork._current_form_point)
                {
                    color = GetStringColor(COLOR_TYPE.GRAY);
                }
                else
                {
                    color = GetStringColor(COLOR_TYPE.WHITE);
                }
            }
            else
            {
                color = GetStringColor(COLOR_TYPE.WHITE);
            }
        }
        else if (state == State.CommandNormal)
        {
            // Member command list: the cost is worked out here so the highlight color follows the
            // member's gauges.
            if (menuPage.IsBattleItems(command_list, cursor_page, cursor_line) == false)
            {
                int skillListIndex = command_list[cursor_page][cursor_line];
                point = int.Parse(c_skill_list[skillListIndex].costPoint);

                // A final strike takes bu.jp as its cost and quick time bu.wp; otherwise spells
                // outside a _reoneed_flag turn use use_jp_calc and every other skill use_wp_calc.
                if (menuPage.IsFinalStrike(command_list, cursor_page, cursor_line))
                {
                    point = bu.jp;
                }
                else if (menuPage.IsQuickTime(command_list, cursor_page, cursor_line))
                {
                    point = bu.wp;
                }
                else if (reoneed_flag == false && cursor_page == ((int)BattleWork.COMMAND_PAGE.SPELL))
                {
                    point = bu.use_jp_calc(skillListIndex);
                }
                else
                {
                    point = bu.use_wp_calc(skillListIndex);
                }
            }

            // Spell page outside a _reoneed_flag turn checks jp: berserk, a cost above jp, or
            // costPoint "255" with no jp left grays the name. Cost 8 against jp 5 is gray.
            if (reoneed_flag == false && cursor_page == ((int)BattleWork.COMMAND_PAGE.SPELL))
            {
                if (bu._berserker_flag
                    || (point != 0 && bu.jp < point)
                    || c_skill_list[command_list[cursor_page][cursor_line]].costPoint == "255" && bu.jp <= 0)
                {
                    color = GetStringColor(COLOR_TYPE.GRAY);
                }
                else
                {
                    color = GetStringColor(COLOR_TYPE.WHITE);
                }
            }
            else
            {
                // Other pages check wp; berserk grays every line except 0 outside the LEAVE page,
                // and "255" needs some wp left.
                if ((bu._berserker_flag && cursor_line != 0 && cursor_page != (int)BattleWork.COMMAND_PAGE.LEAVE)
                    || (point != 0 && bu.wp < point)
                    || c_skill_list[command_list[cursor_page][cursor_line]].costPoint == "255" && bu.wp <= 0)
                {
                    color = GetStringColor(COLOR_TYPE.GRAY);
                }
                else
                {
                    color = GetStringColor(COLOR_TYPE.WHITE);
                }
            }
        }
        else
        {
            // Formation, tactics and the other commander pages always flash white.
            color = GetStringColor(COLOR_TYPE.WHITE);
        }

        // Same position, shadow and scale as the list rows drawn beneath, so the flashing name
        // lands on top of the row's own text.
        int shadowX = 0;
        int shadowY = 3;
        float scale = 0.9f;

        if (scale > 1.0f) scale = 1.0f;

        GS.DrawStringMenu(_str, posX, posY, 0, color
            , GS.FontEffect.CURSOR
            , shadowX, shadowY, scale);
    }

    ////////////////////////////////////////////////
    // コマンドステートのリストの項目が薄くなったり、濃くなったりする
    ////////////////////////////////////////////////
    void StrFlashingUpdate()
    {
        // Moves brightness by 0.1 per call. When it passes above 1 or below 0 it is clamped and
        // the step reverses, so starting from 1.0 it takes about ten calls to reach the bottom and
        // as many to climb back.
        strColor += strColorAdd;

        if (strColor > 1.0f && strColorAdd > 0.0f)
        {
            strColor = 1.0f;
            strColorAdd = -0.1f;
        }
        if (strColor < 0.0f && strColorAdd < 0.0f)
        {
            strColor = 0.0f;
            strColorAdd = 0.1f;
        }
    }

    ////////////////////////////////////////////////
    // コマンドステートのリストのカラーから濃さを指定し Color の値を返す
    ////////////////////////////////////////////////
    Color GetStringColor(COLOR_TYPE _type)
    {
        // Starts from the current flash brightness; GRAY halves it, so strColor 0.8 gives (0.4,
        // 0.4, 0.4). Alpha is always 1.
        float[] color = new float[3]
        {
            strColor, // R
            strColor, // G
            strColor, // B
        };

        switch (_type)
        {
            case COLOR_TYPE.WHITE:
                color[0] *= 1.0f;
                color[1] *= 1.0f;
                color[2] *= 1.0f;
                break;
            case COLOR_TYPE.GRAY:
                color[0] /= 2.0f;
                color[1] /= 2.0f;
                color[2] /= 2.0f;
                break;
            default:
                break;
        }

        return new Color(color[0], color[1], color[2], 1.0f);
    }

    ////////////////////////////////////////////////
    // 戦術ポイントの数値をウィンドウに設定する
    ////////////////////////////////////////////////
    void SetTacticsPoint()
    {
        // Formation points current and max are written to the point window.
        int current_point = BattleWork._current_form_point;
        int max_point = BattleWork._max_form_point;

        artPointWindow.SetCommandPoint(current_point, max_point);
    }

    ////////////////////////////////////////////////
    // 最大メニューアイテム数に応じてメニューウィンドウのサイズを変更する
    ////////////////////////////////////////////////
    void SetWindowSize()
    {
        // Window height fits the list: 20 plus 40 per entry, so 4 entries give 180. Beyond six
        // entries it stays at 260, the six-row height.
        if (MENU_MAX < menuElement)
        {
            commandWindow.SetWindowSize(450, 260);
        }
        else
        {
            commandWindow.SetWindowSize(450, 20 + (menuElement * 40));
        }
    }

    ////////////////////////////////////////////////
    // ウィンドウ内の項目カーソルが最大だったときに下メニューれば、次の項目を見えるように少しカーソル項目位置をずらす
    ////////////////////////////////////////////////
    void PushDownButton()
    {
        // Scrolls one row per press, wrapping to the top after the last possible scroll, then
        // pulls the cursor back into view. With 8 entries, scroll 2 becomes 3, which exceeds 8 - 6
        // = 2, so it wraps to 0 and a cursor at 7 is now below the window.
        if (MENU_MAX < menuElement)
        {
            menuScroll++;

            if ((menuElement - MENU_MAX) < menuScroll)
            {
                menuScroll = 0;
            }
            // Cursor above the new window moves down to its top row.
            if (cursorLine < menuScroll)
            {
                cursorLine = menuScroll;
            }

            if ((menuScroll + MENU_MAX) <= cursorLine)
            {
                // The formation screen sends the cursor back to the top together with the window;
                // other screens put it on the last visible row, here 0 + 6 - 1 = 5.
                if (state == State.CommanderFormation)
                {
                    cursorLine = 0;
                    menuScroll = 0;
                }
                else
                {
                    cursorLine = menuScroll + MENU_MAX - 1;
                }
            }

            // Marks the cursor row as last touched, so the next tap on it confirms.
            prevTouchObjName = commandTouch[cursorLine - menuScroll];
        }
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] 全体表示
    /////////////////////////////////////////////////////////////////////////
    public void SetVisibleAllUI(bool b)
    {
        // Sets every widget's visibility to b and then runs each one's Draw or Update once in the
        // same call; the down and horizontal arrows follow b too.
        commandWindow.SetVisible(b);
        artPointWindow.SetVisible(b);
        resetWindow.SetVisible(b);

        charaNameWindow.SetVisible(b);
        escapeWindow.SetVisible(b);

        returnButton.SetVisible(b);
        resetButton.SetVisible(b);
        triangleButton.SetDownButton(b);
        triangleButton.SetHorizontalButton(b);

        // Battle buttons follow b without changing their button types.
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
        triangleButton.Draw();

        MenuManager.Instance.Update();

    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] 全ページをクリアする
    /////////////////////////////////////////////////////////////////////////
    void ClearAllPage()
    {
        // Empties all page lists before control leaves this menu, so the next turn starts from
        // rebuilt pages.
        commanderPageList.Clear();
        backpackPageList.Clear();
        formationPageList.Clear();
        tacticsPageList.Clear();
        commandPageList.Clear();
    }

    /////////////////////////////////////////////////////////////////////////
    /// [method] Setting point window
    /////////////////////////////////////////////////////////////////////////
    void SetPoint()
    {
        // Point window shows the gauge the current page spends: wp in a _reoneed_flag turn, jp on
        // the SPELL page otherwise, wp elsewhere. A member with jp 10 of 20 on the spell page
        // shows 10/20.
        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;
        int act = actCharaNum;
        int page = cursorPage;

        int cPoint = 0;
        int mPoint = 0;
        bool reone = member[act]._reoneed_flag;
        // Current and maximum use the same choice, so the pair always describes one gauge.
        cPoint = reone == true ? member[act].wp : (page == ((int)BattleWork.COMMAND_PAGE.SPELL)) ? member[act].jp : member[act].wp;
        mPoint = reone == true ? member[act].max_wp : (page == ((int)BattleWork.COMMAND_PAGE.SPELL)) ? member[act].max_jp : member[act].max_wp;

        artPointWindow.SetCommandPoint(cPoint, mPoint);
    }

    public BattleCommanderTactics GetCommanderTactics()
    {
        // Lets other battle code read the tactics decision.
        return battleCommanderTactics;
    }
    /////////////////////////////////////////////////////////////////////////
    /// コマンドコマンドを選択して「対象」についての処理
    /////////////////////////////////////////////////////////////////////////
    #region UI
    void StateCommandChoose()//コマンドコマンドを選択して「対象」についての処理(最終アクション確認)
    {
        // Target selection for the current member's decided command. Input may commit and switch
        // state, so the UI step checks state before changing visibility.
        CommandChooseInput();
        CommandChooseUI();
        CommandChooseDraw();
    }

    //Input
    void CommandChooseInput()
    {
        // Name of the touch button released this frame, or empty when there is none.
        string curTouchStr = InputManager.get_button_name_touch_up();
        switch (curTouchStr)
        {
            case "btn_return":
                CommandChooseReturn();
                break;

            default:
                // A tap counts only when CursorTouch2 maps it onto targetIdx and the name is a
                // registered target rect; the first tap on a target selects it and a tap on the
                // already selected one confirms.
                if (curTouchStr == string.Empty)
                {

                }
                else if (cmdCursor.CursorTouch2(ref targetIdx, charaTouch, curTouchStr, 0) == false)
                {

                }
                else if (menuTouch.IsTouch(curTouchStr, charaTouch) == false)
                {

                }
                else
                {
                    // targetIdx was already moved by CursorTouch2, so the name comparison alone
                    // decides between select and confirm.
                    if (curTouchStr == prevTouchObjName)
                        isDoubleTouch = true;

                    if (curTouchStr != prevTouchObjName)
                    {
                        curTouchObjName = curTouchStr;
                        prevTouchObjName = curTouchStr;
                        isDoubleTouch = false;

                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                    }

                    if (isDoubleTouch == true)
                    {
                        CommandChoosePushDecide();
                    }

                    // Cursor follows the tap even after a confirm that ended the screen.
                    cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                }
                break;
        }

        // Key input: 16 calls decide, 32 calls return, and other non-negative codes move the
        // target cursor within targetCursorCount using cursorStickId.
        int result = menuConfig.GetMenuInputRelatedToTouch(curTouchStr, returnButton, true);
        switch (result)
        {
            case 16:
                CommandChoosePushDecide();
                break;
            case 32:
                CommandChooseReturn();
                break;
            default:
                if (-1 < result)
                {
                    if (cmdCursor.CharaCursorInput(ref targetIdx, result, targetCursorCount, cursorStickId))
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

                        cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                        prevTouchObjName = charaTouch[targetIdx];
                    }
                }
                break;
        }

        // While still choosing, keep the cursor on targetIdx and mark it as last touched, so a
        // single tap on it confirms.
        if (state == State.CommandChoose)
        {
            cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
            prevTouchObjName = charaTouch[targetIdx];
        }
    }

    //UI
    void CommandChooseUI()
    {
        // Skipped once input has left the screen, so the next screen's visibility is not
        // overwritten.
        if (state != State.CommandChoose)
        {
            return;
        }

        //Cursor//
        cmdCursor.SetVisible(true, 1);

        //ReturnButton//
        returnButton.SetPos(BattleButtonReturn.POS_TYPE.DOWN);
        // Return sits in the lower position on target screens.
        returnButton.SetVisible(true);

        //SarahCommander//
        commandWindow.SetVisible(false);

        cmdDescWindow.SetVisible(false);
        cmdPageNameWindow.SetVisible(false);

        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetHorizontalButton(false);
        triangleButton.SetDownButton(false);

        formationWindow.SetVisible(false);

        //Reset//
        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);

        // Cursor 1 is shown on every target screen and hidden on list screens; cursor 0 is hidden
        // here.
        cmdCursor.SetVisible(false, 0);
    }

    //Draw
    void CommandChooseDraw()
    {
        // Draw runs every frame whatever the UI step decided; visibility set above decides what
        // appears.
        cmdCursor.Draw();
        commandWindow.Draw();

        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();
        returnButton.Update();
        artPointWindow.Draw();

        MenuManager.Instance.Update();
    }
    #endregion

    #region Action
    /// <summary>
    /// Commits the chosen target for actCharaNum and then either moves on to the next acting member
    /// or finishes input.
    /// </summary>
    void CommandChoosePushDecide()
    {
        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;
        int act = actCharaNum;

        int line = targetIdx;

        // Target rects are removed first so no tap can reach them while the next member spins.
        menuTouch.RemoveTouchCharacter(charaTouch);
        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
        isSpined = false;

        // Enemy targets are stored as index + 10 and party targets as the index itself; enemy slot
        // 2 becomes 12.
        if (cursorTargetType == CursorTargetType.Enemy)
            member[act]._selectTargetNum = line + 10;
        else
            member[act]._selectTargetNum = line;

        // Returns the member's shape with defence and spell forced to false, unlike
        // CommandNormalDecideNext, which passes isDefence and isSpell.
        battleEffect.ReturnShape(act, false, false, false);

        // Another member follows while actCount < GetActableEndNum() - 1. If that returns 3,
        // members at actCount 0 and 1 advance and the one at 2 finishes input.
        if (actCount < menuConfig.GetActableEndNum() -1)
        {
            actCharaNum = menuConfig.GetNextActCharaNum(actCharaNum);
            actCount++;

            // Pages, scroll and cursor are rebuilt for the next member before its spin, so
            // CommandNormal opens on that member's own list.
            commandPageList.Clear();
            commandPageList = menuPage.MakePageCommand(actCharaNum);

            menuScroll = 0;
            menuElement = 0;

            cursorPage = menuCursor.GetResetCommandCursorPage(commandPageList, actCharaNum);
            cursorLine = menuCursor.GetResetCommandCursorLine(commandPageList, actCharaNum, cursorPage);
            menuScroll = menuCursor.GetResetCommandMenuScroll(actCharaNum, commandPageList, cursorPage,cursorLine);
            
            //ターゲットの初期化//
            cursorTargetType = CursorTargetType.Default;

            // UI stays hidden while SpinChara waits for the next member's spin.
            SetVisibleAllUI(false);
            SetState(State.SpinChara);
        }
        else
        {
            // Last member: hand every decision to the battle and run the finish callback; Default
            // then keeps the UI hidden from the next frame on.
            cursorTargetType = CursorTargetType.Default;
            ClearAllPage();
            SetState(State.Default);
            ThrowAllCommands();
            commandEnd();

        }
    }

    void CommandChooseReturn()
    {
        // Does nothing while the return button is hidden, so a cancel key cannot back out then.
        if (returnButton.isVisible == false)
        {
            return;
        }

        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;

        BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
        // Unregisters the target rects through the command-removal call.
        menuTouch.RemoveTouchCommand(charaTouch);

        targetIdx = 0;
        targetCursorCount = 0;
        cursorTargetType = CursorTargetType.Default;

        // Drops the skill choice and restores the list position saved on the member when it
        // decided, so CommandNormal reopens on the same line.
        member[actCharaNum]._selectSkillId = -1;

        cursorLine = member[actCharaNum]._cursorLine;
        cursorPage = member[actCharaNum]._cursorPage;
        menuScroll = member[actCharaNum]._menuScroll;

        SetVisibleAllUI(false);
        SetState(State.CommandNormal);
        return;
    }
    #endregion









    /////////////////////////////////////////////////////////////////////////
    /// 行動不明を行使した時の処理
    /////////////////////////////////////////////////////////////////////////
    #region UI

    void StateCommandEscape()
    {
        // Shown when escape was chosen while BattleWork.can_escape_flag is clear; any menu key
        // pops back to the pushed state.
        CommandEscapeInput();
        CommandEscapeUI();
        CommandEscapeDraw();
    }

    //Input
    void CommandEscapeInput()
    {
        // GetMenuInput returns -1 when no key was pressed; any other value dismisses the window.
        int result = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);

        if (result > -1)
        {
            State prevState = prevStateStack.Pop();
            SetState(prevState);
        }
    }

    //UI
    void CommandEscapeUI()
    {
        // Only the escape window is shown; both cursors and the return button are hidden, so no
        // touch leads anywhere from here.
        escapeWindow.SetVisible(true);
        commandWindow.SetVisible(false);

        returnButton.SetPos(BattleButtonReturn.POS_TYPE.UP);
        returnButton.SetVisible(false);

        cmdDescWindow.SetVisible(false);
        cmdPageNameWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetDownButton(false);
        triangleButton.SetHorizontalButton(false);

        formationWindow.SetVisible(false);

        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);
        cmdCursor.SetVisible(false, 0);
        cmdCursor.SetVisible(false, 1);

    }

    //Draw
    void CommandEscapeDraw()
    {
        escapeWindow.Draw();
        cmdCursor.Draw();
        commandWindow.Draw();

        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();

        returnButton.Update();
        artPointWindow.Draw();

        MenuManager.Instance.Update();
    }
    #endregion











    /////////////////////////////////////////////////////////////////////////
    /// 情報取得を押した時の処理
    /////////////////////////////////////////////////////////////////////////
    #region UI
    void StateCommandInfo()//情報
    {
        // Battle info overlay opened from the member list; return pops the pushed state and reset
        // opens the reset prompt on top.
        CommandInfoInput();
        CommandInfoUI();
        CommandInfoDraw();
    }

    //Input
    void CommandInfoInput()
    {
        // Return and reset are reachable both by touch name and by key code below.
        string curTouchStr = InputManager.get_button_name_touch_up();

        switch (curTouchStr)
        {
            case "btn_return":
                CommandInfoPushReturn();
                break;
            case "btn_reset":
                CommandInfoPushReset();
                break;
            default:
                break;
        }

        // Key 32 calls return and 64 calls reset, the same handlers as the touch names.
        int result = menuConfig.GetMenuInputRelatedToTouch(curTouchStr, returnButton, true);
        switch (result)
        {
            case 32:
                CommandInfoPushReturn();
                break;

            case 64:
                CommandInfoPushReset();
                break;

            default:
                break;
        }
    }

    //UI
    void CommandInfoUI()
    {
        if (state != State.CommandInfo)
        {
            return;
        }

        // Info replaces the command list, so every list widget is hidden while reset and return
        // are shown.
        commandWindow.SetVisible(false);

        triangleButton.SetHorizontalButton(false);
        triangleButton.SetDownButton(false);

        cmdPageNameWindow.SetVisible(false);
        cmdDescWindow.SetVisible(false);

        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        formationWindow.SetVisible(false);

        resetWindow.SetVisible(false);


        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        //Reset Button
        resetButton.SetPos();
        resetButton.SetVisible(true);

        //Return Button
        returnButton.SetPos(BattleButtonReturn.POS_TYPE.DOWN);
        returnButton.SetVisible(true);
    }

    //Draw
    void CommandInfoDraw()
    {
        // Info content from menuInfo is drawn before the widgets.
        InfoStatusDraw();

        commandWindow.Draw();

        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();
        artPointWindow.Draw();

        resetButton.Update();
        returnButton.Update();

        MenuManager.Instance.Update();
    }
    #endregion

    #region Action
    void CommandInfoPushReturn()
    {
        BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);

        // This local shadows the field; the popped value is the screen that opened the info
        // overlay.
        State state = prevStateStack.Pop();

        // Info textures are dropped on leaving; CommandNormalPushInfo builds them again on the
        // next visit.
        menuInfo.Reset();

        menuConfig.SetResetGuideVisible(false);
        SetState(state);
    }
    
    /// <summary>
    /// Opens the reset prompt over the info screen with the cancel choice (index 1) highlighted and
    /// registered as last touched, so a tap on cancel takes effect at once.
    /// </summary>
    void CommandInfoPushReset()
    {
        menuConfig.SeSelect();

        resetCursorLine = 1;
        resetWindow.SetCursor(resetTouch, resetTouch[1]);
        resetWindow.AddTouchResetChoices(resetTouch);
        prevTouchResetName = resetTouch[1];
        menuConfig.SetResetGuideVisible(false);
        // Pushes CommandInfo so cancelling the prompt returns to the info screen.
        prevStateStack.Push(state);
        SetState(State.CommandReset);
    }
    #endregion











    #region General
    #region UI
    /// <summary>
    /// Command list for actCharaNum: input first, then the page text (which also sets menuElement
    /// and registers row rects), then sizes and visibility, then drawing.
    /// </summary>
    void StateCommandNormal()
    {
        CommandNormalInput();
        CommandNormalText();
        CommandNormalUI();
        CommandNormalDraw();
    }

    //Input
    void CommandNormalInput()
    {
        // Touch names are handled first, then key codes; both can act in the same frame.
        string curTouchStr = InputManager.get_button_name_touch_up();

        switch (curTouchStr)
        {
            // The left battle button opens info, as key code 64 does.
            case "btn_battle_left":
                CommandNormalPushInfo();
                break;

            case "btn_return":
                BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
                CommandNormalPushReturnButton();
                break;

            case "R_btn":
                BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                CommandNormalPushRightButton();
                break;

            case "L_btn":
                BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                CommandNormalPushLeftButton();
                break;

            case "D_btn":
                BattleWork.PlayEventSe(BattleWork.EventSe.Select); 
                // Down arrow scrolls the list one row; see PushDownButton.
                PushDownButton();
                break;

            default:
                if (curTouchStr == string.Empty)
                {

                }
                else if (cmdCursor.CursorTouch2(ref cursorLine, commandTouch, curTouchStr, menuScroll) == false)
                {

                }
                else if (menuTouch.IsTouch(curTouchStr, commandTouch) == false)
                {

                }
                else
                {
                    // A repeat tap on the same row confirms; a new row only moves the cursor and
                    // plays the select sound.
                    if (curTouchStr == prevTouchObjName)
                    {
                        isDoubleTouch = true;
                    }

                    if (curTouchStr != prevTouchObjName)
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                        curTouchObjName = curTouchStr;
                        prevTouchObjName = curTouchStr;
                        isDoubleTouch = false;
                    }

                    if (isDoubleTouch == true)
                    {
                        CommandNormalPushDecide();
                    }
                    // CursorTouch2 has already moved cursorLine to the tapped row, so scrolling is
                    // rechecked before the row index is taken.
                    SetMenuScroll();

                    int line = cursorLine - menuScroll;

                    cmdCursor.SetCursor(commandTouch, commandTouch[line]);
                }
                break;
        }

        // Key codes: 16 decide, 64 info, 32 return, 8 or 256 turn right, 4 or 512 turn left; other
        // non-negative codes move the cursor within menuElement entries.
        int result = menuConfig.GetMenuInputRelatedToTouch(curTouchStr, returnButton, true);
        switch (result)
        {
            case 16:
                CommandNormalPushDecide();
                break;

            case 64:
                CommandNormalPushInfo();
                break;

            case 32:
                BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
                CommandNormalPushReturnButton();
                break;

            case 256:
            case 8:
                BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                CommandNormalPushRightButton();
                break;

            case 512:
            case 4:
                BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                CommandNormalPushLeftButton();
                break;

            default:
                if (-1 < result)
                {
                    // Movement is bounded by menuElement, the entry count set when the page was
                    // last drawn.
                    if (cmdCursor.CursorInput(ref cursorLine, result, 1,menuElement))
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                        SetMenuScroll();
                        cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
                        prevTouchObjName = commandTouch[cursorLine - menuScroll];
                    }
                }
                break;
        }

        // While still on the list, the cursor row is marked as last touched so a single tap on it
        // confirms.
        if (state == State.CommandNormal)
        {
            cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
            prevTouchObjName = commandTouch[cursorLine - menuScroll];
        }
    }

    //UI
    void CommandNormalUI()
    {
        // Skipped once input has changed screens, so the new screen's visibility stays as set.
        if (state != State.CommandNormal)
        {
            return;
        }

        // Order matters: point window and scroll first, then window height and down arrow, which
        // read the menuElement set during text drawing.
        SetPoint();
        SetMenuScroll();
        SetWindowSize();
        SetDownButton();

        commandWindow.SetVisible(true);

        triangleButton.SetHorizontalButton(true);

        cmdPageNameWindow.SetVisible(true);
        cmdDescWindow.SetVisible(true);

        // Name window shows the acting member rather than the commander name.
        charaNameWindow.SetWindowCharaName(actCharaNum);
        charaNameWindow.SetVisible(true);
        artPointWindow.SetVisible(true);

        //Return Button//
        returnButton.SetPos(BattleButtonReturn.POS_TYPE.UP);
        returnButton.SetVisible(true);
        cmdCursor.commandCursor.SetVisible(true);

        // Only the left battle button, the one that opens info, is offered during member input.
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, true);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        formationWindow.SetVisible(false);
        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);
    }

    void CommandNormalText()
    {
        if (state != State.CommandNormal)
        {
            return;
        }
        // Page text runs only on the list itself, so no rows or rects are drawn on other screens.
        CommandPageDraw();
    }

    void CommandPageDraw()
    {
        // Material art and spell pages have their own drawers and LEAVE lists names only; any
        // other page is a weapon page whose weapon comes from get_weapon_item_id(page).
        switch (cursorPage)
        {
            case (int)BattleWork.COMMAND_PAGE.MATERIAL_ART:
                PageDrawCommandMaterialArt();
                break;

            case (int)BattleWork.COMMAND_PAGE.SPELL:
                PageDrawCommandSpell();
                break;

            case (int)BattleWork.COMMAND_PAGE.LEAVE:
                PageDrawCommandLeave();
                break;

            default:
                PageDrawCommandSkill();
                break;
        }
    }

    void PageDrawCommandSkill()
    {
        int page = cursorPage;
        int line = cursorLine;
        int language = GameCore.m_userProfile.language;
        int actNum = actCharaNum;

        int tPoint = 0;
        int end = 0;

        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;


        // Draws at most six rows starting at menuScroll; 9 entries with scroll 3 draw entries
        // 3..8.
        menuElement = commandPageList[page].Count;
        end = menuElement;
        if (MENU_MAX < menuElement)
        {
            end = MENU_MAX;
        }

        List<CommandSkillData> cList = BattleDataList.commandSkillDataList;
        List<WeaponNameMenuData> wList = BattleDataList.weaponNameMenuDataList;

        // Weapon of the page, used for IsKizugusuri rows and the page title.
        int weaponID = member[actNum]._weapon_manager.get_weapon_item_id(page);

        List<List<int>> cpList = commandPageList;

        // Registers one touch rect per drawn row; it is redone every frame the page is drawn.
        menuTouch.AddTouchCommand(commandTouch, end);
        for (int i = 0; i < end; i++)
        {
            int idx = menuScroll + i;
            int skillID = cpList[page][idx];

            int curSkillID = cpList[page][line];

            // Row cost: a final strike shows the member's wp and other skills use_wp_calc of the
            // skill id.
            if (menuPage.IsBattleItems(cpList, page, idx) == false)
            {
                if (menuPage.IsFinalStrike(cpList, page, idx))
                {
                    tPoint = member[actNum].wp;
                }
                else
                {
                    tPoint = member[actNum].use_wp_calc(cList[skillID].id);
                }
            }

            // Both language branches draw the same three columns and differ only in text fields
            // and the y baseline.
            if (language == Language.ENGLISH)
            {
                //色の判定とかね//
                if ((tPoint != 0 && member[actNum].wp < tPoint)
                    || cList[skillID].costPoint == "255" && member[actNum].wp <= 0
                    || (idx != 0 && member[actNum]._berserker_flag))
                {
                    // Gray when the cost exceeds wp, when costPoint is "255" and wp is gone, or on
                    // any row but 0 while berserk.
                    GS.DrawStringMenu(cList[skillID].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.gray
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }
                else if (menuPage.IsKizugusuri(cpList, page, idx))
                {
                    // Rows where IsKizugusuri holds show the weapon's name instead of the skill
                    // name.
                    GS.DrawStringMenu(wList[weaponID].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(cList[skillID].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }

                GS.DrawStringMenu(cList[skillID].costDescEng, COST_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);

                // Cost column shows the computed number, or the literal "-" drawn 20 units further
                // left.
                if (cList[skillID].costPoint != "-")
                {
                    GS.DrawStringMenu(tPoint.ToString(), POINT_POS_X, COST_POS_Y + 2 + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);
                }
                else
                {
                    GS.DrawStringMenu(cList[skillID].costPoint, POINT_POS_X - 20, COST_POS_Y + 2 + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);
                }

                // Assigned on every row but always from the cursor's line, so after the loop it
                // holds the highlighted entry's name.
                if (menuPage.IsKizugusuri(cpList, page, line))
                {
                    curTargetString = wList[weaponID].nameEng;
                }
                else
                {
                    curTargetString = cList[curSkillID].nameEng;
                }
            }
            else
            {
                //色の判定とかね//
                if ((tPoint != 0 && member[actNum].wp < tPoint)
                    || cList[skillID].costPoint == "255" && member[actNum].wp <= 0
                    || (idx != 0 && member[actNum]._berserker_flag))
                {
                    GS.DrawStringMenu(cList[skillID].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.gray
                            , GS.FontEffect.CURSOR
                            , 0, 3, 0.9f);
                }
                else if (menuPage.IsKizugusuri(cpList, page, idx))
                {
                    GS.DrawStringMenu(wList[weaponID].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                            , GS.FontEffect.CURSOR
                            , 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(cList[skillID].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                            , GS.FontEffect.CURSOR
                            , 0, 3, 0.9f);
                }
                GS.DrawStringMenu(cList[skillID].costDescJpn, COST_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
                if (cList[skillID].costPoint != "-")
                {
                    GS.DrawStringMenu(tPoint.ToString(), POINT_POS_X, JAP_POINT_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);
                }
                else
                {
                    GS.DrawStringMenu(cList[skillID].costPoint, POINT_POS_X - 20, JAP_POINT_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);
                }
                if (menuPage.IsKizugusuri(cpList, page, line))
                {
                    curTargetString = wList[weaponID].nameJpn;
                }
                else
                {
                    curTargetString = cList[curSkillID].nameJpn;
                }
            }

        }

        // Swaps the weapon id for one member and two weapon ids. This runs after the rows are
        // drawn, so only the page-name window sees the replacement id.
        if (member[actNum]._player_or_enemy_id == BattleDefine.PARTY_MOKUMOKU_FIELD_NUM)
        {
            if (weaponID == WeaponManager.LIST_LEONA_WEAPON_BAG || weaponID == WeaponManager.LIST_LEONA_WEAPON_TEST)
            {
                weaponID = WeaponManager.LIST_LEONA_WEAPON_ZERO;
                //特殊処理です＠リオナは殺し合い中武器もっているので0にしています

            }
        }

        // Flashing highlight, then page title and description for the entry under the cursor.
        DrawColorString(curTargetString, cursorLine);
        cmdPageNameWindow.SetEquipNameText(weaponID);

        cmdDescWindow.SetDescText(cpList[page][cursorLine]);
    }


    void PageDrawCommandMaterialArt()
    {

        int page = cursorPage;
        int line = cursorLine;
        int language = GameCore.m_userProfile.language;
        int actNum = actCharaNum;

        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;


        int end = 0;

        // Same six-row window as the weapon pages.
        menuElement = commandPageList[page].Count;
        end = menuElement;
        if (MENU_MAX < menuElement)
        {
            end = MENU_MAX;
        }

        List<CommandSkillData> cList = BattleDataList.commandSkillDataList;

        List<List<int>> cpList = commandPageList;

        // Entry under the cursor, used for the highlight name.
        int skill = cpList[page][line];

        menuTouch.AddTouchCommand(commandTouch, end);

        for (int i = 0; i < end; i++)
        {
            int idx = menuScroll + i;

            // costPoint is parsed first and then replaced by the member's calculated cost below.
            int skillid = cpList[page][idx];
            int pointid = int.Parse(cList[skillid].costPoint);

            //ビューネイでおｋな処理ならビューネイカウント//
            if (BattleWork.byuunei_btl_at_sky_flag)
            {
                // With byuunei_btl_at_sky_flag set and actCharaNum 1, entries 1..3 take
                // use_jp_calc; every other case uses use_wp_calc.
                if (actCharaNum == 1)
                {
                    if (0 < idx && idx < 4)
                    {
                        pointid = member[actNum].use_jp_calc(cList[skillid].id);
                    }
                    else
                    {
                        pointid = member[actNum].use_wp_calc(cList[skillid].id);
                    }
                }
                else
                {
                    pointid = member[actNum].use_wp_calc(cList[skillid].id);
                }
            }
            else
            {
                pointid = member[actNum].use_wp_calc(cList[skillid].id);
            }

            if (language == Language.ENGLISH)
            {
                //コスト色の変更はここでやってね//
                if ((member[actNum].wp < pointid) || (idx != 0 && member[actNum]._berserker_flag))
                {
                    // For PARTY_MUPA_NUM the first material-art row shows a fixed menu text
                    // instead of the skill name, grayed under the same conditions.
                    if (member[actNum]._player_or_enemy_id == BattleDefine.PARTY_MUPA_NUM && page == ((int)BattleWork.COMMAND_PAGE.MATERIAL_ART) && idx == 0)
                    {
                        string str = MenuListText.GetText(StringDefine.MENU_LIST_MISC, StringDefine.MENULIST_INDEX_99, GameCore.m_userProfile.language);
                        GS.DrawStringMenu(str, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                    }
                    else
                    {
                        GS.DrawStringMenu(cList[skillid].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.gray
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                    }
                }
                else if (member[actNum]._player_or_enemy_id == BattleDefine.PARTY_MUPA_NUM && page == ((int)BattleWork.COMMAND_PAGE.MATERIAL_ART) && idx == 0)
                {
                    string str = MenuListText.GetText(StringDefine.MENU_LIST_MISC, StringDefine.MENULIST_INDEX_99, GameCore.m_userProfile.language);
                    GS.DrawStringMenu(str, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(cList[skillid].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }

                GS.DrawStringMenu(cList[skillid].costDescEng, COST_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
                // The cost number here is always the calculated value.
                GS.DrawStringMenu(pointid.ToString(), POINT_POS_X, COST_POS_Y + 2 + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);

                //ターゲットネーム決定処理//
                if (member[actNum]._player_or_enemy_id == BattleDefine.PARTY_MUPA_NUM && page == ((int)BattleWork.COMMAND_PAGE.MATERIAL_ART) && cursorLine == 0)
                {
                    // Highlight name follows the same substitution when the cursor is on row 0.
                    string str = MenuListText.GetText(StringDefine.MENU_LIST_MISC, StringDefine.MENULIST_INDEX_99, GameCore.m_userProfile.language);

                    curTargetString = str;
                }
                else
                {
                    curTargetString = cList[skill].nameEng;
                }

            }
            else
            {
                //コスト色の変更はここでやってね//
                if ((member[actNum].wp < pointid) || (idx != 0 && member[actNum]._berserker_flag))
                {
                    if (member[actNum]._player_or_enemy_id == BattleDefine.PARTY_MUPA_NUM && page == ((int)BattleWork.COMMAND_PAGE.MATERIAL_ART) && idx == 0)
                    {
                        string str = MenuListText.GetText(StringDefine.MENU_LIST_MISC, StringDefine.MENULIST_INDEX_99, GameCore.m_userProfile.language);
                        GS.DrawStringMenu(str, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                    }
                    else
                    {
                        GS.DrawStringMenu(cList[skillid].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.gray
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                    }
                }
                else if (member[actNum]._player_or_enemy_id == BattleDefine.PARTY_MUPA_NUM && page == ((int)BattleWork.COMMAND_PAGE.MATERIAL_ART) && idx == 0)
                {
                    string str = MenuListText.GetText(StringDefine.MENU_LIST_MISC, StringDefine.MENULIST_INDEX_99, GameCore.m_userProfile.language);
                    GS.DrawStringMenu(str, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(cList[skillid].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }

                GS.DrawStringMenu(cList[skillid].costDescJpn, COST_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
                GS.DrawStringMenu(pointid.ToString(), POINT_POS_X, JAP_POINT_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);

                //ターゲットネーム決定処理//
                if (member[actNum]._player_or_enemy_id == BattleDefine.PARTY_MUPA_NUM && page == ((int)BattleWork.COMMAND_PAGE.MATERIAL_ART) && cursorLine == 0)
                {
                    string str = MenuListText.GetText(StringDefine.MENU_LIST_MISC, StringDefine.MENULIST_INDEX_99, GameCore.m_userProfile.language);

                    curTargetString = str;
                }
                else
                {
                    curTargetString = cList[skill].nameJpn;
                }
            }
        }

        // Page title uses the fixed material-art name id rather than a weapon.
        DrawColorString(curTargetString, cursorLine);
        cmdPageNameWindow.SetEquipNameText(WeaponManager.LIST_MATERIAL_ART_NAME);
        cmdDescWindow.SetDescText(cpList[page][cursorLine]);
    }

    void PageDrawCommandSpell()
    {
        int page = cursorPage;
        int line = cursorLine;
        int language = GameCore.m_userProfile.language;
        int actNum = actCharaNum;

        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;

        int end = 0;

        menuElement = commandPageList[page].Count;
        end = menuElement;
        if (MENU_MAX < menuElement)
        {
            end = MENU_MAX;
        }

        List<CommandSkillData> cList = BattleDataList.commandSkillDataList;

        List<List<int>> cpList = commandPageList;
        int skill = cpList[page][line];

        //再行動なのかどうか//
        bool reone = member[actNum]._reoneed_flag;
        // Row rects registered before drawing, as on the other pages.
        menuTouch.AddTouchCommand(commandTouch, end);
        for (int i = 0; i < end; i++)
        {
            int idx = menuScroll + i;
            // Cost: costPoint "255" means all current jp, a _reoneed_flag turn uses use_wp_calc,
            // otherwise use_jp_calc. With jp 12 a "255" spell shows 12.
            int skillcost = int.Parse(cList[cpList[page][idx]].costPoint);
            skillcost = skillcost == 255 ? member[actNum].jp : reone == true ? member[actNum].use_wp_calc(cList[cpList[page][idx]].id) : member[actNum].use_jp_calc(cList[cpList[page][idx]].id);

            if (language == Language.ENGLISH)
            {
                // Berserk grays every spell; otherwise a row is gray when the paid gauge is short,
                // or when a "255" spell meets empty jp.
                if (member[actNum]._berserker_flag)
                {
                    GS.DrawStringMenu(cList[cpList[page][idx]].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.gray
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }
                else if ((reone == true && member[actNum].wp < skillcost)
                    || (reone == false && (member[actNum].jp < skillcost || cList[cpList[page][idx]].costPoint == "255" && member[actNum].jp <= 0)))
                {
                    GS.DrawStringMenu(cList[cpList[page][idx]].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.gray
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(cList[cpList[page][idx]].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }

                GS.DrawStringMenu(cList[cpList[page][idx]].costDescEng, COST_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
                GS.DrawStringMenu(skillcost.ToString(), POINT_POS_X, COST_POS_Y + 2 + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);
                curTargetString = cList[skill].nameEng;
            }
            else
            {
                if (member[actNum]._berserker_flag)
                {
                    GS.DrawStringMenu(cList[cpList[page][idx]].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.gray
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }
                else if ((reone == true && member[actNum].wp < skillcost)
                    || (reone == false && (member[actNum].jp < skillcost || cList[cpList[page][idx]].costPoint == "255" && member[actNum].jp <= 0)))
                {
                    GS.DrawStringMenu(cList[cpList[page][idx]].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.gray
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(cList[cpList[page][idx]].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }


                GS.DrawStringMenu(cList[cpList[page][idx]].costDescJpn, COST_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
                GS.DrawStringMenu(skillcost.ToString(), POINT_POS_X, JAP_POINT_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);
                curTargetString = cList[skill].nameJpn;
            }
        }

        DrawColorString(curTargetString, cursorLine);
        // Page title uses the fixed spell name id.
        cmdPageNameWindow.SetEquipNameText(WeaponManager.LIST_SPELL_NAME);

        cmdDescWindow.SetDescText(cpList[page][cursorLine]);
    }

    void PageDrawCommandLeave()
    {
        int page = cursorPage;
        int language = GameCore.m_userProfile.language;

        int end = 0;

        // LEAVE page draws names only, with no cost columns and never gray.
        menuElement = commandPageList[page].Count;
        end = menuElement;
        if (MENU_MAX < menuElement)
        {
            end = MENU_MAX;
        }

        List<CommandSkillData> cList = BattleDataList.commandSkillDataList;
        List<List<int>> cpList = commandPageList;

        menuTouch.AddTouchCommand(commandTouch, end);
        for (int i = 0; i < end; i++)
        {
            int idx = menuScroll + i;
            int skill = cpList[page][idx];

            if (language == Language.ENGLISH)
            {
                GS.DrawStringMenu(cList[skill].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);

                // Highlight name is taken from the cursor's line on every row.
                curTargetString = cList[cpList[page][cursorLine]].nameEng;
            }
            else
            {
                GS.DrawStringMenu(cList[skill].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);

                curTargetString = cList[cpList[page][cursorLine]].nameJpn;
            }
        }

        DrawColorString(curTargetString, cursorLine);
        cmdPageNameWindow.SetEquipNameText(256);

        // Description follows the id under the cursor.
        cmdDescWindow.SetDescText(cpList[page][cursorLine]);
    }

    void CommandNormalDraw()
    {

        // Draw runs every frame; visibility set in CommandNormalUI decides what appears.
        commandWindow.Draw();

        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();
        artPointWindow.Draw();
        returnButton.Update();
        cmdCursor.commandCursor.Draw();

        MenuManager.Instance.Update();
    }
    #endregion

    #region Action
    /// <summary>
    /// Turns the command page left. PushLeftButton updates cursorPage, cursorLine and menuScroll
    /// through ref, and row rects are registered again when the new page is drawn.
    /// </summary>
    void CommandNormalPushLeftButton()
    {
        menuTouch.RemoveTouchCommand(commandTouch);

        int page = cursorPage;
        int line = cursorLine;

        List<List<int>> list = commandPageList;

        menuPage.PushLeftButton
            (
            ref cursorPage,
            ref cursorLine,
            ref menuScroll,
            list,
            BattleMenu.BattleMenuPage.Mode.COMMAND
            );
    }
    /// <summary>
    /// Mirror of the left turn through PushRightButton.
    /// </summary>
    void CommandNormalPushRightButton()
    {
        menuTouch.RemoveTouchCommand(commandTouch);

        int page = cursorPage;
        int line = cursorLine;

        List<List<int>> list = commandPageList;

        menuPage.PushRightButton
            (
            ref cursorPage,
            ref cursorLine,
            ref menuScroll,
            list,
            BattleMenu.BattleMenuPage.Mode.COMMAND
            );
    }

    /// <summary>
    /// Backs out of the current member: to the previous member if one was already entered,
    /// otherwise back to the commander phase.
    /// </summary>
    void CommandNormalPushReturnButton()
    {
        if (returnButton.isVisible == false)
        {
            return;
        }

        PartyWork pw = GameCore.m_partyWork;
        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;

        // Captured before actCharaNum changes, so ReturnShape below restores the member being
        // left.
        int act = actCharaNum;

        menuTouch.RemoveTouchCommand(commandTouch);

        // Flags are cleared before ReturnShape, so it always receives false for defence and spell
        // here.
        isSpined = false;
        isDefence = false;
        isSpell = false;

        SetVisibleAllUI(false);

        // actCount above 0 means an earlier member's decision exists to reopen.
        if (actCount != 0)
        {
            actCharaNum = menuConfig.GetReturnActCharaNum(actCharaNum);

            actCount--;

            targetIdx = 0;
            targetCursorCount = 0;
            cursorTargetType = CursorTargetType.Default;

            // Clears the previous member's decision and reopens its list at the line it decided
            // from.
            member[actCharaNum]._selectSkillId = -1;
            member[actCharaNum]._selectTargetNum = -1;

            cursorLine = member[actCharaNum]._cursorLine;
            cursorPage = member[actCharaNum]._cursorPage;
            menuScroll = member[actCharaNum]._menuScroll;

            battleEffect.ReturnShape(act, true, isDefence, isSpell);

            commandPageList.Clear();
            commandPageList = menuPage.MakePageCommand(actCharaNum);

            // SpinChara plays the spin for the restored member before its list returns; isSpined
            // is already false from above.
            SetState(State.SpinChara);
        }
        else
        {
            // First member: clear its choice, restore the commander cursor saved in PartyWork and
            // empty battleCommander, so the commander decision starts over.
            member[actCharaNum]._selectSkillId = -1;
            member[actCharaNum]._selectTargetNum = -1;

            cursorLine = pw._commander_cursor_line;
            cursorPage = pw._commander_cursor_page;
            menuScroll = pw._commander_cursor_scroll;

            battleCommander._type = BattleCommander.CommandType.NONE;
            battleCommander._number = -1;
            battleCommander._you = -1;

            battleEffect.ReturnShape(act, true, isDefence, isSpell);

            // Cancels the formation skill set up in the commander phase and resets unit shapes
            // before the commander pages are rebuilt.
            BattleWork.ActFormSkill.Clear();
            GameCore.m_battle.canseled_form_skill();
            ResetShape();

            // Both page lists are cleared before MakeCommanderPage appends.
            commandPageList.Clear();
            commanderPageList.Clear();
            MakeCommanderPage();

            SetState(State.CommanderNormal);
        }
    }

    /// <summary>
    /// Validates and records the highlighted command for actCharaNum, then passes its target style
    /// to CommandNormalDecideNext. Unaffordable or blocked entries buzz and stay on the list.
    /// </summary>
    void CommandNormalPushDecide()
    {
        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;
        int act = actCharaNum;

        List<CommandSkillData> sList = BattleDataList.commandSkillDataList;
        List<List<int>> cList = commandPageList;

        int page = cursorPage;
        int line = cursorLine;

        int skill = 0;
        int stickId = 0;
        int skillListIndex = cList[page][line];

        bool reone = member[act]._reoneed_flag;

        // UI is hidden up front; after a buzzer return the state is still CommandNormal, so
        // CommandNormalUI later in the same frame shows it again.
        SetVisibleAllUI(false);

        if (page == (int)BattleWork.COMMAND_PAGE.LEAVE && line == 1)//逃げる(離脱)
        {
            if (BattleWork.can_escape_flag == false)
            {
                //コマンドでの行動不能時の処理が入る//
                BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                // Forbidden escape opens the escape window; its key press pops back to
                // CommandNormal.
                prevStateStack.Push(state);
                SetState(State.CommandEscape);
                return;
            }

            BattleWork.PlayEventSe(BattleWork.EventSe.Select);

            // Choice and list position are saved on the member so a later return can reopen it.
            member[act]._selectSkillId = skillListIndex;
            member[act]._cursorLine = line;
            member[act]._cursorPage = page;
            member[act]._menuScroll = menuScroll;
            member[act]._cursor_def_page = -1;
            cursorTargetType = CursorTargetType.Default;


            ClearAllPage();
            SetState(State.Default);
            ThrowAllCommands();
            commandEnd();
            return;
        }

        //戦略の起動処理//
        if (menuPage.IsBattleItems(cList, page, line) == false)//アイテムで何もできない状況じゃない場合だけ処理する
        {
            // Cost for the checks below: a final strike needs the member's wp, quick time its jp,
            // spells outside a _reoneed_flag turn use_jp_calc and everything else use_wp_calc;
            // battle items leave it 0.
            if (menuPage.IsFinalStrike(cList, page, line))
            {
                skill = member[act].wp;
            }
            else if (menuPage.IsQuickTime(cList, page, line))
            {
                skill = member[act].jp;
            }
            else
            {
                skill = int.Parse(sList[skillListIndex].costPoint);
                if (reone == false && page == (int)BattleWork.COMMAND_PAGE.SPELL)
                {
                    skill = member[act].use_jp_calc(sList[skillListIndex].id);
                }
                else
                {
                    skill = member[act].use_wp_calc(sList[skillListIndex].id);
                }
            }
        }

        //カーソルの場所で行動不能なら「ぶぶー」//
        if (page == (int)BattleWork.COMMAND_PAGE.SPELL)//スペル
        {
            // Spell page buzzes when berserk, for quick time with no jp, or when the paid gauge is
            // below the cost, e.g. jp 5 against cost 7.
            if (member[act]._berserker_flag)
            {
                BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                return;
            }

            if (menuPage.IsQuickTime(cList, page, line) && member[act].jp <= 0)
            {
                BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                return;
            }

            if ((reone == true && member[act].wp < skill) || (reone == false && member[act].jp < skill))
            {
                BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                return;
            }
        }
        else
        {
            if (line != 0 //奥義本体をのぞくすべてのスキル //
                && member[act]._berserker_flag)
            {
                BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                return;
            }
            if (menuPage.IsFinalStrike(cList, page, line) && member[act].wp <= 0)
            {
                BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                return;
            }
            if (member[act].wp < skill)
            {
                BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                return;
            }
        }

        // Both flags are kept for ReturnShape when this member's turn ends.
        isSpell = (page == (int)BattleWork.COMMAND_PAGE.SPELL) ? true : false;

        if (page == (int)BattleWork.COMMAND_PAGE.LEAVE &&
            line == 0)
        {
            isDefence = true;
        }
        else
        {
            isDefence = false;
        }

        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

        // The member keeps its choice and list position; _cursor_def_page is set to -1 on every
        // decision.
        member[act]._selectSkillId = skillListIndex;
        member[act]._cursorLine = line;
        member[act]._cursorPage = page;
        member[act]._menuScroll = menuScroll;
        member[act]._cursor_def_page = -1;

        // Target style of the chosen skill picks the next screen in CommandNormalDecideNext.
        stickId = menuCursor.GetCommandCursorStick(skillListIndex);
        CommandNormalDecideNext(stickId);
    }

    void CommandNormalDecideNext(int stickId)
    {
        //攻撃スタイル//
        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;
        int act = actCharaNum;

        BattleLogic.BattleUnit me = member[act];

        // Row rects go away before a target screen registers its own.
        menuTouch.RemoveTouchCommand(commandTouch);

        // Stored for CharaCursorInput on the target screen.
        cursorStickId = stickId;
        switch (stickId)
        {
            // Style 0: front enemies (FwdMonster with the front reset cursor). Style 1 differs
            // only in AllMonster and the other reset cursor.
            case 0:
                // Under KONRAN no target is picked; CheckNextCommand advances as if the command
                // needed none.
                if (me.check_condition_bst_4() == BattleLogic.kind_id_bad_status_4.KONRAN)//混乱のターゲットは行動直前で変わる説がある
                {
                    CheckNextCommand();
                }
                else
                {
                    menuTouch.AddTouchMonster(ref targetCursorCount, stickId, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.FwdMonster);
                    cursorTargetType = CursorTargetType.Enemy;
                    targetIdx = menuCursor.GetResetTargetCursor(0, true);
                    SetState(State.CommandChoose);
                }
                break;
            case 1:
                if (me.check_condition_bst_4() == BattleLogic.kind_id_bad_status_4.KONRAN)//混乱のターゲットは行動直前で変わる説がある
                {
                    CheckNextCommand();
                }
                else
                {
                    menuTouch.AddTouchMonster(ref targetCursorCount, stickId, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.AllMonster);
                    cursorTargetType = CursorTargetType.Enemy;
                    targetIdx = menuCursor.GetResetTargetCursor(0, false);
                    SetState(State.CommandChoose);
                }
                break;
            // Style 3 targets the party and starts on the acting member itself.
            case 3://特殊な回復処理//
                if (me.check_condition_bst_4() == BattleLogic.kind_id_bad_status_4.KONRAN)//混乱のターゲットは行動直前で変わる説がある
                {
                    CheckNextCommand();
                }
                else
                {
                    menuTouch.AddTouchParty(ref targetCursorCount, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.None);
                    cursorTargetType = CursorTargetType.Player;
                    targetIdx = actCharaNum;
                    SetState(State.CommandChoose);
                }
                break;
            // Style 7 uses the Not_Leonid touch set and cursor type, starting where
            // GetResetKyuuketuCursor puts it.
            case 7://特殊な回復処理//
                if (me.check_condition_bst_4() == BattleLogic.kind_id_bad_status_4.KONRAN)//混乱のターゲットは行動直前で変わる説がある
                {
                    CheckNextCommand();
                }
                else
                {
                    menuTouch.AddTouchPartyNotLeonid(ref targetCursorCount, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.None);
                    cursorTargetType = CursorTargetType.Not_Leonid;
                    targetIdx = menuCursor.GetResetKyuuketuCursor();
                    SetState(State.CommandChoose);
                }
                break;
            // Any other style needs no target: store the current targetIdx (plus 10 for enemies)
            // and advance or finish as CommandChoosePushDecide does, but passing the real defence
            // and spell flags.
            default:
                menuTouch.RemoveTouchCommand(commandTouch);
                menuTouch.RemoveTouchCharacter(charaTouch);

                // Same member-count test as in CommandChoosePushDecide.
                if (actCount < menuConfig.GetActableEndNum() - 1)//行動完了しているのキャラではないか
                {
                    member[act]._selectTargetNum
                        = (cursorTargetType == CursorTargetType.Enemy)
                        ? (targetIdx + 10) : (targetIdx);

                    battleEffect.ReturnShape(act, false, isDefence, isSpell);

                    actCharaNum = menuConfig.GetNextActCharaNum(actCharaNum);
                    actCount++;

                    commandPageList.Clear();
                    commandPageList = menuPage.MakePageCommand(actCharaNum);

                    cursorPage = menuCursor.GetResetCommandCursorPage(commandPageList, actCharaNum);
                    cursorLine = menuCursor.GetResetCommandCursorLine(commandPageList, actCharaNum, cursorPage);
                    menuScroll = menuCursor.GetResetCommandMenuScroll(actCharaNum, commandPageList, cursorPage, cursorLine);

                    isSpined = false;

                    //ターゲットの初期化//
                    cursorTargetType = CursorTargetType.Default;

                    SetState(State.SpinChara);

                }
                else
                {
                    // Last member: shape restored, then all decisions handed over and the callback
                    // run before Default.
                    battleEffect.ReturnShape(act, false, isDefence, isSpell);
                    isSpined = false;

                    ClearAllPage();
                    ThrowAllCommands();
                    commandEnd();
                    SetState(State.Default);
                }
                break;
        }
    }

    //混乱状態//
    void CheckNextCommand()
    {
        // Same advance-or-finish step as the no-target case, leaving _selectTargetNum as it was.
        if (actCount < menuConfig.GetActableEndNum() - 1)//行動完了しているのキャラではないか
        {
            battleEffect.ReturnShape(actCharaNum, false, isDefence, isSpell);

            // Next member's pages and cursor are built before its spin.
            actCharaNum = menuConfig.GetNextActCharaNum(actCharaNum);
            actCount++;

            commandPageList.Clear();
            commandPageList = menuPage.MakePageCommand(actCharaNum);

            cursorPage = menuCursor.GetResetCommandCursorPage(commandPageList, actCharaNum);
            cursorLine = menuCursor.GetResetCommandCursorLine(commandPageList, actCharaNum, cursorPage);
            menuScroll = menuCursor.GetResetCommandMenuScroll(actCharaNum, commandPageList, cursorPage, cursorLine);

            isSpined = false;

            //ターゲットの初期化//
            cursorTargetType = CursorTargetType.Default;

            SetState(State.SpinChara);
        }
        else
        {
            // The finishing path matches CommandNormalDecideNext's last-member branch.
            battleEffect.ReturnShape(actCharaNum, false, isDefence, isSpell);
            isSpined = false;

            ClearAllPage();
            ThrowAllCommands();
            commandEnd();
            SetState(State.Default);
        }
    }

    /// <summary>
    /// Builds a Command for each live member not joined in a formation skill and appends it to
    /// BattleWork.selected_command. Slots for skipped members stay null in orderArray and are not
    /// appended.
    /// </summary>
    void ThrowAllCommands()
    {
        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;

        Command[] orderArray = new Command[memberMax];

        for (int i = 0; i < orderArray.Length; i++)
        {
            // Dead members contribute nothing.
            if (BattleWork.is_player_live[i] == false)
            {
                continue;
            }

            #region フォーメーションスキルを使っていたら行動を取らないように
            // Members taking part in a formation skill get no separate command.
            if (member[i]._join_form_skill_flag)
            {
                continue;
            }
            #endregion

            int skillId = member[i]._selectSkillId;

            // For skill ids 0..255 whose player table sets _all_flag, the target is cleared to -1,
            // except for the four listed ids, which keep their chosen target.
            if (PrivaRia.Math.is_in(skillId, 0, 255) && DataTable.skill_player_table[skillId]._all_flag &&
               (skillId != 13) &&
               (skillId != 14) &&
               (skillId != 62) &&
               (skillId != 185))
            {
                member[i]._selectTargetNum = -1;
            }

            // Command carries the member index, target, skill and the list position it was chosen
            // from.
            orderArray[i] = new Command(i, member[i]._selectTargetNum, member[i]._selectSkillId, member[i]._cursorLine, member[i]._cursorPage);

            BattleWork.selected_command.Add(orderArray[i]);
        }

        // Commander and tactics decisions go along with the member commands.
        GameCore.m_battle.battle_commander.Add(battleCommander);
        GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);

        // Target state is cleared so the next turn's screens start fresh.
        cursorTargetType = CursorTargetType.Default;
        targetIdx = 0;
    }


    /// <summary>
    /// Builds the info textures before entering the overlay and pushes CommandNormal so return
    /// comes back here.
    /// </summary>
    void CommandNormalPushInfo()
    {
        menuInfo.InfoTextureCreate();

        menuConfig.SetResetGuideVisible(true);

        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

        prevStateStack.Push(state);
        SetState(State.CommandInfo);
    }
    /// <summary>
    /// Puts each member's effect shape back to 6, leaving stoned members and shapes 26 and 27 as
    /// they are.
    /// </summary>
    void ResetShape()
    {
        BattleEffect ef = GameCore.m_battle._effect;
        BattleLogic.BattleUnit[] member = GameCore.m_battle._unit_players;

        for (int i = 0; i < member.Length; i++)
        {
            if (member[i]._stone_flag)
            {
                continue;
            }

            int shape = ef.m_shape[i];
            if (shape == 26)
            {
                continue;
            }
            if (shape == 27)
            {
                continue;
            }

            ef.m_shape[i] = 6;
        }
    }
    #endregion
    #endregion








    /////////////////////////////////////////////////////////////////////////
    /// リセット時の処理
    /////////////////////////////////////////////////////////////////////////

    #region UI
    void StateCommandReset()
    {
        // Reset prompt over the member-phase info screen; the UI step also draws.
        StateCommandResetInput();
        StateCommandResetUI();
    }

    //Input
    void StateCommandResetInput()
    {
        string curTouchStr = InputManager.get_button_name_touch_up();

        // A tap first moves resetCursorLine if it hits a choice; a second tap on the same name
        // confirms whatever line is selected.
        if (curTouchStr != string.Empty)
        {
            if (resetWindow.CursorTouch(ref resetCursorLine, resetTouch, curTouchStr) == true)
            {
                resetWindow.SetCursor(resetTouch, resetTouch[resetCursorLine]);
            }

            if (curTouchStr == prevTouchResetName)
            {
                isDoubleTouch = true;
            }

            if (curTouchStr != prevTouchResetName)
            {
                BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                curTouchResetName = curTouchStr;
                prevTouchResetName = curTouchStr;
                isDoubleTouch = false;
            }

            if (isDoubleTouch == true)
            {
                StateCommandResetPushDicide();
            }
        }

        // The reset-mode input check gets allowMenu true only on Android.
        bool allowMenu = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            allowMenu = true;
        }

        // 16 confirms, 32 cancels back to the pushed state, and other non-negative codes move
        // between the two choices.
        int result = menuConfig.GetMenuInputRelatedToTouchWithResetMode(curTouchStr, allowMenu);

        switch (result)
        {
            case 16:
                StateCommandResetPushDicide();
                break;
            case 32:
                menuConfig.SeCancel();
                resetWindow.RemoveTouchResetChoices(resetTouch);
                State prevState = prevStateStack.Pop();
                SetState(prevState);
                break;
            default:
                if (-1 < result)
                {
                    if (resetWindow.CursorInput(ref resetCursorLine, result, resetTouch.Length))
                    {
                        resetWindow.SetCursor(resetTouch, resetTouch[resetCursorLine]);
                        prevTouchObjName = resetTouch[resetCursorLine];
                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                    }
                }
                break;
        }
    }

    //UI
    void StateCommandResetUI()
    {
        // IsDrawingSettingAtReset decides from the state whether the prompt is set up and drawn
        // this frame.
        if (menuConfig.IsDrawingSettingAtReset<State>(state) == false)
        {
            return;
        }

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

        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        // Only the reset window stays visible over the hidden list widgets.
        resetWindow.SetVisible(true);

        StateCommandResetDraw();
    }

    //Draw
    void StateCommandResetDraw()
    {
        commandWindow.Draw();
        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();
        charaNameWindow.Draw();
        artPointWindow.Draw();

        resetButton.Update();
        returnButton.Update();

        resetWindow.Draw();

        MenuManager.Instance.Update();
    }
    #endregion

    #region Action
    void StateCommandResetPushDicide()
    {
        if (resetCursorLine == 0)
        {
            menuConfig.SeKettei();

            SetState(State.CommandResetWait);
            // Reset rects are removed so the choices cannot be tapped during the fade.
            menuTouch.RemoveTouchCommand(resetTouch);

            GS.FadeOut(20);
        }
        else
        {
            menuConfig.SeCancel();
            resetWindow.RemoveTouchResetChoices(resetTouch);

            State prevState = prevStateStack.Pop();
            SetState(prevState);
        }
    }
    #endregion

    /// <summary>
    /// Resets the game only once the fade has finished and the SE named by GetSeFileName(5) has
    /// stopped, checked every frame.
    /// </summary>
    void StateCommandResetWait()
    {
        string seFileName = menuConfig.GetSeFileName(5);

        if (GS.FadeIsEnd() == true && menuConfig.IsPlaySe(seFileName) == false)
        {
            menuConfig.ResetGame();
        }

        StateCommandResetWaitUi();
    }

    //UI
    void StateCommandResetWaitUi()
    {
        // Keeps the prompt drawn with both buttons hidden during the wait.
        if (state != State.CommandResetWait)
        {
            return;
        }

        //Reset//
        resetWindow.SetVisible(true);
        resetWindow.Draw();
        resetButton.SetVisible(false);
        resetButton.Update();
        returnButton.SetVisible(false);
        returnButton.Update();
    }






    /////////////////////////////////////////////////////////////////////////
    /// 戦略フォーメーション時の処理
    /////////////////////////////////////////////////////////////////////////
    #region UI
    void StateCommandSpinChara()
    {
        // Polls SpinCharacter each frame until it reports done; the switch to CommandNormal
        // happens on the following frame.
        if (isSpined == false)
        {
            isSpined = battleEffect.SpinCharacter(actCharaNum);
        }
        else
        {
            SetState(State.CommandNormal);

        }
    }

    void StateCommanderFormationChoose()//味方ｏｒ敵　選択ステート 戦略フォーメーション
    {
        // Enemy target screen for a formation whose base skill needs one; deciding commits the
        // commander decision.
        CommanderFormationChooseInput();
        CommanderFormationChooseUI();
        CommanderFormationChooseDraw();
    }

    //Input
    void CommanderFormationChooseInput()
    {
        // Input is skipped once the state has changed.
        if (state != State.CommanderFormationChoose)
        {
            return;
        }

        string curTouchStr = InputManager.get_button_name_touch_up();
        switch (curTouchStr)
        {
            case "btn_return":
                CommanderFormationChooseReturn();
                break;

            default:
                if (curTouchStr == string.Empty)
                {

                }
                else if (cmdCursor.CursorTouch2(ref targetIdx, charaTouch, curTouchStr, 0) == false)
                {

                }
                else if (menuTouch.IsTouch(curTouchStr, charaTouch) == false)
                {

                }
                else
                {
                    if (curTouchStr == prevTouchObjName)
                        isDoubleTouch = true;

                    if (curTouchStr != prevTouchObjName)
                    {
                        curTouchObjName = curTouchStr;
                        prevTouchObjName = curTouchStr;
                        isDoubleTouch = false;

                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                    }

                    if (isDoubleTouch == true)
                    {
                        CommanderFormationChoosePushDecide();
                    }

                    cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                }
                break;
        }

        // Key codes: 16 decides, 32 returns, others move the target cursor.
        int result = menuConfig.GetMenuInputRelatedToTouch(curTouchStr, returnButton, true);

        switch (result)
        {
            case 16:
                CommanderFormationChoosePushDecide();
                break;

            case 32:
                CommanderFormationChooseReturn();
                break;

            default:
                if (-1 < result)
                {
                    // Key movement uses the targetFlag of the formation's base skill; base id
                    // minus 1 indexes formSkillDataList, so base id 4 reads entry 3.
                    List<FormationSkillData> fsList = BattleDataList.formSkillDataList;

                    int chooseSkill = battleCommander._number;
                    int baseSkill = DataTable.formation_base_data_table[chooseSkill]._base_formation_skill_id;

                    int skill = baseSkill - 1;
                    int flag = fsList[skill].targetFlag;
                    if (cmdCursor.CharaCursorInput(ref targetIdx, result, targetCursorCount, flag))
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

                        cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                        prevTouchObjName = charaTouch[targetIdx];
                    }
                }
                break;
        }

        // While still choosing, the target stays marked as last touched so a single tap on it
        // confirms.
        if (state == State.CommanderFormationChoose)
        {
            cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
            prevTouchObjName = charaTouch[targetIdx];
        }
    }

    //UI
    void CommanderFormationChooseUI()
    {
        if (state != State.CommanderFormationChoose)
        {
            return;
        }

        // Target cursor shown and every list widget hidden.
        cmdCursor.SetVisible(true, 1);

        returnButton.SetPos(BattleButtonReturn.POS_TYPE.DOWN);
        returnButton.SetVisible(true);

        commandWindow.SetVisible(false);
        cmdDescWindow.SetVisible(false);
        cmdPageNameWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetHorizontalButton(false);
        triangleButton.SetDownButton(false);

        formationWindow.SetVisible(false);

        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);

        cmdCursor.SetVisible(false, 0);
    }

    //Draw
    void CommanderFormationChooseDraw()
    {
        if (state != State.CommanderFormationChoose)
        {
            return;
        }

        cmdCursor.Draw();
        commandWindow.Draw();

        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();
        returnButton.Update();
        artPointWindow.Draw();
        MenuManager.Instance.Update();
    }
    #endregion

    #region Action
    /// <summary>
    /// Stores the enemy target (targetIdx + 10), commits commander and tactics and ends input; the
    /// stack is cleared because nothing returns from here.
    /// </summary>
    void CommanderFormationChoosePushDecide()
    {
        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

        prevStateStack.Clear();

        battleCommander._you = targetIdx + 10;
        PartyWork party = GameCore.m_partyWork;

        menuTouch.RemoveTouchCharacter(charaTouch);

        GameCore.m_battle.battle_commander.Add(battleCommander);
        GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);

        SetState(State.Default);
        SetVisibleAllUI(false);
        commandEnd();
    }

    /// <summary>
    /// Backs out to the screen pushed when the formation list opened: restores the commander cursor
    /// from PartyWork and sets each member in ActFormSkill back to shape 6 in commander mode.
    /// </summary>
    void CommanderFormationChooseReturn()
    {
        BattleEffect eft = GameCore.m_battle._effect;

        BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
        menuTouch.RemoveTouchCommand(charaTouch);
        PartyWork party = GameCore.m_partyWork;

        cursorLine = party._commander_cursor_line;
        cursorPage = party._commander_cursor_page;
        menuScroll = party._commander_cursor_scroll;

        for (int i = 0; i < BattleWork.ActFormSkill.Count; i++)
        {
            eft.SetShapeCommanderMode(BattleWork.ActFormSkill[i], 6);
        }

        State prevState = prevStateStack.Pop();

        SetState(prevState);
        return;
    }
    #endregion








    /////////////////////////////////////////////////////////////////////////
    /// 味方ｏｒ敵　選択ステート
    /////////////////////////////////////////////////////////////////////////
    #region UI
    void StateCommanderChoose()
    {
        // Target screen for a commander decision; input may switch state, so UI and Draw check
        // state first.
        CommanderChooseInput();
        CommanderChooseUI();
        CommanderChooseDraw();
    }

    //Input
    void CommanderChooseInput()
    {
        // Touch handling mirrors the other target screens: first tap selects, repeat tap confirms.
        string curTouchStr = InputManager.get_button_name_touch_up();

        switch (curTouchStr)
        {
            case "btn_return":
                CommanderChooseReturn();
                break;

            default:
                if (curTouchStr == string.Empty)
                {

                }
                else if (cmdCursor.CursorTouch2(ref targetIdx, charaTouch, curTouchStr, 0) == false)
                {

                }
                else if (menuTouch.IsTouch(curTouchStr, charaTouch) == false)
                {

                }
                else
                {
                    if (curTouchStr == prevTouchObjName)
                        isDoubleTouch = true;

                    if (curTouchStr != prevTouchObjName)
                    {
                        curTouchObjName = curTouchStr;
                        prevTouchObjName = curTouchStr;
                        isDoubleTouch = false;

                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                    }

                    if (isDoubleTouch == true)
                    {
                        CommanderChoosePushDecide();
                    }

                    cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                }
                break;
        }

        // Key codes: 16 decides and 32 returns.
        int result = menuConfig.GetMenuInputRelatedToTouch(curTouchStr, returnButton, true);

        switch (result)
        {
            case 16:
                CommanderChoosePushDecide();
                break;

            case 32:
                CommanderChooseReturn();
                break;

            default:
                if (-1 < result)
                {
                    // Key movement uses the target style of the commander entry under the cursor.
                    int page = cursorPage;
                    int line = cursorLine;

                    int skillId = commanderPageList[page][line];
                    int flag = menuCursor.GetCommanderCursorStick(page, skillId);

                    if (cmdCursor.CharaCursorInput(ref targetIdx, result, targetCursorCount, flag))
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

                        cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                        prevTouchObjName = charaTouch[targetIdx];
                    }
                }
                break;
        }

        // While still choosing, the target stays marked as last touched.
        if (state == State.CommanderChoose)
        {

            cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
            prevTouchObjName = charaTouch[targetIdx];
        }
    }

    //UI
    void CommanderChooseUI()
    {
        if (state != State.CommanderChoose)
        {
            return;
        }

        // Target cursor shown, list widgets hidden.
        cmdCursor.SetVisible(true, 1);

        returnButton.SetPos(BattleButtonReturn.POS_TYPE.DOWN);
        returnButton.SetVisible(true);

        commandWindow.SetVisible(false);
        cmdDescWindow.SetVisible(false);
        cmdPageNameWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetHorizontalButton(false);
        triangleButton.SetDownButton(false);

        formationWindow.SetVisible(false);

        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);

        cmdCursor.SetVisible(false, 0);
    }

    //Draw
    void CommanderChooseDraw()
    {
        if (state != State.CommanderChoose)
        {
            return;
        }

        cmdCursor.Draw();
        commandWindow.Draw();

        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();
        returnButton.Update();
        artPointWindow.Draw();

        MenuManager.Instance.Update();
    }

    #endregion

    #region Action
    /// <summary>
    /// Stores the target on battleCommander, then continues by type: NONE and skills that
    /// CanNextMode allows go on to member input, anything else commits.
    /// </summary>
    void CommanderChoosePushDecide()
    {
        int line = targetIdx;
        int number = battleCommander._number;

        BattleCommander.CommandType cType = battleCommander._type;
        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
        // Stack cleared; once a target is chosen the commander screens cannot be popped back to.
        prevStateStack.Clear();

        menuTouch.RemoveTouchCharacter(charaTouch);

        // Enemy targets are stored with 10 added, party targets as the bare index.
        if (cursorTargetType == CursorTargetType.Enemy)
        {
            battleCommander._you = line + 10;
        }
        else
        {
            battleCommander._you = line;
        }


        // NONE moves straight to member input with a default target type.
        if (cType == BattleCommander.CommandType.NONE)//♂スキルに変更
        {
            cursorTargetType = CursorTargetType.Default;
            targetIdx = 0;
            SetState(State.CommanderToCommand);
            return;

        }
        else if (cType == BattleCommander.CommandType.FORMATION)
        {
            // A formation decision is complete once its target is set, so it commits here.
            cursorTargetType = CursorTargetType.Default;
            targetIdx = 0;

            GameCore.m_battle.battle_commander.Add(battleCommander);
            GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);

            SetState(State.Default);
            SetVisibleAllUI(false);
            commandEnd();

        }
        else if (cType == BattleCommander.CommandType.SKILL && menuConfig.CanNextMode(number) == true)
        {
            cursorTargetType = CursorTargetType.Default;
            targetIdx = 0;

            // Marks the members in ActFormSkill for the chosen skill before member input begins.
            battleEffect.SetShapeSarahCommander(BattleWork.ActFormSkill, number);

            SetState(State.CommanderToCommand);
        }
        else
        {
            // Everything else commits and ends input.
            SetState(State.Default);
            SetVisibleAllUI(false);

            GameCore.m_battle.battle_commander.Add(battleCommander);
            GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);

            commandEnd();
        }
    }

    /// <summary>
    /// Cancels target choice: restores the commander cursor, undoes shape changes for a non-NONE
    /// decision and pops back.
    /// </summary>
    void CommanderChooseReturn()
    {
        BattleEffect eft = GameCore.m_battle._effect;

        BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
        menuTouch.RemoveTouchCommand(charaTouch);
        PartyWork party = GameCore.m_partyWork;

        cursorLine = party._commander_cursor_line;
        cursorPage = party._commander_cursor_page;
        menuScroll = party._commander_cursor_scroll;

        if (battleCommander._type != BattleCommander.CommandType.NONE)
        {
            eft.ResetShapeSarahCommander(BattleWork.ActFormSkill);
        }

        State prevState = prevStateStack.Pop();

        SetState(prevState);
    }
    #endregion








    /////////////////////////////////////////////////////////////////////////
    /// 行動不明を行使した時の処理
    /////////////////////////////////////////////////////////////////////////
    #region UI
    void StateCommanderEscape()
    {
        // Commander-phase escape window, opened when leave is chosen with can_escape_flag clear.
        CommanderEscapeInput();
        CommanderEscapeUI();
        CommanderEscapeDraw();
    }

    //Input
    void CommanderEscapeInput()
    {
        // Any menu key pops back.
        int result = InputManager.GetMenuInput(false, 0, InputManager.KeyInputType.Normal);

        if (result > -1)
        {
            State prevState = prevStateStack.Pop();
            SetState(prevState);
        }
    }

    //UI
    void CommanderEscapeUI()
    {
        // Only the escape window is shown.
        escapeWindow.SetVisible(true);
        commandWindow.SetVisible(false);

        returnButton.SetPos(BattleButtonReturn.POS_TYPE.UP);
        returnButton.SetVisible(false);

        cmdDescWindow.SetVisible(false);
        cmdPageNameWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetDownButton(false);
        triangleButton.SetHorizontalButton(false);

        formationWindow.SetVisible(false);

        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);

        cmdCursor.SetVisible(false, 0);
        cmdCursor.SetVisible(false, 1);
    }

    //Draw
    void CommanderEscapeDraw()
    {
        escapeWindow.Draw();
        cmdCursor.Draw();
        commandWindow.Draw();

        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();

        returnButton.Update();
        artPointWindow.Draw();

        MenuManager.Instance.Update();
    }
    #endregion
    void StateCommanderFormation()//戦略フォーメーション時の処理
    {
        // Formation list: pick a formation; choosing the current one only returns.
        CommanderFormationInput();
        CommanderFormationText();
        CommanderFormationUI();
        CommanderFormationDraw();
    }
   
    //Input
    void CommanderFormationInput()
    {
        // Commander cursor memory is read on return and cancel.
        PartyWork pw = GameCore.m_partyWork;

        string curTouchStr = InputManager.get_button_name_touch_up();
        switch (curTouchStr)
        {
            case "btn_battle_left":
                CommanderFormationPushInfo();
                break;

            // Return restores the commander cursor saved when this screen opened and pops back.
            case "btn_return":
                menuTouch.RemoveTouchCommand(commandTouch);
                BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);

                cursorLine = pw._commander_cursor_line;
                cursorPage = pw._commander_cursor_page;
                menuScroll = pw._commander_cursor_scroll;

                State prevState = prevStateStack.Pop();
                SetState(prevState);
                break;

            // Down arrow scrolls; on this screen wrapping past the end also moves the cursor to
            // the top.
            case "D_btn":
                BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                PushDownButton();
                break;

            default:
                if (curTouchStr == string.Empty)
                {

                }
                else if (cmdCursor.CursorTouch2(ref cursorLine, commandTouch, curTouchStr, menuScroll) == false)
                {

                }
                else if (menuTouch.IsTouch(curTouchStr, commandTouch) == false)
                {

                }
                else
                {
                    if (curTouchStr == prevTouchObjName)
                    {
                        isDoubleTouch = true;
                    }

                    if (curTouchStr != prevTouchObjName)
                    {
                        curTouchObjName = curTouchStr;
                        prevTouchObjName = curTouchStr;
                        isDoubleTouch = false;
                    }

                    if (isDoubleTouch == true)
                    {
                        CommanderFormationPushDecide();
                    }

                    // The select sound plays on every accepted tap here, the confirming one
                    // included.
                    BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                    SetMenuScroll();

                    int line = cursorLine - menuScroll;

                    cmdCursor.SetCursor(commandTouch, commandTouch[line]);
                }
                break;
        }

        // Key codes: 16 decide, 64 info, 32 return, others move the cursor.
        int result = menuConfig.GetMenuInputRelatedToTouch(curTouchStr, returnButton, true);

        switch (result)
        {
            case 16:
                CommanderFormationPushDecide();
                break;

            case 64:
                CommanderFormationPushInfo();
                break;

            case 32:
                menuTouch.RemoveTouchCommand(commandTouch);
                BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);

                cursorLine = pw._commander_cursor_line;
                cursorPage = pw._commander_cursor_page;
                menuScroll = pw._commander_cursor_scroll;

                State prevState = prevStateStack.Pop();
                SetState(prevState);
                break;

            default:
                if (-1 < result)
                {
                    if (cmdCursor.CursorInput(ref cursorLine, result, 1,menuElement))
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

                        SetMenuScroll();

                        cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
                        prevTouchObjName = commandTouch[cursorLine - menuScroll];
                    }
                }
                break;
        }

        // While still on the list, the cursor row stays marked as last touched.
        if (state == State.CommanderFormation)
        {
            cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
            prevTouchObjName = commandTouch[cursorLine - menuScroll];
        }
    }

    //Text
    void CommanderFormationText()
    {
        // Skipped once input has changed screens.
        if (state != State.CommanderFormation)
        {
            return;
        }

        int end = 0;

        // Draws up to six formation names from menuScroll; the break stops early when the list has
        // fewer than six.
        menuElement = formationPageList.Count;
        end = menuElement;
        if (MENU_MAX < menuElement)
        {
            end = MENU_MAX;
        }

        menuTouch.AddTouchCommand(commandTouch, end);

        List<FormNameMenuData> f_list = BattleDataList.formNameDataList;
        for (int i = 0; i < MENU_MAX; i++)
        {
            if (menuElement < MENU_MAX && menuElement <= i)
            {
                break;
            }

            int idx = menuScroll + i;
            int no = formationPageList[idx];

            if (GameCore.m_userProfile.language == Language.ENGLISH)
            {
                GS.DrawStringMenu(f_list[no].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
            }
            else
            {
                GS.DrawStringMenu(f_list[no].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
            }
        }

        // Highlight name follows the entry under the cursor.
        int idxC = formationPageList[cursorLine];
        if (GameCore.m_userProfile.language == Language.ENGLISH)
        {
            curTargetString = f_list[idxC].nameEng;
        }
        else
        {
            curTargetString = f_list[idxC].nameJpn;
        }
        DrawColorString(curTargetString, cursorLine);
    }

    //UI
    void CommanderFormationUI()
    {
        if (state != State.CommanderFormation)
        {
            return;
        }

        // Scroll, window size and down arrow use the menuElement set by the text step.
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

        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, true);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetHorizontalButton(false);

        escapeWindow.SetVisible(false);

        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);

        cmdCursor.SetVisible(false, 1);

        // Description and current-formation display follow the highlighted entry and
        // PartyWork._formation.
        cmdDescWindow.SetDescText(CommanderDescText.TEXT_TYPE.FORMATION, formationPageList[cursorLine]);
        formationWindow.SetFormString(GameCore.m_partyWork._formation);
    }

    //Draw
    void CommanderFormationDraw()
    {
        // formationWindow is updated before the other widgets draw.
        formationWindow.Update();
        cmdCursor.Draw();
        commandWindow.Draw();

        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();

        returnButton.Update();
        artPointWindow.Draw();
        MenuManager.Instance.Update();
    }

    #region Action
    /// <summary>
    /// Choosing the current formation restores the commander cursor and pops with no decision;
    /// otherwise battleCommander becomes a FORMATION decision.
    /// </summary>
    void CommanderFormationPushDecide()
    {
        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

        menuTouch.RemoveTouchCommand(commandTouch);

        PartyWork pw = GameCore.m_partyWork;

        BattleCommander.CommandType cType = BattleCommander.CommandType.FORMATION;

        int line = cursorLine;

        int num = pw._formation;

        //同じフォーメーションならなにもしない
        if (num == formationPageList[line])
        {
            // Same formation: the commander list returns and nothing is recorded.
            cursorLine = pw._commander_cursor_line;
            cursorPage = pw._commander_cursor_page;
            menuScroll = pw._commander_cursor_scroll;

            State prevState = prevStateStack.Pop();
            SetState(prevState);

            return;
        }

        battleCommander._type = cType;

        battleCommander._number = formationPageList[line];

        // Formation cursor is saved so the info screen can reopen it.
        pw._commander_formation_cursor_line = line;
        pw._commander_formation_cursor_scroll = menuScroll;

        int n = battleCommander._number;
        // Base formation skill id minus 1 is the index CanFormSkill takes. If usable, members spin
        // before target choice; otherwise the formation alone is committed.
        int baseskill = DataTable.formation_base_data_table[n]._base_formation_skill_id;

        if (menuConfig.CanFormSkill(baseskill - 1))
        {
            SetVisibleAllUI(false);
            returnButton.SetVisible(false);
            SetState(State.FormaionToChooseSpinChara);
        }
        else
        {
            GameCore.m_battle.battle_commander.Add(battleCommander);
            GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);

            SetState(State.Default);
            SetVisibleAllUI(false);
            commandEnd();
        }
    }

    /// <summary>
    /// Saves the formation cursor, clamping a negative scroll to 0, before opening info;
    /// CommanderInfoPushReturn restores it.
    /// </summary>
    void CommanderFormationPushInfo()
    {
        PartyWork pw = GameCore.m_partyWork;

        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

        menuTouch.RemoveTouchCommand(commandTouch);
        menuInfo.InfoTextureCreate();

        if (menuScroll < 0)
        {
            menuScroll = 0;
        }

        pw._commander_formation_cursor_line = cursorLine;
        pw._commander_formation_cursor_scroll = menuScroll;

        menuConfig.SetResetGuideVisible(true);
        prevStateStack.Push(state);
        SetState(State.CommanderInfo);
    }
    #endregion






    //BattleInfo
    #region UI
    void StateCommanderInfo()
    {

        // Commander-phase info overlay; return pops and reset opens the prompt.
        CommanderInfoInput();
        CommanderInfoUI();
        CommanderInfoDraw();

    }

    //Input
    void CommanderInfoInput()
    {
        // Return and reset are reachable by touch name and by key code below.
        string curTouchStr = InputManager.get_button_name_touch_up();

        switch (curTouchStr)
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

        // Key 32 calls return and 64 calls reset.
        int result = menuConfig.GetMenuInputRelatedToTouch(curTouchStr, returnButton, true);
        switch (result)
        {
            case 32:
                CommanderInfoPushReturn();
                break;

            case 64:
                CommanderInfoPushReset();
                break;

            default:
                break;
        }
    }
    //UI
    void CommanderInfoUI()
    {
        if (state != State.CommanderInfo)
        {
            return;
        }

        // Info replaces the list, so every list widget is hidden while reset and return are shown.
        commandWindow.SetVisible(false);

        triangleButton.SetHorizontalButton(false);
        triangleButton.SetDownButton(false);

        cmdPageNameWindow.SetVisible(false);
        cmdDescWindow.SetVisible(false);

        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        formationWindow.SetVisible(false);

        resetWindow.SetVisible(false);

        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        //Reset Button
        resetButton.SetPos();
        resetButton.SetVisible(true);

        //Return Button
        returnButton.SetPos(BattleButtonReturn.POS_TYPE.DOWN);
        returnButton.SetVisible(true);
    }

    //Draw
    void CommanderInfoDraw()
    {
        InfoStatusDraw();

        commandWindow.Draw();

        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();
        artPointWindow.Draw();

        resetButton.Update();
        returnButton.Update();

        MenuManager.Instance.Update();
    }

    /// <summary>
    /// Callable from outside; does nothing in demo battles or when commander mode is off.
    /// </summary>
    public void InfoStatusDraw()//戦跡でつかています
    {
        if (BattleWork.demo_battle_flag == true)
        {
            return;
        }
        if (BattleWork.sarah_commander_flag == false)
        {
            return;
        }
        menuInfo.Update();
    }

    /// <summary>
    /// Same guards; builds the info textures from outside.
    /// </summary>
    public void CreateUiInfo()
    {
        if (BattleWork.demo_battle_flag == true)
        {
            return;
        }
        if (BattleWork.sarah_commander_flag == false)
        {
            return;
        }
        menuInfo.InfoTextureCreate();
    }

    #region Action
    /// <summary>
    /// Pops the opener and restores its cursor: CommanderNormal recomputes it from menuCursor,
    /// while formation and tactics read the line and scroll saved in PartyWork when info opened.
    /// </summary>
    void CommanderInfoPushReturn()
    {
        PartyWork pw = GameCore.m_partyWork;

        BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
        State state = prevStateStack.Pop();//複数あり//前に通っていたステートに戻してあげる

        if (state == State.CommanderNormal)
        {
            cursorPage = menuCursor.GetResetCommanderCursorPage(commanderPageList);
            cursorLine = menuCursor.GetResetCommanderCursorLine(commanderPageList, cursorPage);
            menuScroll = menuCursor.GetResetCommanderCursorScroll(commanderPageList, cursorPage);
        }
        if (state == State.CommanderFormation)
        {
            cursorLine = pw._commander_formation_cursor_line;
            menuScroll = pw._commander_formation_cursor_scroll;
        }
        if (state == State.CommanderTactics)
        {
            cursorLine = pw._commander_tactics_cursor_line;
            menuScroll = pw._commander_tactics_cursor_scroll;
        }

        menuConfig.SetResetGuideVisible(false);
        menuInfo.Reset();
        SetState(state);
    }

    /// <summary>
    /// Opens the reset prompt over commander info with cancel highlighted and marked as last
    /// touched.
    /// </summary>
    void CommanderInfoPushReset()
    {
        menuConfig.SeSelect();

        resetCursorLine = 1;
        resetWindow.SetCursor(resetTouch, resetTouch[1]);
        resetWindow.AddTouchResetChoices(resetTouch);
        prevTouchResetName = resetTouch[1];
        menuConfig.SetResetGuideVisible(false);
        // Pushes CommanderInfo so cancelling returns to the info screen.
        prevStateStack.Push(state);
        SetState(State.CommanderReset);

    }
    #endregion
    #endregion








    /////////////////////////////////////////////////////////////////////////
    /// コマンドのデフォ
    /////////////////////////////////////////////////////////////////////////
    #region UI
    void StateCommanderNormal()
    {
        // Commander list: input, page text (sets menuElement), sizes and visibility, then drawing.
        CommanderNormalInput();
        CommanderNormalText();
        CommanderNormalUI();
        CommanderNormalDraw();
    }

    //Input
    void CommanderNormalInput()
    {
        string curTouchStr = InputManager.get_button_name_touch_up();
        switch (curTouchStr)
        {
            // The three battle buttons open info, tactics and formation.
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
                menuConfig.SeSelect();
                PushDownButton();
                break;

            default:
                if (curTouchStr == string.Empty)
                {

                }
                else if (cmdCursor.CursorTouch2(ref cursorLine, commandTouch, curTouchStr, menuScroll) == false)
                {

                }
                else if (menuTouch.IsTouch(curTouchStr, commandTouch) == false)
                {

                }
                else
                {
                    // A repeat tap on the same row confirms; a new row only moves the cursor.
                    if (curTouchStr == prevTouchObjName)
                    {
                        isDoubleTouch = true;
                    }

                    if (curTouchStr != prevTouchObjName)
                    {
                        menuConfig.SeSelect();
                        curTouchObjName = curTouchStr;
                        prevTouchObjName = curTouchStr;
                        isDoubleTouch = false;
                    }

                    if (isDoubleTouch == true)
                    {
                        CommanderNormalPushDicide();
                    }

                    SetMenuScroll();

                    int line = cursorLine - menuScroll;

                    cmdCursor.SetCursor(commandTouch, commandTouch[line]);
                }
                break;
        }

        // Key codes: 16 decide, 64 info, 32 formation screen, 128 tactics screen, 8 or 256 turn
        // right, 4 or 512 turn left; others move the cursor.
        int result = menuConfig.GetMenuInputRelatedToTouch(curTouchStr, returnButton, true);
        switch (result)
        {
            case 16:
                CommanderNormalPushDicide();
                break;

            case 64:
                CommanderNormalPushInfo();
                break;

            case 32:
                CommanderNormalPushFormation();
                break;

            case 128:
                CommanderNormalPushTactics();
                break;

            case 8:
            case 256:
                CommanderNormalPushRightButton();
                break;

            case 4:
            case 512:
                CommanderNormalPushLeftButton();
                break;

            default:
                if (-1 < result)
                {
                    if (cmdCursor.CursorInput(ref cursorLine, result, 1,menuElement))
                    {                
                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                        SetMenuScroll();

                        cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);

                        prevTouchObjName = commandTouch[cursorLine - menuScroll];

                    }
                }
                break;
        }

        // Unlike the other list screens this runs with no state check, so it also runs after a
        // decision has switched screens.
        cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
        prevTouchObjName = commandTouch[cursorLine - menuScroll];
    }

    //UI
    void CommanderNormalUI()
    {
        // Skipped once input has changed screens.
        if (state != State.CommanderNormal)
        {
            return;
        }

        SetMenuScroll();

        SetWindowSize();

        SetDownButton();

        commandWindow.SetVisible(true);

        triangleButton.SetHorizontalButton(true);
        cmdPageNameWindow.SetVisible(true);
        cmdDescWindow.SetVisible(true);

        // Name window shows the commander instead of a member, and the point window shows
        // formation points.
        charaNameWindow.SetCommanderName();
        charaNameWindow.SetVisible(true);
        artPointWindow.SetCommandPoint(BattleWork._current_form_point, BattleWork._max_form_point);
        artPointWindow.SetVisible(true);

        cmdCursor.commandCursor.SetVisible(true);

        // All three battle buttons are offered only on this screen.
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, true);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, true);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, true);

        formationWindow.SetVisible(false);
        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);
        returnButton.SetVisible(false);
    }

    void CommanderNormalText()
    {
        if (state != State.CommanderNormal)
        {
            return;
        }
        PageDraw();
    }

    /// <summary>
    /// Page 0 formation skills, page 1 backpack, anything else the leave page, in
    /// MakeCommanderPage's order.
    /// </summary>
    void PageDraw()
    {
        int page = cursorPage;
        if (page == 0)
        {
            PageDrawFormationSkill();
        }
        else if (page == 1)
        {
            PageDrawBackPack();
        }
        else
        {
            PageDrawLeave();
        }
    }

    void PageDrawFormationSkill()
    {
        int page = cursorPage;
        int language = GameCore.m_userProfile.language;

        CommanderPageNameWin.TYPE nameType = CommanderPageNameWin.TYPE.WAZA;
        CommanderDescText.TEXT_TYPE descType = CommanderDescText.TEXT_TYPE.WAZA;

        int end = 0;

        // Same six-row window as the member pages.
        menuElement = commanderPageList[page].Count;
        end = menuElement;
        if (MENU_MAX < menuElement)
        {
            end = MENU_MAX;
        }

        List<FormationSkillData> fList = BattleDataList.formSkillDataList;
        List<List<int>> cpList = commanderPageList;

        menuTouch.AddTouchCommand(commandTouch, end);
        for (int i = 0; i < end; i++)
        {
            int idx = menuScroll + i;

            if (language == Language.ENGLISH)
            {
                //色の判定とかね//
                if (fList[cpList[page][idx]].costPoint > BattleWork._current_form_point)
                {
                    // Gray when the skill costs more than BattleWork._current_form_point.
                    GS.DrawStringMenu(fList[cpList[page][idx]].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.gray
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(fList[cpList[page][idx]].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }

                GS.DrawStringMenu(fList[cpList[page][idx]].costDescEng
                    , COST_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
                // Cost number at x 580 rather than POINT_POS_X as on the member pages.
                GS.DrawStringMenu(fList[cpList[page][idx]].costPoint.ToString()
                    , 580, COST_POS_Y + 2 + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);
                curTargetString = fList[cpList[page][cursorLine]].nameEng;
            }
            else
            {
                //色の判定とかね//
                if (fList[cpList[page][idx]].costPoint > BattleWork._current_form_point)
                {
                    GS.DrawStringMenu(fList[cpList[page][idx]].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.gray
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(fList[cpList[page][idx]].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                        , GS.FontEffect.CURSOR
                        , 0, 3, 0.9f);
                }


                GS.DrawStringMenu(fList[cpList[page][idx]].costDescJpn, COST_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
                GS.DrawStringMenu(fList[cpList[page][idx]].costPoint.ToString(), 580, JAP_POINT_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);
                curTargetString = fList[cpList[page][cursorLine]].nameJpn;
            }
        }

        DrawColorString(curTargetString, cursorLine);
        // Title and description use the WAZA types for this page.
        cmdPageNameWindow.SetEquipNameText(nameType);

        cmdDescWindow.SetDescText(descType, cpList[page][cursorLine]);
    }

    void PageDrawBackPack()
    {
        int page = cursorPage;
        int language = GameCore.m_userProfile.language;

        CommanderPageNameWin.TYPE nameType = CommanderPageNameWin.TYPE.BAGPACK;
        CommanderDescText.TEXT_TYPE descType = CommanderDescText.TEXT_TYPE.ITEM;

        int end = 0;

        menuElement = commanderPageList[page].Count;
        end = menuElement;
        if (MENU_MAX < menuElement)
        {
            end = MENU_MAX;
        }

        List<BackPackMenuData> bList = BattleDataList.backPackMenuDataList;
        List<List<int>> cpList = commanderPageList;

        menuTouch.AddTouchCommand(commandTouch, end);
        // Counts kept parallel to page 1 by MakeCommanderPage; idx indexes both, so entry 3 prints
        // backpackPageList[3].
        int[] itemnum = backpackPageList.ToArray();
        for (int i = 0; i < end; i++)
        {
            int idx = menuScroll + i;
            if (language == Language.ENGLISH)
            {
                GS.DrawStringMenu(bList[cpList[page][idx]].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
                GS.DrawStringMenu(bList[cpList[page][idx]].restDescEng, COST_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
                // Item counts are printed in the point column.
                GS.DrawStringMenu(itemnum[idx].ToString(), 580, COST_POS_Y + 2 + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);
                curTargetString = bList[cpList[page][cursorLine]].nameEng;
            }
            else
            {
                GS.DrawStringMenu(bList[cpList[page][idx]].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
                GS.DrawStringMenu(bList[cpList[page][idx]].restDescJpn, COST_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
                GS.DrawStringMenu(itemnum[idx].ToString(), 580, JAP_POINT_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 1, 3, 0.8f);
                curTargetString = bList[cpList[page][cursorLine]].nameJpn;
            }
        }

        DrawColorString(curTargetString, cursorLine);
        cmdPageNameWindow.SetEquipNameText(nameType);

        cmdDescWindow.SetDescText(descType, cpList[page][cursorLine]);
    }

    void PageDrawLeave()
    {
        int page = cursorPage;
        int language = GameCore.m_userProfile.language;

        CommanderPageNameWin.TYPE nameType = CommanderPageNameWin.TYPE.LEAVE;
        CommanderDescText.TEXT_TYPE descType = CommanderDescText.TEXT_TYPE.LEAVE;

        int end = 0;

        menuElement = commanderPageList[page].Count;
        end = menuElement;
        if (MENU_MAX < menuElement)
        {
            end = MENU_MAX;
        }


        List<CommandSkillData> cList = BattleDataList.commandSkillDataList;
        List<List<int>> cpList = commanderPageList;

        menuTouch.AddTouchCommand(commandTouch, end);
        for (int i = 0; i < end; i++)
        {
            int idx = menuScroll + i;
            if (language == Language.ENGLISH)
            {
                // Leave entries are names only and always white.
                GS.DrawStringMenu(cList[cpList[page][idx]].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);

                curTargetString = cList[cpList[page][cursorLine]].nameEng;
            }
            else
            {
                GS.DrawStringMenu(cList[cpList[page][idx]].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);

                curTargetString = cList[cpList[page][cursorLine]].nameJpn;
            }
        }

        DrawColorString(curTargetString, cursorLine);
        cmdPageNameWindow.SetEquipNameText(nameType);

        // Description is chosen by cursor line here rather than by entry id.
        cmdDescWindow.SetDescText(descType, cursorLine);
    }

    void CommanderNormalDraw()
    {
        // Draw runs every frame; visibility set in CommanderNormalUI decides what appears.
        commandWindow.Draw();

        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();
        artPointWindow.Draw();
        cmdCursor.commandCursor.Draw();

        MenuManager.Instance.Update();
    }

    #endregion

    #region Action
    /// <summary>
    /// Turns to the next commander page through PushRightButton, which updates page, line and
    /// scroll via ref.
    /// </summary>
    void CommanderNormalPushRightButton()
    {
        menuTouch.RemoveTouchCommand(commandTouch);
        menuConfig.SeSelect();

        List<List<int>> list = commanderPageList;

        menuPage.PushRightButton
            (
            ref cursorPage,
            ref cursorLine,
            ref menuScroll,
            list,
            BattleMenu.BattleMenuPage.Mode.COMMANDER
            );
    }

    /// <summary>
    /// Mirror of the right turn.
    /// </summary>
    void CommanderNormalPushLeftButton()
    {
        menuTouch.RemoveTouchCommand(commandTouch);
        menuConfig.SeSelect();

        List<List<int>> list = commanderPageList;

        menuPage.PushLeftButton
            (
            ref cursorPage,
            ref cursorLine,
            ref menuScroll,
            list,
            BattleMenu.BattleMenuPage.Mode.COMMANDER
            );
    }

    /// <summary>
    /// Saves the commander cursor in PartyWork and pushes CommanderNormal before opening tactics,
    /// so return can restore both.
    /// </summary>
    void CommanderNormalPushTactics()
    {
        menuTouch.RemoveTouchCommand(commandTouch);
        menuConfig.SeSelect();

        prevStateStack.Push(state);

        PartyWork pw = GameCore.m_partyWork;

        pw._commander_cursor_line = cursorLine;
        pw._commander_cursor_page = cursorPage;
        pw._commander_cursor_scroll = menuScroll;

        cursorLine = menuCursor.GetResetTacticsCursorLine();
        menuScroll = menuCursor.GetResetTacticsMenuScroll(cursorLine);
        // Tactics cursor row is marked as last touched so a tap on it confirms.
        prevTouchObjName = commandTouch[cursorLine - menuScroll];

        cmdPageNameWindow.SetLineType(cursorLine);

        SetState(State.CommanderTactics);
    }

    /// <summary>
    /// Refused with a buzzer when BattleWork.can_change_form_at_commander_mode is clear.
    /// </summary>
    void CommanderNormalPushFormation()
    {
        if(BattleWork.can_change_form_at_commander_mode == false)
        {
            menuConfig.SeBuzzer();
            return;
        }

        menuTouch.RemoveTouchCommand(commandTouch);
        menuConfig.SeSelect();

        prevStateStack.Push(state);

        PartyWork pw = GameCore.m_partyWork;

        pw._commander_cursor_line = cursorLine;
        pw._commander_cursor_page = cursorPage;
        pw._commander_cursor_scroll = menuScroll;

        // Formation cursor starts where menuCursor puts it for formationPageList.
        cursorLine = menuCursor.GetResetFormationCursor(formationPageList);
        menuScroll = menuCursor.GetResetFormationCursorScroll(formationPageList, cursorLine);
        prevTouchObjName = commandTouch[cursorLine - menuScroll];

        SetState(State.CommanderFormation);
    }

    /// <summary>
    /// Decides the highlighted commander entry: checks escape and formation-point cost, records
    /// type and number on battleCommander, saves the cursor and continues by target style.
    /// </summary>
    void CommanderNormalPushDicide()
    {

        PartyWork pw = GameCore.m_partyWork;

        List<FormationSkillData> fList = BattleDataList.formSkillDataList;
        List<List<int>> cList = commanderPageList;

        BattleCommander.CommandType cType = BattleCommander.CommandType.NONE;

        int line = cursorLine;
        int page = cursorPage;

        int tacpoint = 0;
        int ids = cList[page][line];

        if (BattleWork.can_escape_flag == false && (line == 0 && page == 2))//逃げる
        {
            menuConfig.SeBuzzer();
            prevStateStack.Push(state);
            SetState(State.CommanderEscape);
            return;
        }

        if (page == 0)
        {
            int currentpoint = BattleWork._current_form_point;
            // A formation skill needs cost no greater than current points; 3 points against cost 4
            // buzzes.
            if (currentpoint < fList[ids].costPoint)//戦術ポイントで行動不能になったら
            {
                menuConfig.SeBuzzer();
                return;
            }
        }

        menuConfig.SeSelect();

        // Type follows the page: 0 SKILL, 1 ITEM, 2 LEAVE.
        if (page == 0)
        {
            cType = BattleCommander.CommandType.SKILL;
        }
        if (page == 1)
        {
            cType = BattleCommander.CommandType.ITEM;
        }
        if (page == 2)
        {
            cType = BattleCommander.CommandType.LEAVE;
        }

        // Cursor saved before leaving so target and tactics screens can restore it.
        pw._commander_cursor_line = cursorLine;
        pw._commander_cursor_page = cursorPage;
        pw._commander_cursor_scroll = menuScroll;

        battleCommander._type = cType;

        battleCommander._number = cList[page][line];

        // Target style comes from the page and entry id.
        int stick = menuCursor.GetCommanderCursorStick(page, ids);

        CommanderNormalDecideNext(stick);
    }

    void CommanderNormalPushInfo()
    {
        menuInfo.InfoTextureCreate();

        menuConfig.SeSelect();

        menuConfig.SetResetGuideVisible(true);
        prevStateStack.Push(state);
        SetState(State.CommanderInfo);
    }

    /// <summary>
    /// Routes a commander decision by target style: 0 and 1 pick enemies, 3 the party, others need
    /// no target; formation skills may first spin members.
    /// </summary>
    void CommanderNormalDecideNext(int stickId)
    {
        menuTouch.RemoveTouchCommand(commandTouch);

        BattleCommander cmd = battleCommander;

        BattleEffect eft = GameCore.m_battle._effect;

        int n = cmd._number;

        // ActFormSkill is cleared before any check, so entries left from an earlier decision
        // cannot reach the spin state.
        BattleWork.ActFormSkill.Clear();

        switch (stickId)
        {
            case 0:
                // NONE goes straight to an enemy target screen.
                if (battleCommander._type == BattleCommander.CommandType.NONE)//♂スキルに変更
                {
                    menuTouch.RemoveTouchCommand(commandTouch);
                    cursorTargetType = CursorTargetType.Enemy;
                    menuTouch.AddTouchMonster(ref targetCursorCount, stickId, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.FwdMonster);
                    targetIdx = menuCursor.GetResetTargetCursor(targetIdx, true);
                    prevTouchObjName = charaTouch[targetIdx];
                    prevStateStack.Push(state);
                    SetState(State.CommanderChoose);

                }
                else
                {
                    // A _number past the end of skill_formation_data_table is replaced by the
                    // current formation's base skill id minus 1; if that is usable the spin runs
                    // at once with return hidden.
                    if (DataTable.skill_formation_data_table.Length <= n)
                    {
                        int fn = GameCore.m_partyWork._formation;

                        int baseskill = DataTable.formation_base_data_table[fn]._base_formation_skill_id;

                        n = baseskill - 1;
                        if (BattleWork.can_FormSkill(n))
                        {
                            cursorTargetType = CursorTargetType.Enemy;
                            targetIdx = menuCursor.GetResetTargetCursor(targetIdx, true);
                            SetVisibleAllUI(false);
                            returnButton.SetVisible(false);

                            prevStateStack.Push(state);

                            SetState(State.CommandToChooseSpinChara);
                            return;
                        }
                    }

                    // Otherwise target type and cursor are set and CanFormSkill chooses between
                    // spinning first and going to member input.
                    cursorTargetType = CursorTargetType.Enemy;
                    targetIdx = menuCursor.GetResetTargetCursor(targetIdx, true);
                    SetVisibleAllUI(false);

                    prevStateStack.Push(state);
                    if (menuConfig.CanFormSkill(n))
                    {
                        SetState(State.CommandToChooseSpinChara);
                    }
                    else
                    {
                        SetState(State.CommanderToCommand);
                    }
                }
                break;

            case 1:
                if (battleCommander._type == BattleCommander.CommandType.NONE)//♂スキルに変更
                {
                    menuTouch.RemoveTouchCommand(commandTouch);
                    cursorTargetType = CursorTargetType.Enemy;
                    menuTouch.AddTouchMonster(ref targetCursorCount, stickId, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.AllMonster);
                    targetIdx = menuCursor.GetResetTargetCursor(targetIdx, false);
                    prevTouchObjName = charaTouch[targetIdx];
                    prevStateStack.Push(state);
                    SetState(State.CommanderChoose);

                }
                else
                {
                    // Same fallback as style 0, with the all-enemy cursor below.
                    if (DataTable.skill_formation_data_table.Length <= n)
                    {
                        int fn = GameCore.m_partyWork._formation;

                        int baseskill = DataTable.formation_base_data_table[fn]._base_formation_skill_id;

                        n = baseskill - 1;
                        if (BattleWork.can_FormSkill(n))
                        {
                           
                            cursorTargetType = CursorTargetType.Enemy;
                            targetIdx = menuCursor.GetResetTargetCursor(targetIdx, true);
                            SetVisibleAllUI(false);
                            returnButton.SetVisible(false);
                            prevStateStack.Push(state);

                            SetState(State.CommandToChooseSpinChara);
                            return;
                        }
                    }

                    cursorTargetType = CursorTargetType.Enemy;
                    targetIdx = menuCursor.GetResetTargetCursor(targetIdx, false);
                    SetVisibleAllUI(false);

                    prevStateStack.Push(state);

                    if (menuConfig.CanFormSkill(n))
                    {
                        SetState(State.CommandToChooseSpinChara);
                    }
                    else
                    {
                        SetState(State.CommanderToCommand);
                    }
                }
                break;

            // Style 3 targets the party, starting from slot 0.
            case 3://特殊な回復処理
             
                menuTouch.AddTouchParty(ref targetCursorCount, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.Party);
                cursorTargetType = CursorTargetType.Player;
                targetIdx = 0;

                prevStateStack.Push(state);

                SetState(State.CommanderChoose);
                break;

            // No target needed: NONE and some skills continue to member input, the rest commit.
            default:
                int number = battleCommander._number;
                BattleCommander.CommandType type = battleCommander._type;

                if (type == BattleCommander.CommandType.NONE)//♂スキルに変更
                {
                    cursorTargetType = CursorTargetType.Default;
                    targetIdx = 0;

                    prevStateStack.Push(state);
                    SetState(State.CommanderToCommand);
                    return;
                }

                if (type == BattleCommander.CommandType.SKILL)
                {
                    n = cmd._number;
                    // Same fallback index as the targeted styles.
                    if (DataTable.skill_formation_data_table.Length <= n)
                    {
                        int fn = GameCore.m_partyWork._formation;

                        int baseskill = DataTable.formation_base_data_table[fn]._base_formation_skill_id;

                        n = baseskill - 1;
                        if (BattleWork.can_FormSkill(n))
                        {
                            SetVisibleAllUI(false);
                            returnButton.SetVisible(false);
                            SetState(State.CommandToChooseSpinChara);
                            return;
                        }
                    }

                    // A usable formation skill goes to the spin state; this path pushes no state.
                    if (BattleWork.can_FormSkill(n))
                    {
                        SetVisibleAllUI(false);
                        returnButton.SetVisible(false);
                        SetState(State.CommandToChooseSpinChara);
                        return;
                    }

                    // Skills CanNextMode allows go on to member input.
                    if (menuConfig.CanNextMode(number))
                    {
                        cursorTargetType = CursorTargetType.Default;
                        targetIdx = 0;

                        prevStateStack.Push(state);
                        SetState(State.CommanderToCommand);
                        return;
                    }
                }

                // No follow-up: commit commander and tactics and end input.
                cursorTargetType = CursorTargetType.Default;
                targetIdx = 0;

                GameCore.m_battle.battle_commander.Add(battleCommander);
                GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);

                SetState(State.Default);
                SetVisibleAllUI(false);
                commandEnd();
                break;
        }
    }

    void StateCommanderReset()
    {
        // Commander-phase reset prompt; the UI step also draws.
        CommanderResetInput();
        CommanderResetUI();
    }

    //Input
    void CommanderResetInput()
    {
        string curTouchStr = InputManager.get_button_name_touch_up();

        // A tap moves resetCursorLine if it hits a choice, and a repeat tap confirms.
        if (curTouchStr != string.Empty)
        {
            if (resetWindow.CursorTouch(ref resetCursorLine, resetTouch, curTouchStr) == true)
            {
                resetWindow.SetCursor(resetTouch, resetTouch[resetCursorLine]);
            }

            if (curTouchStr == prevTouchResetName)
            {
                isDoubleTouch = true;
            }

            if (curTouchStr != prevTouchResetName)
            {
                BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                curTouchResetName = curTouchStr;
                prevTouchResetName = curTouchStr;
                isDoubleTouch = false;
            }

            if (isDoubleTouch == true)
            {
                StateCommanderResetPushDicide();
            }
        }

        bool allowMenu = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            allowMenu = true;
        }

        // The reset-mode input check gets allowMenu true only on Android.
        int result = menuConfig.GetMenuInputRelatedToTouchWithResetMode(curTouchStr, allowMenu);

        switch (result)
        {
            case 16:
                StateCommanderResetPushDicide();
                break;
            case 32:
                menuConfig.SeCancel();
                resetWindow.RemoveTouchResetChoices(resetTouch);
                // Cancelling shows again the reset guide of the info screen underneath.
                menuConfig.SetResetGuideVisible(true);
                State prevState = prevStateStack.Pop();
                SetState(prevState);
                break;
            default:
                if (-1 < result)
                {
                    if (resetWindow.CursorInput(ref resetCursorLine, result, resetTouch.Length))
                    {
                        resetWindow.SetCursor(resetTouch, resetTouch[resetCursorLine]);
                        prevTouchObjName = resetTouch[resetCursorLine];
                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                    }
                }
                break;
        }
    }

    //UI
    void CommanderResetUI()
    {
        if (menuConfig.IsDrawingSettingAtReset<State>(state) == false)
        {
            return;
        }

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

        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);
        resetWindow.SetVisible(true);

        CommanderResetDraw();
    }

    //Draw
    void CommanderResetDraw()
    {
        commandWindow.Draw();
        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();
        charaNameWindow.Draw();
        artPointWindow.Draw();

        resetButton.Update();
        returnButton.Update();

        resetWindow.Draw();

        MenuManager.Instance.Update();
    }

    #region Action
    void StateCommanderResetPushDicide()
    {
        if (resetCursorLine == 0)
        {
            menuConfig.SeKettei();

            SetState(State.CommanderResetWait);
            menuTouch.RemoveTouchCommand(resetTouch);

            GS.FadeOut(20);
        }
        else
        {
            menuConfig.SeCancel();
            resetWindow.RemoveTouchResetChoices(resetTouch);
            menuConfig.SetResetGuideVisible(true);

            State prevState = prevStateStack.Pop();
            SetState(prevState);
        }
    }
    #endregion

    void StateCommanderResetWait()
    {
        string seFileName = menuConfig.GetSeFileName(5);

        // Resets only after the fade ends and the SE from GetSeFileName(5) has stopped.
        if (GS.FadeIsEnd() == true && menuConfig.IsPlaySe(seFileName) == false)
        {
            menuConfig.ResetGame();
        }

        StateCommanderResetWaitUi();
    }

    //UI
    void StateCommanderResetWaitUi()
    {
        // Keeps the prompt drawn with both buttons hidden during the wait.
        if (state != State.CommanderResetWait)
        {
            return;
        }

        //Reset//
        resetWindow.SetVisible(true);
        resetWindow.Draw();
        resetButton.SetVisible(false);
        resetButton.Update();
        returnButton.SetVisible(false);
        returnButton.Update();
    }
    #endregion









    /////////////////////////////////////////////////////////////////////////
    /// [state]戦技入力タッチ時の処理
    /////////////////////////////////////////////////////////////////////////
    #region UI
    void StateCommanderTactics()
    {
        // Tactics list: input, names, visibility, drawing.
        CommanderTacticsInput();
        CommanderTacticsText();
        CommanderTacticsUI();
        CommanderTacticsDraw();
    }

    //Input
    void CommanderTacticsInput()
    {
        // Commander cursor memory is read on return and cancel.
        PartyWork pw = GameCore.m_partyWork;

        string curTouchStr = InputManager.get_button_name_touch_up();
        switch (curTouchStr)
        {
            case "btn_battle_left":
                CommanderTacticsPushBattleLeft();
                break;

            // Return restores the commander cursor and pops back.
            case "btn_return":
                menuTouch.RemoveTouchCommand(commandTouch);
                BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);

                cursorLine = pw._commander_cursor_line;
                cursorPage = pw._commander_cursor_page;
                menuScroll = pw._commander_cursor_scroll;

                State prevState = prevStateStack.Pop();
                SetState(prevState);
                break;

            case "D_btn":
                BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                PushDownButton();
                break;

            default:
                if (curTouchStr == string.Empty)
                {

                }
                else if (cmdCursor.CursorTouch2(ref cursorLine, commandTouch, curTouchStr, menuScroll) == false)
                {

                }
                else if (menuTouch.IsTouch(curTouchStr, commandTouch) == false)
                {

                }
                else
                {
                    if (curTouchStr == prevTouchObjName)
                    {
                        isDoubleTouch = true;
                    }

                    if (curTouchStr != prevTouchObjName)
                    {
                        curTouchObjName = curTouchStr;
                        prevTouchObjName = curTouchStr;
                        isDoubleTouch = false;
                    }

                    if (isDoubleTouch == true)
                    {
                        CommanderTacticsPushDecide();
                    }
                    // The select sound plays on every accepted tap, the confirming one included.
                    BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                    SetMenuScroll();

                    int currentLine = cursorLine - menuScroll;
                    cmdCursor.SetCursor(commandTouch, commandTouch[currentLine]);
                }
                break;
        }

        // Key codes: 16 decide, 64 info, 32 return, others move the cursor.
        int result = menuConfig.GetMenuInputRelatedToTouch(curTouchStr, returnButton, true);
        switch (result)
        {
            case 16:
                CommanderTacticsPushDecide();
                break;

            case 64:
                CommanderTacticsPushBattleLeft();
                break;

            case 32:
                menuTouch.RemoveTouchCommand(commandTouch);
                BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);

                cursorLine = pw._commander_cursor_line;
                cursorPage = pw._commander_cursor_page;
                menuScroll = pw._commander_cursor_scroll;

                State prevState = prevStateStack.Pop();
                SetState(prevState);
                break;

            default:
                if (-1 < result)
                {
                    if (cmdCursor.CursorInput(ref cursorLine, result, 1,menuElement))
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

                        SetMenuScroll();

                        cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
                        prevTouchObjName = commandTouch[cursorLine - menuScroll];
                    }
                }
                break;
        }

        // While still on the list, the cursor row stays marked as last touched.
        if (state == State.CommanderTactics)
        {
            cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);
            prevTouchObjName = commandTouch[cursorLine - menuScroll];
        }
    }

    //UI
    void CommanderTacticsUI()
    {
        if (state != State.CommanderTactics)
        {
            return;
        }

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

        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, true);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetHorizontalButton(false);

        formationWindow.SetVisible(false);

        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);

        cmdCursor.SetVisible(false, 1);

        // Description follows the cursor line, and the title is the tactics title.
        cmdDescWindow.SetDescText(CommanderDescText.TEXT_TYPE.TACTICS, cursorLine);
        cmdPageNameWindow.SetEquipNameText(CommanderPageNameWin.TYPE.TACTICS);
    }

    //Text
    void CommanderTacticsText()
    {
        if (state != State.CommanderTactics)
        {
            return;
        }

        int end = 0;
        // The tactics list always has seven entries, so scroll ranges 0..1 and rows show entries
        // menuScroll..menuScroll + 5.
        menuElement = 7;
        end = menuElement;
        if (MENU_MAX < menuElement)
        {
            end = MENU_MAX;
        }
        menuTouch.AddTouchCommand(commandTouch, end);

        List<TacticsNameMenuData> list = BattleDataList.tacticsNameDataList;

        // Always six rows, since seven entries exceed MENU_MAX.
        for (int i = 0; i < MENU_MAX; i++)
        {
            int idx = menuScroll + i;

            if (GameCore.m_userProfile.language == Language.ENGLISH)
            {
                GS.DrawStringMenu(list[idx].nameEng, COMMAND_POS_X, COMMAND_POS_Y + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
            }
            else
            {
                GS.DrawStringMenu(list[idx].nameJpn, COMMAND_POS_X, COMMAND_POS_Y_JAP + (i * 40), 0, Color.white
                    , GS.FontEffect.CURSOR
                    , 0, 3, 0.9f);
            }
        }

        // Highlight name follows the cursor line.
        if (GameCore.m_userProfile.language == Language.ENGLISH)
        {
            curTargetString = list[cursorLine].nameEng;
        }
        else
        {
            curTargetString = list[cursorLine].nameJpn;
        }

        DrawColorString(curTargetString, cursorLine);
    }

    //Draw
    void CommanderTacticsDraw()
    {
        cmdCursor.Draw();
        commandWindow.Draw();

        triangleButton.Draw();

        // This screen draws the page name with true.
        cmdPageNameWindow.Draw(true);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();

        returnButton.Update();
        artPointWindow.Draw();

        MenuManager.Instance.Update();
    }
    #endregion

    #region Action
    void CommanderTacticsPushDecide()
    {
        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

        PartyWork pw = GameCore.m_partyWork;

        pw._commander_tactics_cursor_line = cursorLine;
        pw._commander_tactics_cursor_scroll = menuScroll;

        battleCommanderTactics._number = tacticsPageList[cursorLine];

        cmdPageNameWindow.SetLineType(tacticsPageList[cursorLine]);

        if (cursorLine == 0)
        {
            cursorTargetType = CursorTargetType.Enemy;
            // Tactics targets use front-enemy rects.
            const int stickId = 0;

            menuTouch.RemoveTouchCommand(commandTouch);
            menuTouch.AddTouchMonster(ref targetCursorCount, stickId, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.FwdMonster);
            targetIdx = menuCursor.GetResetTargetCursor(targetIdx, true);
            prevTouchObjName = charaTouch[targetIdx];
            // Pushes CommanderTactics explicitly so cancelling the target returns to this list.
            prevStateStack.Push(State.CommanderTactics);
            SetState(State.CommanderTacticsChoose);
            return;
        }
        else
        {
            // No target needed: restore the commander cursor, clear the stack and go back to the
            // commander list.
            cursorLine = pw._commander_cursor_line;
            cursorPage = pw._commander_cursor_page;
            menuScroll = pw._commander_cursor_scroll;
            menuTouch.RemoveTouchCommand(commandTouch);
            prevStateStack.Clear();
            SetState(State.CommanderNormal);
        }
    }

    /// <summary>
    /// Saves the tactics cursor before opening info; CommanderInfoPushReturn restores it.
    /// </summary>
    void CommanderTacticsPushBattleLeft()
    {
        PartyWork pw = GameCore.m_partyWork;

        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
        menuTouch.RemoveTouchCommand(commandTouch);
        menuInfo.InfoTextureCreate();

        pw._commander_tactics_cursor_line = cursorLine;
        pw._commander_tactics_cursor_scroll = menuScroll;

        menuConfig.SetResetGuideVisible(true);

        prevStateStack.Push(state);
        SetState(State.CommanderInfo);
    }
    #endregion







    /////////////////////////////////////////////////////////////////////////
    /// [state]戦技選択状態で味方か敵を選んでいる時の処理
    /////////////////////////////////////////////////////////////////////////
    #region UI
    void StateCommanderTacticsChoose()
    {
        CommanderTacticsChooseInput();
        CommanderTacticsChooseUI();
        CommanderTacticsChooseDraw();
    }

    //Input
    void CommanderTacticsChooseInput()
    {
        // Touch handling mirrors the other target screens.
        string curTouchStr = InputManager.get_button_name_touch_up();

        switch (curTouchStr)
        {
            case "btn_return":
                CommanderTacticsChooseReturn();
                break;

            default:
                if (curTouchStr == string.Empty)
                {

                }
                else if (cmdCursor.CursorTouch2(ref targetIdx, charaTouch, curTouchStr, 0) == false)
                {

                }
                else if (menuTouch.IsTouch(curTouchStr, charaTouch) == false)
                {

                }
                else
                {
                    if (curTouchStr == prevTouchObjName)
                        isDoubleTouch = true;

                    if (curTouchStr != prevTouchObjName)
                    {
                        curTouchObjName = curTouchStr;
                        prevTouchObjName = curTouchStr;
                        isDoubleTouch = false;

                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                    }

                    if (isDoubleTouch == true)
                    {
                        CommanderTacticsChoosePushDecide();
                    }

                    cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                }
                break;
        }

        int result = menuConfig.GetMenuInputRelatedToTouch(curTouchStr, returnButton, true);
        switch (result)
        {
            case 16:
                CommanderTacticsChoosePushDecide();
                break;

            case 32:
                CommanderTacticsChooseReturn();
                break;

            default:
                if (-1 < result)
                {
                    // Key movement passes the target type's int value as the style.
                    if (cmdCursor.CharaCursorInput(ref targetIdx, result, targetCursorCount, (int)cursorTargetType))
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Select);

                        cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
                        prevTouchObjName = charaTouch[targetIdx];
                    }
                }
                break;
        }

        // While still choosing, the target stays marked as last touched.
        if (state == State.CommanderTacticsChoose)
        {
            cmdCursor.SetTargetCursor(charaTouch, charaTouch[targetIdx], (int)cursorTargetType);
            prevTouchObjName = charaTouch[targetIdx];
        }
    }

    //UI
    void CommanderTacticsChooseUI()
    {

        // No state check here; the screen is redrawn as a target screen for this frame even after
        // a decision.
        cmdCursor.SetVisible(true, 1);

        returnButton.SetPos(BattleButtonReturn.POS_TYPE.DOWN);
        returnButton.SetVisible(true);

        commandWindow.SetVisible(false);
        cmdDescWindow.SetVisible(false);
        cmdPageNameWindow.SetVisible(false);
        charaNameWindow.SetVisible(false);
        artPointWindow.SetVisible(false);

        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);

        triangleButton.SetHorizontalButton(false);
        triangleButton.SetDownButton(false);

        formationWindow.SetVisible(false);

        resetWindow.SetVisible(false);
        resetButton.SetVisible(false);

        cmdCursor.SetVisible(false, 0);
    }

    //Draw
    void CommanderTacticsChooseDraw()
    {

        cmdCursor.Draw();
        commandWindow.Draw();

        triangleButton.Draw();

        cmdPageNameWindow.Draw(false);
        cmdDescWindow.Draw();

        charaNameWindow.Draw();
        returnButton.Update();
        artPointWindow.Draw();

        MenuManager.Instance.Update();
    }
    #endregion

    #region Action
    /// <summary>
    /// Stores the enemy target (targetIdx + 10) on the tactics decision and returns to the
    /// commander list; the tactic is sent with the next commit.
    /// </summary>
    void CommanderTacticsChoosePushDecide()
    {
        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
        prevStateStack.Clear();

        battleCommanderTactics._you = targetIdx + 10;
        PartyWork pw = GameCore.m_partyWork;

        cursorLine = pw._commander_cursor_line;
        cursorPage = pw._commander_cursor_page;
        menuScroll = pw._commander_cursor_scroll;

        // Commander cursor row is marked as last touched.
        prevTouchObjName = commandTouch[cursorLine - menuScroll];

        menuTouch.RemoveTouchCharacter(charaTouch);

        SetState(State.CommanderNormal);

    }

    /// <summary>
    /// Cancels the target and pops back to the tactics list with the commander cursor restored.
    /// </summary>
    void CommanderTacticsChooseReturn()
    {
        BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);

        menuTouch.RemoveTouchCommand(charaTouch);
        PartyWork pw = GameCore.m_partyWork;

        cursorLine = pw._commander_cursor_line;
        cursorPage = pw._commander_cursor_page;
        menuScroll = pw._commander_cursor_scroll;

        State prevState = prevStateStack.Pop();

        SetState(prevState);
    }
    #endregion







    /// <summary>
    /// Hands over from commander to member input: clears screens, stack, touches and flags, starts
    /// at GetResetActCharaNum with actCount 0, builds that member's pages and cursor, then spins it
    /// in.
    /// </summary>
    void StateCommanderToCommand()
    {
        SetVisibleAllUI(false);

        // Stack cleared: from here only CommandNormalPushReturnButton leads back to the commander
        // list.
        prevStateStack.Clear();
        commandPageList.Clear();

        menuTouch.RemoveTouchCommand(commandTouch);
        menuTouch.RemoveTouchCharacter(charaTouch);

        curTouchObjName = string.Empty;
        prevTouchObjName = string.Empty;

        curTouchResetName = string.Empty;
        prevTouchResetName = string.Empty;

        actCharaNum = menuConfig.GetResetActCharaNum();
        actCount = 0;

        isDefence = false;
        isSpell = false;
        isSpined = false;

        // The list was cleared above, so it holds only this member's pages.
        commandPageList = menuPage.MakePageCommand(actCharaNum);

        cursorPage = menuCursor.GetResetCommandCursorPage(commandPageList, actCharaNum);
        cursorLine = menuCursor.GetResetCommandCursorLine(commandPageList, actCharaNum, cursorPage);
        menuScroll = menuCursor.GetResetCommandMenuScroll(actCharaNum, commandPageList, cursorPage, cursorLine);

        targetIdx = menuCursor.GetResetTargetCursor(targetIdx, false);
        cursorTargetType = CursorTargetType.Default;

        menuInfo.Reset();

        cmdCursor.SetCursor(commandTouch, commandTouch[cursorLine - menuScroll]);

        // isSpined is false, so SpinChara plays this member's spin first.
        SetState(State.SpinChara);
    }

    /// <summary>
    /// Waits for SpinChara on ActFormSkill, then reads targetFlag of entry battleCommander._number:
    /// 0 front enemies, 1 all enemies, anything else no target.
    /// </summary>
    void StateCommandToChooseSpinChara()
    {
        BattleEffect eft = GameCore.m_battle._effect;
        bool is_ok = eft.SpinChara(BattleWork.ActFormSkill);

        if (is_ok == false)
        {
            return;
        }

        int n = battleCommander._number;
        List<FormationSkillData> fList = BattleDataList.formSkillDataList;
        int flag = fList[n].targetFlag;
        if (flag == 0 || flag == 1)
        {
            cursorTargetType = CursorTargetType.Enemy;
            menuTouch.RemoveTouchCommand(commandTouch);
            menuTouch.AddTouchMonster(ref targetCursorCount, flag, charaTouch, flag == 1 ? BattleMenu.BattleMenuTouch.DebugTouchType.AllMonster : BattleMenu.BattleMenuTouch.DebugTouchType.FwdMonster);
            targetIdx = menuCursor.GetResetTargetCursor(targetIdx, flag != 1);
            prevTouchObjName = charaTouch[targetIdx];

            SetState(State.CommanderChoose);
            SetVisibleAllUI(false);
        }
        else
        {
            // No target: CanNextMode chooses between member input and committing.
            if (menuConfig.CanNextMode(n))
            {
                cursorTargetType = CursorTargetType.Default;
                targetIdx = 0;
                battleEffect.SetShapeSarahCommander(BattleWork.ActFormSkill, n);

                SetState(State.CommanderToCommand);
            }
            else
            {
                GameCore.m_battle.battle_commander.Add(battleCommander);
                GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);

                SetState(State.Default);
                SetVisibleAllUI(false);
                commandEnd();
            }
        }
    }

    /// <summary>
    /// Same wait; then CanFormBaseSkill decides between choosing an enemy target and committing the
    /// formation directly.
    /// </summary>
    void StateFormaionToChooseSpinChara()
    {
        BattleEffect eft = GameCore.m_battle._effect;
        bool is_ok = eft.SpinChara(BattleWork.ActFormSkill);

        if (is_ok == false)
        {
            return;
        }

        if (menuConfig.CanFormBaseSkill(battleCommander._number))
        {
            List<FormationSkillData> fsList = BattleDataList.formSkillDataList;

            int chooseSkill = battleCommander._number;
            int baseSkill = DataTable.formation_base_data_table[chooseSkill]._base_formation_skill_id;

            int skill = baseSkill - 1;

            menuTouch.RemoveTouchCommand(commandTouch);
            cursorTargetType = CursorTargetType.Enemy;
            int flag = fsList[skill].targetFlag;
            // Flag 1 registers all enemies with the all-enemy cursor; any other flag uses front
            // enemies.
            if (flag == 1)
            {
                
                menuTouch.AddTouchMonster(ref targetCursorCount, flag, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.AllMonster);
                targetIdx = menuCursor.GetResetTargetCursor(targetIdx, false);
            }
            else
            {
                menuTouch.AddTouchMonster(ref targetCursorCount, flag, charaTouch, BattleMenu.BattleMenuTouch.DebugTouchType.FwdMonster);
                targetIdx = menuCursor.GetResetTargetCursor(targetIdx, true);
            }
            prevTouchObjName = charaTouch[targetIdx];

            SetState(State.CommanderFormationChoose);
            SetVisibleAllUI(false);
        }
        else
        {
            // Formation without a usable base skill is committed as it stands.
            GameCore.m_battle.battle_commander.Add(battleCommander);
            GameCore.m_battle.battle_commander_tactics.Add(battleCommanderTactics);

            SetState(State.Default);
            SetVisibleAllUI(false);
            commandEnd();
        }
    }
}
