/*
 * Builds the starting state of a mass battle from the scenario byte table. init_battle clears
 * every counter and row record, then reads the battle lines, the palette and the map zone for
 * map_no. It then builds the own army twice and the enemy army once. Each own build is taken with
 * mwk1 set to 0 and then 1 and snapshotted with save_work. Per-unit X and Y offsets between the
 * two layouts are written into both snapshots, and the first is restored with load_work. Shared
 * fields such as sadr, mwk1–mwk6, mwk21, mwk31, mwk71 and twk4 carry values from call to call, so
 * call order matters: my_work_make clears both unit arrays and must run before the enemy units are
 * made.
 */
using UnityEngine;

namespace MassCombat{
	public partial class MCMain: MonoBehaviour {
		/// <summary>
		/// Resets per-battle work and builds both armies; map_no must already be set, since
		/// everything read here is found through mc_sinario_vct_tbl[map_no].
		/// </summary>
		void init_battle(){
			font_1st=0;	//ﾌｫﾝﾄ一握り転送ﾌﾗｸﾞ
			my_ucnt=0;	//ﾕﾆｯﾄ所持数
			my_wiz_dam=0;	//我が軍魔法威力
			my_wiz_dam2=0;	//我が軍魔法威力2
			my_count_down=0;	//カウントダウン

			//自軍ｺﾏﾝﾄﾞワーク
			my_com.cmno=0;	//現在のコマンド
			my_com.cmflg=0;	//０ならコマンドチェンジ
			my_com.cmacc1=0;	//ｺﾏﾝﾄﾞ経過時間
			my_com.cmacc2=0;	//ｺﾏﾝﾄﾞ維持鬱陶しさ

			//自軍ｽﾃｰﾀｽﾜｰｸ
			my_usts.udead_cnt=0;	//全滅数
			my_usts.uesc_cnt=0;	//撤退数
			my_usts.uok_cnt=0;	//健在数

			my_keep_cnt=0;	//維持隊数
			my_keep_x1=0;	//維持隊重心左
			my_keep_x2=0;	//維持隊重心右
			my_keep_y=0;	//維持隊重心上下

			my_com_timer=0;	//コマンドタイマー

			//敵軍ｺﾏﾝﾄﾞワーク

			ene_ucnt=0;	//ﾕﾆｯﾄ所持数
			ene_wiz_dam=0;	//敵軍魔法威力
			ene_wiz_dam2=0;	//敵軍魔法威力2
			ene_count_down=0;	//カウントダウン

			ene_com.cmno=0;	//現在のコマンド
			ene_com.cmflg=0;	//０ならコマンドチェンジ
			ene_com.cmacc1=0;	//ｺﾏﾝﾄﾞ経過時間
			ene_com.cmacc2=0;	//ｺﾏﾝﾄﾞ維持鬱陶しさ

			//敵軍ｽﾃｰﾀｽﾜｰｸ
			ene_usts.udead_cnt=0;	//全滅数
			ene_usts.uesc_cnt=0;	//撤退数
			ene_usts.uok_cnt=0;	//健在数

			ene_keep_cnt=0;	//維持隊数
			ene_keep_x1=0;	//維持隊重心左
			ene_keep_x2=0;	//維持隊重心右
			ene_keep_y=0;	//維持隊重心上下

			ene_com_timer=0;	//コマンドタイマー

			spd_flg=0;	//移動先
			str_cnt[0]=0;	//戦闘中部隊統合ワーク
			str_cnt[1]=0;
			str_cnt[2]=0;
			my_update_effect_timer_flg=0;  //弾エフェクト抑制
			ene_update_effect_timer_flg=0;  //弾エフェクト抑制

			for(int i=0; i<my_retu.Length; i++){//自列ワーク
				my_retu[i].rtcnt=0;	//所属隊数
				my_retu[i].rtesc=0;	//撤退数
				my_retu[i].rtok=0;	//健在数
				for(int j=0; j<my_retu[i].rtno.Length; j++){		//所属隊
					my_retu[i].rtno[j]=0;
				}
				my_retu[i].rtx=0;	//列占有
			}
			for(int i=0; i<ene_retu.Length; i++){	//敵列ワーク
				ene_retu[i].rtcnt=0;	//所属隊数
				ene_retu[i].rtesc=0;	//撤退数
				ene_retu[i].rtok=0;	//健在数
				for(int j=0; j<ene_retu[i].rtno.Length; j++){		//所属隊
				 	ene_retu[i].rtno[j]=0;
				}
				ene_retu[i].rtx=0;	//列占有
			}
			for(int i=0; i<name_cnt.Length; i++){		//文字表示ﾜｰｸ
				name_cnt[i]=0;
			}
			for(int i=0; i<16; i++){		//敵ｼﾝｸﾊﾟﾀｰﾝｽﾀｯｸ用
				ene_think_sync_tadr[i]=0;
				temp1_ene_think_sync_tadr[i]=0;
				temp2_ene_think_sync_tadr[i]=0;
			}
			ene_think_sync_cnt=0;
			temp1_ene_think_sync_cnt=0;
			temp2_ene_think_sync_cnt=0;
			for(int i=0; i<29; i++){
				bt_flg0[i]=0;
				bt_timer0[i]=0;
			}

			// sadr is the start of this map's scenario record; every read below is an offset from
			// it, and it is moved to the enemy record and back further down.
			sadr=mc_sinario_vct_tbl[map_no];
			int wk = mc_sinario_data[sadr+23];
			// Bit 0x40 of scenario byte 23 sets bits 128 and 256 of battle_sts (384 = 128 + 256);
			// other bits of battle_sts are kept.
			if ((wk & 0x40) != 0) {//カースダンジョン？
				battle_sts |= 384;
			}
			ene_dead_line= mc_sinario_data[sadr+13];//全滅ﾗｲﾝ
			ene_safe_line= ene_dead_line+4;//敵安全ﾗｲﾝ
			ene_ok_line= mc_sinario_data[sadr+15];//敵健在ﾗｲﾝ
			my_dead_line= mc_sinario_data[sadr+14];//味方全滅ﾗｲﾝ
			my_safe_line= my_dead_line-8;//味方安全ﾗｲﾝ
			my_ok_line= mc_sinario_data[sadr+16];//味方健在ﾗｲﾝ

			//pal
			int wk1 = mc_sinario_data[sadr+21];
			int wk2 = mc_sinario_data[sadr+22];
			for(int i=0; i<3; i++){
				m_unit_pal_tbl[i] = mc_unit_pal_data[wk1*3+i];
				m_unit_pal_tbl[i+3] = mc_unit_pal_data[wk2*3+i];
			}

			// Byte 12 is the map ID handed to idmap_set; the own commander number is then taken
			// from id2, which idmap_set does not write.
			int i1 = mc_sinario_data[sadr+12];	//ﾏｯﾌﾟID
			idmap_set(i1);		//ﾏｯﾌﾟIDからｿﾞｰﾝﾃﾞｰﾀ抽出
			int i2 = id2; 			//我が軍
			my_siki.ssiki_no = my_siki.ssiki_no1 = i2;

			//通常の状態(mwk1=0)で味方部隊を生成
			mwk1=0;
			my_work_make();
			my_max_set();

			twk3=my_siki.ssiki_form;

			save_work( tmp1 );

			// Second pass with mwk1 = 1 rebuilds from scratch, since my_work_make clears all 40
			// slots again; twk31 and tmp2 keep this layout.
			mwk1=1;
			my_work_make();
			my_max_set();

			twk31=my_siki.ssiki_form;

			save_work( tmp2 );

			// For each unit, uacc3 holds the ux distance between the two layouts and uacc4 the usy
			// distance, as a magnitude in xval and a direction in xlr: the snapshot whose
			// coordinate is larger or equal gets xlr 1, the other 0. Example: ux 40 in tmp1 and 52
			// in tmp2 gives ii = -12, so tmp1 gets xlr 0, tmp2 xlr 1, and both xval 12. The count
			// is my_ucnt from the second pass.
			mwk1 = my_ucnt;
			for(int i=0; i<mwk1; i++){
				tmp1.my_unit[i].uacc3.xlr = 1;
				tmp2.my_unit[i].uacc3.xlr = 0;
				int ii = tmp1.my_unit[i].ux - tmp2.my_unit[i].ux;
				if(ii < 0){ 
					tmp1.my_unit[i].uacc3.xlr = 0;
					tmp2.my_unit[i].uacc3.xlr = 1;
					ii = tmp2.my_unit[i].ux - tmp1.my_unit[i].ux;
				}
				tmp1.my_unit[i].uacc3.xval = ii;
				tmp2.my_unit[i].uacc3.xval = ii;

				tmp1.my_unit[i].uacc4.xlr = 1;
				tmp2.my_unit[i].uacc4.xlr = 0;
				ii = tmp1.my_unit[i].usy - tmp2.my_unit[i].usy;
				if(ii < 0){ 
					tmp1.my_unit[i].uacc4.xlr = 0;
					tmp2.my_unit[i].uacc4.xlr = 1;
					ii = tmp2.my_unit[i].usy - tmp1.my_unit[i].usy;
				}
				tmp1.my_unit[i].uacc4.xval = ii;
				tmp2.my_unit[i].uacc4.xval = ii;
			}
			// Makes the mwk1 = 0 layout, now carrying the offsets, the live own army before unit
			// pointers are set.
			load_work( tmp1 );

			unit_point_set(ref my_unit, my_ucnt);

			int sa;

			// The enemy header follows the own team records, which are twk4 byte pairs starting at
			// scenario byte 27. Example: sadr = S and twk4 = 3 read the enemy commander at S+33,
			// mwk2 at S+34 and the team count at S+35, and leave sa = S+9, so enemy team records
			// start at S+36 through the same +27 offset unit_make uses.
			sa = sadr+( twk4<<1);
			sa--;
			ene_siki.ssiki_no=mc_sinario_data[28+sa];	//敵隊指揮官
			ene_siki.ssiki_no1=ene_siki.ssiki_no;
			// Set after my_work_make, which resets usiki to 255, and before unit_make(1), which
			// does not touch usiki.
			ene_unit[0].usiki=ene_siki.ssiki_no;
			sa++;
			oamno=45;	//OAMｵﾌｾｯﾄ
			// mwk2 is later passed to siki_unit_make as the mc_butai_data index for the
			// commander's stats.
			mwk2=mc_sinario_data[28+sa];	//ﾕﾆｯﾄ種類数
			sa++;
			mwk3=mc_sinario_data[28+sa];	//	隊数
			sa+=2;
			sadr1=sadr;		//味方ｼﾅﾘｵﾃﾞｰﾀｱﾄﾞﾚｽ
			sadr2=sa;		//敵ｼﾅﾘｵﾃﾞｰﾀｱﾄﾞﾚｽ
			sadr=sa;		//ｼﾅﾘｵﾃﾞｰﾀ


			// unit_make leaves the total unit count in mwk1 and the number of non-empty teams in
			// mwk31, both read just below. A commander value of 255 or more means no commander, so
			// unit 0 keeps its team stats.
			unit_make(1);		//敵ﾕﾆｯﾄ作成
			if(ene_siki.ssiki_no < 255){
				siki_unit_make( mwk2,	1 );//指揮官生成
			}
//ユニット数の計算
			ene_ucnt=mwk1;		//ﾕﾆｯﾄの数
			ene_ucnt1=mwk1;	//最初のﾕﾆｯﾄの数
			ene_uanm_cnt=mwk31;	//部隊数保存

			ene_siki.ssiki_uno=0;		//指揮官ﾕﾆｯﾄ番号
			ene_siki.ssiki_adr=0;		//指揮官ﾕﾆｯﾄｱﾄﾞﾚｽ

			ene_form_make();		//敵隊形生成
			ene_unit_set();		//敵隊列・ﾕﾆｯﾄ設定
			ene_retu_chk();		//敵隊列登録状態チェック
			ene_retu_x_calc();		//敵隊列の列重心計算
			ene_unit_x_calc();		//敵ﾕﾆｯﾄの列重心計算

			ene_max_set();		//軍の最大値

			ene_unit_left();

			unit_point_set(ref ene_unit, ene_ucnt);	//敵味方ﾕﾆｯﾄが出揃ったのでﾎﾟｲﾝﾀ設定

			// Puts sadr back on the own record; the enemy record start stays in sadr2.
			sadr=sadr1;		//自軍隊列再生用


			//自軍の各値
			my_value_chk();

			// my_value1 and ene_value1 keep the values computed at battle start.
			my_value1 = my_value;

			//敵の各値
			ene_value_chk();

			ene_value1 = ene_value;
		}

