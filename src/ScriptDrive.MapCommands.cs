/*
 * Script command handlers for ScriptDrive: counted and actor waits, work-memory and flag-table
 * checks, the ending staff roll, treasure boxes, fades and map jumps, with DispatchMap turning a
 * command name into one of these calls. Each handler reads its arguments from currentParameter and
 * reports through proceed. When proceed is false the same command runs again on the next call,
 * which is how multi-step commands poll fades and actors. Staged commands keep their stage in the
 * shared waitCounter, where -1 is the idle value they restore on finishing. Check commands move
 * programCounter one extra step on one outcome of their test and set nextLabelisGoto.
 */
using System;

using UnityEngine;

public partial class ScriptDrive
{
#region ステータス操作系スクリプト

    private void s_wait()
    {
        // Only the text before the first ';' of currentParameter[0] picks the mode; the actor
        // forms then read currentParameter[1] and [2] directly, so those fields must exist for
        // end, stay and move.
        string[] _param = currentParameter[0].Split(';');
        switch (_param[0])
        {
            // Each actor mode is polled: proceed copies the check result, so the command repeats
            // call after call until the check passes.
            case "end":
                // アクター移動が終わるまで待つ
                if (currentParameter[1] == string.Empty)
                {
                    // すべてのアクターの移動が終わるまで待つ
                    if (CheckAllActorEnding())
                    {
                        proceed = true;
                    }
                    else
                    {
                        proceed = false;
                    }
                }
                else
                {
                    // _idx is either the literal NPC index from the third field, when the second
                    // field is 'npc', or the index NameToNPCIndex returns for the given actor
                    // name.
                    int _idx;
                    if (currentParameter[1] == "npc")
                    {
                        // NPCインデックスで指定された
                        _idx = int.Parse(currentParameter[2]);
                    }
                    else
                    {
                        // NPCアクター名で指定された
                        _idx = NameToNPCIndex(currentParameter[1]);
                    }
                    if (CheckActorEnding(_idx))
                    {
                        proceed = true;
                    }
                    else
                    {
                        proceed = false;
                    }
                }
                break;
            // stay uses CheckAllActorStaying and CheckActorStaying in the same two forms (all
            // actors, or one named or indexed actor) as end.
            case "stay":
                // アクターが止まるまで待つ
                if (currentParameter[1] == string.Empty)
                {
                    // すべてのアクターが止まるまで待つ
                    if (CheckAllActorStaying())
                    {
                        proceed = true;
                    }
                    else
                    {
                        proceed = false;
                    }
                }
                else
                {
                    int _idx;
                    if (currentParameter[1] == "npc")
                    {
                        // NPCインデックスで指定された
                        _idx = int.Parse(currentParameter[2]);
                    }
                    else
                    {
                        // NPCアクター名で指定された
                        _idx = NameToNPCIndex(currentParameter[1]);
                    }
                    if (CheckActorStaying(_idx))
                    {
                        proceed = true;
                    }
                    else
                    {
                        proceed = false;
                    }
                }
                break;
            // With no actor named this is identical to end; a named actor is tested with
            // CheckActorMoving instead of CheckActorEnding.
            case "move":
                // アクター移動終了とほとんど同じ
                if (currentParameter[1] == string.Empty)
                {
                    // すべてのアクターの移動が終わるまで待つ
                    if (CheckAllActorEnding())
                    {
                        proceed = true;
                    }
                    else
                    {
                        proceed = false;
                    }
                }
                else
                {
                    int _idx;
                    if (currentParameter[1] == "npc")
                    {
                        // NPCインデックスで指定された
                        _idx = int.Parse(currentParameter[2]);
                    }
                    else
                    {
                        // NPCアクター名で指定された
                        _idx = NameToNPCIndex(currentParameter[1]);
                    }
                    if (CheckActorMoving(_idx))
                    {
                        proceed = true;
                    }
                    else
                    {
                        proceed = false;
                    }
                }
                break;
            default:
                // waitCounter below zero means no count is loaded yet, so this call loads it and
                // later calls count it down. A count of 3 takes five calls in all: load 3, then 2,
                // 1, 0, then the call that finds 0 resets it to -1 and sets proceed.
                if (waitCounter < 0)
                {
                    if (_param[0] != string.Empty)
                    {
                        // A leading '$' marks the count for HexStringToInt: '$' splits the text
                        // into an empty part and the digits after it. Without '$' the text goes to
                        // int.Parse, which throws on non-numeric text.
                        if (_param[0].Substring(0, 1) == "$")
                        {
                            _param = _param[0].Split('$');
                            string _hex_str = _param[1].ToLower();
                            int _wait_value = HexStringToInt(_hex_str);
                            if (_wait_value > 0)
                            {
                                waitCounter = _wait_value;
                                proceed = false;
                            }
                            else
                            {
                                // Zero or negative counts load 0, so the command still spans two
                                // calls: this one and the one that finds 0.
                                waitCounter = 0;
                                proceed = false;
                            }
                        }
                        else
                        {
                            int _wait_value = int.Parse(_param[0]);
                            if (_wait_value > 0)
                            {
                                waitCounter = _wait_value;
                                proceed = false;
                            }
                            else
                            {
                                waitCounter = 0;
                                proceed = false;
                            }
                        }
                    }
                    else
                    {
                        // An empty count behaves like a zero count.
                        waitCounter = 0;
                        proceed = false;
                    }
                }
                else if (waitCounter > 0)
                {
                    waitCounter--;
                    proceed = false;
                }
                else
                {
                    // Restoring -1 lets the next wait command, or any other staged handler sharing
                    // waitCounter, begin at its first stage.
                    waitCounter = -1;
                    proceed = true;
                }
                break;
        }
       
    }

    /// <summary>
    /// Logs two neighbouring work-memory slots. The index is HexStringToInt of the first two
    /// characters after the first '$', and the slot after it is logged too, so that index plus one
    /// must still lie inside workMem.
    /// </summary>
    private void s_debugWorkMem()
    {
        string[] _param = currentParameter[0].Split(';');
        _param = _param[0].Split('$');
        string idx_name = _param[1].Substring(0, 2);
        int work_idx = HexStringToInt(idx_name);
        Debug.Log("Idx :" + work_idx + " " + data.workMem[work_idx]);
        Debug.Log("Idx :" + (work_idx + 1) + " " + data.workMem[work_idx + 1]);
        proceed = true;
    }


    /// <summary>
    /// Counts passes in variableNums[0]: while it is not 2, the program counter takes one extra
    /// step and the counter rises by one. Starting from 0, the first two runs take the extra step
    /// and every later run falls through, because the counter stops rising at 2.
    /// </summary>
    private void s_checkFirstContactSnowMan()
    {
        int _count = variableNums[0];
        if (_count != 2)
        {
            programCounter++;
            variableNums[0]++;
        }
        nextLabelisGoto = true;
        proceed = true;
    }

