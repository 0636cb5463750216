/// <summary>
/// One formation skill row built from text fields. id, costPoint and targetFlag are parsed with
/// int.Parse, which throws on non-numeric input, and the cost label prefixes are fixed per
/// language.
/// </summary>
public class FormationSkillData
{
	public FormationSkillData(string _id, string _costPoint, string _targetFlag, string _nameJpn, string _nameEng, string _descJpn, string _descEng)
	{
		id = int.Parse(_id);
		costPoint = int.Parse(_costPoint);
		targetFlag = int.Parse(_targetFlag);
		costDescJpn = "消費：";
		costDescEng = "Cost:";
		nameJpn = _nameJpn;
		nameEng = _nameEng;
		descJpn = _descJpn;
		descEng = _descEng;
	}

	public int id;

	public int costPoint;

	public int targetFlag;

	public string costDescJpn;

	public string costDescEng;

	public string nameJpn;

	public string nameEng;

	public string descJpn;

	public string descEng;
}
