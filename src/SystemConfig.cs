/// <summary>
/// コンフィグ設定の値 (UserProfile.battleTrigger / eventTrigger と比べる).
/// </summary>
public static class SystemConfig
{
	public enum BattleTrigger
	{
		On,			// 通常
		Auto,		// 自動戦闘
		AlwaysWin	// 即勝利
	}
	public enum EventTrigger
	{
		Off = UserProfile.EventOff
	}
}
