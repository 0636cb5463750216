/// <summary>
/// UserProfile.language と比べる値.
/// </summary>
public static class Config
{
	public static class ELangType
	{
		public const int JAPAN = UserProfile.Japanese;
	}
}
