/*
 * Runs battle effects as a queue of step functions held in act_list. A step returns true when it
 * is finished, or false with act_sync set while it must wait. New steps are either appended or
 * inserted at index 1, just after the first entry. An effect from mc_efect_data can run in two
 * stages. efect_dinit starts the first-stage visual and arms a per-side timer from e_timer.
 * act_efect_end applies that stage's calculation and message, and act_efect_timer_chk or
 * act_efect_timer_chk2 sets up the second stage once its timer is due. efect_sts is shared by all
 * of these: bit 0x1 selects the enemy side, bit 0x2 marks the second stage, and bit 0x80 makes the
 * effect steps pass straight through. GetEffectUnit and the effec_chois_* selectors fill lists of
 * unit indices. They walk rows, then formations, then units, and skip dead or submerged units.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MassCombat
{
    public partial class MCMain
    {
        /// <summary>
        /// Checks the player and enemy command timers against m_framecount and, once one runs out,
        /// shows the message stored for it. It returns true on every path, so it never holds the
        /// queue. When the player's message is shown it returns before looking at the enemy timer,
        /// which is then checked on a later call.
        /// </summary>
        private bool act_com_timer_chk()
        {
            // While key_proc is 1 or more, the whole check is skipped and reported as done.
            if (key_proc >= 1)
            {
                return true;
            }
            if (my_com_timer > 0)
            {
                // my_com_timer holds an absolute frame number, so the difference is the number of
                // frames left. For example, a timer of 300 at frame 300 gives 0 and expires now. A
                // timer already at 0 skips this block, so the message is shown only once.
                int a = my_com_timer - m_framecount;
                if (a <= 0)
                {
                    my_com_timer = 0;
                }
                if (my_com_timer == 0)
                {
                    // Clears bit 0x10 of mess_sts when the player timer ends, whether or not a
                    // message follows.
                    mess_sts &= unchecked((int)0xFFFFFFEF);
                    if (my_com_timer_mess != MESS_NON)
                    {
                        // Clearing mess_sts bit 0x1 marks the message as the player's; the enemy
                        // branch below sets that bit instead.
                        mess_sts &= unchecked((int)0xFFFFFFFE);
                        init_wind(0, 0, 8, 3);
                        mess_no = my_com_timer_mess;
                        init_make_display(mc_my_ene_mess_disp_tbl);
                        act_sync = 1;
                        return true;
                    }
                }
            }
            // The enemy timer works the same way, but it is reached only if the player branch did
            // not return.
            if (ene_com_timer > 0)
            {
                int a = ene_com_timer - m_framecount;
                if (a <= 0)
                {
                    ene_com_timer = 0;
                }
                if (ene_com_timer == 0)
                {
                    // Clears bit 0x20 for the enemy timer, mirroring bit 0x10 for the player.
                    mess_sts &= unchecked((int)0xFFFFFFDF);
                    if (ene_com_timer_mess != MESS_NON)
                    {
                        // Sets mess_sts bit 0x1 so the window is treated as the enemy's, the
                        // reverse of the player branch.
                        mess_sts |= 0x1;
                        init_wind(0, 0, 8, 3);
                        mess_no = ene_com_timer_mess;
                        init_make_display(mc_my_ene_mess_disp_tbl);
                        act_sync = 1;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Counts uses of the current player command in two places. One is a str_cnt slot chosen by
        /// the low four bits of the command's mc_comcnt_tbl entry. The other is the name_cnt slot
        /// for its name type. Both counters stop growing once they reach MESS_NON.
        /// </summary>
        private bool act_com_cnt_chk()
        {
            if (key_proc >= 1)
            {
                return true;
            }
            int com_no = my_com.cmno;
            // A command number of 0xFF or above means there is no command to count.
            if (com_no >= 0xFF)
            {
                return true;
            }
            // Only the values 0, 1 and 2 of the low nibble have a str_cnt slot. Any other value
            // from 3 to 15 counts nothing there but still reaches the name count below.
            int a = mc_comcnt_tbl[com_no].ccnt & 0xF;
            switch (a)
            {
                case 0:
                    if (str_cnt[0] < MESS_NON)
                    {
                        str_cnt[0]++;
                    }
                    break;
                case 1:
                    if (str_cnt[1] < MESS_NON)
                    {
                        str_cnt[1]++;
                    }
                    break;
                case 2:
                    if (str_cnt[2] < MESS_NON)
                    {
                        str_cnt[2]++;
                    }
                    break;
            }
            // Bit 0x80 of the name type is masked off before indexing, so 0x85 and 0x05 both count
            // in name_cnt[5].
            a = mc_name_type[com_no];
            a &= unchecked((int)0xFFFFFF7F);
            if (name_cnt[a] < MESS_NON)
            {
                name_cnt[a]++;
            }
            return true;
        }

        /// <summary>
        /// Resets the effect timers and countdowns for both sides. efect_sts and the one-frame
        /// slots efect_my_timer2 and efect_ene_timer2 are left as they are.
        /// </summary>
        private void init_effect()
        {
            act_efect_timer_chk_flg = 0;
            efect_my_timer = 0;
            efect_ene_timer = 0;
            my_count_down = 0;
            ene_count_down = 0;
        }

        /// <summary>
        /// Reports whether the current effect is finished. IsEffectRunEnd is evaluated on every
        /// call, even while m_effect_pause is set. A pause forces the result to true, so waiting
        /// steps and the frame counter are not held by a paused effect.
        /// </summary>
        private bool IsEffectEnd()
        {
            bool c = IsEffectRunEnd();
            if (m_effect_pause)
            {
                return true;
            }
            return c;
        }

        /// <summary>
        /// Looks up the effect number for a command number in mc_com_efect, with no range check.
        /// </summary>
        private int get_eff_no(int cno)
        {
            return mc_com_efect[cno];
        }

        /// <summary>
        /// Fills my with unit indices on the acting side and you with indices on the opposite side
        /// for effect id, clearing both lists first. Four switches run in order: pick a row range
        /// on the acting side, run its selector into my, pick a range on the opposite side, then
        /// run its selector into you. The result is that of the last selector called, or 1; every
        /// selector here returns 1. An id not named in a selector switch leaves that list empty.
        /// </summary>
        private int GetEffectUnit(int id, bool isPlayer, System.Collections.Generic.List<int> my, System.Collections.Generic.List<int> you)
        {
            int wk1 = 1;
            int wkRetuNo = 0;
            int wkTargetUnitMax = 0;
            my.Clear();
            you.Clear();
            // Rows are given as a start (wkRetuNo) and a count (wkTargetUnitMax). The default of 0
            // rows means a row-walking selector adds nothing.
            switch (id)
            {
                // These ids cover every row of the acting side.
                case 12: case 13: case 14: case 18: case 19: case 20: case 21: case 28:
                case 29: case 34: case 37: case 40: case 43: case 46: case 48: case 53:
                case 6: case 1:
                    if (isPlayer)
                    {
                        wkTargetUnitMax = my_retu_cnt;
                    }
                    else
                    {
                        wkTargetUnitMax = ene_retu_cnt;
                    }
                    break;
                // These ids cover only the front row, row 0.
                case 24: case 30: case 45: case 55:
                    wkTargetUnitMax = 1;
                    break;
                // Id 31 covers only the last row. Mathf.Max keeps the start at 0 when the side has
                // no rows; with three rows the start is 2 and the count is 1.
                case 31:
                    if (isPlayer)
                    {
                        wkRetuNo = Mathf.Max(my_retu_cnt - 1, 0);
                    }
                    else
                    {
                        wkRetuNo = Mathf.Max(ene_retu_cnt - 1, 0);
                    }
                    wkTargetUnitMax = 1;
                    break;
                case 22: case 23: case 9:
                    break;
                default:
                    break;
            }
            // Selectors that ignore the row range (PS1, PTS, Special) still receive it. Ids 2, 10,
            // 11, 16, 17, 26 and 54 get no range from the first switch, which Special does not
            // need.
            switch (id)
            {
                case 14: case 19: case 20: case 24: case 30: case 31: case 34: case 37:
                case 45: case 48: case 53: case 55: case 1:
                    wk1 = effec_chois_PNR(isPlayer, wkRetuNo, wkTargetUnitMax, my);
                    break;
                case 9: case 22: case 23:
                    wk1 = effec_chois_PS1(isPlayer, wkRetuNo, wkTargetUnitMax, my);
                    break;
                case 6:
                    // Id 6 picks random non-leader units with flag 0, so their ueflg is left
                    // unchanged.
                    wk1 = effec_chois_PRND(isPlayer, wkRetuNo, wkTargetUnitMax, my, 0x00);
                    break;
                case 12:
                    // Id 12 marks its random picks with ueflg bit 0x04, the bit that id 13 selects
                    // on through effec_chois_UEFLG.
                    wk1 = effec_chois_PRND(isPlayer, wkRetuNo, wkTargetUnitMax, my, 0x04);
                    break;
                case 13:
                    wk1 = effec_chois_UEFLG(isPlayer, wkRetuNo, wkTargetUnitMax, my, 0x04);
                    break;
                case 18:
                    // The cap comes from e1_stsa of the entry at efect_adr, so efect_adr must
                    // already point at the current effect, as efect_dinit sets it.
                    wk1 = effec_chois_PNR2(isPlayer, wkRetuNo, wkTargetUnitMax, my, mc_efect_data[efect_adr].e1_stsa);
                    break;
                case 21:
                    wk1 = effec_chois_PRND(isPlayer, wkRetuNo, wkTargetUnitMax, my, 0x08);
                    break;
                case 28:
                    // Keeps at most 20 ground units.
                    wk1 = effec_chois_PYUMI(isPlayer, wkRetuNo, wkTargetUnitMax, my, 20);
                    break;
                case 29:
                    wk1 = effec_chois_PTS(isPlayer, wkRetuNo, wkTargetUnitMax, my);
                    break;
                case 40:
                    wk1 = effec_chois_UEFLG(isPlayer, wkRetuNo, wkTargetUnitMax, my, 0x08);
                    break;
                // 味方地上化
                case 43:
                    wk1 = effec_chois_PRYUMI(isPlayer, wkRetuNo, wkTargetUnitMax, my);
                    break;
                case 2:
                    wk1 = effec_chois_Special(isPlayer, wkRetuNo, wkTargetUnitMax, my, 12);
                    break;
                case 10: case 16: case 17:
                    wk1 = effec_chois_Special(isPlayer, wkRetuNo, wkTargetUnitMax, my, 8);
                    break;
                case 11:
                    wk1 = effec_chois_Special(isPlayer, wkRetuNo, wkTargetUnitMax, my, 15);
                    break;
                case 26:
                    wk1 = effec_chois_Special(isPlayer, wkRetuNo, wkTargetUnitMax, my, 20);
                    break;
                case 54:
                    wk1 = effec_chois_Special(isPlayer, wkRetuNo, wkTargetUnitMax, my, 8);
                    break;
                default:
                    break;
            }
            // The range is reset so the opposite side starts from row 0. Ids not named in the next
            // switch get 0 rows.
            wkRetuNo = 0;
            wkTargetUnitMax = 0;
            switch (id)
            {
                // Only the side is flipped here. The player's opponents use ene_retu_cnt and the
                // enemy's opponents use my_retu_cnt.
                case 21: case 22: case 24: case 26: case 30: case 31: case 1: case 2:
                case 13: case 14: case 46: case 48: case 53: case 54: case 40:
                    if (!isPlayer)
                    {
                        wkTargetUnitMax = my_retu_cnt;
                    }
                    else
                    {
                        wkTargetUnitMax = ene_retu_cnt;
                    }
                    break;
                case 9:
                    break;
                default:
                    break;
            }
            switch (id)
            {
                // Each call in this switch passes !isPlayer so the selector reads the opposite
                // side's tables.
                case 24: case 14: case 48: case 53: case 54:
                    wk1 = effec_chois_PNR(!isPlayer, wkRetuNo, wkTargetUnitMax, you);
                    break;
                case 9:
                    wk1 = effec_chois_PS1(!isPlayer, wkRetuNo, wkTargetUnitMax, you);
                    break;
                case 22: case 26: case 30: case 31: case 1:
                    wk1 = effec_chois_PRND(!isPlayer, wkRetuNo, wkTargetUnitMax, you, 0x00);
                    break;
                case 13:
                    // Id 13 needs my already filled by the second switch. Each unit in my seeds a
                    // hit check against the other side's units.
                    wk1 = effec_chois_UEFLG_bomb(!isPlayer, wkRetuNo, wkTargetUnitMax, you, my);
                    break;
                case 21: case 2:
                    // Ids 21 and 2 mark their opposite-side picks with bit 0x08, the bit that ids
                    // 40 and 46 select on below.
                    wk1 = effec_chois_PRND(!isPlayer, wkRetuNo, wkTargetUnitMax, you, 0x08);
                    break;
                case 46: case 40:
                    wk1 = effec_chois_UEFLG(!isPlayer, wkRetuNo, wkTargetUnitMax, you, 0x08);
                    break;
                default:
                    break;
            }
            return wk1;
        }

        /// <summary>
        /// Adds to target every living, non-submerged unit, leader included, in rows retu_no to
        /// retu_no + retu_cnt - 1 of the given side. Each row lists formation indices in rtno. Each
        /// formation's members sit in my_form or ene_form, starting at faadr. Returns 1.
        /// </summary>
        public int effec_chois_PNR(bool isPlayer, int retu_no, int retu_cnt, List<int> target)
        {
            int wk1 = 1;
            int wkIdx;
            int wkAdr;
            int wkCnt;
            if (isPlayer)
            {
                // 味方
                for (int retu_ctr = retu_no; retu_ctr < (retu_no + retu_cnt); retu_ctr++)
                {
                    for (int wkForm = 0; wkForm < my_retu[retu_ctr].rtcnt; wkForm++)
                    {
                        wkIdx = my_retu[retu_ctr].rtno[wkForm];
                        // facnt is used as the number of living members to find; the scan below
                        // moves past dead slots without counting them.
                        wkCnt = my_form_adr[wkIdx].facnt;
                        wkAdr = my_form_adr[wkIdx].faadr;
                        int wkCnt2 = 0;
                        // wkCnt falls only for living units while wkCnt2 steps over every slot.
                        // With facnt 2 and slots [dead, 7, 9], it visits three slots and adds 7
                        // and 9. Submerged units still use up the count; they are just not added.
                        while (wkCnt > 0)
                        {
                            wkIdx = my_form[wkAdr + wkCnt2];
                            // A set bit 0x80 in uflg marks a dead unit.
                            if ((my_unit[wkIdx].uflg & 0x80) == 0)
                            {
                                // 死んでない!!
                                wkCnt--;
                                if ((my_unit[wkIdx].uflg & MC_FUKU_X) == 0)
                                {
                                    //潜ってない
                                    target.Add(wkIdx);
                                }
                            }
                            wkCnt2++;
                        }
                    }
                }
            }
            else
            {
                // 敵
                for (int retu_ctr = retu_no; retu_ctr < (retu_no + retu_cnt); retu_ctr++)
                {
                    for (int wkForm = 0; wkForm < ene_retu[retu_ctr].rtcnt; wkForm++)
                    {
                        wkIdx = ene_retu[retu_ctr].rtno[wkForm];
                        // Same walk over ene_retu, ene_form_adr and ene_form for the enemy side.
                        wkCnt = ene_form_adr[wkIdx].facnt;
                        wkAdr = ene_form_adr[wkIdx].faadr;
                        int wkCnt2 = 0;
                        while (wkCnt > 0)
                        {
                            wkIdx = ene_form[wkAdr + wkCnt2];
                            if ((ene_unit[wkIdx].uflg & 0x80) == 0)
                            {
                                // 死んでない!!
                                wkCnt--;
                                if ((ene_unit[wkIdx].uflg & MC_FUKU_X) == 0)
                                {
                                    //潜ってない
                                    target.Add(wkIdx);
                                }
                            }
                            wkCnt2++;
                        }
                    }
                }
            }
            return wk1;
        }

        /// <summary>
        /// Adds only unit index 0, the leader, whatever side or rows are passed.
        /// </summary>
        private int effec_chois_PS1(bool isPlayer, int retu_no, int retu_cnt, List<int> target)
        {
            int wk1 = 1;
            // only リーダー
            target.Add(0);
            return wk1;
        }

        /// <summary>
        /// Walks the rows like effec_chois_PNR but skips the leader (index 0) and keeps each
        /// eligible unit by chance. It ORs ueflg into each kept unit's ueflg at once, so UEFLG
        /// selections with a matching mask can find it.
        /// </summary>
        private int effec_chois_PRND(bool isPlayer, int retu_no, int retu_cnt, List<int> target, int ueflg)
        {
            int wk1 = 1;
            int wkIdx;
            int wkAdr;
            int wkCnt;
            if (isPlayer)
            {
                // 味方
                for (int retu_ctr = retu_no; retu_ctr < (retu_no + retu_cnt); retu_ctr++)
                {
                    for (int wkForm = 0; wkForm < my_retu[retu_ctr].rtcnt; wkForm++)
                    {
                        wkIdx = my_retu[retu_ctr].rtno[wkForm];
                        wkCnt = my_form_adr[wkIdx].facnt;
                        wkAdr = my_form_adr[wkIdx].faadr;
                        int wkCnt2 = 0;
                        while (wkCnt > 0)
                        {
                            wkIdx = my_form[wkAdr + wkCnt2];
                            if ((my_unit[wkIdx].uflg & 0x80) == 0)
                            {
                                // dead ではない
                                wkCnt--;
                                if (wkIdx != 0 && (my_unit[wkIdx].uflg & MC_FUKU_X) == 0)
                                {
                                    // リーダーではNOT
                                    rnd_calc(109);
                                    if (rwk > 70)
                                    {
                                        target.Add(wkIdx);
                                        // With ueflg 0 this leaves the unit's flags unchanged.
                                        my_unit[wkIdx].ueflg |= ueflg;
                                    }
                                }
                            }
                            wkCnt2++;
                        }
                    }
                }
            }
            else
            {
                // 敵
                for (int retu_ctr = retu_no; retu_ctr < (retu_no + retu_cnt); retu_ctr++)
                {
                    for (int wkForm = 0; wkForm < ene_retu[retu_ctr].rtcnt; wkForm++)
                    {
                        wkIdx = ene_retu[retu_ctr].rtno[wkForm];
                        wkCnt = ene_form_adr[wkIdx].facnt;
                        wkAdr = ene_form_adr[wkIdx].faadr;
                        int wkCnt2 = 0;
                        while (wkCnt > 0)
                        {
                            wkIdx = ene_form[wkAdr + wkCnt2];
                            if ((ene_unit[wkIdx].uflg & 0x80) == 0)
                            {
                                // dead ではない
                                wkCnt--;
                                if (wkIdx != 0 && (ene_unit[wkIdx].uflg & MC_FUKU_X) == 0)
                                {
                                    // リーダーではNOT
                                    rnd_calc(109);
                                    if (rwk > 70)
                                    {
                                        target.Add(wkIdx);
                                        ene_unit[wkIdx].ueflg |= ueflg;
                                    }
                                }
                            }
                            wkCnt2++;
                        }
                    }
                }
            }
            return wk1;
        }

        /// <summary>
        /// Walks the rows like effec_chois_PNR and adds living, non-submerged units whose ueflg
        /// shares any bit with the mask; the leader is not excluded. It only reads flags, such as
        /// those effec_chois_PRND sets.
        /// </summary>
        private int effec_chois_UEFLG(bool isPlayer, int retu_no, int retu_cnt, List<int> target, int ueflg)
        {
            int wk1 = 1;
            int wkIdx;
            int wkAdr;
            int wkCnt;
            if (isPlayer)
            {
                // 味方
                for (int retu_ctr = retu_no; retu_ctr < (retu_no + retu_cnt); retu_ctr++)
                {
                    for (int wkForm = 0; wkForm < my_retu[retu_ctr].rtcnt; wkForm++)
                    {
                        wkIdx = my_retu[retu_ctr].rtno[wkForm];
                        wkCnt = my_form_adr[wkIdx].facnt;
                        wkAdr = my_form_adr[wkIdx].faadr;
                        int wkCnt2 = 0;
                        while (wkCnt > 0)
                        {
                            wkIdx = my_form[wkAdr + wkCnt2];
                            if ((my_unit[wkIdx].uflg & 0x80) == 0)
                            {
                                // 死んでない!!
                                wkCnt--;
                                // Both tests must hold; for example, a unit marked 0x04 by id 12
                                // matches mask 0x04 here.
                                if ((my_unit[wkIdx].uflg & MC_FUKU_X) == 0 && (my_unit[wkIdx].ueflg & ueflg) != 0)
                                {
                                    // 潜ってない
                                    target.Add(wkIdx);
                                }
                            }
                            wkCnt2++;
                        }
                    }
                }
            }
            else
            {
                // 敵
                for (int retu_ctr = retu_no; retu_ctr < (retu_no + retu_cnt); retu_ctr++)
                {
                    for (int wkForm = 0; wkForm < ene_retu[retu_ctr].rtcnt; wkForm++)
                    {
                        wkIdx = ene_retu[retu_ctr].rtno[wkForm];
                        wkCnt = ene_form_adr[wkIdx].facnt;
                        wkAdr = ene_form_adr[wkIdx].faadr;
                        int wkCnt2 = 0;
                        while (wkCnt > 0)
                        {
                            wkIdx = ene_form[wkAdr + wkCnt2];
                            if ((ene_unit[wkIdx].uflg & 0x80) == 0)
                            {
                                // 死んでない!!
                                wkCnt--;
                                if ((ene_unit[wkIdx].uflg & MC_FUKU_X) == 0 && (ene_unit[wkIdx].ueflg & ueflg) != 0)
                                {
                                    // でてない
                                    target.Add(wkIdx);
                                }
                            }
                            wkCnt2++;
                        }
                    }
                }
            }
            return wk1;
        }

        /// <summary>
        /// For each index in my, scans the other side's units from 0. It adds the first living,
        /// non-submerged unit that is not yet in target and that hit_chk_bb reports as touching.
        /// Each entry in my therefore adds at most one unit, and no index is added twice. When
        /// isPlayer is true, indices in my are read from my_unit and candidates from ene_unit up to
        /// ene_ucnt1. When false, they come from ene_unit and my_unit up to my_ucnt1.
        /// </summary>
        private int effec_chois_UEFLG_bomb(bool isPlayer, int retu_no, int retu_cnt, List<int> target, List<int> my)
        {
            int wk1 = 1;
            int wkIdx;
            int wkIdx2;
            if (isPlayer)
            {
                for (int count = 0; count < my.Count; count++)
                {
                    wkIdx = my[count];
                    // 敵
                    for (int ene_ctr = 0; ene_ctr < ene_ucnt1; ene_ctr++)
                    {
                        wkIdx2 = ene_ctr;
                        // This is a linear search of target; a match sets wkIdx2 to -1 so the
                        // candidate fails the test below.
                        for (int tgt_ctr = 0; tgt_ctr < target.Count; tgt_ctr++)
                        {
                            if (ene_ctr == target[tgt_ctr])
                            {
                                wkIdx2 = -1;
                                break;
                            }
                        }
                        // A hit_chk_bb result above -1 counts as a hit.
                        if (wkIdx2 == ene_ctr && (ene_unit[ene_ctr].uflg & 0x80) == 0 && (ene_unit[ene_ctr].uflg & MC_FUKU_X) == 0 &&
                            hit_chk_bb(my_unit[wkIdx].ux, my_unit[wkIdx].uy, my_unit[wkIdx].uosize, ene_unit[ene_ctr].ux, ene_unit[ene_ctr].uy, ene_unit[ene_ctr].uosize, isPlayer) > -1)
                        {
                            target.Add(ene_ctr);
                            // Stops after the first hit, so the next entry in my starts its own
                            // search.
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int count = 0; count < my.Count; count++)
                {
                    wkIdx = my[count];
                    // 敵
                    for (int ene_ctr = 0; ene_ctr < my_ucnt1; ene_ctr++)
                    {
                        wkIdx2 = ene_ctr;
                        for (int tgt_ctr = 0; tgt_ctr < target.Count; tgt_ctr++)
                        {
                            if (ene_ctr == target[tgt_ctr])
                            {
                                wkIdx2 = -1;
                                break;
                            }
                        }
                        if (wkIdx2 == ene_ctr && (my_unit[ene_ctr].uflg & 0x80) == 0 && (my_unit[ene_ctr].uflg & MC_FUKU_X) == 0 &&
                            hit_chk_bb(ene_unit[wkIdx].ux, ene_unit[wkIdx].uy, ene_unit[wkIdx].uosize, my_unit[ene_ctr].ux, my_unit[ene_ctr].uy, my_unit[ene_ctr].uosize, isPlayer) > -1)
                        {
                            target.Add(ene_ctr);
                            break;
                        }
                    }
                }
            }
            return wk1;
        }

        /// <summary>
        /// Walks the rows like effec_chois_PNR, skipping the leader, and returns as soon as it has
        /// added target_max units. Only units added in this call are counted, not earlier list
        /// entries. With target_max of 0 or less, the first added unit already meets the limit, so
        /// one unit is still added.
        /// </summary>
        private int effec_chois_PNR2(bool isPlayer, int retu_no, int retu_cnt, List<int> target, int target_max)
        {
            int wk1 = 1;
            int wkIdx;
            int wkAdr;
            int wkCnt;
            int wkTargetCnt = 0;
            if (isPlayer)
            {
                // 味方
                for (int retu_ctr = retu_no; retu_ctr < (retu_no + retu_cnt); retu_ctr++)
                {
                    for (int wkForm = 0; wkForm < my_retu[retu_ctr].rtcnt; wkForm++)
                    {
                        wkIdx = my_retu[retu_ctr].rtno[wkForm];
                        wkCnt = my_form_adr[wkIdx].facnt;
                        wkAdr = my_form_adr[wkIdx].faadr;
                        int wkCnt2 = 0;
                        while (wkCnt > 0)
                        {
                            wkIdx = my_form[wkAdr + wkCnt2];
                            if ((my_unit[wkIdx].uflg & 0x80) == 0)
                            {
                                // 死んでない!!
                                wkCnt--;
                                if ((my_unit[wkIdx].uflg & MC_FUKU_X) == 0 && wkIdx != 0)
                                {
                                    // 潜ってない
                                    target.Add(wkIdx);
                                    wkTargetCnt++;
                                    // For example, with target_max 3 the third addition returns at
                                    // once and later rows are left unscanned.
                                    if (wkTargetCnt >= target_max)
                                    {
                                        return wk1;
                                    }
                                }
                            }
                            wkCnt2++;
                        }
                    }
                }
            }
            else
            {
                // 敵
                for (int retu_ctr = retu_no; retu_ctr < (retu_no + retu_cnt); retu_ctr++)
                {
                    for (int wkForm = 0; wkForm < ene_retu[retu_ctr].rtcnt; wkForm++)
                    {
                        wkIdx = ene_retu[retu_ctr].rtno[wkForm];
                        wkCnt = ene_form_adr[wkIdx].facnt;
                        wkAdr = ene_form_adr[wkIdx].faadr;
                        int wkCnt2 = 0;
                        while (wkCnt > 0)
                        {
                            wkIdx = ene_form[wkAdr + wkCnt2];
                            if ((ene_unit[wkIdx].uflg & 0x80) == 0)
                            {
                                // 死んでない!!
                                wkCnt--;
                                if ((ene_unit[wkIdx].uflg & MC_FUKU_X) == 0 && wkIdx != 0)
                                {
                                    // 潜ってない
                                    target.Add(wkIdx);
                                    wkTargetCnt++;
                                    if (wkTargetCnt >= target_max)
                                    {
                                        return wk1;
                                    }
                                }
                            }
                            wkCnt2++;
                        }
                    }
                }
            }
            return wk1;
        }

        /// <summary>
        /// Works like effec_chois_PNR2 but keeps only units with uid bit 0x20 set, does not skip
        /// the leader, and returns after target_max additions.
        /// </summary>
        private int effec_chois_PYUMI(bool isPlayer, int retu_no, int retu_cnt, List<int> target, int target_max)
        {
            int wk1 = 1;
            int wkIdx;
            int wkAdr;
            int wkCnt;
            int wkTargetCnt = 0;
            if (isPlayer)
            {
                // 味方
                for (int retu_ctr = retu_no; retu_ctr < (retu_no + retu_cnt); retu_ctr++)
                {
                    for (int wkForm = 0; wkForm < my_retu[retu_ctr].rtcnt; wkForm++)
                    {
                        wkIdx = my_retu[retu_ctr].rtno[wkForm];
                        wkCnt = my_form_adr[wkIdx].facnt;
                        wkAdr = my_form_adr[wkIdx].faadr;
                        int wkCnt2 = 0;
                        while (wkCnt > 0)
                        {
                            wkIdx = my_form[wkAdr + wkCnt2];
                            if ((my_unit[wkIdx].uflg & 0x80) == 0)
                            {
                                // 死んでない!!
                                wkCnt--;
                                if ((my_unit[wkIdx].uflg & MC_FUKU_X) == 0 && (my_unit[wkIdx].uid & 0x20) != 0)
                                {
                                    // 潜ってない+地上生き物のみ
                                    target.Add(wkIdx);
                                    wkTargetCnt++;
                                    if (wkTargetCnt >= target_max)
                                    {
                                        return wk1;
                                    }
                                }
                            }
                            wkCnt2++;
                        }
                    }
                }
            }
            else
            {
                // 敵
                for (int retu_ctr = retu_no; retu_ctr < (retu_no + retu_cnt); retu_ctr++)
                {
                    for (int wkForm = 0; wkForm < ene_retu[retu_ctr].rtcnt; wkForm++)
                    {
                        wkIdx = ene_retu[retu_ctr].rtno[wkForm];
                        wkCnt = ene_form_adr[wkIdx].facnt;
                        wkAdr = ene_form_adr[wkIdx].faadr;
                        int wkCnt2 = 0;
                        while (wkCnt > 0)
                        {
                            wkIdx = ene_form[wkAdr + wkCnt2];
                            if ((ene_unit[wkIdx].uflg & 0x80) == 0)
                            {
                                // 死んでない!!
                                wkCnt--;
                                if ((ene_unit[wkIdx].uflg & MC_FUKU_X) == 0 && (ene_unit[wkIdx].uid & 0x20) != 0)
                                {
                                    // 潜ってない
                                    target.Add(wkIdx);
                                    wkTargetCnt++;
                                    if (wkTargetCnt >= target_max)
                                    {
                                        return wk1;
                                    }
                                }
                            }
                            wkCnt2++;
                        }
                    }
                }
            }
            return wk1;
        }

        /// <summary>
        /// Adds indices 0 to n-1 for the player side, where n is bt_flg0[21] capped at 20, and adds
        /// nothing for the enemy. Row arguments, liveness and submersion are not checked. It
        /// returns without adding when bt_flg0[20] or bt_flg0[21] is 0; a negative count also adds
        /// nothing because the loop does not run.
        /// </summary>
        private int effec_chois_PTS(bool isPlayer, int retu_no, int retu_cnt, List<int> target)
        {
            int wk1 = 1;
            int wk2 = 0;
            if (bt_flg0[20] == 0)
            {
                // 自動操作不可
                return wk1;
            }
            wk2 = bt_flg0[21];
            if (wk2 == 0)
            {
                // いない
                return wk1;
            }
            if (wk2 > 20)
            {
                // 定義域
                wk2 = 20;
            }
            if (isPlayer)
            {
                // 味方
                for (int wkIdx = 0; wkIdx < wk2; wkIdx++)
                {
                    target.Add(wkIdx);
                }
            }
            else
            {
                // 敵
            }
            return wk1;
        }

        /// <summary>
        /// Player side only. It walks the rows and, for each living, non-submerged unit with uid
        /// bit 0x20, draws rnd_calc(PRND_VAL) and adds the unit when rwk ends above 90. The leader
        /// is not excluded and no ueflg is set. The enemy branch adds nothing.
        /// </summary>
        private int effec_chois_PRYUMI(bool isPlayer, int retu_no, int retu_cnt, List<int> target)
        {
            int wk1 = 1;
            int wkIdx;
            int wkAdr;
            int wkCnt;
            if (isPlayer)
            {
                // 味方
                for (int retu_cnt2 = retu_no; retu_cnt2 < (retu_no + retu_cnt); retu_cnt2++)
                {
                    for (int wkForm = 0; wkForm < my_retu[retu_cnt2].rtcnt; wkForm++)
                    {
                        wkIdx = my_retu[retu_cnt2].rtno[wkForm];
                        wkCnt = my_form_adr[wkIdx].facnt;
                        wkAdr = my_form_adr[wkIdx].faadr;
                        int wkCnt2 = 0;
                        while (wkCnt > 0)
                        {
                            wkIdx = my_form[wkAdr + wkCnt2];
                            if ((my_unit[wkIdx].uflg & 0x80) == 0)
                            {
                                // 死んでない!!
                                wkCnt--;
                                if ((my_unit[wkIdx].uflg & MC_FUKU_X) == 0 && (my_unit[wkIdx].uid & 0x20) != 0)
                                {
                                    // 潜ってない + 地上生き物
                                    rnd_calc(PRND_VAL);
                                    if (rwk > 90)
                                    {
                                        target.Add(wkIdx);
                                    }
                                }
                            }
                            wkCnt2++;
                        }
                    }
                }
            }
            else
            {
                // 敵
            }
            return wk1;
        }

        /// <summary>
        /// Adds indices 0 to target_max - 1 on either side without reading any unit data; both
        /// branches do the same. For example, target_max 12 (id 2) gives 0 through 11.
        /// </summary>
        private int effec_chois_Special(bool isPlayer, int retu_no, int retu_cnt, List<int> target, int target_max)
        {
            int wk1 = 1;
            if (isPlayer)
            {
                // 味方
                for (int wkIdx = 0; wkIdx < target_max; wkIdx++)
                {
                    target.Add(wkIdx);
                }
            }
            else
            {
                // 敵
                for (int wkIdx = 0; wkIdx < target_max; wkIdx++)
                {
                    target.Add(wkIdx);
                }
            }
            return wk1;
        }

        /// <summary>
        /// Starts a two-stage battle effect and queues its steps. Effect number 0 does nothing.
        /// efect_dinit sets proc_cnt to 1 only when it reaches efect_proc_set. So an efect_sts with
        /// bit 0x80 set, or a zero proc_cnt, leaves nothing queued.
        /// </summary>
        private void mc_battle_efect(int eff_no)
        {
            if (eff_no == 0)
            {
                return;
            }
            efect_dinit(eff_no);
            if ((efect_sts & 0x80) != 0)
            {
                return;
            }
            if (proc_cnt == 0)
            {
                return;
            }
            // Appended in this order: the opening step (message and dead-count wait), sound, wait
            // for the visual, apply the first-stage result, then handle a one-frame second-stage
            // timer.
            act_list.Add(new System.Func<bool>(act_efect_start));
            act_list.Add(new System.Func<bool>(act_efect_sound));
            act_list.Add(new System.Func<bool>(act_efect_proc));
            act_list.Add(new System.Func<bool>(act_efect_end));
            act_list.Add(new System.Func<bool>(act_efect_timer_chk2));
        }

        /// <summary>
        /// Starts visual effect eno directly, bypassing mc_efect_data and its timers and messages,
        /// and queues only a wait for it to finish.
        /// </summary>
        private void mc_efect(int eff_no)
        {
            efect_proc_set(eff_no);
            act_list.Add(new System.Func<bool>(act_efect_proc));
        }

        /// <summary>
        /// The body is empty; calling it starts nothing and queues nothing.
        /// </summary>
        private void mc_bg_efect(int eff_no)
        {
        }

        /// <summary>
        /// Starts the opening effect chosen by id1, then calls UpdateEffect. Ids 10 to 17, 22 and
        /// 23 start on the player side (my_ene_flg true); all others start on the enemy side. Some
        /// cases pass the values of MESS_GET_SPD2, S_BATTLE and S_FAN as effect numbers.
        /// </summary>
        private void fade_in_mc_battle()
        {
            switch (id1)
            {
                case 10: case 11: case 12: case 13: case 14: case 22:
                    EffectCall(MESS_GET_SPD2, my_ene_flg: true);
                    break;
                case 15: case 16: case 17: case 23:
                    EffectCall(S_BATTLE, my_ene_flg: true);
                    break;
                case 18: case 19: case 20:
                    EffectCall(54, my_ene_flg: false);
                    break;
                case 21:
                    EffectCall(S_FAN, my_ene_flg: false);
                    break;
                case 24:
                    EffectCall(53, my_ene_flg: false);
                    break;
                // Ids 25 and 0 also set mess_sts bit 0x80 before starting the same effect 4 that
                // the default case uses.
                case 25: case 0:
                    mess_sts |= 0x80;
                    EffectCall(4, my_ene_flg: false);
                    break;
                default:
                    EffectCall(4, my_ene_flg: false);
                    break;
            }
            UpdateEffect();
        }

        /// <summary>
        /// Prepares effect eff_dno. It records the number in efect_adr, arms the second-stage timer
        /// for the current side from e_timer, and starts the first-stage visual e1_no. efect_sts
        /// bit 0x1 picks the side and must be set before calling.
        /// </summary>
        private void efect_dinit(int eff_dno)
        {
            efect_adr = eff_dno;
            // proc_cnt stays 0 if the 0x80 return below is taken, which tells mc_battle_efect not
            // to queue anything.
            proc_cnt = 0;
            if ((efect_sts & 0x80) != 0)
            {
                // 防御
                return;
            }
            // An e_timer of 1 uses the one-frame slot handled by act_efect_timer_chk2. A larger
            // value becomes an absolute deadline, so 90 at frame 200 stores 290. A value of 0 or
            // less arms no second-stage timer.
            mwk1 = mc_efect_data[eff_dno].e_timer;
            if ((efect_sts & 1) == 0)
            {
                // my
                if (mwk1 == 1)
                {
                    efect_my_timer2 = mwk1;
                    efect_my_adr2 = eff_dno;
                }
                else if (mwk1 > 0)
                {
                    efect_my_timer = mwk1 + m_framecount;
                    efect_my_adr = eff_dno;
                }
            }
            else
            {
                // ene
                if (mwk1 == 1)
                {
                    efect_ene_timer2 = mwk1;
                    efect_ene_adr2 = eff_dno;
                }
                else if (mwk1 > 0)
                {
                    efect_ene_timer = mwk1 + m_framecount;
                    efect_ene_adr = eff_dno;
                }
            }
            int eno = mc_efect_data[eff_dno].e1_no;
            {
                efect_proc_set(eno);
            }
        }

        /// <summary>
        /// Starts visual effect eno for the side in efect_sts bit 0x1, after clearing bit 0x4, and
        /// marks it in progress with proc_cnt 1. The two ueflg reset calls run only for a first
        /// stage. Flags set by selectors during the first stage are therefore not reset by these
        /// calls before the second stage.
        /// </summary>
        private void efect_proc_set(int eno)
        {
            efect_sts &= unchecked((int)0xFFFFFFFB);
            if ((efect_sts & 0x2) == 0)
            {
                my_ueflg_init2();
                ene_ueflg_init2();
            }
            set_effect(eno);
            // efect_sound is cleared here, so act_efect_sound plays only if something sets it
            // after this call.
            efect_sound = 0;
            proc_cnt = 1;
        }

        /// <summary>
        /// Bit 0x1 clear sends my_ene_flg true (player side); set sends false.
        /// </summary>
        private void set_effect(int eno)
        {
            if ((efect_sts & 1) == 0)
            {
                // my
                EffectCall( eno, my_ene_flg: true);
            }
            else
            {
                EffectCall( eno, my_ene_flg: false);
            }
        }

        /// <summary>
        /// The first queued step of an effect. Both insertions go to index 1, so act_dead_acnt,
        /// inserted last, ends up ahead of the message step. The message therefore waits until
        /// dead_acnt reaches 0.
        /// </summary>
        private bool act_efect_start()
        {
            if ((efect_sts & 0x80) != 0)
            {
                return true;
            }
            
            if ((efect_sts & 0x2) == 0)
            {
                // Only the first stage shows e1_mess here; the closing message comes from
                // act_efect_end.
                mess_no = mc_efect_data[efect_adr].e1_mess;
                if (mess_no != MESS_NON)
                {
                    act_list.Insert(1, new System.Func<bool>(act_my_ene_mess));
                }
            }
            
            act_list.Insert(1, new System.Func<bool>(act_dead_acnt));
            
            return true;
        }

        /// <summary>
        /// Holds the queue, returning false with act_sync set, while dead_acnt is above 0.
        /// </summary>
        private bool act_dead_acnt()
        {
            if (dead_acnt > 0)
            {
                act_sync = 1;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the message window for mess_no on the current side. It reads mess_no when it runs,
        /// not when it was queued, so a write to mess_no in between changes what is shown;
        /// act_com_timer_chk is one such writer. mess_no2 gets the number even when it is MESS_NON.
        /// </summary>
        private bool act_my_ene_mess()
        {
            act_sync = 1;
            mess_no2 = mess_no;
            if (mess_no == MESS_NON)
            {
                return true;
            }
            // Player messages clear mess_sts bit 0x1 and pass 0 as init_wind's second argument;
            // enemy messages set the bit and pass 1.
            if ((efect_sts & 0x1) == 0)
            {
                // my
                mess_sts &= unchecked((int)0xFFFFFFFE);
                init_wind(0, 0, 8, 3);
            }
            else
            {
                mess_sts |= 0x1;
                init_wind(0, 1, 8, 3);
            }
            init_make_display( mc_my_ene_mess_disp_tbl );
            return true;
        }

        /// <summary>
        /// Plays efect_sound only when it is positive, and never waits.
        /// </summary>
        private bool act_efect_sound()
        {
            if (efect_sound > 0)
            {
                sound_efect1(efect_sound);
            }
            return true;
        }

        /// <summary>
        /// Waits, with act_sync set, until IsEffectEnd reports the visual finished or paused.
        /// Effects with efect_sts bit 0x80 pass straight through.
        /// </summary>
        private bool act_efect_proc()
        {
            if ((efect_sts & 0x80) != 0)
            {
                // 防御
                return true;
            }

            if (IsEffectEnd())
            {
                return true;
            }

            act_sync = 1;
            return false;
        }

        /// <summary>
        /// Applies the current stage's calculation and queues its closing message. The first stage
        /// runs e1_cal and shows e2_mess only when e_timer is 0, so a timed effect leaves that
        /// message to its second stage. The second stage runs e2_cal and always offers e2_mess.
        /// </summary>
        private bool act_efect_end()
        {
            if ((efect_sts & 0x80) != 0)
            {
                return true;
            }
            if ((efect_sts & 0x2) == 0)
            {
                int e1_cal = mc_efect_data[efect_adr].e1_cal;
                // efect_calc also reads efect_sts bit 0x2, so it loads the e1 status values here
                // and the e2 values in the branch below.
                efect_calc(e1_cal);
                if (mc_efect_data[efect_adr].e_timer == 0)
                {
                    // my or ene
                    mess_no = mc_efect_data[efect_adr].e2_mess;
                    if (mess_no != MESS_NON)
                    {
                        act_list.Insert(1, new System.Func<bool>(act_my_ene_mess));
                    }
                }
            }
            else
            {
                int e2_cal = mc_efect_data[efect_adr].e2_cal;
                efect_calc(e2_cal);
                mess_no = mc_efect_data[efect_adr].e2_mess;
                if (mess_no != MESS_NON)
                {
                    // my or ene
                    act_list.Insert(1, new System.Func<bool>(act_my_ene_mess));
                }
            }
            return true;
        }

        /// <summary>
        /// Advances m_framecount by one per call while IsEffectEnd reports true and key_proc is
        /// below 1, and updates each side's countdown. The countdown is the frames remaining
        /// divided by 30, plus 1: 89 frames left gives 3, 90 gives 4, 59 gives 2. The E_CHICHI
        /// sound plays while battle_sts bit 0x80 is clear.
        /// </summary>
        private void update_effect_timer()
        {
            if (key_proc >= 1)
            {
                return;
            }
            // Frames are not counted while an effect is still playing, so that time is not taken
            // off the timers. A paused effect counts as ended.
            if (!IsEffectEnd())
            {
                return;
            }
            m_framecount++;
            if (efect_my_timer >= 1)
            {
                int wk = efect_my_timer - m_framecount;
                int count = (wk / 30) + 1;
                if (my_count_down != count)
                {
                    my_count_down = count;
                    // The sound fires only on the call where the count changes to 3, not while it
                    // stays 3.
                    if (my_count_down < 4 && (battle_sts & 0x80) == 0 && my_count_down == 3)
                    {
                        sound_efect1(E_CHICHI);
                    }
                }
            }
            if (efect_ene_timer >= 1)
            {
                int wk = efect_ene_timer - m_framecount;
                int count = (wk / 30) + 1;
                if (ene_count_down != count)
                {
                    ene_count_down = count;
                    if (ene_count_down < 4 && (battle_sts & 0x80) == 0 && ene_count_down == 3)
                    {
                        sound_efect1(E_CHICHI);
                    }
                }
            }
        }

        /// <summary>
        /// Checks both second-stage timers against m_framecount. When one has passed, it sets up
        /// that side's second stage and appends its proc, end and end_2nd steps. efect_sts and
        /// efect_adr are shared, so only one stage is set up per call; when both timers expire
        /// together the enemy is deferred. act_sync is set whenever a timer is armed, expired or
        /// not. Always returns true.
        /// </summary>
        private bool act_efect_timer_chk()
        {
            if (key_proc >= 1)
            {
                return true;
            }
            bool my_started = false;
            if (efect_my_timer >= 1)
            {
                // A wk of 0 or less means the deadline has been reached; an efect_my_timer of 290
                // expires once m_framecount is 290.
                int wk = efect_my_timer - m_framecount;
                // my
                if (wk <= 0)
                {
                    efect_my_timer = 0;
                    my_count_down = 0;
                    sound_efect0(0);
                    // Selects the player side and the second stage before calling efect_proc_set,
                    // which reads both bits.
                    efect_sts &= unchecked((int)0xFFFFFFFE);    // my
                    efect_sts |= 0x2;
                    efect_adr = efect_my_adr;
                    my_started = true;
                    int e2_no = mc_efect_data[efect_adr].e2_no;
                    efect_proc_set(e2_no);
                    act_list.Add(new System.Func<bool>(act_efect_proc));
                    act_list.Add(new System.Func<bool>(act_efect_end));
                    act_list.Add(new System.Func<bool>(act_efect_end_2nd));
                }
                act_sync = 1;
            }
            else
            {
                // A timer below 1 is set to 0 and its countdown cleared.
                efect_my_timer = 0;
                my_count_down = 0;
            }

            if (efect_ene_timer >= 1)
            {
                int wk = efect_ene_timer - m_framecount;
                // ene
                if (wk <= 0)
                {
                    efect_ene_timer = 0;
                    ene_count_down = 0;
                    sound_efect0(0);
                    if (my_started)
                    {
                        // The enemy stage is set up only when its queued step runs, after the
                        // player's stage.
                        efect_ene_adr2 = efect_ene_adr;
                        act_list.Add(new System.Func<bool>(act_efect_timer_chk2_ene));
                        act_sync = 1;
                        return true;
                    }
                    efect_sts |= 1; // ene
                    efect_sts |= 0x2;   // 2nd
                    // efect_adr must be updated before reading e2_no, since efect_proc_set and the
                    // later act_efect_end both index mc_efect_data through it.
                    efect_adr = efect_ene_adr;
                    int e2_no = mc_efect_data[efect_adr].e2_no;
                    efect_proc_set(e2_no);
                    act_list.Add(new System.Func<bool>(act_efect_proc));
                    act_list.Add(new System.Func<bool>(act_efect_end));
                    act_list.Add(new System.Func<bool>(act_efect_end_2nd));
                }
                act_sync = 1;
            }
            else
            {
                ene_count_down = 0;
                efect_ene_timer = 0;
            }
            return true;
        }

        /// <summary>
        /// Queued by mc_battle_efect to handle an e_timer of 1. The enemy step is inserted at index
        /// 1 first and the player step second, which puts the player step ahead. So when both are
        /// pending, the player's second stage runs first.
        /// </summary>
        private bool act_efect_timer_chk2()
        {
            if (efect_ene_timer2 != 0)
            {
                act_list.Insert(1, new System.Func<bool>(act_efect_timer_chk2_ene));
            }
            if (efect_my_timer2 != 0)
            {
                act_list.Insert(1, new System.Func<bool>(act_efect_timer_chk2_my));
            }
            return true;
        }

        /// <summary>
        /// Sets up the player's second stage from efect_my_adr2. The three inserts at index 1, done
        /// in reverse order, leave proc, end and end_2nd in that order directly after index 0.
        /// Unlike act_efect_timer_chk, it plays no sound_efect0(0).
        /// </summary>
        private bool act_efect_timer_chk2_my()
        {   
            // my
            efect_my_timer2 = 0;
            efect_sts &= unchecked((int)0xFFFFFFFE);
            efect_sts |= 0x2;
            efect_adr = efect_my_adr2;
            int e2_no = mc_efect_data[efect_adr].e2_no;
            efect_proc_set(e2_no);
            act_list.Insert(1, new System.Func<bool>(act_efect_end_2nd));
            act_list.Insert(1, new System.Func<bool>(act_efect_end));
            act_list.Insert(1, new System.Func<bool>(act_efect_proc));
            return true;
        }

        /// <summary>
        /// Sets up the enemy's second stage from efect_ene_adr2. That slot is filled both by
        /// efect_dinit for e_timer 1 and by the deferred path in act_efect_timer_chk. It inserts
        /// proc, end and end_2nd the same way as the player version.
        /// </summary>
        private bool act_efect_timer_chk2_ene()
        {
            // ene
            efect_ene_timer2 = 0;
            // ORing in 3 sets both the enemy side bit and the second-stage bit.
            efect_sts |= 3;
            efect_adr = efect_ene_adr2;
            int e2_no = mc_efect_data[efect_adr].e2_no;
            efect_proc_set(e2_no);
            act_list.Insert(1, new System.Func<bool>(act_efect_end_2nd));
            act_list.Insert(1, new System.Func<bool>(act_efect_end));
            act_list.Insert(1, new System.Func<bool>(act_efect_proc));
            return true;
        }

        /// <summary>
        /// The last step of a second stage. It clears efect_sts bit 0x2, so the next efect_proc_set
        /// resets ueflg again and act_efect_end uses the e1 data.
        /// </summary>
        private bool act_efect_end_2nd()
        {
            efect_sts &= unchecked((int)0xFFFFFFFD);
            return true;
        }

        /// <summary>
        /// Applies calculation dno for the current stage and side. It first loads that stage's
        /// three status values into mwk1 to mwk3. It then sets battle_sts bit 0x1 for the player
        /// side, or clears it for the enemy, before dispatching. Numbers outside 0 to 14 run the
        /// empty handler.
        /// </summary>
        private void efect_calc(int dno)
        {
            if ((efect_sts & 0x2) == 0)
            {
                // 1st
                mwk1 = mc_efect_data[efect_adr].e1_stsa;
                mwk2 = mc_efect_data[efect_adr].e1_stsb;
                mwk3 = mc_efect_data[efect_adr].e1_stsc;
            }
            else
            {
                // 2nd
                mwk1 = mc_efect_data[efect_adr].e2_stsa;
                mwk2 = mc_efect_data[efect_adr].e2_stsb;
                mwk3 = mc_efect_data[efect_adr].e2_stsc;
            }
            if ((efect_sts & 0x1) == 0)
            {
                // my
                battle_sts |= 0x1;
                switch (dno)
                {
                    case 0: efe_my_cal00(); break;
                    case 1: efe_my_cal01(); break;
                    case 2: efe_my_cal02(); break;
                    case 3: efe_my_cal03(); break;
                    case 4: efe_my_cal04(); break;
                    case 5: efe_my_cal05(); break;
                    case 6: efe_my_cal06(); break;
                    case 7: efe_my_cal07(); break;
                    case 8: efe_my_cal08(); break;
                    case 9: efe_my_cal09(); break;
                    case 10: efe_my_cal10(); break;
                    case 11: efe_my_cal11(); break;
                    case 12: efe_my_cal12(); break;
                    case 13: efe_my_cal13(); break;
                    case 14: efe_my_cal14(); break;
                    default: efe_my_cal00(); break;
                }
            }
            else
            {
                // ene
                battle_sts &= unchecked((int)0xFFFFFFFE);
                // The enemy table maps 2, 7, 8, 11 and 12 to the empty efe_ene_cal00, so those
                // calculations do nothing on the enemy side.
                switch (dno)
                {
                    case 0: efe_ene_cal00(); break;
                    case 1: efe_ene_cal01(); break;
                    case 2: efe_ene_cal00(); break;
                    case 3: efe_ene_cal03(); break;
                    case 4: efe_ene_cal04(); break;
                    case 5: efe_ene_cal05(); break;
                    case 6: efe_ene_cal06(); break;
                    case 7: efe_ene_cal00(); break;
                    case 8: efe_ene_cal00(); break;
                    case 9: efe_ene_cal09(); break;
                    case 10: efe_ene_cal10(); break;
                    case 11: efe_ene_cal00(); break;
                    case 12: efe_ene_cal00(); break;
                    case 13: efe_ene_cal13(); break;
                    case 14: efe_ene_cal14(); break;
                    default: efe_ene_cal00(); break;
                }
            }
        }

        /// <summary>
        /// Empty handlers, used for calculation 0 and for numbers without a handler.
        /// </summary>
        private void efe_my_cal00() { }
        private void efe_ene_cal00() { }

        /// <summary>
        /// Applies the player calculation to the last row only; Mathf.Max keeps the start at 0 when
        /// there are no rows. With four rows it starts at row 3 with mwk9 set to 1.
        /// </summary>
        private void efe_my_cal10()
        {
            // 一番後ろ
            mwk9 = 1;
            _efe_my_cal01_start(Mathf.Max(my_retu_cnt - 1, 0));
        }

        /// <summary>
        /// Front row only: start at row 0 with mwk9 set to 1.
        /// </summary>
        private void efe_my_cal09()
        {
            // 先頭
            mwk9 = 1;
            _efe_my_cal01_start(0);
        }

        /// <summary>
        /// All player rows: mwk9 gets my_retu_cnt and the start is row 0.
        /// </summary>
        private void efe_my_cal01()
        {
            mwk9 = my_retu_cnt;
            _efe_my_cal01_start( 0 );
        }

        /// <summary>
        /// Runs efe_my_calc from row _start_y with mwk10 0. It then runs efe_ene_calc over the
        /// enemy side from row 0, with mwk10 1 and mwk9 set to ene_retu_cnt. mwk4, mwk9 and mwk10
        /// are shared fields, so each value is assigned right before the call it precedes, and the
        /// second assignment overwrites the first.
        /// </summary>
        private void _efe_my_cal01_start(int _start_y)
        {
            mwk4 = 4;
            mwk10 = 0;
            efe_my_calc(_start_y);
            mwk10 = 1;
            mwk9 = ene_retu_cnt;
            efe_ene_calc(0);
        }

        /// <summary>
        /// Enemy counterpart of efe_my_cal10: the last enemy row only, with the start kept at 0
        /// when there are no rows.
        /// </summary>
        private void efe_ene_cal10()
        {
            // 一番後ろ
            mwk9 = 1;
            _efe_ene_cal01_start(Mathf.Max(ene_retu_cnt - 1, 0));
        }

        /// <summary>
        /// Front enemy row only.
        /// </summary>
        private void efe_ene_cal09()
        {
            // 先頭
            mwk9 = 1;
            _efe_ene_cal01_start(0);
        }

        /// <summary>
        /// All enemy rows, starting from row 0.
        /// </summary>
        private void efe_ene_cal01()
        {
            mwk9 = ene_retu_cnt;
            _efe_ene_cal01_start(0);
        }

        /// <summary>
        /// Mirror of _efe_my_cal01_start. It runs the enemy side first with mwk10 0, then all
        /// player rows with mwk10 1 and mwk9 set to my_retu_cnt.
        /// </summary>
        private void _efe_ene_cal01_start(int _start_y)
        {
            mwk4 = 4;
            mwk10 = 0;
            efe_ene_calc(_start_y);
            mwk10 = 1;
            mwk9 = my_retu_cnt;
            efe_my_calc(0);
        }
    }
}
