/*
 * Holds fixed lookup tables for battle, growth, formation and menu data as public static fields,
 * read by index or by key. Most fields are readonly, while ev_btl_sp_skill_table,
 * cannot_lean_skill_table, attack_skill_routine_id_table and posdata_cursor_move_id_table can be
 * reassigned. The only method, search_enemy_1_turns_act, scans enemy_1_turns_act for a key.
 */
using System.Collections.Generic;

public class TinyDataTable
{
	/// <summary>
	/// Eight rows of two values: the first column falls from 47 to 0 while the second counts 1 to
	/// 8.
	/// </summary>
	public static readonly int[,] monster_shinkoudo_table = new int[8, 2]
	{
		{
			47,
			1
		},
		{
			21,
			2
		},
		{
			12,
			3
		},
		{
			7,
			4
		},
		{
			4,
			5
		},
		{
			2,
			6
		},
		{
			1,
			7
		},
		{
			0,
			8
		}
	};

	/// <summary>
	/// Nine multipliers, each 1 or 1.25; the physic, shoot and magic tables differ only in which
	/// indexes hold 1.25 (4, 7, 8 here; 5, 7, 8 and 6, 7, 8 in the next two).
	/// </summary>
	public static readonly float[] formation_physic_correction = new float[9]
	{
		1f,
		1f,
		1f,
		1f,
		1.25f,
		1f,
		1f,
		1.25f,
		1.25f
	};

	public static readonly float[] formation_shoot_correction = new float[9]
	{
		1f,
		1f,
		1f,
		1f,
		1f,
		1.25f,
		1f,
		1.25f,
		1.25f
	};

	public static readonly float[] formation_magic_correction = new float[9]
	{
		1f,
		1f,
		1f,
		1f,
		1f,
		1f,
		1.25f,
		1.25f,
		1.25f
	};

	/// <summary>
	/// Seven integer offsets: 0, then +1 to +3, then -1 to -3.
	/// </summary>
	public static readonly int[] formation_spd_correction = new int[7]
	{
		0,
		1,
		2,
		3,
		-1,
		-2,
		-3
	};

	/// <summary>
	/// 21 entries that never rise, from 100 at index 0 down to 0 at indexes 19 and 20.
	/// </summary>
	public static readonly int[] grow_percentage_table = new int[21]
	{
		100,
		90,
		80,
		70,
		60,
		60,
		50,
		40,
		36,
		32,
		16,
		8,
		5,
		3,
		2,
		1,
		1,
		1,
		1,
		0,
		0
	};

	public static readonly int[] default_leaned_table = new int[16]
	{
		30,
		38,
		39,
		52,
		55,
		71,
		72,
		85,
		92,
		104,
		108,
		147,
		148,
		149,
		167,
		168
	};

	public static readonly int[] default_leaned_tactics = new int[12]
	{
		48,
		49,
		54,
		55,
		56,
		57,
		58,
		59,
		60,
		61,
		62,
		63
	};

	public static readonly string[] quick_result_table = new string[7]
	{
		"勝利",
		"主人公死亡",
		"敗北",
		"退却",
		"強制終了_勝利",
		"強制終了_敗北",
		"通常"
	};

	public static readonly string[] monster_syuzoku_name_table = new string[16]
	{
		"骸骨",
		"悪魔",
		"獣",
		"魚",
		"獣人",
		"植物",
		"水棲",
		"精霊",
		"ゾンビ",
		"両生類",
		"蛇",
		"無機",
		"虫",
		"鳥",
		"亡霊",
		"妖精"
	};

	/// <summary>
	/// Indexes 10 to 13 hold a not-in-use label instead of a place name, so place names sit at 0 to
	/// 9, 14 and 15.
	/// </summary>
	public static readonly string[] battle_place_name_table = new string[16]
	{
		"水あり ダンジョン",
		"水なし ダンジョン",
		"街中",
		"廃墟",
		"外",
		"山地",
		"森",
		"砂漠",
		"寒冷地",
		"空",
		"使用していません",
		"使用していません",
		"使用していません",
		"使用していません",
		"水中",
		"同族発生"
	};

	/// <summary>
	/// Fourteen rows keyed by column 0 in ascending order, with the value in column 1; keys 205 and
	/// 206 both map to 231.
	/// </summary>
	public static readonly int[,] enemy_1_turns_act = new int[14, 2]
	{
		{
			13,
			29
		},
		{
			31,
			110
		},
		{
			33,
			107
		},
		{
			63,
			230
		},
		{
			87,
			179
		},
		{
			126,
			182
		},
		{
			127,
			194
		},
		{
			205,
			231
		},
		{
			206,
			231
		},
		{
			220,
			167
		},
		{
			221,
			156
		},
		{
			237,
			167
		},
		{
			252,
			132
		},
		{
			255,
			107
		}
	};