		/// <summary>
		/// Copies the own army's row table, formation positions, row centers, commander work and
		/// unit array into work; load_work copies the same fields back, so the two must list the
		/// same fields. The rtno copy uses a fixed 16 entries per row rather than rtno.Length.
		/// </summary>
		void save_work(MC_save_work work){
			work.my_retu_cnt=my_retu_cnt;	//	我が軍列数
			for(int i=0; i<my_retu.Length; i++){	//自列ワーク
				work.my_retu[i].rtcnt = my_retu[i].rtcnt;	//所属隊数
				work.my_retu[i].rtok = my_retu[i].rtok;	//健在数
				work.my_retu[i].rtesc = my_retu[i].rtesc;	//撤退数
				for(int j=0; j<16; j++){		//所属隊
					work.my_retu[i].rtno[j]=my_retu[i].rtno[j];
				}
				work.my_retu[i].rtx=my_retu[i].rtx;	//列占有
			}
			work.my_form_cnt=my_form_cnt;	//先頭列の兵数

			for(int i=0; i<my_form_adr.Length; i++){
				work.my_form_adr[i] = my_form_adr[i];//隊数ﾃｰﾌﾞﾙ
			}
			for(int i=0; i<my_form.Length; i++){	//列の兵数ﾃｰﾌﾞﾙ
				work.my_form[i] = my_form[i];
			}
			for(int i=0; i<my_retu_x.Length; i++){	//列重心
				work.my_retu_x[i] = my_retu_x[i];
			}

			//自軍隊列ワーク
			work.my_siki.ssiki_no=my_siki.ssiki_no;		//隊indexNo
			work.my_siki.ssiki_no1=my_siki.ssiki_no1;		//隊indexNo1
			work.my_siki.ssiki_fno=my_siki.ssiki_fno;		//陣形No
			work.my_siki.ssiki_uno=my_siki.ssiki_uno;		//指揮官ユニットNo
			work.my_siki.ssiki_adr=my_siki.ssiki_adr;		//指揮官ワーク
			work.my_siki.ssiki_str=my_siki.ssiki_str;		//軍隊列戦力
			work.my_siki.ssiki_def=my_siki.ssiki_def;		//軍隊列防禦
			work.my_siki.ssiki_speed=my_siki.ssiki_speed;	//軍隊列速度
			work.my_siki.ssiki_wiz=my_siki.ssiki_wiz;		//軍隊列妖術
			work.my_siki.ssiki_ueno=my_siki.ssiki_ueno;	//指揮官OAM
			work.my_siki.ssiki_s2no=my_siki.ssiki_s2no;	//部隊ｶｳﾝﾄ
			work.my_siki.ssiki_s2no1=my_siki.ssiki_s2no1;	//部隊ｶｳﾝﾄ
			work.my_siki.ssiki_smess=my_siki.ssiki_smess;
			work.my_siki.ssiki_dmess=my_siki.ssiki_dmess;
			work.my_siki.ssiki_form=my_siki.ssiki_form;	//陣形変更戦力
			work.my_siki.ssiki_tadr=my_siki.ssiki_tadr;

			for(int i=0; i<8; i++){
				work.my_siki.ssiki_com[i]=my_siki.ssiki_com[i];
				work.my_siki.ssiki_comcnt[i]=my_siki.ssiki_comcnt[i];
			}
			work.my_siki.ssiki_strp=my_siki.ssiki_strp;			//陣形戦力
			work.my_siki.ssiki_strp1=my_siki.ssiki_strp1;			//最初の陣形戦力
			work.my_siki.ssiki_defp=my_siki.ssiki_defp;			//陣形防禦
			work.my_siki.ssiki_defp1=my_siki.ssiki_defp1;			//最初の陣形防禦
			work.my_siki.ssiki_speedp=my_siki.ssiki_speedp;		//陣形速度
			work.my_siki.ssiki_speedp1=my_siki.ssiki_speedp1;		//最初の陣形速度
			work.my_siki.ssiki_sstr=my_siki.ssiki_sstr;		//陣形戦力更新
			work.my_siki.ssiki_sdef=my_siki.ssiki_sdef;		//陣形防禦更新
			work.my_siki.ssiki_sspeed=my_siki.ssiki_sspeed;		//陣形速度更新
			work.my_siki.ssiki_swiz=my_siki.ssiki_swiz;		//陣形妖術更新

			for(int i=0; i<my_unit.Length; i++){	//ユニットワーク
				work.my_unit[i]=my_unit[i];
			}
		}


