/*
 * Drives the battle-effect commands that move the acting unit and its targets, teleport units,
 * flash the screen and trigger shield animations. Every method reads the current action from
 * m_cmd_task[m_act_cnt]: _me[0] is the actor, and _you holds the targets. Each *_init method
 * computes a start point (spos or tgt_spos) and an end point (epos or tgt_epos) and resets a step
 * counter. It then queues a calc command name in m_cmds together with its argument. The per-step
 * methods are then called repeatedly, writing into m_position, and return false while still moving
 * and true when finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BattleEff.Support;
using Idx = System.Byte;

/// <summary>
/// バトルのエフェクトに関するクラスです」
/// </summary>
public partial class BattleEffect {

    /// <summary>
    /// Expects "target_alpha_time" and passes the three parsed numbers straight to
    /// hikarinotubasa_fader.FadeIn, then reports completion immediately.
    /// </summary>
    bool cmd_hikari_fade_in(string arg)
    {
        string[] args = arg.Split('_');
        // Byte.Parse throws for anything outside 0–255, so the target field must be a small
        // non-negative integer.
        var target = Byte.Parse(args[0]);
        int alpha = int.Parse(args[1]);
        int time = int.Parse(args[2]);
        this.hikarinotubasa_fader.FadeIn(target, alpha, time);
        return true;
    }

    /// <summary>
    /// Computes the actor's movement end point into epos from an underscore-separated argument,
    /// then queues the matching per-step command. Fields 0–4 are target keyword, span, x offset, y
    /// offset and arc height. Fields 5–7 are optional target-only adjustments. It returns true in
    /// every path, so the caller always treats setup as finished in one call.
    /// </summary>
    bool cmd_chr_move_init(string arg, BattleEffect.MoveOption opt = MoveOption.NONE) {
        // When CanMvCommander is false, nothing is queued and spos and epos keep their previous
        // values.
        if (!CanMvCommander())
        {   //  攻撃Effect。
            return true;
        }
        // Records the actor's current on-screen position as the start point, so cmd_chr_move
        // interpolates from wherever the actor stands now.
        spos = m_position[m_cmd_task[m_act_cnt]._me[0]];									// 現状行動者の場所が始点
        string[] args = arg.Split('_');
        BattleAction actTask = m_cmd_task[m_act_cnt];
        // The eighth field is read as a null-position type even when it is "stopx". The offset
        // from that type is added at the end, after every keyword branch.
        NullPosType myNull = (8 <= args.Length) ? GetNullPosType(args[7]) : NullPosType.NONE;

        // An unrecognised keyword matches no branch, so epos keeps whatever the previous move left
        // in it.
        if ( args[0] == "me" ) {															// ターゲット別に異なる
            epos = new Vector2	(partypos[m_cmd_task[m_act_cnt]._me	[0]].x, partypos[m_cmd_task[m_act_cnt]._me	[0]].y);
        } else if ( args[0] == "you" ) {
            // Starts from the first target's party slot. Field 5, when present and not "0",
            // replaces this with that target's null position of the named type.
            epos = new Vector2	(partypos[m_cmd_task[m_act_cnt]._you[0]].x, partypos[m_cmd_task[m_act_cnt]._you[0]].y);

            // 目的地があるかどうか.
            if ( 5 < args.Length ) {
                // 表示状態のき隊がいる場合.
                if ( args[5] != "0" ) {
                    // 使用しているパラメタをもとに座標計算.
                    var calcParam = new BattleEffectEvangelion();
                    calcParam.idx = m_cmd_task[m_act_cnt]._you[0];
                    calcParam.isReturnOriginalPos = true;
                    calcParam.nullPosType = GetNullPosType(args[5]);
                    Vector2 pos = GetNullPos(calcParam, false, 0);
                    epos = pos;
                }
            }

            // なんか立ち位置を調整してるっぽい.
            if ( 6 < args.Length ) {
                // Field 6 is either a number or a size code. A positive number pushes the end
                // point further along the start-to-end direction by that many units. The value -1
                // sends it to the 4:3 screen-out position. Zero or any other negative number
                // leaves epos unchanged.
                float result = 0.0f;
                // パース出来た＝数値が入っている場合.
                if ( float.TryParse(args[6], out result) ) {

                    float strength = 0.0f;
                    Vector2 pos = new Vector2(epos.x, epos.y);
                    Vector2 delta = new Vector2(epos.x - spos.x, epos.y - spos.y);
                    // Example: spos (100,0), epos (300,0), result 50 gives delta (200,0) and
                    // strength 50/200 = 0.25. The new end point is therefore (350,0), 50 units
                    // past the target.
                    if ( result > 0.0f ) {
                        // つまり移動なしなので、衝突させるがどのスロットも移動はさせない というのを表してるっぽい.
                        // ０ｘだと模様がかすんでしまうので、ｘ座標はそのまま。
                        if ( delta.SqrMagnitude() <= float.Epsilon ) {
                            // With start and end at the same spot there is no direction to extend
                            // along. Strength 1 times a zero delta leaves the point where it is
                            // and avoids dividing by zero.
                            strength = 1.0f;
                        }
                        else {
                            strength = result / Mathf.Sqrt(delta.x * delta.x + delta.y * delta.y);							// 移動量指定
                        }
                        pos.x += delta.x * strength;
                        pos.y += delta.y * strength;
                    }
                    else if ( result == -1.0f ) {
                        // 輝水かスモモが使うやつっぽい、ｘ軸だけスクリーン外に行かせるタイプ？
                        pos = getScreenOutPos4_3( epos, delta );
                    }
                    epos = pos;
                }
                else {
                    // 味方or敵の（幅orHeight/2）で判定してるやつ.
                    int w = 0, h = 0;
                    // In this branch the local "me" holds the target (_you[0]) and "you" holds the
                    // actor (_me[0]).
                    int me = m_cmd_task[m_act_cnt]._you[0];
                    int you = m_cmd_task[m_act_cnt]._me[0];
                    // Codes without "me" use the target's size and codes with "me" use the
                    // actor's. Those with an "m" before the size letter subtract instead of add.
                    // For example, "hw" adds half the target's width to x, and "memhh" subtracts
                    // half the actor's height from y.
                    switch ( args[6] ) {
                    case "w":	w =  GetSize(me, SizeSpecification.WIDTH,       SizeOption.NONE);  break;
                    case "hw":  w =  GetSize(me, SizeSpecification.HALF_WIDTH,  SizeOption.NONE);  break;
                    case "h":	h =  GetSize(me, SizeSpecification.HEIGHT,      SizeOption.NONE);  break;
                    case "hh":	h =  GetSize(me, SizeSpecification.HALF_HEIGHT, SizeOption.NONE);  break;

                    case "mw":	w = -GetSize(me, SizeSpecification.WIDTH,       SizeOption.NONE);  break;
                    case "mhw": w = -GetSize(me, SizeSpecification.HALF_WIDTH,  SizeOption.NONE);  break;
                    case "mh":	h = -GetSize(me, SizeSpecification.HEIGHT,      SizeOption.NONE);  break;
                    case "mhh":	h = -GetSize(me, SizeSpecification.HALF_HEIGHT, SizeOption.NONE);  break;

                    case "mew": w =  GetSize(you, SizeSpecification.WIDTH,       SizeOption.NONE);  break;
                    case "mehw":w =  GetSize(you, SizeSpecification.HALF_WIDTH,  SizeOption.NONE);  break;
                    case "meh": h =  GetSize(you, SizeSpecification.HEIGHT,      SizeOption.NONE);  break;
                    case "mehh":h =  GetSize(you, SizeSpecification.HALF_HEIGHT, SizeOption.NONE);  break;

                    case "memw":w = -GetSize(you, SizeSpecification.WIDTH,       SizeOption.NONE);  break;
                    case "memhw":w =-GetSize(you, SizeSpecification.HALF_WIDTH,  SizeOption.NONE);  break;
                    case "memh":h = -GetSize(you, SizeSpecification.HEIGHT,      SizeOption.NONE);  break;
                    case "memhh":h =-GetSize(you, SizeSpecification.HALF_HEIGHT, SizeOption.NONE);  break;
                    // Any other code leaves w and h at zero, so epos is rebuilt unchanged.
                    default:
                        break;
                    }

                    epos = new Vector2( epos.x + w, epos.y + h );
                }
            }

            // 右端ギリギリで止まる分岐.
            if ( 7 < args.Length && args[7] == "stopx" ) {
                // Only checked when field 7 is exactly "stopx". The x coordinate is passed through
                // IfIsScreenOut4_3 after all other target adjustments.
                epos.x = IfIsScreenOut4_3( epos.x );
            }
        } else if ( args[0] == "gr" ) {
            // Keeps the actor's party-slot x but fixes y at 270.
            epos = new Vector2	(partypos[m_cmd_task[m_act_cnt]._me	[0]].x, 270);
        } else if ( args[0] == "ce" ) {														// 画面中央
            // モンスターの場合.
            if ( m_cmd_task[m_act_cnt]._me[0] >= 10 ) {
                // Actor indices of 10 or more take this branch. The unit id modulo 10 selects the
                // monster_list entry, whose _id then keys monsterSize.
                int id = GameCore.m_battle._unit_all[m_cmd_task[m_act_cnt]._me[0]]._unit_id % 10;
                int monId = BattleWork.monster_list[id]._id;

                // Centres the monster horizontally on 480 by subtracting half its width. It lowers
                // the point from 270 by its full height.
                epos = new Vector2(480f - (BattleWork.monsterSize[monId].x / 2), 270f + BattleWork.monsterSize[monId].y);
            }
            // キャラクターの場合.
            else {
                epos = new Vector2( 480, 270 );
                int skillId = actTask._skill_id;
                switch ( skillId ) {
                // 昼明け：兎角.
                case 127:
                    {
                        // True only when a target exists and its index is 10 or more. Skill 127
                        // then shifts x left by 120; otherwise it shifts x by
                        // DAY_BRE_BG_EXTEND_PARAM.
                        bool isPlayerTargetFlag = 1 <= actTask._you.Count && !(10 > actTask._you[0]);
                        epos.x += isPlayerTargetFlag ? -120f : DAY_BRE_BG_EXTEND_PARAM;
                    }
                    break;
                default:
                    break;
                }
            }
        }

        // その他分岐
        if ( myNull != NullPosType.NONE ) {
            int index = m_cmd_task[m_act_cnt]._me[0];
            // Applies the null-position offset from field 7 on top of whichever keyword branch
            // ran.
            epos += GetNullRelativePosY( index, myNull );
        }

        // cmd_chr_move counts up from this zero. Resetting here is what makes a newly queued move
        // start at its first step.
        mv_cnt = 0;

        // もしもソートが必要だと言うことを伝える.
        isNeedMoveCommandSort = true;

        // Each option queues a different calc command. Several options also rewrite the argument
        // or the end point before queuing.
        switch ( opt ) {
        case MoveOption.GENSOKU:
            m_cmds.Add( "mvgensokucalc" );
            break;
        case MoveOption.KASOKU:
            m_cmds.Add( "mvkasokucalc" );
            break;
        // カウンター、脳天割、バックスタブ、イナズマ蹴り、ビーストチェイサー
        case MoveOption.COUNTER:
        case MoveOption.NOUTENWARI:
        case MoveOption.BACK_STABU:
         case MoveOption.BEAST_CHEISAA:
         case MoveOption.INAZUMA_GERI:
            {
                // Rebuilds the argument with field 2 (the x offset) replaced by the parsed value,
                // or by 0 when IsNoneMoveBeforeBattle is true. All other fields are copied, so the
                // argument needs at least five fields.
                double height = IsNoneMoveBeforeBattle() ? 0.0d : float.Parse( args[2] );
                string mvCalcString = args[0] + "_" + args[1] + "_" + height.ToString() + "_" + args[3] + "_" + args[4];
                AddCommand("mvcalc", mvCalcString );
                // Returns here, so the shared m_cmds_arg.Add(arg) at the end is skipped. The
                // command and its rebuilt argument go through AddCommand instead.
                return true;
            }
        // キック↑
        case MoveOption.KICK_UP:
            {
                // Uses the decelerating step command with a fixed offset of -50 in place of field
                // 2, or 0 before battle.
                double height = IsNoneMoveBeforeBattle() ? 0.0d : -50d;
                string mvUpCalcString = args[0] + "_" + args[1] + "_" + height.ToString() + "_" + args[3] + "_" + args[4];
                AddCommand( "mvgensokucalc", mvUpCalcString );
                return true;
            }
        // キック↓
        case MoveOption.KICK_DOWN:
            {
                // Same rewrite as the upward kick, but queued as the accelerating step command.
                double height = IsNoneMoveBeforeBattle() ? 0.0d : -50d;
                string mvDownCalcString = args[0] + "_" + args[1] + "_" + height.ToString() + "_" + args[3] + "_" + args[4];
                AddCommand( "mvkasokucalc", mvDownCalcString );
                return true;
            }
        // インプリズン
        case MoveOption.INPRIZUN:
            // 戦闘前なら実行しない.
            if ( IsNoneMoveBeforeBattle() ) {
                // Before battle nothing is queued and no argument is added, so this move is
                // skipped entirely.
                return true;
            }
            m_cmds.Add( "mvcalc" );
            break;
        // わすれたころのナイアガラ・バスター0
        case MoveOption.NAIAGARA_BASUTAA0:
            // Overrides the computed end point with the actor's current position. Any displacement
            // then comes only from the x/y offsets and the arc in the argument.
            epos = m_position[actTask._me[0]];
            m_cmds.Add( "mvcalc" );
            break;
        // 荒ぶる下痢下駄
        case MoveOption.MIDARE_SETU_GETUKA:
            // The end point becomes the actor's current position shifted right by
            // MUHYOU_ORITINAL_OFFSET, discarding the keyword result.
            Vector2 position = m_position[actTask._me[0]] + new Vector2( MUHYOU_ORITINAL_OFFSET, 0 );
            epos = position;
            m_cmds.Add( "mvcalc" );
            break;
        // 地摺り・斬月
        case MoveOption.JIZURI_ZANGETU:
            // モンスターの場合のみ、以下の処理を行う.
            if ( 10 <= actTask._you[0] ) {
                // Monster sizes are looked up by target index modulo 10 and compared against two
                // reference monsters. A target no larger than MONSTER_ID_DOBI on both axes gets no
                // change.
                int monsterId = BattleWork.monster_list[actTask._you[0] % 10]._id;

                Vector2 monsterSize = BattleWork.monsterSize[monsterId];
                Vector2 dorodoroSize = BattleWork.monsterSize[MONSTER_ID_DOBI];
                Vector2 suiyouRyuuSize = BattleWork.monsterSize[MONSTER_ID_SUISYOURYUU];
                // モンスターがドロドロより小さなら処理しない.
                if ( monsterSize.x <= dorodoroSize.x && monsterSize.y <= dorodoroSize.y ) {
                // 睡蓮龍より大きいなら、X座標から20引く
                }
                else if ( suiyouRyuuSize.x < monsterSize.x || suiyouRyuuSize.y < monsterSize.y ) {
                    // For a target larger than MONSTER_ID_SUISYOURYUU on either axis,
                    // MAX_HEAT_X_PARAM is subtracted both from epos.x and from the x offset in
                    // field 2. cmd_chr_move adds that offset to epos.x, so the final x ends
                    // 2×MAX_HEAT_X_PARAM lower.
                    epos.x -= MAX_HEAT_X_PARAM;
                    float addNumber = float.Parse( args[2] ) - MAX_HEAT_X_PARAM;
                    string mvCalcString = args[0] + "_" + args[1] + "_" + addNumber.ToString() + "_" + args[3] + "_" + args[4];
                    AddCommand( "mvcalc", mvCalcString );
                    return true;
                }
            }
            // Characters, and monsters between the two reference sizes, fall through to a plain
            // step command with the unmodified argument.
            m_cmds.Add( "mvcalc" );
            break;
        // 睡蓮葉
        case MoveOption.SOURYUHA:
            // モンスターの場合のみ、以下の処理を行う.
            if ( 10 <= actTask._you[0] ) {
                // A monster target gets the right shift only when its width is at most that of
                // MONSTER_ID_SUISYOURYUU. Height is not compared.
                int monsterNum = BattleWork.monster_list[actTask._you[0] % 10]._id;

                Vector2 monsterSize = BattleWork.monsterSize[monsterNum];
                Vector2 suiyouRyuuSize = BattleWork.monsterSize[MONSTER_ID_SUISYOURYUU];
                // モンスターが睡蓮より小さなら実行.
                if ( monsterSize.x <= suiyouRyuuSize.x ) {
                    epos.x += MUHYOU_ORITINAL_OFFSET;
                }
            }
            // キャラクターの場合は実行.
            else {
                epos.x += MUHYOU_ORITINAL_OFFSET;
            }
            m_cmds.Add( "mvcalc" );
            break;
        // PC攻撃・竜清稲
        case MoveOption.PC_ATTACK_RYUUSEISYOU:
            // PCの場合は以下の処理をする.
            if ( actTask._you[0] < 10 ) {
                // Only for character targets (index below 10): the end point moves by
                // SCAPEGOAT_WIDTH in x and 12 in y.
                epos.x += SCAPEGOAT_WIDTH;
                epos.y += 12.0f;
            }
            m_cmds.Add( "mvcalc" );
            break;
        default:
            m_cmds.Add( "mvcalc" );
            break;
        }
        // Paired with the command name added in the switch, so the step command finds its argument
        // in the same position.
        m_cmds_arg.Add( arg );
        return true;
    }

    /// <summary>
    /// Advances the actor one step toward epos per call. It returns false while moving and true
    /// once done. The argument fields are span, x offset, y offset and arc height, and the first
    /// field is ignored. The end point is epos plus the two offsets.
    /// </summary>
    bool cmd_chr_move(string arg, BattleEffect.MoveOption opt = MoveOption.NONE) {
        string[] moveInfo = arg.Split('_');
        int moveSpan   = int.Parse( moveInfo[1] );
        // パラメータ1=X座標（偏差のみ）.
        float param1   = float.Parse(moveInfo[2]);
        // パラメータ2=起動して摩擦部分(特殊)あとよくわからん邪魔しない移動パラメータ
        float param2   = float.Parse(moveInfo[3]);
        // この値はなんとなくの判定ですが、使われている値がわからず、
        // 腐ることは必至な予感がします・・・
        float escapeParam = float.Parse(moveInfo[4]);
        
        // Y座標も直線距離ですが
        // endポイントは直接のY+param2の座標なのに（特殊移動座標）
        // ベクトルがおかしいです。
        float xDelta = (epos.x + param1 - spos.x) / moveSpan;
        // Per-step linear increments toward the offset end point. These are used only by the
        // non-curved path.
        float yDelta = (epos.y + param2 - spos.y) / moveSpan;
        
        Vector2 mov  = new Vector2();                            // 移動-座標構造体
        if ( mv_cnt == 0 ) {
            // Before the first step, if the actor has drifted from spos (squared distance over
            // 0.1), the move finishes immediately without changing anything.
            if ( (this.spos - m_position[m_cmd_task[m_act_cnt]._me[0]]).sqrMagnitude > 0.1f ) {                 // なんか小数点
                return true;
            }
        }

        // An externally set endMVCommand ends the move on this call. The flag is cleared so the
        // next move is not cut short.
        if ( endMVCommand ) {
            endMVCommand = false;
            return true;
        }

        // A span of 0 makes the first call skip the loop and snap straight to the end point.
        mv_cnt++;
        if ( mv_cnt <= moveSpan ) {
            if ( opt == MoveOption.GENSOKU || opt == MoveOption.KASOKU ) {
                // ベクトルはスタート(自分のさっきの座標)からラストの座標に向かうもの.
                Vector2 myPosBase     = new Vector2(spos.x         ,spos.y          );
                Vector2 targetPosBase = new Vector2(epos.x + param1, epos.y + param2);
                float distance  = (targetPosBase - myPosBase).magnitude;
                Vector2 normalizedDelta = ( targetPosBase - myPosBase ).normalized;     // ベクトルを正規化したもののXY座標
                float speed = 0.0f;

                // 減速移動の場合距離の計算が指数関数的に減少するように計算する.
                if ( opt == MoveOption.GENSOKU ) {
                    // Decelerating curve; it reaches the full distance when mv_cnt equals the
                    // span. Example: distance 100, span 4 gives 43.75, 75, 93.75, then 100.
                    speed = -(distance/(moveSpan*moveSpan)) * mv_cnt*mv_cnt + (2*distance/moveSpan)*mv_cnt;
                }
                // 加速移動の場合は距離の計算が指数関数的に増加するように計算する.
                else if ( opt == MoveOption.KASOKU ) {
                    // Accelerating curve. Example: distance 100, span 4 gives 6.25, 25, 56.25,
                    // then 100.
                    speed = distance/(moveSpan*moveSpan) * mv_cnt*mv_cnt;
                }
                m_position[m_cmd_task[m_act_cnt]._me[0]] = myPosBase + speed * normalizedDelta;

                // ここで最終座標を入れているのでスタート地点に戻ることはない.
                if ( moveSpan <= mv_cnt ) {
                    // On the last step of a curved move the exact end point is written and true is
                    // returned. Curved moves therefore finish in span calls.
                    m_position[m_cmd_task[m_act_cnt]._me[0]] = targetPosBase;
                    
                    return true;
                }
            }
            else {
                // Linear path plus a sine arc that subtracts from y. The arc is 0 at both ends and
                // peaks mid-way. Example: span 4, arc height 40 gives -40 at step 2. The linear
                // path reaches the end at step span, then finishes on the next call.
                mov.x = xDelta * mv_cnt;
                mov.y = yDelta * mv_cnt;
                // parmでsin波を作ってるぽい.
                mov.y -= Mathf.Sin((Mathf.PI / moveSpan) * mv_cnt) * escapeParam;
                m_position[m_cmd_task[m_act_cnt]._me[0]] = spos + mov;
            }
            // False asks the caller to run this command again on the next step.
            return false;
        }
        // Reached only once the counter has passed the span; it snaps to the exact offset end
        // point.
        m_position[m_cmd_task[m_act_cnt]._me[0]] = new Vector2(epos.x + param1, epos.y + param2);

        return true;
    }

    /// <summary>
    /// Only when the action has a target: the end point is set from the target's type-B null
    /// position plus an offset from the separated-effect settings. A plain step is then queued.
    /// Without a target nothing is queued.
    /// </summary>
    bool cmd_special_mv(string arg) {
        BattleAction task = m_cmd_task[m_act_cnt];
        string[] moveInfo = arg.Split('_'); 
        Vector2 base_pos = Vector2.zero;
        // 対象が存在する場合.
        if ( 0 < task._you.Count ) {
            spos = m_position[task._me[0]];

            // 相対位置パラメータを初期化.
            var calcParam = new BattleEffectEvangelion();
            calcParam.idx = task._you[0];
            calcParam.nullPosType = NullPosType.B;

            base_pos = GetNullPos( calcParam, false,0 );
            var support = new BattleEffectSeparatedSupport();
            // Settings are looked up for the current action with an empty string. Only startOffset
            // and endOffset are used here.
            BattleEffectSeparatedSupport.BattleEffectSeparatedSettings param = support.GetSeparatedPatternEffect( task, "" );
            // Keys ending in 1 use the start offset and keys ending in 2 the end offset. Any other
            // key leaves epos as it was.
            switch (moveInfo[0])
            {
                case "harainuke1":
                case "gyakuhuu1":
                    epos = new Vector2(base_pos.x + param.startOffset.x, base_pos.y + param.startOffset.y);
                    break;
                case "harainuke2":
                case "gyakuhuu2":
                    epos = new Vector2(base_pos.x + param.endOffset.x, base_pos.y + param.endOffset.y);
                    break;
            }

            mv_cnt = 0;
            m_cmds.Add( "mvcalc" );
            // Passes span (field 1) and arc height (field 4) on with both offsets forced to zero,
            // so cmd_chr_move goes exactly to epos.
            m_cmds_arg.Add("fafa_" + moveInfo[1] + "_0.0_0.0_" + moveInfo[4]);
        }
        return true;
    }

    /// <summary>
    /// Sets the end point from the first target's type-B null position, then queues a plain step.
    /// It reads _you[0] unconditionally, so the action must have a target.
    /// </summary>
    bool cmd_ryuusei_mv_init(string arg)
    {
        BattleAction task	= m_cmd_task[m_act_cnt];
        int me				= task._me	[0];
        float plObjSpace	= 1.5f;

        Vector2 base_pos = Vector2.zero;
        Vector2 init_offset = Vector2.zero;

        string[] moveInfo	= arg.Split('_');

        // 相対位置パラメータを初期化.
        var calcParam = new BattleEffectEvangelion();
        calcParam.idx				  = task._you[0];
        calcParam.isReturnOriginalPos = true;
        calcParam.nullPosType         = NullPosType.B;

        spos = m_position[task._me[0]];
        base_pos = GetNullPos( calcParam, false, 0 );

        // 隕石その１
        if ( moveInfo[0] == "ryuusei0" )
        {
            // "ryuusei0" puts the end point half the target's width to the right of the null
            // position and SCAPEGOAT_WIDTH below it.
            init_offset.x = GetSize(task._you[0], SizeSpecification.HALF_WIDTH, SizeOption.NONE);

            epos = new Vector2( base_pos.x + init_offset.x,	base_pos.y + SCAPEGOAT_WIDTH );
        }
        // 隕石その２
        else
        {
            int tgt = task._you[0];
            init_offset.y = GetSize(me, SizeSpecification.HALF_HEIGHT, SizeOption.NONE);
            // キャラクターかどうか.
            if (tgt < 10)
            {
                // For a character target, the end point sits half the character's width to the left.
                init_offset.x = -GetCharacterSize(tgt, SizeSpecification.HALF_WIDTH);
                epos = new Vector2( base_pos.x + init_offset.x, spos.y );
            }
            else
            {
                // For monster targets the horizontal pull-back is tiered by width. Up to
                // MONSTER_ID_DOBI's width gives a fixed -70×1.5 = -105. Up to monster 49's width
                // gives half-width × -2.0. Wider targets give half-width × -1.5.
                int sizeData0 = GetMonsterSize2(MONSTER_ID_DOBI, SizeSpecification.WIDTH);
                int sizeData1 = GetMonsterSize2(49, SizeSpecification.WIDTH);
                int sizeData2 = GetMonsterSize( tgt, SizeSpecification.WIDTH );
                if ( sizeData2 <= sizeData0 )
                {
                    init_offset.x = -70 * plObjSpace;
                }
                else if ( (sizeData0 < sizeData2) && (sizeData2 <= sizeData1) ) {
                    // Example: a half width of 80 in the middle tier gives 80 × 2.0 = 160 to the
                    // left of the null position.
                    init_offset.x = -GetMonsterSize( tgt, SizeSpecification.HALF_WIDTH ) * ( plObjSpace + 0.5f );
                }
                else {
                    init_offset.x = -GetMonsterSize( tgt, SizeSpecification.HALF_WIDTH ) * plObjSpace;
                }

                epos = new Vector2( base_pos.x + init_offset.x, spos.y );
            }


        }

        mv_cnt = 0;
        m_cmds.Add( "mvcalc" );
        // Same argument rewrite as cmd_special_mv: span and arc height kept, offsets zeroed.
        m_cmds_arg.Add( "fafa_" + moveInfo[1] + "_0_0_" + moveInfo[4] );

        return true;
    }

    /// <summary>
    /// Sets up a move for one target slot, chosen by field 5 (default 0). It records that target's
    /// start and end points in the per-slot arrays and queues a target step command.
    /// </summary>
    bool cmd_target_move_init(string arg, BattleEffect.TargetMoveOption opt = TargetMoveOption.NONE)
    {
        BattleAction task = m_cmd_task[m_act_cnt];
        string[] args = arg.Split('_');

        // The slot must exist both in _you and in tgtmv_count. Otherwise the command finishes
        // without queuing anything.
        int tgt_cut = 6 <= args.Length ? int.Parse(args[5]) : 0;
        if ( task._you.Count <= tgt_cut || tgtmv_count.Length <= tgt_cut )
        {
            return true;
        }

        int me = task._me[0];
        int tgt = task._you[tgt_cut];

        // The target's current position is stored per slot, so several targets can move with
        // independent start points.
        tgt_spos[tgt_cut] = m_position[tgt];

        // An unrecognised keyword leaves tgt_epos for this slot as it was from a previous move.
        // Options below may still overwrite it.
        if ( args[0] == "me" )
        {															// ターゲット別に異なる
            tgt_epos[tgt_cut] = new Vector2	(partypos[me] .x, partypos[me] .y);
        }
        else if ( args[0] == "you" )												// ターゲット別に異なる
        {
            tgt_epos[tgt_cut] = new Vector2	(partypos[tgt].x, partypos[tgt].y);
        }
        else if ( args[0] == "ce" )													// 画面中央
        {
            tgt_epos[tgt_cut] = new Vector2	( 480, 270 );
        }

        float move_offset = 0.0f;
        switch (opt)
        {
            case TargetMoveOption.NAIAGARA_BASUTAA0:
                // The end point is the actor's current position, raised by the actor's half
                // height. Small monsters get MAX_HEAT_X_PARAM more, and mid-size monsters get
                // MUHYOU_ORITINAL_OFFSET - 20 more, with tiers by height against the two reference
                // monsters.
                move_offset = GetSize(me, SizeSpecification.HALF_HEIGHT, SizeOption.NONE);
                if (10 <= tgt)
                {
                    int sizeData0 = GetSize(tgt, SizeSpecification.HEIGHT, SizeOption.NONE);
                    int sizeData1 = GetMonsterSize2(MONSTER_ID_DOBI, SizeSpecification.HEIGHT);
                    int sizeData2 = GetMonsterSize2(MONSTER_ID_SUISYOURYUU, SizeSpecification.HEIGHT);
                    // 1体HPより小さければ.
                    if ( sizeData0 <= sizeData1 )
                    {
                        move_offset += MAX_HEAT_X_PARAM;
                    }
                    else if ( (sizeData1 < sizeData0) && (sizeData0 <= sizeData2) )
                    {
                        move_offset += MUHYOU_ORITINAL_OFFSET - 20.0f;
                    }
                }
                tgt_epos[tgt_cut] = m_position[me];
                tgt_epos[tgt_cut].y -= move_offset;
                break;
            case TargetMoveOption.NAIAGARA_BASUTAA1:
                // The target goes to the actor's current position lowered by twice the actor's
                // height.
                move_offset = GetSize( me, SizeSpecification.HEIGHT, SizeOption.NONE ) * 2;
                tgt_epos[tgt_cut] = m_position[me];
                tgt_epos[tgt_cut].y += move_offset;
                break;

            // 逆一本背負
            case TargetMoveOption.GYAKUIPPONN0:
                {
                // Fixed x of 120. The y value is 270 plus an offset that GetGamenHajiOffsetY
                // returns for this target.
                move_offset = GetGamenHajiOffsetY(tgt);
                tgt_epos[tgt_cut].x = 120f;
                tgt_epos[tgt_cut].y = 270 + move_offset;
                }
                break;
            case TargetMoveOption.GYAKUIPPONN1:
                {
                    Vector2 pos = tgt_spos[tgt_cut];
                    Vector2 pos2 = m_position[me];
                    // The end point starts from the target's own start point. x is then replaced
                    // by the actor's x plus the target's half width, with a size-tier bonus for
                    // monsters.
                    move_offset = GetSize(tgt, SizeSpecification.HALF_WIDTH, SizeOption.NONE);
                    tgt_epos[tgt_cut] = pos;
                    // Only monster targets (index 10 or more) get the size adjustment.
                    if ( 10 <= tgt )
                    {
                        int sizeData0 = GetSize(tgt, SizeSpecification.HEIGHT, SizeOption.NONE);
                        int sizeData1 = GetMonsterSize2(MONSTER_ID_DOBI, SizeSpecification.HEIGHT);
                        int sizeData2 = GetMonsterSize2(MONSTER_ID_SUISYOURYUU, SizeSpecification.HEIGHT);
                    // 1体HPより小さければ.
                    if ( sizeData0 <= sizeData1 )
                        {
                            move_offset += MUHYOU_ORITINAL_OFFSET - 10.0f;
                        }
                        else if ( (sizeData1 < sizeData0) && (sizeData0 <= sizeData2) )
                        {
                            move_offset += MUHYOU_ORITINAL_OFFSET - 20.0f;
                        }
                    }

                    tgt_epos[tgt_cut].x = pos2.x + move_offset;
                    // GetSize returns an int, so the quarter of the half height uses integer
                    // division; for example, 30 / 4 adds 7.
                    tgt_epos[tgt_cut].y += GetSize(tgt, SizeSpecification.HALF_HEIGHT, SizeOption.NONE) / 4;
                }
                break;

            // 超次元・ペルソナ
            case TargetMoveOption.CHOUJIGENN_PERUSONA:
                {
                    // Lowers whatever end point the keyword produced by the target's half height.
                    move_offset = GetSize(tgt, SizeSpecification.HALF_HEIGHT, SizeOption.NONE);
                    tgt_epos[tgt_cut].y += move_offset;
                }
                break;
            // Queues another pass only if the hit landed: not missed, not invalid, and avoid 0. On
            // a miss nothing is queued. Either way it returns before the shared queuing below.
            case TargetMoveOption.ASIBARAI:
                {
                    // 攻撃が当たるアクションなら当たっているかどうか確認する.
                    if ( task._miss[tgt_cut] == false && task._is_invalid[tgt_cut] == false && (int)task._avoid[tgt_cut] == 0 )
                    {
                        // 移動をキャンセル.
                        tgtmv_count[tgt_cut] = 0;
                        // ソートが必要.
                        isNeedMoveCommandSort = true;
                        // 足払いは2回攻撃が確定なので、実行コマンドを足しておく.
                        // ターゲット上げ
                        AddCommand( "tgtmvcalc", arg );
                    }
                    // そうでないならなにもしない.
                    return true;
                }
            default:
                break;
        }

        // The per-slot counter restarts so cmd_target_move begins at step 1 for this slot.
        tgtmv_count[tgt_cut] = 0;

        // ソートが必要だとフラグを立てる.
        isNeedMoveCommandSort = true;

        // MONSTER_INVERT gets its own step command. cmd_target_move mirrors the movement only when
        // the target is a monster.
        if ( opt == TargetMoveOption.KASOKU ) {
            m_cmds.Add( "tgtmvkasokucalc" );
        }
        else if ( opt == TargetMoveOption.GENSOKU ) {
            m_cmds.Add( "tgtmvgensokucalc" );
        }
        // 相手がモンスターの場合は反転する.
        else if ( opt == TargetMoveOption.MONSTER_INVERT ) {
            m_cmds.Add("tgtmvmonreversecalc");
        }
        else {
            m_cmds.Add( "tgtmvcalc" );
        }
        m_cmds_arg.Add( arg );

        return true;
    }


    /// <summary>
    /// Per-step counterpart for one target slot, using the same argument layout as cmd_chr_move
    /// with field 5 as the slot. Unlike the actor version, it has no drift check and no
    /// endMVCommand handling.
    /// </summary>
    bool cmd_target_move(string arg, BattleEffect.TargetMoveOption opt = TargetMoveOption.NONE)
    {
        Vector2 mov = new Vector2();														// 移動-座標構造体
        string[] args = arg.Split('_');
        int tgt_cut = 6 <= args.Length ? int.Parse(args[5]) : 0;
        BattleAction task = m_cmd_task[m_act_cnt];
        if ( task._you.Count <= tgt_cut || tgtmv_count.Length <= tgt_cut )
        {
            return true;
        }

        int tgt = task._you[tgt_cut];
        // Mirroring applies only under MONSTER_INVERT with a target index of 10 or more.
        bool flip = opt == TargetMoveOption.MONSTER_INVERT && !( 10 > tgt );
        int move_span = int.Parse(args[1]);
        float param1 = float.Parse(args[2]);
        float param2 = float.Parse(args[3]);
        float escape_param = float.Parse(args[4]);
        float x_delta = (tgt_epos[tgt_cut].x + param1 - tgt_spos[tgt_cut].x) / move_span;
        float y_delta = (tgt_epos[tgt_cut].y + param2 - tgt_spos[tgt_cut].y) / move_span;

        if (flip)
        {
            // Negating both values runs the linear path in the mirrored x direction from the start
            // point. The final snap uses epos.x minus the original x offset.
            param1 *= -1;
            x_delta *= -1;
        }

        // Each slot counts independently, so targets queued in different slots advance separately.
        tgtmv_count[tgt_cut]++;
        int cur_count = tgtmv_count[tgt_cut];

        if ( cur_count <= move_span )
        {
            if ( opt == BattleEffect.TargetMoveOption.KASOKU || opt == BattleEffect.TargetMoveOption.GENSOKU ) {
                Vector2 myPosBase     = tgt_spos[tgt_cut];
                Vector2 targetPosBase = new Vector2(tgt_epos[tgt_cut].x + param1, tgt_epos[tgt_cut].y + param2);
                float distance  = (targetPosBase - myPosBase).magnitude;
                Vector2 normalizedDelta = ( targetPosBase - myPosBase ).normalized;     // ベクトルを正規化したもののXY座標

                float speed = 0.0f;

                // 減速移動の場合距離の計算が指数関数的に減少するように計算する.
                if ( opt == BattleEffect.TargetMoveOption.GENSOKU ) {
                    // Same decelerating and accelerating curves as the actor move, driven by this
                    // slot's counter.
                    speed = -(distance/(move_span*move_span)) * cur_count*cur_count + (2*distance/move_span)*cur_count;
                }
                // 加速移動の場合は距離の計算が指数関数的に増加するように計算する.
                else if ( opt == BattleEffect.TargetMoveOption.KASOKU ) {
                    speed = distance/(move_span*move_span) * cur_count*cur_count;
                }
                 m_position[m_cmd_task[m_act_cnt]._you[tgt_cut]] = myPosBase + speed * normalizedDelta;


                if ( move_span <= cur_count ) {
                    m_position[m_cmd_task[m_act_cnt]._you[tgt_cut]] = new Vector2(tgt_epos[tgt_cut].x + param1, tgt_epos[tgt_cut].y + param2);
                    return true;
                }
            } else 			{
                // Linear path with the sine arc; for a flipped move x_delta is already negated
                // here.
                mov.x = x_delta * cur_count;
                mov.y = y_delta * cur_count;
                mov.y -= Mathf.Sin((Mathf.PI / move_span) * cur_count) * escape_param;
                m_position[m_cmd_task[m_act_cnt]._you[tgt_cut]] = tgt_spos[tgt_cut] + mov;
            }
            return false;
        }
        // After the span this snaps to the offset end point, including the negated x offset when
        // flipped.
        m_position[m_cmd_task[m_act_cnt]._you[tgt_cut]] = new Vector2(tgt_epos[tgt_cut].x + param1, tgt_epos[tgt_cut].y + param2 );
        return true;
    }

    /// <summary>
    /// Instantly places the actor; no step command is queued. The argument is keyword, x offset, y
    /// offset and an optional null-position type.
    /// </summary>
    bool cmd_chr_teleportation(string arg, BattleEffect.TeleportationOption opt = TeleportationOption.NORMAL) {
        string[] args = arg.Split('_');
        string target   = args[0];
        float param1 = float.Parse(args[1]);
        float param2 = float.Parse(args[2]);

        // フェイヤー・クラッカのみ、戦闘前の場合は座標が0になっている.
        if (opt == BattleEffect.TeleportationOption.FAIYA_KURAKKA) {
            // Only for FAIYA_KURAKKA, the x offset is zeroed while IsNoneMoveBeforeBattle is true.
            param1 = IsNoneMoveBeforeBattle() ? 0.0f : param1;
        }
        BattleAction task = m_cmd_task[m_act_cnt];
        int me = task._me[0];
        // _you[0] is read before the keyword is checked, so a target must exist even for "me" and
        // "ce".
        int tgt = task._you[0];

        var calcParam = new BattleEffectEvangelion();
        calcParam.isReturnOriginalPos = true;
        // Null-position type C is the default. Field 3, when present, overrides it for "me" and
        // "you".
        calcParam.nullPosType = NullPosType.C;
        Vector2 base_pos = Vector2.zero;
        if ( target == "me" ) {
            calcParam.idx = me;
            if ( 3 < args.Length ) {
                calcParam.nullPosType = GetNullPosType(args[3]);
            }
            base_pos = GetNullPos(calcParam, false, 0);
            m_position[me] = new Vector2(base_pos.x + param1, base_pos.y + param2);
        } else if ( target == "you" ) {
            calcParam.idx = tgt;
            if ( 3 < args.Length ) {
                calcParam.nullPosType = GetNullPosType(args[3]);
            }
            base_pos = GetNullPos(calcParam, false, 0);
            // Uses the target's null position but moves the actor there, not the target.
            m_position[me] = new Vector2(base_pos.x + param1, base_pos.y + param2);
        } else if ( target == "ce" ) {														// 画面中央
            // Centre placement ignores null positions and offsets only from (480, 270).
            m_position[m_cmd_task[m_act_cnt]._me[0]] = new Vector2( 480f + param1, 270f + param2 );
        }

        return true;
    }

    /// <summary>
    /// Resets the flash counter, sets m_colorEff's animation index to 5 and queues the flash step
    /// with the same argument, which is the step count.
    /// </summary>
    bool cmd_flash_init(string arg)
    {
        mv_tgt_cnt = 0;
        m_colorEff.m_cur_anim_idx = 5;
        m_cmds.Add("flashcalc");
        m_cmds_arg.Add(arg);

        return true;
    }

    /// <summary>
    /// Counts calls until the parsed count is reached. Example: count 3 returns false, false, then
    /// true. A count of 1 or less finishes on the first call.
    /// </summary>
    bool cmd_flash(string arg)
    {
        int count = int.Parse(arg);

        mv_tgt_cnt++;
        if ( mv_tgt_cnt < count )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Draws one semi-transparent white overlay unless any target missed. _miss is indexed in step
    /// with _you, so it must be at least as long.
    /// </summary>
    bool cmd_screen_flash(string arg)
    {
        int idx;
        List<int> you = m_cmd_task[m_act_cnt]._you;
        List<bool> miss = m_cmd_task[m_act_cnt]._miss;
        for (idx = 0; idx < you.Count; idx++)
        {
            // A single missed target cancels the whole flash, including the field-object priority
            // change.
            if (miss[idx])
            {
                return true;
            }
        }
        Color32 color = new Color32(255, 255, 255, 96); // 0x60FFFFFF

        // 変則的なコードですが、
        // 4.3ではフィールドオブジェクト自体のPriorityは,
        // 変えられないことに今更気づきました
        // エフェクトの前に背景オブジェクトを持ってこれないので、
        // 無念ではありますが、しょうがありません
        if (GameCore.m_battle.bgMap != null && 0 < GameCore.m_battle.bgMap.m_fld_list.Count)
        {
            // 実装自体は、BattleFader.Enterの背景プライオリティの変更をヒントに
            foreach( FldObject fldObj in GameCore.m_battle.bgMap.m_fld_list) {
                // 除外.
                if ( IsExclusionFld(fldObj )) {
                    // Excluded field objects keep their priority. All others are raised to
                    // PRIORITY_BATTLE_FLD before the fill.
                    continue;
                }
                // 前面に持ってくる
                fldObj.SetPriority(PRIORITY_BATTLE_FLD);
            }
        }
        // The rectangle starts at the origin with width JIGEN_BG_MAX_PARAM and height 540. It is
        // drawn at PRIORITY_BATTLE_FADE with alpha 96 of 255.
        GS.FillRect(0, 0, PRIORITY_BATTLE_FADE, JIGEN_BG_MAX_PARAM, 540f, color);
        return true;
    }

    /// <summary>
    /// Queues one shield animation per shielded target. A numeric field 0 restricts this to that
    /// slot index; any non-numeric value means all slots. isFollowing appends "_follow" to each
    /// argument.
    /// </summary>
    bool cmd_shield_control(string arg, bool isFollowing = false)
    {
        string[] args = arg.Split('_');
        int shield_idx = -1;
        bool isIndex = int.TryParse(args[0], out shield_idx);
        BattleAction task = m_cmd_task[m_act_cnt];
        
        int idx;
        for( idx=0;idx < task._you.Count;idx++)
        {
            int you = task._you[idx];
            
            if (task._shield.Contains(you))
            {
                // Example: _you [10, 11], _shield contains 11, field "1" queues "you_11". Field
                // "0" queues nothing because slot 0 is not shielded.
                if (isIndex && idx != shield_idx) {
                    continue;
                }
                m_cmds.Add("sld_th"); // ｱﾆﾒｰｼｮﾝ実行
                m_cmds_arg.Add("you_"+you +(isFollowing ? "_follow":string.Empty));
            }
        }

        return true;
    }


    /// <summary>
    /// Decides whether one target slot plays a damage motion. The invalid flag wins first. Any
    /// _helth other than 2 plays. Under _helth 2, only the values -10000 and -10001 suppress it.
    /// </summary>
    bool CheckDamageMotionInner(int _target_index)
    {
        BattleAction task = m_cmd_task[m_act_cnt];
        //複数回攻撃で最初からダメージモーション無効フラグが入っていた時はダメージモーションを再生しない
        if (task._dmg_motion_invalid_flag[_target_index]) {
            return false;
        }

        if (task._helth[_target_index] == 2)
        {	// 変化の種類が武器紙切り口の場合
            // -10004 is checked separately but returns true, the same as any other value that is
            // not -10000 or -10001.
            if (task._value[_target_index] == -10004)
            {
                return true;
            }
            if (task._value[_target_index] != -10000 &&
                task._value[_target_index] != -10001)
            {	// 状態異常無効ではない場合
                return true;
            }
        }
        else
        {
            return true;
        }
        return false;
    }

    // 攻撃後にポジション入れ替わるやつチェック。　
    bool CanDmgAfterPartyPos()
    {
        // Non-player skills always allow the post-damage position swap. For player skills only ids
        // 122 and 215 allow it; 158, 159 and 187 return false just as the default does.
        BattleAction act = GetTask();
        if (IsPlayerSkill(act._animationType))
        {
            switch (act._skill_id)
            {
                    case 158:
                    case 159:
                    case 187:
                        return false;
                    case 122:
                    case 215:
                        return true;
                    default:
                        return false;
            }
        }

        return true;
    }


    // 魚state石化
    bool cmd_dmg_gyoushi_sekika(string arg, BattleEffect.DmgMotionType _motion_type = BattleEffect.DmgMotionType.NORMAL)
    {
        // For a stoned first target, slot 0's damage-motion flag is set before delegating.
        // CheckDamageMotionInner(0) then returns false for the rest of this action.
        BattleAction task = m_cmd_task[m_act_cnt];
        //相手が石化している場合ダメージモーションは行わない
        if (task._you_bad_status_act[0] == BattleLogic.kind_id_bad_status_0.STONE) {
            // For a stoned target, the invalid flag on the first slot is set before the damage
            // init runs.
            task._dmg_motion_invalid_flag[0] = true;
        }
        // Whatever cmd_damaged_init returns is passed back unchanged, so completion depends on
        // that method.
        return cmd_damaged_init( arg, _motion_type );
    }

}
