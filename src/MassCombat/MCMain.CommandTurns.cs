/*
 * Runs one turn of movement or damage for the formation commands of mass combat, with each command
 * in two copies: my_* for the my_unit side and ene_* for the ene_unit side. Every command walks
 * the same chain of data. Rows of my_retu or ene_retu list form_adr entries, each entry gives a
 * count and a start into the form array, and each form entry indexes a unit. The scratch fields
 * mwk1 to mwk91, my_keep_x2 and ene_keep_x2 are reset at the start of each command and carry the
 * counts that decide when the command ends. A command that reaches its end condition sets bit 1 of
 * cmflg. That is done either directly, through my_com_0_go or ene_com_0_go, or through the
 * act_list callbacks queued by command 9.
 */
namespace MassCombat
{
    using System;
    using UnityEngine;

    /// <summary>
    /// 集団戦処理のメイン制御
    /// </summary>
    public partial class MCMain
    {
        /// <summary>
        /// Moves every eligible unit row by row through my_ux_move, which uses the speed from
        /// my_speed_calc2. It finishes once my_com.cmacc1 is nonzero and mwk41 has reached mwk4.
        /// While cmacc1 is 0 and there is more than one row, row 0 is held back and row 1 moves.
        /// After row 1, a count match switches cmacc1 to 1 and passes the rows to asl_retu_data.
        /// Commands 11 and 31 run this same code.
        /// </summary>
        private void my_com_3()
        {
            // mwk4 counts the units this call treats as moving, and mwk41 is the count compared
            // with it at the end. Both start at 0, so a call with no eligible units ends with
            // mwk41 >= mwk4 whenever cmacc1 is already set.
            this.mwk1 = this.my_retu_cnt;
            this.mwk21 = 0;
            this.mwk4 = 0;
            this.mwk41 = 0;

            // mwk21 steps along with i as the row index. It is the value the row-0 and row-1 tests
            // below read, and the value passed to my_sts_reset.
            for (int i = 0; i < this.mwk1; i++)
            {
                // Each row holds rtcnt indices in rtno, and each index selects one my_form_adr
                // entry.
                this.mwk2 = this.my_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int c2;

                    int row = this.my_retu[i].rtno[j];
                    this.mwk3 = this.my_form_adr[row].facnt;
                    int faadr = this.my_form_adr[row].faadr;

                    int k = 0;
                    // k counts only form entries whose uflg bit 0x80 is clear, while faadr
                    // advances on every entry. As a result, entries with 0x80 set are stepped over
                    // without using up facnt. Example: with facnt 2 and entries 5 (0x80 set), 7
                    // and 9, the loop reads all three and processes 7 and 9.
                    while (k < this.mwk3)
                    {
                        c = this.my_form[faadr];
                        if ((this.my_unit[c].uflg & 0x80) == 0)
                        {
                            // A unit with any of bits 0x01, 0x10, 0x20 or 0x40 of uflg set still
                            // counts toward k, but it is neither counted in mwk4 nor moved.
                            if ((this.my_unit[c].uflg & 0x71) == 0)
                            {
                                // my_com_wiz_calc runs before the index2 comparison. A unit equal
                                // to index2 is therefore still counted in mwk4 even though it is
                                // not moved.
                                this.my_com_wiz_calc(c);
                                this.mwk4++;
                                if (c != this.index2)
                                {
                                    // The row-0 rule: a single-row formation turns cmacc1 on at
                                    // once, so that row moves now. With two or more rows and
                                    // cmacc1 still 0, row 0 stays in place.
                                    if (this.mwk21 == 0)
                                    {
                                        if (this.my_retu_cnt < 2)
                                        {
                                            this.my_com.cmacc1 = 1;
                                        }
                                        else if (this.my_com.cmacc1 == 0)
                                        {
                                            // Takes back this unit's mwk4 count and leaves the
                                            // while loop for this form_adr entry only. The
                                            // remaining units of the entry are not read this call,
                                            // and the next rtno index is still processed.
                                            this.mwk4--;
                                            break;
                                        }
                                    }

                                    // mwk5 and mwk51 are set right before my_ux_move, which is
                                    // handed only the unit index.
                                    c2 = this.my_speed_calc2(c);
                                    this.mwk5 = c2;
                                    this.mwk51 = 0;
                                    this.my_ux_move(c);

                                    // Marks usts bit 1 on row-1 units whose uacc3.xval is 0, but
                                    // only while cmacc1 is still 0. my_com_15 later skips units
                                    // that carry this mark.
                                    if (this.my_com.cmacc1 == 0 && this.mwk21 == 1 && this.my_unit[c].uacc3.xval == 0)
                                    {
                                        this.my_unit[c].usts |= 1;
                                    }

                                    this.my_unit_ok_chk(c);
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }

                // After row 1, if cmacc1 is still 0 and mwk4 equals mwk41, the call switches to
                // the second phase. mwk4 is bumped by one so this same call cannot also meet the
                // end test below unless mwk41 has grown past the old count.
                if (this.my_com.cmacc1 == 0 && this.mwk21 == 1 && this.mwk4 == this.mwk41)
                {
                    this.mwk4++;
                    this.my_com.cmacc1 = 1;
                    this.mwk5 = this.my_retu_cnt;
                    // The status reset and the asl_retu_data call happen only for formations with
                    // two or more rows.
                    if (this.mwk5 > 1)
                    {
                        this.mwk6 = 1;
                        this.mwk61 = 1;
                        this.my_sts_reset(this.mwk21);
                        // Example: for cmno 3 or 0x1f (31, which my_com_31 forwards here) with 3
                        // rows, asl_retu_data receives 3. For any other cmno, such as 11 from
                        // my_com_11, it receives 2.
                        if (this.my_com.cmno != 3 && this.my_com.cmno != 0x1f)
                        {
                            this.mwk5 = 2;
                        }

                        this.asl_retu_data(this.mwk5, this.my_retu);
                    }
                }

                this.mwk21++;
            }

            // Both conditions are needed: cmacc1 must be on, and mwk41 must have caught up with
            // mwk4. When they hold, the command is marked done in cmflg and my_com_0_go runs
            // straight away.
            if (this.my_com.cmacc1 != 0 && this.mwk41 >= this.mwk4)
            {
                this.my_com.cmflg |= 1;
                this.my_com_0_go();
            }
        }

        /// <summary>
        /// The ene_unit copy of my_com_3. It uses ene_retu, ene_form_adr, ene_form, ene_ux_move and
        /// ene_com, with the same counters and the same row-0 and row-1 rules.
        /// </summary>
        private void ene_com_3()
        {
            this.mwk1 = this.ene_retu_cnt;
            this.mwk21 = 0;
            this.mwk4 = 0;
            this.mwk41 = 0;

            for (int i = 0; i < this.mwk1; i++)
            {
                this.mwk2 = this.ene_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int c2;

                    int row = this.ene_retu[i].rtno[j];
                    this.mwk3 = this.ene_form_adr[row].facnt;
                    int faadr = this.ene_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        c = this.ene_form[faadr];
                        if ((this.ene_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.ene_unit[c].uflg & 0x71) == 0)
                            {
                                this.ene_com_wiz_calc(c);
                                this.mwk4++;
                                if (c != this.index2)
                                {
                                    if (this.mwk21 == 0)
                                    {
                                        if (this.ene_retu_cnt < 2)
                                        {
                                            this.ene_com.cmacc1 = 1;
                                        }
                                        else if (this.ene_com.cmacc1 == 0)
                                        {
                                            this.mwk4--;
                                            break;
                                        }
                                    }

                                    c2 = this.ene_speed_calc2(c);
                                    this.mwk5 = c2;
                                    this.mwk51 = 0;
                                    this.ene_ux_move(c);

                                    if (this.ene_com.cmacc1 == 0 && this.mwk21 == 1 && this.ene_unit[c].uacc3.xval == 0)
                                    {
                                        this.ene_unit[c].usts |= 1;
                                    }

                                    this.ene_unit_ok_chk(c);
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }

                // Same phase switch as on the my side. asl_retu_data receives ene_retu, with the
                // cmno 3 or 0x1f rule read from ene_com.
                if (this.ene_com.cmacc1 == 0 && this.mwk21 == 1 && this.mwk4 == this.mwk41)
                {
                    this.mwk4++;
                    this.ene_com.cmacc1 = 1;
                    this.mwk5 = this.ene_retu_cnt;
                    if (this.mwk5 > 1)
                    {
                        this.mwk6 = 1;
                        this.mwk61 = 1;
                        this.ene_sts_reset(this.mwk21);
                        if (this.ene_com.cmno != 3 && this.ene_com.cmno != 0x1f)
                        {
                            this.mwk5 = 2;
                        }

                        this.asl_retu_data(this.mwk5, this.ene_retu);
                    }
                }

                this.mwk21++;
            }

            if (this.ene_com.cmacc1 != 0 && this.mwk41 >= this.mwk4)
            {
                this.ene_com.cmflg |= 1;
                this.ene_com_0_go();
            }
        }

        /// <summary>
        /// Applies a percentage loss of uhp to every unit whose uflg has 0x80, 0x20 and 0x40 clear,
        /// then steps units that have bit 0x01 clear by subtracting their my_speed_calc speed from
        /// ux. It resets no mwk4 or mwk41 count and sets no cmflg bit itself.
        /// </summary>
        private void my_com_4()
        {
            this.mwk1 = this.my_retu_cnt;
            this.mwk21 = 0;

            for (int i = 0; i < this.mwk1; i++)
            {
                this.mwk2 = this.my_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int c2;

                    int row = this.my_retu[i].rtno[j];
                    this.mwk3 = this.my_form_adr[row].facnt;
                    int faadr = this.my_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        c = this.my_form[faadr];
                        if ((this.my_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.my_unit[c].uflg & 0x60) == 0)
                            {
                                // The amount removed is read from rwk right after
                                // percent_calc(uhp, 1). percent_calc must therefore run first,
                                // since rwk would otherwise still hold an earlier value.
                                this.percent_calc(this.my_unit[c].uhp, 1);
                                this.my_unit[c].uhp -= this.rwk;
                                // A unit is never taken below 1 uhp here. Example: uhp 3 with rwk
                                // 5 gives -2, which becomes 1. my_com_19 clamps at 0 instead.
                                if (this.my_unit[c].uhp <= 1)
                                {
                                    this.my_unit[c].uhp = 1;
                                }

                                // Bit 0x01 of uflg stops movement but not the uhp loss above,
                                // because the 0x60 test admits units that have 0x01 set.
                                if ((this.my_unit[c].uflg & 1) == 0)
                                {
                                    this.my_com_wiz_calc(c);
                                    if (c != this.index2)
                                    {
                                        c2 = this.my_speed_calc(c);
                                        this.mwk5 = c2;

                                        // The my side moves by decreasing ux, while ene_com_4
                                        // increases ux for the same step.
                                        this.my_unit[c].ux -= this.mwk5;
                                        this.my_unit_ok_chk(c);
                                    }
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }
            }
        }

        /// <summary>
        /// The ene_unit copy of my_com_4, with the same clamp to 1 uhp. Units move by adding their
        /// ene_speed_calc speed to ux.
        /// </summary>
        private void ene_com_4()
        {
            this.mwk1 = this.ene_retu_cnt;
            this.mwk21 = 0;

            for (int i = 0; i < this.mwk1; i++)
            {
                this.mwk2 = this.ene_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int c2;

                    int row = this.ene_retu[i].rtno[j];
                    this.mwk3 = this.ene_form_adr[row].facnt;
                    int faadr = this.ene_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        c = this.ene_form[faadr];
                        if ((this.ene_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.ene_unit[c].uflg & 0x60) == 0)
                            {
                                this.percent_calc(this.ene_unit[c].uhp, 1);
                                this.ene_unit[c].uhp -= this.rwk;
                                if (this.ene_unit[c].uhp <= 1)
                                {
                                    this.ene_unit[c].uhp = 1;
                                }

                                if ((this.ene_unit[c].uflg & 1) == 0)
                                {
                                    this.ene_com_wiz_calc(c);
                                    if (c != this.index2)
                                    {
                                        c2 = this.ene_speed_calc(c);
                                        this.mwk5 = c2;

                                        this.ene_unit[c].ux += this.mwk5;
                                        this.ene_unit_ok_chk(c);
                                    }
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }
            }
        }

        /// <summary>
        /// Moves each eligible unit by increasing ux by its my_speed_calc speed, and hands any unit
        /// that reaches my_dead_line to my_unit_esc. It finishes when every unit counted as moving
        /// this call has escaped.
        /// </summary>
        private void my_com_5()
        {
            this.mwk1 = this.my_retu_cnt;
            this.mwk21 = 0;
            this.mwk4 = 0;
            this.mwk41 = 0;

            for (int i = 0; i < this.mwk1; i++)
            {
                this.mwk2 = this.my_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int row = this.my_retu[i].rtno[j];
                    this.mwk3 = this.my_form_adr[row].facnt;
                    int faadr = this.my_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        c = this.my_form[faadr];
                        // my_com_5_proc returns k advanced by one only when the unit's uflg bit
                        // 0x80 is clear, which keeps the same counting rule as the inline loops.
                        k = this.my_com_5_proc(k, c);
                        faadr++;
                    }
                }
            }

            // mwk4 counts movers and mwk41 counts escapes. Example: 3 movers with 3 escapes
            // finishes the command, but 3 movers with 2 escapes does not. With no movers at all, 0
            // >= 0 finishes it at once.
            if (this.mwk41 >= this.mwk4)
            {
                this.my_com.cmflg |= 1;
            }
        }

        /// <summary>
        /// Processes one form entry x for my_com_5 and returns the new k. Units with any of 0x10,
        /// 0x20 or 0x40 in uflg set, or equal to index2 after my_com_wiz_calc, are counted toward k
        /// but neither moved nor counted in mwk4.
        /// </summary>
        private int my_com_5_proc(int k, int x)
        {
            if ((this.my_unit[x].uflg & 0x80) == 0)
            {
                if ((this.my_unit[x].uflg & 0x70) == 0)
                {
                    this.my_com_wiz_calc(x);
                    if (x != this.index2)
                    {
                        this.mwk4++;
                        int c2 = this.my_speed_calc(x);
                        this.mwk5 = c2;
                        this.mwk51 = 0;

                        this.my_unit[x].ux += this.mwk5;
                        // The test is inclusive: a ux equal to my_dead_line already escapes.
                        if (this.my_unit[x].ux >= this.my_dead_line)
                        {
                            this.mwk41++;
                            this.my_unit_esc(x);
                        }
                    }
                }

                k++;
            }

            return k;
        }

        /// <summary>
        /// The ene_unit copy of my_com_5. Units move by decreasing ux, and escape through
        /// ene_unit_esc.
        /// </summary>
        private void ene_com_5()
        {
            this.mwk1 = this.ene_retu_cnt;
            this.mwk21 = 0;
            this.mwk4 = 0;
            this.mwk41 = 0;

            for (int i = 0; i < this.mwk1; i++)
            {
                this.mwk2 = this.ene_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int row = this.ene_retu[i].rtno[j];
                    this.mwk3 = this.ene_form_adr[row].facnt;
                    int faadr = this.ene_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        c = this.ene_form[faadr];
                        k = this.ene_com_5_proc(k, c);
                        faadr++;
                    }
                }
            }

            if (this.mwk41 >= this.mwk4)
            {
                this.ene_com.cmflg |= 1;
            }
        }

        /// <summary>
        /// Processes one ene form entry for ene_com_5 and returns k, advanced only when uflg bit
        /// 0x80 is clear.
        /// </summary>
        private int ene_com_5_proc(int k, int x)
        {
            if ((this.ene_unit[x].uflg & 0x80) == 0)
            {
                if ((this.ene_unit[x].uflg & 0x70) == 0)
                {
                    this.ene_com_wiz_calc(x);
                    if (x != this.index2)
                    {
                        this.mwk4++;
                        int c2 = this.ene_speed_calc(x);
                        this.mwk5 = c2;
                        this.mwk51 = 0;

                        this.ene_unit[x].ux -= this.mwk5;
                        // The escape test is inclusive on this side too: ux equal to ene_dead_line
                        // counts.
                        if (this.ene_unit[x].ux <= this.ene_dead_line)
                        {
                            this.mwk41++;
                            this.ene_unit_esc(x);
                        }
                    }
                }

                k++;
            }

            return k;
        }

        /// <summary>
        /// Moves units toward my_safe_line and clamps them there. Row-0 units move by their own
        /// speed, and every later row moves by the shared offset my_keep_x2. It finishes when every
        /// moving unit has reached the line. Commands 18, 25 and 33 run this same code.
        /// </summary>
        private void my_com_6()
        {
            // my_keep_x2 must start at 0 because row 0 builds it up unit by unit below.
            this.my_keep_x2 = 0;
            this.mwk1 = this.my_retu_cnt;
            this.mwk21 = 0;
            this.mwk4 = 0;
            this.mwk41 = 0;

            for (int i = 0; i < this.mwk1; i++)
            {
                this.mwk2 = this.my_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int c2;  // mwk5 supplement variable

                    int row = this.my_retu[i].rtno[j];
                    this.mwk3 = this.my_form_adr[row].facnt;
                    int faadr = this.my_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        c = this.my_form[faadr];
                        if ((this.my_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.my_unit[c].uflg & 0x60) == 0)
                            {
                                this.my_com_wiz_calc(c);
                                if (c != this.index2)
                                {
                                    c2 = this.my_speed_calc(c);
                                    this.mwk5 = c2;
                                    this.mwk51 = 0;

                                    this.mwk4++;
                                    int c3;  // supplement variable for position calculation
                                    // In row 0, each unit moves up by its own speed, while
                                    // my_keep_x2 is reduced by that speed. Example: row-0 speeds
                                    // of 3 and 5 leave my_keep_x2 at -8 before my_keep_calc2 runs.
                                    if (this.mwk21 == 0)
                                    {
                                        this.my_keep_x2 -= this.mwk5;
                                        c3 = this.my_unit[c].ux + this.mwk5;
                                    }
                                    else
                                    {
                                        // Later rows do not use their own speed. They all add the
                                        // same my_keep_x2, which is the value my_keep_calc2 left
                                        // there after row 0.
                                        c3 = this.my_unit[c].ux + this.my_keep_x2;
                                    }

                                    // The clamp is inclusive: ux reaching or passing my_safe_line
                                    // is set exactly to it, counted in mwk41, and given anim_lr
                                    // true.
                                    if (c3 >= this.my_safe_line)
                                    {
                                        this.mwk41++;
                                        this.my_unit[c].anim_lr = true;
                                        c3 = this.my_safe_line;
                                    }

                                    this.my_unit[c].ux = c3;
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }

                // my_keep_calc2 runs once, between row 0 and row 1, so it sees my_keep_x2 after
                // all row-0 units have added to it.
                if (this.mwk21 == 0)
                {
                    this.my_keep_calc2();
                }

                this.mwk21++;
            }

            // All units counted in mwk4 must have reached the line. An empty formation finishes at
            // once, since 0 >= 0.
            if (this.mwk41 >= this.mwk4)
            {
                this.my_com.cmflg |= 1;
            }
        }

        /// <summary>
        /// The ene_unit copy of my_com_6. Row 0 moves down by its own speed, later rows add
        /// ene_keep_x2 as left by ene_keep_calc2, and units are clamped at ene_safe_line.
        /// </summary>
        private void ene_com_6()
        {
            this.ene_keep_x2 = 0;
            this.mwk1 = this.ene_retu_cnt;
            this.mwk21 = 0;
            this.mwk4 = 0;
            this.mwk41 = 0;

            for (int i = 0; i < this.mwk1; i++)
            {
                this.mwk2 = this.ene_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int c2;

                    int row = this.ene_retu[i].rtno[j];
                    this.mwk3 = this.ene_form_adr[row].facnt;
                    int faadr = this.ene_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        c = this.ene_form[faadr];
                        if ((this.ene_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.ene_unit[c].uflg & 0x60) == 0)
                            {
                                this.ene_com_wiz_calc(c);
                                if (c != this.index2)
                                {
                                    c2 = this.ene_speed_calc(c);
                                    this.mwk5 = c2;
                                    this.mwk51 = 0;

                                    this.mwk4++;
                                    int c3;
                                    if (this.mwk21 == 0)
                                    {
                                        this.ene_keep_x2 -= this.mwk5;
                                        c3 = this.ene_unit[c].ux - this.mwk5;
                                    }
                                    else
                                    {
                                        c3 = this.ene_unit[c].ux + this.ene_keep_x2;
                                    }

                                    // This side's test is strict: a ux equal to ene_safe_line is
                                    // neither counted in mwk41 nor given the anim_lr change,
                                    // whereas the my side's >= test counts equality.
                                    if (c3 < this.ene_safe_line)
                                    {
                                        this.mwk41++;
                                        this.ene_unit[c].anim_lr = false;
                                        c3 = this.ene_safe_line;
                                    }

                                    this.ene_unit[c].ux = c3;
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }

                if (this.mwk21 == 0)
                {
                    this.ene_keep_calc2();
                }

                this.mwk21++;
            }

            if (this.mwk41 >= this.mwk4)
            {
                this.ene_com.cmflg |= 1;
            }
        }

        // Sequence callback implemented using an act_list delegate.
        private bool act_my_com_9_2()
        {
            // This second step runs after act_my_com_9_1 in act_list order. It clears my_wiz_dam,
            // applies my_sts_max with MCENUM.SDEFP, and only then marks command 9 done in cmflg.
            this.my_wiz_dam = 0;
            this.my_sts_max(MCENUM.SDEFP);
            this.my_com.cmflg |= 1;
            return true;
        }

        /// <summary>
        /// Sets up message 25 for display before act_my_com_9_2 runs. act_sync is set to 1 after
        /// init_make_display has been given mc_my_ene_mess_disp_tbl.
        /// </summary>
        private bool act_my_com_9_1()
        {
            this.disp_tate = 3;
            // The my side clears mess_sts bit 1 and uses windwk[0].type 0, where act_ene_com_9_1
            // sets the bit and uses type 1. This is the only difference between the two message
            // steps.
            this.mess_sts &= ~1;
            this.mess_no = 25;
            this.windwk[0].type = 0;
            this.init_make_display(mc_my_ene_mess_disp_tbl);
            this.act_sync = 1;
            return true;
        }

        /// <summary>
        /// Moves every eligible unit in both y and x, using my_speed_calc2 plus my_com.cmacc1, and
        /// counts in mwk91 each unit that is either done or not moving. Once that count reaches
        /// my_ucnt, either an effect and two queued callbacks finish the command, or cmflg is set
        /// at once. Command 30 runs this same code.
        /// </summary>
        private void my_com_9()
        {
            int import1;
            this.mwk1 = this.my_retu_cnt;
            this.mwk21 = 0;
            // mwk91 counts units that need no more movement this call. It is compared with my_ucnt
            // at the end.
            this.mwk91 = 0;

            int i = 0;
            while (i < this.mwk1)
            {
                this.mwk2 = this.my_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int row = this.my_retu[i].rtno[j];
                    this.mwk3 = this.my_form_adr[row].facnt;
                    // A form_adr entry with a facnt of 0 is skipped before its faadr is read.
                    if (this.mwk3 == 0)
                    {
                        continue;
                    }

                    int faadr = this.my_form_adr[row].faadr;
                    int k = 0;
                    // Unlike the other commands, this loop reads my_form[faadr + k] with k
                    // advancing on every pass, and stops only when mwk3 has been counted down to
                    // 0. Entries with uflg bit 0x80 set are read but do not lower mwk3.
                    while (true)
                    {
                        if (this.mwk3 <= 0)
                        {
                            break;
                        }

                        import1 = this.my_form[faadr + k];
                        if ((this.my_unit[import1].uflg & 0x80) == 0)
                        {
                            // Each unit with 0x80 clear is first counted as done in mwk91. The
                            // count is taken back below only when the unit is going to move.
                            this.mwk3--;
                            this.mwk91++;
                            if ((this.my_unit[import1].uflg & 0x71) == 0)
                            {
                                this.my_com_wiz_calc(import1);
                                if (import1 != this.index2)
                                {
                                    // mwk41 is set to 1 before the two move calls. Only a value of
                                    // 2 or more after them counts this unit in mwk91 again and
                                    // turns its anim_lr on.
                                    this.mwk91--;
                                    this.mwk41 = 1;
                                    int c2 = this.my_speed_calc2(import1);
                                    // Example: a speed of 4 with cmacc1 at 2 gives mwk5 = 6. When
                                    // m_form_select is on, mwk5 is forced to 10 whatever the
                                    // speed.
                                    c2 += this.my_com.cmacc1;
                                    this.mwk5 = c2;
                                    if (this.m_form_select)
                                    {
                                        this.mwk5 = 10;
                                    }

                                    // my_uy_move runs before my_ux_move, and both read mwk5 as set
                                    // above.
                                    this.my_uy_move(import1);
                                    this.my_ux_move(import1);
                                    if (this.mwk41 >= 2)
                                    {
                                        this.mwk91++;
                                        this.my_unit[import1].anim_lr = true;
                                    }

                                    this.my_unit_ok_chk(import1);
                                }
                            }
                        }

                        k++;
                    }
                }

                this.mwk21++;
                i++;
            }

            // Example: with my_ucnt 6 and mwk91 6, the command ends. If efect_sts bit 0x80 is
            // clear, mc_efect(34) plays and cmflg is left to act_my_com_9_2. Otherwise cmflg is
            // set directly.
            if (this.mwk91 >= this.my_ucnt)
            {
                if ((this.efect_sts & 0x80) == 0)
                {
                    this.efect_sts &= ~1;
                    this.mc_efect(34);
                    // The two callbacks are added in this order, so the message step runs before
                    // the status step that sets cmflg.
                    this.act_list.Add(new Func<bool>(this.act_my_com_9_1));
                    this.act_list.Add(new Func<bool>(this.act_my_com_9_2));
                }
                else
                {
                    this.my_com.cmflg |= 1;
                }
            }
        }

        /// <summary>
        /// The ene copy of act_my_com_9_2. It clears ene_wiz_dam, applies ene_sts_max with
        /// MCENUM.SDEFP, and marks ene_com done.
        /// </summary>
        private bool act_ene_com_9_2()
        {
            this.ene_wiz_dam = 0;
            this.ene_sts_max(MCENUM.SDEFP);
            this.ene_com.cmflg |= 1;
            return true;
        }

        /// <summary>
        /// The ene copy of act_my_com_9_1. It sets mess_sts bit 1 and windwk[0].type 1 instead of
        /// clearing the bit and using type 0.
        /// </summary>
        private bool act_ene_com_9_1()
        {
            this.disp_tate = 3;
            this.mess_sts |= 1;
            this.mess_no = 25;
            this.windwk[0].type = 1;
            this.init_make_display(mc_my_ene_mess_disp_tbl);
            this.act_sync = 1;
            return true;
        }

        /// <summary>
        /// The ene_unit copy of my_com_9. It has no m_form_select override, gives finished units
        /// anim_lr false, sets efect_sts bit 1 before mc_efect(34), and compares against ene_ucnt.
        /// </summary>
        private void ene_com_9()
        {
            int import1;
            this.mwk1 = this.ene_retu_cnt;
            this.mwk21 = 0;
            this.mwk91 = 0;

            int i = 0;
            while (i < this.mwk1)
            {
                this.mwk2 = this.ene_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int row = this.ene_retu[i].rtno[j];
                    this.mwk3 = this.ene_form_adr[row].facnt;
                    if (this.mwk3 == 0)
                    {
                        continue;
                    }

                    int faadr = this.ene_form_adr[row].faadr;
                    int k = 0;
                    while (true)
                    {
                        if (this.mwk3 <= 0)
                        {
                            break;
                        }

                        import1 = this.ene_form[faadr + k];
                        if ((this.ene_unit[import1].uflg & 0x80) == 0)
                        {
                            this.mwk3--;
                            this.mwk91++;
                            if ((this.ene_unit[import1].uflg & 0x71) == 0)
                            {
                                this.ene_com_wiz_calc(import1);
                                if (import1 != this.index2)
                                {
                                    this.mwk91--;
                                    this.mwk41 = 1;
                                    int c2 = this.ene_speed_calc2(import1);
                                    c2 += this.ene_com.cmacc1;
                                    this.mwk5 = c2;

                                    this.ene_uy_move(import1);
                                    this.ene_ux_move(import1);
                                    if (this.mwk41 >= 2)
                                    {
                                        this.mwk91++;
                                        this.ene_unit[import1].anim_lr = false;
                                    }

                                    this.ene_unit_ok_chk(import1);
                                }
                            }
                        }

                        k++;
                    }
                }

                this.mwk21++;
                i++;
            }

            if (this.mwk91 >= this.ene_ucnt)
            {
                if ((this.efect_sts & 0x80) == 0)
                {
                    this.efect_sts |= 1;
                    this.mc_efect(34);
                    this.act_list.Add(new Func<bool>(this.act_ene_com_9_1));
                    this.act_list.Add(new Func<bool>(this.act_ene_com_9_2));
                }
                else
                {
                    this.ene_com.cmflg |= 1;
                }
            }
        }

        /// <summary>
        /// Command 10 for the my side runs command 0 unchanged.
        /// </summary>
        private void my_com_10()
        {
            this.my_com_0();
        }

        /// <summary>
        /// Command 10 for the ene side runs ene_com_0 unchanged.
        /// </summary>
        private void ene_com_10()
        {
            this.ene_com_0();
        }

        /// <summary>
        /// Command 11 runs my_com_3. Because cmno 11 is neither 3 nor 0x1f, asl_retu_data receives
        /// 2 there.
        /// </summary>
        private void my_com_11()
        {
            this.my_com_3();
        }

        /// <summary>
        /// Command 11 for the ene side runs ene_com_3 under the same cmno rule.
        /// </summary>
        private void ene_com_11()
        {
            this.ene_com_3();
        }

        /// <summary>
        /// Moves row 0 back by each unit's own speed while summing those speeds into my_keep_x2.
        /// Every later row is then moved by the offset left after my_keep_calc2 or my_keep_calc. It
        /// counts row-0 movers in mwk4 but sets no cmflg bit itself. Commands 20 and 32 run this
        /// same code.
        /// </summary>
        private void my_com_12()
        {
            this.my_keep_x2 = 0;
            this.mwk1 = this.my_retu_cnt;
            this.mwk21 = 0;
            this.mwk4 = 0;

            int i = 0;
            while (i < this.mwk1)
            {
                this.mwk2 = this.my_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int row = this.my_retu[i].rtno[j];
                    this.mwk3 = this.my_form_adr[row].facnt;
                    int faadr = this.my_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        int c = this.my_form[faadr];
                        k = this.my_com_12_proc(k, c);
                        faadr++;
                    }
                }

                // The row-0 offset step runs only once, before row 1 is read. cmno 12 uses
                // my_keep_calc2, and any other cmno, such as 20 or 32 from the forwarding methods,
                // uses my_keep_calc.
                if (this.mwk21 == 0)
                {
                    if (this.my_com.cmno == 12)
                    {
                        this.my_keep_calc2();
                    }
                    else
                    {
                        this.my_keep_calc();
                    }
                }

                this.mwk21++;
                i++;
            }
        }