	/// <summary>
	/// Keys are sparse, so looking up any id not listed throws KeyNotFoundException through the
	/// indexer unless TryGetValue or ContainsKey is used.
	/// </summary>
	public static readonly Dictionary<int, string> btl_bg_table = new Dictionary<int, string>
	{
		{
			2,
			"btl_m02b"
		},
		{
			3,
			"btl_m03a"
		},
		{
			10,
			"btl_d03b"
		},
		{
			11,
			"btl_d03c"
		},
		{
			12,
			"btl_d03d"
		},
		{
			13,
			"btl_d03e"
		},
		{
			14,
			"btl_f01a"
		},
		{
			34,
			"btl_m06b"
		},
		{
			35,
			"btl_m07a"
		},
		{
			37,
			"btl_m07c"
		},
		{
			43,
			"btl_d06a"
		},
		{
			44,
			"btl_d06b"
		},
		{
			49,
			"btl_d07c"
		},
		{
			69,
			"btl_d10a"
		},
		{
			101,
			"btl_f04a"
		},
		{
			102,
			"btl_f04b"
		},
		{
			127,
			"btl_d14a"
		},
		{
			145,
			"btl_d15a"
		},
		{
			147,
			"btl_d16b"
		},
		{
			167,
			"btl_m21a"
		},
		{
			169,
			"btl_d18a"
		},
		{
			173,
			"btl_d21a"
		},
		{
			176,
			"btl_d21d"
		},
		{
			180,
			"btl_m19c"
		},
		{
			215,
			"btl_d27b"
		},
		{
			216,
			"btl_d27c"
		},
		{
			219,
			"btl_f09a"
		},
		{
			231,
			"btl_d28b"
		},
		{
			232,
			"btl_f10a"
		},
		{
			251,
			"btl_d29b"
		},
		{
			252,
			"btl_d30a"
		},
		{
			273,
			"btl_d32a"
		},
		{
			274,
			"btl_f13a"
		},
		{
			292,
			"btl_d33a"
		},
		{
			314,
			"btl_d34c"
		},
		{
			316,
			"btl_d35b"
		},
		{
			319,
			"btl_d36b"
		},
		{
			323,
			"btl_d37d"
		},
		{
			326,
			"btl_d38c"
		},
		{
			329,
			"btl_d39c"
		},
		{
			340,
			"btl_f14a"
		}
	};

	/// <summary>
	/// 32 names with placeholder entries and repeats: デザートランス sits at 10 and 19 and フリーファイト at 24,
	/// 29 and 31, so a name does not identify one index.
	/// </summary>
	public static readonly string[] formation_name_table = new string[32]
	{
		"フリーファイト５",
		"スペキュレイション",
		"ワールウィンド",
		"鳳天舞の陣",
		"玄武陣",
		"パワーレイズ",
		"龍陣",
		"トライアンカー",
		"虎穴陣",
		"ハンターシフト",
		"デザートランス",
		"空き",
		"空き",
		"空き",
		"空き",
		"トーナメント",
		"フリーファイト４",
		"バトルシールド",
		"スペルピラミッド",
		"デザートランス",
		"空き",
		"空き",
		"空き",
		"空き",
		"フリーファイト",
		"クローズデルタ",
		"オープンデルタ",
		"空き",
		"空き",
		"フリーファイト",
		"ライフシールド",
		"フリーファイト"
	};

	public static readonly string[] exec_routine_name_table = new string[53]
	{
		"なし",
		"力技",
		"斧技",
		"器用系技",
		"体術",
		"ポーション",
		"カウンター",
		"グランドスラム",
		"マジックウェポン",
		"ブレスウェポン",
		"切り札",
		"HP回復",
		"無刀取り",
		"ダメージ魔法",
		"マジックミサイル",
		"ステータス変化",
		"能力値低下",
		"連続攻撃",
		"能力値上昇",
		"大津波",
		"ミラクル",
		"武器変身",
		"特殊変身",
		"魔法盾セット",
		"魔法盾発動",
		"加減算(HP倍率攻撃)",
		"種族殺し",
		"分身攻撃",
		"HP吸収(単体)",
		"HP吸収(全体)",
		"生命力攻撃 / 吸収",
		"パワーウォールセット",
		"パワーウォール発動",
		"異性攻撃",
		"体術(投げ)",
		"武器必殺攻撃",
		"ワルキューレ",
		"クイックタイム",
		"グランドスラムセット",
		"インサニティ",
		"集気法取得",
		"ジャイアントスィング",
		"マジックアイテム",
		"グウェインアタック",
		"エンジン全開",
		"連続攻撃その2",
		"即死攻撃(イベント強制終了)",
		"種族支配",
		"闇の翼 / 光の翼",
		"獣魔の翼",
		"ハウリング",
		"エクリプス",
		"陣形弓技"
	};

