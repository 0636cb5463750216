/// <summary>
/// One command skill row built from text fields. id, targetFlag and useWeaponId are parsed with
/// int.Parse, which throws on non-numeric input, while costPoint stays as text. The cost label
/// prefixes are fixed per language rather than read from input.
/// </summary>
public class CommandSkillData
{
	public CommandSkillData(string _id, string _costPoint, string _targetFlag, string _useWeaponId, string _nameJpn, string _nameEng, string _descJpn, string _descEng)
	{
		id = int.Parse(_id);
		costPoint = _costPoint;
		targetFlag = int.Parse(_targetFlag);
		useWeaponId = int.Parse(_useWeaponId);
		costDescJpn = "消費：";
		costDescEng = "Cost:";
		nameJpn = _nameJpn;
		nameEng = _nameEng;
		descJpn = _descJpn;
		descEng = _descEng;
	}

	public int id;

	public string costPoint;

	public int targetFlag;

	public int useWeaponId;

	public string costDescJpn;

	public string costDescEng;

	public string nameJpn;

	public string nameEng;

	public string descJpn;

	public string descEng;
}
