/*
 * Combat values for two sides, the player (my_) and the enemy (ene_), are derived here, and
 * numeric command codes are routed to their per-side routines. Each side is walked as rows (retu),
 * then formation groups (form_adr), then unit indices (form), where slots flagged 128 are skipped
 * and units with either bit of 96 set are counted but not acted on. Stat modifiers from the siki
 * records are applied as a sign-magnitude byte added to a base value and clamped to 0..255.
 * Methods pass values through shared scratch fields (mwk*, twk4/twk5, rwk, ans1/ans2, value_data),
 * so a caller must read results before the next call overwrites them. Random draws come from a
 * static table whose index wraps at 256.
 */
using UnityEngine;

namespace MassCombat
{
	public partial class MCMain
	{
		/// <summary>
		/// Averages the adjusted wiz of the player's active units and stores the final checked
		/// figure in my_value. It walks every row, but mwk5/mwk6 are copied only after row 0, so
		/// only row 0's units decide the average. Example: row 0 holds three active units whose
		/// adjusted wiz is 10, 20 and 30; mwk6=60 and mwk5=3, so my_wiz_chk(20) is stored. With no
		/// rows, my_value stays 0.
		/// </summary>
		private void my_value_chk()
		{
			int no;
			int adr = 0;
			this.mwk5 = 0;
			this.mwk51 = 0;
			this.mwk6 = 0;
			this.mwk7 = 0;
			this.mwk21 = 0;
			// Any value left in the mwk fields by earlier code is overwritten here.
			this.mwk1 = this.my_retu_cnt;
			this.my_value = 0;
			if (this.mwk1 > 0)
			{
				for (int i = 0; i < this.mwk1; i++)
				{
					this.mwk2 = this.my_retu[i].rtcnt;
					for (int j = 0; j < this.mwk2; j++)
					{
						no = this.my_retu[i].rtno[j];
						this.mwk3 = this.my_form_adr[no].facnt;
						adr = this.my_form_adr[no].faadr;
						int cnt = 0;
						// cnt advances only on slots without flag 128, so facnt counts occupied
						// slots and adr may pass over flagged slots to reach them.
						while (cnt < this.mwk3)
						{
							no = this.my_form[adr];
							if ((this.my_unit[no].uflg & 128) == 0)
							{
								// Units with bit 32 or 64 set still count toward facnt but add
								// nothing to the sum.
								if ((this.my_unit[no].uflg & 96) == 0)
								{
									this.mwk51++;
									int wiz = this.my_wiz_chg(this.my_unit[no].uwiz);
									this.mwk7 += wiz;
								}
								cnt++;
							}
							adr++;
						}
					}
					// mwk21 is 0 only on the first row, so this snapshot fixes mwk5/mwk6 to row
					// 0's totals; later rows keep accumulating only into mwk51/mwk7.
					if (this.mwk21 == 0)
					{
						this.mwk5 = this.mwk51;
						this.mwk6 = this.mwk7;
					}
					this.mwk21++;
				}
				// Mathf.Max keeps an empty first row from dividing by zero; the average then goes
				// through my_wiz_chg a second time inside my_wiz_chk.
				this.my_value = this.my_wiz_chk(this.mwk6 / Mathf.Max(this.mwk5, 1));
			}
		}

		/// <summary>
		/// Enemy mirror of my_value_chk, using ene_retu, ene_form and ene_siki and writing
		/// ene_value. It uses the same mwk scratch fields, so running it overwrites whatever
		/// my_value_chk left there.
		/// </summary>
		private void ene_value_chk()
		{
			int no;
			int adr = 0;
			this.mwk5 = 0;
			this.mwk51 = 0;
			this.mwk6 = 0;
			this.mwk7 = 0;
			this.mwk21 = 0;
			this.mwk1 = this.ene_retu_cnt;
			this.ene_value = 0;
			if (this.mwk1 > 0)
			{
				for (int i = 0; i < this.mwk1; i++)
				{
					this.mwk2 = this.ene_retu[i].rtcnt;
					for (int j = 0; j < this.mwk2; j++)
					{
						no = this.ene_retu[i].rtno[j];
						this.mwk3 = this.ene_form_adr[no].facnt;
						adr = this.ene_form_adr[no].faadr;
						int cnt = 0;
						while (cnt < this.mwk3)
						{
							no = this.ene_form[adr];
							if ((this.ene_unit[no].uflg & 128) == 0)
							{
								if ((this.ene_unit[no].uflg & 96) == 0)
								{
									this.mwk51++;
									int wiz = this.ene_wiz_chg(this.ene_unit[no].uwiz);
									this.mwk7 += wiz;
								}
								cnt++;
							}
							adr++;
						}
					}
					if (this.mwk21 == 0)
					{
						this.mwk5 = this.mwk51;
						this.mwk6 = this.mwk7;
					}
					this.mwk21++;
				}
				this.ene_value = this.ene_wiz_chk(this.mwk6 / Mathf.Max(this.mwk5, 1));
			}
		}

		/// <summary>
		/// Each of the *_chg helpers puts the base value in twk4 and the side's signed modifier
		/// byte in twk5, then lets twk45_add combine them, so the result always lies in 0..255.
		/// </summary>
		private int my_str_chg(int befor_val)
		{
			this.twk4 = befor_val;
			this.twk5 = this.my_siki.ssiki_sstr;
			return this.twk45_add();
		}

		private int my_def_chg(int befor_val)
		{
			this.twk4 = befor_val;
			this.twk5 = this.my_siki.ssiki_sdef;
			return this.twk45_add();
		}

		private int my_speed_chg(int befor_val)
		{
			this.twk4 = befor_val;
			this.twk5 = this.my_siki.ssiki_sspeed;
			return this.twk45_add();
		}

