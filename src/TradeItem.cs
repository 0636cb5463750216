/// <summary>
/// Value record of a byte id and an explainMsg byte.
/// </summary>
internal struct TradeItem {
	public byte id;
	public byte explainMsg;
}
