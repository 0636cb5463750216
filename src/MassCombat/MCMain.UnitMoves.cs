/*
 * Per-unit movement and status helpers for mass combat, written as my_ (player) and ene_ (enemy)
 * pairs that mirror each other. A player unit advances toward smaller X and retreats toward larger
 * X; an enemy unit does the opposite, so the line checks and push-back signs are flipped between
 * the two. The methods pass values through shared scratch fields rather than parameters: the move
 * methods read their step from mwk5 and tally progress in mwk41, the speed code fills acc16_b and
 * acc8_a, and the tactic setup reads mwk1 and mwk2. The per-unit loops walk the unit array and
 * count only entries without the 0x80 flag.
 */
using UnityEngine;

namespace MassCombat
{
	public partial class MCMain
	{
		//-- 作戦パラメータ（mc_comcnt_tbl の a/b/c） --
		int my_sts_a_get()	{ return mc_comcnt_tbl[my_com.cmno].ca; }
		int my_sts_b_get()	{ return mc_comcnt_tbl[my_com.cmno].cb; }
		int my_sts_c_get()	{ return mc_comcnt_tbl[my_com.cmno].cc; }
		int ene_sts_a_get()	{ return mc_comcnt_tbl[ene_com.cmno].ca; }
		int ene_sts_b_get()	{ return mc_comcnt_tbl[ene_com.cmno].cb; }
		int ene_sts_c_get()	{ return mc_comcnt_tbl[ene_com.cmno].cc; }

		/// <summary>
		/// 作戦の能力補正（符号付き：bit7 が負）を指揮官ワークへ。a=戦力 b=防禦 c=速度
		/// </summary>
		void my_sts_abc_set()
		{
			my_siki.ssiki_sstr = my_sts_a_get();
			my_siki.ssiki_sdef = my_sts_b_get();
			my_siki.ssiki_sspeed = my_sts_c_get();
		}

		void ene_sts_abc_set()
		{
			ene_siki.ssiki_sstr = ene_sts_a_get();
			ene_siki.ssiki_sdef = ene_sts_b_get();
			ene_siki.ssiki_sspeed = ene_sts_c_get();
		}

		/// <summary>
		/// 作戦中の妖術（士気）の増減：1ターンに wdec 減って winc 増える
		/// </summary>
		void my_com_wiz_calc(int uno)
		{
			// The decrease is applied before the increase, and both come from the current tactic's
			// row.
			my_wiz_dec(mc_com_wiz_tbl[my_com.cmno].wdec, uno);
			my_wiz_inc(mc_com_wiz_tbl[my_com.cmno].winc, uno);
		}

		void ene_com_wiz_calc(int uno)
		{
			ene_wiz_dec(mc_com_wiz_tbl[ene_com.cmno].wdec, uno);
			ene_wiz_inc(mc_com_wiz_tbl[ene_com.cmno].winc, uno);
		}

		/// <summary>
		/// 移動量：補正後の速度 × (陣形速度 + 乱数(陣形速度幅)) / E_STR、最低 1
		/// </summary>
		int my_speed_calc(int uno)
		{
			// acc16_b is the adjusted speed over E_STR in 8.8 fixed point; an adjusted speed equal
			// to E_STR gives 256, and the result is then acc8_a.
			acc16_b = (my_speed_chg(my_unit[uno].uspeed) << 8) / E_STR;
			rnd_calc(my_siki.ssiki_speedp);
			// The value read from rwk just after rnd_calc is the random part that is added to the
			// base formation speed.
			acc8_a = rwk + my_siki.ssiki_speedp1;
			// The floor of 1 keeps a unit moving when the fixed-point product would truncate to 0.
			return Mathf.Max(acc8_a * acc16_b >> 8, 1);
		}

		int ene_speed_calc(int uno)
		{
			acc16_b = (ene_speed_chg(ene_unit[uno].uspeed) << 8) / E_STR;
			rnd_calc(ene_siki.ssiki_speedp);
			acc8_a = rwk + ene_siki.ssiki_speedp1;
			return Mathf.Max(acc8_a * acc16_b >> 8, 1);
		}

		/// <summary>
		/// 隊形移動用：乱数なしの移動量
		/// </summary>
		int my_speed_calc2(int uno)
		{
			acc16_b = (my_speed_chg(my_unit[uno].uspeed) << 8) / E_STR;
			// Without the random term, every unit of a formation keeps a fixed pace while it moves
			// into shape.
			return Mathf.Max(my_siki.ssiki_speedp1 * acc16_b >> 8, 1);
		}

		int ene_speed_calc2(int uno)
		{
			acc16_b = (ene_speed_chg(ene_unit[uno].uspeed) << 8) / E_STR;
			return Mathf.Max(ene_siki.ssiki_speedp1 * acc16_b >> 8, 1);
		}