    /// <summary>
    /// Compares the map named in the first comma field with the map the hero stands on, both turned
    /// into indexes by data.IndexOfMapName; a mismatch moves the program counter one extra step.
    /// Since indexes are compared, two names that resolve to the same index count as the same
    /// place.
    /// </summary>
    private void s_checkPCPlace()
    {
        string[] _param = currentParameter[0].Split(',');
        int scriptMapIndex = data.IndexOfMapName(_param[0]);
        string heroPos = GameCore.m_partyWork._hero_map_name;
        int heroMapIndex = data.IndexOfMapName(heroPos);
        if (scriptMapIndex != heroMapIndex)
        {
            programCounter++;
        }
        nextLabelisGoto = true;
        proceed = true;
    }
#endregion

    //-----------------------------
    // エンディングスクロールラベル
    //-----------------------------
    private void s_endingStaffRoll()
    {
        // Advances one state per call with proceed false until FrameWaitEnd sees the wait finish.
        // Order: fade out, wait, load names, take camera, fade in, wait, widen camera, hold, wait.
        // The sequence then resets to FadeOut so a later staff-roll label starts from the
        // beginning.
        switch (staffRollState)
        {
            case StaffRollState.FadeOut:
                // Each GS fade call is made once in its own state; the following Wait state polls
                // GS.FadeIsEnd on later calls, so a fade is never requested twice.
                GS.FadeOut(ScriptLabelButtonMax);
                staffRollState = StaffRollState.FadeOutWait;
                proceed = false;
                break;

            case StaffRollState.FadeOutWait:
                if (GS.FadeIsEnd())
                {
                    staffRollState = StaffRollState.TextSet;
                }
                proceed = false;
                break;

            // isEndingStaffTextVisible is set in the same step that fills staffName, so the
            // drawing loop after the switch never meets a null staffName.
            case StaffRollState.TextSet:
                isEndingStaffTextVisible = true;
                SetEndingStaffNames();
                staffRollState = StaffRollState.CameraSet;
                proceed = false;
                break;

            case StaffRollState.CameraSet:
                // While isCameraControl is already set, this state keeps waiting on later calls
                // before taking the camera.
                if (!isCameraControl)
                {
                    // The orthographic size starts near zero and grows step by step in CameraMove.
                    Camera.main.orthographicSize = 0.1f;
                    isCameraControl = true;
                    isStaffRollCam = true;
                    staffRollState = StaffRollState.FadeIn;
                }
                proceed = false;
                break;

            case StaffRollState.FadeIn:
                GS.FadeIn(10);
                staffRollState = StaffRollState.FadeInWait;
                proceed = false;
                break;

            case StaffRollState.FadeInWait:
                if (GS.FadeIsEnd())
                {
                    staffRollState = StaffRollState.CameraMove;
                }
                proceed = false;
                break;

            case StaffRollState.CameraMove:
                // Each call adds 18 while this sequence owns the camera. From 0.1 the size reaches
                // 270.1 on the fifteenth call, is clamped to 270, and both camera flags are
                // cleared to hand the camera back.
                if (isCameraControl && isStaffRollCam)
                {
                    Camera.main.orthographicSize += 18.0f;
                }
                if (Camera.main.orthographicSize >= 270.0f)
                {
                    Camera.main.orthographicSize = 270.0f;
                    isStaffRollCam = false;
                    isCameraControl = false;
                    staffRollState = StaffRollState.FrameWait;
                }
                proceed = false;
                break;

            case StaffRollState.FrameWait:
                // GS.WaitFrame is issued once here and FrameWaitEnd then polls GS.WaitIsEnd on
                // each call.
                GS.WaitFrame(90);
                staffRollState = StaffRollState.FrameWaitEnd;
                proceed = false;
                break;

            case StaffRollState.FrameWaitEnd:
                // The visible flag is cleared before staffName is nulled, so the draw step that
                // follows in this same call skips the loop.
                if (GS.WaitIsEnd())
                {
                    // 通常状態に戻す
                    staffRollState = StaffRollState.FadeOut;
                    isEndingStaffTextVisible = false;
                    staffManagerial = string.Empty;
                    staffName = null;
                    proceed = true;
                }
                else
                {
                    proceed = false;
                }
                break;

            default:
                proceed = false;
                break;

        }
        // 文字描画
        if (isEndingStaffTextVisible)
        {
            // Drawing runs on every call while the text is visible, after the state step, so the
            // names stay up through the camera move and the hold. The heading sits at y 170 and
            // names start at y 320 in steps of 40, putting the third name at 400.
            GS.DrawStringMenu(staffManagerial, 480, 170, 0, Color.white, GS.FontEffect.SHADOW, 2, 4, 1.0f);
            for (int i = 0; i < staffName.Length; i++)
            {
                GS.DrawStringMenu(staffName[i], 480, (320 + i * 40), 0, Color.white, GS.FontEffect.SHADOW, 2, 4, 1.0f);
            }
        }
    }

    /// <summary>
    /// Reads the rows strictly between the begin and end marker rows of r3script: the first becomes
    /// the heading and the rest fill staffName. With begin 10 and end 15, _len is 4, row 11 is the
    /// heading and rows 12 to 14 go to staffName[0..2]. At least one row must lie between the
    /// markers; with none, the array size is -1 and new string[-1] throws OverflowException.
    /// </summary>
    private void SetEndingStaffNames()
    {
        int _beginIdx = staffRollBeginIdx;
        int _endIdx = staffRollEndIdx;
        int _len = _endIdx - _beginIdx - 1;
        staffName = new string[_len - 1];
        for (int i = 0; i < _len; i++)
        {
            // Column 3 is read when the profile language is 1, column 2 for any other value.
            if (GameCore.m_userProfile.language == 1)
            {
                if (i == 0)
                {
                    staffManagerial = r3script[_beginIdx + 1, 3];
                }
                else
                {
                    staffName[i - 1] = r3script[_beginIdx + 1 + i, 3];
                }
            }
            else
            {
                if (i == 0)
                {
                    staffManagerial = r3script[_beginIdx + 1, 2];
                }
                else
                {
                    staffName[i - 1] = r3script[_beginIdx + 1 + i, 2];
                }
            }
        }
    }

