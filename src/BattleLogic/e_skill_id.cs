namespace BattleLogic {
	/// <summary>
	/// 閃き判定で特別扱いする技 ID. TOKUGI_GOHAN は戦闘中に閃かない.
	/// </summary>
	public enum e_skill_id {
		TOKUGI_GOHAN = 249,
	}
}
