/*
 * Runs the individual opcodes of a bytecode interpreter that walks mc_battle_think, with tadr as
 * the program counter. Each handler reads its operands at fixed offsets from tadr, moves tadr past
 * its own instruction, and on a true condition replaces tadr with a two-byte target minus
 * BATTLE_THINK. Handlers whose own operands begin at tadr+2, or that only step tadr by two, use
 * aiwk_aa as it stands on entry as their first operand. bt_flg0 and bt_timer0 serve as script
 * variables and timers, and exit_flg collects end-of-battle bits. The mwk* fields carry rank stat
 * sums, unit counts and averages between bcode03_sts_make, the make_*_retu_sts walkers and the
 * handlers that compare them. Several handlers push tadr onto ene_think_sync_tadr, which bcode22
 * also uses as a call stack.
 */
using UnityEngine;
using MC = MassCombat.MCMain;

namespace MassCombat
{
    public partial class MCMain
    {
		//===============================================================================
		//	ボタンステータス
		//===============================================================================
		private void bcode03_sts_make( int tno )
		{
			// Leaves mwk5 holding the average of one stat over a range of ranks, or the plain unit
			// count when the stat kind is 0; mwk5 is reset first, so every early return reports 0.
			MC_bcode03_tbl tbl;
			
			// A table number of -1 uses a fixed default entry instead of indexing bcode03_tbl.
			if( tno == -1 )
			{
				tbl = new MC_bcode03_tbl( 1 , 1 , 0 , 1 );
			}
			else
			{
				tbl = bcode03_tbl[tno];
			}
			
			// A rank value of 128 or more is not used as an index: it is replaced by the chosen
			// side's rank count minus one, and the method returns when that is 0 or less (one rank
			// or none).
			int retu = tbl.BC03RETU;
			
			mwk5 = 0;
			
			// エラーチェック
			if( retu >= 128 )
			{
				if( tbl.BC03PC == 0 )
				{
					retu = my_retu_cnt - 1;;
					if( retu <= 0 ) return;
				}
				else
				{
					retu = ene_retu_cnt - 1;
					if( retu <= 0 ) return;
				}
			}
			else if( tbl.BC03RETU == 128 )
			{
				mwk5 = bt_flg0[retu];
				return;
			}
			
			// mwk4 selects the stat summed by the walkers: 1 attack, 2 defence, 3 speed, 4 magic,
			// 5 UX; any other value adds 0 per unit but still counts the units.
			mwk4 = tbl.BC03STS;
			mwk41 = 0;
			
			// A count of 0 means all ranks of that side, so mwk1 becomes the full rank count.
			mwk1 = tbl.BC03CNT;
			if( tbl.BC03PC == 0 )
			{
				if( mwk1 == 0 ) mwk1 = my_retu_cnt;		// 全て
				if( my_retu_cnt == 0 ) return;
				make_my_retu_sts( retu );
			}
			else
			{
				if( mwk1 == 0 ) mwk1 = ene_retu_cnt;	// 全て
				if( ene_retu_cnt == 0 ) return;
				make_ene_retu_sts( retu );
			}
			// With stat kind 0 mwk5 is kept as the number of units counted by the walker.
			if( mwk4 == 0 ) return;
			// Integer average with the divisor held at 1 or more, so an empty range gives 0; e.g.
			// three units scoring 10, 12 and 15 give mwk6 = 37 and mwk5 = 37/3 = 12.
			mwk5 = mwk6/Mathf.Max( mwk5 , 1 );		// 割り算
		}
		
		/// <summary>
		/// Walks ranks no to no+mwk1-1. For each rank it visits every formation listed in rtno,
		/// then scans my_form from that formation's faadr, summing the mwk4 stat into mwk6 and
		/// counting units in mwk5.
		/// </summary>
		private void make_my_retu_sts( int no )
		{
			mwk5 = 0;
			mwk6 = 0;
			mwk61 = 0;
			
			for( int i = no ; i < (no+mwk1) ; i ++ )
			{
				mwk2 = my_retu[i].rtcnt;
				for( int j = 0 ; j < mwk2 ; j ++ )
				{
					int k = my_retu[i].rtno[j];		// 隊
					mwk3 = my_form_adr[k].facnt;
					int adr = my_form_adr[k].faadr;
					// l counts units that do not have flag 0x80, so the scan keeps advancing adr
					// past units that do have it until facnt such units have been seen.
					int l = 0;
					while( l < mwk3 )
					{
						k = my_form[adr];
						if( (my_unit[k].uflg & 0x80) == 0 )
						{
							// Units with MC_FUKU_X set count toward facnt but add nothing to the
							// sum or the unit count.
							if( ( my_unit[k].uflg & MC_FUKU_X ) == 0 )
							{
								mwk5 ++;
								// mwk7 ends as the index of the last unit that was summed.
								mwk7 = k;
								int wa = 0;
								switch( mwk4 )
								{
								case 1:	wa = my_sts_str_calc( k );		break;
								case 2:	wa = my_sts_def_calc( k );		break;
								case 3:	wa = my_sts_speed_calc( k );	break;
								case 4:	wa = my_sts_wiz_calc( k );		break;
								case 5: wa = my_sts_ux_calc( k );		break;
								}
								mwk6 += wa;
							}
							l ++;
						}
						adr ++;
					}
				}
			}
		}
		