    /// <summary>
    /// Switches GameCore to the BOOT state and logs the reset to memoryMonitor; proceed is not
    /// assigned here.
    /// </summary>
    private void s_resetGame()
    {
        GameCore.m_state = GameCore.State.BOOT;
        memoryMonitor.Write("ゲームがリセットされました。");
    }

#region Check スクリプト

#region EVENT FLAG系スクリプト
    /// <summary>
    /// Fields read as '$threshold$flag'. Flag entry n occupies _flag_tbl[2n], shifted left 4, and
    /// _flag_tbl[2n+1], so slots holding 3 and 5 give 48 + 5 = 53. When that value is at least the
    /// threshold, the program counter takes one extra step.
    /// </summary>
    private void s_checkFlagTable()
    {
        string[] _param = currentParameter[0].Split(';');
        _param = _param[0].Split('$');
        int _idx = HexStringToInt(_param[1]);
        int _flag = HexStringToInt(_param[2]);
        _flag *= 2;
        int _eventFlag = (GameCore.m_partyWork._flag_tbl[_flag] << 4) + (GameCore.m_partyWork._flag_tbl[_flag + 1]);
        if (_eventFlag >= _idx)
        {
            programCounter++;
        }
        nextLabelisGoto = true;
    }

    /// <summary>
    /// Stores the same combined two-slot flag value into the work-memory slot named by the first
    /// '$' field; the program counter is left alone.
    /// </summary>
    private void s_setFlagTable()
    {
        string[] _param = currentParameter[0].Split(';');
        _param = _param[0].Split('$');
        int _idx = HexStringToInt(_param[1]);
        int _flag = HexStringToInt(_param[2]);
        _flag *= 2;
        data.workMem[_idx] = (GameCore.m_partyWork._flag_tbl[_flag] << 4) + (GameCore.m_partyWork._flag_tbl[_flag + 1]);
    }

    /// <summary>
    /// 銀行の残高を見てスキップ
    /// </summary>
    private void s_financialCheck()
    {
        // work[1-4]に比較する金額が入っている
        int _val = data.workMem[1] + (data.workMem[2] << 8) + (data.workMem[3] << 16) + (data.workMem[4] << 24);
        // The four work slots are combined little-endian, workMem[1] lowest: 0x10 in [1] and 0x27
        // in [2] give 16 + 9984 = 10000. A bank balance below that amount moves the program
        // counter one extra step.
        if (GameCore.GetBankMoney() < _val)
        {
            programCounter++;
        }
        nextLabelisGoto = true;
    }

    /// <summary>
    /// Copies one flag-table slot into work memory. Unlike the paired reads above, _flag_tbl is
    /// indexed directly by the flag id found for the name.
    /// </summary>
    private void s_copyFromFlag()
    {
        string[] _param = currentParameter[0].Split(';');
        _param = _param[0].Split('$');
        // The first and last characters of the first '$' field are dropped before the name lookup,
        // so a five-character field yields its middle three.
        string _hex_Name_Str = _param[1].Substring(1, _param[1].Length - 2);
        int _flag_id = data.IndexOfFlagName(_hex_Name_Str);
        int _flagNum = GameCore.m_partyWork._flag_tbl[_flag_id];

        string _idx16 = _param[2].Substring(0, 2);
        int _idx = HexStringToInt(_idx16);
        data.workMem[_idx] = _flagNum;
    }

    /// <summary>
    /// Mirror of s_copyFromFlag with the fields swapped: the work index comes first and the wrapped
    /// flag name second. The value is clamped to 0..15, the range one slot holds in the paired
    /// encoding, so 20 is stored as 15 and -1 as 0.
    /// </summary>
    private void s_copyToFlag()
    {
        string[] _param = currentParameter[0].Split(';');
        _param = _param[0].Split('$');
        string _hex_Name_Str = _param[2].Substring(1, _param[2].Length - 2);
        int _flag_id = data.IndexOfFlagName(_hex_Name_Str);

        string _idx16 = _param[1].Substring(0, 2);
        int _idx = HexStringToInt(_idx16);
        GameCore.m_partyWork._flag_tbl[_flag_id] = Mathf.Clamp(data.workMem[_idx], 0, 15);
    }
#endregion

    /// <summary>
    /// Compares two work-memory slots named by the first two characters of each '$' field; unequal
    /// values move the program counter one extra step, while equal values fall through to the next
    /// line.
    /// </summary>
    private void s_brunch()
    {
        string[] _param = currentParameter[0].Split(';');
        _param = _param[0].Split('$');
        string _hex_Right_Str = _param[2].Substring(0, 2);
        int _right_workCalc_idx = HexStringToInt(_hex_Right_Str);
        int _workCalc = data.workMem[_right_workCalc_idx];
        string _hex_Left_Str = _param[1].Substring(0, 2);
        int _work_Left_idx = HexStringToInt(_hex_Left_Str);
        int _work = data.workMem[_work_Left_idx];
        if (_workCalc != _work)
        {
            programCounter++;
        }
        nextLabelisGoto = true;
        proceed = true;
    }

    /// <summary>
    /// Adds a constant to a paired flag entry and writes it back split across the two slots. Slots
    /// 15 and 10 give 250; adding 9 gives 259, which is capped at 255 and stored as 15 and 15.
    /// </summary>
    private void s_addFlag()
    {
        string[] _param = currentParameter[0].Split(';');
        _param = _param[0].Split('$');
        string _hex_Left_idx = _param[1].Substring(0, 2);
        int _flag_idx = HexStringToInt(_hex_Left_idx) * 2;
        string _hex_Right_idx = _param[2].Substring(0, 2);
        int _val = HexStringToInt(_hex_Right_idx);
        _val += (GameCore.m_partyWork._flag_tbl[_flag_idx] << 4) + (GameCore.m_partyWork._flag_tbl[_flag_idx + 1]);
        if (_val > 255)
        {
            _val = 255; //8 bit max storage
        }
        // シンプルに考えることにする
        GameCore.m_partyWork._flag_tbl[_flag_idx] = _val >> 4;
        GameCore.m_partyWork._flag_tbl[_flag_idx + 1] = _val & 0x0F;
    }

    // ダンジョン TBoxを消す
    private void s_setTreasure()
    {
        // Uses the tflag of the box info the field holds now; unlike s_closeTreasure, there is no
        // party-work fallback here.
        GameCore.SetTBoxFlag(GameCore.m_field.m_tbox_info.m_tflag, 1);
    }


