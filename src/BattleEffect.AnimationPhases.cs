/*
 * Plays out the battle's queued actions one at a time as a phase state machine. Each call to
 * animation reads the action at m_act_cnt in m_cmd_task and runs the branch for m_disp_phase,
 * which either returns early to wait or moves m_disp_phase on. An ordinary action runs START, the
 * hirameki phases, SKILL_WINDOW, the mikiri hirameki phases and MOVE_CHAR, then passes through the
 * result phases to TERMINAL, which advances m_act_cnt and goes back to START. From START,
 * special_command_order catches actions whose _animationType marks a scripted event, runs that
 * event itself and returns false so the normal flow stops. The phases share frame_cnt,
 * _renzoku_flag, the MoveManager held in _event_ctrl, the effect observer and the message queue,
 * and every call relies on m_act_cnt indexing an action in m_cmd_task.
 */
using UnityEngine;
using System.Collections.Generic;

using Rewired;
using System;

public partial class BattleEffect {

	/// <summary>
	/// Runs one step for the current action and is meant to be called again and again. An early
	/// return leaves m_disp_phase unchanged, so the same branch runs again on the next call until
	/// whatever it waits on has finished.
	/// </summary>
	void animation() {
		// act is read before the switch. TERMINAL and special_command_order can change m_cmd_task
		// and m_act_cnt, so most branches index m_cmd_task[m_act_cnt] again instead of trusting
		// act.
		BattleAction act = m_cmd_task[m_act_cnt];
		List<int> you = act._you;
		int me_num = act._me.Count;
		int you_num = you.Count;

		// Only START uses this value; there it holds the result of special_command_order.
		bool next_flag = true;

		// 連続ターン処理か判定によって値を一度だけoffにしているのをここで行う
		// ここでfalseにしていると下のswitch文に侵入しないので
		// ここで行っている
		_renzoku_flag = false;


		// Because _renzoku_flag is cleared before the switch on every call, it is true after a
		// call only if the branch just run set it. That happens in START and MIKIRI_HIRAMEKI_JUDGE
		// for DHINO_TWINBEE actions, in SETUP_SKILL_RESULT for opening event battles, when
		// DISP_SKILL_RESULT or BAD_STATUS finish, and in the WATER_POLE, DANCE_LEAF and GENJITU
		// set phases.
		switch( m_disp_phase ) {

		case DISP_PHASE.START :
			// When this returns false, the special action has already been handled. START stops
			// here and keeps whatever phase was set, which is usually TERMINAL. For types -1 and
			// -2 the phase stays START until the formation change reports completion.
			next_flag = special_command_order();
			if ( !next_flag ) {
				return;
			}
			// An action with this exact skill name skips every intermediate phase. animation is
			// then called again in the same call, so the MOVE_CHAR case runs at once.
			if (m_cmd_task[m_act_cnt]._skillName == "【monster: ignore】"){
				// 白紙の場合のカットインバグ対策
				m_disp_phase = DISP_PHASE.MOVE_CHAR;
				animation();
				return;

			}
			
			// A skill named "毒" refreshes the turn-end shapes before its animation starts.
			if ( m_cmd_task[m_act_cnt]._skillName == "毒" ) {
				this.turn_end_shape_update();
			}

			// isShleldAppeared is reset at the start of each action, so it only reflects the
			// current one.
			change_priority_before_skill();
			this.isShleldAppeared = false;
			// An action with no actors goes straight to TERMINAL. The later phases index _me[0],
			// so this check also keeps them away from an empty list.
			m_disp_phase = (m_cmd_task[m_act_cnt]._me.Count == 0) ? DISP_PHASE.TERMINAL : DISP_PHASE.HIRAMEKI_JUDGE;
			
			//ドヒノ・ツインベー（ツインビーの先頭キャラ）の特殊処理
			if( act._special_value == BattleAction.SkillSpValue.DHINO_TWINBEE ){
				_renzoku_flag = true;
			}
			break;

		case DISP_PHASE.HIRAMEKI_JUDGE :
			// _me[0] is a sentinel for the two special motions. -1 (miss) goes straight to
			// MISS_SET. -2 (absorb) first shows the skill window and then goes to MISS_SET once
			// the window wait ends.
			if ( m_cmd_task[m_act_cnt]._me[0] == -1) {
				// 回避モーションパターン
				m_disp_phase = DISP_PHASE.MISS_SET;
			} else if ( m_cmd_task[m_act_cnt]._me[0] == -2) {
				// 吸収モーションパターン
				m_disp_phase = DISP_PHASE.SKILL_WINDOW;
			} else {
				// Each unit index in _hirameki gets a new effect object in multi_sso, placed at
				// that unit's m_position shifted by +9 in x and -22 in y. Any object already in
				// those slots is replaced, and multi_sso must have at least as many slots as there
				// are entries.
				int hirameki_count = m_cmd_task[m_act_cnt]._hirameki.Count;

				// ひらめきエフェクトを発生させる処理
				if ( hirameki_count != 0) {
					for (int i = 0; i < hirameki_count; i+=1) {
						multi_sso[i] = new SSObject();
						multi_sso[i].Load("effect/hirameki.ssb", true);
						multi_sso[i].SetPos(m_position[m_cmd_task[m_act_cnt]._hirameki[i]].x + 9, m_position[m_cmd_task[m_act_cnt]._hirameki[i]].y - 22);
						multi_sso[i].SetScale(1.0f, 1.0f);
						multi_sso[i].SetPriority(3000);

						multi_sso[i].PlayBattleEff(0);
						multi_sso[i].SetVisible(true);
					}
					// ひらめきSEの変更
					SoundManager.PlaySE(Sound.getSeName(0, 107));

					m_disp_phase = DISP_PHASE.HIRAMEKI_TIME;
				} else {
					m_disp_phase = DISP_PHASE.SKILL_WINDOW;
				}
			}
			break;

		case DISP_PHASE.HIRAMEKI_TIME:
			// The phase moves to SKILL_WINDOW as soon as any one effect reports IsEnd. Only the
			// effects that have ended are hidden.
			for (int i=0; i<m_cmd_task[m_act_cnt]._hirameki.Count; i+=1) {
				if(multi_sso[i].IsEnd()){
					multi_sso[i].SetVisible( false );	//とりあえず描写だけ消しとく

					m_disp_phase = DISP_PHASE.SKILL_WINDOW;
				}
			}
			break;

		case DISP_PHASE.SKILL_WINDOW:
			// The name is placed only while frame_cnt is 0, and frame_cnt is set back to 0 when
			// the wait below completes. Ids below 10 are party slots, while ids of 10 and up index
			// m_monsters at id - 10. The two battle flags let one specific monster id use the
			// party layout.
			if( frame_cnt == 0 && !BattleWork.ed_ev_btl_flag){	// エンディングバトルの時はスキル名の表示しない
				/* スキルウインドウ表示 */
				if( m_cmd_task[m_act_cnt]._me[0] < 10 || ( BattleWork.byuunei_btl_at_sky_flag && m_cmd_task[m_act_cnt]._me[0] == SP_DART_ARROW_MAX )
				 || ( BattleWork.nahato_zyi_ga_battle_flag && m_cmd_task[m_act_cnt]._me[0] == 13 )) { // キャラだったら

					int len = m_cmd_task[m_act_cnt]._skillName.Length;
					// moji_len is how far the window sits to the left of the actor. Language 0
					// uses ONE_RYUUSIN_ACT_FRAME per character and other languages use 8. For
					// example, a 5-character name outside language 0 gives 40.
					int moji_len = (GameCore.m_userProfile.language == 0) ? ONE_RYUUSIN_ACT_FRAME * len : 8 * len;

					int i = m_cmd_task[m_act_cnt]._me[0];

					/* ウインドウ表示 */
					if ( m_cmd_task[m_act_cnt]._skillName != "") {
						// putarとか\逆突き\とか、オートスキルが発動するスキル名終了演出時にスキル名表示されるのを阻止
						int id = m_cmd_task[m_act_cnt]._me[0];
						BattleAction skill_act = m_cmd_task[m_act_cnt];
						// autoskill_result is true only for animation type 1 combined with skill
						// id 45.
						bool autoskill_result = skill_act._animationType == 1 && skill_act._skill_id == 45;
						// If any of these conditions holds, the name goes to the fixed or
						// right-aligned position. Otherwise it is drawn next to the actor in the
						// else branch below.
						if( m_cmd_task[m_act_cnt]._animationType == 2 || m_cmd_task[m_act_cnt]._hirameki.Count >= 1 || _unit_all[id]._general_flag
						   || m_cmd_task[m_act_cnt]._acter_name == "force to disp RT" || ( BattleWork.byuunei_btl_at_sky_flag && m_cmd_task[m_act_cnt]._me[0] == SP_DART_ARROW_MAX )
						   || ( BattleWork.nahato_zyi_ga_battle_flag && m_cmd_task[m_act_cnt]._me[0] == 13 )
						   || autoskill_result ) { // default(総ハッキング勝利)でなかったら

							string str = m_cmd_task[m_act_cnt]._skillName;
							// In the sky battle, the SP_DART_ARROW_MAX actor's window is placed
							// relative to m_position[0] rather than its own position.
							if( BattleWork.byuunei_btl_at_sky_flag && m_cmd_task[m_act_cnt]._me[0] == SP_DART_ARROW_MAX ) {
								// When PrivaRia.Math.is_out holds for the skill id with 8 and
								// MON_DETARAME_HIT_FRAME, an exclamation mark is appended:
								// full-width for language 0, ASCII otherwise.
								if( PrivaRia.Math.is_out( m_cmd_task[m_act_cnt]._skill_id, 8, MON_DETARAME_HIT_FRAME ) ) {
									str = (GameCore.m_userProfile.language == 0) ? str + "！" : str + "!";
								}
								// Window 9 is set in two calls: the first gives the coordinates
								// and the second gives the text.
								VariableWindowManager.SetMessagePlus( 9, (int)m_position[0].x - moji_len, (int)m_position[0].y + SKILL_WINDOW_OFFSET_Y ); // 006
								VariableWindowManager.SetMessagePlus( 9, str, true );

							} else {

								/*
								 *  エネミーのスキル名が出力エラーが出ていた件の対応として、
								 *  生成の位置でソースを改修する（条件の整理）※ utf-8で対応
								 */

								//スキル名を右寄せで表示
								bool isSkillSetX;

								isSkillSetX = skill_act._animationType == 2;
								isSkillSetX |= _unit_all[id]._general_flag; 							//戦闘参加可能キャラクターか否か(アリー達用？)
								isSkillSetX |= skill_act._acter_name == "force to disp RT"; 				//ラリホープシコメアール生成発動専用スキル判定(？)
								isSkillSetX |= 1 <= skill_act._hirameki.Count; 							//生成されたひらめきエフェクトが1つ以上
								isSkillSetX |= ( BattleWork.nahato_zyi_ga_battle_flag && skill_act._me[0] == 13 ); 					//ナギ・ジガの自爆時のボス
								isSkillSetX |= autoskill_result; 										//putarとか\逆突き\とかの自動実行AIスキル

								//スキル名を右寄せ表示する条件の判定
								if( isSkillSetX ) { 	//メッセージを表示するかを見るフラグ
									// The name is right-aligned against x = 840 at y = 5. Language
									// 1 measures the string with GS.StrDot and adds 8 plus
									// MON_DETARAME_HIT_FRAME. Other languages take the width of
									// "あ" times (length + 1) plus MON_DETARAME_HIT_FRAME. For
									// example, if "あ" measured 20 and the name had 4 characters,
									// the width would be 100 plus MON_DETARAME_HIT_FRAME, and the
									// left edge would be 840 minus that.
									int language = GameCore.m_userProfile.language;
									//右寄せでセットするときのX座標。
									const int val = 840;

									//右寄せ用のスキル名のドット幅取得
									//日本語の場合と英語の場合はスキル名文字列の長さの生成に仕組みが異なるため、判定式と計算の中身が異なる
									int skill_strwidth = ( language == 1 ?
										        ( GS.StrDot( str ) + 8 + MON_DETARAME_HIT_FRAME ):
										        ( GS.StrDot( "あ" ) * ( str.Length + 1 ) + MON_DETARAME_HIT_FRAME ) );

									//メッセージを表示する座標のX座標を計算
									int set_val = val - skill_strwidth;

									//メッセージ表示指定
									VariableWindowManager.SetMessagePlus( 9,//スキルバー？用のID
                                                                          set_val ,	//スキル名を表示する位置のX座標
									                                      5 ); 		//スキル名を表示する位置のY座標
									VariableWindowManager.SetMessagePlus( 9, str, true );
								} else {	//モンスター達等のバトル参加キャラクター以外はスキル名の表示位置をかえる必要が無いため、専用の座標にする
									/* 元々のエネミー用スキル名表示位置指定部分。修正前はこちらが使用されていた。 */
									VariableWindowManager.SetMessagePlus( 9, 240, 270 ); // 006
									VariableWindowManager.SetMessagePlus( 9, m_cmd_task[m_act_cnt]._skillName, true );
								}
							}

						} else {

							string str = m_cmd_task[m_act_cnt]._skillName;
							// Beside the actor, x is its position minus moji_len and y is its
							// position plus SKILL_WINDOW_OFFSET_Y.
							int pos_x = (int)m_position[m_cmd_task[m_act_cnt]._me[0]].x - moji_len;
							int pos_y = (int)m_position[m_cmd_task[m_act_cnt]._me[0]].y + SKILL_WINDOW_OFFSET_Y;
							//ブロック系は**！を自動で付け、テーブルを見なくていいようにする
							if( PrivaRia.Math.is_out( m_cmd_task[m_act_cnt]._skill_id, 8, MON_DETARAME_HIT_FRAME ) ) {
								str = (GameCore.m_userProfile.language == 0) ? str + "！" : str + "!";
							}

							// ナヤミ地蔵最強時は右より表示しない。
							bool isNahato_special = BattleWork.nahato_zyi_ga_battle_flag && BattleWork.jyutsu_sensya_cross_flag 
								&& m_cmd_task[m_act_cnt]._me[0] == 0 && IsOutScreen4_3( pos_x );
							// In the nahato battle with jyutsu_sensya_cross_flag set, actor 0's
							// window is pinned to x = 130 when the computed x fails the
							// IsOutScreen4_3 check.
							if( isNahato_special ) {
								pos_x = 130;
							}

							VariableWindowManager.SetMessagePlus( 9, pos_x, pos_y ); // 006
							VariableWindowManager.SetMessagePlus( 9, str, true );
						}
					}
				} else if ( m_cmd_task[m_act_cnt]._skillName != "") {
					// Actors outside the party range that none of the flags cover get their name
					// at the fixed point (145, 5).
					VariableWindowManager.SetMessagePlus( 9, 145, 5 ); // 001
					VariableWindowManager.SetMessagePlus( 9, m_cmd_task[m_act_cnt]._skillName, true );
				}
			}

			// The wait given to Stop is 3 in the ending event battle, 3 when _acter_name is null
			// or empty, and 3 for that one actor name combined with an empty skill name. Every
			// other case waits 18.
			if( Stop( BattleWork.ed_ev_btl_flag ? 3 : // バトルスキップ
				     (m_cmd_task[m_act_cnt]._acter_name == null || m_cmd_task[m_act_cnt]._acter_name == "" ? 3 :  // キャラ行動以外
				     (m_cmd_task[m_act_cnt]._acter_name == "プレイヤーなので非表示" && m_cmd_task[m_act_cnt]._skillName == "" ? 3 : 18 ) ) ) ) { // 最後だけ0.3秒
				// Window 9 is cleared before the phase changes, so the name does not carry over
				// into the animation.
				VariableWindowManager.ResetMessagePlus( 9 );
				VariableWindowManager.MessagePlusClear( 9 );

				// After the wait, -2 actors go to MISS_SET, and animation 217 with type 1 goes to
				// TOTAL_ECLIPSE. Everything else goes on to MIKIRI_HIRAMEKI_JUDGE.
				frame_cnt = 0;

				// 吸収パターンの場合
				if (m_cmd_task[m_act_cnt]._me[0] == -2) {
					m_disp_phase = DISP_PHASE.MISS_SET;
				} else if ( m_cmd_task[m_act_cnt]._animationNum == 217 && m_cmd_task[m_act_cnt]._animationType == 1 ) {
					// 黒幕発狂(時計開始)
					m_disp_phase = DISP_PHASE.TOTAL_ECLIPSE;
				} else {
					// 納刀確定のエフェクト
					m_disp_phase = DISP_PHASE.MIKIRI_HIRAMEKI_JUDGE;
				}
			} else {
				// While the wait is still running, monster actors (id 10 and up) have their names
				// drawn again on every call. Opening event battles skip this, and so does a null
				// or empty _acter_name.
				if ( m_cmd_task[m_act_cnt]._me.Count == 0 ) {
					return;
				}
				BattleLogic.BattleUnitManager enemy_mng = GameCore.m_battle._enemy_mng;
				if ( m_cmd_task[m_act_cnt]._me[0] >= 10 ) {
					if ( BattleWork.op_ev_btl_flag ) {
						break;
					}
					for (int i = 0; i < m_cmd_task[m_act_cnt]._me.Count; i++) {
						string _acter_name = m_cmd_task[m_act_cnt]._acter_name;
						if ( _acter_name == null ) {
							continue;
						}
						if ( _acter_name == "" ) {
							continue;
						}
						// j converts the actor id into an index into m_monsters. In the nezumi
						// event the name is drawn relative to m_position[18] rather than the
						// actor's own position.
						int j = m_cmd_task[m_act_cnt]._me[i] - 10;
						if ( BattleWork.nezumi_event_flag ) {
							GS.DrawStringMenu( MenuListText.GetText( 1, m_monsters[ j ].m_monster_id, -1 ),
							                  (int)m_position[18].x - LAST_BOSS_PLAYER_GOTO_FORM_POS_TIME, (int)m_position[18].y + 135, i, Color.white,
							                  GS.FontEffect.SHADOW, 2, 3, 0.85f );
						} else {
							GS.DrawStringMenu( MenuListText.GetText( 1, m_monsters[ j ].m_monster_id, -1 ),
							                  (int)m_position[ m_cmd_task[m_act_cnt]._me[ i ] ].x,
							                  (int)m_position[ m_cmd_task[m_act_cnt]._me[ i ] ].y,
							                  i, Color.white, GS.FontEffect.SHADOW, 2, 3, 0.85f );
						}
					}
				}
			}
			break;
		case DISP_PHASE.MIKIRI_HIRAMEKI_JUDGE:
			// Works like HIRAMEKI_JUDGE but reads _mikiri_hirameki, and plays the sound once per
			// effect at that unit's x position.
			int mikiri_hirameki_count = m_cmd_task[m_act_cnt]._mikiri_hirameki.Count;
			
			// ひらめきエフェクトを発生させる処理
			if ( mikiri_hirameki_count != 0) {
				for (int i = 0; i < mikiri_hirameki_count; i+=1) {
					multi_sso[i] = new SSObject();
					multi_sso[i].Load("effect/hirameki.ssb", true);
					multi_sso[i].SetPos(m_position[m_cmd_task[m_act_cnt]._mikiri_hirameki[i]].x + 9, m_position[m_cmd_task[m_act_cnt]._mikiri_hirameki[i]].y - 22);
					multi_sso[i].SetScale(1.0f, 1.0f);
					multi_sso[i].SetPriority(3000);
					
					multi_sso[i].PlayBattleEff(0);
					multi_sso[i].SetVisible(true);
					
					SoundManager.PlaySEwithPos( Sound.getSeName(0, 107), m_position[m_cmd_task[m_act_cnt]._mikiri_hirameki[i]].x );
				}
				m_disp_phase = DISP_PHASE.MIKIRI_HIRAMEKI_TIME;
			} else {
				m_disp_phase = DISP_PHASE.MOVE_CHAR;
			}	
			//ドヒノ・ツインベー（ツインビーの先頭キャラ）の特殊処理
			if( act._special_value == BattleAction.SkillSpValue.DHINO_TWINBEE ){
				_renzoku_flag = true;
			}
			break;
		case DISP_PHASE.MIKIRI_HIRAMEKI_TIME:
			for (int i = 0; i < m_cmd_task[m_act_cnt]._mikiri_hirameki.Count; i++) {
				if ( multi_sso[i].IsEnd() ) {
					multi_sso[i].SetVisible( false );	//とりあえず描写だけ消しとく
					
					m_disp_phase = DISP_PHASE.MOVE_CHAR;
				}
			}
			break;

		case DISP_PHASE.MOVE_CHAR:
			// An _animationNum of -1 means there is nothing to play, so the action is closed by
			// cmd_end right away.
			if ( m_cmd_task[m_act_cnt]._animationNum == -1 ) {
				//	アニメーションなしならENDへ
				cmd_end();
				return;
			}

			// Animation 241 with exactly one target and a type other than 1 is rewritten to 240
			// inside the action itself, so the change persists for the rest of this action.
			if ( m_cmd_task[m_act_cnt]._animationNum == 241 && m_cmd_task[m_act_cnt]._you.Count == 1 
				&& m_cmd_task[m_act_cnt]._animationType != 1 ) {
				//人物形態がA形態だったら
				m_cmd_task[ m_act_cnt ]._animationNum = 240;
			}
			// CmdCheck receives _animationNum + 1. frame_cnt counts the calls made in this phase.
			CmdCheck( m_cmd_task[m_act_cnt]._animationNum + 1 );

			frame_cnt++;
			break;

		case DISP_PHASE.MISS_SET:
			// Each call in this phase hands over to make_critical_flash. This branch does not
			// change the phase itself.
			make_critical_flash();
			break;

		case DISP_PHASE.CRITICAL_DISP	:
			//攻撃が一撃のみ片付いていなければ次のコマンドに行かない
			if( _event_ctrl._use_flag ) {
				return;
			}
			m_disp_phase = DISP_PHASE.SETUP_SKILL_RESULT;
			break;

		case DISP_PHASE.SETUP_SKILL_RESULT :
			// Opening event battles skip the result display and go straight to TERMINAL.
			if( BattleWork.op_ev_btl_flag ){
				m_disp_phase = DISP_PHASE.TERMINAL;
				_renzoku_flag = true;
			} else {
				// Waits until no player movement is still in use.
				if( _player_pos_ctrl.Exists( (MoveManager it) => { return it._use_flag; } ) ) {
					return;
				}

				// -11000 in _value is a marker that sends the action straight to TERMINAL. Only
				// its first occurrence is removed, so another copy would trigger the same path
				// again later.
				if( m_cmd_task[m_act_cnt]._value.Contains( -11000 ) ){
					m_disp_phase = DISP_PHASE.TERMINAL;
					m_cmd_task[m_act_cnt]._value.Remove( -11000 );
				} else {
					// For each acting party slot (0–9), m_isDefenceForm follows the formation
					// correction flags, and later checks win. before-act-half clears it, while
					// always-half or after-act-half set it, so a slot with both the before and
					// after flags ends up true. The whole update is skipped for skill
					// JENTORU_MAX_FRAME or 18 with type 2, for MULTI_COUNTER, and once m_act_cnt +
					// 1 has reached form_hosei_inactive_timing.
					int n;
					// 害悪フォーム破棄処理
					for( int i = 0; i < m_cmd_task[m_act_cnt]._me.Count; i++ ) {
						// 特定の処理の場合、害悪フォームの破棄は上書き処理後に行うため、ここでは行わない
						if( m_cmd_task[m_act_cnt]._skill_id == JENTORU_MAX_FRAME && m_cmd_task[m_act_cnt]._animationType == 2 ) {
							continue;
						} else if( m_cmd_task[m_act_cnt]._skill_id == 18 &&
						          m_cmd_task[m_act_cnt]._animationType == 2 ) {
							continue;
						} else if( m_cmd_task[m_act_cnt]._special_value == BattleAction.SkillSpValue.MULTI_COUNTER )	{
							//重複反撃の際のみ害悪形態破棄消去を行わない
							continue;
						}
						// 害悪フォーム破棄タイミング以降はここで破棄を行わない
						if( BattleWork.form_hosei_inactive_timing <= m_act_cnt + 1 ) {
							continue;
						}
						n = m_cmd_task[m_act_cnt]._me[ i ];
						if( n <= 9 && 0 <= n ) {
							if( _unit_all[ n ]._formation._correction._before_act_damage_half_flag ) {
								m_isDefenceForm[ n ] = false;
							}
							if( _unit_all[ n ]._formation._correction._always_damage_half_flag ) {
								m_isDefenceForm[ n ] = true;
							}
							if( _unit_all[ n ]._formation._correction._after_act_damage_half_flag ) {
								m_isDefenceForm[ n ] = true;
							}
						}
					}

					// Hidden units are released before the action's effects are registered, so the
					// observer has something to track in DISP_SKILL_RESULT.
					hide_release();
					_eff_observer.resister_action( m_cmd_task[m_act_cnt] );
					m_disp_phase = DISP_PHASE.DISP_SKILL_RESULT;
					break;
				}
			}
			break;

		case DISP_PHASE.DISP_SKILL_RESULT :
			// 再生中のEFE?は攻撃スキルの可能性があるためここで終了判定（状態変化の方が優先してチェックされていた）
			if( _eff_observer.all_end() ) {
				// 害悪フォーム破棄でシェイプの補正
				if( BattleWork.form_hosei_inactive_timing == m_act_cnt + 1 ) {
					// When this action is exactly at form_hosei_inactive_timing, all ten slots
					// lose defence form. Any slot with shape 8 is then recomputed: 6 by default,
					// 25 if not yet acted, 20 if casting, and 8 if defending, with later checks
					// overriding earlier ones. For example, a slot that has not acted but is
					// casting ends at 20.
					for( int i = 0; i < 10; i++ ) {
						m_isDefenceForm[i] = false;
						if( m_shape[i] == 8 ) {
							m_shape[i] = 6;
							if( m_acted[i] == false ) {
								m_shape[i] = 25;
							}
							if( m_isSpell[i] ) {
								m_shape[i] = 20;
							}
							if( m_isDefence[i] ) {
								m_shape[i] = 8;
							}
						}
					}
				}
				
				// The actors' own shapes are registered only after all result effects have ended,
				// and then BAD_STATUS takes over.
				_eff_observer.resister_me_shape( m_cmd_task[m_act_cnt] );
				m_disp_phase = DISP_PHASE.BAD_STATUS;
				_renzoku_flag = true;
			}
			// This loop runs on every call in the phase, whether or not the effects have ended.
			// For the "hauringu_de_ugoiteruyo" actor it keeps each acting party slot at shape 27.
			int c;
			for (int i=0; i<m_cmd_task[m_act_cnt]._me.Count; i++) {
				c = m_cmd_task[ m_act_cnt ]._me[ i ];
				if( c > 9 || c < 0 ) {
					continue;
				}
				if( m_cmd_task[ m_act_cnt ]._acter_name == "hauringu_de_ugoiteruyo" ) {
					m_shape[ m_cmd_task[ m_act_cnt ]._me[ i ] ] = 27;
				}
			}

			break;

		case DISP_PHASE.BAD_STATUS :
			// 状態異常がついた演出が片付いていないので待つ
			if( !_eff_observer.all_end() ) {
				return;
			}

			bad_status_eff();
			m_disp_phase = DISP_PHASE.TERMINAL;
			_renzoku_flag = true;
			break;

		case DISP_PHASE.SERVANT_UP :
			// The appear routine is called on each call until isSkillServantUpNow is true. This
			// branch neither sets that flag nor leaves the phase.
			if( !isSkillServantUpNow ) {
				shadow_servant_appear( m_cmd_task[m_act_cnt]._me[0] );
			}
			break;
		case DISP_PHASE.SERVANT_DOWN :
			if( !isSkillServantDownNow ) {
				shadow_servant_disappear( m_cmd_task[m_act_cnt]._me[0] );
			}
			break;
		case DISP_PHASE.TOTAL_ECLIPSE :
			// The flag is set before TotalEclipse is called, so the eclipse starts only once. This
			// branch does not leave the phase.
			if( !isTotalEclipseNow ) {
				isTotalEclipseNow = true;
				TotalEclipse();
			}
			break;
		case DISP_PHASE.WATER_POLE_SET :
			DispPhaseWaterPoleSet();
			_renzoku_flag = true;
			break;
		case DISP_PHASE.WATER_POLE_DISP:
			DispPhaseWaterPoleDisp();
			break;
		case DISP_PHASE.DANCE_LEAF_SET :
			// ダンスリーフ展開
			DispPhaseDanceLeafSet();
			_renzoku_flag = true;
			break;
		case DISP_PHASE.DANCE_LEAF_DISP :
			DispPhaseDanceLeafDisp();
			break;
		case DISP_PHASE.GENJITU_SET :
			DispPhaseGenjituSet();
			_renzoku_flag = true;
			break;
		case DISP_PHASE.GENJITU_DISP :
			DispPhaseGenjituDisp();
			break;
		case DISP_PHASE.RETURN_FROM_YONNMA :
			DispPhaseReturnFromYonnma();
			break;
		case DISP_PHASE.WAIT :
			//演出の終了待ち
			if( _event_ctrl._use_flag ) {
				return;
			}
			// WAIT resumes at whatever phase was stored in m_next_disp_phase when WAIT was
			// entered; type 20 stores TERMINAL.
			m_disp_phase = m_next_disp_phase;
			break;
		// Before moving on, TERMINAL waits for the event control, then for the player and enemy
		// movements, then for the message at the head of the queue.
		case DISP_PHASE.TERMINAL :
			//演出の終了待ち
			if( _event_ctrl._use_flag ) {
				return;
			}

			//プレイヤー移動のイベントの進行待ち
			if( _player_pos_ctrl.Exists( (MoveManager it) => { return it._use_flag; } ) ) {
				return;
			}
			
			//エネミー移動のイベントの進行待ち
			if( _enemy_pos_ctrl.Exists( (MoveManager it) => { return it._use_flag; } ) ) {
				return;
			}
			
			//攻撃行動のメッセージがすべて出るまで次の行動に行かない
			if( 0 < _mess_queue.Count ) {
				if( !_mess_queue.Peek().is_none_active() ) {
					//メッセージ表示完了待ち
					return;
				}
// Once the head message has gone inactive, a pending dying message ends the action early. In event
// battle 31 this happens for type 28, and in other battles for type 4. The current action is
// removed from the list, and m_act_cnt drops by one so it points at the action before it.
// SETUP_SKILL_RESULT then runs again for that earlier action.
if( BattleWork.dying_mess_flag ){
	if( BattleWork.event_battle_id == 31 ){
		if( m_cmd_task[m_act_cnt]._animationType == 28 ){					
			//　ここから先、脱力、再攻撃以外のメッセージの表示を防ぐ。
			BattleWork.dying_mess_flag = false;
			m_cmd_task.Remove( m_cmd_task[m_act_cnt] );
			m_act_cnt--;
			m_disp_phase = DISP_PHASE.SETUP_SKILL_RESULT;
			return;
		}
	}else if( m_cmd_task[m_act_cnt]._animationType == 4 ){
			//　ここから先、脱力、再攻撃以外のメッセージの表示を防ぐ。
			BattleWork.dying_mess_flag = false;
			m_cmd_task.Remove( m_cmd_task[m_act_cnt] );
			m_act_cnt--;
			m_disp_phase = DISP_PHASE.SETUP_SKILL_RESULT;
			return;
		}
	}
			}

			//トーナメント戦アシスト出撃以外で、人物キャラが行動した場合にそのキャラクター描写をつきに持ってくる
			if( !BattleWork.tournament_flag	&& m_cmd_task[m_act_cnt]._animationType <= 2 
			   && m_cmd_task[m_act_cnt]._me.Count != 0 && m_cmd_task[m_act_cnt]._me[0] != -1 && m_cmd_task[m_act_cnt]._me[0] != -2 ) { //-1　がミス　-2が吸収のため除外
				// Outside tournament battles, actors of types up to 2 with real ids have their
				// draw priority restored. Party slots also need to lie within m_party_ch.
				for( int i = 0; i < m_cmd_task[m_act_cnt]._me.Count; i += 1) {
					int id = m_cmd_task[m_act_cnt]._me[i];
					if( id < 10 ) {
						if( id >= m_party_ch.Count ) {
							continue;
						}
						// プレイヤー情けない姿のポリゴンが歪む問題解消
						m_party_ch[m_cmd_task[m_act_cnt]._me[i]].SetPriority( PRIORITY_BATTLE_CHARA );
					} else {
						m_monsters[ m_cmd_task[m_act_cnt]._me[i] - 10 ].SetPriority( PRIORITY_BATTLE_MONSTER );
					}
				}

				//カウンター演出が来たら解除する
				if( m_cmd_task[m_act_cnt]._counter_kaijyo.Count >= 1 ){
					// Each entry holds the slot in its ones digit and a flag in its tens digit.
					// For 13, slot 3 gets shape 26. For 3, slot 3 gets 6, 25, 20 or 8, with later
					// checks overriding earlier ones.
					for( int i = 0; i < m_cmd_task[m_act_cnt]._counter_kaijyo.Count; i += 1 ){
						int cou = m_cmd_task[m_act_cnt]._counter_kaijyo[i];
						int num = cou % 10;

						int cnt_shape = 6;
						if( m_acted[ num ] == false ) {
							cnt_shape = 25;
						}
						if( m_isSpell[ num ] ) {
							cnt_shape = 20;
						}
						if( m_isDefence[ num ] ) {
							cnt_shape = 8;
						}
						if( m_isDefenceForm[ num ] ) {
							cnt_shape = 8;
						}
						if( ( cou / 10 ) == 1 ) {
							cnt_shape = 26;
						}
						m_shape[num] = cnt_shape;
					}
				}
			}

			// Only here does the queue advance to the next action.
			m_act_cnt++;
			m_disp_phase = DISP_PHASE.START;
	break;

		default:
			break;
		}
	}

