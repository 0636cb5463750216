/// <summary>
/// トーナメント表の枠 (220x64) を並べる間隔.
/// </summary>
public static class UA_IconLoad
{
	public const int DRAW_WIDTH = 440;
	public const int DRAW_HEIGHT = 72;
}
