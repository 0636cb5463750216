/// <summary>
/// Naming kinds MENU_LIST_TEXT 0 through NONE 7, in declaration order.
/// </summary>
public enum NamingType {
	MENU_LIST_TEXT,
	STATUS_TEXT,
	CHARACTER,
	TEXTURE,
	BUTTON,
	TRADE_TEXT,
	TOUNAMENT,
	NONE,
}
