/*
 * Animates battle skill effects, one command at a time: stone bullets, monster rescaling, screen
 * quakes, crack and galaxy sprites, a firecracker throw, punch and arts start-up effects. Most
 * effects come as a pair of methods. The `_init` method reads the current task
 * (`m_cmd_task[m_act_cnt]`), creates and starts `SSObject` sprites in shared slot arrays such as
 * `multi_sso` or `btlEff`, and appends a follow-up command name and argument to `m_cmds` /
 * `m_cmds_arg`. The paired step method is called with that argument, returns false while the
 * effect is still running and true once it has finished. Per-effect counters (`mul_eff_cnt`,
 * `eff_mv_cnt`, `quake_cnt`, `ms6FrameCounter`, `firecrackerFrameCount`) are reset in the init
 * method and advanced once per step call, so init must run before its step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class BattleEffect
{
    #region エフェクトタスク(石弾)

    /// <summary>
    /// Starts one stone bullet per target. `arg` is "start_end" in frames. Each bullet starts at
    /// the attacker's position and aims at its target's position lowered by 13. The start point
    /// then gets a per-slot offset for the two user options, or otherwise is moved two movement
    /// steps toward the target. The original argument is queued unchanged so `cmd_stonebullet` can
    /// redo the same step calculation.
    /// </summary>
    bool cmd_stonebullet_init(string arg, BattleEffect.StoneBulletOption opt = BattleEffect.StoneBulletOption.NONE)
    {
        BattleAction task = m_cmd_task[m_act_cnt];
        List<int> _you = task._you;
        List<int> _me = task._me;
        // Only the first attacker is used as the launch point, for every bullet.
        int _me_idx = _me[0];
        string[] args = arg.Split('_');
        int StartCnt = int.Parse(args[0]);
        int EndCnt = int.Parse(args[1]);
        // Number of frames the bullet spends travelling; it is the divisor for the per-frame step
        // here and in `cmd_stonebullet`.
        int playCnt = EndCnt - StartCnt;

        UnityEngine.Vector2 me_pos = EffectData.ZERO_VECTOR;
        UnityEngine.Vector2 you_pos = EffectData.ZERO_VECTOR;

        // 味方の座標
        BattleEffectEvangelion evangelion = new BattleEffectEvangelion();
        // Provides the per-slot launch offsets for the `USER_PLAYER` and `USER_ENEMY` options,
        // based on target count and slot.
        BattleEff.Support.StoneBulletOffset offset = new BattleEff.Support.StoneBulletOffset();

        // Slot `i` of `multi_sso`, `bee`, `all_eff_s`, `all_eff_e` and `mul_eff_cnt` belongs to
        // target `i`, so these arrays need at least `_you.Count` entries.
        for (int i = 0; i < _you.Count; i++)
        {
            // Projectile生成
            multi_sso[i] = new SSObject();

            // エフェクトを呼び出す
            multi_sso[i].Load("effect/dmg_028_stonebullet.ssb", true);

            // エフェクトのＸＹサイズをプレイヤー用位置補正値で変化させる
            multi_sso[i].SetScale(1.0f, 1.0f);

            // 石弾エフェクトを発生させる座標
            // 味方エベンジェリヲン
            int offX = 0;
            int offY = 0;

            // プレイヤーの攻撃ならば
            if (_me_idx < 10)
            {
                // 立ちキャラ
                offX = 9;
                offY = 22;
                evangelion.idx = _me_idx;
                evangelion.offX = offX;
                evangelion.offY = offY;
                // Player attackers (index below 10) pass their offsets through `evangelion` and
                // use the default `GetNullPos` overload. Monsters use null position type B with
                // the `false` overload.
                me_pos = GetNullPos(evangelion);
            }
            // モンスターの攻撃ならば
            else
            {
                // 立ちキャラ
                offX = 5;
                offY = 50;
                evangelion.idx = _me_idx;
                // 座標を取得
                evangelion.nullPosType = NullPosType.B;
                me_pos = GetNullPos(evangelion, false);
            }

            // Offsets are cleared so the target branch below starts from zero rather than the
            // attacker's values.
            offX = 0;
            offY = 0;

            // 相手
            if ( 0 < _you.Count)
            {
                // プレイヤーならば
                int idx = _you[i];
                if (idx < 10)
                {
                    offX = 9;
                    offY = 22;
                }
                // モンスターならば
                else
                {
                    offX = 5;
                    offY = 50;
                }

                bee[i] = new BattleEffectEvangelion();
                bee[i].idx = idx;
                bee[i].offX = offX;
                bee[i].offY = offY;
                bee[i].nullPosType = NullPosType.B;
                // The same below-10 split chooses the `GetNullPos` overload for the target as for
                // the attacker.
                you_pos = _you[i] < 10 ? GetNullPos(bee[i]) : GetNullPos(bee[i], false);
            }

            // `all_eff_s` and `all_eff_e` keep the launch and landing points for the step method,
            // which interpolates between them.
            all_eff_s[i] = me_pos;
            all_eff_e[i] = you_pos;
            // 着弾点を調整する
            all_eff_e[i].y += 13;

            switch (opt)
            {
                case StoneBulletOption.USER_PLAYER:
                    all_eff_s[i] += offset.GetStoneBulletOffset(_you.Count, i);
                    break;

                case StoneBulletOption.USER_ENEMY:
                    all_eff_s[i] += offset.GetStoneBulletOffset(_you.Count, i, true);
                    break;

                default:
                    // Default case moves the launch point two steps along the path. Example: start
                    // x 100, end x 300, playCnt 20 gives a step of 10, so the bullet appears at x
                    // 120.
                    var movement_cnt = (all_eff_e[i].x - all_eff_s[i].x) / playCnt;
                    var _movement_cnt = (all_eff_e[i].y - all_eff_s[i].y) / playCnt;
                    all_eff_s[i].x += movement_cnt * 2;
                    all_eff_s[i].y += _movement_cnt * 2;
                    break;
            }

            // Each bullet gets priority 5000 plus its slot, so the bullets of one volley never
            // share a priority.
            multi_sso[i].SetPos(all_eff_s[i].x, all_eff_s[i].y);
            multi_sso[i].SetVisible(true);
            multi_sso[i].SetPriority(5000 + i);
            multi_sso[i].PlayBattleEff(0);
            multi_sso[i].SetLoop(false);
            // Per-target frame counter read by `cmd_stonebullet`; it must start at zero for the
            // wait phase to last exactly StartCnt frames.
            mul_eff_cnt[i] = 0;
        }

        stone_bullet_sougou_frame_count = 0;
        stone_bullet_is_dpal_started = false;

        // Queues the travel step with the same "start_end" argument.
        m_cmds.Add("stonebullettousokucalc");
        m_cmds_arg.Add(arg);

        return true;
    }

    /// <summary>
    /// Per-frame bullet movement. Each target's counter is incremented first; up to StartCnt the
    /// bullet waits, up to EndCnt it moves linearly, and afterwards it is pinned at the landing
    /// point. Example: start 4, end 14, x from 120 to 320 gives a step of 20; at counter 9 x is 120
    /// + 20·5 = 220, and at 14 it is 320. As soon as any one pinned bullet's animation has ended,
    /// every target's sprite is hidden and terminated and true is returned.
    /// </summary>
    bool cmd_stonebullet(string arg)
    {
        string[] args = arg.Split('_');
        int StartCnt = int.Parse(args[0]);
        int EndCnt = int.Parse(args[1]);
        int playCnt = EndCnt - StartCnt;
        List<int> _you = m_cmd_task[m_act_cnt]._you;

        // プロジェクタイル計算
        for (int i = 0; i < _you.Count; i++)
        {
            // The step is recomputed each frame from the stored endpoints instead of being cached,
            // so both methods must see the same `all_eff_s` / `all_eff_e`.
            var movement_cnt = (all_eff_e[i].x - all_eff_s[i].x) / playCnt;
            var _movement_cnt = (all_eff_e[i].y - all_eff_s[i].y) / playCnt;
            UnityEngine.Vector2 move_pos = EffectData.ZERO_VECTOR;

            mul_eff_cnt[i]++;
            // StartCountになるまで待機
            if (mul_eff_cnt[i] <= StartCnt)
            {
                continue;
            }
            // EndCountになるまで移動計算
            else if (mul_eff_cnt[i] <= EndCnt)
            {
                // The offset is measured from the stored start, not added to the last position, so
                // rounding does not build up across frames.
                move_pos.x = movement_cnt * (mul_eff_cnt[i] - StartCnt);
                move_pos.y = _movement_cnt * (mul_eff_cnt[i] - StartCnt);
                multi_sso[i].SetPos(all_eff_s[i].x + move_pos.x, all_eff_s[i].y + move_pos.y);
            }
            // EndCountになったら
            else
            {
                multi_sso[i].SetPos(all_eff_e[i].x, all_eff_e[i].y);

                if (multi_sso[i].IsEnd())
                {
                    // Teardown covers all target slots, not only the slot whose animation ended.
                    for (int j = 0; j < m_cmd_task[m_act_cnt]._you.Count; j++)
                    {
                        // 消す→初期化
                        multi_sso[j].SetVisible(false);
                        multi_sso[j].Term();
                    }
                    return true;
                }
            }
        }

        return false;
    }

    #endregion

    #region エフエクト タスク(鼓打つ)

    /// <summary>
    /// Prepares a linear scale change for a monster target. If the first target is a player (below
    /// 10) it returns true without queuing anything. Otherwise it appends the monster's current
    /// scale to `arg`, so "frame_endX_endY" becomes "frame_endX_endY_startX_startY" for
    /// `cmd_scale_monster`.
    /// </summary>
    bool cmd_scale_monster_init(string arg)
    {
        BattleAction task = m_cmd_task[m_act_cnt];
        // Shared frame counter for the scaling step; it must be reset before every use.
        eff_mv_cnt = 0;

        if (task._you[0] < 10)
            return true;

        // Monster slots are target index minus 10, so target 12 reads `m_monsters[2]`.
        UnityEngine.Vector2 scl = new UnityEngine.Vector2(m_monsters[m_cmd_task[m_act_cnt]._you[0] - 10].m_scl.x, m_monsters[m_cmd_task[m_act_cnt]._you[0] - 10].m_scl.y);

        string new_arg = arg + "_" + scl.x + "_" + scl.y;

        m_cmds.Add("monsclcalc");
        m_cmds_arg.Add(new_arg);
        return true;
    }

    /// <summary>
    /// Scales the first target's monster linearly from the stored start to the end scale over
    /// `frame` steps. Example: frame 10, start 1.0, end 2.0: at counter 5 the scale is 1.0 + 0.1·5
    /// = 1.5. When the counter reaches 10, the exact end scale is set and true is returned.
    /// </summary>
    bool cmd_scale_monster(string arg)
    {
        BattleAction task = GetTask();
        string[] args = arg.Split('_');
        int frame = int.Parse(args[0]);
        float end_scl_x = float.Parse(args[1]);
        float end_scl_y = float.Parse(args[2]);
        float start_scl_x = float.Parse(args[3]);
        float start_scl_y = float.Parse(args[4]);

        eff_mv_cnt++;
        // The counter is incremented before the check, so the in-between scales cover counters 1
        // through frame−1 and the last call lands exactly on the end values.
        if (eff_mv_cnt < frame)
        {
            var scl_movement_cnt_x = (end_scl_x - start_scl_x) / frame;
            var scl_movement_cnt_y = (end_scl_y - start_scl_y) / frame;
            UnityEngine.Vector2 scl_move = EffectData.ZERO_VECTOR;
            scl_move.x = scl_movement_cnt_x * eff_mv_cnt;
            scl_move.y = scl_movement_cnt_y * eff_mv_cnt;
            m_monsters[task._you[0] - 10].SetScale(start_scl_x + scl_move.x, start_scl_y + scl_move.y);
        }
        else
        {
            m_monsters[task._you[0] - 10].SetScale(end_scl_x, end_scl_y);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets a monster's scale to "x_y" at once and finishes on the same call.
    /// </summary>
    bool cmd_monscl3(string arg)
    {
        string[] args = arg.Split('_');
        float x = float.Parse(args[0]);
        float y = float.Parse(args[1]);

        // An empty target list or a player first target leaves every scale as it is.
        if (m_cmd_task[m_act_cnt]._you.Count == 0 || m_cmd_task[m_act_cnt]._you[0] < 10)
            return true;
        // `% 10` gives the same slot as the `- 10` used elsewhere for target indices 10 through
        // 19.
        int idx = m_cmd_task[m_act_cnt]._you[0] % 10;
        m_monsters[idx].SetScale(x, y);
        return true;
    }

    /// <summary>
    /// Sets a scale on the monster slot named directly by the third argument ("x_y_idx"),
    /// regardless of which monster is targeted.
    /// </summary>
    bool cmd_monscl4(string arg)
    {
        BattleAction task = m_cmd_task[m_act_cnt];
        string[] args = arg.Split('_');
        float x = float.Parse(args[0]);
        float y = float.Parse(args[1]);
        int idx = int.Parse(args[2]);

        // `All` returns true on an empty list, so with no targets the scale is also left
        // unchanged.
        bool all_player = task._you.All((int a) =>
        {
            return a < 10;
        });

        if (all_player)
            return true;
        m_monsters[idx].SetScale(x, y);
        return true;
    }

    /// <summary>
    /// Sets up an eased scale change for the first target's monster. `arg` is
    /// "frames_endX_endY_mode". The start scale is taken from the monster now, and the step command
    /// is queued with an empty argument because all state lives in the `ms6` fields.
    /// </summary>
    bool cmd_monscl6_init(string arg)
    {
        var task = this.GetTask();
        var args = arg.Split('_');

        // Stored before the player check, so a player target still overwrites the frame count even
        // though no step is queued.
        this.ms6ActionFrame = int.Parse(args[0]);

        if (task._you[0] < 10) // player
        {
            return true;
        }
        else // monster
        {
            var monster = this.m_monsters[task._you[0] % 10];
            this.ms6CurSclX = monster.m_scl.x;
            this.ms6CurSclY = monster.m_scl.y;

            this.ms6SclX = float.Parse(args[1]);
            this.ms6SclY = float.Parse(args[2]);

            // Only the exact text "kasoku" selects strong acceleration; any other mode text gives
            // strong deceleration.
            this.ms6Option = (args[3] == "kasoku") ? EasingOption.STRONG_ACCELERATION : EasingOption.STRONG_DECELERATION;

            this.ms6FrameCounter = 0;

            this.AddCommand("monscl6calc", string.Empty);
        }

        return true;
    }

    /// <summary>
    /// Each call advances `ms6FrameCounter` and sets the scale that `GetEasing` gives from the
    /// stored start and end values, frame position, total and option.
    /// </summary>
    bool cmd_monscl6_calc()
    {
        var task = this.GetTask();

        float movement_cnt_x = 0;
        float movement_cnt_y = 0;

        this.ms6FrameCounter++;

        if (this.ms6FrameCounter < this.ms6ActionFrame)
        {
            // X and Y are eased separately with the same progress, so both axes reach their
            // targets on the same frame.
            movement_cnt_x = GetEasing(this.ms6CurSclX, this.ms6SclX, this.ms6FrameCounter, this.ms6ActionFrame, this.ms6Option, 5);
            movement_cnt_y = GetEasing(this.ms6CurSclY, this.ms6SclY, this.ms6FrameCounter, this.ms6ActionFrame, this.ms6Option, 5);

            this.m_monsters[task._you[0] % 10].SetScale(movement_cnt_x, movement_cnt_y);
        }
        else
        {
            // The last frame sets the stored end scale directly instead of the eased value.
            this.m_monsters[task._you[0] % 10].SetScale(ms6SclX, ms6SclY);
            return true;
        }

        return false;
    }

    #endregion

    #region EffectTask

    /// <summary>
    /// Decides which base position the quake shakes around. For the player skills and formation
    /// skill listed here it returns false, and `cmd_quake` uses positions captured at quake start.
    /// For every other task it returns true, and the shake is centred on `partypos`.
    /// </summary>
    bool IsUsePartyPosOnQuake()
    {
        var task = this.GetTask();
        if (this.IsPlayerSkill(task._animationType))
        {
            switch (task._skill_id)
            {
                case 78: // 地震剣
                case 79: // 大地震剣
                case 101: // 鎮めの舞
                case 186: // 嫉妬の炎
                case 202: // 破邪斬
                    return false; // 硬直解除した状態で処理させたいのでオリジナルの位置を利用する
                default:
                    break;
            }
        }

        if (this.IsFormationSkill(task._animationType))
        {
            switch (task._skill_id)
            {
                case 25: // かけっこ
                    return false;
                default:
                    break;
            }
        }

        return true;
    }

    /// <summary>
    /// `arg` is "end_dirX_dirY_range_idx", and trailing fields may be left out. This resets the
    /// quake counter slot. When party positions are not used, it also snapshots each target's
    /// current `m_position` into `quake_init_positions` before queuing "quakecalc".
    /// </summary>
    bool cmd_quake_init(string arg)
    {
        var args = arg.Split('_');
        // NOTE: こちらの引数を変更するときは cmd_quake 側の影響もよく見て確認すること

        var hasIdx = 5 <= args.Length;
        // Without a fifth field, counter slot 0 is used, which matches the default in `cmd_quake`.
        var idx = hasIdx ? int.Parse(args[4]) : 0;
        this.quake_cnt[idx] = 0;

        // The snapshot is needed only for the skills that shake around their current position;
        // `cmd_quake` skips targets whose snapshot is still the zero vector.
        var usePartyPos = this.IsUsePartyPosOnQuake();
        if (!usePartyPos)
        {
            var task = this.m_cmd_task[this.m_act_cnt];
            // A missing task or target list returns before "quakecalc" is queued, so no shake
            // follows.
            if (task == null) return true;
            var _target = task._you;
            if (_target == null) return true;
            for (var i = 0; i < _target.Count; i++)
            {
                var targetId = _target[i];
                // Target ids outside the snapshot array are skipped rather than written.
                if ((0 <= targetId) && (targetId < this.quake_init_positions.Length))
                {
                    this.quake_init_positions[targetId] = this.m_position[targetId];
                }
            }
        }

        this.m_cmds.Add("quakecalc");
        this.m_cmds_arg.Add(arg);
        return true;
    }
    /// <summary>
    /// Moves each target by a fresh offset from its base position every frame until the counter
    /// passes `end`, then puts the targets back at their base and clears the state. Offsets are
    /// added to the base and not to the last position, so the shake never drifts.
    /// </summary>
    bool cmd_quake(string arg)
    {
        var task = this.m_cmd_task[this.m_act_cnt];
        var _target = task._you;

        string[] args = arg.Split('_');
        int end = int.Parse(args[0]);

        var hasIdx = 5 <= args.Length;
        var idx = hasIdx ? int.Parse(args[4]) : 0;

        // The range defaults to 10 and is replaced only by a positive fourth field.
        int range = 10;
        if (4 <= args.Length && 0 < int.Parse(args[3]))
        {
            range = int.Parse(args[3]);
        }

        var isSpecifyMoveDir = false;
        var moveDirX = 0;
        var moveDirY = 0;
        // With direction fields present, a negative value shakes that axis at random within
        // ±range, a positive value swings it between −value and +value, and zero keeps it still.
        if (3 <= args.Length)
        {
            isSpecifyMoveDir = true;
            moveDirX = int.Parse(args[1]);
            moveDirY = int.Parse(args[2]);
        }

        // The counter slot also picks which target shakes when an index field is given.
        this.quake_cnt[idx]++;

        if (quake_cnt[idx] <= end)
        {
            for (int i = 0; i < _target.Count; i++)
            {
                // With a fifth field, only the target in list position `idx` moves.
                if (hasIdx && idx != i) continue;

                var moveX = 0;
                var moveY = 0;
                if (isSpecifyMoveDir)
                {
                    if (moveDirX < 0)
                    {
                        moveX = UnityEngine.Random.Range(-range, range);
                    }
                    else if (0 < moveDirX)
                    {
                        // Alternation follows counter parity. Example with dirX 4: counter 1 gives
                        // −4, counter 2 gives +4, counter 3 gives −4.
                        moveX = ((this.quake_cnt[idx] % 2) == 0) ? moveDirX : -moveDirX;
                    }
                    if (moveDirY < 0)
                    {
                        moveY = UnityEngine.Random.Range(-range, range);
                    }
                    else if (0 < moveDirY)
                    {
                        moveY = ((this.quake_cnt[idx] % 2) == 0) ? moveDirY : -moveDirY;
                    }
                }
                else
                {
                    // Without direction fields the shake is random in both axes; Unity's integer
                    // `Random.Range` excludes the upper bound, so offsets run from −10 to 9.
                    moveX = UnityEngine.Random.Range(-10, 10);
                    moveY = UnityEngine.Random.Range(-10, 10);
                }

                int targetId = _target[i];
                // Targets that dodged stay where they are while the shake runs.
                if (task._miss[i]) // 回避していたらスルー
                    continue;

                if (IsUsePartyPosOnQuake())
                {
                    m_position[targetId] = new UnityEngine.Vector2((float)(partypos[targetId].x + moveX), (float)(partypos[targetId].y + moveY));
                }
                else
                {
                    // A zero snapshot means no position was captured for this target, so it is
                    // left untouched.
                    if (float.Epsilon < quake_init_positions[targetId].sqrMagnitude)
                    {
                        m_position[targetId] = new UnityEngine.Vector2((quake_init_positions[targetId].x + moveX), (quake_init_positions[targetId].y + moveY));
                    }
                }
            }
        }
        else
        {
            // Restoration does not check `_miss`, so dodged targets are also set back to their
            // base position.
            for (int i = 0; i < _target.Count; i++)
            {
                if (hasIdx && idx != i) continue;

                int targetId = _target[i];
                if (IsUsePartyPosOnQuake())
                {
                    m_position[targetId] = new UnityEngine.Vector2((float)(partypos[targetId].x), (float)(partypos[targetId].y));
                }
                else
                {
                    if (float.Epsilon < quake_init_positions[targetId].sqrMagnitude)
                    {
                        m_position[targetId] = new UnityEngine.Vector2((quake_init_positions[targetId].x), (quake_init_positions[targetId].y));
                    }
                }
            }
            // The whole snapshot array is cleared, not only this target's entries, so a later
            // quake starts without stale positions.
            quake_cnt[idx] = 0;
            for (var i = 0; i < this.quake_init_positions.Length; i++)
            {
                this.quake_init_positions[i] = UnityEngine.Vector2.zero;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// `arg` is one index used both as the sprite slot and as the `m_ava` entry whose current
    /// position, raised by 22, places the effect.
    /// </summary>
    bool cmd_grandslam_init(string arg)
    {
        int idx = int.Parse(arg);
        multi_sso[idx] = new SSObject();
        multi_sso[idx].Load("effect/wpn_140_grandslum.ssb", true);
        multi_sso[idx].SetVisible(true);
        multi_sso[idx].SetScale(2.25f, 2.25f);
        multi_sso[idx].SetPriority(3000);
        // The effect is placed once at start and does not follow the avatar while it plays.
        multi_sso[idx].SetPos(m_ava[idx].now_pos.x, m_ava[idx].now_pos.y - 22);
        multi_sso[idx].m_loop = false;
        multi_sso[idx].PlayBattleEff(0);

        m_cmds.Add("grandslamcalc");
        m_cmds_arg.Add(arg);

        return true;
    }

    bool cmd_grandslam(string arg)
    {
        int idx = int.Parse(arg);

        if (multi_sso[idx].IsEnd())
        {
            multi_sso[idx].SetVisible(false);
            multi_sso[idx].Term();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts three identical crack sprites in slots 0 to 2 at x 480, stacked 150 apart. Example:
    /// slot 2 sits at y 200 + SKILL_WINDOW_OFFSET_Y + 300.
    /// </summary>
    bool cmd_grandslam_dmg_init(string arg)
    {
        for (int i = 0; i < 3; i++)
        {
            multi_sso[i] = new SSObject();
            multi_sso[i].Load("effect/dmg_030_crack.ssb", true);
            multi_sso[i].SetVisible(true);
            multi_sso[i].SetScale(1.0f, 1.0f);
            multi_sso[i].SetPriority(2649);
            multi_sso[i].SetPos(480, 200 + (SKILL_WINDOW_OFFSET_Y + 150 * i));
            multi_sso[i].m_loop = false;
            multi_sso[i].PlayBattleEff(0);
        }

        m_cmds.Add("grsldmgcalc");
        m_cmds_arg.Add(arg);

        return true;
    }

    /// <summary>
    /// The end is judged from slot 0 alone; all three sprites use the same file and start on the
    /// same call, and all three are then terminated together.
    /// </summary>
    bool cmd_grandslam_dmg(string arg)
    {
        if (multi_sso[0].IsEnd())
        {
            for (int i = 0; i < 3; i++)
            {
                multi_sso[i].SetVisible(false);
                multi_sso[i].Term();
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Prepares a 48-frame firecracker sequence. One hidden, looping hit sprite is made per target
    /// slot, and the last `btlEff` slot holds the visible thrown-object sprite. The target cursor
    /// starts at 0.
    /// </summary>
    bool cmd_firecracker_init(string arg)
    {
        BattleAction task = m_cmd_task[m_act_cnt];
        List<int> _you = task._you;
        firecrackerEndFrameCount = 48;
        firecrackerFrameCount = 0;
        firecrackerTargetIdx = 0;
        for (int i = 0; i < _you.Count; ++i)
        {
            btlEff[i] = new SSObject();
            btlEff[i].Load("effect/dmg_160_firecracker.ssb", true);
            btlEff[i].SetScale(1.0f, 1.0f);
            btlEff[i].SetPriority(5000);
            btlEff[i].SetVisible(false);
            btlEff[i].SetLoop(true);
        }

        // The last slot is reserved for the thrown object, so hit sprites must fit into the slots
        // below it.
        btlEff[btlEff.Length - 1] = new SSObject();
        btlEff[btlEff.Length - 1].Load("effect/wpn_160_firecracker.ssb", true);
        btlEff[btlEff.Length - 1].SetScale(2.25f, 2.25f);
        btlEff[btlEff.Length - 1].SetPriority(2661);
        btlEff[btlEff.Length - 1].SetVisible(true);
        btlEff[btlEff.Length - 1].SetLoop(true);
        btlEff[btlEff.Length - 1].PlayBattleEff(0);

        m_cmds.Add("firecrackercalc");
        m_cmds_arg.Add(arg);
        return true;
    }

    /// <summary>
    /// Runs the throw cycle in periods of three frames. When the counter is a multiple of 3, the
    /// attacker is moved off-screen; when it leaves remainder 1, a throw at the next target starts;
    /// remainder 2 does nothing. After frame 48 all color animations stop, every non-null sprite is
    /// terminated and cleared, and true is returned.
    /// </summary>
    bool cmd_firecracker(string arg)
    {
        BattleAction task = m_cmd_task[m_act_cnt];
        List<int> _you = task._you;
        int _me = task._me[0];

        // 爆竹をしまう処理・・・
        firecrackerFrameCount++;
        // Uses a strict comparison, so frame 48 still runs the cycle and teardown happens on frame
        // 49.
        if (firecrackerEndFrameCount < firecrackerFrameCount)
        {
            m_monsters.ForEach(delegate (Monster a) { a.StopColorAnim(); });
            for (int j = 0; j < btlEff.Length; ++j)
            {
                if (btlEff[j] == null)
                    continue;
                btlEff[j].SetVisible(false);
                btlEff[j].Term();
                btlEff[j] = null;
            }
            return true;
        }

        // With 48 frames, throws fall on counters 1, 4, …, 46, which gives 16 throws.
        switch (firecrackerFrameCount % 3)
        {
            // Off-screen only in y; x keeps the last throw position.
            case 0:
                // 爆竹を画面外へ持ってく
                m_position[_me].y = 5000.0f;
                break;
            // The cursor is advanced before use. With three targets, the first throw goes to slot
            // 1, then 2, then wraps to 0.
            case 1:
                // 投げる
                ++firecrackerTargetIdx;

                m_monsters.ForEach(delegate (Monster a) { a.StopColorAnim(); });

                if (_you.Count <= firecrackerTargetIdx)
                {
                    firecrackerTargetIdx = 0;
                }

                // Monsters are reached from their half width, players from their full width, and
                // the attacker is moved onto that point.
                int idx = _you[firecrackerTargetIdx];
                BattleEffectEvangelion bee = new BattleEffectEvangelion();
                bee.idx = idx;
                if (10 <= idx)
                    bee.offX = GetMonsterSize(idx, SizeSpecification.HALF_WIDTH);
                else
                    bee.offX = GetSize(idx, SizeSpecification.WIDTH);
                bee.offY = 0;
                bee.isReturnOriginalPos = true;
                bee.nullPosType = NullPosType.B;
                UnityEngine.Vector2 nullpos = GetNullPos(bee);
                m_position[_me] = new UnityEngine.Vector2(nullpos.x, nullpos.y);

                // Color animations from the previous throw were stopped above, so only the current
                // monster flashes.
                if (10 <= idx)
                {
                    int monster_idx = idx % 10;
                    m_monsters[monster_idx].PlayColorAnim(Monster.ColorAnim.GENERAL_WHITE2);
                }

                UnityEngine.Vector2 pos = m_position[_me];
                btlEff[btlEff.Length - 1].SetPos(pos.x, pos.y - 22);

                // A target's hit sprite starts only on the first visit and keeps looping. Dodged
                // targets never get one.
                if (!btlEff[firecrackerTargetIdx].m_visible && !task._miss[firecrackerTargetIdx])
                {
                    BattleEffectEvangelion evan_you = new BattleEffectEvangelion();
                    evan_you.idx = idx;
                    evan_you.offX = 5;
                    evan_you.offY = -50;
                    evan_you.nullPosType = NullPosType.B;
                    UnityEngine.Vector2 _pos = GetNullPos(evan_you, false);
                    btlEff[firecrackerTargetIdx].SetPos(_pos.x, _pos.y);

                    btlEff[firecrackerTargetIdx].SetVisible(true);
                    btlEff[firecrackerTargetIdx].PlayBattleEff(0);
                }
                break;
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// `arg` picks one of three effect files (0, 1, 2). Any other value leaves the sprite without a
    /// loaded file. Each target gets its own sprite, and the animation played is 0 for a miss and 1
    /// for a hit.
    /// </summary>
    bool cmd_gyousi_init(string arg)
    {
        int type = int.Parse(arg);

        for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++)
        {
            multi_sso[i] = new SSObject();

            switch (type)
            {
                case 0:
                    multi_sso[i].Load("effect/dmg_208_gyousi.ssb", true);
                    break;
                case 1:
                    multi_sso[i].Load("effect/dmg_246_gyousi.ssb", true);
                    break;
                case 2:
                    multi_sso[i].Load("effect/dmg_149_gyousi.ssb", true);
                    break;
                default:
                    // Do Noting.
                    break;
            }

            // When the target is on the right side, the sprite is mirrored and moved left by half
            // the character's width. Players are measured from `partypos` and full height,
            // monsters from null position B and half height.
            int idx = m_cmd_task[m_act_cnt]._you[i];

            // 敵がプレイヤーから見て、反転する際
            if (this.IsTargetOnRightSide())
            {
                // プレイヤーならば
                if (idx < 10)
                {
                    multi_sso[i].SetScale(-1.0f, 1.0f);
                    int half_x = GetCharacterSize(idx, SizeSpecification.HALF_WIDTH);
                    int half_y = GetCharacterSize(idx, SizeSpecification.HEIGHT);
                    multi_sso[i].SetPos(partypos[m_cmd_task[m_act_cnt]._you[i]].x - half_x, partypos[m_cmd_task[m_act_cnt]._you[i]].y - half_y);
                }
                // モンスターならば
                else
                {
                    BattleEffectEvangelion evangelion = new BattleEffectEvangelion();
                    evangelion.idx = idx;
                    // 座標を取得
                    evangelion.nullPosType = NullPosType.B;
                    UnityEngine.Vector2 nullpos = GetNullPos(evangelion, false);
                    int half_x = GetMonsterSize(idx, SizeSpecification.HALF_WIDTH);
                    int half_y = GetMonsterSize(idx, SizeSpecification.HALF_HEIGHT);
                    multi_sso[i].SetScale(-1.0f, 1.0f);
                    multi_sso[i].SetPos(nullpos.x - half_x, nullpos.y - half_y);
                }
            }
            else
            {
                // Otherwise the sprite is not mirrored and sits half a width to the right of null
                // position B.
                BattleEffectEvangelion evangelion = new BattleEffectEvangelion();
                evangelion.idx = idx;
                // 座標を取得
                evangelion.nullPosType = NullPosType.B;
                UnityEngine.Vector2 nullpos = GetNullPos(evangelion, false);
                int half_x = GetMonsterSize(idx, SizeSpecification.HALF_WIDTH);
                int half_y = GetMonsterSize(idx, SizeSpecification.HALF_HEIGHT);
                multi_sso[i].SetScale(1.0f, 1.0f);
                multi_sso[i].SetPos(nullpos.x + half_x, nullpos.y - half_y);
            }

            multi_sso[i].SetPriority(5000);
            multi_sso[i].SetVisible(true);
            multi_sso[i].SetLoop(false);
            multi_sso[i].PlayBattleEff(m_cmd_task[m_act_cnt]._miss[i] ? 0 : 1);
        }

        m_cmds.Add("gyousicalc");
        m_cmds_arg.Add(arg);

        return true;
    }

    /// <summary>
    /// Hides each target's sprite once its animation has ended. The count is rebuilt on every call,
    /// so the effect finishes only on a frame when every target's sprite reports ended; then all
    /// are terminated.
    /// </summary>
    bool cmd_gyousi(string arg)
    {
        int count = 0;
        for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++)
        {
            if (multi_sso[i].IsEnd())
            {
                count++;
                multi_sso[i].SetVisible(false);
            }
        }

        if (count == m_cmd_task[m_act_cnt]._you.Count)
        {
            for (int i = 0; i < m_cmd_task[m_act_cnt]._you.Count; i++)
            {
                multi_sso[i].Term();
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// `arg` starts with an index used as the sprite slot, the priority step and the animation
    /// number. Example: idx 1 gives priority 2650 + 100 − 1 = 2749.
    /// </summary>
    bool cmd_galaxy_init(string arg)
    {
        string[] args = arg.Split('_');
        int idx = int.Parse(args[0]);

        multi_sso[idx] = new SSObject();
        multi_sso[idx].Load("effect/003_galaxy.ssb", true);
        multi_sso[idx].SetVisible(true);
        multi_sso[idx].SetScale(2.25f, 2.25f);
        multi_sso[idx].SetPriority(2650 + idx * 100 - 1);
        multi_sso[idx].SetPos(480, 270);
        multi_sso[idx].m_loop = false;
        multi_sso[idx].PlayBattleEff(idx);

        m_cmds.Add("galaxycalc");
        m_cmds_arg.Add(arg);

        return true;
    }

    bool cmd_galaxy(string arg)
    {
        string[] args = arg.Split('_');
        int idx = int.Parse(args[0]);

        if (multi_sso[idx].IsEnd())
        {
            multi_sso[idx].SetVisible(false);
            multi_sso[idx].Term();

            return true;
        }

        return false;
    }

    /// <summary>
    /// `tempest_enemy_move` runs first with the same argument, before any sprite exists. Index 0
    /// loads the damage file at priority 5000; any other index loads the weapon file at 2651.
    /// </summary>
    bool cmd_tempest_init(string arg)
    {
        tempest_enemy_move(arg);

        string[] args = arg.Split('_');
        int idx = int.Parse(args[0]);

        string name = idx == 0 ? "dmg_006_tempest" : "wpn_006_maelstrom";
        int priority = idx == 0 ? 5000 : 2651;

        multi_sso[idx] = new SSObject();
        multi_sso[idx].Load("effect/" + name + ".ssb", true);
        multi_sso[idx].SetVisible(true);
        multi_sso[idx].SetScale(1.0f, 1.0f);
        multi_sso[idx].SetPriority(priority);
        multi_sso[idx].SetPos(480, 405);
        multi_sso[idx].SetLoop(false);
        multi_sso[idx].PlayBattleEff(0);

        m_cmds.Add("tempestcalc");
        m_cmds_arg.Add(arg);

        return true;
    }

    bool cmd_tempest(string arg)
    {
        string[] args = arg.Split('_');
        int idx = int.Parse(args[0]);

        if (multi_sso[idx].IsEnd())
        {
            multi_sso[idx].SetVisible(false);
            multi_sso[idx].Term();
            // Unlike the galaxy and starvirus steps, the slot is cleared after termination.
            multi_sso[idx] = null;

            return true;
        }

        return false;
    }




    /// <summary>
    /// Same slot, priority and animation pattern as `cmd_galaxy_init`, with a different effect
    /// file.
    /// </summary>
    bool cmd_starvirus_init(string arg)
    {
        string[] args = arg.Split('_');
        int idx = int.Parse(args[0]);

        multi_sso[idx] = new SSObject();
        multi_sso[idx].Load("effect/dmg_014_starvirus.ssb", true);
        multi_sso[idx].SetVisible(true);
        multi_sso[idx].SetScale(1.0f, 1.0f);
        multi_sso[idx].SetPriority(2650 + idx * 100 - 1);
        multi_sso[idx].SetPos(480, 270);
        multi_sso[idx].m_loop = false;
        multi_sso[idx].PlayBattleEff(idx);

        m_cmds.Add("starviruscalc");
        m_cmds_arg.Add(arg);

        return true;
    }

    bool cmd_starvirus(string arg)
    {
        string[] args = arg.Split('_');
        int idx = int.Parse(args[0]);

        if (multi_sso[idx].IsEnd())
        {
            multi_sso[idx].SetVisible(false);
            multi_sso[idx].Term();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts the arts start-up sprite for one character. The slot is the character index, and the
    /// animation played is that character's `_use_spell` value.
    /// </summary>
    bool cmd_multi_arts_init(string arg)
    {
        var task = m_cmd_task[m_act_cnt];
        string[] args = arg.Split('_');

        var task2 = m_cmd_task[m_act_cnt];

        var idx = 0;
        var swap_type = 0;
        var priority = 5000;
        // For skill ids in this `is_in` range with animation type 2, the first argument is a
        // position offset by 3 into `_me` and `_use_spell`. Example: 4 selects `_me[1]`.
        if (PrivaRia.Math.is_in(task._skill_id, 55, 63) && task._animationType == 2)
        {
            var startup_char_idx = int.Parse(args[0]);
            // 先行君以外のななこ・ろりな始動演出の起動は1人目と同じ方法で制御
            idx = task._me[startup_char_idx - 3];
            swap_type = task._use_spell[startup_char_idx - 3];
        }
        else
        {
            idx = int.Parse(args[0]);
            // Otherwise the argument is the character index itself and must appear in `_me`;
            // `IndexOf` returns −1 for an absent index, and indexing with −1 throws.
            swap_type = task._use_spell[task._me.IndexOf(idx)];
        }
        // When the skill has a required weapon-type list containing this spell type, type 4 gets
        // +3, type 5 gets +2 and others +1 over 5000, so their sprites stay distinct.
        var we_char_idx_list = GetFormSkillJyoukenBukisyu(task._skill_id);
        if (0 < we_char_idx_list.Count)
        {
            if (we_char_idx_list.Contains(swap_type))
            {
                switch (swap_type)
                {
                    case 4:
                        priority += 3;
                        break;
                    case 5:
                        priority += 2;
                        break;
                    default:
                        priority++;
                        break;
                }
            }
        }
        else if (task._animationType == 2)
        {
            // For skills 48 and 49 the priority falls as the character index rises. Example: idx 2
            // gives 5003.
            if ((task._skill_id == 48) || (task._skill_id == 49))
            {
                priority = 5005; // making over
                priority -= idx;
            }
        }

        multi_sso[idx] = new SSObject();
        multi_sso[idx].Load("effect/arts_start.ssb", true);
        multi_sso[idx].SetVisible(true);
        multi_sso[idx].SetScale(1.0f, 1.0f);
        multi_sso[idx].SetPriority(priority);
        // Placed at the character's current position shifted by (9, −22) once, at start.
        multi_sso[idx].SetPos(m_position[idx].x + 9, m_position[idx].y - 22);
        multi_sso[idx].m_loop = false;
        multi_sso[idx].PlayBattleEff(swap_type);

        m_cmds.Add("mulartscalc");
        m_cmds_arg.Add(arg);

        return true;
    }

    /// <summary>
    /// Resolves the slot exactly as `cmd_multi_arts_init` does, so both must receive the same
    /// argument, and finishes when that sprite ends.
    /// </summary>
    bool cmd_multi_arts(string arg)
    {
        string[] args = arg.Split('_');

        var task = m_cmd_task[m_act_cnt];
        int idx = 0;

        if (PrivaRia.Math.is_in(task._skill_id, 55, 63) && task._animationType == 2)
        {
            var startup_char_idx = int.Parse(args[0]);
            // 先行君以外のななこ・ろりな始動演出の起動は1人目と同じ方法で制御
            idx = task._me[startup_char_idx - 3];
        }
        else
        {
            idx = int.Parse(args[0]);
        }

        if (multi_sso[idx].IsEnd())
        {
            multi_sso[idx].SetVisible(false);
            multi_sso[idx].Term();

            return true;
        }

        return false;
    }


    /// <summary>
    /// `arg` is "target_meidx". A random animation 0–4 is picked; 2 and 3 use priority 2659 and the
    /// rest 3000. A target other than "0" mirrors the sprite. The pick is appended to the queued
    /// argument, so "0_2" with pick 4 becomes "0_2_4".
    /// </summary>
    bool cmd_multi_punch_init(string arg)
    {
        string[] args = arg.Split('_');
        string target = args[0];
        int me_idx = int.Parse(args[1]);
        mul_punch_cnt[me_idx] = 0;
        multi_sso[me_idx] = new SSObject();

        multi_sso[me_idx].Load("effect/wpn_061_punch.ssb", true);
        int rand = UnityEngine.Random.Range(0, 5);
        if (rand == 2 | rand == 3)
        {
            multi_sso[me_idx].SetPriority(2659);
        }
        else
        {
            multi_sso[me_idx].SetPriority(3000);
        }
        multi_sso[me_idx].SetPos(m_position[me_idx].x, m_position[me_idx].y - 22);

        if (target == "0")
        {
            multi_sso[me_idx].SetScale(2.25f, 2.25f);
        }
        else
        {
            multi_sso[me_idx].SetScale(-2.25f, 2.25f);
        }
        multi_sso[me_idx].SetVisible(true);
        multi_sso[me_idx].SetLoop(false);
        multi_sso[me_idx].PlayBattleEff(rand);

        m_cmds.Add("mulpunchcalc");
        string _arg = arg + "_" + rand.ToString();
        m_cmds_arg.Add(_arg);

        return true;
    }

    /// <summary>
    /// Re-places the punch sprite at the character every frame and sets two poses: at step 0 and
    /// step 2. Pick 4 uses 24 then 23 (46 then 45 when mirrored); other picks use the reverse
    /// order. The step counter advances only while the sprite is still running.
    /// </summary>
    bool cmd_multi_punch(string arg)
    {
        string[] args = arg.Split('_');
        int me_idx = int.Parse(args[1]);
        int act_num = int.Parse(args[2]);

        // Repositioned every frame because the character's position can change while the punch
        // plays.
        if (multi_sso[me_idx] != null)
        {
            // NOTE: なんか場所が動いたりすることがあったので、ここでも設定する
            multi_sso[me_idx].SetPos(m_position[me_idx].x, m_position[me_idx].y - 22);
        }

        switch (mul_punch_cnt[me_idx])
        {
            case 0:
                if (act_num == 4)
                {
                    if (args[0] == "0")
                    {
                        m_shape[me_idx] = 24;
                    }
                    else
                    {
                        m_shape[me_idx] = 46;
                    }
                }
                else
                {
                    if (args[0] == "0")
                    {
                        m_shape[me_idx] = 23;
                    }
                    else
                    {
                        m_shape[me_idx] = 45;
                    }
                }
            break;
            case 2:
                if (act_num == 4)
                {
                    if (args[0] == "0")
                    {
                        m_shape[me_idx] = 23;
                    }
                    else
                    {
                        m_shape[me_idx] = 45;
                    }
                }
                else
                {
                    if (args[0] == "0")
                    {
                        m_shape[me_idx] = 24;
                    }
                    else
                    {
                        m_shape[me_idx] = 46;
                    }
                }
                break;
            default:
                break;
        }

        // The slot is cleared on finish and the step counter is left as is; the next init resets
        // it.
        if (multi_sso[me_idx].IsEnd())
        {
            multi_sso[me_idx].SetVisible(false);
            multi_sso[me_idx].Term();
            multi_sso[me_idx] = null;

            return true;
        }

        mul_punch_cnt[me_idx]++;

        return false;
    }

    /// <summary>
    /// Sets shape "shape_char" at once. It resolves the character through the same offset-by-3 rule
    /// as the arts commands for the same skill range and animation type.
    /// </summary>
    bool cmd_multi_change_shape(string arg)
    {
        string[] args = arg.Split('_');
        int new_shape_no = int.Parse(args[0]);
        int which_char_shape = 0;

        var task = m_cmd_task[m_act_cnt];
        if (PrivaRia.Math.is_in(task._skill_id, 55, 63) && task._animationType == 2)
        {
            var me_char_idx = int.Parse(args[1]);
            which_char_shape = task._me[me_char_idx - 3];
        }
        else
        {
            which_char_shape = int.Parse(args[1]);
        }

        m_shape[which_char_shape] = new_shape_no;

        return true;
    }

    #endregion
}
