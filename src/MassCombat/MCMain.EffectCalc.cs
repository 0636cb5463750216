/*
 * Applies battle effects to the two sides' unit tables (my_unit for the own side, ene_unit for the
 * enemy), then plays the matching animations and sounds. Units are reached in one of two ways:
 * through the row tables (retu → rtno → form_adr → form → unit index), or by scanning a unit array
 * for a set number of occupied slots. Parameters pass through shared fields rather than arguments:
 * mwk1–mwk10 and twk1–twk3 carry amounts, masks, boxes and modes, and rnd_calc leaves its roll in
 * rwk. Each caller must load these fields before the call. The ueflg bits tie the passes together:
 * bit 8 marks units hit by an effect for later kill, escape or averaging passes, and bit 4 marks
 * units whose blast efe_my_cal03/efe_ene_cal03 set off.
 */
namespace MassCombat {
public partial class MCMain {
		
		/// <summary>
		/// Visits own rows _start_y through _start_y+mwk9-1 and applies the operation chosen by
		/// mwk10 to every counted unit. mwk4 picks the stat and mwk1/mwk2 give the amounts. mwk6
		/// and mwk7 are overwritten as loop bounds, so callers must not keep data in them. For
		/// example, _start_y=0 and mwk9=my_retu_cnt covers every row.
		/// </summary>
		private void efe_my_calc(int _start_y) {
				for (int tmp2 = _start_y; tmp2 < _start_y + mwk9; tmp2++)
				{
						mwk6 = my_retu[tmp2].rtcnt;
						for (int tmp1 = 0; tmp1 < mwk6; tmp1++)
						{
								// rtno holds formation numbers; itemp6 is reused below to hold the
								// unit index read from my_form at address aita.
								int itemp6 = my_retu[tmp2].rtno[tmp1];
								mwk7 = my_form_adr[itemp6].facnt;
								int aita = my_form_adr[itemp6].faadr;
								int itemp7 = 0;
								while (itemp7 < mwk7)
								{
										itemp6 = my_form[aita];
										
										// A slot with uflg bit 128 only moves the address forward
										// and does not count toward facnt. facnt therefore counts
										// only slots without that bit, and the loop keeps walking
										// until it has seen that many.
										if ((my_unit[itemp6].uflg & 128) != 0)
										{
												aita++;
										}
										else
										{
												// A unit carrying MC_FUKU_X still counts toward
												// facnt but receives no effect.
												if ((my_unit[itemp6].uflg & MC_FUKU_X) == 0)
												{
														// mwk10 0 adds, 1 subtracts a fixed amount, 2
														// subtracts a random amount; any other value leaves
														// the unit unchanged.
														switch (mwk10) {
																case 0:
																		efe_sts_a_add(0, itemp6); break;
																case 1:
																		efe_sts_b_sub(0, itemp6); break;
																case 2:
																		efe_sts_a_rb_sub(0, itemp6); break;
										
														}
												}
												itemp7++;
												aita++;
										}
								}
						}
				}
		}