    /// <summary>
    /// Redraws a treasure box as closed through TBoxSet(..., false) and sets its flag to 0. When
    /// the field holds no box info, a TBox is rebuilt from the fields saved in party work, so the
    /// command still has a position and ids to use.
    /// </summary>
    private void s_closeTreasure()
    {
        MapInfo.TBox i = GameCore.m_field.m_tbox_info;
        if (i == null)
        {
            i = new MapInfo.TBox();
            PartyWork w = GameCore.m_partyWork;
            i.m_flag = w._tbox_flag;
            i.m_gid = w._tbox_gid;
            i.m_tflag = w._tbox_tflag;
            i.m_val = w._tbox_val;
            i.m_x = w._tbox_x;
            i.m_y = w._tbox_y;
        }
        GameCore.m_field.m_bg.TBoxSet(i.m_gid, i.m_x, i.m_y, false);
        GameCore.SetTBoxFlag(i.m_tflag, 0);
    }

    /// <summary>
    /// Puts waitCounter back to -1 so the next staged command begins at its first stage.
    /// </summary>
    private void s_waitCounterInit()
    {
        waitCounter = -1;
        proceed = true;
    }

    /// <summary>
    /// Both '$' fields name work slots holding script IDs; each is mapped with ScriptIDToNPCIndex.
    /// The program counter takes one extra step only when the resulting NPC indexes differ, so two
    /// IDs for the same NPC count as equal.
    /// </summary>
    private void s_checkFieldNPC()
    {
        string[] _param = currentParameter[0].Split(';');
        _param = _param[0].Split('$');
        string _hex_left_str = _param[1].Substring(0, 2);
        string _hex_right_str = _param[2].Substring(0, 2);
        int _left_workIdx = HexStringToInt(_hex_left_str);
        int _right_workIdx = HexStringToInt(_hex_right_str);
        int _left_workMem = data.workMem[_left_workIdx];
        int _right_workMem = data.workMem[_right_workIdx];
        int _left_npcIdx = ScriptIDToNPCIndex(_left_workMem);
        int _right_npcIdx = ScriptIDToNPCIndex(_right_workMem);
        if (_left_npcIdx != _right_npcIdx)
        {
            programCounter++;
        }
        proceed = true;
        nextLabelisGoto = true;
    }

#endregion