        /// <summary>
        /// Processes one form entry uno for my_com_12 and returns k, applying the same skip rules
        /// as the inline loops. An early return still hands back k, advanced or not.
        /// </summary>
        private int my_com_12_proc(int k, int uno)
        {
            // Entries with uflg bit 0x80 set leave k unchanged, so they do not count toward facnt.
            if ((this.my_unit[uno].uflg & 0x80) != 0)
            {
                return k;
            }

            // From here on k is already advanced, so entries rejected by the 0x71 test or the
            // index2 test still count toward facnt.
            k++;
            if ((this.my_unit[uno].uflg & 0x71) != 0)
            {
                return k;
            }

            this.my_com_wiz_calc(uno);
            if (uno == this.index2)
            {
                return k;
            }

            int c2 = this.my_speed_calc(uno);
            this.mwk5 = c2;

            // In row 0, my_keep_x2 grows by the speed while the unit's ux shrinks by it. Example:
            // speeds of 2 and 3 leave my_keep_x2 at 5 before the offset step.
            if (this.mwk21 == 0)
            {
                this.mwk4++;
                this.my_keep_x2 += this.mwk5;
                this.my_unit[uno].ux -= this.mwk5;
            }
            else
            {
                // A later-row unit that reaches or passes my_dead_line is placed at my_safe_line,
                // not at the dead line itself.
                this.my_unit[uno].ux += this.my_keep_x2;
                if (this.my_unit[uno].ux >= this.my_dead_line)
                {
                    this.my_unit[uno].ux = this.my_safe_line;
                }
            }

            this.my_unit_ok_chk(uno);
            return k;
        }

