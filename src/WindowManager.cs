/// <summary>
/// ウィンドウ関連の定義
/// </summary>
public static class WindowManager {
	// MenuObjectFont.SetColor(int) の色番号
	public static class Colors {
		public const int FontWhite = MenuObjectFont.WHITE;
		public const int FontGray = MenuObjectFont.GRAY;
		/// <summary>
		/// ORANGE is an enum member, so it is cast to int to match the other colour constants.
		/// </summary>
		public const int FontOrange = (int)MenuObjectFont.COLOR.ORANGE;
	}
}
