/// <summary>
/// Menu object kinds numbered FONT 0 to NONE 6, so a switch cannot have separate case labels for
/// FONT and TEXT.
/// </summary>
public enum MENU_OBJECT_TYPE {
	FONT,
	CHARACTER,
	TEXTURE,
	BUTTON,
	TOUNAMENT,
	WINDOW,
	NONE,
	TEXT = FONT,	// 文字（FONT の別名）
}
