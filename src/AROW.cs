/// <summary>
/// 隊列（_narabi / _tsuikajun）の定数。
/// </summary>
public static class AROW
{
	public enum npcNO
	{
		/// <summary>空きスロット</summary>
		ALL_NONE = 0xFF,
	}
}
