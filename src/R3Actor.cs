/// <summary>
/// 演出アクターの定数。行動パターンは "move_data" + 16進3桁のラベルになるので、4桁目以上は未定義。
/// </summary>
public static class R3Actor
{
	public const int PTN_UNDEF = 0x1000;
}