		/// <summary>
		/// Inverse of save_work: overwrites the live own army with the snapshot; enemy work is not
		/// touched.
		/// </summary>
		void load_work(MC_save_work work){
			my_retu_cnt = work.my_retu_cnt;	//	我が軍列数
			for(int i=0; i<my_retu.Length; i++){	//自列ワーク
				my_retu[i].rtcnt=work.my_retu[i].rtcnt;	//所属隊数
				my_retu[i].rtok=work.my_retu[i].rtok;	//健在数
				my_retu[i].rtesc=work.my_retu[i].rtesc;	//撤退数
				for(int j=0; j<16; j++){		//所属隊
					my_retu[i].rtno[j] = work.my_retu[i].rtno[j];
				}
				my_retu[i].rtx=work.my_retu[i].rtx;	//列占有
			}
			my_form_cnt=work.my_form_cnt;	//先頭列の兵数

			for(int i=0; i<my_form_adr.Length; i++){
				my_form_adr[i] = work.my_form_adr[i];//隊数ﾃｰﾌﾞﾙ
			}
			for(int i=0; i<my_form.Length; i++){	//列の兵数ﾃｰﾌﾞﾙ
				my_form[i] = work.my_form[i];
			}
			for(int i=0; i<my_retu_x.Length; i++){	//列重心
				my_retu_x[i] = work.my_retu_x[i];
			}

			//自軍隊列ワーク
			my_siki.ssiki_no=work.my_siki.ssiki_no;		//隊indexNo
			my_siki.ssiki_no1=work.my_siki.ssiki_no1;		//隊indexNo1
			my_siki.ssiki_fno=work.my_siki.ssiki_fno;		//陣形No
			my_siki.ssiki_uno=work.my_siki.ssiki_uno;		//指揮官ユニットNo
			my_siki.ssiki_adr=work.my_siki.ssiki_adr;		//指揮官ワーク
			my_siki.ssiki_str=work.my_siki.ssiki_str;		//軍隊列戦力
			my_siki.ssiki_def=work.my_siki.ssiki_def;		//軍隊列防禦
			my_siki.ssiki_speed=work.my_siki.ssiki_speed;	//軍隊列速度
			my_siki.ssiki_wiz=work.my_siki.ssiki_wiz;		//軍隊列妖術
			my_siki.ssiki_ueno=work.my_siki.ssiki_ueno;	//指揮官OAM
			my_siki.ssiki_s2no=work.my_siki.ssiki_s2no;	//部隊ｶｳﾝﾄ
			my_siki.ssiki_s2no1=work.my_siki.ssiki_s2no1;	//部隊ｶｳﾝﾄ
			my_siki.ssiki_smess=work.my_siki.ssiki_smess;
			my_siki.ssiki_dmess=work.my_siki.ssiki_dmess;
			my_siki.ssiki_form=work.my_siki.ssiki_form;	//陣形変更戦力
			my_siki.ssiki_tadr=work.my_siki.ssiki_tadr;

			for(int i=0; i<8; i++){
				my_siki.ssiki_com[i]=work.my_siki.ssiki_com[i];
				my_siki.ssiki_comcnt[i]=work.my_siki.ssiki_comcnt[i];
			}
			my_siki.ssiki_strp=work.my_siki.ssiki_strp;			//陣形戦力
			my_siki.ssiki_strp1=work.my_siki.ssiki_strp1;			//最初の陣形戦力
			my_siki.ssiki_defp=work.my_siki.ssiki_defp;			//陣形防禦
			my_siki.ssiki_defp1=work.my_siki.ssiki_defp1;			//最初の陣形防禦
			my_siki.ssiki_speedp=work.my_siki.ssiki_speedp;		//陣形速度
			my_siki.ssiki_speedp1=work.my_siki.ssiki_speedp1;		//最初の陣形速度
			my_siki.ssiki_sstr=work.my_siki.ssiki_sstr;		//陣形戦力更新
			my_siki.ssiki_sdef=work.my_siki.ssiki_sdef;		//陣形防禦更新
			my_siki.ssiki_sspeed=work.my_siki.ssiki_sspeed;		//陣形速度更新
			my_siki.ssiki_swiz=work.my_siki.ssiki_swiz;		//陣形妖術更新

			for(int i=0; i<my_unit.Length; i++){	//ユニットワーク
				my_unit[i]=work.my_unit[i];
			}
		}