    /// <summary>
    /// Returns false only when no case matches the name; every matched name runs its handler and
    /// returns true. Several names jump to fixed map labels and cells through s_mapJump, and a few
    /// names share one handler through stacked case labels.
    /// </summary>
    private bool DispatchMap(string cmd)
    {
        bool has_handler = true;

        switch (cmd)
        {
            /// *** mapJump関係
            case "mapJump":
                s_mapJumpNew();
                break;

            case "localMapJump":
                s_localMapJump();
                break;

            case "globalMapJump":
                s_globalMapJump();
                break;

            case "mapJumpNormal":
                s_mapJumpNormal();
                break;

            case "mapJumpPrevious":
                s_mapJumpPrevious();
                break;

            case "returnMap":
                s_returnMap();
                break;

            case "mapJump_PodruiCave":
                s_mapJump("d05b1a", 18, 58, 0, false);
                break;

            case "mapJump_CastleLoane1F":
                s_mapJump("m03f1a", 13, 43, 0, false);
                break;

            case "mapJump_SinonPub":
                s_mapJump("m01m1f1d", 0x78, 0x21, 0, false);
                break;

            case "mapJump_SinonCity":
                s_mapJump("m01outb");
                break;

            case "mapJump_Forest":
                s_mapJump("e03out", 0x20, 0x20, 0, false);
                break;

            case "mapJump_EmperorSeatOpening":
                s_mapJump("m03f1b2", ScriptLabelButtonMax, CURSOR_OFFSET_X, 0, false);
                break;

            case "mapJumpHere":
                s_mapJumpHere();
                break;

            case "mapJump_LoaneCityAfterWar":
                // 戦争が終わってから
                s_mapJump("m02out", 31, 73, 0, false);
                break;

            case "mapJump_Tent":
                // 天幕へ
                s_mapJump("f02out", 31, 21, 1, false);
                break;

            case "mapJump_AuroraWay":
                s_mapJump("f07out", 16, 26, 0, false);
                break;

            /// *** マップ関係
            case "flash":
                s_flash();
                break;

            case "snowFlash":
                s_snowFlash();
                break;

            case "playFlash":
                s_playFlash();
                break;

            case "fadeIn":
                s_fadeIn();
                break;

            case "fadeOut":
                s_fadeOut();
                break;

            case "fadeInSet":
                s_fadeInSet();
                break;

            case "fadeOutSet":
                s_fadeOutSet();
                break;

            case "fadeOutIn":
                s_fadeOutIn();
                break;

            case "fadeInWhite":
                s_fadeInWhite();
                break;

            case "fadeOutWhite":
                s_fadeOutWhite();
                break;

            case "fadeOutColor":
                s_fadeOutColor();
                break;

            case "fadeInColor":
                s_fadeInColor();
                break;

            case "delColorFade":
                s_delColorFade();
                break;

            case "whiteOut":
                s_whiteOut();
                break;

            case "whiteOutReset":
                s_whiteOutReset();
                break;

            case "whiteIn":
                s_whiteIn();
                break;

            case "waveScreenFadeOut":
                s_waveScreenFadeOut();
                break;

            case "door":
                s_door();
                break;

            case "bgobj":
                s_bgobj();
                break;

            case "bgAttr":
                s_bgAttr();
                break;

            case "bgEvent":
                s_bgEvent();
                break;

            case "fieldSpecial":
                s_fieldSpecial();
                break;

            case "ssMovie":
                s_ssMovie();
                break;

            case "worldButton":
                s_worldButton();
                break;

            case "fieldRaster":
                s_fieldRaster();
                break;

            case "fieldResetRaster":
                s_fieldResetRaster();
                break;

            case "shake":
                s_shake(false);
                break;

            case "endShake":
                s_shake(true);
                break;

            case "mosaic":
                s_mosaic();
                break;

            case "resetMosaic":
                s_resetMosaic();
                break;

            case "areaJump":
                s_areaJump();
                break;

            case "mapJumpVanMinkaSatujinJump":
                s_mapJumpVanMinkaSatujinJump();
                break;

            case "circleFadeOut":
                s_circleFadeOut();
                break;

            case "circleFadeIn":
                s_circleFadeIn();
                break;

            case "ellipseFadeOut":
                s_ellipseFadeOut();
                break;

            case "ellipseFadeIn":
                s_ellipseFadeIn();
                break;

            case "resetCircleFadeColor":
                s_resetCircleFadeColor();
                break;

            // Both spellings run the same split fade.
            case "splitScreenFadeOut":
            case "splitFadeOut":
                s_splitFadeOut();
                break;

            case "splitFadeIn":
                s_splitFadeIn();
                break;

            case "resetSplitFade":
                s_resetSplitFade();
                break;

            case "setInnBgFade":
                s_setInnBgFade();
                break;

            case "resetInnBgFade":
                s_resetInnBgFade();
                break;

            // changeBGpalette falls through to fadeOutBG's handler, and resetBGPalette below falls
            // through to fadeInBG's.
            case "changeBGpalette":
                // 夜になるとか
            case "fadeOutBG":
                s_fadeOutBG();
                break;

            case "resetBGPalette":
                // 朝になるとか
            case "fadeInBG":
                s_fadeInBG();
                break;

            case "downTarget":
                s_downTarget();
                break;

            case "switchPPUmainScreen":
                // 主にシナリオ戦
                s_switchPPUmainScreen();
                break;

            case "switchPPUfixColor":
                s_switchPPUfixColor();
                break;

            case "numChangeVanguard":
                // 隊列数の変更(前衛のため)
                s_numChangeVanguard();
                break;

            case "tankRunInZweig":
                // 最後のライフ
                s_tankRunInZweig();
                break;

            case "tankRunInWestForest":
                // 初めての敗北
                s_tankRunInWestForest();
                break;

            // These two cases call GameCore.FieldSpecial directly with fixed arguments instead of
            // going through a handler.
            case "appearSinon":
                // シノンが現れる
                GameCore.FieldSpecial(2, 0, 0, 0, string.Empty);
                break;

            case "rainWeakly":
                // 弱い雨
                GameCore.FieldSpecial(2, 1, 0, 0, string.Empty);
                break;

            case "loopCollision00":
                s_loopCollision00();
                break;

            case "loopCollision01":
                s_loopCollision01();
                break;

            case "setScrollflag":
                GameCore.m_field.SetScrollFlag();
                break;

            case "autoAreaMapJump":
                s_autoAreaMapJump();
                break;

            case "changeObjColor":
                s_changeObjColor();
                break;

            case "resetObjColor":
                s_resetObjColor();
                break;

            case "forcedMovement":
                s_forcedMovement();
                break;

            case "closeEntrance":
                s_closeEntrance();
                break;

            case "blackMap":
                s_blackMap();
                break;

            case "stripeScreenFadeOut":
                s_stripeScreenFadeOut();
                break;

            case "shootingStar":
                s_shootingStar();
                break;

            case "appearLastBoss":
                s_appearLastBoss();
                break;

            case "resetIncPc":
                s_resetIncPc();
                break;

            case "setMOUT":
                s_setMOUT();
                break;

            case "setFadeDelay":
                s_setFadeDelay();
                break;

            default:    // どのコマンドにも一致しない
                has_handler = false;
                break;
        }
        return has_handler;
    }

#region Fieldスクリプト【マップコントロール】
    /// <summary>
    /// マップの切り替え 新ver
    /// 遷移先にX,Y座標とDirを設定できるように
    /// FadeInWhite, FadeInColor をしたい
    /// </summary>
    private void s_mapJump(string maplabel)
    {
        // Defaults to cell 0,0, direction 0 and no fade, so the jump finishes in one call.
        s_mapJump(maplabel, 0, 0, 0, false);
    }
    /// <summary>
    /// Parses 'label,x,y,options'. Without x and y, both coordinates become ScriptLabelButtonMax.
    /// With exactly three fields the five-argument overload runs, without a fade; four fields or
    /// more go through paramDispa and the eight-argument overload. The line is parsed again on
    /// every call while the overload steps through its fade stages, giving the same values each
    /// time.
    /// </summary>
    private void s_mapJumpNew()
    {
        //mapJump m01m1f1d,120,33,3,f,w,b0x17
            string[] _param;
            string _mapLabel;
            int _x, _y;
            // 方向は上
            int _dir = 0;
            // フェードはなし
            bool _fadeEnable = false;
            // フェードカラー黒
            int _fadeColor = 0;
            // BGMは 音楽を変えない
            int _bgmNo = -1;
            // キャラを非表示にしない
            bool _charaHide = false;

            bool _hasOption = false;
            _param = currentParameter[0].Split(';');
            // Only text before ';' counts; commas then separate the fields.
            _param = _param[0].Split(',');

            _mapLabel = _param[0];
            if (_param.Length >= 3)
            {
                _x = int.Parse(_param[1]);
                _y = int.Parse(_param[2]);

                if (_param.Length >= 4)
                {
                    // Options apply left to right, so a later one overrides an earlier one: 'h'
                    // followed by 's' leaves the character shown.
                    for (int i = 3; i < _param.Length; i++)
                    {
                        paramDispa(_param[i], ref _dir, ref _fadeEnable, ref _fadeColor, ref _bgmNo, ref _charaHide);
                    }
                    _hasOption = true;
                }
                else
                {
                    _dir = 0;
                    _hasOption = false;
                }
            }
            else
            {
                // X座標も何もなければ
                _x = ScriptLabelButtonMax;
                _y = ScriptLabelButtonMax;
                _dir = 0;
            }

            m_inc_pc = true;

            if (_hasOption)
            {
                s_mapJump(_mapLabel, _x, _y, _dir, _fadeEnable, _fadeColor, _bgmNo, _charaHide);
            }
            else
            {
                s_mapJump(_mapLabel, _x, _y, _dir, _fadeEnable);
            }

    }

