/*
 * Plays the party-side battle animations. Most public methods are polled once per frame and return
 * true when their motion has finished. Each call advances a frame counter and writes pose codes
 * into m_shape. Stop's shared frame_cnt, _frame_counter, jump_chr_num, appear_chmv_cnt,
 * is_next_apmv and survival_no carry progress from one frame to the next, and several methods
 * reset them when they complete so the next motion starts clean. ResultAnim is a phase machine for
 * the end of a battle: escape or win jump, growth popups, item, money and learned-skill messages.
 * Entrance and formation moves start one more character each frame, which staggers the jumps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PrivaRia;

public partial class BattleEffect
{
    /// <summary>
    /// Raises the draw priority of every actor in the current command before its skill plays.
    /// Indices below 10 address m_party_ch. Indices 10 and up address enemy slot index minus 10, in
    /// both unit_enemys and m_monsters.
    /// </summary>
    private void change_priority_before_skill()
    {
        BattleLogic.BattleUnit[] unit_enemys = GameCore.m_battle._unit_enemys;
        int num = m_cmd_task[m_act_cnt]._me.Count;
        for (int i = 0; i < num; i++)
        {
            int num2 = m_cmd_task[m_act_cnt]._me[i];
            // Any actor index outside these two ranges, as PrivaRia.Math.is_in bounds them, is
            // left untouched.
            if (PrivaRia.Math.is_in(num2, 0, 4) || PrivaRia.Math.is_in(num2, 10, 14))
            {
                if (num2 < 10)
                {
                    // Party entries are checked for count and null before use. Enemy entries are
                    // indexed without such a check.
                    if (m_party_ch.Count <= num2)
                    {
                        continue;
                    }

                    if (m_party_ch[num2] == null)
                    {
                        continue;
                    }

                    m_party_ch[num2].SetPriority(2660);
                    continue;
                }

                // Example: actor 12 maps to enemy slot 2.
                int num3 = num2 - 10;
                switch (unit_enemys[num3]._player_or_enemy_id)
                {
                    // Some enemy ids get their own priority value. For id 258, party member 0 is
                    // set one step above the monster (2661 over 2660), so it draws in front of it.
                    case 281:
                        m_monsters[num3].SetPriority(2651);
                        break;
                    case 282:
                        m_monsters[num3].SetPriority(2654);
                        break;
                    case 258:
                        m_party_ch[0].SetPriority(2661);
                        m_monsters[num3].SetPriority(2660);
                        break;
                    default:
                        m_monsters[num3].SetPriority(2660);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Restores normal palettes on characters whose hidden or shadow state the current command
    /// ends. It does nothing unless _hide_release is set.
    /// </summary>
    private void hide_release()
    {
        var battleAction = m_cmd_task[m_act_cnt];
        if (battleAction._hide_release)
        {
            // For these skill cases the revealed character is the first target (_you[0]) and not
            // the actors. Skill 106 qualifies only with animation type 0. GetOnStatePalette is
            // called with false here, and with true for the actors in the other branch.
            if (battleAction._skill_id == 106 && battleAction._animationType == 0 ||
                battleAction._skill_id == 193 || battleAction._skill_id == 203)
            {
                var charaNum = battleAction._you[0];
                // Indices of 10 and above are enemies, which have no party sprite, so they are
                // skipped.
                if (10 <= charaNum) return;

                m_is_shadow_draw_flag[charaNum] = false;

                var palette = GetOnStatePalette(charaNum, false);
                m_party_ch[charaNum].m_img.SetPalette(palette);
            }
            else
            {
                for (var j = 0; j < battleAction._me.Count; ++j)
                {
                    var charaNum = battleAction._me[j];
                    if (10 <= charaNum) continue;

                    m_is_shadow_draw_flag[charaNum] = false;

                    var palette = GetOnStatePalette(charaNum, true);
                    m_party_ch[charaNum].m_img.SetPalette(palette);
                }
            }
        }
    }

    /// <summary>
    /// Clears the shadow flag on every existing party sprite. Each one's palette is reset to the
    /// base palette of its object number, without using GetOnStatePalette.
    /// </summary>
    private void hide_release_all()
    {
        for (var i = 0; i < m_party_ch.Count; ++i)
        {
            if (m_party_ch[i] == null) continue;

            m_is_shadow_draw_flag[i] = false;

            var objNo = m_party_ch[i].m_obj_no;
            var palette = Data.GetObjPalette(objNo);
            m_party_ch[i].m_img.SetPalette(palette);
        }
    }

    /// <summary>
    /// Plays a four-pose spin on one character, advancing a step per call. frame_cnt runs 1 to 10
    /// through Stop, so poses change on frames 1 to 4 and the last pose (19) holds through frame
    /// 10. The 11th call returns true.
    /// </summary>
    public bool SpinCharacter(int idx)
    {
        // Stop has already reset frame_cnt when it returns true, so the next motion starts from
        // zero either way.
        if (Stop(10))
        {
            frame_cnt = 0;
            return true;
        }

        switch (frame_cnt)
        {
            case 1:
                m_shape[idx] = 2;
                break;
            case 2:
                m_shape[idx] = 10;
                break;
            case 3:
                m_shape[idx] = 5;
                break;
            case 4:
                m_shape[idx] = 19;
                break;
        }

        return false;
    }

    /// <summary>
    /// Holds pose 8 for three calls, then returns true on the fourth call. That call sets pose 26
    /// when health state is 1, otherwise 25.
    /// </summary>
    public bool SelectedCommand(int actchar)
    {
        if (Stop(3))
        {
            if (m_characters_health[actchar] == 1)
            {
                m_shape[actchar] = 26;
            }
            else
            {
                m_shape[actchar] = 25;
            }

            return true;
        }

        m_shape[actchar] = 8;
        return false;
    }

    /// <summary>
    /// The same spin as SpinCharacter, but applied to every index in members on the same frames. A
    /// null or empty list finishes at once without touching frame_cnt.
    /// </summary>
    public bool SpinChara(List<int> members)
    {
        if (members == null || members.Count <= 0)
        {
            return true;
        }

        if (Stop(10))
        {
            frame_cnt = 0;
            return true;
        }

        for (var i = 0; i < members.Count; ++i)
        {
            var num = members[i];
            switch (frame_cnt)
            {
                case 1:
                    m_shape[num] = 2;
                    break;
                case 2:
                    m_shape[num] = 10;
                    break;
                case 3:
                    m_shape[num] = 5;
                    break;
                case 4:
                    m_shape[num] = 19;
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// Picks the resting pose after an action. Later assignments override earlier ones, so health
    /// state 1 wins outright and pose 26 ignores every flag. The defence flag overrides everything
    /// else with pose 8. The spell and defence flags are stored per character before the choice is
    /// made.
    /// </summary>
    public void ReturnShape(int act, bool isRet = false, bool isDefence = false, bool isSpell = false)
    {
        m_isDefence[act] = isDefence;
        m_isSpell[act] = isSpell;
        if (m_characters_health[act] == 1)
        {
            m_shape[act] = 26;
        }
        else
        {
            if (isRet)
            {
                m_shape[act] = 6;
            }
            else
            {
                m_shape[act] = 25;
                if (m_isSpell[act])
                {
                    m_shape[act] = 20;
                }

                // When formation corrections are active and this unit's formation halves damage,
                // the pose becomes 8 instead of 25 or 20.
                if (BattleWork.form_hosei_active &&
                    (_unit_all[act]._formation._correction._always_damage_half_flag ||
                     _unit_all[act]._formation._correction._before_act_damage_half_flag))
                {
                    m_shape[act] = 8;
                }
            }

            if (m_isDefence[act])
            {
                m_shape[act] = 8;
            }
        }
    }

    /// <summary>
    /// Frame timer shared through frame_cnt by every caller in this class. It increments first, so
    /// Stop(n) returns false for n calls and true on call n+1, resetting to 0. Two animations that
    /// call Stop in the same frame advance the same counter.
    /// </summary>
    private bool Stop(int frame)
    {
        frame_cnt++;
        if (frame_cnt > frame)
        {
            frame_cnt = 0;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs the end-of-battle sequence one step per call and returns true when it has finished.
    /// Phases that have nothing to show call ResultAnim again at once, so they cost no frame. The
    /// chain always moves forward (grow setup, item, money, skill, END), which keeps the recursion
    /// shallow. Each entry, including recursive ones, first resets the bad-status drawing of every
    /// player unit.
    /// </summary>
    public bool ResultAnim()
    {
        bool result = false;
        BattleLogic.BattleUnit[] unit_players = GameCore.m_battle._unit_players;
        for (var c = 0; c < unit_players.Length; c++)
        {
            ResetBadStatusDraw(c);
        }

        // After a loss or a hero death no result animation plays.
        if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.LOSE ||
            BattleWork.battle_state_id == BattleWork.kind_id_battle_state.HERO_DEAD)
        {
            return true;
        }

        if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.ESCAPE ||
            BattleWork.battle_state_id == BattleWork.kind_id_battle_state.END_WIN ||
            BattleWork.battle_state_id == BattleWork.kind_id_battle_state.END_LOSE)
        {
            // These outcomes clear the wait flag, so END completes without a key press.
            needs_wait_result = false;
        }

        switch (result_phase)
        {
            case ResultPhase.ESCAPE_MOVING:
            {
                if (Retreat())
                {
                    result_phase = ResultPhase.END;
                }
                break;
            }
            case ResultPhase.START_RESULT:
            {
                // survival_no receives one entry per active party slot: the slot index if the unit
                // is alive and able to escape, otherwise -1. Retreat and WinJumpCharacter use -1
                // to skip a slot. Entries are appended here and not cleared here.
                _frame_counter = 0;
                for (var j = 0; j < active_party_num; j++)
                {
                    if (!unit_players[j].is_live() || !unit_players[j].can_escape())
                    {
                        survival_no.Add(-1);
                    }
                    else
                        survival_no.Add(j);
                }

                if (BattleWork.battle_state_id == BattleWork.kind_id_battle_state.ESCAPE)
                {
                    result_phase = ResultPhase.ESCAPE_MOVING;
                }
                else
                {
                    result_phase = ResultPhase.WIN_JUMP;
                }

                break;
            }
            case ResultPhase.WIN_JUMP:
            {
                if (WinJumpCharacter())
                {
                    result_phase = ResultPhase.GROW_SETUP;
                }

                break;
            }
            case ResultPhase.GROW_SETUP:
            {
                if (BattleWork.result_data_grow.Count == 0)
                {
                    result_phase = ResultPhase.GET_ITEM_SETUP;
                    return ResultAnim();
                }

                // StatusUP animates the growing unit for several frames. Only when it returns true
                // do the popup window and the sound effect appear, and the phase then waits in
                // GROW.
                if (StatusUP(BattleWork.result_data_grow[m_act_cnt]._unit_id))
                {
                    StatusUPWindow(BattleWork.result_data_grow[m_act_cnt]._grow_id);
                    SoundManager.PlaySE(Sound.getSeName(0, 166));
                    _frame_counter = 0;
                    result_phase = ResultPhase.GROW;
                }

                break;
            }
            case ResultPhase.GROW:
            {
                // Reads _frame_counter, which this phase does not advance, and requires a key
                // press before it moves on. m_act_cnt walks result_data_grow and is reset to 0
                // once the list is done, so the skill phases start indexing from the beginning.
                if (GameCore.m_battle.is_any_key_for_redmine14096() && _frame_counter >= 16)
                {
                    VariableWindowManager.ResetMessagePlus(0);
                    VariableWindowManager.MessagePlusClear(0);
                    m_act_cnt++;
                    needs_wait_result = false;
                    if (m_act_cnt >= BattleWork.result_data_grow.Count)
                    {
                        result_phase = ResultPhase.GET_ITEM_SETUP;
                        m_act_cnt = 0;
                    }
                    else
                    {
                        result_phase = ResultPhase.GROW_SETUP;
                    }
                }

                break;
            }
            case ResultPhase.GET_ITEM_SETUP:
            {
                // A negative result_data_item means no item was gained. The item name comes from
                // text table 3 at item id + 1 and fills the I_NAME token in message 339.
                if (BattleWork.result_data_item >= 0)
                {
                    MenuListText.SetTokusyumoji("I_NAME",
                        MenuListText.GetText(3, BattleWork.result_data_item + 1));
                    var text3 = MenuListText.GetText(13, 339);
                    Strings strings2 = new Strings();
                    strings2._str = text3.Split('\n');
                    var longest_length = strings2.get_longest_length();
                    if (GameCore.m_userProfile.language == 1)
                    {
                        // For language 1 the width comes from GetLength scaled by 3/5 in integer
                        // arithmetic. For example, a GetLength result of 51 gives 153/5 = 30.
                        var windowLength = VariableWindowManager.GetLength(longest_length) * 3 / 5;
                        VariableWindowManager.SetMessagePlus3(0, 145, 5, windowLength, 3,
                            text3);
                    }
                    else
                    {
                        VariableWindowManager.SetMessagePlus(0, 145, 5, longest_length, 3,
                            text3);
                    }

                    SoundManager.PlaySE(Sound.getSeName(0, 5));
                    _frame_counter = 0;
                }
                else
                {
                    result_phase = ResultPhase.GET_MONEY_SETUP;
                    return ResultAnim();
                }

                result_phase = ResultPhase.GET_ITEM;
                break;
            }
            case ResultPhase.GET_ITEM:
            {
                // Because && short-circuits, _frame_counter only advances on frames where a key is
                // reported. The window therefore closes after 24 such frames, not 24 frames of
                // time.
                if (GameCore.m_battle.is_any_key_for_redmine14096() && ++_frame_counter >= 24)
                {
                    VariableWindowManager.ResetMessagePlus(0);
                    VariableWindowManager.MessagePlusClear(0);
                    result_phase = ResultPhase.GET_MONEY_SETUP;
                    needs_wait_result = false;
                }

                break;
            }
            case ResultPhase.GET_MONEY_SETUP:
            {
                var result_data_oramu = BattleWork.result_data_oramu;
                // The A_GAINED token is set before the zero check, so it holds the amount even
                // when nothing is shown.
                MenuListText.SetTokusyumoji("A_GAINED", result_data_oramu.ToString());
                if (result_data_oramu == 0)
                {
                    result_phase = ResultPhase.GET_GOKUI_SETUP;
                    return ResultAnim();
                }

                result_phase = ResultPhase.GET_MONEY;
                // When the money overflow flag is set, multi-line message 341 is sized by its
                // longest line with 3 rows. Otherwise message 340 is sized by its full character
                // length with 2 rows.
                if (BattleWork.oramu_over_flow_flag)
                {
                    var text4 = MenuListText.GetText(13, 341);
                    Strings strings3 = new Strings();
                    strings3._str = text4.Split('\n');
                    var longest_length2 = strings3.get_longest_length();
                    if (GameCore.m_userProfile.language == 1)
                    {
                        var windowLength2 = VariableWindowManager.GetLength(longest_length2) / 2;
                        VariableWindowManager.SetMessagePlus4(0, 145, 5, windowLength2, 3,
                            text4);
                    }
                    else
                    {
                        VariableWindowManager.SetMessagePlus2(0, 145, 5, longest_length2, 3,
                            text4);
                    }

                    SoundManager.PlaySE(Sound.getSeName(0, 5));
                    _frame_counter = 0;
                }
                else
                {
                    var text5 = MenuListText.GetText(13, 340);
                    var length = text5.Length;
                    if (GameCore.m_userProfile.language == 1)
                    {
                        var windowLength3 = VariableWindowManager.GetLength(length) / 2;
                        VariableWindowManager.SetMessagePlus4(0, 145, 5, windowLength3, 2,
                            text5);
                    }
                    else
                    {
                        VariableWindowManager.SetMessagePlus2(0, 145, 5, length, 2,
                            text5);
                    }

                    SoundManager.PlaySE(Sound.getSeName(0, 5));
                    _frame_counter = 0;
                }

                break;
            }
            case ResultPhase.GET_MONEY:
            {
                if (GameCore.m_battle.is_any_key_for_redmine14096() && ++_frame_counter >= 24)
                {
                    VariableWindowManager.ResetMessagePlus(0);
                    VariableWindowManager.MessagePlusClear(0);
                    result_phase = ResultPhase.GET_GOKUI_SETUP;
                    needs_wait_result = false;
                }

                break;
            }
            case ResultPhase.GET_GOKUI_SETUP:
            {
                // Each learned skill gets its own message. The skill name comes from text table 8
                // at id + 1. Ids below 220 use message 342 and the rest use 343. Row count is the
                // number of text lines plus one, so a two-line text gets 3 rows.
                if (BattleWork.result_data_gokui.Count != 0)
                {
                    MenuListText.SetTokusyumoji("ACTION",
                        MenuListText.GetText(8, BattleWork.result_data_gokui[m_act_cnt] + 1));
                    if (BattleWork.result_data_gokui[m_act_cnt] < 220)
                    {
                        var text6 = MenuListText.GetText(13, 342);
                        Strings strings4 = new Strings();
                        strings4._str = text6.Split('\n');
                        var longest_length3 = strings4.get_longest_length();
                        if (GameCore.m_userProfile.language == 1)
                        {
                            var windowLength4 = VariableWindowManager.GetLength(longest_length3) / 2;
                            VariableWindowManager.SetMessagePlus3(0, 145, 5, windowLength4,
                                text6.Split('\n').Length + 1, text6);
                        }
                        else
                        {
                            VariableWindowManager.SetMessagePlus(0, 145, 5, longest_length3,
                                text6.Split('\n').Length + 1, text6);
                        }

                        SoundManager.PlaySE(Sound.getSeName(0, 5));
                        _frame_counter = 0;
                    }
                    else
                    {
                        var text7 = MenuListText.GetText(13, 343);
                        Strings strings5 = new Strings();
                        strings5._str = text7.Split('\n');
                        var longest_length4 = strings5.get_longest_length();
                        if (GameCore.m_userProfile.language == 1)
                        {
                            var windowLength5 = VariableWindowManager.GetLength(longest_length4) / 2;
                            VariableWindowManager.SetMessagePlus3(0, 145, 5, windowLength5,
                                text7.Split('\n').Length + 1, text7);
                        }
                        else
                        {
                            VariableWindowManager.SetMessagePlus(0, 145, 5, longest_length4,
                                text7.Split('\n').Length + 1, text7);
                        }

                        SoundManager.PlaySE(Sound.getSeName(0, 5));
                        _frame_counter = 0;
                    }
                }
                else
                {
                    result_phase = ResultPhase.END;
                    return ResultAnim();
                }

                result_phase = ResultPhase.GET_GOKUI;
                break;
            }
            case ResultPhase.GET_GOKUI:
            {
                // Uses the same key-gated 24-step counter as GET_ITEM. m_act_cnt advances through
                // result_data_gokui and returns to 0 when the list is exhausted.
                if (GameCore.m_battle.is_any_key_for_redmine14096() && ++_frame_counter >= 24)
                {
                    VariableWindowManager.ResetMessagePlus(0);
                    VariableWindowManager.MessagePlusClear(0);
                    m_act_cnt++;
                    needs_wait_result = false;
                    if (m_act_cnt >= BattleWork.result_data_gokui.Count)
                    {
                        result_phase = ResultPhase.END;
                        m_act_cnt = 0;
                    }
                    else
                    {
                        result_phase = ResultPhase.GET_GOKUI_SETUP;
                    }
                }

                break;
            }
            case ResultPhase.END:
            {
                // If an earlier phase left the wait flag set, the sequence waits here for a key.
                // Otherwise it ends on this frame.
                if (needs_wait_result)
                {
                    if (GameCore.m_battle.is_any_key_for_redmine14096())
                    {
                        result = true;
                    }
                }
                else
                {
                    result = true;
                }

                break;
            }
            default:
                result = true;
                break;
        }

        return result;
    }

    /// <summary>
    /// Makes the party celebrate a win in two stages. First, for 6 calls (Stop(5)), it sets pose 26
    /// on a growing number of characters. Then it plays the rolling hop on the survivors until one
    /// has finished and _frame_counter has reached 22.
    /// </summary>
    private bool WinJumpCharacter()
    {
        // Rows are chosen by visible_player_number minus 2 with a commander, or minus 1 without.
        // Columns are by frame. Each entry plus one is how many characters act on that frame,
        // capped at 5, and -1 (a result of 0) means all 5. Example: 3 visible, no commander, row
        // 2: frames 1 to 4 give 1, 3, 5 (6 capped) and 5 characters.
        int[,] obj = new[,]
        {
            {
                0, 5, -1,
                -1, -1
            },
            {
                1, 5, -1,
                -1, -1
            },
            {
                0, 2, 5,
                -1, -1
            },
            {
                0, 2, 3,
                5, -1
            },
            {
                0, 2, 4,
                5, -1
            }
        };
        if (!is_roll_time)
        {
            if (Stop(5))
            {
                _frame_counter = 0;
                is_roll_time = true;
                return false;
            }

            var num = Mathf.Min(_frame_counter - 1, 3);
            jump_chr_num = Mathf.Min(
                obj[BattleWork.visible_player_number - (BattleWork.commander_flag ? 2 : 1), num] + 1, 5);
            if (jump_chr_num == 0)
            {
                jump_chr_num = 5;
            }

            for (var i = 0; i < jump_chr_num; i++)
            {
                // Characters in health state 2 keep their current pose.
                if (m_characters_health[i] != 2)
                {
                    m_shape[i] = 26;
                }
            }

            return false;
        }
        else
        {
            var num2 = Mathf.Min(_frame_counter - 1, 3);
            jump_chr_num = Mathf.Min(
                obj[BattleWork.visible_player_number - (BattleWork.commander_flag ? 2 : 1), num2] + 1, 5);
            if (jump_chr_num == 0)
            {
                jump_chr_num = 5;
            }

            for (var j = 0; j < jump_chr_num; j++)
            {
                // Slots beyond survival_no's length are skipped, so the jump count can exceed the
                // number of recorded party slots safely.
                if (j >= survival_no.Count)
                {
                    continue;
                }

                if (!RollingJumpCharacter(survival_no[j]) || _frame_counter < 22)
                {
                    continue;
                }

                // Resetting jump_chr_num and the per-character move counters leaves them clean for
                // the next animation that uses them.
                jump_chr_num = 0;
                appear_chmv_cnt = new int[6];
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Hops one character in place: start and end are the same point, with a 100-pixel arc over 16
    /// frames. Index -1 (a unit that is down or cannot escape) and index 5 count as already
    /// finished.
    /// </summary>
    private bool RollingJumpCharacter(int actchar)
    {
        if (actchar == -1 || actchar == 5)
        {
            return true;
        }

        m_party_ch[actchar].SetPriority(2660);
        var vector = new Vector2(partypos[actchar].x, partypos[actchar].y);
        var frames = 16;
        var curveHeight = 100f;
        if (Move(vector, vector, frames, curveHeight, actchar))
        {
            return true;
        }

        // Poses follow appear_chmv_cnt, which this method reads but does not change. Odd counts 1
        // to 15 cycle poses 2, 10, 5, 7 twice and end on 25.
        switch (appear_chmv_cnt[actchar])
        {
            case 1:
                m_shape[actchar] = 2;
                break;
            case 3:
                m_shape[actchar] = 10;
                break;
            case 5:
                m_shape[actchar] = 5;
                break;
            case 7:
                m_shape[actchar] = 7;
                break;
            case 9:
                m_shape[actchar] = 2;
                break;
            case 11:
                m_shape[actchar] = 10;
                break;
            case 13:
                m_shape[actchar] = 5;
                break;
            case 15:
                m_shape[actchar] = 25;
                break;
        }

        return false;
    }

    /// <summary>
    /// Flashes a four-pose cycle on the growing unit, chosen by frame_cnt modulo 4, for 11 calls.
    /// The 12th call sets pose 19 and returns true.
    /// </summary>
    public bool StatusUP(int actchar)
    {
        if (Stop(11))
        {
            m_shape[actchar] = 19;
            return true;
        }

        switch (frame_cnt % 4)
        {
            case 1:
                m_shape[actchar] = 2;
                break;
            case 2:
                m_shape[actchar] = 10;
                break;
            case 3:
                m_shape[actchar] = 5;
                break;
            case 0:
                m_shape[actchar] = 7;
                break;
        }

        return false;
    }

    /// <summary>
    /// Shows the stat-growth popup above the growing unit, with the message chosen by growth kind
    /// from texts 325 to 338. COMMANDER selects no message text.
    /// </summary>
    private void StatusUPWindow(BattleLogic.kind_id_grow_act kind)
    {
        var empty = string.Empty;
        switch (kind)
        {
            case BattleLogic.kind_id_grow_act.HP:
                empty = MenuListText.GetText(13, 325);
                break;
            case BattleLogic.kind_id_grow_act.WP:
                empty = MenuListText.GetText(13, 326);
                break;
            case BattleLogic.kind_id_grow_act.JP:
                empty = MenuListText.GetText(13, 327);
                break;
            case BattleLogic.kind_id_grow_act.SLASH:
                empty = MenuListText.GetText(13, 328);
                break;
            case BattleLogic.kind_id_grow_act.BEAT:
                empty = MenuListText.GetText(13, 329);
                break;
            case BattleLogic.kind_id_grow_act.THRUST:
                empty = MenuListText.GetText(13, 330);
                break;
            case BattleLogic.kind_id_grow_act.SHOOT:
                empty = MenuListText.GetText(13, 331);
                break;
            case BattleLogic.kind_id_grow_act.WRESTLE:
                empty = MenuListText.GetText(13, 332);
                break;
            case BattleLogic.kind_id_grow_act.SOURYU:
                empty = MenuListText.GetText(13, 333);
                break;
            case BattleLogic.kind_id_grow_act.SYUCHOH:
                empty = MenuListText.GetText(13, 334);
                break;
            case BattleLogic.kind_id_grow_act.BYAKKO:
                empty = MenuListText.GetText(13, 335);
                break;
            case BattleLogic.kind_id_grow_act.GENBU:
                empty = MenuListText.GetText(13, 336);
                break;
            case BattleLogic.kind_id_grow_act.SUN:
                empty = MenuListText.GetText(13, 337);
                break;
            case BattleLogic.kind_id_grow_act.MOON:
                empty = MenuListText.GetText(13, 338);
                break;
            case BattleLogic.kind_id_grow_act.COMMANDER:
                break;
        }

        // The window sits 190 pixels left of the unit and rises 30 pixels per text line. Example:
        // 2 lines give y = unit y + STATUS_WINDOW_OFFSET_Y - 61, with 3 rows.
        var length = empty.Split('\n').Length;
        VariableWindowManager.SetMessagePlus(0, (int)m_position[BattleWork.result_data_grow[m_act_cnt]._unit_id].x - 190,
            (int)m_position[BattleWork.result_data_grow[m_act_cnt]._unit_id].y + (STATUS_WINDOW_OFFSET_Y + (-30 * length - 1)),
            8, length + 1, empty);
    }

    /// <summary>
    /// Moves the party into formation jin_no one character at a time. jump_chr_num grows by one per
    /// call up to active_party_num - 1, so character i starts i frames after character 0. Every
    /// started character is moved each call.
    /// </summary>
    public bool ChangeJinkei(int jin_no)
    {
        for (var i = 0; i < jump_chr_num; i++)
        {
            // Completion is keyed to character active_party_num - 2, the last one moved. Stop(15)
            // is only evaluated after it arrives, so the method finishes 16 calls after that
            // arrival.
            if (JinChanCharacter(i, jin_no) && i == active_party_num - 2 && Stop(15))
            {
                jump_chr_num = 0;
                appear_chmv_cnt = new int[6];
                // Slots 0 to 4 take the poses held in slots 10 to 14.
                m_shape[0] = m_shape[10];
                m_shape[1] = m_shape[11];
                m_shape[2] = m_shape[12];
                m_shape[3] = m_shape[13];
                m_shape[4] = m_shape[14];
                return true;
            }
        }

        if (jump_chr_num < active_party_num - 1)
        {
            jump_chr_num++;
        }

        return false;
    }

    /// <summary>
    /// Works like ChangeJinkei but lets jump_chr_num reach active_party_num, one character more,
    /// while finishing on the same character. On completion every pose is reset to 6. Then each of
    /// the first active_party_num - 1 characters gets a pose from its health state: 0 gives 6, 1
    /// gives 26, 2 gives 27.
    /// </summary>
    public bool ChangeJinkei_2(int jin_no)
    {
        for (var i = 0; i < jump_chr_num; i++)
        {
            if (JinChanCharacter(i, jin_no) && i == active_party_num - 2 && Stop(15))
            {
                jump_chr_num = 0;
                appear_chmv_cnt = new int[6];

                for (var j = 0; j < m_shape.Length; j++)
                {
                    m_shape[j] = 6;
                }

                for (var k = 0; k < active_party_num - 1; k++)
                {
                    switch (m_characters_health[k])
                    {
                        case 0:
                            m_shape[k] = 6;
                            break;
                        case 1:
                            m_shape[k] = 26;
                            break;
                        case 2:
                            m_shape[k] = 27;
                            break;
                        default:
                            m_shape[k] = 6;
                            break;
                    }
                }

                return true;
            }
        }

        if (jump_chr_num < active_party_num)
        {
            jump_chr_num++;
        }

        return false;
    }

    /// <summary>
    /// Moves one character from its current party position to its slot in the formation table, on a
    /// 100-pixel arc over 20 frames. Table coordinates are 1-based. x = (pos_x - 1) * 18 + 155 and
    /// y = (pos_y - 1) * 17.2 + 35, rounded. Example: slot (3, 2) lands at (191, 52).
    /// </summary>
    private bool JinChanCharacter(int actchar, int jin_no)
    {
        var num = DataTable.formation_pos_data_table[jin_no, actchar]._pos_x - 1;
        var num2 = DataTable.formation_pos_data_table[jin_no, actchar]._pos_y - 1;
        var proV_POSITION = new PROV_POSITION(
            Mathf.RoundToInt(num * 8 * 2.25f + 155f),
            Mathf.RoundToInt(num2 * 8 * 2.15f + 35f)
        );
        var vector = new Vector2(partypos[actchar].x, partypos[actchar].y);
        Vector2 end = new Vector2(proV_POSITION.x, proV_POSITION.y);
        var frames = 20;
        var curveHeight = 100f;
        if (Move(vector, end, frames, curveHeight, actchar))
        {
            // Storing the arrival point in partypos makes later moves start from the new formation
            // slot.
            partypos[actchar] = new PROV_POSITION(proV_POSITION.x, proV_POSITION.y);
            m_shape[actchar] = 26;
            return true;
        }

        switch (appear_chmv_cnt[actchar])
        {
            case 1:
                m_shape[actchar] = 6;
                break;
            case 2:
                m_shape[actchar] = 19;
                break;
        }

        return false;
    }

    /// <summary>
    /// Runs every escaping survivor 480 pixels to the right in a straight line over
    /// ONE_RYUUSIN_ACT_FRAME frames. It returns true as soon as any survivor's move has finished
    /// and _frame_counter has reached 36, and leaves that survivor in pose 6. survival_no must
    /// already be filled, as ResultAnim's START_RESULT phase does.
    /// </summary>
    public bool Retreat()
    {
        var num = 0;
        // In tournaments slot 0 always retreats, even if it was recorded as -1.
        if (BattleWork.tournament_flag)
        {
            survival_no[0] = 0;
        }

        for (var i = 0; i < survival_no.Count; i++)
        {
            num = survival_no[i];
            if (num == -1)
            {
                continue;
            }

            var vector = new Vector2(partypos[num].x,
                partypos[num].y);
            var vector2 = vector + new Vector2(480f, 0f);
            if (Move(vector, vector2, ONE_RYUUSIN_ACT_FRAME, 0f, num))
            {
                if (_frame_counter < 36)
                {
                    continue;
                }

                jump_chr_num = 0;
                is_next_apmv = false;
                appear_chmv_cnt = new int[6];
                m_shape[num] = 6;
                return true;
            }

            // The move counter modulo 8 cycles run poses 17, 15, 16, 15 on odd steps.
            switch (appear_chmv_cnt[survival_no[i]] % 8)
            {
                case 7:
                    m_shape[survival_no[i]] = 15;
                    break;
                case 1:
                    m_shape[survival_no[i]] = 17;
                    break;
                case 3:
                    m_shape[survival_no[i]] = 15;
                    break;
                case 5:
                    m_shape[survival_no[i]] = 16;
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// Plays the Undine guest's entrance in event battle 33 and returns true at once for any other
    /// battle or after it has run. Slot 7 first jumps in through AppearCharacter, then waits 9
    /// calls (Stop(8)), then runs left. appear_chmv_cnt is sized 8 here so index 7 exists.
    /// </summary>
    public bool AppearJumpUndine()
    {
        if (BattleWork.event_battle_id != 33)
        {
            return true;
        }

        if (!is_undine)
        {
            return true;
        }

        if (!is_next_apmv)
        {
            if (AppearCharacter(7) && Stop(8))
            {
                jump_chr_num = 0;
                is_next_apmv = true;
                appear_chmv_cnt = new int[8];
                m_shape[7] = 6;
            }
        }
        else
        {
            var vector = new Vector2(partypos[7].x,
                partypos[7].y);
            // The run distance is 1.5 times the gap to x = 960, pointed left. Example: from x =
            // 800 the end point is 800 - 240 = 560.
            Vector2 end = vector +
                          new Vector2(-(960 - partypos[7].x) * 1.5f, 0f);
            if (Move(vector, end, ONE_RYUUSIN_ACT_FRAME, 0f, 7))
            {
                jump_chr_num = 0;
                is_next_apmv = false;
                appear_chmv_cnt = new int[8];
                // Clearing is_undine makes every later call return true immediately.
                is_undine = false;
                _frame_counter = 0;
                return true;
            }

            switch (appear_chmv_cnt[7] % 8)
            {
                case 7:
                    m_shape[7] = 15;
                    break;
                case 1:
                    m_shape[7] = 17;
                    break;
                case 3:
                    m_shape[7] = 15;
                    break;
                case 5:
                    m_shape[7] = 16;
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// Latches the party entrance: once player_appear reports completion, later calls return true
    /// without running it again.
    /// </summary>
    public bool AppearJumpCharacters()
    {
        if (_player_appear_flag)
        {
            return true;
        }

        _player_appear_flag = player_appear();

        // In event battle 14, unit 10 is given the sleep status drawing and effect on every call
        // until the entrance finishes.
        if (BattleWork.event_battle_id == 14)
        {
            ResetBadStatusDraw(10);
            SetBadStatusDrawFlag(10, BadStatusInfo.Suiminn, true);
            SetBadEffect(10, BadStatusInfo.Suiminn);
        }

        return _player_appear_flag;
    }

    /// <summary>
    /// True once no enemy position controller is still marked in use.
    /// </summary>
    public bool monster_appear_anim_end()
    {
        return !_enemy_pos_ctrl.Exists(it => { return it._use_flag; });
    }

    /// <summary>
    /// Times the opening event battle's poses with opening_ev_frame_cnt. It returns true
    /// immediately when there is no opening event battle, or for event battle 217. Ready poses are
    /// set at frames 3 to 5 for characters {0}, {1,2} and {3,4}. The spin runs between frames 11
    /// and 21 as PrivaRia.Math.is_in bounds them. After-spin poses are set at frame 29, and the
    /// sequence ends at frame 33.
    /// </summary>
    public bool OpeningEventBattleSpin(int eventBattleId)
    {
        if (!BattleWork.op_ev_btl_flag)
        {
            return true;
        }

        if (BattleWork.event_battle_id == 217)
        {
            return true;
        }

        var result = false;
        var begin_point_kakamae = 3;
        var end_point_kakamae = begin_point_kakamae + 8;
        var begin_point_spin = end_point_kakamae + 10;
        var end_point_spin = begin_point_spin + 8;
        var duration_spin = end_point_spin + 4;
        var battleEventFrameArray = new int[][]
        {
            new[] {0},
            new[] {1, 2},
            new[] {3, 4},
        };

        if (begin_point_kakamae <= opening_ev_frame_cnt &&
            opening_ev_frame_cnt < begin_point_kakamae + battleEventFrameArray.Length)
        {
            var _target_indexes = battleEventFrameArray[opening_ev_frame_cnt - begin_point_kakamae];
            foreach (var targetIndex in _target_indexes)
            {
                OpeningEventBattleCharaKamae(targetIndex);
            }
        }
        else if (PrivaRia.Math.is_in(opening_ev_frame_cnt, end_point_kakamae, begin_point_spin))
        {
            // The spin plays only when eventBattleId is -1. Its return value is ignored, and it
            // advances the shared frame_cnt through SpinChara.
            if (eventBattleId == -1)
            {
                OpeningEventBattleSpinDefault();
            }
        }
        else if (end_point_spin == opening_ev_frame_cnt)
        {
            // Event battles 241 and 242 end at frame 29 instead of 33.
            if (BattleWork.event_battle_id == 241 || BattleWork.event_battle_id == 242)
            {
                result = true;
            }

            OpeningEventBattleCharaKamae_AfterSpin();
        }
        else if (duration_spin == opening_ev_frame_cnt)
        {
            result = true;
        }

        opening_ev_frame_cnt++;
        if (result)
        {
            // The counter is reset only on completion, so the next opening sequence starts at
            // frame 0.
            opening_ev_frame_cnt = 0;
        }

        return result;
    }

    /// <summary>
    /// Sets the ready pose (25) on one party slot and ignores indices outside m_party_ch.
    /// </summary>
    private void OpeningEventBattleCharaKamae(int _target_index)
    {
        if (_target_index < 0 || m_party_ch.Count <= _target_index)
        {
            return;
        }

        m_shape[_target_index] = 25;
    }

    /// <summary>
    /// Spins the first decided action's actors, except in event battles 241 and 242.
    /// </summary>
    private bool OpeningEventBattleSpinDefault()
    {
        if (BattleWork.event_battle_id == 241 || BattleWork.event_battle_id == 242)
        {
            return true;
        }

        if (!SpinChara(BattleWork.decide_actions[0]._me))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Puts every party slot in the ready pose. For event battles 244, 204 and 216, the actors of
    /// the first decided action get pose 20 instead.
    /// </summary>
    private void OpeningEventBattleCharaKamae_AfterSpin()
    {
        for (var i = 0; i < m_party_ch.Count; i++)
        {
            m_shape[i] = 25;
        }

        var begin_point_render_prior_burtgang = new[] {244, 204, 216};
        if (System.Linq.Enumerable.Contains(begin_point_render_prior_burtgang, BattleWork.event_battle_id))
        {
            foreach (var me in BattleWork.decide_actions[0]._me)
            {
                m_shape[me] = 20;
            }
        }
    }

    /// <summary>
    /// Chooses the entrance. A special appearance counts as already finished. Ending event battles
    /// place slot 5 at (1920, 1080) and finish at once. Otherwise the commander or fighter entrance
    /// runs.
    /// </summary>
    private bool player_appear()
    {
        if (BattleWork.player_special_appear)
        {
            return true;
        }

        if (BattleWork.ed_ev_btl_flag)
        {
            m_position[5] = new Vector2(1920f, 1080f);
            return true;
        }

        if (is_commander)
        {
            return appear_jump_player_at_commander();
        }

        return appear_jump_player_at_fighter();
    }

    /// <summary>
    /// Commander-battle entrance in two stages switched by is_next_apmv. Stage one jumps a growing
    /// number of characters in, using the same frame table as the win jump but capped at 6. Stage
    /// two runs the last party slot across the screen while the others jump again, and returns true
    /// when slot active_party_num - 2 has finished and 9 more calls have passed.
    /// </summary>
    private bool appear_jump_player_at_commander()
    {
        if (!is_next_apmv)
        {
            var num = _frame_counter - 1;
            int[,] obj = { { 0, 5, -1, -1, -1 }, { 1, 5, -1, -1, -1 }, { 0, 2, 5, -1, -1 }, { 0, 2, 3, 5, -1 }, { 0, 2, 4, 5, -1 } };
            // Example: 5 visible players with a commander use row 3. Frames 1 to 3 start 1, 3 and
            // 4 characters. From frame 4 on, the column stays at 3 and all 6 start.
            var num2 = Mathf.Clamp(num, 0, 3);
            jump_chr_num = Mathf.Min(obj[BattleWork.visible_player_number - (BattleWork.commander_flag ? 2 : 1), num2] + 1, 6);
            if (jump_chr_num == 0)
            {
                jump_chr_num = 6;
            }

            for (var i = 0; i < jump_chr_num; i++)
            {
                if (AppearCharacter(i))
                {
                    // Stage one ends only after _frame_counter passes 25 and Stop(8) fires.
                    // Setting jump_chr_num to 0 also ends the loop.
                    if (!(_frame_counter > 25) || !Stop(8))
                    {
                        continue;
                    }

                    jump_chr_num = 0;
                    is_next_apmv = true;
                    appear_chmv_cnt = new int[6];
                    for (var j = 0; j < m_shape.Length; j++)
                    {
                        m_shape[j] = 6;
                    }
                }
            }

            // From frame 6 on the party sprites are marked visible.
            if (_frame_counter >= 6)
            {
                isVisibleChara = true;
            }
        }
        else
        {
            for (var k = 0; k < jump_chr_num; k++)
            {
                if (k == active_party_num - 1)
                {
                    // The last slot starts 160 pixels left of its position and ends three times
                    // its distance from x = 960 to the right. Example: from x = 900 it runs 740 to
                    // 1080 over 30 frames. Its finishing does not end the method.
                    var vector = new Vector2(partypos[k].x - 160,
                        partypos[k].y);
                    Vector2 end = new Vector2(partypos[k].x + ((960 - partypos[k].x) * 3),
                        partypos[k].y);
                    if (Move(vector, end, 30, 0f, k))
                    {
                        jump_chr_num = 0;
                        is_next_apmv = false;
                        appear_chmv_cnt = new int[6];
                    }
                    else
                    {
                        switch (appear_chmv_cnt[k] % 8)
                        {
                            case 7:
                                m_shape[k] = 15;
                                break;
                            case 1:
                                m_shape[k] = 17;
                                break;
                            case 3:
                                m_shape[k] = 15;
                                break;
                            case 5:
                                m_shape[k] = 16;
                                break;
                        }
                    }
                }
                else
                {
                    if (!AppearCharacter(k) || k != active_party_num - 2 || !Stop(8))
                    {
                        continue;
                    }

                    // Hides the sprite at party number minus one. Then each slot gets pose 8 if
                    // its formation halves damage, otherwise pose 6, reading _unit_all for every
                    // m_shape index.
                    m_party_ch[GameCore.m_partyWork._party_number - 1].m_hide = true;
                    jump_chr_num = 0;
                    is_next_apmv = false;
                    appear_chmv_cnt = new int[6];
                    for (var l = 0; l < m_shape.Length; l++)
                    {
                        if (_unit_all[l]._formation._correction._always_damage_half_flag ||
                            _unit_all[l]._formation._correction._before_act_damage_half_flag)
                        {
                            m_shape[l] = 8;
                        }
                        else
                        {
                            m_shape[l] = 6;
                        }
                    }

                    return true;
                }
            }

            // As in ChangeJinkei, one more character joins the motion on each call.
            if (jump_chr_num < active_party_num)
            {
                jump_chr_num++;
            }
        }

        return false;
    }
}