		/// <summary>
		/// Each map ID owns a 128-byte block of mc_idmap_data; e.g. no = 3 copies bytes 384–511
		/// into idmap, while idmap2 is filled with 255.
		/// </summary>
		void idmap_set(int no){//ﾏｯﾌﾟIDからｿﾞｰﾝﾃﾞｰﾀ抽出
			int i = no* 128;
			for(int j = 0; j < 128; j ++){
				idmap[j] = mc_idmap_data[i + j];
				idmap2[j] = 255;
			}
		}

		/// <summary>
		/// Resets all 40 own and enemy unit slots, then builds the own units, commander and
		/// formation from the record at sadr. mwk1 is kept in twk1 and restored after unit_make,
		/// which reuses mwk1 for the unit count.
		/// </summary>
		void my_work_make(){//自軍のワーク生成
			twk1 = mwk1;
			for(int i=0; i<40; i++){
				// uflg 128 marks a slot unused; unit_make sets it to 0 for each slot it fills, so
				// slots past the unit count stay 128.
				my_unit[i].uflg = 128;//消す
				my_unit[i].usts = 0;
				my_unit[i].ueflg = 0;
				my_unit[i].usiki = 255;
				my_unit[i].uid = 0;
				my_unit[i].uwbno = 0;
				my_unit[i].ubno = 0;
				my_unit[i].ufno = 255;
				my_unit[i].ueno = 0;
				my_unit[i].uono = 0;
				my_unit[i].uosize = 0;
				my_unit[i].ux = 0;
				my_unit[i].uy = 0;
				my_unit[i].utx = 0;
				my_unit[i].uty = 0;
				my_unit[i].usx.xlr = 0;
				my_unit[i].usx.xval = 0;
				my_unit[i].usy = 0;
				my_unit[i].uhp = 0;
				my_unit[i].uhp1 = 0;
				my_unit[i].ustr = 0;
				my_unit[i].ustr1 = 0;
				my_unit[i].udef = 0;
				my_unit[i].udef1 = 0;
				my_unit[i].uspeed = 0;
				my_unit[i].uspeed1 = 0;
				my_unit[i].uwiz = 0;
				my_unit[i].uwiz1 = 0;
				my_unit[i].uacc1 = 0;
				my_unit[i].uacc2 = 0;
				my_unit[i].uacc3.xlr = 0;
				my_unit[i].uacc3.xval = 0;
				my_unit[i].uacc4.xlr = 0;
				my_unit[i].uacc4.xval = 0;
				my_unit[i].uacc5 = 0;
	//ｱﾆﾒｰｼｮﾝ用
				my_unit[i].anim_wait = 0;
				my_unit[i].anim_wait_max = 0;
				my_unit[i].anim_frame = 0;
				my_unit[i].anim_frame_max = 0;
				// Own units start with anim_lr true, enemy units with false.
				my_unit[i].anim_lr = true;

	//攻撃ｱﾆﾒｰｼｮﾝ
				my_unit[i].anim2_frame = 0;
				my_unit[i].anim2_frame_max = 2;
				my_unit[i].anim2_wait = 0;
				my_unit[i].anim2_ox = 0;
				my_unit[i].anim2_oy = 0;
				my_unit[i].anim2_oam = 0;
				my_unit[i].anim2_mcobj = 0;

				ene_unit[i].uflg = 128;//消す
				ene_unit[i].usts = 0;
				ene_unit[i].ueflg = 0;
				ene_unit[i].usiki = 255;
				ene_unit[i].uid = 0;
				ene_unit[i].uwbno = 0;
				ene_unit[i].ubno = 0;
				ene_unit[i].ufno = 255;
				ene_unit[i].ueno = 0;
				ene_unit[i].uono = 0;
				ene_unit[i].uosize = 0;
				ene_unit[i].ux = 0;
				ene_unit[i].uy = 0;
				ene_unit[i].utx = 0;
				ene_unit[i].uty = 0;
				ene_unit[i].usx.xlr = 0;
				ene_unit[i].usx.xval = 0;
				ene_unit[i].usy = 0;
				ene_unit[i].uhp = 0;
				ene_unit[i].uhp1 = 0;
				ene_unit[i].ustr = 0;
				ene_unit[i].ustr1 = 0;
				ene_unit[i].udef = 0;
				ene_unit[i].udef1 = 0;
				ene_unit[i].uspeed = 0;
				ene_unit[i].uspeed1 = 0;
				ene_unit[i].uwiz = 0;
				ene_unit[i].uwiz1 = 0;
				ene_unit[i].uacc1 = 0;
				ene_unit[i].uacc2 = 0;
				ene_unit[i].uacc3.xlr = 0;
				ene_unit[i].uacc3.xval = 0;
				ene_unit[i].uacc4.xlr = 0;
				ene_unit[i].uacc4.xval = 0;
				ene_unit[i].uacc5 = 0;
	//ｱﾆﾒｰｼｮﾝ用
				ene_unit[i].anim_wait = 0;
				ene_unit[i].anim_wait_max = 0;
				ene_unit[i].anim_frame = 0;
				ene_unit[i].anim_frame_max = 0;
				ene_unit[i].anim_lr = false;

	//攻撃ｱﾆﾒｰｼｮﾝ
				ene_unit[i].anim2_frame = 0;
				ene_unit[i].anim2_frame_max = 2;
				ene_unit[i].anim2_wait = 0;
				ene_unit[i].anim2_ox = 0;
				ene_unit[i].anim2_oy = 0;
				ene_unit[i].anim2_oam = 0;
				ene_unit[i].anim2_mcobj = 0;
			}

			oamno=85;//自軍の場合は85
			// Byte 25 is used as the commander's mc_butai_data index and byte MCEND as the team
			// count; twk4 keeps that count because init_battle needs it to find the enemy header.
			mwk2 = mc_sinario_data[sadr + 25];		//ﾕﾆｯﾄ種類数
			mwk3 = mc_sinario_data[sadr + MCEND];		//	隊数
			twk4 = mwk3;
			unit_make( 0 );
	//我が軍隊列作成
			my_unit[0].usiki=my_siki.ssiki_no;
			// Unit 0 doubles as the commander: when the number is below 255 its team stats are
			// overwritten by siki_unit_make.
			if(my_unit[0].usiki < 255){
				siki_unit_make( mwk2,	0 );//指揮官生成
			}
			my_ucnt=my_ucnt1=mwk1;		//ﾕﾆｯﾄの数
			my_uanm_cnt=mwk31;			//部隊数
			my_siki.ssiki_uno=0;			//指揮官ﾕﾆｯﾄ
			my_siki.ssiki_adr=0;			//指揮官ﾕﾆｯﾄｱﾄﾞﾚｽ

			mwk1 = twk1;

			// my_form_make divides my_ucnt among formation positions, so the count must be set
			// first.
			my_form_make();				//隊形構築
			my_unit_set();					//隊列・ﾕﾆｯﾄ設定
			my_retu_chk();					//隊列登録状態チェック
			my_retu_x_calc();				//隊列の列重心計
			my_unit_x_calc();				//ﾕﾆｯﾄの列重心計算
		}

