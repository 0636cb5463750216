/// <summary>
/// かけひき技の ID (TradeData.beardTec の添字; 会社データの技番号 - 1).
/// 18〜OWN_TOWN_INSIDER は No.1〜No.16 固定の技.
/// </summary>
public enum TradeTactics
{
	OWN_TOWN_INSIDER = 33,
	WAIT = 40,
	ABYSS_CAPITAL = 41,
	ABYSS_TIREAT = 42,
	LANDLAUGH = 43,
	RESOLVE = 44,
	None = 63,
}
