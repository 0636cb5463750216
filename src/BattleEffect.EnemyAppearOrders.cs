/*
 * Builds entry animations for battle combatants. Each enemy method takes a slot index and reads
 * that slot's home point from m_position at 10 plus the index. It then queues waits and
 * set_hermite_move segments on a new MoveManager, which it stores in _enemy_pos_ctrl. FrameAction
 * callbacks attached to those segments play sounds, start shakers, flip or rescale m_monsters[0],
 * toggle visibility and hand work to _special_eff. Some patterns park the enemy at (-200, -200)
 * while a _special_eff sequence runs, then show it again and lower _special_eff._use_flag.
 * appear_order_13 falls back to appear_order_12, and appear_order_p_2 builds the player-side
 * entry.
 */
using UnityEngine;

public partial class BattleEffect
{
	// 10点目敵出現パターン
	// 000 ムマ・エンカウント
	private void appear_order_6( int enemy_narabi_id )
	{
		// Enemy slots start at index 10 of m_position, so slot 2 reads m_position[12]; the start
		// offsets below are measured from this home point.
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];
		// Starts three fifths of JIGEN_BG_MAX_PARAM left of home; if that constant were 500, the
		// enemy would begin 300 units left of its slot.
		Vector2	p1		= pos + Vector2.left  * JIGEN_BG_MAX_PARAM * 3.0f / 5.0f;

		MoveManager mm = new MoveManager( p1 );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			// Any controller already in this slot is finalized and cleared before the new one
			// replaces it, so calling again for the same slot leaves one registered MoveManager;
			// every enemy pattern in this file opens with this block.
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		// The delay grows by two frames per slot, which staggers a group: slot 0 waits 36 frames
		// and slot 3 waits 42.
		int wait = 36 + enemy_narabi_id * 2;
		MoveOperate mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		mm.add_move_operate( mo );

		// 子馬(0)から近づいてくる
		mo = new MoveOperate( p1 );
		// A 128-frame slide to home; both tangents lie along +x with zero y, and start and end
		// share a height, so the travel is horizontal.
		mo.set_hermite_move( p1, pos, new Vector2(  960.0f / 2.0f,  0 ), new Vector2(  960.0f / 2.0f,  0 ), 128, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		// Only slot 8 gets the extra shake; the callback indexes _enemy_shaker by the captured
		// slot id, so it shakes that slot's own shaker.
		if( enemy_narabi_id == 8 )	// ソフィアが落ちてくるとこ
		{
			mo.set_frame_act( 
				new FrameAction(1, () =>
				{
					_enemy_shaker[ enemy_narabi_id ].setup( 127, 1, 2, 1 ,2 );
				} )
			);
		}
		p1	= pos;
	}
	// 000 天使
	private void appear_order_7( int enemy_narabi_id )
	{
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];
		// The start point is absolute rather than relative to home, so the first four hops trace
		// the same fixed course for any slot; only the last hop depends on the slot's home.
		Vector2	p1		= new Vector2(  -960.0f / 3.0f, - 540.0f / 4.0f );
		MoveManager mm = new MoveManager( p1 );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		// Slot-staggered delay of 32 frames plus two per slot, e.g. 36 frames for slot 2.
		int wait = 32 + enemy_narabi_id * 2 ;
		MoveOperate mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		mm.add_move_operate( mo );

		// Every hop below lasts this many frames, so after the wait the five hops take 80 frames.
		int move_period = 16;

