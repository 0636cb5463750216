/// <summary>
/// Window.SetType の種類
/// </summary>
public static class WindowController {
	public static class WindowType {
		public const int def = Window.TypeNoFrame;		// 枠なし
		public const int d_wind = Window.TypeNormal;	// 枠あり
	}
}
