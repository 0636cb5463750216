/// <summary>
/// ゲーム設計上の定数。
/// </summary>
public static class GameDesignConst
{
	/// <summary>UserProfile.language の値（LanguageID と同じ並び）</summary>
	public enum lang_type
	{
		LANG_jp = 0,
	}
}