		/// <summary>
		/// Walks mwk3 two-byte team records at sadr+27 and sadr+28 and fills unit slots from 0
		/// upward, team after team; type 0 fills my_unit and any other value ene_unit. mwk21 counts
		/// every team, including empty ones, so uwbno is the team's index in the record, while
		/// mwk31 counts only teams that produced units.
		/// </summary>
		void unit_make( int type ){//自軍・敵軍のﾕﾆｯﾄ作成
			int uno = 0;//何番のﾕﾆｯﾄ作るか
			int ss = 0;
			mwk1=0;
			mwk21=0;
			mwk31=0;	//部隊数

			for(int i=0; i<mwk3; i++){//mwk3は隊数
				mwk6 = unit_cnt_get( type, sadr + ss,	mwk21 );//部隊のﾕﾆｯﾄ数取得。mwk21(ｶｳﾝﾀ)
				mwk1 = mwk1 + mwk6;//ﾕﾆｯﾄ数
				if(mwk6 > 0){//部隊今何ユニットつぐれたか
					mwk31++;//部隊数
					mwk71 = mc_sinario_data[sadr + ss + 27];
					int sck = mc_sinario_data[sadr + ss + 28];
					// When bit 64 of byte 28 is set and the party flag for this butai index is 0,
					// the team uses mc_butai_data entry 0 instead.
					if((sck & 64) != 0 && GameCore.m_partyWork._combat_unitflag[mwk71] == 0){//生存しているキャラか
						mwk71 = 0;
					}
					for(int k = 0; k < mwk6; k++){//部隊に規定ユニットを詰め込む

						if(type == 0){//味方ユニット作成

							my_unit[uno].uflg = 0;//ﾕﾆｯﾄﾌﾗｸﾞ
							my_unit[uno].uwbno = mwk21;//ﾕﾆｯﾄ配置部隊No
							my_unit[uno].ubno = mwk71;//部隊ﾃｰﾌﾞﾙ	mc_sinario_data[27,33~]
							my_unit[uno].uid = mc_butai_data[mwk71].b_id;//部隊番号
							// OAM numbers are 85 + slot for own units and 45 + slot for enemy
							// units; unit types 30 and above get uosize 2.
							my_unit[uno].uono = 85 + uno;//OAMNO
							my_unit[uno].uosize = 0;
							my_unit[uno].ueno = mc_butai_data[mwk71].b_eno;//ﾕﾆｯﾄ種類(戦士、弓兵、魔道士)	idから決まる。
							if (my_unit[uno].ueno >= 30) {
								my_unit[uno].uosize = 2;
							}
							// HP starts at 128, str and def at their table values, each plus the
							// DebugMenu add value and clamped to 0..255; speed and wiz are copied
							// unchanged.
							int wk_hp=128;
							my_unit[uno].uhp = wk_hp;//体力
							my_unit[uno].uhp1 = wk_hp;
							my_unit[uno].uhp = my_unit[uno].uhp1 = Mathf.Clamp(wk_hp + DebugMenu.m_mass_add_hp, 0, 255);
							wk_hp = mc_butai_data[mwk71].b_str;
							my_unit[uno].ustr = wk_hp;
							my_unit[uno].ustr1 = wk_hp;
							my_unit[uno].ustr = my_unit[uno].ustr1 = Mathf.Clamp(wk_hp + DebugMenu.m_mass_add_str, 0, 255);
							wk_hp = mc_butai_data[mwk71].b_def;
							// Defence bonus by id1: +12 for 3 or 4, +14 for 18, 20 or MESS_DROW,
							// applied before the add and clamp; e.g. b_def 250 with id1 = 18 gives
							// 264, clamped to 255 when the add is 0.
							if (id1 == 3 || id1 == 4) {//防御+12する
								wk_hp = wk_hp + 12;
							}
							if (id1 == 18 || id1 == MESS_DROW || id1 == 20) {//防御+14する
								wk_hp = wk_hp + 14;
							}
							my_unit[uno].udef = wk_hp;
							my_unit[uno].udef1 = wk_hp;
							my_unit[uno].udef = my_unit[uno].udef1 = Mathf.Clamp(wk_hp + DebugMenu.m_mass_add_def, 0, 255);
							wk_hp = mc_butai_data[mwk71].b_speed;
							my_unit[uno].uspeed = wk_hp;
							my_unit[uno].uspeed1 = wk_hp;
							wk_hp = mc_butai_data[mwk71].b_wiz;
							my_unit[uno].uwiz = wk_hp;
							my_unit[uno].uwiz1 = wk_hp;
							//ｱﾆﾒｰｼｮﾝ用
							my_unit[uno].anim_wait = 0;
							// Only the low 5 bits of unit_anm_wait are used, so anim_wait_max is
							// 0..31.
							my_unit[uno].anim_wait_max = mc_unit_anm_data[my_unit[uno].ueno].unit_anm_wait & 31;
							my_unit[uno].anim_frame = 0;
							my_unit[uno].anim_frame_max = mc_unit_anm_data[my_unit[uno].ueno].unit_anm_cnt;
						}else{//敵ユニット作成

							ene_unit[uno].uflg = 0;//ﾕﾆｯﾄﾌﾗｸﾞ
							ene_unit[uno].uwbno = mwk21;//ﾕﾆｯﾄ配置部隊No
							ene_unit[uno].ubno = mwk71;//部隊ﾃｰﾌﾞﾙ	mc_sinario_data[27,33~]
							ene_unit[uno].uid = mc_butai_data[mwk71].b_id;
							ene_unit[uno].uono = 45 + uno;//OAMNO
							ene_unit[uno].uosize = 0;
							ene_unit[uno].ueno = mc_butai_data[mwk71].b_eno;//ﾕﾆｯﾄ種類
							if (ene_unit[uno].ueno >= 30) {
								ene_unit[uno].uosize = 2;
							}
							// Enemy units get the same base values but no id1 bonus, no DebugMenu
							// adds and no clamp.
							int wk_hp = 128;
							ene_unit[uno].uhp = wk_hp;//体力
							ene_unit[uno].uhp1 = wk_hp;
							wk_hp = mc_butai_data[mwk71].b_str;
							ene_unit[uno].ustr = wk_hp;
							ene_unit[uno].ustr1 = wk_hp;
							wk_hp = mc_butai_data[mwk71].b_def;
							ene_unit[uno].udef = wk_hp;
							ene_unit[uno].udef1 = wk_hp;
							wk_hp = mc_butai_data[mwk71].b_speed;
							ene_unit[uno].uspeed = wk_hp;
							ene_unit[uno].uspeed1 = wk_hp;
							wk_hp = mc_butai_data[mwk71].b_wiz;
							ene_unit[uno].uwiz = wk_hp;
							ene_unit[uno].uwiz1 = wk_hp;
							//ｱﾆﾒｰｼｮﾝ用
							ene_unit[uno].anim_wait = 0;
							ene_unit[uno].anim_wait_max = mc_unit_anm_data[ene_unit[uno].ueno].unit_anm_wait & 31;
							ene_unit[uno].anim_frame = 0;
							ene_unit[uno].anim_frame_max = mc_unit_anm_data[ene_unit[uno].ueno].unit_anm_cnt;
						}
						uno++;
					}
				}
				// ss advances by 2 for every team, even one that produced no units.
				ss = ss + 2;
				mwk21++;
			}
		}

