/*
 * Reads keyframe motion tracks from a tagged chunk buffer, then plays them back by moving a frame
 * counter and writing interpolated values into bound targets. MotionInit, reached through Load,
 * allocates the track arrays and target slots, so it must run before SetAnimClip or Update. Update
 * advances m_frame by step times m_fps, clamping or wrapping it inside m_start_frame..m_end_frame.
 * GsMotionApply then evaluates track i at that frame and writes the result into slot i of
 * m_dst_mtx or m_dst_mtl when that slot is non-null. Each evaluator binary-searches keys sorted by
 * frame and blends the two surrounding keys, linearly for values and spherically for rotations.
 */
using System.Collections.Generic;
using UnityEngine;

public class GsMotion
{
	/// <summary>
	/// Bit flags combined in m_flags; of these, GsMotionUpdateFrame tests FLG_MOTION_ONCE to choose
	/// clamping over wrapping.
	/// </summary>
	public const int FLG_MOTIONT_INIT = (1 << 0);
	// ループ設定(GsAnimClip.LoopType.ONCEのとき設定
	public const int FLG_MOTION_ONCE = (1 << 1);
	// アニメーションクリップの配列をアロケートした
	public const int FLG_MOTION_ALLOC_ANIM_CLIP = (1 << 2);
	//モーションのクローンを作成
	public const int FLG_MOTION_CLONE = (1 << 3);

	public string m_fname;
	public int m_flags;
	/// <summary>
	/// Moved by GsMotionUpdateFrame and GsMotionSetAnimClip, and read by GsMotionApply as the time
	/// at which every track is evaluated.
	/// </summary>
	public float m_frame;		// 現在のフレーム
	public float m_start_frame;	// 開始フレーム
	public float m_end_frame;	// 終了フレーム
	/// <summary>
	/// Multiplies step in GsMotionUpdateFrame, so it converts the caller's step into frames;
	/// MotionInit sets it to 30.
	/// </summary>
	public float m_fps;		// フレームレート
	public ushort m_nobj_motion;	// オブジェクトモーション数(mp2)
	public ushort m_nmtl_motion;	// マテリアルモーション数(mp2)
	public ushort m_nanim_clip;
	public ushort m_ncamera_motion;
	public ushort m_nmorph_motion;

	public int m_anim_clip_id;		         // アニメーションクリップ指定(v2：配列インデックスに変更
	public GsObjMotion[] m_obj_motion;
	public GsMtlMotion[] m_mtl_motion;
	public GsMorphMotion[] m_morph_motion;
	public GsAnimClip[] m_anim_clip;

	/// <summary>
	/// Parallel to m_obj_motion: slot i receives the local matrix computed from track i, and null
	/// slots are skipped.
	/// </summary>
	public GsModel.GsObj[] m_dst_mtx;
	/// <summary>
	/// Parallel to m_mtl_motion in the same way; a non-null slot receives alpha, diffuse and UV
	/// values from track i.
	/// </summary>
	public GsModel.GsMaterial[] m_dst_mtl;

	public class GsObjMotion
	{
		public ushort flags;	// オブジェクトフラグ
		public ushort obj_id;   // GsModel対応オブジェクト[m_import_modelに追加した順番]-1
		public string name;	// モーションテーブル名
		public GsAnimKeys pos;		// 位置情報
		public GsAnimKeys rot;		// 姿勢情報
		public GsAnimKeys scl;		// スケール情報
	};
	public class GsMtlMotion
	{
		public ushort flags;// オブジェクトフラグ
		public ushort mtl_id;// オブジェクトID
		public string name;// モーションテーブル名
		public GsAnimKeys diffuse;// Diffuse アニメーション
		public GsAnimKeys uv;
		public GsAnimKeys alpha;
	};
	public class GsMorphMotion
	{
		public ushort flags;// オブジェクトフラグ
		public ushort ch_id;// オブジェクトID
		public string name;// モーションテーブル名
		public float[] dst;// 処理バッファ
		public GsAnimKeys weight;// モーフデータ
	};
	public class GsCameraMotion
	{
		public ushort flags;
		public ushort pad0;
		public string name;// テーブル名
		public ushort ncam_pos;
		public ushort ncam_rot;
		public ushort ntag_pos;
		public ushort nfov;
		public ushort nnearz;
		public ushort nfarz;
		public GsAnimKey3f[] cam_pos;
		public GsAnimKey4f[] cam_rot;
		public GsAnimKey3f[] ag_pos;
		public GsAnimKey1f[] fov;
		public GsAnimKey1f[] nearz;
		public GsAnimKey1f[] farz;
	};

