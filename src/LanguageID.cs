/// <summary>
/// UserProfile.language の値。0:日本語 1:英語（GameCore.InitUserProfile）。
/// </summary>
public enum LanguageID
{
	Japanese = 0,
	English = 1,
}