		/// <summary>
		/// With bit 64 cleared, the low six bits of byte 28 are the unit count; e.g. 0x45 gives 5.
		/// If bit 128 is set, the count comes instead from my_butai or ene_butai at team index bno,
		/// chosen by type.
		/// </summary>
		int unit_cnt_get( int type, int ofs, int bno ){//部隊のﾕﾆｯﾄ数
			int mw = mc_sinario_data[ofs + 28];
			mw &= 191;			//隠し部隊のﾌﾗｸﾞ削除
			if((mw & 128) != 0){		//無作為隊か？
				if(type == 0){
					mw = my_butai[bno];
				}else{
					mw = ene_butai[bno];
				}
			}
			return mw;
		}

		/// <summary>
		/// Overwrites slot 0 of the chosen side with the stats of mc_butai_data entry bno, using HP
		/// 255 instead of 128.
		/// </summary>
		void siki_unit_make( int bno, int type ){
			int mw1;
			if(type == 0){//自軍
				my_unit[0].uid = mc_butai_data[bno].b_id;
				my_unit[0].uhp = my_unit[0].uhp1 = 255;
				my_unit[0].ustr = my_unit[0].ustr1 = mw1 = mc_butai_data[bno].b_str;
				my_unit[0].udef = my_unit[0].udef1 = mw1 = mc_butai_data[bno].b_def;
				my_unit[0].uspeed = my_unit[0].uspeed1 = mw1 = mc_butai_data[bno].b_speed;
				my_unit[0].uwiz = my_unit[0].uwiz1 = mw1 = mc_butai_data[bno].b_wiz;
			}else{
				ene_unit[0].uid = mc_butai_data[bno].b_id;
				ene_unit[0].uhp = ene_unit[0].uhp1 = 255;
				ene_unit[0].ustr = ene_unit[0].ustr1 = mw1 = mc_butai_data[bno].b_str;
				ene_unit[0].udef = ene_unit[0].udef1 = mw1 = mc_butai_data[bno].b_def;
				ene_unit[0].uspeed = ene_unit[0].uspeed1 = mw1 = mc_butai_data[bno].b_speed;
				ene_unit[0].uwiz = ene_unit[0].uwiz1 = mw1 = mc_butai_data[bno].b_wiz;
			}
		}