	// アニメーションクリップ
	public class GsAnimClip
	{
		/// <summary>
		/// GsMotionSetAnimClip sets FLG_MOTION_ONCE for ONCE and clears it for NONE and LOOP, so
		/// those two both wrap during playback.
		/// </summary>
		public enum LoopType {
			NONE = 0,
			ONCE = 1,
			LOOP = 2
		}
		public LoopType mode;
		public short start;// 開始フレーム
		public short end;// 終了フレーム
		public void Set(short _start, short _end, LoopType _mode)
		{
			mode = _mode;
			start = _start;
			end = _end;
		}
	};

	/// <summary>
	/// The flag helpers take the flag word by ref, so bclr and bset change the caller's field
	/// directly.
	/// </summary>
	private bool btst(int a, int b)
	{
		return (a & b) != 0;
	}

	private void bclr(ref int a, int b)
	{
		a &= ~b;
	}

	private void bset(ref int a, int b)
	{
		a |= b;
	}

	public struct GsAnimKey1f {
		public float x;
		public float frame;
	};
	public struct GsAnimKey2f {
		public float x,y;
		public float frame;
	};
	public struct GsAnimKey3f {
		public float x,y,z;
		public float frame;
	};
	public struct GsAnimKey4f {
		public float x,y,z,w;
		public float frame;
	};

	/// <summary>
	/// keys holds an array whose element type depends on the track (GsAnimKey1f to GsAnimKey4f);
	/// the evaluators cast it back, so a mismatched type throws InvalidCastException. nkey is
	/// passed separately from the array.
	/// </summary>
	public struct GsAnimKeys {
		public int nkey;
		public System.Object keys;
	};

	// 1次元アニメーションキーの補間 
	static private void eval_key1f(ref float dst, GsAnimKey1f[] key, int nkey, float frame)
	{
		// 1キーしかなければそれが返る  */
		if (nkey <= 1) {
			// Even with nkey 0 this branch reads key[0], so the array needs at least one element.
			dst = key[0].x;
			return;
		}

		// The search keeps key[low].frame <= frame < key[high].frame for frames inside the key
		// range. Example: key frames 0, 10, 20, 30 and frame 14: mid 1 (10) sets low to 1, then
		// mid 2 (20) sets high to 2, giving the segment 10..20.
		int low = 0;
		int high = nkey-1;

		// フレーム番号を内包する小区間を探す  */
		// keyはframe番号でソートされている前提  */
		while ((high-low) > 1) {
			// 中間値  */
			int mid = (high+low)/2;
			float fr = key[mid].frame;
			if (frame < fr)
				high = mid;
			else
				low = mid;
		}

		// 値を線形補間しつつ計算する */
		GsAnimKey1f k0 = key[low];
		GsAnimKey1f k1 = key[high];
		// par is the fraction of the way from k0 to k1. Equal key frames leave it 0, so k0 is used
		// without dividing by zero. Frames outside the key range give par <= 0 or >= 1 and clamp
		// to the end key. In the example, frame 14 gives par 0.4 and the result 0.6*k0.x +
		// 0.4*k1.x.
		float par = k1.frame - k0.frame;
		if (par != 0.0f)
			par = (frame - k0.frame)/par;
		if (par <= 0.0f)
			dst = k0.x;
		else if (par >= 1.0f)
			dst = k1.x;
		else
			dst = (1.0f-par)*k0.x + par*k1.x;
	}

