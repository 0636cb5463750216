/// <summary>
/// Value record for a scenario entry: a ushort id, menu, area and map bytes, eight named bool
/// flags, an int msgNum and a page byte.
/// </summary>
internal struct ScenarioRecord {
	public ushort id;
	public byte menu;
	public byte area;
	public byte map;
	public bool julian;
	public bool thomas;
	public bool mikhail;
	public bool khalid;
	public bool sarah;
	public bool ellen;
	public bool monika;
	public bool katarina;
	public int msgNum;
	public byte page;
}
