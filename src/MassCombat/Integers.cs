/*
 * Groups the mass combat working state into plain structs with public fields and no methods: a
 * process record, effect spawn data, font ranges, animation counters, unit tallies, command
 * entries and formation data. Because they are value types, reading one out of an array or field
 * yields a copy, so changes must be written back to take effect.
 */
using UnityEngine;
using MassCombat;

namespace MassCombat
{
      /// <summary>
      /// Process work record holding positions, counters, waits and accumulator slots as plain
      /// ints; pw_acc1 to pw_acc5 sit together at the end while pw_acc6 is declared earlier.
      /// </summary>
      internal struct MC_proc_work {
              public int pw_flg;     /* フラグ */
              public int pw_sqadr;   /* シーケンスのテーブルのアドレス */
              public int pw_shpadr;  /* 一時変数のアドレス */
              public int pw_dadr;
              public int pw_uadr;
              public int pw_oadr;    /* プロトコル発行時の出現方法 */
              public int pw_odata;
              public int pw_osize;   /* プロトコルのサイズ */
              public int pw_x;
              public int pw_y;
              public int pw_tad;
              public int pw_acc6;
              public int pw_td;
              public int pw_tr;
              public int pw_tx;
              public int pw_ty;
              public int pw_tsts;
              public int pw_cnt;
              public int pw_cnt2;
              public int pw_wait;
              public int pw_rts;
              public int pw_ccnt;
              public int pw_acc1;
              public int pw_acc2;
              public int pw_acc3;
              public int pw_acc4;
              public int pw_acc5;
      };

      /// <summary>
      /// The numbered trailing comments give each field's position, one to seven, in declaration
      /// order.
      /// </summary>
      internal struct MC_efect_data {
              public int ed_setcnt;//1
              public int ed_sqadr; //2
              public int ed_shpadr;//3
              public int ed_ono;   //4
              public int ed_odata; //5
              public int ed_x;     //6
              public int ed_y;     //7
      };

      internal struct MC_fontwk {
              public string font_adr;
              public int font_start;
              public int font_end;
              public int font_sts;
      };

      /// <summary>
      /// Counter and wait pair for a single animation, next to a code and two data words.
      /// </summary>
      internal struct MC_anm_work {
              public int anm_code;     /* アニメーションコード */
              public int anm_data1;
              public int anm_data2;
              public int anm_wait;     /* ウェイト */
              public int anm_cnt;      /* アニメーションのカウント */
      };

      /// <summary>
      /// Keeps each counter beside its maximum, so uanm_cnt runs against uanm_cnt_max and uanm_wait
      /// against uanm_wait_max.
      /// </summary>
      internal struct MC_uanm_work {
              public int udma_cnt;
              public int udma_len;
              public int uanm_cnt;    /* アニメーションのカウント */
              public int uanm_cnt_max;/* アニメーションのカウントの最大値 */
              public int uanm_adr;    /* アドレス */
              public int uanm_vadr;
              public int uanm_wait;   /* ウェイト */
              public int uanm_wait_max;/* ウェイトの最大値 */
      };

      /// <summary>
      /// Three independent counts with no shared total field.
      /// </summary>
      internal struct MC_usts {
              public int udead_cnt;
              public int uok_cnt;
              public int uesc_cnt;
      };

      internal struct MC_dead_awork {
              public int daflg;
              public int dawait;
              public int dacnt;
              public int dadadr;
              public int dauadr;
      };

      internal struct MC_com_adr {
              public int adr;
              public int no;
              public int tmp;
      };

      /// <summary>
      /// ec_sub and ec_sub2 are unsigned, unlike the int fields beside them, so they cannot hold
      /// negative values.
      /// </summary>
      internal struct MC_ecom_macro {
              public uint ec_sub;
              public uint ec_sub2;
              public int ec_size;
              public int ec_flg;
              public int ec_dum;
      };

      internal struct MC_my_com {
              public int cmno;
              public int cmflg;
              public int cmacc1;
              public int cmacc2;
      };

      /// <summary>
      /// Mixes placement fields (fax, fay, faxx, fayy) with atk, def, spd and moral values in one
      /// record.
      /// </summary>
      internal struct MC_my_form_adr {
              public int faadr;
              public int facnt;
              public int fax;
              public int fay;
              public int faxx;
              public int fayy;
              public int atk;
              public int def;
              public int spd;
              public int moral;
      };

      internal struct MC_my_retu_x {
              public int xlr;
              public int xval;
      };

}