		// 左下
		mo = new MoveOperate( p1 );
		Vector2 p2 = new Vector2(  240, 138 );
		// Tangents are vertical, (0, -540) leaving and (0, 540) arriving, which bends each hop
		// while the endpoints set where it goes.
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f * 2.0f / 2.0f ), new Vector2(  0, 540.0f * 2.0f / 2.0f ), move_period, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				// 天使SE出す
				SoundManager.PlaySE ( Sound.getSeName( 0, 166 ) );
				// Each hop's first-frame callback plays the same sound and alternates the sign of
				// the X scale (+, -, +, -, +), mirroring the sprite on every hop; it always
				// changes m_monsters[0], not the slot passed in.
				m_monsters[ 0 ].SetScale( Monster.SCALE_X, Monster.SCALE_Y );
			} )
		);

		// 左上
		p1 = p2;
		mo = new MoveOperate( p1 );
		p2 = new Vector2( 137, 354 );
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f * 2.0f / 2.0f ), new Vector2(  0, 540.0f * 2.0f / 2.0f ), move_period, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				// 天使SE出す
				SoundManager.PlaySE ( Sound.getSeName( 0, 166 ) );
				m_monsters[ 0 ].SetScale( -Monster.SCALE_X, Monster.SCALE_Y );
			} )
		);

		// 右上
		p1 = p2;
		mo = new MoveOperate( p1 );
		p2 = new Vector2(  240f,  462f );
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f * 2.0f / 2.0f ), new Vector2(  0, 540.0f * 2.0f / 2.0f ), move_period, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );

		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				// 天使SE出す
				SoundManager.PlaySE ( Sound.getSeName( 0, 166 ) );
				m_monsters[ 0 ].SetScale( Monster.SCALE_X, Monster.SCALE_Y );
			} )
		);

		// 右下
		p1 = p2;
		mo = new MoveOperate( p1 );
		p2 = new Vector2( 137,      246f );
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f * 2.0f / 2.0f ), new Vector2(  0, 540.0f * 2.0f / 2.0f ), move_period, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				// 天使SE出す
				SoundManager.PlaySE ( Sound.getSeName( 0, 166 ) );
				m_monsters[ 0 ].SetScale( -Monster.SCALE_X, Monster.SCALE_Y );
			} )
		);

		// 定位置へ帰る
		p1 = p2;
		mo = new MoveOperate( p1 );
		p2 = pos;
		// The final hop returns to home and restores the positive X scale, so the sprite ends with
		// its unmirrored scale.
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f * 2.0f / 2.0f ), new Vector2(  0, 540.0f * 2.0f / 2.0f ), move_period, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				// 天使SE出す
				SoundManager.PlaySE ( Sound.getSeName( 0, 166 ) );
				m_monsters[ 0 ].SetScale( Monster.SCALE_X, Monster.SCALE_Y );
			} )
		);
		p1	= p2;
	}
	// 000 ヨルムンガントーード
	private void appear_order_8( int enemy_narabi_id )
	{
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];
		// Starts half of JIGEN_BG_MAX_PARAM left of home and slides right onto it in 16 frames.
		Vector2	p1		= pos + Vector2.left  * JIGEN_BG_MAX_PARAM / 2.0f;

		MoveManager mm = new MoveManager( p1 );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		// The opening delay is INOCHI_KAIFUKU_FRAME_LV1, the same constant that appear_order_10,
		// 17 and 19 use, so changing it shifts all of those entries.
		int wait = INOCHI_KAIFUKU_FRAME_LV1;
		MoveOperate mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		mm.add_move_operate( mo );

		// 右に
		mo = new MoveOperate( p1 );
		Vector2	p2		= pos;
		mo.set_hermite_move( p1, p2, new Vector2(  960.0f / 2.0f,  0 ), new Vector2( 960.0f / 2.0f,  0 ), 16, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );

		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				// ヨルたんSE出す
				SoundManager.PlaySE ( Sound.getSeName( 0, 223 ) );
			} )
		);

		// This second sound is keyed to frame 16, the segment's own length.
		mo.set_frame_act( 
			new FrameAction(16, () =>
			{
				// 足音SE
				SoundManager.PlaySE ( Sound.getSeName( 0, 79 ) );
			} )
		);

		// 下に潜る
		p1 = p2;
		mo = new MoveOperate( p1 );
		p2 = pos;
		// Start and end are both home, so this segment leaves the point and returns to it; any
		// motion in between comes only from the tangents, 1350 units down leaving and 1350 up
		// arriving.
		mo.set_hermite_move( p1, p2, new Vector2(  0,  - 540.0f * 5.0f / 2.0f ), new Vector2(  0,  540.0f * 5.0f / 2.0f ), 16, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				// Within this segment the flip goes 1, 0 at frame 7, 1 at frame 10 and 0 at
				// INVERT_HANTEN; a frame-16 callback then sets 2, and the trailing wait resets it
				// to 0.
				m_monsters[ 0 ].SetFlip( 1 );	// 水平反転
			} )
		);
		mo.set_frame_act( 
			new FrameAction(7, () =>
			{
				m_monsters[ 0 ].SetFlip( 0 );	// 反転終了
			} )
		);
		mo.set_frame_act( 
			new FrameAction(10, () =>
			{
				m_monsters[ 0 ].SetFlip( 1 );	// 水平反転
			} )
		);
		mo.set_frame_act( 
			new FrameAction( INVERT_HANTEN, () =>
			{
				m_monsters[ 0 ].SetFlip( 0 );	// 反転終了
			} )
		);
		// Three callbacks share frame 16, registered in this order: a sound, the shaker 0 setup
		// and flip 2.
		mo.set_frame_act( 
			new FrameAction(16, () =>
			{
				// ドラゴンズタワーSE出す
				SoundManager.PlaySE ( Sound.getSeName( 1, 199 ) );
			} )
		);
		// 揺れる
		mo.set_frame_act( 
			new FrameAction(16, () =>
			{
				_enemy_shaker[ 0 ].setup( 9, 0, 0, 3 ,8 );	// 揺らす
			} )
		);
		// アクション始め
		mo.set_frame_act( 
			new FrameAction(16, () =>
			{
				m_monsters[ 0 ].SetFlip( 2 );	// 両方反転
			} )
		);
		p1	= p2;

		// ちょっと待つよ
		mo = new MoveOperate( p1 );
		mo.set_wait( 10 );	// 演出分足りない分
		mo.set_frame_act( 
			new FrameAction(10, () =>
			{
				m_monsters[ 0 ].SetFlip( 0 );	// 反転終了
			} )
		);
		mm.add_move_operate( mo );
	}
	// 000 プライ降臨
	private void appear_order_9( int enemy_narabi_id )
	{
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];

		// No slide here: the manager starts at home, but the first step holds the enemy at (-200,
		// -200).
		MoveManager mm = new MoveManager( pos );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		int appear_wait;

		// プライ降臨演出中は画面外へ
		MoveOperate mo = new MoveOperate( new Vector2( -200, -200 ) );
		appear_wait = 32;
		mo.set_wait( appear_wait );
		mo.set_frame_act( 
			new FrameAction( 1, () => 
			{
				// Hides monster 0 and starts the _special_eff sequence from the monster's current
				// frame; _special_eff._use_flag is lowered only by the next step's callback.
				m_monsters[ 0 ].m_visible = false;
				// プライ降臨演出出す
				_special_eff.call_aunasu_appear( m_monsters[ 0 ].GetCurFrame() );
			} )
		);
		mm.add_move_operate( mo );

		// プライ降臨演出完了後、敵座標へ移動
		mo = new MoveOperate( pos );
		// The reveal below is keyed to frame 163 of this wait, so this constant and that frame
		// number have to be changed together.
		mo.set_wait( LAST_BOSS_APPEAR_WAIT );// プライ降臨完了待ちが面倒なので適当に待つ

		mo.set_frame_act( 
			new FrameAction( 163, () => 
			{
				m_monsters[ 0 ].m_visible = true;

				// プライ降臨演出終了フラグ下ろす
				_special_eff._use_flag = false;
			} )
		);

		mm.add_move_operate( mo );
	}

	// 10体目敵出現パターン
	// 010	あうなす（オーマ死亡演出版）
	private void appear_order_10( int enemy_narabi_id )
	{
		Vector2	order_base_pos	= m_position[ 10 + enemy_narabi_id ];
		// Starts MAX_HEAT_X_PARAM above home and drops down onto it.
		Vector2	start_pos		= order_base_pos + Vector2.up * MAX_HEAT_X_PARAM;
		Vector2	p1		= start_pos;

		MoveManager mm = new MoveManager( p1 );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		int appear_wait;

		appear_wait = INOCHI_KAIFUKU_FRAME_LV1;
		// During the opening wait the enemy is held at ten times JIGEN_BG_MAX_PARAM along x, away
		// from start_pos, while the frame-1 callback prepares the effect.
		MoveOperate mo = new MoveOperate( new Vector2( JIGEN_BG_MAX_PARAM * 10.0f,  0 ) );
		mo.set_wait( appear_wait );	// ビクトリアと同じぐらい
		mo.set_frame_act( 
			new FrameAction( 1, () => 
			{
				// Raises BattleWork.hyouko_special_appear and sets monster 0's depth to 0.98 with
				// a LessEqual depth test; the next step undoes both at atack_time, so they last
				// through the wait plus 10 frames of the drop.
				BattleWork.hyouko_special_appear = true;

				m_monsters[ 0 ].SetDepth( 0.98f );
				m_monsters[ 0 ].SetDepthTest( UnityEngine.Rendering.CompareFunction.LessEqual );

				// Slot 10 of bee gets a new effect whose offsets come from start_pos minus the
				// monster's size; e.g. a start_pos.x of 300 and a width of 120 give offX 180.
				bee[ 10 ] = new BattleEffectEvangelion();
				bee[ 10 ].idx = 10;
				bee[ 10 ].nullPosType = NullPosType.B;
				bee[ 10 ].offX = (int)start_pos.x - GetMonsterSize( 10, SizeSpecification.WIDTH );
				bee[ 10 ].offY = (int)start_pos.y - GetMonsterSize( 10, SizeSpecification.HALF_HEIGHT );
			} )
		);
		mm.add_move_operate( mo );

		int	atack_time              = 10;
		int	wait                    = 32;
		mo = new MoveOperate( start_pos );

		// A 32-frame drop from start_pos to home, with a longer leaving tangent (-1620) than
		// arriving one (+1350), both vertical.
		mo.set_hermite_move( start_pos, order_base_pos, new Vector2(  0, - 540.0f * 6.0f / 2.0f ), new Vector2(  0, + 540.0f * 5.0f / 2.0f ), wait , time_curve_ptn.NORMAL );
		mo.set_frame_act( 
			new FrameAction( 1, () => 
			{
				//出現エフェクト
				SoundManager.PlaySE ( Sound.getSeName( 0, 171 ) );
			} )
		);
		// Frame 10 of the drop restores depth 0 and an Always depth test and lowers
		// hyouko_special_appear; moving atack_time changes how long the special depth state lasts.
		mo.set_frame_act( 
			new FrameAction( atack_time, () => 
			{
				BattleWork.hyouko_special_appear = false;

				m_monsters[ 0 ].SetDepth( 0.0f );
				m_monsters[ 0 ].SetDepthTest( UnityEngine.Rendering.CompareFunction.Always );
			} )
		);
		mm.add_move_operate( mo );

		mo = new MoveOperate( order_base_pos );
		mo.set_wait( 16 );// 最後は待つ（下識想也と同じぐらい）

		mm.add_move_operate( mo );
	}

	// 100 パラスパ
	private void appear_order_11( int enemy_narabi_id )
	{
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];

		MoveManager mm = new MoveManager( pos );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		// Same park-then-reveal scheme as appear_order_9, but with a different _special_eff call
		// and a fixed 128-frame second wait.
		int appear_wait;

		// プライ降臨演出中は画面外へ
		MoveOperate mo = new MoveOperate( new Vector2( -200, -200 ) );
		appear_wait = 32;
		mo.set_wait( appear_wait );
		mo.set_frame_act( 
			new FrameAction( 1, () => 
			{
				m_monsters[ 0 ].m_visible = false;
				// プライ降臨演出出す
				_special_eff.call_muma_encount_appear();
			} )
		);
		mm.add_move_operate( mo );

		// プライ降臨演出完了後、敵座標へ移動
		mo = new MoveOperate( pos );
		// The reveal is keyed to frame 127, one frame short of this wait's length, so the two
		// numbers move together.
		mo.set_wait( 128 );// プライ降臨完了待ちが面倒なので適当に待つ

		mo.set_frame_act( 
			new FrameAction( 127, () => 
			{
				m_monsters[ 0 ].m_visible = true;

				// プライ降臨演出終了フラグ下ろす
				_special_eff._use_flag = false;
			} )
		);

		mm.add_move_operate( mo );

	}

	// 110 右へ
	private void appear_order_12( int enemy_narabi_id )
	{
		// Home for this pattern is a full JIGEN_BG_MAX_PARAM right of the slot position, and the
		// start is 1.5 times that constant left of it; e.g. a slot x of 100 and a constant of 200
		// give a start of 0 and an end of 300.
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ] + Vector2.right * JIGEN_BG_MAX_PARAM;
		Vector2	p1		= pos + Vector2.left  * JIGEN_BG_MAX_PARAM * 3.0f / 2.0f;

		MoveManager mm = new MoveManager( p1 );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		int wait = 14;
		MoveOperate mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		mm.add_move_operate( mo );

		mo = new MoveOperate( p1 );
		// A 32-frame rightward slide after a 14-frame wait; both tangents point along +x.
		mo.set_hermite_move( p1, pos, new Vector2(  JIGEN_BG_MAX_PARAM,  0 ), new Vector2(  JIGEN_BG_MAX_PARAM,  0 ), 32, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		p1	= pos;
	}
	// 110 突撃！天海ねーちゃん
	private void appear_order_13( int enemy_narabi_id )
	{
		// When the flag is false the entry is entirely appear_order_12's; the return stops this
		// method from registering a second controller over the one appear_order_12 just stored.
		if( BattleWork.nahato_zyi_ga_battle_flag == false )
		{
			appear_order_12( enemy_narabi_id );
			return;
		}

		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];
		// Enters from the right, one JIGEN_BG_MAX_PARAM past home.
		Vector2	p1		= pos + Vector2.right  * JIGEN_BG_MAX_PARAM;

		MoveManager mm = new MoveManager( p1 );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		int wait = 10;
		MoveOperate mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		mm.add_move_operate( mo );

		mo = new MoveOperate( p1 );
		// The first move overshoots home by a quarter of JIGEN_BG_MAX_PARAM to the left in 28
		// frames; after a 4-frame hold it settles back right to home in 28 more, with tangents one
		// fifth of that constant.
		Vector2	p2		= pos + Vector2.left * JIGEN_BG_MAX_PARAM / 4.0f;
		mo.set_hermite_move( p1, p2, new Vector2( -JIGEN_BG_MAX_PARAM,  0 ), new Vector2( -JIGEN_BG_MAX_PARAM,  0 ), 28, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		p1	= p2;

		// ちょっと待つよ
		mo = new MoveOperate( p1 );
		mo.set_wait( 4 );
		mm.add_move_operate( mo );

		mo = new MoveOperate( p1 );
		p2		= pos;
		mo.set_hermite_move( p1, p2, new Vector2( JIGEN_BG_MAX_PARAM / 5,  0 ), new Vector2( JIGEN_BG_MAX_PARAM / 5,  0 ), 28, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		p1	= p2;
	}

	// 110 ダダリズム
	private void appear_order_14( int enemy_narabi_id )
	{
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];
		// Starts 1.5 times JIGEN_BG_MAX_PARAM left of home, then advances right in eight equal
		// steps.
		Vector2	p1		= pos + Vector2.left  * JIGEN_BG_MAX_PARAM * 3.0f / 2.0f;

		MoveManager mm = new MoveManager( p1 );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		int wait = 10;
		MoveOperate mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		mm.add_move_operate( mo );

		mo = new MoveOperate( p1 );
		// Each step moves right by JIGEN_BG_MAX_PARAM * 3 / SCAPEGOAT_WIDTH over
		// MON_DETARAME_HIT_FRAME frames; the vertical tangents of 67.5 units add curvature to each
		// step.
		Vector2	p2		= p1 + Vector2.right * JIGEN_BG_MAX_PARAM * 3.0f / SCAPEGOAT_WIDTH;
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f / 8.0f ), new Vector2(  0, 540.0f / 8.0f ), MON_DETARAME_HIT_FRAME, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction( MON_DETARAME_HIT_FRAME, () =>
			{
				// Each step's sound is keyed to the step's last frame. The pan value starts at
				// -0.4375 (-0.5 / 8 * 7) and rises by 0.0625 per step, reaching 0 on the eighth.
				SoundManager.PlaySEwithPan( Sound.getSeName( 0, 94 ), - 0.5f / 8.0f * 7.0f );
			} )
		);
		p1	= p2;

		// 二週目
		mo = new MoveOperate( p1 );
		p2		= p1 + Vector2.right * JIGEN_BG_MAX_PARAM * 3.0f / SCAPEGOAT_WIDTH;
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f / 8.0f ), new Vector2(  0, 540.0f / 8.0f ), MON_DETARAME_HIT_FRAME, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction( MON_DETARAME_HIT_FRAME, () =>
			{
				SoundManager.PlaySEwithPan( Sound.getSeName( 0, 94 ), - 0.5f / 8.0f * 6.0f );
			} )
		);
		p1	= p2;

		// 三週目
		mo = new MoveOperate( p1 );
		p2		= p1 + Vector2.right * JIGEN_BG_MAX_PARAM * 3.0f / SCAPEGOAT_WIDTH;
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f / 8.0f ), new Vector2(  0, 540.0f / 8.0f ), MON_DETARAME_HIT_FRAME, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction( MON_DETARAME_HIT_FRAME, () =>
			{
				SoundManager.PlaySEwithPan( Sound.getSeName( 0, 94 ), - 0.5f / 8.0f * 5.0f );
			} )
		);
		p1	= p2;

		// 四週目
		mo = new MoveOperate( p1 );
		p2		= p1 + Vector2.right * JIGEN_BG_MAX_PARAM * 3.0f / SCAPEGOAT_WIDTH;
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f / 8.0f ), new Vector2(  0, 540.0f / 8.0f ), MON_DETARAME_HIT_FRAME, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction( MON_DETARAME_HIT_FRAME, () =>
			{
				SoundManager.PlaySEwithPan( Sound.getSeName( 0, 94 ), - 0.5f / 8.0f * 4.0f );
			} )
		);
		p1	= p2;

		// 五週目
		mo = new MoveOperate( p1 );
		p2		= p1 + Vector2.right * JIGEN_BG_MAX_PARAM * 3.0f / SCAPEGOAT_WIDTH;
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f / 8.0f ), new Vector2(  0, 540.0f / 8.0f ), MON_DETARAME_HIT_FRAME, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction( MON_DETARAME_HIT_FRAME, () =>
			{
				SoundManager.PlaySEwithPan( Sound.getSeName( 0, 94 ), - 0.5f / 8.0f * 3.0f );
			} )
		);
		p1	= p2;

		// 六週目
		mo = new MoveOperate( p1 );
		p2		= p1 + Vector2.right * JIGEN_BG_MAX_PARAM * 3.0f / SCAPEGOAT_WIDTH;
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f / 8.0f ), new Vector2(  0, 540.0f / 8.0f ), MON_DETARAME_HIT_FRAME, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction( MON_DETARAME_HIT_FRAME, () =>
			{
				SoundManager.PlaySEwithPan( Sound.getSeName( 0, 94 ), - 0.5f / 8.0f * 2.0f );
			} )
		);
		p1	= p2;

		// 七週目
		mo = new MoveOperate( p1 );
		p2		= p1 + Vector2.right * JIGEN_BG_MAX_PARAM * 3.0f / SCAPEGOAT_WIDTH;
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f / 8.0f ), new Vector2(  0, 540.0f / 8.0f ), MON_DETARAME_HIT_FRAME, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction( MON_DETARAME_HIT_FRAME, () =>
			{
				SoundManager.PlaySEwithPan( Sound.getSeName( 0, 94 ), - 0.5f / 8.0f * 1.0f );
			} )
		);
		p1	= p2;

		// 八週目
		mo = new MoveOperate( p1 );
		p2		= p1 + Vector2.right * JIGEN_BG_MAX_PARAM * 3.0f / SCAPEGOAT_WIDTH;
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f / 8.0f ), new Vector2(  0, 540.0f / 8.0f ), MON_DETARAME_HIT_FRAME, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		mo.set_frame_act( 
			new FrameAction( MON_DETARAME_HIT_FRAME, () =>
			{
				SoundManager.PlaySEwithPan( Sound.getSeName( 0, 94 ), - 0.5f / 8.0f * 0.0f );
			} )
		);
		p1	= p2;
	}
	private void appear_order_15( int enemy_narabi_id )
	{
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];
		// Starts 180 units below home and half of JIGEN_BG_MAX_PARAM to the right, then travels to
		// home.
		Vector2	p1		=     pos + Vector2.down * 540.0f / 3.0f
					                  + Vector2.right * JIGEN_BG_MAX_PARAM / 2.0f;

		MoveManager mm = new MoveManager( p1 );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		int wait = 32;
		MoveOperate mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		mm.add_move_operate( mo );

		mo = new MoveOperate( p1 );
		// A 96-frame move using SLOW_FAST_SLOW instead of NORMAL, with leftward tangents matching
		// the direction of travel.
		mo.set_hermite_move( p1, pos, new Vector2( -JIGEN_BG_MAX_PARAM / 2.0f,  0 ), new Vector2( -JIGEN_BG_MAX_PARAM / 2.0f,  0 ), 96, time_curve_ptn.SLOW_FAST_SLOW );
		mm.add_move_operate( mo );

		// 出現時に揺れる
		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				// The shake runs 96 frames, the move's length; it uses _enemy_shaker[1] whatever
				// slot is passed in.
				_enemy_shaker[ 1 ].setup( 96, 0,  3, 0, 3 );	// 揺らす
			} )
		);
		p1	= pos;
	}

	/// <summary>
	/// Player-side counterpart of appear_order_15, with the same offsets, timing and curve. It
	/// reads m_position[0], stores the manager in _player_pos_ctrl[0], sets isVisibleChara first,
	/// and passes 1 to _player_shaker[0] where appear_order_15 passes 3.
	/// </summary>
	private void appear_order_p_2()
	{
		isVisibleChara= true;

		Vector2	pos		= m_position[ 0 ];
		Vector2	p1		=     pos + Vector2.down * 540.0f / 3.0f
					                  + Vector2.right * JIGEN_BG_MAX_PARAM / 2.0f;

		MoveManager mm = new MoveManager( p1 );

		_player_pos_ctrl[ 0 ]	= mm;

		int wait = 32;
		MoveOperate mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		mm.add_move_operate( mo );

		mo = new MoveOperate( p1 );
		mo.set_hermite_move( p1, pos, new Vector2( -JIGEN_BG_MAX_PARAM / 2.0f,  0 ), new Vector2( -JIGEN_BG_MAX_PARAM / 2.0f,  0 ), 96, time_curve_ptn.SLOW_FAST_SLOW );
		mm.add_move_operate( mo );

		// 出現時に揺れる
		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				_player_shaker[ 0 ].setup( 96, 0,  1, 0, 1 );	// 揺らす
			} )
		);
		p1	= pos;
	}

	// 111 アビス
	private void appear_order_16( int enemy_narabi_id )
	{
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];
		// Mirror of appear_order_15: it starts above and to the left of home, moves right with
		// rightward tangents and shakes _enemy_shaker[0].
		Vector2	p1		=     pos + Vector2.up * 540.0f / 3.0f
									+ Vector2.left * JIGEN_BG_MAX_PARAM / 2.0f;
				
		MoveManager mm = new MoveManager( p1 );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		int wait = 32;
		MoveOperate mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		mm.add_move_operate( mo );

		mo = new MoveOperate( p1 );
		mo.set_hermite_move( p1, pos, new Vector2( JIGEN_BG_MAX_PARAM / 2.0f,  0 ), new Vector2( JIGEN_BG_MAX_PARAM / 2.0f,  0 ), 96, time_curve_ptn.SLOW_FAST_SLOW );
		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				_enemy_shaker[ 0 ].setup( 96, 0,  3, 0 , 3 );	// 揺らす
			} )
		);
		mm.add_move_operate( mo );
		p1	= pos;
	}

	// アンドロメダ
	private void appear_order_17( int enemy_narabi_id )
	{
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];
		// The start point is absolute, not offset from home: half of JIGEN_BG_MAX_PARAM left of
		// the origin and 324 units up.
		Vector2	p1		= Vector2.left  * JIGEN_BG_MAX_PARAM / 2.0f 
					    + Vector2.up * 540.0f * 3.0f / 5.0f;
				
		MoveManager mm = new MoveManager( p1 );

		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		int wait = INOCHI_KAIFUKU_FRAME_LV1;
		MoveOperate mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		mm.add_move_operate( mo );

		// 右に
		mo = new MoveOperate( p1 );
		// Slides right to x = JIGEN_BG_MAX_PARAM * 5 / 14 at the same height in 16 frames, waits
		// 16, then drops to home in 16 more, for 48 frames after the opening delay.
		Vector2	p2		= new Vector2(  JIGEN_BG_MAX_PARAM * 5.0f / 14.0f,  540.0f * 3.0f / 5.0f );
		mo.set_hermite_move( p1, p2, new Vector2(  JIGEN_BG_MAX_PARAM / 2.0f,  0 ), new Vector2(  JIGEN_BG_MAX_PARAM / 2.0f,  0 ), 16, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		p1	= p2;

		// ちょっと待つよ
		mo = new MoveOperate( p1 );
		mo.set_wait( 16 );
		mm.add_move_operate( mo );

		// 下に潜る
		mo = new MoveOperate( p1 );
		p2		= pos;
		mo.set_hermite_move( p1, p2, new Vector2(  0,  - 540.0f * 3.0f / 4.0f ), new Vector2(  0,  540.0f * 3.0f / 4.0f ), 16, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		p1	= p2;
	}

	// 巨人の復讐
	// Appear_Order_18から【１対２】前へ
	private void appear_order_18( int enemy_narabi_id )
	{
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];
		// The start sits half of JIGEN_BG_MAX_PARAM left of home and 540 units above it.
		Vector2	p1		= pos + Vector2.left  * JIGEN_BG_MAX_PARAM / 2.0f 
					            + Vector2.up   * 540.0f;
				
		MoveManager mm = new MoveManager( p1 );
		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		int wait;
		MoveOperate mo;

		// ユーリ画面外
		wait = 32;
		// For the first 32 frames the enemy is parked off-screen while the _special_eff sequence
		// starts from monster 0's current frame.
		mo = new MoveOperate( new Vector2( -200, -200 ) );
		mo.set_wait( wait );
		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				_special_eff.call_foruneusu_appear( m_monsters[ 0 ].GetCurFrame() );
			} )
		);
		mm.add_move_operate( mo );

		// 到達
		mo = new MoveOperate( p1 );
		// プレイヤー方向へ
		Vector2 dir = ( pos - p1 );

		// Both tangents share the start-to-home direction, scaled to half of JIGEN_BG_MAX_PARAM,
		// so the 150-frame move heads straight along the line toward home.
		mo.set_hermite_move( p1, pos, dir.normalized * JIGEN_BG_MAX_PARAM / 2.0f, dir.normalized * JIGEN_BG_MAX_PARAM / 2.0f, 150, time_curve_ptn.NORMAL );//2.5秒

		mo.set_frame_act( 
			new FrameAction(1, () =>
			{
				// Monster 0 stays hidden through the whole move while shaker 0 runs for 136
				// frames; only the next wait shows it again.
				m_monsters[ 0 ].m_visible = false;
				_enemy_shaker[ 0 ].setup( 136, 1,  5, 1, 5 );	// 揺らす
			} )
		);
		mm.add_move_operate( mo );
		p1	= pos;

		// 表示
		wait = 42;

		mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		// Frame 41 of the 42-frame wait shows monster 0 and lowers _special_eff._use_flag, closing
		// the sequence that the first step started.
		mo.set_frame_act( 
			new FrameAction(41 , () =>
			{
				m_monsters[ 0 ].m_visible = true;

				_special_eff._use_flag = false;
			} )
		);
		mm.add_move_operate( mo );
	}

	// 千年聖伝
	private void appear_order_19( int enemy_narabi_id )
	{
		Vector2	pos		= m_position[ 10 + enemy_narabi_id ];
		// A short dash from half of JIGEN_BG_MAX_PARAM left of home, followed by three in-place
		// segments.
		Vector2	p1		= pos + Vector2.left * JIGEN_BG_MAX_PARAM / 2.0f;
				
		MoveManager mm = new MoveManager( p1 );
		// 既に登録されいるなら終了しもらう
		if( _enemy_pos_ctrl[ enemy_narabi_id ] != null ){
			_enemy_pos_ctrl[ enemy_narabi_id ].finalize();
			_enemy_pos_ctrl[ enemy_narabi_id ] = null;
		}
		// 登録
		_enemy_pos_ctrl[ enemy_narabi_id ] = mm;

		int wait = INOCHI_KAIFUKU_FRAME_LV1;
		MoveOperate mo = new MoveOperate( p1 );
		mo.set_wait( wait );
		mm.add_move_operate( mo );

		// 右に
		mo = new MoveOperate( p1 );
		Vector2	p2		= pos;
		mo.set_hermite_move( p1, p2, new Vector2(  JIGEN_BG_MAX_PARAM / 2.0f,  0 ), new Vector2(  JIGEN_BG_MAX_PARAM / 2.0f,  0 ), 8, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		p1	= p2;

		// 下
		mo = new MoveOperate( p1 );
		p2		= pos;
		// Start and end are both home; vertical tangents of 180, then 360, then 270 units make the
		// three 8-frame segments swing by different amounts.
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f * 2.0f / 6.0f ), new Vector2(  0, 540.0f * 2.0f / 6.0f ), 8, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		p1	= p2;

		// 上
		mo = new MoveOperate( p1 );
		p2		= pos;
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f * 4.0f / 6.0f ), new Vector2(  0, 540.0f * 4.0f / 6.0f ), 8, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		p1	= p2;

		// 下
		mo = new MoveOperate( p1 );
		p2		= pos;
		mo.set_hermite_move( p1, p2, new Vector2(  0, - 540.0f * 3.0f / 6.0f ), new Vector2(  0, 540.0f * 3.0f / 6.0f ), 8, time_curve_ptn.NORMAL );
		mm.add_move_operate( mo );
		p1	= p2;
	}
}