		/// <summary>
		/// Same walk as efe_my_calc but over the enemy rows, passing side 1 so the operations write
		/// to ene_unit.
		/// </summary>
		private void efe_ene_calc(int _start_y2) {
				for (int tmp2 = _start_y2; tmp2 < _start_y2 + mwk9; tmp2++)
				{
						mwk6 = ene_retu[tmp2].rtcnt;
						for (int itemp7 = 0; itemp7 < mwk6; itemp7++)
						{
								int num = ene_retu[tmp2].rtno[itemp7];
								mwk7 = ene_form_adr[num].facnt;
								int taisyou = ene_form_adr[num].faadr;
								int itemp8 = 0;
								while (itemp8 < mwk7)
								{
										num = ene_form[taisyou];
									
										if ((ene_unit[num].uflg & 128) != 0)
										{
												taisyou++;
										}
										else
										{
												if ((ene_unit[num].uflg & MC_FUKU_X) == 0)	//存在しないよ	※通常戦闘で退却しているヤツ
												{
														switch (mwk10) {
																case 0:
																		efe_sts_a_add(1, num); break;
																case 1:
																		efe_sts_b_sub(1, num); break;
																case 2:
																		efe_sts_a_rb_sub(1, num); break;
										
														}
												}
												itemp8++;
												taisyou++;
										}
								}
						}
				}
		}
		/// <summary>
		/// type 0 writes my_unit, any other value writes ene_unit. Only mwk4 == 4 (uwiz) is
		/// handled. The value rises by mwk1 but is capped at uwiz1: uwiz 30, mwk1 15, uwiz1 40
		/// gives 40.
		/// </summary>
		private void efe_sts_a_add(int type, int uno) {
			if (type != 0) switch (mwk4) {
				case 4 :	ene_unit[uno].uwiz = UnityEngine.Mathf.Min(ene_unit[uno].uwiz + mwk1, ene_unit[uno].uwiz1);
					break;
				} else switch (mwk4) {
				case 4 :	my_unit[uno].uwiz = UnityEngine.Mathf.Min(my_unit[uno].uwiz + mwk1, my_unit[uno].uwiz1);
					break;
				}
			}
			/// <summary>
			/// Lowers uwiz by mwk2 and floors it at 0: uwiz 5, mwk2 8 gives 0. Values of mwk4 other
			/// than 4 do nothing.
			/// </summary>
			private void efe_sts_b_sub(int type, int uno) {
			if (type != 0) switch (mwk4) {
				case 4 :	ene_unit[uno].uwiz = UnityEngine.Mathf.Max(ene_unit[uno].uwiz - mwk2, 0);
					break;
				} else switch (mwk4) {
				case 4 :	my_unit[uno].uwiz = UnityEngine.Mathf.Max(my_unit[uno].uwiz - mwk2, 0);
					break;
				}
			}
			private void efe_sts_a_rb_sub(int type, int uno) {
			// Because this runs once per unit, each unit gets its own roll; mwk1 is then added as
			// a fixed base. rwk keeps the final amount after the call.
			rnd_calc(mwk2);
			rwk += mwk1;	//大雑把ね
			if (type != 0) switch (mwk4) {
				case 4 :	ene_unit[uno].uwiz = UnityEngine.Mathf.Max(ene_unit[uno].uwiz - rwk, 0);
					break;
				} else switch (mwk4) {
				case 4 :	my_unit[uno].uwiz = UnityEngine.Mathf.Max(my_unit[uno].uwiz - rwk, 0);
					break;
				}
		}		
		
		
		//==========================循環参照エラー防止 大分類ではない為、この位置で
		private void efe_my_cal02() {
				// Visits every enemy row. mwk4, mwk5 and mwk6 are reused here as loop bounds,
				// which wipes whatever they held before.
				mwk4 = ene_retu_cnt;
				for (int itemp = 0; itemp < mwk4; itemp++)
				{
						mwk5 = ene_retu[itemp].rtcnt;
						for (int n = 0; n < mwk5; n++)
						{
								int num = ene_retu[itemp].rtno[n];
								mwk6 = ene_form_adr[num].facnt;
								int taisyou = ene_form_adr[num].faadr;
								int i = 0;
								while (i < mwk6)
								{
										num = ene_form[taisyou];
										if ((ene_unit[num].uflg & 128) == 0)
										{
												if ((ene_unit[num].uflg & MC_FUKU_X) == 0)	//存在しないよ	※通常戦闘で退却しているヤツ
												{
														// Caps hp at mwk2 and never raises it: uhp 80 with
														// mwk2 50 gives 50, while uhp 30 stays 30.
														ene_unit[num].uhp = UnityEngine.Mathf.Min(ene_unit[num].uhp, mwk2);
														if ((ene_unit[num].ueflg & 8) != 0) {	//hit + 効果あり
																// SetEneUnitDead puts mwk2 back after borrowing it,
																// so the cap in mwk2 stays valid for the units that
																// follow.
																SetEneUnitDead (num);
														}
												}
												i++;
										}
										taisyou++;
								}
						}
				}
		}
		/// <summary>
		/// Sets off the pending blast of each own unit flagged with ueflg bit 4, then kills that
		/// unit. Bit 4 is cleared first so the blast cannot fire again on a later pass.
		/// </summary>
		private void efe_my_cal03() {
				mwk4 = my_retu_cnt;
				for (int itemp = 0; itemp < mwk4; itemp++)
				{
						mwk5 = my_retu[itemp].rtcnt;
						for (int n = 0; n < mwk5; n++)
						{
								int num = my_retu[itemp].rtno[n];
								mwk6 = my_form_adr[num].facnt;
								int taisyou = my_form_adr[num].faadr;
								int i = 0;
								while (i < mwk6)
								{
										num = my_form[taisyou];
										if ((my_unit[num].uflg & 128) == 0)
										{
												if ((my_unit[num].uflg & MC_FUKU_X) == 0)	//存在しないよ	※通常戦闘で退却しているヤツ
												{
														if ((my_unit[num].ueflg & 4) != 0) {
																my_unit[num].ueflg &= ~4;
																// When bt_flg0[24] is 0 or less, the blast damages
																// enemies in a box around the unit. Otherwise
																// my_unit_mon_chk runs instead.
																if (bt_flg0[24] <= 0) {
																		// The box spans ±mwk1 around the unit, with the
																		// lower edges clamped at 0. For example, ux 50 and
																		// mwk1 10 gives x 40..60; ux 5 gives x 0..15.
																		mwk7 = UnityEngine.Mathf.Max(my_unit[num].ux - mwk1, 0);
																		mwk8 = my_unit[num].ux + mwk1;
																		mwk9 = UnityEngine.Mathf.Max(my_unit[num].uy - mwk1, 0);
																		mwk10 = my_unit[num].uy + mwk1;
																		// bingo_chk is set for fixed damage (twk2 0) of mwk3
																		// to enemy units (twk3 1) whose uid shares a bit
																		// with mwk2, scanning ene_ucnt occupied slots.
																		twk1 = ene_ucnt;
																		twk2 = 0;
																		twk3 = 1;
																		bingo_chk();	//判定	引数3つだと非対応
																}
																else
																{
																	//火柱または、爆炎はこの先に
																	my_unit_mon_chk(num);	//メッセージを作らないといけない都合でこの場所に
																}
																// The unit dies whichever branch ran above.
																SetMyUnitDead(num); //ここで停止させる
														}
												}
												i++;
										}
										taisyou++;
								}
						}
				}
		}		//==========================循環参照エラー防止 大分類ではない為、この位置で
		/// <summary>
		/// Enemy-side blast pass. There is no bt_flg0 branch here: each enemy unit flagged with bit
		/// 4 always hits own units in its box with fixed damage, then dies.
		/// </summary>
		private void efe_ene_cal03() {
				mwk4 = ene_retu_cnt;
				for (int itemp = 0; itemp < mwk4; itemp++)
				{
						mwk5 = ene_retu[itemp].rtcnt;
						for (int n = 0; n < mwk5; n++)
						{
								int num = ene_retu[itemp].rtno[n];
								mwk6 = ene_form_adr[num].facnt;
								int taisyou = ene_form_adr[num].faadr;
								int i = 0;
								while (i < mwk6)
								{
										num = ene_form[taisyou];
										if ((ene_unit[num].uflg & 128) == 0)
										{
												if ((ene_unit[num].uflg & MC_FUKU_X) == 0)	//存在しないよ	※通常戦闘で退却しているヤツ
												{
														if ((ene_unit[num].ueflg & 4) != 0) {
																// Bit 4 is known to be set at this point, so XOR
																// clears it just as &= ~4 does in the own-side pass.
																ene_unit[num].ueflg ^= 4;
																mwk7 = UnityEngine.Mathf.Max(ene_unit[num].ux - mwk1, 0);
																mwk8 = ene_unit[num].ux + mwk1;
																mwk9 = UnityEngine.Mathf.Max(ene_unit[num].uy - mwk1, 0);
																mwk10 = ene_unit[num].uy + mwk1;
																twk1 = my_ucnt;
																twk2 = 0;
																twk3 = 0;
																bingo_chk();	//判定	引数3つだと非対応
																SetEneUnitDead(num); //ここで停止させる
														}
												}
												i++;
										}
										taisyou++;
								}
						}
				}
		}
		/// <summary>
		/// 火柱と爆炎用の表示処理
		/// </summary>
		private void my_unit_mon_chk(int uno) {
				// Does nothing unless the unit stands inside x 32..80 and y 88..MC_MON_Y1, both
				// ends included.
				if (my_unit[uno].ux < 32) {
						return;
				}
				if (my_unit[uno].ux > 80) {
						return;
				}
				if (my_unit[uno].uy < 88) {
						return;
				}
				if (my_unit[uno].uy > MC_MON_Y1) {
						return;
				}
				// Sets bit 1 of bt_flg0[23] whenever the unit is inside the area, even if the
				// counter below is already 0.
				bt_flg0[23] |= 1;

				// Joins the two bytes into one counter, lowers it by MC_BAKURETU_MON and clamps it
				// at 0.
				int itemp = bt_flg0[25] * BIT_NO_RESULT + bt_flg0[24];
				itemp -= MC_BAKURETU_MON;
				if (itemp < 0) {
						itemp = 0;
				}
				// Splits the counter back into its low 8 bits and the next 8 bits. A result of 300
				// stores 44 and 1, and bits above 16 are dropped.
				bt_flg0[24] = itemp & 255;	//下位
				bt_flg0[25] = (itemp >> 8) & 255;	//上位
		}
		
