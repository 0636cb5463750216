/*
 * Runs the per-frame battle effects for a set of skills, all driven by the current action
 * m_cmd_task[m_act_cnt] and its _me (actors), _you (targets) and _miss lists. Most *_init methods
 * compute start and end points, create or load sprites, reset counters and append a matching calc
 * command with the same arg to m_cmds/m_cmds_arg. The calc method then advances a counter on each
 * call, moves sprites by linear interpolation, and returns false until the animation ends, when it
 * releases the sprite and returns true. Init and calc share fields such as eff_s, eff_e,
 * eff_mv_cnt and btlEff, so an init must run before its calc. The newdetarameya, shingan and
 * flasharrow pairs instead hand the work to an effect object and poll its IsEnd. The invert, joint
 * and loop commands adjust per-unit flags or rewind frame_cnt.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class BattleEffect {
    /// <summary>
    /// Sets each target up to be pulled to the actor. Targets are set up in _you order. For targets
    /// where IsUgokanai is true, tgt_pos is their current position, so they stay put. The others
    /// record start_pos, get priority 2661 and aim at a point 10 px left of the first actor,
    /// shifted vertically by GetGamenHajiOffsetY.
    /// </summary>
    private bool cmd_renkiken_init(string arg) {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        for (int i = 0; i < battleAction._you.Count; i++) {
            int num = battleAction._you[i];
            // mul_mv_cnt is indexed by the position in _you, while the position arrays are indexed
            // by the unit number taken from _you.
            this.mul_mv_cnt[i] = 0;
            if (IsUgokanai(num)) {
                this.tgt_pos[num] = this.m_position[num];
            } else {
                float num2 = GetGamenHajiOffsetY(num);
                this.start_pos[num] = this.m_position[num];
                this.SetPriority(num, 2661);
                this.tgt_pos[num] = new Vector2(this.m_position[battleAction._me[0]].x - 10f, this.m_position[battleAction._me[0]].y + num2);
            }
        }
        // Only the first renki_count targets are advanced by cmd_renkiken, and each hit raises it
        // by one, so targets start one after another instead of all at once.
        this.renki_count = 1;
        this.renki_end_check_count = 0;
        this.is_renki_end = false;
        this.m_cmds.Add("renkikencalc");
        this.m_cmds_arg.Add(arg);
        return true;
    }

    /// <summary>
    /// Each call advances every started target through three legs. On counts 1-17 it moves toward
    /// the actor by 1/18 of the path, and count 18 snaps it there and hits. Counts 19-21 move 1/4
    /// toward (120, 270), and count 22 snaps. Counts 23-25 move 1/4 back to partypos, and count 26
    /// snaps. Because only 17 of the 18 steps are taken, the snap closes the last 1/18.
    /// </summary>
    private bool cmd_renkiken(string arg) {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        int num = 18;
        int num2 = num + 4;
        int num3 = num2 + 4;
        for (int i = 0; i < this.renki_count; i++) {
            this.mul_mv_cnt[i]++;
            int num4 = battleAction._you[i];
            if (this.mul_mv_cnt[i] < num) {
                // Fires at count 14 for every target, including ones where IsUgokanai is true,
                // because this runs before the continue below.
                if (this.mul_mv_cnt[i] == num - 4) {
                    this.m_cmds.Add("karaburi2");
                    this.m_cmds_arg.Add(num4.ToString());
                    this.m_cmds.Add("miss2_panse");
                    this.m_cmds_arg.Add("64_me_" + num4);
                    this.m_cmds.Add("miss2_panse");
                    this.m_cmds_arg.Add("65_me_" + num4);
                }
                if (IsUgokanai(num4)) {
                    // continue also skips the end-sequence block at the bottom of the loop for
                    // this target on this call.
                    continue;
                }
                float num5 = (this.tgt_pos[num4].x - this.start_pos[num4].x) / num;
                float num6 = (this.tgt_pos[num4].y - this.start_pos[num4].y) / num;
                this.m_position[num4].x = this.m_position[num4].x + num5;
                this.m_position[num4].y = this.m_position[num4].y + num6;
            } else if (this.mul_mv_cnt[i] == num) {
                this.m_cmds.Add("punch2");
                this.m_cmds_arg.Add("0");
                // The for condition is re-read each iteration, so the next target gets its first
                // count in this same call. With three targets, target 1 starts on call 18 and
                // target 2 on call 35, each lagging the previous one by 17 calls.
                if (this.renki_count < battleAction._you.Count) {
                    this.renki_count++;
                }
                if (IsUgokanai(num4)) {
                    continue;
                }
                this.m_position[num4] = this.tgt_pos[num4];
                this.start_pos[num4] = this.m_position[num4];
                // Second leg: the start is reset to the snapped position so the next interpolation
                // measures from here to the fixed point (120, 270).
                this.tgt_pos[num4] = new Vector2(120f, 270f);
            } else if (this.mul_mv_cnt[i] < num2) {
                if (IsUgokanai(num4)) {
                    continue;
                }
                float num5 = (this.tgt_pos[num4].x - this.start_pos[num4].x) / (num2 - num);
                float num6 = (this.tgt_pos[num4].y - this.start_pos[num4].y) / (num2 - num);
                this.m_position[num4].x = this.m_position[num4].x + num5;
                this.m_position[num4].y = this.m_position[num4].y + num6;
            } else if (this.mul_mv_cnt[i] == num2) {
                // Moves the shared effect 145 to frame INOCHI_KAIFUKU_FRAME_LV1 each time any
                // target reaches count 22.
                EffectData.equal_magni_sso[145].SetCurFrame(INOCHI_KAIFUKU_FRAME_LV1);
                if (IsUgokanai(num4)) {
                    continue;
                }
                this.m_position[num4] = this.tgt_pos[num4];
                this.start_pos[num4] = this.m_position[num4];
                this.tgt_pos[num4] = new Vector2(this.partypos[num4].x, this.partypos[num4].y);
            } else if (this.mul_mv_cnt[i] < num3) {
                if (IsUgokanai(num4)) {
                    continue;
                }
                float num5 = (this.tgt_pos[num4].x - this.start_pos[num4].x) / (num3 - num2);
                float num6 = (this.tgt_pos[num4].y - this.start_pos[num4].y) / (num3 - num2);
                this.m_position[num4].x = this.m_position[num4].x + num5;
                this.m_position[num4].y = this.m_position[num4].y + num6;
            } else if (this.mul_mv_cnt[i] == num3) {
                this.m_position[num4] = this.tgt_pos[num4];
                // Only the last entry in _id order of _you starts the ending. It is also the last
                // target to start, so every earlier target has already finished.
                if (battleAction._you[battleAction._you.Count - 1] == num4) {
                    EffectData.equal_magni_sso[145].SetCurFrame(INOCHI_KAIFUKU_FRAME_LV1 + 30);
                    this.renki_end_check_count = 0;
                    this.is_renki_end = true;
                }
            }
            // The countdown advances once per loop iteration while is_renki_end is set, not once
            // per call. At 24 it queues the fade commands, and when it reaches JIGEN_BG_FRAME it
            // queues youpriorityreset and end and returns true.
            if (this.is_renki_end) {
                if (this.renki_end_check_count == 24) {
                    this.m_cmds.Add("fadese");
                    this.m_cmds_arg.Add("122_100");
                    this.m_cmds.Add("fadein");
                    this.m_cmds_arg.Add("200");
                }
                if (JIGEN_BG_FRAME <= this.renki_end_check_count) {
                    this.AddCommand("youpriorityreset", string.Empty);
                    this.m_cmds.Add("end");
                    this.m_cmds_arg.Add(string.Empty);
                    return true;
                }
                this.renki_end_check_count++;
            }
        }
        return false;
    }

    /// <summary>
    /// The first '_' field of arg is a slot number; the target unit is slot + 10. If that unit is
    /// not in _you, it returns true without creating a sprite or queuing detaramecalc. Otherwise it
    /// loads a looping arrow at the actor (offset 22) and stores its endpoint at the target (offset
    /// 50) in all_eff_e[slot].
    /// </summary>
    private bool cmd_detarameya_init(string arg) {
        string[] array = arg.Split('_');
        int num = int.Parse(array[0]);
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        List<int> you = battleAction._you;
        int num2 = battleAction._me[0];
        Vector2 zero = Vector2.zero;
        BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
        if (!you.Contains(num + 10)) {
            return true;
        }
        battleEffectEvangelion.idx = num2;
        battleEffectEvangelion.offX = 0;
        battleEffectEvangelion.offY = 22;
        battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
        // eff_s is one shared field, not per slot; every slot starts from the same actor point, so
        // overwriting it per call keeps the same value.
        this.eff_s = this.GetNullPos(battleEffectEvangelion, true, 0);
        this.bee[num] = new BattleEffect.BattleEffectEvangelion();
        int index = you.IndexOf(num + 10);
        this.bee[num].idx = you[index];
        this.bee[num].offX = 0;
        this.bee[num].offY = 50;
        this.bee[num].nullPosType = BattleEffect.NullPosType.B;
        this.btlEff[num] = new SSObject();
        this.btlEff[num].Load("effect/dmg_068_arrow.ssb", true);
        this.btlEff[num].SetScale(2.25f, 2.25f);
        this.btlEff[num].SetPriority(5000);
        this.btlEff[num].SetLoop(true);
        zero = this.GetNullPos(this.bee[num], false, 0);
        this.all_eff_e[num] = zero;
        // _miss is indexed by the target's position in _you, the same index used for _you. A miss
        // plays animation 0 and sets detarameKeisuu to 2, and a hit plays 1 with detarameKeisuu 1.
        this.btlEff[num].PlayBattleEff(battleAction._miss[index] ? 0 : 1);
        this.btlEff[num].SetVisible(true);
        this.btlEff[num].SetPos(this.eff_s.x, this.eff_s.y);
        this.detarameCounter[num] = 0;
        this.detarameKeisuu[num] = (battleAction._miss[index] ? 2 : 1);
        this.m_cmds.Add("detaramecalc");
        this.m_cmds_arg.Add(arg);
        return true;
    }

    /// <summary>
    /// The step is 1/8 of the path, and the arrow flies for 8 × detarameKeisuu counts. On a hit it
    /// reaches all_eff_e at count 8. On a miss it keeps going along the same line to twice the
    /// distance at count 16, past the target.
    /// </summary>
    private bool cmd_detarameya(string arg) {
        string[] array = arg.Split('_');
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        List<int> you = battleAction._you;
        int num = int.Parse(array[0]);
        Vector2 vector = Vector2.zero;
        if (!you.Contains(num + 10)) {
            return true;
        }
        float num2 = (this.all_eff_e[num].x - this.eff_s.x) / 8f;
        float num3 = (this.all_eff_e[num].y - this.eff_s.y) / 8f;
        this.detarameCounter[num]++;
        if (this.detarameCounter[num] <= 8 * this.detarameKeisuu[num]) {
            vector.x = num2 * this.detarameCounter[num];
            vector.y = num3 * this.detarameCounter[num];
            this.btlEff[num].SetPos(this.eff_s.x + vector.x, this.eff_s.y + vector.y);
        } else {
            // After the arrow has been released the counter is already past the flight length, so
            // every later call comes here and returns true at once.
            if (this.btlEff[num] == null) {
                return true;
            }
            // Hit arrows are pinned to the endpoint until their animation ends; missed arrows stay
            // where the overshoot left them.
            if (this.detarameKeisuu[num] != 2) {
                this.btlEff[num].SetPos(this.all_eff_e[num].x, this.all_eff_e[num].y);
            }
            if (this.btlEff[num].IsEnd()) {
                this.btlEff[num].SetVisible(false);
                this.btlEff[num].Term();
                this.btlEff[num] = null;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Creates a DetarameYa for the current task and queues newdetaramecalc; the object does its
    /// own work from then on.
    /// </summary>
    private bool cmd_newdetarameya_init() {
        BattleAction task = GetTask();
        this.detarameyaEffect = new DetarameYa(task);
        AddCommand("newdetaramecalc", string.Empty);
        return true;
    }

    /// <summary>
    /// Polls the effect object each call; once IsEnd is true it drops the reference and queues end.
    /// </summary>
    private bool cmd_newdetarameya_calc() {
        if (!this.detarameyaEffect.IsEnd) {
            return false;
        }
        this.detarameyaEffect = null;
        AddCommand("end", string.Empty);
        return true;
    }

    /// <summary>
    /// Same pattern as cmd_newdetarameya_init, but with a ShinganDetarameYa and the shingancalc
    /// command.
    /// </summary>
    private bool cmd_shingandetarame_init() {
        BattleAction task = GetTask();
        this.singanDetarameyaEffect = new ShinganDetarameYa(task);
        AddCommand("shingancalc", string.Empty);
        return true;
    }

    private bool cmd_shingandetarame_calc() {
        if (!this.singanDetarameyaEffect.IsEnd) {
            return false;
        }
        this.singanDetarameyaEffect = null;
        AddCommand("end", string.Empty);
        return true;
    }

    /// <summary>
    /// Same pattern again, with FlashArrow and flasharrowcalc.
    /// </summary>
    private bool cmd_flasharrow_init() {
        BattleAction task = GetTask();
        this.flasharrowEffect = new FlashArrow(task);
        AddCommand("flasharrowcalc", string.Empty);
        return true;
    }

    private bool cmd_flasharrow_calc() {
        if (!this.flasharrowEffect.IsEnd) {
            return false;
        }
        this.flasharrowEffect = null;
        AddCommand("end", string.Empty);
        return true;
    }

    /// <summary>
    /// arg fields used here are [2] and [3] (x and y offsets added to the destination only), [5]
    /// (the m_sso_eff slot) and [6] ("me" flies from target to actor, "you" from actor to target).
    /// Unit numbers below 10 get offset (0, 22) and scale (2.25, 2.25). Others get (5,
    /// MUHYOU_ORITINAL_OFFSET) and a mirrored x scale. If [6] is neither value, eff_s and eff_e
    /// keep whatever an earlier command left.
    /// </summary>
    private bool cmd_idobreak_init(string arg) {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        int num = battleAction._me[0];
        int num2 = battleAction._you[0];
        Vector2 zero = Vector2.zero;
        Vector2 vector;
        Vector2 zero2;
        BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
        BattleEff.Support.SeparatedSupportArrow separatedSupportArrow = new BattleEff.Support.SeparatedSupportArrow();
        string[] array = arg.Split('_');
        int num3 = int.Parse(array[5]);
        float num4 = float.Parse(array[2]);
        float num5 = float.Parse(array[3]);
        CreateEffect(BattleEffect.EffectType.SSO, num3);
        if (num < 10) {
            vector = new Vector2(0f, 22f);
        } else {
            vector = new Vector2(5f, MUHYOU_ORITINAL_OFFSET);
        }
        if (num < 10) {
            zero = new Vector2(2.25f, 2.25f);
        } else {
            zero = new Vector2(-2.25f, 2.25f);
        }
        // When SeparatedSupportArrow reports a reversed action, its scale replaces the one chosen
        // from the actor's number.
        if (separatedSupportArrow.IsReverse(battleAction)) {
            zero = separatedSupportArrow.GetRevScale(battleAction);
        }
        if (num2 < 10) {
            zero2 = new Vector2(0f, 22f);
        } else {
            zero2 = new Vector2(5f, MUHYOU_ORITINAL_OFFSET);
        }
        if (array[6] == "me") {
            battleEffectEvangelion.idx = num2;
            battleEffectEvangelion.offX = (int)zero2.x;
            battleEffectEvangelion.offY = (int)zero2.y;
            battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
            Vector2 nullPos;
            if (num2 < 10) {
                nullPos = this.GetNullPos(battleEffectEvangelion, true, 0);
            } else {
                nullPos = this.GetNullPos(battleEffectEvangelion, true, 0);
            }
            this.eff_s = new Vector2(nullPos.x, nullPos.y);
            battleEffectEvangelion.idx = num;
            battleEffectEvangelion.offX = (int)(vector.x + num4);
            battleEffectEvangelion.offY = (int)(vector.y + num5);
            if (num < 10) {
                nullPos = this.GetNullPos(battleEffectEvangelion, true, 0);
            } else {
                // The destination point passes false to GetNullPos for units numbered 10 or more,
                // while the start point always passes true.
                nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
            }
            this.eff_e = new Vector2(nullPos.x, nullPos.y);
        } else if (array[6] == "you") {
            battleEffectEvangelion.idx = num;
            battleEffectEvangelion.offX = (int)vector.x;
            battleEffectEvangelion.offY = (int)vector.y;
            battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
            Vector2 nullPos;
            if (num < 10) {
                nullPos = this.GetNullPos(battleEffectEvangelion, true, 0);
            } else {
                nullPos = this.GetNullPos(battleEffectEvangelion, true, 0);
            }
            this.eff_s = new Vector2(nullPos.x, nullPos.y);
            battleEffectEvangelion.idx = num2;
            battleEffectEvangelion.offX = (int)(zero2.x + num4);
            battleEffectEvangelion.offY = (int)(zero2.y + num5);
            if (num2 < 10) {
                nullPos = this.GetNullPos(battleEffectEvangelion, true, 0);
            } else {
                nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
            }
            this.eff_e = new Vector2(nullPos.x, nullPos.y);
        }
        EffectData.m_sso_eff[num3].SetScale(zero);
        EffectData.m_sso_eff[num3].SetPos(this.eff_s.x, this.eff_s.y);
        EffectData.m_sso_eff[num3].SetVisible(true);
        EffectData.m_sso_eff[num3].PlayBattleEff(0);
        // Reset here so the delay counted by cmd_idobreak starts from zero.
        this.eff_mv_cnt = 0;
        this.m_cmds.Add("idocalc");
        this.m_cmds_arg.Add(arg);
        return true;
    }

    /// <summary>
    /// The fields are parsed again from the same arg on every call. With the offsets already built
    /// into eff_e by init, only the timing and slot fields matter here.
    /// </summary>
    private bool cmd_idobreak(string arg) {
        string[] array = arg.Split('_');
        int num = int.Parse(array[0]);
        int num2 = int.Parse(array[1]);
        // [0] is the start delay in frames and [1] the arrival frame. The step is path / (arrival
        // - delay), and the motion runs until num2. Example: with [0] = 4 and
        // [1] = 10, the effect waits 4 frames, then moves 1/6 of the path per frame and ends at
        // the destination at frame 10. If [1] equals [0], the step divides by zero.
        int num3 = num2 - num;
        float num4 = float.Parse(array[4]);
        int num5 = int.Parse(array[5]);
        float num6 = (this.eff_e.x - this.eff_s.x) / num3;
        float num7 = (this.eff_e.y - this.eff_s.y) / num3;
        Vector2 zero = EffectData.ZERO_VECTOR;
        this.eff_mv_cnt++;
        // During the delay the sprite stays where init placed it, at eff_s.
        if (this.eff_mv_cnt <= num) {
            return false;
        }
        if (this.eff_mv_cnt <= num2) {
            zero.x = num6 * (float)(this.eff_mv_cnt - num);
            zero.y = num7 * (float)(this.eff_mv_cnt - num);
            EffectData.m_sso_eff[num5].SetPos(this.eff_s.x + zero.x, this.eff_s.y + zero.y);
        } else if (EffectData.m_sso_eff[num5].IsEnd()) {
            EffectData.m_sso_eff[num5].SetVisible(false);
            EffectData.m_sso_eff[num5].Term();
            EffectData.m_sso_eff[num5] = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets up the first leg of a projectile that bounces between targets. It starts at _you[0],
    /// heads for _you[1] (so at least two targets are needed), and target_you = 1 records which
    /// target is being approached.
    /// </summary>
    private bool cmd_echo_init(string arg) {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
        Vector2 zero = EffectData.ZERO_VECTOR;
        this.target_you = 1;
        battleEffectEvangelion.idx = battleAction._you[0];
        battleEffectEvangelion.offX = 5;
        battleEffectEvangelion.offY = 50;
        battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
        this.eff_s = this.GetNullPos(battleEffectEvangelion, false, 0);
        battleEffectEvangelion.idx = battleAction._you[1];
        this.eff_e = this.GetNullPos(battleEffectEvangelion, false, 0);
        float num = this.eff_e.x - this.eff_s.x;
        float f = this.eff_e.y - this.eff_s.y;
        // The x difference is negated before Atan2, so a path going straight left gives 0° and one
        // going straight right gives 180°. For example, eff_e 100 px left and level gives Atan2(0,
        // 100) = 0.
        float num2 = Mathf.Atan2(f, -num);
        num2 = num2 * 180f / 3.14159274f;
        CreateEffect(BattleEffect.EffectType.EQUAL_MAGNI, 152);
        EffectData.equal_magni_sso[152].SetRot(num2);
        EffectData.equal_magni_sso[152].SetPos(this.eff_s.x, this.eff_s.y);
        EffectData.equal_magni_sso[152].SetVisible(true);
        EffectData.equal_magni_sso[152].PlayBattleEff(0);
        this.eff_mv_cnt = 0;
        this.demirune_eff_stop_count = 0;
        this.m_cmds.Add("echocalc");
        this.m_cmds_arg.Add(arg);
        return true;
    }

    /// <summary>
    /// Each leg moves over endFrame − 1 steps, so the sprite reaches eff_e when eff_mv_cnt is
    /// endFrame − 1. The call where it reaches endFrame ends the leg. The total number of legs is
    /// (targets − 1) × 2: out to the last target and back to the first.
    /// </summary>
    private bool cmd_echo(string arg) {
        Vector2 vector = EffectData.ZERO_VECTOR;
        Vector2 zero = EffectData.ZERO_VECTOR;
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
        int num = (this.m_cmd_task[this.m_act_cnt]._you.Count - 1) * 2;
        BattleAction task = GetTask();
        List<int> you = task._you;
        BattleEffect.SSObject sSObject = EffectData.equal_magni_sso[152];
        int endFrame = sSObject.GetEndFrame();
        int num2 = 4;
        // eff_mv_cnt is 0 only at the start of a leg, so each leg re-aims the sprite along its new
        // path and restarts its animation.
        if (this.eff_mv_cnt == 0) {
            float num3 = eff_e.x - eff_s.x;
            float num4 = eff_e.y - eff_s.y;
            float f = Mathf.Atan2(num4, -num3);
            f = ((f * 180f) / 3.14159274f);
            sSObject.SetRot(f);
            sSObject.PlayBattleEff(0);
        }
        this.eff_mv_cnt++;
        if (this.eff_mv_cnt < endFrame) {
            float num5 = (this.eff_e.x - this.eff_s.x) / (float) (endFrame - 1);
            float num6 = (this.eff_e.y - this.eff_s.y) / (float) (endFrame - 1);
            vector.x = num5 * (float) this.eff_mv_cnt;
            vector.y = num6 * (float) this.eff_mv_cnt;
            sSObject.SetPos(this.eff_s.x + vector.x, this.eff_s.y + vector.y);
            // Plays sound 113 at the first target's x on step 4 of every leg unless
            // isShleldAppeared is set.
            if (this.eff_mv_cnt == num2 && !this.isShleldAppeared) {
                PlaySePos(113, this.m_position[battleAction._you[0]].x);
            }
        } else {
            // Stepping the current frame back one on each call holds the animation in place while
            // the leg changes over.
            int curAnimFrame = sSObject.GetCurAnimFrame();
            sSObject.SetCurFrame(curAnimFrame - 1);
            if (this.demirune_eff_stop_count == 0) {
                // Maps target_you to an index in _you: counts below the target count are used
                // directly, and larger ones fold back. With 3 targets, 3 becomes 3 − (3 − 2) − 1 =
                // 1 and 4 becomes 0, so the legs run 0→1, 1→2, 2→1, 1→0. Each arrival flashes that
                // target with tgtdpal.
                int num7 = (this.target_you >= you.Count) ? (you.Count - (this.target_you - (you.Count - 1)) - 1) : this.target_you;
                this.AddCommand("tgtdpal", "whi2_3_" + num7.ToString());
            }
            this.target_you++;
            // After the last leg, eff_mv_cnt is not reset, so the next calls come back to this
            // branch. demirune_eff_stop_count holds the sprite for two more calls before it is
            // released and true is returned. The flash is skipped on those calls because the count
            // is no longer 0.
            if (this.target_you > num) {
                if (this.demirune_eff_stop_count < 2) {
                    this.demirune_eff_stop_count++;
                    return false;
                }
                this.demirune_eff_stop_count = 0;
                sSObject.SetVisible(false);
                sSObject.Term();
                sSObject = null;
                return true;
            } else {
                this.eff_mv_cnt = 0;
                // The next leg starts where this one ended.
                this.eff_s = this.eff_e;
                if (this.target_you < you.Count) {
                    int num8 = this.target_you;
                    int n = you[num8];
                    // Units below 10 are aimed at their position raised by half their height;
                    // others are aimed at their GetNullPos point of type B.
                    if (n < 10) {
                        zero.x = this.m_position[n].x;
                        zero.y = this.m_position[n].y - this.GetSize(n, BattleEffect.SizeSpecification.HALF_HEIGHT, BattleEffect.SizeOption.NONE);
                        this.eff_e = zero;
                    } else {
                        battleEffectEvangelion.idx = this.m_cmd_task[this.m_act_cnt]._you[this.target_you];
                        battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
                        this.eff_e = this.GetNullPos(battleEffectEvangelion, false, 0);
                    }
                } else {
                    int num9 = you.Count - (this.target_you - (you.Count - 1)) - 1;
                    int n2 = you[num9];
                    if (n2 < 10) {
                        zero.x = this.m_position[n2].x;
                        zero.y = this.m_position[n2].y - this.GetSize(n2, BattleEffect.SizeSpecification.HALF_HEIGHT, BattleEffect.SizeOption.NONE);
                        this.eff_e = zero;
                    } else {
                        battleEffectEvangelion.idx = this.m_cmd_task[this.m_act_cnt]._you[this.m_cmd_task[this.m_act_cnt]._you.Count - (this.target_you - (this.m_cmd_task[this.m_act_cnt]._you.Count - 1)) - 1];
                        battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
                        zero = this.GetNullPos(battleEffectEvangelion, false, 0);
                        this.eff_e = zero;
                    }
                }
                if (this.target_you > num) {
                    if (this.demirune_eff_stop_count < 2) {
                        this.demirune_eff_stop_count++;
                        return false;
                    }
                    this.demirune_eff_stop_count = 0;
                    sSObject.SetVisible(false);
                    sSObject.Term();
                    sSObject = null;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// RYUUSIN_ACT_FRAME is used as the m_sso_eff slot. The effect is placed 22 px above the first
    /// actor and plays once.
    /// </summary>
    private bool cmd_ryujinrekka_init(string arg) {
        CreateEffect(BattleEffect.EffectType.SSO, RYUUSIN_ACT_FRAME);
        EffectData.m_sso_eff[RYUUSIN_ACT_FRAME].SetVisible(true);
        EffectData.m_sso_eff[RYUUSIN_ACT_FRAME].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - 22f);
        EffectData.m_sso_eff[RYUUSIN_ACT_FRAME].m_loop = false;
        EffectData.m_sso_eff[RYUUSIN_ACT_FRAME].PlayBattleEff(0);
        this.eff_mv_cnt = 0;
        this.m_cmds.Add("ryujinrekkacalc");
        this.m_cmds_arg.Add(arg);
        return true;
    }

    /// <summary>
    /// Releases the effect and returns true as soon as its animation ends. Until then, it switches
    /// the effect's priority between 2650 and 3000 at fixed counts, roughly every 4–5 calls. The
    /// switch reads eff_mv_cnt before the increment, so case 4 applies on the fifth call.
    /// </summary>
    private bool cmd_ryujinrekka(string arg) {
        if (EffectData.m_sso_eff[RYUUSIN_ACT_FRAME].IsEnd()) {
            EffectData.m_sso_eff[RYUUSIN_ACT_FRAME].SetVisible(false);
            EffectData.m_sso_eff[RYUUSIN_ACT_FRAME].Term();
            EffectData.m_sso_eff[RYUUSIN_ACT_FRAME] = null;
            return true;
        }
        switch (this.eff_mv_cnt) {
            case 4:
            case 13:
            case 22:
            case 31:
            case 40:
            case 49:
                EffectData.m_sso_eff[RYUUSIN_ACT_FRAME].SetPriority(2650);
                break;
            case 8:
            case 17:
            case 26:
            case 35:
            case 44:
            case 54:
                EffectData.m_sso_eff[RYUUSIN_ACT_FRAME].SetPriority(3000);
                break;
        }
        // At count LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME the priority is also set to 3000, after the
        // switch.
        if (this.eff_mv_cnt == LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME) {
            EffectData.m_sso_eff[RYUUSIN_ACT_FRAME].SetPriority(3000);
        }
        this.eff_mv_cnt++;
        return false;
    }

    /// <summary>
    /// The animation number comes from GetDispDaikenAnimNo for the first spell in _use_spell, and
    /// is played once in slot 87, 22 px above the first actor.
    /// </summary>
    private bool cmd_mukei_init() {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        int num = battleAction._use_spell[0];
        int dispDaikenAnimNo = GetDispDaikenAnimNo(num);
        CreateEffect(BattleEffect.EffectType.SSO, 87);
        EffectData.m_sso_eff[87].SetScale(2.25f, 2.25f);
        EffectData.m_sso_eff[87].SetVisible(true);
        EffectData.m_sso_eff[87].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - 22f);
        EffectData.m_sso_eff[87].m_loop = false;
        EffectData.m_sso_eff[87].PlayBattleEff(dispDaikenAnimNo);
        this.eff_mv_cnt = 0;
        this.m_cmds.Add("mukeicalc");
        this.m_cmds_arg.Add(string.Empty);
        return true;
    }

    /// <summary>
    /// Re-pins slot 87 to the actor on each call so it follows any movement. From count 9 it
    /// negates the x scale on every second call (counts 9, 11, 13…), mirroring the sprite back and
    /// forth until the animation ends.
    /// </summary>
    private bool cmd_mukei() {
        EffectData.m_sso_eff[87].SetPos(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - 22f);
        if (EffectData.m_sso_eff[87].IsEnd()) {
            EffectData.m_sso_eff[87].SetVisible(false);
            EffectData.m_sso_eff[87].Term();
            EffectData.m_sso_eff[87] = null;
            return true;
        }
        if (this.eff_mv_cnt >= 9) {
            if ((this.eff_mv_cnt - 9) % 2 == 0) {
                EffectData.m_sso_eff[87].SetScale(EffectData.m_sso_eff[87].m_scl.x * -1f, 2.25f);
            }
        }
        this.eff_mv_cnt++;
        return false;
    }

    /// <summary>
    /// arg is "side_value". Value 3 stores 2 in isInvert. For the "me" side, value 3 also raises
    /// each actor numbered below 10 by its full character height. Any other value is stored as
    /// given. Any side other than "me" applies to every target.
    /// </summary>
    private bool cmd_character_invert(string arg) {
        string[] array = arg.Split('_');
        int num = int.Parse(array[1]);
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        if (num == 3) {
            if (array[0] == "me") {
                for (int i = 0; i < battleAction._me.Count; i++) {
                    this.isInvert[this.m_cmd_task[this.m_act_cnt]._me[i]] = 2;
                    if (battleAction._me[i] < 10) {
                        int characterSize = this.GetCharacterSize(battleAction._me[i], BattleEffect.SizeSpecification.HEIGHT);
                        this.m_position[battleAction._me[i]].y = this.m_position[battleAction._me[i]].y - characterSize;
                    }
                }
            } else {
                for (int j = 0; j < this.m_cmd_task[this.m_act_cnt]._you.Count; j++) {
                    this.isInvert[this.m_cmd_task[this.m_act_cnt]._you[j]] = 2;
                }
            }
        } else if (array[0] == "me") {
            for (int k = 0; k < this.m_cmd_task[this.m_act_cnt]._me.Count; k++) {
                this.isInvert[this.m_cmd_task[this.m_act_cnt]._me[k]] = num;
            }
        } else {
            for (int l = 0; l < this.m_cmd_task[this.m_act_cnt]._you.Count; l++) {
                this.isInvert[this.m_cmd_task[this.m_act_cnt]._you[l]] = num;
            }
        }
        return true;
    }

    /// <summary>
    /// Clears isInvert to 0 for every actor when arg is "me", and for every target for any other
    /// arg.
    /// </summary>
    private bool cmd_character_not_invert(string arg) {
        if (arg == "me") {
            for (int i = 0; i < this.m_cmd_task[this.m_act_cnt]._me.Count; i++) {
                this.isInvert[this.m_cmd_task[this.m_act_cnt]._me[i]] = 0;
            }
        } else {
            for (int j = 0; j < this.m_cmd_task[this.m_act_cnt]._you.Count; j++) {
                this.isInvert[this.m_cmd_task[this.m_act_cnt]._you[j]] = 0;
            }
        }
        return true;
    }

    private bool cmd_joint(string arg) {
        this.frame_cnt = -1;
        this.m_cmd_task[this.m_act_cnt]._animationNum = 61;
        return true;
    }

    /// <summary>
    /// Computes the heal stream's endpoints like cmd_idobreak_init, but with actor offset (−19, 22)
    /// and target offset (9, 12). arg fields [2] and [3] are added to the destination, and [4]
    /// chooses the direction. It also resets the node spawner: up to 10 nodes, with animation index
    /// starting at 2.
    /// </summary>
    private bool cmd_nh_init(string arg) {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        int num = battleAction._me[0];
        int num2 = battleAction._you[0];
        Vector2 zero = Vector2.zero;
        Vector2 vector = Vector2.zero;
        Vector2 nullPos = Vector2.zero;
        BattleEffect.BattleEffectEvangelion battleEffectEvangelion = new BattleEffect.BattleEffectEvangelion();
        string[] array = arg.Split('_');
        float num3 = float.Parse(array[2]);
        float num4 = float.Parse(array[3]);
        string text = array[4];
        this.conti_cnt = 0;
        if (num < 10) {
            zero = new Vector2(-19f, 22f);
        } else {
            zero = new Vector2(5f, MUHYOU_ORITINAL_OFFSET);
        }
        if (0 < battleAction._you.Count) {
            if (num2 < 10) {
                vector = new Vector2(9f, 12f);
            } else {
                vector = new Vector2(5f, MUHYOU_ORITINAL_OFFSET);
            }
        }
        if (text == "me") {
            battleEffectEvangelion.idx = num2;
            battleEffectEvangelion.offX = (int)vector.x;
            battleEffectEvangelion.offY = (int)vector.y;
            battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
            if (num2 < 10) {
                nullPos = this.GetNullPos(battleEffectEvangelion, true, 0);
            } else {
                nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
            }
            this.eff_s = nullPos;
            battleEffectEvangelion.idx = num;
            battleEffectEvangelion.offX = (int)(zero.x + num3);
            battleEffectEvangelion.offY = (int)(zero.y + num4);
            if (num < 10) {
                nullPos = this.GetNullPos(battleEffectEvangelion, true, 0);
            } else {
                nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
            }
            this.eff_e = nullPos;
        } else if (text == "you") {
            battleEffectEvangelion.idx = num;
            battleEffectEvangelion.offX = (int)zero.x;
            battleEffectEvangelion.offY = (int)zero.y;
            battleEffectEvangelion.nullPosType = BattleEffect.NullPosType.B;
            if (num < 10) {
                nullPos = this.GetNullPos(battleEffectEvangelion, true, 0);
            } else {
                nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
            }
            this.eff_s = nullPos;
            battleEffectEvangelion.idx = num2;
            battleEffectEvangelion.offX = (int)(vector.x + num3);
            battleEffectEvangelion.offY = (int)(vector.y + num4);
            if (num2 < 10) {
                nullPos = this.GetNullPos(battleEffectEvangelion, true, 0);
            } else {
                nullPos = this.GetNullPos(battleEffectEvangelion, false, 0);
            }
            this.eff_e = nullPos;
        }
        this.nhNextNodeInstanceConter = 0;
        this.nhNodeIdx = 0;
        this.nhPlayEffectIdx = 2;
        for (int i = 0; i < this.nhMvCounter.Length; i++) {
            this.nhMvCounter[i] = 0;
        }
        this.m_cmds.Add("nhcalc");
        this.m_cmds_arg.Add(arg);
        return true;
    }

    /// <summary>
    /// The step is the path divided by SCAPEGOAT_WIDTH. On every third call (counts 0, 3, 6…) a new
    /// node is created in the next btlEff slot, up to 10. The animation index cycles 2, 0, 1, 2…,
    /// so node 0 plays 2, node 1 plays 0 and node 2 plays 1.
    /// </summary>
    private bool cmd_nh(string arg) {
        Vector2 zero = EffectData.ZERO_VECTOR;
        float num = (this.eff_e.x - this.eff_s.x) / SCAPEGOAT_WIDTH;
        float num2 = (this.eff_e.y - this.eff_s.y) / SCAPEGOAT_WIDTH;
        if (this.nhNextNodeInstanceConter % 3 == 0 && this.nhNodeIdx < 10) {
            this.btlEff[this.nhNodeIdx] = new BattleEffect.SSObject();
            this.btlEff[this.nhNodeIdx].Load("effect/wpn_164_nurseheal.ssb", true);
            this.btlEff[this.nhNodeIdx].SetScale(1f, 1f);
            // Each node gets its own priority, 5000 + index, so no two nodes share one.
            int priority = 5000 + this.nhNodeIdx;
            this.btlEff[this.nhNodeIdx].SetPriority(priority);
            this.btlEff[this.nhNodeIdx].SetVisible(true);
            this.btlEff[this.nhNodeIdx].SetLoop(false);
            this.btlEff[this.nhNodeIdx].PlayBattleEff(this.nhPlayEffectIdx);
            this.nhNodeIdx++;
            this.nhPlayEffectIdx++;
            if (3 <= this.nhPlayEffectIdx) {
                this.nhPlayEffectIdx = 0;
            }
        }
        // Each node has its own move counter, so nodes trail each other three steps apart along
        // the same line. The counter has no cap: a node whose animation lasts longer than
        // SCAPEGOAT_WIDTH calls keeps moving past eff_e.
        for (int i = 0; i < this.btlEff.Length; i++) {
            if (this.btlEff[i] != null) {
                zero.x = num * (float) this.nhMvCounter[i];
                zero.y = num2 * (float) this.nhMvCounter[i];
                this.btlEff[i].SetPos(this.eff_s.x + zero.x, this.eff_s.y + zero.y);
                if (this.btlEff[i].IsEnd()) {
                    this.btlEff[i].Term();
                    this.btlEff[i] = null;
                }
                // Checks every btlEff slot, not only the nodes, and returns true once all of them
                // are null.
                if (Enumerable.All<BattleEffect.SSObject>(this.btlEff, delegate (BattleEffect.SSObject a) {
                    return a == null;
                })) {
                    return true;
                }
                this.nhMvCounter[i]++;
            }
        }
        this.nhNextNodeInstanceConter++;
        return false;
    }

    /// <summary>
    /// Rewinds frame_cnt to the frame in arg until the block has run once per target, then resets
    /// loop_count. With 3 targets, loop_count becomes 1 and 2 with a jump back each time, then 3
    /// with no jump, so the block runs three times. loop_count also picks the target in
    /// cmd_megahawk_init.
    /// </summary>
    private bool cmd_loop_you_count(string arg) {
        int num = int.Parse(arg);
        this.loop_count++;
        if (this.loop_count < this.m_cmd_task[this.m_act_cnt]._you.Count) {
            this.frame_cnt = num;
        } else {
            this.loop_count = 0;
        }
        return true;
    }

    /// <summary>
    /// arg field [5] is the m_sso_eff slot and [6] the direction. Units below 10 use offset (0,
    /// 22); others use (5, 50), and an actor numbered 10 or more also gets a mirrored sprite.
    /// Offsets raise the point by subtracting y.
    /// </summary>
    private bool cmd_megahawk_init(string arg) {
        string[] array = arg.Split('_');
        int num = int.Parse(array[5]);
        CreateEffect(BattleEffect.EffectType.SSO, num);
        int num2 = 0;
        int num3 = 0;
        if (this.m_cmd_task[this.m_act_cnt]._me[0] < 10) {
            num2 = 0;
            num3 = 22;
            EffectData.m_sso_eff[num].SetScale(2.25f, 2.25f);
        } else {
            num2 = 5;
            num3 = 50;
            EffectData.m_sso_eff[num].SetScale(-2.25f, 2.25f);
        }
        int num4 = 0;
        int num5 = 0;
        if (this.m_cmd_task[this.m_act_cnt]._you.Count > 0) {
            if (this.m_cmd_task[this.m_act_cnt]._you[0] < 10) {
                num4 = 0;
                num5 = 22;
            } else {
                num4 = 5;
                num5 = 50;
            }
        }
        if (array[6] == "me") {
            this.eff_s = new Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].x + num4, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[0]].y - num5);
            this.eff_e = new Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x + num2, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - num3);
        } else if (array[6] == "you") {
            this.eff_s = new Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].x + num2, this.m_position[this.m_cmd_task[this.m_act_cnt]._me[0]].y - num3);
            // In the "you" direction the destination is _you[loop_count], so with
            // cmd_loop_you_count each pass aims at the next target. The "me" direction always
            // starts from _you[0].
            this.eff_e = new Vector2(this.m_position[this.m_cmd_task[this.m_act_cnt]._you[this.loop_count]].x + num4, this.m_position[this.m_cmd_task[this.m_act_cnt]._you[this.loop_count]].y - num5);
        }
        EffectData.m_sso_eff[num].SetPos(this.eff_s.x, this.eff_s.y);
        EffectData.m_sso_eff[num].SetVisible(true);
        int animIdx;
        // Plays animation 0 if any entry in _miss is true, not only the current target's, and 1
        // otherwise.
        if (Enumerable.Any(this.m_cmd_task[this.m_act_cnt]._miss, delegate (bool it) {
            bool missed = true;
            return it == missed;
        })) {
            animIdx = 0;
        } else {
            animIdx = 1;
        }
        EffectData.m_sso_eff[num].PlayBattleEff(animIdx);
        this.eff_mv_cnt = 0;
        // Random.Range with int bounds excludes the upper bound, so it returns 0 or 1, and 0
        // becomes −1.
        this.dir = UnityEngine.Random.Range(0, 2);
        if (this.dir == 0) {
            this.dir = -1;
        }
        // The choice is based on _you[0], not the current loop target. The endpoint then moves
        // right by 11.111111 and down or up by 13.333333, depending on dir.
        if (this.m_cmd_task[this.m_act_cnt]._you.Count > 0 && this.m_cmd_task[this.m_act_cnt]._you[0] < 10) {
            if (this.dir == 1) {
                this.eff_e.x += 11.111111f;
                this.eff_e.y += 13.333333f;
            } else {
                this.eff_e.x += 11.111111f;
                this.eff_e.y -= 13.333333f;
            }
        }
        this.m_cmds.Add("megahawkcalc");
        this.m_cmds_arg.Add(arg);
        return true;
    }
}
