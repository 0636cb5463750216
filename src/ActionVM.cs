/*
 * Interprets per-character action scripts held as rows of a shared string table: column 0 holds an
 * optional label, column 1 a command name and columns 2 to 5 its parameters. SetActionLabel finds
 * a label's start row and arms the interpreter. Process1Action, called once per frame, then reads
 * rows from currentActionIndex + actionCounter and passes each command to DispatchAction. Handlers
 * mostly act on GameCore.m_field.m_npc[npcIndex] and answer through actionProceed (step to the
 * next row) and frameWait (end the frame). Quick commands therefore chain within one frame, while
 * multi-frame ones keep their progress in waitCounter or the translate and jump fields.
 */
using UnityEngine;

/// <summary>
/// One instance drives one character index, and every instance reads the same row table. The static
/// isSlimeDivision is shared by all instances, as are field-wide values that some handlers write,
/// such as m_dir_bak and m_intr_stop.
/// </summary>
public class ActionVM
{
    /// <summary>
    /// Index into GameCore.m_field.m_npc. Entry 0 is treated as the player by the moveToPC,
    /// approach and leave handlers, and SetActionLabel gives index 0 and below the protagonist
    /// header in the monitor.
    /// </summary>
    private int npcIndex = -1;

    // アクション本体になるエントリバッファへのポインタを参照する
    // たくさん作るのは無駄なので。
    private string[,] r3action;
    /// <summary>
    /// Row bound used by CopyActionToMonitor and by the forward pass of SearchGotoLabel.
    /// Process1Action indexes rows without checking it, so scripts rely on an end, setAction, goto
    /// or waiting command to stop before the table runs out.
    /// </summary>
    private int maxActionRow;
    /// <summary>
    /// True while a script runs. SetActionLabel, SetInterrupt and setActionCounter set it; a_end
    /// and s_delete clear it. While it is false, Process1Action returns immediately.
    /// </summary>
    public bool actionStart;
    /// <summary>
    /// Set by SetActionLabel and cleared by the next Process1Action that gets past its early
    /// returns. While it is set, Ending and Staying answer false, so a freshly started script is
    /// not judged by the command name left over from the previous one.
    /// </summary>
    public bool actionTrigger;

    // 他の場所から設定するINDEX
    private int currentActionIndex;
    /// <summary>
    /// Offset of the executing row from currentActionIndex. A goto to a label before the start row
    /// can make it negative. The monitor focus is kept at actionCounter + 1.
    /// </summary>
    private int actionCounter;
    /// <summary>
    /// Handler reply. True makes Process1Action step to the next row after the handler returns;
    /// false keeps the counter on the current row, so the same command runs again.
    /// </summary>
    private bool actionProceed = false;
    /// <summary>
    /// Handler reply. True ends Process1Action for this frame; false lets it execute another row at
    /// once. Process1Action presets both replies to true before each dispatch.
    /// </summary>
    private bool frameWait = false;
    /// <summary>
    /// Command name of the row last read by Process1Action. Ending, Staying, Moving and the event
    /// gate in Process1Action decide from it.
    /// </summary>
    private string currentAction = string.Empty;
    /// <summary>
    /// The four parameters of the current row, copied from columns 2 to 5; Init allocates a fresh
    /// buffer.
    /// </summary>
    private string[] currentActionParameter;

    /// <summary>
    /// デバッグ用スクリプトモニタのポインタ
    /// </summary>
    public SourceCodeMonitor actionMonitor;
    /// <summary>
    /// Gates drawing in OnGUI. SetActionLabel sets it and Clear resets it.
    /// </summary>
    private bool actionMonitorOn;


    /// <summary>
    /// Progress counter shared by all multi-frame handlers. A value of -1 means the current command
    /// has not started, and handlers use it to run their setup once. After that they count down or
    /// step through a timeline, and most put it back to -1 when they finish so that the next row
    /// starts fresh.
    /// </summary>
    private int waitCounter = -1;
    /// <summary>
    /// Frames spent in the current setPose_Gate row, compared with that row's optional limit.
    /// </summary>
    private int stayCounter;

    /// <summary>
    /// 現在再生中のアクションを止める。
    /// （移動中・アニメ中の対象を止める）
    /// </summary>
    public bool actionPause;

    // アクションのスピードを決定する
    private int moveSpeed = 1;
    /// <summary>
    /// Row offset from currentActionIndex that SetInterrupt loads into actionCounter. It is
    /// recorded by onTouch and onRange rows and reset to 0 by Init.
    /// </summary>
    public int onTouchGoto = 0;

    /// <summary>
    /// Passed as the force flag to MoveCharacter by the direction moves and the coordinate moves.
    /// Random, approach and leave moves pass false instead. Set by through rows.
    /// </summary>
    public bool throughFlag = false;

    private int movePhase = 0;
    private bool moveWindow = false; // 停止領域までの移動完了後、確定移動に入るフラグ

    /// <summary>
    /// Set by MoveCharacter. Several handlers clear it when their move ends or is skipped.
    /// </summary>
    public bool moving = false;

    // ジャンプ関数系
    public float vposx;
    public float vposy;
    public float vx;
    public float vy;
    public float gravity;
    public int totalMoveFrame;
    public int moveFrame;

    /// <summary>
    /// Values 0 to 3 are the direction codes passed to the character: up, down, left and right. The
    /// diagonal moves use codes 4 to 7, which lie outside this enum.
    /// </summary>
    private enum AV_Direction
    {
        AV_Up,
        AV_Down,
        AV_Left,
        AV_Right
    };

    /// <summary>
    /// Last direction chosen by a handler. It survives between rows, so a direction word that
    /// matches no case reuses the previous value; randomMove3 uses it to force a change of
    /// direction.
    /// </summary>
    private int currentDir;

    private const string ActionPrefix = "a_";

    /// <summary>
    /// アクションのConstructor
    /// </summary>
    /// <param name="index"></param>
    /// <param name="actiondata"></param>
    /// <param name="max"></param>
    public ActionVM(int index, ref string[,] actiondata, int max)
    {
        // Stores the table reference and row bound, resets state through Init, then builds and
        // places the debug monitor. The monitor is five guide buttons wide, and its height is 540
        // less two screen margins and three guide-button heights.
        npcIndex = index;
        r3action = actiondata;
        maxActionRow = max;
        Init();
        // モニタールーチンの生成
        actionMonitor = new SourceCodeMonitor(512);
        // 画面上の位置調整
        actionMonitor.pos.x = ScriptDebugSettings.ScreenMergin + ScriptDebugSettings.GuideButtonWidth + 320 + 10;
        actionMonitor.pos.y = ScriptDebugSettings.ScreenMergin + (ScriptDebugSettings.GuideButtonHeight * 3);
        actionMonitor.width = ScriptDebugSettings.GuideButtonWidth * 5;
        actionMonitor.height = (540) - ((ScriptDebugSettings.ScreenMergin * 2) + (ScriptDebugSettings.GuideButtonHeight * 3));
    }

    /// <summary>
    /// actionMonitorのwriteLine用(Debug用）
    /// </summary>
    /// <param name="startIndex"></param>
    public void CopyActionToMonitor(int startIndex)
    {
        // Writes the script into the monitor from startIndex onward, one row per pass. It stops at
        // a row whose command is end or setAction, which closes the listing with a marker and
        // resets the scroll, or at maxActionRow. Colours follow the command: goto, onTouch and
        // triggerEvent share one scheme, setAction has another, ';' comments are grey, '▲' rows
        // are red and the rest are white.
        string tmp = string.Empty;

        while (startIndex < maxActionRow)
        {
            string st1 = string.Empty;

            // A row without a label starts with a tab so that its command lines up with labelled
            // rows.
            if (r3action[startIndex, 0] == string.Empty)
            {
                // 空文字は無視
                st1 = "\t";
            }
            else
            {
                // A label starting with ';' marks a comment row. It is written in grey as it is,
                // without the ':' that follows real labels.
                tmp = r3action[startIndex, 0].Substring(0, 1);
                if (tmp == ";")
                {
                    // コメント指定なら項目行(ラベル)も表示しない
                    st1 = r3action[startIndex, 0];
                    this.actionMonitor.Write(st1, Color.gray, Color.black);
                }
                else
                {
                    st1 = r3action[startIndex, 0] + ":\t";
                    this.actionMonitor.Write(st1);
                }
            }

            // Columns 1 to 3, the command and its first two parameters, are appended separated by
            // tabs; columns 4 and 5 are not listed.
            for (int i = 1; i < 4; i++)
            {
                st1 = st1 + r3action[startIndex, i];
                st1 = st1 + "\t";
            }

            tmp = r3action[startIndex, 1];
            // A row with an empty command column writes nothing more for this part.
            if (tmp.Length > 0)
            {
                if (tmp == "goto" || tmp == "onTouch")
                {
                    actionMonitor.Write(st1, new Color(0.7f, 1.0f, 0f, 4), new Color(0.6f, 0.3f, 0.3f, 0.5f));
                }
                else if (tmp == "setAction")
                {
                    actionMonitor.Write(st1, new Color(1.0f, 0.8f, 0.9f), new Color(0.2f, 0.1f, 0.1f, 0.5f));
                }
                else if (tmp == "triggerEvent")
                {
                    actionMonitor.Write(st1, new Color(0.7f, 1.0f, 0f, 4), new Color(0.6f, 0.3f, 0.3f, 0.5f));
                }
                else
                {
                    tmp = tmp.Substring(0, 1);
                    if (tmp == ";")
                    {
                        this.actionMonitor.Write(st1, Color.gray, Color.black);
                    }
                    else if (tmp == "▲")
                    {
                        actionMonitor.Write(st1, Color.red, Color.black);
                    }
                    else
                    {
                        actionMonitor.Write(st1, Color.white, new Color(0.6f, 0.3f, 0.3f, 0.5f));
                    }
                }
            }

            // The listing stops at end and setAction because both leave this script; goto rows do
            // not stop it.
            if (r3action[startIndex, 1] == "end" || r3action[startIndex, 1] == "setAction")
            {
                actionMonitor.Write("----- end ----");
                actionMonitor.ResetScroll();
                return;
            }
            else
            {
                startIndex++;
            }
        }
        return;
    }

    /// <summary>
    /// 該当のラベルを探してアクション実行する
    /// </summary>
    /// <param name="actionLabel"></param>
    public void SetActionLabel(string actionLabel)
    {
        // 行動切り替え時に行動パターンをセットする机替え/
        try
        {
            // The label's last three characters are read as hex and become the character's move
            // pattern, e.g. "move_data312" gives 0x312 = 786. A label shorter than three
            // characters, a non-hex ending or a missing character throws here. The empty catch
            // swallows that, and the pattern and flag bit 0x10 are then left untouched.
            int actpatternno = int.Parse(actionLabel.Substring(actionLabel.Length - 3), System.Globalization.NumberStyles.HexNumber);
            Character ch = GameCore.GetNpc(npcIndex);
            ch.m_move_ptn = actpatternno;

            // コードでワープを無効にしてみる。
            ch.m_flags &= ~0x10;
        }
        catch
        {
        }


        // The label must be a key in the script driver's m_action_label table. When it is missing,
        // only the memory monitor is told, and the running script, counter and flags stay as they
        // were.
        int labelIndex = SearchActionLabel(actionLabel);

        if (labelIndex >= 0)
        {
            currentActionIndex = labelIndex;
            actionMonitor.Close();
            // Real NPCs are named in the header through their picture number; index 0 and below
            // get the protagonist header instead.
            if (npcIndex > 0)
            {
                int npcindex = NPCIndexToPicIndex(npcIndex);
                actionMonitor.Write("----[" + npcIndex + "] " + GameCore.m_scriptDrive.characterNameTable[npcindex], new Color(0.9f, 0.9f, 0.3f, 0.8f), new Color(0.5f, 0.1f, 0.7f, 0.8f));
            }
            else
            {
                actionMonitor.Write("----[" + npcIndex + "] 主人公", new Color(0.9f, 0.9f, 0.3f, 0.8f), new Color(0.1f, 0.1f, 0.7f, 0.8f));
            }
            CopyActionToMonitor(currentActionIndex);
            // Starting at row 0 with waitCounter at -1 makes the first command run its setup on
            // the next Process1Action. Until then, actionTrigger keeps Ending and Staying false.
            actionCounter = 0;
            actionMonitor.SetFocus(actionCounter + 1);
            actionMonitorOn = true;
            actionStart = true;
            actionTrigger = true;
            waitCounter = -1;
            // Starting a label also lifts a pause, so a paused character resumes with the new
            // script.
            if (actionPause)
            {
                actionPause = false;
            }
        }
        else
        {
            GameCore.m_scriptDrive.memoryMonitor.Write("行動ラベルなし:" + actionLabel, Color.white, Color.red);
        }
    }

    /// <summary>
    /// Resets the interpreter to idle. The monitor, jump, slime and gate state are left as they
    /// are, while s_translateInit clears the cell-walk state.
    /// </summary>
    public void Init()
    {
        actionStart = false;
        currentActionIndex = 0;
        actionCounter = 0;
        actionProceed = false;
        frameWait = false;
        actionPause = false;
        currentAction = string.Empty;
        // A fresh four-slot buffer receives columns 2 to 5 of each executed row.
        currentActionParameter = new string[4];

        waitCounter = -1;
        this.moveSpeed = 4;
        onTouchGoto = 0;
        throughFlag = false;

        movePhase = 0;
        moveWindow = false;
        moving = false;
        actionTrigger = false;
        s_translateInit();
    }

    /// <summary>
    /// Stops the script and hides its monitor. KeepMonitorClear performs the same reset but leaves
    /// the monitor open and drawing.
    /// </summary>
    public void Clear()
    {
        this.actionMonitor.Close();
        this.actionMonitorOn = false;
        KeepMonitorClear();
    }

    public void KeepMonitorClear()
    {
        Init();
    }

    /// <summary>
    /// Runs the script for one frame. After the gates below it loops: read a row, skip empty and
    /// ';' commands, preset both replies, dispatch, advance if actionProceed is set, and go on only
    /// while frameWait is false. Example: for rows speed then stay;60, speed advances instantly,
    /// then stay sets waitCounter to 30 and ends the frame with the counter on the stay row.
    /// </summary>
    public void Process1Action()
    {
        // Caps the rows executed per frame at 200. Chains of instant commands, such as a goto loop
        // with no waiting command, then end the frame instead of hanging it.
        int loopLimit = 200; // 無限ループ対策カウンタ

        if (!actionStart)
        {
            return;
        }
        if (actionPause)	// ポーズ中は実行中アクションを止める。
        {
            return;
        }

        // During an event, a character that may not move in events is frozen once past its first
        // row. The exception is when the last command read was stay, which keeps counting down.
        if ((GameCore.IsEvent()) && (actionCounter > 0))
        {
            Character ch = GameCore.GetNpc(npcIndex);
            if ((ch != null) && (ch.m_can_move_event == false))
            {
                if (currentAction != "stay")
                {
                    return;
                }
            }
        }

        // Cleared once the script actually runs; from now on, Ending and Staying answer from
        // currentAction.
        actionTrigger = false;

        while (true)
        {
            loopLimit--;
            if (loopLimit < 0)  // 複数のアクションが連動で行われる場合、無限ループの可能性があるので
            {                   // なんとかしておくロジック
                // Leaving actionProceed false keeps the current row, and that row executes again
                // next frame.
                actionProceed = false; // フレームアウトして続行する。
                frameWait = true;
                return;
            }

            // アクションの分解
            currentAction = r3action[currentActionIndex + actionCounter, 1];
            int i = 0;
            for (int j = 2; j < 6; j++)
            {
                currentActionParameter[i] = r3action[currentActionIndex + actionCounter, j];
                i++;
            }

            // Empty commands are skipped without dispatch and without using up the frame, and the
            // monitor scrolls in step with the counter.
            if (currentAction.Length <= 0)
            {
                actionCounter++;
                actionMonitor.SetFocus(actionCounter + 1);
                actionMonitor.ScrollUp(1);
                continue;
            }
            else
            {
                if (currentAction.Length > 0)
                {
                    string st1 = currentAction.Substring(0, 1);
                    if (st1 == ";")
                    {
                        // 非実行アクションはここから次に飛ぶ
                        actionCounter++;
                        actionMonitor.SetFocus(actionCounter + 1);
                        actionMonitor.ScrollUp(1);
                        continue;
                    }
                    else
                    {
                        // 初期設定
                        actionProceed = true;
                        // Because both replies default to true, a handler that sets neither
                        // advances one row and ends the frame.
                        frameWait = true;

                        DispatchAction(currentAction);

                        if (actionProceed == true)
                        {
                            actionCounter++;
                            actionMonitor.SetFocus(actionCounter + 1);
                            actionMonitor.ScrollUp(1);
                        }

                        // frameWait false means the handler finished or redirected the counter
                        // instantly, so the next row runs in this same frame.
                        if (frameWait == false)
                        {
                            continue;
                        }
                    }
                }
            }
            return;
        }
    }

