namespace BattleLogic {
	/// <summary>
	/// 閃き判定で特別扱いする陣形 (陣形 ID). FISH は空き枠の陣形.
	/// </summary>
	public enum e_form_skill_type {
		FISH = 11,
	}
	/// <summary>
	/// FISH 陣形の閃き候補の並び. MINISORA の枠は閃かない.
	/// </summary>
	public enum fish_formskill_order {
		MINISORA = 4,
	}
}
