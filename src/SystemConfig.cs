/// <summary>
/// コンフィグ設定の値 (UserProfile.battleTrigger / eventTrigger と比べる).
/// </summary>
public static class SystemConfig
{
	public enum BattleTrigger { On, Auto, AlwaysWin }	// 通常, 自動戦闘, 即勝利
	public enum EventTrigger { Off = UserProfile.EventOff }
}
