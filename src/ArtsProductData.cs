/// <summary>
/// Value record pairing a type byte with artsId and price ushort arrays; a copy of the struct
/// shares the same arrays.
/// </summary>
internal struct ArtsProductData {
	public byte type;
	public ushort[] artsId;
	public ushort[] price;
}