    //mapJump文のオプション値を、どのようなデータかを判別しながら記録する処理
    private void paramDispa(string para, ref int dir, ref bool fadeEnable, ref int fadeColor, ref int bgmNo, ref bool charaHide)
    {
        // Only the first character, lowercased, picks the option. Directions here are u=0, d=1,
        // l=2, r=3, a different mapping from the one s_mapJumpPrevious uses. Other text is parsed
        // whole as a direction number: '2' gives 2, while a word such as 'x' makes int.Parse
        // throw.
        switch (para.Substring(0, 1).ToLower())
        {
            //方向を決定
            case "u":
                dir = 0;
                break;

            case "d":
                dir = 1;
                break;

            case "l":
                dir = 2;
                break;

            case "r":
                dir = 3;
                break;

            //フェードアウトをつける
            case "f":
                fadeEnable = true;
                break;

            //フェードを白にする
            case "w":
                // Choosing white also turns the fade on, even without an 'f' option.
                fadeColor = 1;
                fadeEnable = true;
                break;

            //BGM を決定
            case "b":
                // Needs the 'bgm_' prefix, so 'bgm_12' gives 12, while 'b0x17' reads 'b0x1', fails
                // the test and changes nothing. Text that starts with 'b' but is shorter than four
                // characters makes Substring throw.
                if (para.Substring(0, 4).ToLower() == "bgm_")
                {
                    bgmNo = int.Parse(para.Substring(4, para.Length - 4));
                }
                break;

            //一時的にキャラを非表示
            case "h":
                charaHide = true;
                break;

            case "s":
                charaHide = false;
                break;

            default:    //何かわからない場合は、とりあえず方向だと思う。
                dir = int.Parse(para);
                break;
        }
    }
    /// <summary>
    /// Without a fade, it jumps and finishes in one call. With a fade, waitCounter holds the stage:
    /// -1 issues a fade-out, 1 jumps once GS.FadeIsEnd is true and issues a fade-in, and 2 finishes
    /// when that fade ends. If m_black_map is already set, stage -1 jumps at once and goes straight
    /// to stage 2.
    /// </summary>
    private void s_mapJump(string maplabel, int x, int y, int dir, bool fadeEnable = false)
    {
        if (fadeEnable)
        {
            switch (waitCounter)
            {
                case -1:
                    if (GameCore.m_field.m_black_map)
                    {
                        // フェードアウトが終了していたらフェードインに移行
                        MapJumpPure(maplabel, x, y, dir);
                        GameCore.m_field.m_black_map = false;
                        GS.FadeIn(ScriptLabelButtonMax);
                        waitCounter = 2; // フェードインの終了待ち
                        proceed = false;
                    }
                    else
                    {
                        GS.FadeOut(ScriptLabelButtonMax);
                        waitCounter = 1; // フェードアウトの終了待ち
                        proceed = false;
                    }
                    break;
                case 1: // フェードアウトの終了待ち
                    if (GS.FadeIsEnd())
                    {
                        // フェードアウトが終了していたらフェードインに移行
                        MapJumpPure(maplabel, x, y, dir);
                        // Clearing m_black_map after the jump means a later fading jump takes its
                        // fade-out path again.
                        GameCore.m_field.m_black_map = false;
                        GS.FadeIn(ScriptLabelButtonMax);
                        waitCounter = 2; // フェードインの終了待ち
                        proceed = false;
                    }
                    else
                    {
                        // まだフェードアウト中ならプログラムカウンタを進めない
                        proceed = false;
                    }
                    break;
                case 2: // フェードインの終了待ち
                    if (GS.FadeIsEnd())
                    {
                        // スクリプトを抜ける
                        waitCounter = -1;
                        proceed = true;
                    }
                    else
                    {
                        proceed = false;
                    }
                    break;
            }
        }
        else
        {
            // フェードなし
            MapJumpPure(maplabel, x, y, dir);
            GameCore.m_field.m_black_map = false;
            proceed = true;
        }
    }
    /// <summary>
    /// Uses the same stages as the five-argument form, adding fade colour, BGM and the hide flag of
    /// m_npc[0]. fadeColor 0 uses the black calls and 1 the white ones; any other value issues no
    /// fade call but still advances waitCounter. The hide flag is written after MapJumpPure, and
    /// the BGM starts only after the fade-in ends, or right after the jump when there is no fade.
    /// </summary>
    private void s_mapJump(string maplabel, int x, int y, int dir, bool fadeEnable, int fadeColor, int bgmNo, bool charaHide)
    {
            if (fadeEnable)
            {
                switch (waitCounter)
                {
                    case -1:
                        // In this path the already-black screen jumps at once and gets a
                        // fade-in call before waiting on stage 2.
                        if (GameCore.m_field.m_black_map)
                        {
                            MapJumpPure(maplabel, x, y, dir);
                            GameCore.m_field.m_black_map = false;
                            // フェードを決定
                            if (fadeColor == 0)
                            {
                                GS.FadeIn(ScriptLabelButtonMax);
                            }
                            else if (fadeColor == 1)
                            {
                                GS.FadeIn_White(ScriptLabelButtonMax);
                            }
                            // ヒロインの表示を決定する
                            GameCore.m_field.m_npc[0].m_hide = charaHide;
                            waitCounter = 2; // フェードの終了待ち
                            proceed = false;
                        }
                        else
                        {
                            // フェードを決定
                            if (fadeColor == 0)
                            {
                                GS.FadeOut(ScriptLabelButtonMax);
                            }
                            else if (fadeColor == 1)
                            {
                                GS.FadeOut_White(ScriptLabelButtonMax);
                            }
                            waitCounter = 1; // フェードアウトの終了待ち
                            proceed = false;
                        }
                        break;
                    case 1: // フェードアウトの終了待ち
                        if (GS.FadeIsEnd())
                        {
                            // フェードアウトが終了していたらフェードインに移行
                            MapJumpPure(maplabel, x, y, dir);
                            GameCore.m_field.m_black_map = false;


                            // フェードを決定
                            if (fadeColor == 0)
                            {
                                GS.FadeIn(ScriptLabelButtonMax);
                            }
                            else if (fadeColor == 1)
                            {
                                GS.FadeIn_White(ScriptLabelButtonMax);
                            }

                            // ヒロインの表示を決定する
                            GameCore.m_field.m_npc[0].m_hide = charaHide;

                            waitCounter = 2; // フェードインの終了待ち
                            proceed = false;
                        }
                        else
                        {
                            // まだフェードアウト中ならプログラムカウンタを進めない
                            proceed = false;
                        }
                        break;
                    case 2: // フェードインの終了待ち
                        if (GS.FadeIsEnd())
                        {
                            // BGMの指定があれば再生
                            if (bgmNo >= 0)
                            {
                                SoundManager.PlayBGM(bgmNo);
                            }
                            // スクリプトを抜ける
                            waitCounter = -1;
                            proceed = true;
                        }
                        else
                        {
                            proceed = false;
                        }
                        break;
                }
            }
            else
        {
            // フェードなし
            MapJumpPure(maplabel, x, y, dir);

            // ヒロインの表示を決定する
            GameCore.m_field.m_npc[0].m_hide = charaHide;

            // BGMの指定があれば再生
            if (bgmNo >= 0)
            {
                SoundManager.PlayBGM(bgmNo);
            }
            GameCore.m_field.m_black_map = false;
            proceed = true;
        }
    }