		/// <summary>
		/// Magic term: my_wiz_chk result divided by 32 with truncation, times the shikigami attack
		/// value, plus the converted strength; e.g. 100/32 = 3, times 2 gives 6, plus my_str_chg.
		/// </summary>
		private int my_sts_str_calc( int uno )
		{
			int ans = 0;
			
			ans = my_wiz_chk( my_unit[uno].uwiz )/32;	// 魔法補正
			ans *= my_siki.ssiki_str;			// 式神
			ans += my_str_chg( my_unit[uno].ustr );
			
			return ans;
		}
		
		private int my_sts_def_calc( int uno )
		{
			int ans = 0;
			
			ans = my_def_chg( my_unit[uno].udef );
			// The magic-scaled bonus is only added when bit 0 of usts is set; otherwise the
			// converted defence alone is returned.
			if( (my_unit[uno].usts&1) != 0 )
			{
				int wa = my_wiz_chk( my_unit[uno].uwiz )/32;			//	魔法補正
				wa *= my_siki.ssiki_def;
				ans += wa;
			}
			
			return ans;
		}
		
		private int my_sts_speed_calc( int uno )
		{
			int ans = 0;
			
			ans = my_speed_chg( my_unit[uno].uspeed );
			
			return ans;
		}
		
		private int my_sts_wiz_calc( int uno )
		{
			int ans = 0;
			
			ans = my_wiz_chk( my_unit[uno].uwiz );
			
			return ans;
		}
		
		private int my_sts_ux_calc( int uno )
		{
			int ans = 0;
			
			// Negative UX values are clamped to 0, so they cannot pull a rank's average below
			// zero.
			ans = Mathf.Max( my_unit[uno].ux , 0 );
			
			return ans;
		}
		
		/// <summary>
		/// Same walk as make_my_retu_sts over ene_retu, ene_form_adr, ene_form and ene_unit, using
		/// the ene_*_calc stat functions.
		/// </summary>
		private void make_ene_retu_sts( int no )
		{
			mwk5 = 0;
			mwk6 = 0;
			mwk61 = 0;
			
			for( int i = no ; i < (no+mwk1) ; i ++ )
			{
				mwk2 = ene_retu[i].rtcnt;
				for( int j = 0 ; j < mwk2 ; j ++ )
				{
					int k = ene_retu[i].rtno[j];		// 隊
					mwk3 = ene_form_adr[k].facnt;
					int adr = ene_form_adr[k].faadr;
					int l = 0;
					while( l < mwk3 )
					{
						k = ene_form[adr];
						if( (ene_unit[k].uflg & 0x80) == 0 )
						{
							if( ( ene_unit[k].uflg & MC_FUKU_X ) == 0 )
							{
								mwk5 ++;
								mwk7 = k;
								int wa = 0;
								switch( mwk4 )
								{
								case 1:	wa = ene_sts_str_calc( k );		break;
								case 2:	wa = ene_sts_def_calc( k );		break;
								case 3:	wa = ene_sts_speed_calc( k );	break;
								case 4:	wa = ene_sts_wiz_calc( k );		break;
								case 5: wa = ene_sts_ux_calc( k );		break;
								}
								mwk6 += wa;
							}
							l ++;
						}
						adr ++;
					}
				}
			}
		}

		/// <summary>
		/// Same formula as my_sts_str_calc, using the enemy magic check and the enemy shikigami's
		/// attack value.
		/// </summary>
		private int ene_sts_str_calc( int uno )
		{
			int ans = 0;
			
			ans = ene_wiz_chk( ene_unit[uno].uwiz )/32;	// 魔法補正
			ans *= ene_siki.ssiki_str;			// 式神
			ans += ene_str_chg( ene_unit[uno].ustr );
			
			return ans;
		}
		
		/// <summary>
		/// The enemy's magic-scaled bonus applies only when bit 0 of usts is set, as on my side.
		/// </summary>
		private int ene_sts_def_calc( int uno )
		{
			int ans = 0;
			
			ans = ene_def_chg( ene_unit[uno].udef );
			if( (ene_unit[uno].usts&1) != 0 )
			{
				int wa = ene_wiz_chk( ene_unit[uno].uwiz )/32;			//	魔法補正
				wa *= ene_siki.ssiki_def;
				ans += wa;
			}
			
			return ans;
		}
		
		private int ene_sts_speed_calc( int uno )
		{
			int ans = 0;
			
			ans = ene_speed_chg( ene_unit[uno].uspeed );
			
			return ans;
		}
		
		private int ene_sts_wiz_calc( int uno )
		{
			int ans = 0;
			
			ans = ene_wiz_chk( ene_unit[uno].uwiz );
			
			return ans;
		}
		
		private int ene_sts_ux_calc( int uno )
		{
			int ans = 0;
			
			ans = Mathf.Max( ene_unit[uno].ux , 0 );
			
			return ans;
		}
		
		private void bcode04()
		{		// 処理コードサブ
			// Unconditional jump: the two bytes after the opcode give the target, rebased by
			// subtracting BATTLE_THINK.
			tadr = get2byte( mc_battle_think , (tadr+1) ) - BATTLE_THINK;		// 処理アドレス
		}
		
