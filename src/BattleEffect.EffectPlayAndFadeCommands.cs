/*
 * Runs battle effect commands that take an underscore-separated argument string. Each *_init
 * method creates a sprite effect in a shared EffectData slot chosen by the first token, then
 * positions, scales, prioritises and starts it for the current action m_cmd_task[m_act_cnt]. It
 * then appends a follow-up command name to m_cmds and the same argument to m_cmds_arg. The
 * follow-up methods re-parse that argument to find the slot and return false while the effect
 * plays; once IsEnd is true they hide it, call Term, null the slot and return true. Actor indices
 * below 10 are handled as player-side slots and indices of 10 or more as monster slots
 * (m_monsters[idx - 10]). The fade methods parse levels, colours and frame counts, pass them to
 * the battle faders and return true at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class BattleEffect
{
    /// <summary>
    /// Sets up an EqualMagni effect from "index_animePat_target[_frame[_flag[_scaleRate]]]". The
    /// target token "me", "you", "ce" or "ss" picks the anchor, and any other value leaves the
    /// effect wherever CreateEffect put it. The fifth token is read for both "under" (low priority)
    /// and "scl" (size from GetEffectRatio), so a single command can ask for only one of them.
    /// </summary>
    private bool cmd_equalmagni_sso_play_init(string arg)
    {
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        // The action stays null when there is no task list, and skillId, meIdx and youIdx then
        // stay 0. The "ce" and "ss" branches can still run in that case, and they treat youIdx 0
        // as a player-side target.
        BattleAction battleAction = null;
        if (this.m_cmd_task != null && this.m_cmd_task.Count > 0)
        {
            battleAction = this.m_cmd_task[this.m_act_cnt];
        }
        int skillId = 0;
        int meIdx = 0;
        int youIdx = 0;
        if (battleAction != null)
        {
            skillId = battleAction._skill_id;
            if (battleAction._me.Count > 0)
            {
                meIdx = this.m_cmd_task[this.m_act_cnt]._me[0];
            }
            if (battleAction._you.Count > 0)
            {
                youIdx = this.m_cmd_task[this.m_act_cnt]._you[0];
            }
        }
        int index = int.Parse(args[0]);
        int anime_pat = int.Parse(args[1]);
        string target = args[2];
        int targetIdx = 0;
        Vector2 pos = EffectData.ZERO_VECTOR;
        Vector2 offset = EffectData.ZERO_VECTOR;
        Vector2 scale = EffectData.ONE_VECTOR;
        BattleLogic.kind_id_skill_main_target mainTarget = this.GetMainTarget();
        // The fifth token "under" drops the effect to priority 2621 instead of 5000. Effect
        // indices listed in emPriorityLowEffectDataNum get the low priority even without it.
        bool isLowPriority = 5 <= args.Length && args[4] == "under";

        if (EffectData.emPriorityLowEffectDataNum.Contains(index))
        {
            isLowPriority = true;
        }

        float scaleRate = 1f;
        // The sixth token multiplies the base scale; "1.5" turns (1, 1) into (1.5, 1.5). If
        // parsing fails, scale stays (1, 1). This scale only reaches the sprite through the
        // mirrored SetScale or the index 39 monster-target path below, and "scl" replaces it
        // outright.
        if (6 <= args.Length && float.TryParse(args[5], out scaleRate))
        {
            scale *= scaleRate;
        }
        BattleEffectEvangelion evangelion = new BattleEffectEvangelion();
        BattleEff.Support.SeparatedSupportArrow separatedSupportArrow = new BattleEff.Support.SeparatedSupportArrow();
        this.CreateEffect(EffectType.EQUAL_MAGNI, index);
        EffectData.equal_magni_sso[index].SetVisible(true);
        EffectData.equal_magni_sso[index].SetPriority(isLowPriority ? 2621 : 5000);
        EffectData.equal_magni_sso[index].m_loop = false;
        EffectData.equal_magni_sso[index].PlayBattleEff(anime_pat);
        // A numeric fourth token jumps the animation that was just started to that frame. "none"
        // or a non-number leaves it at its start frame.
        if (3 < args.Length && args[3] != "none" && int.TryParse(args[3], out int index_num))
        {
            EffectData.equal_magni_sso[index].SetCurFrame(index_num);
        }
        // These indices get priority 2622 whatever the "under" flag or the low-priority list
        // chose, because this override runs after the earlier SetPriority.
        if (index == 63 || index == 149 || index == 171 || index == 174 || index == 181)
        {
            EffectData.equal_magni_sso[index].SetPriority(2622);
        }
        if (this.m_cmd_task != null && 0 < this.m_cmd_task.Count)
        {
            if (index == 171)
            {
                EffectData.equal_magni_sso[index].SetPriority(2622);
            }
            // Decides whether the effect is mirrored horizontally. For a player-side actor the
            // decision comes from partyAttack.IsApplyInvert. For a monster actor mirroring is the
            // default, and only a "you" target can clear it: an enemy-target skill hitting a
            // monster slot, an ally-target skill hitting a player slot, or skill 228 aimed at
            // itself.
            bool isInvert = false;
            if (meIdx < 10)
            {
                //ここに反転処理
                isInvert = this.partyAttack.IsApplyInvert(battleAction, index);
            }
            else
            {
                isInvert = true;
                if (target == "you")
                {
                    if (mainTarget == BattleLogic.kind_id_skill_main_target.ENEMY)
                    {
                        if (10 <= youIdx)
                        {
                            isInvert = false;
                        }
                    }
                    else if (mainTarget == BattleLogic.kind_id_skill_main_target.ALLY)
                    {
                        if (youIdx < 10)
                        {
                            isInvert = false;
                        }
                    }
                    else if (mainTarget == BattleLogic.kind_id_skill_main_target.MYSELF && skillId == 228)
                    {
                        isInvert = false;
                    }
                }
            }
            // Mirroring negates only the x scale, so the "under"/scale-rate size is kept while the
            // sprite faces the other way.
            if (isInvert)
            {
                offset.x = 5f;
                offset.y = MUHYOU_ORITINAL_OFFSET;
                EffectData.equal_magni_sso[index].SetScale(-scale.x, scale.y);
            }
            else
            {
                offset.x = (int)EffectData.GetEffectOffset(index, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni).x;
                offset.y = (int)EffectData.GetEffectOffset(index, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni).y;
            }
            if (this.m_cmd_task[this.m_act_cnt]._you.Count > 0)
            {
                if (this.m_cmd_task[this.m_act_cnt]._you[0] < 10)
                {
                    offset.x = (int)EffectData.GetEffectOffset(index, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni).x;
                    offset.y = (int)EffectData.GetEffectOffset(index, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni).y;
                }
                else
                {
                    offset.x = 5f;
                    offset.y = MUHYOU_ORITINAL_OFFSET;
                }
            }
        }
        // Anchors the effect on the acting unit. Player-side actors use the EffectTarget.Player
        // offset and GetNullPos(..., true, 0). Monster actors use a null-position type worked out
        // from the animation type and effect index.
        if (target == "me")
        {
            targetIdx = this.m_cmd_task[this.m_act_cnt]._me[0];
            evangelion.idx = targetIdx;
            if (targetIdx < 10)
            {
                evangelion.offX = (int)EffectData.GetEffectOffset(index, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni).x;
                evangelion.offY = (int)EffectData.GetEffectOffset(index, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni).y;
                pos = this.GetNullPos(evangelion, true, 0);
                // "scl" swaps any earlier scale for a square ratio from GetEffectRatio. Because
                // SetScale is called with positive values here, it also removes any mirroring
                // applied above.
                if (4 < args.Length && args[4] == "scl")
                {
                    float ratio = this.GetEffectRatio(targetIdx, battleAction._skill_id, battleAction._animationType);
                    scale = new Vector2(ratio, ratio);
                    EffectData.equal_magni_sso[index].SetScale(scale.x, scale.y);
                }
                if (skillId == 171 && index == INOCHI_KAIFUKU_FRAME_LV1)
                {
                    pos.x -= 55f;
                    pos.y += MAX_HEAT_X_PARAM;
                }
                // For effects 161 and 182, the separated support arrow decides whether to flip the
                // sprite. It sets scale to exactly (-1, 1), discarding "scl" or scale-rate sizing.
                if (index == 161 || index == 182)
                {
                    if (separatedSupportArrow.IsReverse(battleAction))
                    {
                        EffectData.equal_magni_sso[index].SetScale(-1f, 1f);
                    }
                }
            }
            else
            {
                int animationType = battleAction._animationType;
                evangelion.nullPosType = this.GetNullPosType(animationType, BattleEffect.EffectType.EQUAL_MAGNI, index);
                pos = this.GetNullPos(evangelion, false, 0);
                if (4 < args.Length && args[4] == "scl")
                {
                    float ratio = this.GetEffectRatio(targetIdx, battleAction._skill_id, battleAction._animationType);
                    scale.x = ratio;
                    scale.y = ratio;
                    EffectData.equal_magni_sso[index].SetScale(scale.x, scale.y);
                }
                // From here on, the side of the first target steers the nudges. With effect 39 and
                // a monster target, the unmirrored scale is reapplied and the sprite moves 24
                // left; with a player target it moves 24 right. Skill 171 with
                // INOCHI_KAIFUKU_FRAME_LV1 moves 34 toward the same side.
                bool isYouPlayer = youIdx < 10;
                if (index == 39)
                {
                    if (!isYouPlayer)
                    {
                        EffectData.equal_magni_sso[index].SetScale(scale.x, scale.y);
                        pos.x -= 24f;
                    }
                    else
                    {
                        pos.x += 24f;
                    }
                }
                if (skillId == 171 && index == INOCHI_KAIFUKU_FRAME_LV1)
                {
                    pos.x += isYouPlayer ? 34f : -34f;
                }
                if (skillId == 178)
                {
                    pos.x += 55f;
                }
            }
            EffectData.equal_magni_sso[index].SetPos(pos.x, pos.y);
        }
        else if (target == "you")
        {
            // Anchors on the first target, which must exist for this branch. The adjustments below
            // are fixed per-index and per-skill pixel nudges added after GetNullPos.
            targetIdx = this.m_cmd_task[this.m_act_cnt]._you[0];
            evangelion.idx = targetIdx;
            if (targetIdx < 10)
            {
                evangelion.offX = (int)EffectData.GetEffectOffset(index, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni).x;
                evangelion.offY = (int)EffectData.GetEffectOffset(index, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni).y;
                // When a listed skill targets the actor itself, isReturnOriginalPos is set before
                // GetNullPos so the anchor is computed with that flag.
                if (targetIdx == meIdx && EffectData.emplayPCSelfAttackUseOriginalPosSkillIDs.Contains(skillId))
                {
                    evangelion.isReturnOriginalPos = true;
                }
                pos = this.GetNullPos(evangelion, true, 0);
                if (index == 1)
                {
                    pos.x += MAX_HEAT_X_PARAM;
                    pos.y += MAX_HEAT_X_PARAM;
                }
                if (index == 2)
                {
                    pos.y += 10f;
                }
                if (index == 4)
                {
                    pos.y += 10f;
                }
                if (index == 5)
                {
                    pos.x -= 30f;
                    pos.y += 10f;
                }
                if (index == 6)
                {
                    pos.y += 10f;
                }
                if (index == 100)
                {
                    pos.y += MAX_HEAT_X_PARAM;
                }
                // Animation type 0 nudges are keyed on effect index and each is an independent if,
                // so every match applies. The type 1 block after it is an else-if chain on skill
                // id, where only the first matching skill applies.
                if (battleAction._animationType == 0)
                {
                    if (index == 106 || index == 217)
                    {
                        pos.y += 45f;
                    }
                    if (index == 144)
                    {
                        pos.x += -5f;
                        pos.y += 25f;
                    }
                    if (index == 53)
                    {
                        pos.x += 20f - Character.SCALE_X * 24f / 2f - 6f;
                        pos.y += 9f;
                    }
                    if (index == 139)
                    {
                        pos.y += 21f;
                    }
                    if (index == 9)
                    {
                        pos.x += 14f;
                        pos.y += 30f;
                    }
                    if (index == 220 || index == 169)
                    {
                        pos.x += 7f;
                        pos.y += 52f;
                    }
                    if (index == 155)
                    {
                        pos.x += 10f;
                        pos.y += 12f;
                    }
                    if (index == 94)
                    {
                        pos.x += 10f;
                        pos.y += 12f;
                    }
                    if (index == 154)
                    {
                        pos.x += 10f;
                        pos.y += 12f;
                    }
                    if (index == 76)
                    {
                        pos.x += -11f;
                        pos.y += 24f;
                    }
                    if (index == 77)
                    {
                        pos.y += 42f;
                    }
                }
                if (battleAction._animationType == 1)
                {
                    if (skillId == 72)
                    {
                        pos.x += 3f;
                        pos.y += MAX_HEAT_X_PARAM;
                    }
                    else if (skillId == 74)
                    {
                        pos.y += 12f;
                    }
                    else if (skillId == 100)
                    {
                        pos.x -= MAX_HEAT_X_PARAM;
                        pos.y += MAX_HEAT_X_PARAM;
                    }
                    else if (skillId == 101)
                    {
                        pos.x -= MAX_HEAT_X_PARAM;
                        pos.y += MAX_HEAT_X_PARAM;
                    }
                    else if (skillId == 53)
                    {
                        pos.x -= 4f;
                        pos.y += 27f;
                    }
                    else if (skillId == 81)
                    {
                        pos.x += -25f;
                        pos.y += 21f;
                    }
                    else if (skillId == 56)
                    {
                        pos.x += 7f;
                        pos.y += OOTUNAMI_SARAWARE_X;
                    }
                    else if (skillId == 58)
                    {
                        pos.x -= 10f;
                        pos.y += 25f;
                    }
                    else if (skillId == 170 && index == 20)
                    {
                        pos.y += 30f;
                    }
                    else if (skillId == 187)
                    {
                        pos.x += 25f;
                        pos.y += OOTUNAMI_SARAWARE_X;
                    }
                    else if (skillId == 82)
                    {
                        pos.y += 26f;
                    }
                    else if (skillId == 114)
                    {
                        pos.x += 3f;
                        pos.y += 25f;
                    }
                    else if (skillId == 67 || skillId == 240)
                    {
                        if (index == 1)
                        {
                            pos.x -= MAX_HEAT_X_PARAM;
                            pos.y += 3f;
                        }
                    }
                }
                if (4 < args.Length && args[4] == "scl")
                {
                    float ratio = this.GetEffectRatio(targetIdx, battleAction._skill_id, battleAction._animationType);
                    scale = new Vector2(ratio, ratio);
                    EffectData.equal_magni_sso[index].SetScale(scale.x, scale.y);
                }
            }
            else
            {
                // Monster-side target: the position comes from the null-position type. Effect 134
                // is pushed right by half the target's width plus 30, so a target 80 wide moves it
                // 70 to the right.
                int animationType2 = battleAction._animationType;
                evangelion.nullPosType = this.GetNullPosType(animationType2, BattleEffect.EffectType.EQUAL_MAGNI, index);
                pos = this.GetNullPos(evangelion, false, 0);
                if (index == 77)
                {
                    pos.y += 12f;
                }
                if (index == 7)
                {
                    pos.y += -37f;
                }
                if (index == 134)
                {
                    pos.x += this.GetSize(targetIdx, BattleEffect.SizeSpecification.HALF_WIDTH, BattleEffect.SizeOption.NONE) + 30f;
                }
                // On monster targets, "scl" also mirrors x. The one exception is effect 102 under
                // animation type 0, which keeps a positive x scale.
                if (4 < args.Length && args[4] == "scl")
                {
                    float ratio = this.GetEffectRatio(targetIdx, battleAction._skill_id, battleAction._animationType);
                    scale = new Vector2(ratio, ratio);
                    if (battleAction._animationType == 0)
                    {
                        if (index != 102)
                        {
                            scale.x = -scale.x;
                        }
                    }
                    else
                    {
                        scale.x = -scale.x;
                    }
                    EffectData.equal_magni_sso[index].SetScale(scale.x, scale.y);
                }
            }
            EffectData.equal_magni_sso[index].SetPos(pos.x, pos.y);
        }
        else if (target == "ce")
        {
            // The "ce" target uses the fixed anchor (480, 270) and a scale that starts at (1, 1),
            // which replaces any earlier mirroring or scale rate. For effect 120 with youIdx 2, x
            // becomes 650; with youIdx 12 it becomes 360.
            float scaleX = 1f;
            float scaleY = 1f;
            Vector2 center = new Vector2(480, 270);
            if (index == 120)
            {
                center.x += youIdx < 10 ? 170f : -120f;
            }
            else if (index == 40)
            {
                // While BattleWork.nahato_zyi_ga_battle_flag is set, effect 40 picks its shift
                // from IsTargetOnRightSide instead of from the first target's index.
                if (BattleWork.nahato_zyi_ga_battle_flag)
                {
                    center.x += IsTargetOnRightSide() ? 170f : -120f;
                }
                else
                {
                    center.x += youIdx < 10 ? 170f : -120f;
                }
            }
            else if (index == 73)
            {
                scaleX = youIdx < 10 ? -1f : 1f;
            }
            else if (index == 95)
            {
                scaleX = youIdx < 10 ? -1f : 1f;
            }
            // These skill-specific tweaks check battleAction for null because this branch can run
            // without a task list. Each one also requires a specific animation type and target
            // side.
            if (battleAction != null && battleAction._skill_id == 59 && battleAction._animationType == 1 && youIdx < 10)
            {
                scaleX = -1f;
            }
            if (battleAction != null && battleAction._skill_id == 175 && battleAction._animationType == 0 && youIdx < 10)
            {
                center.x += 300f;
            }
            if (battleAction != null && battleAction._skill_id == 149 && battleAction._animationType == 0 && index == 179 && 10 <= youIdx)
            {
                center.x += -240f;
            }
            EffectData.equal_magni_sso[index].SetPos(center);
            EffectData.equal_magni_sso[index].SetScale(scaleX, scaleY);
        }
        else if (target == "ss")
        {
            // The "ss" target chooses one of two fixed points by the first target's side, and it
            // sets no scale.
            if (youIdx < 10)
            {
                EffectData.equal_magni_sso[index].SetPos(720f, 270f);
            }
            else
            {
                EffectData.equal_magni_sso[index].SetPos(390f, 270f);
            }
        }
        // Queues the follow-up that waits for this effect to finish. It carries the same argument
        // so the follow-up can re-read the effect index from the first token.
        this.m_cmds.Add("emplaycalc");
        this.m_cmds_arg.Add(arg);
        return true;
    }

    /// <summary>
    /// Follow-up for the EqualMagni play command. It calls kokuryu_geki_enemy_move with the same
    /// argument on every pass, before any check. It returns true at once if the slot is already
    /// empty and false while the animation runs. Unlike the init, it reads _me[0] without a guard,
    /// so the current action needs at least one actor.
    /// </summary>
    private bool cmd_equalmagni_sso_play(string arg)
    {
        kokuryu_geki_enemy_move(arg);

        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        int meIdx = battleAction._me[0];
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        int effIdx = int.Parse(args[0]);
        if (EffectData.equal_magni_sso[effIdx] == null)
        {
            return true;
        }
        // For effect 160 on a player skill, the sprite is moved to the actor's current m_position
        // on every pass, so it follows the actor while it plays.
        if (this.IsPlayerSkill(battleAction._animationType) && effIdx == 160 && EffectData.equal_magni_sso[effIdx] != null)
        {
            EffectData.equal_magni_sso[effIdx].SetPos(this.m_position[meIdx].x, this.m_position[meIdx].y);
        }
        if (EffectData.equal_magni_sso[effIdx].IsEnd())
        {
            EffectData.equal_magni_sso[effIdx].SetVisible(false);
            EffectData.equal_magni_sso[effIdx].Term();
            EffectData.equal_magni_sso[effIdx] = null;
            // When effect 18 ends for skill 90 or 189, and the animation type is 0 and the hit on
            // a monster target was not a miss, not invalid and not avoided, the monster plays the
            // DEATH_GOLD colour animation. All 8 ssObjs entries for that target are then
            // terminated and cleared, along with its isBadEffectDraw flags.
            if (effIdx == 18)
            {
                if (battleAction._skill_id == 90 ||
                    battleAction._skill_id == 189)
                {
                    if (battleAction._animationType == 0 &&
                        !battleAction._miss[0] &&
                        !battleAction._is_invalid[0] &&
                        ((int)battleAction._avoid[0] == 0) &&
                        battleAction._you[0] >= 10)
                    {
                        // _you holds battle indices where monsters start at 10, so index 12 is
                        // m_monsters[2]. ssObjs and isBadEffectDraw are indexed by the raw battle
                        // index.
                        int monsterIdx = battleAction._you[0] - 10;
                        this.m_monsters[monsterIdx].PlayColorAnim(Monster.ColorAnim.DEATH_GOLD);
                        for (int i = 0; i < 8; i++)
                        {
                            if (this.ssObjs[battleAction._you[0], i] != null)
                            {
                                this.ssObjs[battleAction._you[0], i].Term();
                            }
                            this.ssObjs[battleAction._you[0], i] = null;
                            this.isBadEffectDraw[battleAction._you[0], i] = false;
                        }
                    }
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets up a mirrored EqualMagni effect from "index_animePat_target". Scale is always (-1, 1)
    /// and priority 5000, except effect 63, which gets 2600. Side offsets are fixed at (9, 22) for
    /// player slots and (5, MUHYOU_ORITINAL_OFFSET) for monster slots, and a missing target leaves
    /// the "you" offsets at 0. The "ce" target uses the fixed point (480, 270).
    /// </summary>
    private bool cmd_equalmagni_sso_play_rev_init(string arg)
    {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        List<int> you = battleAction._you;
        int meIdx = 0;
        int youIdx = 0;
        if (battleAction != null)
        {
            if (battleAction._me.Count > 0)
            {
                meIdx = this.m_cmd_task[this.m_act_cnt]._me[0];
            }
            if (battleAction._you.Count > 0)
            {
                youIdx = this.m_cmd_task[this.m_act_cnt]._you[0];
            }
        }
        BattleEffectEvangelion evangelion = new BattleEffectEvangelion();
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        int index = int.Parse(args[0]);
        int anime_pat = int.Parse(args[1]);
        string target = args[2];
        Vector2 pos = EffectData.ZERO_VECTOR;
        this.CreateEffect(EffectType.EQUAL_MAGNI, index);
        int meOffX = 0;
        int meOffY = 0;
        int youOffX = 0;
        int youOffY = 0;
        EffectData.equal_magni_sso[index].SetVisible(true);
        EffectData.equal_magni_sso[index].SetPriority(5000);
        EffectData.equal_magni_sso[index].SetScale(-1f, 1f);
        EffectData.equal_magni_sso[index].m_loop = false;
        EffectData.equal_magni_sso[index].PlayBattleEff(anime_pat);
        if (index == 63)
        {
            EffectData.equal_magni_sso[index].SetPriority(2600);
        }
        if (meIdx < 10)
        {
            meOffX = 9;
            meOffY = 22;
        }
        else
        {
            meOffX = 5;
            meOffY = (int)MUHYOU_ORITINAL_OFFSET;
        }
        if (0 < you.Count)
        {
            if (youIdx < 10)
            {
                youOffX = 9;
                youOffY = 22;
            }
            else
            {
                youOffX = 5;
                youOffY = (int)MUHYOU_ORITINAL_OFFSET;
            }
        }
        if (target == "me")
        {
            evangelion.idx = meIdx;
            evangelion.offX = meOffX;
            evangelion.offY = meOffY;
            int animationType = battleAction._animationType;
            evangelion.nullPosType = this.GetNullPosType(animationType, BattleEffect.EffectType.EQUAL_MAGNI, index);
            // The GetNullPos flag follows the side of the anchored unit: true for indices below
            // 10, false for 10 or more.
            pos = ((meIdx >= 10) ? this.GetNullPos(evangelion, false, 0) : this.GetNullPos(evangelion, true, 0));
            EffectData.equal_magni_sso[index].SetPos(pos.x, pos.y);
        }
        else if (target == "you")
        {
            evangelion.idx = youIdx;
            evangelion.offX = youOffX;
            evangelion.offY = youOffY;
            int animationType2 = battleAction._animationType;
            evangelion.nullPosType = this.GetNullPosType(animationType2, BattleEffect.EffectType.EQUAL_MAGNI, index);
            pos = ((youIdx >= 10) ? this.GetNullPos(evangelion, false, 0) : this.GetNullPos(evangelion, true, 0));
            if (index == 146 && youIdx < 10)
            {
                pos.x += -2f;
                pos.y += 32f;
            }
            EffectData.equal_magni_sso[index].SetPos(pos.x, pos.y);
        }
        else if (target == "ce")
        {
            EffectData.equal_magni_sso[index].SetPos(480f, 270f);
        }
        // Queues "emrevcalc" with the same argument, so the next step finds this slot by the same
        // first token.
        this.m_cmds.Add("emrevcalc");
        this.m_cmds_arg.Add(arg);
        return true;
    }

    /// <summary>
    /// Follow-up for the mirrored play. It restores scale to (1, 1), hides the effect, terminates
    /// it and frees the slot once it ends. It has no null check, so the slot must still hold the
    /// effect the init created.
    /// </summary>
    private bool cmd_equalmagni_sso_play_rev(string arg)
    {
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        int effIdx = int.Parse(args[0]);
        if (EffectData.equal_magni_sso[effIdx].IsEnd())
        {
            EffectData.equal_magni_sso[effIdx].SetScale(1f, 1f);
            EffectData.equal_magni_sso[effIdx].SetVisible(false);
            EffectData.equal_magni_sso[effIdx].Term();
            EffectData.equal_magni_sso[effIdx] = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets up a monster effect from "index_animePat_target[_addX_addY]". opt picks the starting
    /// priority: 2621 low, 5010 high, otherwise 5000. MIKIRI_TADAN also changes which follow-up
    /// gets queued. When isForceIgnoreOffset is set, the computed position is replaced by a fixed
    /// anchor for the null-position type.
    /// </summary>
    private bool cmd_monster_effect_play_init(string arg, MonsterEffectPlayOption opt = MonsterEffectPlayOption.NONE, bool isForceIgnoreOffset = false)
    {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        int meIdx = battleAction._me[0];
        int youIdx = -1;
        int skill_id = battleAction._skill_id;
        Vector2 pos = Vector2.zero;
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        int index = int.Parse(args[0]);
        int anime_pat = int.Parse(args[1]);
        string target = args[2];
        float addX = 0f;
        float addY = 0f;
        // The extra x/y offsets are read only when at least five tokens exist, and they are
        // applied only to the "you" target.
        if (5 <= args.Length)
        {
            addX = float.Parse(args[3]);
            addY = float.Parse(args[4]);
        }
        // youIdx stays -1 when the action has no target. A -1 would count as player-side in the "<
        // 10" checks, but those checks only run when a target exists.
        if (0 < this.m_cmd_task[this.m_act_cnt]._you.Count)
        {
            youIdx = battleAction._you[0];
        }
        BattleEffectEvangelion evangelion = new BattleEffectEvangelion();
        int priority = 5000;
        switch (opt)
        {
            case MonsterEffectPlayOption.PRIORITY_LOW:
                {
                    priority = 2621;
                    break;
                }
            case MonsterEffectPlayOption.PRIORITY_HIGH:
                {
                    priority = 5010;
                    break;
                }
            default:
                {
                    priority = 5000;
                    break;
                }
        }
        this.CreateEffect(EffectType.MONS_EFF, index);
        EffectData.mons_eff[index].SetVisible(true);
        EffectData.mons_eff[index].SetPriority(priority);
        EffectData.mons_eff[index].m_loop = false;
        EffectData.mons_eff[index].PlayBattleEff(anime_pat);
        // IsMonEffChangePriority can override the priority chosen from opt to 2640, because it
        // runs after the first SetPriority.
        if (this.IsMonEffChangePriority(index))
        {
            EffectData.mons_eff[index].SetPriority(2640);
        }
        int meOffX = 0;
        int meOffY = 22;
        int youOffX = 0;
        int youOffY = 0;
        if (0 < battleAction._you.Count)
        {
            if (youIdx < 10)
            {
                youOffX = (int)EffectData.GetEffectOffset(index, EffectData.EffectTarget.Player, EffectData.EffectType.MonsEff).x;
                youOffY = (int)EffectData.GetEffectOffset(index, EffectData.EffectTarget.Player, EffectData.EffectType.MonsEff).y;
            }
            else
            {
                youOffX = 5;
                youOffY = 50;
            }
        }
        // The sprite is mirrored only for enemy-target skills whose target is not on the right
        // side, and only for effect indices listed in monplayInvertEffectDataNums.
        bool isInvert = false;
        if (this.GetMainTarget() == BattleLogic.kind_id_skill_main_target.ENEMY && !this.IsTargetOnRightSide() && EffectData.monplayInvertEffectDataNums.Contains(index))
        {
            isInvert = true;
        }
        if (target == "me")
        {
            evangelion.idx = meIdx;
            evangelion.offX = meOffX;
            evangelion.offY = meOffY;
            int animationType = battleAction._animationType;
            evangelion.nullPosType = this.GetNullPosType(animationType, BattleEffect.EffectType.MONS_EFF, index);
            pos = ((meIdx >= 10) ? this.GetNullPos(evangelion, false, 0) : this.GetNullPos(evangelion, true, 0));
            // The per-skill nudges for the actor anchor form one else-if chain. Effect 42 on a
            // monster actor takes precedence over every skill rule.
            if (index == 42 && 10 <= meIdx)
            {
                pos.y -= MAX_HEAT_X_PARAM;
            }
            else if (skill_id == 149)
            {
                pos.y -= MAX_HEAT_X_PARAM;
            }
            else if (skill_id == 194 && battleAction._animationNum == 56)
            {
                pos.x -= OOTUNAMI_SARAWARE_X;
                pos.y += 10f;
            }
            else if (skill_id == 206)
            {
                pos.y -= 25f;
            }
            else if (skill_id == 156 || skill_id == 160 || skill_id == LAST_BOSS_APPEAR_WAIT || skill_id == 166)
            {
                Vector2 toCenter = new Vector2(672f, 270f) - pos;
                if (float.Epsilon < toCenter.sqrMagnitude)
                {
                    float angle = Mathf.Atan2(toCenter.x, toCenter.y);
                    EffectData.mons_eff[index].SetRot(angle * 57.29578f - 90f);
                }
            }
            EffectData.mons_eff[index].SetPos(pos.x, pos.y);
            // With isForceIgnoreOffset the position is reset to GetMeFixedPosition, dropping the
            // evangelion offsets and skill nudges. The rotation computed from the earlier position
            // is kept.
            if (isForceIgnoreOffset)
            {
                NullPosType nullPosType = this.GetNullPosType(animationType, BattleEffect.EffectType.MONS_EFF, index);
                pos = this.GetMeFixedPosition(nullPosType);
                EffectData.mons_eff[index].SetPos(pos.x, pos.y);
            }
            EffectData.mons_eff[index].SetScale((!isInvert) ? 1f : -1f, 1f);
        }
        else if (target == "you")
        {
            evangelion.idx = youIdx;
            evangelion.offX = youOffX;
            evangelion.offY = youOffY;
            int animationType2 = battleAction._animationType;
            evangelion.nullPosType = this.GetNullPosType(animationType2, BattleEffect.EffectType.MONS_EFF, index);
            pos = ((youIdx >= 10) ? this.GetNullPos(evangelion, false, 0) : this.GetNullPos(evangelion, true, 0));
            // scale is uniform. It is halved for skill 234 with effect 85 and multiplied by 1.5
            // for effect 96, then mirrored on x when isInvert is set.
            float scale = 1f;
            if (5 <= args.Length)
            {
                pos.x += addX;
                pos.y += addY;
            }
            if (index == 92)
            {
                pos.y += 10f;
            }
            // Effects 18 and 124 come first in this else-if chain, so the skill-based nudges never
            // apply to them. Effect 92's 10-pixel lift is a separate if and combines with any
            // match below.
            if (index == 18 || index == 124)
            {
                pos.x += 10f;
            }
            else if (skill_id == 76)
            {
                pos.x += 8f;
                pos.y -= 8f;
            }
            else if (skill_id == 54 || skill_id == 65)
            {
                pos.x += OOTUNAMI_SARAWARE_X;
                pos.y -= 35f;
            }
            else if (skill_id == 115 || skill_id == 116)
            {
                pos.x += 13f;
            }
            else if (skill_id == 133 || skill_id == 134)
            {
                pos.x += 8f;
                pos.y -= 18f;
            }
            else if (skill_id == 136 || skill_id == 137 || skill_id == 139)
            {
                pos.x -= 55f;
                pos.y += 41f;
            }
            else if (skill_id == 142 && index == 88)
            {
                pos.x += 8f;
                pos.y -= 6f;
            }
            else if (skill_id == 103)
            {
                pos.x -= 10f;
            }
            else if (skill_id == 150)
            {
                pos.x += 24f;
                pos.y -= 14f;
            }
            else if (skill_id == 157)
            {
                pos.x += 10f;
                pos.y -= 10f;
            }
            else if (skill_id == 200)
            {
                pos.x += 10f;
            }
            else if (skill_id == 80)
            {
                pos.x += 13f;
                pos.y += 10f;
            }
            else if (skill_id == 234 && index == 85)
            {
                scale *= 0.5f;
            }
            else if (index == 74)
            {
                pos.x -= 4f;
                pos.y += 4f;
            }
            else if (index == 125)
            {
                pos.x += 10f;
                pos.y -= 10f;
            }
            else if (index == 24)
            {
                if (10 <= youIdx)
                {
                    pos.x += this.GetSize(youIdx, BattleEffect.SizeSpecification.HALF_WIDTH, BattleEffect.SizeOption.NONE);
                }
            }
            else if (index == 96)
            {
                pos.x -= 8f;
                scale *= 1.5f;
            }
            EffectData.mons_eff[index].SetPos(pos.x, pos.y);
            EffectData.mons_eff[index].SetScale((!isInvert) ? scale : -scale, scale);
            // With isForceIgnoreOffset the target's original position plus its type B relative
            // null point is used instead. The relative y is negated before being added, and the
            // scale set above is kept.
            if (isForceIgnoreOffset)
            {
                NullPosType nullPosType2 = this.GetNullPosType(animationType2, BattleEffect.EffectType.MONS_EFF, index);
                pos = this.GetYouOriginalPosition(nullPosType2);
                Vector2 nullRelativePos = this.GetNullRelativePos(youIdx, BattleEffect.NullPosType.B, false, false);
                pos += new Vector2(nullRelativePos.x, -nullRelativePos.y);
                EffectData.mons_eff[index].SetPos(pos.x, pos.y);
            }
        }
        else if (target == "ce")
        {
            // The "ce" target is placed at (480, 270) with no scale or mirror call. Effect 31
            // shifts 170 right when the target is player-side and 120 left otherwise.
            Vector2 center = new Vector2(480f, 270f);
            if (index == 31)
            {
                center.x += ((youIdx < 10) ? 170f : (-120f));
            }
            EffectData.mons_eff[index].SetPos(center.x, center.y);
        }
        // MIKIRI_TADAN queues "monplaytadancalc"; every other option queues "monplaycalc". Both
        // carry the same argument string.
        switch (opt)
        {
            case BattleEffect.MonsterEffectPlayOption.MIKIRI_TADAN:
                {
                    this.m_cmds.Add("monplaytadancalc");
                    this.m_cmds_arg.Add(arg);
                    break;
                }
            default:
                {
                    this.m_cmds.Add("monplaycalc");
                    this.m_cmds_arg.Add(arg);
                    break;
                }
        }
        return true;
    }

    /// <summary>
    /// Follow-up for monster effects. It returns true at once for an empty slot, false while the
    /// effect plays, and true after releasing it. With MIKIRI_TADAN, IsMikiri is called on the
    /// first target on every pass and its result is ignored.
    /// </summary>
    private bool cmd_monster_effect_play(string arg, MonsterEffectPlayOption opt = MonsterEffectPlayOption.NONE)
    {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        int effIdx = int.Parse(args[0]);
        if (EffectData.mons_eff[effIdx] == null)
        {
            return true;
        }
        switch (opt)
        {
            case MonsterEffectPlayOption.MIKIRI_TADAN:
                {
                    this.IsMikiri(battleAction._you[0]);
                    break;
                }
        }
        if (EffectData.mons_eff[effIdx].IsEnd())
        {
            EffectData.mons_eff[effIdx].SetVisible(false);
            EffectData.mons_eff[effIdx].Term();
            EffectData.mons_eff[effIdx] = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes a bare effect index, not an underscore list. It only hides the monster effect; the
    /// slot is not terminated or cleared, so a later follow-up can still release it.
    /// </summary>
    private bool cmd_moneff_invisible(string arg)
    {
        int effIdx = int.Parse(arg);
        if (EffectData.mons_eff[effIdx] != null)
        {
            EffectData.mons_eff[effIdx].SetVisible(false);
        }
        return true;
    }

    /// <summary>
    /// Plays an EqualMagni effect anchored at the actor's type B null point and rotated to face the
    /// first target's type B point. Side offsets are (9, 22) for player slots and (5,
    /// MUHYOU_ORITINAL_OFFSET) for monster slots. Both _me and _you need at least one entry.
    /// </summary>
    private bool cmd_equal_rot_sso_play_init(string arg)
    {
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        int effIdx = int.Parse(args[0]);
        int anime_pat = int.Parse(args[1]);
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        int skill_id = battleAction._skill_id;
        int index = battleAction._me[0];
        int index2 = battleAction._you[0];
        Vector2 meOffset = Vector2.zero;
        Vector2 youOffset = Vector2.zero;
        BattleEffectEvangelion evangelion = new BattleEffectEvangelion();
        evangelion.idx = index;
        evangelion.nullPosType = BattleEffect.NullPosType.B;
        meOffset = ((index >= 10) ? new Vector2(5f, MUHYOU_ORITINAL_OFFSET) : new Vector2(9f, 22f));
        evangelion.offX = (int)meOffset.x;
        evangelion.offY = (int)meOffset.y;
        youOffset = ((index2 >= 10) ? new Vector2(5f, MUHYOU_ORITINAL_OFFSET) : new Vector2(9f, 22f));
        Vector2 nullPos = this.GetNullPos(evangelion, index < 10, 0);
        this.CreateEffect(EffectType.EQUAL_MAGNI, effIdx);
        EffectData.equal_magni_sso[effIdx].SetVisible(true);
        EffectData.equal_magni_sso[effIdx].SetPriority(5000);
        EffectData.equal_magni_sso[effIdx].m_loop = false;
        EffectData.equal_magni_sso[effIdx].PlayBattleEff(anime_pat);
        EffectData.equal_magni_sso[effIdx].SetPos(nullPos.x, nullPos.y);
        evangelion.idx = index2;
        evangelion.offX = (int)youOffset.x;
        evangelion.offY = (int)youOffset.y;
        evangelion.nullPosType = BattleEffect.NullPosType.B;
        Vector2 nullPos2 = this.GetNullPos(evangelion, index2 < 10, 0);
        // For skills 163 and 165 cast by a monster at a player slot, the target point is moved by
        // (4, 14) before the angle and length are measured.
        if ((skill_id == 163 || skill_id == 165) && 10 <= index && index2 < 10)
        {
            nullPos2.x += 4f;
            nullPos2.y += 14f;
        }
        float dx = nullPos2.x - nullPos.x;
        float dy = nullPos2.y - nullPos.y;
        // Because dx is negated, the angle is measured from the leftward direction. A target 100
        // to the left gives 0 degrees, and one 100 to the right gives 180.
        float angle = Mathf.Atan2(dy, -dx);
        angle = angle * 180f / 3.1415927f;
        float magnitude = (nullPos2 - nullPos).magnitude;
        float value = magnitude * (15f / 16f);
        // Player-side actors keep scale (1, 1). A monster actor's sprite is mirrored and stretched
        // to the distance: a distance of 488 gives 488 * 15 / 16 = 457.5, and 457.5 / 305 = 1.5.
        if (this.m_cmd_task[this.m_act_cnt]._me[0] < 10)
        {
            EffectData.equal_magni_sso[effIdx].SetScale(1f, 1f);
        }
        else
        {
            float rate = value / 305.0f;
            EffectData.equal_magni_sso[effIdx].SetScale(-rate, rate);
        }
        EffectData.equal_magni_sso[effIdx].SetRot(angle);
        this.m_cmds.Add("emrotcalc");
        this.m_cmds_arg.Add(arg);
        return true;
    }

    /// <summary>
    /// Follow-up for the rotated effect: it releases the slot once the animation ends. The slot
    /// must still be filled, since there is no null check.
    /// </summary>
    private bool cmd_equal_rot_sso_play(string arg)
    {
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        int effIdx = int.Parse(args[0]);
        if (EffectData.equal_magni_sso[effIdx].IsEnd())
        {
            EffectData.equal_magni_sso[effIdx].SetVisible(false);
            EffectData.equal_magni_sso[effIdx].Term();
            EffectData.equal_magni_sso[effIdx] = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Parses "r_g_b_a_frames", and for the CRIMSON option a sixth token selecting which
    /// m_crimson_fader to use. Each colour part must fit a byte, or byte.Parse throws.
    /// </summary>
    private bool cmd_fade_out_color(string arg, FaderOption opt = FaderOption.NORMAL)
    {
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        byte red = byte.Parse(args[0]);
        byte green = byte.Parse(args[1]);
        byte blue = byte.Parse(args[2]);
        byte alpha = byte.Parse(args[3]);
        int over_frm = int.Parse(args[4]);
        switch (opt)
        {
            case FaderOption.NORMAL:
                {
                    this.m_btl_fader.FadeOutColor(red, green, blue, alpha, over_frm);
                    break;
                }
            case FaderOption.CRIMSON:
                {
                    int faderIdx = int.Parse(args[5]);
                    this.m_crimson_fader[faderIdx].FadeOutColor(red, green, blue, alpha, over_frm);
                    break;
                }
        }
        return true;
    }

    /// <summary>
    /// The first token is the fade level. CRIMSON reads a second token as the m_crimson_fader
    /// index, and NORMAL ignores any extra tokens.
    /// </summary>
    private bool cmd_fade_in_color(string arg, FaderOption opt = FaderOption.NORMAL)
    {
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        int fade_scale = int.Parse(args[0]);
        switch (opt)
        {
            case FaderOption.NORMAL:
                {
                    this.m_btl_fader.FadeInColor(fade_scale);
                    break;
                }
            case FaderOption.CRIMSON:
                {
                    int faderIdx = int.Parse(args[1]);
                    this.m_crimson_fader[faderIdx].FadeInColor(fade_scale);
                    break;
                }
        }
        return true;
    }

    /// <summary>
    /// Only the number of tokens matters for the last argument: any second token, whatever its
    /// text, passes 1 instead of 0. The speed is fixed at 20.
    /// </summary>
    private bool cmd_fade_out(string arg)
    {
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        byte over_scale = byte.Parse(args[0]);
        if (2 <= args.Length)
        {
            this.m_btl_fader.FadeOut(over_scale, 20, 1);
            return true;
        }
        this.m_btl_fader.FadeOut(over_scale, 20, 0);
        return true;
    }

    /// <summary>
    /// Same shape as the fade-out command: fixed speed 20, with the last argument set to 1 whenever
    /// a second token is present.
    /// </summary>
    private bool cmd_fade_in(string arg)
    {
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        byte fade_scale = byte.Parse(args[0]);
        if (2 <= args.Length)
        {
            this.m_btl_fader.FadeIn(fade_scale, 20, 1);
            return true;
        }
        this.m_btl_fader.FadeIn(fade_scale, 20, 0);
        return true;
    }

    /// <summary>
    /// Parses "level_speed_frames" for the fade-out, so all three tokens are required.
    /// </summary>
    private bool cmd_fade_out2(string arg)
    {
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        byte over_scale = byte.Parse(args[0]);
        int speed = int.Parse(args[1]);
        int over_frm = int.Parse(args[2]);
        this.m_btl_fader.FadeOut(over_scale, speed, over_frm);
        return true;
    }

    /// <summary>
    /// Parses "level_speed_frames" for the fade-in. The level must fit in a byte, or byte.Parse
    /// throws.
    /// </summary>
    private bool cmd_fade_in2(string arg)
    {
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        byte fade_scale = byte.Parse(args[0]);
        int speed = int.Parse(args[1]);
        int over_frm = int.Parse(args[2]);
        this.m_btl_fader.FadeIn(fade_scale, speed, over_frm);
        return true;
    }

    /// <summary>
    /// Uses the same "level_speed_frames" format as the fade-out, but drives hikarinotubasa_fader
    /// instead of the battle fader.
    /// </summary>
    private bool cmd_hikari_fade_out(string arg)
    {
        string[] args = arg.Split(new char[]
        {
            '_'
        });
        byte over_scale = byte.Parse(args[0]);
        int speed = int.Parse(args[1]);
        int over_frm = int.Parse(args[2]);
        this.hikarinotubasa_fader.FadeOut(over_scale, speed, over_frm);
        return true;
    }
}
