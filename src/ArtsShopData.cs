/// <summary>
/// Value record of a byte id and a haveType byte array; copies share that array.
/// </summary>
internal struct ArtsShopData {
	public byte id;
	public byte[] haveType;
}