	// 2次元アニメーションキーの補間 */
	static private void eval_key2f(ref Vector2 dst, GsAnimKey2f[] key, int nkey, float frame)
	{
		// 1キーしかなければそれが返る
		if (nkey <= 1) {
			dst.x = key[0].x;
			dst.y = key[0].y;
			return;
		}

		int low = 0;
		int high = nkey-1;

		// フレーム番号を内包する小区間を探す 
		// keyはframe番号でソートされている前提
		while ((high-low) > 1) {
			// 中間値  */
			int mid = (high+low)/2;
			float fr = key[mid].frame;
			if (frame < fr)
				high = mid;
			else
				low = mid;
		}

		// 値を線形補間しつつ計算する
		GsAnimKey2f k0 = key[low];
		GsAnimKey2f k1 = key[high];
		// The search and blend are the same as in eval_key1f and are applied per component; dst[0]
		// and dst[1] index the Vector2's x and y.
		float par = k1.frame - k0.frame;
		if (par != 0.0f)
			par = (frame - k0.frame)/par;
		if (par <= 0.0f) {
			dst[0] = k0.x;
			dst[1] = k0.y;
		} else if (par >= 1.0f) {
			dst[0] = k1.x;
			dst[1] = k1.y;
		} else {
			dst[0] = (k0.x*(1.0f-par) + k1.x*par);
			dst[1] = (k0.y*(1.0f-par) + k1.y*par);
		}
	}

	// 3次元アニメーションキーの補間
	static private void eval_key3f(ref Vector3 dst, GsAnimKey3f[] key, int nkey, float frame)
	{
		// 1キーしかなければそれが返る
		if (nkey <= 1)
		{
			dst.Set(key[0].x, key[0].y, key[0].z);
			return;
		}

		int low = 0;
		int high = nkey-1;

		// フレーム番号を内包する小区間を探す
		// keyはframe番号でソートされている前提
		while ((high-low) > 1)
		{
			// 中間値  */
			int mid = (high+low)/2;
			float fr = key[mid].frame;
			if (frame < fr)
				high = mid;
			else
				low = mid;
		}

		// 値を線形補間しつつ計算する
		GsAnimKey3f k0 = key[low];
		GsAnimKey3f k1 = key[high];
		float par = k1.frame - k0.frame;
		if (par != 0.0f)
			par = (frame - k0.frame)/par;
		if (par <= 0.0f)
		{
			dst.Set(k0.x, k0.y, k0.z);
		}
		else if (par >= 1.0f)
		{
			dst.Set(k1.x, k1.y, k1.z);
		}
		else
		{
			// Vector3.Lerp gives the same per-component linear mix as eval_key1f, and the result
			// is copied into the caller's dst.
			Vector3 v0 = new Vector3(k0.x, k0.y, k0.z);
			Vector3 v1 = new Vector3(k1.x, k1.y, k1.z);
			v0 = Vector3.Lerp(v0, v1, par);
			dst.x = v0.x;
			dst.y = v0.y;
			dst.z = v0.z;
		}
	}

	// クォータニオン用アニメーションキーの補間
	static private void eval_quat_key(ref Quaternion dst, GsAnimKey4f[] key, int nkey, float frame)
	{
		// 1キーしかなければそれが返る
		if (nkey <= 1) {
			dst.Set(key[0].x, key[0].y, key[0].z, key[0].w);
			return;
		}

		int low = 0;
		int high = nkey-1;

		// フレーム番号を内包する小区間を探す
		// keyはframe番号でソートされている前提
		while ((high-low) > 1) {
			// 中間値  */
			int mid = (high+low)/2;
			float fr = key[mid].frame;
			if (frame < fr)
				high = mid;
			else
				low = mid;
		}

		GsAnimKey4f k0 = key[low];
		GsAnimKey4f k1 = key[high];
		float par = k1.frame - k0.frame;
		if (par != 0.0f)
			par = (frame - k0.frame)/par;
		if (par <= 0.0f) {
			dst.Set(k0.x, k0.y, k0.z, k0.w);
			return;
		} else if (par >= 1.0f) {
			dst.Set(k1.x, k1.y, k1.z, k1.w);
			return;
		}

		// Between keys, Quaternion.Slerp interpolates spherically with par, while the end keys are
		// copied as stored.
		Quaternion v0 = new Quaternion(k0.x, k0.y, k0.z, k0.w);
		Quaternion v1 = new Quaternion(k1.x, k1.y, k1.z, k1.w);
		v0 = Quaternion.Slerp(v0, v1, par);
		dst.x = v0.x;
		dst.y = v0.y;
		dst.z = v0.z;
		dst.w = v0.w;
	}

	/// <summary>
	/// These single-channel wrappers make the same evaluator calls that GsMotionCalcMatrix inlines.
	/// </summary>
	private void GsMotionEvalPos(ref Vector3 pos, GsObjMotion motion, float frame)
	{
		eval_key3f(ref pos, (GsAnimKey3f[])motion.pos.keys, motion.pos.nkey, frame);
	}

