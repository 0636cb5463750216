/// <summary>
/// Value record joining an id, an itemId, a flagCode string and a needItemId.
/// </summary>
internal struct ItemStudioData {
	public byte id;
	public ushort itemId;
	public string flagCode;
	public ushort needItemId;
}
