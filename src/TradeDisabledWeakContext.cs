/// <summary>
/// Value record: a byte id, disabledBeardTec and flag byte arrays, and weak and use bytes.
/// </summary>
internal struct TradeDisabledWeakContext {
	public byte id;
	public byte[] disabledBeardTec;
	public byte[] flag;
	public byte weak;
	public byte use;
}
