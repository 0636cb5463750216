/// <summary>
/// UserProfile.language と比べる値.
/// </summary>
public static class Language
{
	public const int ENGLISH = UserProfile.English;
}
