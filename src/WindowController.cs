/// <summary>
/// Window.SetType の種類
/// </summary>
public static class WindowController {
	public static class WindowType {
		public const int def = 0;		// 枠なし
		public const int d_wind = 1;	// 枠あり
	}
}
