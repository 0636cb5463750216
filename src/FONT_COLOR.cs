/// <summary>
/// Colour ids for MenuObjectFont.SetColor(int); TRANS_BLACK falls outside the ids it knows and
/// leaves the colour as it is.
/// </summary>
public enum FONT_COLOR {
	BLACK,
	WHITE,
	GRAY,
	RED,
	GREEN,
	BLUE,
	YELLOW,
	LIGHT_BLUE,
	TRANS_BLACK,
}
