/*
 * Holds one menu entry parsed from strings: id through int.Parse, two-language names and
 * descriptions, and a heading per language from MenuListText.
 */
using UnityEngine;
using Rewired;

public class TacticsNameMenuData
{
	public int id;
	public string tacticsDescJpn, tacticsDescEng;
	public string nameJpn, nameEng;
	public string descJpn, descEng;

	public TacticsNameMenuData(string _id, string _nameJpn, string _nameEng, string _descJpn, string _descEng)
	{
		id = int.Parse(_id);
		// The last argument selects the language: 0 fills the Japanese field, 1 the English one.
		tacticsDescJpn = MenuListText.GetText_BtlUse(13, 260, 0);
		tacticsDescEng = MenuListText.GetText_BtlUse(13, 260, 1);
		nameJpn = _nameJpn;
		nameEng = _nameEng;
		descJpn = _descJpn;
		descEng = _descEng;
	}
}