		private int my_wiz_chg(int befor_val)
		{
			this.twk4 = befor_val;
			this.twk5 = this.my_siki.ssiki_swiz;
			return this.twk45_add();
		}

		/// <summary>
		/// Same as the player helpers, but the modifiers come from ene_siki.
		/// </summary>
		private int ene_str_chg(int befor_val)
		{
			this.twk4 = befor_val;
			this.twk5 = this.ene_siki.ssiki_sstr;
			return this.twk45_add();
		}

		private int ene_def_chg(int befor_val)
		{
			this.twk4 = befor_val;
			this.twk5 = this.ene_siki.ssiki_sdef;
			return this.twk45_add();
		}

		private int ene_speed_chg(int befor_val)
		{
			this.twk4 = befor_val;
			this.twk5 = this.ene_siki.ssiki_sspeed;
			return this.twk45_add();
		}

		private int ene_wiz_chg(int befor_val)
		{
			this.twk4 = befor_val;
			this.twk5 = this.ene_siki.ssiki_swiz;
			return this.twk45_add();
		}

		/// <summary>
		/// twk5 is read as sign-magnitude: bit 7 is the sign and the low 7 bits are the amount.
		/// Examples: twk4=100 with twk5=0x85 gives 100-5=95; twk4=250 with twk5=10 gives 260, which
		/// clamps to 255. twk5 is overwritten with its signed form.
		/// </summary>
		private int twk45_add()
		{
			if ((this.twk5 & 128) != 0)
			{
				this.twk5 = -(this.twk5 & 127);
			}
			int result = this.twk4 + this.twk5;
			if (result < 0)
			{
				result = 0;
			}
			else if (result >= 256)
			{
				result = 255;
			}
			return result;
		}

		/// <summary>
		/// Lowers a player unit's uwiz by loop_cnt, stopping at 0, and writes the new value back to
		/// the unit as well as returning it.
		/// </summary>
		private int my_wiz_dec(int loop_cnt, int x)
		{
			int wiz = Mathf.Max(this.my_unit[x].uwiz - loop_cnt, 0);
			this.my_unit[x].uwiz = wiz;
			return wiz;
		}

		/// <summary>
		/// Raises uwiz by loop_cnt but not above uwiz1, which acts as the unit's ceiling. Example:
		/// uwiz=8, uwiz1=10, loop_cnt=5 gives 10.
		/// </summary>
		private int my_wiz_inc(int loop_cnt, int x)
		{
			int wiz = Mathf.Min(this.my_unit[x].uwiz + loop_cnt, this.my_unit[x].uwiz1);
			this.my_unit[x].uwiz = wiz;
			return wiz;
		}

		private int ene_wiz_dec(int loop_cnt, int x)
		{
			int wiz = Mathf.Max(this.ene_unit[x].uwiz - loop_cnt, 0);
			this.ene_unit[x].uwiz = wiz;
			return wiz;
		}

		private int ene_wiz_inc(int loop_cnt, int x)
		{
			int wiz = Mathf.Min(this.ene_unit[x].uwiz + loop_cnt, this.ene_unit[x].uwiz1);
			this.ene_unit[x].uwiz = wiz;
			return wiz;
		}

		/// <summary>
		/// my_wiz_dam builds up from the enemy's ssiki_wiz and my_wiz_dam2 from the player's own.
		/// my_wiz_chk subtracts the first and adds the second.
		/// </summary>
		private void my_wiz_dam_add()
		{
			this.my_wiz_dam += this.ene_siki.ssiki_wiz;
		}

		private void my_wiz_dam_sub()
		{
			this.my_wiz_dam2 += this.my_siki.ssiki_wiz;
		}

		private void ene_wiz_dam_add()
		{
			this.ene_wiz_dam += this.my_siki.ssiki_wiz;
		}

		private void ene_wiz_dam_sub()
		{
			this.ene_wiz_dam2 += this.ene_siki.ssiki_wiz;
		}

		/// <summary>
		/// Final player wiz value: the modified val, plus own accumulated wiz, minus enemy
		/// accumulated wiz, clamped to 0..255. Example: chg gives 40, dam2=5 and dam=60, so the raw
		/// result is -15, which becomes 0.
		/// </summary>
		private int my_wiz_chk(int val)
		{
			int result = this.my_wiz_chg(val) + this.my_wiz_dam2 - this.my_wiz_dam;
			if (result < 0)
			{
				result = 0;
			}
			else if (result > 255)
			{
				result = 255;
			}
			return result;
		}

		/// <summary>
		/// Enemy counterpart, where ene_wiz_dam2 adds and ene_wiz_dam subtracts.
		/// </summary>
		private int ene_wiz_chk(int val)
		{
			int result = this.ene_wiz_chg(val) + this.ene_wiz_dam2 - this.ene_wiz_dam;
			if (result < 0)
			{
				result = 0;
			}
			else if (result > 255)
			{
				result = 255;
			}
			return result;
		}