		/// <summary>
		/// Area hit test. twk3 non-zero targets ene_unit and 0 targets my_unit. twk1 is the number
		/// of occupied slots (those without bit 128) to scan from index 0; if fewer such slots
		/// exist, the index runs past the array. A unit is hit only if it lacks MC_FUKU_X, its uid
		/// shares a bit with mwk2, and its position lies in x mwk7..mwk8 and y mwk9..mwk10, both
		/// ends included. twk2 picks the damage rule.
		/// </summary>
		private void bingo_chk() {
				
				if (twk3 != 0) {  //相手
						int aitecnt = twk1;
						int halfno = 0;
						// halfno advances on every pass, but aitecnt only drops for occupied
						// slots, so skipped empty slots do not shorten the scan.
						for (; aitecnt > 0; halfno++)
						{
								if ((ene_unit[halfno].uflg & 128) != 0)
								{
										continue;
								}
								aitecnt--;
								if ((ene_unit[halfno].uflg & MC_FUKU_X) != 0)
								{
										continue;
								}
								// mwk2 serves as a uid mask; a mask of 0 hits nobody.
								if ((ene_unit[halfno].uid & mwk2) == 0)
								{
										continue;
								}
								if (ene_unit[halfno].uy < mwk9)
								{
										continue;
								}
								if (ene_unit[halfno].uy > mwk10)
								{
										continue;
								}
								if (ene_unit[halfno].ux < mwk7)
								{
										continue;
								}
								if (ene_unit[halfno].ux > mwk8)
								{
										continue;
								}
								
								// Case 0 takes off a fixed mwk3, case 1 a fresh roll from
								// rnd_calc(mwk3) per unit. Any other twk2 value leaves hp
								// unchanged. hp is floored at 0 in both cases.
								switch (twk2) {
										case 0:
												ene_unit[halfno].uhp = UnityEngine.Mathf.Max(ene_unit[halfno].uhp - mwk3, 0);
												break;
										case 1:
												rnd_calc(mwk3);
												// A unit with usts bit 1 takes 20 less: a roll of 35
												// becomes 15, and a roll of 12 becomes 0.
												if ((ene_unit[halfno].usts & 1) != 0) {
														rwk = UnityEngine.Mathf.Max(rwk - 20, 0);
												}
												ene_unit[halfno].uhp = UnityEngine.Mathf.Max(ene_unit[halfno].uhp - rwk, 0);
												break;
								}
						}
				} else {              //自分側
						// When either debug flag is set, own units take no damage from this scan
						// at all.
						if (DebugMenu.m_debug_mc_no_damage) { //デバッグ用のダメージ無し
								return;
						}
						if (DebugMenu.m_debug_mc_no_damage_ene) { //デバッグ用のダメージ無し
								return;
						}
						int aitecnt = twk1;
						int halfno = 0;
						for (; aitecnt > 0; halfno++)
						{
								if ((my_unit[halfno].uflg & 128) != 0)
								{
										continue;
								}
								aitecnt--;
								if ((my_unit[halfno].uflg & MC_FUKU_X) != 0)
								{
										continue;
								}
								if ((my_unit[halfno].uid & mwk2) == 0)
								{
										continue;
								}
								if (my_unit[halfno].uy < mwk9)
								{
										continue;
								}
								if (my_unit[halfno].uy > mwk10)
								{
										continue;
								}
								if (my_unit[halfno].ux < mwk7)
								{
										continue;
								}
								if (my_unit[halfno].ux > mwk8)
								{
										continue;
								}
								
								switch (twk2) {
										case 0:
												my_unit[halfno].uhp = UnityEngine.Mathf.Max(my_unit[halfno].uhp - mwk3, 0);
												break;
										case 1:
												rnd_calc(mwk3);
												if ((my_unit[halfno].usts & 1) != 0) {
														rwk = UnityEngine.Mathf.Max(rwk - 20, 0);
												}
												my_unit[halfno].uhp = UnityEngine.Mathf.Max(my_unit[halfno].uhp - rwk, 0);
												break;
								}
						}
				}
		}
		

