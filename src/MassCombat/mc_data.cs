/*
 * Declares row types for the mass-combat data tables: unit stats, processing-order rows, screen
 * ID-map rows, battle-spell rows and their branch rows, effect rows, unit animation timing,
 * background swap rows, and two lookup-table row types. Every type has one constructor that copies
 * its arguments into fields in declared order, and there are no other methods or shared state. All
 * types except MC_SIKI2_DATA are structs copied by value. None of them is marked public, so they
 * have the default internal access.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MassCombat
{
	/// <summary>
	///マスコン部隊データ
	/// </summary>
    struct MC_BUTAI_DATA
	{
        /// <summary>
        /// These Int16 fields hold only -32768 to 32767; an int passed in needs an explicit cast,
        /// and in an unchecked context a larger value wraps instead of failing.
        /// </summary>
        public Int16 b_id; //部隊ID
        public Int16 b_eno; //部隊人数
        public Int16 b_str; //力
        public Int16 b_def; //体力
        public Int16 b_speed; //器用さ
        public Int16 b_wiz; //知力
		
		public MC_BUTAI_DATA(Int16 _b_id,Int16 _b_eno,Int16 _b_str,Int16 _b_def,Int16 _b_speed,Int16 _b_wiz)
		{ b_id = _b_id;b_eno = _b_eno;b_str = _b_str;b_def = _b_def;b_speed = _b_speed;b_wiz = _b_wiz; }
	};
	
	
	/// <summary>
	///処理順テーブル
	/// </summary>
    struct MC_COMCNT_TBL
	{
        public Int16 ccnt;
        public Int16 ca;
        public Int16 cb;
        public Int16 cc;
		public MC_COMCNT_TBL(Int16 _ccnt,Int16 _ca,Int16 _cb,Int16 _cc )
		{ ccnt=_ccnt;ca=_ca;cb=_cb; cc = _cc;}
	};
	
	/// <summary>
	///IDマップテーブル（画面遷移）
	/// </summary>
    struct MC_IDMAP_TBL
	{
        /// <summary>
        /// The constructor takes all eight values in field order, so the evt_flg and sel_flg values
        /// come first and the per-choice ID ide comes last.
        /// </summary>
        public Int16 idflg1;//evt_flg
        public Int16 idflg2;//sel_flg
        public Int16 idcom;
        public Int16 ida;
        public Int16 idb;
        public Int16 idc;
        public Int16 idd;
        public Int16 ide;//選択後の固有処理ＩＤ
		public MC_IDMAP_TBL(Int16 _idflg1,Int16 _idflg2,Int16 _idcom, Int16 _ida, Int16 _idb, Int16 _idc, Int16 _idd, Int16 _ide)
		{ idflg1=_idflg1;idflg2=_idflg2;idcom = _idcom; ida = _ida; idb = _idb; idc = _idc; idd = _idd; ide = _ide; }
	};
	
	/// <summary>
	///MC戦闘魔法データ
	/// </summary>
    struct MC_SIKI_DATA
	{	/// <summary>戦闘魔法ＩＤ</summary>
        /// <summary>
        /// All MC_SIKI_DATA fields are ushort, ranging 0 to 65535; a table value of -1 cannot be
        /// stored without a cast, which wraps it to 65535.
        /// </summary>
        public ushort sno;
		/// <summary>力</summary>
        public ushort sstr;
		/// <summary>体力</summary>
        public ushort sdef;
		/// <summary>器用さ </summary>
        public ushort sspeed;
		/// <summary>知力 </summary>
        public ushort swiz;
		/// <summary>自効果 </summary>
        public ushort sueno;
		/// <summary>コマンド分岐移動</summary>
		public ushort s2no; 
        /// <summary>コマンド分岐移動１</summary>
        public ushort s2no1;
		/// <summary>攻撃側メッセージ </summary>
        public ushort ssmess;
		/// <summary>防御側メッセージ</summary>
        public ushort sdmess;
		public MC_SIKI_DATA(ushort _sno,ushort _sstr,ushort _sdef,ushort _sspeed,ushort _swiz,ushort _sueno,ushort _s2no,ushort _s2no1,ushort _ssmess,ushort _sdmess)
		{ sno = _sno;sstr = _sstr;sdef = _sdef;sspeed = _sspeed;swiz = _swiz;sueno = _sueno;s2no = _s2no; s2no1 = _s2no1; ssmess = _ssmess; sdmess = _sdmess; }
	};
	
	/// <summary>
	/// MC_SIKI2_DATA is a class, not a struct, so copying a variable shares one object and one
	/// s2com array. The field initializer creates the eight-slot array before the constructor body
	/// writes slots 0 through 7.
	/// </summary>
	class MC_SIKI2_DATA
	{
		/// <summary>フォーム</summary>
        public ushort s2form;
		/// <summary>移動先アドレス</summary>
		public ushort s2tadr;
		/// <summary>コマンドタイプ番号</summary>
		public ushort[] s2com = new ushort[8];
		public MC_SIKI2_DATA(ushort _s2form,ushort _s2tadr,ushort _s2com0,ushort _s2com1,ushort _s2com2,ushort _s2com3,ushort _s2com4,ushort _s2com5,ushort _s2com6,ushort _s2com7)
		{ s2form = _s2form; s2tadr = _s2tadr; s2com[0] = _s2com0; s2com[1] = _s2com1; s2com[2] = _s2com2; s2com[3] = _s2com3; s2com[4] = _s2com4; s2com[5] = _s2com5; s2com[6] = _s2com6; s2com[7] = _s2com7; }		
	};
	
	/// <summary>
	///MC効果データ
	/// </summary>
    struct MC_EFECT_DATA
	{
		/// <summary>効果1ＩＤ</summary>
        public ushort e1_no;
        /// <summary>効果1計算</summary>
        public ushort e1_cal;
        /// <summary>効果1状態異常</summary>
        public ushort e1_stsa;
        /// <summary>効果1状態防御</summary>
        public ushort e1_stsb;
        /// <summary>効果1状態寿命</summary>
        public ushort e1_stsc;
        /// <summary>効果1メッセージ</summary>
        public ushort e1_mess;
        /// <summary>効果2メッセージ</summary>
        public ushort e2_mess;
        /// <summary>効果時間</summary>
        public ushort e_timer;
        /// <summary>効果2ＩＤ</summary>
        public ushort e2_no;
        /// <summary>効果2計算</summary>
        public ushort e2_cal;
        /// <summary>効果2状態異常</summary>
        public ushort e2_stsa;
        /// <summary>効果2状態防御</summary>
        public ushort e2_stsb;
        /// <summary>効果2状態寿命</summary>
        public ushort e2_stsc;
        /// <summary>
        /// The arguments follow field order, so e1_mess, e2_mess and e_timer come between the
        /// effect-1 and effect-2 groups; e2_mess is therefore not adjacent to the other effect-2
        /// arguments at a call site.
        /// </summary>
        public MC_EFECT_DATA(ushort _e1_no,ushort _e1_cal,ushort _e1_stsa,ushort _e1_stsb,ushort _e1_stsc,ushort _e1_mess,ushort _e2_mess,ushort _e_timer,ushort _e2_no,ushort _e2_cal,ushort _e2_stsa,ushort _e2_stsb,ushort _e2_stsc)
		{ e1_no = _e1_no;e1_cal = _e1_cal;e1_stsa = _e1_stsa;e1_stsb = _e1_stsb;e1_stsc = _e1_stsc;e1_mess = _e1_mess;e2_mess = _e2_mess;e_timer = _e_timer;e2_no = _e2_no;e2_cal=_e2_cal;e2_stsa=_e2_stsa;e2_stsb=_e2_stsb;e2_stsc=_e2_stsc; }
	};
	
	/// <summary>
	///ユニットアニメーションデータ
	/// </summary>
    struct MC_UNIT_ANM_DATA
	{
		/// <summary>アニメＣＮＴ</summary>
        public Int16 unit_anm_cnt;
		/// <summary>ウエイト</summary>
        public Int16 unit_anm_wait;
		
		
		public MC_UNIT_ANM_DATA(Int16 _unit_anm_cnt,Int16 _unit_anm_wait)
		{ unit_anm_cnt = _unit_anm_cnt;unit_anm_wait = _unit_anm_wait;}
	};
	
	/// <summary>
	///スクリーン背景差し替えデータ
	/// </summary>
    struct MC_SCR_CHG
	{
		/// <summary>スクリーンNO</summary>
        public Int16 scr_no;
		/// <summary>背景パレットNO</summary>
        public Int16 bg_pal_no;
		/// <summary>背景エフェクトNO</summary>
        public Int16 bg_eff_no;
		/// <summary>ID MAP NO</summary>
        public Int16 idmap_no;
		
		
		/// <summary>
		/// The four values are copied as given; nothing here checks that the screen, palette,
		/// effect or ID-map numbers refer to existing entries.
		/// </summary>
		public MC_SCR_CHG(Int16 _scr_no,Int16 _bg_pal_no,Int16 _bg_eff_no,Int16 _idmap_no)
		{ scr_no = _scr_no;bg_pal_no = _bg_pal_no;bg_eff_no=_bg_eff_no;idmap_no = _idmap_no;}
	};
	
	/// <summary>
	///コンピューターシステム用知力低下テーブル
	/// </summary>
    struct MC_COM_WIZ_TBL
	{
        public Int16 wdec;
        public Int16 winc;
		/// <summary>
		/// This table row holds just two Int16 values, wdec and winc, copied in that order.
		/// </summary>
		public MC_COM_WIZ_TBL(Int16 _wdec,Int16 _winc)
		{ wdec = _wdec;winc = _winc;}
	};
	
	/// <summary>
	///命中テーブル
	/// </summary>
    struct MC_HIT_WIZ_TBL
	{
		/// <summary>部隊命中率</summary>
        public Int16 hwiz_hit;
		/// <summary>回避率</summary>
        public Int16 hwiz_def;
		/// <summary>プレイヤー強制無効</summary>
        public Int16 hwiz_non;
		/// <summary>プレイヤー強制失敗</summary>
        public Int16 hwiz_out;
		/// <summary>
		/// The four rates are stored as given Int16 values; no range such as 0 to 100 is enforced
		/// here.
		/// </summary>
		public MC_HIT_WIZ_TBL(Int16 _hwiz_hit,Int16 _hwiz_def,Int16 _hwiz_non,Int16 _hwiz_out)
		{ hwiz_hit = _hwiz_hit;hwiz_def = _hwiz_def;hwiz_non = _hwiz_non;hwiz_out = _hwiz_out;}
	};
}