		/// <summary>
		/// Applies an item-based bonus only when my_siki.ssiki_no1 is 4 or 5 and item kind 44 is
		/// found. It looks first among party items with a positive count, then in player 0's four
		/// weapon slots. If nothing matches, it returns without changing anything.
		/// </summary>
		private void item_siki_chk()
		{
			int found = 0;
			if (!this.IsHero(this.my_siki.ssiki_no1))
			{
				return;
			}
			for (int i = 0; i < GameCore.m_partyWork._party_item_syurui.Length; i++)
			{
				if (GameCore.m_partyWork._party_item_syurui[i] == 44 && GameCore.m_partyWork._party_item_kazu[i] > 0)
				{
					found = 1;
					break;
				}
			}
			if (found == 0)
			{
				if (GameCore.m_playerWork[0]._weapon0 == 44)
				{
					found = 1;
				}
				else if (GameCore.m_playerWork[0]._weapon1 == 44)
				{
					found = 1;
				}
				else if (GameCore.m_playerWork[0]._weapon2 == 44)
				{
					found = 1;
				}
				else
				{
					// This is the last slot checked; with no match the bonus is skipped entirely.
					if (GameCore.m_playerWork[0]._weapon3 != 44)
					{
						return;
					}
					found = 1;
				}
			}
			// The loop runs j from 1 to my_ucnt-2, so unit 0 and the last unit keep their hp.
			// Example: my_ucnt=6 sets units 1 through 4.
			this.mwk1 = this.my_ucnt - 1;
			for (int j = 1; j < this.mwk1; j++)
			{
				this.my_unit[j].uhp = 196;
				this.my_unit[j].uhp1 = 196;
			}
			// Each of str and def rises by 1, capped at the byte limit 255.
			this.my_siki.ssiki_str = Mathf.Min(this.my_siki.ssiki_str + 1, 255);
			this.my_siki.ssiki_def = Mathf.Min(this.my_siki.ssiki_def + 1, 255);
		}

		private bool IsHero(int no)
		{
			return no == 5 || no == 4;
		}

