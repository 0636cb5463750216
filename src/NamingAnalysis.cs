/// <summary>
/// Turns an underscore-separated object name into a NamingData. The first token picks the kind, and
/// each case reads its own positional tokens, advancing the counter i past each one it consumes.
/// Every token from i onward is then checked for the flags s, L, R and C, so a positional token
/// that fails to parse is rescanned as a flag. An unknown first token leaves type NONE, and all
/// tokens go to the flag scan.
/// </summary>
public class NamingAnalysis
{
	public static NamingData Analysis(string naming)
	{
		NamingData namingData = new NamingData();
		string[] array = naming.Split('_');
		int num = array.Length;
		if (num == 0)
		{
			return null;
		}
		int i = 0;
		switch (array[0])
		{
		// Example: mtxt_itm_5_2_C gives data1 3, data2 5, text from MenuListText.GetText(3, 5) and
		// serialNumber 2, and the flag scan starts at C, setting CENTER.
		case "mtxt":
		{
			i++;
			namingData.type = NamingType.MENU_LIST_TEXT;
			namingData.data1 = GetMenuSheetType(array[1]);
			i++;
			if (num == 2)
			{
				// With only a sheet token, data2 takes the VARIABLE_NUMBER marker and no text is
				// looked up.
				namingData.data2 = 10000;
				break;
			}
			if (namingData.data1 == 34)
			{
				namingData.data2 = 10000;
				int result3;
				if (int.TryParse(array[2], out result3))
				{
					namingData.serialNumber = result3;
					i++;
				}
				break;
			}
			if (array[2] == "n")
			{
				namingData.data2 = 10000;
			}
			else
			{
				if (int.TryParse(array[2], out int result2))
				{
					namingData.data2 = result2;
				}
				else
				{
					break;
				}
			}
			i++;
			namingData.text = MenuListText.GetText(namingData.data1, namingData.data2);
			if (num == 3)
			{
				break;
			}
			if (int.TryParse(array[3], out int result))
			{
				namingData.serialNumber = result;
			}
			else
			{
				break;
			}
			i++;
			break;
		}
		case "sttxt":
			i++;
			namingData.type = NamingType.STATUS_TEXT;
			namingData.data1 = GetMenuStatusType(array[1]);
			namingData.data2 = 0;
			i++;
			namingData.text = namingData.GetStatusText();
			if (num == 2)
			{
				break;
			}
			if (int.TryParse(array[2], out int result5))
			{
				namingData.serialNumber = result5;
				namingData.data2 = result5;
			}
			else
			{
				break;
			}
			i++;
			break;
		case "chpic":
		{
			i++;
			namingData.type = NamingType.CHARACTER;
			// A bare chpic token gives data1 the VARIABLE_NUMBER marker, while n gives 0.
			if (num == 1)
			{
				namingData.data1 = 10000;
				break;
			}
			if (array[1] == "n")
			{
				namingData.data1 = 0;
			}
			else if (int.TryParse(array[1], out var result4))
			{
				// Names number party slots from 1, so chpic_2 reads the picture id of slot index
				// 1.
				namingData.data1 = MenuManager.GetPartyPictureId(result4 - 1);
			}
			else
			{
				break;
			}
			i++;
			if (num == 2)
			{
				break;
			}
			if (int.TryParse(array[2], out int result6))
			{
				namingData.serialNumber = result6;
			}
			else
			{
				break;
			}
			i++;
			break;
		}
		case "pic":
		{
			i++;
			namingData.type = NamingType.TEXTURE;
			// This loop consumes every remaining token, so the flag scan after the switch sees
			// none for pic and btn names. A token under four characters that parses as an int
			// becomes serialNumber, and others join text with underscores: pic_icon_big_2 gives
			// text icon_big and serialNumber 2.
			for (; i < num; i++)
			{
				if (array[1] == "n")
				{
					namingData.data1 = 10000;
				}
				else if (array[i].Length < 4 && int.TryParse(array[i], out var result2))
				{
					namingData.serialNumber = result2;
				}
				else
				{
					namingData.text = namingData.text + ((namingData.text.Length != 0) ? "_" : string.Empty) + array[i];
				}
			}
			break;
		}
		case "btn":
		{
			i++;
			namingData.type = NamingType.BUTTON;
			for (; i < num; i++)
			{
				if (array[1] == "n")
				{
					namingData.data1 = 10000;
				}
				else if (array[i].Length < 4 && int.TryParse(array[i], out var result))
				{
					namingData.serialNumber = result;
				}
				else
				{
					namingData.text = namingData.text + ((namingData.text.Length != 0) ? "_" : string.Empty) + array[i];
				}
			}
			break;
		}
		case "trtxt":
			i++;
			namingData.type = NamingType.TRADE_TEXT;
			namingData.data1 = GetMenuTradeType(array[1]);
			namingData.data2 = 0;
			i++;
			namingData.text = namingData.GetTradeText();
			if (num == 2)
			{
				break;
			}
			if (int.TryParse(array[2], out int result7))
			{
				namingData.serialNumber = result7;
				namingData.data2 = result7;
			}
			else
			{
				break;
			}
			i++;
			break;
		// These names carry no data tokens, so any further tokens are only checked as flags.
		case "Plane01":
		case "win":
			i++;
			namingData.type = NamingType.TOUNAMENT;
			break;
		}
		// Unrecognised tokens are ignored, and a later L, R or C overrides an earlier one.
		for (int j = i; j < num; j++)
		{
			switch (array[j])
			{
			case "s":
				namingData.isShadow = true;
				break;
			case "L":
				namingData.point = BasePointType.LEFT;
				break;
			case "R":
				namingData.point = BasePointType.RIGHT;
				break;
			case "C":
				namingData.point = BasePointType.CENTER;
				break;
			}
		}
		return namingData;
	}

