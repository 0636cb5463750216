/*
 * Runs the battle command menu in which each party member who can act picks a command in turn.
 * Update drives a state machine with command list, target choice, escape notice, info screen,
 * reset confirmation and reset wait states; the command and target states also redraw the windows
 * and the skill list every frame. Each choice is checked against the acting unit's wp or jp and
 * saved on that unit's BattleUnit, and the skill's targetFlag decides whether a target choice
 * follows. After the last member decides, ThrowCommandList appends Command entries to
 * BattleWork.selected_command and the callback given to ActionCommandEnd is invoked. SetUpRef and
 * Init (or Reset) must run before Update, and commander mode or sarah_commander_flag makes the
 * public entry points return early.
 */
using BattleLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Per-member progress is kept on the BattleUnit objects in GameCore.m_battle._unit_players
/// (_selectSkillId, _selectTargetNum, _cursorPage, _cursorLine, _menuScroll), so going back to an
/// earlier member can restore that member's cursor and clear its choice.
/// </summary>
public class CommandMode
{
    /// <summary>
    /// Absolute index of the first command shown. The list shows six rows, from menuScroll to
    /// menuScroll + 5, and SetMenuScroll and PushDownButton keep cursorLine inside that range.
    /// </summary>
    private int menuScroll;

    /// <summary>
    /// Number of commands on the current page. The PageDraw methods set it every frame, and it is
    /// set to 0 when the acting member changes, so the scroll logic treats the list as short until
    /// the next draw.
    /// </summary>
    private int menuElement;

    /// <summary>
    /// Copied from GameCore.m_battle.memberMax in InitMenu; it is the loop bound in
    /// OverWriteDefPage.
    /// </summary>
    private int memberMax;

    /// <summary>
    /// Absolute index into commandPageList[cursorPage], not the on-screen row. The row is
    /// cursorLine - menuScroll, which is also the index into commandTouch.
    /// </summary>
    private int cursorLine;

    /// <summary>
    /// Index into commandPageList. NormalCommandFixedDraw sends pages below 4, page 4, page 5 and
    /// page 6 to four different draw methods.
    /// </summary>
    private int cursorPage;

    /// <summary>
    /// Target cursor in CHOOSE state, used as an index into characterTouch. It is stored as
    /// _selectTargetNum, with 10 added when cursorTargetType is ENEMY.
    /// </summary>
    public int targetIdx;

    /// <summary>
    /// Filled by the menuTouch AddTouch* calls when targeting starts, then passed to
    /// CharaCursorInput as the range the target cursor may move in.
    /// </summary>
    private int targetCursorCount;

    private bool isDefence;

    /// <summary>
    /// Set when a page-5 command is chosen, then passed to ReturnShape together with isDefence.
    /// </summary>
    private bool isSpell;

    /// <summary>
    /// Index into infoResetTouch for the reset dialog. It starts at 1, and only choice 0 confirms
    /// the reset in StateResetPushDecide.
    /// </summary>
    private int infoCursorLine;

    private List<int> targetIdxList;

    private string currentTouchObjName;

    /// <summary>
    /// Name of the row or target under the cursor, written again each frame. A touch-up with the
    /// same name counts as a second touch and triggers PushDecide.
    /// </summary>
    private string prevTouchObjName;

    /// <summary>
    /// Text of the highlighted row. The page draw methods fill it and DrawColorString draws it
    /// again on top in the flashing colour; hiding the UI clears it.
    /// </summary>
    private string currentDrawString;

    private string currentTouchInfoName;

    /// <summary>
    /// Same double-touch scheme as prevTouchObjName, applied to the two reset-dialog choices.
    /// </summary>
    private string prevTouchInfoName;

    /// <summary>
    /// Brightness of the flashing highlight, kept between 0 and 1 by StrFlashingUpdate.
    /// </summary>
    private float strColor;

    /// <summary>
    /// Step added to strColor on each StrFlashingUpdate call, either +0.1 or -0.1.
    /// </summary>
    private float strColorAdd;

    private bool isDoubleTouch;

    /// <summary>
    /// Index into _unit_players of the member whose command is being chosen.
    /// </summary>
    public int actCharNum;

    /// <summary>
    /// Number of members who have already decided this round. It is compared with EndAct() - 1 to
    /// tell whether the current member is the last, and while it is nonzero the return button is
    /// shown so the player can step back.
    /// </summary>
    private int actCount;

    /// <summary>
    /// False until battleEffect.SpinCharacter reports that the acting member has finished its spin.
    /// StateUpdate does nothing else until then, and every change of member clears it so the spin
    /// plays again.
    /// </summary>
    private bool isSpined;

    private bool isStick;

    /// <summary>
    /// Stops PushInfo from running again while the info screen is open, so prevPhaseStack gets only
    /// one entry. StateInfoPushReturn sets it back to true.
    /// </summary>
    private bool isEnableTouchInfo;

    private const float TIME_COUNT = 10f;

    private float[] strTimer;

    private float strTimeAdd;

    private string[][] strArray;

    private int[] strIndexes;

    private bool isResetWindowVisible;

    /// <summary>
    /// Selects which handler StateUpdate calls. NONE has no handler, so the class stays idle until
    /// Reset or Init sets COMMAND again.
    /// </summary>
    private CommandMode.CommandModeState state;

    /// <summary>
    /// NORMAL shows the command list and accepts list input, INFO blocks list input, and NONE hides
    /// the command UI through UiUnEnableUpdate.
    /// </summary>
    private CommandMode.UI_PHASE UIPhase;

    private CommandMode.UI_PHASE currentUIPhase;

    /// <summary>
    /// Kind of target being chosen. ENEMY makes the decision add 10 to the stored target index; the
    /// other values store it unchanged.
    /// </summary>
    private CommandMode.CursorTargetType cursorTargetType;

    private Stack<CommandMode.CommandModeState> prevStateStack;

    /// <summary>
    /// PushInfo pushes the phase that was active, and StateInfoPushReturn pops it back into
    /// UIPhase, so the two must stay paired.
    /// </summary>
    private Stack<CommandMode.UI_PHASE> prevPhaseStack;

    /// <summary>
    /// One list of command ids per page; each id indexes BattleDataList.commandSkillDataList.
    /// menuPage.MakePageCommand builds it for actCharNum, and it is rebuilt whenever the acting
    /// member changes.
    /// </summary>
    private List<List<int>> commandPageList;

    /// <summary>
    /// Callback stored by ActionCommandEnd. It is invoked once when the round of choices finishes,
    /// so it must be set before a final decision can happen.
    /// </summary>
    private Action commandEnd;

    /// <summary>
    /// The literal 6 used for the visible row count and for scrolling throughout this class has the
    /// same value as this constant.
    /// </summary>
    private const int MENU_MAX = 6;

    private const int BASE_PANTI = 0;

    private const int BASE_KEN = 1;

    private const int BASE_TAIKEN = 2;

    private const int BASE_ONO = 3;

    private const int BASE_KONBOU = 4;

    private const int BASE_SYOUKEN = 5;

    private const int BASE_YARI = 6;

    private const int BASE_YUMI = 7;

    private const int BASE_SALVE = 8;

    private const int BASE_SEIREI = 10;

    private const int BASE_KASEI = 11;

    private const int BASE_EIKYUU = 12;

    private const int BASE_TATE = 167;

    private BattleCommandWindow window;

    private BattleArtPointWindow pointWindow;

    private BattleResetWindow resetWindow;

    private BattleButtonReturn returnButton;

    private BattleButtonReset resetButton;

    private CommandPageNameWindow commandPageNameWindow;

    private BattleCharaNameWindow charaNameWindow;

    private BattleButtonTri buttonTri;

    private BattleEffect battleEffect;

    private CommandDescText commandDescWindow;

    private CommandCursor commandCursor;

    private BattleEscapeWindow escapeWindow;

    private BattleMenu.BattleMenuCursor menuCursor;

    private BattleMenu.BattleMenuConfiguration menuConfig;

    private BattleMenu.BattleMenuTouch menuTouch;

    private BattleMenu.BattleMenuPage menuPage;

    private BattleMenu.BattleMenuInfo menuInfo;

    private bool isDrawEscapeWindow;

    /// <summary>
    /// The draw methods use the literals 593, 200, 465, 126 and 123 directly; these constants hold
    /// the same values for the cost number, name and cost-text columns and their y offsets.
    /// </summary>
    private const int POINT_POS_X = 593;

    private const int COMMAND_POS_X = 200;

    private const int COST_POS_X = 465;

    private const int COMMAND_POS_Y = 126;

    private const int COST_POS_Y = 126;

    private const int JAP_POINT_POS_Y = 123;

    /// <summary>
    /// Touch-rect names for the six visible command rows, indexed by on-screen row (cursorLine -
    /// menuScroll), not by absolute line.
    /// </summary>
    private string[] commandTouch = new string[]
    {
        "commander_txt_00",
        "commander_txt_01",
        "commander_txt_02",
        "commander_txt_03",
        "commander_txt_04",
        "commander_txt_05"
    };

    /// <summary>
    /// Touch-rect names for the target choices, indexed by targetIdx.
    /// </summary>
    private string[] characterTouch = new string[]
    {
        "chara_txt_00",
        "chara_txt_01",
        "chara_txt_02",
        "chara_txt_03",
        "chara_txt_04",
        "chara_txt_05",
        "chara_txt_06",
        "chara_txt_07",
        "chara_txt_08",
        "chara_txt_09",
        "chara_txt_10"
    };

    /// <summary>
    /// Touch-rect names for the two reset-dialog choices; index 0 confirms the reset.
    /// </summary>
    private string[] infoResetTouch = new string[]
    {
        "info_txt_00",
        "info_txt_01"
    };

