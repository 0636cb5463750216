/// <summary>
/// PlayerWork indexes of the two forms of one character (kind_id_charactor_name has only the first).
/// </summary>
public enum eCharaNames {
	CHARL = BattleLogic.kind_id_charactor_name.CHARL,
	SHADOW_CHARL = 41,
}