		/// <summary>
		/// uacc3 の残り距離を mwk5 だけ進む（xlr 0:右 1:左）。着いたら mwk41 を数える
		/// </summary>
		void my_ux_move(int uno)
		{
			// The step is clipped to the remaining distance: with mwk5 = 6 and 4 left, the unit
			// moves 4, the distance becomes 0 and mwk41 gains 1.
			int d = Mathf.Min(mwk5, my_unit[uno].uacc3.xval);
			my_unit[uno].ux += (my_unit[uno].uacc3.xlr == 0) ? d : -d;
			my_unit[uno].uacc3.xval -= d;
			if (my_unit[uno].uacc3.xval == 0) mwk41++;
		}

		void ene_ux_move(int uno)
		{
			int d = Mathf.Min(mwk5, ene_unit[uno].uacc3.xval);
			ene_unit[uno].ux += (ene_unit[uno].uacc3.xlr == 0) ? d : -d;
			ene_unit[uno].uacc3.xval -= d;
			if (ene_unit[uno].uacc3.xval == 0) mwk41++;
		}

		/// <summary>
		/// uacc4 の残り距離を mwk5 だけ進む（xlr 1:下 0:上）。まだ着かなければ mwk41 を減らす
		/// </summary>
		void my_uy_move(int uno)
		{
			int d = Mathf.Min(mwk5, my_unit[uno].uacc4.xval);
			// When ux and uy moves run for a unit in the same step, mwk41 changes by +1 if both
			// distances are then zero, 0 if only one is, and -1 if neither is.
			my_unit[uno].uy += (my_unit[uno].uacc4.xlr != 0) ? d : -d;
			my_unit[uno].uacc4.xval -= d;
			if (my_unit[uno].uacc4.xval != 0) mwk41--;
		}

		void ene_uy_move(int uno)
		{
			int d = Mathf.Min(mwk5, ene_unit[uno].uacc4.xval);
			ene_unit[uno].uy += (ene_unit[uno].uacc4.xlr != 0) ? d : -d;
			ene_unit[uno].uacc4.xval -= d;
			if (ene_unit[uno].uacc4.xval != 0) mwk41--;
		}

		/// <summary>
		/// 先頭列が押し戻された平均を後列の移動量に（自軍は右へ、敵軍は左へ）
		/// </summary>
		void my_keep_calc()
		{
			// A count of 0 is treated as 1; for x1 = 10 and a count of 3, integer division gives
			// 3.
			my_keep_x2 = my_keep_x1 / Mathf.Max(my_keep_cnt, 1);
		}

		void ene_keep_calc()
		{
			// The enemy side is negated, so the same 10 over 3 gives -3.
			ene_keep_x2 = -(ene_keep_x1 / Mathf.Max(ene_keep_cnt, 1));
		}

		/// <summary>
		/// 先頭列の移動量の合計（符号は逆向きに貯めてある）を mwk4 隊で割り、後列の移動量に
		/// </summary>
		void my_keep_calc2()
		{
			// C# integer division truncates toward zero: x2 = -9 with mwk4 = 2 gives -4, which is
			// negated to 4.
			my_keep_x2 = -(my_keep_x2 / Mathf.Max(mwk4, 1));
		}

		void ene_keep_calc2()
		{
			ene_keep_x2 = ene_keep_x2 / Mathf.Max(mwk4, 1);
		}

		/// <summary>
		/// 全列を rtno 列の重心へ向かわせる（uacc3 設定）
		/// </summary>
		void my_com_chg_set(int rtno)
		{
			mwk21 = 0;
			// mwk1 and mwk2 hold the column count and the current column's squad count; they are
			// set before each my_chg_set call.
			mwk1 = my_retu_cnt;
			for (int i = 0; i < mwk1; i++)
			{
				mwk2 = my_retu[i].rtcnt;
				// The target column is clamped to the last one, so rtno 5 with 3 columns aims at
				// column 2.
				my_chg_set(i, Mathf.Min(rtno, my_retu_cnt - 1));
			}
		}

		void ene_com_chg_set(int rtno)
		{
			mwk21 = 0;
			mwk1 = ene_retu_cnt;
			for (int i = 0; i < mwk1; i++)
			{
				mwk2 = ene_retu[i].rtcnt;
				ene_chg_set(i, Mathf.Min(rtno, ene_retu_cnt - 1));
			}
		}

		/// <summary>
		/// 健在ライン到達（突破）：UOK を立てて健在数を数え、突破アニメ
		/// </summary>
		void my_unit_ok_chk(int uno)
		{
			// A player unit counts as through once ux is at or below the line, and is then placed
			// exactly on it.
			if (my_unit[uno].ux > my_ok_line) return;
			my_unit[uno].ux = my_ok_line;
			my_unit[uno].uflg |= UOK;
			my_usts.uok_cnt++;
			my_retu_cnt_add(my_unit[uno].ufno, false);
			uok_anm_set(0, uno);
		}