    /// <summary>
    /// アクション再生系ルーチン
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private int SearchActionLabel(string target)
    {
        // The dictionary value is the label's table row; -1 signals a miss to SetActionLabel.
        int index = -1;

        if (GameCore.m_scriptDrive.m_action_label.ContainsKey(target))
        {
            index = GameCore.m_scriptDrive.m_action_label[target];
        }
        else
        {
            Debug.Log("ActionLabel not found:" + target);
        }
        return index;
    }

    /// <summary>
    /// この行動が終わっているかどうか
    /// </summary>
    /// <returns></returns>
    public bool Ending()
    {
        // A script that is not running counts as finished and a just-started one as unfinished.
        // Otherwise the script counts as finished only when the last command read was end.
        if (actionStart)
        {
            if (actionTrigger)
            {
                return false;
            }
            else
            {
                if (currentAction == "end")
                {
                    return true;
                }
            }
        }
        else
        {
            return true;
        }

        return false;
    }

    public bool Moving()
    {
        // While a script runs, the check uses the first four letters, lowercased. Every command
        // beginning with move, mova, nana or rand counts, including moveToPC, moveRobin,
        // nanameMove2 and randomStay.
        if (actionStart && currentAction.Length >= 4)
        {
            switch (currentAction.Substring(0, 4).ToLower())
            {
                case "move":
                case "mova":
                case "nana":
                case "rand":
                    return true;
                default:
                    break;
            }
        }

        return false;
    }

