namespace BattleLogic {
	/// <summary>
	/// NONE is 5; default(kind_id_bad_status_4) is BERSERKER, not NONE.
	/// </summary>
	public enum kind_id_bad_status_4 {
		BERSERKER,
		TEMPTATION,
		SAKURAN,
		KONRAN,
		KYOUKOU,
		NONE,
		HYPNOTIC = BERSERKER,	// 狂戦士 (battle effects name it so)
	}
}