		/// <summary>
		/// Reads the formation record picked by ssiki_form: 8 header bytes, then two mask bytes per
		/// row, then my_form_cnt position pairs, then one weight byte per position, then one kind
		/// byte per position. Units are spread over positions by weight, and the commander is
		/// placed in its position by ssiki_fno.
		/// </summary>
		void my_form_make(){//我が軍隊形生成
			my_siki_data_set();		//指揮官のﾃﾞｰﾀｶﾞﾜｰｸｴﾘｱにｺﾋﾟｰ
			int sa = my_siki.ssiki_form;		//戦力値から陣形決定
			sa = mc_form_vct_tbl[sa];		//陣形ﾃｰﾌﾞﾙｱﾄﾞﾚｽに変える
			my_siki.ssiki_strp = mc_form_data[sa];		//陣形戦力取得
			my_siki.ssiki_strp1 = mc_form_data[sa+1];		//最初の陣形戦力
			my_siki.ssiki_defp = mc_form_data[sa+2];		//陣形防御取得
			my_siki.ssiki_defp1 = mc_form_data[sa+3];		//最初の陣形防御
			my_siki.ssiki_speedp = mc_form_data[sa+4];		//陣形速度取得
			my_siki.ssiki_speedp1 = mc_form_data[sa+5];		//最初の陣形速度
			my_siki.ssiki_fno = mc_form_data[sa+6];		//我が軍陣形No取得
			mwk2=my_retu_cnt=mc_form_data[sa+7];			//列数取得
			sa = sa + 8;				//列情報ｱﾄﾞﾚｽに
			//隊列に隊を登録
			for( int i=0; i<mwk2; i++ ){
				mwk3=0;		//列の所属隊数
				mwk4=0;		//隊form№
				// Each row's two bytes form a 16-bit mask, low byte first; every set bit k adds
				// team k to the row. Example: bytes 0x05, 0x00 give mask 5, so teams 0 and 2 and
				// rtcnt 2.
				mwk5=mc_form_data[sa+1];		//マップ情報取得
				mwk5<<=8;//<<はｼﾌﾄ演算で左に8ﾋﾞｯﾄずらす
				mwk5|=mc_form_data[sa];//｜論理和
				while(mwk5!=0){
					if((mwk5&1)!=0){//配置ﾋﾞｯﾄ確認
						my_retu[i].rtno[mwk3]=mwk4;//配置部隊
						mwk3++;
					}
					mwk4++;
					mwk5>>=1;
				}
				my_retu[i].rtcnt=mwk3;//所属隊数
				my_retu[i].rtok=0;
				my_retu[i].rtesc=0;
				sa+=2;
			}
			my_keep_x1=0;		//維持隊列左端
			my_keep_x2=0;		//維持隊列右端
			my_keep_y=0;		//維持隊列上下端
			my_form_cnt=mc_form_data[sa];//先頭列の兵数
			mwk2=my_form_cnt;
			sa++;
			for(int i=0; i<mwk2; i++){
				// X keeps the MY_GRAF_EX bits shifted right one; Y is the low nibble times 8, e.g.
				// 0x03 gives fay 24.
				my_form_adr[i].fax=(mc_form_data[sa]&MY_GRAF_EX)>>1;
				my_form_adr[i].fay=(mc_form_data[sa]&0xf)<<3;
				my_form_adr[i].faxx=(mc_form_data[sa+1]&MY_GRAF_EX)>>1;
				my_form_adr[i].fayy=(mc_form_data[sa+1]&0xf)<<3;
				my_form_adr[i].atk=0;
				my_form_adr[i].def=0;
				my_form_adr[i].spd=0;
				my_form_adr[i].moral=0;
				sa+=2;
			}
			if(my_siki.ssiki_no < 255){
				int adr = my_siki.ssiki_adr;
				my_unit[adr].ufno=my_siki.ssiki_fno&0xf;//項目
			}
			mwk3=0;
			mwk2=my_form_cnt;		//先頭列の兵数
			// The weight sum is taken without moving sa, so the next loop reads the same weights
			// again.
			int tempfc = sa;
			for(int i=0; i<mwk2; i++) {
				mwk3=mwk3+mc_form_data[tempfc];
				tempfc++;
			}
			// acc16_b is units per weight point in 8.8 fixed point; Max avoids division by zero.
			// Example: 10 units over weights 3, 3, 2 gives 2560 / 8 = 320.
			acc16_b=(my_ucnt*256)/Mathf.Max(mwk3,1);
			mwk3=0;//隊数ｸﾘｱ
			mwk4=0;
			mwk5=0;
			for(int i=0; i<mwk2; i++){
				acc8_a=mc_form_data[sa];
				if(acc8_a>=mwk5){//最大ﾕﾆｯﾄ列確認
					mwk5=acc8_a;
					mwk4=i;
				}
				// Each position gets floor(weight × ratio), kept to 8 bits by the mask, and at
				// least 1; a position that would push the total past my_ucnt gets 0. In the
				// example 960 gives 3, then 3, then 640 gives 2, total 8.
				acc16_ans=acc8_a*acc16_b;
				tempfc=(acc16_ans&0xff00)>>8;//>>はｼﾌﾄ演算で右に8ﾋﾞｯﾄずらす
				if(tempfc<=0) tempfc=1;
				my_form_adr[i].facnt=tempfc;//列の隊数
				mwk3=mwk3+tempfc;

				if(mwk3>my_ucnt){//全ﾕﾆｯﾄを使ったら整える
					mwk3=mwk3-my_form_adr[i].facnt;
					my_form_adr[i].facnt=0;
				}
				sa++;
			}
			// Leftover units go to the largest-weight position, the later one on ties because of
			// >=; the example's 2 leftovers go to position 1, giving 3, 5, 2.
			if(my_ucnt>mwk3) {
				my_form_adr[mwk4].facnt+=my_ucnt-mwk3;//最大ﾕﾆｯﾄ列に隊数をあたえる
			}
			my_form_adr[0].faadr=0;//ﾕﾆｯﾄ散らばりﾃｰﾌﾞﾙ
			mwk2=my_form_cnt;
			mwk21=my_siki.ssiki_fno&0xf;//指揮官列を取得
			mwk1=0;
			// A commander's position must hold at least one unit; if empty it gets one, taken from
			// position 0 but never below 0.
			if(my_siki.ssiki_no < 255 && my_form_adr[mwk21].facnt <= 0){
				my_form_adr[mwk21].facnt++;
				my_form_adr[0].facnt = Mathf.Max(my_form_adr[0].facnt - 1, 0);
			}
			// mwk21 counts down from the commander's position, so it is 0 exactly there, where one
			// unit is held back for the commander before _my_udata_serch is called with the
			// position's kind byte (0–3) and index.
			for(int i=0; i<mwk2; i++){
				if(my_form_adr[i].facnt>0){
					mwk3=my_form_adr[i].facnt;
					if(mwk21 == 0 && my_siki.ssiki_no < 255){//指揮官ユニットを配置する列
						mwk3--;
					}
					if(mwk3>0){
						switch(mc_form_data[sa]){
							case 0: _my_udata_serch(0, i); break;
							case 1: _my_udata_serch(1, i); break;
							case 2: _my_udata_serch(2, i); break;
							case 3: _my_udata_serch(3, i); break;
						}
					}
				}
				sa++;
				tempfc = my_form_adr[i].facnt;
				if(tempfc<=0)tempfc++;
				// faadr is a running start slot; empty positions still take one slot, and the
				// write to i+1 needs my_form_adr to hold at least my_form_cnt + 1 entries.
				// Example: counts 3, 5, 2 give starts 0, 3, 8, 10.
				my_form_adr[i+1].faadr=tempfc+my_form_adr[i].faadr;
				mwk1++;
				mwk21--;
			}
			if(mwk21 < 0){//指揮官ﾕﾆｯﾄ範囲修正
				mwk21=0;
			}
			// The high nibble of ssiki_fno picks the commander's slot in its position: 0 the
			// middle, 1 the first, 2 the last; the third argument is how many of the position's
			// slots lie past it. E.g. 5 units give mwk2 = 4, so case 0 picks faadr + 2 with 2
			// after it.
			if(my_siki.ssiki_no < 255){
				//指揮官ﾕﾆｯﾄ設定
				tempfc=my_siki.ssiki_fno&0xf;//項目
				mwk2=my_form_adr[tempfc].facnt-1;	//隊数-1
				if(mwk2<0)mwk2=0;

				tempfc=my_form_adr[tempfc].faadr;
				mwk3=my_siki.ssiki_uno;		//	ワーク送り用
				switch(my_siki.ssiki_fno>>4){	//項目
					case 0:	_siki_no_set(0, tempfc + (mwk2>>1), mwk2-(mwk2>>1)); break;
					case 1:	_siki_no_set(0, tempfc, mwk2); break;
					case 2:	_siki_no_set(0, tempfc + mwk2, 0 ); break;
				}
			}
		}
	}
}
