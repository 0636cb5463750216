/// <summary>
/// Record holding only a byte id; TradeCompany has a byte field named strikeFlagPos.
/// </summary>
internal struct TradeStrikeFlagPos {
	public byte id;
}
