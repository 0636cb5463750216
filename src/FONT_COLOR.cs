/// <summary>
/// Colour ids for MenuObjectFont.SetColor(int); TRANS_BLACK falls outside the ids it knows and
/// leaves the colour as it is.
/// </summary>
public enum FONT_COLOR {
	WHITE = MenuObjectFont.WHITE,
	TRANS_BLACK = 8,
}
