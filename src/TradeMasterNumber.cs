/// <summary>
/// Byte record of an id, startPropertyNumber, properties, picture and townNumber, each limited to 0
/// to 255.
/// </summary>
internal struct TradeMasterNumber {
	public byte id;
	public byte startPropertyNumber;
	public byte properties;
	public byte picture;
	public byte townNumber;
}
