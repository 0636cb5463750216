/// <summary>
/// Battle unit slots some battles treat specially.
/// </summary>
public enum e_Chara_Game {
	ERI = 1,	// ビューネイ戦（空中）で敵として描くユニット
}
