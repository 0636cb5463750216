/*
 * Turns battle results into timed visual steps: for each battle slot an EffectSubject holds a
 * queue of MethodTimer steps, and an EffectObserver owns one subject per slot. When a BattleAction
 * arrives, the observer registers steps on each affected subject: misses, damage numbers, stun and
 * dark marks, and shape or death changes. It then starts the subjects. Each frame, update runs the
 * head step of every started subject, and a step leaves its queue once it sets _deque_flag. Steps
 * mostly read and write the arrays of the shared BattleEffect (shape, health, acted and guard
 * flags, effect objects), so the order of registration is the order of display.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PrivaRia;
public partial class BattleEffect {

	// =============================================
	//					定数・列挙体
	// =============================================

	enum AvatarEllipseOption {
		NONE = 0,
		DEADLYSPIN = 1,
	}

	enum ChangeShapeOption {
		NONE = 0,		//通常
		PAWAA_HIIRU = 1,//パワーヒール
	}

	enum AllEffOption {
		NONE = 0,		//通常
		JIBASIRI = 1,	//ジバシリ
	}

	enum ContiEffOption {
		NORMAL = 0,		//通常
		YOUSEINO_YA = 1,//妖精の矢
	}

	enum AbissWindMode {
		None = 0,
		Wait = 1,
		Bend = 2,
		End = 3,
	}

	private enum AkuukanMode {
		NONE = 0,
		GO = 1,
		WAIT = 2,
		BACK = 3,
	}

	private enum AnndettoMode {
		NONE = 0,
		GO_FIRST = 1,	// 突進
		BACK_FIRST = 2,	// 戻る
		GO_SECOND = 3,	// 突進
		BACK_SECOND = 4,// 戻る
	}

	private enum BundanMode {
		NONE = 0,
		TATE_GO = 1,
		TATE_BACK = 2,
		YOKO_GO = 3,
		YOKO_BACK = 4,
		WAIT = 5,
		END = 6,
	}

	/// <summary>
	/// Values are implicit and start at 0, so Max equals 8, the number of statuses listed before
	/// it.
	/// </summary>
	public enum BadStatusInfo{
		Miryou,
		Kurayami,
		Mahi,
		Kyousennsi,
		Konnrann,
		Suiminn,
		Doku,
		Sekika,
		Max,
	}

	// ============================
	//			サブクラス
	// ============================

	//状態異常GE再生クラス
	public partial class BattleEffectBadStatusCreate {
		//ファイルパス取得
		string GetEffectLoadPath(BadStatusInfo info) {

			// Only six statuses have their own file; Doku, Sekika, Max and any other value fall
			// through to the default file name.
			string file_name = string.Empty;

			switch (info) {
			case BadStatusInfo.Miryou:
				file_name = "sa_charm";
				break;
			case BadStatusInfo.Kurayami:
				file_name = "sa_blindness";
				break;
			case BadStatusInfo.Mahi:
				file_name = "sa_paralysis";
				break;
			case BadStatusInfo.Kyousennsi:
				file_name = "sa_berserk";
				break;
			case BadStatusInfo.Konnrann:
				file_name = "sa_confuse";
				break;
			case BadStatusInfo.Suiminn:
				file_name = "sa_sleep";
				break;
			default:
				file_name = "dmg_065_club";
				break;
			}

			// The result is the name wrapped in a fixed folder and extension; for example, Suiminn
			// gives "effect/sa_sleep.ssb".
			return "effect/" + file_name + ".ssb";
		}
	}

	public class BattleEffectEvangelion {
		public int idx;
		public NullPosType nullPosType;
		public int offX;
		public int offY;
		public bool isReturnOriginalPos;

		/// <summary>
		/// Every field starts at zero or NONE, with no offset and no return to the original
		/// position.
		/// </summary>
		public BattleEffectEvangelion() {
			this.idx = 0;
			this.nullPosType = NullPosType.NONE;
			this.offX = 0;
			this.offY = 0;
			this.isReturnOriginalPos = false;
		}
	}

	/// <summary>
	/// Holds the display queue for one battle slot. Each queued MethodTimer is paired with an
	/// action that sets _deque_flag when it is done. While _active_flag is set, update runs the
	/// head every frame.
	/// </summary>
	public class EffectSubject {
		Queue<MethodTimer>	_methods;
		bool				_active_flag;
		bool 				_is_player;

		bool 				_deque_flag;

		/// <summary>
		/// Slot index of this subject; setup treats 0 to 9 as player side, and enemy code uses
		/// _own_idx - 10 as the monster index.
		/// </summary>
		int					_own_idx;

		SSObject			_ref_multi_sso;

		BattleEffect		_ref_effect;


		/// <summary>
		/// Length values passed to MethodTimer for the wait step that follows each kind of display.
		/// </summary>
		public static uint WAIT_HIRAMEKI	= 20u;

		public static uint WAIT_MISS		= 28u;

		public static uint WAIT_DAMAGE		= 20u;

		public static uint WAIT_SHAPE_CHANGE= 2u;

		public static uint WAIT_DEAD_ENEMY= 32u;


		public EffectSubject(){
			// Reads the battle's effect object, so GameCore.m_battle must exist before any subject
			// is built.
			_ref_effect = GameCore.m_battle._effect;
			_methods = new Queue<MethodTimer>();
			_deque_flag = false;
		}

		public void finalize() {
			// Empties the queue of pending steps before the shared multi-effect object is
			// terminated.
			while (_methods.Count != 0){
				MethodTimer m = _methods.Dequeue();
				m = null;
			}
			if( _ref_multi_sso != null) {
				_ref_multi_sso.Term();
			}
		}

		public void setup( int idx, Vector2 ref_position, SSObject ref_multi_sso ) {
			_own_idx			= idx;
			_ref_multi_sso		= ref_multi_sso;

			// PrivaRia.Math.is_in decides the side from the slot index; ref_position is accepted
			// but not stored.
			_is_player	= PrivaRia.Math.is_in( idx, 0, 9);
		}

		public void start() {
			// Nothing runs until start is called, even if steps were registered before it.
			_active_flag = true;
		}


		public void update(){
			if( _active_flag == false) {
				return;
			}

			// Checking for an empty queue first matters: Queue.Peek throws on an empty queue. A
			// subject that runs dry also switches itself off until start is called again.
			if( is_end() ) {
				_active_flag = false;
				return;
			}

			// Only the head step runs each frame. It is removed after the run in which its action
			// set _deque_flag, and the flag is cleared again so the next step needs its own
			// signal.
			_methods.Peek().run();

			if( _deque_flag == true) {
				_methods.Dequeue();
				_deque_flag = false;
			}
		}



		public bool is_end(){
			// True for a fresh subject too, so the observer's all_end counts unregistered slots as
			// finished.
			return (_methods.Count == 0);
		}


		// ひらめき
		public void resister_hirameki(){

			// Builds a new multi-effect object at the slot position, shifted right by 9 and by
			// SHIELD_OFFSET_Y, and drawn at priority 3000. The step that builds it dequeues at
			// once, and the second step holds the queue for WAIT_HIRAMEKI.
			Action a = ()=>{
				Vector2 offset_pos = new Vector2( 9f ,SHIELD_OFFSET_Y);

				_ref_multi_sso = new SSObject();
				_ref_multi_sso.Load("effect/hirameki.ssb", true);
				_ref_multi_sso.SetPos( GameCore.m_battle._effect.m_position[ _own_idx] + offset_pos);
				_ref_multi_sso.SetScale(1.0f, 1.0f);
				_ref_multi_sso.SetPriority(3000);
				_ref_multi_sso.PlayBattleEff(0);
				_ref_multi_sso.SetVisible(true);
				_deque_flag = true;
			};
			_methods.Enqueue( new MethodTimer( 1u, a));

			_methods.Enqueue( new MethodTimer( WAIT_HIRAMEKI,()=>{
				_deque_flag = true;
			}));
		}


		// 回避
		public void resister_miss(){

			Action a = ()=>{
				// Player-side slots shift the text by INVERT_HANTEN, and the last argument flips
				// it for enemies; the same offset rule recurs in the other text and damage steps.
				Vector2 offset_pos = new Vector2( _is_player ? INVERT_HANTEN : 0, 0);
				CreateStatusStr.createStatus( GameCore.m_battle._effect.m_position[ _own_idx] + offset_pos, CreateStatusStr.STATUS.MISS, !_is_player);
				_deque_flag = true;
			};
			_methods.Enqueue( new MethodTimer( 1u, a));

			_methods.Enqueue( new MethodTimer( WAIT_MISS,()=>{
				_deque_flag = true;
			}));
		}


		// スタン
		public void resister_stun(){

			Action a = ()=>{
				Vector2 offset_pos = new Vector2( _is_player ? INVERT_HANTEN : 0, 0);
				CreateStatusStr.createStatus( GameCore.m_battle._effect.m_position[ _own_idx] + offset_pos, CreateStatusStr.STATUS.STUN, !_is_player);
				_deque_flag = true;
			};
			// This flag is set at registration, not when the step runs. When resister_action
			// registers the stun before set_shape_by_helth, the shape choice made there already
			// sees this unit as having acted.
			_ref_effect.m_acted[ _own_idx] = true;
			_methods.Enqueue( new MethodTimer( 1u, a));

			_methods.Enqueue( new MethodTimer( WAIT_MISS,()=>{
				_deque_flag = true;
			}));
		}

		// スタンGE見るために
		public void resister_stun_wait() {
			// Registers only a wait, one unit longer than WAIT_MISS, with nothing drawn.
			_methods.Enqueue( new MethodTimer( WAIT_MISS + 1u,()=>{
				_deque_flag = true;
			}));
		}

		// 闇
		public void resister_dark(){

			Action a = ()=>{
				Vector2 offset_pos = new Vector2( _is_player ? INVERT_HANTEN : 0, 0);
				CreateStatusStr.createStatus( GameCore.m_battle._effect.m_position[ _own_idx] + offset_pos, CreateStatusStr.STATUS.DARK, !_is_player);
				_deque_flag = true;
			};
			_methods.Enqueue( new MethodTimer( 1u, a));

			_methods.Enqueue( new MethodTimer( WAIT_MISS,()=>{
				_deque_flag = true;
			}));
		}


		// ダメージ
		public void resister_value(int val){
			// The special negative values are checked before anything is queued: three of them
			// register nothing at all, and -10002 registers only a wait.
			if (val == -10000) { return; }//碧い誓い魔法
			if (val == -10001) { return; }//碧い誓いスキル
			if (val == -10004) { return; }//Busters Blast
			if (val == -10002) {
				// 紅い闇設置スキルは数字表示しない
				_methods.Enqueue( new MethodTimer( WAIT_DAMAGE+1u,()=>{
					_deque_flag = true;
				}));
				return;
			}
			Action a = ()=>{
				Vector2 offset_pos = new Vector2( _is_player ? INVERT_HANTEN : 0, 0);
				// Applies an extra shift of (-60, 135) only to slot 18 during the event flagged by
				// nezumi_event_flag.
				Vector2 offset_nezumi = new Vector2( BattleWork.nezumi_event_flag && _own_idx == 18 ? -60 : 0, BattleWork.nezumi_event_flag && _own_idx == 18 ? 135 : 0);
				offset_pos += offset_nezumi;
				// The sign picks the display type: a value of 0 or more uses type 0, and a
				// negative one uses type 1. The magnitude is always shown, so -35 shows 35 with
				// type 1. -10003 is negative, so it takes type 1 and then shows 0.
				CreateDamageUi.DAMAGE_TYPE dmg_type = (CreateDamageUi.DAMAGE_TYPE)(val >=0 ? 0 :1);
				if (val == -10003) { val = 0;}
				CreateDamageUi.createDamage( GameCore.m_battle._effect.m_position[ _own_idx] + offset_pos, Mathf.Abs(val), !_is_player, dmg_type);
				_deque_flag = true;
			};
			_methods.Enqueue( new MethodTimer( 1u, a));

			_methods.Enqueue( new MethodTimer( WAIT_DAMAGE,()=>{
				_deque_flag = true;
			}));
		}


		/// <summary>
		/// Queues one step that switches the whole battle effect to the TERMINAL display phase when
		/// it is reached; no wait follows it.
		/// </summary>
		public void force_to_go_terminal() {
			Action a = ()=>{
				_ref_effect.m_disp_phase = BattleEffect.DISP_PHASE.TERMINAL;
				_deque_flag = true;
			};
			_methods.Enqueue( new MethodTimer(1u, a));
		}

		// ライフポット
		public void resister_lp_damage(){
			// Enemy slots and units with _reoneed_flag register nothing here, so callers may call
			// this for any target.
			if( !_is_player) { return; }

			BattleLogic.BattleUnit ref_unit = _ref_effect._unit_all[ _own_idx];

			if( ref_unit._reoneed_flag ) { return; }


			Action a = ()=>{
				Vector2 offset_pos = new Vector2( _is_player ? INVERT_HANTEN : 0, 0);
				// Always shows the number 1 with the DEAD damage type, whatever damage was dealt.
				CreateDamageUi.createDamage( GameCore.m_battle._effect.m_position[ _own_idx] + offset_pos, 1, !_is_player, CreateDamageUi.DAMAGE_TYPE.DEAD);
				_deque_flag = true;
			};
			_methods.Enqueue( new MethodTimer( 1u, a));

			_methods.Enqueue( new MethodTimer( WAIT_DAMAGE,()=>{
				_deque_flag = true;
			}));
		}


		// ジェントルタッチのみ　即死ダメージ100
		public void resister_gentle_touch_lp_damage(){

			Action a = ()=>{	//100ダメージで統一
				Vector2 offset_pos = new Vector2( _is_player ? INVERT_HANTEN : 0, 0);
				CreateDamageUi.createDamage( GameCore.m_battle._effect.m_position[ _own_idx] + offset_pos, 100, !_is_player, CreateDamageUi.DAMAGE_TYPE.DEAD);
				_deque_flag = true;
			};
			_methods.Enqueue( new MethodTimer( 1u, a));

			_methods.Enqueue( new MethodTimer( WAIT_DAMAGE,()=>{
				_deque_flag = true;
			}));
		}


		/// <summary>
		/// Picks a shape from the health code: 0 gives 6, 1 gives 26, and any other value gives 27.
		/// The choice is made at registration from the flags as they are then, but m_shape changes
		/// only when the queued step runs. m_characters_health, in contrast, is updated at once.
		/// Enemy slots go to set_draw_by_enemy_helth instead.
		/// </summary>
		public void set_shape_by_helth(int helth) {
			if( !_is_player ) {
				set_draw_by_enemy_helth( helth);
				return;
			}

			int old_h = _ref_effect.m_characters_health[ _own_idx] ;
			int new_h = helth;
			_ref_effect.m_characters_health[ _own_idx] = helth;

			int old_shape = _ref_effect.m_shape[ _own_idx];
			int new_shape = (helth == 0) ? 6  : ((helth == 1) ? 26 : 27);


			// Traced for health 0: a unit that has not acted gets 25, or 20 if it is casting. A
			// unit that has acted gets 6. Either guard flag then overrides the result to 8.
			if( helth == 0) {
				// 待機モーション
				if( !_ref_effect.m_acted[ _own_idx]) {
					new_shape = 25;
					if( _ref_effect.m_isSpell[ _own_idx]) {
						new_shape = 20;
					}
				}
				//たった今行動終了した
				//or
				//ガードした（ガードだけだったら行動しない判定なので）
				else {
					new_shape = 6;
				}

				//防御姿勢とってるならガードモーションに
				if( _ref_effect.m_isDefence[ _own_idx] || _ref_effect.m_isDefenceForm[ _own_idx]) {
					new_shape = 8;
				}
			}

			// Registering the same shape and health twice adds no steps, so repeated calls are
			// harmless. old_shape comes from m_shape, which may not yet include steps still
			// waiting in the queue.
			if( old_shape == new_shape && old_h == new_h) {
				return;
			}

			// A _reoneed_flag unit that reaches shape 27 takes the longer death sequence instead;
			// health is already stored above.
			if( _ref_effect._unit_all[ _own_idx]._reoneed_flag && new_shape == 27) {
				set_reoneed_dead_motion();
				return;
			}


			Action setShape = ()=>{
				_ref_effect.m_shape[ _own_idx] = new_shape;
				_deque_flag = true;

				// Only health code 2 (shape 27) clears the shadow, the acted, spell and guard
				// flags and the palette.
				if( helth != 2) {
					return;
				}

				// effect shadow management
				_ref_effect.m_is_shadow_draw_flag[ _own_idx] = false;
				_ref_effect.m_acted[ _own_idx] = true;
				_ref_effect.m_isSpell[ _own_idx] = false;
				_ref_effect.m_isDefence[ _own_idx] = false;
				_ref_effect.m_isDefenceForm[ _own_idx] = false;

				// The palette reset is skipped when the slot index lies beyond m_party_ch, so
				// slots without a party character still get their shape change.
				if( BattleEffect.m_party_ch.Count - 1 < _own_idx) {
					return;
				}
				Color32[] pal = _ref_effect.GetOriginalPalette( _own_idx);
				BattleEffect.m_party_ch[ _own_idx].m_img.SetPalette( pal);
			};

			_methods.Enqueue( new MethodTimer( 1u, setShape));

			_methods.Enqueue( new MethodTimer( WAIT_SHAPE_CHANGE,()=>{
				_deque_flag = true;
			}));
		}

		void set_reoneed_dead_motion() {
			// Runs only once while _reoneed_dead stays set; later calls register nothing.
			if( _ref_effect._reoneed_dead) {
				return;
			}

			_ref_effect._reoneed_dead = true;

			Action a;
			// Queued order: shape 26 with flags and palette reset, then the two sound effects,
			// then shape 27, then a white additive palette that resets _frame_counter, then 14
			// fade steps and a final wait.
			a = ()=>{
				_ref_effect.m_shape[ _own_idx] = 26;
				_deque_flag = true;

				// effect shadow management
				_ref_effect.m_is_shadow_draw_flag[ _own_idx] = false;
				_ref_effect.m_acted[ _own_idx] = true;
				_ref_effect.m_isSpell[ _own_idx] = false;
				_ref_effect.m_isDefence[ _own_idx] = false;
				_ref_effect.m_isDefenceForm[ _own_idx] = false;

				Color32[] pal = _ref_effect.GetOriginalPalette( _own_idx);
				BattleEffect.m_party_ch[ _own_idx].m_img.SetPalette( pal);
			};
			_methods.Enqueue( new MethodTimer( 1u, a));

			a = ()=>{
				_deque_flag = true;
				// ダメージ SE
				_ref_effect.PlaySePos( 190, _ref_effect.m_position[ _own_idx].x );
				_ref_effect.PlaySePos( 194, _ref_effect.m_position[ _own_idx].x );
			};
			_methods.Enqueue( new MethodTimer( 4u, a));

			a = ()=>{
				_ref_effect.m_shape[ _own_idx] = 27;
				_deque_flag = true;
			};
			_methods.Enqueue( new MethodTimer( 1u, a));

			a = ()=>{
				_deque_flag = true;
				Color32[] addPal = new Color32[16];
				// Every one of the 16 palette entries is white with alpha 200, mixed in by
				// GetAddBlendPalette at 0.5.
				for(int i = 0; i < 16; ++i) { addPal[i] = new Color32( 255,255,255,200);}

				Color32[] pal = _ref_effect.GetOriginalPalette( _own_idx);
				pal = _ref_effect.GetAddBlendPalette( pal, addPal, 0.5f);

				BattleEffect.m_party_ch[ _own_idx].m_img.SetPalette( pal);
				_ref_effect._frame_counter = 0;
			};
			_methods.Enqueue( new MethodTimer( 6u, a));

			for(int i = 0; i < 14; ++i) {
				a = ()=>{
					_deque_flag = true;
					// Alpha is read from _frame_counter when each step runs, not when it is
					// queued: a counter of 0 gives 1.0, 7 gives 0.5 and 14 gives 0.
					BattleEffect.m_party_ch[ _own_idx].SetAlpha( (1/14f)*(14-_ref_effect._frame_counter));
				};
				_methods.Enqueue( new MethodTimer( 1u, a));
			}

			_methods.Enqueue( new MethodTimer( WAIT_SHAPE_CHANGE,()=>{
				_deque_flag = true;
			}));
		}



		/// <summary>
		/// Acts only on a change to health code 2, and records it at once, so a second call for an
		/// enemy already at 2 does nothing. Units killed by a touch-gold effect or with
		/// _ignore_dead_eff_flag lose their eight effect objects right away, and no step is queued.
		/// </summary>
		public void set_draw_by_enemy_helth(int helth) {
			if( helth != 2) {
				return;
			}

			if( _ref_effect.m_characters_health[ _own_idx] == 2) {
				return;
			}

			_ref_effect.m_characters_health[ _own_idx] = helth;

			Action setShape;

			BattleLogic.BattleUnit ref_unit = GameCore.m_battle._unit_all[_own_idx];
			if( ref_unit._killed_by_touch_gold_flag || ref_unit._ignore_dead_eff_flag) {
				for(int i = 0; i < 8; ++i) {
					if( null != _ref_effect.ssObjs[_own_idx ,i]) {
						_ref_effect.ssObjs[ _own_idx, i].Term();
					}
					_ref_effect.ssObjs[ _own_idx, i] = null;
					_ref_effect.isBadEffectDraw[ _own_idx ,i] = false;
				}

				return;
			}


			// 敵死亡
			if( BattleWork.battle_opt != -3) {
				setShape = ()=>{
					// Enemy slots start at 10, so slot 12 drives m_monsters[2].
					int enemy_idx = _own_idx - 10;

					// effect shadow management
					for(int i = 0; i < 8; ++i) {
						if( null != _ref_effect.ssObjs[_own_idx ,i]) {
							_ref_effect.ssObjs[ _own_idx, i].Term();
						}
						_ref_effect.ssObjs[ _own_idx, i] = null;
						_ref_effect.isBadEffectDraw[ _own_idx ,i] = false;
					}

					_ref_effect.m_monsters[ enemy_idx].PlayColorAnim( Monster.ColorAnim.DEATH);

					_ref_effect.PlaySePos( 190, _ref_effect.m_position[ _own_idx].x );
					_ref_effect.PlaySePos( 194, _ref_effect.m_position[ _own_idx].x );
					_deque_flag = true;
				};
			_methods.Enqueue( new MethodTimer( 1u, setShape));	// 1フレ以降で遊べ
			_methods.Enqueue( new MethodTimer( WAIT_DEAD_ENEMY,()=>{		// 敵死ぬとこまで待て
					_deque_flag = true;
				}));
				return;
			}

			//ユキダルマの「ダルマボブ」死亡 関連コード
			if( BattleWork.yukidaruma_atk_flag ) {
				setShape = ()=>{
					int enemy_idx = _own_idx - 10;

					// effect shadow management
					for(int i = 0; i < 8; ++i) {
						if( null != _ref_effect.ssObjs[_own_idx ,i]) {
							_ref_effect.ssObjs[ _own_idx, i].Term();
						}
						_ref_effect.ssObjs[ _own_idx, i] = null;
						_ref_effect.isBadEffectDraw[ _own_idx ,i] = false;
					}

					_ref_effect.m_monsters[ enemy_idx].PlayColorAnim( Monster.ColorAnim.DEATH);

					_ref_effect.PlaySePos( 190, _ref_effect.m_position[ _own_idx].x );
					_ref_effect.PlaySePos( 194, _ref_effect.m_position[ _own_idx].x );
					_deque_flag = true;
				};
				_methods.Enqueue( new MethodTimer( 1u, setShape));	// 1フレ以降で遊べ
				_methods.Enqueue( new MethodTimer( WAIT_DEAD_ENEMY,()=>{		// 敵死ぬとこまで待て
					_deque_flag = true;
				}));
				//死亡モーションが終了したので、Shapeを27（だるま死体）にする
				_methods.Enqueue( new MethodTimer( 1u, ()=>{
					// Sets the shape on the slot of BattleWork.event_unit, which may differ from
					// this subject's slot, after the death wait has passed.
					_ref_effect.m_shape[ BattleWork.event_unit._unit_id] = 27;
					_deque_flag = true;
				}));
				return;
			}

			// Registers nothing for this battle, so the queue stays as it was.
			if( BattleWork.nahato_zyi_ga_battle_flag ) {
				return;
			}


			if( BattleWork.yon_ma_battle_flag ) {
				// For the yon_ma battle, either byuunei flag suppresses the death display;
				// otherwise the step hands the death over to start_yon_ma_kizoku_dead and queues
				// no wait after it.
				if( BattleWork.byuunei_btl_at_sky_flag || BattleWork.byuunei_btl_at_ground_flag) {
					return;
				}

				setShape = ()=>{
					// effect shadow management
					for(int i = 0; i < 8; ++i) {
						if( null != _ref_effect.ssObjs[_own_idx ,i]) {
							_ref_effect.ssObjs[ _own_idx, i].Term();
						}
						_ref_effect.ssObjs[ _own_idx, i] = null;
						_ref_effect.isBadEffectDraw[ _own_idx ,i] = false;
					}
					_ref_effect.start_yon_ma_kizoku_dead();
					_deque_flag = true;
				};
				_methods.Enqueue( new MethodTimer( 1u, setShape));	// 1フレ以降で遊べ
				return;
			}


			if( BattleWork.last_battle_flag) {
				// Only the death of the first enemy unit starts the final sequence; other enemy
				// deaths in this battle register nothing.
				BattleLogic.BattleUnit ref_unit_last_boss = GameCore.m_battle._unit_enemys[ 0];
				if( ref_unit_last_boss.is_live() == true) {
					return;
				}
				int last_boss_id = ref_unit_last_boss._player_or_enemy_id;

				setShape = ()=>{
					// Hides and terminates every effect object in slots below m_party_ch.Count,
					// not only this slot, before the last boss disappear order starts.
					for( int j = 0; j < m_party_ch.Count; ++j) {

						// Monsterの入らないところはnullだったりするから
						for( int k = 0; k<8; ++k) {
							if( null != _ref_effect.ssObjs[ j, k]) {
								_ref_effect.ssObjs[ j, k].SetVisible( false);
								_ref_effect.isBadEffectDraw[ j, k] = false;
								_ref_effect.ssObjs[ j, k].Term();
								_ref_effect.ssObjs[ j, k] = null;
							}
						}
					}

					// Chooses between the dark and the normal disappear order from the boss id;
					// both are started at step 0.
					if( BattleWork.is_yami_no_tsubasa( last_boss_id)) {
						_ref_effect.disappear_order_lastboss_dark(0);
					}
					else {
						_ref_effect.disappear_order_lastboss_normal(0);
					}
					_deque_flag = true;
				};
				_methods.Enqueue( new MethodTimer( 1u, setShape));	// 1フレ以降で遊べ
				return;
			}


			// In both mouse events the step works on fixed indices, whatever slot this subject is:
			// effect slot 18 and monster 8, not _own_idx - 10.
			if( BattleWork.nezumi_none_nekoirazu_event_flag || BattleWork.nezumi_has_nekoirazu_event_flag) {
				setShape = ()=>{
					const int NEZUMI_E_EFFECT_ID = 18; // ネズミのエフェクトID
					const int NEZUMI_MONSTER_IDX = 8; // Monster_Data[NEZUMI_MONSTER_IDX] == m_monsters[NEZUMI_MONSTER_IDX] // ネズミのモンスター

					// effect shadow management
					for(int i = 0; i < 8; ++i) {
						if( null != _ref_effect.ssObjs[NEZUMI_E_EFFECT_ID ,i]) {
							_ref_effect.ssObjs[ NEZUMI_E_EFFECT_ID, i].Term();
						}
						_ref_effect.ssObjs[ NEZUMI_E_EFFECT_ID, i] = null;
						_ref_effect.isBadEffectDraw[ NEZUMI_E_EFFECT_ID ,i] = false;
					}



					_ref_effect.m_monsters[ NEZUMI_MONSTER_IDX].PlayColorAnim( Monster.ColorAnim.DEATH);

					_ref_effect.PlaySePos( 190, _ref_effect.m_position[ NEZUMI_MONSTER_IDX].x );
					_ref_effect.PlaySePos( 194, _ref_effect.m_position[ NEZUMI_MONSTER_IDX].x );
					_deque_flag = true;
				};
				_methods.Enqueue( new MethodTimer( 1u, setShape));	// 1フレ以降で遊べ
				_methods.Enqueue( new MethodTimer( WAIT_DEAD_ENEMY,()=>{		// 敵死ぬとこまで待て
					_deque_flag = true;
				}));


				return;
			}


			// Default enemy death: clear this slot's eight effect objects, play the DEATH colour
			// animation and two sound effects, then wait WAIT_DEAD_ENEMY.
			setShape = ()=>{
				int enemy_idx = _own_idx - 10;

				// effect shadow management
				for(int i = 0; i < 8; ++i) {
					if( null != _ref_effect.ssObjs[_own_idx ,i]) {
						_ref_effect.ssObjs[ _own_idx, i].Term();
					}
					_ref_effect.ssObjs[ _own_idx, i] = null;
					_ref_effect.isBadEffectDraw[ _own_idx ,i] = false;
				}

				_ref_effect.m_monsters[ enemy_idx].PlayColorAnim( Monster.ColorAnim.DEATH);

				_ref_effect.PlaySePos( 190, _ref_effect.m_position[ _own_idx].x );
				_ref_effect.PlaySePos( 194, _ref_effect.m_position[ _own_idx].x );
				_deque_flag = true;
			};
			_methods.Enqueue( new MethodTimer( 1u, setShape));	// 1フレ以降で遊べ
			_methods.Enqueue( new MethodTimer( WAIT_DEAD_ENEMY,()=>{		// 敵死ぬとこまで待て
				_deque_flag = true;
			}));
		}

		public bool set_shape_by_bad_status(BattleLogic.kind_id_bad_status_0 id, int helth) {
			// A dying target is left to set_shape_by_helth, so health code 2 never takes a status
			// shape.
			if( helth == 2 ) return false;

			// Paralysis, sleep and nightmare give shape 26, while stone gives shape 6 plus the
			// palette from GetOnStatePalette. All four also end the unit's action and clear spell
			// and guard flags.
			Action setShape = ()=>{
				if( id == BattleLogic.kind_id_bad_status_0.PARALYSIS ||
					id == BattleLogic.kind_id_bad_status_0.SLEEP ||
					id == BattleLogic.kind_id_bad_status_0.NIGHTMARE ) {
					_ref_effect.m_shape[ _own_idx] = 26;
					_ref_effect.m_acted[ _own_idx] = true;						// 行動終了
					_ref_effect.m_isSpell[ _own_idx] = false;					// スペル使用待機
					_ref_effect.m_isDefence[ _own_idx] = false;					// ガード待機
					_ref_effect.m_isDefenceForm[ _own_idx] = false;
				}
				if( id == BattleLogic.kind_id_bad_status_0.STONE ) {
					_ref_effect.m_shape[ _own_idx] = 6;
					_ref_effect.m_acted[ _own_idx] = true;						// 行動終了
					_ref_effect.m_isSpell[ _own_idx] = false;					// スペル使用待機
					_ref_effect.m_isDefence[ _own_idx] = false;					// ガード待機
					_ref_effect.m_isDefenceForm[ _own_idx] = false;

					_ref_effect.m_is_shadow_draw_flag[ _own_idx] = false;
					Color32[] pal = _ref_effect.GetOnStatePalette( _own_idx, false);
					BattleEffect.m_party_ch[ _own_idx].m_img.SetPalette( pal);

				}

				_deque_flag = true;
			};

			// The return value tells the caller whether a status shape was queued. Any other
			// status returns false with nothing queued, and the caller then falls back to the
			// health-based shape.
			bool bFlag = id == BattleLogic.kind_id_bad_status_0.PARALYSIS ||
				id == BattleLogic.kind_id_bad_status_0.SLEEP ||
				id == BattleLogic.kind_id_bad_status_0.NIGHTMARE ||
				id == BattleLogic.kind_id_bad_status_0.STONE;

			if( bFlag) {
				_methods.Enqueue( new MethodTimer( 1u, setShape));		// 1フレ以降で遊べ
				
				_methods.Enqueue( new MethodTimer( WAIT_SHAPE_CHANGE,()=>{	// エフェクト待て
					_deque_flag = true;
				}));
				return true;
			}

			return false;
		}
	}

//------------------------------------------
	public class EffectObserver {

		int				_rest;
		
		List<EffectSubject>	_eff_subjects;


		/// <summary>
		/// Subjects are appended in setup order, and the action methods look them up by slot index.
		/// So setup has to be called for indices 0, 1, 2… in order for list position to match slot.
		/// </summary>
		public EffectObserver(){
			_eff_subjects = new List<EffectSubject>();
		}


		public void finalise() {
			if( _eff_subjects == null) {
				return;
			}

			for(int i = 0; i < _eff_subjects.Count; ++i) {
				_eff_subjects[i].finalize();
				// Slots are set to null but not removed, so the list keeps its length after
				// finalise.
				_eff_subjects[i] = null;
			}
		}


		public void setup(int idx, Vector2 ref_position, SSObject ref_multi_sso) {
			EffectSubject e = new EffectSubject();
			e.setup( idx, ref_position, ref_multi_sso);
			_eff_subjects.Add( e);
		}


		public void update() {
			_eff_subjects.ForEach((EffectSubject x)=> x.update());
		}

		public bool all_end() {
			// TrueForAll on an empty list returns true, so an observer with no subjects reports
			// finished.
			return _eff_subjects.TrueForAll(( EffectSubject x)=> x.is_end());
		}

		public void resister_action(BattleAction ba) {
			int participants = ba._you.Count;

			// 紅い闇の魔王はダブルアタック時のダメージを行動時に入れる
			if( ba._animationNum == 214 || ba._animationNum == 215) {
				if( ba._animationType == 1) {
					GameCore.m_battle._effect.m_disp_phase = BattleEffect.DISP_PHASE.TERMINAL;
					return;
				}
			}

			// 大回復吸収　回復値を表示
			if( ba._heal_value_suction != 0 && ba._me.Count > 0 && ba._me[0] != ba._you[0]) {
				EffectSubject e = _eff_subjects[ ba._me[0]];
				e.resister_value( ba._heal_value_suction);
				e.start();
			}

			for(int i = 0; i < participants; ++i) {
				int target_id = ba._you[i];
				// 死亡対象ってマイナスで書いてあるし...
				if( target_id == -1) {
					continue;
				}

				if( target_id == -11000) {
					continue;
				}

				//ターゲットエフェクトチェック
				if( BattleWork.tournament_flag && i != 0 && i != 10) {
					continue;
				}
				var ref_sub = _eff_subjects[ target_id];

				// ジェントルタッチ3連撃以降miss
				if( ba._skill_id == JENTORU_MAX_FRAME && ba._animationType == 0
					|| ba._skill_id == 51 && ba._animationType == 1) {
					if( !ba._mikiri.Contains( target_id) && !ba._is_invalid[ i] && (int)ba._avoid[i] == 0) {
						ref_sub.resister_miss();
					}
				}

				// miss
				if( ba._miss[ i] == true) {	//回避
					ref_sub.resister_miss();
				}

				// hit
				if( ba._is_hit[ i] == true && ba._is_invalid[i] == false) {		//減少値表示
					ref_sub.resister_value( ba._value[ i]);
				}

				// ジェントルタッチ死亡エフェクト分岐
				if( ba._skill_id == 215 && ba._animationType == 0) {
					if( ba._lp_dmg[ i] == true) {
						// The side is judged from the first target only: 10 or more takes the
						// fixed 100-point display for every lp-damaged target, and below 10 takes
						// the usual path.
						if (ba._you[0] >= 10){
							ref_sub.resister_gentle_touch_lp_damage();
						}else{
							ref_sub.resister_lp_damage();
						}
					}
				}
				else {
					if( ba._lp_dmg[ i] == true) {
						ref_sub.resister_lp_damage();
					}
				}

				// スタン
				if( ba._stun[ i] == true && ba._helth[ i] != 2) {
					ref_sub.resister_stun();
				}
	 
				// ダーク
				if( ba._hit_dark_flag[ i] == true && ba._helth[ i] != 2) {
					ref_sub.resister_dark();
				}

				// ShapeIdを変える
				bool bFlag = ref_sub.set_shape_by_bad_status( ba._you_bad_status_act[ i], ba._helth[ i]);	// 状態異常でShapeIdを変える
				
				if( bFlag == false ) {	// 状態異常でShapeIdを変えなかったら
					ref_sub.set_shape_by_helth( ba._helth[ i]);				// HPでShapeIdを変える
				}

				// Starting after registration activates the subject, including one that had
				// emptied and switched itself off.
				ref_sub.start();
			}

			// すべてのプレイヤーキャラクタ
			if( ba._me.Count > 0 && ba._me[0] == -1 ) {
				BattleLogic.BattleUnit[]	ref_players	= GameCore.m_battle._unit_players;
				BattleEffect				ref_eff		= GameCore.m_battle._effect;

				for( int k = 0; k < 5; ++k) {
					if( ref_players[k]._empty_flag) {
						continue;
					}

					ref_eff.m_acted[ k] = true;							// 行動終了
					ref_eff.m_isDefence[ k] = false;					// ガード待機
					ref_eff.m_isDefenceForm[ k] = false;
					ref_eff.m_isSpell[ k] = false;						// スペル使用待機
					// Either formation correction flag, while form_hosei_active is set, puts the
					// unit back into guard form.
					if( ref_players[k]._formation._correction._before_act_damage_half_flag == true &&
						BattleWork.form_hosei_active == true	 ) {	// フォーメーション補正　
						ref_eff.m_isDefenceForm[ k] = true;				// ガード待機
					}
					if( ref_players[k]._formation._correction._always_damage_half_flag == true &&
						BattleWork.form_hosei_active == true	 ) {	// フォーメーション補正が永続的な
						ref_eff.m_isDefenceForm[ k] = true;				// ガード待機
					}
					// Units with any status in the bst_0 or bst_4 groups keep their current shape
					// and are not started here.
					if( ref_players[k].check_condition_bst_0() != BattleLogic.kind_id_bad_status_0.NONE) {
						continue;
					}
					if( ref_players[k].check_condition_bst_4() != BattleLogic.kind_id_bad_status_4.NONE) {
						continue;
					}

					EffectSubject e = _eff_subjects[ k];
					e.set_shape_by_helth( ref_players[ k].helth);
					e.start();
				}
			}
		}

		/// <summary>
		/// Handles the acting side's own display: drained heal on itself, the stun of skill 155,
		/// and shape changes from the acting units' own status and health lists.
		/// </summary>
		public void resister_me_shape(BattleAction ba) {
			int	participants = ba._me.Count;

			// 吸収スキル
			if( ba._heal_value_suction != 0 && ba._me.Count > 0 && ba._me[0] == ba._you[0] ) {
				EffectSubject e = _eff_subjects[ ba._me[0]];
				e.resister_value( ba._heal_value_suction);
				e.start();
			}

			for(int i = 0; i < participants; ++i) {
				int target_id = ba._me[ i];

				// -1 ならば全体攻撃である
				if( PrivaRia.Math.is_out(target_id, 0, 4)) {
					continue;
				}
				var ref_sub = _eff_subjects[ target_id];



				// トンファークリーニングは  死亡を行動後に判定する
				if( ba._skill_id == 155 && ba._animationType == 0) {
					ref_sub.resister_stun();

					if( ba._you[0] > 9 && ba._helth[ 0] == 2) {		// 目を回して倒れる	
						BattleEffect		ref_eff = GameCore.m_battle._effect;
						MoveOperate		mvopr = new MoveOperate( ref_eff.m_position[ target_id]);					// 移動命令　
						mvopr.set_wait( (int)EffectSubject.WAIT_MISS);												// 何フレ移動させるか
						ref_eff._player_pos_ctrl[target_id] = new MoveManager(ref_eff.m_position[target_id]);
						ref_eff._player_pos_ctrl[target_id].add_move_operate( mvopr);
					}
				}


				// 状態異常
				if( ba._me_bad_status_act.Count == 0) {		// 技データにない
					continue;
				}
				if( ba._me_helth.Count == 0) {				// 技データにない
					continue;
				}
				if( ba._me_bad_status_act.Count < i + 1) {	// 反例
					continue;
				}
				if( ba._me_helth.Count < i + 1) {			// 反例
					continue;
				}

				bool bFlag = ref_sub.set_shape_by_bad_status( ba._me_bad_status_act[ i], ba._me_helth[ i]);	// 状態異常でShapeIdを変える

				if( bFlag == false ) {	// 状態異常でShapeIdを変えなかったら
					ref_sub.set_shape_by_helth( ba._me_helth[ i]);	// HPでShapeIdを変える
				}

				// Started even when both lookups queued nothing, in which case the next update
				// finds the queue empty and switches the subject off again.
				ref_sub.start();
			}	// for
		}
	}
}