		private void efe_my_cal04() {	
				// mwk1 selects a pair from mc_toseki_x: mwk1 3 reads entries 6 and 7 as the x
				// range. y runs from 72 to EUEY.
				mwk7 = mc_toseki_x [mwk1 * 2];	//X1
				mwk8 = mc_toseki_x [mwk1 * 2+1];	//X2
				mwk9 = 72;	//y1
				mwk10 = EUEY;	//y2
				twk1 = my_ucnt;
				twk2 = 1;
				twk3 = 0;
				// Rolls random damage (twk2 1) on own units first, then on enemy units with the
				// same box, mask mwk2 and amount mwk3.
				bingo_chk();
				twk1 = ene_ucnt;
				twk2 = 1;
				twk3 = 1;
				bingo_chk();
				
		}
		/// <summary>
		/// Both sides take part in efe_my_cal04 and the box does not depend on the caster, so the
		/// enemy version just calls it.
		/// </summary>
		private void efe_ene_cal04() {
				efe_my_cal04();	//そっくり流用
		}
		/// <summary>
		/// Subtracts the product of bt_flg0[21] and bt_flg0[22] left by efe_my_cal07 from
		/// bt_flg0[20], flooring at 0. Since efe_my_cal07 limits that product to bt_flg0[20], the
		/// result can reach 0 but the floor is there as a guard.
		/// </summary>
		private void efe_my_cal08() {	//火柱を火柱森にする
				int tmpno = bt_flg0[21] * bt_flg0[22];
				bt_flg0[20] = (UnityEngine.Mathf.Max(bt_flg0[20] - tmpno, 0));
		}
		
		
		/// <summary>
		/// Works out a volley from the own units marked with ueflg bit 8. Their mean x picks a
		/// divisor and a multiplier, and the count goes into bt_flg0[21] and the multiplier into
		/// bt_flg0[22], for efe_my_cal08 to subtract.
		/// </summary>
		private void efe_my_cal07() {	//弓兵射撃
				mwk1 = 10;
				mwk5 = 0;
				mwk6 = 0;
				twk2 = 2;
				// With twk2 2, efe_my_05_start adds up ux of each marked unit into mwk5 and counts
				// the units in mwk6, clearing their bit 8.
				efe_my_05_start();
				// Integer mean x. With no marked units mwk6 is 0 and the divisor becomes 1, so the
				// mean is 0. For example, units at x 40 and 61 give 101/2 = 50.
				acc16_ans = mwk5 / UnityEngine.Mathf.Max(mwk6, 1);
				int i = 0;
				// mc_yumi_x holds pairs of threshold and divisor; the scan stops at the first
				// threshold not below the mean. The table must hold a threshold at least as large
				// as any mean, or the index runs past its end.
				while (mc_yumi_x[i] < acc16_ans) {
						i += 2;
				}
				mwk61 = mc_yumi_x[i + 1];
				// When the very first pair matches, the multiplier drops from 10 to 1.
				if (i == 0) {
						mwk1 = 1;
				}
				// num is (roll + unit count) / divisor: a roll of 4 with 2 units and divisor 3
				// gives 2.
				rnd_calc(mwk6);
				var num = rwk + mwk6;
				num /= mwk61;
				bt_flg0[21] = num;	//ここは表示用
				bt_flg0[22] = mwk1;	//ここははREGじゃないので正常です。
				// If num*multiplier would exceed bt_flg0[20], the pair becomes (bt_flg0[20], 1),
				// so the product equals what remains.
				if (bt_flg0[20] < (num * mwk1)) {
						bt_flg0[21] = bt_flg0[20];
						bt_flg0[22] = 1;
				}
		}
		/// <summary>
		/// Mode 1 of the shared pass: each own unit marked with bit 8 escapes.
		/// </summary>
		private void efe_my_cal06() {	//連発効果「小」	//35番が閃光暗黒 43番が召喚 実はかぶっている
				twk2 = 1;
				efe_my_05_start();
		}
		/// <summary>
		/// Mode 0 of the shared pass: each own unit marked with bit 8 dies.
		/// </summary>
		private void efe_my_cal05() {	//死亡
				twk2 = 0;
				efe_my_05_start();
		}
		/// <summary>
		/// 05-06の共通ルーチン
		/// </summary>
		private void efe_my_05_start() {
				// Scans my_ucnt occupied own slots and handles each unit marked with ueflg bit 8
				// according to twk2. The bit is cleared before acting, so a unit is handled at
				// most once per marking.
				int aitecnt = my_ucnt;
				int halfno = 0;
				for (; aitecnt > 0; halfno++)
				{
						if ((my_unit[halfno].uflg & 128) != 0)
						{
								continue;
						}
						aitecnt--;
						if ((my_unit[halfno].uflg & MC_FUKU_X) != 0)
						{
								continue;
						}
						if ((my_unit[halfno].ueflg & 8) == 0)
						{
								continue;
						}
						my_unit[halfno].ueflg &= ~8;
						switch (twk2) {
								case 0:
										SetMyUnitDead(halfno);
										break;
								case 1:
										my_unit_esc(halfno);
										break;
								// The sums in mwk5 and mwk6 add to whatever the caller left there,
								// so the caller zeroes them first, as efe_my_cal07 does.
								case 2:
										mwk5 += my_unit[halfno].ux;
										mwk6++;
										break;
						}
				}
		}
		private void efe_ene_cal06() {	//連発効果「小」	//35番が閃光暗黒 43番が召喚 実はかぶっている
				twk2 = 1;
				efe_ene_05_start();
		}
		private void efe_ene_cal05() {	//死亡
				twk2 = 0;
				efe_ene_05_start();
		}
		/// <summary>
		/// 05-06の共通ルーチン
		/// </summary>
		private void efe_ene_05_start() {
				// Enemy copy of efe_my_05_start. twk2 2 adds nothing up here but still clears bit
				// 8.
				int aitecnt = ene_ucnt;
				int halfno = 0;
				for (; aitecnt > 0; halfno++)
				{
						if ((ene_unit[halfno].uflg & 128) != 0)
						{
								continue;
						}
						aitecnt--;
						if ((ene_unit[halfno].uflg & MC_FUKU_X) != 0)
						{
								continue;
						}
						if ((ene_unit[halfno].ueflg & 8) == 0)
						{
								continue;
						}
						ene_unit[halfno].ueflg &= ~8;
						switch (twk2) {
								case 0:
										SetEneUnitDead (halfno);
										break;
								case 1:
										ene_unit_esc(halfno);
										break;
								case 2:
										break;
						}
				}
		}
		/// <summary>
		/// my_unit_dead_set reads the unit's flags through mwk2, so mwk2 is borrowed for the call
		/// and then restored for callers that still need it.
		/// </summary>
		private void SetMyUnitDead(int uno)
		{
			var temp = mwk2;
			mwk2 = my_unit[uno].uflg;// my_unit[uno].uflgを代入
			my_unit_dead_set(uno);
			mwk2 = temp;
		}
		private void SetEneUnitDead(int uno)
		{
			var temp = mwk2;
			mwk2 = ene_unit[uno].uflg;// ene_unit[uno].uflgを代入
			ene_unit_dead_set(uno);
			mwk2 = temp;
		}
		/// <summary>
		/// Random damage to own units inside a fixed box, with a reduction for some uid bits. Each
		/// unit hit is also marked with ueflg bit 8 for the later passes.
		/// </summary>
		private void efe_my_cal11() {	//上限付きの範囲＋カウンター
				int aitecnt = my_ucnt;
				int halfno = 0;
				for (; aitecnt > 0; halfno++)
				{
						if ((my_unit[halfno].uflg & 128) != 0)
						{
								continue;
						}
						aitecnt--;
						if ((my_unit[halfno].uflg & MC_FUKU_X) != 0)	//敵には含むが、存在しないものは対象外
						{
								continue;
						}
						//ト書き部分 CALLが223行なので、インライン展開で貼り付ける
						if (my_unit[halfno].ux < MC_FUKU_X)
						{
								continue;
						}
						if (my_unit[halfno].ux > MC_FUKU_X1)
						{
								continue;
						}
						if (my_unit[halfno].uy < 72)
						{
								continue;
						}
						if (my_unit[halfno].uy > MC_FUKU_Y1)
						{
								continue;
						}
						// Units reaching here lie in x MC_FUKU_X..MC_FUKU_X1 and y 72..MC_FUKU_Y1,
						// both ends included.
						my_unit[halfno].ueflg |= 8;
						// A fresh roll is made for each unit. When uid shares a bit with mwk1,
						// mwk3 is taken off the roll, flooring at 0: a roll of 25 with mwk3 10
						// deals 15.
						rnd_calc(mwk2);
						if ((my_unit[halfno].uid & mwk1) != 0) {
								rwk = UnityEngine.Mathf.Max(rwk - mwk3, 0);
						}
						my_unit[halfno].uhp = UnityEngine.Mathf.Max(my_unit[halfno].uhp - rwk, 0);
				}
		}
		
		
		/// <summary>
		/// Every present enemy unit gets two separate rolls: rnd_calc(mwk1) for hp loss and
		/// rnd_calc(mwk2) for uwiz loss, each floored at 0. Position plays no part.
		/// </summary>
		private void efe_my_cal12() {	//ダメージと武装減少
				int aitecnt = ene_ucnt;
				int halfno = 0;
				for (; aitecnt > 0; halfno++)
				{
						if ((ene_unit[halfno].uflg & 128) != 0)
						{
								continue;
						}
						aitecnt--;
						if ((ene_unit[halfno].uflg & MC_FUKU_X) != 0)
						{
								continue;
						}
						rnd_calc(mwk1);
						ene_unit[halfno].uhp = UnityEngine.Mathf.Max(ene_unit[halfno].uhp - rwk, 0);
						rnd_calc(mwk2);
						ene_unit[halfno].uwiz = UnityEngine.Mathf.Max(ene_unit[halfno].uwiz - rwk, 0);
				}
		}
		
		
		
