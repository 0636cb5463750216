/*
 * Builds the mass-combat formations for both sides and places their units on the field. For each
 * side it fills a commander work record from the stat tables, and the enemy path also decodes a
 * formation record into rows (retu) and forms. Forms are filled with the strongest unassigned
 * units, the leader is spliced into its own form, and the units are spread along each form's line.
 * Later, emptied forms are dropped from rows and each unit's x offset from its row is recomputed.
 * The methods pass values through shared scratch fields (mwk*, rwk, value_data, acc16_ans), so a
 * caller must not expect those fields to survive a call.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using MassCombat;

namespace MassCombat
{
	public partial class MCMain
	{
		/// <summary>
		/// Loads the player commander record: bonus stats are zeroed and base stats come from
		/// mc_siki_b_data[0] when ssiki_no is 255, otherwise from mc_siki_data[ssiki_no]. mwk1
		/// picks the first (0) or second formation and command set.
		/// </summary>
		void my_siki_data_set ()
		{
			my_siki.ssiki_sstr = 0;
			my_siki.ssiki_sdef = 0;
			my_siki.ssiki_sspeed = 0;
			my_siki.ssiki_swiz = 0;

			int t = my_siki.ssiki_no;
			if (t == 255) {
				my_siki.ssiki_str = mc_siki_b_data [0].sstr;
				my_siki.ssiki_def = mc_siki_b_data [0].sdef;
				my_siki.ssiki_speed = mc_siki_b_data [0].sspeed;
				my_siki.ssiki_wiz = mc_siki_b_data [0].swiz;
				my_siki.ssiki_ueno = mc_siki_b_data [0].sueno;
				my_siki.ssiki_s2no = mc_siki_b_data [0].s2no;
				my_siki.ssiki_s2no1 = mc_siki_b_data [0].s2no1;
				my_siki.ssiki_smess = mc_siki_b_data [0].ssmess;
				my_siki.ssiki_dmess = mc_siki_b_data [0].sdmess;
			} else {
				my_siki.ssiki_str = mc_siki_data [t].sstr;
				my_siki.ssiki_def = mc_siki_data [t].sdef;
				my_siki.ssiki_speed = mc_siki_data [t].sspeed;
				my_siki.ssiki_wiz = mc_siki_data [t].swiz;
				my_siki.ssiki_ueno = mc_siki_data [t].sueno;
				my_siki.ssiki_s2no = mc_siki_data [t].s2no;
				my_siki.ssiki_s2no1 = mc_siki_data [t].s2no1;
				my_siki.ssiki_smess = mc_siki_data [t].ssmess;
				my_siki.ssiki_dmess = mc_siki_data [t].sdmess;
			}
			// A hero takes its formation and eight commands from the party work; anyone else takes
			// them from the scenario table entry s2no or s2no1.
			if (IsHero (my_siki.ssiki_no)) {
				/* default */
				if (mwk1 == 0) {
					my_siki.ssiki_form = GameCore.m_partyWork._combat_form1;
				} else {
					my_siki.ssiki_form = GameCore.m_partyWork._combat_form2;
				}
				// comcnt_get supplies each command's count. When flag 202 is set and id1 is 16,
				// the first NONE slot becomes JIGOKU_SP. The break then ends the loop, so the
				// slots after it are not copied from the party work.
				for (int i = 0; i < 8; i++) {
					int t1 = GameCore.m_partyWork._combat_ope1 [i];
					my_siki.ssiki_com [i] = t1;
					int t2 = comcnt_get (t1);
					my_siki.ssiki_comcnt [i] = t2;
					if (t1 == (int)MC_COMMAND.NONE) {
						if (GameCore.GetFlag (202) == (int)FLAG202.True) {
							if (id1 == 16) {
								my_siki.ssiki_com [i] = (int)MC_COMMAND.JIGOKU_SP;
								my_siki.ssiki_comcnt [i] = comcnt_get ((int)MC_COMMAND.JIGOKU_SP);
								break;
							}
						}
					}

				}
			} else {
				/* sinario */
				int s2;
				// twk2 and twk21 keep the chosen scenario entry. A second entry of 255 falls back
				// to the first and is written back into ssiki_s2no1, so later reads see the
				// fallback.
				if (mwk1 == 0) {
					s2 = twk2 = my_siki.ssiki_s2no;
				} else {
					s2 = twk21 = my_siki.ssiki_s2no1;
					if (twk21 == 255) {
						s2 = my_siki.ssiki_s2no1 = my_siki.ssiki_s2no;
					}
				}
				my_siki.ssiki_form = mc_siki2_data [s2].s2form;
				my_siki.ssiki_tadr = mc_siki2_data [s2].s2tadr;
				for (int i = 0; i < 8; i++) {
					int t1 = mc_siki2_data [s2].s2com [i];
					my_siki.ssiki_com [i] = t1;
					int t2 = comcnt_get (t1);
					my_siki.ssiki_comcnt [i] = t2;
					// Same substitution as the hero path, but the empty marker is 255, the flag is
					// 203, id1 must be 18 to 20, and the command is QUEEN_SP.
					if (t1 == 255) {
						if (GameCore.GetFlag (203) == (int)FLAG203.True) {
							if (id1 >= 18 && id1 <= 20) {
								my_siki.ssiki_com [i] = (int)MC_COMMAND.QUEEN_SP;
								my_siki.ssiki_comcnt [i] = comcnt_get ((int)MC_COMMAND.QUEEN_SP);
								break;
							}
						}
					}
				}
			}
			// When bit 7 of scenario byte sadr+23 is set, byte sadr+24 overrides the leader
			// graphic. An index past the end of mc_unit_cgx_vct is clamped to 32.
			if ((mc_sinario_data [sadr + 23] & (1 << 7)) != 0) {
				my_siki.ssiki_ueno = mc_sinario_data [sadr + 24];
				if (my_siki.ssiki_ueno >= mc_unit_cgx_vct.Length) {
					my_siki.ssiki_ueno = 32;
				}
			}
		}

		/// <summary>
		/// Fills mwk3 slots of form index with the strongest unassigned units (ufno 255), ranked by
		/// stat serch_no (0 str, 1 def, 2 speed, 3 wiz), and bumps the matching counter on the
		/// form. Each chosen unit gets ufno = mwk1, and its index is written to my_form from faadr
		/// onward, so mwk1 and mwk3 must be set before the call.
		/// </summary>
		void _my_udata_serch (int serch_no, int index)
		{
			int adr = my_form_adr [index].faadr;
			switch (serch_no) {
			case 0:
				my_form_adr [index].atk++;
				break;
			case 1:
				my_form_adr [index].def++;
				break;
			case 2:
				my_form_adr [index].spd++;
				break;
			case 3:
				my_form_adr [index].moral++;
				break;
			}
			for (int i = 0; i < mwk3; i++) {
				mwk4 = my_ucnt; /* unit count */
				mwk5 = 0;
				mwk8 = 0;
				int t = mwk8;
				for (int j = 0; j < mwk4; j++) {
					if (my_unit [t].ufno == 255) {
						int ud = -1;
						switch (serch_no) {
						case 0:
							ud = my_unit [t].ustr;
							break;
						case 1:
							ud = my_unit [t].udef;
							break;
						case 2:
							ud = my_unit [t].uspeed;
							break;
						case 3:
							ud = my_unit [t].uwiz;
							break;
						}
						// The >= lets a later unit win a tie. For example, with str 5, 7, 7 the
						// unit at index 2 is taken first, then index 1.
						if (ud >= mwk8) {
							mwk8 = ud;
							mwk9 = t;
							mwk51 = mwk5;
						}
					}
					t++;
					mwk5++;
				}
				// mwk51 is the scan position, which equals the unit index t because both start at
				// 0 and advance together.
				my_unit [mwk9].ufno = mwk1;
				my_form [adr] = mwk51;
				adr++;
			}
		}

		/// <summary>
		/// Enemy counterpart of _my_udata_serch that fills ene_form from ene_unit. It does not bump
		/// the form's stat counters.
		/// </summary>
		void _ene_udata_serch (int serch_no, int index)
		{
			int adr = ene_form_adr [index].faadr;
			for (int i = 0; i < mwk3; i++) {
				mwk4 = ene_ucnt; /* unit count */
				mwk5 = 0;
				mwk8 = 0;
				int t = mwk8;
				for (int j = 0; j < mwk4; j++) {
					if (ene_unit [t].ufno == 255) {
						int ud = -1;
						switch (serch_no) {
						case 0:
							ud = ene_unit [t].ustr;
							break;
						case 1:
							ud = ene_unit [t].udef;
							break;
						case 2:
							ud = ene_unit [t].uspeed;
							break;
						case 3:
							ud = ene_unit [t].uwiz;
							break;
						}
						if (ud >= mwk8) {
							mwk8 = ud;
							mwk9 = t;
							mwk51 = mwk5;
						}
					}
					t++;
					mwk5++;
				}
				ene_unit [mwk9].ufno = mwk1;
				ene_form [adr] = mwk51;
				adr++;
			}
		}

		/// <summary>
		/// Writes mwk3 at position y of my_form (type 0) or ene_form (any other type). The cnt
		/// entries after it each shift one slot right, and the entry that was at y+cnt is dropped.
		/// </summary>
		void _siki_no_set (int type, int y, int cnt)
		{
			if (type == 0) {
				mwk5 = my_form [y];
				my_form [y] = mwk3;
				y++;
				// Example: [A,B,C,D] with y 0, cnt 2 and mwk3 L becomes [L,A,B,D], and C is left
				// in mwk5.
				for (int i = 0; i < cnt; i++) {
					int t = my_form [y];
					my_form [y] = mwk5;
					mwk5 = t;
					y++;
				}
			} else {
				mwk5 = ene_form [y];
				ene_form [y] = mwk3;
				y++;
				for (int i = 0; i < cnt; i++) {
					int t = ene_form [y];
					ene_form [y] = mwk5;
					mwk5 = t;
					y++;
				}

			}
		}

		/// <summary>
		/// Enemy commander setup. Stats are loaded the same way as the player's, but the formation
		/// entry is picked at random.
		/// </summary>
		void ene_siki_data_set ()
		{
			ene_siki.ssiki_sstr = 0;
			ene_siki.ssiki_sdef = 0;
			ene_siki.ssiki_sspeed = 0;
			ene_siki.ssiki_swiz = 0;

			int t = ene_siki.ssiki_no;
			if (t == 255) {
				ene_siki.ssiki_str = mc_siki_b_data [0].sstr;
				ene_siki.ssiki_def = mc_siki_b_data [0].sdef;
				ene_siki.ssiki_speed = mc_siki_b_data [0].sspeed;
				ene_siki.ssiki_wiz = mc_siki_b_data [0].swiz;
				ene_siki.ssiki_ueno = mc_siki_b_data [0].sueno;
				ene_siki.ssiki_s2no = mc_siki_b_data [0].s2no;
				ene_siki.ssiki_s2no1 = mc_siki_b_data [0].s2no1;
				ene_siki.ssiki_smess = mc_siki_b_data [0].ssmess;
				ene_siki.ssiki_dmess = mc_siki_b_data [0].sdmess;
			}
			/* NO255(EX) */
			else {
				ene_siki.ssiki_str = mc_siki_data [t].sstr;
				ene_siki.ssiki_def = mc_siki_data [t].sdef;
				ene_siki.ssiki_speed = mc_siki_data [t].sspeed;
				ene_siki.ssiki_wiz = mc_siki_data [t].swiz;
				ene_siki.ssiki_ueno = mc_siki_data [t].sueno;
				ene_siki.ssiki_s2no = mc_siki_data [t].s2no;
				ene_siki.ssiki_s2no1 = mc_siki_data [t].s2no1;
				ene_siki.ssiki_smess = mc_siki_data [t].ssmess;
				ene_siki.ssiki_dmess = mc_siki_data [t].sdmess;
			}

			// rwk under 60 selects entry s2no. Otherwise s2no1 is used, falling back to s2no and
			// writing it back when s2no1 is 255.
			rnd_calc (E_STR);
			int s2;
			if (rwk < 60) {
				s2 = ene_siki.ssiki_s2no;
			} else {
				s2 = ene_siki.ssiki_s2no1;
				if (s2 == 255) {
					s2 = ene_siki.ssiki_s2no;
					ene_siki.ssiki_s2no1 = s2;
				}
			}
			ene_siki.ssiki_form = mc_siki2_data [s2].s2form;
			/* Tekisi */
			ene_siki.ssiki_tadr = mc_siki2_data [s2].s2tadr;
			// The first command of the shared mc_siki2_data entry is overwritten with 12 before
			// the copy. Every enemy using this entry therefore starts with command 12, and later
			// readers of the table see it too.
			mc_siki2_data [s2].s2com [0] = 12;
			for (int i = 0; i < 8; i++) {
				int t1 = mc_siki2_data [s2].s2com [i];
				ene_siki.ssiki_com [i] = t1;
				int t2 = comcnt_get (t1);
				ene_siki.ssiki_comcnt [i] = t2;
			}
			if ((mc_sinario_data [sadr + 23] & (1 << 7)) != 0) {
				ene_siki.ssiki_ueno = mc_sinario_data [sadr + 24];
				if (ene_siki.ssiki_ueno >= mc_unit_cgx_vct.Length) {
					ene_siki.ssiki_ueno = 32;
				}
			}
		}

		/// <summary>
		/// Decodes the enemy formation record and builds rows, form positions, per-form unit counts
		/// and the unit-to-slot list ene_form. It ends by initialising the leader's first command.
		/// </summary>
		void ene_form_make ()
		{
			int x, y, xx, yy;
			int adr;
			int work;

			ene_siki_data_set ();
			/* Form_data prellot wo kimeru */
			int form_no = ene_siki.ssiki_form;
			// The record holds six stat bytes, a leader form byte and a row count. Then come two
			// mask bytes per row, a form count, two position bytes per form, one weight byte per
			// form and one sort-stat byte per form, read in that order.
			adr = mc_form_vct_tbl [form_no];

			/* data_set */
			ene_siki.ssiki_strp = mc_form_data [adr];
			ene_siki.ssiki_strp1 = mc_form_data [adr + 1];
			ene_siki.ssiki_defp = mc_form_data [adr + 2];
			ene_siki.ssiki_defp1 = mc_form_data [adr + 3];
			ene_siki.ssiki_speedp = mc_form_data [adr + 4];
			ene_siki.ssiki_speedp1 = mc_form_data [adr + 5];

			ene_siki.ssiki_fno = mc_form_data [adr + 6];
			mwk2 = ene_retu_cnt = mc_form_data [adr + 7];
			adr += 8;

			// Each row's 16-bit mask is little-endian, and every set bit gives a form number. For
			// example, bytes 0x05,0x00 give rtno {0,2} and rtcnt 2.
			for (int k = 0; k < mwk2; k++) {
				mwk3 = 0;
				mwk4 = 0;
				mwk5 = mc_form_data [adr + 1];
				mwk5 <<= 8;
				mwk5 |= mc_form_data [adr];
				while (mwk5 != 0) {
					if ((mwk5 & 0x01) != 0) {
						ene_retu [k].rtno [mwk3] = mwk4;
						mwk3++;
					}
					mwk4++;
					mwk5 >>= 1;
				}
				ene_retu [k].rtcnt = mwk3;
				ene_retu [k].rtok = 0;
				ene_retu [k].rtesc = 0;
				adr += 2;
			}
			ene_keep_x1 = 0;
			ene_keep_x2 = 0;
			ene_keep_y = 0;
			ene_form_cnt = mc_form_data [adr];
			mwk2 = ene_form_cnt;
			adr += 1;

			//Def Move point
			for (int i = 0; i < mwk2; i++) {
				// The low nibble times 8 gives y, so nibble 3 gives y 24. x is the MY_GRAF_EX bits
				// shifted right once. The first byte is the start point and the second the end
				// point.
				x = (mc_form_data [adr] & MY_GRAF_EX) >> 1;
				y = (mc_form_data [adr] & 0x0f) << 3;
				xx = (mc_form_data [adr + 1] & MY_GRAF_EX) >> 1;
				yy = (mc_form_data [adr + 1] & 0x0f) << 3;
				ene_form_adr [i].fax = x;
				ene_form_adr [i].fay = y;
				ene_form_adr [i].faxx = xx;
				ene_form_adr [i].fayy = yy;
				adr += 2;
			}

			/* reset reader's work */
			if (ene_siki.ssiki_no < 255) {
				// The leader unit belongs to the form in the low nibble of ssiki_fno. The high
				// nibble chooses where it is inserted later.
				int ladr = ene_siki.ssiki_adr;
				ene_unit [ladr].ufno = ene_siki.ssiki_fno & 0x0f;
			}

			mwk2 = ene_form_cnt;
			mwk3 = 0;
			work = adr;
			//Reset Unit count
			for (int i = 0; i < mwk2; i++) {
				// Sums the form weights. The next line turns ene_ucnt into units per weight in 8.8
				// fixed point, with a divisor of at least 1 so zero weights do not divide by zero.
				mwk3 += mc_form_data [work];
				work++;
			}
			/* don't arrange nicely, so multiple for Rought count*/
			acc16_b = (ene_ucnt << 8) / Mathf.Max (mwk3, 1);
			mwk3 = 0;
			mwk4 = 0;
			mwk5 = 0;

			// Each form gets the integer part of weight times that rate, at least 1. For example,
			// with 7 units and weights 1,1,1 the rate is 1792/3 = 597, so each form gets 2.
			for (int i = 0; i < mwk2; i++) {
				acc8_a = mc_form_data [adr];
				if (acc8_a >= mwk5) {
					mwk5 = acc8_a;
					mwk4 = i;
				}
				acc16_ans = acc8_a * acc16_b;
				work = (acc16_ans & 0xff00) >> 8;
				if (work <= 0)
					work = 1;
				ene_form_adr [i].facnt = work;
				mwk3 += work;
				// A form that would push the total past ene_ucnt gets 0 instead.
				if (mwk3 > ene_ucnt) {
					mwk3 -= ene_form_adr [i].facnt;
					ene_form_adr [i].facnt = 0;
				}
				adr++;
			}
			// Units lost to rounding go to the heaviest form, with ties going to the later one. In
			// the example, form 2 rises to 3, giving 2,2,3.
			if (ene_ucnt > mwk3) {
				ene_form_adr [mwk4].facnt += (ene_ucnt - mwk3);
			}
			// faadr is each form's start offset in ene_form, filled below as a running sum.
			ene_form_adr [0].faadr = 0;
			{		//this part for HP etc.. status
				int t_a = 0;
				mwk2 = ene_form_cnt;
				// mwk21 counts down once per form, so it reaches 0 exactly at the leader's form.
				// mwk1 tracks the form index that _ene_udata_serch stamps into ufno.
				mwk21 = ene_siki.ssiki_fno & 0x0f;
				mwk1 = 0;			//ForCnt

				if (ene_siki.ssiki_no < 255) {
					// The leader's form must keep at least one slot, so it takes one from form 0
					// if it has none.
					if (ene_form_adr [mwk21].facnt <= 0) {
						ene_form_adr [mwk21].facnt++;
						ene_form_adr [0].facnt--;
					}

				}

				//this part for Sorce
				for (int i = 0; i < mwk2; i++) {
					if (ene_form_adr [i].facnt != 0) {
						mwk3 = ene_form_adr [i].facnt;
						// One slot in the leader's form is held back for the leader, who is
						// inserted after the search.
						if (mwk21 == 0 && ene_siki.ssiki_no < 255) {
							mwk3--;
						}
						if (mwk3 > 0) {
							switch (mc_form_data [adr]) {
							case 0:
								_ene_udata_serch (0, i);
								break;
							case 1:
								_ene_udata_serch (1, i);
								break;
							case 2:
								_ene_udata_serch (2, i);
								break;
							case 3:
								_ene_udata_serch (3, i);
								break;
							}
						}
					}
					adr++;

					t_a = ene_form_adr [i].facnt;
					if (t_a == 0) {
						t_a++;
					}
					// An empty form still reserves one slot in ene_form. This writes entry i+1, so
					// ene_form_adr needs room for ene_form_cnt+1 entries.
					ene_form_adr [i + 1].faadr = t_a + ene_form_adr [i].faadr;
					mwk1++;
					mwk21--;
				}
				//this part for Command
				if (ene_siki.ssiki_no < 255) {
					int ax = ene_siki.ssiki_fno & 0x0f;
					// mwk2 is the number of non-leader members. The high nibble of ssiki_fno
					// places the leader in the middle (0), at the front (1) or at the end (2) of
					// the form. For example, with facnt 5, middle placement turns [a,b,c,d,_] into
					// [a,b,L,c,d], so only the unused last slot is dropped.
					mwk2 = ene_form_adr [ax].facnt - 1;
					ax = ene_form_adr [ax].faadr;
					mwk3 = ene_siki.ssiki_uno;
					switch (ene_siki.ssiki_fno >> 4) {
					case 0:
						_siki_no_set (1, ax + (mwk2 >> 1), mwk2 - (mwk2 >> 1));
						break;
					case 1:
						_siki_no_set (1, ax, mwk2);
						break;
					case 2:
						_siki_no_set (1, ax + mwk2, 0);
						break;
					}
				}
			}
			//Leader COM set
			com_adr.no = ene_siki.ssiki_com [0];
			com_adr.adr = 0;
			// Bit 0x80 of efect_sts is set only while com_init_tbl runs for the leader command.
			efect_sts = 0x80;
			com_init_tbl (com_adr.no, 1);
			efect_sts &= ~0x80;
		}

		/// <summary>
		/// Places the player units. The leader's graphic is set first, and its size flag is 2 when
		/// the graphic number is 30 or more. Then each non-empty form's units are spread from its
		/// start point to its end point.
		/// </summary>
		void my_unit_set ()
		{
			int point;
			int t;

			//Leader ueno
			if (my_siki.ssiki_no < 255) {
				t = my_siki.ssiki_adr;
				my_unit [t].uosize = 0;
				my_unit [t].ueno = my_siki.ssiki_ueno;
				if (my_siki.ssiki_ueno >= 30) {
					my_unit [t].uosize = 2;
				}

			}
			mwk2 = my_form_cnt;
			point = 0;
			{
				for (int j = 0; j < mwk2; j++) {
					mwk3 = my_form_adr [point].facnt;
					if (mwk3 > 0) {
						mwk3--;
						// Coordinates are in 8.8 fixed point, offset by 128 in x and 72 in y.
						// rate_calc leaves in acc16_ans the per-unit step between start and end
						// across mwk3 gaps.
						mwk4 = my_form_adr [point].fax + 128 << 8;
						mwk8 = mwk4;
						mwk9 = my_form_adr [point].faxx + 128 << 8;
						rate_calc (mwk8, mwk9, mwk3);
						mwk5 = acc16_ans;
						mwk6 = my_form_adr [point].fay + 72 << 8;
						mwk8 = mwk6;
						mwk9 = my_form_adr [point].fayy + 72 << 8;
						rate_calc (mwk8, mwk9, mwk3);
						mwk7 = acc16_ans;
						// point briefly becomes the form's offset into my_form and is restored
						// from t afterwards. That way the outer loop still steps through the forms
						// in order.
						t = point;
						point = my_form_adr [point].faadr;
						//ここから Form
						mwk81 = (mwk8 >> 3) & 0xff00;
						mwk3++;		//ノルマ触ると変わるので、罠が出来てしまう
						// mwk81 comes from the y start value and sets the random x jitter range.
						// Player units are shifted left by the jitter, and uy, uty and usy all
						// start on the same row.
						for (int i = 0; i < mwk3; i++) {
							int u = my_form [point];
							rnd_calc (mwk81);
							my_unit [u].ux = (mwk4 - rwk) >> 8;
							mwk4 += mwk5;
							my_unit [u].uy = mwk6 >> 8;
							my_unit[u].uty = my_unit[u].uy;
							my_unit[u].usy = my_unit[u].uy;
							mwk6 += mwk7;
							point++;
						}
						point = t;
					}
					point++;
				}
			}

		}

		/// <summary>
		/// Enemy version of my_unit_set. x is measured leftward from ENE_DEFAULT_X and the jitter
		/// is added rather than subtracted.
		/// </summary>
		void ene_unit_set ()
		{
			int point;
			int t;

			//Leader ueno
			if (ene_siki.ssiki_no < 255) {
				t = ene_siki.ssiki_adr;
				ene_unit [t].uosize = 0;

				// When id1 is MESS_AWAY3, the leader keeps its current graphic.
				if (id1 != MESS_AWAY3) {
					ene_unit [t].ueno = ene_siki.ssiki_ueno;
					if (ene_siki.ssiki_ueno >= 30) {
						ene_unit [t].uosize = 2;
					}
				}

			}
			//大隊ループ
			mwk2 = ene_form_cnt;
			point = 0;
			{
				for (int j = 0; j < mwk2; j++) {
					mwk3 = ene_form_adr [point].facnt;
					if (mwk3 > 0) {
						mwk3--;
						mwk4 = ENE_DEFAULT_X - ene_form_adr [point].fax << 8;
						mwk8 = mwk4;
						mwk9 = ENE_DEFAULT_X - ene_form_adr [point].faxx << 8;
						rate_calc (mwk8, mwk9, mwk3);
						mwk5 = acc16_ans;
						mwk6 = ene_form_adr [point].fay + 72 << 8;
						mwk8 = mwk6;
						mwk9 = ene_form_adr [point].fayy + 72 << 8;
						rate_calc (mwk8, mwk9, mwk3);
						mwk7 = acc16_ans;
						t = point;
						point = ene_form_adr [point].faadr;
						mwk81 = (mwk8 >> 3) & 0xff00;
						mwk3++;		//ノルマ触ると変わるので、罠が出来てしまう
						for (int i = 0; i < mwk3; i++) {
							int u = ene_form [point];
							rnd_calc (mwk81);
							ene_unit [u].ux = (mwk4 + rwk) >> 8;
							mwk4 += mwk5;
							ene_unit [u].uy = mwk6 >> 8;
							ene_unit [u].uty = ene_unit[u].uy;
							ene_unit [u].usy = ene_unit[u].uy;
							mwk6 += mwk7;
							point++;
						}
						point = t;
					}
					point++;
				}
			}
		}

		/// <summary>
		/// Compacts the player rows. Forms with no units are removed from each row, and a row is
		/// removed when it has no forms or when rtok, rtesc or their sum reaches its unit total.
		/// The reasons for removal are ORed into mwk6 (1 empty, 2 by rtok, 4 by rtesc or both).
		/// </summary>
		void my_retu_chk ()
		{
			mwk1 = my_retu_cnt;
			mwk11 = 0;
			mwk3 = 0;
			mwk6 = 0;
			for (int i = 0; i < mwk1; i++) {
				int rt = mwk3;
				mwk2 = my_retu [rt].rtcnt;
				int fno = 0;
				mwk4 = 0;
				mwk5 = 0;
				// Surviving form numbers are packed to the front of rtno while mwk5 sums their
				// unit counts. For example, forms {0,2} with counts 3 and 0 leave rtno {0} and a
				// total of 3.
				for (int j = 0; j < mwk2; j++) {
					fno = my_retu [rt].rtno [j];
					if (my_form_adr [fno].facnt == 0) {
						my_retu [rt].rtcnt--;
					} else {
						mwk5 += my_form_adr [fno].facnt;
						my_retu [rt].rtno [mwk4] = fno;
						mwk4++;
					}
				}
				int result = 0;
				if (mwk4 == 0) {
					result = 1;
				} else if (my_retu [mwk3].rtok >= mwk5) {
					result = 2;
				} else if (my_retu [mwk3].rtesc >= mwk5) {
					result = 4;
				} else if (my_retu [mwk3].rtok + my_retu [mwk3].rtesc >= mwk5) {
					result = 4;
				}
				// A removed row is overwritten by shifting the later rows down, so mwk3 stays put
				// and next examines the row shifted into its place.
				if (result != 0) {
					mwk6 |= result;
					fno = mwk3;
					my_retu_cnt--;
					if (my_retu_cnt == mwk11) {
						break;
					}
					// The rows after the current one number my_retu_cnt minus mwk11, the rows kept
					// so far, because the current index equals mwk11.
					mwk2 = my_retu_cnt - mwk11;
					for (int k = fno; k < fno + mwk2; k++) {
						my_retu [k].rtcnt = my_retu [k + 1].rtcnt;
						my_retu [k].rtok = my_retu [k + 1].rtok;
						my_retu [k].rtesc = my_retu [k + 1].rtesc;
						for (int j = 0; j < 16; j++) {
							my_retu [k].rtno [j] = my_retu [k + 1].rtno [j];
						}
						my_retu [k].rtx = my_retu [k + 1].rtx;
					}
				} else {
					mwk3++;
					mwk11++;
				}
			}
		}

		/// <summary>
		/// Enemy counterpart of my_retu_chk on ene_retu and ene_form_adr.
		/// </summary>
		void ene_retu_chk ()
		{
			mwk1 = ene_retu_cnt;
			mwk11 = 0;
			mwk3 = 0;
			mwk6 = 0;
			for (int i = 0; i < mwk1; i++) {
				int rt = mwk3;
				mwk2 = ene_retu [rt].rtcnt;
				int fno = 0;
				mwk4 = 0;
				mwk5 = 0;
				for (int j = 0; j < mwk2; j++) {
					fno = ene_retu [rt].rtno [j];
					if (ene_form_adr [fno].facnt == 0) {
						ene_retu [rt].rtcnt--;
					} else {
						mwk5 += ene_form_adr [fno].facnt;
						ene_retu [rt].rtno [mwk4] = fno;
						mwk4++;
					}
				}
				int result = 0;
				if (mwk4 == 0) {
					result = 1;
				} else if (ene_retu [mwk3].rtok >= mwk5) {
					result = 2;
				} else if (ene_retu [mwk3].rtesc >= mwk5) {
					result = 4;
				} else if (ene_retu [mwk3].rtok + ene_retu [mwk3].rtesc >= mwk5) {
					result = 4;
				}
				if (result != 0) {
					mwk6 |= result;
					fno = mwk3;
					ene_retu_cnt--;
					if (ene_retu_cnt == mwk11) {
						break;
					}
					mwk2 = ene_retu_cnt - mwk11;
					for (int k = fno; k < fno + mwk2; k++) {
						ene_retu [k].rtcnt = ene_retu [k + 1].rtcnt;
						ene_retu [k].rtok = ene_retu [k + 1].rtok;
						ene_retu [k].rtesc = ene_retu [k + 1].rtesc;
						for (int j = 0; j < 16; j++) {
							ene_retu [k].rtno [j] = ene_retu [k + 1].rtno [j];
						}
						ene_retu [k].rtx = ene_retu [k + 1].rtx;
					}
				} else {
					mwk3++;
					mwk11++;
				}
			}
		}

		/// <summary>
		/// Stores each player row's x distance from row 0. xlr is 1 when the row lies at a smaller
		/// x. For example, row 0 at 100 and row 1 at 80 give xval 20 and xlr 1.
		/// </summary>
		void my_retu_x_calc ()
		{
			mwk1 = my_retu_cnt;
			mwk11 = 0;
			my_retu_xy (mwk11);
			mwk2 = value_data;
			my_retu_x [0].xlr = 0;
			my_retu_x [0].xval = 0;
			for (int i = 1; i < mwk1; i++) {
				mwk11++;
				my_retu_x [i].xlr = 0;
				my_retu_xy (mwk11);
				mwk3 = value_data - mwk2;
				if (mwk3 < 0) {
					mwk3 = -mwk3;
					my_retu_x [i].xlr = 1;
				}
				my_retu_x [i].xval = mwk3;
			}
		}

		void ene_retu_x_calc ()
		{
			mwk1 = ene_retu_cnt;
			mwk11 = 0;
			ene_retu_xy (mwk11);
			mwk2 = value_data;
			ene_retu_x [0].xlr = 0;
			ene_retu_x [0].xval = 0;
			for (int i = 1; i < mwk1; i++) {
				mwk11++;
				ene_retu_x [i].xlr = 0;
				ene_retu_xy (mwk11);
				mwk3 = value_data - mwk2;
				if (mwk3 < 0) {
					mwk3 = -mwk3;
					ene_retu_x [i].xlr = 1;
				}
				ene_retu_x [i].xval = mwk3;
			}
		}

		/// <summary>
		/// Returns the index of the first row listing form fno, or my_retu_cnt when none does. The
		/// result is also left in mwk5.
		/// </summary>
		int my_retu_no_calc (int fno)
		{
			mwk5 = 0;
			mwk51 = my_retu_cnt;
			for (int i = 0; i < mwk51; i++) {
				int cnt = my_retu [i].rtcnt;
				for (int j = 0; j < cnt; j++) {
					if (my_retu [i].rtno [j] == fno) {
						return mwk5;
					}
				}
				mwk5++;
			}
			return mwk5;
		}

		int ene_retu_no_calc (int fno)
		{
			mwk5 = 0;
			mwk51 = ene_retu_cnt;
			for (int i = 0; i < mwk51; i++) {
				int cnt = ene_retu [i].rtcnt;
				for (int j = 0; j < cnt; j++) {
					if (ene_retu [i].rtno [j] == fno) {
						return mwk5;
					}
				}
				mwk5++;
			}
			return mwk5;
		}

		/// <summary>
		/// For each player unit, records its x distance from its row's x (value_data from
		/// my_retu_xy) as a magnitude and a direction, with xlr 1 when the unit is left of the row.
		/// </summary>
		void my_unit_x_calc ()
		{
			int ldx;
			int adr;

			mwk21 = 0;
			adr = 0;
			mwk1 = my_retu_cnt;
			{
				for (int i = 0; i < mwk1; i++) {
					mwk2 = my_retu [adr].rtcnt;
					my_retu_xy (mwk21);			//Retu
					for (int j = 0; j < mwk2; j++) {
						int t = my_retu [adr].rtno [j];
						mwk3 = my_form_adr [t].facnt;
						ldx = my_form_adr [t].faadr;
						int ext = 0;
						// Units with uflg bit 0x80 are stepped over without counting toward facnt,
						// so the walk can run past facnt slots. Units with MC_FUKU_X are counted
						// but keep their offsets.
						while (mwk3 > 0) {
							t = my_form [ldx + ext];
							if ((my_unit [t].uflg & 0x80) == 0) {
								mwk3--;
								if ((my_unit [t].uflg & MC_FUKU_X) == 0) {
									mwk4 = 0;
									int xx = my_unit [t].ux - value_data;
									if (xx < 0) {
										mwk4 = 1;
									}
									my_unit [t].usx.xval = Mathf.Abs (xx);
									my_unit [t].usx.xlr = mwk4;
								}
							}
							ext++;
						}
					}

					mwk21++;
					adr++;
				}
			}
		}

		/// <summary>
		/// Enemy counterpart of my_unit_x_calc.
		/// </summary>
		void ene_unit_x_calc ()
		{
			int ldx;
			int adr;

			mwk21 = 0;
			adr = 0;
			mwk1 = ene_retu_cnt;
			{
				for (int i = 0; i < mwk1; i++) {
					mwk2 = ene_retu [adr].rtcnt;
					ene_retu_xy (mwk21);		//Retu
					// Unlike the player version, each row's x is also saved in rtx.
					ene_retu [adr].rtx = value_data;
					for (int j = 0; j < mwk2; j++) {
						int t = ene_retu [adr].rtno [j];
						mwk3 = ene_form_adr [t].facnt;
						ldx = ene_form_adr [t].faadr;
						int ext = 0;
						while (mwk3 > 0) {
							t = ene_form [ldx + ext];
							if ((ene_unit [t].uflg & 0x80) == 0) {
								mwk3--;
								if ((ene_unit [t].uflg & MC_FUKU_X) == 0) {
									mwk4 = 0;
									int xx = ene_unit [t].ux - value_data;
									if (xx < 0) {
										mwk4 = 1;
									}
									ene_unit [t].usx.xval = Mathf.Abs (xx);
									ene_unit [t].usx.xlr = mwk4;
								}
							}
							ext++;
						}
					}

					mwk21++;
					adr++;
				}
			}
		}

		/// <summary>
		/// When bit 0 of the scenario byte at sadr is set, every player unit whose uid shares a bit
		/// with the mask at sadr+1 is rescaled. percent_calc scales HP, str, def, speed and wiz
		/// using bytes sadr+2 to sadr+6.
		/// </summary>
		void my_max_set ()
		{
			int adr = sadr;
			byte t = mc_sinario_data [adr];
			if ((t & 0x01) != 0) {
				mwk2 = mc_sinario_data [adr + 1];
				mwk1 = my_ucnt1;
				int maxwk = 0;
				for (int i = 0; i < mwk1; i++) {
					if ((my_unit [maxwk].uid & mwk2) != 0) {
						// percent_calc returns through rwk, and both the maximum (…1) and current
						// value take the result.
						percent_calc (my_unit [maxwk].uhp1, mc_sinario_data [adr + 2]);
						my_unit [maxwk].uhp1 = rwk;
						my_unit [maxwk].uhp = rwk;
						percent_calc (my_unit [maxwk].ustr1, mc_sinario_data [adr + 3]);
						my_unit [maxwk].ustr1 = rwk;
						my_unit [maxwk].ustr = rwk;
						percent_calc (my_unit [maxwk].udef1, mc_sinario_data [adr + 4]);
						my_unit [maxwk].udef1 = rwk;
						my_unit [maxwk].udef = rwk;
						percent_calc (my_unit [maxwk].uspeed1, mc_sinario_data [adr + 5]);
						my_unit [maxwk].uspeed1 = rwk;
						my_unit [maxwk].uspeed = rwk;
						percent_calc (my_unit [maxwk].uwiz1, mc_sinario_data [adr + 6]);
						my_unit [maxwk].uwiz1 = rwk;
						my_unit [maxwk].uwiz = rwk;
					}
					maxwk++;
				}
			}
		}

		/// <summary>
		/// Enemy version of my_max_set. It reads at sadr1 and is enabled by bit 1 instead of bit 0.
		/// </summary>
		void ene_max_set ()
		{
			int adr = sadr1;
			byte t = mc_sinario_data [adr];
			if ((t & 0x02) != 0) {
				mwk2 = mc_sinario_data [adr + 1];
				mwk1 = ene_ucnt1;
				int maxwk = 0;
				for (int i = 0; i < mwk1; i++) {
					if ((ene_unit [maxwk].uid & mwk2) != 0) {
						percent_calc (ene_unit [maxwk].uhp1, mc_sinario_data [adr + 2]);
						ene_unit [maxwk].uhp1 = rwk;
						ene_unit [maxwk].uhp = rwk;
						percent_calc (ene_unit [maxwk].ustr1, mc_sinario_data [adr + 3]);
						ene_unit [maxwk].ustr1 = rwk;
						ene_unit [maxwk].ustr = rwk;
						percent_calc (ene_unit [maxwk].udef1, mc_sinario_data [adr + 4]);
						ene_unit [maxwk].udef1 = rwk;
						ene_unit [maxwk].udef = rwk;
						percent_calc (ene_unit [maxwk].uspeed1, mc_sinario_data [adr + 5]);
						ene_unit [maxwk].uspeed1 = rwk;
						ene_unit [maxwk].uspeed = rwk;
						percent_calc (ene_unit [maxwk].uwiz1, mc_sinario_data [adr + 6]);
						ene_unit [maxwk].uwiz1 = rwk;
						ene_unit [maxwk].uwiz = rwk;
					}
					maxwk++;
				}
			}
		}

		/// <summary>
		/// Moves every enemy unit in a listed form to ene_dead_line plus a random offset from
		/// rnd_calc(13). Each unit's old position is saved in utx and uty.
		/// </summary>
		void ene_unit_left ()
		{
			int ldx;
			int fcnt;
			int mat;

			mwk1 = ene_retu_cnt;
			ene_retu_xy (0);
			mwk21 = 0;
			{
				for (int i = 0; i < mwk1; i++) {
					mwk2 = ene_retu [i].rtcnt;
					for (int j = 0; j < mwk2; j++) {
						fcnt = ene_retu [i].rtno [j];
						mwk3 = ene_form_adr [fcnt].facnt;
						if (mwk3 != 0) {
							mat = ene_form_adr [fcnt].faadr;
							for (int k = 0; k < mwk3; k++) {
								ldx = ene_form [mat + k];
								rnd_calc (13);
								ene_unit [ldx].utx = ene_unit [ldx].ux;
								ene_unit [ldx].uty = ene_unit [ldx].uy;
								ene_unit [ldx].ux = ene_dead_line + rwk;
								// value_data holds the distance moved, old x minus new x, for
								// ene_com9_sub.
								value_data = ene_unit [ldx].utx - ene_unit [ldx].ux;
								ene_com9_sub (ldx, 0);
							}
						}
					}
					mwk21++;
				}
			}
		}

		/// <summary>
		/// Walks the unit array until ucnt units without flag 0x80 have been seen. For those
		/// without MC_FUKU_X it clears uflg bits 4 and 0, so flagged units extend the walk past
		/// ucnt entries.
		/// </summary>
		void unit_point_set (ref MC_my_work[] unitwk, int ucnt)
		{
			mwk1 = ucnt;
			int adr = 0;
			while (mwk1 > 0) {
				if ((unitwk [adr].uflg & 0x80) == 0) {
					mwk1--;
					if ((unitwk [adr].uflg & MC_FUKU_X) == 0) {
						unitwk [adr].uflg &= ~((1 << 4) + (1 << 0));
					}
				}
				adr++;
			}
		}
	}
}
