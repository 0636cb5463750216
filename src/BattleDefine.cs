/// <summary>
/// 戦闘で特別扱いするユニット (_player_or_enemy_id).
/// </summary>
public static class BattleDefine
{
	public const int PARTY_MOKUMOKU_FIELD_NUM = 4;	// 武器欄の名前を差し替えるキャラ
	public const int PARTY_MUPA_NUM = 29;			// 素手ページの先頭を差し替えるキャラ
}