		/// <summary>
		/// Marks every present enemy unit at x PW_X1 or beyond with bit 8 and lowers its uwiz by
		/// mwk1, flooring at 0.
		/// </summary>
		private void efe_my_cal13() {	//総大将撃破目標 自国
				int aitecnt = ene_ucnt;
				int halfno = 0;
				for (; aitecnt > 0; halfno++)
				{
						if ((ene_unit[halfno].uflg & 128) != 0)
						{
								continue;
						}
						aitecnt--;
						if ((ene_unit[halfno].uflg & MC_FUKU_X) != 0)
						{
								continue;
						}

						if (ene_unit[halfno].ux < PW_X1)
						{
								continue;
						}
						ene_unit[halfno].ueflg |= 8;
						ene_unit[halfno].uwiz = UnityEngine.Mathf.Max(ene_unit[halfno].uwiz - mwk1, 0);
				}
		}			
		/// <summary>
		/// Mirror of efe_my_cal13 for own units at x PW_X1 or below. A unit exactly on PW_X1 would
		/// qualify for both versions.
		/// </summary>
		private void efe_ene_cal13() {	//総大将撃破目標 Ene側
				int aitecnt = my_ucnt;
				int halfno = 0;
				for (; aitecnt > 0; halfno++)
				{
						if ((my_unit[halfno].uflg & 128) != 0)
						{
								continue;
						}
						aitecnt--;
						if ((my_unit[halfno].uflg & MC_FUKU_X) != 0)
						{
								continue;
						}
						if (my_unit[halfno].ux > PW_X1)
						{
								continue;
						}
						my_unit[halfno].ueflg |= 8;
						my_unit[halfno].uwiz = UnityEngine.Mathf.Max(my_unit[halfno].uwiz - mwk1, 0);
				}
		}
		
