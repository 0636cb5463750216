/// <summary>
/// One formation name row built from text fields. Only id is parsed with int.Parse, which throws on
/// non-numeric input; the six text fields are stored as given.
/// </summary>
public class FormNameMenuData
{
	public FormNameMenuData(string _id, string _personDescJpn, string _personDescEng, string _nameJpn, string _nameEng, string _descJpn, string _descEng)
	{
		id = int.Parse(_id);
		personDescJpn = _personDescJpn;
		personDescEng = _personDescEng;
		nameJpn = _nameJpn;
		nameEng = _nameEng;
		descJpn = _descJpn;
		descEng = _descEng;
	}

	public int id;

	public string personDescJpn;

	public string personDescEng;

	public string nameJpn;

	public string nameEng;

	public string descJpn;

	public string descEng;
}