		void ene_unit_ok_chk(int uno)
		{
			if (ene_unit[uno].ux < ene_ok_line) return;
			ene_unit[uno].ux = ene_ok_line;
			ene_unit[uno].uflg |= UOK;
			ene_usts.uok_cnt++;
			ene_retu_cnt_add(ene_unit[uno].ufno, false);
			uok_anm_set(1, uno);
		}

		/// <summary>
		/// 撤退：UESC を立てて撤退数を数え、撤退アニメ
		/// </summary>
		void my_unit_esc(int uno)
		{
			// Effect flags are cleared along with setting the retreat bit.
			my_unit[uno].uflg |= UESC;
			my_unit[uno].ueflg = 0;
			my_usts.uesc_cnt++;
			my_retu_cnt_add(my_unit[uno].ufno, true);
			uesc_anm_set(0, uno);
		}

		void ene_unit_esc(int uno)
		{
			ene_unit[uno].uflg |= UESC;
			ene_unit[uno].ueflg = 0;
			ene_usts.uesc_cnt++;
			ene_retu_cnt_add(ene_unit[uno].ufno, true);
			uesc_anm_set(1, uno);
		}

		// 隊 fno の列の健在数／撤退数を増やす（retu_no_calc が使う mwk5/mwk51 は保存する）
		void my_retu_cnt_add(int fno, bool esc)
		{
			int w5 = mwk5, w51 = mwk51;
			int rt = my_retu_no_calc(fno);
			// If the squad is found in no column, the result is not below the count and no column
			// changes.
			if (rt < my_retu_cnt)
			{
				if (esc) my_retu[rt].rtesc++; else my_retu[rt].rtok++;
			}
			mwk5 = w5;
			mwk51 = w51;
		}

		void ene_retu_cnt_add(int fno, bool esc)
		{
			int w5 = mwk5, w51 = mwk51;
			int rt = ene_retu_no_calc(fno);
			if (rt < ene_retu_cnt)
			{
				if (esc) ene_retu[rt].rtesc++; else ene_retu[rt].rtok++;
			}
			mwk5 = w5;
			mwk51 = w51;
		}

		/// <summary>
		/// 0:まだ敵全滅ラインの内側　1:ラインに達した
		/// </summary>
		int ene_dead_line_chk(int ux)
		{
			// For example, an ux equal to the line already returns 1.
			return (ux <= ene_dead_line) ? 1 : 0;
		}

		/// <summary>
		/// IDマップ（16ドット升 16×8、Y は EUY から）で通れない升（0以外）に入ったユニットを、
		/// 自陣側の升の端へ戻す。map_sts bit0 が自軍、bit1 が敵軍。
		/// </summary>
		void idmap_chk(ref MC_my_work[] unitwk, int ucnt)
		{
			bool my = (map_sts & 0x01) != 0;
			// The loop stops after ucnt live units, and skips gone entries (0x80) without counting
			// them, so the array must hold at least ucnt live units.
			for (int i = 0; ucnt > 0; i++)
			{
				if ((unitwk[i].uflg & 0x80) != 0) continue;
				ucnt--;
				// MC_FUKU_X units are counted as seen but are not checked against the map.
				if ((unitwk[i].uflg & MC_FUKU_X) != 0) continue;
				// An ux of 37 falls in column 2 and a uy of EUY + 20 in row 1, which is cell 18;
				// the clamps put off-map positions in an edge cell.
				int col = Mathf.Clamp(unitwk[i].ux >> 4, 0, 15);
				int row = Mathf.Clamp((unitwk[i].uy - EUY) >> 4, 0, 7);
				if (idmap[row * 16 + col] == 0) continue;
				// A blocked player unit in column 2 moves to ux 48, the right edge of the cell; an
				// enemy unit moves to ux 31, one dot left of the cell.
				unitwk[i].ux = my ? (col + 1) * 16 : col * 16 - 1;
			}
		}