	private void GsMotionEvalRot(ref Quaternion rot, GsObjMotion motion, float frame)
	{
		eval_quat_key(ref rot, (GsAnimKey4f[])motion.rot.keys, motion.rot.nkey, frame);
	}

	private void GsMotionEvalScl(ref Vector3 scl, GsObjMotion motion, float frame)
	{
		eval_key3f(ref scl, (GsAnimKey3f[])motion.scl.keys, motion.scl.nkey, frame);
	}

	//-----------------------------------------------------------------------------
	// オブジェクトのローカルマトリクスを計算する
	//	@param [out]mtx ローカルマトリクス
	//-----------------------------------------------------------------------------
	private void GsMotionCalcMatrix(ref Matrix4x4 mtx, GsObjMotion motion, float frame)
	{
		// 位置、姿勢、大きさを個別に補間する */

		var pos = new Vector3();
		var rot = new Quaternion();
		var scl = new Vector3();

		//	位置の補間 
		eval_key3f(ref pos, (GsAnimKey3f[])motion.pos.keys, motion.pos.nkey, frame);
		//	姿勢の補間 
		eval_quat_key(ref rot, (GsAnimKey4f[])motion.rot.keys, motion.rot.nkey, frame);
		// スケールの補間 
		eval_key3f(ref scl, (GsAnimKey3f[])motion.scl.keys, motion.scl.nkey, frame);

		// SetTRS replaces all of mtx with translation, rotation and scale. Each object therefore
		// needs key arrays in all three tracks, because the evaluators read key[0] even when nkey
		// is 0.
		mtx.SetTRS(pos, rot, scl);
	}

	//-----------------------------------------------------------------------------
	// マテリアルを計算する
	//	@param [out]mat 計算結果
	//	@param [in]motion モーション
	//	@param [in]frame フレーム
	//-----------------------------------------------------------------------------
	private void GsMotionCalcMaterial(GsModel.GsMaterial mtl, GsMtlMotion motion, float frame)
	{
		//	アルファの補間 */

		if (motion.alpha.nkey > 0) {
			// A track with no keys is skipped, so the material keeps its current value. The 1.0
			// seed is always overwritten, because nkey is positive here.
			float alpha = 1.0f;
			eval_key1f(ref alpha, (GsAnimKey1f[])motion.alpha.keys, motion.alpha.nkey, frame);
			// The alpha track writes only the a channel and the diffuse track writes only r, g and
			// b, so the two animate independently.
			mtl.diffuse.a = alpha;
		}

		//	ディフューズカラーの補間 */
		if (motion.diffuse.nkey > 0) {
			var diffuse = new Vector3();

			eval_key3f(ref diffuse, (GsAnimKey3f[])motion.diffuse.keys, motion.diffuse.nkey, frame);

			mtl.diffuse.r = diffuse.x;
			mtl.diffuse.g = diffuse.y;
			mtl.diffuse.b = diffuse.z;
		}

		//	マッピングオフセットの補間 */
		if (motion.uv.nkey > 0) {
			// uv_offset is passed by ref, so the interpolated offset lands directly in the
			// material. The material is a reference type because its slots are null-checked, so
			// every holder of it sees the change.
			eval_key2f(ref mtl.uv_offset, (GsAnimKey2f[])motion.uv.keys, motion.uv.nkey, frame);
		}
	}

	//-----------------------------------------------------------------------------
	// モーフターゲットの値を補間して求める
	//	@param [out] dst 求めた重み係数
	//	@param [in] motion モーフモーション
	//	@param [in] frame フレーム
	//-----------------------------------------------------------------------------
	private void GsMotionCalcMorph(ref float dst, GsMorphMotion motion, float frame)
	{
		// キーフレームを補間して値を計算する */
		if (motion.weight.nkey > 0) {
			// When there are no weight keys, dst keeps whatever value the caller passed in.
			var weight = 0.0f;
			eval_key1f(ref weight, (GsAnimKey1f[])motion.weight.keys, motion.weight.nkey, frame);
			dst = weight;
		}
	}

