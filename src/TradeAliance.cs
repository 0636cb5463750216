/// <summary>
/// 物件の同盟の種類 (TradeProperty.alliance と比べる; 0 は同盟なし).
/// </summary>
public static class TradeAliance
{
	public const byte UNDERGROUND = 1;	// 地下組織
	public const byte CUITY_AVERAGE = 2;
	public const byte SAIBOON = 3;
	public const byte MATEARLIALS = 4;
	public const byte TRUST = 5;		// トラスト
	public const byte AISS = 6;
}