		/// <summary>
		/// Random uwiz loss (mwk4 4, mwk10 2) over every row of both sides. Each unit loses
		/// rnd_calc(mwk2) plus mwk1.
		/// </summary>
		private void efe_my_cal14() {	//祈り
				mwk4 = 4;
				mwk9 = my_retu_cnt;
				mwk10 = 2;
				efe_my_calc(0);
				mwk4 = 4;
				mwk9 = ene_retu_cnt;
				mwk10 = 2;
				efe_ene_calc(0);
		}
		/// <summary>
		/// The effect is symmetric, so the enemy version reuses efe_my_cal14.
		/// </summary>
		private void efe_ene_cal14() {	//祈り
				efe_my_cal14();

		}
		
		/// <summary>
		/// Clears every flag in every own slot, including the empty slots that carry bit 128.
		/// </summary>
		private void my_ueflg_init() {
				for (int itemp = 0; itemp < my_unit.Length; itemp++) {
						my_unit[itemp].ueflg = 0;
				}
		}
		/// <summary>4だけ残したバージョン</summary>
		private void my_ueflg_init2() {
				// Keeps only bit 4, so a pending blast survives while the bit 8 marks are dropped.
				for (int itemp = 0; itemp < my_unit.Length; itemp++) {
						my_unit[itemp].ueflg &= 4;
				}
		}
		private void ene_ueflg_init() {
				for (int itemp = 0; itemp < ene_unit.Length; itemp++) {
						ene_unit[itemp].ueflg = 0;
				}
		}
		/// <summary>4だけ残したバージョン</summary>
		private void ene_ueflg_init2() {
				for (int itemp = 0; itemp < ene_unit.Length; itemp++) {
						ene_unit[itemp].ueflg &= 4;
				}
		}
		
		/// <summary>
		/// ene 0 resets own unit uno, anything else the enemy unit. The main animation restarts
		/// with 2 frames and a wait of 30, anim2 is fully cleared, and E_TOPA plays.
		/// </summary>
		private void uok_anm_set(int ene, int uno) {
				float xx = 0f;
				if (ene == 0) {
						//ene == 0（自分側 ene != 0 is 敵側
						my_unit[uno].anim_frame = 0;
						my_unit[uno].anim_frame_max = 2;
						my_unit[uno].anim_wait = 0;
						my_unit[uno].anim_wait_max = 30;
						//無条件ですべてのアニメ情報をクリアする
						my_unit[uno].anim2_frame = 0;
						my_unit[uno].anim2_frame_max = 2;
						my_unit[uno].anim2_wait = 0;
						my_unit[uno].anim2_ox = 0;
						my_unit[uno].anim2_oy = 0;
						my_unit[uno].anim2_oam = 0;
						my_unit[uno].anim2_mcobj = 0;
						xx = my_unit[uno].screen_x;
				} else {
						ene_unit[uno].anim_frame = 0;
						ene_unit[uno].anim_frame_max = 2;
						ene_unit[uno].anim_wait = 0;
						ene_unit[uno].anim_wait_max = 30;
						//無条件ですべてのアニメ情報をクリアする
						ene_unit[uno].anim2_frame = 0;
						ene_unit[uno].anim2_frame_max = 2;
						ene_unit[uno].anim2_wait = 0;
						ene_unit[uno].anim2_ox = 0;
						ene_unit[uno].anim2_oy = 0;
						ene_unit[uno].anim2_oam = 0;
						ene_unit[uno].anim2_mcobj = 0;
						xx = ene_unit[uno].screen_x;
				}
				sound_efect1(E_TOPA);
		}

