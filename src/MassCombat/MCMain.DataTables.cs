/*
 * Loads every mass-combat table once, in the static constructor, from combat/mc_data.txt into
 * static arrays that all MCMain instances share. The text is read as named lists of integers: a
 * "name:" header starts a list, and the numbers after it go into that list until the next header.
 * Each list then becomes an int array, a byte array, or an array of row structs cut by Rows. The
 * battle code reads these tables but does not reload them. The only other shared state is the
 * per-squad unit counts, which stay with the type between battles.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace MassCombat
{
	public partial class MCMain
	{
		//-- マスコンのデータテーブル（combat/mc_data.txt から読む） --
		static byte[] mc_sinario_data;		// シナリオ
		static int[] mc_sinario_vct_tbl;	// マップNo → シナリオのアドレス
		static int[] sinario_no_tbl;		// id1 毎に マップNo, 背景No, 既定のid2
		static int[] mc_start_mess_tbl;		// マップNo → 開始メッセージ
		static byte[] mc_battle_think;		// 敵思考スクリプト（アドレスは BATTLE_THINK から）
		static byte[] mc_form_data;			// 陣形
		static int[] mc_form_vct_tbl;		// 陣形No → mc_form_data のアドレス
		static byte[] mc_idmap_data;		// IDマップ 128バイト毎
		static MC_BUTAI_DATA[] mc_butai_data;
		static MC_SIKI_DATA[] mc_siki_data;
		static MC_SIKI_DATA[] mc_siki_b_data;	// 指揮官なし
		static MC_SIKI2_DATA[] mc_siki2_data;
		static MC_EFECT_DATA[] mc_efect_data;
		static MC_UNIT_ANM_DATA[] mc_unit_anm_data;
		static MC_COMCNT_TBL[] mc_comcnt_tbl;	// 作戦毎：回数と分類, a, b, c
		static MC_HIT_WIZ_TBL[] mc_hit_wiz_tbl;	// 作戦毎：交戦時の妖術消費
		static MC_COM_WIZ_TBL[] mc_com_wiz_tbl;	// 作戦毎：毎ターンの妖術増減
		static MC_bcode03_tbl[] bcode03_tbl;
		static int[] mc_com_efect;			// 作戦 → 効果No
		static int[] mc_name_type;			// 作戦 → 名前の分類（bit7:回数を数える）
		static int[] mc_name_cnt;
		static int[] com34_mess_tbl;		// 作戦34以降 3つずつ
		public static int[] mc_unit_cgx_vct;	// ユニット種類 → unit.gif の位置（32で8x8一つ）
		static int[] mc_unit_pal_data;		// パレット 3つずつ
		static int[] uok_anm;				// 突破アニメ dx, dy, arg
		static int[] mc_yumi_x;				// 弓兵：しきい値, 割る数
		static int[] mc_toseki_x;			// 投石：X1, X2
		static byte[] s_gift_str_tbl;
		static byte[] s_gift_def_tbl;
		static byte[] s_gift_spd_tbl;
		static int[] s_gift_num_tbl;
		static byte[] s_rnd_tbl;			// 0～100 の乱数表 256個
		static int s_rnd_idx;
		static byte[] mc_com_disp_tbl;		// 表示手順（init_make_display）
		static byte[] mc_my_ene_mess_disp_tbl;
		static byte[] mc_combat_mess_disp_tbl2;
		/// <summary>
		/// Copies the static reference when an instance is built; the static constructor has
		/// finished by then, so this holds the loaded table.
		/// </summary>
		byte[] mc_combat_mess_disp_tbl = s_combat_mess_disp_tbl;
		static byte[] s_combat_mess_disp_tbl;

		// 無作為隊の隊毎のユニット数（終わった戦いの生き残り。次の戦いへ持ち越す）
		static int[] my_butai = new int[EBUTAI_MAX];
		static int[] ene_butai = new int[EBUTAI_MAX];

		/// <summary>
		/// Runs once, before the type is first used; a missing table name or a number that does not
		/// parse throws here and leaves MCMain unusable.
		/// </summary>
		static MCMain()
		{
			Dictionary<string, List<int>> d = new Dictionary<string, List<int>>();
			List<int> cur = null;
			using (StreamReader reader = new StreamReader(Util.fopen("combat/mc_data.txt")))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					// ";" から行末はコメント、"名前:" で新しい表
					int c = line.IndexOf(';');
					// The comment is cut off first, so a colon inside a comment never starts a
					// table.
					if (c >= 0) line = line.Substring(0, c);
					c = line.IndexOf(':');
					if (c >= 0)
					{
						// A repeated name replaces the earlier list; numbers that appear before
						// the first header have no list and throw.
						d[line.Substring(0, c).Trim()] = cur = new List<int>();
						// The rest of the header line is parsed as the first values, so "uok_anm:
						// 1, 2" starts that table with [1, 2].
						line = line.Substring(c + 1);
					}
					foreach (string t in line.Split(new char[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries))
					{
						// A lowercase "0x" prefix is read as hex, so "0x1F" is 31; anything else
						// goes to int.Parse as decimal.
						cur.Add(t.StartsWith("0x") ? Convert.ToInt32(t, 16) : int.Parse(t));
					}
				}
			}
			Func<string, int[]> I = n => d[n].ToArray();
			// The byte cast keeps only the low eight bits, so 256 becomes 0 and -1 becomes 255.
			Func<string, byte[]> B = n => d[n].ConvertAll(v => (byte)v).ToArray();
			mc_sinario_data = B("mc_sinario_data");
			mc_sinario_vct_tbl = I("mc_sinario_vct_tbl");
			sinario_no_tbl = I("sinario_no_tbl");
			mc_start_mess_tbl = I("mc_start_mess_tbl");
			mc_battle_think = B("mc_battle_think");
			mc_form_data = B("mc_form_data");
			mc_form_vct_tbl = I("mc_form_vct_tbl");
			mc_idmap_data = B("mc_idmap_data");
			// Each row is cut from six consecutive values in file order and cast to short.
			mc_butai_data = Rows(d, "mc_butai_data", 6, (a, i) => new MC_BUTAI_DATA((short)a[i], (short)a[i + 1], (short)a[i + 2], (short)a[i + 3], (short)a[i + 4], (short)a[i + 5]));
			Func<int[], int, MC_SIKI_DATA> siki = (a, i) => new MC_SIKI_DATA((ushort)a[i], (ushort)a[i + 1], (ushort)a[i + 2], (ushort)a[i + 3], (ushort)a[i + 4], (ushort)a[i + 5], (ushort)a[i + 6], (ushort)a[i + 7], (ushort)a[i + 8], (ushort)a[i + 9]);
			mc_siki_data = Rows(d, "mc_siki_data", 10, siki);
			mc_siki_b_data = Rows(d, "mc_siki_b_data", 10, siki);
			mc_siki2_data = Rows(d, "mc_siki2_data", 10, (a, i) => new MC_SIKI2_DATA((ushort)a[i], (ushort)a[i + 1], (ushort)a[i + 2], (ushort)a[i + 3], (ushort)a[i + 4], (ushort)a[i + 5], (ushort)a[i + 6], (ushort)a[i + 7], (ushort)a[i + 8], (ushort)a[i + 9]));
			mc_efect_data = Rows(d, "mc_efect_data", 13, (a, i) => new MC_EFECT_DATA((ushort)a[i], (ushort)a[i + 1], (ushort)a[i + 2], (ushort)a[i + 3], (ushort)a[i + 4], (ushort)a[i + 5], (ushort)a[i + 6], (ushort)a[i + 7], (ushort)a[i + 8], (ushort)a[i + 9], (ushort)a[i + 10], (ushort)a[i + 11], (ushort)a[i + 12]));
			mc_unit_anm_data = Rows(d, "mc_unit_anm_data", 2, (a, i) => new MC_UNIT_ANM_DATA((short)a[i], (short)a[i + 1]));
			mc_comcnt_tbl = Rows(d, "mc_comcnt_tbl", 4, (a, i) => new MC_COMCNT_TBL((short)a[i], (short)a[i + 1], (short)a[i + 2], (short)a[i + 3]));
			mc_hit_wiz_tbl = Rows(d, "mc_hit_wiz_tbl", 4, (a, i) => new MC_HIT_WIZ_TBL((short)a[i], (short)a[i + 1], (short)a[i + 2], (short)a[i + 3]));
			mc_com_wiz_tbl = Rows(d, "mc_com_wiz_tbl", 2, (a, i) => new MC_COM_WIZ_TBL((short)a[i], (short)a[i + 1]));
			bcode03_tbl = Rows(d, "bcode03_tbl", 4, (a, i) => new MC_bcode03_tbl(a[i], a[i + 1], a[i + 2], a[i + 3]));
			mc_com_efect = I("mc_com_efect");
			mc_name_type = I("mc_name_type");
			mc_name_cnt = I("mc_name_cnt");
			com34_mess_tbl = I("com34_mess_tbl");
			mc_unit_cgx_vct = I("mc_unit_cgx_vct");
			mc_unit_pal_data = I("mc_unit_pal_data");
			uok_anm = I("uok_anm");
			mc_yumi_x = I("mc_yumi_x");
			mc_toseki_x = I("mc_toseki_x");
			s_gift_str_tbl = B("s_gift_str_tbl");
			s_gift_def_tbl = B("s_gift_def_tbl");
			s_gift_spd_tbl = B("s_gift_spd_tbl");
			s_gift_num_tbl = I("s_gift_num_tbl");
			s_rnd_tbl = B("s_rnd_tbl");
			mc_com_disp_tbl = B("mc_com_disp_tbl");
			mc_my_ene_mess_disp_tbl = B("mc_my_ene_mess_disp_tbl");
			// The file table named mc_combat_mess_disp_tbl loads into the static field, which each
			// instance then copies into its own field of that name.
			s_combat_mess_disp_tbl = B("mc_combat_mess_disp_tbl");
			mc_combat_mess_disp_tbl2 = B("mc_combat_mess_disp_tbl2");
		}

		// 表 name を w 個ずつの行に区切って mk で作る
		static T[] Rows<T>(Dictionary<string, List<int>> d, string name, int w, Func<int[], int, T> mk)
		{
			// Values that do not fill a whole row are dropped: 13 values with w = 6 give 2 rows,
			// and the 13th value is ignored.
			int[] a = d[name].ToArray();
			T[] t = new T[a.Length / w];
			for (int i = 0; i < t.Length; i++)
			{
				t[i] = mk(a, i * w);
			}
			return t;
		}
	}
}
