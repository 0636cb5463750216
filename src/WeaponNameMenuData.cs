/// <summary>
/// One weapon name row: id, typeId and both specific ids are parsed with int.Parse, which throws on
/// non-numeric input; names stay as text.
/// </summary>
public class WeaponNameMenuData
{
	public WeaponNameMenuData(string _id, string _nameJpn, string _nameEng, string _typeId, string _specificId1, string _specificId2)
	{
		id = int.Parse(_id);
		nameJpn = _nameJpn;
		nameEng = _nameEng;
		typeId = int.Parse(_typeId);
		specificId1 = int.Parse(_specificId1);
		specificId2 = int.Parse(_specificId2);
	}

	public int id;

	public string nameJpn;

	public string nameEng;

	public int typeId;

	public int specificId1;

	public int specificId2;
}