		/// <summary>
		/// Creates an ObjUnitDead effect for the unit and resets its animation state the same way
		/// as uok_anm_set.
		/// </summary>
		private void dead_anm_set(int ene, int uno) {
			MCMain.ObjUnitDead dead = m_em.CreateEffect<MCMain.ObjUnitDead>();
			dead.Initialize(uno, ene == 0, 0);
			float xx = 0f;
			int se = E_DEAD;
			// Unit index 0 gets E_DEAD_SIKI instead of E_DEAD.
			if (uno == 0) {	//総大将
					se = E_DEAD_SIKI;
			}
			if (ene == 0) {
					//ene == 0（自分側 ene != 0 is 敵側
					my_unit[uno].anim_frame = 0;
					my_unit[uno].anim_frame_max = 2;
					my_unit[uno].anim_wait = 0;
					my_unit[uno].anim_wait_max = 30;
					//無条件ですべてのアニメ情報をクリアする
					my_unit[uno].anim2_frame = 0;
					my_unit[uno].anim2_frame_max = 2;
					my_unit[uno].anim2_wait = 0;
					my_unit[uno].anim2_ox = 0;
					my_unit[uno].anim2_oy = 0;
					my_unit[uno].anim2_oam = 0;
					my_unit[uno].anim2_mcobj = 0;
					xx = my_unit[uno].screen_x;
			} else {
					ene_unit[uno].anim_frame = 0;
					ene_unit[uno].anim_frame_max = 2;
					ene_unit[uno].anim_wait = 0;
					ene_unit[uno].anim_wait_max = 30;
					//無条件ですべてのアニメ情報をクリアする
					ene_unit[uno].anim2_frame = 0;
					ene_unit[uno].anim2_frame_max = 2;
					ene_unit[uno].anim2_wait = 0;
					ene_unit[uno].anim2_ox = 0;
					ene_unit[uno].anim2_oy = 0;
					ene_unit[uno].anim2_oam = 0;
					ene_unit[uno].anim2_mcobj = 0;
					xx = ene_unit[uno].screen_x;
			}
			sound_efect1(se);
		}
		/// <summary>
		/// Same reset as uok_anm_set but with a single-frame main animation and no sound.
		/// </summary>
		private void uesc_anm_set(int ene, int uno) {	//撤退
				if (ene == 0) {
						//ene == 0（自分側 ene != 0 is 敵側
						my_unit[uno].anim_frame = 0;
						my_unit[uno].anim_frame_max = 1;
						my_unit[uno].anim_wait = 0;
						my_unit[uno].anim_wait_max = 30;
						//無条件ですべてのアニメ情報をクリアする
						my_unit[uno].anim2_frame = 0;
						my_unit[uno].anim2_frame_max = 2;
						my_unit[uno].anim2_wait = 0;
						my_unit[uno].anim2_ox = 0;
						my_unit[uno].anim2_oy = 0;
						my_unit[uno].anim2_oam = 0;
						my_unit[uno].anim2_mcobj = 0;
				} else {
						ene_unit[uno].anim_frame = 0;
						ene_unit[uno].anim_frame_max = 1;
						ene_unit[uno].anim_wait = 0;
						ene_unit[uno].anim_wait_max = 30;
						//無条件ですべてのアニメ情報をクリアする
						ene_unit[uno].anim2_frame = 0;
						ene_unit[uno].anim2_frame_max = 2;
						ene_unit[uno].anim2_wait = 0;
						ene_unit[uno].anim2_ox = 0;
						ene_unit[uno].anim2_oy = 0;
						ene_unit[uno].anim2_oam = 0;
						ene_unit[uno].anim2_mcobj = 0;
				}
		}
		/// <summary>
		/// Steps through the uok_anm script once per call. anim2_frame_max below 0 means the script
		/// has ended, and the call then returns at once without touching m_anim_obj_count.
		/// </summary>
		private void update_ok_anm(ref MC_my_work[] unitwk, int uno, int ene) {
				if (unitwk[uno].anim2_frame_max < 0) {
						return;	//終了せずまたがるぞ！！
				}
				if (unitwk[uno].anim2_wait > 0) {
						unitwk[uno].anim2_wait--;
				} else {
						// Each entry takes three values, so frame 2 reads uok_anm[6], [7] and [8].
						int wk = unitwk[uno].anim2_frame * 3;
						int work1 = uok_anm[wk];
						// 255 in the first value ends the script by setting anim2_frame_max to -1.
						if (work1 == 255) {
							unitwk[uno].anim2_frame_max = -1; //1フレームだけだと心配！！
							return;
						}

						int work2 = uok_anm[wk + 1];
						int work3 = uok_anm[wk + 2];
						// 255 in the second value makes the entry a pause of the third value's
						// length; each later call only counts it down.
						if (work2 == 255) {
								//wait
								unitwk[uno].anim2_wait = work3;
						} else {
								// The x step is negated for the enemy side so its motion mirrors
								// the own side's.
								if (ene != 0) {
										work1 = -work1;
								}
								unitwk[uno].anim2_ox += work1;
								unitwk[uno].anim2_oy += work2;
								// A third value of 3078 switches drawing to the battlefield
								// effect. Otherwise, a third value with the BVRAM_OBJ_CGX bit
								// toggles the flip state kept in anim2_oam.
								if (work3 == 3078) {
										unitwk[uno].anim2_mcobj = 1;
								} else if ((work3 & BVRAM_OBJ_CGX) != 0) {
										//特殊効果指定（16384=向き反転）
										if ((unitwk[uno].anim2_oam & BVRAM_OBJ_CGX) != 0) {
												unitwk[uno].anim2_oam = -16385;
										} else {
												unitwk[uno].anim2_oam |= BVRAM_OBJ_CGX;
										}
								}
						}
						// The frame moves on after pause entries too, so the pause starts from the
						// next call.
						unitwk[uno].anim2_frame++;
				}
				// Counts the calls that are still running.
				m_anim_obj_count += 1;
		}
		/// <summary>
		/// Draws a unit with its scripted anim2 offset. Once the script has ended, it only moves
		/// the unit's ux and draws nothing.
		/// </summary>
		private void draw_ok_anm(ref MC_my_work[] unitwk, int uno, int ene, float x, float y, int frame, int eno, int pno, bool big, bool lr) {
				// A finished own unit is placed 16 short of ene_safe_line, and a finished enemy
				// unit 16 past my_safe_line.
				if (unitwk[uno].anim2_frame_max < 0) {
						if (ene == 0) {
								unitwk[uno].ux = ene_safe_line - 16;	//仕方ないよ・・・　今回だけでいいスマン
						} else {
								unitwk[uno].ux = my_safe_line + 16;
						}
						return;	//終了せずまたがるぞ！！
				}
				x += unitwk[uno].anim2_ox;
				y += unitwk[uno].anim2_oy;
				if (ene == 0) {
						// anim2_mcobj 0 draws the unit sprite, flipping the lr flag when the
						// anim2_oam bit is set. 1 draws the battlefield effect 32 pixels higher.
						if (unitwk[uno].anim2_mcobj == 0) {	//ゾーン
								if ((unitwk[uno].anim2_oam & BVRAM_OBJ_CGX) == 0) {
										gra_my_unit[uno].Draw(eno, frame, x, y, pno, big, lr, unitwk[uno].m_pri);
								} else {
										gra_my_unit[uno].Draw(eno, frame, x, y, pno, big, !lr, unitwk[uno].m_pri);
								}
						} else {	//戦場エフェクト
								my_mcobj2[uno].Draw(3, x, y - 32, E_MONDWN, true);
						}//ゾーン
	
				} else {
					// The enemy side is drawn 12 pixels further left than the x passed in.
					x -= 12f;	//12pix左にして準備をします
						if (unitwk[uno].anim2_mcobj == 0) {	//ゾーン
								if ((unitwk[uno].anim2_oam & BVRAM_OBJ_CGX) == 0) {
										gra_ene_unit[uno].Draw(eno, frame, x, y, pno, big, lr, unitwk[uno].m_pri);
								} else {
										gra_ene_unit[uno].Draw(eno, frame, x, y, pno, big, !lr, unitwk[uno].m_pri);
								}
						} else {	//戦場エフェクト
								ene_mcobj2[uno].Draw(2, x, y - 32, E_MONDWN, true);
						}//ゾーン
				}
		}
		