    /// <summary>
    /// Clears every registered touch rect and replaces every window and helper with a new instance,
    /// so each Init starts from fresh objects. It then hides the three battle menu buttons and the
    /// two guides until NormalUIUpdate shows them.
    /// </summary>
    private void SetUp()
    {
        InputManager.remove_touch_rect_all();
        this.window = new BattleCommandWindow();
        this.pointWindow = new BattleArtPointWindow();
        this.resetWindow = new BattleResetWindow();
        this.returnButton = new BattleButtonReturn();
        this.resetButton = new BattleButtonReset();
        this.commandPageNameWindow = new CommandPageNameWindow();
        this.escapeWindow = new BattleEscapeWindow();
        this.charaNameWindow = new BattleCharaNameWindow();
        this.buttonTri = new BattleButtonTri();
        this.commandDescWindow = new CommandDescText();
        this.commandCursor = new CommandCursor();
        this.menuCursor = new BattleMenu.BattleMenuCursor();
        this.menuConfig = new BattleMenu.BattleMenuConfiguration();
        this.menuTouch = new BattleMenu.BattleMenuTouch();
        this.menuPage = new BattleMenu.BattleMenuPage();
        this.menuInfo = new BattleMenu.BattleMenuInfo();
        this.prevStateStack = new Stack<CommandMode.CommandModeState>();
        this.prevPhaseStack = new Stack<CommandMode.UI_PHASE>();
        this.commandPageList = new List<List<int>>();
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false, MenuButton.BUTTON_TYPE.INFO);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false, MenuButton.BUTTON_TYPE.TACTICS);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false, MenuButton.BUTTON_TYPE.FORMATION);
        MenuManager.Instance.SetMenuGuide(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, MenuGuide.GUIDE_TYPE.PAGE);
        MenuManager.Instance.SetMenuGuideVisible(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, false);
        MenuManager.Instance.SetMenuGuide(MenuGuide.GUIDE_POSITION.RIGHT, MenuGuide.GUIDE_TYPE.RESET);
        MenuManager.Instance.SetMenuGuideVisible(MenuGuide.GUIDE_POSITION.RIGHT, false);
    }

    /// <summary>
    /// Stores the effect object that StateUpdate uses for SpinCharacter and that the turn-ending
    /// paths use for ReturnShape. It must be called before the first Update.
    /// </summary>
    public void SetUpRef(BattleEffect _effect)
    {
        this.battleEffect = _effect;
    }

    /// <summary>
    /// In commander mode it returns at once and creates nothing. Otherwise the order matters: SetUp
    /// creates the objects, InitMenu picks the first selectable member, MakePageCommand builds that
    /// member's pages, and page, line and scroll are reset in that order because each call needs
    /// the values before it.
    /// </summary>
    public void Init()
    {
        if (GameCore.m_partyWork.Is_CommanderMode())
        {
            return;
        }
        this.SetUp();
        this.menuInfo.Init();
        this.InitMenu();
        this.InitTimer();
        this.InitWindow();
        this.returnButton.Init();
        this.resetButton.Init();
        this.buttonTri.Init();
        this.commandCursor.Init();
        this.commandPageList = this.menuPage.MakePageCommand(this.actCharNum);
        this.cursorPage = this.menuCursor.GetResetCommandCursorPage(this.commandPageList, this.actCharNum);
        this.cursorLine = this.menuCursor.GetResetCommandCursorLine(this.commandPageList, this.actCharNum, this.cursorPage);
        this.menuScroll = this.menuCursor.GetResetCommandMenuScroll(this.actCharNum, this.commandPageList, this.cursorPage, this.cursorLine);
        this.buttonTri.AllVisible(false);
        this.state = CommandMode.CommandModeState.COMMAND;
        this.UIPhase = CommandMode.UI_PHASE.NORMAL;
        this.currentUIPhase = this.UIPhase;
    }

    /// <summary>
    /// Starting strColor at 1 with a step of -0.1 makes the highlight begin by dimming. actCharNum
    /// comes from ResetActChara, so it is the first unit that passes can_command_select.
    /// </summary>
    private void InitMenu()
    {
        this.menuScroll = 0;
        this.targetIdx = 0;
        this.targetCursorCount = 0;
        this.currentDrawString = string.Empty;
        this.currentTouchObjName = string.Empty;
        this.prevTouchObjName = string.Empty;
        this.currentTouchInfoName = string.Empty;
        this.prevTouchInfoName = string.Empty;
        this.infoCursorLine = 1;
        this.strColor = 1f;
        this.strColorAdd = -0.1f;
        this.isDoubleTouch = false;
        this.actCharNum = this.ResetActChara();
        this.actCount = 0;
        this.isDefence = false;
        this.isSpell = false;
        this.isEnableTouchInfo = true;
        this.memberMax = GameCore.m_battle.memberMax;
    }

    private void InitTimer()
    {
    }

    private void InitWindow()
    {
        this.window.Init();
        this.pointWindow.Initialize();
        this.resetWindow.Init();
        this.escapeWindow.Init();
        this.commandPageNameWindow.Init();
        this.charaNameWindow.Initialize();
        this.commandDescWindow.Init();
    }

    /// <summary>
    /// Does nothing while sarah_commander_flag is set or the party is in commander mode; either
    /// check alone is enough to skip the frame.
    /// </summary>
    public void Update()
    {
        if (BattleWork.sarah_commander_flag)
        {
            return;
        }
        if (GameCore.m_battle._party_work.Is_CommanderMode())
        {
            return;
        }
        this.StateUpdate();
    }

    /// <summary>
    /// Until the acting member's spin has finished, only the spin is advanced and UIPhase is forced
    /// to NORMAL, so the list appears once the spin ends. After that the handler for the current
    /// state runs.
    /// </summary>
    private void StateUpdate()
    {
        if (!this.isSpined)
        {
            this.isSpined = this.battleEffect.SpinCharacter(this.actCharNum);
            this.UIPhase = CommandMode.UI_PHASE.NORMAL;
            return;
        }
        switch (this.state)
        {
            case CommandMode.CommandModeState.COMMAND:
                {
                    this.CommandInputUpdate();
                    this.CommandInternalUpdate();
                    break;
                }
            case CommandMode.CommandModeState.CHOOSE:
                {
                    this.ChooseInputUpdate();
                    break;
                }
            case CommandMode.CommandModeState.ESCAPE:
                {
                    this.EscapeUpdate();
                    break;
                }
            case CommandMode.CommandModeState.INFO:
                {
                    this.StateInfoUpdate();
                    break;
                }
            case CommandMode.CommandModeState.RESET:
                {
                    this.StateResetUpdate();
                    break;
                }
            case CommandMode.CommandModeState.RESET_WAIT:
                {
                    this.StateResetWaitUpdate();
                    break;
                }
        }
        // The check reads state after the handler has run, so a handler that leaves COMMAND or
        // CHOOSE (for INFO, ESCAPE or NONE) also skips this frame's window drawing.
        if (this.state == CommandMode.CommandModeState.COMMAND || this.state == CommandMode.CommandModeState.CHOOSE)
        {
            this.InternalUpdate();
            this.LateUpdate();
        }
    }

    /// <summary>
    /// SetMenuScroll runs first so the scroll position used by the later draw calls already matches
    /// the current cursorLine.
    /// </summary>
    private void InternalUpdate()
    {
        this.SetMenuScroll();
        this.SetPoint();
        this.SetWindowSize();
        this.SetCharaName();
    }

    private void SetPoint()
    {
        int actCharNum = this.actCharNum;
        int cursorPage = this.cursorPage;
        int c;
        int cur;
        BattleLogic.BattleUnit[] _unit_players = GameCore.m_battle._unit_players;
        bool _reoneed_flag = _unit_players[actCharNum]._reoneed_flag;
        if (BattleWork.byuunei_btl_at_sky_flag && actCharNum == 1)
        {
            if (0 < this.cursorLine && this.cursorLine < 4 && cursorPage == 4)
            {
                c = GameCore.m_battle._unit_players[actCharNum].jp;
                cur = GameCore.m_battle._unit_players[actCharNum].max_jp;
            }
            else
            {
                c = GameCore.m_battle._unit_players[actCharNum].wp;
                cur = GameCore.m_battle._unit_players[actCharNum].max_wp;
            }
        }
        else if (!_reoneed_flag && cursorPage == 5)
        {
            c = GameCore.m_battle._unit_players[actCharNum].jp;
            cur = GameCore.m_battle._unit_players[actCharNum].max_jp;
        }
        else
        {
            c = GameCore.m_battle._unit_players[actCharNum].wp;
            cur = GameCore.m_battle._unit_players[actCharNum].max_wp;
        }
        this.pointWindow.SetCommandPoint(c, cur);
    }

    private void SetMenuScroll()
    {
        if (this.menuElement < 6)
        {
            this.menuScroll = 0;
        }
        // Caps the scroll at menuElement - 6, the last position that still fills all six rows;
        // with 8 commands the maximum scroll is 2.
        if (6 <= this.menuElement && this.menuElement - 6 < this.menuScroll)
        {
            this.menuScroll = this.menuElement - 6;
        }
        if (this.cursorLine < this.menuScroll)
        {
            this.menuScroll = this.cursorLine;
        }
        if (this.menuScroll + 6 <= this.cursorLine)
        {
            this.menuScroll = this.cursorLine - 6 + 1;
        }
    }

    /// <summary>
    /// The window height is 20 plus 40 per row. Three commands give 20 + 3 * 40 = 140, and more
    /// than six use the fixed 260, which equals 20 + 6 * 40.
    /// </summary>
    private void SetWindowSize()
    {
        int num = this.menuElement;
        if (6 < num)
        {
            this.window.SetWindowSize(450, 260);
            return;
        }
        this.window.SetWindowSize(450, 20 + num * 40);
    }

    /// <summary>
    /// The hero uses BattleWork.GetHeroName. Name indices 258 and 282 use MenuListText entries 259
    /// and 283. Any other index is looked up in the script data's npcName table by name index and
    /// current language.
    /// </summary>
    private void SetCharaName()
    {
        if (BattleWork.IsHero(this.charaNameWindow.GetNameIdx(this.actCharNum)))
        {
            this.charaNameWindow.SetWindowCharaName(BattleWork.GetHeroName());
            return;
        }
        if (this.charaNameWindow.GetNameIdx(this.actCharNum) == 258)
        {
            this.charaNameWindow.SetWindowCharaName(MenuListText.GetText_BtlUse(1, 259, GameCore.m_userProfile.language));
            return;
        }
        if (this.charaNameWindow.GetNameIdx(this.actCharNum) == 282)
        {
            this.charaNameWindow.SetWindowCharaName(MenuListText.GetText_BtlUse(1, 283, GameCore.m_userProfile.language));
            return;
        }
        this.charaNameWindow.SetWindowCharaName(GameCore.m_scriptDrive.data.npcName[this.charaNameWindow.GetNameIdx(this.actCharNum), GameCore.m_userProfile.language]);
    }

    /// <summary>
    /// Draws or updates every command-mode widget after the frame's state logic has run, and ends
    /// with MenuManager.Update so the shared menu buttons draw last.
    /// </summary>
    private void LateUpdate()
    {
        this.window.Draw();
        this.pointWindow.Draw();
        this.returnButton.Update();
        this.resetButton.Update();
        this.commandPageNameWindow.Draw();
        this.charaNameWindow.Draw();
        this.commandDescWindow.Draw();
        this.buttonTri.Draw();
        this.commandCursor.Draw();
        MenuManager.Instance.Update();
    }

    /// <summary>
    /// Draws the highlighted row again in the flashing colour, white when the command is affordable
    /// and half-brightness gray when not. The cost is worked out the same way as in
    /// PushDecidePhaseCommand. The _line argument only selects the command id; the screen row is
    /// recomputed from cursorLine - menuScroll.
    /// </summary>
    private void DrawColorString(string _str, int _page, int _line)
    {
        List<CommandSkillData> commandSkillDataList = BattleDataList.commandSkillDataList;
        List<List<int>> list = this.commandPageList;
        BattleLogic.BattleUnit battleUnit = GameCore.m_battle._unit_players[this.actCharNum];
        int num3 = 0;
        BattleLogic.BattleUnit[] _unit_players = GameCore.m_battle._unit_players;
        int num4 = list[_page][_line];
        bool _reoneed_flag = battleUnit._reoneed_flag;
        bool _player_or_enemy_id = battleUnit._player_or_enemy_id != 258;
        if (this.UIPhase != CommandMode.UI_PHASE.NONE && !this.menuPage.IsBattleItems(list, _page, _line))
        {
            // Battle items keep a cost of 0, which later counts as always affordable. Final strike
            // costs the unit's whole current wp and quick time its whole current jp.
            num3 = int.Parse(commandSkillDataList[num4].costPoint);
            if (this.menuPage.IsFinalStrike(list, _page, _line))
            {
                num3 = battleUnit.wp;
            }
            else if (this.menuPage.IsQuickTime(list, _page, _line))
            {
                num3 = battleUnit.jp;
            }
            else if (!_player_or_enemy_id)
            {
                if (this.cursorLine > 0 && this.cursorLine < 4)
                {
                    num3 = battleUnit.use_jp_calc(num4);
                }
                else
                {
                    num3 = battleUnit.use_wp_calc(num4);
                }
            }
            else if (!_reoneed_flag && _page == 5)
            {
                num3 = battleUnit.use_jp_calc(num4);
            }
            else
            {
                num3 = battleUnit.use_wp_calc(num4);
            }
        }
        int x = 0;
        int num5 = 0;
        this.StrFlashingUpdate();
        Color color;
        // Vertical position: language 1 uses 126 and other languages 120, plus 40 per on-screen
        // row, so row 2 is drawn at y 206 or 200.
        _line = this.cursorLine - this.menuScroll;
        if (GameCore.m_userProfile.language == 1)
        {
            x = 200;
            num5 = 126 + _line * 40;
        }
        else
        {
            x = 200;
            num5 = 120 + _line * 40;
        }
        if (battleUnit._player_or_enemy_id == 258)
        {
            if (_page == 4)
            {
                if (this.cursorLine == 0)
                {
                    if (num3 != 0 && battleUnit.wp < num3)
                    {
                        color = this.GetStringColor(CommandMode.COLOR_TYPE.GRAY);
                    }
                    else
                    {
                        color = this.GetStringColor(CommandMode.COLOR_TYPE.WHITE);
                    }
                }
                else if (this.cursorLine == 4)
                {
                    if (num3 != 0 && battleUnit.wp < num3)
                    {
                        color = this.GetStringColor(CommandMode.COLOR_TYPE.GRAY);
                    }
                    else if (!_unit_players[0].can_act())
                    {
                        color = this.GetStringColor(CommandMode.COLOR_TYPE.GRAY);
                    }
                    else
                    {
                        color = this.GetStringColor(CommandMode.COLOR_TYPE.WHITE);
                    }
                }
                else if (num3 != 0 && battleUnit.jp < num3)
                {
                    color = this.GetStringColor(CommandMode.COLOR_TYPE.GRAY);
                }
                else
                {
                    color = this.GetStringColor(CommandMode.COLOR_TYPE.WHITE);
                }
            }
            else
            {
                color = this.GetStringColor(CommandMode.COLOR_TYPE.WHITE);
            }
        }
        else if (!_reoneed_flag && _page == 5)
        {
            // On page 5 without _reoneed_flag, the row is gray if jp is short, if the cost text is
            // "255" and jp is 0 or less, or if the unit is berserk.
            if (num3 != 0 && battleUnit.jp < num3 || (commandSkillDataList[num4].costPoint == "255" && battleUnit.jp <= 0 || battleUnit._berserker_flag))
            {
                color = this.GetStringColor(CommandMode.COLOR_TYPE.GRAY);
            }
            else
            {
                color = this.GetStringColor(CommandMode.COLOR_TYPE.WHITE);
            }
        }
        else if (num3 != 0 && battleUnit.wp < num3 || (commandSkillDataList[num4].costPoint == "255" && battleUnit.wp <= 0 || _page != 6 && this.cursorLine != 0 && battleUnit._berserker_flag))
        {
            color = this.GetStringColor(CommandMode.COLOR_TYPE.GRAY);
        }
        else
        {
            color = this.GetStringColor(CommandMode.COLOR_TYPE.WHITE);
        }
        int frame = 0;
        int escapeColor = 3;
        float num6 = 0.9f;
        if (1f < num6)
        {
            num6 = 1f;
        }
        GS.DrawStringMenu(_str, x, num5, 0, color, GS.FontEffect.CURSOR, frame, escapeColor, num6);
    }

    /// <summary>
    /// Produces a triangle wave. strColor falls by 0.1 from 1 until it drops below 0, is clamped to
    /// 0 and starts rising, then is clamped to 1 once it passes 1. Each DrawColorString call
    /// advances it one step.
    /// </summary>
    private void StrFlashingUpdate()
    {
        this.strColor += this.strColorAdd;
        if (1f < this.strColor && 0f < this.strColorAdd)
        {
            this.strColor = 1f;
            this.strColorAdd = -0.1f;
        }
        if (this.strColor < 0f && this.strColorAdd < 0f)
        {
            this.strColor = 0f;
            this.strColorAdd = 0.1f;
        }
    }

    /// <summary>
    /// Builds an opaque gray-scale colour from strColor. WHITE keeps it as it is and GRAY halves
    /// it, so strColor 0.6 gives (0.6, 0.6, 0.6) or (0.3, 0.3, 0.3). RED has no case and comes out
    /// the same as WHITE.
    /// </summary>
    private Color GetStringColor(CommandMode.COLOR_TYPE _type)
    {
        float num = this.strColor;
        float num2 = this.strColor;
        float num3 = this.strColor;
        switch (_type)
        {
            case CommandMode.COLOR_TYPE.WHITE:
                {
                    num *= 1f;
                    num2 *= 1f;
                    num3 *= 1f;
                    break;
                }
            case CommandMode.COLOR_TYPE.GRAY:
                {
                    num /= 2f;
                    num2 /= 2f;
                    num3 /= 2f;
                    break;
                }
        }
        return new Color(num, num2, num3, 1f);
    }

    /// <summary>
    /// Reads this frame's touch-up name once and sends it through two switches. The first handles
    /// named buttons and touches on rows, and the second handles the same input as mapped by
    /// menuConfig, so one release can trigger both paths. At the end the cursor is pinned back to
    /// the highlighted row.
    /// </summary>
    private void CommandInputUpdate()
    {
        if (this.UIPhase == CommandMode.UI_PHASE.INFO)
        {
            return;
        }
        if (this.state != CommandMode.CommandModeState.COMMAND && this.UIPhase == CommandMode.UI_PHASE.NORMAL)
        {
            return;
        }
        string buttonNameTouchUp = InputManager.get_button_name_touch_up(0);
        switch (buttonNameTouchUp)
        {
            case "btn_battle_left":
                {
                    this.PushInfo();
                    this.infoCursorLine = 1;
                    break;
                }
            case "btn_return":
                {
                    this.PushReturn();
                    break;
                }
            case "R_btn":
                {
                    this.PushRightButton();
                    break;
                }
            case "L_btn":
                {
                    this.PushLeftButton();
                    break;
                }
            case "D_btn":
                {
                    this.PushDownButton();
                    break;
                }
            default:
                {
                    if (this.UIPhase == CommandMode.UI_PHASE.NORMAL)
                    {
                        // Touching a visible row moves cursorLine to that row's absolute line,
                        // using menuScroll as the offset, and the cursor sprite follows.
                        if (this.commandCursor.CursorTouch(ref this.cursorLine, this.commandTouch, buttonNameTouchUp, this.menuScroll))
                        {
                            this.SetMenuScroll();
                            this.commandCursor.SetCursor(this.commandTouch, this.commandTouch[this.cursorLine - this.menuScroll]);
                        }
                        // A touch on a row that differs from prevTouchObjName only selects it and
                        // plays the select sound. Because the end of this method sets
                        // prevTouchObjName to the highlighted row, touching the already
                        // highlighted row decides at once; for example, with the cursor on row 2,
                        // a touch on "commander_txt_02" calls PushDecide.
                        if (this.IsTouchString(buttonNameTouchUp))
                        {
                            if (buttonNameTouchUp == this.prevTouchObjName)
                            {
                                this.isDoubleTouch = true;
                            }
                            if (buttonNameTouchUp != this.prevTouchObjName)
                            {
                                SoundManager.PlaySE(Sound.getSeName(0, 17));
                                this.currentTouchObjName = buttonNameTouchUp;
                                this.prevTouchObjName = buttonNameTouchUp;
                                this.isDoubleTouch = false;
                            }
                            if (this.isDoubleTouch)
                            {
                                this.PushDecide();
                            }
                        }
                    }
                    break;
                }
        }
        // Mapped input codes: 4 and 512 move to the left page, 8 and 256 to the right page, and 16
        // decides; these three act only in the NORMAL phase. Code 32 returns, 64 opens info, and
        // 128 is ignored. Any other non-negative code is passed to CursorInput as a cursor move.
        int menuInputRelatedToTouch = this.menuConfig.GetMenuInputRelatedToTouch(buttonNameTouchUp, this.returnButton, true);
        switch (menuInputRelatedToTouch)
        {
            case 4:
                {
                    if (this.UIPhase == CommandMode.UI_PHASE.NORMAL)
                    {
                        this.PushLeftButton();
                    }
                    break;
                }
            case 8:
                {
                    if (this.UIPhase == CommandMode.UI_PHASE.NORMAL)
                    {
                        this.PushRightButton();
                    }
                    break;
                }
            case 16:
                {
                    if (this.UIPhase == CommandMode.UI_PHASE.NORMAL)
                    {
                        this.PushDecide();
                    }
                    break;
                }
            case 32:
                {
                    this.PushReturn();
                    break;
                }
            case 64:
                {
                    this.PushInfo();
                    break;
                }
            case 128:
                {
                    break;
                }
            case 256:
                {
                    if (this.UIPhase == CommandMode.UI_PHASE.NORMAL)
                    {
                        this.PushRightButton();
                    }
                    break;
                }
            case 512:
                {
                    if (this.UIPhase == CommandMode.UI_PHASE.NORMAL)
                    {
                        this.PushLeftButton();
                    }
                    break;
                }
            default:
                {
                    // CursorInput moves cursorLine within 0 to menuElement - 1 and returns true
                    // when it moved; only then do the sound and scroll adjustment run.
                    if (this.UIPhase != CommandMode.UI_PHASE.INFO && menuInputRelatedToTouch > -1 && this.commandCursor.CursorInput(ref this.cursorLine, menuInputRelatedToTouch, 1, this.menuElement))
                    {
                        SoundManager.PlaySE(Sound.getSeName(0, 17));
                        this.SetMenuScroll();
                        this.commandCursor.SetCursor(this.commandTouch, this.commandTouch[this.cursorLine - this.menuScroll]);
                    }
                    break;
                }
        }
        // Runs every frame whatever the input, so the cursor sprite and prevTouchObjName always
        // match the highlighted row for the next frame's double-touch check.
        this.commandCursor.commandCursor.SetVisible(true);
        this.commandCursor.SetCursor(this.commandTouch, this.commandTouch[this.cursorLine - this.menuScroll]);
        this.prevTouchObjName = this.commandTouch[this.cursorLine - this.menuScroll];
    }

    /// <summary>
    /// Hides the target cursor (index 1) while the command list is active, refreshes the down and
    /// return buttons, then shows or hides the command UI according to UIPhase.
    /// </summary>
    private void CommandInternalUpdate()
    {
        this.commandCursor.SetVisible(false, 1);
        this.CheckDownButtonDraw();
        this.CheckReturnButtonDraw();
        this.UIPhaseUpdate();
    }

    /// <summary>
    /// The down button is shown only when the page has more than six commands, since only then can
    /// PushDownButton scroll.
    /// </summary>
    private void CheckDownButtonDraw()
    {
        if (this.UIPhase == CommandMode.UI_PHASE.NORMAL)
        {
            if (6 < this.menuElement)
            {
                this.buttonTri.SetDownButton(true);
                return;
            }
            this.buttonTri.SetDownButton(false);
        }
    }

    /// <summary>
    /// The return button appears only after at least one member has decided, because in COMMAND
    /// state it steps back to the previous member.
    /// </summary>
    private void CheckReturnButtonDraw()
    {
        if (this.UIPhase == CommandMode.UI_PHASE.NORMAL)
        {
            if (this.actCount != 0)
            {
                this.SetPosReturnButton(BattleButtonReturn.POS_TYPE.UP);
                this.SetVisibleReturnButton(true);
                return;
            }
            this.SetPosReturnButton(BattleButtonReturn.POS_TYPE.UP);
            this.SetVisibleReturnButton(false);
        }
    }

    /// <summary>
    /// Target selection. prevTouchObjName is set to the current target before the touch is read, so
    /// touching the highlighted target decides right away. Cursor movement is limited by
    /// targetCursorCount and by the targetFlag of the chosen command.
    /// </summary>
    private void ChooseInputUpdate()
    {
        string buttonNameTouchUp = InputManager.get_button_name_touch_up(0);
        this.prevTouchObjName = this.characterTouch[this.targetIdx];
        if (buttonNameTouchUp == "btn_return")
        {
            this.PushReturn();
        }
        else
        {
            if (this.commandCursor.CursorTouch(ref this.targetIdx, this.characterTouch, buttonNameTouchUp, 0))
            {
                this.commandCursor.SetTargetCursor(this.characterTouch, this.characterTouch[this.targetIdx], (int)this.cursorTargetType);
            }
            if (this.IsTouchObj(buttonNameTouchUp))
            {
                if (buttonNameTouchUp == this.prevTouchObjName)
                {
                    this.isDoubleTouch = true;
                }
                if (buttonNameTouchUp != this.prevTouchObjName)
                {
                    this.currentTouchObjName = buttonNameTouchUp;
                    this.prevTouchObjName = buttonNameTouchUp;
                    SoundManager.PlaySE(Sound.getSeName(0, 17));
                    this.isDoubleTouch = false;
                }
                if (this.isDoubleTouch)
                {
                    this.PushDecide();
                }
            }
        }
        // Code 16 decides the target, code 32 returns to the command list, and any other
        // non-negative code moves the target cursor; the select sound plays only when
        // CharaCursorInput reports that the cursor moved.
        int menuInputRelatedToTouch = this.menuConfig.GetMenuInputRelatedToTouch(buttonNameTouchUp, this.returnButton, true);
        if (menuInputRelatedToTouch != 16)
        {
            if (menuInputRelatedToTouch != 32)
            {
                if (menuInputRelatedToTouch > -1 && this.commandCursor.CharaCursorInput(ref this.targetIdx, menuInputRelatedToTouch, this.targetCursorCount, this.GetBecomeCursorStick(this.commandPageList[this.cursorPage][this.cursorLine])))
                {
                    this.commandCursor.SetTargetCursor(this.characterTouch, this.characterTouch[this.targetIdx], (int)this.cursorTargetType);
                    SoundManager.PlaySE(Sound.getSeName(0, 17));
                }
            }
            else
            {
                this.PushReturn();
            }
        }
        else
        {
            this.PushDecide();
        }
        this.commandCursor.SetTargetCursor(this.characterTouch, this.characterTouch[this.targetIdx], (int)this.cursorTargetType);
        this.ChooseInternalUpdate();
    }

    /// <summary>
    /// Keeps the command windows and row touch rects removed while a target is being chosen. The
    /// return button sits in the lower position only while state is still CHOOSE; after a decision
    /// moved state on, it is hidden.
    /// </summary>
    private void ChooseInternalUpdate()
    {
        this.VisibleUI(false);
        this.RemoveTouchCommand();
        if (this.state == CommandMode.CommandModeState.CHOOSE)
        {
            this.SetVisibleReturnButton(true);
            this.SetPosReturnButton(BattleButtonReturn.POS_TYPE.DOWN);
        }
        else
        {
            this.SetVisibleReturnButton(false);
        }
        this.commandCursor.selectCursor.SetVisible(true);
    }

    /// <summary>
    /// Any phase other than NORMAL hides the whole command UI every frame.
    /// </summary>
    private void UIPhaseUpdate()
    {
        CommandMode.UI_PHASE uI_PHASE = this.UIPhase;
        if (uI_PHASE != CommandMode.UI_PHASE.NORMAL)
        {
            this.UiUnEnableUpdate();
            return;
        }
        this.NormalUpdate();
    }

    /// <summary>
    /// Shows or hides the command widgets but always hides the three battle menu buttons, so
    /// passing true does not bring back the info button.
    /// </summary>
    private void VisibleUI(bool _isVisible)
    {
        this.currentDrawString = string.Empty;
        this.window.SetVisible(_isVisible);
        this.pointWindow.SetVisible(_isVisible);
        this.commandPageNameWindow.SetVisible(_isVisible);
        this.charaNameWindow.SetVisible(_isVisible);
        this.buttonTri.SetDownButton(_isVisible);
        this.buttonTri.SetHorizontalButton(_isVisible);
        this.commandDescWindow.SetVisible(_isVisible);
        this.commandCursor.SetVisible(_isVisible, 0);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false, MenuButton.BUTTON_TYPE.INFO);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false, MenuButton.BUTTON_TYPE.TACTICS);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false, MenuButton.BUTTON_TYPE.FORMATION);
    }

    private void SetState(CommandMode.CommandModeState st)
    {
        this.state = st;
    }

    /// <summary>
    /// Hides every command-mode widget, including the escape window, both cursor layers, the return
    /// and reset buttons and the page guide, and clears the highlighted text.
    /// </summary>
    private void UiUnEnableUpdate()
    {
        this.currentDrawString = string.Empty;
        this.window.SetVisible(false);
        this.pointWindow.SetVisible(false);
        this.commandPageNameWindow.SetVisible(false);
        this.escapeWindow.SetVisible(false);
        this.charaNameWindow.SetVisible(false);
        this.buttonTri.SetDownButton(false);
        this.buttonTri.SetHorizontalButton(false);
        this.commandDescWindow.SetVisible(false);
        this.commandCursor.SetVisible(false, 0);
        this.commandCursor.SetVisible(false, 1);
        this.returnButton.SetVisible(false);
        this.resetButton.SetVisible(false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false, MenuButton.BUTTON_TYPE.INFO);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false, MenuButton.BUTTON_TYPE.TACTICS);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false, MenuButton.BUTTON_TYPE.FORMATION);
        MenuManager.Instance.SetMenuGuideVisible(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, false);
    }

    /// <summary>
    /// Does nothing in the same modes that skip Update. Reset runs first so per-member state
    /// returns to the first member; then windows are released, commandPageList becomes null and the
    /// helper references are dropped, so Init has to run again before this object is used.
    /// </summary>
    public void Release()
    {
        if (BattleWork.sarah_commander_flag)
        {
            return;
        }
        if (GameCore.m_partyWork.Is_CommanderMode())
        {
            return;
        }
        this.Reset();
        this.UIPhase = CommandMode.UI_PHASE.NONE;
        this.state = CommandMode.CommandModeState.NONE;
        this.window.ReleaseWindow();
        this.pointWindow.Release();
        this.returnButton.Release();
        this.resetButton.Release();
        this.commandPageNameWindow.Release();
        this.escapeWindow.Release();
        this.resetWindow.Release();
        this.charaNameWindow.Release();
        this.buttonTri.Release();
        this.commandDescWindow.Release();
        this.ClearStack();
        this.ReleasePage();
        this.commandCursor.Release();
        this.targetIdx = 0;
        this.RemoveAllTouch();
        this.menuInfo.Release();
        this.menuCursor = null;
        this.menuConfig = null;
        this.menuTouch.Release();
        this.menuTouch = null;
        this.menuPage = null;
        this.menuInfo = null;
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);
        MenuManager.Instance.MenuGuideAllRemove();
    }

    private void ClearStack()
    {
        this.prevStateStack.Clear();
        this.prevPhaseStack.Clear();
    }

    /// <summary>
    /// Removes one entry from each stack; Stack&lt;T&gt;.Pop throws InvalidOperationException if
    /// either stack is empty.
    /// </summary>
    private void DeleateStack()
    {
        this.prevStateStack.Pop();
        this.prevPhaseStack.Pop();
    }

    /// <summary>
    /// Leaves commandPageList null; Init, Reset or a later MakePageCommand call must rebuild it
    /// before any page is drawn.
    /// </summary>
    private void ReleasePage()
    {
        this.commandPageList.Clear();
        this.commandPageList = null;
    }

    /// <summary>
    /// Starts a new round at the first selectable member: touch rects, flags, cursor page, line and
    /// scroll are reset, and the pages are rebuilt after actCharNum is chosen because
    /// MakePageCommand depends on it. UIPhase is left at NONE, so the list stays hidden until
    /// StateUpdate sets NORMAL while the spin is pending.
    /// </summary>
    public void Reset()
    {
        if (BattleWork.sarah_commander_flag)
        {
            return;
        }
        if (GameCore.m_partyWork.Is_CommanderMode())
        {
            return;
        }
        this.ClearStack();
        this.RemoveAllTouch();
        this.currentTouchObjName = string.Empty;
        this.prevTouchObjName = string.Empty;
        this.currentTouchInfoName = string.Empty;
        this.prevTouchInfoName = string.Empty;
        this.actCharNum = this.ResetActChara();
        this.actCount = 0;
        this.menuScroll = 0;
        this.buttonTri.SetDownButton(false);
        this.isStick = false;
        this.isDefence = false;
        this.isSpell = false;
        this.isEnableTouchInfo = true;
        this.targetIdx = this.menuCursor.GetResetTargetCursor(this.targetIdx, true);
        this.cursorTargetType = CommandMode.CursorTargetType.DEFAULT;
        this.commandPageList = this.menuPage.MakePageCommand(this.actCharNum);
        this.cursorPage = this.menuCursor.GetResetCommandCursorPage(this.commandPageList, this.actCharNum);
        this.cursorLine = this.menuCursor.GetResetCommandCursorLine(this.commandPageList, this.actCharNum, this.cursorPage);
        this.menuScroll = this.menuCursor.GetResetCommandMenuScroll(this.actCharNum, this.commandPageList, this.cursorPage, this.cursorLine);
        this.menuInfo.Reset();
        this.infoCursorLine = 1;
        this.UIPhase = CommandMode.UI_PHASE.NONE;
        this.currentUIPhase = this.UIPhase;
        this.state = CommandMode.CommandModeState.COMMAND;
    }

    /// <summary>
    /// Stores the callback for the end of the round and parks the state machine at NONE, so
    /// StateUpdate runs no handler until Reset or Init sets COMMAND again.
    /// </summary>
    public void ActionCommandEnd(Action _nextFunc)
    {
        this.UIPhase = CommandMode.UI_PHASE.NONE;
        this.state = CommandMode.CommandModeState.NONE;
        this.commandEnd = _nextFunc;
    }

    public void ChangeTexture(MenuButton.BUTTON_ID _buttonId, bool _isVisible, MenuButton.BUTTON_TYPE _buttonType)
    {
        MenuManager.Instance.SetVisibleMenuButton(_buttonId, _isVisible, _buttonType);
    }

    public void SetVisibleCommanderButton(MenuButton.BUTTON_ID _buttonId, bool _isVisible)
    {
        MenuManager.Instance.SetVisibleMenuButton(_buttonId, _isVisible);
    }

    public void SetVisibleReturnButton(bool _isVisible)
    {
        this.returnButton.SetVisible(_isVisible);
    }

    public void SetPosReturnButton(BattleButtonReturn.POS_TYPE _type)
    {
        this.returnButton.SetPos(_type);
    }

    /// <summary>
    /// Ignored while the info screen is already open. It saves the current UIPhase for
    /// StateInfoPushReturn, removes the command-row touch rects, builds the info textures and
    /// switches state to INFO.
    /// </summary>
    private void PushInfo()
    {
        if (!this.isEnableTouchInfo)
        {
            return;
        }
        this.RemoveTouchCommand();
        this.prevPhaseStack.Push(this.UIPhase);
        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
        this.isEnableTouchInfo = false;
        this.menuInfo.InfoTextureCreate();
        this.menuConfig.SetResetGuideVisible(true);
        this.SetState(CommandMode.CommandModeState.INFO);
    }

    /// <summary>
    /// Does nothing unless the return button is visible. In COMMAND state it undoes the previous
    /// member's decision; in CHOOSE state it goes back to the current member's command list. The
    /// cancel sound plays whenever the button is visible.
    /// </summary>
    private void PushReturn()
    {
        BattleLogic.BattleUnit[] _unit_players = GameCore.m_battle._unit_players;
        if (!this.returnButton.isVisible)
        {
            return;
        }
        if (this.state == CommandMode.CommandModeState.COMMAND && this.UIPhase != CommandMode.UI_PHASE.INFO)
        {
            this.RemoveAllTouch();
            this.isSpell = false;
            this.isDefence = false;
            this.battleEffect.ReturnShape(this.actCharNum, true, this.isDefence, this.isSpell);
            // Moves to the previous member, clears that member's saved skill and target, and
            // restores the page, line and scroll saved when that member decided. isSpined is
            // cleared so the spin plays again.
            this.actCharNum = this.menuConfig.GetReturnActCharaNum(this.actCharNum);
            this.actCount--;
            this.isSpined = false;
            this.targetIdx = 0;
            this.targetCursorCount = 0;
            this.cursorTargetType = CommandMode.CursorTargetType.DEFAULT;
            _unit_players[this.actCharNum]._selectSkillId = -1;
            _unit_players[this.actCharNum]._selectTargetNum = -1;
            this.cursorPage = _unit_players[this.actCharNum]._cursorPage;
            this.cursorLine = _unit_players[this.actCharNum]._cursorLine;
            this.menuScroll = _unit_players[this.actCharNum]._menuScroll;
            this.UIPhase = CommandMode.UI_PHASE.NONE;
            this.commandPageList = this.menuPage.MakePageCommand(this.actCharNum);
        }
        // Leaving target choice clears only the skill id, keeps the command cursor where it was,
        // and removes the target touch rects.
        if (this.state == CommandMode.CommandModeState.CHOOSE)
        {
            this.menuTouch.RemoveTouchCharacter(this.characterTouch);
            this.targetIdx = 0;
            this.targetCursorCount = 0;
            _unit_players[this.actCharNum]._selectSkillId = -1;
            this.cursorTargetType = CommandMode.CursorTargetType.DEFAULT;
            this.state = CommandMode.CommandModeState.COMMAND;
            this.UIPhase = CommandMode.UI_PHASE.NORMAL;
        }
        BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
    }

    /// <summary>
    /// Decisions in COMMAND state are ignored while the info phase is active; states other than
    /// COMMAND and CHOOSE ignore decisions.
    /// </summary>
    private void PushDecide()
    {
        switch (this.state)
        {
            case CommandMode.CommandModeState.COMMAND:
                {
                    if (this.UIPhase == CommandMode.UI_PHASE.INFO)
                    {
                        return;
                    }
                    this.PushDecidePhaseCommand();
                    return;
                }
            case CommandMode.CommandModeState.CHOOSE:
                {
                    this.PushDecidePhaseChoose();
                    return;
                }
            default:
                {
                    return;
                }
        }
    }

    /// <summary>
    /// Works out the cost of the highlighted command, then either ends the round (escape), refuses
    /// with the buzzer, or saves the choice on the unit and moves on through DiscriminantNext.
    /// Example: a page-5 spell without _reoneed_flag costing 12 while jp is 10 gives 12 &gt; 10, so
    /// the buzzer sounds and nothing is saved.
    /// </summary>
    private void PushDecidePhaseCommand()
    {
        BattleLogic.BattleUnit[] units = GameCore.m_battle._unit_players;
        BattleLogic.BattleUnit battleUnit = units[this.actCharNum];
        List<CommandSkillData> commandSkillDataList = BattleDataList.commandSkillDataList;
        List<List<int>> list = this.commandPageList;
        int num = 0;
        int num2 = this.cursorPage;
        int num3 = this.cursorLine;
        int num4 = 0;
        bool _reoneed_flag = battleUnit._reoneed_flag;
        // Battle items keep cost 0. Final strike uses all current wp and quick time all current
        // jp; other commands take the value from use_jp_calc or use_wp_calc, chosen by unit id,
        // line and page.
        if (!this.menuPage.IsBattleItems(list, num2, num3))
        {
            if (this.menuPage.IsFinalStrike(list, num2, num3))
            {
                num4 = battleUnit.wp;
            }
            else if (this.menuPage.IsQuickTime(list, num2, num3))
            {
                num4 = battleUnit.jp;
            }
            else
            {
                num4 = int.Parse(commandSkillDataList[list[num2][num3]].costPoint);
                if (battleUnit._player_or_enemy_id == 258)
                {
                    if (this.cursorLine == 1 || this.cursorLine == 2 || this.cursorLine == 3)
                    {
                        num4 = battleUnit.use_jp_calc(commandSkillDataList[list[num2][num3]].id);
                    }
                    else
                    {
                        num4 = battleUnit.use_wp_calc(commandSkillDataList[list[num2][num3]].id);
                    }
                }
                else if (num2 == 5)
                {
                    if (_reoneed_flag)
                    {
                        num4 = battleUnit.use_wp_calc(commandSkillDataList[list[num2][num3]].id);
                    }
                    else
                    {
                        num4 = battleUnit.use_jp_calc(commandSkillDataList[list[num2][num3]].id);
                    }
                }
                else
                {
                    num4 = battleUnit.use_wp_calc(commandSkillDataList[list[num2][num3]].id);
                }
            }
        }
        if (this.UIPhase == CommandMode.UI_PHASE.NORMAL)
        {
            if (num2 == 6 && num3 == 1 || (BattleWork.nahato_zyi_ga_battle_flag && this.actCharNum == 3 && num3 == 0 && num2 == 6))
            {
                // If escape is not allowed, the buzzer plays and ESCAPE state shows the notice
                // window until a key is pressed.
                if (!BattleWork.can_escape_flag)
                {
                    BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                    this.escapeWindow.SetVisible(true);
                    this.UIPhase = CommandMode.UI_PHASE.NONE;
                    this.state = CommandMode.CommandModeState.ESCAPE;
                    return;
                }
                BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                this.returnButton.SetVisible(false);
                this.isSpined = false;
                // A successful escape saves the choice on the unit and ends the round at once,
                // without visiting the remaining members, by sending the commands and invoking
                // commandEnd.
                battleUnit._selectSkillId = list[num2][num3];
                battleUnit._cursorPage = num2;
                battleUnit._cursorLine = num3;
                battleUnit._menuScroll = this.menuScroll;
                battleUnit._cursor_def_page = -1;
                this.cursorTargetType = CommandMode.CursorTargetType.DEFAULT;
                this.UIPhase = CommandMode.UI_PHASE.NONE;
                this.state = CommandMode.CommandModeState.NONE;
                this.ThrowCommandList();
                this.commandEnd();
                this.commandPageList.Clear();
                return;
            }
            else
            {
                if (num2 == 6 && num3 == 0)
                {
                    this.isDefence = true;
                }
                else
                {
                    this.isDefence = false;
                }
                // Page 5 is refused for berserk units and for quick time with no jp. Otherwise the
                // cost is checked against wp when _reoneed_flag is set and against jp when it is
                // not.
                if (num2 == 5)
                {
                    if (battleUnit._berserker_flag)
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                        return;
                    }
                    if (this.menuPage.IsQuickTime(list, num2, num3) && battleUnit.jp <= 0)
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                        return;
                    }
                    if (_reoneed_flag)
                    {
                        if (num4 > battleUnit.wp)
                        {
                            BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                            return;
                        }
                    }
                    else if (num4 > battleUnit.jp)
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                        return;
                    }
                }
                else
                {
                    if (battleUnit._player_or_enemy_id == 258 && num4 != 0)
                    {
                        if (this.cursorLine == 0)
                        {
                            if (battleUnit.wp < num4)
                            {
                                BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                                return;
                            }
                        }
                        else if (this.cursorLine == 4)
                        {
                            if (battleUnit.wp < num4)
                            {
                                BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                                return;
                            }
                            if (!units[0].can_act())
                            {
                                BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                                return;
                            }
                        }
                        else
                        {
                            if (battleUnit.jp < num4)
                            {
                                BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                                return;
                            }
                            BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                            battleUnit._selectSkillId = list[num2][num3];
                            battleUnit._cursorPage = num2;
                            battleUnit._cursorLine = num3;
                            battleUnit._menuScroll = this.menuScroll;
                            battleUnit._cursor_def_page = -1;
                            this.buttonTri.SetDownButton(false);
                            num = this.GetBecomeCursorStick(list[num2][num3]);
                            this.DiscriminantNext(num);
                            return;
                        }
                    }
                    if (this.cursorLine != 0 && battleUnit._berserker_flag)
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                        return;
                    }
                    if (this.menuPage.IsFinalStrike(list, num2, num3) && battleUnit.wp <= 0)
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                        return;
                    }
                    if (num4 != 0 && battleUnit.wp < num4)
                    {
                        BattleWork.PlayEventSe(BattleWork.EventSe.Buzzer);
                        return;
                    }
                }
                if (num2 == 5)
                {
                    this.isSpell = true;
                }
                else
                {
                    this.isSpell = false;
                }
                BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                // The saved page, line and scroll let PushReturn restore this member's cursor
                // later.
                battleUnit._selectSkillId = list[num2][num3];
                battleUnit._cursorPage = num2;
                battleUnit._cursorLine = num3;
                battleUnit._menuScroll = this.menuScroll;
                battleUnit._cursor_def_page = -1;
                this.buttonTri.SetDownButton(false);
                num = this.GetBecomeCursorStick(list[num2][num3]);
                this.DiscriminantNext(num);
                return;
            }
        }
    }

    /// <summary>
    /// Stores the chosen target, adding 10 for enemies, so enemy index 2 is stored as 12. If
    /// members remain it moves to the next one with a fresh cursor; otherwise it sends all commands
    /// and invokes commandEnd. With three selectable members, decisions at actCount 0 and 1 advance
    /// and the one at actCount 2 finishes.
    /// </summary>
    private void PushDecidePhaseChoose()
    {
        int num = this.targetIdx;
        int num2 = this.actCharNum;
        this.returnButton.SetVisible(false);
        BattleLogic.BattleUnit[] _unit_players = GameCore.m_battle._unit_players;
        if (this.actCount < this.EndAct() - 1)
        {
            if (this.cursorTargetType == CommandMode.CursorTargetType.ENEMY)
            {
                _unit_players[num2]._selectTargetNum = num + 10;
            }
            else
            {
                _unit_players[num2]._selectTargetNum = num;
            }
            this.battleEffect.ReturnShape(this.actCharNum, false, this.isDefence, this.isSpell);
            this.NextActChara();
            this.actCount++;
            this.commandPageList = this.menuPage.MakePageCommand(this.actCharNum);
            this.menuScroll = 0;
            this.menuElement = 0;
            this.buttonTri.SetDownButton(false);
            this.cursorPage = this.menuCursor.GetResetCommandCursorPage(this.commandPageList, this.actCharNum);
            this.cursorLine = this.menuCursor.GetResetCommandCursorLine(this.commandPageList, this.actCharNum, this.cursorPage);
            this.menuScroll = this.menuCursor.GetResetCommandMenuScroll(this.actCharNum, this.commandPageList, this.cursorPage, this.cursorLine);
            this.isSpined = false;
            this.RemoveAllTouch();
            this.cursorTargetType = CommandMode.CursorTargetType.DEFAULT;
            this.UIPhase = CommandMode.UI_PHASE.NORMAL;
            this.state = CommandMode.CommandModeState.COMMAND;
        }
        else
        {
            this.prevTouchObjName = string.Empty;
            if (this.cursorTargetType == CommandMode.CursorTargetType.ENEMY)
            {
                _unit_players[num2]._selectTargetNum = num + 10;
            }
            else
            {
                _unit_players[num2]._selectTargetNum = num;
            }
            this.battleEffect.ReturnShape(this.actCharNum, false, this.isDefence, this.isSpell);
            this.returnButton.SetVisible(false);
            this.isSpined = false;
            this.cursorTargetType = CommandMode.CursorTargetType.DEFAULT;
            this.UIPhase = CommandMode.UI_PHASE.NONE;
            this.state = CommandMode.CommandModeState.NONE;
            this.ThrowCommandList();
            this.commandEnd();
            this.commandPageList.Clear();
        }
        SoundManager.PlaySE(Sound.getSeName(0, 17));
    }

    private void PushDownButton()
    {
        this.menuConfig.SeSelect();
        if (6 < this.menuElement)
        {
            this.menuScroll++;
            if (this.menuElement - 6 < this.menuScroll)
            {
                this.menuScroll = 0;
            }
            if (this.cursorLine < this.menuScroll)
            {
                this.cursorLine = this.menuScroll;
            }
            if (this.menuScroll + 6 <= this.cursorLine)
            {
                this.cursorLine = this.menuScroll + 6 - 1;
            }
        }
    }

    /// <summary>
    /// Row touch rects are removed before the page change so the next draw registers rects that
    /// match the new page's row count; menuPage updates page, line and scroll in place.
    /// </summary>
    private void PushRightButton()
    {
        this.RemoveTouchCommand();
        SoundManager.PlaySE(Sound.getSeName(0, 17));
        List<List<int>> _list = this.commandPageList;
        this.menuPage.PushRightButton(ref this.cursorPage, ref this.cursorLine, ref this.menuScroll, _list, BattleMenu.BattleMenuPage.Mode.COMMAND);
    }

    private void PushLeftButton()
    {
        this.RemoveTouchCommand();
        SoundManager.PlaySE(Sound.getSeName(0, 17));
        List<List<int>> _list = this.commandPageList;
        this.menuPage.PushLeftButton(ref this.cursorPage, ref this.cursorLine, ref this.menuScroll, _list, BattleMenu.BattleMenuPage.Mode.COMMAND);
    }

    /// <summary>
    /// Stack&lt;T&gt; enumerates from the top, so _prev 1 returns the newest saved phase and 2 the
    /// one below it. If the stack has fewer entries, NORMAL is returned.
    /// </summary>
    private CommandMode.UI_PHASE GetPrevPhase(int _prev = 1)
    {
        foreach (CommandMode.UI_PHASE uI_PHASE in this.prevPhaseStack)
        {
            if (--_prev == 0)
            {
                return uI_PHASE;
            }
        }
        return CommandMode.UI_PHASE.NORMAL;
    }

    private void NormalUpdate()
    {
        this.NormalUIUpdate();
    }

    /// <summary>
    /// Shows the command widgets and the BATTLE_LEFT button, whose "btn_battle_left" touch
    /// CommandInputUpdate turns into PushInfo. It keeps the reset button hidden and then draws the
    /// current page.
    /// </summary>
    private void NormalUIUpdate()
    {
        this.window.SetVisible(true);
        this.buttonTri.SetHorizontalButton(true);
        this.pointWindow.SetVisible(true);
        this.charaNameWindow.SetVisible(true);
        this.commandPageNameWindow.SetVisible(true);
        this.commandDescWindow.SetVisible(true);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, true);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);
        MenuManager.Instance.SetMenuGuideVisible(MenuGuide.GUIDE_POSITION.BATTLE_RIGHT, true);
        this.NormalCheckReturnButton();
        this.resetButton.SetVisible(false);
        this.NormalCommandFixedDraw();
    }

    /// <summary>
    /// Chooses the drawer for the current page; the drawer also sets menuElement and
    /// currentDrawString, which the DrawColorString call below uses for the highlight.
    /// </summary>
    private void NormalCommandFixedDraw()
    {
        int num = this.cursorPage;
        if (num < 4)
        {
            this.PageDrawCommandSkill();
        }
        if (num == 4)
        {
            this.PageDrawMaterialSkill();
        }
        if (num == 5)
        {
            this.PageDrawCommnadSpell();
        }
        if (num == 6)
        {
            this.PageDrawLeave();
        }
        this.DrawColorString(this.currentDrawString, this.cursorPage, this.cursorLine);
    }

    /// <summary>
    /// Starts targeting according to the command's targetFlag. Flags 0 and 1 target enemies
    /// (FwdMonster or AllMonster), 3 targets the party with the cursor on the acting member, and 7
    /// uses AddTouchPartyNotLeonid. Flags 2, 4, 5 and 6 need no target and go straight to the next
    /// member. Under KONRAN status targeting is skipped for 0, 1, 3 and 7; any other flag leaves
    /// the state unchanged.
    /// </summary>
    private void DiscriminantNext(int _stickCursorId)
    {
        BattleLogic.BattleUnit battleUnit = GameCore.m_battle._unit_players[this.actCharNum];
        switch (_stickCursorId)
        {
            case 0:
                {
                    bool flag = battleUnit.check_condition_bst_4() == BattleLogic.kind_id_bad_status_4.KONRAN;
                    if (flag)
                    {
                        this.CheckNextCommand();
                        return;
                    }
                    this.cursorTargetType = CommandMode.CursorTargetType.ENEMY;
                    this.menuTouch.AddTouchMonster(ref this.targetCursorCount, 0, this.characterTouch, BattleMenu.BattleMenuTouch.DebugTouchType.FwdMonster);
                    this.targetIdx = this.menuCursor.GetResetTargetCursor(this.targetIdx, true);
                    this.UIPhase = CommandMode.UI_PHASE.NONE;
                    this.state = CommandMode.CommandModeState.CHOOSE;
                    return;
                }
            case 1:
                {
                    bool flag2 = battleUnit.check_condition_bst_4() == BattleLogic.kind_id_bad_status_4.KONRAN;
                    if (flag2)
                    {
                        this.CheckNextCommand();
                        return;
                    }
                    this.cursorTargetType = CommandMode.CursorTargetType.ENEMY;
                    this.menuTouch.AddTouchMonster(ref this.targetCursorCount, 1, this.characterTouch, BattleMenu.BattleMenuTouch.DebugTouchType.AllMonster);
                    this.targetIdx = this.menuCursor.GetResetTargetCursor(this.targetIdx, true);
                    this.UIPhase = CommandMode.UI_PHASE.NONE;
                    this.state = CommandMode.CommandModeState.CHOOSE;
                    return;
                }
            case 3:
                {
                    bool flag3 = battleUnit.check_condition_bst_4() == BattleLogic.kind_id_bad_status_4.KONRAN;
                    if (flag3)
                    {
                        this.CheckNextCommand();
                        return;
                    }
                    this.cursorTargetType = CommandMode.CursorTargetType.PLAYER;
                    this.menuTouch.AddTouchParty(ref this.targetCursorCount, this.characterTouch, BattleMenu.BattleMenuTouch.DebugTouchType.Party);
                    this.targetIdx = this.actCharNum;
                    this.UIPhase = CommandMode.UI_PHASE.NONE;
                    this.state = CommandMode.CommandModeState.CHOOSE;
                    return;
                }
            case 2:
            case 4:
            case 5:
            case 6:
                {
                    this.CheckNextCommand();
                    return;
                }
            case 7:
                {
                    bool flag4 = battleUnit.check_condition_bst_4() == BattleLogic.kind_id_bad_status_4.KONRAN;
                    if (flag4)
                    {
                        this.CheckNextCommand();
                        return;
                    }
                    this.cursorTargetType = CommandMode.CursorTargetType.NOT_LEONID;
                    this.menuTouch.AddTouchPartyNotLeonid(ref this.targetCursorCount, this.characterTouch, BattleMenu.BattleMenuTouch.DebugTouchType.Party);
                    this.targetIdx = this.menuCursor.GetResetKyuuketuCursor();
                    this.UIPhase = CommandMode.UI_PHASE.NONE;
                    this.state = CommandMode.CommandModeState.CHOOSE;
                    return;
                }
            default:
                {
                    return;
                }
        }
    }

    /// <summary>
    /// Same advance-or-finish step as PushDecidePhaseChoose but without storing a target. The next
    /// member gets a fresh cursor and spin; after the last member the commands are sent and
    /// commandEnd is invoked.
    /// </summary>
    private void CheckNextCommand()
    {
        if (this.actCount < this.EndAct() - 1)
        {
            this.battleEffect.ReturnShape(this.actCharNum, false, this.isDefence, this.isSpell);
            this.NextActChara();
            this.actCount++;
            this.menuElement = 0;
            this.commandPageList = this.menuPage.MakePageCommand(this.actCharNum);
            this.cursorPage = this.menuCursor.GetResetCommandCursorPage(this.commandPageList, this.actCharNum);
            this.cursorLine = this.menuCursor.GetResetCommandCursorLine(this.commandPageList, this.actCharNum, this.cursorPage);
            this.menuScroll = this.menuCursor.GetResetCommandMenuScroll(this.actCharNum, this.commandPageList, this.cursorPage, this.cursorLine);
            this.buttonTri.SetDownButton(false);
            this.cursorTargetType = CommandMode.CursorTargetType.DEFAULT;
            this.UIPhase = CommandMode.UI_PHASE.NONE;
            this.state = CommandMode.CommandModeState.COMMAND;
            this.isSpined = false;
            this.isStick = false;
            return;
        }
        this.battleEffect.ReturnShape(this.actCharNum, false, this.isDefence, this.isSpell);
        this.returnButton.SetVisible(false);
        this.isSpined = false;
        this.cursorTargetType = CommandMode.CursorTargetType.DEFAULT;
        this.UIPhase = CommandMode.UI_PHASE.NONE;
        this.state = CommandMode.CommandModeState.NONE;
        this.ThrowCommandList();
        this.commandEnd();
        this.commandPageList.Clear();
    }

    /// <summary>
    /// Same rule as CheckReturnButtonDraw: the return button is visible in the upper position only
    /// once at least one member has decided.
    /// </summary>
    private void NormalCheckReturnButton()
    {
        if (this.actCount != 0)
        {
            this.returnButton.SetVisible(true);
            this.SetPosReturnButton(BattleButtonReturn.POS_TYPE.UP);
            return;
        }
        this.returnButton.SetVisible(false);
    }

    private void EscapeUpdate()
    {
        this.EscapeUIUpdate();
    }

    /// <summary>
    /// On the first ESCAPE frame the command UI is hidden and the notice is drawn, and
    /// isDrawEscapeWindow is set. From the next frame any key closes it and returns to the command
    /// list, so the key press that triggered the escape cannot close the notice in the same frame.
    /// </summary>
    private void EscapeUIUpdate()
    {
        if (BattleWork.IsAnyKey() && this.isDrawEscapeWindow)
        {
            BattleWork.PlayEventSe(BattleWork.EventSe.Select);
            this.escapeWindow.SetVisible(false);
            this.UIPhase = CommandMode.UI_PHASE.NORMAL;
            this.state = CommandMode.CommandModeState.COMMAND;
            this.isDrawEscapeWindow = false;
            return;
        }
        this.VisibleUI(false);
        this.returnButton.SetVisible(false);
        this.escapeWindow.SetVisible(true);
        this.escapeWindow.Draw();
        this.isDrawEscapeWindow = true;
    }

    /// <summary>
    /// Resets every _cursor_def_page first, then builds a Command for each unit that passes
    /// can_command and appends it to BattleWork.selected_command. Skills in the is_in(0, 255) range
    /// whose table entry has _all_flag get target -1, except ids 13, 14, 62 and 185. When
    /// nahato_zyi_ga_battle_flag is set, skill 265 gets -1 and skill 264 gets 0.
    /// </summary>
    private void ThrowCommandList()
    {
        this.OverWriteDefPage();
        BattleLogic.BattleUnit[] array = GameCore.m_battle._unit_players;
        Command[] array2 = new Command[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i].can_command())
            {
                int num = array[i]._selectSkillId;
                bool flag = PrivaRia.Math.is_in(num, 0, 255) && DataTable.skill_player_table[num]._all_flag;
                bool flag2 = flag && num != 13 && num != 14 && num != 62 && num != 185;
                if (flag2)
                {
                    array[i]._selectTargetNum = -1;
                }
                if (BattleWork.nahato_zyi_ga_battle_flag && num == 265)
                {
                    array[i]._selectTargetNum = -1;
                }
                if (BattleWork.nahato_zyi_ga_battle_flag && num == 264)
                {
                    array[i]._selectTargetNum = 0;
                }
                array2[i] = new Command(i, array[i]._selectTargetNum, array[i]._selectSkillId, array[i]._cursorLine, array[i]._cursorPage);
                BattleWork.selected_command.Add(array2[i]);
            }
        }
    }

    /// <summary>
    /// Removes all six row rects whatever the current row count, so rows registered for a longer
    /// page do not stay touchable.
    /// </summary>
    private void RemoveTouchCommand()
    {
        string[] array = this.commandTouch;
        for (int i = 0; i < 6; i++)
        {
            InputManager.remove_touch_rect(array[i]);
        }
    }

    private void RemoveTouchCharacter()
    {
        string[] array = this.characterTouch;
        int num = this.characterTouch.Length;
        for (int i = 0; i < num; i++)
        {
            InputManager.remove_touch_rect(array[i]);
        }
    }

    private void RemoveAllTouch()
    {
        this.RemoveTouchCommand();
        this.RemoveTouchCharacter();
    }

    /// <summary>
    /// Only the first min(menuElement, 6) row names count; with three commands only rows 0 to 2
    /// match, so touches on empty rows are ignored.
    /// </summary>
    private bool IsTouchString(string _touchName)
    {
        int num = this.menuElement;
        string[] array = this.commandTouch;
        if (6 < num)
        {
            num = 6;
        }
        for (int i = 0; i < num; i++)
        {
            if (array[i] == _touchName)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsTouchObj(string _touchName)
    {
        int num = this.characterTouch.Length;
        string[] array = this.characterTouch;
        for (int i = 0; i < num; i++)
        {
            if (array[i] == _touchName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the targetFlag of the given command id, which both DiscriminantNext and
    /// CharaCursorInput use to decide how targeting works.
    /// </summary>
    private int GetBecomeCursorStick(int _useSkill)
    {
        int num = 0;
        num = BattleDataList.commandSkillDataList[_useSkill].targetFlag;
        return num;
    }

    /// <summary>
    /// Returns the index of the first unit that passes can_command_select, or 0 when none does.
    /// </summary>
    public int ResetActChara()
    {
        BattleLogic.BattleUnit[] _unit_players = GameCore.m_battle._unit_players;
        int num = 0;
        int num2 = _unit_players.Length;
        for (int i = 0; i < num2; i++)
        {
            if (_unit_players[i].can_command_select())
            {
                num = i;
                break;
            }
        }
        return num;
    }

    /// <summary>
    /// Counts the units that pass can_command_select; with three such units, the member deciding at
    /// actCount 2 is treated as the last.
    /// </summary>
    private int EndAct()
    {
        BattleLogic.BattleUnit[] _unit_players = GameCore.m_battle._unit_players;
        int num = 0;
        int num2 = _unit_players.Length;
        for (int i = 0; i < num2; i++)
        {
            if (_unit_players[i].can_command_select())
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Moves actCharNum to the nearest higher index whose unit passes can_command_select.
    /// </summary>
    public void NextActChara()
    {
        BattleLogic.BattleUnit[] _unit_players = GameCore.m_battle._unit_players;
        int _actCharNum = this.actCharNum;
        for (int i = _actCharNum; i < _unit_players.Length; i++)
        {
            if (_unit_players[i + 1].can_command_select())
            {
                this.actCharNum = i + 1;
                break;
            }
        }
    }

    /// <summary>
    /// Sets _cursor_def_page to -1 for the first memberMax units before commands are sent.
    /// </summary>
    private void OverWriteDefPage()
    {
        BattleLogic.BattleUnit[] _unit_players = GameCore.m_battle._unit_players;
        int num = this.memberMax;
        for (int i = 0; i < num; i++)
        {
            if (_unit_players[i]._cursor_def_page != -1)
            {
                _unit_players[i]._cursor_def_page = -1;
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any listed enemy index is alive according to
    /// BattleWork.is_enemy_live, and false for an empty array.
    /// </summary>
    private bool IsFrontLiveCheck(int[] _array)
    {
        bool[] is_enemy_live = BattleWork.is_enemy_live;
        int[] _wk_array = _array;
        for (int i = 0; i < _wk_array.Length; i++)
        {
            bool flag = is_enemy_live[_wk_array[i]];
            if (flag)
            {
                return true;
            }
        }
        return false;
    }

    private void RemoveInfoTouch()
    {
        string[] array = this.infoResetTouch;
        for (int i = 0; i < array.Length; i++)
        {
            InputManager.remove_touch_rect(array[i]);
        }
    }

    /// <summary>
    /// Public path that updates the info display from outside; it returns in demo battles,
    /// commander mode and when sarah_commander_flag is set.
    /// </summary>
    public void InfoStatusDraw()
    {
        if (BattleWork.demo_battle_flag)
        {
            return;
        }
        if (GameCore.m_partyWork.Is_CommanderMode())
        {
            return;
        }
        if (BattleWork.sarah_commander_flag)
        {
            return;
        }
        this.menuInfo.Update();
    }

    private bool IsTouchStringInfo(string touchName)
    {
        string[] array = this.infoResetTouch;
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == touchName)
            {
                return true;
            }
        }
        return false;
    }

    public void CreateUiInfo()
    {
        if (BattleWork.demo_battle_flag)
        {
            return;
        }
        if (GameCore.m_partyWork.Is_CommanderMode())
        {
            return;
        }
        if (BattleWork.sarah_commander_flag)
        {
            return;
        }
        this.menuInfo.InfoTextureCreate();
    }

    /// <summary>
    /// Draws the weapon pages below page 4. It shows up to six rows from menuScroll with name, cost
    /// text and cost number, and registers that many row touch rects. Names are gray when wp is
    /// short, when the cost text is "255" with wp 0, or for a berserk unit on any line but 0. Rows
    /// for which IsKizugusuri is true show the equipped weapon's name instead of the skill name.
    /// </summary>
    private void PageDrawCommandSkill()
    {
        int num = this.cursorPage;
        int language = GameCore.m_userProfile.language;
        int num2 = this.actCharNum;
        int num3 = 0;
        this.menuElement = this.commandPageList[num].Count;
        num3 = this.menuElement;
        if (6 < this.menuElement)
        {
            num3 = 6;
        }
        List<CommandSkillData> commandSkillDataList = BattleDataList.commandSkillDataList;
        List<WeaponNameMenuData> weaponNameMenuDataList = BattleDataList.weaponNameMenuDataList;
        List<List<int>> list = this.commandPageList;
        BattleLogic.BattleUnit[] _unit_players = GameCore.m_battle._unit_players;
        int num4 = _unit_players[this.actCharNum]._weapon_manager.get_weapon_item_id(num);
        this.menuTouch.AddTouchCommand(this.commandTouch, num3);
        for (int i = 0; i < num3; i++)
        {
            int num5 = this.menuScroll + i;
            int num6 = 0;
            CommandSkillData commandSkillData = commandSkillDataList[list[num][num5]];
            if (!this.menuPage.IsBattleItems(list, num, num5))
            {
                if (!this.menuPage.IsFinalStrike(this.commandPageList, num, num5))
                {
                    num6 = int.Parse(commandSkillData.costPoint);
                    num6 = _unit_players[num2].use_wp_calc(commandSkillData.id);
                }
                else
                {
                    num6 = _unit_players[num2].wp;
                }
            }
            if (language == 1)
            {
                if ((num6 != 0 && num6 > _unit_players[num2].wp) || (commandSkillData.costPoint == "255" && _unit_players[num2].wp == 0 || (num5 != 0 && _unit_players[num2]._berserker_flag)))
                {
                    GS.DrawStringMenu(commandSkillData.nameEng, 200, 126 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else if (this.menuPage.IsKizugusuri(list, num, num5))
                {
                    GS.DrawStringMenu(weaponNameMenuDataList[num4].nameEng, 200, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(commandSkillData.nameEng, 200, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                GS.DrawStringMenu(commandSkillData.costDescEng, 465, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                // A cost text of "-" is drawn as-is at x 573 instead of the number at x 593.
                if (commandSkillData.costPoint != "-")
                {
                    GS.DrawStringMenu(num6.ToString(), 593, 128 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);
                }
                else
                {
                    GS.DrawStringMenu(commandSkillData.costPoint, 573, 128 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);
                }
                this.currentDrawString = ((!this.menuPage.IsKizugusuri(list, num, num5)) ? commandSkillDataList[list[num][this.cursorLine]].nameEng : weaponNameMenuDataList[num4].nameEng);
            }
            else
            {
                if ((num6 != 0 && num6 > _unit_players[num2].wp) || (commandSkillData.costPoint == "255" && _unit_players[num2].wp == 0 || (num5 != 0 && _unit_players[num2]._berserker_flag)))
                {
                    GS.DrawStringMenu(commandSkillData.nameJpn, 200, 120 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else if (this.menuPage.IsKizugusuri(list, num, num5))
                {
                    GS.DrawStringMenu(weaponNameMenuDataList[num4].nameJpn, 200, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(commandSkillData.nameJpn, 200, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                GS.DrawStringMenu(commandSkillData.costDescJpn, 465, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                if (commandSkillData.costPoint != "-")
                {
                    GS.DrawStringMenu(num6.ToString(), 593, 123 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);
                }
                else
                {
                    GS.DrawStringMenu(commandSkillData.costPoint, 573, 123 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);
                }
                this.currentDrawString = ((!this.menuPage.IsKizugusuri(list, num, num5)) ? commandSkillDataList[list[num][this.cursorLine]].nameJpn : weaponNameMenuDataList[num4].nameJpn);
            }
        }
        // For unit id 4, weapon item ids 11 and 12 are given to the page-name window as id 22.
        bool flag = _unit_players[this.actCharNum]._player_or_enemy_id == 4;
        if (flag)
        {
            bool flag2 = num4 == 11 || num4 == 12;
            if (flag2)
            {
                num4 = 22;
            }
        }
        this.commandPageNameWindow.SetEquipNameText(num4);
        this.commandDescWindow.SetDescText(list[num][this.cursorLine]);
    }

    private void PageDrawMaterialSkill()
    {
        int num = this.cursorPage;
        int language = GameCore.m_userProfile.language;
        int actCharNum = this.actCharNum;
        int num2 = 0;
        this.menuElement = this.commandPageList[num].Count;
        num2 = this.menuElement;
        if (6 < this.menuElement)
        {
            num2 = 6;
        }
        List<CommandSkillData> commandSkillDataList = BattleDataList.commandSkillDataList;
        List<List<int>> _l = this.commandPageList;
        BattleLogic.BattleUnit[] _unit_players = GameCore.m_battle._unit_players;
        this.menuTouch.AddTouchCommand(this.commandTouch, num2);
        for (int i = 0; i < num2; i++)
        {
            int num3 = this.menuScroll + i;
            int num4 = int.Parse(commandSkillDataList[_l[num][num3]].costPoint);
            if (BattleWork.byuunei_btl_at_sky_flag)
            {
                if (actCharNum == 1)
                {
                    if (0 < num3 && num3 < 4)
                    {
                        num4 = _unit_players[actCharNum].use_jp_calc(commandSkillDataList[_l[num][num3]].id);
                    }
                    else
                    {
                        num4 = _unit_players[actCharNum].use_wp_calc(commandSkillDataList[_l[num][num3]].id);
                    }
                }
                else
                {
                    num4 = _unit_players[actCharNum].use_wp_calc(commandSkillDataList[_l[num][num3]].id);
                }
            }
            else
            {
                num4 = _unit_players[actCharNum].use_wp_calc(commandSkillDataList[_l[num][num3]].id);
            }
            if (language == 1)
            {
                if (_unit_players[actCharNum]._player_or_enemy_id == 258)
                {
                    if (num3 == 0)
                    {
                        if (_unit_players[actCharNum].wp < num4)
                        {
                            GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameEng, 200, 126 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                        }
                        else
                        {
                            GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameEng, 200, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                        }
                    }
                    else if (num3 == 4)
                    {
                        if (_unit_players[actCharNum].wp < num4 || !_unit_players[0].can_act())
                        {
                            GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameEng, 200, 126 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                        }
                        else
                        {
                            GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameEng, 200, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                        }
                    }
                    else if (_unit_players[actCharNum].jp < num4)
                    {
                        GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameEng, 200, 126 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                    }
                    else
                    {
                        GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameEng, 200, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                    }
                }
                else if (num4 > _unit_players[actCharNum].wp || (num3 != 0 && _unit_players[actCharNum]._berserker_flag))
                {
                    if (_unit_players[actCharNum]._player_or_enemy_id == 29 && num == 4 && num3 == 0)
                    {
                        string text = MenuListText.GetText(8, 262, GameCore.m_userProfile.language);
                        GS.DrawStringMenu(text, 200, 126 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                    }
                    else
                    {
                        GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameEng, 200, 126 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                    }
                }
                else if (_unit_players[actCharNum]._player_or_enemy_id == 29 && num == 4 && num3 == 0)
                {
                    string text2 = MenuListText.GetText(8, 262, GameCore.m_userProfile.language);
                    GS.DrawStringMenu(text2, 200, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameEng, 200, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].costDescEng, 465, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                GS.DrawStringMenu(num4.ToString(), 593, 128 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);
                bool flag7 = _unit_players[actCharNum]._player_or_enemy_id == 29 && num == 4 && this.cursorLine == 0;
                if (flag7)
                {
                    string text3 = MenuListText.GetText(8, 262, GameCore.m_userProfile.language);
                    this.currentDrawString = text3;
                }
                else
                {
                    this.currentDrawString = commandSkillDataList[_l[num][this.cursorLine]].nameEng;
                }
            }
            else
            {
                if (_unit_players[actCharNum]._player_or_enemy_id == 258)
                {
                    if (num3 == 0)
                    {
                        if (_unit_players[actCharNum].wp < num4)
                        {
                            GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameJpn, 200, 120 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                        }
                        else
                        {
                            GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameJpn, 200, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                        }
                    }
                    else if (num3 == 4)
                    {
                        if (_unit_players[actCharNum].wp < num4 || !_unit_players[0].can_act())
                        {
                            GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameJpn, 200, 120 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                        }
                        else
                        {
                            GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameJpn, 200, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                        }
                    }
                    else if (_unit_players[actCharNum].jp < num4)
                    {
                        GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameJpn, 200, 120 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                    }
                    else
                    {
                        GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameJpn, 200, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                    }
                }
                else if (num4 > _unit_players[actCharNum].wp || (num3 != 0 && _unit_players[actCharNum]._berserker_flag))
                {
                    if (_unit_players[actCharNum]._player_or_enemy_id == 29 && num == 4 && num3 == 0)
                    {
                        string text4 = MenuListText.GetText(8, 262, GameCore.m_userProfile.language);
                        GS.DrawStringMenu(text4, 200, 120 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                    }
                    else
                    {
                        GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameJpn, 200, 120 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                    }
                }
                else if (_unit_players[actCharNum]._player_or_enemy_id == 29 && num == 4 && num3 == 0)
                {
                    string text5 = MenuListText.GetText(8, 262, GameCore.m_userProfile.language);
                    GS.DrawStringMenu(text5, 200, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameJpn, 200, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].costDescJpn, 465, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                GS.DrawStringMenu(num4.ToString(), 593, 123 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);
                bool flag14 = _unit_players[actCharNum]._player_or_enemy_id == 29 && num == 4 && this.cursorLine == 0;
                if (flag14)
                {
                    string text6 = MenuListText.GetText(8, 262, GameCore.m_userProfile.language);
                    this.currentDrawString = text6;
                }
                else
                {
                    this.currentDrawString = commandSkillDataList[_l[num][this.cursorLine]].nameJpn;
                }
            }
        }
        this.commandPageNameWindow.SetEquipNameText(257);
        this.commandDescWindow.SetDescText(_l[num][this.cursorLine]);
    }

    /// <summary>
    /// Draws page 5. A cost text of "255" shows the unit's current jp; otherwise the cost comes
    /// from use_wp_calc when _reoneed_flag is set and use_jp_calc when not. Rows are gray for a
    /// berserk unit, for an unaffordable cost, or for a "255" cost with jp 0 or less. For example,
    /// "255" with jp 7 shows 7.
    /// </summary>
    private void PageDrawCommnadSpell()
    {
        int num = this.cursorPage;
        int language = GameCore.m_userProfile.language;
        int num2 = this.actCharNum;
        int num3 = 0;
        this.menuElement = this.commandPageList[num].Count;
        num3 = this.menuElement;
        if (6 < this.menuElement)
        {
            num3 = 6;
        }
        List<CommandSkillData> commandSkillDataList = BattleDataList.commandSkillDataList;
        List<List<int>> list = this.commandPageList;
        BattleLogic.BattleUnit[] _unit_players = GameCore.m_battle._unit_players;
        bool _reoneed_flag = _unit_players[num2]._reoneed_flag;
        bool _berserker_flag = _unit_players[num2]._berserker_flag;
        this.menuTouch.AddTouchCommand(this.commandTouch, num3);
        for (int i = 0; i < num3; i++)
        {
            int num4 = this.menuScroll + i;
            int num5 = int.Parse(commandSkillDataList[list[num][num4]].costPoint);
            if (num5 == 255)
            {
                num5 = _unit_players[num2].jp;
            }
            else if (_reoneed_flag)
            {
                num5 = _unit_players[num2].use_wp_calc(commandSkillDataList[list[num][num4]].id);
            }
            else
            {
                num5 = _unit_players[num2].use_jp_calc(commandSkillDataList[list[num][num4]].id);
            }
            if (language == 1)
            {
                if (_berserker_flag)
                {
                    GS.DrawStringMenu(commandSkillDataList[list[num][num4]].nameEng, 200, 126 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else if (_reoneed_flag && num5 > _unit_players[num2].wp)
                {
                    GS.DrawStringMenu(commandSkillDataList[list[num][num4]].nameEng, 200, 126 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else if (!_reoneed_flag && (num5 > _unit_players[num2].jp || (commandSkillDataList[list[num][num4]].costPoint == "255" && _unit_players[num2].jp <= 0)))
                {
                    GS.DrawStringMenu(commandSkillDataList[list[num][num4]].nameEng, 200, 126 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(commandSkillDataList[list[num][num4]].nameEng, 200, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                GS.DrawStringMenu(commandSkillDataList[list[num][num4]].costDescEng, 465, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                GS.DrawStringMenu(num5.ToString(), 593, 128 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);
                this.currentDrawString = commandSkillDataList[list[num][this.cursorLine]].nameEng;
            }
            else
            {
                if (_berserker_flag)
                {
                    GS.DrawStringMenu(commandSkillDataList[list[num][num4]].nameJpn, 200, 120 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else if (_reoneed_flag && num5 > _unit_players[num2].wp)
                {
                    GS.DrawStringMenu(commandSkillDataList[list[num][num4]].nameJpn, 200, 120 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else if (!_reoneed_flag && (num5 > _unit_players[num2].jp || (commandSkillDataList[list[num][num4]].costPoint == "255" && _unit_players[num2].jp <= 0)))
                {
                    GS.DrawStringMenu(commandSkillDataList[list[num][num4]].nameJpn, 200, 120 + i * 40, 0, Color.gray, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                else
                {
                    GS.DrawStringMenu(commandSkillDataList[list[num][num4]].nameJpn, 200, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                }
                GS.DrawStringMenu(commandSkillDataList[list[num][num4]].costDescJpn, 465, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                GS.DrawStringMenu(num5.ToString(), 593, 123 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 1, 3, 0.8f);
                this.currentDrawString = commandSkillDataList[list[num][this.cursorLine]].nameJpn;
            }
        }
        this.commandPageNameWindow.SetEquipNameText(258);
        this.commandDescWindow.SetDescText(list[num][this.cursorLine]);
    }

    private void PageDrawLeave()
    {
        int num = this.cursorPage;
        int language = GameCore.m_userProfile.language;
        int num2 = 0;
        this.menuElement = this.commandPageList[num].Count;
        num2 = this.menuElement;
        if (6 < this.menuElement)
        {
            num2 = 6;
        }
        List<CommandSkillData> commandSkillDataList = BattleDataList.commandSkillDataList;
        List<List<int>> _l = this.commandPageList;
        this.menuTouch.AddTouchCommand(this.commandTouch, num2);
        for (int i = 0; i < num2; i++)
        {
            int num3 = this.menuScroll + i;
            if (language == 1)
            {
                GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameEng, 200, 126 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                this.currentDrawString = commandSkillDataList[_l[num][this.cursorLine]].nameEng;
            }
            else
            {
                GS.DrawStringMenu(commandSkillDataList[_l[num][num3]].nameJpn, 200, 120 + i * 40, 0, Color.white, GS.FontEffect.CURSOR, 0, 3, 0.9f);
                this.currentDrawString = commandSkillDataList[_l[num][this.cursorLine]].nameJpn;
            }
        }
        this.commandPageNameWindow.SetEquipNameText(256);
        this.commandDescWindow.SetDescText(_l[num][this.cursorLine]);
    }

    /// <summary>
    /// Input runs first, so a return or reset pushed this frame leaves INFO and the draw and UI
    /// steps below return early at their state checks.
    /// </summary>
    private void StateInfoUpdate()
    {
        this.StateInfoInputUpdate();
        this.StateInfoDraw();
        this.StateInfoUi();
    }

    /// <summary>
    /// A touch on btn_reset or btn_return and the mapped codes 64 and 32 can all fire from one
    /// release. The state check at the top of each push method turns the second call into a no-op,
    /// which also keeps prevPhaseStack from being popped twice.
    /// </summary>
    private void StateInfoInputUpdate()
    {
        if (this.state != CommandMode.CommandModeState.INFO)
        {
            return;
        }
        string buttonNameTouchUp = InputManager.get_button_name_touch_up(0);
        if (buttonNameTouchUp != null)
        {
            if (buttonNameTouchUp == "btn_reset")
            {
                this.StateInfoPushReset();
            }
            else if (buttonNameTouchUp == "btn_return")
            {
                this.StateInfoPushReturn();
            }
        }
        int menuInputRelatedToTouch = this.menuConfig.GetMenuInputRelatedToTouch(buttonNameTouchUp, this.returnButton, true);
        if (menuInputRelatedToTouch != 32)
        {
            if (menuInputRelatedToTouch == 64)
            {
                this.StateInfoPushReset();
            }
        }
        else
        {
            this.StateInfoPushReturn();
        }
    }

    private void StateInfoDraw()
    {
        if (BattleWork.demo_battle_flag)
        {
            return;
        }
        if (this.state != CommandMode.CommandModeState.INFO)
        {
            return;
        }
        this.menuInfo.Update();
    }

    /// <summary>
    /// Hides the command widgets and shows the return button in the lower position next to the
    /// reset button, updating both and the shared menu manager each frame while info is open.
    /// </summary>
    private void StateInfoUi()
    {
        if (this.state != CommandMode.CommandModeState.INFO)
        {
            return;
        }
        this.commandCursor.commandCursor.SetVisible(false);
        this.currentDrawString = string.Empty;
        this.window.SetVisible(false);
        this.buttonTri.AllVisible(false);
        this.pointWindow.SetVisible(false);
        this.charaNameWindow.SetVisible(false);
        this.commandPageNameWindow.SetVisible(false);
        this.commandDescWindow.SetVisible(false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_LEFT, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_CENTER, false);
        MenuManager.Instance.SetVisibleMenuButton(MenuButton.BUTTON_ID.BATTLE_RIGHT, false);
        this.returnButton.SetPos(BattleButtonReturn.POS_TYPE.DOWN);
        this.returnButton.SetVisible(true);
        this.returnButton.Update();
        this.resetButton.SetPos();
        this.resetButton.SetVisible(true);
        this.resetButton.Update();
        MenuManager.Instance.Update();
    }

    /// <summary>
    /// Restores the phase that PushInfo saved; Stack&lt;T&gt;.Pop throws if nothing was pushed. It
    /// also allows info to be opened again and clears the info state.
    /// </summary>
    private void StateInfoPushReturn()
    {
        if (this.state != CommandMode.CommandModeState.INFO)
        {
            return;
        }
        BattleWork.PlayEventSe(BattleWork.EventSe.Cancel);
        this.targetCursorCount = 0;
        this.menuInfo.Reset();
        this.isEnableTouchInfo = true;
        this.menuConfig.SetResetGuideVisible(false);
        this.state = CommandMode.CommandModeState.COMMAND;
        this.cursorTargetType = CommandMode.CursorTargetType.DEFAULT;
        this.UIPhase = this.prevPhaseStack.Pop();
        this.currentUIPhase = this.UIPhase;
    }

    /// <summary>
    /// Moves from the info screen to the reset confirmation and registers the touch rects for its
    /// two choices.
    /// </summary>
    private void StateInfoPushReset()
    {
        if (this.state != CommandMode.CommandModeState.INFO)
        {
            return;
        }
        BattleWork.PlayEventSe(BattleWork.EventSe.Select);
        this.menuConfig.SetResetGuideVisible(false);
        this.SetState(CommandMode.CommandModeState.RESET);
        this.resetWindow.AddTouchResetChoices(this.infoResetTouch);
    }

    private void StateResetUpdate()
    {
        this.StateResetInputUpdate();
        this.StateResetUi();
    }

    /// <summary>
    /// prevTouchInfoName is set to the highlighted choice before the touch is read, so touching it
    /// again confirms. Mapped code 16 confirms, 32 cancels back to INFO, and other non-negative
    /// codes move the cursor over the choices; the Android platform flag is passed to the mapping.
    /// </summary>
    private void StateResetInputUpdate()
    {
        if (this.state != CommandMode.CommandModeState.RESET)
        {
            return;
        }
        this.prevTouchInfoName = this.infoResetTouch[this.infoCursorLine];
        string buttonNameTouchUp = InputManager.get_button_name_touch_up(0);
        if (buttonNameTouchUp != string.Empty)
        {
            if (this.resetWindow.CursorTouch(ref this.infoCursorLine, this.infoResetTouch, buttonNameTouchUp))
            {
                this.resetWindow.SetCursor(this.infoResetTouch, this.infoResetTouch[this.infoCursorLine]);
            }
            if (this.menuTouch.IsTouch(buttonNameTouchUp, this.infoResetTouch))
            {
                if (buttonNameTouchUp == this.prevTouchInfoName)
                {
                    this.isDoubleTouch = true;
                }
                if (buttonNameTouchUp != this.prevTouchInfoName)
                {
                    BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                    this.currentTouchInfoName = buttonNameTouchUp;
                    this.prevTouchInfoName = buttonNameTouchUp;
                    this.isDoubleTouch = false;
                }
                if (this.isDoubleTouch)
                {
                    this.StateResetPushDecide();
                }
            }
        }
        bool flag = Application.platform == RuntimePlatform.Android;
        int menuInputRelatedToTouchWithResetMode = this.menuConfig.GetMenuInputRelatedToTouchWithResetMode(buttonNameTouchUp, flag);
        if (menuInputRelatedToTouchWithResetMode != 16)
        {
            if (menuInputRelatedToTouchWithResetMode != 32)
            {
                if (menuInputRelatedToTouchWithResetMode > -1 && this.resetWindow.CursorInput(ref this.infoCursorLine, menuInputRelatedToTouchWithResetMode, this.infoResetTouch.Length))
                {
                    this.resetWindow.SetCursor(this.infoResetTouch, this.infoResetTouch[this.infoCursorLine]);
                    BattleWork.PlayEventSe(BattleWork.EventSe.Select);
                }
            }
            else
            {
                if (this.state == CommandMode.CommandModeState.RESET)
                {
                    this.menuConfig.SetResetGuideVisible(true);
                    this.menuTouch.RemoveTouchCommand(this.infoResetTouch);
                    this.menuConfig.SeCancel();
                    this.SetState(CommandMode.CommandModeState.INFO);
                }
            }
        }
        else
        {
            this.StateResetPushDecide();
        }
        this.resetWindow.SetCursor(this.infoResetTouch, this.infoResetTouch[this.infoCursorLine]);
    }

    /// <summary>
    /// Draws the reset dialog and keeps the return and reset buttons hidden only when menuConfig
    /// allows drawing for the current state.
    /// </summary>
    private void StateResetUi()
    {
        if (!this.menuConfig.IsDrawingSettingAtReset<CommandMode.CommandModeState>(this.state))
        {
            return;
        }
        this.resetWindow.SetVisible(true);
        this.resetWindow.Draw();
        this.resetButton.SetVisible(false);
        this.resetButton.Update();
        this.returnButton.SetVisible(false);
        this.returnButton.Update();
    }

    /// <summary>
    /// Choice 0 plays the confirm sound, moves to RESET_WAIT and starts a fade-out of 20. Any other
    /// choice goes back to the info screen with its guide shown again. The choice touch rects are
    /// removed in both cases.
    /// </summary>
    private void StateResetPushDecide()
    {
        if (this.state != CommandMode.CommandModeState.RESET)
        {
            return;
        }
        this.menuTouch.RemoveTouchCommand(this.infoResetTouch);
        if (this.infoCursorLine == 0)
        {
            this.menuConfig.SeKettei();
            this.SetState(CommandMode.CommandModeState.RESET_WAIT);
            this.menuTouch.RemoveTouchCommand(this.infoResetTouch);
            GS.FadeOut(20);
            return;
        }
        this.menuConfig.SetResetGuideVisible(true);
        this.menuConfig.SeCancel();
        this.SetState(CommandMode.CommandModeState.INFO);
    }

    /// <summary>
    /// ResetGame is called only after the fade has ended and the sound named by GetSeFileName(5)
    /// has stopped playing; until then the dialog keeps being drawn.
    /// </summary>
    private void StateResetWaitUpdate()
    {
        string seFileName = this.menuConfig.GetSeFileName(5);
        if (GS.FadeIsEnd() && !this.menuConfig.IsPlaySe(seFileName))
        {
            this.menuConfig.ResetGame();
        }
        this.StateResetWaitUi();
    }

    private void StateResetWaitUi()
    {
        if (this.state != CommandMode.CommandModeState.RESET_WAIT)
        {
            return;
        }
        this.resetWindow.SetVisible(true);
        this.resetWindow.Draw();
        this.resetButton.SetVisible(false);
        this.resetButton.Update();
        this.returnButton.SetVisible(false);
        this.returnButton.Update();
    }

    /// <summary>
    /// NONE has no handler in StateUpdate; MAX is never assigned in this class.
    /// </summary>
    public enum CommandModeState
    {
        COMMAND,
        CHOOSE,
        ESCAPE,
        INFO,
        RESET,
        RESET_WAIT,
        NONE,
        MAX
    }

    /// <summary>
    /// Chosen in DiscriminantNext from the command's targetFlag; DEFAULT is the value between
    /// target choices.
    /// </summary>
    private enum CursorTargetType
    {
        ENEMY,
        PLAYER,
        NOT_LEONID,
        DEFAULT
    }

    /// <summary>
    /// NORMAL is the only phase in which the command list is shown and takes list input.
    /// </summary>
    private enum UI_PHASE
    {
        NORMAL,
        INFO,
        NONE
    }

    /// <summary>
    /// GetStringColor handles only WHITE and GRAY; RED comes out the same as WHITE.
    /// </summary>
    private enum COLOR_TYPE
    {
        WHITE,
        GRAY,
        RED
    }
}