    public bool Staying()
    {
        // Same gates as Ending, but a character held on a stay row also counts as staying.
        if (actionStart)
        {
            if (actionTrigger)
            {
                return false;
            }
            switch (currentAction)
            {
                case "end":
                case "stay":
                    return true;
                default:
                    break;
            }
        }
        else
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Cancels the character's pending move, calls InterruptAlignCell and jumps to onTouchGoto.
    /// actionStart is forced true, so a script that had ended runs again from that row. Translate
    /// and jump progress fields are not reset here.
    /// </summary>
    public void SetInterrupt()
    {
        Character ch = GameCore.GetNpc(npcIndex);
        ch.ResetMoveCommand();    // 移動中は禁止していたが、キャンセルした。
        ch.InterruptAlignCell();
        // Clearing waitCounter makes the command at the new row start with its setup.
        waitCounter = -1;

        actionCounter = onTouchGoto;
        actionStart = true;
    }

    /// <summary>
    /// Passes the layout offset through the monitor's onGUI while the monitor is shown; otherwise
    /// returns it unchanged.
    /// </summary>
    public int OnGUI(int displayOffset)
    {
        if (actionMonitorOn)
        {
            displayOffset = actionMonitor.onGUI(displayOffset);
        }
        return displayOffset;
    }

    public int getActionCounter()
    {
        return actionCounter;
    }
    /// <summary>
    /// Sets the row offset directly and marks the script as running. actionTrigger and waitCounter
    /// keep their values.
    /// </summary>
    public void setActionCounter(int act_cnt)
    {
        actionCounter = act_cnt;
        actionStart = true;
    }

    #region プライベートサブルーチン
    /// <summary>
    /// Maps command names to handlers, case-sensitively. Several names are aliases: moveTo runs the
    /// movaxy handler, powerMove the movePC handler, and nanamePowerMove and nanamePowerMoveNH run
    /// nanameMove with option 0 and 1. Unknown names are reported to the memory monitor and then
    /// fall under the presets, so they advance one row and end the frame.
    /// </summary>
    private void DispatchAction(string currentAction)
    {
        switch (currentAction)
        {
            case "stay":
                a_stay(0);
                break;
            case "stay2":
                a_stay(1);
                break;
            case "randomStay":
                a_randomStay();
                break;
            case "turn":
                a_turn(false);
                break;
            case "turnHold":
                a_turn(true);
                break;
            case "turnToPC":
                a_turnToPC();
                break;
            case "turnCW":
                a_turnCW();
                break;
            case "turnCCW":
                a_turnCCW();
                break;
            case "move":
                a_move();
                break;
            case "mova":
                a_moveAbsolute();
                break;
            case "movaxy":
                a_moveAbsoluteXY();
                break;
            case "moveToPC":
                a_moveToPC();
                break;
            case "moveToPC2":
                a_moveToPC2();
                break;
            case "moveToPCXY":
                a_moveToPCXY();
                break;
            case "moveTo":
                a_moveAbsoluteXY();
                break;
            case "movePC":
                a_movePC();
                break;
            case "moveKeepDir":
                a_moveKeepDir();
                break;
            case "moveRobin":
                a_robinMove();
                break;
            case "approach":
                a_approach();
                break;
            case "approach2":
                a_approachPro();
                break;
            case "leave":
                a_leave();
                break;
            case "speed":
                a_speed();
                break;
            case "speedUp":
                a_speedUp();
                break;
            case "speedDown":
                a_speedDown();
                break;
            case "nanameMove":
                a_nanameMove(0);
                break;
            case "nanameMoveH":
                a_nanameMove(1);
                break;
            case "powerMove":
                a_movePC();
                break;
            case "nanamePowerMove":
                a_nanameMove(0);
                break;
            case "nanamePowerMoveNH":
                a_nanameMove(1);
                break;
            case "nanameMove2":
                a_nanameMove2();
                break;
            case "nanameSameDirMove":
                a_nanameSameDirMove();
                break;
            case "scroll":
                a_scroll();
                break;
            case "locate":
                a_locate();
                break;
            case "through ON":
                a_through(true);
                break;
            case "through OFF":
                a_through(false);
                break;
            case "through":
                a_through();
                break;
            case "setPose":
                a_setPose();
                break;
            case "setPose_Flog":
                a_setPoseFlog();
                break;
            case "setPose_Fish":
                a_setPoseFish();
                break;
            case "setPose_Gate":
                a_setPoseGate();
                break;
            case "setPose_Slime":
                a_setPoseSlime();
                break;
            case "setPriority":
                a_setPriority();
                break;
            case "run":
                a_run();
                break;
            case "walk":
                a_walk();
                break;
            case "jump":
                a_jump(false);
                break;
            case "jumpShort":
                a_jump(true);
                break;
            case "jumpSameDir":
                a_jumpSameDir(false);
                break;
            case "jumpShortSameDir":
                a_jumpSameDir(true);
                break;
            case "setAction":
                a_setAction();
                break;
            case "end":
                a_end();
                break;
            case "randomMoveX":
                a_randomMoveX();
                break;
            case "randomMoveY":
                a_randomMoveY();
                break;
            case "randomMove":
                a_randomMove();
                break;
            case "randomMove2":
                a_randomMove2();
                break;
            case "randomMove3":
                a_randomMove3();
                break;
            case "goto":
                a_goto();
                break;
            case "setTouch":
                a_setTouch();
                break;
            case "onTouch":
                a_onTouch();
                break;
            case "jumpHere":
                a_jumpHere();
                break;
            case "show":
                a_hide(false);
                break;
            case "hide":
                a_hide(true);
                break;
            case "bgm":
                a_bgm();
                break;
            case "se":
                a_se();
                break;
            case "bgobj":
                a_bgobj();
                break;
            case "translate":
                a_translate();
                break;
            case "changeOBJ":
                a_changeOBJ();
                break;
            case "rideHorse":
                a_rideHorse();
                break;
            case "triggerEvent":
                a_triggerEvent();
                break;
            case "chageHorseSpeedNormal":
                a_chageHorseSpeedNormal();
                break;
            case "setScrollflag":
                a_setScrollflag();
                break;
            case "delete":
                s_delete();
                break;
            case "intr":
                // intr flips a field-wide flag shared with every other character, so two intr rows
                // cancel each other.
                GameCore.m_field.m_intr_stop = !GameCore.m_field.m_intr_stop;
                break;
            case "airPriority":
                a_airPriority();
                break;
            case "resetPriority":
                a_resetPriority();
                break;
            case "hitOn":
                a_hitOn();
                break;
            case "jump1floor":
                a_jump1floor();
                break;
            case "setAlpha":
                a_setAlpha();
                break;
            case "onRange":
                a_onRange();
                break;
            default:
                GameCore.m_scriptDrive.memoryMonitor.Write("N/A:" + this.currentAction, Color.blue, Color.grey);
                break;
        }
    }

    /// <summary>
    /// 文字列を整数に変換する
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private int StringToInt(string str)
    {
        // Convert.ToInt32 reads decimal text. Null, empty, non-numeric or overflowing input
        // throws, is caught and yields 0. Most handlers treat 0 as "do nothing" through their > 0
        // checks.
        int ret_num = 0;

        try
        {
            ret_num = System.Convert.ToInt32(str.ToLower());
        }
        catch (System.Exception)
        {
            // ここで全角で入ったワードは表示すればいいとおもっている。
        }

        return ret_num;
    }

    /// <summary>
    /// NPCのINDEXからピクチャ番号を返す。
    /// </summary>
    /// <param name="npcindex"></param>
    /// <returns></returns>
    private int NPCIndexToPicIndex(int npcindex)
    {
        // Used by SetActionLabel to pick the character-name entry for the monitor header.
        return GameCore.m_field.m_npc[npcindex].m_pic_no;
    }

    /// <summary>
    /// 移動判定を行う。
    /// trueは移動終了と判定
    /// </summary>
    /// <returns></returns>
    private bool IsMoveEnd()
    {
        return GameCore.m_field.m_npc[npcIndex].IsMoveEnd();
    }

    /// <summary>
    /// MoveCommand-------引数については、Character.csのコメント参照
    /// </summary>
    /// <param name="direction"></param>
    /// <param name="frameCount"></param>
    /// <param name="forceFlag"></param>
    private void MoveCharacter(int direction, int frameCount, bool forceFlag, int opt = 0)
    {
        // The character itself carries out the move over later frames; moving records that a move
        // was requested.
        GameCore.m_field.m_npc[npcIndex].SetMoveCommand(direction, frameCount, forceFlag, opt);
        moving = true;
    }

    /// <summary>
    /// 単に位置セット
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    private void SetCharacter(int x, int y)
    {
        // Places the character on a cell, with dot coordinates at cell * 8; e.g. cell (3, 5)
        // becomes dot (24, 40).
        GameCore.m_field.m_npc[npcIndex].m_cell_x = x;
        GameCore.m_field.m_npc[npcIndex].m_cell_y = y;
        GameCore.m_field.m_npc[npcIndex].m_x = x * 8;
        GameCore.m_field.m_npc[npcIndex].m_y = y * 8;
    }

    /// <summary>
    /// dot座標ベースでセットする。
    /// でバック中は割り込みで振り回したりしたいため、セルにはめ込んだりしたくない時のために。
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    private void SetCharacterDot(int x, int y)
    {
        // Unlike SetCharacter, this sets no cell fields here; VMove uses it on every jump frame.
        GameCore.m_field.m_npc[npcIndex].SetPos(x, y);
    }

    private void HideCharacter(bool hideflag)
    {
        GameCore.m_scriptDrive.memoryMonitor.Write("action hide npc " + npcIndex + " " + hideflag);

        GameCore.m_field.m_npc[npcIndex].m_hide = hideflag;

    }

    /// <summary>
    /// キャラクターの方向性をセットする。
    /// あくまでもセットするだけで描画した時に初めて方向が変わる。
    /// </summary>
    private void TurnCharacter(int direction)
    {
        // Turning also clears dash.
        GameCore.m_field.m_npc[npcIndex].m_dash = false;
        GameCore.m_field.m_npc[npcIndex].SetDir(direction);
    }

    private void TurnHoldCharacter(int direction)
    {
        GameCore.m_field.m_npc[npcIndex].m_dash = false;
        GameCore.m_field.m_npc[npcIndex].SetDir(direction);
        // The hold variant also stores the direction in the field's m_dir_bak, which belongs to
        // the field rather than to this character.
        GameCore.m_field.m_dir_bak = direction;	// こいつはそのまま残す
    }

    public void SetEventMoveFlag(bool sw)
    {
        // Sets the flag Process1Action checks before freezing the character during an event.
        GameCore.m_field.m_npc[npcIndex].m_can_move_event = sw;
    }

    public void SetSpeed(int speed)
    {
        GameCore.m_field.m_npc[npcIndex].SetSpeed(speed);
    }
    #endregion

    #region アクション再生用ルーチン群
    // アクションラベルセット
    private void a_setAction()
    {
        // Builds the next label from "move_data", then the parameter's fifth character, then its
        // second and third characters lowercased; e.g. "A12B3" gives "move_data312". A parameter
        // shorter than five characters throws.
        string st1 = "move_data";
        st1 += (currentActionParameter[0].Substring(4, 1));
        st1 += (currentActionParameter[0].Substring(1, 2).ToLower());

        // When SetActionLabel does not find the label, actionTrigger stays false, actionProceed
        // becomes true and the setAction row is passed over.
        actionTrigger = false;
        SetActionLabel(st1);

        // When the label is found, SetActionLabel has reset actionCounter to 0 and set
        // actionTrigger, so the new action's first row runs next on this pass.
        actionProceed = !actionTrigger;
        frameWait = false;
    }


    // アクションエンド。
    private void a_end()
    {
        // The counter stays on the end row, so currentAction keeps reading "end" for Ending and
        // Staying. Process1Action then returns at once until a new label is set.
        actionProceed = false;
        actionStart = false;
        frameWait = true;
    }

    private void a_goto()
    {
        // SearchGotoLabel returns the distance from the current row to the label row. Adding that
        // distance without advancing puts the counter on the label row itself, whose command runs
        // in this same frame.
        string targetLabel = currentActionParameter[0];

        int num = SearchGotoLabel(targetLabel);
        if (num < LabelNotFound)
        {
            actionCounter += num;
            actionProceed = false;
            frameWait = false;
        }
        else
        {
            // A missing label is logged and passed over like an instant command.
            GameCore.m_scriptDrive.memoryMonitor.Write ("N/F:" +targetLabel, Color.red, Color.grey);
            actionProceed = true;	// あてもなくさまよっているので・・てきとーでいいじゃねーか（自爆
            frameWait = false;
        }
    }

    /// <summary>
    /// Sentinel larger than any row offset; callers test num &lt; LabelNotFound.
    /// </summary>
    private const int LabelNotFound = 10000;

    /// <summary>
    /// Returns the label row minus the current row. The search runs from the current row back to
    /// the script's start row, then forward to maxActionRow, then from the start row back to row 0
    /// of the table, so the nearest earlier match beats any later one. Example: with start row 100,
    /// counter 7 and the label on row 102, it returns -5 and goto sets the counter to 2.
    /// </summary>
    private int SearchGotoLabel(string label)
    {
        int index = currentActionIndex;
        int count = actionCounter;

        // 前方にループさせる
        while (count >= 0)
        {
            string tmp = r3action[index + count, 0];
            if (tmp == label)
            {
                return count - actionCounter;
            }
            count--;
        }

        // 後方
        count = actionCounter;
        // Forward pass, bounded by maxActionRow.
        while ((index + count) < maxActionRow)
        {
            string tmp = r3action[index + count, 0];
            if (tmp == label)
            {
                return count - actionCounter;
            }
            count++;
        }

        // まあラベル小僧も大人になれば、巨大になってようやく最前の位置まで進める。
        while (index >= 0)  // Current index
        {
            // Rows before the script's start row are reached only in this pass. The offset it
            // returns is negative and measured from the current row.
            string tmp = r3action[index, 0];
            if (tmp == label)
            {
                int step = index - (currentActionIndex + actionCounter);
                return step;
            }
            index--;
        }

        return LabelNotFound;
    }


    /// <summary>
    /// when npc touch> maybe
    /// </summary>
    private void a_setTouch()
    {
        // Only the text before the first ';' is used; non-numeric text stores a touch distance of
        // 0.
        string[] para = currentActionParameter[0].Split(';');

        int index = StringToInt(para[0]);

        GameCore.m_field.m_npc[npcIndex].m_touch_distance = index;//相手の判定を参照するので、bugります

        actionProceed = true;
        frameWait = false;
    }

    private void a_onTouch()
    {
        // Records the jump target for a later SetInterrupt as an offset from the start row, then
        // moves on; the jump itself does not happen here. A missing label leaves the previous
        // target in place.
        string targetLabel = currentActionParameter[0];
        int num = SearchGotoLabel(targetLabel);

        if (num < LabelNotFound)
        {
            onTouchGoto = actionCounter + num;
        }
        else
        {
            GameCore.m_scriptDrive.memoryMonitor.Write ("N/F:" +targetLabel, Color.red, Color.grey);
        }
        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// Waits time / 2 frames, taking time from the first field of the first parameter. Option 1
    /// (stay2) sets flag 0x100 and clears the character's pending move fields; option 0 clears the
    /// flag and calls Stop. Example: stay;60 sets waitCounter to 30; the next 30 frames count it
    /// down to 0, and the frame after that continues. A time of 0 or unparsable text continues in
    /// the same frame.
    /// </summary>
    private void a_stay( int opt )
    {
        if (waitCounter < 0)
        {
            string[] para = currentActionParameter[0].Split(new char[] { ';' });
            int time = StringToInt(para[0]);

            // 停止中の行動停止は無効化する。
            Character ch = GameCore.GetNpc(npcIndex);
            if (opt == 1)
            {
                ch.m_flags |= 0x100;
                //Insect!! 消すとストップするかもしらんねーのでここは残します。
                ch.m_cmd_nmove = 0;
                ch.m_cmd_dir = -1;
            }
            else
            {
                ch.m_flags &= ~0x100;
                ch.Stop();
            }

            if (time > 0)
            {
                // 時間単位をフレームにする
                waitCounter = time / 2;
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            a_waitUntil0();
        }
    }

    /// <summary>
    /// Indexes {30, 60, 90} with Sys.Rand(0, 3) and waits half the chosen value through
    /// a_waitUntil0. On entry it sets the character's move pattern to 1.
    /// </summary>
    private void a_randomStay()
    {
        if (waitCounter < 0)
        {
            int[] r = { 30, 60, 90 };
            int index = Sys.Rand(0, 3);
            int time = r[index];

            GameCore.GetNpc(npcIndex).m_move_ptn = 1;

            if (time > 0)
            {
                // 時間単位をフレームにする
                waitCounter = time / 2;
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            a_waitUntil0();
        }
    }
    

    /// <summary>
    /// Shared countdown that decrements each frame while positive. It then restores -1 and lets
    /// Process1Action run the next row in the same frame.
    /// </summary>
    private void a_waitUntil0()
    {
        if (waitCounter > 0)
        {
            waitCounter--;
            actionProceed = false;
            frameWait = true;
        }
        else
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
        }
    }

    /// <summary>
    /// First waits out the frame count already in waitCounter, then waits for the character's
    /// m_moving to clear. For approach, leave and the random moves, the 8 frames they preset must
    /// pass before m_moving is checked at all.
    /// </summary>
    private void a_wait_move_end()
    {
        if (waitCounter>0)
        {
            waitCounter--;
            actionProceed =false;
            frameWait =true;
            return;
        }
        else if (GameCore.m_field.m_npc[npcIndex].m_moving == false)
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }
        actionProceed = false;
        frameWait = true;
        return;
    }


    /// <summary>
    /// Sets the pose from the first parameter, then holds the row two more frames: waitCounter 1 is
    /// decremented to 0, and the next frame finishes and continues. Picture number 120 skips the
    /// hold and continues at once. A negative pose number, a missing character or a negative index
    /// also continue without waiting.
    /// </summary>
    private void a_setPose()
    {
        if (waitCounter < 0)
        {
            string[] para = currentActionParameter[0].Split(new char[] { ';' });
            int idx = StringToInt(para[0]);

            if (idx >= 0)
            {
                if (npcIndex >= 0)
                {
                    Character ch = GameCore.m_field.GetNpc(npcIndex);
                    if (ch != null)
                    {
                        ch.SetPose(idx);
                        if (ch.m_pic_no == 120)
                        {
                            frameWait = false;
                            return;
                        }

                        waitCounter = 1;
                        actionProceed = false;
                        frameWait = true;
                    }
                    else
                    {
                        waitCounter = -1;
                        actionProceed = true;
                        frameWait = false;
                        return;
                    }
                }
                else
                {
                    GameCore.m_scriptDrive.memoryMonitor.Write ("setPose NPC No. error : " +npcIndex + "," + idx, Color.white,Color.red);
                    waitCounter = -1;
                    actionProceed = true;
                    frameWait = false;
                    return;
                }
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            a_waitUntil0();
        }
    }

    /// <summary>
    /// Runs a timeline keyed on waitCounter: -1 sets the up pose, 5 the down pose, 10 the up pose
    /// again and 15 finishes, while other values just count up, for about 16 frames. The pose pair
    /// comes from the facing; e.g. facing left gives 8 and 6, and any other facing leaves both at
    /// 0. A missing character returns without replies, so the presets advance one row.
    /// </summary>
    private void a_setPoseFlog()
    {
        Character ch = GameCore.m_field.GetNpc(npcIndex);
        if (ch == null)return;
        int poseUp = 0;
        int poseDown = 0;
        int npcDir = ch.m_dir;

        if (npcDir == (int)AV_Direction.AV_Up) { poseUp = 2; poseDown = 0; }
        if (npcDir == (int)AV_Direction.AV_Down) { poseUp = 5; poseDown = 3; }
        if (npcDir == (int)AV_Direction.AV_Left) { poseUp = 8; poseDown = 6; }
        if (npcDir == (int)AV_Direction.AV_Right) { poseUp = 11; poseDown = 9; }

        switch (waitCounter)
        {
            case -1:
                ch.SetPose(poseUp);
                waitCounter++;
                actionProceed = false;
                frameWait = true;
                break;
            case 5:
                ch.SetPose(poseDown);
                waitCounter++;
                actionProceed = false;
                frameWait = true;
                break;
            case 10:
                ch.SetPose(poseUp);
                waitCounter++;
                actionProceed = false;
                frameWait = true;
                break;
            case 15:
                waitCounter = -1;
                actionProceed = true;
                frameWait = false;
                break;
            default:
                waitCounter++;
                actionProceed = false;
                frameWait = true;
                break;
        }
    }

    /// <summary>
    /// Same 16-frame up, down, up timeline as setPose_Flog, with its own pose pairs. For collision
    /// type 48, the priority is held under script control at 2580 every frame, and control is
    /// handed back when the timeline ends.
    /// </summary>
    private void a_setPoseFish()
    {
        Character ch = GameCore.m_field.GetNpc(npcIndex);
        if (ch == null) return;
        int poseUp = 0;
        int poseDown = 0;
        int npcDir = ch.m_dir;

        if (npcDir == (int)AV_Direction.AV_Up) { poseUp = 3; poseDown = 2; }
        if (npcDir == (int)AV_Direction.AV_Down) { poseUp = 7; poseDown = 6; }
        if (npcDir == (int)AV_Direction.AV_Left) { poseUp = 13; poseDown = 12; }
        if (npcDir == (int)AV_Direction.AV_Right) { poseUp = 15; poseDown = 14; }

        // 落下物の場合は優先順位を変える
        if (ch.m_collision_type == 48)
        {
            ch.m_is_prio_script_ctrl = true;
            ch.SetPriority(2580);
        }

        switch (waitCounter)
        {
            case -1:
                ch.SetPose(poseUp);
                waitCounter++;
                actionProceed = false;
                frameWait = true;
                break;
            case 5:
                ch.SetPose(poseDown);
                waitCounter++;
                actionProceed = false;
                frameWait = true;
                break;
            case 10:
                ch.SetPose(poseUp);
                waitCounter++;
                actionProceed = false;
                frameWait = true;
                break;
            case 15:
                waitCounter = -1;
                actionProceed = true;
                frameWait = false;

                ch.m_is_prio_script_ctrl = false;
                break;
            default:
                waitCounter++;
                actionProceed = false;
                frameWait = true;
                break;
        }
    }

    /// <summary>
    /// Loops an animation until the optional frame limit in the first parameter is reached; an
    /// empty parameter gives -1, which never ends the row. Each cycle shows pose 5 * thunderPattern
    /// with a sound, then one pose higher on each even count below 10; e.g. pattern 2 shows 10, 11,
    /// 12, 13, 14. Pose 30 is then held for thunderInterval frames before a new cycle starts. A
    /// hidden character ends the row at once.
    /// </summary>
    private void a_setPoseGate()
    {
        Character ch = GameCore.m_field.GetNpc(npcIndex);
        if (ch == null) return;

        if (ch.m_hide == true)
        {
            actionProceed = true;
            frameWait = false;
            waitCounter = -1;
            stayCounter = 0;
            return;
        }

        string[] para = currentActionParameter[0].Split(new char[] { ';' });
        int number = -1;
        if (para[0] != string.Empty)
        {
            number = StringToInt(para[0]);
        }

        int poseUp = 5;
        int poseDown = 30;

        if (waitCounter < 0)
        {
            thunderPattern = Sys.Rand(1, 6);
            thunderInterval = Sys.Rand(5, 30);

            ch.SetPose(poseUp * thunderPattern);
            SoundManager.PlaySE("E_109.sab");
            waitCounter = 0;
        }
        else
        {
            waitCounter++;

            if (waitCounter % 2 == 0 && waitCounter < 10)
            {
                ch.SetPose(poseUp * thunderPattern + waitCounter / 2);
            }

            if (waitCounter >= 10)
            {
                ch.SetPose(poseDown);
                thunderInterval--;

                if (thunderInterval <= 0)
                {
                    thunderPattern = 0;
                    thunderInterval = 0;
                    waitCounter = -1;
                }
            }
        }

        // stayCounter counts every frame of the row and is the only value compared with the limit;
        // a limit of 0 ends the row after the first frame.
        stayCounter++;

        if (number >= 0 && number <= stayCounter)
        {
            actionProceed = true;
            frameWait = false;
            waitCounter = -1;
            stayCounter = 0;
            return;
        }

        actionProceed = false;
        frameWait = true;
    }

    private int pose = 0;
    /// <summary>
    /// Cycle state for setPose_Gate that persists between frames: the pattern drawn at the start of
    /// a cycle and the frames still left on pose 30.
    /// </summary>
    private int thunderPattern = 0;
    private int thunderInterval = 0;

    /// <summary>
    /// Static, so it is shared by all instances. While one slime divides, setPose_Slime rows on the
    /// other characters pass over without dividing.
    /// </summary>
    public static bool isSlimeDivision = false;

    /// <summary>
    /// Splits a slime in two over about 60 frames. Before starting, the row passes over when
    /// another division runs, the character is hidden, the visible slimes with this picture already
    /// reach the map's limit, or either side cell is blocked. The timeline then flips poses from
    /// count 5 to 30 and gets a second slime at 40. It spreads the pair apart and, at 60, restores
    /// both and hands the new slime to s_actObj.
    /// </summary>
    private void a_setPoseSlime()
    {
        Character ch = GameCore.m_field.GetNpc(npcIndex);
        if (ch == null)
        {
            actionProceed = true;
            frameWait = false;
            return;
        }

        // These checks run only before this character's division begins; once m_is_slime_division
        // is set, later frames go straight to the timeline.
        if (ch.m_is_slime_division == false)
        {
            if (isSlimeDivision || ch.m_hide == true)
            {
                actionProceed = true;
                frameWait = false;
                return;
            }

            // Counting starts at 1, which skips the player entry.
            int slimeCount = 0;
            int limitCount = 0;

            // スライム数カウント(↑でfalseで帰してるからここまで来てるのはtrueのやつだけ)
            for (int i = 1; i < GameCore.m_field.m_npc.Count; i++)
            {
                Character tmp = GameCore.GetNpc(i);

                if (tmp.m_pic_no == ch.m_pic_no && tmp.m_hide == false)
                {
                    slimeCount++;
                }
            }

            BgMap map = GameCore.GetBg();
            // The limit is keyed on m_fname after its first four characters. The listed names give
            // 10 or 19, and any other map gives 10.
            switch (map.m_fname.Substring(4))
            {
                case "d28b2c":
                    limitCount = 10;
                    break;
                case "d28b4b":
                    limitCount = 19;
                    break;
                case "d17b3c":
                    limitCount = 10;
                    break;
                default:
                    limitCount = 10;
                    break;
            }

            if (slimeCount >= limitCount)
            {
                actionProceed = true;
                frameWait = false;
                return;
            }

            // 壁に挟まっていたら分裂中止
            if (GameCore.m_field.can_move(ch, ch.m_cell_x - 1, ch.m_cell_y, true) == false ||
                GameCore.m_field.can_move(ch, ch.m_cell_x + 1, ch.m_cell_y, true) == false)
            {
                actionProceed = true;
                frameWait = false;
                return;
            }
        }

        switch (waitCounter)
        {
            case -1:
                ch.SetPose(1);
                ch.m_flag_ok = false;
                ch.m_is_slime_division = true;
                isSlimeDivision = true;
                actionProceed = false;
                frameWait = true;
                waitCounter++;
                break;
            case 5:
                ch.SetPose(0);
                actionProceed = false;
                frameWait = true;
                waitCounter++;
                break;
            case 10:
                ch.SetPose(1);
                actionProceed = false;
                frameWait = true;
                waitCounter++;
                break;
            case 15:
                ch.SetPose(0);
                actionProceed = false;
                frameWait = true;
                waitCounter++;
                break;
            case 20:
                ch.SetPose(2);
                actionProceed = false;
                frameWait = true;
                waitCounter++;
                break;
            case 30:
                ch.SetPose(3);
                actionProceed = false;
                frameWait = true;
                waitCounter++;
                break;
            case 40:
                // ここでスライムを作成
                addSlime(ch);

                // A negative slime_npc_no means addSlime found no slot, so the division is undone
                // and the row passes.
                if (slime_npc_no < 0)
                {
                    ch.SetPose(1);
                    ch.m_flag_ok = true;
                    ch.m_is_slime_division = false;
                    isSlimeDivision = false;
                    waitCounter = -1;
                    actionProceed = true;
                    frameWait = false;
                    break;
                }
                Character slime_new = GameCore.GetNpc(slime_npc_no);
                slime_new.SetPose(4);

                // The original steps one cell left while the new slime stands one cell right of
                // the old position, leaving a one-cell gap between them.
                ch.SetCellPos(ch.m_cell_x - 1, ch.m_cell_y);
                ch.SetPose(4);

                actionProceed = false;
                frameWait = true;
                waitCounter++;
                break;
            case 50:
                Character slime_new2 = GameCore.GetNpc(slime_npc_no);
                slime_new2.SetPose(5);
                slime_new2.m_flag_ok = false;

                ch.SetPose(5);
                ch.m_flag_ok = false;
                actionProceed = false;
                frameWait = true;
                waitCounter++;
                break;
            case 60:
                Character slime_new3 = GameCore.GetNpc(slime_npc_no);
                slime_new3.SetPose(1);
                slime_new3.m_flag_ok = true;

                ch.SetPose(1);
                ch.m_flag_ok = true;

                // PICが違うやつ(ch'similarly'original) は触らない
                ch.m_is_slime_division = false;
                isSlimeDivision = false;

                // actObjして元の整数値を戻す
                GameCore.m_scriptDrive.data.workMem[0] = slime_npc_no - 1;
                // With workMem[0] above, these carry the arguments for s_actObj: the new slime's
                // index minus 1 and this slime's move pattern split into low and high bytes; e.g.
                // pattern 0x312 gives 0x12 and 0x03.
                GameCore.m_scriptDrive.data.workMem[1] = ch.m_move_ptn & 0xff;
                GameCore.m_scriptDrive.data.workMem[2] = ch.m_move_ptn >> 8;
                GameCore.m_scriptDrive.s_actObj(false);

                // Reset so that the next division starts without a slot.
                slime_npc_no = -1;

                actionProceed = true;
                frameWait = false;
                break;
            default:
                actionProceed = false;
                frameWait = true;
                waitCounter++;
                break;
        }
    }

    /// <summary>
    /// Supplies the second slime and records its index in slime_npc_no. With fewer than 32
    /// characters, a new one is added one cell right of the original; it is taken to be the last
    /// list entry and copies speed, event, flags, object type, floor and event type. Otherwise the
    /// first hidden, not-ok character with the same picture is reused and placed there. If none
    /// matches, slime_npc_no keeps its earlier value.
    /// </summary>
    private void addSlime(Character baseSlime)
    {
        if (GameCore.m_field.m_npc.Count < 32)
        {
            GameCore.m_scriptDrive.AddNPC(85, 0, baseSlime.m_cell_x + 1, baseSlime.m_cell_y, string.Empty, false);

            this.slime_npc_no = GameCore.m_field.m_npc.Count - 1;

            Character new_slime = GameCore.GetNpc(slime_npc_no);
            new_slime.SetSpeed(baseSlime.GetSpeed());
            new_slime.m_event = baseSlime.m_event;
            new_slime.m_flags = baseSlime.m_flags;
            new_slime.m_obj_type = baseSlime.m_obj_type;
            new_slime.m_floor = baseSlime.m_floor;
            new_slime.m_event_type = baseSlime.m_event_type;
        }
        else
        {
            for (int i = 1; i < GameCore.m_field.m_npc.Count; i++)
            {
                Character tmp = GameCore.GetNpc(i);
                if (tmp.m_pic_no == baseSlime.m_pic_no &&
                    tmp.m_flag_ok == false && tmp.m_hide == true)
                {
                    slime_npc_no = i;

                    tmp.m_cell_x = baseSlime.m_cell_x + 1;
                    tmp.m_cell_y = baseSlime.m_cell_y;
                    tmp.m_x = tmp.m_cell_x * 8;
                    tmp.m_y = tmp.m_cell_y * 8;
                    tmp.m_anim_no = 0;
                    tmp.m_hide = false;

                    GameCore.m_scriptDrive.memoryMonitor.Write("スライム分裂で、使い回:npc[" + this.slime_npc_no + "]", Color.red, Color.yellow);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// とりあえず移動機能
    /// </summary>
    private void a_move()
    {
        // Walks cell by cell by editing the character's coordinates directly rather than through a
        // move command, sharing the translate fields with moveRobin, nanameMove2,
        // nanameSameDirMove and translate. The first call reads the direction and the step count;
        // the count uses int.Parse, so non-numeric text throws. Later calls claim the next cell
        // whenever the previous one is reached and slide m_x and m_y toward it.
        int idx = this.npcIndex;

        if (isTranslatePlay == false)
        {
            translateChara = GetFieldCharacter(idx);
            translateCount = 0;

            string directs = currentActionParameter[0];

            switch (directs.ToLower())
            {
                case "up":
                    transDirection = 0;
                    break;
                case "down":
                    transDirection = 1;
                    break;
                case "left":
                    transDirection = 2;
                    break;
                case "right":
                    transDirection = 3;
                    break;
                default:
                    transDirection = 0;
                    break;
            }

            // Unless the character is in forced mode, only the first cell is checked with
            // can_move; a blocked first cell passes the row.
            if (!translateChara.m_cmd_force)
            {
                bool cmove = true;

                switch (directs.ToLower())
                {
                    case "up":
                        cmove = GameCore.m_field.can_move(translateChara, translateChara.m_cell_x, translateChara.m_cell_y - 1, true);
                        break;
                    case "down":
                        cmove = GameCore.m_field.can_move(translateChara, translateChara.m_cell_x, translateChara.m_cell_y + 1, true);
                        break;
                    case "left":
                        cmove = GameCore.m_field.can_move(translateChara, translateChara.m_cell_x - 1, translateChara.m_cell_y, true);
                        break;
                    case "right":
                        cmove = GameCore.m_field.can_move(translateChara, translateChara.m_cell_x + 1, translateChara.m_cell_y, true);
                        break;
                }

                if (cmove == false)
                {
                    actionProceed = true;
                    frameWait = false;
                    return;
                }
            }

            translateAtai = int.Parse(currentActionParameter[1]);
            isTranslatePlay = true;

            actionProceed = false;
            frameWait = true;
        }
        else
        {
            // A new target cell is claimed only while the character rests on the grid and steps
            // remain.
            if (isTranslateMove == false && translateCount != translateAtai)
            {
                if (this.transDirection == 3)
                {
                    translateChara.m_cell_x++;
                }
                if (this.transDirection == 2)
                {
                    translateChara.m_cell_x--;
                }
                if (transDirection == 0)
                {
                    translateChara.m_cell_y--;
                }
                if (transDirection == 1)
                {
                    translateChara.m_cell_y++;
                }

                translateCount++;
            }

            // Example: heading right from cell 4 with speed dot 2, the target becomes dot 40 and
            // m_x goes 34, 36, 38, 40. Landing exactly on the target needs a step that divides 8.
            int toGoX = translateChara.m_cell_x * 8;
            int toGoY = translateChara.m_cell_y * 8;

            if (translateChara.m_x != toGoX)
            {
                isTranslateMove = true;
                translateChara.m_flag_ok = false;
                if (translateChara.m_x < toGoX && !translateChara.m_moving)
                {
                    translateChara.m_x += translateChara.GetSpeedDot();
                }
                else
                {
                    translateChara.m_x -= translateChara.GetSpeedDot();
                }
            }
            if (translateChara.m_y != toGoY)
            {
                isTranslateMove = true;
                translateChara.m_flag_ok = false;
                if (translateChara.m_y < toGoY && !translateChara.m_moving)
                {
                    translateChara.m_y += translateChara.GetSpeedDot();
                }
                else
                {
                    translateChara.m_y -= translateChara.GetSpeedDot();
                }
            }

            // Alignment on both axes ends one step. m_flag_ok, cleared while the character is
            // between cells, is set again here.
            if (translateChara.m_x % 8 == 0 && translateChara.m_y % 8 == 0)
            {
                translateChara.m_flag_ok = true;
                isTranslateMove = false;

                if (translateCount == translateAtai)
                {
                    isTranslatePlay = false;
                    actionProceed = true;
                    frameWait = false;
                    return;
                }
            }
            actionProceed = false;
            frameWait = true;
        }
    }
    
    /// <summary>
    /// Switches to speed 2 with dash, then moves exactly as movePC with the same parameters.
    /// </summary>
    private void a_run()
    {
        int idx = npcIndex;
        //アクションで動くキャラはまずscriptMoveを受けないかな
        GameCore.GetNpc(idx).SetSpeed(2);
        GameCore.GetNpc(idx).m_dash = true;
        a_movePC();
    }

    /// <summary>
    /// Sets speed 1 without dash. No replies are set, so the presets advance one row and end the
    /// frame.
    /// </summary>
    private void a_walk()
    {
        int idx = npcIndex;
        GameCore.GetNpc(idx).SetSpeed(1);
        GameCore.GetNpc(idx).m_dash = false;
    }

    /// <summary>
    /// スクロール時移動不可？
    /// </summary>
    private void a_movePC()
    {
        // Delegated straight move: the first parameter is up, down, left or right and the second
        // the cell count. waitCounter 1 only marks the move as started; IsMoveEnd alone decides
        // completion. A character that cannot move (missing, or hidden without m_hide_move) and a
        // count of 0 both pass the row at once.
        if (!IsMovable()) {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0) {
            string[] str = currentActionParameter[1].Split(new char[] { ';' });
            int num = StringToInt(str[0]);
            if (num > 0) {
                str = currentActionParameter[0].Split(new char[] { ';' });
                // A direction word that matches no case leaves currentDir from the previous
                // command.
                switch (str[0].ToLower()) {
                    case "up":
                        currentDir = (int)AV_Direction.AV_Up;
                        break;
                    case "down":
                        currentDir = (int)AV_Direction.AV_Down;
                        break;
                    case "left":
                        currentDir = (int)AV_Direction.AV_Left;
                        break;
                    case "right":
                        currentDir = (int)AV_Direction.AV_Right;
                        break;
                }
                MoveCharacter(currentDir, num, throughFlag);
                actionProceed = false;
                frameWait = true;
                waitCounter = 1;
            } else {
                actionProceed = true;
                frameWait = false;
            }
        } else {
            if (IsMoveEnd()) {
                waitCounter = -1;
                actionProceed = true;
                frameWait = false;
                moving = false;
            } else {
                actionProceed = false;
                frameWait = true;
            }
        }
    }

    /// <summary>
    /// Moves the count in the first parameter in the current facing. waitCounter is set to the dot
    /// distance over the speed, e.g. 3 cells at speed dot 2 gives 24 / 2 = 12, and counts down
    /// while moving. Only IsMoveEnd ends the row.
    /// </summary>
    private void a_moveKeepDir()
    {
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            string[] str = currentActionParameter[0].Split(new char[] { ';' });
            int num = StringToInt(str[0]);
            if (num > 0)
            {
                currentDir = GameCore.GetNpc(npcIndex).m_dir;
                waitCounter = (8 * num) / GameCore.GetNpc(npcIndex).GetSpeedDot();
                MoveCharacter(currentDir, num, throughFlag);
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            if (IsMoveEnd())
            {
                waitCounter = -1;
                actionProceed = true;
                frameWait = false;
                moving = false;
            }
            else
            {
                if (waitCounter > 0)
                {
                    waitCounter--;
                }
                actionProceed = false;
                frameWait = true;
            }
        }
    }

    /// <summary>
    /// 絶対座標に移動する
    /// </summary>
    private void a_moveAbsolute()
    {
        // Moves to the cell given by the two parameters one axis at a time, vertical first. After
        // each leg, waitCounter returns to -1 but the row is kept, so next frame the distances are
        // measured again and the next leg starts. Only a zero distance on both axes passes the
        // row. Example: from (3, 5) to (6, 2) goes up 3, then right 3, then continues.
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            actionProceed = false;
            waitCounter = 1;

            string[] str = currentActionParameter[0].Split(new char[] { ';' });
            int atX = StringToInt(str[0]);
            str = currentActionParameter[1].Split(new char[] { ';' });
            int atY = StringToInt(str[0]);

            int tmpY = GameCore.m_field.m_npc[npcIndex].m_cell_y;
            int tmpX = GameCore.m_field.m_npc[npcIndex].m_cell_x;

            int diffy = atY - tmpY;
            int diffx = atX - tmpX;

            if (diffy > 0)
            {
                MoveCharacter((int)AV_Direction.AV_Down, diffy, throughFlag);
            }
            else if (diffy < 0)
            {
                GameCore.m_scriptDrive.memoryMonitor.Write("mova:x,y:" + atX + "," + atY, Color.cyan, Color.black);
                GameCore.m_scriptDrive.memoryMonitor.Write("mova:currentX,Y:" + tmpX + "," + tmpY, Color.green, Color.black);
                GameCore.m_scriptDrive.memoryMonitor.Write("mova:diffy:" + diffx, Color.cyan, Color.blue);


                MoveCharacter((int)AV_Direction.AV_Up, -diffy, throughFlag);
            }
            else if (diffx > 0)
            {
                MoveCharacter((int)AV_Direction.AV_Right, diffx, throughFlag);
            }
            else if (diffx < 0)
            {
                MoveCharacter((int)AV_Direction.AV_Left, -diffx, throughFlag);
            }
            else
            {
                waitCounter = -1;
                actionProceed = true;
                frameWait = false;
                moving = false;
            }
        }
        else
        {
            // A finished leg resets waitCounter but keeps the row, so the next frame measures
            // again.
            if (IsMoveEnd())
            {
                waitCounter = -1;
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = false;
                frameWait = true;
            }
        }

    }

    private void a_robinMove()
    {
        // Same cell-by-cell walk as move but without the can_move check; the pose alternates
        // between 50 and 51 each time a cell is reached.
        int idx = this.npcIndex;

        if (isTranslatePlay == false)
        {
            translateChara = GetFieldCharacter(idx);
            translateCount = 0;

            string directs = currentActionParameter[0];

            switch (directs.ToLower())
            {
                case "up":
                    transDirection = 0;
                    break;
                case "down":
                    transDirection = 1;
                    break;
                case "left":
                    transDirection = 2;
                    break;
                case "right":
                    transDirection = 3;
                    break;
                default:
                    transDirection = 0;
                    break;
            }

            translateAtai = int.Parse(currentActionParameter[1]);
            isTranslatePlay = true;

            actionProceed = false;
            frameWait = true;
        }
        else
        {
            if (isTranslateMove == false && translateCount != translateAtai)
            {
                if (this.transDirection == 3)
                {
                    translateChara.m_cell_x++;
                }
                if (this.transDirection == 2)
                {
                    translateChara.m_cell_x--;
                }
                if (transDirection == 0)
                {
                    translateChara.m_cell_y--;
                }
                if (transDirection == 1)
                {
                    translateChara.m_cell_y++;
                }

                translateCount++;
            }

            int toGoX = translateChara.m_cell_x * 8;
            int toGoY = translateChara.m_cell_y * 8;

            if (translateChara.m_x != toGoX)
            {
                isTranslateMove = true;
                translateChara.m_flag_ok = false;
                if (translateChara.m_x < toGoX && !translateChara.m_moving)
                {
                    translateChara.m_x += translateChara.GetSpeedDot();
                }
                else
                {
                    translateChara.m_x -= translateChara.GetSpeedDot();
                }
            }
            if (translateChara.m_y != toGoY)
            {
                isTranslateMove = true;
                translateChara.m_flag_ok = false;
                if (translateChara.m_y < toGoY && !translateChara.m_moving)
                {
                    translateChara.m_y += translateChara.GetSpeedDot();
                }
                else
                {
                    translateChara.m_y -= translateChara.GetSpeedDot();
                }
            }

            if (translateChara.m_x % 8 == 0 && translateChara.m_y % 8 == 0)
            {
                if (translateChara.m_pose_no == 50)
                {
                    translateChara.SetPose(51);
                }
                else
                {
                    translateChara.SetPose(50);
                }
                translateChara.m_flag_ok = true;
                isTranslateMove = false;

                if (translateCount == translateAtai)
                {
                    isTranslatePlay = false;
                    actionProceed = true;
                    frameWait = false;
                    return;
                }
            }

            actionProceed = false;
            frameWait = true;
        }
    }

    /// <summary>
    /// Like mova, but moves horizontally first. While it runs, m_ofs_y is zeroed and flag 0x200 is
    /// set on the character; the flag is cleared when the target is reached or the character cannot
    /// move.
    /// </summary>
    private void a_moveAbsoluteXY()
    {
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            GameCore.m_field.m_npc[npcIndex].m_flags &= ~0x200;
            return;
        }

        if (waitCounter < 0)
        {
            actionProceed = false;
            waitCounter = 1;

            string[] str = currentActionParameter[0].Split(new char[] { ';' });
            int atX = StringToInt(str[0]);
            str = currentActionParameter[1].Split(new char[] { ';' });
            int atY = StringToInt(str[0]);

            int tmpY = GameCore.m_field.m_npc[npcIndex].m_cell_y;
            int tmpX = GameCore.m_field.m_npc[npcIndex].m_cell_x;


            GameCore.m_field.m_npc[npcIndex].m_ofs_y = 0;
            GameCore.m_field.m_npc[npcIndex].m_flags |= 0x200;


            int diffy = atY - tmpY;
            int diffx = atX - tmpX;

            if (diffx > 0)
            {
                MoveCharacter((int)AV_Direction.AV_Right, diffx, throughFlag);
            }
            else if (diffx < 0)
            {
                MoveCharacter((int)AV_Direction.AV_Left, -diffx, throughFlag);
            }
            else if (diffy > 0)
            {
                MoveCharacter((int)AV_Direction.AV_Down, diffy, throughFlag);
            }
            else if (diffy < 0)
            {
                MoveCharacter((int)AV_Direction.AV_Up, -diffy, throughFlag);
            }
            else
            {
                waitCounter = -1;
                actionProceed = true;
                frameWait = false;
                moving = false;
                GameCore.m_field.m_npc[npcIndex].m_flags &= ~0x200;
            }
        }
        else
        {
            if (IsMoveEnd())
            {
                waitCounter = -1;
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = false;
                frameWait = true;
            }
        }

    }


    /// <summary>
    /// プレイヤーに近づくように動く
    /// </summary>
    private void a_moveToPC()
    {
        // Same leg-by-leg approach as mova, vertical first, with the player's cell (entry 0) as
        // the target, read afresh at the start of every leg.
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            actionProceed = false;
            waitCounter = 1;

            int atX = GameCore.m_field.m_npc[0].m_cell_x;
            int atY = GameCore.m_field.m_npc[0].m_cell_y;
            int tmpY = GameCore.m_field.m_npc[npcIndex].m_cell_y;
            int tmpX = GameCore.m_field.m_npc[npcIndex].m_cell_x;


            int diffy = atY - tmpY;
            int diffx = atX - tmpX;

            if (diffy > 0)
            {
                MoveCharacter((int)AV_Direction.AV_Down, diffy, throughFlag);
            }
            else if (diffy < 0)
            {
                MoveCharacter((int)AV_Direction.AV_Up, -diffy, throughFlag);
            }
            else if (diffx > 0)
            {
                MoveCharacter((int)AV_Direction.AV_Right, diffx, throughFlag);
            }
            else if (diffx < 0)
            {
                MoveCharacter((int)AV_Direction.AV_Left, -diffx, throughFlag);
            }
            else
            {
                waitCounter = -1;
                actionProceed = true;
                frameWait = false;
                moving = false;
            }
        }
        else
        {
            if (IsMoveEnd())
            {
                waitCounter = -1;
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = false;
                frameWait = true;
            }
        }
    }

    /// <summary>
    /// プレイヤーに近づくように動く
    /// </summary>
    private void a_moveToPCXY()
    {
        // Horizontal-first version of moveToPC.
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            actionProceed = false;
            waitCounter = 1;

            int atX = GameCore.m_field.m_npc[0].m_cell_x;
            int atY = GameCore.m_field.m_npc[0].m_cell_y;
            int tmpY = GameCore.m_field.m_npc[npcIndex].m_cell_y;
            int tmpX = GameCore.m_field.m_npc[npcIndex].m_cell_x;


            int diffy = atY - tmpY;
            int diffx = atX - tmpX;


            if (diffx > 0)
            {
                MoveCharacter((int)AV_Direction.AV_Right, diffx, throughFlag);
            }
            else if (diffx < 0)
            {
                MoveCharacter((int)AV_Direction.AV_Left, -diffx, throughFlag);
            }
            else if (diffy > 0)
            {
                MoveCharacter((int)AV_Direction.AV_Down, diffy, throughFlag);
            }
            else if (diffy < 0)
            {
                MoveCharacter((int)AV_Direction.AV_Up, -diffy, throughFlag);
            }
            else
            {
                waitCounter = -1;
                actionProceed = true;
                frameWait = false;
                moving = false;
            }
        }
        else
        {
            if (IsMoveEnd())
            {
                waitCounter = -1;
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = false;
                frameWait = true;
            }
        }
    }
    /// <summary>
    /// moveToPC2著地判定なしで意味不明
    /// </summary>
    private void a_moveToPC2()
    {
        // moveToPC with the character's touch distance set to 0 at the start of each leg.
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            actionProceed = false;
            waitCounter = 1;

            int atX = GameCore.m_field.m_npc[0].m_cell_x;
            int atY = GameCore.m_field.m_npc[0].m_cell_y;
            int tmpY = GameCore.m_field.m_npc[npcIndex].m_cell_y;
            int tmpX = GameCore.m_field.m_npc[npcIndex].m_cell_x;


            int diffy = atY - tmpY;
            int diffx = atX - tmpX;

            GameCore.m_field.m_npc[npcIndex].m_touch_distance = 0;

            if (diffy > 0)
            {
                MoveCharacter((int)AV_Direction.AV_Down, diffy, throughFlag);
            }
            else if (diffy < 0)
            {
                MoveCharacter((int)AV_Direction.AV_Up, -diffy, throughFlag);
            }
            else if (diffx > 0)
            {
                MoveCharacter((int)AV_Direction.AV_Right, diffx, throughFlag);
            }
            else if (diffx < 0)
            {
                MoveCharacter((int)AV_Direction.AV_Left, -diffx, throughFlag);
            }
            else
            {
                waitCounter = -1;
                actionProceed = true;
                frameWait = false;
                moving = false;
            }
        }
        else
        {
            if (IsMoveEnd())
            {
                waitCounter = -1;
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = false;
                frameWait = true;
            }
        }
    }

    /// <summary>
    /// 近づく内部で迷路様です。
    /// </summary>
    private void a_approach()
    {
        // Makes one random move biased toward the player. The first parameter caps the distance
        // (empty gives 10), RandomDirectionToPlayer picks the direction, and a_wait_move_end waits
        // 8 frames and then for the move to stop. The move passes false as force flag, so
        // throughFlag does not apply.
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }
        if (waitCounter < 0)
        {
            int dist;
            if (currentActionParameter[0] == string.Empty)
            {
                dist = 10;
            }else
            {
                string[] str = currentActionParameter[0].Split(new char[] { ';' });
                dist = StringToInt(str[0]);
            }
            if (dist > 0) {
                int probDir = currentDir;	// 確率保持
                probDir = RandomDirectionToPlayer();
                currentDir = probDir;

                waitCounter = 8;

                int distance = (Sys.Rand(1, dist) + 1);
                MoveCharacter(currentDir, distance, false);

                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            a_wait_move_end();
        }
    }

    /// <summary>
    /// 近づく親
    /// </summary>
    private void a_approachPro()
    {
        // Repeats player-biased moves. Setup only loads the count, with empty giving 30. After
        // that, each frame the character is at rest uses one count and starts a move whose length
        // is drawn from the first parameter. Once the count is spent, the row ends as soon as the
        // character stops.
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            int time;
            // The time (parameter 2) counts re-moves, not frames: one is used each time the
            // character comes to rest.
            if ( currentActionParameter[1] == string.Empty)
            {
                time = 30;
            }else
            {
                string[] str = currentActionParameter[1].Split(new char[] { ';' });
                time = StringToInt(str[0]);
            }

            if (time > 0)
            {
                waitCounter = time;
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            // 移動中は中断
            if (waitCounter <= 0)
            {
                // 移動が終わっているか、着地していたら動作終了
                if (GameCore.m_field.m_npc[npcIndex].m_moving == false)
                {
                    waitCounter = -1;
                    actionProceed = true;
                    frameWait = false;
                }
                else
                {
                    actionProceed = false;
                    frameWait = true;
                }
            }
            else
            {
                // 移動中でなくなったら、再移動
                if (GameCore.m_field.m_npc[npcIndex].m_moving == false)
                {
                    waitCounter--;
                    currentDir = RandomDirectionToPlayer();

                    string[] str = currentActionParameter[0].Split(new char[] { ';' });
                    int dist = (Sys.Rand(1, StringToInt(str[0])) + 1);

                    MoveCharacter(currentDir, dist, false);
                }

                actionProceed = false;
                frameWait = true;
            }
        }
    }

    /// <summary>
    /// 遠ざかる。
    /// </summary>
    private void a_leave()
    {
        // Mirror of approach that uses leaveDirectionForPlayer, which points away from the player
        // along the axis with the larger gap.
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            int dist;
            if (currentActionParameter[0] == string.Empty)
            {
                dist = 10;
            }else
            {
                string[] str = currentActionParameter[0].Split(new char[] { ';' });
                dist = StringToInt(str[0]);
            }

            if (dist > 0) {
                int probDir = currentDir;	// 確率保持
                probDir = leaveDirectionForPlayer();
                currentDir = probDir;

                waitCounter = 8;

                int distance = (Sys.Rand(1, dist) + 1);
                MoveCharacter(currentDir, distance, false);

                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            a_wait_move_end();
        }
    }

    private void a_approachTest()
    {
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            actionProceed = false;
            waitCounter = 1;

            int atX = GameCore.m_field.m_npc[0].m_x;
            int atY = GameCore.m_field.m_npc[0].m_y;
            int tmpY = GameCore.m_field.m_npc[npcIndex].m_y;
            int tmpX = GameCore.m_field.m_npc[npcIndex].m_x;

            int diffy = atY - tmpY;
            int diffx = atX - tmpX;

            int absX = System.Math.Abs(diffx);
            int absY = System.Math.Abs(diffy);

            if (absX > absY)
            {
                if (diffx > 0)
                {
                    MoveCharacter((int)AV_Direction.AV_Right, absX, throughFlag);
                }
                else
                {
                    MoveCharacter((int)AV_Direction.AV_Left, absX, throughFlag);
                }
            }
            else
            {
                if (diffy > 0)
                {
                    MoveCharacter((int)AV_Direction.AV_Right, absY, throughFlag);
                }
                else
                {
                    MoveCharacter((int)AV_Direction.AV_Left, absY, throughFlag);
                }
            }
        }
        else
        {
            if (IsMoveEnd())
            {
                waitCounter = -1;
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = false;
                frameWait = true;
            }
        }

    }

    /// <summary>
    /// 斜め移動は1度に2ｃｅｌｌ移動する
    /// </summary>
    /// <param name="opt"></param>
    private void a_nanameMove(int opt)
    {
        // Delegated diagonal move with codes 4 upleft, 5 upright, 6 downleft and 7 downright. The
        // option from the alias, 0 or 1, is passed through to SetMoveCommand. Start and completion
        // follow movePC: waitCounter 1 marks the start and IsMoveEnd ends the row.
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            string[] str = currentActionParameter[1].Split(new char[] { ';' });
            int num = StringToInt(str[0]);
            if (num > 0)
            {
                str = currentActionParameter[0].Split(new char[] { ';' });
                switch (str[0].ToLower())
                {
                    case "downright":
                        currentDir = 7;
                        break;
                    case "downleft":
                        currentDir = 6;
                        break;
                    case "upright":
                        currentDir = 5;
                        break;
                    case "upleft":
                        currentDir = 4;
                        break;
                }
                MoveCharacter(currentDir, num, throughFlag,opt);

                actionProceed = false;
                frameWait = true;
                waitCounter = 1;

                // ネズミとほほおっとり君はアニメキャラなので、すいすい動かすために
                // 強制更新。せんせーご勘弁を。
                if (GameCore.m_field.m_npc[npcIndex].m_pic_no == 120)
                {
                    // For picture number 120, the field updates the character once right after the
                    // command is set.
                    GameCore.m_field.CharaUpdate(GameCore.m_field.m_npc[npcIndex]);
                }

            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            if (IsMoveEnd())
            {
                waitCounter = -1;
                actionProceed = true;
                frameWait = false;
                moving = false;
            }
            else
            {
                actionProceed = false;
                frameWait = true;
            }
        }
    }
    /// <summary>
    /// Translate-style diagonal walk in which each step changes both cell x and cell y by one and
    /// the dots slide on both axes. An unmatched direction keeps transDirection from the last
    /// translate-style command.
    /// </summary>
    private void a_nanameMove2()
    {
        int idx = this.npcIndex;

        if (isTranslatePlay == false)
        {
            translateChara = GetFieldCharacter(idx);
            translateCount = 0;

            string directs = currentActionParameter[0];

            switch (directs.ToLower())
            {
                case "downright":
                    transDirection = 7;
                    break;
                case "downleft":
                    transDirection = 6;
                    break;
                case "upright":
                    transDirection = 5;
                    break;
                case "upleft":
                    transDirection = 4;
                    break;
            }

            translateAtai = int.Parse(currentActionParameter[1]);
            isTranslatePlay = true;

            actionProceed = false;
            frameWait = true;
        }
        else
        {
            if (isTranslateMove == false && translateCount != translateAtai)
            {
                if (this.transDirection == 7)
                {
                    translateChara.m_cell_x++;
                    translateChara.m_cell_y += 1;
                }
                if (this.transDirection == 6)
                {
                    translateChara.m_cell_x--;
                    translateChara.m_cell_y += 1;
                }
                if (transDirection == 5)
                {
                    translateChara.m_cell_x++;
                    translateChara.m_cell_y -= 1;
                }
                if (transDirection == 4)
                {
                    translateChara.m_cell_x--;
                    translateChara.m_cell_y -= 1;
                }

                translateCount++;
            }

            int toGoX = translateChara.m_cell_x * 8;
            int toGoY = translateChara.m_cell_y * 8;

            if (translateChara.m_x != toGoX)
            {
                isTranslateMove = true;
                translateChara.m_flag_ok = false;
                if (translateChara.m_x < toGoX && !translateChara.m_moving)
                {
                    translateChara.m_x += translateChara.GetSpeedDot();
                }
                else
                {
                    translateChara.m_x -= translateChara.GetSpeedDot();
                }
            }
            if (translateChara.m_y != toGoY)
            {
                isTranslateMove = true;
                translateChara.m_flag_ok = false;
                if (translateChara.m_y < toGoY && !translateChara.m_moving)
                {
                    translateChara.m_y += translateChara.GetSpeedDot();
                }
                else
                {
                    translateChara.m_y -= translateChara.GetSpeedDot();
                }
            }

            if (translateChara.m_x % 8 == 0 && translateChara.m_y % 8 == 0)
            {
                translateChara.m_flag_ok = true;
                isTranslateMove = false;

                if (translateCount == translateAtai)
                {
                    isTranslatePlay = false;
                    actionProceed = true;
                    frameWait = false;
                    return;
                }
            }

            actionProceed = false;
            frameWait = true;
        }
    }

    /// <summary>
    /// すり抜けを担当する
    /// </summary>
    /// <param name="flag"></param>
    private void a_through(bool flag)
    {
        // throughFlag affects later move rows. The character's force flag is set directly for ON
        // and reset through ResetForceFlag for OFF.
        throughFlag = flag;
        if (flag == true)
        {
            GameCore.m_field.m_npc[npcIndex].m_cmd_force = flag;
        }
        else
        {
            GameCore.m_field.m_npc[npcIndex].ResetForceFlag();
        }
        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// Parameter form of through. Values other than ON and OFF, in any case, change nothing and
    /// fall under the presets.
    /// </summary>
    private void a_through()
    {
        switch (currentActionParameter[0].ToUpper())
        {
            case "ON":
                a_through(true);
                break;
            case "OFF":
                a_through(false);
                break;
        }
    }

    /// <summary>
    /// Sets visibility, then m_hide_move, which is true only for a first parameter of moveon.
    /// IsNPCHide ignores m_hide while m_hide_move is true, so hide;moveon keeps movement rows
    /// working on an invisible character.
    /// </summary>
    private void a_hide(bool hideflag)
    {
        // なんと副作用でガイドォ
        HideCharacter(hideflag);

        actionProceed = true;
        frameWait = false;

        string[] para = currentActionParameter[0].Split(new char[] { ';' });
        if (para[0] == string.Empty)
        {
            GameCore.m_field.m_npc[npcIndex].m_hide_move = false;
            return;
        }

        switch (para[0].ToLower())
        {
            case "moveon":
                GameCore.m_field.m_npc[npcIndex].m_hide_move = true;
                break;
            default:
                GameCore.m_field.m_npc[npcIndex].m_hide_move = false;
                break;
        }
    }

    /// <summary>
    /// Faces the direction word in the first parameter. The second parameter gives an optional wait
    /// in frames, not halved as in stay: turn;left;10 waits 10 counting frames plus one finishing
    /// frame. A count of 1 or less, or none, continues at once.
    /// </summary>
    private void a_turn(bool holdFlag)
    {
        if (waitCounter < 0)
        {
            string[] str = currentActionParameter[0].Split(new char[] { ';' });
            switch (str[0].ToLower())
            {
                case "up":
                    currentDir = (int)AV_Direction.AV_Up;
                    break;
                case "down":
                    currentDir = (int)AV_Direction.AV_Down;
                    break;
                case "left":
                    currentDir = (int)AV_Direction.AV_Left;
                    break;
                case "right":
                    currentDir = (int)AV_Direction.AV_Right;
                    break;
            }

            if (holdFlag)
            {
                TurnHoldCharacter(currentDir);
            }
            else
            {
                TurnCharacter(currentDir);
            }

            str = currentActionParameter[1].Split(new char[] { ';' });
            if (str[0] == string.Empty)
            {
                actionProceed = true;
                frameWait = false;
            }
            else
            {
                int time = StringToInt(str[0]);
                if (time > 1)
                {
                    waitCounter = time;
                    actionProceed = false;
                    frameWait = true;
                }
                else
                {
                    actionProceed = true;
                    frameWait = false;
                }
            }
        }
        else
        {
            a_waitUntil0();
        }
    }

    /// <summary>
    /// プレイヤーの方を向く
    /// </summary>
    private void a_turnToPC()
    {
        // Faces the player along the axis with the larger gap. Ties go horizontal and zero gaps
        // count as positive, so a player on the same cell gives Right. Example: dx -3 and dy 2
        // give Left.
        int dir = 0;
        Character ch = GameCore.m_field.m_npc[npcIndex];
        Character player = GameCore.m_field.m_npc[0];

        int dx = player.m_cell_x - ch.m_cell_x;
        int dy = player.m_cell_y - ch.m_cell_y;

        if (Mathf.Abs(dx) >= Mathf.Abs(dy))
        {
            if (dx >= 0)
            {
                dir = (int)AV_Direction.AV_Right;
            }
            else
            {
                dir = (int)AV_Direction.AV_Left;
            }
        }
        else
        {
            if (dy >= 0)
            {
                dir = (int)AV_Direction.AV_Down;
            }
            else
            {
                dir = (int)AV_Direction.AV_Up;
            }
        }

        TurnCharacter(dir);
        actionProceed = true;
        frameWait = false;
    }

    private void a_turnCW()
    {
        IsNextDirCW();
        TurnCharacter(currentDir);
        waitCounter = -1;
        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// Rotates the character's facing clockwise into currentDir. A facing outside 0 to 3, such as a
    /// diagonal, is kept unchanged.
    /// </summary>
    private void IsNextDirCW()
    {
        currentDir = GameCore.m_field.m_npc[npcIndex].m_dir;
        switch (currentDir)
        {
            case (int)AV_Direction.AV_Up:
                currentDir = (int)AV_Direction.AV_Right;
                break;
            case (int)AV_Direction.AV_Right:
                currentDir = (int)AV_Direction.AV_Down;
                break;
            case (int)AV_Direction.AV_Down:
                currentDir = (int)AV_Direction.AV_Left;
                break;
            case (int)AV_Direction.AV_Left:
                currentDir = (int)AV_Direction.AV_Up;
                break;
        }
    }

    private void a_turnCCW()
    {
        IsNextDirCCW();
        TurnCharacter(currentDir);
        waitCounter = -1;
        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// Counter-clockwise counterpart of IsNextDirCW, with the same handling of facings outside 0 to
    /// 3.
    /// </summary>
    private void IsNextDirCCW()
    {
        currentDir = GameCore.m_field.m_npc[npcIndex].m_dir;
        switch (currentDir)
        {
            case (int)AV_Direction.AV_Up:
                currentDir = (int)AV_Direction.AV_Left;
                break;
            case (int)AV_Direction.AV_Right:
                currentDir = (int)AV_Direction.AV_Up;
                break;
            case (int)AV_Direction.AV_Down:
                currentDir = (int)AV_Direction.AV_Right;
                break;
            case (int)AV_Direction.AV_Left:
                currentDir = (int)AV_Direction.AV_Down;
                break;
        }
    }

    /// <summary>
    /// セル座標に直接配置する
    /// </summary>
    private void a_locate()
    {
        // Teleports to the cell in the two parameters; non-numeric text places the character at 0
        // on that axis.
        string[] str = currentActionParameter[0].Split(new char[] { ';' });
        int atX = StringToInt(str[0]);
        str = currentActionParameter[1].Split(new char[] { ';' });
        int atY = StringToInt(str[0]);

        SetCharacter(atX, atY);

        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// Random horizontal move; the distance cap and the waiting work as in approach.
    /// </summary>
    private void a_randomMoveX()
    {
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            int dist;
            if (currentActionParameter[0] == string.Empty)
            {
                dist = 10;
            }
            else
            {
                string[] str = currentActionParameter[0].Split(new char[] { ';' });
                dist = StringToInt(str[0]);
            }

            if (dist > 0)
            {
                // Offsetting by AV_Left turns 0 and 1 into Left and Right.
                currentDir = Sys.Rand(0, 2) + (int)AV_Direction.AV_Left;

                waitCounter = 8;

                int distance = (Sys.Rand(1, dist) + 1);
                MoveCharacter(currentDir, distance, false);

                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            a_wait_move_end();
        }
    }

    private void a_randomMoveY()
    {
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            int dist;
            if (currentActionParameter[0] == string.Empty)
            {
                dist = 10;
            }
            else
            {
                string[] str = currentActionParameter[0].Split(new char[] { ';' });
                dist = StringToInt(str[0]);
            }

            if (dist > 0)
            {
                // Used as is, 0 and 1 are Up and Down.
                currentDir = Sys.Rand(0, 2);

                waitCounter = 8;

                int distance = (Sys.Rand(1, dist) + 1);
                MoveCharacter(currentDir, distance, false);

                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            a_wait_move_end();
        }
    }

    /// <summary>
    /// Random direction from RandomDirection. The distance is Sys.Rand(0, dist) + 1, whereas
    /// approach and the X and Y variants use Sys.Rand(1, dist) + 1.
    /// </summary>
    private void a_randomMove()
    {
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            int dist;
            if (currentActionParameter[0] == string.Empty)
            {
                dist = 10;
            }
            else
            {
                string[] str = currentActionParameter[0].Split(new char[] { ';' });
                dist = StringToInt(str[0]);
            }

            if (dist > 0)
            {
                int probDir = currentDir;
                probDir = RandomDirection();
                currentDir = probDir;

                waitCounter = 8;

                int distance = (Sys.Rand(0, dist) + 1);
                MoveCharacter(currentDir, distance, false);

                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            a_wait_move_end();
        }
    }

    /// <summary>
    /// Wanders: a 16-cell move in a random direction, a countdown of time / 2 frames (default time
    /// 32 gives 16), then a wait for the move to end. Finishing leaves actionProceed false and
    /// frameWait false, so the same row restarts in the same frame with a new direction. The row is
    /// left only when something else moves actionCounter, such as SetInterrupt.
    /// </summary>
    private void a_randomMove2()
    {
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            string[] str = currentActionParameter[0].Split(new char[] { ';' });
            int time;
            if (str[0] != string.Empty)
            {
                time = StringToInt(str[0]);
            }
            else
            {
                time = 32;
            }

            if (time > 0)
            {
                waitCounter = time / 2;
                currentDir = RandomDirection();
                MoveCharacter(currentDir, 16, false);
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            frameWait = true;
            if (waitCounter == 0)
            {
                if (IsMoveEnd())
                {
                    waitCounter = -1;
                    frameWait = false;
                }
            }
            else
            {
                waitCounter--;
            }
            actionProceed = false;
        }
    }

    /// <summary>
    /// Scales Random.value to 0..255 and reduces it mod 4; e.g. 0.5 gives 127 and direction 3,
    /// which is Right.
    /// </summary>
    private int RandomDirection()
    {
        int r = (int)(Random.value * 255f);
        return r % 4;
    }

    /// <summary>
    /// When r is above 128, returns the step toward the player along the larger gap; otherwise
    /// returns a random direction. Example: a character 5 cells right of and 2 above the player
    /// gives dx 5 and dy -2, so Left.
    /// </summary>
    private int RandomDirectionToPlayer()
    {
        int r = (int)(Random.value * 255f);
        if (r > 128)
        {
            int dx = GameCore.m_field.m_npc[npcIndex].m_cell_x - GameCore.m_field.m_npc[0].m_cell_x;
            int dy = GameCore.m_field.m_npc[npcIndex].m_cell_y - GameCore.m_field.m_npc[0].m_cell_y;

            if (Mathf.Abs(dx) >= Mathf.Abs(dy))
            {
                if (dx > 0)
                {
                    return (int)AV_Direction.AV_Left;
                }
                return (int)AV_Direction.AV_Right;
            }
            if (dy > 0)
            {
                return (int)AV_Direction.AV_Up;
            }
            return (int)AV_Direction.AV_Down;
        }

        int r2 = (int)(Random.value * 255f);
        return r2 % 4;
    }

    /// <summary>
    /// Wanders like randomMove2, but each leg's direction comes from RandomDirectionToPlayer and is
    /// drawn again until it differs from currentDir.
    /// </summary>
    private void a_randomMove3()
    {
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            int time;
            if (currentActionParameter[0] == string.Empty)
            {
                time = 30;
            }
            else
            {
                string[] str = currentActionParameter[0].Split(new char[] { ';' });
                time = StringToInt(str[0]);
            }

            if (time > 0)
            {
                waitCounter = time / 2;

                int newDir = currentDir;
                while (newDir == currentDir)
                {
                    newDir = RandomDirectionToPlayer();
                }
                currentDir = newDir;

                MoveCharacter(currentDir, 16, false);
                actionProceed = false;
                frameWait = true;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            frameWait = true;
            if (waitCounter == 0)
            {
                if (IsMoveEnd())
                {
                    waitCounter = -1;
                    frameWait = false;
                }
            }
            else
            {
                waitCounter--;
            }
            actionProceed = false;
        }
    }

    /// <summary>
    /// Sets an absolute speed from the first parameter; non-numeric text sets 0.
    /// </summary>
    private void a_speed()
    {
        string[] para = currentActionParameter[0].Split(new char[] { ';' });
        moveSpeed = StringToInt(para[0]);
        SetSpeed(moveSpeed);

        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// speedUp and speedDown shift the character's current speed by one; no bounds are applied
    /// here.
    /// </summary>
    private void a_speedUp()
    {
        int speed = GameCore.m_field.m_npc[npcIndex].GetSpeed();
        SetSpeed(speed + 1);

        actionProceed = true;
        frameWait = false;
    }

    private void a_speedDown()
    {
        int speed = GameCore.m_field.m_npc[npcIndex].GetSpeed();
        SetSpeed(speed - 1);

        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// Maps the first parameter to a drawing priority. -1 returns control to the character,
    /// although SetPriority still receives 0. 0 to 3 pick 2590, 2790, 2890 or 9999, normal picks 0,
    /// and any other text is parsed as a number, 0 if that fails. Every case except -1 puts
    /// priority under script control.
    /// </summary>
    private void a_setPriority()
    {
        int prio = 0;
        string[] para = currentActionParameter[0].Split(new char[] { ';' });

        switch (para[0].ToLower())
        {
            case "-1":
                GameCore.m_field.m_npc[npcIndex].m_is_prio_script_ctrl = false;
                break;
            case "0":
                prio = 2590;
                GameCore.m_field.m_npc[npcIndex].m_is_prio_script_ctrl = true;
                break;
            case "1":
                prio = 2790;
                GameCore.m_field.m_npc[npcIndex].m_is_prio_script_ctrl = true;
                break;
            case "2":
                prio = 2890;
                GameCore.m_field.m_npc[npcIndex].m_is_prio_script_ctrl = true;
                break;
            case "3":
                prio = 9999;
                GameCore.m_field.m_npc[npcIndex].m_is_prio_script_ctrl = true;
                break;
            case "normal":
                prio = 0;
                GameCore.m_field.m_npc[npcIndex].m_is_prio_script_ctrl = true;
                break;
            default:
                prio = StringToInt(para[0]);
                GameCore.m_field.m_npc[npcIndex].m_is_prio_script_ctrl = true;
                break;
        }

        GameCore.m_field.m_npc[npcIndex].SetPriority(prio);

        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// off or stop stops the music; any other text is treated as a file name and gets .sab
    /// appended.
    /// </summary>
    private void a_bgm()
    {
        switch (currentActionParameter[0].ToLower())
        {
            case "off":
            case "stop":
                SoundManager.StopBGM();
                break;
            default:
                string fname = currentActionParameter[0] + ".sab";
                SoundManager.PlayBGM(fname);
                break;
        }

        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// Same convention as bgm, applied to sound effects.
    /// </summary>
    private void a_se()
    {
        switch (currentActionParameter[0].ToLower())
        {
            case "off":
            case "stop":
                SoundManager.StopSE();
                break;
            default:
                string fname = currentActionParameter[0] + ".sab";
                SoundManager.PlaySE(fname);
                break;
        }

        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// The first parameter is split on spaces, e.g. "show name" or "move name". For move, x and y
    /// come from the next two parameters through int.Parse, so non-numeric text throws. Unlike most
    /// instant commands, this one advances and then ends the frame.
    /// </summary>
    private void a_bgobj()
    {
        int x = 0;
        int y = 0;
        string[] para = currentActionParameter[0].Split(new char[] { ' ' });

        switch (para[0].ToLower())
        {
            case "show":
                GameCore.SetBgObjDisp(para[1], true);
                break;
            case "hide":
                GameCore.SetBgObjDisp(para[1], false);
                break;
            case "move":
                x = int.Parse(currentActionParameter[1]);
                y = int.Parse(currentActionParameter[2]);
                GameCore.SetBgObjMove(para[1], x, y);
                break;
            default:
                break;
        }

        frameWait = true;
        actionProceed = true;
    }

    /// <summary>
    /// Starts a field event scroll of count * 8 dots in the first parameter's direction, over dots
    /// / speed-dot frames of this character; e.g. 3 cells at speed dot 2 gives 24 dots in 12
    /// frames. The row is then held until IsEndEventScroll. An unknown direction starts no scroll
    /// but still waits.
    /// </summary>
    private void a_scroll()
    {
        if (waitCounter < 0)
        {
            string[] str = currentActionParameter[1].Split(new char[] { ';' });
            int num = StringToInt(str[0]);
            num *= 8;
            if (num > 0)
            {
                str = currentActionParameter[0].Split(new char[] { ';' });
                string dir = str[0].ToLower();
                int frame = num / GameCore.m_field.m_npc[npcIndex].GetSpeedDot();

                switch (dir)
                {
                    case "up":
                        GameCore.m_field.SetEventScroll(0, -num, frame);
                        break;
                    case "down":
                        GameCore.m_field.SetEventScroll(0, num, frame);
                        break;
                    case "left":
                        GameCore.m_field.SetEventScroll(-num, 0, frame);
                        break;
                    case "right":
                        GameCore.m_field.SetEventScroll(num, 0, frame);
                        break;
                }
                actionProceed = false;
                frameWait = true;
                waitCounter = 1;
            }
            else
            {
                actionProceed = true;
                frameWait = false;
            }
        }
        else
        {
            if (GameCore.m_field.IsEndEventScroll())
            {
                waitCounter = -1;
                actionProceed = true;
                frameWait = false;
                moving = false;
            }
            else
            {
                actionProceed = false;
                frameWait = true;
            }
        }
    }

    /// <summary>
    /// A character is movable when its index lies inside m_npc and it is visible or allowed to move
    /// while hidden.
    /// </summary>
    private bool IsMovable()
    {
        if (IsNPCExist())
        {
            if (IsNPCHide())
            {
                return false;
            }
            return true;
        }
        return false;
    }

    private bool IsNPCExist()
    {
        if (npcIndex < 0)
        {
            return false;
        }
        if (npcIndex >= GameCore.m_field.m_npc.Count)
        {
            return false;
        }
        return true;
    }

    private bool IsNPCHide()
    {
        if (GameCore.m_field.m_npc[npcIndex].m_hide_move)
        {
            return false;
        }
        return GameCore.m_field.m_npc[npcIndex].m_hide;
    }

    /// <summary>
    /// One jump frame: gravity is added to vy before the position advances, then the character is
    /// flagged as script-moved and placed at the truncated dot position.
    /// </summary>
    public void VMove()
    {
        vy += gravity;
        vposx += vx;
        vposy += vy;
        GameCore.m_field.m_npc[npcIndex].m_script_move = true;
        SetCharacterDot((int)vposx, (int)vposy);
        moveFrame++;
    }

    public void EndVMove()
    {
        GameCore.m_field.m_npc[npcIndex].m_script_move = false;
        // Snaps to the nearest cell by adding half a cell before dividing, e.g. vposx 62.5 gives
        // (int)66.5 / 8 = 8, and clears the script-move flag.
        SetCharacter((int)(vposx + 4f) / 8, (int)(vposy + 4f) / 8);
    }



    // ジャンプ系についてはいろいろ特殊処理が必要なのでテキトーに

    private const int JUMP_HEIGHT_CELL = 2;
    private int jumpFrameCount = 0;
    private int jumpStartPointY = 0;
    private int jumpTargetPointY = 0;
    private int[] jumpSpeedElem = { 2, 4, 4, 4, 2 };
    /// <summary>
    /// Per-frame vertical offsets for the in-place hops of jumpHere and jump1floor; the seven
    /// entries set the hop's length in frames.
    /// </summary>
    private short[] s_jump_tbl = { 16, 25, 36, 49, 36, 24, 16 };
    private bool isJumpPlay = false;
    private bool isJumpUpNow = false;
    private bool isJumpDownNow = false;
    private int jumpChangeShape = -1;
    private Character jumpChara;

    // 状態変更
    private void a_jumpHere()
    {
        // Hops on the spot. Over 7 frames, m_ofs_y follows s_jump_tbl, and on the fourth frame the
        // pose changes. The new pose is the number in the first parameter or, when that is not a
        // number, a facing-based pose: 1, 5, 8 or 11, and 3 otherwise. The offset returns to 0
        // after the last entry.
        int idx = this.npcIndex;
        if (isJumpPlay == false)
        {
            jumpChara = GetFieldCharacter(idx);
            jumpFrameCount = 0;
            jumpChangeShape = -1;

            int num;
            bool isNum = int.TryParse(currentActionParameter[0], out num);

            if (isNum)
            {
                jumpChangeShape = num;
            }
            else
            {
                switch (jumpChara.m_dir)
                {
                    case (int)AV_Direction.AV_Up:
                        jumpChangeShape = 1;
                        break;
                    case (int)AV_Direction.AV_Down:
                        jumpChangeShape = 5;
                        break;
                    case (int)AV_Direction.AV_Left:
                        jumpChangeShape = 8;
                        break;
                    case (int)AV_Direction.AV_Right:
                        jumpChangeShape = 11;
                        break;
                    default:
                        jumpChangeShape = 3;
                        break;
                }
            }

            isJumpPlay = true;

            actionProceed = false;
            frameWait = true;
        }
        else
        {
            // Count 3 is the fourth frame, the one showing the table's largest value, 49.
            if (jumpFrameCount == 3 && jumpChangeShape != -1)
            {
                jumpChara.SetPose(jumpChangeShape);
            }

            // Each entry is written before the counter moves, so entries 0 to 6 are each shown for
            // one frame.
            jumpChara.m_ofs_y = s_jump_tbl[jumpFrameCount];
            jumpFrameCount++;

            if (jumpFrameCount == s_jump_tbl.Length)
            {
                jumpChara.m_ofs_y = 0;
                isJumpPlay = false;

                actionProceed = true;
                frameWait = false;
                return;
            }
            actionProceed = false;
            frameWait = true;
        }
    }

    private void a_fix_jumpHere()
    {
        int idx = this.npcIndex;
        if (isJumpPlay == false)
        {
            jumpChara = GetFieldCharacter(idx);
            jumpFrameCount = 0;
            jumpStartPointY = 0;
            jumpTargetPointY = 32;

            int num;
            bool isNum = int.TryParse(currentActionParameter[0], out num);

            if (isNum)
            {
                jumpChangeShape = num;
            }
            else
            {
                switch (jumpChara.m_dir)
                {
                    case (int)AV_Direction.AV_Up:
                        jumpChangeShape = 1;
                        break;
                    case (int)AV_Direction.AV_Down:
                        jumpChangeShape = 5;
                        break;
                    case (int)AV_Direction.AV_Left:
                        jumpChangeShape = 8;
                        break;
                    case (int)AV_Direction.AV_Right:
                        jumpChangeShape = 11;
                        break;
                    default:
                        jumpChangeShape = 3;
                        break;
                }
            }

            isJumpPlay = true;
            isJumpUpNow = true;
            isJumpDownNow = false;

            actionProceed = false;
            frameWait = true;
        }
        else
        {

            if (isJumpUpNow)
            {
                jumpChara.m_flag_ok = false;
                if (jumpChara.m_ofs_y == jumpTargetPointY)
                {
                    isJumpUpNow = false;
                    isJumpDownNow = true;
                    if (jumpChangeShape != -1)
                    {
                        jumpChara.SetPose(jumpChangeShape);
                    }
                    jumpTargetPointY = jumpStartPointY;

                    jumpFrameCount = 0;
                }
                else
                {
                    jumpChara.m_ofs_y = jumpChara.m_ofs_y + (2 * jumpSpeedElem[jumpFrameCount]);
                    jumpFrameCount++;

                }

                actionProceed = false;
                frameWait = true;
            }
            else if (isJumpDownNow)
            {
                jumpChara.m_flag_ok = false;
                if (jumpChara.m_ofs_y == jumpTargetPointY)
                {
                    isJumpUpNow = false;
                    isJumpDownNow = false;
                }
                else
                {
                    jumpChara.m_ofs_y = jumpChara.m_ofs_y - (2 * jumpSpeedElem[jumpFrameCount]);
                    jumpFrameCount++;

                }

                actionProceed = false;
                frameWait = true;
            }

            if ((isJumpUpNow == false) && (isJumpDownNow == false) && (jumpChara.m_ofs_y % 8 == 0))
            {
                jumpChara.m_flag_ok = true;
                isJumpPlay = false;
                isJumpUpNow = false;
                isJumpDownNow = false;

                jumpFrameCount = 0;
                jumpStartPointY = 0;
                jumpTargetPointY = 0;
                jumpChangeShape = -1;

                actionProceed = true;
                frameWait = false;
                return;
            }
            actionProceed = false;
            frameWait = true;
        }
    }

    // キャラクタの画像番号を変更する
    public void a_changeOBJ()
    {
        // Passes the first parameter to the character's Chage as the new picture number, or 0 if
        // it does not parse.
        string[] para = currentActionParameter[0].Split(new char[] { ';' });
        int objNumber = StringToInt(para[0]);
        GameCore.m_field.m_npc[npcIndex].Chage(objNumber);
        GameCore.m_scriptDrive.memoryMonitor.Write("npc[" + npcIndex + "] change picNum (" + objNumber + ")", Color.green, Color.black);



        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// Performs the hop count in the second parameter toward the first parameter's direction, each
    /// hop an arc set up by setVMoveParam that lasts totalMoveFrame frames. waitCounter holds the
    /// hops left; when a hop's frames run out, the character snaps to a cell and the next hop
    /// starts. Once the count reaches 0, the following frame ends the row. A count of 0 passes the
    /// row at once.
    /// </summary>
    private void a_jump(bool shortFlag)
    {
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            string[] str = currentActionParameter[1].Split(new char[] { ';' });	// 今回はcountは０でない。
            waitCounter = StringToInt(str[0]);
            if (waitCounter > 0)// 浮いてる(gabage)
            {
                str = currentActionParameter[0].Split(new char[] { ';' });		// after:initialized offgound flag
                switch (str[0].ToLower())
                {
                    case "up":
                        currentDir = (int)AV_Direction.AV_Up;
                        break;
                    case "down":
                        currentDir = (int)AV_Direction.AV_Down;
                        break;
                    case "left":
                        currentDir = (int)AV_Direction.AV_Left;
                        break;
                    case "right":
                        currentDir = (int)AV_Direction.AV_Right;
                        break;
                }
                setVMoveParam(currentDir, waitCounter, shortFlag);
                // The first arc frame runs on this setup call, so moveFrame is already 1 when the
                // next frame arrives.
                VMove();
                actionProceed = false;
                frameWait = true;

                return;
            }
            else
            {
                actionProceed = true;// 浮いてない
                frameWait = false;
                return;
            }
        }
        // 移動ジャンプ中（浮いてるタイプ。
        else if (waitCounter <= 0)
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }
        else
        {
            if (moveFrame >= totalMoveFrame)
            {
                EndVMove();
                // Each landing uses one hop; another arc is set up only while hops remain.
                waitCounter--;
                GameCore.m_field.m_npc[npcIndex].ResetPose();
                if (waitCounter > 0)
                {
                    setVMoveParam(currentDir, waitCounter, shortFlag);
                }
            }
            else
            {
                VMove();
            }
            actionProceed = false;
            frameWait = true;
            return;
        }
    }

    /// <summary>
    /// Same hopping as jump, but in the current facing, with the hop count in the first parameter.
    /// </summary>
    private void a_jumpSameDir(bool shortFlag)
    {
        if (!IsMovable())
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }

        if (waitCounter < 0)
        {
            string[] str = currentActionParameter[0].Split(new char[] { ';' });	// 今回はcountは０でない。
            waitCounter = StringToInt(str[0]);
            if (waitCounter > 0)// 浮いてる(gabage)
            {
                currentDir = GameCore.m_field.m_npc[npcIndex].m_dir;
                setVMoveParam(currentDir, waitCounter, shortFlag);
                VMove();
                actionProceed = false;
                frameWait = true;

                return;
            }
            else
            {
                actionProceed = true;// 浮いてない
                frameWait = false;
                return;
            }
        }
        // 移動ジャンプ中（浮いてるタイプ。
        else if (waitCounter <= 0)
        {
            waitCounter = -1;
            actionProceed = true;
            frameWait = false;
            moving = false;
            return;
        }
        else
        {
            if (moveFrame >= totalMoveFrame)
            {
                EndVMove();
                waitCounter--;
                GameCore.m_field.m_npc[npcIndex].ResetPose();
                if (waitCounter > 0)
                {
                    setVMoveParam(currentDir, waitCounter, shortFlag);
                }
            }
            else
            {
                VMove();
            }
            actionProceed = false;
            frameWait = true;

            return;
        }
    }


    /// <summary>
    /// ここで初期セットをして、表示際にDispモジュールで回る。
    /// </summary>
    /// <param name="dir"></param>
    /// <param name="count"></param>
    /// <param name="shortFlag"></param>
    public void setVMoveParam(int dir, int count, bool shortFlag)
    {
        // Sets up one hop: velocity and gravity per direction, with short hops using a larger
        // horizontal push, stronger gravity and 5 frames instead of 10. The pose is the jump pose
        // plus count % 2, so successive hops alternate between two poses. Example: a normal right
        // hop covers 2.25 * 10 = 22.5 dots sideways over 10 frames and ends 0.5 dots above its
        // start, about three cells over after EndVMove.
        Character ch = GameCore.m_field.m_npc[npcIndex];
        int speed = ch.GetSpeed();
        int remainder = count % 2;
        int actNumber = getJumpPose(dir);
        float initJumpVel = 1.5f;	// ジャンプ中の押し込みに利用
        float impactKeep = 1.5f;	// ジャンプ中の押し込み発動時に重力の働きを弱める定数。
        totalMoveFrame = 10;		// リアルタイムの着地カウント。

        if (shortFlag)
        {
            initJumpVel = 2.5f;
            impactKeep = 3.0f;
            totalMoveFrame = 5;
        }

        switch (dir)
        {
            case (int)AV_Direction.AV_Up:
                // ベクトルに３　8/3 強く初期化。
                vx = 0f;
                // Up gravity is not scaled by impactKeep; over 10 frames this hop moves -4 * 10 +
                // 0.3 * 55 = -23.5 dots.
                vy = -4f;
                gravity = 0.3f;
                break;
            case (int)AV_Direction.AV_Down:
                // ベクトルに３
                vx = 0f;
                // The down hop starts with a small lift: -1 per frame plus 0.6 per frame of
                // gravity gives -10 + 0.6 * 55 = 23 dots down over 10 frames.
                vy = -1f;
                gravity = 0.4f * impactKeep;
                break;
            case (int)AV_Direction.AV_Left:
                // ベクトルに
                vx = -(1.5f * initJumpVel);
                vy = -5f;
                gravity = 0.6f * impactKeep;
                break;
            case (int)AV_Direction.AV_Right:
                // ベクトルに３
                vx = 1.5f * initJumpVel;
                vy = -5f;
                gravity = 0.6f * impactKeep;
                break;
            default:
                break;
        }

        ch.SetPose(actNumber + remainder);
        moveFrame = 0;
        vposx = ch.m_x;
        vposy = ch.m_y;
        ch.m_dir = dir;
    }

    /// <summary>
    /// Returns the first jump pose for facing 0 to 3, chosen by picture number: 81 and 89 have
    /// their own tables and every other picture uses 1, 4, 7, 10. A direction outside 0 to 3 throws
    /// IndexOutOfRangeException.
    /// </summary>
    private int getJumpPose(int dir)
    {
        Character ch = GameCore.m_field.m_npc[npcIndex];

        bool metalFlag = false;
        bool dragonFlag = false;
        // メタルスライム
        if (ch.m_pic_no == 81) { metalFlag = true; }
        // ドラゴンロイド
        if (ch.m_pic_no == 89) { dragonFlag = true; }

        int[] normal = { 1, 4, 7, 10 };
        int[] metalslime = { 0, 2, 4, 6 };
        int[] dragonroid = { 0, 0, 0, 0 };

        if (metalFlag) { return metalslime[dir]; }
        if (dragonFlag) { return dragonroid[dir]; }
        return normal[dir];
    }

    /// <summary>
    /// Only the exact lowercase text off clears collision type, m_dir_add and flag 0x8; any other
    /// text sets collision type 0x10 and flag 0x8.
    /// </summary>
    public void a_rideHorse()
    {
        string[] str = currentActionParameter[0].Split(new char[] { ';' });

        if (str[0] == "off")
        {
            GameCore.m_field.m_npc[npcIndex].m_collision_type = 0;
            GameCore.m_field.m_npc[npcIndex].m_dir_add = 0;
            GameCore.m_field.m_npc[npcIndex].m_flags &= ~0x8;

        }
        else
        {
            GameCore.m_field.m_npc[npcIndex].m_collision_type = 0x010;
            GameCore.m_field.m_npc[npcIndex].m_flags |= 0x8;
        }
        GameCore.m_scriptDrive.memoryMonitor.Write("npc[" + npcIndex + "] change pose ( rideHorse )", Color.green, Color.black);


        actionProceed = true;
        frameWait = false;
    }


    /// <summary>
    /// NPCをタッチイベント起動してくれたり
    /// バトルを起動するＮＰＣのイベントを起動してくれたり
    /// </summary>
    public void a_triggerEvent()
    {
        // Turns the first parameter into an action. Text starting with '<' names a script label up
        // to '>', e.g. "<abc>" gives "abc", starts an event and becomes the keyword event. Text
        // containing '$' takes the two characters after it as a hex id, e.g. "$8e" gives 142, and
        // becomes ebattle, battle or mapjump by keyword. Other text goes to the script driver's
        // DispatchCommand. An empty parameter throws at the first-character test.
        string[] str = currentActionParameter[0].Split(new char[] { ';' });
        string label = string.Empty;
        int id = 0;
        string sstr2 = string.Empty;
        int jp_id = 0;
        ScriptDrive sd = GameCore.m_scriptDrive;
        Field f = GameCore.m_field;

        if (str[0][0] == '<')
        {
            int l = str[0].IndexOf(">")-1;
            label = str[0].Substring(1,l);
            id = sd.SearchScriptLabelIndex(label);
            GameCore.EventStart();
            Debug.Log(label);
            str[0] = "event";
        }

        if (str[0].Contains("$"))
        {
            int l = str[0].IndexOf("$")+1;
            sstr2 = str[0].Substring(l, 2);
            jp_id = int.Parse(sstr2, System.Globalization.NumberStyles.HexNumber);

            // eventBattle must be tested before Battle because it also contains "Battle".
            if (str[0].Contains("eventBattle"))
            {
                str[0] = "ebattle";
            }
            else if (str[0].Contains("Battle"))
            {
                str[0] = "battle";
            }

            else if (str[0].Contains("MapJump"))
            {
                str[0] = "mapjump";
            }
        }

        switch (str[0].ToLower())
        {
            case "event":
                //triggerEvent eh_913c;0;0;0
                sd.memoryMonitor.Write("gotoLabel < " + label +  " >", Color.black, Color.yellow);
                // The event case hands control to the script driver at the label's index and
                // clears the driver's proceed flag; this row advances and the frame ends.
                sd.LoadEvent(label, id);
                sd.sourceMonitor.SetFocus(sd.programCounter);
                sd.proceed = false;

                frameWait = true;
                actionProceed = true;
                break;

            case "battle":
                //triggerEvent battle;$5e
                // ドラゴンロイド
                //triggerEvent battle;$57;0

                // ドラム
                //triggerEvent battle;$59;0
                sd.memoryMonitor.Write("normalBattle < " + sstr2 + " >", Color.black, Color.yellow);

                // battle enters the encounter state with this character as opponent. m_event holds
                // the bare id while EncountEvent.Init runs and is then set to 0x1800 + id, e.g. id
                // 0x57 becomes 0x1857.
                f.m_state = Field.State.ENCOUNT;
                f.m_encount_char = f.m_npc[npcIndex];
                f.m_encount_char.m_event = jp_id;
                Field.EncountEvent.Init(f.m_encount_char);

                GameCore.m_field.m_npc[npcIndex].m_event = 0x1800 + jp_id;

                frameWait = true;
                actionProceed = true;
                break;

            case "ebattle":
                //会話からかよ萎え
                sd.memoryMonitor.Write("eventBattle < " + sstr2 + " >", Color.black, Color.yellow);

                // ebattle leaves the character's m_event alone and passes the id through
                // m_encount_event_id instead.
                f.m_state = Field.State.ENCOUNT;
                f.m_encount_char = f.m_npc[npcIndex];
                f.m_encount_event_id = jp_id;
                Field.EncountEvent.Init(f.m_encount_char);

                frameWait = true;
                actionProceed = true;
                break;

            case "mapjump":
                // トルテア瞬間世界移動実験
                // triggerEvent MapJump;$8e;0;0
                // トルテア32 == 62
                if (waitCounter < 0)
                {
                    // mapjump runs in two phases through waitCounter. First it closes windows and
                    // calls GS.FadeOut(20); then it polls GS.FadeIsEnd and, once that is true,
                    // calls LocalMapJump with the id and GS.FadeIn(20). Both phases leave
                    // frameWait false, so polling repeats within one frame until Process1Action's
                    // loop limit ends it.
                    sd.memoryMonitor.Write("localMapJump < " + sstr2 + " >", Color.black, Color.yellow);
                    sd.CloseAllWindow();
                    GS.FadeOut(20);
                    waitCounter = 1;
                    actionProceed = false;
                    frameWait = false;
                }
                else
                {
                    if (GS.FadeIsEnd() == true)
                    {
                        f.LocalMapJump(jp_id);
                        waitCounter = -1;
                        frameWait = true;
                        actionProceed = true;
                        GS.FadeIn(20);
                    }
                    else
                    {
                        waitCounter = 1;
                        actionProceed = false;
                        frameWait = false;
                    }
                }
                break;

            default:
                if (!sd.proceed)
                {
                    sd.DispatchCommand(str[0]);
                }
                else
                {
                    frameWait = true;
                    actionProceed = true;
                }
                break;
        }
    }

    /// <summary>
    /// Affects only picture number 97, whose m_dir_add becomes 3; rideHorse with off resets that
    /// field to 0.
    /// </summary>
    private void a_chageHorseSpeedNormal()
    {
        Character ch = GameCore.GetNpc(npcIndex);
        if (ch.m_pic_no == 97)
        {
            ch.m_dir_add = 3;
        }
        actionProceed = true;
        frameWait = false;
    }

    public void a_setScrollflag()
    {
        GameCore.m_field.SetScrollFlag();
        actionProceed = true;
        frameWait = false;
    }
    /// <summary>
    /// Removes this character from the field: it is hidden and stopped, Term is called and it is
    /// taken out of m_npc. actionStart false ends this script, and actionProceed false keeps the
    /// counter on the delete row.
    /// </summary>
    public void s_delete()
    {
        Character ch = GameCore.GetNpc(npcIndex);
        ch.m_flag_ok = false;
        ch.m_hide = true;
        ch.m_hide_move = false;

        ch.Stop(); // アニメ停止用
        actionProceed = false;
        actionStart = false;
        ch.Term();
        GameCore.m_field.m_npc.Remove(ch);
    }
    #endregion

    private void a_airPriority()
    {
        // Fixed priority of 4990, held under script control.
        int prio = 0;

        prio = 4990;

        GameCore.m_field.m_npc[npcIndex].m_is_prio_script_ctrl = true;
        GameCore.m_field.m_npc[npcIndex].SetPriority(prio);

        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// Hands priority back to the character without setting a new value.
    /// </summary>
    private void a_resetPriority()
    {
        GameCore.m_field.m_npc[npcIndex].m_is_prio_script_ctrl = false;

        actionProceed = true;
        frameWait = false;
    }

    /// <summary>
    /// Rewrites event data by picture number. For 128, event 0x2000 becomes 0x191F and the event
    /// type becomes 0x40; for 56, the event becomes 0x18FF. Other pictures are untouched.
    /// </summary>
    private void a_hitOn()
    {
        // ヒット情報を書き換える。デバッグ用なので、描画には利用しない。
        // あくまでも、行動のデバッグに利用する
        Character ch = GameCore.m_field.m_npc[npcIndex];

        switch (ch.m_pic_no)
        {
            case 128:
                if (ch.m_event == 0x2000)
                {
                    ch.m_event = 0x191F;
                }
                ch.m_event_type = 0x40;
                break;

            // サイバーン
            case 56:
                ch.m_event = 0x18FF;
                break;

            default:
                break;
        }

        actionProceed = true;
        frameWait = false;
    }

    private bool isJump1Floor = false;
    /// <summary>
    /// Two-phase drop from an upper floor. At -1 it checks floor bit 0x40 and that the player could
    /// enter the two cells below, then issues a one-cell downward move command with option 2. At 1
    /// it plays s_jump_tbl as the vertical offset, one entry per frame, sets priority 2650 on the
    /// fourth frame and sets the floor to 0x80 after the seventh. A failed check, or any other
    /// waitCounter value, leaves the presets, so the row advances.
    /// </summary>
    private void a_jump1floor()
    {
        Character ch = GameCore.m_field.m_npc[npcIndex];

        switch (waitCounter)
        {
            case -1:
                #region 条件チェック
                // 屋上にいないなら、何もしない
                if ((ch.m_floor & 0x40) == 0) { return; }

                // プレイヤーの目の前のマスが空いていなかったら何もしない
                if (GameCore.m_field.can_move(GameCore.GetPlayer(), ch.m_cell_x, ch.m_cell_y + 1, true) == false) { return; }

                // NPCがプレイヤーと同じ高さにいるか確認
                if (GameCore.m_field.can_move(GameCore.GetPlayer(), ch.m_cell_x, ch.m_cell_y + 2, true) == false) { return; }
                #endregion

                waitCounter = 1;

                // この情報を覚えておく
                jumpFrameCount = 0;

                // 移動処理
                ch.SetMoveCommand(1, 1, false, 2);
                actionProceed = false;
                break;

            case 1:
                //========================================
                //        地下から降りたジャンプ
                //========================================

                // ジャンプアニメ
                ch.m_ofs_y = s_jump_tbl[jumpFrameCount++];

                // 高さ4/8の時に優先順位を着地後にする。
                // 着地後はプレイヤーの方が上に来て隠される
                if (jumpFrameCount == 4)
                {
                    ch.SetPriority(2650);
                }

                if (jumpFrameCount == s_jump_tbl.Length)	// 4pixel down
                {
                    ch.m_ofs_y = 0;
                    waitCounter = -1;

                    ch.m_floor = 0x80;
                }
                else
                {
                    actionProceed = false;
                }
                break;
        }
    }

    private int slime_npc_no = -1;

    /// <summary>
    /// Turns the percentage in the first parameter into an alpha of al / 100, e.g. 50 gives 0.5. No
    /// replies are set, so the presets advance one row and end the frame.
    /// </summary>
    private void a_setAlpha() // 0～100の%絶対値指定
    {
        Character ch = GameCore.m_field.m_npc[npcIndex];

        string[] para = currentActionParameter[0].Split(new char[] { ';' });
        int al = StringToInt(para[0]);
        ch.SetAlpha((float)al / 100f);
    }

    /// <summary>
    /// 指定された領域（水路）に入ったら、水路用の文字列を設定して、
    /// そこから次のスクリプトを起動させる。
    /// 起動1度毎に停止状態を変更を行なう（↑あるか？）
    /// </summary>
    private void a_onRange()
    {
        // Combines onTouch with an area test. It records the label as the interrupt target, then
        // checks whether the player stands in the rectangle listed for the current map. On a hit
        // it sets the character's event to 0x18F1 and jumps there through SetInterrupt. Otherwise
        // the event becomes 0x2000 and the row passes; maps not listed never hit.
        string targetLabel = currentActionParameter[0];
        int num = SearchGotoLabel(targetLabel);

        if (num < LabelNotFound)
        {
            onTouchGoto = actionCounter + num;
        }
        else
        {
            GameCore.m_scriptDrive.memoryMonitor.Write("N/F:" + targetLabel, Color.red, Color.grey);
        }
        bool isHit = false;

        Character ch = GameCore.m_field.m_npc[npcIndex];
        BgMap map = GameCore.GetBg();
        // ちょっと臭いが他に方法ないて
        switch(map.m_fname.Substring(4))
        {
            // Rectangles are inclusive cell ranges, e.g. for d21out, x runs 27 to 35 and y 55 to
            // 63.
            case "d11b3f":
                if(checkRange(20, 28, 36, 44))
                {
                    isHit = true;
                }
                break;
            case "d21out":
                if(checkRange(27, 35, 55, 63))
                {
                    isHit = true;
                }
                break;
            case "d21in2":
                if(checkRange(10, 18, 14, 22))
                {
                    isHit = true;
                }
                break;
            case "d21in6":
                if (checkRange(20, 28, 35, 43))
                {
                    isHit = true;
                }
                break;

        }

        if (isHit)
        {
            ch.m_event = 0x18F1;
            this.SetInterrupt();
        }
        else
        {
            ch.m_event = 0x2000;
        }

        // After a hit, the counter already points at the label row and must not advance; frameWait
        // false runs that row in this frame.
        actionProceed = !isHit;
        frameWait = false;
    }

    /// <summary>
    /// Tests the field's m_player cell against inclusive bounds on both axes.
    /// </summary>
    private bool checkRange(int x_s, int x_e, int y_s, int y_e)
    {
        Character ch = GameCore.m_field.m_player;


        if (x_s <= ch.m_cell_x && ch.m_cell_x <= x_e &&
            y_s <= ch.m_cell_y && ch.m_cell_y <= y_e)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Diagonal cell walk that accepts the short codes ru, rd, lu and ld as well as the long words.
    /// An unmatched word gives transDirection 0, which no step case handles, so the steps are
    /// counted off without moving.
    /// </summary>
    private void a_nanameSameDirMove()
    {
        int idx = this.npcIndex;

        if (isTranslatePlay == false)
        {
            string directs = currentActionParameter[0];
            translateChara = GetFieldCharacter(idx);
            translateCount = 0;

            switch (directs.ToLower())
            {
                case "ru":
                case "upright":
                    transDirection = 5;
                    break;
                case "rd":
                case "downright":
                    transDirection = 7;
                    break;
                case "lu":
                case "upleft":
                    transDirection = 4;
                    break;
                case "ld":
                case "downleft":
                    transDirection = 6;
                    break;
                default:
                    transDirection = 0;
                    break;

            }
            actionProceed = true;
            frameWait = false;
            translateAtai = int.Parse(currentActionParameter[1]);
            isTranslatePlay = true;

            actionProceed = false;
            frameWait = true;
        }
        else
        {
            if (isTranslateMove == false && translateCount != translateAtai)
            {
                switch (this.transDirection)
                {
                    case 5:
                        translateChara.m_cell_x++;
                        translateChara.m_cell_y -= 1;
                        break;
                    case 7:
                        translateChara.m_cell_x++;
                        translateChara.m_cell_y += 1;
                        break;
                    case 4:
                        translateChara.m_cell_x--;
                        translateChara.m_cell_y -= 1;
                        break;
                    case 6:
                        translateChara.m_cell_x--;
                        translateChara.m_cell_y += 1;
                        break;
                }
                translateCount++;
            }

            int toGoX = translateChara.m_cell_x * 8;
            int toGoY = translateChara.m_cell_y * 8;

            if (translateChara.m_x != toGoX)
            {
                isTranslateMove = true;
                translateChara.m_flag_ok = false;
                if (translateChara.m_x < toGoX && !translateChara.m_moving)
                {
                    translateChara.m_x += translateChara.GetSpeedDot();
                }
                else
                {
                    translateChara.m_x -= translateChara.GetSpeedDot();
                }
            }
            if (translateChara.m_y != toGoY)
            {
                isTranslateMove = true;
                translateChara.m_flag_ok = false;
                if (translateChara.m_y < toGoY && !translateChara.m_moving)
                {
                    translateChara.m_y += translateChara.GetSpeedDot();
                }
                else
                {
                    translateChara.m_y -= translateChara.GetSpeedDot();
                }
            }

            if (translateChara.m_x % 8 == 0 && translateChara.m_y % 8 == 0)
            {
                translateChara.m_flag_ok = true;
                isTranslateMove = false;

                if (translateCount == translateAtai)
                {
                    isTranslatePlay = false;
                    actionProceed = true;
                    frameWait = false;
                    return;
                }
            }

            actionProceed = false;
            frameWait = true;
        }
    }

    #region 瞬間移動

    /// <summary>
    /// Shared progress of the cell-by-cell walkers. isTranslatePlay marks a walk in progress,
    /// isTranslateMove a step between cells, and translateCount the steps claimed out of
    /// translateAtai. Each instance runs at most one walk at a time, and Init clears it.
    /// </summary>
    private bool isTranslatePlay = false;
    private bool isTranslateMove = false;
    private Character translateChara = null;
    private int translateCount = 0;
    private int translateAtai = 0;
    private int transDirection;

    private void s_translateInit()
    {
        isTranslatePlay = false;
        isTranslateMove = false;
        translateChara = null;
        translateCount = 0;
        translateAtai = 0;
        transDirection = 0;
    }


    /// <summary>
    /// Logs and returns null for an index past the end of m_npc; a negative index is not checked
    /// here.
    /// </summary>
    private Character GetFieldCharacter(int idx)
    {
        if (GameCore.m_field.m_npc.Count <= idx)// Insect: Nullでエラー落ち回避・・・
        {
            GameCore.m_scriptDrive.memoryMonitor.Write("N/F: Idx不正 NULL を返しました!", Color.red, Color.grey);
            return null;
        }
        return GameCore.m_field.m_npc[idx];
    }

    /// <summary>
    /// ダブルボタン持ち上げ移動
    /// </summary>
    private void a_translate()
    {
        // Cell walk with its own parameters: step count, direction code 0 to 3, and a speed
        // applied to the character, all read through int.Parse. It does not begin until the
        // character sits exactly on a cell and retries each frame until it does.
        int idx = this.npcIndex;

        if (isTranslatePlay == false)
        {
            translateChara = GetFieldCharacter(idx);
            if (translateChara.IsInCell() == false)
            {
                actionProceed = false;
                frameWait = true;
                return;
            }

            translateAtai = int.Parse(currentActionParameter[0]);
            translateCount = 0;
            transDirection = int.Parse(currentActionParameter[1]);
            translateChara.SetSpeed(int.Parse(currentActionParameter[2]));
            isTranslatePlay = true;

            actionProceed = false;
            frameWait = true;
        }
        else
        {
            if (isTranslateMove == false && translateCount != translateAtai)
            {
                if (this.transDirection == 3)
                {
                    translateChara.m_cell_x++;
                }
                if (this.transDirection == 2)
                {
                    translateChara.m_cell_x--;
                }
                if (transDirection == 0)
                {
                    translateChara.m_cell_y--;
                }
                if (transDirection == 1)
                {
                    translateChara.m_cell_y++;
                }

                translateCount++;
            }

            int toGoX = translateChara.m_cell_x * 8;
            int toGoY = translateChara.m_cell_y * 8;

            if (translateChara.m_x != toGoX)
            {
                isTranslateMove = true;
                translateChara.m_flag_ok = false;
                if (translateChara.m_x < toGoX && !translateChara.m_moving)
                {
                    translateChara.m_x += translateChara.GetSpeedDot();
                }
                else
                {
                    translateChara.m_x -= translateChara.GetSpeedDot();
                }
            }
            if (translateChara.m_y != toGoY)
            {
                isTranslateMove = true;
                translateChara.m_flag_ok = false;
                if (translateChara.m_y < toGoY && !translateChara.m_moving)
                {
                    translateChara.m_y += translateChara.GetSpeedDot();
                }
                else
                {
                    translateChara.m_y -= translateChara.GetSpeedDot();
                }
            }

            if (translateChara.m_x % 8 == 0 && translateChara.m_y % 8 == 0)
            {
                translateChara.m_flag_ok = true;
                isTranslateMove = false;

                if (translateCount == translateAtai)
                {
                    isTranslatePlay = false;
                    actionProceed = true;
                    frameWait = false;
                    return;
                }
            }

            actionProceed = false;
            frameWait = true;
        }
    }

    /// <summary>
    /// Returns the direction away from the player along the larger gap; ties go horizontal and a
    /// zero gap counts as positive. Example: player at (10, 4) and character at (7, 5) give dx 3
    /// and dy -1, so Left.
    /// </summary>
    private int leaveDirectionForPlayer()
    {
        Character ch = GameCore.m_field.m_npc[this.npcIndex];
        Character player = GameCore.m_field.m_npc[0];

        int dx = player.m_cell_x - ch.m_cell_x;
        int dy = player.m_cell_y - ch.m_cell_y;

        if (Mathf.Abs(dx) >= Mathf.Abs(dy))
        {
            if (dx >= 0)
            {
                return (int)AV_Direction.AV_Left;
            }
            else
            {
                return (int)AV_Direction.AV_Right;
            }
        }
        else
        {
            if (dy >= 0)
            {
                return (int)AV_Direction.AV_Up;
            }
            else
            {
                return (int)AV_Direction.AV_Down;
            }
        }
    }

    #endregion 瞬間移動
}
