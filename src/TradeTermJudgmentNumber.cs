/// <summary>
/// Record holding only a ushort id, wider than the byte ids of the other trade records.
/// </summary>
internal struct TradeTermJudgmentNumber {
	public ushort id;
}