    /// <summary>
    /// Waits, call after call, until GameCore.m_areamp.IsClosed returns true. It then closes
    /// windows, issues GS.FadeOut(1), jumps to the fixed floor and cell and waits in stage 0 for
    /// the fade to end. Calling m_field.MapJump directly skips the negative floor check and
    /// ClearActor that MapJumpPure performs.
    /// </summary>
    private void s_mapJumpVanMinkaSatujinJump()
    {
        string _mapLabel = "m19m3f1b";
        int _mapId = BgMap.GetFloorIndex(_mapLabel);
        int _mapPosX = 0x10;
        int _mapPosY = 0x11;
        switch (waitCounter)
        {
            case -1:
                // 扉が閉まっているかどうか
                if (GameCore.m_areamp.IsClosed())
                {
                    // 閉まっていたとき
                    CloseAllWindow();
                    GS.FadeOut(1);
                    waitCounter = 0; // フェードの終了待ち
                    GameCore.m_field.MapJump(_mapId, _mapPosX, _mapPosY, 0, false);
                    proceed = false;
                }
                else
                {
                    proceed = false;
                }
                break;
            case 0: // 終了待ち
                if (GS.FadeIsEnd())
                {
                    waitCounter = -1;
                    proceed = true;
                }
                else
                {
                    proceed = false;
                }
                break;
        }
    }
    /// <summary>
    /// Windows are closed first in both branches. A negative floor index is logged in red to
    /// memoryMonitor and no jump takes place; otherwise m_fader_on is cleared and ClearActor runs
    /// before m_field.MapJump.
    /// </summary>
    private void MapJumpPure(string maplabel, int x, int y, int dir)
    {
        CloseAllWindow();
        int _floorID = BgMap.GetFloorIndex(maplabel);
        if (_floorID < 0)
        {
            this.memoryMonitor.Write("error Map Floor Index:" + maplabel, Color.white, Color.red);
        }
        else
        {
            GameCore.m_field.m_fader_on = false;
            ClearActor();
            GameCore.m_field.MapJump(_floorID, x, y, dir, false);
        }
    }

    /// <summary>
    /// Jumps by an entry of the current map's jump table. The parameter reads '$XX,fade': the first
    /// two characters after '$' give the jump ID, and an optional second comma field equal to
    /// 'fade' forces a fade.
    /// </summary>
    private void s_localMapJump()
    {
        string[] _param = currentParameter[0].Split(';');
        _param = _param[0].Split('$');
        string _idx16 = _param[1].Substring(0, 2);
        int jumpID = HexStringToInt(_idx16);
        _param = _param[1].Split(',');

        switch (waitCounter)
        {
            case -1:
                bool _use_fader = false;
                // A fade is also used whenever GS.FadeIsFadeOut reports false. The no-fade path
                // therefore runs only when it reports true and no 'fade' field is given.
                if (!GS.FadeIsFadeOut())
                {
                    // フェードしていないときはフェード
                    _use_fader = true;
                }
                if ((_param.Length > 1) && (_param[1].ToLower() == "fade"))
                {
                    _use_fader = true;
                }

                if (_use_fader)
                {
                    if (GameCore.m_field.m_black_map)
                    {
                        // フェードアウトが終了していたらフェードインに移行
                        CloseAllWindow();
                        waitCounter = 2; // フェードの終了待ち
                        GameCore.m_field.LocalMapJump(jumpID);
                        GameCore.m_field.m_black_map = false;
                        GS.FadeIn(ScriptLabelButtonMax);
                        proceed = false;
                    }
                    else
                    {
                        // 出入口から白でフェードかけたいよ
                        MapInfo.JumpInfo _jump_info = GameCore.m_field.m_map_info.GetJumpInfo(jumpID);
                        // When both bits of 0x30 are set in the jump entry's m_dir, the fade-out
                        // uses the white call.
                        if ((_jump_info.m_dir & 0x30) == 0x30)
                        {
                            GS.FadeOut_White(ScriptLabelButtonMax);
                        }
                        else
                        {
                            GS.FadeOut(ScriptLabelButtonMax);
                        }
                        waitCounter = 1; // フェードの終了待ち
                        proceed = false;
                    }
                }
                else
                {
                    // フェードなし
                    CloseAllWindow();
                    // The no-fade path stays in stage 10 until the field state is Field.FS_MAIN
                    // again.
                    waitCounter = 10;
                    GameCore.m_field.LocalMapJump(jumpID);
                    proceed = false;
                }
                break;
            case 1: // フェードの終了待ち
                if (GS.FadeIsEnd())
                {
                    // フェードアウトが終了していたらフェードインに移行
                    CloseAllWindow();
                    waitCounter = 2; // フェードの終了待ち
                    GameCore.m_field.LocalMapJump(jumpID);
                    // m_fade_white picks a white fade-in and is cleared once used, so it affects
                    // only this one jump.
                    if (GameCore.m_field.m_fade_white)
                    {
                        GS.FadeIn_White(ScriptLabelButtonMax);
                        GameCore.m_field.m_fade_white = false;
                    }
                    else
                    {
                        GS.FadeIn(ScriptLabelButtonMax);
                    }
                    proceed = false;
                }
                else
                {
                    proceed = false;
                }
                break;
            case 2: // 終了待ち
                if (GS.FadeIsEnd())
                {
                    waitCounter = -1;
                    proceed = true;
                }
                else
                {
                    proceed = false;
                }
                break;
            case 10: // 画面レイヤー待ち
                if (GameCore.m_field.m_state == Field.FS_MAIN)
                {
                    waitCounter = -1;
                    proceed = true;
                }
                break;
        }
    }