		/// <summary>
		/// Checks the first _party_number entries of _tsuikajun, each an index into m_playerWork,
		/// and returns true when that player's _number equals no.
		/// </summary>
		private bool IsParty(int no)
		{
			int party_number = GameCore.m_partyWork._party_number;
			for (int i = 0; i < party_number; i++)
			{
				int member = GameCore.m_partyWork._tsuikajun[i];
				if (no == GameCore.m_playerWork[member]._number)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Turns a bit number into a byte index (ans2) and a mask (ans1), numbering bits from the
		/// high end of each byte. Example: bitNo=10 gives ans2=1 and ans1=128&gt;&gt;2=32.
		/// </summary>
		private void bit_make1(int bitNo)
		{
			this.ans2 = bitNo / 8;
			this.ans1 = 128;
			for (int i = 0; i < bitNo % 8; i++)
			{
				this.ans1 >>= 1;
			}
		}

		/// <summary>
		/// Returns roughly count*100/value, using a fixed point scale of 256. Example: value=50
		/// gives rate=128, and count=10 then returns 10*256/128=20. A rate of 0 is raised to 1 to
		/// avoid dividing by zero.
		/// </summary>
		private int percent_get(int value, int count)
		{
			int rate = 0;
			rate = value * 256 / 100;
			return count * 256 / Mathf.Max(rate, 1);
		}

		/// <summary>
		/// The result goes to the shared rwk field, not a return value; integer division truncates,
		/// so 7*33/100 gives 2.
		/// </summary>
		private void percent_calc(int value, int per)
		{
			int result = value * per / 100;
			this.rwk = result;
		}

		/// <summary>
		/// The divisor is the shared mwk3, which the caller must set beforehand. acc16_ans gets the
		/// signed step and mwk8 ends as the absolute distance. Example: start=10, end=40 and mwk3=3
		/// give acc16_ans=10 and mwk8=30.
		/// </summary>
		private void rate_calc(int start, int end, int val)
		{
			this.mwk8 = end - start;
			this.acc16_ans = this.mwk8 / Mathf.Max(this.mwk3, 1);
			this.mwk8 = Mathf.Abs(this.mwk8);
		}

		/// <summary>
		/// Masking with 255 wraps the index after entry 255 back to 0.
		/// </summary>
		private void rnd_inc()
		{
			MCMain.s_rnd_idx++;
			MCMain.s_rnd_idx &= 255;
		}

		/// <summary>
		/// Leaves its draw in rwk and always advances the table index by one.
		/// </summary>
		private void rnd_calc(int max)
		{
			if (max == 1)
			{
				// Because + binds tighter than &, this is (1 + entry) & 1, which gives 0 or 1 from
				// the entry's low bit.
				this.rwk = (max + MCMain.s_rnd_tbl[MCMain.s_rnd_idx] & 1);
			}
			else
			{
				// Scales max by the table entry read as a percentage; an entry above 100 would
				// exceed max, which the cap below prevents. Example: max=10 and entry 150 give 15,
				// which is capped to 10.
				this.percent_calc(max, MCMain.s_rnd_tbl[MCMain.s_rnd_idx]);
				if (this.rwk > max)
				{
					this.rwk = max;
				}
			}
			this.rnd_inc();
		}

		private void sound_music(int sno)
		{
			SoundManager.PlayBGM(sno);
		}

		private void sound_in(int val)
		{
		}

		private void sound_mute_all()
		{
		}

		private void sound_mute2(int val)
		{
		}

		private void sound_mute3(int sno)
		{
		}

		private void sound_del()
		{
		}

		private void sound_sp(int seno)
		{
			MCMain.sound_efect0(seno);
		}

		private void sound_sp_stop()
		{
		}

		/// <summary>
		/// Code 0 stops sound effects. Any other code plays only while bit 7 of the static
		/// sound_sts is clear, using sound group 2.
		/// </summary>
		private static void sound_efect0(int seno)
		{
			if (seno == 0)
			{
				SoundManager.StopSE();
				return;
			}
			if ((MCMain.sound_sts & 128) == 0)
			{
				SoundManager.PlaySE(Sound.getSeName(2, seno));
			}
		}

		/// <summary>
		/// Plays the code one above seno through the same gate; seno=-1 therefore maps to the stop
		/// case.
		/// </summary>
		private static void sound_efect1(int seno)
		{
			MCMain.sound_efect0(seno + 1);
		}

		private void sound_click()
		{
			SoundManager.PlaySE(Sound.getSeName(0, 17));
		}

		private void sound_beep()
		{
			SoundManager.PlaySE(Sound.getSeName(0, 2));
		}

		/// <summary>
		/// Reads a little-endian 16-bit value. Example: bytes 0x34, 0x12 at ofs give 0x1234.
		/// </summary>
		private int get2byte(byte[] adr, int ofs)
		{
			return (adr[ofs + 1] << 8) + adr[ofs];
		}

		/// <summary>
		/// The table holds three entries per command starting at command 34, and idx selects among
		/// them. Example: com_no=35 with idx=1 reads entry 4. com_no must be 34 or more.
		/// </summary>
		private int com34_mess_chk(int idx, int com_no)
		{
			return MCMain.com34_mess_tbl[(com_no - 34) * 3 + idx];
		}

		/// <summary>
		/// Runs the setup routine for command cno; flg_ene 0 selects the player version and any
		/// other value the enemy version. Several codes share routines: 23 and 48 use setup 24
		/// (23's enemy side uses 0), and 47 uses 22. The enemy side of 35, 38, 39, 40 and 45 falls
		/// back to 0, and codes 7, 8 and anything unlisted go to the default, setup 0.
		/// </summary>
		private void com_init_tbl(int cno, int flg_ene)
		{
			switch (cno)
			{
			case 0:
				if (flg_ene == 0)
				{
					this.init_my_com_0();
				}
				else
				{
					this.init_ene_com_0();
				}
				break;
			case 1:
				if (flg_ene == 0)
				{
					this.init_my_com_1();
				}
				else
				{
					this.init_ene_com_1();
				}
				break;
			case 2:
				if (flg_ene == 0)
				{
					this.init_my_com_2();
				}
				else
				{
					this.init_ene_com_2();
				}
				break;
			case 3:
				if (flg_ene == 0)
				{
					this.init_my_com_3();
				}
				else
				{
					this.init_ene_com_3();
				}
				break;
			case 4:
				if (flg_ene == 0)
				{
					this.init_my_com_4();
				}
				else
				{
					this.init_ene_com_4();
				}
				break;
			case 5:
				if (flg_ene == 0)
				{
					this.init_my_com_5();
				}
				else
				{
					this.init_ene_com_5();
				}
				break;
			case 6:
				if (flg_ene == 0)
				{
					this.init_my_com_6();
				}
				else
				{
					this.init_ene_com_6();
				}
				break;
			case 9:
				if (flg_ene == 0)
				{
					this.init_my_com_9();
				}
				else
				{
					this.init_ene_com_9();
				}
				break;
			case 10:
				if (flg_ene == 0)
				{
					this.init_my_com_10();
				}
				else
				{
					this.init_ene_com_10();
				}
				break;
			case 11:
				if (flg_ene == 0)
				{
					this.init_my_com_11();
				}
				else
				{
					this.init_ene_com_11();
				}
				break;
			case 12:
				if (flg_ene == 0)
				{
					this.init_my_com_12();
				}
				else
				{
					this.init_ene_com_12();
				}
				break;
			case 13:
				if (flg_ene == 0)
				{
					this.init_my_com_13();
				}
				else
				{
					this.init_ene_com_13();
				}
				break;
			case 14:
				if (flg_ene == 0)
				{
					this.init_my_com_14();
				}
				else
				{
					this.init_ene_com_14();
				}
				break;
			case 15:
				if (flg_ene == 0)
				{
					this.init_my_com_15();
				}
				else
				{
					this.init_ene_com_15();
				}
				break;
			case 16:
				if (flg_ene == 0)
				{
					this.init_my_com_16();
				}
				else
				{
					this.init_ene_com_16();
				}
				break;
			case 17:
				if (flg_ene == 0)
				{
					this.init_my_com_17();
				}
				else
				{
					this.init_ene_com_17();
				}
				break;
			case 18:
				if (flg_ene == 0)
				{
					this.init_my_com_18();
				}
				else
				{
					this.init_ene_com_18();
				}
				break;
			case 19:
				if (flg_ene == 0)
				{
					this.init_my_com_19();
				}
				else
				{
					this.init_ene_com_19();
				}
				break;
			case 20:
				if (flg_ene == 0)
				{
					this.init_my_com_20();
				}
				else
				{
					this.init_ene_com_20();
				}
				break;
			case 21:
				if (flg_ene == 0)
				{
					this.init_my_com_21();
				}
				else
				{
					this.init_ene_com_21();
				}
				break;
			case 22:
				if (flg_ene == 0)
				{
					this.init_my_com_22();
				}
				else
				{
					this.init_ene_com_22();
				}
				break;
			case 23:
				if (flg_ene == 0)
				{
					this.init_my_com_24();
				}
				else
				{
					this.init_ene_com_0();
				}
				break;
			case 24:
				if (flg_ene == 0)
				{
					this.init_my_com_24();
				}
				else
				{
					this.init_ene_com_24();
				}
				break;
			case 25:
				if (flg_ene == 0)
				{
					this.init_my_com_25();
				}
				else
				{
					this.init_ene_com_25();
				}
				break;
			case 26:
				if (flg_ene == 0)
				{
					this.init_my_com_26();
				}
				else
				{
					this.init_ene_com_26();
				}
				break;
			case 27:
				if (flg_ene == 0)
				{
					this.init_my_com_27();
				}
				else
				{
					this.init_ene_com_27();
				}
				break;
			case 28:
				if (flg_ene == 0)
				{
					this.init_my_com_28();
				}
				else
				{
					this.init_ene_com_28();
				}
				break;
			case 29:
				if (flg_ene == 0)
				{
					this.init_my_com_29();
				}
				else
				{
					this.init_ene_com_29();
				}
				break;
			case 30:
				if (flg_ene == 0)
				{
					this.init_my_com_30();
				}
				else
				{
					this.init_ene_com_30();
				}
				break;
			case 31:
				if (flg_ene == 0)
				{
					this.init_my_com_31();
				}
				else
				{
					this.init_ene_com_31();
				}
				break;
			case 32:
				if (flg_ene == 0)
				{
					this.init_my_com_32();
				}
				else
				{
					this.init_ene_com_32();
				}
				break;
			case 33:
				if (flg_ene == 0)
				{
					this.init_my_com_33();
				}
				else
				{
					this.init_ene_com_33();
				}
				break;
			case 34:
				if (flg_ene == 0)
				{
					this.init_my_com_34();
				}
				else
				{
					this.init_ene_com_34();
				}
				break;
			case 35:
				if (flg_ene == 0)
				{
					this.init_my_com_35();
				}
				else
				{
					this.init_ene_com_0();
				}
				break;
			case 36:
				if (flg_ene == 0)
				{
					this.init_my_com_36();
				}
				else
				{
					this.init_ene_com_36();
				}
				break;
			case 37:
				if (flg_ene == 0)
				{
					this.init_my_com_37();
				}
				else
				{
					this.init_ene_com_37();
				}
				break;
			case 38:
				if (flg_ene == 0)
				{
					this.init_my_com_38();
				}
				else
				{
					this.init_ene_com_0();
				}
				break;
			case 39:
				if (flg_ene == 0)
				{
					this.init_my_com_39();
				}
				else
				{
					this.init_ene_com_0();
				}
				break;
			case 40:
				if (flg_ene == 0)
				{
					this.init_my_com_40();
				}
				else
				{
					this.init_ene_com_0();
				}
				break;
			case 41:
				if (flg_ene == 0)
				{
					this.init_my_com_41();
				}
				else
				{
					this.init_ene_com_41();
				}
				break;
			case 42:
				if (flg_ene == 0)
				{
					this.init_my_com_42();
				}
				else
				{
					this.init_ene_com_42();
				}
				break;
			case 43:
				if (flg_ene == 0)
				{
					this.init_my_com_43();
				}
				else
				{
					this.init_ene_com_43();
				}
				break;
			case 44:
				if (flg_ene == 0)
				{
					this.init_my_com_44();
				}
				else
				{
					this.init_ene_com_44();
				}
				break;
			case 45:
				if (flg_ene == 0)
				{
					this.init_my_com_45();
				}
				else
				{
					this.init_ene_com_0();
				}
				break;
			case 46:
				if (flg_ene == 0)
				{
					this.init_my_com_46();
				}
				else
				{
					this.init_ene_com_46();
				}
				break;
			case 47:
				if (flg_ene == 0)
				{
					this.init_my_com_22();
				}
				else
				{
					this.init_ene_com_22();
				}
				break;
			case 48:
				if (flg_ene == 0)
				{
					this.init_my_com_24();
				}
				else
				{
					this.init_ene_com_24();
				}
				break;
			default:
				if (flg_ene == 0)
				{
					this.init_my_com_0();
				}
				else
				{
					this.init_ene_com_0();
				}
				break;
			}
		}

		/// <summary>
		/// Per-step routine for command cno, using the same side selection as com_init_tbl. The
		/// mapping differs from the setup table: 17, 23, 24, 27, 28 and 48 run routine 0 on both
		/// sides, 42 runs 13, 43 runs 14 and 47 runs 22. For 35, 38, 39, 40 and 45 the enemy side
		/// runs 0.
		/// </summary>
		private void com_proc_tbl(int cno, int flg_ene)
		{
			switch (cno)
			{
			case 0:
				if (flg_ene == 0)
				{
					this.my_com_0();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			case 1:
				if (flg_ene == 0)
				{
					this.my_com_1();
				}
				else
				{
					this.ene_com_1();
				}
				break;
			case 2:
				if (flg_ene == 0)
				{
					this.my_com_2();
				}
				else
				{
					this.ene_com_2();
				}
				break;
			case 3:
				if (flg_ene == 0)
				{
					this.my_com_3();
				}
				else
				{
					this.ene_com_3();
				}
				break;
			case 4:
				if (flg_ene == 0)
				{
					this.my_com_4();
				}
				else
				{
					this.ene_com_4();
				}
				break;
			case 5:
				if (flg_ene == 0)
				{
					this.my_com_5();
				}
				else
				{
					this.ene_com_5();
				}
				break;
			case 6:
				if (flg_ene == 0)
				{
					this.my_com_6();
				}
				else
				{
					this.ene_com_6();
				}
				break;
			case 9:
				if (flg_ene == 0)
				{
					this.my_com_9();
				}
				else
				{
					this.ene_com_9();
				}
				break;
			case 10:
				if (flg_ene == 0)
				{
					this.my_com_10();
				}
				else
				{
					this.ene_com_10();
				}
				break;
			case 11:
				if (flg_ene == 0)
				{
					this.my_com_11();
				}
				else
				{
					this.ene_com_11();
				}
				break;
			case 12:
				if (flg_ene == 0)
				{
					this.my_com_12();
				}
				else
				{
					this.ene_com_12();
				}
				break;
			case 13:
				if (flg_ene == 0)
				{
					this.my_com_13();
				}
				else
				{
					this.ene_com_13();
				}
				break;
			case 14:
				if (flg_ene == 0)
				{
					this.my_com_14();
				}
				else
				{
					this.ene_com_14();
				}
				break;
			case 15:
				if (flg_ene == 0)
				{
					this.my_com_15();
				}
				else
				{
					this.ene_com_15();
				}
				break;
			case 16:
				if (flg_ene == 0)
				{
					this.my_com_16();
				}
				else
				{
					this.ene_com_16();
				}
				break;
			case 17:
				if (flg_ene == 0)
				{
					this.my_com_0();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			case 18:
				if (flg_ene == 0)
				{
					this.my_com_18();
				}
				else
				{
					this.ene_com_18();
				}
				break;
			case 19:
				if (flg_ene == 0)
				{
					this.my_com_19();
				}
				else
				{
					this.ene_com_19();
				}
				break;
			case 20:
				if (flg_ene == 0)
				{
					this.my_com_20();
				}
				else
				{
					this.ene_com_20();
				}
				break;
			case 21:
				if (flg_ene == 0)
				{
					this.my_com_21();
				}
				else
				{
					this.ene_com_21();
				}
				break;
			case 22:
				if (flg_ene == 0)
				{
					this.my_com_22();
				}
				else
				{
					this.ene_com_22();
				}
				break;
			case 23:
				if (flg_ene == 0)
				{
					this.my_com_0();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			case 24:
				if (flg_ene == 0)
				{
					this.my_com_0();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			case 25:
				if (flg_ene == 0)
				{
					this.my_com_25();
				}
				else
				{
					this.ene_com_25();
				}
				break;
			case 26:
				if (flg_ene == 0)
				{
					this.my_com_26();
				}
				else
				{
					this.ene_com_26();
				}
				break;
			case 27:
				if (flg_ene == 0)
				{
					this.my_com_0();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			case 28:
				if (flg_ene == 0)
				{
					this.my_com_0();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			case 29:
				if (flg_ene == 0)
				{
					this.my_com_29();
				}
				else
				{
					this.ene_com_29();
				}
				break;
			case 30:
				if (flg_ene == 0)
				{
					this.my_com_30();
				}
				else
				{
					this.ene_com_30();
				}
				break;
			case 31:
				if (flg_ene == 0)
				{
					this.my_com_31();
				}
				else
				{
					this.ene_com_31();
				}
				break;
			case 32:
				if (flg_ene == 0)
				{
					this.my_com_32();
				}
				else
				{
					this.ene_com_32();
				}
				break;
			case 33:
				if (flg_ene == 0)
				{
					this.my_com_33();
				}
				else
				{
					this.ene_com_33();
				}
				break;
			case 34:
				if (flg_ene == 0)
				{
					this.my_com_34();
				}
				else
				{
					this.ene_com_34();
				}
				break;
			case 35:
				if (flg_ene == 0)
				{
					this.my_com_35();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			case 36:
				if (flg_ene == 0)
				{
					this.my_com_36();
				}
				else
				{
					this.ene_com_36();
				}
				break;
			case 37:
				if (flg_ene == 0)
				{
					this.my_com_37();
				}
				else
				{
					this.ene_com_37();
				}
				break;
			case 38:
				if (flg_ene == 0)
				{
					this.my_com_38();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			case 39:
				if (flg_ene == 0)
				{
					this.my_com_39();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			case 40:
				if (flg_ene == 0)
				{
					this.my_com_40();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			case 41:
				if (flg_ene == 0)
				{
					this.my_com_41();
				}
				else
				{
					this.ene_com_41();
				}
				break;
			case 42:
				if (flg_ene == 0)
				{
					this.my_com_13();
				}
				else
				{
					this.ene_com_13();
				}
				break;
			case 43:
				if (flg_ene == 0)
				{
					this.my_com_14();
				}
				else
				{
					this.ene_com_14();
				}
				break;
			case 44:
				if (flg_ene == 0)
				{
					this.my_com_44();
				}
				else
				{
					this.ene_com_44();
				}
				break;
			case 45:
				if (flg_ene == 0)
				{
					this.my_com_45();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			case 46:
				if (flg_ene == 0)
				{
					this.my_com_46();
				}
				else
				{
					this.ene_com_46();
				}
				break;
			case 47:
				if (flg_ene == 0)
				{
					this.my_com_22();
				}
				else
				{
					this.ene_com_22();
				}
				break;
			case 48:
				if (flg_ene == 0)
				{
					this.my_com_0();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			default:
				if (flg_ene == 0)
				{
					this.my_com_0();
				}
				else
				{
					this.ene_com_0();
				}
				break;
			}
		}

		private void init_my_com_0()
		{
			this._my_com_set();
			this.my_com_efect();
		}

		private void init_ene_com_0()
		{
			this._ene_com_set();
			this.ene_com_efect();
		}

		/// <summary>
		/// my_sts_set reads its inputs from mwk1 and mwk11, so they must be set before each call.
		/// The second call happens only when there is more than one row, and then mwk1 holds the
		/// count of the remaining rows.
		/// </summary>
		private void init_my_com_1()
		{
			this._my_com_set();
			this.my_sts_abc_set();
			this.mwk1 = 1;
			this.mwk11 = 1;
			this.my_sts_set(0);
			this.mwk1 = this.my_retu_cnt - 1;
			if (this.mwk1 > 0)
			{
				this.mwk11 = 2;
				this.my_sts_set(1);
			}
			this.my_com_efect();
		}

		private void init_ene_com_1()
		{
			this._ene_com_set();
			this.ene_sts_abc_set();
			this.mwk1 = 1;
			this.mwk11 = 1;
			this.ene_sts_set(0);
			this.mwk1 = this.ene_retu_cnt - 1;
			if (this.mwk1 > 0)
			{
				this.mwk11 = 2;
				this.ene_sts_set(1);
			}
			this.ene_com_efect();
		}

		private void init_my_com_2()
		{
			this._my_com_set();
			this.my_sts_abc_set();
			this.mwk1 = this.my_retu_cnt;
			this.mwk11 = 1;
			this.my_sts_set(0);
			this.my_com_efect();
		}

		private void init_ene_com_2()
		{
			this._ene_com_set();
			this.ene_sts_abc_set();
			this.mwk1 = this.ene_retu_cnt;
			this.mwk11 = 1;
			this.ene_sts_set(0);
			this.ene_com_efect();
		}

		private void init_my_com_3()
		{
			this._my_com_set();
			this.init_my_com_3_start();
		}

		/// <summary>
		/// For each row i this pairs the row with the one before it, wrapping at the start. With 3
		/// rows the pairs are (0,2), (1,0) and (2,1). mwk21 tracks i because my_chg_set increments
		/// it.
		/// </summary>
		private void init_my_com_3_start()
		{
			this.mwk1 = 1;
			this.mwk11 = 1;
			this.my_sts_set(0);
			this.mwk21 = 0;
			this.mwk1 = this.my_retu_cnt;
			for (int i = 0; i < this.mwk1; i++)
			{
				this.mwk2 = this.my_retu[i].rtcnt;
				int rtno = this.mwk21;
				if (rtno == 0)
				{
					rtno = this.my_retu_cnt;
				}
				rtno--;
				this.my_chg_set(i, rtno);
			}
			this.my_com_efect();
		}

		/// <summary>
		/// The caller must set mwk2 to row i's rtcnt. The x distance between row rtno and the
		/// current row mwk21, both taken from my_retu_xy via value_data, is stored in each active
		/// unit's uacc3 as a magnitude plus a direction flag. Example: rtno at 100 and the current
		/// row at 140 give mwk5=40 and mwk4=1.
		/// </summary>
		private void my_chg_set(int i, int rtno)
		{
			this.my_retu_xy(rtno);
			this.mwk6 = this.value_data;
			this.my_retu_xy(this.mwk21);
			this.mwk4 = 0;
			this.mwk5 = this.mwk6 - this.value_data;
			if (this.mwk5 < 0)
			{
				this.mwk4 = 1;
				this.mwk5 = -this.mwk5;
			}
			for (int j = 0; j < this.mwk2; j++)
			{
				int no = this.my_retu[i].rtno[j];
				this.mwk3 = this.my_form_adr[no].facnt;
				int adr = this.my_form_adr[no].faadr;
				int cnt = 0;
				while (cnt < this.mwk3)
				{
					no = this.my_form[adr];
					if ((this.my_unit[no].uflg & 128) == 0)
					{
						if ((this.my_unit[no].uflg & 96) == 0)
						{
							this.my_unit[no].uacc3.xval = this.mwk5;
							this.my_unit[no].uacc3.xlr = this.mwk4;
						}
						cnt++;
					}
					adr++;
				}
			}
			// This increment moves the row pointer that init_my_com_3_start reads on its next
			// pass.
			this.mwk21++;
		}

		private void init_ene_com_3()
		{
			this._ene_com_set();
			this.init_ene_com_3_start();
		}

		private void init_ene_com_3_start()
		{
			this.mwk1 = 1;
			this.mwk11 = 1;
			this.ene_sts_set(0);
			this.mwk21 = 0;
			this.mwk1 = this.ene_retu_cnt;
			for (int i = 0; i < this.mwk1; i++)
			{
				this.mwk2 = this.ene_retu[i].rtcnt;
				int rtno = this.mwk21;
				if (rtno == 0)
				{
					rtno = this.ene_retu_cnt;
				}
				rtno--;
				this.ene_chg_set(i, rtno);
			}
			this.ene_com_efect();
		}

		/// <summary>
		/// Enemy mirror of my_chg_set, reading ene_retu_xy and writing ene_unit uacc3.
		/// </summary>
		private void ene_chg_set(int i, int rtno)
		{
			this.ene_retu_xy(rtno);
			this.mwk6 = this.value_data;
			this.ene_retu_xy(this.mwk21);
			this.mwk4 = 0;
			this.mwk5 = this.mwk6 - this.value_data;
			if (this.mwk5 < 0)
			{
				this.mwk4 = 1;
				this.mwk5 = -this.mwk5;
			}
			for (int j = 0; j < this.mwk2; j++)
			{
				int no = this.ene_retu[i].rtno[j];
				this.mwk3 = this.ene_form_adr[no].facnt;
				int adr = this.ene_form_adr[no].faadr;
				int cnt = 0;
				while (cnt < this.mwk3)
				{
					no = this.ene_form[adr];
					if ((this.ene_unit[no].uflg & 128) == 0)
					{
						if ((this.ene_unit[no].uflg & 96) == 0)
						{
							this.ene_unit[no].uacc3.xval = this.mwk5;
							this.ene_unit[no].uacc3.xlr = this.mwk4;
						}
						cnt++;
					}
					adr++;
				}
			}
			this.mwk21++;
		}

		private void init_my_com_4()
		{
			this._my_com_set();
			this.my_com_efect();
		}

		private void init_ene_com_4()
		{
			this._ene_com_set();
			this.ene_com_efect();
		}

		/// <summary>
		/// Sets bit 4 of mess_sts, then continues as command 6; the enemy version sets bit 8
		/// instead.
		/// </summary>
		private void init_my_com_5()
		{
			this.mess_sts |= 4;
			this.init_my_com_6();
		}

		private void init_ene_com_5()
		{
			this.mess_sts |= 8;
			this.init_ene_com_6();
		}

		private void init_my_com_6()
		{
			this._my_com_set();
			this.init_my_com_6_start();
		}

		/// <summary>
		/// Scans my_unit by index until my_ucnt slots without flag 128 have been seen, clearing
		/// anim_lr on the active ones. The enemy version sets anim_lr to true instead.
		/// </summary>
		private void init_my_com_6_start()
		{
			this.mwk1 = this.my_retu_cnt;
			this.mwk11 = 2;
			this.my_sts_set(0);
			this.mwk3 = this.my_ucnt;
			int idx = 0;
			int cnt = 0;
			while (cnt < this.mwk3)
			{
				if ((this.my_unit[idx].uflg & 128) == 0)
				{
					if ((this.my_unit[idx].uflg & 96) == 0)
					{
						this.my_unit[idx].anim_lr = false;
					}
					cnt++;
				}
				idx++;
			}
			this.my_com_efect();
		}

		private void init_ene_com_6()
		{
			this._ene_com_set();
			this.init_ene_com_6_start();
		}

		private void init_ene_com_6_start()
		{
			this.mwk1 = this.ene_retu_cnt;
			this.mwk11 = 2;
			this.ene_sts_set(0);
			this.mwk3 = this.ene_ucnt;
			int idx = 0;
			int cnt = 0;
			while (cnt < this.mwk3)
			{
				if ((this.ene_unit[idx].uflg & 128) == 0)
				{
					if ((this.ene_unit[idx].uflg & 96) == 0)
					{
						this.ene_unit[idx].anim_lr = true;
					}
					cnt++;
				}
				idx++;
			}
			this.ene_com_efect();
		}

		/// <summary>
		/// my_retu_xy(0) runs only on the first row, so every unit's offset is measured from row
		/// 0's value_data. anim_lr is cleared only for units whose computed uacc3 direction is 0.
		/// </summary>
		private void init_my_com_9()
		{
			this._my_com_set();
			this.my_sts_abc_set();
			this.mwk1 = this.my_retu_cnt;
			this.mwk21 = 0;
			for (int i = 0; i < this.mwk1; i++)
			{
				this.mwk2 = this.my_retu[i].rtcnt;
				if (this.mwk21 == 0)
				{
					this.my_retu_xy(0);
				}
				for (int j = 0; j < this.mwk2; j++)
				{
					int no = this.my_retu[i].rtno[j];
					this.mwk3 = this.my_form_adr[no].facnt;
					int adr = this.my_form_adr[no].faadr;
					int cnt = 0;
					while (cnt < this.mwk3)
					{
						no = this.my_form[adr];
						if ((this.my_unit[no].uflg & 128) == 0)
						{
							if ((this.my_unit[no].uflg & 96) == 0)
							{
								this.my_com9_sub(no);
								if (this.my_unit[no].uacc3.xlr == 0)
								{
									this.my_unit[no].anim_lr = false;
								}
							}
							cnt++;
						}
						adr++;
					}
				}
				this.mwk21++;
			}
			this.my_com_efect();
		}

		/// <summary>
		/// Computes uacc3 as the row offset from my_retu_x[mwk21], minus the unit's offset from
		/// value_data, plus usx. Every term is a magnitude with an xlr direction flag. Example:
		/// ux=120 and value_data=100 give a unit offset of 20 with direction 0; a row offset of 50
		/// with direction 0 leaves 30 with direction 0; usx of 10 with direction 1 leaves 20 with
		/// direction 0.
		/// </summary>
		private void my_com9_sub(int x)
		{
			this.mwk4 = 0;
			this.mwk5 = this.my_unit[x].ux - this.value_data;
			if (this.mwk5 < 0)
			{
				this.mwk4 = 1;
				this.mwk5 = this.value_data - this.my_unit[x].ux;
			}
			int row = this.mwk21;
			if (this.my_retu_x[row].xlr != this.mwk4)
			{
				this.my_unit[x].uacc3.xlr = this.my_retu_x[row].xlr;
				this.my_unit[x].uacc3.xval = this.my_retu_x[row].xval + this.mwk5;
			}
			else
			{
				// With matching directions the magnitudes subtract; if the unit offset is larger,
				// the result takes the direction opposite the unit's.
				int diff = this.my_retu_x[row].xval - this.mwk5;
				if (diff < 0)
				{
					this.my_unit[x].uacc3.xval = this.mwk5 - this.my_retu_x[row].xval;
					this.my_unit[x].uacc3.xlr = 0;
					if (this.mwk4 == 0)
					{
						this.my_unit[x].uacc3.xlr = 1;
					}
				}
				else
				{
					this.my_unit[x].uacc3.xval = diff;
					this.my_unit[x].uacc3.xlr = this.my_retu_x[row].xlr;
				}
			}
			// Folds in usx the same way: equal directions add, otherwise the larger magnitude
			// keeps its direction.
			if (this.my_unit[x].uacc3.xlr == this.my_unit[x].usx.xlr)
			{
				this.my_unit[x].uacc3.xval += this.my_unit[x].usx.xval;
			}
			else if (this.my_unit[x].uacc3.xval < this.my_unit[x].usx.xval)
			{
				this.my_unit[x].uacc3.xval = this.my_unit[x].usx.xval - this.my_unit[x].uacc3.xval;
				this.my_unit[x].uacc3.xlr = this.my_unit[x].usx.xlr;
			}
			else
			{
				this.my_unit[x].uacc3.xval -= this.my_unit[x].usx.xval;
			}
			// uacc4 holds the vertical gap between usy and uy as a magnitude, with xlr=1 when usy
			// is at or below uy. Example: usy=80 and uy=50 give 30 with xlr=1.
			this.my_unit[x].uacc4.xlr = 0;
			this.my_unit[x].uacc4.xval = this.my_unit[x].usy - this.my_unit[x].uy;
			if (this.my_unit[x].uacc4.xval < 0)
			{
				this.my_unit[x].uacc4.xval = this.my_unit[x].uy - this.my_unit[x].usy;
			}
			else
			{
				this.my_unit[x].uacc4.xlr = 1;
			}
		}
	}
}
