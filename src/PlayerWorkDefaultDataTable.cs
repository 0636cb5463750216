/// <summary>
/// 仲間 42 人 (kind_id_charactor_name 0-40 と影の CHARL 41) の初期値. 番号で引く.
/// 武器 (アイテム番号) は DataTable.item_weapon_data_table の武器, 防具 96 はレザーアーマー.
/// </summary>
public static class PlayerWorkDefaultDataTable
{
	/// <summary>
	/// Each entry's index equals its number argument, so indexing the array by a character number
	/// returns that character; def fills in every other field.
	/// </summary>
	public static readonly PlayerWorkDefault[] PlayerWorkDefaultTable = new PlayerWorkDefault[]
	{
		def(0, "Julian", "JULIAN", 1, 8, 0, 1, true),
		def(1, "Ellen", "ELLEN", 2, 11, 1, 2, true),
		def(2, "Sarah", "SARAH", 2, 15, 3, 3, true),
		def(3, "Thomas", "THORMAS", 1, 12, 1, 4, true),
		def(4, "Khalid", "KHALID", 1, 17, 0, 5, true),
		def(5, "Mikhail", "MIKHAIL", 1, 9, 0, 6, true),
		def(6, "Monica", "MONIKA", 2, 13, 2, 7, true),
		def(7, "Katarina", "KATARINA", 2, 10, 0, 8, true),
		def(8, "Leonid", "LEONID", 1, 8, 0, 0, false),
		def(9, "Lad", "LAD", 1, 8, 0, 0, false),
		def(10, "Tiberius", "TIBERIUS", 1, 8, 0, 0, false),
		def(11, "Ward", "WARD", 1, 8, 0, 0, false),
		def(12, "Paul", "PAUL", 1, 8, 0, 0, false),
		def(13, "Robin", "ROBIN_0", 1, 8, 0, 0, false),
		def(14, "Robin", "ROBIN_1", 1, 8, 0, 0, false),
		def(15, "Muse", "MUSE", 2, 8, 0, 0, false),
		def(16, "Charl", "CHARL", 1, 8, 0, 0, false),
		def(17, "Bard", "BARD", 1, 8, 0, 0, false),
		def(18, "Tatyana", "TATYANA", 2, 8, 0, 0, false),
		def(19, "Yang Fan", "YANG_FAN", 1, 8, 0, 0, false),
		def(20, "Undine", "UNDINE", 2, 8, 0, 0, false),
		def(21, "Zhi Ling", "ZHI_LING", 2, 8, 0, 0, false),
		def(22, "Herman", "HERMAN", 1, 8, 0, 0, false),
		def(23, "Fullbright", "FULLBRIGHT", 1, 8, 0, 0, false),
		def(24, "Bai Meiniang", "BAI_MEINIANG", 2, 8, 0, 0, false),
		def(25, "Nora", "NORA", 2, 8, 0, 0, false),
		def(26, "Black", "BLACK", 1, 8, 0, 0, false),
		def(27, "Katherine", "KATHERINE", 2, 8, 0, 0, false),
		def(28, "Peony", "PEONY", 2, 8, 0, 0, false),
		def(29, "Boston", "BOSTON", 1, 8, 0, 0, false),
		def(30, "Rukh", "RUKH", 1, 8, 0, 0, false),
		def(31, "Frostie", "FROSTIE", 1, 8, 0, 0, false),
		def(32, "Tyrese", "TYRESE", 1, 8, 0, 0, false),
		def(33, "Sherbert", "SHERBERT", 1, 8, 0, 0, false),
		def(34, "Mille Feuille", "MILLE_FEUILLE", 2, 8, 0, 0, false),
		def(35, "Candy", "CANDY", 2, 8, 0, 0, false),
		def(36, "Crepe", "CREPE", 2, 8, 0, 0, false),
		def(37, "Souffle", "SOUFFLE", 2, 8, 0, 0, false),
		def(38, "Bavarois", "BAVAROIS", 2, 8, 0, 0, false),
		def(39, "Eclair", "ECLAIR", 2, 8, 0, 0, false),
		def(40, "Tarte", "TARTE", 2, 8, 0, 0, false),
		def(41, "Charl", "SHADOW_CHARL", 1, 8, 0, 0, false),
	};

	// 番号, 名前, ID名, 性別 (1 男 2 女), 武器, 得意な技能 (0 斬 1 打 2 突 3 射), 自分の陣形, 主人公候補
	private static PlayerWorkDefault def(int number, string name, string id_name, int sex, int weapon, int skill, int form_own, bool hero)
	{
		// Hero candidates get level 2 in their favoured skill and everyone else gets level 1; only
		// the first eight rows pass true.
		int lv = hero ? 2 : 1;
		// The number is passed twice, as the number and again after the name. The favoured skill
		// picks which of the four skill arguments receives lv, for example Sarah (skill 3) gives
		// 0,0,0,2 and Lad (skill 0) gives 1,0,0,0. Hero candidates get 120 instead of 150 in the
		// slot after 1,1,0, and 96 instead of -1 in the fifth equipment slot counting the weapon;
		// every other value is the same for all entries.
		return new PlayerWorkDefault(number, name, number, id_name, sex, 0, 0, "", 0, "", 0, "", 1, 1, 0,
			hero ? 120 : 150, 10, 15, 15, 15, 15, 15, 15, 15,
			skill == 0 ? lv : 0, skill == 1 ? lv : 0, skill == 2 ? lv : 0, skill == 3 ? lv : 0, 1, 0, 0, 0, 0, 0, 0,
			true, false, true, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false,
			form_own, "", weapon, "", -1, "", -1, "", -1, "", hero ? 96 : -1, "", -1, "", -1, "", -1, "", -1, "",
			-1, "", -1, "", -1, "", -1, "", -1, "", -1, "", -1, "", -1, "", -1, "", 0);
	}
}
