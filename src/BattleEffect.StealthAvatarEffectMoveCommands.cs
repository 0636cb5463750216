/*
 * Drives palette-based stealth fades, afterimage trails and arc-shaped effect movement for battle
 * scripts. Each cmd_ method splits its argument on underscores and reads the current action from
 * m_cmd_task[m_act_cnt] or GetTask. The init commands fill shared fields such as eff_s, eff_e,
 * eff_mv_cnt, all_eff_s, all_eff_e, mul_eff_cnt and m_ava. They then append a follow-up name such
 * as "effmvcalc" to m_cmds, with the same argument appended to m_cmds_arg. The per-frame commands
 * read that same field layout, step a counter once per call, and return false while still moving
 * and true once finished.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Rewired;
using BattleLogic;
using BattleEff.Support;

// 戦闘演出
public partial class BattleEffect {

	// stealth要素（色を変えるーカラーパレットで制御、obj_noを使ない判定を行う）
	bool cmd_stealth(string arg) {
		
		// Field 0 picks the unit ("me" for the first actor, "you" for the first target) and field
		// 1 is the number of steps the fade takes; any other field 0 falls through and returns
		// false.
		string[] shadow_arg = arg.Split( '_' );

		int roll_max = int.Parse(shadow_arg[1]);
		// pal_roll_cnt is shared across calls, so each call advances the fade by one step.
		pal_roll_cnt++;

		Color32[]	aft_pal = new Color32[16];
		Color32[]	bef_pal = new Color32[16];
		Color32[]	end_pal = new Color32[16];

		if( shadow_arg[0] == "me" ) {
			int idx = m_cmd_task[m_act_cnt]._me[0];
			if( pal_roll_cnt < roll_max ) {
				bef_pal = GetCopyPalette( m_cmd_task[m_act_cnt]._me[0] );
				// The stage is pal_roll_cnt / roll_max; with roll_max 4 and a counter starting at
				// 0, calls one to three give 0.25, 0.5 and 0.75, and the fourth call reaches the
				// final branch.
				float stage = 1.0f/((float)roll_max) * (float)pal_roll_cnt;
				for( int i=0;i<bef_pal.Length;i++ ) {
					// Entry 0 is skipped, so end_pal[0] keeps the default Color32 of all zeros,
					// while entries 1 to 15 keep their colour with alpha 0.
					if( i==0 ) continue;
					end_pal[i] = new Color32( bef_pal[i].r, bef_pal[i].g, bef_pal[i].b, 0 );
				}
				// Blending from the current copy toward the zero-alpha palette by stage gives a
				// gradual fade rather than a jump.
				aft_pal = PaletteLerp( bef_pal, end_pal, stage );
				m_party_ch[idx].m_img.SetPalette( aft_pal );
			} else {
				int m = m_cmd_task[m_act_cnt]._me[0];
				BattleUnit attacker = _unit_all[m];
				// On the last step, the fully zero-alpha palette is applied and the shadow draw
				// flag is set for the actor's index.
				m_party_ch[idx].m_img.SetPalette( end_pal );
				m_is_shadow_draw_flag[m] = true;
				return true;
			}
		} else if( shadow_arg[0] == "you" ) {
			int idx = m_cmd_task[m_act_cnt]._you[0];
			if( pal_roll_cnt < roll_max ) {
				bef_pal = GetCopyPalette( idx );
				float stage = 1.0f/((float)roll_max) * (float)pal_roll_cnt;
				for( int i=0;i<bef_pal.Length;i++ ) {
					if( i==0 ) continue;
					end_pal[i] = new Color32( bef_pal[i].r, bef_pal[i].g, bef_pal[i].b, 0 );
				}
				aft_pal = PaletteLerp( bef_pal, end_pal, stage );
				m_party_ch[idx].m_img.SetPalette( aft_pal );
			} else {
				int n = m_cmd_task[m_act_cnt]._you[0];
				BattleUnit defender = _unit_all[n];
				// A target with maou_no_tate whose hide support flag is off gets its on-state
				// palette back, and its shadow flag is cleared instead of set.
				if( defender._magic_shield.maou_no_tate && !defender._surpport_effect.hide ) {
					aft_pal = GetOnStatePalette( n, false );
					m_party_ch[n].m_img.SetPalette( aft_pal );
					m_is_shadow_draw_flag[n] = false;
				} else {
					m_party_ch[n].m_img.SetPalette( end_pal );
					m_is_shadow_draw_flag[n] = true;
				}
				return true;
			}
		}
		// Returned while the fade is still running, and for an unknown field 0.
		return false;
	}
	
	bool cmd_shadow( string arg ) {
		// Only a first field of "off" in any letter case has an effect: it clears the shadow draw
		// flag of the first target, if there is one. Every argument returns true.
		string[] shadow_specification = arg.Split( '_' );
		BattleAction task = m_cmd_task[m_act_cnt];
		if( shadow_specification[0].ToLower() == "off" ) {
			if( 0 < task._you.Count && m_is_shadow_draw_flag[task._you[0]] ) {
				m_is_shadow_draw_flag[task._you[0]] = false;
			}
		}
		return true;
	}
	
	bool cmd_stealth_immediately( string arg ) {
		BattleAction task = m_cmd_task[m_act_cnt];
		int idx = task._me[0];
		Color32[] aft_pal = new Color32[16];
		// The unit's palette is copied and passed through GetAlphaChangePalette with the Stealth
		// type in one call, with no stepped fade.
		aft_pal = GetCopyPalette( idx );
		aft_pal = GetAlphaChangePalette( aft_pal, ShadowCloningType.Stealth );
		m_party_ch[idx].m_img.SetPalette( aft_pal );
		return true;
	}

	// stealth要素（色を戻す）
	bool cmd_stealth_end( string arg ) {
		BattleAction task = GetTask();
		int me = task._me[0];
		// Restores the actor's look by applying GetOnStatePalette with true, which reverses the
		// palettes set by the stealth commands.
		Color32[] end_pal = GetOnStatePalette( me, true );
		m_party_ch[me].m_img.SetPalette( end_pal );
		return true;
	}

	// avatar要素（残像表示の予約＝残像を初期化する）
	bool cmd_avatar_init( string arg ) {
		string[] avalist = arg.Split( '_' );
		// Field 0 is the number of trail images; slots 0 to renki_num-1 of m_ava are reset, each
		// built from the actor's m_obj_no with the OwnFollow alpha palette and priority 2659.
		int renki_num = int.Parse( avalist[0] );
		// 残像はオーナー化（自主参照）の色に染まる
		
		int me = m_cmd_task[m_act_cnt]._me[0];
		Color32[] end_pal = GetCopyPalette( me );
		Color32[] aft_pal = GetAlphaChangePalette( end_pal, ShadowCloningType.OwnFollow );

		for( int i=0;i<renki_num;i++ ) {
			m_ava[i].avatar.Init( m_party_ch[m_cmd_task[m_act_cnt]._me[0]].m_obj_no );
			m_ava[i].now_pos = new Vector2(1500,0);
			m_ava[i].avatar.SetPriority( 2659 );
			m_ava[i].avatar.m_img.SetPalette( aft_pal );
			// now_pos and before_pos both end at the actor's current position, so the whole trail
			// starts stacked on the actor.
			m_ava[i].now_pos = m_position[m_cmd_task[m_act_cnt]._me[0]];
			m_ava[i].before_pos = m_position[m_cmd_task[m_act_cnt]._me[0]];
		}
		// Resetting the shared counter makes the follow-up command reveal the trail one image per
		// call.
		m_ava_num_renki_conti_cnt = 0;
		// The same argument is queued, so the follow-up reads the same renki_num in field 0, plus
		// a last frame in field 1.
		m_cmds.Add( "avacalc" );
		m_cmds_arg.Add( arg );
		return true;
	}
	
	// avatar要素（残像を動かす非同期処理）
	bool cmd_avatar( string arg ) {
		
		// me# は、攻撃元（実際に攻撃を行う人物）
		// you# は、攻撃相手（攻撃で被害が及ぶ対象）

		BattleAction task = GetTask();

		string [] specification = arg.Split( '_' );
		int renki_num = int.Parse(specification[0]);	// 残像の数
		int lastFrame = int.Parse(specification[1]);	// 繰り返し終わるフレーム数
		
		// The counter caps how many images are updated, so on call k only the first min(renki_num,
		// k) images move.
		m_ava_num_renki_conti_cnt++;
		
		// Images are walked in ascending order: image i reads image i-1's before_pos after that
		// image has saved its old position, so each link lags one call behind the one before it.
		for( int i=0; i<renki_num && i<m_ava_num_renki_conti_cnt; i++ ) {
			m_ava[i].before_pos = m_ava[i].now_pos;
			if( i == 0 ) {
				m_ava[i].now_pos = m_position[task._me[0]];
			} else {
				// Worked trace: if the actor is at p(k) on call k, image 0 is drawn at p(k), image
				// 1 at p(k-1) and image 2 at p(k-2).
				m_ava[i].now_pos = m_ava[i-1].before_pos;
			}
			m_ava[i].avatar.Draw( Mathf.RoundToInt(m_ava[i].now_pos.x), Mathf.RoundToInt(m_ava[i].now_pos.y), m_shape[task._me[0]], 0 );
		}

		// Returns true once mv_cnt passes the last frame from field 1; until then the trail keeps
		// updating.
		return lastFrame < mv_cnt ? true : false;
	}

	// multi avatar 要素（残像表示の予約＝残像を初期化する）
	bool cmd_multi_avatar_init( string arg ) {
		string[] avalist = arg.Split( '_' );
		// Field 2 is both the unit index and a block selector: the unit's slots are
		// m_ava[numOfList*7] to m_ava[numOfList*7+6], so unit 2 uses slots 14 to 20, and renki_num
		// above 7 would reach into the next unit's block.
		int renki_num = int.Parse( avalist[0] );
		int numOfList = int.Parse( avalist[2] );
		Color32[] end_pal = GetCopyPalette( numOfList );
		
		// 残像はオーナー化（自主参照）の色に染まる
		Color32[] aft_pal = GetAlphaChangePalette( end_pal, ShadowCloningType.OwnFollow );
		
		for( int i=0;i<renki_num;i++ ) {
			m_ava[numOfList*7+i].avatar.Init( m_party_ch[numOfList].m_obj_no );
			m_ava[numOfList*7+i].now_pos = new Vector2(1500,0);
			m_ava[numOfList*7+i].avatar.SetPriority( 2659 );
			m_ava[numOfList*7+i].avatar.m_img.SetPalette( aft_pal );
			m_ava[numOfList*7+i].now_pos = m_position[numOfList];
			m_ava[numOfList*7+i].before_pos = m_position[numOfList];
		}
		// Each unit has its own counter in mulavaCount, so several trails can run side by side.
		mulavaCount[numOfList] = 0;
		m_cmds.Add( "mulavacalc" );
		m_cmds_arg.Add( arg );
		return true;
	}

	// multi avatar 要素（残像を動かす非同期処理）
	bool cmd_multi_avatar( string arg ) {
		
		// me# は、攻撃元（実際に攻撃を行う人物）
		// you# は、攻撃相手（攻撃で被害が及ぶ対象）
		
		string [] specification = arg.Split( '_' );
		int renki_num = int.Parse(specification[0]);	// 残像の数
		int lastFrame = int.Parse(specification[1]);	// 繰り返し終わるフレーム数
		int numOfList = int.Parse(specification[2]);
		
		mulavaCount[numOfList]++;
		
		// Follows the same chaining as cmd_avatar, but within the unit's block of seven and keyed
		// on that unit's counter.
		for( int i=0; i<renki_num && i<mulavaCount[numOfList]; i++ ) {
			m_ava[numOfList*7+i].before_pos = m_ava[numOfList*7+i].now_pos;
			if( i == 0 ) {
				m_ava[numOfList*7+i].now_pos = m_position[numOfList];
			} else {
				m_ava[numOfList*7+i].now_pos = m_ava[numOfList*7+i-1].before_pos;
			}
			m_ava[numOfList*7+i].avatar.Draw( Mathf.RoundToInt(m_ava[numOfList*7+i].now_pos.x), Mathf.RoundToInt(m_ava[numOfList*7+i].now_pos.y), m_shape[numOfList], 0 );
		}
		
		// Ends on the unit's own mul_mv_cnt entry rather than the shared mv_cnt.
		return mul_mv_cnt[numOfList] > lastFrame ? true : false;
	}

	// エフェクト移動要素（初期化）
	bool cmd_eff_move_init( string arg ) {

		//====================================
		// キャラクター位置による矢印エフェクトの座標ズレの相殺
		
		//--------------------------------------------
		int[] sml_help_arrow_number = new int[]
		{
		 7,	//	小回復
		 130,//	攻撃支援（通常）
		 133,//	攻撃支援（魔法）
		 134,//	攻撃支援（短剣）
		 136,//	防御支援
		 137,//	速度支援
		 138,//	自動回復支援
		 139,//	攻撃魔法支援
		 143,//	防御魔法支援
		 146, //	同時行動支援
		};
		//--------------------------------------------

		// 分離型支援の矢印方向計算クラス
		SeparatedSupportArrow sumEff = new SeparatedSupportArrow();
		
		// Field layout: 4 is the arc height, 5 is the effect number (stored in endtime), 6 is "me"
		// or "you" for direction, and an optional 7 of "rnd" randomises the arc side. The
		// per-frame command reads 0 to 3 from the same string.
		string [] specification = arg.Split( '_' );
		int endtime = int.Parse(specification[5]);
		BattleAction task = m_cmd_task[m_act_cnt];
		var you = task._you;
		int me = m_cmd_task[m_act_cnt]._me[0];
		int me_t = m_cmd_task[m_act_cnt]._you[0];
		Vector2 eff_pos = EffectData.ZERO_VECTOR;
		Vector2 eff_pos2 = EffectData.ZERO_VECTOR;
		
		BattleEffectEvangelion b;
		
		// The arc height goes in the shared eff_mv_height, which cmd_eff_move reads each frame.
		eff_mv_height = float.Parse(specification[4]);
		CreateEffect( EffectType.SSO, endtime );
		int offsetX = 0;
		int offsetY = 0;

		// 移動型エフェクト2枚使いの場合は offX,offY を個別に調整する
		kind_id_skill_main_target eff_target = GetMainTarget();
		bool is_flip = false;
		// An actor index below 10 uses offset (0,22) and is unflipped, except effects 8, 45 and
		// 119 when IsReverse holds. Other actors use (5, MUHYOU_ORITINAL_OFFSET) and are flipped,
		// except when the main target is ENEMY and the target index is 10 or more.
		if( me < 10 ) {
			offsetX = 0;
			offsetY = 22;
			is_flip = false;
			if( sumEff.IsReverse( task ) ) {
				if( endtime == 8 || endtime == 45 || endtime == 119 ) {
					is_flip = true;
				}
			}
		} else {
			offsetX = 5;
			offsetY = (int)MUHYOU_ORITINAL_OFFSET;
			is_flip = true;
			// 例外の武器属性/魔法属性があるため、援護側エフェクトだけ援護能力の有無からは逆向きにならないように制限する
			if( eff_target == kind_id_skill_main_target.ENEMY && 10 <= me_t ) {
				is_flip = false;
			}
		}
		
		// A negative x scale of -2.25 mirrors the effect horizontally at the same size.
		EffectData.m_sso_eff[endtime].SetScale( is_flip ? -2.25f : 2.25f, 2.25f );
		
		// One BattleEffectEvangelion is filled for the actor, then refilled for the target, so
		// eff_pos is the actor point and eff_pos2 the target point.
		b = new BattleEffectEvangelion();
		b.idx = me;
		b.offX = offsetX;
		b.offY = offsetY;
		int actType = task._animationType;
		b.nullPosType = GetNullPosType( actType, EffectType.SSO, endtime );
		eff_pos = me < 10 ? GetNullPos(b, true, 0) : GetNullPos(b, false, 0);
		
		offsetX = 0;
		offsetY = 0;
		if( 0 < you.Count ) {
			if( me_t < 10 ) {
				offsetX = 0;
				offsetY = 22;
			} else {
				offsetX = 5;
				offsetY = (int)MUHYOU_ORITINAL_OFFSET;
			}
		}
		// nullPosType is left from the actor setup, so the target point uses the same type unless
		// the skill 141/130 case below replaces it.
		b.idx = me_t;
		b.offX = offsetX;
		b.offY = offsetY;
		
		// 真空波は特別に「相手の後ろから飛んでくる」挙動にすべき
		if( task._animationType == /* Normal */ 0 && endtime == 8 ) {
			switch( task._skill_id ) {
				case 141:	// 援護吸収
				case 130:	// 攻撃支援
					b.nullPosType = NullPosType.C;
					break;
				default: break;
			}
		}
		
		// endのポジションはdefender
		eff_pos2 = me_t < 10 ? GetNullPos(b, true, 0) : GetNullPos(b, false, 0);
		// "me" flies from the target back to the actor and "you" from the actor to the target. Any
		// other value leaves eff_s and eff_e as earlier commands set them.
		if( specification[6] == "me" ) {
			eff_s = eff_pos2;
			eff_e = eff_pos;
		}
		else if( specification[6] == "you" ) {
			
			// 複数フェーズの同時行動支援で防御側が援護者のとき、出現させる部位を変更する
			if( 10 <= me_t && task._animationType == /* Normal */ 0 && sml_help_arrow_number.Contains( task._skill_id ) ) {
				// For the listed skill ids with a target index of 10 or more,
				// SEPARATED_SUPPORT_ARROW_OFS shifts the end point for effects 8, 45, 117 and 119.
				if( endtime == 8 || endtime == 45 || endtime == 117 || endtime == 119 ) {
					eff_pos2 += SEPARATED_SUPPORT_ARROW_OFS;
				}
			}
			if( task._animationType == /* Null */ 1 && endtime == 112 ) {
				eff_pos2.y -= 10;
			}
			
			eff_s = eff_pos;
			eff_e = eff_pos2;
		}
		// Sys.rnd.Next(0,2) yields 0 or 1, so the height keeps its sign or is negated with even
		// odds, and the arc bends to one side or the other.
		if( 7 < specification.Length && specification[7] == "rnd" ) {
			eff_mv_height = (Sys.rnd.Next(0,2) == 0) ? eff_mv_height : -eff_mv_height;
		}
		EffectData.m_sso_eff[endtime].SetPos( eff_s.x, eff_s.y );
		EffectData.m_sso_eff[endtime].SetVisible( true );
		// The play argument is 0 if any entry of _miss is true, and 1 otherwise.
		EffectData.m_sso_eff[endtime].PlayBattleEff( m_cmd_task[m_act_cnt]._miss.Any(it => it == true) ? 0 : 1 );
		// The shared frame counter is restarted here; cmd_eff_move and cmd_em_move both step
		// eff_mv_cnt, so this must run before the queued follow-up.
		eff_mv_cnt = 0;
		m_cmds.Add( "effmvcalc" );
		m_cmds_arg.Add( arg );
		return true;
	}

	// エフェクト移動要素（非同期処理）
	bool cmd_eff_move( string arg ) {

		string [] specification = arg.Split( '_' );
		int begintime = int.Parse(specification[0]);
		int endtime = int.Parse(specification[1]);
		// Fields 0 and 1 are the start and end frames, 2 and 3 add an offset to the end point, and
		// 5 is the effect number; deftime is the travel length.
		int deftime = endtime-begintime;
		float endoffx = float.Parse(specification[2]);
		float endoffy = float.Parse(specification[3]);
		int effectNum = int.Parse(specification[5]);
		int mulTime = 1;
		
		// On a miss, effects 8, 112 and 119 get mulTime 2, and effect 112 with animation type 1
		// doubles again, so mulTime can reach 4.
		if( effectNum == 8 ||effectNum == 112 || effectNum == 119 ) {
			if( m_cmd_task[m_act_cnt]._miss.Any(it => it == true) ) {
				mulTime = 2;
			}
		}
		BattleAction task = GetTask();
		if( effectNum == 112 && task != null && task._animationType == 1 ) {
			// 魔法攻撃の場合は２倍スピード
			mulTime *= 2;
		}
		float shoutx = (eff_e.x+endoffx -eff_s.x)/deftime;
		float shouty = (eff_e.y+endoffy -eff_s.y)/deftime;
		Vector2 aft_position = EffectData.ZERO_VECTOR;
		// The slot is nulled when the effect finishes, so every later call returns true here
		// without moving anything.
		if( EffectData.m_sso_eff[effectNum] == null ) {
			return true;
		}
		eff_mv_cnt++;
		// For the first begintime calls the effect stays where the init command put it.
		if( eff_mv_cnt <= begintime ) {
			return false;
		}

		// Trace with begin 0, end 10, eff_s (0,0), end point (100,0), height 20 and mulTime 1: at
		// count 5, x is 10*5 = 50 and y is -sin(PI/10*5)*20 = -20. With mulTime 2, the
		// straight-line part doubles and runs to count 20, ending at x 400, and the sine part
		// carries on past PI.
		if(eff_mv_cnt <= endtime * mulTime) {
			aft_position.x = shoutx * (eff_mv_cnt-begintime) * mulTime;
			aft_position.y = shouty * (eff_mv_cnt-begintime) * mulTime;
			aft_position.y-=Mathf.Sin((Mathf.PI / deftime) * (eff_mv_cnt-begintime))*eff_mv_height;
			
			EffectData.m_sso_eff[effectNum].SetPos( eff_s.x+aft_position.x, eff_s.y+aft_position.y );
			// For effect 119 on a miss, the animation is held two frames before its end and
			// paused, instead of finishing while it is still moving.
			if( effectNum == 119 && 2 <= mulTime ) {
				int pinFrame = EffectData.m_sso_eff[effectNum].GetEndFrame()-2;
				if( pinFrame <= EffectData.m_sso_eff[effectNum].GetCurAnimFrame() ) {
					EffectData.m_sso_eff[effectNum].SetCurFrame( pinFrame );
					EffectData.m_sso_eff[effectNum].SetPause(true);
				}
			}
		} else {
			// Only when mulTime is not 2 does the effect snap to the offset end point; with
			// mulTime 2 it stays where the stretched travel left it.
			if( mulTime != 2 ) {
				EffectData.m_sso_eff[effectNum].SetPos( eff_e.x+endoffx, eff_e.y+endoffy );
			}
			
			bool isForceEnd = false;
			if( effectNum == 119 ) {
				isForceEnd = true;
			}
			
			// Effect 119 is released as soon as travel is over; the others wait for IsEnd. After
			// release the slot is hidden, terminated and set to null.
			if( EffectData.m_sso_eff[effectNum].IsEnd() || isForceEnd ) {
				EffectData.m_sso_eff[effectNum].SetVisible( false );
				EffectData.m_sso_eff[effectNum].Term();
				EffectData.m_sso_eff[effectNum] = null;
				return true;
			}
		}

		return false;

	}
	
	bool cmd_eff_move_multi_init( string arg, EffMoveMultiOption opt = EffMoveMultiOption.NONE ) {
		string [] specification = arg.Split( '_' );
		Vector2 offset = EffectData.ZERO_VECTOR;
		offset.x = float.Parse(specification[2]);
		offset.y = float.Parse(specification[3]);
		int effectNum = int.Parse(specification[5]);
		BattleAction task = m_cmd_task[m_act_cnt];
		int me = m_cmd_task[m_act_cnt]._me[0];
		int me_t = m_cmd_task[m_act_cnt]._you[0];
		Vector2 mine = EffectData.ZERO_VECTOR;
		Vector2 mtg = EffectData.ZERO_VECTOR;
		Vector2 offset1 = EffectData.ZERO_VECTOR;
		Vector2 offset2 = EffectData.ZERO_VECTOR;
		int ELEM_SIDE_PRIORITY = 5000;
		// 分離型支援の矢印方向計算クラス
		SeparatedSupportArrow sumEff = new SeparatedSupportArrow();
		
		// オプションが不正
		if( specification.Length <= 7 ) {
			// Field 7 names the slot in multi_sso, bee, all_eff_s, all_eff_e and mul_eff_cnt;
			// without it nothing is created and the command reports done.
			return true;
		}

		int eff_no = int.Parse(specification[7]);
		// A new SSObject is loaded from "effect/" plus the sso_tbl entry for the effect number
		// plus ".ssb", replacing whatever the slot held.
		multi_sso[eff_no] = new SSObject();
		multi_sso[eff_no].Load("effect/"+EffectData.sso_tbl[effectNum]+".ssb", true);
		
		mine = me<10 ? new Vector2(0,22) : new Vector2(5,MUHYOU_ORITINAL_OFFSET);
		// The scale is NORMAL_EFFECT_RATIO for actor indices below 10 and FLIP_VER_EFFECT_RATIO
		// otherwise; effect 8 with IsReverse swaps the two.
		offset2 = me<10 ? EffectData.NORMAL_EFFECT_RATIO : EffectData.FLIP_VER_EFFECT_RATIO;
		
		if( effectNum == /* 武器属性 */ 8 && sumEff.IsReverse( task ) ) {
			offset2 = me<10 ? EffectData.FLIP_VER_EFFECT_RATIO : EffectData.NORMAL_EFFECT_RATIO;
		}
		multi_sso[eff_no].SetScale( offset2.x, offset2.y );
		
		if( 0 < m_cmd_task[m_act_cnt]._you.Count ) {
			mtg = me_t<10 ? new Vector2(0,22) : new Vector2(5,MUHYOU_ORITINAL_OFFSET);
		}
		
		bee[eff_no] = new BattleEffectEvangelion();
		// "me" starts at the target and ends at the actor, with fields 2 and 3 added to the
		// actor's offX/offY after an int cast, which drops any fraction.
		if( specification[6] == "me" ) {
			
			// endのポジションはdefender
			bee[eff_no].idx = me_t;
			bee[eff_no].offX = (int)mtg.x;
			bee[eff_no].offY = (int)mtg.y;
			int actType = task._animationType;
			bee[eff_no].nullPosType = GetNullPosType( actType, EffectType.SSO, effectNum );
			offset1 = me_t < 10 ? GetNullPos(bee[eff_no], true, 0) : GetNullPos(bee[eff_no], false, 0);
			all_eff_s[eff_no] = offset1;
			
			bee[eff_no].idx = me;
			bee[eff_no].offX = (int)(mine.x+offset.x);
			bee[eff_no].offY = (int)(mine.y+offset.y);
			offset1 = me < 10 ? GetNullPos(bee[eff_no], true, 0) : GetNullPos(bee[eff_no], false, 0);
			all_eff_e[eff_no] = offset1;
		}
		else if( specification[6] == "you" ) {
			bee[eff_no].idx = me;
			bee[eff_no].offX = (int)mine.x;
			bee[eff_no].offY = (int)mine.y;
			int actType = task._animationType;
			bee[eff_no].nullPosType = GetNullPosType( actType, EffectType.SSO, effectNum );
			offset1 = me < 10 ? GetNullPos(bee[eff_no], true, 0) : GetNullPos(bee[eff_no], false, 0);
			all_eff_s[eff_no] = offset1;
			
			bee[eff_no].idx = me_t;
			bee[eff_no].offX = (int)mtg.x;
			bee[eff_no].offY = (int)mtg.y;
			offset1 = me_t < 10 ? GetNullPos(bee[eff_no], true, 0) : GetNullPos(bee[eff_no], false, 0);
			// 支援の場合、防御側が味方から敵に変わる場合のみ位置を調整
			if( 10 <= me_t && opt == EffMoveMultiOption.RENSYA ) {
				// 連射系トリプルレーザーでは味方側の分離型矢印の向きを調整する
				offset1 += SEPARATED_SUPPORT_ARROW_OFS;
				offset1.x += 30;
			}
			// トリプルレーザーの矢印を敵に対して使う場合は向きを反対にする
			if( me_t < 10 && opt == EffMoveMultiOption.RENSYA ) {
				if( sumEff.IsReverse( task ) ) {
					offset1.x += GetSize( me_t, SizeSpecification.HALF_WIDTH,  SizeOption.NONE );
				}
			}
			// For "you", fields 2 and 3 are added to the computed target point as floats, after
			// the RENSYA adjustments.
			all_eff_e[eff_no] = offset1 + offset;
		}
		multi_sso[eff_no].SetPos( all_eff_s[eff_no].x, all_eff_s[eff_no].y );
		multi_sso[eff_no].SetVisible( true );
		multi_sso[eff_no].m_loop = false;
		if( effectNum == /* 武器 */ 8 ) {
			// Only effect 8 passes the miss result to PlayBattleEff; every other effect plays with
			// 0.
			multi_sso[eff_no].PlayBattleEff( m_cmd_task[m_act_cnt]._miss.Any(it => it == true) ? 0 : 1 );
		} else {
			multi_sso[eff_no].PlayBattleEff( 0 );
		}
		
		mul_eff_cnt[eff_no] = 0;

		if( opt == EffMoveMultiOption.RENSYA ) {
			// 前準備
			
			// 連撃系攻撃の重なり順を調整
			ELEM_SIDE_PRIORITY = 2661;
			// With RENSYA the slot gets priority 2661; otherwise SetPriority is not called here.
			multi_sso[eff_no].SetPriority( ELEM_SIDE_PRIORITY );
			// ~~前準備
		}

		m_cmds.Add( "effmvmulcalc" );
		m_cmds_arg.Add( arg );
		return true;
	}
	
	bool cmd_eff_move_multi( string arg ) {
		string [] specification = arg.Split( '_' );
		int begintime = int.Parse(specification[0]);
		int endtime = int.Parse(specification[1]);
		// Reads fields 0, 1, 4 (arc height), 5 and 7 (slot) from the same string as the init;
		// start and end come from the slot's all_eff_s and all_eff_e.
		int deftime = endtime-begintime;

		int effectNum = int.Parse(specification[5]);
		float endoffy = float.Parse(specification[4]);
		int eff_no = int.Parse(specification[7]);
		float shoutx = (all_eff_e[eff_no].x-all_eff_s[eff_no].x)/deftime;
		float shouty = (all_eff_e[eff_no].y-all_eff_s[eff_no].y)/deftime;
		Vector2 aft_position = EffectData.ZERO_VECTOR;
		mul_eff_cnt[eff_no]++;
		int mulTime = 1;
		if( effectNum == 8 ) {
			if( m_cmd_task[m_act_cnt]._miss.Any(it => it == true) ) {
				mulTime = 2;
			}
		}
		// On a miss with effect 8, the slot ends as soon as its animation finishes, even
		// mid-travel.
		if( mulTime == 2 && multi_sso[eff_no].IsEnd() ) {
			multi_sso[eff_no].SetVisible( false );
			multi_sso[eff_no].Term();
			return true;
		}
		if( mul_eff_cnt[eff_no] <= begintime ) {
			return false;
		}
		if(mul_eff_cnt[eff_no] <= endtime*mulTime) {
			aft_position.x += shoutx * (mul_eff_cnt[eff_no]-begintime);
			aft_position.y += shouty * (mul_eff_cnt[eff_no]-begintime);
			aft_position.y-=Mathf.Sin((Mathf.PI / deftime) * (mul_eff_cnt[eff_no]-begintime))*endoffy;
			// Here mulTime scales the whole offset, arc included; with mulTime 2 a point 30 pixels
			// along at a given count lands 60 pixels along.
			aft_position *= mulTime;
			multi_sso[eff_no].SetPos( all_eff_s[eff_no].x + aft_position.x, all_eff_s[eff_no].y + aft_position.y );
		} else {
			if( mulTime != 2 ) {
				multi_sso[eff_no].SetPos( all_eff_e[eff_no].x, all_eff_e[eff_no].y );
			}
			// The slot is terminated but not set to null, unlike cmd_eff_move.
			if( multi_sso[eff_no].IsEnd() ) {
				multi_sso[eff_no].SetVisible( false );
				multi_sso[eff_no].Term();
				return true;
			}
		}
		return false;
	}

	bool cmd_em_move_init( string arg ) {
		int eff_no_miki = 90;
		string [] specification = arg.Split( '_' );
		// Field 5 is the effect number, 2 and 3 are an end offset, 6 is the direction, and when
		// there are at least nine fields, 7 and 8 give offsetVector, which is added to the start
		// point.
		int endtime = int.Parse(specification[5]);
		float offSetX = float.Parse(specification[2]);
		float offSetY = float.Parse(specification[3]);
		int offsetX = 0;
		int offsetY = 0;
		Vector2 offsetVector = Vector2.zero;
		if( 9 <= specification.Length ) {
			offsetVector.x = float.Parse(specification[7]);
			offsetVector.y = float.Parse(specification[8]);
		}
		
		BattleAction task = m_cmd_task[m_act_cnt];
		int me = task._me[0];
		int me_t = task._you[0];
		
		Vector2 eff_pos = Vector2.zero;
		Vector2 eff_pos2 = Vector2.zero;
		BattleEffectEvangelion b = new BattleEffectEvangelion();
		SeparatedSupportArrow sumEff = new SeparatedSupportArrow();
		int ELEM_SIDE_PRIORITY = 5000;
		
		CreateEffect(EffectType.EQUAL_MAGNI,endtime);
		// Actor indices below 10 are unflipped, and 10 or more are flipped; effect 90
		// (eff_no_miki) with IsReverse inverts either choice, and the
		// emmvMonsterInvertEffectDataNums rule runs last, so it overrides both.
		if( me < 10 ) {
			offsetX = (int)EffectData.GetEffectOffset( endtime, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni ).x;
			offsetY = (int)EffectData.GetEffectOffset( endtime, EffectData.EffectTarget.Player, EffectData.EffectType.EqualMagni ).y;
			EffectData.equal_magni_sso[endtime].SetScale( 1f, 1f );
			if( endtime == eff_no_miki && sumEff.IsReverse( task ) ) {
				EffectData.equal_magni_sso[endtime].SetScale( -1f, 1f );
			}
		} else {
			offsetX = 5;
			offsetY = (int)MUHYOU_ORITINAL_OFFSET;
			EffectData.equal_magni_sso[endtime].SetScale( -1f, 1f );
			if( endtime == eff_no_miki && sumEff.IsReverse( task ) ) {
				EffectData.equal_magni_sso[endtime].SetScale( 1f, 1f );
			}
			// ミキプロテクトエフェクトはテレサにくっついているので、防御時は表裏を戻す
			if( 10 <= me_t && EffectData.emmvMonsterInvertEffectDataNums.Contains( endtime ) ) {
				EffectData.equal_magni_sso[endtime].SetScale( 1f, 1f );
			}
		}
		int offsetTmpX = 0;
		int offsetTmpY = 0;
		// Target indices below 10 use offset (9,22) here, unlike the (0,22) used by the SSO
		// movers.
		if( 0 < m_cmd_task[m_act_cnt]._you.Count ) {
			if( m_cmd_task[m_act_cnt]._you[0] < 10 ) {
				offsetTmpX = 9;
				offsetTmpY = 22;
			} else {
				offsetTmpX = 5;
				offsetTmpY = (int)MUHYOU_ORITINAL_OFFSET;
			}
		}
		if( specification[6] == "me" ) {
			int actType = task._animationType;
			b.idx = me_t;
			b.offX = offsetTmpX;
			b.offY = offsetTmpY;
			
			b.nullPosType = GetNullPosType( actType, EffectType.EQUAL_MAGNI, endtime );
			
			// endのポジションはdefender
			eff_pos2 = me_t < 10 ? GetNullPos(b, true, 0) : GetNullPos(b, false, 0);
			// 魔人二種のうちミキプロテクトは防衛エフェクトがかかるのが防衛する側なので処理を分けて表示する
			if( endtime == eff_no_miki) {
				// For effect 90, the point is recomputed with false whatever the index, and the
				// existing comment notes that nullPosType is ignored.
				eff_pos2 = GetNullPos( b, false, 0 );	// nullpostype は無視
			}
			// ~
			
			eff_s = eff_pos2 + offsetVector;
			b.idx = me;
			b.offX = offsetX;
			b.offY = offsetY;
			eff_pos = me < 10 ? GetNullPos(b, true, 0) : GetNullPos(b, false, 0);
			if( endtime == eff_no_miki ) {
				eff_pos = GetNullPos( b, false, 0 );	// nullpostype は無視
			}
			// Player skills with effect 44 lift the end point by 8 pixels.
			if( IsPlayerSkill( task._animationType ) && endtime == 44 ) {
				eff_pos.y += -8;	// 盾の位置だとあたり判定はあるが、スタンの発動座標がズレて見えるので、座標を修正する
			}
			eff_e = new Vector2( eff_pos.x + (int)offSetX,eff_pos.y + (int)offSetY );
		}
		else if( specification[6] == "you" ) {
			int actType = task._animationType;
			b.idx = me_t;
			b.offX = offsetTmpX;
			b.offY = offsetTmpY;

			b.nullPosType = GetNullPosType( actType, EffectType.EQUAL_MAGNI, endtime );
			
			// endのポジションはdefender
			eff_pos2 = me_t < 10 ? GetNullPos(b, true, 0) : GetNullPos(b, false, 0);
			// 魔人二種のうちミキプロテクトは防衛エフェクトがかかるのが防衛する側なので処理を分けて表示する
			if( endtime == eff_no_miki) {
				eff_pos2 = GetNullPos( b, false, 0 );	// nullpostype は無視
				if( me_t < 10 ) {
					// 防衛時はエフェクトに合わせてキャラクターの位置を補正する
					eff_pos2.x += SCAPEGOAT_WIDTH;
					eff_pos2.y += 13;
				}
			}
			// ~
			
			eff_e = new Vector2( eff_pos2.x + (int)offSetX,eff_pos2.y + (int)offSetY );
			b.idx = me;
			// In "you", field 2 is added both to the end point and, through offX, to the start
			// point, while field 3 only moves the end.
			b.offX = offsetX + (int)offSetX;
			b.offY = offsetY;
			
			eff_pos = me < 10 ? GetNullPos(b, true, 0) : GetNullPos(b, false, 0);
			eff_s = eff_pos + offsetVector;
		}
		// 防御支援には専用の表示優先度を使用する
		if( endtime == eff_no_miki ) {
			// Effect 90 uses priority 2661 and all others 5000.
			ELEM_SIDE_PRIORITY = 2661;
		}
		EffectData.equal_magni_sso[endtime].SetPos( eff_s.x,eff_s.y );
		EffectData.equal_magni_sso[endtime].SetPriority( ELEM_SIDE_PRIORITY );
		EffectData.equal_magni_sso[endtime].SetVisible( true );
		int loop = 0;
		if( endtime == eff_no_miki ) {
			// The play argument is 1 only for effect 90 when the first target missed.
			if( IsMiss( task._you[0] ) ) {
				loop = 1;
			}
		}
		EffectData.equal_magni_sso[endtime].PlayBattleEff( loop );
		eff_mv_cnt = 0;
		m_cmds.Add( "emmvcalc" );
		m_cmds_arg.Add( arg );
		return true;
	}

	bool cmd_em_move( string arg ) {
		
		BattleAction task = GetTask();
		int eff_no_miki = 90;
		string [] specification = arg.Split( '_' );
		int begintime = int.Parse(specification[0]);
		int endtime = int.Parse(specification[1]);
		int deftime = endtime-begintime;
		// The end offsets are fixed at 0 here, so the path ends exactly at eff_e; field 4 is the
		// arc height.
		float endoffx = 0;
		float endoffy = 0;
		float endoffw = float.Parse(specification[4]);
		int effectNum = int.Parse(specification[5]);
		if( EffectData.equal_magni_sso[effectNum] == null ) {
			return true;
		}
		int loop = 1;
		// 防御支援はmissの場合、ループを行う
		if( effectNum == eff_no_miki ) {
			if( IsMiss( task._you[0] ) ) {
				loop = 2;
			}
		}
		// For effect 90 on a miss, loop is 2, and the effect is terminated as soon as its
		// animation ends, before the counter is stepped, without calling SetVisible(false) first.
		if( loop == 2 && EffectData.equal_magni_sso[effectNum].IsEnd() ) {
			EffectData.equal_magni_sso[effectNum].Term();
			EffectData.equal_magni_sso[effectNum] = null;
			return true;
		}
		float shoutx = (eff_e.x+endoffx -eff_s.x)/deftime;
		float shouty = (eff_e.y+endoffy -eff_s.y)/deftime;
		Vector2 aft_position = EffectData.ZERO_VECTOR;
		eff_mv_cnt++;
		if( eff_mv_cnt <= begintime ) {
			return false;
		}
		
		// Motion matches cmd_eff_move, with loop as the multiplier on the straight-line part only.
		if(eff_mv_cnt <= endtime * loop) {
			aft_position.x = shoutx * (eff_mv_cnt-begintime) * loop;
			aft_position.y = shouty * (eff_mv_cnt-begintime) * loop;
			aft_position.y-=Mathf.Sin((Mathf.PI / deftime) * (eff_mv_cnt-begintime))*endoffw;
			EffectData.equal_magni_sso[effectNum].SetPos( eff_s.x+aft_position.x, eff_s.y+aft_position.y );
		} else {
			if( loop != 2 ) {
				EffectData.equal_magni_sso[effectNum].SetPos( eff_e.x+endoffx, eff_e.y+endoffy );
			}
			if( EffectData.equal_magni_sso[effectNum].IsEnd() ) {
				EffectData.equal_magni_sso[effectNum].SetVisible( false );
				EffectData.equal_magni_sso[effectNum].Term();
				EffectData.equal_magni_sso[effectNum] = null;
				return true;
			}
		}
		
		return false;
		
	}
	
	bool cmd_em_move_multi_init( string arg ) {
		string [] specification = arg.Split( '_' );
		float endoffx = float.Parse(specification[2]);
		float endoffy = float.Parse(specification[3]);
		int effectNum = int.Parse(specification[5]);
		// Field 7 selects the slot; the new SSObject loads from equal_magni_sso_tbl and is
		// mirrored when the actor index is 10 or more.
		int eff_no = int.Parse(specification[7]);
		BattleAction task = m_cmd_task[m_act_cnt];
		int me = task._me[0];
		List<int> you = task._you;
		int me_t = you[0];
		
		Vector2 mine = Vector2.zero;
		Vector2 mtg = Vector2.zero;
		BattleEffectEvangelion b = new BattleEffectEvangelion();
		
		multi_sso[eff_no] = new SSObject();
		multi_sso[eff_no].Load("effect/"+EffectData.equal_magni_sso_tbl[effectNum]+".ssb", true);
		multi_sso[eff_no].SetScale( 1f, 1f );
		
		int offsetX = 0;
		int offsetY = 0;
		if( me < 10 ) {
			offsetX = 9;
			offsetY = 22;
		} else {
			offsetX = 5;
			offsetY = (int)MUHYOU_ORITINAL_OFFSET;
			multi_sso[eff_no].SetScale( -1f, 1f );
		}
		b.idx = me;
		b.offX = offsetX;
		b.offY = offsetY;
		// Both points use NullPosType.B, so mine and mtg are the actor and target points under the
		// same rule.
		b.nullPosType = NullPosType.B;	// メテオドーム眷属は攻撃側も防御側も B
		mine = me < 10 ? GetNullPos(b, true, 0) : GetNullPos(b, false, 0);
		int offsetTgX = 0;
		int offsetTgY = 0;
		if( 0 < you.Count ) {
			if( you[0] < 10 ) {
				offsetTgX = 9;
				offsetTgY = 22;
			} else {
				offsetTgX = 5;
				offsetTgY = (int)MUHYOU_ORITINAL_OFFSET;
			}
		}
		b.idx = me_t;
		b.offX = offsetTgX;
		b.offY = offsetTgY;
		b.nullPosType = NullPosType.B;	// メテオドーム眷属は攻撃側も防御側も B
		mtg = me_t < 10 ? GetNullPos(b, true, 0) : GetNullPos(b, false, 0);
		if( specification[6] == "me" ) {
			// The start is stored in the shared eff_s rather than a per-slot array, so
			// cmd_em_move_multi uses whatever eff_s holds when each frame runs.
			eff_s = new Vector2( mtg.x, mtg.y );
			all_eff_e[eff_no] = new Vector2( mine.x+endoffx,mine.y+endoffy );
		}
		else if( specification[6] == "you" ) {
			eff_s = new Vector2( mine.x, mine.y );
			all_eff_e[eff_no] = new Vector2( mtg.x+endoffx,mtg.y+endoffy );
		}
		else if( specification[6] == "ce" ) {
			eff_s = new Vector2( mine.x, mine.y );
			// "ce" ends at (480,270) plus the offset; for skill 196 with animation type 0 and a
			// target index below 10, the x offset is subtracted, mirroring the end around x 480.
			all_eff_e[eff_no] = new Vector2( 480+endoffx,270+endoffy );
			// 雰囲気ボイド破
			if( task != null && task._skill_id == 196 && task._animationType == /* Normal */ 0 && me_t < 10 ) {
				all_eff_e[eff_no] = new Vector2( 480-endoffx,270+endoffy );
			}
		}
		
		multi_sso[eff_no].SetPos( eff_s.x, eff_s.y );
		multi_sso[eff_no].SetVisible( true );
		multi_sso[eff_no].PlayBattleEff( 0 );
		mul_eff_cnt[eff_no] = 0;
		
		m_cmds.Add( "emmvmulcalc" );
		m_cmds_arg.Add( arg );
		return true;
	}
	
	bool cmd_em_move_multi( string arg ) {
		string [] specification = arg.Split( '_' );
		int begintime = int.Parse(specification[0]);
		int endtime = int.Parse(specification[1]);
		// Reads fields 0, 1, 4 and 7; there is no speed multiplier, and travel runs from eff_s to
		// the slot's all_eff_e.
		int deftime = endtime-begintime;
		
		int eff_no = int.Parse(specification[7]);
		float endoffy = float.Parse(specification[4]);
		float shoutx = (all_eff_e[eff_no].x-eff_s.x)/deftime;
		float shouty = (all_eff_e[eff_no].y-eff_s.y)/deftime;
		Vector2 aft_position = EffectData.ZERO_VECTOR;
		mul_eff_cnt[eff_no]++;
		
		if( mul_eff_cnt[eff_no] <= begintime ) {
			return false;
		}
		
		// For example, with begin 0, end 8, eff_s (0,0), end (80,40) and height 16: at count 4, x
		// is 40 and y is 20 - sin(PI/2)*16 = 4. After count 8, the effect sits at the end point
		// until its animation finishes.
		if(mul_eff_cnt[eff_no] <= endtime) {
			aft_position.x = shoutx * (mul_eff_cnt[eff_no]-begintime);
			aft_position.y = shouty * (mul_eff_cnt[eff_no]-begintime);
			aft_position.y -= Mathf.Sin((Mathf.PI / deftime) * (mul_eff_cnt[eff_no]-begintime))*endoffy;
			multi_sso[eff_no].SetPos( eff_s.x+aft_position.x, eff_s.y+aft_position.y );
		} else {
			multi_sso[eff_no].SetPos( all_eff_e[eff_no].x, all_eff_e[eff_no].y );
			if( multi_sso[eff_no].IsEnd() ) {
				multi_sso[eff_no].SetVisible( false );
				multi_sso[eff_no].Term();
				return true;
			}
		}
		return false;
	}
}
