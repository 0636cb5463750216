/// <summary>
/// Menu input bits under the pad names some shop menus use (the values GetMenuInput returns).
/// </summary>
public enum E_KEY {
	R1 = 16,			// 決定
	L1 = 32,			// キャンセル
	L2 = 64,			// 閉じる
	AXIS_3_PLUS = 256,	// ページ送り（右）
	AXIS_3_MINUS = 512,	// ページ送り（左）
}