	/// <summary>
	/// Returns true only for action types that fall through to the final else, so the normal phases
	/// play them. Every other type runs its scripted event here and returns false.
	/// </summary>
	bool special_command_order() {
		BattleAction t = m_cmd_task[m_act_cnt];
		if ( t._animationType == -2 ) {
			// The -2 and -1 types move to TERMINAL only once their formation change returns true.
			// Until then START calls back into this each time.
			if ( ChangeJinkei_2( t._value[ 0 ] ) ) {
				m_disp_phase = DISP_PHASE.TERMINAL;
			}
			return ( false );
		} else if ( t._animationType == -1 ) {
			if ( ChangeJinkei( t._value[ 0 ] ) ) {
				m_disp_phase = DISP_PHASE.TERMINAL;
			}
			return ( false );
		} else if ( t._animationType == 5 ) {
			// For type 5, id is _you[0] + 1, so a _you[0] of -1 runs start_yon_ma_kizoku_dead. Any
			// other value passes actor, id and _value[0] to change_monster.
			int me = t._me[ 0 ];
			int id = t._you[ 0 ] + 1;
			int no = t._value[ 0 ];
			m_disp_phase = DISP_PHASE.TERMINAL;
			if ( id == 0 ) {
				start_yon_ma_kizoku_dead();
			} else {
				change_monster( me, id, no );
			}
			return ( false );
		} else if ( t._animationType == JENTORU_MAX_FRAME ) {
			// These two types leave m_disp_phase as it is.
			SetLastBossChangeYonnmaToNormal();
			return ( false );
		} else if ( t._animationType == 18 ) {
			SetLastBossChangeYonnmaToNormal();
			return ( false );
		} else if ( t._animationType == 6 ) {
			reinforce_monster( t._me );
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == 7 ) {
			appear_order_p_makushimusu( t._me[ 0 ] );
			// Type 7 brings in a party member, sets health slot 0 to 0 and adds one to
			// active_party_num.
			m_characters_health[ 0 ] = 0;
			active_party_num += 1;
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == 9 ) {
			rihito_aproache();
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == 10 ) {
			rihito_aproache_reverse();
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == SP_DART_ARROW_MAX ) {
			// Every listed actor falls off.
			t._me.ForEach( x => {
				fall_off_player( x );
			} );
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == MON_DETARAME_HIT_FRAME ) {
			// With no actors, type MON_DETARAME_HIT_FRAME runs appear_order_p_3; otherwise it runs
			// appear_order_p_4 with the first actor.
			if ( t._me.Count == 0 ) {
				appear_order_p_3();
			} else {
				appear_order_p_4( t._me[ 0 ] );
			}
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == 13 ) {
			SoundManager.PlaySE(Sound.getSeName(0, 7) );
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == 14 ) {
			win_jump_tournament();
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		
		} else if ( t._animationType == 4 ) {
			 // Types 4 and 28 start the head message here. TERMINAL then waits on it and checks
			 // the dying-message flag. Type 4 also resets the first actor's shape to 6.
			 _mess_queue.Peek().start();
			m_disp_phase = DISP_PHASE.TERMINAL;
			
			int id = 0;
				if (m_cmd_task[m_act_cnt]._me.Count != 0)
			{
				id = m_cmd_task[m_act_cnt]._me[0];
				m_shape[id] = 6;
			}
			return ( false );
		} else if ( t._animationType == 28 ) {
			 _mess_queue.Peek().start();
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == 21 ) {
			// The 18-frame fade is paired with an 18-frame wait in a new MoveManager held in
			// _event_ctrl, and TERMINAL waits for that wait to end. Everyone is put on priority
			// 2610.
			m_btl_fader.FadeOut( 255, 18, 0 );

			m_party_ch.ForEach( x => {
				x.SetPriority( 2610 );
			} );

			m_monsters.ForEach( x => {
				x.SetPriority( 2610 );
			} );
			
			// 待ち制御モジュールの初期化
			var mo1 = new MoveManager( Vector2.zero );
			_event_ctrl = mo1;

			var op1 = new MoveOperate( Vector2.zero );
			op1.set_wait( 18 );
			mo1.add_move_operate( op1 );
			mo1._use_flag = true;

			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == 22 ) {
			// 倒されたメッセージの直後に行動が進まないように待たせる
			 _mess_queue.Peek().start();

			// キャラクターの行動を全部削除
			m_cmd_task.Clear();
			m_act_cnt = 0;

			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == 8 ) {
			// Type 8 reads two targets, _you[0] and _you[1].
			julian_block( t._you[ 0 ], t._you[ 1 ] );
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == INVERT_HANTEN ) {
			change_muma_to_otousama();
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == 16 ) {
			change_otousama_to_muma();
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( m_cmd_task[ m_act_cnt ]._animationType == MIGHTYCYCLONE_MOVE_END_FRAME ) {
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( t._animationType == 20 ) {
			// MoveManager の初期化
			var mo1 = new MoveManager( Vector2.zero );
			_event_ctrl = mo1;
			var op1 = new MoveOperate( Vector2.zero );
			op1.set_wait( 55 );
			mo1.add_move_operate( op1 );
			mo1._use_flag = true;

			op1.set_frame_act( new FrameAction( 55, () => {
				// 最後のボスの敗者演出処理フレーム
				_enemy_shaker[0].setup( 32 , 1, 3, 1, 3 );
				SoundManager.PlaySE( Sound.getSeName( 0, 248 ) );
				SoundManager.PlaySE( Sound.getSeName( 0, 249 ) );
			} ) );
			op1 = new MoveOperate( Vector2.zero );
			op1.set_wait( 180 );
			mo1.add_move_operate( op1 );
			mo1._use_flag = true;
			op1.set_frame_act( new FrameAction( 32, () => {
				cmd_last_boss_lose_init();
			} ) );
			// ここから、134Frを使って演出を表示する
			for( int i = 0; i < 134; i += 1 ) {
				op1.set_frame_act( new FrameAction( 32 + i , () => {
					cmd_last_boss_lose_calc();
				} ) );
			}
			// ラストボスを消す
			op1.set_frame_act( new FrameAction( 48 , () => {
				m_monsters[0].m_visible = false;
			} ) );
			op1.set_frame_act( new FrameAction( 180, () => {
				if( btlEff[0] != null ){
					btlEff[0].Term();
					btlEff[0] = null;
				}
				_frame_counter = 0;
				m_disp_phase = DISP_PHASE.TERMINAL;
			} ) );
			//ラスト boss負け
			// 終了を待って次のフェイズに行くように設定
			SoundManager.FadeStopBGM( 1500 );
			// The action is rewritten in place to type 1, animation 212 and actor "lastLose". WAIT
			// holds until the timeline ends and then moves to TERMINAL.
			t._animationType = 1;
			t._animationNum = 212;
			t._acter_name = "lastLose";
			m_disp_phase = DISP_PHASE.WAIT;
			m_next_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( m_cmd_task[ m_act_cnt ]._animationType == 24 ) {
			// Types 24 and 23 mirror each other: one side is kept at the acting priority while the
			// other is dimmed with the fade.
			m_btl_fader.FadeOut( 196, 18, 0 );
	
			m_party_ch.ForEach( x => {
				x.SetPriority( PRIORITY_ACT_CHARA );
			} );
			m_monsters.ForEach( x => {
				x.SetPriority( PRIORITY_BATTLE_DOWN_FADE );
			} );
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( m_cmd_task[ m_act_cnt ]._animationType == 23 ) {
			m_btl_fader.FadeOut( 196, 18, 0 );
			
			m_party_ch.ForEach( x => {
				x.SetPriority( PRIORITY_BATTLE_DOWN_FADE );
			} );
			m_monsters.ForEach( x => {
				x.SetPriority( PRIORITY_ACT_CHARA );
			} );
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else if ( m_cmd_task[ m_act_cnt ]._animationType == 26 ) {
			
			// MoveManager の初期化
			var mo1 = new MoveManager( Vector2.zero );
			_event_ctrl = mo1;

			// When any queued action has type -1, the whole timeline starts SP_DART_ARROW_MAX
			// frames earlier. The wait, the text frame and the clear frame all shift by the same
			// amount.
			int 
			wait = m_cmd_task.Exists( it => { return it._animationType == -1; } ) 
			               ? SP_DART_ARROW_MAX : 0;
			var op1 = new MoveOperate( Vector2.zero );
			op1.set_wait( ONE_RYUUSIN_ACT_FRAME - wait );
			mo1.add_move_operate( op1 );
			mo1._use_flag = true;
			
			op1.set_frame_act( new FrameAction( MON_DETARAME_HIT_FRAME - wait, () => {
				int strvalue;
				// A commander_preemptive_value of 1 shows the success text and 2 shows the failure
				// text, each right-aligned against 840 the same way skill names are. Any other
				// value shows nothing.
				if( BattleWork.commander_preemptive_value == 1 ){
					string str = GameCore.m_userProfile.language == 0 ? "先制成功" : "First Strike!";
					int set_language = GameCore.m_userProfile.language;
					const int set_val = 840;
					int draw_size = ( set_language == 1 ?
					                 ( GS.StrDot( str ) + 8 + MON_DETARAME_HIT_FRAME ):
					                 ( GS.StrDot( "あ" ) * ( str.Length + 1 ) + MON_DETARAME_HIT_FRAME ) );
					strvalue = set_val - draw_size;
					VariableWindowManager.SetMessagePlus( 9, strvalue, 5 );
					VariableWindowManager.SetMessagePlus( 9, str, true );
					SoundManager.PlaySE( Sound.getSeName( 1, 5 ) );
					
				} else if ( BattleWork.commander_preemptive_value == 2 ){
					string str = GameCore.m_userProfile.language == 0 ? "先制失敗" : "Last Strike!";
					int set_language = GameCore.m_userProfile.language;
					const int set_val = 840;
					int draw_size = ( set_language == 1 ?
					                 ( GS.StrDot( str ) + 8 + MON_DETARAME_HIT_FRAME ):
					                 ( GS.StrDot( "あ" ) * ( str.Length + 1 ) + MON_DETARAME_HIT_FRAME ) );
					strvalue = set_val - draw_size;
					VariableWindowManager.SetMessagePlus( 9, strvalue, 5 );
					VariableWindowManager.SetMessagePlus( 9, str, true );
					SoundManager.PlaySE(Sound.getSeName(1, 2) );
				}
			} ) );
			
			// The text is cleared when the step ends, and frame_cnt is reset for the next skill
			// window.
			op1.set_frame_act( new FrameAction( ONE_RYUUSIN_ACT_FRAME - wait, () => {
				//先制成功/失敗消去
				VariableWindowManager.ResetMessagePlus( 9 );
				VariableWindowManager.MessagePlusClear( 9 );
				frame_cnt = 0;
			} ) );
			m_disp_phase = DISP_PHASE.TERMINAL;
			return ( false );
		} else {
			// Ordinary actions continue through START into the normal phases.
			return ( true );
		}
	}
	
	
}
