/// <summary>
/// Value record of a byte id, a property byte array and an explainMsg byte.
/// </summary>
internal struct TradeGroupTec {
	public byte id;
	public byte[] property;
	public byte explainMsg;
}