		/// <summary>
		/// 自軍の作戦前処理（ene_com_chk の自軍版）。指揮官が倒れた／撤退した時の通知と、
		/// 指揮官なしでの作戦の掛け直し。戻り値 0 で処理なし。
		/// </summary>
		int my_com_chk()
		{
			// This is a state machine kept in my_com_chk_state: the loop runs states until one
			// clears flag, then returns that state, and the next call resumes from it.
			bool flag = true;
			if (my_retu_cnt <= 0)
				return 0;
			while (flag)
			{
				switch (my_com_chk_state)
				{
				case 0:
					mess_sts &= ~1;
					init_wind(0, 0, 8, 3);
					// ssiki_no of 255 or more means the commander is already handled (case 32 sets
					// 255), so nothing more is done.
					if (my_siki.ssiki_no >= 255)
					{
						my_com_chk_state = S_BATTLE;
						break;
					}
					int index1 = my_siki.ssiki_adr;
					// 160 is 0x80 | 0x20: the commander is neither gone nor retreated, so there is
					// nothing to report.
					if ((my_unit[index1].uflg & 160) == 0)
					{
						my_com_chk_state = S_BATTLE;
						break;
					}
					// Gone without the retreat bit: state 20 shows the commander's own message
					// ssiki_dmess before the common one.
					if ((my_unit[index1].uflg & 32) == 0)
					{
						my_com_chk_state = 20;
						break;
					}
					mess_no = 1;
					my_com_chk_state = 30;
					break;
				case 20:
					mess_no = my_siki.ssiki_dmess;
					init_make_display(mc_my_ene_mess_disp_tbl);
					my_com_chk_state = 22;
					// Leaving the loop here lets the message show; the next call continues at
					// state 22.
					flag = false;
					break;
				case 22:
					mess_no = 0;
					my_com_chk_state = 30;
					break;
				case 30:
					init_make_display(mc_my_ene_mess_disp_tbl);
					my_com_chk_state = 32;
					flag = false;
					break;
				case 32:
					// Marking the commander as 255 makes later calls go straight from state 0 to
					// S_BATTLE.
					my_siki.ssiki_no = 255;
					mwk1 = 0;
					my_siki_data_set();
					// When mess_sts bit 2 is clear, the current tactic is set up again without a
					// commander (state 105); otherwise the state goes back to 0.
					if ((mess_sts & 4) == 0)
					{
						my_com_chk_state = 105;
						break;
					}
					my_com_chk_state = 34;
					break;
				case 34:
					my_com_chk_state = 0;
					flag = false;
					break;
				case 50:
					if (mwk6 == 0)
						return 0;
					my_com_chk_state = E_STR;
					break;
				case 100:
					my_com_chk_state = 105;
					break;
				case 105:
					com_adr.no = my_com.cmno;
					com_adr.adr = 0;
					// efect_sts bit 7 is set only while my_com_init runs; -129 is ~128, so the
					// next line clears it again.
					efect_sts |= 128;
					my_com_init(com_adr.no);
					efect_sts &= -129;
					my_com_chk_state = PROC_MAX;
					break;
				case 110:
					my_com_chk_state = 0;
					flag = false;
					break;
				}
			}
			// A non-zero value tells the caller that the check is still in progress.
			return my_com_chk_state;
		}

		//-- 作戦 37～46 の毎ターン処理（34～36 と同じく、動かさない作戦は my_com_0） --
		void my_com_37()	{ my_com_0(); }
		void my_com_38()	{ my_com_0(); }
		void my_com_39()	{ my_com_0(); }
		void my_com_40()	{ my_com_0(); }
		void my_com_41()	{ my_com_0(); }
		void my_com_44()	{ my_com_0(); }
		void my_com_45()	{ my_com_0(); }
		void ene_com_36()	{ ene_com_0(); }
		void ene_com_37()	{ ene_com_0(); }
		void ene_com_41()	{ ene_com_0(); }
		void ene_com_44()	{ ene_com_0(); }

		/// <summary>
		/// 作戦46：usts bit2（UESC_ON）の部隊だけが後退し、全滅ラインで撤退する
		/// </summary>
		void my_com_46()
		{
			// The normal turn runs first for all units; only the retreat below is extra.
			my_com_0();
			mwk1 = my_ucnt;
			for (int i = 0; mwk1 > 0; i++)
			{
				if ((my_unit[i].uflg & 0x80) != 0) continue;
				mwk1--;
				// Units with any of 0x70 set are skipped, and so are units whose UESC_ON bit is
				// clear.
				if ((my_unit[i].uflg & 0x70) != 0 || (my_unit[i].usts & UESC_ON) == 0) continue;
				// A player retreat moves toward larger X; my_unit_esc sets 0x20, so a unit that
				// reaches the line is skipped on later turns.
				my_unit[i].ux += my_speed_calc(i);
				if (my_unit[i].ux >= my_dead_line)
				{
					my_unit_esc(i);
				}
			}
		}

		void ene_com_46()
		{
			ene_com_0();
			mwk1 = ene_ucnt;
			for (int i = 0; mwk1 > 0; i++)
			{
				if ((ene_unit[i].uflg & 0x80) != 0) continue;
				mwk1--;
				if ((ene_unit[i].uflg & 0x70) != 0 || (ene_unit[i].usts & UESC_ON) == 0) continue;
				// This mirrors the player case: the enemy retreats toward smaller X and escapes at
				// or below its dead line.
				ene_unit[i].ux -= ene_speed_calc(i);
				if (ene_unit[i].ux <= ene_dead_line)
				{
					ene_unit_esc(i);
				}
			}
		}
	}
}