	/// <summary>
	/// A sheet name's position in the table is its number, so itm gives 3; an unknown name gives
	/// 35, outside the table's 0 to 33 range.
	/// </summary>
	private static int GetMenuSheetType(string sheetName)
	{
		string[] array = new string[34]
		{
			"player", "monst", "placem", "itm", "itme", "frm", "frme", "job", "mgcp", "mgce",
			"mgcex", "frms", "frmse", "cmd", "tum", "trdcoe", "trdar", "trdgrs", "trdgre", "trdtas",
			"trdtae", "trdram", "trdit", "trdite", "trdtoe", "comfo", "comfoe", "comta", "comtae", "comti",
			"rcdti", "rcdar", "bat", "n"
		};
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == sheetName)
			{
				return i;
			}
		}
		return 35;
	}

	/// <summary>
	/// Positions must match the data1 cases in NamingData.GetStatusText: hp (0) reads current HP
	/// and hpmax (28) reads maximum HP. An unknown name gives 48.
	/// </summary>
	private static int GetMenuStatusType(string parts)
	{
		string[] array = new string[48]
		{
			"hp", "lp", "crown", "sex", "jutsu", "waza", "ude", "kiyo", "maryo", "speed",
			"tairyo", "kogeki", "bougyo", "boumax", "magibo", "mabomax", "will", "charm", "botoku", "zoku",
			"buki", "time", "year", "money", "motisu", "sobisu", "buysu", "cost", "hpmax", "lpmax",
			"jutsux", "wazax", "upude", "upkiyo", "upmary", "upspd", "uptai", "upwill", "upcham", "comnaa",
			"comnae", "comfax", "comfa", "comfex", "comfe", "comstn", "page", "pagex"
		};
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == parts)
			{
				return i;
			}
		}
		return 48;
	}

	/// <summary>
	/// GetTradeText casts the returned position to MenuTradeType, so the table order must follow
	/// that enum; an unknown name gives 25, one past the last index.
	/// </summary>
	private static int GetMenuTradeType(string parts)
	{
		string[] array = new string[25]
		{
			"perio", "point", "prope", "tarank", "acnum", "toas", "tofu", "alfu", "ffnt", "refo",
			"proctiv", "trust", "proac", "funbo", "probo", "beacos", "towpop", "marpri", "fee", "days",
			"bidval", "reqam", "selsto", "acqexp", "comnam"
		};
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == parts)
			{
				return i;
			}
		}
		return 25;
	}
}
