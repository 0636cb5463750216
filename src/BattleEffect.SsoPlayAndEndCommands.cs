/*
 * Implements battle-animation script commands that play and move SSObject effects, change
 * character shapes, play positioned sound effects, show damage numbers and close an action. Every
 * handler reads the current action from m_cmd_task[m_act_cnt] and parses an underscore-separated
 * argument string. Multi-frame work is split in two: an init handler sets counters and appends a
 * follow-up command name to m_cmds and its argument to m_cmds_arg, which must stay in step. The
 * follow-up handler runs again on each call, returning false while work remains and true once
 * finished. Effects sit in slot arrays where a null slot means empty, and every teardown path
 * hides, terminates and nulls a slot together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleLogic;
using BattleEff.Support;

public partial class BattleEffect
{
    /// <summary>
    /// Argument is "time_force" or "time_force_force2_multi". Any force other than "me" selects the
    /// first target (_you[0]) rather than the first actor (_me[0]). Example: "10_me_you_2" plays a
    /// swing sound from _me[0]'s x toward _you[0]'s x. Only the x coordinates reach the sound
    /// calls.
    /// </summary>
    bool cmd_panse(string arg)
    {
        // No sound plays during this event battle or while a shield is up; the command still
        // reports itself done.
        if (BattleWork.op_ev_btl_flag)
        {
            return true;
        }

        if (isShleldAppeared)
        {
            return true;
        }

        BattleAction ba = m_cmd_task[m_act_cnt];
        int attacker_prov = 0;

        string[] args = arg.Split('_');
        int time = int.Parse(args[0]);
        string force = args[1];
        Vector2 attacker_pos = Vector2.zero;

        if (2 < args.Length)
        {
            Vector2 defender_pos = Vector2.zero;
            string force2 = args[2];
            int multi = int.Parse(args[3]);

            // attacker_prov is reused: first it resolves the sound's start position, then the end
            // position.
            attacker_prov = force == "me" ? ba._me[0] : ba._you[0];
            attacker_pos = m_position[attacker_prov];

            attacker_prov = force2 == "me" ? ba._me[0] : ba._you[0];
            defender_pos = m_position[attacker_prov];

            PlaySeSwing(time, attacker_pos.x, defender_pos.x, multi);
        }
        // 通常の処理。
        else
        {
            attacker_prov = force == "me" ? ba._me[0] : ba._you[0];
            attacker_pos = m_position[attacker_prov];

            PlaySePos(time, attacker_pos.x);
        }

        return true;
    }

    bool cmd_move_before_init()
    {
        // Under either of these flags the step-forward sequence is skipped completely, and no
        // follow-up command is queued.
        if (BattleWork.byuunei_btl_at_sky_flag)
        {
            return true;
        }

        if (BattleWork.nahato_zyi_ga_battle_flag)
        {
            return true;
        }
        // The counter is reset before the follow-up is queued, so cmd_move_before_calc starts
        // again at step 1.
        moveBeforeFrame = 0;
        m_cmds.Add("movebeforecalc");
        m_cmds_arg.Add("");
        return true;
    }

    /// <summary>
    /// Each call advances one step. Step 1 queues a move, and steps 2, 3, 5 and 7 queue shape
    /// changes (7, 6, 8, 6). Steps 4 and 6 queue nothing, which holds the previous shape for one
    /// more call. The command ends at step 7.
    /// </summary>
    bool cmd_move_before_calc()
    {
        ++moveBeforeFrame;
        switch (moveBeforeFrame)
        {
            case 1:
                m_cmds.Add("mv");
                m_cmds_arg.Add("me_6_-50_0_0");
                break;
            case 2:
                m_cmds.Add("chr");
                m_cmds_arg.Add("7");
                break;
            case 3:
                m_cmds.Add("chr");
                m_cmds_arg.Add("6");
                break;
            case 5:
                m_cmds.Add("chr");
                m_cmds_arg.Add("8");
                break;
            case 7:
                m_cmds.Add("chr");
                m_cmds_arg.Add("6");
                return true;
        }
        return false;
    }



    //! effect ssoを解放
    bool cmd_effect_force_term(string arg)
    {
        string[] args = arg.Split('_');
        int id = int.Parse(args[1]);
        switch (args[0])
        {
            case "sso":
                if (id < EffectData.m_sso_eff.Length && EffectData.m_sso_eff[id] != null)
                {
                    EffectData.m_sso_eff[id].SetVisible(false);
                    EffectData.m_sso_eff[id].Term();
                    EffectData.m_sso_eff[id] = null;
                }
                break;
            case "em":
                if (id < EffectData.equal_magni_sso.Length && EffectData.equal_magni_sso[id] != null)
                {
                    EffectData.equal_magni_sso[id].SetVisible(false);
                    EffectData.equal_magni_sso[id].Term();
                    EffectData.equal_magni_sso[id] = null;
                }
                break;
            case "moneff":
                if (id < EffectData.mons_eff.Length && EffectData.mons_eff[id] != null)
                {
                    EffectData.mons_eff[id].SetVisible(false);
                    EffectData.mons_eff[id].Term();
                    EffectData.mons_eff[id] = null;
                }
                break;
            case "btleff":
                if (id < btlEff.Length && btlEff[id] != null)
                {
                    btlEff[id].SetVisible(false);
                    btlEff[id].Term();
                    btlEff[id] = null;
                }
                break;
            case "wpneff":
                if (id < wpnEff.Length && wpnEff[id] != null)
                {
                    wpnEff[id].SetVisible(false);
                    wpnEff[id].Term();
                    wpnEff[id] = null;
                }
                break;
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// Copies the argument unchanged to the follow-up and resets its counter. Without that reset, a
    /// second use would end at once.
    /// </summary>
    bool cmd_effect_force_setframe_init(string arg)
    {
        m_cmds.Add("forcesetframecalc");
        m_cmds_arg.Add(arg);
        forceSetFrameCount = 0;
        return true;
    }

    //! effect forceframeセットの処理。
    bool cmd_effect_force_setframe_calc(string arg)
    {
        string[] args = arg.Split('_');
        int id = int.Parse(args[1]);
        int frameNo = int.Parse(args[2]);
        int maxwaitCount = int.Parse(args[3]);

        // 規定カウントまで処理を続ける
        if (maxwaitCount <= forceSetFrameCount++)
        {
            return true;
        }

        switch (args[0])
        {
            case "sso":
                if (EffectData.m_sso_eff.Length <= id || EffectData.m_sso_eff[id] == null)
                {
                    return true;
                }
                EffectData.m_sso_eff[id].SetCurFrame(frameNo);
                break;
            case "em":
                if (EffectData.equal_magni_sso.Length <= id || EffectData.equal_magni_sso[id] == null)
                {
                    return true;
                }
                EffectData.equal_magni_sso[id].SetCurFrame(frameNo);
                break;
            case "moneff":
                if (EffectData.mons_eff.Length <= id || EffectData.mons_eff[id] == null)
                {
                    return true;
                }
                EffectData.mons_eff[id].SetCurFrame(frameNo);
                break;
            case "mulsso":
                if (multi_sso.Length <= id || multi_sso[id] == null)
                {
                    return true;
                }
                multi_sso[id].SetCurFrame(frameNo);
                break;
            default:
                break;
        }
        return false;
    }

    //! miss判定ならeffect forceframeセットの処理。
    bool cmd_if_miss_effect_force_setframe_init(string arg)
    {
        if (!IsMissAll())
        {
            // missしていなければ、いつもの処理で実行
            return true;
        }

        m_cmds.Add("forcesetframecalc");
        m_cmds_arg.Add(arg);
        forceSetFrameCount = 0;
        return true;
    }

	//! ダメージ値が絡んでいない攻撃の処理。
    bool cmd_spdmg_init()
    {
        int spdmg = 0; // 処理を発生させる回数

        BattleAction ba = m_cmd_task[m_act_cnt];
        if (!ba._you.Any(a => 10 <= a))
        {
            return true;
        }

        if (!BattleWork.byuunei_btl_at_sky_flag
            && !BattleWork.nahato_zyi_ga_battle_flag
            && !BattleWork.nezumi_event_flag)
        {
            return true;
        }

        if (BattleWork.byuunei_btl_at_sky_flag)
        {
            spdmg = SP_DART_ARROW_MAX;
        }

        if (BattleWork.nahato_zyi_ga_battle_flag)
        {
            spdmg = 13;
        }

        if (BattleWork.nezumi_event_flag)
        {
            spdmg = 18;
        }

        // The chosen count is passed as the follow-up's argument, and spdmg_cnt restarts from
        // zero.
        m_cmds.Add("spdmgcalc");
        m_cmds_arg.Add(spdmg.ToString());
        spdmg_cnt = 0;
        return true;

    }

    //！ダメージ値が絡んでいない攻撃の実行処理。
    bool cmd_spdmg_calc(string arg)
    {
        string[] args = arg.Split('_');

        int defender_prov = System.Int32.Parse(args[0]);
        float offset_x = -20.0f;
        float offset_y = 0.0f;

        BattleAction ba = m_cmd_task[m_act_cnt];
        int prov_index = ba._you.IndexOf(defender_prov);

        spdmg_cnt++;

        if (m_cmd_task[m_act_cnt]._avoid[prov_index] != 0)
        {
            return true;
        }

        if (m_cmd_task[m_act_cnt]._mikiri.Contains(m_cmd_task[m_act_cnt]._you[prov_index]))
        {
            return true;
        }

        if (m_cmd_task[m_act_cnt]._is_invalid[prov_index])
        {
            return true;
        }

        // Runs for eight calls and ends on the ninth. A missed target still uses up the eight
        // calls but does not move.
        if (spdmg_cnt <= 8)
        {
            if (!ba._miss[prov_index])
            {
                // Shakes the target in x with a shrinking amplitude. Odd counts add offset_x /
                // ((cnt+1)/2) and even counts subtract offset_x / (cnt/2), using integer division
                // in the divisor. With offset_x -20 the moves are -20, +20, -10, +10, -6.67,
                // +6.67, -5, +5. Each pair cancels, so the target ends where it started. offset_y
                // is 0, so y never changes.
                if (spdmg_cnt % 2 == 0)
                {
                    m_position[m_cmd_task[m_act_cnt]._you[prov_index]] = new Vector2(m_position[m_cmd_task[m_act_cnt]._you[prov_index]].x - (offset_x / (spdmg_cnt / 2)), m_position[m_cmd_task[m_act_cnt]._you[prov_index]].y - (offset_y / (spdmg_cnt / 2)));

                }
                else if (spdmg_cnt % 2 == 1)
                {
                    m_position[m_cmd_task[m_act_cnt]._you[prov_index]] = new Vector2(m_position[m_cmd_task[m_act_cnt]._you[prov_index]].x + (offset_x / ((spdmg_cnt + 1) / 2)), m_position[m_cmd_task[m_act_cnt]._you[prov_index]].y + (offset_y / ((spdmg_cnt + 1) / 2)));
                }
            }
        }
        else
        {
            return true;
        }

        return false;

    }

    //! キャラクターの姿勢を変えるコマンドの処理。
    bool cmd_dmg_shape(string arg)
    {
        BattleAction ba = m_cmd_task[m_act_cnt];

        string[] args = arg.Split('_');
        int shape_id = int.Parse(args[0]);

        if (ba._you.Count <= 0)
        {
            return true;
        }

        for (int i=0; i<ba._you.Count; ++i)
        {
            // 0ダメージ、回避、きりさき、よけた人除外
            int id = ba._you[i];
            // The -10001 value is skipped here, the same way make_damage_value shows no number for
            // it.
            if (ba._value[i] == (-10001))
            {
                continue;
            }
            if (id >= 10)
            {
                continue;
            }
            if (ba._avoid[i] != 0)
            {
                continue;
            }

            if (ba._mikiri.Contains(id))
            {
                continue;
            }

            if (IsMiss(id))
            {
                continue;
            }

            m_shape[id] = shape_id;
        }

        return true;
    }

    //! 攻撃側キャラの姿勢を変えるコマンドの処理。
    bool cmd_changeShape(string arg, ChangeShapeOption opt = ChangeShapeOption.NONE)
    {
        BattleAction ba = GetTask();
        int shapeID = int.Parse(arg);

        if (opt == ChangeShapeOption.PAWAA_HIIRU)
        {
            int idx = ba._you[0];
            switch (shapeID)
            {
                case 45:
                    shapeID = idx < 10 ? 45 : 23;
                    break;
                case 46:
                    shapeID = idx < 10 ? 46 : 24;
                    break;
                case 47:
                    shapeID = idx < 10 ? MONSTER_ID_MUKUCHA : 25;
                    break;
            }
        }

        if (m_cmd_task[m_act_cnt]._me[0] < 5)
        {
            m_shape[m_cmd_task[m_act_cnt]._me[0]] = shapeID;
        }

        return true;
    }

    //! 敵ターゲットキャラの姿勢を変えるコマンドの処理。
    bool cmd_changeShapeTarget(string arg)
    {
        BattleAction ba = m_cmd_task[m_act_cnt];
        int shapeID = int.Parse(arg);

        for (int i=0; i<ba._you.Count; ++i)
        {
            if (ba._you[i] >= 10)
            {
                continue;
            }

            m_shape[ba._you[i]] = shapeID;
        }

        return true;
    }

    /// <summary>
    /// Finishes the current action. First come two event-battle exits, then a wait while
    /// "sldcalc_th" is still queued. After that it releases effects, handles a shadow follow-up and
    /// sets the next display phase. Finally it records which actors have acted, or puts them into
    /// shape 25.
    /// </summary>
    bool cmd_end()
    {
        // ジャック
        if (BattleWork.event_battle_id == 217)
        {
            // The fade timeline is built only on the first action. On every action, this event
            // skips the normal teardown, switches the battle to its wait state and empties the
            // task list.
            if (m_act_cnt == 0)
            {

                Vector3 zero = Vector3.zero;
                _event_ctrl = new MoveManager(zero);

                MoveOperate mo = new MoveOperate(zero);
                // The timeline waits 105 frames. Fader 0 fades at frame 1 over 30 frames, fader 2
                // at frame 31 over 30 frames, and fader 2 again at frame 91 over 15 frames with a
                // different color.
                mo.set_wait(105);
                _event_ctrl.add_move_operate(mo);

                mo.set_frame_act(new FrameAction(1, delegate
                {
                    m_crimson_fader[0].FadeOutColor(0xff, 0xff, 0xff, 0xff, 30);
                }));


                mo.set_frame_act(new FrameAction(31, delegate
                {
                    m_crimson_fader[2].FadeOutColor3(0xff, 0xff, 0xff, 0xff, 30);
                }));

                mo.set_frame_act(new FrameAction(91, delegate
                {
                    m_crimson_fader[2].FadeOutColor2(0, 0, 0, 0xff, 15);
                }));
            }

            GameCore.m_battle.move_act_to_wait();
            m_cmd_task.Clear();

            return true;
        }

        // 撤退バトル
        if (BattleWork.op_ev_btl_flag && m_act_cnt >= m_cmd_task.Count - 5)
        {
            GameCore.m_battle.move_act_to_select_finalize();
            return true;
        }

        // Returning false while the shield calculation is still queued keeps this command pending.
        // Without the wait, the effects below would be released mid-shield.
        if (m_cmds.Contains("sldcalc_th"))
        {
            return false;
        }

        isShleldAppeared = false;

        // Slots 102 to 106 are terminated without an IsAlive check. ReleaseAllEffects then clears
        // every slot array, including m_sso_eff.
        for (int i=0; i<5; ++i)
        {
            if (EffectData.m_sso_eff[102 + i] != null)
            {
                EffectData.m_sso_eff[102 + i].SetVisible(false);
                EffectData.m_sso_eff[102 + i].Term();
                EffectData.m_sso_eff[102 + i] = null;
            }
        }

        ReleaseAllEffects();

        // When isSkillServantNext is set, this path clears the shadow flag and returns false. In
        // that case the command queue is not cleared. Otherwise it prepares the rise phase with
        // frame_cnt -1.
        if (m_cmd_task[m_act_cnt]._me_use_shadow)
        {
            if (isSkillServantNext)
            {
                m_cmd_task[m_act_cnt]._me_use_shadow = false;
                m_disp_phase = DISP_PHASE.SERVANT_DOWN;
                return false;
            }
            else
            {
                frame_cnt = -1;
                m_disp_phase = DISP_PHASE.SERVANT_UP;
                return true;
            }
        }
        else
        {
            // Only the non-shadow path empties the queues. The DHINO_TWINBEE special value then
            // ends the turn in TERMINAL with _renzoku_flag set.
            m_cmds.Clear();
            m_cmds_arg.Clear();

            if (m_cmd_task[m_act_cnt]._special_value == BattleAction.SkillSpValue.DHINO_TWINBEE)
            {
                m_disp_phase = DISP_PHASE.TERMINAL;
                _renzoku_flag = true;
                return true;
            }
        }

        SetDispPhase(DISP_PHASE.WATER_POLE_SET);

        BattleAction battleAction = m_cmd_task[m_act_cnt];
        // Animation type 0 uses the player skill table and type 2 uses the formation table. For
        // routines 5 or 11 (type 0) and 50 (type 2), actors are put into shape 25 instead of being
        // marked acted, and actors in defence form are left unchanged. Any other type marks all
        // actors acted, except skill 45 with animation type 1.
        if (battleAction._animationType == 0)
        {
            BattleSkillObject bso = new BattleSkillObject();
            bso.setup(DataTable.skill_player_table[battleAction._skill_id]);

            if (bso._routine != 5 && bso._routine != 11)
            {
                for (int i = 0; i < battleAction._me.Count; ++i)
                {
                    m_acted[battleAction._me[i]] = true;
                }
            }
            else
            {
                for (int i = 0; i < battleAction._me.Count; ++i)
                {
                    int me = battleAction._me[i];
                    
                    if (m_isDefenceForm[me])
                    {
                        continue;
                    }
                    m_shape[me] = 25;
                }
            }
        }
        else if (battleAction._animationType == 2)
        {
            BattleSkillObject bso = new BattleSkillObject();
            var data = DataTable.skill_formation_data_table[battleAction._skill_id];
            bso.setup(data);
            if (bso._routine != 50)
            {
                for (int i = 0; i < battleAction._me.Count; ++i)
                {
                    m_acted[battleAction._me[i]] = true;
                }
            }
            else
            {
                for (int i = 0; i < battleAction._me.Count; ++i)
                {
                    int me = battleAction._me[i];
                    if (m_cmd_task[m_act_cnt]._skill_id == JENTORU_MAX_FRAME && m_cmd_task[m_act_cnt]._animationType == 2)
                    {
                        // ジャックは体勢が崩れないので、立うつし処理は無し
                        continue;
                    }

                    if (m_isDefenceForm[me])
                    {
                        continue;
                    }
                    m_shape[me] = 25;
                }
            }
        }
        else
        {
            if (!(battleAction._skill_id == 45 && battleAction._animationType == 1))
            {
                for (int i = 0; i < battleAction._me.Count; ++i)
                {
                    m_acted[battleAction._me[i]] = true;
                }
            }

        }
        
        // Skill 48 with the critical flag replays. The flag is cleared so that the replay does not
        // loop again. _animationNum takes _counter[0], and the phase returns to MOVE_CHAR with
        // frame_cnt -1, overriding WATER_POLE_SET.
        if (battleAction._skill_id ==  48 && battleAction._critical_flag)
        {
            battleAction._critical_flag = false;

            battleAction._animationNum = battleAction._counter[0];

            frame_cnt = -1;
            SetDispPhase(DISP_PHASE.MOVE_CHAR);
        }
        
        return true;
    }

    /// <summary>
    /// Clears every effect slot array handled here: multi_sso, equal_magni_sso, m_sso_eff,
    /// mons_eff, btlEff, wpnEff and hitEff.
    /// </summary>
    public void ReleaseAllEffects() {
        // 全て解放する。
        ReleaseEffects(multi_sso);
        ReleaseEffects(EffectData.equal_magni_sso);
        ReleaseEffects(EffectData.m_sso_eff);
        ReleaseEffects(EffectData.mons_eff);
        ReleaseEffects(btlEff);
        ReleaseEffects(wpnEff);
        ReleaseEffects(hitEff);
        
    }
    /// <summary>
    /// Only a live object is hidden and terminated, but every non-null slot is nulled either way,
    /// so afterwards the array is empty.
    /// </summary>
    private void ReleaseEffects(SSObject[] _effect_array) {
        for (var i = 0; i < _effect_array.Length; ++i) {
            if (_effect_array[i] != null) {
                if (_effect_array[i].IsAlive())
                {
                    _effect_array[i].SetVisible(false);
                    _effect_array[i].Term();
                }
                _effect_array[i] = null;
            }
        }
    }

    void bad_status_eff()
    {
        CheckBadEffectDraw(m_cmd_task[m_act_cnt]);
    }

    /// <summary>
    /// The critical flag chooses between the darkening phase, whose flash starts here, and going
    /// straight to the skill result.
    /// </summary>
    void make_critical_flash()
    {
        // 暗転かけるかフラグ
        if (m_cmd_task[m_act_cnt]._critical_flag)
        {
            m_disp_phase = DISP_PHASE.CRITICAL_DISP;

            // 暗転始動
            critical_flash();
        }
        else
        {
            m_disp_phase = DISP_PHASE.SETUP_SKILL_RESULT;
        }

    }

    //! create effectコマンドの処理（SSO:コマンドアドレスなしのアニメーション、）
    private bool cmd_load_effect(string arg)
    {
        string[] args = arg.Split('_');

        int index = int.Parse(args[0]);
        string sso = args[1];

        string path = (string)m_resist_effect_path[sso];

        btlEff[index] = new SSObject();
        btlEff[index].Load(path, true);
        btlEff[index].SetPause(true);
        btlEff[index].SetVisible(false);

        return true;
    }

    /// <summary>
    /// Loops over _is_hit.Count and uses the same index into _you, _value and _is_invalid, so these
    /// lists must be the same length. Negative values are shown as their absolute value with the
    /// weak style. Enemy ids (10 or more) get no x offset, and others get 15.
    /// </summary>
    void make_damage_value()
    {
        m_cmds.Clear();
        m_cmds_arg.Clear();

        BattleAction ba = m_cmd_task[m_act_cnt];
        List<int> list_you = ba._you;
        int num = ba._is_hit.Count;
        bool bEnemy;
        int you;

        bool isUiDamage = false;

        frame_cnt = -1;
        for (int i = 0; i < num; i++)
        {
            if (ba._is_invalid[i])
            {
                continue;
            }

            you = list_you[i];
            bEnemy = you >= 10;
            DamageOffsetX = bEnemy ? 0 : 15;

            if (ba._value[i] == -10001)
            {
                isUiDamage = true;

                // frame_cnt is 28 only when no number has been shown yet, and any later shown
                // number resets it to 0. Example: only -10001 entries give 28, then 29 after the
                // final increment. A shown number gives 1. No entries at all gives 0 and leads to
                // CHANGE_BREAK_END.
                if (frame_cnt == -1)
                { frame_cnt = 28; }
                continue;
            }
            else
            {
                CreateDamageUi.DAMAGE_TYPE type =
                    ba._value[i] >= 0
                    ? CreateDamageUi.DAMAGE_TYPE.DMG_NEUTRAL
                    : CreateDamageUi.DAMAGE_TYPE.DMG_WEAK;

                CreateDamageUi.createDamage(
                    partypos[you].x + DamageOffsetX,
                    partypos[you].y  + DamageOffsetY,
                    ba._value[i] * (ba._value[i] >= 0 ? 1 : -1),
                    bEnemy,
                    type
                );
                isUiDamage = true;
                frame_cnt = 0;
            }
        }

        m_disp_phase = isUiDamage ? DISP_PHASE.SP_EFFECT_BTL_END : DISP_PHASE.CHANGE_BREAK_END;
        frame_cnt++;
    }

    /// <summary>
    /// Argument is "index_frame_pos" with two optional trailing x/y offsets. It creates and starts
    /// an effect, places it once, and queues the per-frame follow-up. If a fourth field is present,
    /// a fifth is also required.
    /// </summary>
    bool cmd_sso_play_init(string arg, bool isSeq = false)
    {
        string[] args = arg.Split('_');

        //! effect No.
        int index = int.Parse(args[0]);

        //! ssoファイルのフレーム番号
        int frame = int.Parse(args[1]);
        string pos = args[2];
        
        BattleAction ba = m_cmd_task[m_act_cnt];
        
        int atackMem = ba._me[0];
        int defMem = 0;
        
        if (null != ba._you && ba._you.Count != 0)
        {
            defMem = ba._you[0];
        }

        Vector2 v2;
        v2 = EffectData.ZERO_VECTOR;
        BattleEffectEvangelion bee = new BattleEffectEvangelion();
        SeparatedSupportArrow arrowData = new SeparatedSupportArrow();
        
        // For skills 80 and 69 under animation type 0, effect slots 3 and 4 are swapped to the
        // skill's own slot: 80 uses 4 and 69 uses 3. Every sso handler here repeats this remap, so
        // they agree on the slot.
        if (m_cmd_task[m_act_cnt]._animationType == 0)
        {
            if (m_cmd_task[m_act_cnt]._skill_id == 80 || m_cmd_task[m_act_cnt]._skill_id == 69)
            {
                if (index == 3 || index == 4)
                {
                    index = m_cmd_task[m_act_cnt]._skill_id == 80 ? 4 : 3;
                }
            }            
        }

		int attackSkillId = ba._skill_id;
        var changeWazaArg = GetDispChangeWeaponWazaType(attackSkillId);
        // A nonzero weapon-change type replaces the scripted start frame with GetPlayEffectNum().
        if (changeWazaArg != 0)
        {
            frame = GetPlayEffectNum();
        }

        CreateEffect(EffectType.SSO, index);
        EffectData.m_sso_eff[index].SetVisible(true);
        EffectData.m_sso_eff[index].m_loop = false;
        EffectData.m_sso_eff[index].PlayBattleEff(frame);

        // The "me" placement uses offsets 0/22 on both sides and then lifts y by 22. In contrast,
        // cmd_sso_play picks offsets by the actor's side and does not subtract 22.
        if (pos == "me")
        {
            bee.idx = atackMem;
            bee.offX = 0;
            bee.offY = 22;

            int cmdType = ba._animationType;
            bee.nullPosType = GetNullPosType(cmdType, EffectType.SSO, index);

            v2 =   atackMem < 10 ?
                 GetNullPos(bee, true, 0) :
                 GetNullPos(bee, false, 0);

            // jack エフェクト位置調整のみ
            if (JENTORU_MAX_FRAME == index)
            {
                v2.x += 8;
                v2.y += 24;
            }
            EffectData.m_sso_eff[index].SetPos(v2.x, v2.y - 22);
            EffectData.m_sso_eff[index].SetScale(2.25f, 2.25f);

            // Effect 8 can be flipped by the arrow helper. The flip is applied here and again in
            // the "you" branch, but not in cmd_sso_play.
            if (8 == index)
            {
                if (arrowData.IsReverse(ba))
                {
                    var scale = arrowData.GetRevScale(ba);
                    EffectData.m_sso_eff[index].SetScale(scale.x, scale.y);
                }
            }

        }
        else if (pos == "you")
        {
            bee.idx = defMem;
            bee.offX = 5;
            bee.offY = 50;

            int cmdType = ba._animationType;
            bee.nullPosType = GetNullPosType(cmdType, EffectType.SSO, index);

            v2 = defMem < 10 ?
                 GetNullPos(bee, true, 0) :
                 GetNullPos(bee, false, 0);
            // Effects on the target are mirrored by default. INVERT_HANTEN restores normal scale
            // and adds the vertical offset. If the action is PC-to-PC, it also shifts by (+11,
            // -45).
            EffectData.m_sso_eff[index].SetScale(-2.25f, 2.25f);

            if (INVERT_HANTEN == index)
            {
                v2.y += MUHYOU_ORITINAL_OFFSET;
                EffectData.m_sso_eff[index].SetScale(2.25f, 2.25f);
            }

            if (partyAttack.IsPcToPc(ba) && INVERT_HANTEN == index)
            {
                v2.x += 11;
                v2.y += -45;
            }

            EffectData.m_sso_eff[index].SetPos(v2.x, v2.y);

            if (8 == index)
            {
                if (arrowData.IsReverse(ba))
                {
                    var scale = arrowData.GetRevScale(ba);
                    EffectData.m_sso_eff[index].SetScale(scale.x, scale.y);
                }
            }
        }
        else if (pos == "ce")
        {
            // "ce" uses a fixed point. Any other pos string leaves the position unset.
            EffectData.m_sso_eff[index].SetPos(480, 270);
        }
        
        if (isSeq)
        {
            m_cmds.Add("ssoplayseqcalc");
        }
        else
        {
            m_cmds.Add("ssoplaycalc");
        }
        
        // The follow-up gets the remapped index, not args[0], plus pos and any extra offsets. Its
        // argument layout is "index_pos[_addX_addY]".
        string strArg = index.ToString() + "_" + pos;
        if (args.Length > 3)
        {
            var addArg = "_" + args[3] + "_" + args[4];
            strArg += addArg;
        }
        m_cmds_arg.Add(strArg);
        return true;
    }

    /// <summary>
    /// Runs once per frame. It repositions the effect so it follows the anchored character, with
    /// addX/addY added, and ends when the slot is empty or the animation ends.
    /// </summary>
    bool cmd_sso_play(string arg, bool isSeq = false)
    {
        BattleEffectEvangelion bee = new BattleEffectEvangelion();
        BattleAction ba = m_cmd_task[m_act_cnt];

        int attackMem = ba._me[0];
        int defMem = 0;
        
        if (null != ba._you && ba._you.Count != 0)
        {
            defMem = ba._you[0];
        }

        string[] args = arg.Split('_');
        int index = int.Parse(args[0]);
        string pos = args[1];
        Vector2 v2;
        v2 = EffectData.ZERO_VECTOR;
        int addX = 0;
        int addY = 0;
        
        if (args.Length > 2)
        {
            addX = int.Parse(args[2]);
            addY = int.Parse(args[3]);
        }
        
        if (m_cmd_task[m_act_cnt]._animationType == 0)
        {
            if (m_cmd_task[m_act_cnt]._skill_id == 80 || m_cmd_task[m_act_cnt]._skill_id == 69)
            {
                if (index == 3 || index == 4)
                {
                    index = m_cmd_task[m_act_cnt]._skill_id == 80 ? 4 : 3;
                }
            }
        }

        int offA_x = 0;
        int offA_y = 0;
        int offD_x = 0;
        int offD_y = 0;

        if (EffectData.m_sso_eff[index] == null)
        {
            return true;
        }

        // Anchor offsets depend on each character's side: ids below 10 use 0/22, and others use
        // 5/50.
        if (m_cmd_task[m_act_cnt]._me[0] < 10)
        {
            offA_x = 0;
            offA_y = 22;
        }
        else
        {
            offA_x = 5;
            offA_y = 50;
        }

        if (m_cmd_task[m_act_cnt]._you.Count > 0)
        {
            if (m_cmd_task[m_act_cnt]._you[0] < 10)
            {
                offD_x = 0;
                offD_y = 22;
            }
            else
            {
                offD_x = 5;
                offD_y = 50;
            }
        }

        if (pos == "me")
        {
            bee.idx = attackMem;
            bee.offX = offA_x;
            bee.offY = offA_y;

            int cmdType = ba._animationType;
            bee.nullPosType = GetNullPosType(cmdType, EffectType.SSO, index);

            v2 =   attackMem < 10 ?
                 GetNullPos(bee, true, 0) :
                 GetNullPos(bee, false, 0);
            v2.x += addX;
            v2.y += addY;

            if (JENTORU_MAX_FRAME != index)
            {
                EffectData.m_sso_eff[index].SetPos(v2.x, v2.y);
            }
        }
        else if (pos == "you")
        {
            bee.idx = defMem;
            bee.offX = offD_x;
            bee.offY = offD_y;

            int cmdType = ba._animationType;
            bee.nullPosType = GetNullPosType(cmdType, EffectType.SSO, index);

            // As in the "me" branch, the side here is chosen from the anchored member's id, the
            // defender's.
            v2 =   defMem < 10 ?
                 GetNullPos(bee, true, 0) :
                 GetNullPos(bee, false, 0);

            if (INVERT_HANTEN == index)
            {
                v2.y += MUHYOU_ORITINAL_OFFSET;
            }

            if (partyAttack.IsPcToPc(ba) && INVERT_HANTEN == index)
            {
                v2.x += 11;
                v2.y += -45;
            }

            v2.x += addX;
            v2.y += addY;

            EffectData.m_sso_eff[index].SetPos(v2.x, v2.y);
        }
        else if (pos == "ce")
        {
            EffectData.m_sso_eff[index].SetPos(480, 270);
        }

        if (isSeq)
        {
            // In sequence mode, the command hands off two frames before the end by queuing
            // "ssoplayseqafter" with the raw args[0]. It returns before the IsEnd check, so the
            // effect is left alive for that command.
            int frame = EffectData.m_sso_eff[index].GetCurAnimFrame();
            int end = EffectData.m_sso_eff[index].GetEndFrame();
            if (frame == end - 2)
            {
                AddCommand("ssoplayseqafter", args[0]);
                return true;
            }
        }

        // Ending releases the slot. Later commands for this index see null, and cmd_sso_play
        // returns true at once.
        if (EffectData.m_sso_eff[index].IsEnd())
        {
            EffectData.m_sso_eff[index].SetVisible(false);
            EffectData.m_sso_eff[index].Term();
            EffectData.m_sso_eff[index] = null;

            return true;
        }

        return false;

    }

    /// <summary>
    /// Only hides the effect. The slot stays filled, and the effect can still be repositioned or
    /// ended by other commands.
    /// </summary>
    bool cmd_sso_invisible(string arg)
    {
        int index = int.Parse(arg);
        if (m_cmd_task[m_act_cnt]._animationType == 0)
        {
            if (m_cmd_task[m_act_cnt]._skill_id == 80 || m_cmd_task[m_act_cnt]._skill_id == 69)
            {
                if (index == 3 || index == 4)
                {
                    index = m_cmd_task[m_act_cnt]._skill_id == 80 ? 4 : 3;
                }
            }
        }

        if (EffectData.m_sso_eff[index] != null)
        {
            EffectData.m_sso_eff[index].SetVisible(false);
        }

        return true;
    }

    /// <summary>
    /// Mirrored counterpart of cmd_sso_play_init. The effect is always created with x scale -2.25
    /// and placed with GetEffectPosition instead of GetNullPos. The "me" anchor is shifted +17/-22,
    /// and the "you" anchor +5 and down by MUHYOU_ORITINAL_OFFSET. Its follow-up argument carries
    /// only index and pos, so no extra offsets are passed on.
    /// </summary>
    bool cmd_sso_rev_init(string arg, bool isSeq = false)
    {
        BattleAction ba = m_cmd_task[m_act_cnt];

        string[] args = arg.Split('_');

        //! effect No.
        int index = int.Parse(args[0]);
        
        //! ssoファイルのフレーム番号
        int frame = int.Parse(args[1]);
        string pos = args[2];
        int attackMem = 0;
        Vector2 v2;
        v2 = new Vector2();

        if (m_cmd_task[m_act_cnt]._animationType == 0)
        {
            if (m_cmd_task[m_act_cnt]._skill_id == 80 || m_cmd_task[m_act_cnt]._skill_id == 69)
            {
                if (index == 3 || index == 4)
                {
                    index = m_cmd_task[m_act_cnt]._skill_id == 80 ? 4 : 3;
                }
            }
        }

        int attackSkillId = ba._skill_id;
        var changeWazaArg = GetDispChangeWeaponWazaType(attackSkillId);
        if (changeWazaArg != 0)
        {
            frame = GetPlayEffectNum();
        }

        CreateEffect(EffectType.SSO, index);
        EffectData.m_sso_eff[index].SetVisible(true);
        EffectData.m_sso_eff[index].SetScale(-2.25f, 2.25f);
        EffectData.m_sso_eff[index].m_loop = false;
        EffectData.m_sso_eff[index].PlayBattleEff(frame);

        if (pos == "me")
        {
            attackMem = m_cmd_task[m_act_cnt]._me[0];
            v2 = GetEffectPosition(attackMem, EffectType.NONE);

            EffectData.m_sso_eff[index].SetPos(v2.x + 17, v2.y - 22);
        }
        else if (pos == "you")
        {
            attackMem = m_cmd_task[m_act_cnt]._you[0];
            v2 = GetEffectPosition(attackMem, EffectType.SSO);

            EffectData.m_sso_eff[index].SetPos(v2.x + 5, v2.y - MUHYOU_ORITINAL_OFFSET);
        }
        else if (pos == "ce")
        {
            EffectData.m_sso_eff[index].SetPos(480, 270);
        }

        if (isSeq)
        {
            m_cmds.Add("ssorevseqcalc");
        }
        else
        {
            m_cmds.Add("ssorevcalc");
        }

        string strArg = index.ToString() + "_" + pos;
        m_cmds_arg.Add(strArg);
        return true;
    }

    /// <summary>
    /// Per-frame step for mirrored effects. When the actor's id is below 10, it reapplies the
    /// mirror and uses offsets 17/22. Otherwise it uses 5/50 and leaves the scale unchanged. Target
    /// offsets follow the same side rule as cmd_sso_play.
    /// </summary>
    bool cmd_sso_rev(string arg, bool isSeq = false)
    {
        string[] args = arg.Split('_');

        int index = int.Parse(args[0]);
        string pos = args[1];
        int attackMem = 0;
        Vector2 v2;
        v2 = new Vector2();

        if (m_cmd_task[m_act_cnt]._animationType == 0)
        {
            if (m_cmd_task[m_act_cnt]._skill_id == 80 || m_cmd_task[m_act_cnt]._skill_id == 69)
            {
                if (index == 3 || index == 4)
                {
                    index = m_cmd_task[m_act_cnt]._skill_id == 80 ? 4 : 3;
                }
            }
        }

        int offA_x = 0;
        int offA_y = 0;
        int offD_x = 0;
        int offD_y = 0;

        if (EffectData.m_sso_eff[index] == null)
        {
            return true;
        }

        if (m_cmd_task[m_act_cnt]._me[0] < 10)
        {
            offA_x = 17;
            offA_y = 22;
            EffectData.m_sso_eff[index].SetScale(-2.25f, 2.25f);
        }
        else
        {
            offA_x = 5;
            offA_y = 50;
        }

        if (m_cmd_task[m_act_cnt]._you.Count > 0)
        {
            if (m_cmd_task[m_act_cnt]._you[0] < 10)
            {
                offD_x = 0;
                offD_y = 22;
            }
            else
            {
                offD_x = 5;
                offD_y = 50;
            }
        }

        if (pos == "me")
        {
            attackMem = m_cmd_task[m_act_cnt]._me[0];
            v2 = GetEffectPosition(attackMem, EffectType.NONE);

            EffectData.m_sso_eff[index].SetPos(v2.x + offA_x, v2.y - offA_y);
        }
        else if (pos == "you")
        {
            attackMem = m_cmd_task[m_act_cnt]._you[0];
            v2 = GetEffectPosition(attackMem, EffectType.SSO);

            EffectData.m_sso_eff[index].SetPos(v2.x + offD_x, v2.y - offD_y);
        }
        else if (pos == "ce")
        {
            EffectData.m_sso_eff[index].SetPos(480, 270);
        }

        if (isSeq)
        {
            int frame = EffectData.m_sso_eff[index].GetCurAnimFrame();
            int end = EffectData.m_sso_eff[index].GetEndFrame();
            if (frame == end - 2)
            {
                AddCommand("ssoplayseqafter", args[0]);
                return true;
            }
        }

        // The scale is reset to normal before the slot is terminated and nulled.
        if (EffectData.m_sso_eff[index].IsEnd())
        {
            EffectData.m_sso_eff[index].SetScale(2.25f, 2.25f);
            EffectData.m_sso_eff[index].SetVisible(false);
            EffectData.m_sso_eff[index].Term();
            EffectData.m_sso_eff[index] = null;

            return true;
        }
        return false;

    }
}