    /// <summary>
    /// Follows s_localMapJump but calls GlobalMapJump, and only the ',fade' field turns fading on.
    /// Without it, a set m_fader_on routes through stage 10 with a fade-in; otherwise the jump
    /// happens in a single call with m_inc_pc set.
    /// </summary>
    private void s_globalMapJump()
    {
        string[] _param = currentParameter[0].Split(';');
        _param = _param[0].Split('$');
        string _idx16 = _param[1].Substring(0, 2);
        int jumpID = HexStringToInt(_idx16);
        _param = _param[1].Split(',');
        switch (waitCounter)
        {
            case -1:
                bool _use_fader = false;
                if ((_param.Length > 1) && (_param[1].ToLower() == "fade"))
                {
                    _use_fader = true;
                }
                if (_use_fader)
                {
                    if (GameCore.m_field.m_black_map)
                    {
                        // フェードアウトが終了していたらフェードインに移行
                        CloseAllWindow();
                        waitCounter = 2; // フェードの終了待ち
                        GameCore.m_field.GlobalMapJump(jumpID);
                        GameCore.m_field.m_black_map = false;
                        GS.FadeIn(ScriptLabelButtonMax);
                        proceed = false;
                    }
                    else
                    {
                        GS.FadeOut(ScriptLabelButtonMax);
                        waitCounter = 1; // フェードの終了待ち
                        proceed = false;
                    }
                }
                else
                {
                    // フェードなし
                    CloseAllWindow();
                    // In the code shown, m_fader_on is cleared by MapJumpPure and by s_fadeOut
                    // with a length of 0.
                    if (GameCore.m_field.m_fader_on)
                    {
                        waitCounter = 10;
                        GameCore.m_field.GlobalMapJump(jumpID);
                        GS.FadeIn(ScriptLabelButtonMax);
                        proceed = false;
                    }
                    else
                    {
                        m_inc_pc = true;
                        GameCore.m_field.GlobalMapJump(jumpID);
                    }

                }
                break;
            case 1: // フェードの終了待ち
                if (GS.FadeIsEnd())
                {
                    // フェードアウトが終了していたらフェードインに移行
                    CloseAllWindow();
                    waitCounter = 2; // フェードの終了待ち
                    GameCore.m_field.GlobalMapJump(jumpID);
                    GS.FadeIn(ScriptLabelButtonMax);
                    proceed = false;
                }
                else
                {
                    proceed = false;
                }
                break;
            case 2: // 終了待ち
                if (GS.FadeIsEnd())
                {
                    waitCounter = -1;
                }
                else
                {
                    proceed = false;
                }
                break;
            case 10: // 画面レイヤー待ち
                if (GameCore.m_field.m_state == Field.FS_MAIN)
                {
                    waitCounter = -1;
                }
                break;
        }
    }
    /// <summary>
    /// Maps an optional direction word for ReturnMapJump: up 3, down 0, left 1, right 2, and 4 when
    /// the word is empty or unknown. The first call jumps and sets waitCounter to 1 only as a
    /// marker; later calls finish once GS.FadeIsEnd is true. No fade call is made here.
    /// </summary>
    private void s_mapJumpPrevious()
    {
        string[] _param = currentParameter[0].Split(';');
        int _dir = 4;
        if (_param[0] != string.Empty)
        {
            switch (_param[0].ToLower())
            {
                case "up":
                    _dir = 3;
                    break;

                case "down":
                    _dir = 0;
                    break;

                case "left":
                    _dir = 1;
                    break;

                case "right":
                    _dir = 2;
                    break;

            }
        }
        // Windows are closed on every call, including the calls that are only waiting.
        CloseAllWindow();
        if (waitCounter == -1)
        {
            waitCounter = 1;    //フラグ代わりのwaitCounter
            proceed = false;
            GameCore.m_field.ReturnMapJump(_dir);
        }        // 終了待ちが終わったらスクリプト終了
        else if (GS.FadeIsEnd())
        {
            waitCounter = -1;
        }
        else
        {
            proceed = false;
        }
    }

    /// <summary>
    /// Runs in three stages: fade out; then jump to the previous map id, cell and direction stored
    /// on the field and fade in; then finish when the fade-in ends. The stored position is read at
    /// the moment of the jump, after the fade-out.
    /// </summary>
    private void s_returnMap()
    {
        Field _field = GameCore.m_field;
        switch (waitCounter)
        {
            case -1:
                // オリジナルに存在しないフェードを入れる
                GS.FadeOut(ScriptLabelButtonMax);
                waitCounter = 1;
                proceed = false;
                break;
            case 1:
                if (GS.FadeIsEnd())
                {
                    // 前のマップに戻る
                    int _x = _field.m_prev_map_pos_x;
                    int _y = _field.m_prev_map_pos_y;
                    int _dir = _field.m_prev_map_dir;
                    CloseAllWindow();
                    waitCounter = 2;
                    _field.MapJump(_field.m_prev_map_id, _x, _y, _dir, false);
                    GS.FadeIn(ScriptLabelButtonMax);
                    proceed = false;
                }
                else
                {
                    proceed = false;
                }
                break;
            case 2:
                if (GS.FadeIsEnd())
                {
                    // スクリプト終了
                    waitCounter = -1;
                    proceed = true;
                }
                else
                {
                    proceed = false;
                }
                break;
        }
    }

    /// <summary>
    /// Reloads the hero's current map at the player's cell and facing. An empty or non-numeric
    /// parameter leaves _fade at 0, which fades in and waits in stage 0; any other number finishes
    /// in the same call without a fade call.
    /// </summary>
    private void s_mapJumpHere()
    {
        string[] _param = currentParameter[0].Split(';');
        int _fade = 0;
        if (_param[0] != string.Empty)
        {
            int.TryParse(_param[0], out _fade);
        }
        switch (waitCounter)
        {
            case -1:
                PartyWork _party = GameCore.m_partyWork;
                Character _pc = GameCore.m_field.m_player;
                int _id = _party._hero_map_id;
                int _posx = _pc.m_cell_x;
                int _posy = _pc.m_cell_y;
                int _dir = _pc.m_dir;
                m_inc_pc = true;
                GameCore.m_field.MapJump(_id, _posx, _posy, _dir, false);
                if (_fade == 0)
                {
                    GS.FadeIn(ScriptLabelButtonMax);
                    waitCounter = 0; // フェードの終了待ち
                    proceed = false;
                }
                else
                {
                    waitCounter = -1;
                    proceed = true;
                }
                break;
            case 0:
                if (GS.FadeIsEnd())
                {
                    waitCounter = -1;
                    proceed = true;
                }
                else
                {
                    waitCounter = 0;
                    proceed = false;
                }
                break;
        }
    }

    /// <summary>
    /// Only closes windows and moves on; no jump takes place here.
    /// </summary>
    private void s_mapJumpNormal() 
    {
        CloseAllWindow();
        proceed = true;
    }
#endregion


    /// <summary>
    /// 画面フェードイン
    /// </summary>
    private void s_fadeIn()
    {
        // The fade length defaults to ScriptLabelButtonMax and is otherwise read as a decimal
        // number. waitCounter serves only as a started flag: below zero issues the fade-in, and
        // later calls wait for GS.FadeIsEnd and then restore -1.
        int _count = ScriptLabelButtonMax;
        if (currentParameter[0] != string.Empty)
        {
            _count = int.Parse(currentParameter[0]);
        }
        if (waitCounter < 0)
        {
            GS.FadeIn(_count);
            waitCounter = 1;
            proceed = false;
        }
        else if (GS.FadeIsEnd())
        {
            proceed = true;
            waitCounter = -1;
        }
        else
        {
            proceed = false;
        }
    }

    /// <summary>
    /// 画面フェードアウト
    /// </summary>
    private void s_fadeOut()
    {
        // Follows s_fadeIn's flow. A length of 0 also clears GameCore.m_field.m_fader_on, which
        // s_globalMapJump reads to choose its no-fade route.
        int _count = ScriptLabelButtonMax;
        if (currentParameter[0] != string.Empty)
        {
            _count = int.Parse(currentParameter[0]);
        }
        if (waitCounter < 0)
        {
            GS.FadeOut(_count);
            if (_count == 0)
            {
                GameCore.m_field.m_fader_on = false;
            }
            waitCounter = 1;
            proceed = false;
        }
        else if (GS.FadeIsEnd())
        {
            proceed = true;
            waitCounter = -1;
        }
        else
        {
            proceed = false;
        }
    }
}
