/*
 * Script opcode handlers step tadr through the battle-think data, and end-of-battle code counts
 * units, resumes saved think addresses, shows end messages and awards gifts. gift_chk chooses a
 * category, gift_data_make draws a random id whose combat flag is still unset and sets it, and
 * each award is queued in m_gift_mess as a (message, id) pair. gift_mess_disp_all later shows and
 * removes one pair per call.
 */
using UnityEngine;

namespace MassCombat {
public partial class MCMain
{
	void bcode5a()	//コード	生み出し
	{
		tadr+=2;
		sound_sp(aiwk_aa);
	}
	
	void bcode5b()		//コード	生み出し(停止)	
	{
		tadr += 1;
		sound_sp_stop();
	}
	void bcode5c()	//コード	部隊配置変更	
	{
		tadr++;
		unit_to_butai();
	}
	
	/// <summary>
	/// Counts units without bit 0x80 into per-group totals indexed by uwbno, so uwbno must stay
	/// within 0..4.
	/// </summary>
	void unit_to_butai()
	{
		my_butai[0] = 0;
		my_butai[1] = 0;
		my_butai[2] = 0;
		my_butai[3] = 0;
		my_butai[4] = 0;
		for (int i=0;i<my_ucnt1;i++)
		{
			if ((my_unit[i].uflg & 0x80) == 0)
			{
				int ubuf = my_unit[i].uwbno;
				my_butai[ubuf] ++;
			}
		}
		
		// Group 0 is floored at 1 even when no unit belongs to it; the enemy side below does the
		// same.
		if (my_butai[0] == 0)
		{
			my_butai[0] = 1;
		}
		
		ene_butai[0] = 0;
		ene_butai[1] = 0;
		ene_butai[2] = 0;
		ene_butai[3] = 0;
		ene_butai[4] = 0;
		for (int i=0;i<ene_ucnt1;i++)
		{
			if ((ene_unit[i].uflg & 0x80) == 0)
			{
				int ubuf = ene_unit[i].uwbno;
				ene_butai[ubuf] ++;
			}
		}
		if (ene_butai[0] == 0)
		{
			ene_butai[0] = 1;
		}
	}
	
	void bcode5d()	//コード	AI命令
	{
		// The instruction is 4 bytes long and its 16-bit operand sits 2 bytes past tadr; the value
		// goes to the timer slot chosen by aiwk_aa.
		aiwk_bb = get2byte(mc_battle_think,tadr+2);
		tadr+=4;
		bt_timer0[aiwk_aa] = aiwk_bb;
	}
	
	void bcode5e()	//コード	敵部隊輸送
	{
		tadr++;
		sound_efect1(0x48);
		ene_unit[0].ueno = 0x20;
		ene_unit[0].uosize = 2;
	}
	
	
	void bcode5f()	
	{
		tadr ++;
		
		efect_sts &= ~0x01;
		mc_efect(14);
		idmap_set(6);
		// Pushes the address of the next instruction so that exit_chk can resume there later.
		ene_think_sync_tadr[ene_think_sync_cnt] = tadr;
		ene_think_sync_cnt++;
	}
	
	/// <summary>
	/// Restores the saved address stack, pops the newest entry, or starts from the scenario's
	/// address at sadr+MESS_AWAY3 when the stack is empty. It runs the think code with debug_flg
	/// bit 2 set, then saves the stack for the next call.
	/// </summary>
	void exit_chk()
	{
		debug_flg |= 2;
		for (int i=0;i<16;i++)
		{
			ene_think_sync_tadr[i] = temp2_ene_think_sync_tadr[i];
		}
		ene_think_sync_cnt = temp2_ene_think_sync_cnt;
		
		if (ene_think_sync_cnt > 0)
		{
			tadr = ene_think_sync_tadr[ene_think_sync_cnt-1];
			ene_think_sync_tadr[ene_think_sync_cnt-1] = 0;
			ene_think_sync_cnt --;
		}
		else
		{
			GameCore.m_partyWork._flag_tbl[0x72] = 0;
			exit_flg = 0;
			end_mess1 = MESS_NON;
			end_mess2 =  MESS_NON;
			end_mess3 = MESS_NON;
			mess_no2 = mess_no;
			tadr = get2byte(mc_sinario_data,sadr+MESS_AWAY3);
			tadr -= BATTLE_THINK;
		}
		battle_ene_think_call();
		debug_flg &= ~0x02;

		for (int i=0;i<16;i++)
		{
			temp2_ene_think_sync_tadr[i] = ene_think_sync_tadr[i];
		}
		temp2_ene_think_sync_cnt = ene_think_sync_cnt;
	}
	
