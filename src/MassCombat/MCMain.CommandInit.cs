/*
 * Per-command setup for two mirrored sides: every init_my_com_N has an init_ene_com_N twin that
 * swaps the my_ and ene_ arrays, facings and message bits. Most setups clear the side through
 * _my_com_set or _ene_com_set, pass counts to the status setters through the shared fields mwk1
 * and mwk11, and then start a battle effect. The shared scratch fields mwk1 to mwk5, mwk11, mwk21
 * and value_data carry arguments and results between calls, so the order of assignments matters.
 * Commands that target the opponent run an ok_chk, and on success arm the opponent's timer and a
 * mess_sts bit. The per-frame walkers my_com_0 and my_com_1 visit rows, then formations, then
 * units.
 */
using UnityEngine;

namespace MassCombat
{
public partial class MCMain
{

/// <summary>
/// Visits every row, every formation in that row and every unit slot, and calls ene_com9_sub with
/// type 1 for units not flagged 128 or MC_FUKU_X. mwk21 holds the current row index, and
/// ene_com9_sub reads it to choose the ene_retu_x entry.
/// </summary>
void init_ene_com_9()
{
	_ene_com_set();
	ene_sts_abc_set();
	
	mwk1 = ene_retu_cnt;
	mwk21 = 0;
	for(int i=0; i<mwk1; i++)
	{
	    mwk2 = ene_retu[i].rtcnt;
	    // mwk21 is 0 only on the first pass, so ene_retu_xy(0) runs once, before any unit is
	    // processed.
	    if(mwk21 == 0) ene_retu_xy(0);
		for(int j=0; j<mwk2; j++)
		{
			int l = ene_retu[i].rtno[j];
			mwk3  = ene_form_adr[l].facnt;
			int pr = ene_form_adr[l].faadr;
			// pr moves on every pass, but k counts only units without flag 128, so the loop ends
			// after facnt live units however many dead slots lie between them.
			for(int k=0; k<mwk3; pr++)
			{
				l = ene_form[pr];
				if((ene_unit[l].uflg & 128)!=0) continue;
				if((ene_unit[l].uflg & MC_FUKU_X)==0)
				{
					ene_com9_sub(l, 1);
					// A horizontal flag of 0 after the computation sets anim_lr to false.
					if(ene_unit[l].uacc3.xlr == 0) 	ene_unit[l].anim_lr = false;
				}
				k++;
			}
		}
		mwk21++;
	}
	ene_com_efect();
}

/// <summary>
/// Stores offsets as a direction flag (xlr) plus a magnitude (xval). Type 0 splits value_data
/// alone: value_data -7 gives xlr 1, xval 7. Type 1 starts from the unit's distance to value_data,
/// combines it with the row offset ene_retu_x[mwk21] and then with usx.
/// </summary>
void ene_com9_sub(int x, int type)
{
	if(type == 0)
	{
		mwk4 = 0;
		mwk5 = value_data;
		if(mwk5<0)
		{
			mwk4 = 1;
			mwk5 = -value_data;
		}
		ene_unit[x].uacc3.xlr = mwk4;
		ene_unit[x].uacc3.xval= mwk5;
	}else{
		mwk4 = 0;
		// mwk5 is the distance and mwk4 is 1 when ux lies below value_data. With ux 30 and
		// value_data 40, mwk5 is 10 and mwk4 is 1.
		mwk5 = ene_unit[x].ux - value_data;
		if(mwk5 < 0)
		{
			mwk4 = 1;
			mwk5 = value_data - ene_unit[x].ux;
		}
		int j = mwk21;
		if(ene_retu_x[j].xlr != mwk4)
		{
			ene_unit[x].uacc3.xlr = ene_retu_x[j].xlr;
			ene_unit[x].uacc3.xval= -ene_retu_x[j].xval + mwk5;
		}else{
			// For non-negative magnitudes d is never positive. Example: mwk5 10 and row xval 4
			// give d -14, so xval becomes 14 and xlr becomes the inverse of mwk4.
			int d = -ene_retu_x[j].xval - mwk5;
			if(d < 0)
			{
				ene_unit[x].uacc3.xval = mwk5 + ene_retu_x[j].xval;
				ene_unit[x].uacc3.xlr = 0;
				if(mwk4 == 0)		ene_unit[x].uacc3.xlr = 1;
			}else{
				ene_unit[x].uacc3.xval = d;
				ene_unit[x].uacc3.xlr = ene_retu_x[j].xlr;
			}
		}
		
		// Signed addition of usx. Equal flags add the magnitudes. Otherwise the smaller magnitude
		// is subtracted from the larger and the larger one's flag is kept: (0,5) plus (1,8) gives
		// (1,3).
		if(ene_unit[x].uacc3.xlr == ene_unit[x].usx.xlr)
		{
			ene_unit[x].uacc3.xval += ene_unit[x].usx.xval;
		}else{
			if(ene_unit[x].uacc3.xval < ene_unit[x].usx.xval)
			{
				ene_unit[x].uacc3.xval = (ene_unit[x].usx.xval - ene_unit[x].uacc3.xval);
				ene_unit[x].uacc3.xlr = ene_unit[x].usx.xlr;
			}else{
				ene_unit[x].uacc3.xval -= ene_unit[x].usx.xval;
			}
		}
	}
	// The vertical offset is usy minus uy as flag plus magnitude. usy 20 and uy 30 give xval 10
	// with xlr 0; xlr is 1 when usy is at least uy.
	ene_unit[x].uacc4.xlr = 0;
	ene_unit[x].uacc4.xval= ene_unit[x].usy - ene_unit[x].uy;
	if(ene_unit[x].uacc4.xval < 0)
	{
		ene_unit[x].uacc4.xval = ene_unit[x].uy - ene_unit[x].usy;
	}else{
		ene_unit[x].uacc4.xlr = 1;
	}
}

void init_my_com_10()
{
	int inp = my_siki.ssiki_adr;
	// 224 covers the bits 128, 64 and 32. Only when all three are clear does the leader get a
	// facing and cmflg bit 0x80. _my_com_set reads that bit to leave the leader out of its facing
	// and utx reset.
	if((my_unit[inp].uflg & 224) == 0)
	{
		my_unit[inp].anim_lr = false;
		my_com.cmflg |= 0x80;
	}
}

void init_ene_com_10()
{
	int inp = ene_siki.ssiki_adr;
	if((ene_unit[inp].uflg & 224)== 0)
	{
		ene_unit[inp].anim_lr = true;
		ene_com.cmflg |= 0x80;
	}
}

/// <summary>
/// mwk1 and mwk11 are the count and mode arguments that my_sts_set reads.
/// </summary>
void init_my_com_11()
{
	_my_com_set();
	
	mwk1 = 1;
	mwk11 = 1;
	my_sts_set(0);
	
	mwk21 = 0;
	mwk1 = my_retu_cnt;
	for(int i=0; i<mwk1; i++)
	{
		mwk2 = my_retu[i].rtcnt;
		int j = mwk21;
		int k = 0;
		// mwk21 stays 0 throughout this loop, so every row gets my_chg_set(i, 1) when there are at
		// least two rows and my_chg_set(i, 0) when there is one.
		if(j == 0 && my_retu_cnt >= 2)
		{
			j = 1;
			k = 1;
		}
		if((k==0) && j-1 <= 0) j = 0;
		my_chg_set(i, j);
	}
	
	my_com_efect();
	
}

void init_ene_com_11()
{
	_ene_com_set();
	
	mwk1 = 1;
	mwk11 = 1;
	ene_sts_set(0);
	
	mwk21 = 0;
	mwk1 = ene_retu_cnt;
	for(int i=0; i<mwk1; i++)
	{
		mwk2 = ene_retu[i].rtcnt;
		int j = mwk21;
		int k = 0;
		if(j == 0 && ene_retu_cnt >= 2)
		{
			j = 1;
			k = 1;
		}
		if((k==0) && j-1 <= 0) j = 0;
		ene_chg_set(i, j);
	}
	
	ene_com_efect();
}

void init_my_com_12()
{
	_my_com_set();
	_init_my_com_12_start();
}

void _init_my_com_12_start()
{
	// The status update happens only with two or more rows. The effect is started either way.
	mwk1 = my_retu_cnt - 1;
	if(mwk1 > 0)
	{
		mwk11 = 2;
		my_sts_set(1);
	}
	my_com_efect();
}

void init_ene_com_12()
{
	_ene_com_set();
	_init_ene_com_12_start();
}

void _init_ene_com_12_start()
{
	mwk1 = ene_retu_cnt - 1;
	if(mwk1 > 0)
	{
		mwk11 = 2;
		ene_sts_set(1);
	}
	ene_com_efect();
}

void init_my_com_13()
{
	_my_com_set();
	my_sts_abc_set();
	
	mwk1 = my_retu_cnt - 1;
	if(mwk1 > 0)
	{
		mwk11 = 1;
		my_sts_set(0);
	}
	my_com_efect();
	
}

void init_ene_com_13()
{
	_ene_com_set();
	ene_sts_abc_set();
	
	mwk1 = ene_retu_cnt - 1;
	if(mwk1 > 0)
	{
		mwk11 = 1;
		ene_sts_set(0);
	}
	ene_com_efect();
}

void init_my_com_14()
{
	_my_com_set();
	my_sts_abc_set();
	
	mwk1 = my_retu_cnt - 1;
	if(mwk1 > 0)
	{
		mwk11 = 1;
		my_sts_set(1);
	}
	
	my_com_efect();
}

void init_ene_com_14()
{
	_ene_com_set();
	ene_sts_abc_set();
	
	mwk1 = ene_retu_cnt - 1;
	if(mwk1 > 0)
	{
		mwk11 = 1;
		ene_sts_set(1);
	}
	
	ene_com_efect();
}

/// <summary>
/// Only the first row is processed. Its formation count is split at rtcnt/2. With rtcnt 5: when
/// cmno is 15, formations 3 and 4 are marked; otherwise formations 0, 1 and 2 are marked.
/// </summary>
void init_my_com_15()
{
	_my_com_set();
	my_sts_abc_set();
	
	mwk1 = 1;
	for(int j=0; j<mwk1; j++)
	{
		int l = 0;
		mwk2 = my_retu[j].rtcnt/ 2;
		if(my_com.cmno != 15)
		{
			mwk2 = my_retu[j].rtcnt - mwk2;
		}else{
			mwk3 = my_retu[j].rtcnt - mwk2;
			l += mwk3;
			// If rtcnt is below 2 the half is 0, and cmno 15 marks nothing.
			if(mwk2 <= 0) continue;
		}
		
		for(; mwk2>0; l++, mwk2--)
		{
			int k = my_retu[j].rtno[l];
			mwk3 = my_form_adr[k].facnt;
			int pr = my_form_adr[k].faadr;
			for(int i=0; i<mwk3; pr++)
			{
				k = my_form[pr];
				if((my_unit[k].uflg & 128)!=0) continue;
				if((my_unit[k].uflg & MC_FUKU_X)==0)
				{
					// Bit 1 of usts is set on each live unit that is not MC_FUKU_X in the chosen
					// formations.
					my_unit[k].usts |= 1;
				}
				i++;
			}
		}
	}
	
	mwk1 = my_retu_cnt - 1;
	if(mwk1 >0)
	{
		mwk11 = 1;
		my_sts_set(1);
	}
	my_com_efect();
}

void init_ene_com_15()
{
	_ene_com_set();
	ene_sts_abc_set();
	
	mwk1 = 1;
	for(int j=0; j<mwk1; j++)
	{
		int l = 0;
		mwk2 = ene_retu[j].rtcnt/ 2;
		if(ene_com.cmno != 15)
		{
			mwk2 = ene_retu[j].rtcnt - mwk2;
		}else{
			mwk3 = ene_retu[j].rtcnt - mwk2;
			l += mwk3;
			if(mwk2 <= 0) continue;
		}
		
		for(; mwk2>0; l++, mwk2--)
		{
			int k = ene_retu[j].rtno[l];
			mwk3 = ene_form_adr[k].facnt;
			int pr = ene_form_adr[k].faadr;
			for(int i=0; i<mwk3; pr++)
			{
				k = ene_form[pr];
				if((ene_unit[k].uflg & 128)!=0) continue;
				if((ene_unit[k].uflg & MC_FUKU_X)==0)
				{
					ene_unit[k].usts |= 1;
				}
				i++;
			}
		}
	}
	
	mwk1 = ene_retu_cnt - 1;
	if(mwk1 >0)
	{
		mwk11 = 1;
		ene_sts_set(1);
	}
	ene_com_efect();
}

void init_my_com_16()
{
	// This runs the command-15 setup. Which half is marked depends on the cmno that _my_com_set
	// copied from com_adr.no.
	init_my_com_15();
}

void init_ene_com_16()
{
	init_ene_com_15();
}

void init_my_com_17()
{
	init_my_com_24();
}

void init_ene_com_17()
{
	init_ene_com_24();
}

void init_my_com_18()
{
	_my_com_set();
	my_sts_abc_set();
	my_com_efect();
}

void init_ene_com_18()
{
	_ene_com_set();
	ene_sts_abc_set();
	ene_com_efect();
}

void init_my_com_19()
{
	_my_com_set();
	mwk1 = my_retu_cnt;
	mwk11 = 2;
	my_sts_set(0);
	my_com_efect();
}

void init_ene_com_19()
{
	_ene_com_set();
	mwk1 = ene_retu_cnt;
	mwk11 = 2;
	ene_sts_set(0);
	ene_com_efect();
}

void init_my_com_20()
{
	_my_com_set();
	my_sts_abc_set();
	_init_my_com_12_start();
}

void init_ene_com_20()
{
	_ene_com_set();
	ene_sts_abc_set();
	_init_ene_com_12_start();
}

void init_my_com_21()
{
	bt_flg0[28] = 1;
	init_my_com_2();
}

void init_ene_com_21()
{
	init_ene_com_2();
}

void init_my_com_22()
{
	// The bomb flag is set before the command-12 setup runs; init_my_com_24 clears it.
	my_timer_is_bomb = true;
	init_my_com_12();
}

void init_ene_com_22()
{
	ene_timer_is_bomb = true;
	init_ene_com_12();
}

/// <summary>
/// No _my_com_set is called here, so unit state is left as is. cmno is swapped to com_adr.no only
/// so that my_com_efect chooses that command's effect, and it is restored afterwards.
/// </summary>
void init_my_com_24()
{
	int ip = my_com.cmno;
	my_timer_is_bomb = false;
	my_com.cmno = com_adr.no;
	my_com_efect();
	my_com.cmno = ip;
}

void init_ene_com_24()
{
	int ip = ene_com.cmno;
	ene_timer_is_bomb = false;
	ene_com.cmno = com_adr.no;
	ene_com_efect();
	ene_com.cmno = ip;
}

void init_my_com_25()
{
	_my_com_set();
	my_sts_abc_set();
	mwk1 = my_retu_cnt;
	mwk11 = 1;
	my_sts_set(0);
	my_com_efect();
}

void init_ene_com_25()
{
	_ene_com_set();
	ene_sts_abc_set();
	
	mwk1 = ene_retu_cnt;
	mwk11 = 1;
	ene_sts_set(0);
	ene_com_efect();
}

void init_my_com_26()
{
	init_my_com_25();
}

void init_ene_com_26()
{
	init_ene_com_25();
}

void init_my_com_27()
{
	int ip = my_com.cmno;
	my_com.cmno = com_adr.no;
	// mwk4 is the argument that my_detail_chk reads in mode 5.
	mwk4 = my_sts_a_get();
	my_detail_chk(my_retu_cnt, 0, 5);
	my_com_efect();
	my_com.cmno = ip;
}

void init_ene_com_27()
{
	int ip = ene_com.cmno;
	ene_com.cmno = com_adr.no;
	mwk4 = ene_sts_a_get();
	ene_detail_chk(ene_retu_cnt, 0, 5);
	ene_com_efect();
	ene_com.cmno = ip;
}

void init_my_com_28()
{
	init_my_com_27();
}

void init_ene_com_28()
{
	init_ene_com_27();
}

void init_my_com_29()
{
	_my_com_set();
	my_com_chg_set(1);
	
	mwk1 = 1;
	mwk11 = 1;
	my_sts_set(0);
	mwk1 = my_retu_cnt - 1;
	if(mwk1 > 0)
	{
		 mwk11 = 2;
		 my_sts_set(1);
	}
	
	my_com_efect();
}

void init_ene_com_29()
{
	_ene_com_set();
	ene_com_chg_set(1);
	
	mwk1 = 1;
	mwk11 = 1;
	ene_sts_set(0);
	mwk1 = ene_retu_cnt - 1;
	if(mwk1 > 0)
	{
		 mwk11 = 2;
		 ene_sts_set(1);
	}
	ene_com_efect();
}

void init_my_com_30()  { init_my_com_9(); }
void init_ene_com_30()  { init_ene_com_9(); }

void init_my_com_31()
{
	_my_com_set();
	my_sts_abc_set();
	init_my_com_3_start();
}

void init_ene_com_31()
{
	_ene_com_set();
	ene_sts_abc_set();
	init_ene_com_3_start();
}

void init_my_com_32() { init_my_com_20(); }

void init_ene_com_32() { init_ene_com_20(); }

void init_my_com_33()
{
	_my_com_set();
	my_sts_abc_set();
	init_my_com_6_start();
}

void init_ene_com_33()
{
	_ene_com_set();
	ene_sts_abc_set();
	init_ene_com_6_start();
}

void init_my_com_34()
{
	init_my_com_38_start(12);
}
//--------------------------------------------------------

void init_my_com_35()
{
	// tmp is the command later passed to com_init_tbl by init_my_com_35_start, and it also becomes
	// mwk11 for ene_sts_set.
	com_adr.tmp = 1;
	_my_com_set();
	
	mwk1 = my_retu_cnt;
	mwk11 = 1;
	my_sts_set(0);
	
	// The && short-circuits: my_com34_ok_chk, which shows the name and plays the effect, runs only
	// while efect_sts bit 0x80 is clear.
	if((efect_sts & 0x80)==0 && my_com34_ok_chk()==0)
	{
		// The opponent's timer lies a*30 frames ahead. An a of 4 sets it 120 frames after
		// m_framecount.
		ene_com_timer = my_sts_a_get()*30 + m_framecount;
		mess_sts |= 0x0020;
		
		// The row count passed to the opponent's status setter is capped at the number of opponent
		// rows.
		mwk1 = Mathf.Min(my_sts_b_get(), ene_retu_cnt);
		mwk11 = com_adr.tmp;
		ene_sts_set(0);
		init_my_com_35_start();
	}
	
}

//--------------------------------------------------------

void init_my_com_36()
{
	com_adr.tmp = 2;
	_my_com_set();
	
	mwk1 = my_retu_cnt;
	mwk11 = 1;
	my_sts_set(0);
	

	// Same as command 35, but without the follow-up command table.
	if((efect_sts & 0x80)==0 && my_com34_ok_chk()==0)
	{
		ene_com_timer = my_sts_a_get()*30 + m_framecount;
		mess_sts |= 0x0020;
		
		mwk1 = Mathf.Min(my_sts_b_get(), ene_retu_cnt);
		mwk11 = com_adr.tmp;
		ene_sts_set(0);
	}
	
}

//--------------------------------------------------------

void init_my_com_37()
{
	_my_com_set();
	
	mwk1 = my_retu_cnt;
	mwk11 = 1;
	my_sts_set(0);
	
	if((efect_sts & 0x80)==0 && my_com34_ok_chk()==0)
	{
		// Bit 0x0001 is set before the ene-side effect calculation, matching what ene_com_efect
		// does.
		efect_sts |= 0x0001;
		efe_ene_cal06();
		mc_efect(21);
		
		ene_com_timer = my_sts_a_get() * 30 + m_framecount;;
		mess_sts |= 0x0020;
	}
}

//--------------------------------------------------------

void init_my_com_38()
{
	init_my_com_38_start(MESS_DROW);
}

//--------------------------------------------------------

void init_my_com_38_start(int cmno)
{
	// The caller chooses the command that the table call runs: MESS_DROW, 12 or 0.
	com_adr.tmp = cmno;
	_my_com_set();
	
	mwk1 = my_retu_cnt;
	mwk11 = 1;
	my_sts_set(0);
	
	if((efect_sts & 0x0080) != 0)	return;
	if(my_com34_ok_chk()!=0)	return;
	
	ene_com_timer = my_sts_a_get()*30 + m_framecount;
	mess_sts |= 0x0020;
	
	init_my_com_35_start();
}

/// <summary>
/// Mirror of ene_com_name_disp: side 1, window type 0, and mess_sts bit 0x0001 cleared instead of
/// set.
/// </summary>
void my_com_name_disp()
{
	disp_lr = 1;
	windwk[0].type = 0;
	disp_tate = 3;
	mess_sts &= ~0x0001;
	mess_no = 22;
	init_make_display(mc_my_ene_mess_disp_tbl);
}

void ene_com_name_disp()
{
	disp_lr = 2;
	windwk[0].type = 1;
	disp_tate = 3;
	mess_sts |= 0x0001;
	
	mess_no = 22;
	init_make_display(mc_my_ene_mess_disp_tbl);
}

/// <summary>
/// Returns 0 to let the command go ahead. ene_hohei_chk leaves a percentage in mwk2 over up to
/// sts_b opponent rows. If my_sts_c_get is below it, the result is 1 and no message is stored.
/// </summary>
int my_com34_ok_chk()
{
	int ret = 0;
	
	my_com_name_disp();
	my_com_efect();
	
	mwk1 = Mathf.Min(my_sts_b_get(), ene_retu_cnt);
	ene_hohei_chk(mwk1, 0);
	if(my_sts_c_get()< mwk2)
	{
		ret = 1;
	}else{
	    ene_com_timer_mess = com34_mess_chk(2, my_com.cmno);
	}
	return ret;
}

/// <summary>
/// Runs command table tmp from address 0, then restores com_adr.no and com_adr.adr so the running
/// command keeps its place. The ene twin passes 0 instead of 1.
/// </summary>
void init_my_com_35_start()
{
	int ip = com_adr.adr;
	int mp = com_adr.no;
	com_adr.no = com_adr.tmp;
	com_adr.adr = 0;
	com_init_tbl(com_adr.no, 1);
	com_adr.no = mp;
	com_adr.adr = ip;
}
//--------------------------------------------------------

void init_ene_com_34()
{
	init_ene_com_38_start(12);
}

void init_ene_com_36()
{
	com_adr.tmp = 2;
	_ene_com_set();
	
	mwk1 = ene_retu_cnt;
	mwk11 = 1;
	ene_sts_set(0);
	

	if((efect_sts & 0x80)==0 && ene_com34_ok_chk()==0)
	{
		my_com_timer = ene_sts_a_get()*30 + m_framecount;
		mess_sts |= 0x0010;
		
		mwk1 = Mathf.Min(ene_sts_b_get(), my_retu_cnt );
		mwk11 = com_adr.tmp;
		my_sts_set(0);
	}
}

void init_ene_com_37()
{
	_ene_com_set();
	
	mwk1 = ene_retu_cnt;
	mwk11 = 1;
	ene_sts_set(0);
	
	if((efect_sts & 0x80)==0 && ene_com34_ok_chk()==0)
	{
		efect_sts &= ~0x0001;
		efe_my_cal06();
		mc_efect(21);
		
		my_com_timer = ene_sts_a_get() * 30 + m_framecount;;
		mess_sts |= 0x0010;
	}
}

void init_ene_com_38_start(int cmno)
{
	com_adr.tmp = cmno;
	_ene_com_set();
	
	mwk1 = ene_retu_cnt;
	mwk11 = 1;
	ene_sts_set(0);
	
	if((efect_sts & 0x0080) != 0)	return;
	if(ene_com34_ok_chk()!=0)	return;
	
	my_com_timer = ene_sts_a_get()*30 + m_framecount;
	mess_sts |= 0x0010;
	
	init_ene_com_35_start();
	
}

//--------------------------------------------------------

int ene_com34_ok_chk()
{
	int ret = 0;
	
	ene_com_name_disp();
	ene_com_efect();
	
	mwk1 = Mathf.Min(ene_sts_b_get(), my_retu_cnt );
	my_hohei_chk(mwk1, 0);
	if(ene_sts_c_get()< mwk2)
	{
		ret = 1;
	}else{
		my_com_timer_mess = com34_mess_chk(2, ene_com.cmno);
	}
	return ret;
}

void init_ene_com_35_start()
{
	int ip = com_adr.adr;
	int no = com_adr.no;
	com_adr.no = com_adr.tmp;
	com_adr.adr = 0;
	com_init_tbl(com_adr.no, 0);
	com_adr.no = no;
	com_adr.adr = ip;
}

//--------------------------------------------------------

void init_my_com_39()
{
	_my_com_set();
	
	mwk1 = my_retu_cnt - 1;
	if(mwk1 > 0)
	{
		mwk11 = 2;
		my_sts_set(1);
		
		// This return sits inside the multi-row branch only, so with one row the rest runs even
		// when bit 0x80 is set.
		if((efect_sts & 0x80)!=0) return;
	}
	
	int ip = com_adr.adr;
	int np = com_adr.no;
	// Command 25's table is run with com_adr saved and restored, as in init_my_com_35_start.
	com_adr.no = 25;
	com_adr.adr = 0;
	com_init_tbl(com_adr.no, 1);
	com_adr.no = np;
	com_adr.adr = ip;
	
	// value_data is read right after ene_retu_xy for the last opponent row.
	ene_retu_xy(ene_retu_cnt-1);
	int timer = value_data / 2;
	int inp = ene_siki.ssiki_adr;
	// Max keeps the divisor at least 1 when uspeed is 0 or negative. value_data 100 and uspeed 5
	// give 50/5 = 10, so the timer lies 80 frames ahead.
	int time2 = timer / Mathf.Max(ene_unit[inp].uspeed, 1);
	
	ene_com_timer = time2 * 8 + m_framecount;
	mess_sts |= 0x0020;
	
	ene_siki.ssiki_sdef = my_sts_b_get();
	ene_siki.ssiki_sspeed = my_sts_c_get();
	ene_com_timer_mess = com34_mess_chk(2, my_com.cmno);
	
	my_com_efect();
}

//--------------------------------------------------------

void init_my_com_40()
{
	init_my_com_38_start(0);
}

//--------------------------------------------------------

void init_my_com_41()
{
	_my_com_set();
	
	// An ssiki_no of 255 or more skips everything after the reset.
	if(my_siki.ssiki_no < 255)
	{
		mwk1 = my_retu_cnt;
		mwk11 = 2;
		my_sts_set(0);
		
		if(my_com34_ok_chk()==0)
		{
			mwk4 = my_sts_a_get();
			
			mwk1 = ene_retu_cnt;
			ene_detail_chk(mwk1, 0, 6);
		}
	}
}

//--------------------------------------------------------

void init_ene_com_41()
{
	_ene_com_set();
	
	if(ene_siki.ssiki_no >= 255) return;
	
	mwk1 = ene_retu_cnt;
	mwk11 = 2;
	ene_sts_set(0);
	
	if(ene_com34_ok_chk()==0)
	{
		mwk4 = ene_sts_a_get();
		
		mwk1 = my_retu_cnt;
		my_detail_chk(mwk1, 0, 6);
	}
}

//--------------------------------------------------------

void init_my_com_42()	{ init_my_com_13(); }
void init_ene_com_42()	{ init_ene_com_13(); }

void init_my_com_43()	{ init_my_com_14(); }
void init_ene_com_43()	{ init_ene_com_14(); }


void init_my_com_44()
{
	_my_com_set();
	if(my_siki.ssiki_no >= 255)	return;
	
	my_sts_abc_set();
	mwk1 = my_retu_cnt;
	mwk11 = 1;
	my_sts_set(0);
	int inp = my_siki.ssiki_adr;
	// The leader's usts is cleared after my_sts_set, so the leader keeps none of those status
	// bits.
	my_unit[inp].usts = 0;
	my_com_efect();
}

void init_ene_com_44()
{
	_ene_com_set();
	if(ene_siki.ssiki_no >= 255)	return;
	
	ene_sts_abc_set();
	mwk1 = ene_retu_cnt;
	mwk11 = 1;
	ene_sts_set(0);
	int inp = ene_siki.ssiki_adr;
	ene_unit[inp].usts = 0;
	ene_com_efect();
}

void init_my_com_45()
{
	_my_com_set();
	mwk1 = my_retu_cnt;
	mwk11 = 1;
	my_sts_set(0);
	my_com_efect();
}

void init_my_com_46()
{
	_my_com_set();
	
	mwk1 = my_retu_cnt - 1;
	if(mwk1 > 0)
	{
		mwk11 = 2;
		my_sts_set(0);
	}
	
	mwk2 = my_sts_a_get();
	mwk1 = my_ucnt;
	int j=0;
	// j walks every slot while i counts only units without flag 128, ending after my_ucnt live
	// units. Each match on uid gets usts bit 4 and faces true.
	for(int i=0; i<mwk1; j++)
	{
		if((my_unit[j].uflg & 128)!=0) continue;
		i++;
		
		if((my_unit[j].uflg & MC_FUKU_X)==0 && my_unit[j].uid == mwk2)
		{
			my_unit[j].usts |= 4;
			my_unit[j].anim_lr = true;
		}
	}
	
	my_com_efect();
}

void init_ene_com_46()
{
	_ene_com_set();
	
	mwk1 = ene_retu_cnt - 1;
	if(mwk1 > 0)
	{
		mwk11 = 2;
		ene_sts_set(0);
	}
	
	mwk2 = ene_sts_a_get();
	mwk1 = ene_ucnt;
	int j=0;
	for(int i=0; i<mwk1; j++)
	{
		if((ene_unit[j].uflg & 128)!=0) continue;
		i++;
		
		if((ene_unit[j].uflg & MC_FUKU_X)==0 && ene_unit[j].uid == mwk2)
		{
			ene_unit[j].usts |= 4;
			ene_unit[j].anim_lr = true;
		}
	}
	
	ene_com_efect();
}

/// <summary>
/// Clears the accumulators mwk4 and mwk41, which my_detail_chk mode 2 fills, then leaves their
/// percentage in mwk2 for the caller.
/// </summary>
void my_hohei_chk(int rtcnt, int y)
{
	mwk4 = 0;
	mwk41 = 0;
	my_detail_chk(rtcnt, y, 2);
	mwk2 = percent_get(mwk4, mwk41);
}

void ene_hohei_chk(int rtcnt, int y)
{
	mwk4 = 0;
	mwk41 = 0;
	ene_detail_chk(rtcnt, y, 2);
	mwk2 = percent_get(mwk4, mwk41);
}


void _my_com_set()
{
	// index2 stays MESS_NON unless init_my_com_10 marked the leader with cmflg 0x80. The leader's
	// index then keeps its facing and utx.
	index2 = MESS_NON;
	if((my_com.cmflg & 0x80) != 0)
	{
		index2 = my_siki.ssiki_adr;
	}
	
	my_siki.ssiki_sstr = 0;
	my_siki.ssiki_sdef = 0;
	my_siki.ssiki_sspeed = 0;
	my_siki.ssiki_swiz = 0;
	
	mwk1 = my_ucnt;
	// The loop ends only after my_ucnt units without flag 128 are found. MC_FUKU_X units are
	// counted but not reset.
	for(int i = 0; mwk1>0; i++)
	{
		if((my_unit[i].uflg & 128)!=0) continue;
		mwk1--;
		
		if((my_unit[i].uflg & MC_FUKU_X)!=0) continue;
		
		my_unit[i].usts = 0;
		
		if(i == index2) continue;
		
		my_unit[i].anim_lr = true;
		my_unit[i].utx = my_ok_line;
	}
	
	// cmno takes the command currently being set up. Other code reads it here, for example the
	// command-15 split and get_eff_no.
	my_com.cmno = com_adr.no;
	my_com.cmflg &= ~0x0001;
	my_com.cmacc1 = 0;
	my_com.cmacc2 = 0;
	
}

void _ene_com_set()
{
	index2 = MESS_NON;
	if((ene_com.cmflg & 0x80) != 0)
	{
		index2 = ene_siki.ssiki_adr;
	}
	
	ene_siki.ssiki_sstr = 0;
	ene_siki.ssiki_sdef = 0;
	ene_siki.ssiki_sspeed = 0;
	ene_siki.ssiki_swiz = 0;
	
	mwk1 = ene_ucnt;
	for(int i = 0; mwk1>0; i++)
	{
		if((ene_unit[i].uflg & 128)!=0) continue;
		mwk1--;
		
		if((ene_unit[i].uflg & MC_FUKU_X)!=0) continue;
		
		ene_unit[i].usts = 0;
		
		if(i == index2) continue;
		
		ene_unit[i].anim_lr = false;
		ene_unit[i].utx = ene_ok_line;
	}
	
	ene_com.cmno = com_adr.no;
	ene_com.cmflg &= ~0x0001;
	ene_com.cmacc1 = 0;
	ene_com.cmacc2 = 0;
	
}

void my_com_efect()
{
	// Nothing happens while bit 0x80 is set. Bit 0x0001 is cleared here and set by ene_com_efect
	// before mc_battle_efect, so it differs by side.
	if((efect_sts & 0x80)!= 0) return;
	efect_sts &= ~0x0001;
	int no = get_eff_no(my_com.cmno);
	mc_battle_efect(no);
}

void ene_com_efect()
{
	if((efect_sts & 0x80)!= 0) return;
	efect_sts |= 0x0001;
	int no = get_eff_no(ene_com.cmno);
	mc_battle_efect(no);
}

/// <summary>
/// For each live unit in every row and formation, wiz calc runs only if none of the bits in 113
/// (64, 32, 16, 1) are set. k steps over dead slots without using up mwk3.
/// </summary>
void my_com_0()
{
	mwk1 = my_retu_cnt;
	for(int i=0; i<mwk1; i++)
	{
		mwk2 = my_retu[i].rtcnt;
		for(int j=0; j<mwk2; j++)
		{
			int pr = my_retu[i].rtno[j];
			mwk3 = my_form_adr[pr].facnt;
			pr = my_form_adr[pr].faadr;
			for(int k=0; mwk3>0; k++)
			{
				int rtno = my_form[pr + k];
				if((my_unit[rtno].uflg & 128)!=0) continue;
				mwk3--;
				if((my_unit[rtno].uflg & 113)==0)
				{
					my_com_wiz_calc(rtno);
				}
			}
		}
	}
}

void ene_com_0()
{
	mwk1 = ene_retu_cnt;
	for(int i=0; i<mwk1; i++)
	{
		mwk2 = ene_retu[i].rtcnt;
		for(int j=0; j<mwk2; j++)
		{
			int pr = ene_retu[i].rtno[j];
			mwk3 = ene_form_adr[pr].facnt;
			pr = ene_form_adr[pr].faadr;
			for(int k=0; mwk3>0; k++)
			{
				int rtno = ene_form[pr + k];
				if((ene_unit[rtno].uflg & 128)!=0) continue;
				mwk3--;
				if((ene_unit[rtno].uflg & 113)==0)
				{
					ene_com_wiz_calc(rtno);
				}
			}
		}
	}
}

void my_com_0_go()
{
	// The first entry of ssiki_com starts at table address 0.
	com_adr.no = my_siki.ssiki_com[0];
	com_adr.adr = 0;
	my_com_init(com_adr.no);
}

void ene_com_0_go()
{
	com_adr.no = ene_siki.ssiki_com[0];
	com_adr.adr = 0;
	ene_com_init(com_adr.no);
}


/// <summary>
/// Like my_com_0, but my_keep_calc runs once the first row is done. Later rows are shifted by
/// my_keep_x2, which starts at 0 here.
/// </summary>
void my_com_1()
{
	my_keep_x2 = 0;
	
	mwk1 = my_retu_cnt;
	mwk21 = 0;
	mwk4 = 0;
	
	for(int i=0; i<mwk1; i++)
	{
		mwk2 = my_retu[i].rtcnt;
		for(int j=0; j<mwk2; j++)
		{
			int pr = my_retu[i].rtno[j];
			mwk3 = my_form_adr[pr].facnt;
			pr = my_form_adr[pr].faadr;
			for(int l=0; mwk3>0; l++)
			{
				int rtno = my_form[pr + l];
				if((my_unit[rtno].uflg & 128)!=0) continue;
				mwk3--;
				if((my_unit[rtno].uflg & 113)==0)
				{
					my_com_wiz_calc(rtno);
					// Rows are not shifted when index2 is 0, or for the first row.
					if(index2==0)	continue;
					if(i==0) continue;
					//ここから後列の動きに対する修正
					my_unit[rtno].ux += my_keep_x2;
					// A unit pushed past my_dead_line is placed on my_safe_line. The ene twin
					// tests with < because its direction is mirrored.
					if(my_unit[rtno].ux > my_dead_line)
					{
						my_unit[rtno].ux = my_safe_line;
					}
					my_unit_ok_chk(rtno);
					//ここまで
				}
			}
		}
		if(i == 0)
		{
			my_keep_calc();
		}
	}
}

void ene_com_1()
{
	ene_keep_x2 = 0;
	
	mwk1 = ene_retu_cnt;
	mwk21 = 0;
	mwk4 = 0;
	
	for(int i=0; i<mwk1; i++)
	{
		mwk2 = ene_retu[i].rtcnt;
		for(int j=0; j<mwk2; j++)
		{
			int pr = ene_retu[i].rtno[j];
			mwk3 = ene_form_adr[pr].facnt;
			pr = ene_form_adr[pr].faadr;
			for(int l=0; mwk3>0; l++)
			{
				int rtno = ene_form[pr + l];
				if((ene_unit[rtno].uflg & 128)!=0) continue;
				mwk3--;
				if((ene_unit[rtno].uflg & 113)==0)
				{
					ene_com_wiz_calc(rtno);
					if(index2==0)	continue;
					if(i==0) continue;
					//ここから後列の動きに対する修正
					ene_unit[rtno].ux += ene_keep_x2;
					if(ene_unit[rtno].ux < ene_dead_line)
					{
						ene_unit[rtno].ux = ene_safe_line;
					}
					ene_unit_ok_chk(rtno);
					//ここまで
				}
			}
		}
		if(i == 0)
		{
			ene_keep_calc();
		}
	}
}

void my_com_2()
{
	// Command 2 runs the same per-frame step as command 1.
	my_com_1();
}

void ene_com_2()
{
	ene_com_1();
}

}
}
