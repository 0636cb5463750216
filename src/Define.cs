/// <summary>
/// 効果音のグループ (Sound.getSeName の type: 0 = B_, 1 = E_, 2 = A_).
/// </summary>
public static class Define
{
	public static class SE_GROUP_ID
	{
		public const int BATTLE = 0;
		public const int EVENT = 1;
		public const int OTHER = 2;
	}
}
