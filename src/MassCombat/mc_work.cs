using UnityEngine;

namespace MassCombat
{
	/// <summary>
	///ユニットワーク（値型：save_work / load_work で丸ごとコピーされる）
	/// </summary>
	internal struct MC_my_work
	{
		/// <summary>
		/// Being a struct, a copy taken from an array is separate, so changes must be written back
		/// to the element.
		/// </summary>
		public int uflg;	/* ﾕﾆｯﾄﾌﾗｸﾞ 0x80:消滅 0x40:健在 0x20:撤退 0x01:交戦中 */
		public int usts;	/* ｺﾏﾝﾄﾞ状態 0x01:防御 0x02:維持 0x04:後退 */
		public int ueflg;	/* 効果ﾌﾗｸﾞ */
		public int usiki;	/* 指揮官No */
		public int uid;		/* 部隊番号 */
		public int uwbno;	/* 配置部隊No */
		public int ubno;	/* 部隊ﾃｰﾌﾞﾙNo */
		public int ufno;	/* 所属隊form№ */
		public int ueno;	/* ﾕﾆｯﾄ種類 */
		public int uono;	/* OAMNO */
		public int uosize;	/* 2:大きいﾕﾆｯﾄ */
		public int ux;
		public int uy;
		public int utx;		/* 目標X */
		public int uty;		/* 目標Y */
		public MC_my_retu_x usx;	/* 列重心からのずれ */
		public int usy;		/* 本来のY */
		public int uhp;
		public int uhp1;
		public int ustr;
		public int ustr1;
		public int udef;
		public int udef1;
		public int uspeed;
		public int uspeed1;
		public int uwiz;
		public int uwiz1;
		public int uacc1;	/* 押し戻し */
		public int uacc2;	/* ﾀﾞﾒｰｼﾞ */
		public MC_my_retu_x uacc3;	/* X移動量 */
		public MC_my_retu_x uacc4;	/* Y移動量 */
		public int uacc5;	/* 与ﾀﾞﾒｰｼﾞ */
		//ｱﾆﾒｰｼｮﾝ用
		public int anim_wait;
		public int anim_wait_max;
		public int anim_frame;
		public int anim_frame_max;
		public bool anim_lr;
		//攻撃ｱﾆﾒｰｼｮﾝ
		public int anim2_frame;
		public int anim2_frame_max;
		public int anim2_wait;
		public int anim2_ox;
		public int anim2_oy;
		public int anim2_oam;
		public int anim2_mcobj;
		//描画
		public int m_pri;
		/// <summary>
		/// Worked out from ux/uy on each read and never stored, so copying the work copies only the
		/// map position.
		/// </summary>
		public float screen_x { get { return MCMain.get_screen_x(ux); } }	// 画面上の位置
		public float screen_y { get { return MCMain.get_screen_y(uy); } }
	};

	/// <summary>
	///指揮官ワーク
	/// </summary>
	internal class MC_my_siki
	{
		/// <summary>
		/// MC_my_siki is a class, so assigning one to another variable shares the object, arrays
		/// included.
		/// </summary>
		public int ssiki_no;	//隊indexNo
		public int ssiki_no1;	//隊indexNo1
		public int ssiki_fno;	//陣形No
		public int ssiki_uno;	//指揮官ユニットNo
		public int ssiki_adr;	//指揮官ワーク
		public int ssiki_str;	//軍隊列戦力
		public int ssiki_def;	//軍隊列防禦
		public int ssiki_speed;	//軍隊列速度
		public int ssiki_wiz;	//軍隊列妖術
		public int ssiki_ueno;	//指揮官OAM
		public int ssiki_s2no;	//部隊ｶｳﾝﾄ
		public int ssiki_s2no1;
		public int ssiki_smess;
		public int ssiki_dmess;
		public int ssiki_form;	//陣形変更戦力
		public int ssiki_tadr;	//思考ｱﾄﾞﾚｽ
		/// <summary>
		/// ssiki_com and ssiki_comcnt both have 8 places, one per tactics position.
		/// </summary>
		public int[] ssiki_com = new int[8];	//作戦
		public int[] ssiki_comcnt = new int[8];	//作戦回数
		public int ssiki_strp;	//陣形戦力
		public int ssiki_strp1;	//最初の陣形戦力
		public int ssiki_defp;	//陣形防禦
		public int ssiki_defp1;
		public int ssiki_speedp;	//陣形速度
		public int ssiki_speedp1;
		public int ssiki_sstr;	//陣形戦力更新
		public int ssiki_sdef;
		public int ssiki_sspeed;
		public int ssiki_swiz;
	};

	/// <summary>
	///列ワーク
	/// </summary>
	internal class MC_my_retu
	{
		public int rtcnt;	//所属隊数
		public int rtesc;	//撤退数
		public int rtok;	//健在数
		/// <summary>
		/// This has a fixed room of 16 places.
		/// </summary>
		public int[] rtno = new int[16];	//所属隊
		public int rtx;		//列占有
	};

	/// <summary>
	///ウィンドウワーク
	/// </summary>
	internal class MC_wind_work
	{
		/// <summary>
		/// LINE_MAX sizes both str and font_col, so changing it resizes them together.
		/// </summary>
		public const int LINE_MAX = 16;
		public int x;
		public int y;
		public int w;
		public int h;
		public int type;
		public int type_old;
		public string[] str = new string[LINE_MAX];
		public Color[] font_col = new Color[LINE_MAX];
		/// <summary>
		/// Each window work gets its own three windows when it is made.
		/// </summary>
		public CVariableWindow[] wind = { new CVariableWindow(), new CVariableWindow(), new CVariableWindow() };
	};
}
