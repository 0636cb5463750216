/// <summary>
/// MenuBase.CursorInput の width: LR は全項目を一行に並べ、左右で動かす.
/// </summary>
public static class MOVE_MODE
{
	public const int LR = int.MaxValue;
}
