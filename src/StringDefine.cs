/// <summary>
/// MenuListText のシート番号と項目番号.
/// </summary>
public static class StringDefine
{
	public const int MENU_LIST_MISC = 8;
	public const int MENULIST_INDEX_99 = 262;
}