        /// <summary>
        /// The ene_unit copy of my_com_12. In row 0 both ene_keep_x2 and ux grow by the speed, and
        /// later rows add ene_keep_x2.
        /// </summary>
        private void ene_com_12()
        {
            this.ene_keep_x2 = 0;
            this.mwk1 = this.ene_retu_cnt;
            this.mwk21 = 0;
            this.mwk4 = 0;

            int i = 0;
            while (i < this.mwk1)
            {
                this.mwk2 = this.ene_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int row = this.ene_retu[i].rtno[j];
                    this.mwk3 = this.ene_form_adr[row].facnt;
                    int faadr = this.ene_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        int c = this.ene_form[faadr];
                        k = this.ene_com_12_proc(k, c);
                        faadr++;
                    }
                }

                if (this.mwk21 == 0)
                {
                    // As on the my side, cmno 12 selects ene_keep_calc2 and other cmno values
                    // select ene_keep_calc.
                    if (this.ene_com.cmno == 12)
                    {
                        this.ene_keep_calc2();
                    }
                    else
                    {
                        this.ene_keep_calc();
                    }
                }

                this.mwk21++;
                i++;
            }
        }

        /// <summary>
        /// Processes one ene form entry for ene_com_12 and returns k, with the same order of checks
        /// as my_com_12_proc.
        /// </summary>
        private int ene_com_12_proc(int k, int uno)
        {
            if ((this.ene_unit[uno].uflg & 0x80) != 0)
            {
                return k;
            }

            k++;
            if ((this.ene_unit[uno].uflg & 0x71) != 0)
            {
                return k;
            }

            this.ene_com_wiz_calc(uno);
            if (uno == this.index2)
            {
                return k;
            }

            int c2 = this.ene_speed_calc(uno);
            this.mwk5 = c2;

            if (this.mwk21 == 0)
            {
                this.mwk4++;
                this.ene_keep_x2 += this.mwk5;
                this.ene_unit[uno].ux += this.mwk5;
            }
            else
            {
                this.ene_unit[uno].ux += this.ene_keep_x2;
                // This side's test is strict: ux below ene_dead_line is replaced by ene_safe_line.
                if (this.ene_unit[uno].ux < this.ene_dead_line)
                {
                    this.ene_unit[uno].ux = this.ene_safe_line;
                }
            }

            this.ene_unit_ok_chk(uno);
            return k;
        }

        /// <summary>
        /// Moves only row 0 by the my_com_13_start stepping.
        /// </summary>
        private void my_com_14()
        {
            this.mwk21 = 0;
            this.my_com_13_start(0);
        }

        /// <summary>
        /// Chooses between moving row 0 and moving the last row. Once cmacc1 is nonzero, or when
        /// there is only one row, row 0 moves. Otherwise my_retu_xy values are compared for row 0
        /// and the last row. If row 0's value is not below the last row's, asl_retu_data is applied
        /// repeatedly, cmacc1 is raised, and row 0 moves. If it is below, only the last row moves.
        /// </summary>
        private void my_com_13()
        {
            if (this.my_com.cmacc1 != 0)
            {
                this.my_com_14();
                return;
            }

            // my_retu_xy leaves its result in value_data, so row 0's value is copied into mwk6
            // before the second call overwrites value_data.
            this.my_retu_xy(0);
            this.mwk6 = this.value_data;

            // With my_retu_cnt of 1 there is no separate last row, so row 0 moves.
            if (this.my_retu_cnt - 1 <= 0)
            {
                this.my_com_14();
                return;
            }

            this.my_retu_xy(this.my_retu_cnt - 1);
            // Example: with 3 rows and row 0's value at or above the last row's, asl_retu_data(3,
            // my_retu) is called twice.
            if (this.mwk6 >= this.value_data)
            {
                this.mwk1 = this.my_retu_cnt - 1;
                int i = 0;
                while (i < this.mwk1)
                {
                    this.mwk5 = this.my_retu_cnt;
                    this.asl_retu_data(this.mwk5, this.my_retu);
                    i++;
                }

                // Raising cmacc1 makes every later call of this command go straight to my_com_14.
                this.my_com.cmacc1++;
                this.my_com_14();
                return;
            }

            this.my_com_13_start(this.my_retu_cnt - 1);
        }

        /// <summary>
        /// Moves the single row rtno by decreasing each eligible unit's ux by its my_speed_calc
        /// speed, then checks each moved unit with my_unit_ok_chk.
        /// </summary>
        private void my_com_13_start(int rtno)
        {
            // The loop bound rtno + 1 makes this visit exactly one row.
            for (int i = rtno; i < rtno + 1; i++)
            {
                this.mwk2 = this.my_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int c2;
                    int row = this.my_retu[i].rtno[j];
                    this.mwk3 = this.my_form_adr[row].facnt;
                    int faadr = this.my_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        c = this.my_form[faadr];
                        if ((this.my_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.my_unit[c].uflg & 0x71) == 0)
                            {
                                this.my_com_wiz_calc(c);
                                if (c != this.index2)
                                {
                                    c2 = this.my_speed_calc(c);
                                    this.mwk5 = c2;
                                    this.mwk51 = 0;

                                    this.my_unit[c].ux -= this.mwk5;
                                    this.my_unit_ok_chk(c);
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }
            }
        }

        /// <summary>
        /// Moves only row 0 of the ene formation.
        /// </summary>
        private void ene_com_14()
        {
            this.mwk21 = 0;
            this.ene_com_13_start(0);
        }

        /// <summary>
        /// The ene_unit copy of my_com_13. It uses ene_retu_xy, ene_retu and ene_com.cmacc1, with
        /// the same comparison and the same one-row rule.
        /// </summary>
        private void ene_com_13()
        {
            if (this.ene_com.cmacc1 != 0)
            {
                this.ene_com_14();
                return;
            }

            this.ene_retu_xy(0);
            this.mwk6 = this.value_data;

            if (this.ene_retu_cnt - 1 <= 0)
            {
                this.ene_com_14();
                return;
            }

            this.ene_retu_xy(this.ene_retu_cnt - 1);
            if (this.mwk6 >= this.value_data)
            {
                this.mwk1 = this.ene_retu_cnt - 1;
                int i = 0;
                while (i < this.mwk1)
                {
                    this.mwk5 = this.ene_retu_cnt;
                    this.asl_retu_data(this.mwk5, this.ene_retu);
                    i++;
                }

                this.ene_com.cmacc1++;
                this.ene_com_14();
                return;
            }

            this.ene_com_13_start(this.ene_retu_cnt - 1);
        }

        /// <summary>
        /// Moves the single ene row rtno by increasing each eligible unit's ux by its
        /// ene_speed_calc speed.
        /// </summary>
        private void ene_com_13_start(int rtno)
        {
            for (int i = rtno; i < rtno + 1; i++)
            {
                this.mwk2 = this.ene_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int c2;
                    int row = this.ene_retu[i].rtno[j];
                    this.mwk3 = this.ene_form_adr[row].facnt;
                    int faadr = this.ene_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        c = this.ene_form[faadr];
                        if ((this.ene_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.ene_unit[c].uflg & 0x71) == 0)
                            {
                                this.ene_com_wiz_calc(c);
                                if (c != this.index2)
                                {
                                    c2 = this.ene_speed_calc(c);
                                    this.mwk5 = c2;
                                    this.mwk51 = 0;

                                    this.ene_unit[c].ux += this.mwk5;
                                    this.ene_unit_ok_chk(c);
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }
            }
        }

        /// <summary>
        /// Moves only row 0, decreasing each unit's ux by its my_speed_calc speed. Units with usts
        /// bit 1 set are skipped, which is the mark my_com_3 gives row-1 units whose uacc3.xval is
        /// 0. Command 16 runs this same code.
        /// </summary>
        private void my_com_15()
        {
            this.mwk21 = 0;
            this.mwk4 = 0;

            // Only index 0 is visited, so any other rows stay where they are.
            for (int i = 0; i < 1; i++)
            {
                this.mwk2 = this.my_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int c2;
                    int row = this.my_retu[i].rtno[j];
                    this.mwk3 = this.my_form_adr[row].facnt;
                    int faadr = this.my_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        c = this.my_form[faadr];
                        if ((this.my_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.my_unit[c].uflg & 0x71) == 0)
                            {
                                this.my_com_wiz_calc(c);
                                // Such a unit has already had my_com_wiz_calc run on it, and it
                                // still counts toward k.
                                if ((this.my_unit[c].usts & 1) == 0 && c != this.index2)
                                {
                                    c2 = this.my_speed_calc(c);
                                    this.mwk5 = c2;
                                    this.mwk51 = 0;

                                    this.my_unit[c].ux -= this.mwk5;
                                    this.my_unit_ok_chk(c);
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }
            }
        }

        /// <summary>
        /// The ene_unit copy of my_com_15. Row 0 units without usts bit 1 move by increasing ux.
        /// </summary>
        private void ene_com_15()
        {
            this.mwk21 = 0;
            this.mwk4 = 0;

            for (int i = 0; i < 1; i++)
            {
                this.mwk2 = this.ene_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int c;
                    int c2;
                    int row = this.ene_retu[i].rtno[j];
                    this.mwk3 = this.ene_form_adr[row].facnt;
                    int faadr = this.ene_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        c = this.ene_form[faadr];
                        if ((this.ene_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.ene_unit[c].uflg & 0x71) == 0)
                            {
                                this.ene_com_wiz_calc(c);
                                if ((this.ene_unit[c].usts & 1) == 0 && c != this.index2)
                                {
                                    c2 = this.ene_speed_calc(c);
                                    this.mwk5 = c2;
                                    this.mwk51 = 0;

                                    this.ene_unit[c].ux += this.mwk5;
                                    this.ene_unit_ok_chk(c);
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }
            }
        }

        /// <summary>
        /// Command 16 runs the row-0 movement of my_com_15.
        /// </summary>
        private void my_com_16()
        {
            this.my_com_15();
        }

        /// <summary>
        /// Command 16 for the ene side runs ene_com_15.
        /// </summary>
        private void ene_com_16()
        {
            this.ene_com_15();
        }

        /// <summary>
        /// Command 18 runs my_com_6's move toward my_safe_line.
        /// </summary>
        private void my_com_18()
        {
            this.my_com_6();
        }

        /// <summary>
        /// Command 18 for the ene side runs ene_com_6.
        /// </summary>
        private void ene_com_18()
        {
            this.ene_com_6();
        }

        /// <summary>
        /// Removes the same amount, taken once from my_sts_a_get, from every eligible unit's uhp in
        /// all rows. It then steps units without uflg bit 0x01 back by their my_speed_calc speed.
        /// It sets no cmflg bit itself.
        /// </summary>
        private void my_com_19()
        {
            this.mwk1 = this.my_retu_cnt;
            this.mwk21 = 0;
            this.mwk6 = this.my_sts_a_get();  // assign return value to mwk6

            for (int i = 0; i < this.mwk1; i++)
            {
                this.mwk2 = this.my_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int row = this.my_retu[i].rtno[j];
                    this.mwk3 = this.my_form_adr[row].facnt;
                    int faadr = this.my_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        int c = this.my_form[faadr];
                        if ((this.my_unit[c].uflg & 0x80) == 0)
                        {
                            // The 0x70 test lets units with bit 0x01 set still take the loss. Only
                            // the movement below is barred for them.
                            if ((this.my_unit[c].uflg & 0x70) == 0)
                            {
                                this.my_unit[c].uhp -= this.mwk6;
                                // Unlike my_com_4, uhp may reach 0 here. Example: uhp 4 with mwk6
                                // 9 gives -5, which becomes 0.
                                if (this.my_unit[c].uhp <= 0)
                                {
                                    this.my_unit[c].uhp = 0;
                                }

                                if ((this.my_unit[c].uflg & 1) == 0)
                                {
                                    this.my_com_wiz_calc(c);
                                    if (c != this.index2)
                                    {
                                        int c2 = this.my_speed_calc(c);
                                        this.mwk5 = c2;
                                        this.mwk51 = 0;

                                        this.my_unit[c].ux -= this.mwk5;
                                        this.my_unit_ok_chk(c);
                                    }
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }

                this.mwk21++;
            }
        }

        /// <summary>
        /// The ene_unit copy of my_com_19. The loss comes from ene_sts_a_get, and units move by
        /// increasing ux.
        /// </summary>
        private void ene_com_19()
        {
            this.mwk1 = this.ene_retu_cnt;
            this.mwk21 = 0;
            this.mwk6 = this.ene_sts_a_get();  // assign return value to mwk6

            for (int i = 0; i < this.mwk1; i++)
            {
                this.mwk2 = this.ene_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int row = this.ene_retu[i].rtno[j];
                    this.mwk3 = this.ene_form_adr[row].facnt;
                    int faadr = this.ene_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        int c = this.ene_form[faadr];
                        if ((this.ene_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.ene_unit[c].uflg & 0x70) == 0)
                            {
                                this.ene_unit[c].uhp -= this.mwk6;
                                if (this.ene_unit[c].uhp <= 0)
                                {
                                    this.ene_unit[c].uhp = 0;
                                }

                                if ((this.ene_unit[c].uflg & 1) == 0)
                                {
                                    this.ene_com_wiz_calc(c);
                                    if (c != this.index2)
                                    {
                                        int c2 = this.ene_speed_calc(c);
                                        this.mwk5 = c2;
                                        this.mwk51 = 0;

                                        this.ene_unit[c].ux += this.mwk5;
                                        this.ene_unit_ok_chk(c);
                                    }
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }

                this.mwk21++;
            }
        }

        /// <summary>
        /// Command 20 runs my_com_12. Since cmno is 20, the offset step uses my_keep_calc.
        /// </summary>
        private void my_com_20()
        {
            this.my_com_12();
        }

        /// <summary>
        /// Command 20 for the ene side runs ene_com_12 and so uses ene_keep_calc.
        /// </summary>
        private void ene_com_20()
        {
            this.ene_com_12();
        }

        /// <summary>
        /// Command 21 runs command 1 unchanged.
        /// </summary>
        private void my_com_21()
        {
            this.my_com_1();
        }

        /// <summary>
        /// Command 21 for the ene side runs ene_com_1.
        /// </summary>
        private void ene_com_21()
        {
            this.ene_com_1();
        }

        /// <summary>
        /// Command 22 runs command 0 unchanged.
        /// </summary>
        private void my_com_22()
        {
            this.my_com_0();
        }

        /// <summary>
        /// Command 22 for the ene side runs ene_com_0.
        /// </summary>
        private void ene_com_22()
        {
            this.ene_com_0();
        }

        /// <summary>
        /// Command 25 runs my_com_6's move toward my_safe_line.
        /// </summary>
        private void my_com_25()
        {
            this.my_com_6();
        }

        /// <summary>
        /// Command 25 for the ene side runs ene_com_6.
        /// </summary>
        private void ene_com_25()
        {
            this.ene_com_6();
        }

        /// <summary>
        /// Command 26 runs command 1 unchanged.
        /// </summary>
        private void my_com_26()
        {
            this.my_com_1();
        }

        /// <summary>
        /// Command 26 for the ene side runs ene_com_1.
        /// </summary>
        private void ene_com_26()
        {
            this.ene_com_1();
        }

        /// <summary>
        /// Row 0 only takes the uhp loss from my_sts_a_get and does not move. Every later row adds
        /// my_keep_x2 to ux and is checked with my_unit_ok_chk. my_keep_x2 is zeroed at entry and
        /// nothing in this method adds to it. No index2 test is made, and no cmflg bit is set.
        /// </summary>
        private void my_com_29()
        {
            this.my_keep_x2 = 0;
            this.mwk1 = this.my_retu_cnt;
            this.mwk21 = 0;
            this.mwk6 = this.my_sts_a_get();

            for (int i = 0; i < this.mwk1; i++)
            {
                this.mwk2 = this.my_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int row = this.my_retu[i].rtno[j];
                    this.mwk3 = this.my_form_adr[row].facnt;
                    int faadr = this.my_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        int c = this.my_form[faadr];
                        if ((this.my_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.my_unit[c].uflg & 0x70) == 0)
                            {
                                this.my_com_wiz_calc(c);
                                // my_com_wiz_calc runs for every eligible unit in every row,
                                // before the branch on row number.
                                if (this.mwk21 == 0)
                                {
                                    this.my_unit[c].uhp -= this.mwk6;
                                    if (this.my_unit[c].uhp <= 0)
                                    {
                                        this.my_unit[c].uhp = 0;
                                    }
                                }
                                else
                                {
                                    this.my_unit[c].ux += this.my_keep_x2;
                                    // The test is strict: ux past my_dead_line is replaced by
                                    // my_safe_line, and a value equal to the dead line is kept.
                                    if (this.my_unit[c].ux > this.my_dead_line)
                                    {
                                        this.my_unit[c].ux = this.my_safe_line;
                                    }

                                    this.my_unit_ok_chk(c);
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }

                this.mwk21++;
            }
        }

        /// <summary>
        /// The ene_unit copy of my_com_29. Row 0 loses the ene_sts_a_get amount, and later rows add
        /// ene_keep_x2, falling back to ene_safe_line below ene_dead_line.
        /// </summary>
        private void ene_com_29()
        {
            this.ene_keep_x2 = 0;
            this.mwk1 = this.ene_retu_cnt;
            this.mwk21 = 0;
            this.mwk6 = this.ene_sts_a_get();

            for (int i = 0; i < this.mwk1; i++)
            {
                this.mwk2 = this.ene_retu[i].rtcnt;

                for (int j = 0; j < this.mwk2; j++)
                {
                    int row = this.ene_retu[i].rtno[j];
                    this.mwk3 = this.ene_form_adr[row].facnt;
                    int faadr = this.ene_form_adr[row].faadr;

                    int k = 0;
                    while (k < this.mwk3)
                    {
                        int c = this.ene_form[faadr];
                        if ((this.ene_unit[c].uflg & 0x80) == 0)
                        {
                            if ((this.ene_unit[c].uflg & 0x70) == 0)
                            {
                                this.ene_com_wiz_calc(c);
                                if (this.mwk21 == 0)
                                {
                                    this.ene_unit[c].uhp -= this.mwk6;
                                    if (this.ene_unit[c].uhp <= 0)
                                    {
                                        this.ene_unit[c].uhp = 0;
                                    }
                                }
                                else
                                {
                                    this.ene_unit[c].ux += this.ene_keep_x2;
                                    if (this.ene_unit[c].ux < this.ene_dead_line)
                                    {
                                        this.ene_unit[c].ux = this.ene_safe_line;
                                    }

                                    this.ene_unit_ok_chk(c);
                                }
                            }

                            k++;
                        }

                        faadr++;
                    }
                }

                this.mwk21++;
            }
        }

        /// <summary>
        /// Command 30 runs my_com_9, including its effect and callback finish.
        /// </summary>
        private void my_com_30()
        {
            this.my_com_9();
        }

        /// <summary>
        /// Command 30 for the ene side runs ene_com_9.
        /// </summary>
        private void ene_com_30()
        {
            this.ene_com_9();
        }

        /// <summary>
        /// Command 31 runs my_com_3. Since 31 is 0x1f, asl_retu_data there keeps the full row
        /// count.
        /// </summary>
        private void my_com_31()
        {
            this.my_com_3();
        }

        /// <summary>
        /// Command 31 for the ene side runs ene_com_3 under the same 0x1f rule.
        /// </summary>
        private void ene_com_31()
        {
            this.ene_com_3();
        }

        /// <summary>
        /// Command 32 runs my_com_12 and, with cmno 32, uses my_keep_calc.
        /// </summary>
        private void my_com_32()
        {
            this.my_com_12();
        }

        /// <summary>
        /// Command 32 for the ene side runs ene_com_12 with ene_keep_calc.
        /// </summary>
        private void ene_com_32()
        {
            this.ene_com_12();
        }

        /// <summary>
        /// Command 33 runs my_com_6's move toward my_safe_line.
        /// </summary>
        private void my_com_33()
        {
            this.my_com_6();
        }

        /// <summary>
        /// Command 33 for the ene side runs ene_com_6.
        /// </summary>
        private void ene_com_33()
        {
            this.ene_com_6();
        }

        /// <summary>
        /// Command 34 runs command 0 unchanged.
        /// </summary>
        private void my_com_34()
        {
            this.my_com_0();
        }

        /// <summary>
        /// Command 34 for the ene side runs ene_com_0.
        /// </summary>
        private void ene_com_34()
        {
            this.ene_com_0();
        }

        /// <summary>
        /// Command 35 runs command 0 unchanged.
        /// </summary>
        private void my_com_35()
        {
            this.my_com_0();
        }

        /// <summary>
        /// Command 35 for the ene side runs ene_com_0.
        /// </summary>
        private void ene_com_35()
        {
            this.ene_com_0();
        }

        /// <summary>
        /// Command 36 for the my side runs command 0 unchanged.
        /// </summary>
        private void my_com_36()
        {
            this.my_com_0();
        }
    }
}