		/// <summary>
		/// Seven-byte compare: jumps when aiwk_bb times the stat of table entry aiwk_aa equals
		/// aiwk_dd times the stat of entry aiwk_cc; e.g. 2×30 = 60 and 3×20 = 60 jump.
		/// </summary>
		private void bcode05()
		{		// 処理コード条件分岐
			aiwk_bb = mc_battle_think[tadr+2];		// 係数１
			aiwk_cc = mc_battle_think[tadr+3];		// 隊番号２
			aiwk_dd = mc_battle_think[tadr+4];		// 係数２
			aiwk_ee = get2byte( mc_battle_think , (tadr+5) );		// 処理アドレス
			
			bcode03_sts_make( aiwk_aa );
			// The first product is stored in mwk10 before the second bcode03_sts_make call,
			// because that call overwrites mwk5.
			mwk10 = aiwk_bb*mwk5;
			bcode03_sts_make( aiwk_cc );
			
			int wa = aiwk_dd*mwk5;
			
			tadr = tadr + 7;
			if( mwk10 == wa )
			{
				tadr = aiwk_ee - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Arms timer aiwk_aa with aiwk_bb only when bit 0 of its flag is clear, so running this
		/// again while the timer is armed does not restart it.
		/// </summary>
		private void bcode06()
		{		// 処理コードタイマーセット
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 時間
			tadr = tadr + 4;
			
			Debug.Log( "MC:bcode06(" + aiwk_aa.ToString() +"," + aiwk_bb.ToString() +")" );
			
			if( (bt_flg0[aiwk_aa]&0x01) == 0 )
			{
				bt_flg0[aiwk_aa] |= 0x01;
				bt_timer0[aiwk_aa] = aiwk_bb;
			}
		}
		
		/// <summary>
		/// Jumps once when the armed timer has reached 0; clearing bit 0 stops a second jump and
		/// lets bcode06 arm the timer again.
		/// </summary>
		private void bcode07()
		{		// 処理コードタイマー判定
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			
			if( bt_timer0[aiwk_aa] == 0 && (bt_flg0[aiwk_aa]&0x01) != 0 )
			{
				bt_flg0[aiwk_aa] &= ~0x01;
				tadr = aiwk_bb - BATTLE_THINK;
			}
		}
		
		/// <summary>
		/// Jumps when the average UX of my rank aiwk_aa is below the byte operand.
		/// </summary>
		private void bcode08()
		{		// 処理コード隊ボタン判定
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			// Ranks at or beyond my current rank count are skipped with no jump; only the 5-byte
			// advance happens. bcode09, 0a and 0b check the same bound against my_retu_cnt, and
			// 0a and 0b, which read enemy ranks, also check it against ene_retu_cnt.
			if( aiwk_aa < my_retu_cnt )
			{
				mwk11 = 0;
				bcode08_make( aiwk_aa );
				if( mwk5 < aiwk_bb )
				{
					tadr = aiwk_cc - BATTLE_THINK;
				}
			}
		}
		
		/// <summary>
		/// Averages UX over the single rank rtno, on my side when mwk11 is 0 and on the enemy's
		/// side otherwise; mwk5 gets the integer average, and 0 when the rank holds no countable
		/// units.
		/// </summary>
		private void bcode08_make( int rtno )
		{
			mwk1 = 1;
			mwk4 = 5;			// ステータス種別	１：攻撃 ２：防御 ３：速度 ４：魔力 ５：ＵＸ値
			mwk41 = 0;			// NO SPD ０：死んでない ４：NO SPD用
			if( mwk11 == 0 )
			{
				make_my_retu_sts( rtno );
			}
			else
			{
				make_ene_retu_sts( rtno );
			}
			mwk5 = mwk6/Mathf.Max( mwk5 , 1 );		// 割り算
		}
		
		/// <summary>
		/// Same test as bcode08 but jumps when the average is greater than or equal to the byte
		/// operand.
		/// </summary>
		private void bcode09()
		{		// 処理コード隊ボタン判定
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			if( aiwk_aa < my_retu_cnt )
			{
				mwk11 = 0;
				bcode08_make( aiwk_aa );
				if( mwk5 >= aiwk_bb )
				{
					tadr = aiwk_cc - BATTLE_THINK;
				}
			}
		}
		
		/// <summary>
		/// Enemy-rank version of bcode08: jumps when the enemy rank's average UX is below the byte
		/// operand.
		/// </summary>
		private void bcode0a()
		{		// 処理コード隊ボタン判定
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			if( aiwk_aa < my_retu_cnt && aiwk_aa < ene_retu_cnt )
			{
				mwk11 = 1;
				bcode08_make( aiwk_aa );
				if( mwk5 < aiwk_bb )
				{
					tadr = aiwk_cc - BATTLE_THINK;
				}
			}
		}
		
		/// <summary>
		/// Enemy-rank version of bcode09: jumps when the enemy rank's average UX is at least the
		/// byte operand.
		/// </summary>
		private void bcode0b()
		{		// 処理コード隊ボタン判定
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			if( aiwk_aa < my_retu_cnt && aiwk_aa < ene_retu_cnt )
			{
				mwk11 = 1;
				bcode08_make( aiwk_aa );
				if( mwk5 >= aiwk_bb )
				{
					tadr = aiwk_cc - BATTLE_THINK;
				}
			}
		}
		
		/// <summary>
		/// Jumps when my shikigami number is below 255, its unit has none of flag bits 0xe0 set,
		/// and the rank worked out from its ufno equals aiwk_aa.
		/// </summary>
		private void bcode0c()
		{		// 処理コード自分の式神ユニット番号
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			
			if( my_siki.ssiki_no < 255 && aiwk_aa < my_retu_cnt )
			{
				int adr = my_siki.ssiki_adr;
				if( (my_unit[adr].uflg & 0xe0)== 0 )
				{
					int ufno = my_unit[adr].ufno;
					ufno = my_retu_no_calc( ufno );
					
					if( ufno == aiwk_aa )
					{
						tadr = aiwk_bb - BATTLE_THINK;
					}
				}
			}
		}
		
		/// <summary>
		/// Enemy version of bcode0c, using ene_retu_no_calc and the enemy rank count.
		/// </summary>
		private void bcode0d()
		{		// 処理コード相手の式神ユニット番号
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			
			if( ene_siki.ssiki_no < 255 && aiwk_aa < ene_retu_cnt )
			{
				int adr = ene_siki.ssiki_adr;
				if( (ene_unit[adr].uflg & 0xe0)== 0 )
				{
					int ufno = ene_unit[adr].ufno;
					ufno = ene_retu_no_calc( ufno );
					
					if( ufno == aiwk_aa )
					{
						tadr = aiwk_bb - BATTLE_THINK;
					}
				}
			}
		}
		
		/// <summary>
		/// Two-way branch on my shikigami unit's uy: below 128 goes to the second address and 128
		/// or more to the first. With no qualifying unit, execution falls through to the next
		/// instruction.
		/// </summary>
		private void bcode0e()
		{		// 処理コード自分の式神座標値判定
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			aiwk_bb = get2byte( mc_battle_think , (tadr+3) );
			tadr = tadr + 5;
			
			if( my_siki.ssiki_no < 255 )
			{
				int adr = my_siki.ssiki_adr;
				if( (my_unit[adr].uflg & 0xe0) == 0 )
				{
					int hant = 128;
					if( my_unit[adr].uy < hant )
					{
						tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
					}
					else
					{
						tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
					}
				}
			}
		}
		
		/// <summary>
		/// Enemy version of bcode0e, testing the enemy shikigami unit's uy against 128.
		/// </summary>
		private void bcode0f()
		{		// 処理コード相手の式神座標値判定
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			aiwk_bb = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			
			if( ene_siki.ssiki_no < 255 )
			{
				int adr = ene_siki.ssiki_adr;
				if( (ene_unit[adr].uflg & 0xe0) == 0 )
				{
					int hant = 128;
					if( ene_unit[adr].uy < hant )
					{
						tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
					}
					else
					{
						tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
					}
				}
			}
		}
		
		/// <summary>
		/// ORs the byte operand into flag aiwk_aa.
		/// </summary>
		private void bcode10()
		{		// 処理コードフラグ加算
			aiwk_bb = mc_battle_think[tadr+2];
			tadr = tadr + 3;
			
			bt_flg0[aiwk_aa] |= aiwk_bb;
		}
		
		/// <summary>
		/// Clears in flag aiwk_aa every bit that is set in the byte operand.
		/// </summary>
		private void bcode11()
		{		// 処理コードフラグビットオフ
			aiwk_bb = mc_battle_think[tadr+2];
			tadr = tadr + 3;
			
			bt_flg0[aiwk_aa] &= ~aiwk_bb;
		}
		
		private void bcode12()
		{		// 処理コードフラグイコール判定
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			
			if( bt_flg0[aiwk_aa] == aiwk_bb )
			{
				tadr = aiwk_cc - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Jumps only when every bit of the mask is set; e.g. mask 0x05 matches flag 0x07 but not
		/// 0x04.
		/// </summary>
		private void bcode13()
		{		// 処理コードフラグビット判定
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			
			if( (bt_flg0[aiwk_aa]&aiwk_bb) == aiwk_bb )
			{
				tadr = aiwk_cc - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// rwk is loaded with aiwk_aa before rnd_calc is called, and whatever rwk holds afterwards
		/// is compared with the byte operand; the jump is taken when it is smaller.
		/// </summary>
		private void bcode14()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			
			rwk = aiwk_aa;
			rnd_calc( rwk );
			if( rwk < aiwk_bb )
			{
				tadr = aiwk_cc - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Jumps when my current command number equals aiwk_aa.
		/// </summary>
		private void bcode15()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			
			if( my_com.cmno == aiwk_aa )
			{
				tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		private void bcode16()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			
			if( ene_com.cmno == aiwk_aa )
			{
				tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Three-byte instruction that takes its target from tadr+1 and jumps when bit 0 of my
		/// command flags is set.
		/// </summary>
		private void bcode17()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			if( (my_com.cmflg&0x01) != 0 )
			{
				tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		private void bcode18()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			if( (ene_com.cmflg&0x01) != 0 )
			{
				tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
			}
		}

		/// <summary>
		/// Jumps when aiwk_aa appears in any of my shikigami's eight command slots.
		/// </summary>
		private void bcode19()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			for( int i = 0 ; i < 8 ; i ++ )
			{
				if( my_siki.ssiki_com[i] == aiwk_aa )
				{
					tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
					break;
				}
			}
		}
		
		/// <summary>
		/// Jumps when aiwk_aa appears in any of the enemy shikigami's eight command slots.
		/// </summary>
		private void bcode1a()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			for( int i = 0 ; i < 8 ; i ++ )
			{
				if( ene_siki.ssiki_com[i] == aiwk_aa )
				{
					tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
					break;
				}
			}
		}
		
		/// <summary>
		/// Stores the byte operand directly in flag aiwk_aa, replacing its old value.
		/// </summary>
		private void bcode1b()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			tadr = tadr + 3;
			
			bt_flg0[aiwk_aa] = aiwk_bb;
		}
		
		/// <summary>
		/// Jumps when my current command sits in slot aiwk_aa of my shikigami's list; because a
		/// missing command gives 255, an operand of 255 jumps when it is absent.
		/// </summary>
		private void bcode1c()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			
			siki_com_chk( 0 , my_com.cmno );
			if( aiwk_aa == mwk2 )
			{
				tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		private void bcode1d()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;

			siki_com_chk( 1 , ene_com.cmno );
			if( aiwk_aa == mwk2 )
			{
				tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Leaves in mwk2 the first slot, 0 to 7, whose command equals cmno, or 255 when no slot
		/// matches; ene_flg 0 searches my list and any other value searches the enemy's.
		/// </summary>
		private void siki_com_chk( int ene_flg , int cmno )
		{		//	ssiki_comの中にあるかチェック 戻値=255なし 255以下=ssiki_comの順番
			if( ene_flg == 0 )
			{
				for( int i = 0 ; i < 8 ; i ++ )
				{
					if( my_siki.ssiki_com[i] == cmno )
					{
						mwk2 = i;
						return;
					}
				}
				mwk2 = 255;
			}
			else
			{
				for( int i = 0 ; i < 8 ; i ++ )
				{
					if( ene_siki.ssiki_com[i] == cmno )
					{
						mwk2 = i;
						return;
					}
				}
				mwk2 = 255;
			}
		}
		
		/// <summary>
		/// Jumps when the stat from bcode03_sts_make is below the byte operand; an early return
		/// there gives 0, so any non-zero operand then jumps.
		/// </summary>
		private void bcode1e()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			
			bcode03_sts_make( aiwk_aa );
			if( mwk5 < aiwk_bb )
			{
				tadr = aiwk_cc - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Jumps when the table stat is strictly greater than the byte operand.
		/// </summary>
		private void bcode1f()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			
			bcode03_sts_make( aiwk_aa );
			if( mwk5 > aiwk_bb )
			{
				tadr = aiwk_cc - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Jumps when the table stat equals the byte operand exactly.
		/// </summary>
		private void bcode20()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			
			bcode03_sts_make( aiwk_aa );
			if( mwk5 == aiwk_bb )
			{
				tadr = aiwk_cc - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Copies one shikigami value into flag aiwk_bb: selectors 0 to 5 read my shikigami's stats
		/// or its unit's HP, 6 to 11 the enemy's, and any other selector stores 0.
		/// </summary>
		private void bcode21()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			tadr = tadr + 3;
			
			// 参照先
			int sa = 0;
			int hp = 0;
			switch( aiwk_aa )
			{
			case 0:	sa = my_siki.ssiki_str;		break;
			case 1:	sa = my_siki.ssiki_def;		break;
			case 2:	sa = my_siki.ssiki_speed;	break;
			case 3:	sa = my_siki.ssiki_wiz;		break;
			case 4:	sa = my_siki.ssiki_form;	break;
			case 5:
				hp = my_siki.ssiki_adr;
				sa = my_unit[hp].uhp;
				break;
			case 6:	sa = ene_siki.ssiki_str;		break;
			case 7:	sa = ene_siki.ssiki_def;		break;
			case 8:	sa = ene_siki.ssiki_speed;		break;
			case 9:	sa = ene_siki.ssiki_wiz;		break;
			case 10:	sa = ene_siki.ssiki_form;		break;
			case 11:
				hp = ene_siki.ssiki_adr;
				sa = ene_unit[hp].uhp;
				break;
			}
			bt_flg0[aiwk_bb] = sa;
		}
		
		/// <summary>
		/// Subroutine call: pushes the address after this three-byte instruction, jumps, and runs
		/// battle_ene_think_call at once.
		/// </summary>
		private void bcode22()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			ene_think_sync_tadr[ene_think_sync_cnt] = tadr;
			ene_think_sync_cnt ++;
			tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
			int sav_cnt = ene_think_sync_cnt;
			battle_ene_think_call();
			// If the count is unchanged, the routine finished without pushing, so the entry is
			// popped and tadr is restored; if a handler such as bcode25 or bcode40 pushed, the
			// entries are left in place.
			if( sav_cnt == ene_think_sync_cnt )
			{
				tadr = ene_think_sync_tadr[ene_think_sync_cnt-1];
				ene_think_sync_tadr[ene_think_sync_cnt-1] = 0;
				ene_think_sync_cnt --;
				ene_think_sync_cnt2 = ene_think_sync_cnt;
			}
		}
		
		/// <summary>
		/// Stores a battle count or value selected by aiwk_aa into flag aiwk_bb; a selector outside
		/// 0 to 4 stores 0.
		/// </summary>
		private void bcode23()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			tadr = tadr + 3;
			
			// 参照先
			int a = 0;
			switch( aiwk_aa )
			{
			case 0:	// ミーの隊数
				a = my_retu_cnt;
				break;
			case 1:	// エネの隊数
				a = ene_retu_cnt;
				break;
			case 2:	// エネの魔力平均
				// Averages magic over enemy rank 1 only (mwk1 = 1); with fewer than two enemy
				// ranks the stored value stays 0.
				if( ene_retu_cnt >= 2 )
				{
					mwk1 = 1;
					mwk4 = 4;
					make_ene_retu_sts( 1 );
					a = mwk6/Mathf.Max( mwk5 , 1 );		// 割り算
				}
				break;
			case 3:	// 相手の行動
				a = my_com.cmno;
				break;
			case 4:	// 敵のNO1隊のユニット番号
				a = ene_siki.ssiki_no1;
				break;
			}
			
			bt_flg0[aiwk_bb] = a;
		}
		
		/// <summary>
		/// Records the message number; message 74 also zeroes the enemy countdown and effect timer
		/// and stops sound effects.
		/// </summary>
		private void bcode24()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// メッセージ番号
			tadr = tadr + 3;
			mess_no = aiwk_aa;
			if( mess_no == 74 )
			{
				ene_count_down = 0;
				efect_ene_timer = 0;
				SoundManager.StopSE();
			}
		}
		
		/// <summary>
		/// Sets up the combat message display, keeps the message number in mess_no2, and pushes the
		/// address after this one-byte instruction onto the sync stack.
		/// </summary>
		private void bcode25()
		{
			tadr ++;
			init_make_display( mc_combat_mess_disp_tbl );
			mess_no2 = mess_no;
			
			ene_think_sync_tadr[ene_think_sync_cnt] = tadr;
			ene_think_sync_cnt ++;
		}
		
		/// <summary>
		/// Jumps when flag aiwk_aa differs from my current command number.
		/// </summary>
		private void bcode26()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			if( bt_flg0[aiwk_aa] != my_com.cmno )
			{
				tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Jumps when my shikigami number is below 255 and its unit has none of bits 0xe0 set and
		/// UX of at least 0 and at least aiwk_aa.
		/// </summary>
		private void bcode27()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			
			if( my_siki.ssiki_no < 255 )
			{
				int adr = my_siki.ssiki_adr;
				if( (my_unit[adr].uflg & 0xe0) == 0 && my_unit[adr].ux >= 0 && my_unit[adr].ux >= aiwk_aa )
				{
					tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
				}
			}
		}
		
		private void bcode28()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			
			if( ene_siki.ssiki_no < 255 )
			{
				int adr = ene_siki.ssiki_adr;
				if( (ene_unit[adr].uflg & 0xe0) == 0 && ene_unit[adr].ux >= 0 && ene_unit[adr].ux >= aiwk_aa )
				{
					tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
				}
			}
		}
		
		/// <summary>
		/// Jumps when my shikigami number is 255 or more.
		/// </summary>
		private void bcode29()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			if( my_siki.ssiki_no >= 255 )
			{
				tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Jumps when flag bit 0x40 is set on the enemy shikigami's unit; unlike bcode0d, ssiki_no
		/// is not checked first.
		/// </summary>
		private void bcode2a()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			int adr = ene_siki.ssiki_adr;
			if( (ene_unit[adr].uflg & 0x40) != 0 )
			{
				tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Sets exit bit 0x01 when no enemy units remain once those counted in uesc_cnt are
		/// subtracted.
		/// </summary>
		private void bcode2b()
		{
			tadr ++;
			if( ene_ucnt - ene_usts.uesc_cnt <= 0 )
			{
				exit_flg |= 0x01;
			}
		}
		
		/// <summary>
		/// Sets exit bit 0x02 when no units of mine remain once uesc_cnt is subtracted.
		/// </summary>
		private void bcode2c()
		{
			tadr ++;
			if( my_ucnt - my_usts.uesc_cnt <= 0 )
			{
				exit_flg |= 0x02;
			}
		}
		
		private void bcode2d()
		{
			tadr ++;
			if( ene_retu_cnt <= 0 )
			{
				exit_flg |= 0x04;
			}
		}
		
		private void bcode2e()
		{
			tadr ++;
			if( my_retu_cnt <= 0 )
			{
				exit_flg |= 0x08;
			}
		}
		
		/// <summary>
		/// Sets exit bit 0x10 when the enemy's command number is 5.
		/// </summary>
		private void bcode2f()
		{
			tadr ++;
			if( ene_com.cmno == 5 )
			{
				exit_flg |= 0x10;
			}
		}
		
		private void bcode30()
		{
			tadr ++;
			if( my_com.cmno == 5 )
			{
				exit_flg |= 0x20;
			}
		}
		
		/// <summary>
		/// Compares remaining units on both sides: a tie sets 0x80, more enemy units set 0x40, and
		/// more units of mine set nothing; mwk1 is overwritten.
		/// </summary>
		private void bcode31()
		{
			tadr ++;
			mwk1 = my_ucnt - my_usts.uesc_cnt;
			int wa = ene_ucnt - ene_usts.uesc_cnt;
			if( wa == mwk1 )
			{
				exit_flg |= 0x80;
			}
			else if( wa > mwk1 )
			{
				exit_flg |= 0x40;
			}
		}
		
		private void bcode32()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			if( ene_siki.ssiki_no >= 255 )
			{
				tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Two-byte instruction that stores the enemy's uok_cnt in flag aiwk_aa.
		/// </summary>
		private void bcode33()
		{
			tadr += 2;
			bt_flg0[aiwk_aa] = ene_usts.uok_cnt;
		}
		
		private void bcode34()
		{
			tadr += 2;
			bt_flg0[aiwk_aa] = my_usts.uok_cnt;
		}
		
		/// <summary>
		/// Jumps when enemy butai entry aiwk_aa is at most the byte operand.
		/// </summary>
		private void bcode35()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			
			if( ene_butai[aiwk_aa] <= aiwk_bb )
			{
				tadr = aiwk_cc - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		private void bcode36()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			
			if( my_butai[aiwk_aa] <= aiwk_bb )
			{
				tadr = aiwk_cc - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Jumps only when every bit of the two-byte mask aiwk_aa is set in exit_flg.
		/// </summary>
		private void bcode37()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			aiwk_bb = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			int wa = exit_flg&aiwk_aa;
			if( wa == aiwk_aa )
			{
				tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// ORs aiwk_aa into entry 114 of the party flag table, which bcode46 tests.
		/// </summary>
		private void bcode38()
		{
			tadr += 2;
			GameCore.m_partyWork._flag_tbl[114] |= aiwk_aa;
		}
		
		/// <summary>
		/// Jumps when the low six exit bits are 0, 0x10 alone or 0x20 alone; any of 0x01 to 0x08,
		/// or 0x10 and 0x20 together, falls through.
		/// </summary>
		private void bcode39()
		{		// 処理コード処理が正常に終了しなかったら
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			switch( (exit_flg&0x3f) )
			{
			case 0x00:
			case 0x10:
			case 0x20:
				tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
				break;
			}
		}
		
		/// <summary>
		/// Stores aiwk_aa in spd_flg with bit 0x80 forced on.
		/// </summary>
		private void bcode3a()
		{		// 処理コード強制MK:MAシフト
			tadr += 2;
			spd_flg = aiwk_aa;
			spd_flg |= 0x80;
		}
		
		private void bcode3b()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			if( IsHero( aiwk_aa ) )
			{
				tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		private void bcode3c()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr += 4;
			
			if( IsParty( aiwk_aa ) )
			{
				tadr = aiwk_bb - BATTLE_THINK;				// 処理アドレス
			}
		}
		
		/// <summary>
		/// Writes aiwk_aa and its count from comcnt_get into the first command slot holding 255;
		/// when no slot is 255, nothing changes.
		/// </summary>
		private void bcode3d()
		{
			tadr += 2;
			for( int i = 0 ; i < 8 ; i ++ )
			{
				int com = my_siki.ssiki_com[i];
				if( com == 255 )
				{
					int cnt = comcnt_get( aiwk_aa );
					my_siki.ssiki_com[i] = aiwk_aa;
					my_siki.ssiki_comcnt[i] = cnt;
					break;
				}
			}
		}
		
		/// <summary>
		/// Clears effect bit 0 before starting battle effect aiwk_aa, then pushes the following
		/// address onto the sync stack; bcode3f does the same with the bit set.
		/// </summary>
		private void bcode3e()
		{
			tadr += 2;
			efect_sts &= ~0x01;
			mc_battle_efect( aiwk_aa );
			
			ene_think_sync_tadr[ene_think_sync_cnt] = tadr;
			ene_think_sync_cnt ++;
		}
		
		private void bcode3f()
		{
			tadr += 2;
			efect_sts |= 0x01;
			mc_battle_efect( aiwk_aa );
			
			ene_think_sync_tadr[ene_think_sync_cnt] = tadr;
			ene_think_sync_cnt ++;
		}
		
		/// <summary>
		/// Only pushes the address of the next instruction onto the sync stack.
		/// </summary>
		private void bcode40()
		{
			tadr ++;
			
			ene_think_sync_tadr[ene_think_sync_cnt] = tadr;
			ene_think_sync_cnt ++;
		}
		
		private void bcode41()
		{
			tadr += 2;
			bt_flg0[aiwk_aa] ++;
		}
		
		/// <summary>
		/// Jumps when bit 0x20 of mess_sts is set.
		/// </summary>
		private void bcode42()
		{		// 処理コード満タンだったら
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			if( (mess_sts&0x20) != 0 )
			{
				tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		private void bcode43()
		{		// 処理コード設定フラグ
			aiwk_bb = mc_battle_think[tadr+2];
			tadr = tadr + 3;
		}
		
		private void bcode44()
		{
			tadr += 2;
			GameCore.m_partyWork._combat_unitflag[aiwk_aa] = 0;
		}
		
		private void bcode45()
		{
			tadr += 2;
			GameCore.m_partyWork._combat_unitflag[aiwk_aa] = 1;
		}
		
		private void bcode46()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			
			int com = GameCore.m_partyWork._flag_tbl[114];
			if( (com&aiwk_aa) != 0 )
			{
				tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Unless bit 0x10 of mess_sts is set, starts the command held in my shikigami's slot
		/// aiwk_aa, recording both the command and the slot in com_adr.
		/// </summary>
		private void bcode47()
		{
			tadr += 2;
			if( (mess_sts&0x10) == 0 )
			{
				com_adr.no = my_siki.ssiki_com[aiwk_aa];
				com_adr.adr = aiwk_aa;
				com_init_tbl( com_adr.no , 0 );
			}
		}
		
		private void bcode48()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			if( efect_my_timer > 0 )
			{
				tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		private void bcode49()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			end_mess3 = aiwk_aa;
		}
		
		/// <summary>
		/// Clears effect bit 0 before mc_efect, then pushes the following address like bcode3e.
		/// </summary>
		private void bcode4a()
		{
			tadr += 2;		// コマンド
			efect_sts &= ~0x01;
			mc_efect( aiwk_aa );
			
			ene_think_sync_tadr[ene_think_sync_cnt] = tadr;
			ene_think_sync_cnt ++;
		}
		
		private void bcode4b()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			end_mess2 = aiwk_aa;
		}
		
		private void bcode4c()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			end_mess1 = aiwk_aa;
		}
		
		private void bcode4d()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			int wa = bt_flg0[aiwk_aa];
			if( wa == aiwk_bb )
			{
				tadr = aiwk_cc - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Jumps when flag aiwk_aa is strictly below the byte operand.
		/// </summary>
		private void bcode4e()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			int wa = bt_flg0[aiwk_aa];
			if( wa < aiwk_bb )
			{
				tadr = aiwk_cc - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Starts enemy command aiwk_aa with mode 1 unless bit 0x20 of mess_sts is set or
		/// ene_com_use_chk returns non-zero.
		/// </summary>
		private void bcode4f()
		{
			tadr += 2;
			if( (mess_sts&0x20) == 0 && ene_com_use_chk( aiwk_aa ) == 0 )
			{
				com_adr.no = aiwk_aa;
				com_adr.adr = aiwk_aa;
				com_init_tbl( com_adr.no , 1 );
			}
		}
		
		/// <summary>
		/// Starts command aiwk_aa with mode 0 directly, unlike bcode47 which looks it up by slot,
		/// unless bit 0x10 of mess_sts is set.
		/// </summary>
		private void bcode50()
		{
			tadr += 2;
			if( (mess_sts&0x10) == 0 )
			{
				com_adr.no = aiwk_aa;
				com_adr.adr = aiwk_aa;
				com_init_tbl( com_adr.no , 0 );
			}
		}
		
		private void bcode51()
		{
			tadr += 2;
			
			ene_siki.ssiki_no = aiwk_aa;
		}
		
		private void bcode52()
		{
			tadr++;
			efect_sts |= 1;
		}
		
		private void bcode53()
		{
			tadr += 2;
			battle_sts |= aiwk_aa;
		}
		
		private void bcode54()
		{
			aiwk_bb = get2byte( mc_battle_think , (tadr+2) );		// 処理アドレス
			tadr = tadr + 4;
			// aiwk_aa selects a flag table by range: 136 and up index _combat_formflag, 40 to 135
			// index _combat_opeflag, and below 40 index _combat_unitflag; e.g. 140 tests
			// formflag[4] and 45 tests opeflag[5].
			if( aiwk_aa >= 136 )
			{
				int hant = aiwk_aa - 136;
				if( GameCore.m_partyWork._combat_formflag[hant] )
				{
					tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
				}
			}
			else if( aiwk_aa >= 40 )
			{
				int hant = aiwk_aa - 40;
				if( GameCore.m_partyWork._combat_opeflag[hant] )
				{
					tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
				}
			}
			else if( GameCore.m_partyWork._combat_unitflag[aiwk_aa] != 0 )
			{
				tadr = aiwk_bb - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Jumps when the enemy shikigami's command slot aiwk_aa holds the byte operand.
		/// </summary>
		private void bcode55()
		{
			aiwk_bb = mc_battle_think[tadr+2];
			aiwk_cc = get2byte( mc_battle_think , (tadr+3) );		// 処理アドレス
			tadr = tadr + 5;
			
			if( ene_siki.ssiki_com[aiwk_aa] == aiwk_bb )
			{
				tadr = aiwk_cc - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		private void bcode56()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			if( efect_ene_timer > 0 )
			{
				tadr = aiwk_aa - BATTLE_THINK;		// 処理アドレス
			}
		}
		
		/// <summary>
		/// Sets the enemy effect timer from the two-byte operand; bcode56 jumps while it is above
		/// 0.
		/// </summary>
		private void bcode57()
		{
			aiwk_aa = get2byte( mc_battle_think , (tadr+1) );		// 処理アドレス
			tadr = tadr + 3;
			
			efect_ene_timer = aiwk_aa;
		}
		
		private void bcode58()
		{
			tadr += 2;
			
			idmap_set( aiwk_aa );
		}
		
		private void bcode59()
		{
			tadr += 2;;
			sound_efect1( aiwk_aa );
		}
    }
}
