/// <summary>
/// Menu input bits the technique menus switch on (the values GetMenuInput returns).
/// </summary>
public enum eKeyBit {
	OK = 16,
	CANCEL = 32,
	EXIT = 64,
	STATUS = 128,
	PAGE_RIGHT = 256,
	PAGE_LEFT = 512,
}