		/// <summary>
		/// Zeroes the work fields and status values used by the routines above and sets a new start
		/// index for s_rnd_idx.
		/// </summary>
		private void reg_init() {	//一部テーブル一部クリアになっているので、多少違うかも
				debug_flg = 0;
				font_sts = 0;
				obj_sts = 0;
				mess_sts = 0;
				sound_sts = 0;
				dead_acnt = 0;
				mwk1 = 0;
				mwk2 = 0;
				mwk3 = 0;
				mwk1 = 0;
				mwk2 = 0;
				mwk3 = 0;
				mwk4 = 0;
				mwk5 = 0;
				mwk6 = 0;
				mwk7 = 0;
				mwk8 = 0;
				mwk9 = 0;
				mwk10 = 0;
				mwk11 = 0;
				mwk21 = 0;
				mwk31 = 0;
				mwk41 = 0;
				mwk51 = 0;
				mwk61 = 0;
				mwk71 = 0;
				mwk81 = 0;
				mwk91 = 0;
				mwk101 = 0;
				twk1 = 0;
				twk11 = 0;
				twk2 = 0;
				twk21 = 0;
				twk3 = 0;
				twk31 = 0;
				twk4 = 0;
				twk41 = 0;
				twk5 = 0;
				twk51 = 0;
				mess_no = 0;
				key_proc = 0;
				efect_sts = 0;
				proc_cnt = 0;
				proc_cnt2 = 0;
				efect_sound = 0;
				efect_my_timer = 0;
				efect_ene_timer = 0;
				s_rnd_idx = Sys.Rand( 0, 255);
		}
		
}
}
