/// <summary>
/// PartyWork._battle_mode の値（s_battleMode）。
/// </summary>
public enum BattleMode
{
	Normal = 0,
	Commander = 1,
}
