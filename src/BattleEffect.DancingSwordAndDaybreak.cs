/*
 * Runs frame-by-frame battle effects for several skills, plus scripted event timelines and the
 * placement of units as they appear. Most effects come in pairs: a cmd_*_init method resets
 * counters or loads sprites, then queues a matching calc command through m_cmds/m_cmds_arg or
 * AddCommand. That calc method is run repeatedly, returning false to keep going and true once
 * finished. An init and its calc share state through instance fields such as the dancing, heat,
 * daybre, jigen, ootunami and bgShake counters, so the init has to run first. TotalEclipse and
 * critical_flash replace _event_ctrl with a MoveManager whose FrameActions fire at set offsets,
 * and is_event_anim_end reports when every such manager is idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class BattleEffect
{
    /// <summary>
    /// Spawns two copies of the dancing sword effect at the first target's B null position, in the
    /// first empty btlEff slot and the slot after it. They play consecutive animation numbers,
    /// animNum and animNum + 1, taken from the separated-pattern settings. Both counters are zeroed
    /// here because cmd_dancingsword_calc advances them and uses them to pick draw priorities.
    /// </summary>
    private bool cmd_dancingsword_init() {
        BattleEff.Support.BattleEffectSeparatedSupport battleEffectSeparatedSupport = new BattleEff.Support.BattleEffectSeparatedSupport();
        string path = "effect/dmg_107_dancingsword.ssb";
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        int num = battleAction._you[0];
        BattleEffect.BattleEffectEvangelion pos = new BattleEffect.BattleEffectEvangelion
        {
            idx = num,
            nullPosType = BattleEffect.NullPosType.B
        };
        Vector2 nullPos = this.GetNullPos(pos, false, 0);
        this.dancingIdx1 = this.GetIndexOfEmpty(this.btlEff);
        this.dancingIdx2 = this.dancingIdx1 + 1;
        // If the first slot is the last element of btlEff, the second copy wraps to slot 0. For
        // example, with 10 slots and slot 9 empty, the copies go in slots 9 and 0.
        if (this.btlEff.Length <= this.dancingIdx2)
        {
            this.dancingIdx2 = 0;
        }
        BattleEff.Support.BattleEffectSeparatedSupport.BattleEffectSeparatedSettings separatedPatternEffect = battleEffectSeparatedSupport.GetSeparatedPatternEffect(battleAction, string.Empty);
        int animNum = separatedPatternEffect.animNum;
        this.btlEff[this.dancingIdx1] = new BattleEffect.SSObject();
        this.btlEff[this.dancingIdx1].Load(path, true);
        this.btlEff[this.dancingIdx1].SetPos(nullPos);
        this.btlEff[this.dancingIdx1].SetScale(1f, 1f);
        this.btlEff[this.dancingIdx1].SetPriority(5000);
        this.btlEff[this.dancingIdx2] = new BattleEffect.SSObject();
        this.btlEff[this.dancingIdx2].Load(path, true);
        this.btlEff[this.dancingIdx2].SetPos(nullPos);
        this.btlEff[this.dancingIdx2].SetScale(1f, 1f);
        this.btlEff[this.dancingIdx2].SetPriority(5000);
        this.btlEff[this.dancingIdx1].PlayBattleEff(animNum);
        this.btlEff[this.dancingIdx2].PlayBattleEff(animNum + 1);
        this.dancingCounter1 = 0;
        this.dancingCounter2 = 0;
        this.m_cmds.Add("dancingswordcalc");
        this.m_cmds_arg.Add(string.Empty);
        return true;
    }

    /// <summary>
    /// Each frame, picks a priority for each copy from its own frame counter and from whether the
    /// first target is on the player side (index below 10). Both copies end together once the first
    /// copy's animation is over. If either slot is already null, the command finishes at once
    /// without touching the other copy.
    /// </summary>
    private bool cmd_dancingsword_calc()
    {
        if (this.btlEff[this.dancingIdx1] == null)
        {
            return true;
        }
        if (this.btlEff[this.dancingIdx2] == null)
        {
            return true;
        }
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        int num = battleAction._you[0];
        // Inside the frame windows checked by IsChangeDancingSwordPriority a copy gets 2654 or
        // 2651, and outside them 2661 or 2653; the second value of each pair is used for enemy
        // targets.
        if (this.IsChangeDancingSwordPriority(0, this.dancingCounter1))
        {
            if (num < 10)
            {
                this.btlEff[this.dancingIdx1].SetPriority(2654);
            }
            else
            {
                this.btlEff[this.dancingIdx1].SetPriority(2651);
            }
        }
        else if (num < 10)
        {
            this.btlEff[this.dancingIdx1].SetPriority(2661);
        }
        else
        {
            this.btlEff[this.dancingIdx1].SetPriority(2653);
        }
        if (this.IsChangeDancingSwordPriority(1, this.dancingCounter2))
        {
            if (num < 10)
            {
                this.btlEff[this.dancingIdx2].SetPriority(2654);
            }
            else
            {
                this.btlEff[this.dancingIdx2].SetPriority(2651);
            }
        }
        else if (num < 10)
        {
            this.btlEff[this.dancingIdx2].SetPriority(2661);
        }
        else
        {
            this.btlEff[this.dancingIdx2].SetPriority(2653);
        }
        // Only the first copy's end is tested; the second copy is terminated along with it, so
        // both slots are freed on the same frame.
        if (this.btlEff[this.dancingIdx1].IsEnd())
        {
            this.btlEff[this.dancingIdx1].Term();
            this.btlEff[this.dancingIdx1] = null;
            this.btlEff[this.dancingIdx2].Term();
            this.btlEff[this.dancingIdx2] = null;
            return true;
        }
        // Counters advance only on frames that did not finish, so on the nth call each counter
        // reads n - 1.
        this.dancingCounter1++;
        this.dancingCounter2++;
        return false;
    }

    /// <summary>
    /// Returns true when frame falls inside either of two inclusive windows chosen by opt: 0
    /// selects the first pair, and any other value selects the second pair; every other frame
    /// returns false.
    /// </summary>
    private bool IsChangeDancingSwordPriority(int opt, int frame)
    {
        if (opt == 0)
        {
            if (MON_DETARAME_HIT_FRAME <= frame && frame <= 26)
            {
                return true;
            }
            if (SHINPI_KAIFUKU_FRAME <= frame && frame <= MIGHTYCYCLONE_THROW_FRAME)
            {
                return true;
            }
        }
        else
        {
            if (28 <= frame && frame <= 42)
            {
                return true;
            }
            if (INOCHI_KAIFUKU_FRAME_LV3 <= frame && frame <= MONSTER_ID_DOBI)
            {
                return true;
            }
        }
        return false;
    }

    private bool cmd_jentorutouch_init()
    {
        this.jentoruCount = 0;
        this.m_cmds.Add("jentorucalc");
        this.m_cmds_arg.Add(string.Empty);
        return true;
    }

    /// <summary>
    /// Changes the acting unit's shape on fixed frames, choosing between shapes by
    /// isRunNoHasiruhoukouHidari. On frame 5 it queues a dmg command, but only when a first target
    /// exists and is on the player side.
    /// </summary>
    private bool cmd_jentorutouch_calc()
    {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        int num = battleAction._me[0];
        // num2 holds the count before the increment, while the switch reads the count after it.
        // The first call tests 0 against JENTORU_MAX_FRAME and runs case 1, and the command
        // finishes on the first call where the old count exceeds JENTORU_MAX_FRAME.
        int num2 = this.jentoruCount++;
        if (num2 <= JENTORU_MAX_FRAME)
        {
            switch (this.jentoruCount)
            {
                case 1:
                    this.m_shape[num] = ((!this.isRunNoHasiruhoukouHidari) ? 6 : 9);
                    break;
                case 4:
                    this.m_shape[num] = ((!this.isRunNoHasiruhoukouHidari) ? MON_DETARAME_HIT_FRAME : INVERT_HANTEN);
                    break;
                case 5:
                    if (0 < battleAction._you.Count && battleAction._you[0] < 10)
                    {
                        this.m_cmds.Add("dmg");
                        this.m_cmds_arg.Add("20.0_0");
                    }
                    break;
                case 7:
                    this.m_shape[num] = ((!this.isRunNoHasiruhoukouHidari) ? 25 : MONSTER_ID_MUKUCHA);
                    break;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Loads a looping arrow effect into wpnEff[0], drawn at 2.25 scale and 22 units above the
    /// acting unit's position.
    /// </summary>
    private bool cmd_wpnrensya_init()
    {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        int num = battleAction._me[0];
        this.wpnEff[0] = new BattleEffect.SSObject();
        BattleEffect.SSObject ssobject = this.wpnEff[0];
        ssobject.Load("effect/wpn_231_arrow.ssb", true);
        ssobject.PlayBattleEff(0);
        ssobject.SetPriority(2662);
        ssobject.SetLoop(true);
        Vector2 v = this.m_position[num];
        ssobject.SetPos(v.x, v.y - 22f);
        ssobject.SetScale(2.25f, 2.25f);
        ssobject.SetVisible(true);
        this.m_cmds.Add("wpnrensyacalc");
        this.m_cmds_arg.Add(string.Empty);
        return true;
    }

    private bool cmd_wpnrensya_calc()
    {
        // This calc only waits: it finishes once wpnEff[0] has been set to null and never clears
        // the slot itself.
        BattleEffect.SSObject ssobject = this.wpnEff[0];
        if (ssobject == null)
        {
            return true;
        }
        return false;
    }

    private bool cmd_heat_init()
    {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        List<int> _you = battleAction._you;
        List<int> _me = battleAction._me;
        // All() is also true for an empty target list, so having no targets takes this branch.
        // Here the effect either ends at once (no acting unit, or an acting unit at index 10 or
        // above) or only waits HEAT_FRAME; no heatcalc is queued.
        if (_you.All((int a) => a < 10))
        {
            if (_me.Count == 0 || 10 <= _me[0])
            {
                return true;
            }
            this.SetWaitFrame(this.HEAT_FRAME);
        }
        else
        {
            // heatCounter is indexed by position in the target list, not by unit number, and
            // cmd_heat_calc relies on the same indexing.
            for (int i = 0; i < _you.Count; i++)
            {
                int num = _you[i];
                if (num >= 10)
                {
                    if (!this.IsNoneRaster(num))
                    {
                        // Enemy units are numbered from 10, so num % 10 gives the m_monsters slot;
                        // for example, unit 12 is monster 2.
                        this.m_raster_target_idx_list.Add(num % 10);
                        this.m_monsters[num % 10].PlayColorAnim(Monster.ColorAnim.RED2);
                        this.heatCounter[i] = 0;
                    }
                }
            }
            this.SetPriorRasterPreference(BattleEffect.EffectRasterType.HEAT_WEIBU);
            // heatX starts from heatVec4, and cmd_heat_calc shifts its x a little on each frame.
            this.heatX = this.heatVec4;
            this.isHeatReturn = false;
            this.m_cmds.Add("heatcalc");
            this.m_cmds_arg.Add(string.Empty);
        }
        return true;
    }

    private bool cmd_heat_calc()
    {
        BattleAction battleAction = this.m_cmd_task[this.m_act_cnt];
        List<int> _you = battleAction._you;
        // x rises by 0.1 per frame until the return flag is set, then falls by 0.1 per frame. This
        // step runs once per frame no matter how many targets there are.
        this.heatX.x = this.heatX.x + ((!this.isHeatReturn) ? 0.1f : -0.1f);
        for (int i = 0; i < _you.Count; i++)
        {
            int num = _you[i];
            if (num >= 10)
            {
                if (!this.IsNoneRaster(num))
                {
                    this.heatCounter[i]++;
                    // The turn happens when any tracked counter reaches HEAT_FRAME / 2 using
                    // integer division; if HEAT_FRAME were 21, that would be frame 10.
                    if (this.heatCounter[i] == this.HEAT_FRAME / 2)
                    {
                        this.isHeatReturn = true;
                    }
                    // The first counter to pass HEAT_FRAME ends the effect for every target. Only
                    // entries with a nonzero counter have their color animation stopped, and then
                    // the raster list and preference are reset.
                    if (this.HEAT_FRAME < this.heatCounter[i])
                    {
                        for (int j = 0; j < _you.Count; j++)
                        {
                            int num3 = _you[j];
                            if (num3 >= 10)
                            {
                                if (this.heatCounter[j] != 0)
                                {
                                    this.m_monsters[_you[j] % 10].StopColorAnim();
                                }
                            }
                        }
                        this.m_raster_target_idx_list.Clear();
                        this.ResetPriorRasterPreference(BattleEffect.EffectRasterType.HEAT_WEIBU);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Starts daybreak. Unless the skill hits the whole player side, each target not reported by
    /// IsUgokanai has its eight ssObjs effect slots terminated and cleared along with their
    /// isBadEffectDraw flags, its shadow alpha set to 0, and is added to the raster target list.
    /// The background in use is saved, a special background is paused, and the mode machine starts
    /// in BG_FIRST_EXTEND.
    /// </summary>
    private bool cmd_daybreak_init()
    {
        BattleAction task = this.GetTask();
        if (!this.IsHitPlayerAll())
        {
            for (int i = 0; i < task._you.Count; i++)
            {
                int num = task._you[i];
                if (!this.IsUgokanai(num))
                {
                    for (int j = 0; j < 8; j++)
                    {
                        if (this.ssObjs[num, j] != null)
                        {
                            // ssObjs is indexed by the full unit number, while m_monsters below
                            // uses num % 10.
                            this.ssObjs[num, j].Term();
                        }
                        this.ssObjs[num, j] = null;
                        this.isBadEffectDraw[num, j] = false;
                    }
                    this.m_monsters[num % 10].SetShadowAlpha(0f);
                    this.m_raster_target_idx_list.Add(num % 10);
                }
            }
        }
        this.SetPriorRasterPreference(BattleEffect.EffectRasterType.DEI_BREIKU);
        BattleLogic.BattleScene._is_none_bg_raster = true;
        BattleLogic.BattleScene._is_daybrake_bg_eff = true;
        // Only one of daybreBg and daybreSpBg is assigned here; cmd_daybreak_calc restarts sp_bg
        // only when daybreSpBg was the one saved.
        if (GameCore.m_battle.bgMap != null)
        {
            this.daybreBg = GameCore.m_battle.bgMap;
        }
        else
        {
            this.daybreSpBg = GameCore.m_battle.sp_bg;
            GameCore.m_battle.sp_bg.IsStop = true;
        }
        this.daybreMode = BattleEffect.DayBreMode.BG_FIRST_EXTEND;
        this.daybreBgExtendParam = 0f;
        this.daybreMonsterInviteParam = 0f;
        this.daybreCounter = 0;
        this.AddCommand("daybrecalc", string.Empty);
        return true;
    }

    private bool cmd_daybreak_calc()
    {
        BattleAction task = this.GetTask();
        // The counter is bumped before the switch, so each phase sees 1 on its first frame. Each
        // phase change resets the counter to 0 and leaves the switch returning false, which spends
        // one frame on the change.
        this.daybreCounter++;
        switch (this.daybreMode)
        {
            case BattleEffect.DayBreMode.BG_FIRST_EXTEND:
                if (this.daybreCounter < SP_DART_ARROW_MAX)
                {
                    // The extension grows linearly with the counter, and at the end of the phase
                    // it snaps to DAY_BRE_BG_EXTEND_PARAM.
                    float num = 18.181818f * (float)this.daybreCounter;
                    this.daybreBgExtendParam = num;
                    return false;
                }
                this.daybreCounter = 0;
                this.daybreBgExtendParam = DAY_BRE_BG_EXTEND_PARAM;
                this.daybreMode = BattleEffect.DayBreMode.MONSTER_INVITE_DEMENTION;
                break;
            case BattleEffect.DayBreMode.MONSTER_INVITE_DEMENTION:
                if (this.daybreCounter < 14)
                {
                    // When the whole player side is hit, damage is queued once, on the first frame
                    // of this phase, and the invite parameter is left unchanged.
                    if (this.IsHitPlayerAll())
                    {
                        if (this.daybreCounter == 1)
                        {
                            this.AddCommand("dmg", "20.0_0");
                        }
                    }
                    else
                    {
                        // Counters 1 to 13 give values from 10.714286 up to about 139.3; the end
                        // of the phase then snaps the value to 150.
                        float num3 = 10.714286f * (float)this.daybreCounter;
                        this.daybreMonsterInviteParam = num3;
                    }
                    return false;
                }
                this.daybreCounter = 0;
                this.daybreMonsterInviteParam = 150f;
                this.daybreMode = BattleEffect.DayBreMode.BG_SECOND_EXTEND;
                break;
            case BattleEffect.DayBreMode.BG_SECOND_EXTEND:
                if (this.daybreCounter < JENTORU_MAX_FRAME)
                {
                    // Shrinks the extension back from DAY_BRE_BG_EXTEND_PARAM by 11.764706 per
                    // frame; it snaps to 0 when the phase ends.
                    float num4 = 11.764706f * (float)this.daybreCounter;
                    this.daybreBgExtendParam = DAY_BRE_BG_EXTEND_PARAM - num4;
                    return false;
                }
                this.daybreCounter = 0;
                this.daybreBgExtendParam = 0f;
                this.daybreMode = BattleEffect.DayBreMode.TERMINATE;
                break;
            case BattleEffect.DayBreMode.TERMINATE:
            {
                for (int i = 0; i < task._you.Count; i++)
                {
                    int num2 = task._you[i];
                    // Hides only enemy targets (index 10 or above) not reported by IsUgokanai,
                    // then undoes each setting made in cmd_daybreak_init and returns the mode to
                    // NONE.
                    if (!this.IsUgokanai(num2) && 10 <= num2)
                    {
                        this.m_monsters[num2 % 10].SetVisible(false);
                    }
                }
                this.m_raster_target_idx_list.Clear();
                this.ResetPriorRasterPreference(BattleEffect.EffectRasterType.DEI_BREIKU);
                if (this.daybreSpBg != null)
                {
                    GameCore.m_battle.sp_bg.IsStop = false;
                }
                this.daybreBg = null;
                this.daybreSpBg = null;
                BattleLogic.BattleScene._is_none_bg_raster = false;
                BattleLogic.BattleScene._is_daybrake_bg_eff = false;
                this.daybreMode = BattleEffect.DayBreMode.NONE;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Saves and pauses the background the same way daybreak does, for the jigen effect, with its
    /// own scene flag, parameter and counter.
    /// </summary>
    private bool cmd_jigen_init()
    {
        if (GameCore.m_battle.bgMap != null)
        {
            this.jigenBg = GameCore.m_battle.bgMap;
        }
        else
        {
            this.jigenSpBg = GameCore.m_battle.sp_bg;
            GameCore.m_battle.sp_bg.IsStop = true;
        }
        BattleLogic.BattleScene._is_none_bg_raster = true;
        BattleLogic.BattleScene._is_jigendan_bg_eff = true;
        this.jigenParam = 0f;
        this.jigenCounter = 0;
        this.AddCommand("jigencalc", string.Empty);
        return true;
    }

    private bool cmd_jigen_calc()
    {
        this.jigenCounter++;
        if (this.jigenCounter < JIGEN_BG_FRAME)
        {
            float t = 0.028571429f;
            // t grows by 0.028571429 per frame, so counter 10 gives about 0.286 of
            // JIGEN_BG_MAX_PARAM. Mathf.Lerp clamps t at 1, so the value holds at the maximum if
            // the counter passes about 35 before reaching JIGEN_BG_FRAME.
            this.jigenParam = Mathf.Lerp(0f, JIGEN_BG_MAX_PARAM, t * (float)this.jigenCounter);
        }
        else
        {
            // On the final frame the parameter is pinned to the maximum, and the scene flags and
            // any paused special background are restored.
            this.jigenParam = JIGEN_BG_MAX_PARAM;
            BattleLogic.BattleScene._is_none_bg_raster = false;
            BattleLogic.BattleScene._is_jigendan_bg_eff = false;
            if (this.jigenSpBg != null)
            {
                GameCore.m_battle.sp_bg.IsStop = false;
            }
            this.jigenSpBg = null;
            this.jigenBg = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The first '_' field of arg is the target's position in the task's target list; if it is out
    /// of range, the command ends without queuing ootunamicalc. The force-end frame comes from
    /// timeline command 65 in m_animTimeLine_jn, and the same arg is passed on so the calc reads
    /// the same target.
    /// </summary>
    private bool cmd_ootunami_init(string arg)
    {
        string[] array = arg.Split(new char[]
        {
            '_'
        });
        BattleAction task = this.GetTask();
        int num = int.Parse(array[0]);
        if (task._you.Count <= num)
        {
            return true;
        }
        this.ootunamiCounter[num] = 0;
        List<string> analysisEffectCommand = this.GetAnalysisEffectCommand(this.m_animTimeLine_jn, 65);
        this.ootunamiForceEndFrame = this.GetEndIdxCommand(analysisEffectCommand);
        this.AddCommand("ootunamicalc", arg);
        return true;
    }

    private bool cmd_ootunami_calc(string arg)
    {
        string[] array = arg.Split(new char[]
        {
            '_'
        });
        BattleAction task = this.GetTask();
        int num = int.Parse(array[0]);
        this.ootunamiCounter[num]++;
        // For counters 1 to 49 the target jitters: even counters move it 10 left and odd ones 10
        // right, so each pair of frames nets zero.
        if (50 > this.ootunamiCounter[num])
        {
            if (this.ootunamiCounter[num] % 2 == 0)
            {
                this.m_position[task._you[num]].x -= 10f;
            }
            else
            {
                this.m_position[task._you[num]].x += 10f;
            }
        }
        else if (this.IsUgokanai(task._you[num]))
        {
            // From counter 50 on, a target reported by IsUgokanai is put back at its partypos and
            // the command ends.
            this.m_position[task._you[num]] = new Vector2((float)this.partypos[task._you[num]].x, (float)this.partypos[task._you[num]].y);
            return true;
        }
        // After counter 25, other targets also slide left by OOTUNAMI_SARAWARE_X each frame, on
        // top of the jitter while it lasts.
        if (25 < this.ootunamiCounter[num] && !this.IsUgokanai(task._you[num]))
        {
            this.m_position[task._you[num]].x -= OOTUNAMI_SARAWARE_X;
        }
        // Ends when the target passes x = -240, or once frame_cnt exceeds the force-end frame
        // minus 4. In both cases x is pinned to -240.
        if (this.m_position[task._you[num]].x < -240f || this.ootunamiForceEndFrame < this.frame_cnt + 4)
        {
            this.m_position[task._you[num]].x = -240f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// arg has the form x_y_frames: two draw offsets and a frame count. Fewer than three fields
    /// throws IndexOutOfRangeException, and a non-numeric field throws FormatException.
    /// </summary>
    private bool cmd_bgshake_init(string arg)
    {
        string[] array = arg.Split(new char[]
        {
            '_'
        });
        this.bgShakeX = int.Parse(array[0]);
        this.bgShakeY = int.Parse(array[1]);
        this.bgShakeFrame = int.Parse(array[2]);
        this.bgShakeCounter = 0;
        this.AddCommand("bgshakecalc", string.Empty);
        return true;
    }

    private bool cmd_bgshake_calc()
    {
        // The test uses the count before the increment, while the parity check uses the count
        // after it. With 4 frames, calls 1 to 4 give offsets 0, x, 0, x, and call 5 resets and
        // ends; with 0 frames, the first call ends.
        int num = this.bgShakeCounter++;
        if (num < this.bgShakeFrame)
        {
            GameCore.m_battle._bg_draw_ofs_x = ((this.bgShakeCounter % 2 != 0) ? 0 : this.bgShakeX);
            GameCore.m_battle._bg_draw_ofs_y = ((this.bgShakeCounter % 2 != 0) ? 0 : this.bgShakeY);
        }
        else
        {
            this.CmdResetBgShake();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Used as the final step of bgshake; zeroing both offsets draws the background back at its
    /// normal position.
    /// </summary>
    private void CmdResetBgShake()
    {
        GameCore.m_battle._bg_draw_ofs_x = 0;
        GameCore.m_battle._bg_draw_ofs_y = 0;
    }

    private bool cmd_kyuuketuchr_init()
    {
        this.kyuuketuCounter = 0;
        this.AddCommand("kyuuketuchrcalc", string.Empty);
        return true;
    }

    /// <summary>
    /// Alternates the acting unit's shape every 4 frames, starting at counter 1, until the counter
    /// reaches ONE_RYUUSIN_ACT_FRAME. Which shape pair is used depends on whether the first target
    /// is on the player side.
    /// </summary>
    private bool cmd_kyuuketuchr_calc()
    {
        int num = ONE_RYUUSIN_ACT_FRAME;
        BattleAction task = this.GetTask();
        int num2 = task._me[0];
        bool flag = task._you[0] < 10;
        this.kyuuketuCounter++;
        if (this.kyuuketuCounter < num)
        {
            if (this.kyuuketuCounter == 1 || this.kyuuketuCounter == 9 || this.kyuuketuCounter == 17 || this.kyuuketuCounter == 25)
            {
                this.m_shape[num2] = ((!flag) ? 54 : 52);
            }
            else if (this.kyuuketuCounter == 5 || this.kyuuketuCounter == 13 || this.kyuuketuCounter == 21 || this.kyuuketuCounter == 29)
            {
                this.m_shape[num2] = ((!flag) ? 55 : 53);
            }
        }
        else
        {
            return true;
        }
        return false;
    }

    private bool cmd_kyuuketumodoru_init()
    {
        this.kyuuketumodoruCounter = 0;
        this.AddCommand("kyuuketupcmodorucalc", string.Empty);
        return true;
    }

    private bool cmd_kyuuketumodoru_calc()
    {
        BattleAction task = this.GetTask();
        int num = task._me[0];
        bool flag = task._you[0] < 10;
        this.kyuuketumodoruCounter++;
        // Fixed timeline: counters 1 and 3 set shapes, and 3 also queues a mv command. Counters
        // 20, 22 and 23 set shapes, and counter 24 queues end and finishes; other counters do
        // nothing.
        switch (this.kyuuketumodoruCounter)
        {
            case 1:
                this.m_shape[num] = ((!flag) ? 26 : 48);
                break;
            case 2:
                break;
            case 3:
                this.m_shape[num] = ((!flag) ? 23 : 45);
                this.AddCommand("mv", "me_16_0_0_200.0");
                break;
            default:
                if (this.kyuuketumodoruCounter != 20)
                {
                    if (this.kyuuketumodoruCounter != 22)
                    {
                        if (this.kyuuketumodoruCounter != 23)
                        {
                            if (this.kyuuketumodoruCounter == 24)
                            {
                                this.AddCommand("end", string.Empty);
                                return true;
                            }
                        }
                        else
                        {
                            this.m_shape[num] = 6;
                        }
                    }
                    else
                    {
                        this.m_shape[num] = ((!flag) ? 6 : 9);
                    }
                }
                else
                {
                    this.m_shape[num] = ((!flag) ? 26 : 48);
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Builds the total eclipse timeline on a fresh _event_ctrl, with num2 as a running offset so
    /// that each action fires a set number of frames after the one before it. In order: three
    /// flashes with a sound, a fade out, a swap to the eclipse background with the moon objects
    /// toggled, fades back in, and an effect started part way in. The moons are then restored and a
    /// final action cleans up.
    /// </summary>
    private void TotalEclipse()
    {
        MoveManager moveManager = new MoveManager(Vector2.zero);
        this._event_ctrl = moveManager;
        MoveOperate moveOperate = new MoveOperate(Vector2.zero);
        // The operate's wait of 500 is given separately from the action offsets.
        int num = 500;
        int num2 = 0;
        moveOperate.set_wait(num);
        num2 += MON_DETARAME_HIT_FRAME;
        moveOperate.set_frame_act(new FrameAction(num2, delegate
        {
            this._flash.setup(16, new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue), new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0));
            SoundManager.PlaySE(Sound.getSeName(2, 181));
        }));
        num2 += 23;
        moveOperate.set_frame_act(new FrameAction(num2, delegate
        {
            this._flash.setup(16, new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue), new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0));
            SoundManager.PlaySE(Sound.getSeName(2, 181));
        }));
        num2 += 16;
        moveOperate.set_frame_act(new FrameAction(num2, delegate
        {
            this._flash.setup(16, new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue), new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0));
            SoundManager.PlaySE(Sound.getSeName(2, 181));
        }));
        num2 += 22;
        moveOperate.set_frame_act(new FrameAction(num2, delegate
        {
            this.m_btl_fader.FadeOut(255, 18, 0);
        }));
        num2 += 20;
        moveOperate.set_frame_act(new FrameAction(num2, delegate
        {
            // Fires 20 frames after the fade out starts.
            GameCore.m_battle.change_last_bg_to_eclipse();
            GameCore.m_battle.bgMap.SetObjDisp(KUROI_MOON, false);
            GameCore.m_battle.bgMap.SetObjDisp(AKAI_MOON, true);
            SoundManager.PlaySE(Sound.getSeName(0, SHINPI_KAIFUKU_FRAME));
        }));
        num2 += 2;
        moveOperate.set_frame_act(new FrameAction(num2, delegate
        {
            this.btlEffBgFader.SetFadeOut(20);
        }));
        num2 += 2;
        moveOperate.set_frame_act(new FrameAction(num2, delegate
        {
            this.m_btl_fader.FadeIn(255, 20, 0);
        }));
        num2 += 26;
        moveOperate.set_frame_act(new FrameAction(num2, delegate
        {
            this.totalEclipseEffect = new BattleEffect.SSObject();
            this.totalEclipseEffect.Load("effect/t_eclipse_01.ssb", true);
            this.totalEclipseEffect.SetPos(480f, 270f);
            this.totalEclipseEffect.SetPriority(2651);
            this.totalEclipseEffect.SetLoop(false);
            // SetCurFrame(120) starts the non-looping effect part way into its animation.
            this.totalEclipseEffect.SetCurFrame(120);
        }));
        num2 += 134;
        moveOperate.set_frame_act(new FrameAction(num2, delegate
        {
            GameCore.m_battle.bgMap.SetObjDisp(AKAI_MOON, false);
        }));
        num2 += 116;
        moveOperate.set_frame_act(new FrameAction(num2, delegate
        {
            this.btlEffBgFader.SetFadeIn(36);
            GameCore.m_battle.bgMap.SetObjDisp(KUROI_MOON, true);
        }));
        num2 += INOCHI_KAIFUKU_FRAME_LV1;
        moveOperate.set_frame_act(new FrameAction(num2, delegate
        {
            // Ends the eclipse: clears isTotalEclipseNow, moves the display phase to TERMINAL, and
            // empties all 20 × 8 effect slots and their draw flags.
            this.isTotalEclipseNow = false;
            this.m_disp_phase = BattleEffect.DISP_PHASE.TERMINAL;
            this.hide_release_all();
            for (int i = 0; i < 20; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    this.ssObjs[i, j] = null;
                    this.isBadEffectDraw[i, j] = false;
                }
            }
        }));
        moveManager.add_move_operate(moveOperate);
        // While _use_flag is true, is_event_anim_end returns false.
        moveManager._use_flag = true;
    }

    /*
     * すべてのバトルイベントアニメーションが終了したかを調べる
     */
    public bool is_event_anim_end() {
        // True only when no enemy position manager, no player position manager and not the event
        // manager has _use_flag set. _event_ctrl must be non-null, or this throws.
        return !this._enemy_pos_ctrl.Exists(delegate(MoveManager it) {
            return it._use_flag;
        }) && !this._player_pos_ctrl.Exists(delegate(MoveManager it) {
            return it._use_flag;
        }) && !this._event_ctrl._use_flag;
    }

    private void setup_appear_methods() {
        // Each entry's position in the list is its appear pattern number, because
        // set_enemy_move_order calls _appear_methods[appear_ptn]. Entries must keep this order,
        // covering patterns 0 to 22; appear_order_23 is called directly instead.
        this._appear_methods = new List<Action<int>>();
        this._appear_methods.Add(new Action<int>(this.appear_order_0));
        this._appear_methods.Add(new Action<int>(this.appear_order_1));
        this._appear_methods.Add(new Action<int>(this.appear_order_2));
        this._appear_methods.Add(new Action<int>(this.appear_order_3));
        this._appear_methods.Add(new Action<int>(this.appear_order_4));
        this._appear_methods.Add(new Action<int>(this.appear_order_5));
        this._appear_methods.Add(new Action<int>(this.appear_order_6));
        this._appear_methods.Add(new Action<int>(this.appear_order_7));
        this._appear_methods.Add(new Action<int>(this.appear_order_8));
        this._appear_methods.Add(new Action<int>(this.appear_order_9));
        this._appear_methods.Add(new Action<int>(this.appear_order_10));
        this._appear_methods.Add(new Action<int>(this.appear_order_11));
        this._appear_methods.Add(new Action<int>(this.appear_order_12));
        this._appear_methods.Add(new Action<int>(this.appear_order_13));
        this._appear_methods.Add(new Action<int>(this.appear_order_14));
        this._appear_methods.Add(new Action<int>(this.appear_order_15));
        this._appear_methods.Add(new Action<int>(this.appear_order_16));
        this._appear_methods.Add(new Action<int>(this.appear_order_17));
        this._appear_methods.Add(new Action<int>(this.appear_order_18));
        this._appear_methods.Add(new Action<int>(this.appear_order_19));
        this._appear_methods.Add(new Action<int>(this.appear_order_20));
        this._appear_methods.Add(new Action<int>(this.appear_order_21));
        this._appear_methods.Add(new Action<int>(this.appear_order_22));
    }

    /*
     * 敵モンスターを変化させる
     */
    private void change_monster(int unit_idx, int change_id, int anim_id) {
        // Id 295 only sets up equipment. Any other id changes the monster through
        // change_byuunei_0, but only in the battles flagged in BattleWork; otherwise it does
        // nothing.
        switch (change_id)
        {
            case 295:
                this.equip_makushimusu_stuff(); //        マクシムスの装備を設定
                break;
            default:
                if (BattleWork.byuunei_btl_at_ground_flag || BattleWork.byuunei_btl_at_sky_flag)
                {
                    this.change_byuunei_0(unit_idx, change_id, anim_id);
                }
                else if (BattleWork.last_battle_flag)
                {
                    this.change_byuunei_0(unit_idx, change_id, anim_id);
                }
                break;
        }
    }

    /*
     * モンスターのインスタンスを再び生成し、表示する
     */
    private void reinforce_monster(List<int> order) {
        // Each entry of order is an enemy slot. Enemy units use 10 + slot in partypos, m_position
        // and m_characters_health, while m_monsters takes the bare slot.
        for (int i = 0, n = order.Count; i < n; ++i) {
            int idx = order[i];

            // 敵モンスター初期座標を取得
            Vector2 vec = BattleLogic.TinyMethods.get_enemy_pos(idx);
            this.SetUpMonster(idx, (BattleWork.monster_list[idx]._id + 1), (int)vec.x, (int)vec.y);

            // モンスター位置を保存
            this.partypos[10 + idx] = new PROV_POSITION((int)vec.x, (int)vec.y);
            this.m_position[10 + idx] = new Vector2((float)this.partypos[(10 + idx)].x, (float)this.partypos[(10 + idx)].y);
            // 敵モンスターの動き順を指定する
            this.set_enemy_move_order(idx);

            this.m_monsters[idx].m_visible = true; //      表示ＯＮ
            this.m_monsters[idx].PlayColorAnim(Monster.ColorAnim.NONE); // 出現するモンスター色設定を通常色にする

            this.m_characters_health[idx + 10] = 0;

            this.m_monsters[idx].m_alpha = 1f; // 透明度を不透明設定にする
        }
    }

    /*
     * 敵モンスターの初期位置を、敵の出現方法に応じて決める
     */
    private void set_enemy_move_order(int enemy_narabi_id) {
        int id = BattleWork.monster_list[enemy_narabi_id]._id;
        int appear_ptn = DataTable.monster_appear_ptn_table[id];
        // A table value of -1 falls back to pattern 0, and either event flag forces pattern 6.
        if(appear_ptn == -1) {
            appear_ptn = 0;
        }

        // イベントバトル
        if(BattleWork.nezumi_none_nekoirazu_event_flag || BattleWork.nezumi_has_nekoirazu_event_flag) {
            appear_ptn = 6;
        }

        // Certain event battle and slot pairs bypass the table and use appear_order_23 with a
        // fixed x offset; for example, event 176 uses -120 for both slots 1 and 2.
        if(BattleWork.event_battle_id == 97 && enemy_narabi_id == 2) {
            this.appear_order_23(enemy_narabi_id, new Vector2(-100f, 0f));
        }
        else if(BattleWork.event_battle_id == 98 && enemy_narabi_id == 2) {
            this.appear_order_23(enemy_narabi_id, new Vector2(-100f, 0f));
        }
        else if(BattleWork.event_battle_id == 104 && enemy_narabi_id == 1) {
            this.appear_order_23(enemy_narabi_id, new Vector2(-116f, 0f));
        }
        else if(BattleWork.event_battle_id == 150 && enemy_narabi_id == 2) {
            this.appear_order_23(enemy_narabi_id, new Vector2(-84f, 0f));
        }
        else if(BattleWork.event_battle_id == 176 && enemy_narabi_id == 1) {
            this.appear_order_23(enemy_narabi_id, new Vector2(-120f, 0f));
        }
        else if(BattleWork.event_battle_id == 176 && enemy_narabi_id == 2) {
            this.appear_order_23(enemy_narabi_id, new Vector2(-120f, 0f));
        }
        else if(BattleWork.event_battle_id == 191 && enemy_narabi_id == 2) {
            this.appear_order_23(enemy_narabi_id, new Vector2(-88f, 0f));
        }
        else if(BattleWork.event_battle_id == 248 && enemy_narabi_id == 1) {
            this.appear_order_23(enemy_narabi_id, new Vector2(-108f, 0f));
        }
        else if(BattleWork.event_battle_id == 249 && enemy_narabi_id == 1) {
            this.appear_order_23(enemy_narabi_id, new Vector2(-80f, 0f));
        }
        else if(BattleWork.event_battle_id == 249 && enemy_narabi_id == 2) {
            this.appear_order_23(enemy_narabi_id, new Vector2(-80f, 0f));
        }
        else {
            // 出現方法に応じて、バトル参加キャラクターの初期座標を決める
            this._appear_methods[appear_ptn](enemy_narabi_id);
        }
    }

    /*
     * プレイヤー、仲間モンスターの初期位置を、出現方法に応じて決める
     */
    private void set_player_move_order(int player_narabi_id) {
        // プレイヤーと味方モンスターのバトル出現にイベント出現が指定されているかの判断
        if(!BattleWork.player_special_appear) { // 正常出現(False)
            // Normal appearance appends a manager that starts at the current position, so list
            // index matches player index only when players are processed in order from 0.
            MoveManager move = new MoveManager(this.m_position[player_narabi_id]);
            this._player_pos_ctrl.Add(move);
        }
        else {
            if(BattleWork.nahato_zyi_ga_forest_flag || BattleWork.nahato_zyi_ga_town_flag) {
                // With the commander flag set, the last party member gets no appearance here.
                if(player_narabi_id == GameCore.m_partyWork._party_number - 1 && BattleWork.commander_flag) {
                    return;
                }
                this.appear_order_p_0(player_narabi_id);
            }
            else if(BattleWork.nahato_zyi_ga_battle_flag) {
                this.appear_order_p_1();
            }
            else if(BattleWork.byuunei_btl_at_sky_flag) {
                this.appear_order_p_2();
            }
            // ラストバトルの場合
            else if(BattleWork.last_battle_flag) {
                if(BattleWork.sarah_commander_flag && player_narabi_id == GameCore.m_partyWork._party_number - 1) {
                    // In the last battle with sarah_commander_flag, the last party member is
                    // hidden instead of appearing.
                    m_party_ch[player_narabi_id].m_hide = true;
                    return;
                }
                this.appear_order_p_last(player_narabi_id);
            }
            else {
                MoveManager move2 = new MoveManager(this.m_position[player_narabi_id]);
                // Replaces by index, so _player_pos_ctrl must already hold an entry at
                // player_narabi_id, or an ArgumentOutOfRangeException is thrown.
                this._player_pos_ctrl[player_narabi_id] = move2;
            }
        }
    }

    /*
     * クリティカルフラッシュ演出を作る
     */
    private void critical_flash() {
        // Replaces _event_ctrl with a timeline of two faint white flashes (alpha 96 fading to 0)
        // at offsets 1 and 6, within a wait of 14.
        MoveManager event_ctrl = new MoveManager(Vector2.zero);
        this._event_ctrl = event_ctrl;
        MoveOperate move = new MoveOperate(Vector2.zero);

        // フラッシュを焚きます
        move.set_wait(14);
        int t0 = 1;
        move.set_frame_act(new FrameAction(
            t0,
            delegate {
                this._flash.setup(4, new Color32(255, 255, 255, 96), new Color32(255, 255, 255, 0));
            }
        ));
        t0 += 5;
        move.set_frame_act(new FrameAction(
            t0,
            delegate {
                this._flash.setup(4, new Color32(255, 255, 255, 96), new Color32(255, 255, 255, 0));
            }
        ));
        event_ctrl.add_move_operate(move);
        event_ctrl._use_flag = true;
    }


    /*
     * 行動済みフラグを更新する
     * ターン終了時処理
     */
    private void turn_end_shape_update() {
        // Marks all ten player-side slots as having acted.
        for (int i = 0; i < 10; i++) {
            m_acted[i] = true;
        }
    }

    /*
     * 行動済みフラグを更新する
     * ターン開始時処理
     */
    public void turn_begin_shape_reset(List<BattleLogic.BattleUnit> units) {
        for (int i = 0; i < 10; i++) {
            // A slot counts as not yet acted only if a unit with that id is in units; for example,
            // ids 0 and 2 leave slots 0 and 2 false and the rest true. Exists runs immediately, so
            // the lambda sees the current i.
            this.m_acted[i] = !units.Exists(delegate (BattleLogic.BattleUnit it) { return it._unit_id == i; });
        }
    }

    /*
     * 黒竜撃の演出で敵モンスターを斜め下へ移動させて消す
     */
    private void kokuryu_geki_enemy_move(string arg) {
        // The first field of arg indexes EffectData.equal_magni_sso, and that effect's animation
        // frame decides when the move starts.
        string[] array = arg.Split(new char[] { '_' });

        BattleAction task = null;
        int	skill_id = 0;
        int	youIdx = 0;
        int	meIdx = 0;

        // Without a current task, skill_id stays 0 and both unit indices default to 0.
        if( ( m_cmd_task != null ) && ( m_cmd_task.Count != 0 ) ) {
            task = m_cmd_task[m_act_cnt];
        }
        if( task != null ) {
            skill_id = task._skill_id;
            if( task._me.Count >= 1 ) {
                meIdx = m_cmd_task[m_act_cnt]._me[0];
            }
            if( task._you.Count >= 1 ) {
                youIdx = m_cmd_task[m_act_cnt]._you[0];
            }
        }
        int ssobj_idx = int.Parse(array[0]);

        // 対象スキル以外は処理を抜ける
        if( skill_id != LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME || task._animationType != 2 ) {
            return;
        }

        // Together with the check above, this restricts the move to the
        // LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME skill with animation type 2 and _helth[0] equal to
        // 2.
        if( task._helth[0] != 2 ) {
            return;
        }
        int	anim_frame = EffectData.equal_magni_sso[ssobj_idx].GetCurAnimFrame();

        // The move starts only on a call where the effect animation reads frame 26; on any other
        // frame the method returns without changes.
        if( anim_frame != 26 ) {
            return;
        }

        Vector2	frompos = m_position[youIdx];
        // The end point is shifted left by two thirds of JIGEN_BG_MAX_PARAM and moved 180 (540 /
        // 3) along Vector2.down.
        Vector2	topos   = frompos + Vector2.left * JIGEN_BG_MAX_PARAM*2/3 + Vector2.down * 540/3;

        // youIdx is a unit number counted from 10, so youIdx - 10 is the enemy slot; this replaces
        // any manager already in that slot.
        this._enemy_pos_ctrl[youIdx - 10] = new MoveManager(frompos);

        MoveOperate move  = new MoveOperate(frompos);
        // Hermite curve over 33 frames with FAST_SLOW timing. The start tangent points left and
        // the end tangent points down-left, both half of JIGEN_BG_MAX_PARAM long.
        move.set_hermite_move(							// 斜め下に動かして消えさせます
            frompos,
            topos,
            Vector2.left * JIGEN_BG_MAX_PARAM / 2,
            ( Vector2.left + Vector2.down ).normalized * JIGEN_BG_MAX_PARAM / 2,
            33, time_curve_ptn.FAST_SLOW);

        // At frame 33, when the curve ends, the monster is hidden.
        move.set_frame_act(new FrameAction(
            33, delegate {
                this.m_monsters[youIdx - 10].SetVisible(false);
            }));

        this._enemy_pos_ctrl[youIdx - 10].add_move_operate(move);
    }
}