	public static readonly string[] add_eff_name_table = new string[49]
	{
		"なし",
		"スタン",
		"毒",
		"精神",
		"盲目",
		"睡眠",
		"麻痺",
		"石化",
		"即死",
		"ショック",
		"透明化",
		"エルフショット",
		"不死特効",
		"骨砕き",
		"脳天割り",
		"かめごうら割り",
		"カエル殺し",
		"女殺し",
		"脳削り",
		"活殺獣神衝",
		"活殺破邪法",
		"かすみ二段",
		"超重力",
		"スカイドライブ",
		"植物クリティカル",
		"地精クリティカル",
		"火精クリティカル",
		"獣人クリティカル",
		"獣クリティカル",
		"(何もない)",
		"(何もない)",
		"妖精の矢",
		"巻きつき強",
		"流星蹴り",
		"ジャイアントスイング1",
		"ジャイアントスイング2",
		"ジャイアントスイング3",
		"ジャイアントスイング4",
		"ジャイアントスイング5",
		"フィッシャーマンズバスター",
		"逆一本",
		"蒼龍 付加",
		"朱鳥 付加",
		"白虎 付加",
		"玄武 付加",
		"黄龍 付加",
		"腕・早 上昇",
		"腕・体 上昇",
		"早 上昇"
	};

	/// <summary>
	/// Six rows: column 0 holds the Japanese role name and column 1 a short label, 1P to 5P for the
	/// first five rows and Proxy for the last.
	/// </summary>
	public static readonly string[,] tournament_role_name_table = new string[6, 2]
	{
		{
			"先鋒",
			"1P"
		},
		{
			"次鋒",
			"2P"
		},
		{
			"中堅",
			"3P"
		},
		{
			"副将",
			"4P"
		},
		{
			"大将",
			"5P"
		},
		{
			"セコンド",
			"Proxy"
		}
	};

	/// <summary>
	/// Seven consecutive keys, 259 to 265, each mapped to a single id.
	/// </summary>
	public static Dictionary<int, int> ev_btl_sp_skill_table = new Dictionary<int, int>
	{
		{
			259,
			15
		},
		{
			260,
			155
		},
		{
			261,
			159
		},
		{
			262,
			167
		},
		{
			263,
			251
		},
		{
			264,
			46
		},
		{
			265,
			45
		}
	};

	public static int[] cannot_lean_skill_table = new int[12]
	{
		39,
		71,
		72,
		87,
		108,
		109,
		129,
		147,
		148,
		166,
		169,
		230
	};

	public static int[] attack_skill_routine_id_table = new int[23]
	{
		0,
		1,
		2,
		3,
		5,
		6,
		7,
		8,
		9,
		11,
		12,
		13,
		16,
		18,
		24,
		25,
		26,
		27,
		28,
		29,
		33,
		34,
		40
	};

	/// <summary>
	/// Eleven rows of five slots; rows 0 to 3 are orderings of 0 to 4, and shorter rows fill their
	/// remaining slots with -1.
	/// </summary>
	public static int[,] posdata_cursor_move_id_table = new int[11, 5]
	{
		{
			2,
			0,
			1,
			4,
			3
		},
		{
			3,
			2,
			1,
			4,
			0
		},
		{
			1,
			0,
			4,
			2,
			3
		},
		{
			1,
			2,
			3,
			0,
			4
		},
		{
			1,
			0,
			2,
			-1,
			-1
		},
		{
			2,
			1,
			0,
			-1,
			-1
		},
		{
			0,
			2,
			1,
			-1,
			-1
		},
		{
			0,
			1,
			-1,
			-1,
			-1
		},
		{
			0,
			1,
			2,
			-1,
			-1
		},
		{
			0,
			1,
			2,
			-1,
			-1
		},
		{
			0,
			1,
			-1,
			-1,
			-1
		}
	};

	/// <summary>
	/// Linear scan of the 14 rows that returns column 1 of the first row whose column 0 equals
	/// enemy_id (33 gives 107) and 0 when nothing matches. The loop bound is a literal, so it has
	/// to match the table's row count.
	/// </summary>
	public static int search_enemy_1_turns_act(int enemy_id)
	{
		for (int i = 0; i < 14; i++)
		{
			if (TinyDataTable.enemy_1_turns_act[i, 0] == enemy_id)
			{
				return TinyDataTable.enemy_1_turns_act[i, 1];
			}
		}
		return 0;
	}
}