	//-----------------------------------------------------------------------------
	// アニメーションさせる
	//	@param [in,out]motion モーション
	//	@note
	//	モーション環境変数m_frameのフレームまでアニメーションさせる
	//-----------------------------------------------------------------------------
	private void GsMotionApply(GsMotion motion)
	{
		// オブジェクト情報の処理
		int nmsh = motion.m_nobj_motion;
		// Index i ties track i to target slot i, and all tracks use the same m_frame. m_dst_mtx
		// must hold at least nmsh entries.
		for (int i = 0; i < nmsh; i++) {
			GsObjMotion om = motion.m_obj_motion[i];
			// オブジェクトが登録されていなければなにもしない 
			if (motion.m_dst_mtx[i] != null) {
				// 姿勢を求める 
				GsMotionCalcMatrix(ref motion.m_dst_mtx[i].local_mtx, om, motion.m_frame);
			}
		}

		// マテリアルの処理 
		int nmtl = motion.m_nmtl_motion;
		for (int i = 0; i < nmtl; i++) {
			GsMtlMotion mm = motion.m_mtl_motion[i];
			// オブジェクトが登録されていなければなにもしない 
			if (motion.m_dst_mtl[i] != null) {
				// 色を求める
				GsMotionCalcMaterial(motion.m_dst_mtl[i], mm, motion.m_frame); 
			}
		}
	}

	private int GsMotionSetAnimClip(GsMotion motion, int clip_no, float step)
	{
		// An index outside 0..m_nanim_clip-1 returns -1 and leaves every field unchanged.
		if (clip_no < 0 || clip_no >= motion.m_nanim_clip)
			return -1;

		GsAnimClip clip = motion.m_anim_clip[clip_no];
		motion.m_anim_clip_id = clip_no;

		// The clip's bounds replace the playback range, so later wrapping and clamping stay inside
		// this clip.
		motion.m_start_frame = clip.start;
		motion.m_end_frame = clip.end;

		if (clip.mode == GsAnimClip.LoopType.ONCE)
			bset(ref motion.m_flags, FLG_MOTION_ONCE);
		else
			bclr(ref motion.m_flags, FLG_MOTION_ONCE);

		// A positive step starts at the clip's start frame, and a zero or negative step starts at
		// its end, so playback begins at the edge it moves away from.
		if (step > 0.0f)
			motion.m_frame = motion.m_start_frame;
		else
			motion.m_frame = motion.m_end_frame;

		return 0;
	}

	/// <summary>
	/// The -1 result for a bad index is dropped, so an out-of-range no leaves the current clip and
	/// frame in place.
	/// </summary>
	public void SetAnimClip(int no)
	{
		// A positive step here always places the frame at the clip's start frame.
		GsMotionSetAnimClip(this, no, 1f);
	}

	public void Update(float step)
	{
		// The frame is advanced before it is applied, so targets show the new frame. The wrap
		// indicator is discarded here, unlike in GsMotionUpdate.
		GsMotionUpdateFrame(this, step);
		GsMotionApply(this);
	}


	//-----------------------------------------------------------------------------
	// フレーム更新
	//	@param [in,out]motion モーション
	//	@param [in]step フレームレート
	//	@return 時間幅に達していれば1
	//	@note
	//	フレーム加算、モーションタイプにあわせたループ処理を行う
	//-----------------------------------------------------------------------------
	private int GsMotionUpdateFrame(GsMotion motion, float step)
	{
		int end = 0;

		// フレーム更新 */
		float frame = motion.m_frame;
		// A zero step leaves m_frame untouched and returns 0.
		if (step != 0.0f)
		{
			// Example: a step of 0.5 at 30 fps adds 15 frames.
			float fr = frame + step*motion.m_fps;

			// フレーム数が時間幅を超えていたら修正する */
			if (fr > motion.m_end_frame) {
				// ループしなければ終了フレームに固定 */
				if (btst(motion.m_flags, FLG_MOTION_ONCE))
				{
					fr = motion.m_end_frame;
				}
				else
				{
					//フレーム数が時間幅を超えていたら修正する */
					fr -= motion.m_end_frame - motion.m_start_frame;
				}
				// Wrapping removes one span per call. With range 0..60, frame 55 plus 15 gives 70,
				// which wraps to 10. A frame exactly at the end does not trigger this branch,
				// because the test is strict. Both clamping and wrapping return 1.
				end = 1;
			}
			else if (fr < motion.m_start_frame)
			{
				// ループしなければ開始フレームに固定 */
				if (btst(motion.m_flags, FLG_MOTION_ONCE))
				{
					fr = motion.m_start_frame; 
				}
				else
				{
					//フレーム数が時間幅を超えていたら修正する */
					fr += motion.m_end_frame - motion.m_start_frame;
				}
				// Backward steps mirror this: with range 0..60, frame 5 minus 15 gives -10, which
				// wraps to 50.
				end = 1;
			}
			motion.m_frame = fr;
		}
		return end;
	}