	/// <summary>
	/// Keeps the low 3 bits and moves bit 0x80 down to 0x08; for example, 0x85 becomes 0x05 | 0x08
	/// = 0x0D.
	/// </summary>
	void result_chg()
	{
		int fm114 = GameCore.m_partyWork._flag_tbl[114];
		int fm114_0 = fm114 & 0x07;
		if ((fm114 & 0x80) != 0)
		{
			fm114_0 |= 0x08;
		}
		
		GameCore.m_partyWork._flag_tbl[114] = fm114_0;
	}
	
	/// <summary>
	/// Shows at most one pending end message per call and clears it, in the order 1, 2, 3.
	/// </summary>
	void eemess()
	{
		if (end_mess1 != MESS_NON)
		{
			mess_no = end_mess1;
			init_make_display(mc_combat_mess_disp_tbl);
			end_mess1 = MESS_NON;
		}
		else
		if (end_mess2 != MESS_NON)
		{
			mess_no = end_mess2;
			init_make_display(mc_combat_mess_disp_tbl);
			end_mess2 =  MESS_NON;
		}
		else
		if (end_mess3 != MESS_NON)
		{
			EffectPause(false);
			mess_no = end_mess3;
			init_make_display(mc_combat_mess_disp_tbl2);
			end_mess3 = MESS_NON;
		}
	}

	void gift_chk()
	{
		int		fm114;
		int[]	on_tbl = {0,1,2};
		
		fm114 = GameCore.m_partyWork._flag_tbl[0x72];
		if ((fm114 & 0x80) != 0 && IsHero(my_siki.ssiki_no1))
		{
			mwk4 = 2;
			// One bubble pass over three counts moves the largest to index 2, together with its id
			// in on_tbl. For {5,9,3} the result is on_tbl {0,2,1}, so category 1 wins; on a tie
			// the later index wins.
			for (int i=0;i<mwk4;i++)
			{
				if (str_cnt[i] > str_cnt[i+1])
				{
					int swk = str_cnt[i+1];
					str_cnt[i+1] = str_cnt[i];
					str_cnt[i] = swk;
					swk = on_tbl[i+1];
					on_tbl[i+1] = on_tbl[i];
					on_tbl[i] = swk;
				}
			}
			mwk4 = on_tbl[2];
			mwk3 = mwk4;
			byte[] s_gift_temp;
			switch (mwk4)
			{
			case 0:
				mess_no = MESS_GET_STR;
				s_gift_temp = s_gift_str_tbl;
				break;
			case 1:
				mess_no = MESS_GET_STR + 2;
				s_gift_temp = s_gift_def_tbl;
				break;
			default://case 2:
				mess_no = MESS_GET_SPD;
				s_gift_temp = s_gift_spd_tbl;
				break;
			}
			
			// The first mwk51 table entries are tried first, and only when none of them is still
			// unset does the draw fall back to entries mwk51..15 with the next message number.
			mwk51 = s_gift_num_tbl[mwk4];
			if (mwk51 > 0)
			{
				gift_data_make(s_gift_temp,0,mwk51);
				if (mwk5 == 0)
				{
					mess_no ++;
					gift_data_make(s_gift_temp,mwk51,16);
				}
			}
			// The speed gift is always checked, and the strength or defence gift only when the
			// speed check awarded nothing.
			switch (mwk4)
			{
			case 0:
				gift_spd_up_chk();
				if (mwk5 <= 0)
				{
					gift_str_up_chk();
				}
				break;
			case 1:
				gift_spd_up_chk();
				if (mwk5 <= 0)
				{
					gift_def_up_chk();
				}
				break;
			default://case 2:
				gift_spd_up_chk();
				break;
			}
		}
		
		mess_no2 = mess_no;
		
	}
	
	/// <summary>
	/// Returns 1 when a pair was shown and 0 once the queue is empty.
	/// </summary>
	public int gift_mess_disp_all()
	{
		int ret = 0;
		if (m_gift_mess.Count != 0)
		{
			mess_no = m_gift_mess[0];
			twk1 = m_gift_mess[1];
			gift_mess_disp2();
			m_gift_mess.RemoveAt(0);
			m_gift_mess.RemoveAt(0);
			
			ret = 1;
		}
		return ret;
	}
	
