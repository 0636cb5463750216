/*
 * Holds one menu entry built from strings: id and target flag go through int.Parse, which throws
 * on non-numeric text, alongside two-language names, descriptions and fixed remaining-count
 * labels.
 */
using UnityEngine;
using Rewired;

public class BackPackMenuData
{
	public int id;
	public string restDescJpn, restDescEng;
	public string nameJpn, nameEng;
	public string descJpn, descEng;
	public int targetFlag;

	public BackPackMenuData(string _id, string _nameJpn, string _nameEng, string _descJpn, string _descEng, string _targetFlag)
	{
		id = int.Parse(_id);
		restDescJpn = "残り：";
		restDescEng = "Rest:";
		nameJpn = _nameJpn;
		nameEng = _nameEng;
		descJpn = _descJpn;
		descEng = _descEng;
		targetFlag = int.Parse(_targetFlag);
	}
}
