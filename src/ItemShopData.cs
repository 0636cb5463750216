/// <summary>
/// Value record of a byte id and a product ushort array; copies share that array.
/// </summary>
internal struct ItemShopData {
	public byte id;
	public ushort[] product;
}
