/*
 * Resolves mass-combat turns for two mirrored sides: each my_ method has an ene_ twin that swaps
 * the unit arrays and formation data and reverses the x direction. A command runs through
 * *_com_go, which first applies the damage and push-back stored in each unit's uacc2 and uacc1 by
 * the previous pass (*_hit_val_set), then runs the command and any formation advance. *_hit_chk
 * then pairs each live unit with an overlapping opponent, and *_battle_go adds new damage into
 * that opponent's accumulators. Many methods pass values through shared work fields (mwk1 to
 * mwk11, value_data, rwk, acc8_a, acc16_b) rather than parameters, so callers must set them first.
 * Unit flag bit 128 marks a dead slot, and loops stop after visiting the live count (*_ucnt)
 * rather than the array length.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MassCombat
{
    public partial class MCMain
    {
        /// <summary>
        /// Resumable state machine for the enemy formation message and command start. The state
        /// persists in ene_com_chk_state. Each call loops through states until one clears flag,
        /// then returns the state to resume from, so a nonzero return means the sequence is paused
        /// until the next call. States 34 and 110 reset to 0 before yielding, so they return 0.
        /// With no enemy rows (ene_retu_cnt &lt;= 0) it returns 0 without touching the state.
        /// </summary>
        private int ene_com_chk()
        {
            bool flag = true;
            if (this.ene_retu_cnt <= 0)
                return 0;
            while (flag)
            {
                switch (this.ene_com_chk_state)
                {
                    case 0:
                        // State 0 sets mess_sts bit 1, opens the window and picks a path. With no
                        // active formation (ssiki_no at 255), or a formation unit with neither bit
                        // 32 nor bit 128 set, it goes to S_BATTLE. With bit 128 but not 32, it
                        // shows the formation's own message first (state 20). With bit 32, it goes
                        // straight to message 1 (state 30).
                        mess_sts |= 1;
                        this.init_wind(0, 1, 8, 3);
                        if (this.ene_siki.ssiki_no >= (int) byte.MaxValue)
                        {
                            this.ene_com_chk_state = S_BATTLE;
                            break;
                        }
                        int index1 = this.ene_siki.ssiki_adr;
                        if ((this.ene_unit[index1].uflg & 160) == 0)
                        {
                            this.ene_com_chk_state = S_BATTLE;
                            break;
                        }
                        if ((this.ene_unit[index1].uflg & 32) == 0)
                        {
                            this.ene_com_chk_state = 20;
                            break;
                        }
                        mess_no = 1;
                        this.ene_com_chk_state = 30;
                        break;
                    // States 20 and 30 build a display and then clear flag, pausing the machine so
                    // the message stays up until the next call resumes at 22 or 32.
                    case 20:
                        mess_no = this.ene_siki.ssiki_dmess;
                        this.init_make_display(mc_my_ene_mess_disp_tbl);
                        this.ene_com_chk_state = 22;
                        flag = false;
                        break;
                    // After the formation message, clears mess_no and moves to state 30 within the
                    // same call to show the next display.
                    case 22:
                        mess_no = 0;
                        this.ene_com_chk_state = 30;
                        break;
                    case 30:
                        this.init_make_display(mc_my_ene_mess_disp_tbl);
                        this.ene_com_chk_state = 32;
                        flag = false;
                        break;
                    // Marks the formation as consumed by putting ssiki_no back to 255, the value
                    // state 0 treats as no formation, so a later pass through state 0 skips the
                    // message path.
                    case 32:
                        this.ene_siki.ssiki_no = (int) byte.MaxValue;
                        this.mwk1 = 0;
                        this.ene_siki_data_set();
                        // If mess_sts bit 8 is clear, the sequence goes straight to starting the
                        // queued enemy command and does not stop at state 34.
                        if ((mess_sts & 8) == 0)
                        {
                            this.ene_com_chk_state = 105;
                            break;
                        }
                        this.ene_com_chk_state = 34;
                        break;
                    case 34:
                        this.ene_com_chk_state = 0;
                        flag = false;
                        break;
                    // State 50 exits with 0 while mwk6 is zero; otherwise it switches to state
                    // E_STR and keeps looping.
                    case 50:
                        if (this.mwk6 == 0)
                            return 0;
                        this.ene_com_chk_state = E_STR;
                        break;
                    case 100:
                        this.ene_com_chk_state = 105;
                        break;
                    // Sets efect_sts bit 128 only for the duration of ene_com_init; while it is
                    // set, my_com_sound returns without queueing a sound. The & -129 afterwards
                    // clears just that bit and leaves every other bit unchanged.
                    case 105:
                        this.com_adr.no = this.ene_com.cmno;
                        this.com_adr.adr = 0;
                        efect_sts |= 128;
                        this.ene_com_init(this.com_adr.no);
                        efect_sts &= -129;
                        this.ene_com_chk_state = PROC_MAX;
                        break;
                    case 110:
                        this.ene_com_chk_state = 0;
                        flag = false;
                        break;
                }
            }
            return this.ene_com_chk_state;
        }

        /// <summary>
        /// Runs the player's current command for one step. my_hit_val_set runs first, so damage and
        /// push-back stored on units in the previous pass are applied before the command acts. When
        /// cmflg bit 1 is clear, the command runs through com_proc_tbl with side 0. If a formation
        /// is also active and the command is 44 or has cmflg bit 128, the formation unit index is
        /// kept and that unit is then advanced by my_siki_special. MESS_NON is the sentinel meaning
        /// there is no unit to advance.
        /// </summary>
        private void my_com_go()
        {
            this.my_hit_val_set();
            int index2 = MESS_NON;
            if ((this.my_com.cmflg & 1) == 0)
            {
                if (this.my_siki.ssiki_no < (int) byte.MaxValue)
                {
                    if (this.my_com.cmno == 44)
                        index2 = this.my_siki.ssiki_adr;
                    else if ((this.my_com.cmflg & 128) != 0)
                        index2 = this.my_siki.ssiki_adr;
                }
                this.com_proc_tbl(this.my_com.cmno, 0);
            }
            if (index2 == MESS_NON)
                return;
            this.my_siki_special(index2);
        }

        /// <summary>
        /// Enemy twin of my_com_go: applies stored enemy damage with ene_hit_val_set, runs the
        /// enemy command with side 1 in com_proc_tbl, and advances the enemy formation unit under
        /// the same command-44-or-cmflg-bit-128 rule.
        /// </summary>
        private void ene_com_go()
        {
            this.ene_hit_val_set();
            int index2 = MESS_NON;
            if ((this.ene_com.cmflg & 1) == 0)
            {
                if (this.ene_siki.ssiki_no < (int) byte.MaxValue)
                {
                    if (this.ene_com.cmno == 44)
                        index2 = this.ene_siki.ssiki_adr;
                    else if ((this.ene_com.cmflg & 128) != 0)
                        index2 = this.ene_siki.ssiki_adr;
                }
                this.com_proc_tbl(this.ene_com.cmno, 1);
            }
            if (index2 == MESS_NON)
                return;
            this.ene_siki_special(index2);
        }

        private void my_siki_special(int uno)
        {
            if ((this.my_unit[uno].uflg & MY_GRAF_EX) != 0)
                return;
            this.mwk2 = this.my_speed_calc(uno);
            this.my_unit[uno].ux += this.mwk2;
            if (this.my_unit[uno].ux < this.my_dead_line)
                return;
            ++this.mwk4;
            this.my_unit_esc(uno);
        }

        private void ene_siki_special(int uno)
        {
            if ((this.ene_unit[uno].uflg & MY_GRAF_EX) != 0)
                return;
            this.mwk2 = this.ene_speed_calc(uno);
            this.ene_unit[uno].ux -= this.mwk2;
            if (this.ene_unit[uno].ux > this.ene_dead_line)
                return;
            ++this.mwk4;
            this.ene_unit_esc(uno);
        }

        /// <summary>
        /// Pairs every live player unit with an enemy it touches and resolves the hit. battle_sts
        /// bit 4 is held set while the pass runs, and bit 1 is set on exit. Units with MC_FUKU_X
        /// flags are skipped. uacc5 is zeroed first, so a unit with no opponent, or one taking the
        /// usts bit 1 path in my_battle_go, ends with 0 there. With no opponent (mwk9 &lt; 0), the
        /// command's hwiz_out cost is applied through my_wiz_dec instead.
        /// </summary>
        private void my_hit_chk()
        {
            battle_sts |= 4;
            this.my_keep_cnt = 0;
            this.my_keep_x1 = 0;
            this.mwk1 = this.my_ucnt;
            int index1 = 0;
            // mwk1 counts down live units rather than slots, so the loop relies on my_ucnt
            // matching the number of slots without bit 128. Dead slots are stepped over without
            // being counted.
            while (this.mwk1 > 0)
            {
                if ((this.my_unit[index1].uflg & 128) == 0)
                {
                    --this.mwk1;
                    if ((this.my_unit[index1].uflg & MC_FUKU_X) == 0)
                    {
                        this.my_unit[index1].uacc5 = 0;
                        this.my_unit_hit_chk(index1);
                        if (this.mwk9 < 0)
                        {
                            int i = this.battle_wiz_chk(3, this.my_com.cmno);
                            this.my_wiz_dec(i, index1);
                        }
                        else
                            this.my_battle_go(index1, this.mwk9);
                    }
                }
                ++index1;
            }
            battle_sts &= -5;
            battle_sts |= 1;
        }

        /// <summary>
        /// Enemy twin of my_hit_chk. On exit it clears battle_sts bits 4 and 1 and sets bit 8,
        /// where the player pass sets bit 1.
        /// </summary>
        private void ene_hit_chk()
        {
            battle_sts |= 4;
            this.ene_keep_cnt = 0;
            this.ene_keep_x1 = 0;
            this.mwk1 = this.ene_ucnt;
            int index1 = 0;
            while (this.mwk1 > 0)
            {
                if ((this.ene_unit[index1].uflg & 128) == 0)
                {
                    --this.mwk1;
                    if ((this.ene_unit[index1].uflg & MC_FUKU_X) == 0)
                    {
                        this.ene_unit[index1].uacc5 = 0;
                        this.ene_unit_hit_chk(index1);
                        if (this.mwk9 < 0)
                        {
                            int i = this.battle_wiz_chk(3, this.ene_com.cmno);
                            this.ene_wiz_dec(i, index1);
                        }
                        else
                            this.ene_battle_go(index1, this.mwk9);
                    }
                }
                ++index1;
            }
            battle_sts &= -5;
            battle_sts &= -2;
            battle_sts |= 8;
        }

        /// <summary>
        /// Finds an enemy whose box overlaps player unit uno and stores its index in mwk9, or -1 if
        /// none. Every live enemy is checked and the last match wins, so overlaps at enemy indices
        /// 2 and 5 give 5. mwk7 is the counter here because my_hit_chk is still counting with mwk1.
        /// When id1 is 16 and m_bg reports the gate closed, the result is forced to -1, so no
        /// player unit finds a target.
        /// </summary>
        private void my_unit_hit_chk(int uno)
        {
            int num1 = -1;
            this.mwk7 = this.ene_ucnt;
            int index1 = 0;
            while (this.mwk7 > 0)
            {
                if ((this.ene_unit[index1].uflg & 128) == 0)
                {
                    --this.mwk7;
                    if ((this.ene_unit[index1].uflg & MC_FUKU_X) == 0 && this.hit_chk_bb(this.my_unit[uno].ux, this.my_unit[uno].uy, this.my_unit[uno].uosize, this.ene_unit[index1].ux, this.ene_unit[index1].uy, this.ene_unit[index1].uosize, true) > -1)
                        num1 = index1;
                }
                ++index1;
            }
            this.mwk9 = num1;
            if (id1 != 16 || this.m_bg.IsGateOpen())
                return;
            this.mwk9 = -1;
        }

        /// <summary>
        /// Enemy twin of my_unit_hit_chk. It passes false as is_my so that the size-2 offset in
        /// hit_chk_bb lands on the enemy unit's box, which here is the first box.
        /// </summary>
        private void ene_unit_hit_chk(int uno)
        {
            int num1 = -1;
            this.mwk7 = this.my_ucnt;
            int index1 = 0;
            while (this.mwk7 > 0)
            {
                if ((this.my_unit[index1].uflg & 128) == 0)
                {
                    --this.mwk7;
                    if ((this.my_unit[index1].uflg & MC_FUKU_X) == 0 && this.hit_chk_bb(this.ene_unit[uno].ux, this.ene_unit[uno].uy, this.ene_unit[uno].uosize, this.my_unit[index1].ux, this.my_unit[index1].uy, this.my_unit[index1].uosize, false) > -1)
                        num1 = index1;
                }
                ++index1;
            }
            this.mwk9 = num1;
            if (id1 != 16 || this.m_bg.IsGateOpen())
                return;
            this.mwk9 = -1;
        }

        /// <summary>
        /// Box test using 16 by 16 squares: a unit of size 2 has its square start at its y with x
        /// centred; any other size is centred on both axes. Returns 1 on overlap and -1 otherwise.
        /// Equal edges do not count because the comparisons are strict. For example, centres at x 0
        /// and x 16 give spans -8..8 and 8..24, which only touch.
        /// </summary>
        private int hit_chk_bb_xx(int mx, int my, int msize, int yx, int yy, int ysize)
        {
            int num = -1;
            Rect rect1 = msize != 2 ? new Rect((float) (mx - 8), (float) (my - 8), 16f, 16f) : new Rect((float) (mx - 8), (float) my, 16f, 16f);
            Rect rect2 = ysize != 2 ? new Rect((float) (yx - 8), (float) (yy - 8), 16f, 16f) : new Rect((float) (yx - 8), (float) yy, 16f, 16f);
            if ((double) rect1.y < (double) rect2.y + (double) rect2.height && (double) rect1.height + (double) rect1.y > (double) rect2.y && (double) rect1.x < (double) rect2.x + (double) rect2.width && (double) rect1.x + (double) rect1.width > (double) rect2.x)
                num = 1;
            return num;
        }

        /// <summary>
        /// Box test used by the hit searches. Each unit is a 16 by 17 rectangle with its corner at
        /// ux, uy. When the enemy-side unit has size 2, its rectangle shifts 16 to the right; is_my
        /// says which argument that unit is. Unity's Rect.Overlaps needs a strict overlap, so
        /// corners at x 0 and x 16 do not hit, while 0 and 15 do. Returns 1 or -1.
        /// </summary>
        private int hit_chk_bb(int mx, int my, int msize, int yx, int yy, int ysize, bool is_my)
        {
            int num = -1;
            if (msize == 2 && !is_my)
                mx += 16;
            Rect rect1 = new Rect((float) mx, (float) my, 16f, 17f);
            if (ysize == 2 && is_my)
                yx += 16;
            Rect rect2 = new Rect((float) yx, (float) yy, 16f, 17f);
            if (rect1.Overlaps(rect2))
                num = 1;
            return num;
        }

        /// <summary>
        /// Applies what the last battle pass stored on each live player unit. uacc2 is taken off
        /// uhp. A unit still alive with uacc1 above 0 is pushed along +x by uacc1 + 2, capped at
        /// 16: uacc1 5 gives 7, uacc1 20 gives 16. A unit whose hp falls to 0 or below, or that is
        /// pushed to my_dead_line or beyond, dies. Both accumulators are cleared on every slot
        /// visited, dead ones included, so each pass starts from zero.
        /// </summary>
        private void my_hit_val_set()
        {
            this.mwk1 = this.my_ucnt;
            int index1 = 0;
            while (this.mwk1 > 0)
            {
                // mwk2 must still hold this unit's flags when my_unit_dead runs, because
                // my_unit_dead_set writes mwk2 back as the new uflg.
                this.mwk2 = this.my_unit[index1].uflg;
                if ((this.mwk2 & 128) == 0)
                {
                    --this.mwk1;
                    if ((this.mwk2 & MC_FUKU_X) == 0)
                    {
                        this.mwk3 = this.my_unit[index1].uhp;
                        int data = this.mwk3 - this.my_unit[index1].uacc2;
                        this.my_unit[index1].uhp = data;
                        if (data > 0)
                        {
                            int ucacc1 = this.my_unit[index1].uacc1;
                            if (ucacc1 > 0)
                            {
                                this.mwk3 = ucacc1 + 2;
                                if (this.mwk3 > 16)
                                    this.mwk3 = 16;
                                this.my_unit[index1].ux += this.mwk3;
                                // Pushed units whose formation maps to row 0 through
                                // my_retu_no_calc are counted in my_keep_cnt, and their push
                                // distance is summed in my_keep_x1.
                                if (this.my_unit[index1].ux < this.my_dead_line)
                                {
                                    int index2 = this.my_unit[index1].ufno;
                                    if (this.my_retu_no_calc(index2) == 0)
                                    {
                                        ++this.my_keep_cnt;
                                        this.my_keep_x1 += this.mwk3;
                                    }
                                }
                                else
                                    this.my_unit_dead(index1);
                            }
                        }
                        else
                            this.my_unit_dead(index1);
                    }
                }
                this.my_unit[index1].uacc1 = 0;
                this.my_unit[index1].uacc2 = 0;
                ++index1;
            }
        }

        /// <summary>
        /// Enemy twin of my_hit_val_set: pushes are subtracted from ux, and ene_dead_line_chk
        /// decides death instead of a direct comparison.
        /// </summary>
        private void ene_hit_val_set()
        {
            this.mwk1 = this.ene_ucnt;
            int index1 = 0;
            while (this.mwk1 > 0)
            {
                this.mwk2 = this.ene_unit[index1].uflg;
                if ((this.mwk2 & 128) == 0)
                {
                    --this.mwk1;
                    if ((this.mwk2 & MC_FUKU_X) == 0)
                    {
                        this.mwk3 = this.ene_unit[index1].uhp;
                        int data = this.mwk3 - this.ene_unit[index1].uacc2;
                        this.ene_unit[index1].uhp = data;
                        if (data > 0)
                        {
                            int ucacc1 = this.ene_unit[index1].uacc1;
                            if (ucacc1 > 0)
                            {
                                this.mwk3 = ucacc1 + 2;
                                if (this.mwk3 > 16)
                                    this.mwk3 = 16;
                                this.ene_unit[index1].ux -= this.mwk3;
                                if (this.ene_dead_line_chk(this.ene_unit[index1].ux) == 0)
                                {
                                    int index2 = this.ene_unit[index1].ufno;
                                    if (this.ene_retu_no_calc(index2) == 0)
                                    {
                                        ++this.ene_keep_cnt;
                                        this.ene_keep_x1 += this.mwk3;
                                    }
                                }
                                else
                                    this.ene_unit_dead(index1);
                            }
                        }
                        else
                            this.ene_unit_dead(index1);
                    }
                }
                this.ene_unit[index1].uacc1 = 0;
                this.ene_unit[index1].uacc2 = 0;
                ++index1;
            }
        }

        /// <summary>
        /// Looks up one of four per-command values in mc_hit_wiz_tbl: type 0 gives hwiz_hit, 1
        /// hwiz_def, 2 hwiz_non and 3 hwiz_out. Any other type returns 0. cmno must be a valid
        /// index into the table.
        /// </summary>
        private int battle_wiz_chk(int type, int cmno)
        {
            int num = 0;
            switch (type)
            {
                case 0:
                    num = mc_hit_wiz_tbl[cmno].hwiz_hit;
                    break;
                case 1:
                    num = mc_hit_wiz_tbl[cmno].hwiz_def;
                    break;
                case 2:
                    num = mc_hit_wiz_tbl[cmno].hwiz_non;
                    break;
                case 3:
                    num = mc_hit_wiz_tbl[cmno].hwiz_out;
                    break;
            }
            return num;
        }

        /// <summary>
        /// Resolves player unit muno hitting enemy euno and sets uflg bit 1 on the attacker. With
        /// usts bit 1, the attacker only pays the hwiz_def cost and deals nothing. With usts bit 2,
        /// it pays hwiz_non, deals 0 and may be pushed back by my_keep_inc. Otherwise damage is a
        /// scaled attack minus a scaled defence; a negative result becomes 0 and also pushes the
        /// attacker back. The damage is stored in the attacker's uacc5 and added to the enemy's
        /// uacc2 and uacc1 for ene_hit_val_set to apply.
        /// </summary>
        private void my_battle_go(int muno, int euno)
        {
            this.my_unit[muno].uflg |= 1;
            if ((this.my_unit[muno].usts & 1) != 0)
            {
                int war = this.battle_wiz_chk(1, this.my_com.cmno);
                this.my_wiz_dec(war, muno);
                return;
            }
            if ((this.my_unit[muno].usts & 2) != 0)
            {
                int i = this.battle_wiz_chk(2, this.my_com.cmno);
                this.my_wiz_dec(i, muno);
                this.mwk2 = 0;
                this.my_keep_inc(muno, euno);
            }
            else
            {
                // Defence is ene_def_chg of the defender's udef, plus ssiki_def times
                // ene_wiz_chk(uwiz) / 32 when the defender has usts bit 1. Integer division drops
                // the remainder, so a result of 95 adds 2 times ssiki_def.
                int udef = this.ene_unit[euno].udef;
                this.mwk2 = this.ene_def_chg(udef);
                if ((this.ene_unit[euno].usts & 1) != 0)
                {
                    int war = this.ene_unit[euno].uwiz;
                    int num = this.ene_wiz_chk(war) / 32;
                    this.mwk2 += this.ene_siki.ssiki_def * num;
                }
                // acc16_b is the value times 256 divided by E_STR. The random factor acc8_a (rwk
                // from rnd_calc plus ssiki_defp1) scales it back down with >> 8. For example,
                // acc16_b 512 and acc8_a 128 give 65536 >> 8 = 256.
                this.acc16_b = (this.mwk2 << 8) / E_STR;
                this.rnd_calc(this.ene_siki.ssiki_defp);
                this.acc8_a = this.rwk + this.ene_siki.ssiki_defp1;
                this.mwk2 = this.acc8_a * this.acc16_b >> 8;
                // For the attack, the hwiz_hit cost goes through my_wiz_dec and its result through
                // my_wiz_chk. That value / 32, times a random rwk, is added to my_str_chg of the
                // attacker's ustr, and the sum gets the same divide-by-E_STR and random scaling as
                // the defence.
                int i = this.battle_wiz_chk(0, this.my_com.cmno);
                int war1 = this.my_wiz_dec(i, muno);
                int war2 = this.my_wiz_chk(war1);
                int num1 = war2 / 32;
                this.rnd_calc(this.my_siki.ssiki_str);
                int num2 = num1 * this.rwk;
                int str = this.my_str_chg(this.my_unit[muno].ustr) + num2;
                this.acc16_b = (str << 8) / E_STR;
                this.rnd_calc(this.my_siki.ssiki_strp);
                this.acc8_a = this.rwk + this.my_siki.ssiki_strp1;
                int num3 = this.acc8_a * this.acc16_b >> 8;
                // The debug flag zeroes only the attack, so the subtraction still runs. The result
                // is at most 0, becomes 0, and pushes the attacker back whenever the defence is
                // above 0.
                if (DebugMenu.m_debug_mc_no_damage_ene)
                    num3 = 0;
                this.mwk2 = num3 - this.mwk2;
                if (this.mwk2 < 0)
                {
                    this.mwk2 = 0;
                    this.my_keep_inc(muno, euno);
                }
            }
            this.my_unit[muno].uacc5 = this.mwk2;
            this.ene_unit[euno].uacc2 += this.mwk2;
            this.ene_unit[euno].uacc1 += this.mwk2;
        }

        /// <summary>
        /// Enemy twin of my_battle_go: muno indexes ene_unit and euno indexes my_unit, and the
        /// damage goes into the player unit's uacc2 and uacc1.
        /// </summary>
        private void ene_battle_go(int muno, int euno)
        {
            this.ene_unit[muno].uflg |= 1;
            if ((this.ene_unit[muno].usts & 1) != 0)
            {
                int war = this.battle_wiz_chk(1, this.ene_com.cmno);
                this.ene_wiz_dec(war, muno);
                return;
            }
            if ((this.ene_unit[muno].usts & 2) != 0)
            {
                int i = this.battle_wiz_chk(2, this.ene_com.cmno);
                this.ene_wiz_dec(i, muno);
                this.mwk2 = 0;
                this.ene_keep_inc(muno, euno);
            }
            else
            {
                int udef = this.my_unit[euno].udef;
                this.mwk2 = this.my_def_chg(udef);
                if ((this.my_unit[euno].usts & 1) != 0)
                {
                    int war = this.my_unit[euno].uwiz;
                    int num = this.my_wiz_chk(war) / 32;
                    this.mwk2 += this.my_siki.ssiki_def * num;
                }
                this.acc16_b = (this.mwk2 << 8) / E_STR;
                this.rnd_calc(this.my_siki.ssiki_defp);
                this.acc8_a = this.rwk + this.my_siki.ssiki_defp1;
                this.mwk2 = this.acc8_a * this.acc16_b >> 8;
                int i = this.battle_wiz_chk(0, this.ene_com.cmno);
                int war1 = this.ene_wiz_dec(i, muno);
                int war2 = this.ene_wiz_chk(war1);
                int num1 = war2 / 32;
                this.rnd_calc(this.ene_siki.ssiki_str);
                int num2 = num1 * this.rwk;
                int str = this.ene_str_chg(this.ene_unit[muno].ustr) + num2;
                this.acc16_b = (str << 8) / E_STR;
                this.rnd_calc(this.ene_siki.ssiki_strp);
                this.acc8_a = this.rwk + this.ene_siki.ssiki_strp1;
                int num3 = this.acc8_a * this.acc16_b >> 8;
                // This side checks m_debug_mc_no_damage, which zeroes enemy attacks on player
                // units.
                if (DebugMenu.m_debug_mc_no_damage)
                    num3 = 0;
                this.mwk2 = num3 - this.mwk2;
                if (this.mwk2 < 0)
                {
                    this.mwk2 = 0;
                    this.ene_keep_inc(muno, euno);
                }
            }
            this.ene_unit[muno].uacc5 = this.mwk2;
            this.my_unit[euno].uacc2 += this.mwk2;
            this.my_unit[euno].uacc1 += this.mwk2;
        }

        private void my_keep_inc(int muno, int euno)
        {
            if ((this.ene_unit[euno].usts & 1) != 0 && this.my_safe_line < 3 + this.my_unit[muno].uacc1 + this.my_unit[muno].ux)
                return;
            this.my_unit[muno].uacc1 += 3;
        }

        /// <summary>
        /// Enemy twin of my_keep_inc. With the target's usts bit 1 set, the 3 is dropped if ux
        /// minus uacc1 minus 3 would fall below ene_safe_line, since enemy pushes go toward -x.
        /// </summary>
        private void ene_keep_inc(int muno, int euno)
        {
            if ((this.my_unit[euno].usts & 1) != 0 && this.ene_unit[muno].ux - this.ene_unit[muno].uacc1 - 3 < this.ene_safe_line)
                return;
            this.ene_unit[muno].uacc1 += 3;
        }

        /// <summary>
        /// Marks the unit dead and starts the death animation for side 0; ene_unit_dead uses side
        /// 1.
        /// </summary>
        private void my_unit_dead(int uno)
        {
            this.my_unit_dead_set(uno);
            this.dead_anm_set(0, uno);
        }

        private void ene_unit_dead(int uno)
        {
            this.ene_unit_dead_set(uno);
            this.dead_anm_set(1, uno);
        }

        /// <summary>
        /// Zeroes hp and ueflg and builds the new uflg from mwk2 with bit 1 cleared and bit 128
        /// set, so the caller must have loaded mwk2 with the unit's flags, as my_hit_val_set does.
        /// The formation's facnt, my_ucnt and the dead count are kept in step, which the
        /// count-driven loops in this file rely on. Calling it twice for one unit decrements the
        /// counts twice.
        /// </summary>
        private void my_unit_dead_set(int uno)
        {
            this.my_unit[uno].uhp = 0;
            this.my_unit[uno].ueflg = 0;
            this.mwk2 &= -2;
            this.mwk2 |= 128;
            this.my_unit[uno].uflg = this.mwk2;
            --this.my_form_adr[this.my_unit[uno].ufno].facnt;
            --this.my_ucnt;
            ++this.my_usts.udead_cnt;
        }

        /// <summary>
        /// Enemy twin of my_unit_dead_set, with the same reliance on mwk2 holding the unit's flags.
        /// </summary>
        private void ene_unit_dead_set(int uno)
        {
            this.ene_unit[uno].uhp = 0;
            this.ene_unit[uno].ueflg = 0;
            this.mwk2 &= -2;
            this.mwk2 |= 128;
            this.ene_unit[uno].uflg = this.mwk2;
            --this.ene_form_adr[this.ene_unit[uno].ufno].facnt;
            --this.ene_ucnt;
            ++this.ene_usts.udead_cnt;
        }

        /// <summary>
        /// Runs my_com_9 and returns 1 once it has set cmflg bit 1. That bit and cmacc1 are then
        /// cleared, and m_form_select drops back to false. While the result is 0, m_form_select
        /// stays true.
        /// </summary>
        private int my_form_set()
        {
            int num = 0;
            m_form_select = true;
            this.my_com_9();
            if ((this.my_com.cmflg & 1) != 0)
            {
                this.my_com.cmflg &= -2;
                this.my_com.cmacc1 = 0;
                num = 1;
                m_form_select = false;
            }
            return num;
        }

        /// <summary>
        /// Enemy counterpart of my_form_set, without the m_form_select flag.
        /// </summary>
        private int ene_form_set()
        {
            int num = 0;
            this.ene_com_9();
            if ((this.ene_com.cmflg & 1) != 0)
            {
                this.ene_com.cmflg &= -2;
                this.ene_com.cmacc1 = 0;
                num = 1;
            }
            return num;
        }

        /// <summary>
        /// Averages x over the live units in player row rtno, using my_detail_chk table 4, which
        /// sums clamped ux into value_data and counts units in value_cnt1. Mathf.Max keeps the
        /// divisor at least 1, so an empty row yields 0. Three units at 10, 20 and 31 yield 61 / 3
        /// = 20. The result is also left in value_data.
        /// </summary>
        private int my_retu_xy(int rtno)
        {
            value_cnt1 = 0;
            value_data = 0;
            this.my_detail_chk(1, rtno, 4);
            int num = value_data / Mathf.Max(value_cnt1, 1);
            value_data = Mathf.Abs(num);
            return value_data;
        }

        /// <summary>
        /// Enemy version of my_retu_xy, using ene_detail_chk.
        /// </summary>
        private int ene_retu_xy(int rtno)
        {
            value_cnt1 = 0;
            value_data = 0;
            this.ene_detail_chk(1, rtno, 4);
            int num = value_data / Mathf.Max(value_cnt1, 1);
            value_data = Mathf.Abs(num);
            return value_data;
        }

        //MY側処理群
        private void my_detail_chk(int retu_cnt, int retu_no, int table_no)
        {
            // Applies one operation, chosen by table_no, to every live player unit in rows retu_no
            // through retu_no + retu_cnt - 1. Each row lists rtcnt formation numbers. Each
            // formation records its live count facnt and its start faadr in my_form, which holds
            // unit indices, so the walk stops once facnt live units are seen and steps over dead
            // entries. Operands come from shared fields (mwk11, mwk61, mwk4, mwk41), and table 4
            // adds into value_data and value_cnt1, which my_retu_xy zeroes first.
            for (int index = retu_no; index < retu_no + retu_cnt; ++index)
            {
                for (int i1 = 0; i1 < this.my_retu[index].rtcnt; ++i1)
                {
                    int i2 = this.my_retu[index].rtno[i1];
                    int num1 = this.my_form_adr[i2].facnt;
                    int num2 = this.my_form_adr[i2].faadr;
                    int num3 = 0;
                    while (num1 > 0)
                    {
                        int index1 = this.my_form[num2 + num3];
                        if ((this.my_unit[index1].uflg & 128) == 0)
                        {
                            --num1;
                            if ((this.my_unit[index1].uflg & MC_FUKU_X) == 0)
                            {
                                switch (table_no)
                                {
                                    case 0:
                                        this.dsts_set(0, index1, this.mwk11);
                                        break;
                                    case 1:
                                        this.dsts_reset(0, index1, this.mwk61);
                                        break;
                                    case 2:
                                        this.dhohei_chk(0, index1);
                                        break;
                                    case 3:
                                        this.uacc4_set(0, index1, this.mwk4, this.mwk41);
                                        break;
                                    case 4:
                                        this.dxy_calc(0, index1);
                                        break;
                                    case 5:
                                        this.str_wiz_set(0, index1, this.mwk4);
                                        break;
                                    case 6:
                                        this.str_dec(0, index1, this.mwk4);
                                        break;
                                }
                            }
                        }
                        ++num3;
                    }
                }
            }
        }

        //ENE側処理群
        private void ene_detail_chk(int retu_cnt, int retu_no, int table_no)
        {
            // Enemy twin of my_detail_chk, passing side 1 to each operation.
            for (int index = retu_no; index < retu_no + retu_cnt; ++index)
            {
                for (int i1 = 0; i1 < this.ene_retu[index].rtcnt; ++i1)
                {
                    int i2 = this.ene_retu[index].rtno[i1];
                    int num1 = this.ene_form_adr[i2].facnt;
                    int num2 = this.ene_form_adr[i2].faadr;
                    int num3 = 0;
                    while (num1 > 0)
                    {
                        int index1 = this.ene_form[num2 + num3];
                        if ((this.ene_unit[index1].uflg & 128) == 0)
                        {
                            --num1;
                            if ((this.ene_unit[index1].uflg & MC_FUKU_X) == 0)
                            {
                                switch (table_no)
                                {
                                    case 0:
                                        this.dsts_set(1, index1, this.mwk11);
                                        break;
                                    case 1:
                                        this.dsts_reset(1, index1, this.mwk61);
                                        break;
                                    case 2:
                                        this.dhohei_chk(1, index1);
                                        break;
                                    case 3:
                                        this.uacc4_set(1, index1, this.mwk4, this.mwk41);
                                        break;
                                    case 4:
                                        this.dxy_calc(1, index1);
                                        break;
                                    case 5:
                                        this.str_wiz_set(1, index1, this.mwk4);
                                        break;
                                    case 6:
                                        this.str_dec(1, index1, this.mwk4);
                                        break;
                                }
                            }
                        }
                        ++num3;
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites a unit's usts with the whole value, on the player side for type 0 and the
        /// enemy side otherwise, unlike dsts_reset, which clears only the given bits.
        /// </summary>
        private void dsts_set(int type, int uno, int data_mwk11)
        {
            if (type == 0)
            {
                this.my_unit[uno].usts = data_mwk11;
            }
            else
            {
                this.ene_unit[uno].usts = data_mwk11;
            }
        }

        /// <summary>
        /// Clears the bits of data in usts; for example, usts 7 with data 2 becomes 5.
        /// </summary>
        private void dsts_reset(int type, int uno, int data)
        {
            if (type == 0)
            {
                this.my_unit[uno].usts &= ~data;
            }
            else
            {
                this.ene_unit[uno].usts &= ~data;
            }
        }

        /// <summary>
        /// Counts every visited unit in mwk4, and units whose ubno is 0 or 15 in mwk41. Neither
        /// counter is reset here, so totals build across calls.
        /// </summary>
        private void dhohei_chk(int type, int uno)
        {
            ++this.mwk4;
            int num = type != 0 ? this.ene_unit[uno].ubno : this.my_unit[uno].ubno;
            if (num != 0 && num != 15)
                return;
            ++this.mwk41;
        }

        /// <summary>
        /// Stores the same x value and xlr into every visited unit's uacc4.
        /// </summary>
        private void uacc4_set(int type, int uno, int data_xval, int data_xlr)
        {
            if (type == 0)
            {
                this.my_unit[uno].uacc4.xval = data_xval;
                this.my_unit[uno].uacc4.xlr = data_xlr;
            }
            else
            {
                this.ene_unit[uno].uacc4.xval = data_xval;
                this.ene_unit[uno].uacc4.xlr = data_xlr;
            }
        }

        /// <summary>
        /// Adds one unit's ux to value_data and counts the unit in value_cnt1. A negative ux, or
        /// one with any COM_INIT_DATA bit, counts as 0 but still adds to the count, pulling the
        /// average down.
        /// </summary>
        private void dxy_calc(int type, int uno)
        {
            ++value_cnt1;
            int num = type != 0 ? this.ene_unit[uno].ux : this.my_unit[uno].ux;
            if ((num & COM_INIT_DATA) != 0 || num < 0)
                num = 0;
            value_data += num;
        }

        /// <summary>
        /// Restores ustr to ustr1 and raises uwiz by data_mwk4, capped at uwiz1; uwiz 30 plus 50
        /// with uwiz1 60 gives 60.
        /// </summary>
        private void str_wiz_set(int type, int uno, int data_mwk4)
        {
            if (type == 0)
            {
                this.my_unit[uno].ustr = this.my_unit[uno].ustr1;
                this.my_unit[uno].uwiz += data_mwk4;
                if (this.my_unit[uno].uwiz <= this.my_unit[uno].uwiz1)
                    return;
                this.my_unit[uno].uwiz = this.my_unit[uno].uwiz1;
            }
            else
            {
                this.ene_unit[uno].ustr = this.ene_unit[uno].ustr1;
                this.ene_unit[uno].uwiz += data_mwk4;
                if (this.ene_unit[uno].uwiz <= this.ene_unit[uno].uwiz1)
                    return;
                this.ene_unit[uno].uwiz = this.ene_unit[uno].uwiz1;
            }
        }

        /// <summary>
        /// Lowers ustr by data_mwk4 with a floor of 0; ustr 5 minus 8 gives 0.
        /// </summary>
        private void str_dec(int type, int uno, int data_mwk4)
        {
            if (type == 0)
            {
                this.my_unit[uno].ustr -= data_mwk4;
                if (this.my_unit[uno].ustr >= 0)
                    return;
                this.my_unit[uno].ustr = 0;
            }
            else
            {
                this.ene_unit[uno].ustr -= data_mwk4;
                if (this.ene_unit[uno].ustr >= 0)
                    return;
                this.ene_unit[uno].ustr = 0;
            }
        }

        /// <summary>
        /// Sets usts to mwk11 for every live unit in the mwk1 rows starting at rno; the reset pair
        /// uses mwk6 as the row count and mwk61 as the bits.
        /// </summary>
        private void my_sts_set(int rno)
        {
            this.my_detail_chk(this.mwk1, rno, 0);
        }

        private void ene_sts_set(int rno)
        {
            this.ene_detail_chk(this.mwk1, rno, 0);
        }

        private void my_sts_reset(int rno)
        {
            this.my_detail_chk(this.mwk6, rno, 1);
        }

        private void ene_sts_reset(int rno)
        {
            this.ene_detail_chk(this.mwk6, rno, 1);
        }

        /// <summary>
        /// Restores one stat to its stored maximum for every live player unit. The labels map as
        /// coded: SUID to uhp, SUID1 to ustr, SHPP to udef, SSTRP to uspeed and SDEFP to uwiz.
        /// Other enum values change nothing. mwk2 is overwritten as the live-unit counter.
        /// </summary>
        private void my_sts_max(MCMain.MCENUM type)
        {
            this.mwk2 = this.my_ucnt;
            int index = 0;
            while (this.mwk2 > 0)
            {
                if ((this.my_unit[index].uflg & 128) == 0)
                {
                    --this.mwk2;
                    if ((this.my_unit[index].uflg & MC_FUKU_X) == 0)
                    {
                        switch (type)
                        {
                            case MCMain.MCENUM.SUID:
                                this.my_unit[index].uhp = this.my_unit[index].uhp1;
                                break;
                            case MCMain.MCENUM.SUID1:
                                this.my_unit[index].ustr = this.my_unit[index].ustr1;
                                break;
                            case MCMain.MCENUM.SHPP:
                                this.my_unit[index].udef = this.my_unit[index].udef1;
                                break;
                            case MCMain.MCENUM.SSTRP:
                                this.my_unit[index].uspeed = this.my_unit[index].uspeed1;
                                break;
                            case MCMain.MCENUM.SDEFP:
                                this.my_unit[index].uwiz = this.my_unit[index].uwiz1;
                                break;
                        }
                    }
                }
                ++index;
            }
        }

        /// <summary>
        /// Enemy twin of my_sts_max, with the same label-to-field mapping and the same use of mwk2.
        /// </summary>
        private void ene_sts_max(MCMain.MCENUM type)
        {
            this.mwk2 = this.ene_ucnt;
            int index = 0;
            while (this.mwk2 > 0)
            {
                if ((this.ene_unit[index].uflg & 128) == 0)
                {
                    --this.mwk2;
                    if ((this.ene_unit[index].uflg & MC_FUKU_X) == 0)
                    {
                        switch (type)
                        {
                            case MCMain.MCENUM.SUID:
                                this.ene_unit[index].uhp = this.ene_unit[index].uhp1;
                                break;
                            case MCMain.MCENUM.SUID1:
                                this.ene_unit[index].ustr = this.ene_unit[index].ustr1;
                                break;
                            case MCMain.MCENUM.SHPP:
                                this.ene_unit[index].udef = this.ene_unit[index].udef1;
                                break;
                            case MCMain.MCENUM.SSTRP:
                                this.ene_unit[index].uspeed = this.ene_unit[index].uspeed1;
                                break;
                            case MCMain.MCENUM.SDEFP:
                                this.ene_unit[index].uwiz = this.ene_unit[index].uwiz1;
                                break;
                        }
                    }
                }
                ++index;
            }
        }

        /// <summary>
        /// Rotates the first rcnt rows left by one, moving row 0 to the end: [A, B, C] becomes [B,
        /// C, A]. With fewer than two rows nothing changes.
        /// </summary>
        private void asl_retu_data(int rcnt, MC_my_retu[] retu)
        {
            if (rcnt < 2)
                return;
            MC_my_retu mcMyRetu = retu[0];
            for (int index = 0; index < rcnt - 1; ++index)
                retu[index] = retu[index + 1];
            retu[rcnt - 1] = mcMyRetu;
        }

        /// <summary>
        /// Reads a command's count from mc_comcnt_tbl: ccnt is masked with MY_GRAF_EX and shifted
        /// down 4 bits, and a result of 10 or more is returned as 255. Command numbers of 255 and
        /// above return 0.
        /// </summary>
        public static int comcnt_get(int com_no)
        {
            int num = 0;
            if (com_no < (int) byte.MaxValue)
            {
                num = ((int) mc_comcnt_tbl[com_no].ccnt & MY_GRAF_EX) >> 4;
                if (num >= 10)
                {
                    num = (int) byte.MaxValue;
                }
            }
            return num;
        }

        //MY側処理群
        private int my_com_use_chk(int no)
        {
            // Returns 1 for commands 40, 41 and 44 when the player's unit 0 has any of bits 32, 64
            // or 128 (224 combined), and 0 for every other command or state.
            int num = 0;
            switch (no)
            {
                case 40:
                    if ((this.my_unit[0].uflg & 224) != 0)
                        num = 1;
                    break;
                case 41:
                    if ((this.my_unit[0].uflg & 224) != 0)
                        num = 1;
                    break;
                case 44:
                    if ((this.my_unit[0].uflg & 224) != 0)
                        num = 1;
                    break;
            }
            return num;
        }

        //ENE側処理群
        private int ene_com_use_chk(int no)
        {
            // Enemy version of my_com_use_chk, testing the enemy's unit 0.
            int num = 0;
            switch (no)
            {
                case 40:
                    if ((this.ene_unit[0].uflg & 224) != 0)
                        num = 1;
                    break;
                case 41:
                    if ((this.ene_unit[0].uflg & 224) != 0)
                        num = 1;
                    break;
                case 44:
                    if ((this.ene_unit[0].uflg & 224) != 0)
                        num = 1;
                    break;
            }
            return num;
        }

        /// <summary>
        /// Starts a player command unless mess_sts bit 4 is set. When the mc_name_type entry has
        /// bit 128, the remaining bits pick a name_cnt slot that grows by mc_name_cnt, capped at
        /// MESS_NON. It then runs com_init_tbl for side 0 and queues the colour effect and the
        /// sound into act_list.
        /// </summary>
        private void my_com_init(int cno)
        {
            if ((mess_sts & 4) != 0)
                return;
            int index = mc_name_type[cno];
            if ((index & 128) != 0)
            {
                int num = index & -129;
                name_cnt[num] += mc_name_cnt[num];
                if (name_cnt[num] > MESS_NON)
                    name_cnt[num] = MESS_NON;
            }
            this.com_init_tbl(cno, 0);
            if ((efect_sts & 32) == 0)
                this.my_sts_col_set();
            this.my_com_sound();
        }

        /// <summary>
        /// Enemy start is gated on mess_sts bit 8 and only runs com_init_tbl for side 1, with no
        /// name count, effect or sound.
        /// </summary>
        private void ene_com_init(int cno)
        {
            if ((mess_sts & 8) != 0)
                return;
            this.com_init_tbl(cno, 1);
        }

        /// <summary>
        /// Entry queued into act_list by my_com_sound; plays E_DEF and returns true.
        /// </summary>
        private bool sound_e_def()
        {
            sound_efect1(E_DEF);
            return true;
        }

        /// <summary>
        /// Entry queued into act_list by my_sts_col_set; calls EffectCall with E_CHICHI and returns
        /// true.
        /// </summary>
        private bool effect_e_def()
        {
            EffectCall(E_CHICHI, true);
            return true;
        }

        /// <summary>
        /// Queues the E_DEF sound for the player command unless efect_sts bit 128 is set or the
        /// command is 5, 6 or 33.
        /// </summary>
        private void my_com_sound()
        {
            if ((efect_sts & 128) != 0)
                return;
            int i = this.my_com.cmno;
            if (i == 5 || i == 6 || i == 33)
                return;
            act_list.Add(new Func<bool>(this.sound_e_def));
        }

        /// <summary>
        /// Queues the colour effect unless efect_sts bit 32 is set.
        /// </summary>
        private void my_sts_col_set()
        {
            if ((efect_sts & 32) != 0)
                return;
            act_list.Add(new Func<bool>(this.effect_e_def));
        }

        private void InitMassCombatList()
        {
        }

        /// <summary>
        /// Builds the battle screen. It clears the mesh cache, sets up character textures and a new
        /// CombatPalette instance, creates the background for bg_no, initializes and hides two sets
        /// of three windows, loads the cursor with clamped wrapping, and creates hidden gra_obj
        /// entries. The per-side arrays are filled for 40 slots, so they must hold at least 40;
        /// enemy characters are given SetIsLeft(false). uninit_gra releases the same objects.
        /// </summary>
        private void init_gra()
        {
            Character.ClearMeshCache();
            CombatCharacter.InitTexture();
            CombatPalette.m_instance = new CombatPalette();
            CombatPalette.m_instance.InitObjPallet();
            this.m_bg = new MCBg();
            this.m_bg.Initialize(this.bg_no, false);
            this.wind_visible = false;
            this.windwk[0].wind[0].Initialize(0);
            this.windwk[0].wind[1].Initialize(1);
            this.windwk[0].wind[2].Initialize(2);
            this.windwk[0].wind[0].SetVisible(this.wind_visible);
            this.windwk[0].wind[1].SetVisible(this.wind_visible);
            this.windwk[0].wind[2].SetVisible(this.wind_visible);
            this.windwk[1].wind[0].Initialize(0);
            this.windwk[1].wind[1].Initialize(1);
            this.windwk[1].wind[2].Initialize(2);
            this.windwk[1].wind[0].SetVisible(this.wind_visible);
            this.windwk[1].wind[1].SetVisible(this.wind_visible);
            this.windwk[1].wind[2].SetVisible(this.wind_visible);
            this.cursorTexture = Util.LoadTexture("menu/cursor/cursor_00.png", false);
            ((Texture) this.cursorTexture).wrapMode = TextureWrapMode.Clamp;
            this.cursor.Init(this.cursorTexture);
            this.cursor.SetVisible(false);
            this.m_win = new Window();
            for (int index = 0; index < this.gra_obj.Length; ++index)
            {
                this.gra_obj[index] = new CombatObject();
                this.gra_obj[index].SetVisible(false);
            }
            for (int index = 0; index < 40; ++index)
            {
                this.gra_my_unit[index] = new CombatCharacter();
                this.gra_my_unit[index].Initialize();
                this.gra_ene_unit[index] = new CombatCharacter();
                this.gra_ene_unit[index].Initialize();
                this.gra_ene_unit[index].SetIsLeft(false);
                this.my_mcobj2[index] = new CombatObject();
                this.my_mcobj2[index].Initialize();
                this.ene_mcobj2[index] = new CombatObject();
                this.ene_mcobj2[index].Initialize();
            }
            this.my_mcobj.Initialize();
            this.ene_mcobj.Initialize();
        }

        /// <summary>
        /// Releases what init_gra built. Only m_bg is checked for null, so every other object must
        /// already exist, which means init_gra has to have run first. The mesh cache is cleared at
        /// both set-up and tear-down.
        /// </summary>
        private void uninit_gra()
        {
            CombatCharacter.TermTexture();
            CombatPalette.m_instance = (CombatPalette) null;
            if (this.m_bg != null)
            {
                this.m_bg.Release();
                this.m_bg = (MCBg) null;
            }
            this.windwk[0].wind[0].Release();
            this.windwk[0].wind[1].Release();
            this.windwk[0].wind[2].Release();
            this.windwk[1].wind[0].Release();
            this.windwk[1].wind[1].Release();
            this.windwk[1].wind[2].Release();
            Util.Destroy((Texture) this.cursorTexture);
            this.cursor.Release();
            this.m_win.Term();
            for (int index = 0; index < 40; ++index)
            {
                this.gra_my_unit[index].Term();
                this.gra_ene_unit[index].Term();
                this.my_mcobj2[index].Term();
                this.ene_mcobj2[index].Term();
            }
            this.my_mcobj.Term();
            this.ene_mcobj.Term();
            for (int index = 0; index < this.gra_obj.Length; ++index)
                this.gra_obj[index].Term();
            Character.ClearMeshCache();
        }
    }
}