	private int GsMotionUpdate(GsMotion motion, float step)
	{
		// Returns 1 when the frame clamped or wrapped during this call, otherwise 0.
		int rc = GsMotionUpdateFrame(motion, step);
		GsMotionApply(motion);
		return rc;
	}

	private int GsMotionConnect(GsMotion motion, string name, GsModel.GsObj matrix)
	{
		// Names are compared by ordinal string equality. The first matching track gets the target
		// and returns 0, and no match returns -1. m_dst_mtx comes from MotionInit, so that must
		// run first.
		int nmsh = motion.m_nobj_motion;
		for (int i = 0; i < nmsh; i++) {
			GsObjMotion om = motion.m_obj_motion[i];
			// Only the matching slot is set; every other slot is left as it was.
			if (om.name == name) {
				motion.m_dst_mtx[i] = matrix;
				return 0;
			}
		}
		return -1;
	}

	private string get_string(ChunkFile f, long str_pos, ushort offset)
	{
		// Names are stored as offsets from str_pos, the position recorded when the MOST chunk was
		// seen.
		return f.getString(str_pos + offset);
	}

	public void MotionInit(byte[] data)
	{
		// Both chunk readers are built over the same MemoryStream. The first loop records str_pos
		// before the second loop resolves any name against it.
		var mem = new System.IO.MemoryStream(data);
		var fh1 = new ChunkFile(mem);
		var ch1 = new ChunkFile(mem);

		// no and mno pick the next object and material track slot. om and mtm carry the current
		// track to the key chunks that follow, so key chunks must come after their owner chunk,
		// and MOHD must come before both because it allocates the arrays.
		int no = 0;
		GsObjMotion om = null;
		int mno = 0;
		GsMtlMotion mtm = null;
		long str_pos = 0;

		while (ch1.nextChunk()) {
			string tag = ch1.getIDString();
			switch (tag) {
			case "MOST":
				str_pos = fh1.Tell();
				break;
			}
		}

		while (fh1.nextChunk()) {
			string tag = fh1.getIDString();
			switch (tag) {
			case "MOHD": // ヘッダ
				// Every header field is read in file order and width, because each read advances
				// the stream.
				int magic = fh1.ReadInt32();
				ushort version = fh1.ReadUInt16();
				m_nobj_motion = fh1.ReadUInt16();
				m_obj_motion = new GsObjMotion[m_nobj_motion];
				for (int i = 0; i < m_nobj_motion; i++)
					m_obj_motion[i] = new GsObjMotion();
				// Target arrays start with every slot null, so GsMotionApply writes nothing for a
				// track until its slot is filled.
				m_dst_mtx = new GsModel.GsObj[m_nobj_motion];
				ushort unit = fh1.ReadUInt16();
				m_nmtl_motion = fh1.ReadUInt16();
				m_mtl_motion = new GsMtlMotion[m_nmtl_motion];
				for (int i = 0; i < m_nmtl_motion; i++)
					m_mtl_motion[i] = new GsMtlMotion();
				m_dst_mtl = new GsModel.GsMaterial[m_nmtl_motion];
				ushort pad = fh1.ReadUInt16();
				short flags = fh1.ReadInt16();
				m_start_frame = fh1.ReadSingle();
				m_end_frame = fh1.ReadSingle();
				m_fps = 30.0f;
				break;
			case "MOCL": // アニメーションクリップ
				ushort nclip = fh1.ReadUInt16();
				m_nanim_clip = nclip;
				m_anim_clip = new GsAnimClip[nclip+1];
				for (int i = 0; i < m_anim_clip.Length; i++) {
					m_anim_clip[i] = new GsAnimClip();
				}
				break;
			case "MONO": // オブジェクト
				om = m_obj_motion[no++];
				om.flags = fh1.ReadUInt16();
				om.obj_id = fh1.ReadUInt16();
				om.name = get_string(ch1, str_pos, fh1.ReadUInt16());
				break;
			case "MOPO": // 位置アニメーション
				// Object key chunks read a 32-bit count, skip 12 bytes, then read count records of
				// floats. Position keys are x, y, z and frame, 16 bytes each.
				om.pos.nkey = fh1.ReadInt32();
				fh1.skip(12); // skip pad
				var tk = new GsAnimKey3f[om.pos.nkey];
				om.pos.keys = tk;
				for (int i = 0; i < tk.Length; i++) {
					tk[i].x = fh1.ReadSingle();
					tk[i].y = fh1.ReadSingle();
					tk[i].z = fh1.ReadSingle();
					tk[i].frame = fh1.ReadSingle();
				}
				break;
			case "MORS": // 姿勢アニメーション
				// Rotation keys are x, y, z, w and then frame, matching the GsAnimKey4f order used
				// by eval_quat_key.
				om.rot.nkey = fh1.ReadInt32();
				var qk = new GsAnimKey4f[om.rot.nkey];
				fh1.skip(12); // skip pad
				om.rot.keys = qk;
				for (int i = 0; i < qk.Length; i++) {
					qk[i].x = fh1.ReadSingle();
					qk[i].y = fh1.ReadSingle();
					qk[i].z = fh1.ReadSingle();
					qk[i].w = fh1.ReadSingle();
					qk[i].frame = fh1.ReadSingle();
				}
				break;
			case "MOSC": // スケールアニメーション
				om.scl.nkey = fh1.ReadInt32();
				fh1.skip(12); // skip pad
				var sk = new GsAnimKey3f[om.scl.nkey];
				om.scl.keys = sk;
				for (int i = 0; i < sk.Length; i++) {
					sk[i].x = fh1.ReadSingle();
					sk[i].y = fh1.ReadSingle();
					sk[i].z = fh1.ReadSingle();
					sk[i].frame = fh1.ReadSingle();
				}
				break;
			case "MMTL": // マテリアル
				mtm = m_mtl_motion[mno++];
				mtm.flags = fh1.ReadUInt16();
				mtm.mtl_id = fh1.ReadUInt16();
				mtm.name = get_string(ch1, str_pos, fh1.ReadUInt16());
				break;
			case "MMAL": // アルファアニメーション
				// Material key counts are 16-bit and have no 12-byte skip, unlike the object
				// tracks.
				mtm.alpha.nkey = fh1.ReadUInt16();
				var ak = new GsAnimKey1f[mtm.alpha.nkey];
				mtm.alpha.keys = ak;
				for (int i = 0; i < ak.Length; i++) {
					ak[i].x = fh1.ReadSingle();
					ak[i].frame = fh1.ReadSingle();
				}
				break;
			case "MMDI": // ディフューズアニメーション
				break;
			case "MMUV": // UVアニメーション
				// UV keys are x, y and frame, read into GsAnimKey2f for eval_key2f.
				mtm.uv.nkey = fh1.ReadUInt16();
				var uk = new GsAnimKey2f[mtm.uv.nkey];
				mtm.uv.keys = uk;
				for (int i = 0; i < uk.Length; i++) {
					uk[i].x = fh1.ReadSingle();
					uk[i].y = fh1.ReadSingle();
					uk[i].frame = fh1.ReadSingle();
				}
				break;
			case "MOCM": // カメラアニメーション
				break;
			case "MOMO": // モーフィングアニメーション
				break;
			case "MOST": // ストリング領域
				// skip ... この処理は上で行っている
				break;
			default:
				Debug.Log("chank error");
				break;
			}
		}
	}

	private void GsMotionTerm(GsMotion motion)
	{
	}

	public bool Load(string fname)
	{
		Debug.Log("Load model;" + fname);
		m_fname = fname;
		// A null result returns false before MotionInit, leaving the track fields as they were. On
		// success the whole buffer is parsed into this instance.
		var data = Util.falloc(fname);
		if (data == null) {
			Debug.LogError("file not found " + fname);
			return false;
		}
		MotionInit(data);
		return true;
	}

	public void Term()
	{
	}

	private static Dictionary<string, int> switchMap;
}
