/*
 * Steps 2D battle effects frame by frame and picks per-target effect variants. MoveOperate moves a
 * position from a start point to an end point over a set number of frames, along a straight line
 * or a Hermite curve, with the progress shaped by a time curve; it also fires registered frame
 * actions. Flash fades a screen fill between two colours, Shake produces random offsets that flip
 * sign, and BattleEffectLastBossDead grows two translucent quads vertically. The stateful helpers
 * must first be armed with a set_/setup/SetStart call, and the caller then steps them once per
 * frame through update, run or Draw. The remaining support classes are stateless lookups: they
 * choose an animation number, a size pattern, offsets or a mirror flag from the action's targets
 * and the monster size tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


//------------------------------------------------------
//! @brief バトル用移動オペレーター
//------------------------------------------------------
public class MoveOperate{
	/// <summary>
	/// Current position. While a move is active, the selected update step overwrites it on every
	/// update, and it snaps to _end_pos when the move finishes.
	/// </summary>
	public Vector2 _pos;
	/// <summary>
	/// Set by every set_hermite_move, set_straight_move and set_wait call. It is cleared by init
	/// and when update finishes a move, so callers can poll it to see whether a move is still in
	/// progress.
	/// </summary>
	public bool _use_flag;
	/// <summary>
	/// Per-frame step chosen by the last set_ call. When idle it points to update_none, so a stray
	/// update cannot move anything.
	/// </summary>
	System.Action _act;
	/// <summary>
	/// Gates update. stop and play_back toggle only this flag, so a paused move keeps its frame
	/// counter and resumes where it left off.
	/// </summary>
	bool _move_flag;
	/// <summary>
	/// Progress after the time curve is applied. update treats a value of 1 or more as completion.
	/// </summary>
	float _cur_time;
	/// <summary>
	/// Fraction of the move covered per frame (1/frame). The frame argument must be positive,
	/// because 1.0f/0 gives infinity.
	/// </summary>
	float _per_time;
	/// <summary>
	/// Frame counter that set_frame, add_frame and set_time can also change. It is compared against
	/// each FrameAction._frame after it is incremented.
	/// </summary>
	int _cur_frame;
	time_curve_ptn _time_ptn;


	/// <summary>
	/// Start point of the interpolation. All three set_ methods except set_wait assign it.
	/// </summary>
	public Vector2 _start_pos;
	/// <summary>
	/// Target position that update copies into _pos on completion.
	/// </summary>
	public Vector2 _end_pos;

	/// <summary>
	/// Start and end tangents; only the Hermite step reads them.
	/// </summary>
	Vector2 _in_vec;
	Vector2 _out_vec;

	/// <summary>
	/// Frame actions that persist across moves, because neither init nor any set_ method clears
	/// this list. An action registered for one move fires again in later moves when they reach the
	/// same frame.
	/// </summary>
	List < FrameAction > _frame_act = new List<FrameAction>();
	//------------------------------------------------------
	//! @brief Constructor
	//------------------------------------------------------
	public MoveOperate( Vector2 v ){
		// Leaves the object idle at the given point until a set_ method starts a move.
		_pos = v;
		init();
	}

	//------------------------------------------------------
	//! @brief Constructor
	//------------------------------------------------------
	public MoveOperate( Vector3 v ){
		// Only x and y are copied; z is dropped.
		_pos.x = v.x;
		_pos.y = v.y;
		init();
	}

	//------------------------------------------------------
	//! @brief 初期化
	//------------------------------------------------------
	public void init(){
		// Returns to the idle state without touching _start_pos, _end_pos or the frame action
		// list.
		_act = update_none;
		_move_flag = false;
		_use_flag = false;
		_cur_time = 0;
		_per_time = 1;
		_cur_frame = 0;
		_time_ptn = time_curve_ptn.NORMAL;
	}


	//------------------------------------------------------
	//! @brief 実行
	//------------------------------------------------------
	public void update(){
		// Returning here before next_frame keeps the frame counter frozen while stopped.
		if( _move_flag == false){
			return;
		}

		// The step samples the frame before it is incremented, so the first update shows the start
		// point. With frame=4 (per 0.25), successive updates sample p = 0, 0.25, 0.5, 0.75 and 1,
		// and the move ends on the fifth update if the curve reaches 1 there.
		_act();
		next_frame();

		// Actions are checked after the increment, so an action with _frame 1 fires on the first
		// update. Duplicate entries each fire.
		foreach( FrameAction fa in _frame_act ){
			if( fa._frame == _cur_frame ){
				fa._act();
			}
		}


		// Completion snaps _pos to _end_pos, so the last point is exact even if the curve stops
		// short. It also resets the step so further updates do nothing.
		if( _cur_time >= 1 ){
			_move_flag = false;
			_use_flag = false;
			_pos = _end_pos;
			_act = update_none;
		}

	}


	//------------------------------------------------------
	//! @brief 移動フレームアクション設定
	//------------------------------------------------------
	public void set_frame_act( FrameAction fa ){
		// Appended without checking for duplicates. No member of this class removes entries.
		_frame_act.Add( fa );
	}

	//------------------------------------------------------
	//! @brief エルミート曲線による移動を設定
	//! @param[in]	start	: 開始座標
	//! @param[in]	end		: 終了座標
	//! @param[in]	in_vec	: 開始時の向き
	//! @param[in]	out_vec	: 終了時の向き
	//! @param[in]	frame	: 何フレームで移動を完了するか
	//------------------------------------------------------
	public void set_hermite_move( Vector2 start,Vector2 end,Vector2 in_vec,Vector2 out_vec,int frame,
		time_curve_ptn ptn = time_curve_ptn.NORMAL ){
		// _pos is set right away, so x and y report the start point before the first update.
		_pos = start;
		_start_pos = start;
		_end_pos = end;
		_in_vec = in_vec;
		_out_vec = out_vec;
		_cur_frame = 0;
		_cur_time = 0;
		// For example, frame=30 gives about 0.0333 progress per frame.
		_per_time = 1.0f/frame;
		_time_ptn = ptn;
		_move_flag = true;
		_use_flag = true;
		_act = update_move_by_hermite_curve;
	}


	//------------------------------------------------------
	//! @brief ベクトル計算による移動を設定
	//! @param[in]	start	: 開始座標
	//! @param[in]	end		: 終了座標
	//! @param[in]	frame	: 何フレームで移動を完了するか
	//------------------------------------------------------
	public void set_straight_move( Vector2 start,Vector2 end,int frame,
		time_curve_ptn ptn = time_curve_ptn.NORMAL ){
		// Same setup as the Hermite move, except the tangents are left unchanged because the
		// linear step does not read them.
		_pos = start;
		_start_pos = start;
		_end_pos = end;
		_cur_frame = 0;
		_cur_time = 0;
		_per_time = 1.0f/frame;
		_time_ptn = ptn;
		_move_flag = true;
		_use_flag = true;
		_act = update_move_by_linear;
	}


	//------------------------------------------------------
	//! @brief 待機を設定
	//! @param[in]	frame	: 待ち時間
	//------------------------------------------------------
	public void set_wait( int frame ){
		// Keeping the end equal to the current position means the completion snap does not move
		// anything. Only _cur_time advances, so a wait simply consumes frames and fires frame
		// actions.
		_end_pos = _pos;
		_cur_frame = 0;
		_cur_time = 0;
		_per_time = 1.0f/frame;
		_time_ptn = time_curve_ptn.NORMAL;
		_move_flag = true;
		_use_flag = true;
		_act = update_wait;
	}

	//------------------------------------------------------
	//! @brief 現在のフレームを設定
	//! @param[in]	frame	: 現在のフレーム
	//------------------------------------------------------
	public void set_frame( int frame ){
		// Only the counter changes; the next update recomputes _cur_time from it.
		_cur_frame = frame;
	}

	//------------------------------------------------------
	//! @brief 次のフレームに進める
	//------------------------------------------------------
	public void next_frame(){
		add_frame(1);
	}

	//------------------------------------------------------
	//! @brief フレームを加算する
	//------------------------------------------------------
	public void add_frame( int frame ){
		_cur_frame += frame;
	}


	//------------------------------------------------------
	//! @brief 現在の時間を設定
	//! @param[in]	time	: 現在の時間(0<=1)
	//------------------------------------------------------
	public void set_time( float time ){
		_cur_time = time;
		// Converts normalised time into a truncated frame index. For example, per 0.1 and time
		// 0.35 give frame 3, and the next update overwrites _cur_time from that frame.
		_cur_frame = (int)(_cur_time/_per_time);
	}

	//------------------------------------------------------
	//! @brief 時間を加算する
	//------------------------------------------------------
	public void add_time( float time ){
		// Same truncation as set_time, applied after accumulating the time.
		_cur_time += time;
		_cur_frame = (int)(_cur_time/_per_time);
	}

	//------------------------------------------------------
	//! @brief 移動を停止
	//------------------------------------------------------
	public void stop(){
		// Keeps _act and the progress, unlike completion, which also resets _act and _use_flag.
		_move_flag = false;
	}

	//------------------------------------------------------
	//! @brief 移動を再開
	//------------------------------------------------------
	public void play_back(){
		_move_flag = true;
	}

	//------------------------------------------------------
	//! @brief 何もしない
	//------------------------------------------------------
	public void update_none(){
	}

	//------------------------------------------------------
	//! @brief エルミート曲線による移動処理
	//------------------------------------------------------
	private void update_move_by_hermite_curve(){
		// The curved progress, not the raw frame ratio, is passed as the curve parameter, so the
		// pattern changes the speed along the path but not its shape.
		_cur_time = get_time_curve();
		_pos = PrivaRia.Math.hermite_curve_v2(_start_pos,_end_pos,_in_vec,_out_vec,_cur_time);
	}

	//------------------------------------------------------
	//! @brief 線形補間による移動処理
	//------------------------------------------------------
	private void update_move_by_linear(){
		_cur_time = get_time_curve();
		// Unity's Vector2.Lerp clamps t to 0..1, so overshoot in the curve value cannot push past
		// the end point.
		_pos = Vector2.Lerp( _start_pos,_end_pos,_cur_time);
	}

	//------------------------------------------------------
	//! @brief 待機処理
	//------------------------------------------------------
	private void update_wait(){
		_cur_time = get_time_curve();
	}


	//------------------------------------------------------
	//! @brief 時間カーブを取得
	//------------------------------------------------------
	private float get_time_curve(){
		float rtn;
		// Raw linear progress. It can exceed 1 if add_frame or set_frame jumped past the end.
		float p = _cur_frame*_per_time;
		switch( _time_ptn ){
			case time_curve_ptn.NORMAL:
				rtn = PrivaRia.Math.Interpolation.linear( 0f,1f,p );
				break;
			case time_curve_ptn.SLOW_FAST:
				rtn = PrivaRia.Math.Interpolation.slow_to_fast( 0f,1f,p );
				break;
			case time_curve_ptn.FAST_SLOW:
				rtn = PrivaRia.Math.Interpolation.fast_to_slow( 0f,1f,p );
				break;
			case time_curve_ptn.SLOW_FAST_SLOW:
				rtn = PrivaRia.Math.Interpolation.slow_fast_slow( 0f,1f,p );
				break;
			// An unlisted pattern gives 0 every frame, so _cur_time never reaches 1 and the move
			// never completes on its own.
			default:
				rtn = 0;
				break;
		}

		return rtn;
	}

	//------------------------------------------------------
	//! @brief 現在のX座標を取得
	//------------------------------------------------------
	public float x{
		// Writes go straight to _pos; during an active move the next update overwrites them.
		get { return _pos.x; }
		set { _pos.x = value; }
	}

	//------------------------------------------------------
	//! @brief 現在のY座標を取得
	//------------------------------------------------------
	public float y{
		get { return _pos.y; }
		set { _pos.y = value; }
	}


}



//------------------------------------------------------
//! @brief バトル用画面フラッシュ
//------------------------------------------------------
public class Flash {
	/// <summary>
	/// Set by setup and cleared once _end_frame frames have been drawn.
	/// </summary>
	bool _active_flag;
	int _cur_frame;
	Color32 _cur_col = new Color32();
	Color32 _s_col = new Color32();
	Color32 _e_col = new Color32();
	/// <summary>
	/// Default of 1 keeps _per finite before any setup call.
	/// </summary>
	int _end_frame = 1;
	float _per = 1;


	//------------------------------------------------------
	//! @brief Constructor
	//------------------------------------------------------
	public Flash(){
	}

	//------------------------------------------------------
	//! @brief 実行
	//------------------------------------------------------
	public void run(){
		if( _active_flag == false ){
			return;
		}
	
		// t = _per*_cur_frame runs over 0, 1/n, … (n-1)/n. With n=10, the last drawn colour is at
		// t=0.9, so the exact end colour is never drawn.
		_cur_col = Color32.Lerp( _s_col, _e_col, _per*_cur_frame );

		// When no background map exists nothing is adjusted; otherwise each field object that
		// IsExclusionFld does not exclude gets priority 2605 on every frame the flash runs.
		if( GameCore.m_battle.bgMap == null ){
		}else{
			if( 0 < GameCore.m_battle.bgMap.m_fld_list.Count ){
				foreach( FldObject f in GameCore.m_battle.bgMap.m_fld_list ){
					if(GameCore.m_battle._effect.IsExclusionFld(f)) continue;

					//フィールドをうつろわないように
					f.SetPriority(2605);
				}
			}
		}

		// The fill is redrawn every active frame with the interpolated colour.
		GS.FillRect(0, 0, 2620, 960, 540, _cur_col );

		// The counter advances after drawing, so frame count n yields exactly n drawn fills.
		_cur_frame++;
		if( _cur_frame >= _end_frame ){
			_active_flag = false;
		}
	}



		/// <summary>
		/// set_round_frame runs first so the counter resets before activation. Calling setup again
		/// during a flash restarts it from the new start colour.
		/// </summary>
		public void setup( int frame, Color32 start, Color32 end ){
		set_round_frame(frame);
		set_colors(start,end);
		_active_flag = true;
	}
	
	//------------------------------------------------------
	//! @brief カラーを設定
	//! @param[in]	start	: 開始カラー
	//! @param[in]	end		: 終了カラー
	//------------------------------------------------------
	
public		void set_colors( Color32 start, Color32 end ){
		// Only stores the colours; it has no effect until run is called while active.
		_s_col = start;
		_e_col = end;
	}
	
	//------------------------------------------------------
	//! @brief フレーム数を設定
	//! @param[in]	frame	: 往復するフレーム数
	//------------------------------------------------------
	
public
		void set_round_frame( int frame ){
		// The frame value must be positive; it sets both the step size and the frame count after
		// which run deactivates.
		_per = 1.0f/frame;
		_cur_frame = 0;
		_end_frame = frame;
	}
}



//------------------------------------------------------
//! @brief バトル用画面揺れ
//------------------------------------------------------
public class Shake {
	/// <summary>
	/// Set by setup and cleared when the frame count runs out.
	/// </summary>
	bool _active_flag;
	
	public int _min_x;
	public int _max_x;
	public int _min_y;
	public int _max_y;
	/// <summary>
	/// Per-axis sign of ±1, chosen randomly by setup and flipped on every run.
	/// </summary>
	Vector2 _shake_dir = Vector2.zero;
	/// <summary>
	/// Per-axis random size, rerolled from the min/max range on every run.
	/// </summary>
	Vector2 _cur_magnitude = Vector2.zero;
	public int _cur_frame;
	/// <summary>
	/// Number of run calls before the shake stops. A value of -1 keeps it going indefinitely.
	/// </summary>
	public int _end_frame = 1;


	//------------------------------------------------------
	//! @brief Constructor
	//------------------------------------------------------
	public Shake(){
	}

	//------------------------------------------------------
	//! @brief 実行
	//------------------------------------------------------
	public void run(){
		if( _active_flag == false ){
			return;
		}

		// Flipping the sign every run makes the offset alternate sides frame by frame, while the
		// size is rerolled independently.
		_shake_dir.x *= -1;
		_shake_dir.y *= -1;

		_cur_magnitude.x = Sys.Rand( _min_x, _max_x+1 );
		_cur_magnitude.y = Sys.Rand( _min_y, _max_y+1 );

		// With -1 the counter never advances, so the shake continues until setup is called again
		// or _end_frame is changed.
		if( _end_frame == -1 ){
			return;
		}

		_cur_frame++;
		if( _cur_frame >= _end_frame ){
			// Zeroing both vectors makes get_value return zero once the shake ends.
			_cur_magnitude = _shake_dir = Vector2.zero;
			_active_flag = false;
		}
	}


	//------------------------------------------------------
	//! @brief 画面を揺らせるように設定する
	//! @param[in]	frame	: 揺らす時間
	//! @param[in]	min_x	: 最小X軸
	//! @param[in]	max_x	: 最大X軸
	//! @param[in]	min_y	: 最小Y軸
	//! @param[in]	max_y	: 最大Y軸
	//------------------------------------------------------
	public void setup( int frame, int min_x, int max_x, int min_y, int max_y  ){
		_cur_frame = 0;
		_end_frame = frame;
		// Each axis starts at +1 or -1 at random, so successive shakes do not always open in the
		// same direction.
		_shake_dir = new Vector2( 1, 1 );
		_shake_dir.x *= Sys.Rand(0,2) == 1 ? 1 : -1;
		_shake_dir.y *= Sys.Rand(0,2) == 1 ? 1 : -1;
		_max_x = max_x;
		_min_x = min_x;
		_max_y = max_y;
		_min_y = min_y;
		_active_flag = true;
	}


	//------------------------------------------------------
	//! @brief 現在の値を取得
	//------------------------------------------------------
	public Vector2 get_value(){
		// Returns the product of size and sign per axis. For example, size (3,2) with direction
		// (-1,1) gives (-3,2).
		return new Vector2( _cur_magnitude.x * _shake_dir.x, _cur_magnitude.y * _shake_dir.y);
	}

}

//--------------------
//ラスボス死亡演出
//--------------------
public class BattleEffectLastBossDead{
	
	private const int MAX_EFFECT_NUM = 2;
	/// <summary>
	/// Two quads indexed by no (0 or 1) in every public method. Their parallel state lives in the
	/// arrays below.
	/// </summary>
	private LastBossEffect[] lastBossEffect = new LastBossEffect[MAX_EFFECT_NUM];

	private int[] currentFrame = new int[MAX_EFFECT_NUM];
	private int[] endFrame = new int[MAX_EFFECT_NUM];
	private int[] mode = new int[MAX_EFFECT_NUM];

	private float[] time = new float[MAX_EFFECT_NUM];

	public BattleEffectLastBossDead(){
		// The quads get render queues 2650 and 2651 with alphas 0.5 and 1, so effect 1 renders
		// after effect 0.
		int pri = 2640 + 10;
		lastBossEffect[0] = new LastBossEffect(pri,0.5f);
		pri++;
		lastBossEffect[1] = new LastBossEffect(pri,1f);

	}
	
	//終了処理
	public void Term(){
		// Destroys the mesh and material of each quad and nulls the entry. Calling Draw afterwards
		// on a started effect would dereference null.
		for(int i = 0;i < lastBossEffect.Length;i ++){
			if(lastBossEffect[i] == null) continue;
			lastBossEffect[i].Term();
			lastBossEffect[i] = null;
		}
	}	
	
	//リセット
	public void Reset(){
		for(int i=0; i < mode.Length; i++){
			// x & ~x is always 0, so this clears the mode without resetting the frame counters.
			mode[i] &= ~mode[i];//0クリア
		}
	}

	public bool IsEnd(int no){
		// True when the counter has hit its clamp. Before any SetStart both values are 0, so this
		// reports true.
		return currentFrame[no] == endFrame[no];
	}

	//-------------------------------
	//エフェクトのセットアップ
	//-------------------------------
	public void SetStart(int no,int frame = 20){
		// Sets bit 0x01. Draw only renders when the mode equals exactly 0x01.
		mode[no] |= 0x01;
		currentFrame[no] = 0;
		endFrame[no] = frame;
	}

	//-------------------------------
	//ラスボスエフェクトの描画
	public void Draw(int no){

		// Advances by 2 per call and clamps at the end, even when not drawing. For example,
		// frame=20 reaches the end after 10 calls, and frame=21 after 11 calls, stopping at 21.
		currentFrame[no] = System.Math.Min(currentFrame[no] + 2,endFrame[no]);


		if(mode[no] == 0x01){
			// The vertical scale grows from 2/endFrame to 1. After the end is reached, the quad
			// keeps drawing at full height on every call until Reset.
			time[no] = (float)currentFrame[no] / (float)endFrame[no];
			lastBossEffect[no].SetScaleY(time[no]);
			lastBossEffect[no].Draw();

		}
	}
	//------------------------------
	#pragma warning disable
	public class LastBossEffect
	{
		private Mesh	m_bg_mesh;
		private Material m_bg_mtl;
		private Matrix4x4 m_bg_mtx;
		/// <summary>
		/// Four indices for a single quad.
		/// </summary>
		private int[] m_triangle_index = {0,1,2,3};
		
		public LastBossEffect(int pri,float alpha)
		{
			Init(pri,alpha);
		}

		public void Init(int pri,float alpha)
		{
			// 描画用メッシュデータの作成
			m_bg_mesh = new Mesh();
			
			// 頂点ポジション
			Vector3[] vertices = new Vector3[4];
			// A 968×544 rectangle centred on the origin, so scaling Y grows it outward from its
			// horizontal centre line.
			vertices[0].Set(-484f,-272f,0);
			vertices[1].Set(-484f,272f,0);
			vertices[2].Set(484f,272f,0);
			vertices[3].Set(484f,-272f,0);
			
			m_bg_mesh.vertices = vertices;
			m_bg_mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);
			
			m_bg_mtl = ShaderUtil.CreateMaterial(ShaderUtil.Type.COLOR_2D);
			ShaderUtil.SetDepth(m_bg_mtl, 0.0f);
			ShaderUtil.SetBlendMode(m_bg_mtl, ShaderUtil.Blend.NORMAL);
			ShaderUtil.SetDepthWrite(m_bg_mtl, false);
			// Depth writes are off and the depth test is NotEqual, while the render queue set
			// below orders the quad.
			ShaderUtil.SetDepthTest(m_bg_mtl, UnityEngine.Rendering.CompareFunction.NotEqual);
			// White tinted only by alpha, so each quad's opacity comes from the constructor
			// argument.
			m_bg_mtl.color = new UnityEngine.Color(1.0f, 1.0f, 1.0f, alpha);
			m_bg_mtl.renderQueue = pri;
			m_bg_mtx = Matrix4x4.identity;
			
		}
		//-------------------
		//描画
		//-------------------
		public void Draw()
		{
			// Graphics.DrawMesh submits the mesh for the current frame only, so Draw must be
			// called every frame for the quad to stay visible.
			Graphics.DrawMesh(m_bg_mesh, m_bg_mtx, m_bg_mtl, 0);
		}

		//スケールセット
		public void SetScaleY(float sy){
			// m11 is the Y scale of the matrix, which starts as identity; the other axes stay at
			// 1.
			m_bg_mtx.m11 = sy;
		}

		
		public void Term()
		{
			Util.Destroy(m_bg_mesh);
			Util.Destroy(m_bg_mtl);
		}



	}


}

namespace BattleEff.Support
{
	public class BattleEffectSeparatedSupport{
		public enum EffectSeparetedName{
			NONE = -1,
			//行動タイプ 0
			HARAINUKE = 0,
			DANSINGSOOD = 1,		//男剣舞
			MIDARE_SETUGEKKA = 2,
			//行動タイプ 2
			GYAKUHUU_NO_TATI = 3,
			X_KOUGEKI = 4,
			KASSATU_JYUURYOKUHA = 5,
			SYOTTO_WEIBU = 6,
			NABRA = 7,
			KAGEYA = 8,
		}
		
		public enum EffectSeparatedPattern{
			NONE = -1,
			SMALL = 0,
			MEDIUM = 1,
			BIG = 2,
		}
		
		//パターン判定用定数
		public enum DefineHarainuke{
			MIN = 64,
			MEDIUM = 112,
		}
		public enum DefineGyakuhuuNoTati{
			MIN = 48,
			MEDIUM = 96,
		}
		public enum DefineKassatuJyuuryokuha{
			MIN = 72,
			MEDIUM = 96,
		}
		public enum DefineSyottoWeibu{
			MIN_X = 64,
			MIN_Y = 64,
		}
		
		
		public BattleEffectSeparatedSupport(){
		}

		/// <summary>
		/// If the animation type is 1 or unlisted, or the skill is unmatched, this returns the
		/// defaults (animNum -1, NONE), so callers need to check them.
		/// </summary>
		public BattleEffectSeparatedSettings GetSeparatedPatternEffect(BattleAction act,string opt = ""){
			BattleEffectSeparatedSettings bess = new BattleEffectSeparatedSettings();

			//PCとEMで設定仕分け
			switch(act._animationType){
				// Type 0 and type 2 use different skill-ID tables. Type 1 falls through and
				// returns defaults.
				case 0:
					SwichPlayerSkillPattern(bess,act);
					break;
				case 1:
					break;
				case 2:
					SwichFormationSkillPattern(bess,act,opt);
					break;
				default:
					break;
			}

			return bess;
		}

		//タイプ0(PCアニメーションタイプ(400番台))
		private void SwichPlayerSkillPattern(BattleEffectSeparatedSettings bess,BattleAction act){
			switch(act._skill_id){
				//行動ポート被ダメ
				case (int)BattleWork.DefinePlayerSkillId.HARAINUKE:
					// Only the first target, _you[0], decides the pattern, even for actions with
					// several targets.
					PatternHarainuke(bess,act._you[0]);
					break;

				case (int)BattleWork.DefinePlayerSkillId.DANSINGU_SOODO:
					PatternDansinnguSoodo(bess,act._you[0]);
					break;

				//行動ポート被ダメ
				case (int)BattleWork.DefinePlayerSkillId.GYAKUHUU_NO_TATI:
					PatternGyakuhuuNoTati(bess,act._you[0]);
					break;

				case (int)BattleWork.DefinePlayerSkillId.KASSATU_JYUURYOKU_HA:
					PatternKassatuJyuuryokuha(bess,act._you[0]);
					break;
					
				//行動ポート被ダメ(forceOrder6)
				case (int)BattleWork.DefinePlayerSkillId.SYOTTO_WEIBU:
					PatternSyottoWeibu(bess,act._you[0]);
					break;
					
				default:
					break;
			}
		}
		
		//タイプ2(フォーメーションスキルタイプ(1000番台))
		private void SwichFormationSkillPattern(BattleEffectSeparatedSettings bess,BattleAction act,string opt){
			switch(act._skill_id){
				//行動ポート被ダメ
			case 32:
			case 40:
			case 46:
			case 0:
				PatternHarainuke(bess,act._you[0]);
				break;
				
				//リファインエックス斬り
			case 38:
			case 44:
			case 1:
			case 7:
			case 8:
				PatternXKougeki(bess,act._you[0],opt);
				break;
				
				//リファイン鎌鼬アルファ
			case 37:
			case 43:
			case 3:
			case 4:
				PatternKousokuNabra(bess,act._you[0],opt);
				break;
				
				//行動ポート被ダメ
				//リファイン絶望アルファ
			case 35:
			case 41:
			case 21:
				PatternSyottoWeibu(bess,act._you[0]);
				break;
				
				//リファイン影矢アルファ
			case 36:
			case 22:
				PatternKageya(bess,act._you[0]);
				break;
				
			default:
				break;
			}
		}
		
		//---------------------------------------
		// 各エフェクトのパターン判定処理
		//---------------------------------------
		//パターン判定：被ハ〜ラ〜ヌキ
		private void PatternHarainuke(BattleEffectSeparatedSettings bess,int formationIdx){
			bess.esn = EffectSeparetedName.HARAINUKE;
			//敵キャラじゃないならプレイヤー
			if(formationIdx < 10){
				bess.animNum = 0;
				bess.esp = EffectSeparatedPattern.SMALL;
				bess.startOffset = new Vector2(80,10);
				bess.endOffset = new Vector2(-130,-15);
			}else{
				//敵キャラ判定
				int monsterID = BattleWork.monster_list[formationIdx%10]._id;
				Vector2 monsterSize = BattleWork.monsterSize[monsterID];
				
				// Widths are truncated to int before comparing: 64 or less is SMALL (so 64.9
				// counts as small), 65–112 is MEDIUM, and above 112 is BIG.
				if((int)monsterSize.x <= (int)DefineHarainuke.MIN){
					bess.animNum = 0;
					bess.esp = EffectSeparatedPattern.SMALL;
					bess.startOffset = new Vector2(80,10);
					bess.endOffset = new Vector2(-130,-15);
				}else if((int)DefineHarainuke.MIN	< (int)monsterSize.x && (int)monsterSize.x <= (int)DefineHarainuke.MEDIUM){
					bess.animNum = 1;
					bess.esp = EffectSeparatedPattern.MEDIUM;
					bess.startOffset = new Vector2(160,15);
					bess.endOffset = new Vector2(-150,-20);
				}else{
					bess.animNum = 2;
					bess.esp = EffectSeparatedPattern.BIG;
					bess.startOffset = new Vector2(200,15);
					bess.endOffset = new Vector2(-230,-22);
				}

			}
		}
		
		private void PatternDansinnguSoodo(BattleEffectSeparatedSettings bess,int formationIdx){
			bess.esn = EffectSeparetedName.DANSINGSOOD;
			//敵キャラじゃないならプレイヤー
			if(formationIdx < 10){
				bess.animNum = 0;
				bess.esp = EffectSeparatedPattern.SMALL;
			}else{
				//敵キャラ判定
				int monsterID = BattleWork.monster_list[formationIdx%10]._id;
				Vector2 monsterSize = BattleWork.monsterSize[monsterID];
				
				
				// Animation numbers 0, 2 and 4 are used here, unlike the 0, 1, 2 used by the other
				// patterns.
				switch(GetDancingSwordSeparetedType(monsterSize)){
					case EffectSeparatedPattern.SMALL:
					{
						bess.animNum = 0;
						bess.esp = EffectSeparatedPattern.SMALL;
						break;
					}
					case EffectSeparatedPattern.MEDIUM:
					{
							bess.animNum = 2;
							bess.esp = EffectSeparatedPattern.MEDIUM;
							break;
					}


					case EffectSeparatedPattern.BIG:
					{
						bess.animNum = 4;
						bess.esp = EffectSeparatedPattern.BIG;
						break;
					}
					default:
						break;
				}
			}
		}
		
		//-------------------------------------------
		private EffectSeparatedPattern GetDancingSwordSeparetedType(Vector2 targetSize){
			
			Vector2 dancingswordS = BattleWork.monsterSize[71];
			Vector2 dancingswordAppMon = BattleWork.monsterSize[141];
			
			// SMALL needs both sides within monster 71's size, and BIG needs both sides larger
			// than monster 141's size. Anything else, such as wide but short, is MEDIUM.
			if(targetSize.x <= dancingswordS.x && targetSize.y <= dancingswordS.y){//小サイズ
				return EffectSeparatedPattern.SMALL;
			//適正化アプリと適正化モンスターよりデカい
			}else if(dancingswordAppMon.x <targetSize.x && dancingswordAppMon.y < targetSize.y){
				return EffectSeparatedPattern.BIG;
			}
			else{//中サイズ
				return EffectSeparatedPattern.MEDIUM;
			}
		}
		
		//パターン判定：逆鬼の太刀
		private void PatternGyakuhuuNoTati(BattleEffectSeparatedSettings bess,int formationIdx){
			bess.esn = EffectSeparetedName.GYAKUHUU_NO_TATI;
			//敵キャラじゃないならプレイヤー
			if(formationIdx < 10){
				bess.animNum = 0;
				bess.esp = EffectSeparatedPattern.SMALL;
				bess.startOffset = new Vector2(118,-3);
				bess.endOffset = new Vector2(-122,-3);
				
			}else{
				//敵キャラ判定
				int monsterID = BattleWork.monster_list[formationIdx%10]._id;
				Vector2 monsterSize = BattleWork.monsterSize[monsterID];
				
				// Same three-band scheme as PatternHarainuke, with bounds of 48 and 96 and larger
				// offsets for bigger targets.
				if((int)monsterSize.x <= (int)DefineGyakuhuuNoTati.MIN){
					bess.animNum = 0;
					bess.esp = EffectSeparatedPattern.SMALL;
					bess.startOffset = new Vector2(109,5);
					bess.endOffset = new Vector2(-133,5);
				}else if((int)DefineGyakuhuuNoTati.MIN < (int)monsterSize.x && (int)monsterSize.x <= (int)DefineGyakuhuuNoTati.MEDIUM){
					bess.animNum = 1;
					bess.esp = EffectSeparatedPattern.MEDIUM;
					bess.startOffset = new Vector2(150,5);
					bess.endOffset = new Vector2(-145,5);
				}else{
					bess.animNum = 2;
					bess.esp = EffectSeparatedPattern.BIG;
					bess.startOffset = new Vector2(265,5);
					bess.endOffset = new Vector2(-270,5);
				}
				
			}
		}
		
		//パターン判定：エックス斬り
		private void PatternXKougeki(BattleEffectSeparatedSettings bess,int formationIdx,string opt){
			bess.esn = EffectSeparetedName.X_KOUGEKI;
			//敵キャラじゃないならプレイヤー
			if(formationIdx < 10){
				bess.animNum = 0;
				bess.esp = EffectSeparatedPattern.SMALL;
				// "xkougeki1" flips the sign of the Y offsets. Any other value, including the
				// empty default, uses the opposite diagonal.
				if(opt == "xkougeki1"){
					bess.startOffset = new Vector2(80,-95);
					bess.endOffset = new Vector2(-75,75);
				}else{
					bess.startOffset = new Vector2(80,95);
					bess.endOffset = new Vector2(-75,-75);
				}
			}else{
				//敵キャラ判定
				float sizeX = GameCore.m_battle._effect.GetSize(formationIdx, BattleEffect.SizeSpecification.WIDTH, BattleEffect.SizeOption.NONE);
				
				switch(GetXKougekiSeparetedType(sizeX)){
					case EffectSeparatedPattern.SMALL:
					{
						bess.animNum = 0;
						bess.esp = EffectSeparatedPattern.SMALL;
						if(opt == "xkougeki1"){
							bess.startOffset = new Vector2(80,-95);
							bess.endOffset = new Vector2(-75,75);
						}else{
							bess.startOffset = new Vector2(80,95);
							bess.endOffset = new Vector2(-75,-75);
						}
						break;
					}
					case EffectSeparatedPattern.MEDIUM:
					{
						bess.animNum = 1;
						bess.esp = EffectSeparatedPattern.MEDIUM;
						if(opt == "xkougeki1"){
							bess.startOffset = new Vector2(135,-140);
							bess.endOffset = new Vector2(-120,135);
						}else{
							bess.startOffset = new Vector2(135,140);
							bess.endOffset = new Vector2(-120,-135);
						}
						break;
					}
					case EffectSeparatedPattern.BIG:
					{
						bess.animNum = 2;
						bess.esp = EffectSeparatedPattern.BIG;
						if(opt == "xkougeki1"){
							bess.startOffset = new Vector2(165,-165);
							bess.endOffset = new Vector2(-165,165);
						}else{
							bess.startOffset = new Vector2(165,165);
							bess.endOffset = new Vector2(-165,-165);
						}
						break;
					}
					default:
						break;
				}
			}
		}
		
		//------------------------------------------
		private EffectSeparatedPattern GetXKougekiSeparetedType(float sizeX){
			
			// Below 185 is SMALL. Otherwise the result is BIG only while nezumi_event_flag is set,
			// and MEDIUM in every other case.
			if(sizeX < 185){//小サイズ
				return EffectSeparatedPattern.SMALL;
			}else{//中 or 大サイズ
				//NOTE:WIDTH未処理に大(ボスねずみ)用のアニメーション設定しないため
				if(BattleWork.nezumi_event_flag)return EffectSeparatedPattern.BIG;
				return EffectSeparatedPattern.MEDIUM;
			}
		}

		private void PatternKassatuJyuuryokuha(BattleEffectSeparatedSettings bess,int formationIdx){
			bess.esn = EffectSeparetedName.KASSATU_JYUURYOKUHA;
			//敵キャラじゃないならプレイヤー
			if(formationIdx < 10){
				bess.animNum = 0;
				bess.esp = EffectSeparatedPattern.SMALL;
				bess.scale = Vector2.one;
			}else{
				//敵キャラ判定
				int monsterID = BattleWork.monster_list[formationIdx%10]._id;
				Vector2 monsterSize = BattleWork.monsterSize[monsterID];
				
				// Every band uses animNum 0 and differs only in scale: 1, 1.5 and 2.
				if((int)monsterSize.x <= (int)DefineKassatuJyuuryokuha.MIN){
					bess.animNum = 0;
					bess.esp = EffectSeparatedPattern.SMALL;
					bess.scale = Vector2.one;
				}else if((int)DefineKassatuJyuuryokuha.MIN < (int)monsterSize.x 
					&& (int)monsterSize.x <= (int)DefineKassatuJyuuryokuha.MEDIUM){
					bess.animNum = 0;
					bess.esp = EffectSeparatedPattern.MEDIUM;
					bess.scale = new Vector2(1.5f,1.5f);
				}else{
					bess.animNum = 0;
					bess.esp = EffectSeparatedPattern.BIG;
					bess.scale = new Vector2(2,2);
				}
				
			}
		}
		
		//パターン判定：絶望
		private void PatternSyottoWeibu(BattleEffectSeparatedSettings bess,int formationIdx){
			bess.esn = EffectSeparetedName.SYOTTO_WEIBU;
			//敵キャラじゃないならプレイヤー
			if(formationIdx < 10){
				bess.animNum = 0;
				bess.esp = EffectSeparatedPattern.SMALL;
			}else{
				//敵キャラ判定
				int monsterID = BattleWork.monster_list[formationIdx%10]._id;
				Vector2 monsterSize = BattleWork.monsterSize[monsterID];
				
				//NOTE:WIDTH未処理に大(ボスねずみ)用のアニメーション設定しないため
				if(BattleWork.nezumi_event_flag){
					bess.animNum = 2;
					bess.esp = EffectSeparatedPattern.BIG;
				}else if((int)monsterSize.x <= (int)DefineSyottoWeibu.MIN_X 
					|| (int)monsterSize.y <= (int)DefineSyottoWeibu.MIN_Y){
					bess.animNum = 0;
					bess.esp = EffectSeparatedPattern.SMALL;
				}else{
					bess.animNum = 1;
					bess.esp = EffectSeparatedPattern.MEDIUM;
				}
			}
		}
		
		//パターン判定：亢速斬り
		private void PatternKousokuNabra(BattleEffectSeparatedSettings bess,int formationIdx,string opt){
			// The target is ignored and esp stays NONE. The three opt values chain together: the
			// end point of each is the start of the next, forming a closed triangle. An unknown
			// opt leaves both offsets at zero.
			bess.esn = EffectSeparetedName.NABRA;
			bess.animNum = 0;
			switch(opt){
				case "nabra0":
					bess.startOffset = new Vector2(116,-77);
					bess.endOffset = new Vector2(-133,-77);
					break;
				case "nabra1":
					bess.startOffset = new Vector2(-133,-77);
					bess.endOffset = new Vector2(-6,145);
					break;
				case "nabra2":
					bess.startOffset = new Vector2(-6,145);
					bess.endOffset = new Vector2(116,-77);
					break;
				default:
					break;
			}
		}
		
		//パターン判定：影矢
		private void PatternKageya(BattleEffectSeparatedSettings bess,int formationIdx){
			bess.esn = EffectSeparetedName.KAGEYA;
			//敵キャラじゃないならプレイヤー
			if(formationIdx < 10){
				bess.animNum = 0;
				bess.esp = EffectSeparatedPattern.SMALL;
			}else{
				//敵キャラ判定
				int monsterID = BattleWork.monster_list[formationIdx%10]._id;
				Vector2 monsterSize = BattleWork.monsterSize[monsterID];
				Vector2 small = BattleWork.monsterSize[8];
				Vector2 medium = BattleWork.monsterSize[141];
				
				// BIG if either side exceeds monster 141's size. MEDIUM uses a strict lower bound
				// for width but an inclusive one for height against monster 8. Everything else is
				// SMALL.
				if((int)medium.x < (int)monsterSize.x || (int)medium.y < (int)monsterSize.y ){
					bess.animNum = 2;
					bess.esp = EffectSeparatedPattern.BIG;
				}else if(((int)small.x < (int)monsterSize.x && (int)monsterSize.x <= (int)medium.x)
					|| ((int)small.y <= (int)monsterSize.y && (int)monsterSize.y <= (int)medium.y)){
					bess.animNum = 1;
					bess.esp = EffectSeparatedPattern.MEDIUM;
				}else{
					bess.animNum = 0;
					bess.esp = EffectSeparatedPattern.SMALL;
				}
				
			}
		}
		
		//エフェクト分けの設定記録用構造体
		public class BattleEffectSeparatedSettings{
			public int animNum;
			public EffectSeparatedPattern esp;
			public EffectSeparetedName esn;
			public Vector2 startOffset;
			public Vector2 endOffset;
			public Vector2 scale;
			
			/// <summary>
			/// Defaults mean "no variant chosen": animNum -1, NONE enums, zero offsets and unit
			/// scale.
			/// </summary>
			public BattleEffectSeparatedSettings(){
				this.animNum = -1;
				this.esp = EffectSeparatedPattern.NONE;
				this.esn = EffectSeparetedName.NONE;
				this.startOffset = Vector2.zero;
				this.endOffset = Vector2.zero;
				this.scale = Vector2.one;
			}
		}
	}
	
	
	
	/// <summary>
	/// Row targetCount-1 of the offset table holds targetCount entries, so idx must be below
	/// targetCount.
	/// </summary>
	public class StoneBulletOffset{
		
		//targetCountごとのデータ
		private Vector2[][] sOffset = new Vector2[][]{
			new Vector2[]{new Vector2(-72,-0)},
			new Vector2[]{new Vector2(-48,-38),new Vector2(-48,38)},
			new Vector2[]{new Vector2(-72,0),new Vector2(-32,-54),new Vector2(-32,54)},
			new Vector2[]{new Vector2(-32,-54),new Vector2(-72,16),new Vector2(72,-16),new Vector2(32,54)},
			new Vector2[]{new Vector2(-72,0),new Vector2(-32,-54),new Vector2(-32,54),new Vector2(48,-38),new Vector2(48,38)}
		};

		public StoneBulletOffset(){
		}
		
		
		public Vector2 GetStoneBulletOffset(int targetCount,int idx,bool isEnemy = false){
			switch(targetCount){
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					// Enemy use mirrors X only. For example, count 2, idx 1, enemy gives (48,38).
					return isEnemy ? new Vector2(-sOffset[targetCount-1][idx].x,sOffset[targetCount-1][idx].y) : sOffset[targetCount-1][idx];
				default:
					break;
			}
			
			// Counts outside 1–5 return ZERO_VECTOR instead of indexing the table.
			return EffectData.ZERO_VECTOR;
			
		}
		
		
	}
	
	public class SeparatedSupportArrow{
	
		/// <summary>
		/// Skill IDs checked with Linq Contains; the leading zero in 07 is just decimal 7 in C#.
		/// </summary>
		private int[] tokotonKobetuTaiouPC = new int[]{
			07,
			130,
			131,
			132,
			133,
			134,
			135,
			136,
			137,
			138,
			139,
			140,
			141,
			142,
			144,
			143,
			145,
			146
		};
		
		public SeparatedSupportArrow(){
		}
		
		public bool IsReverse(BattleAction act){
			switch(act._animationType){
				case 0:
					// Type 0 reverses only for a listed skill whose first target is on the player
					// side. Type 1 reverses whenever the first target is an enemy.
					if(tokotonKobetuTaiouPC.Contains(act._skill_id)
					&& act._you[0] < 10){
						return true;
					}
					break;
				
				case 1:
					if(act._you[0] >= 10){
						return true;
					}
					break;
				
				default:
					break;
			}
			
			return false;
		}
		
		public Vector2 GetRevScale(BattleAction act){
			// The scale depends on the acting side (_me[0]), not on the target.
			if(act._me[0] < 10){
				return EffectData.FLIP_VER_EFFECT_RATIO;
			}else{
				return EffectData.NORMAL_EFFECT_RATIO;
			}
		}
	}

}