	/// <summary>
	/// Ids at or above MC_FUKU_X map to the form flags, offset by MC_FUKU_X.
	/// </summary>
	bool get_combat_flag(int id)
	{
		if (id >= MC_FUKU_X)
		{
			return GameCore.m_partyWork._combat_formflag[id-MC_FUKU_X];
		}
		else
		{
			return GameCore.m_partyWork._combat_opeflag[id];
		}
	}
	void set_combat_flag(int id)
	{
		if (id >= MC_FUKU_X)
		{
			GameCore.m_partyWork._combat_formflag[id-MC_FUKU_X] = true;
		}
		else
		{
			GameCore.m_partyWork._combat_opeflag[id] = true;
		}
	}
	
	/// <summary>
	/// Collects the ids in tbl[start..end) whose flag is unset, leaving their count in mwk5. It
	/// then picks one through rnd_calc and rwk, sets that flag so the id cannot be drawn again, and
	/// queues the message.
	/// </summary>
	void gift_data_make(byte[] tbl, int start,int end)
	{
		int j = 0;
		mwk5 = 0;
		for (int i=start;i<end;i++)
		{
			mwk6 = tbl[i];
			bool flag = get_combat_flag(mwk6);
			if (!flag)
			{
				work4000[j] = (byte)mwk6;
				j++;
				mwk5 ++;
			}
		}
		
		if (mwk5 > 0)
		{
			rnd_calc(mwk5-1);
			twk1 = work4000[rwk];
			set_combat_flag(twk1);
			gift_mess_disp();
		}
	}
	void gift_mess_disp()
	{
		m_gift_mess.Add(mess_no);
		m_gift_mess.Add(twk1);
	}
	void gift_mess_disp2()
	{
		disp_lr = 0;
		set_wind_type(4);
		disp_tate = 3;
		mess_sts &= ~0x01;
		sound_efect1(6);
		init_make_display(mc_my_ene_mess_disp_tbl);
		mess_no2 = mess_no;
	}
	void gift_spd_up_chk()
	{
		mwk5 = 0;
		// Bit 0x80 marks a pending speed gift, and the low bits index s_gift_spd_tbl.
		if ((spd_flg & 0x80) != 0)
		{
			spd_flg &= ~0x80;
			twk1 = s_gift_spd_tbl[spd_flg];
			bool flag = get_combat_flag(twk1);
			if (!flag)
			{
				set_combat_flag(twk1);
				mess_no = MESS_GET_SPD2;
				gift_mess_disp();
				mwk5 ++;
			}
		}
	}
	void gift_def_up_chk()
	{
		int si = mc_sinario_data[sadr + 8];
		percent_calc(my_ucnt1,si);
		mwk5 = 0;
		// percent_calc leaves its result in rwk, which serves as the threshold here.
		if (my_ucnt >= rwk)
		{
			mess_no = MESS_GET_STR + 3;
			gift_data_make(s_gift_def_tbl,s_gift_num_tbl[1],16);
		}
	}
	void gift_str_up_chk()
	{
		int si = mc_sinario_data[sadr + 7];
		percent_calc(ene_ucnt1,si);
		mwk5 = 0;
		if (ene_ucnt <= rwk)
		{
			mess_no = MESS_GET_STR + 1;
			gift_data_make(s_gift_str_tbl,s_gift_num_tbl[0],16);
		}
	}
	
	void name_cnt_set()
	{
		if (IsHero(my_siki.ssiki_no1))
		{
			percent_calc(ene_ucnt1,5);
			if (ene_ucnt <= rwk)
			{
				percent_calc(my_ucnt1,E_DEF);
				if (my_ucnt-my_usts.uesc_cnt >= rwk)
				{
					int temp = GameCore.m_partyWork._combat_ope2[1];
					GameCore.m_partyWork._combat_ope2[1] = Mathf.Min(temp+1, 255);
				}
			}
			int hi = 0;
			int lo = 1;
			mwk1 = 6;
			// Finds the first index of the largest value among name_cnt[0..6] and credits
			// _combat_ope2 at that index + 1, capped at 255.
			for (int i=0;i<mwk1;i++)
			{
				if (name_cnt[hi] < name_cnt[lo])
				{
					hi = lo;
				}
				lo ++;
			}
			int temp2 = GameCore.m_partyWork._combat_ope2[hi+1];
			GameCore.m_partyWork._combat_ope2[hi+1] = Mathf.Min((temp2+1),255);
		}
	}
}
}
