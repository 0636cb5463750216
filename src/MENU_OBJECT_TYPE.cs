/// <summary>
/// NONE is 6, equal to the count of kinds before it.
/// </summary>
public enum MENU_OBJECT_TYPE {
	FONT,
	CHARACTER,
	TEXTURE,
	BUTTON,
	TOUNAMENT,
	WINDOW,
	NONE,
}
