/*
 * Loads battle help text from a Resources TextAsset, chosen by language, into the static
 * btlInfoList with one entry per line. The list is cleared first, so repeated reads replace the
 * old lines. Any language value other than JAPANESE or ENGLISH throws IOException before the list
 * is touched.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BattleHelpTextData
{
	public BattleHelpTextData()
	{
	}

	public void Read(int langage = JAPANESE)
	{
		string path;
		if (langage == JAPANESE)
		{
			path = "Battle/Text/Info_Japanese";
		}
		else
		{
			if (langage != ENGLISH)
			{
				throw new IOException("Error");
			}
			path = "Battle/Text/Info_English";
		}
		
		BattleHelpTextData.btlInfoList.Clear();
		TextAsset textAsset = Resources.Load<TextAsset>(path);
		StringReader stringReader = new StringReader(textAsset.text);
		while (stringReader.Peek() > -1)
		{
			string item = stringReader.ReadLine();
			BattleHelpTextData.btlInfoList.Add(item);
		}
		Resources.UnloadAsset(textAsset);
	}

	public static List<string> btlInfoList = new List<string>();

	public const int JAPANESE = 0;
	public const int ENGLISH = 1;
}
