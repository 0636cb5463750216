/// <summary>
/// Holds one parsed name: its kind, two numeric selectors, a serial number, text and layout flags.
/// Each Get method returns text only when type matches its kind. It reads live game values from
/// GameCore, using data1 as the field selector and data2 as a player, item or entry index.
/// </summary>
public class NamingData
{
	/// <summary>
	/// Marker that NamingAnalysis stores in data1 or data2 when a name gives n or omits the number.
	/// </summary>
	public const int VARIABLE_NUMBER = 10000;

	public NamingType type;

	/// <summary>
	/// Meaning depends on type: a sheet, status or trade index, or a picture id.
	/// </summary>
	public int data1;

	public int data2;

	/// <summary>
	/// Defaults to 1 when the name has no numeric serial token.
	/// </summary>
	public int serialNumber;

	/// <summary>
	/// Resolved text for text kinds; for pic and btn, the joined non-numeric name tokens.
	/// </summary>
	public string text;

	public bool isShadow;

	public BasePointType point;

	public NamingData()
	{
		type = NamingType.NONE;
		data1 = 0;
		data2 = 0;
		serialNumber = 1;
		text = string.Empty;
		isShadow = false;
		point = BasePointType.LEFT;
	}

	public string GetMenuListText()
	{
		if (type != NamingType.MENU_LIST_TEXT)
		{
			return string.Empty;
		}
		// Entry 0 of sheet 0 is replaced by the hero's name from the party work instead of a table
		// lookup.
		if (data1 == 0 && data2 == 0)
		{
			return GameCore.m_partyWork._hero_name;
		}
		return MenuListText.GetText(data1, data2);
	}

	public string GetStatusText()
	{
		if (type != NamingType.STATUS_TEXT)
		{
			return string.Empty;
		}
		string result = string.Empty;
		// data1 is a position from the status name table in NamingAnalysis. data2 indexes
		// GameCore.m_playerWork, so it must be a valid player index for those cases.
		switch (data1)
		{
		case 0:
			result = GameCore.m_playerWork[data2]._hp.ToString();
			break;
		case 28:
			result = GameCore.m_playerWork[data2]._hp_max.ToString();
			break;
		case 1:
			result = GameCore.m_playerWork[data2]._lp.ToString();
			break;
		case 29:
			result = GameCore.m_playerWork[data2]._lp_max.ToString();
			break;
		case 3:
		{
			int num = 153;
			// Read from the default player table, not live player work. Codes 1 and 2 map to
			// entries 151 and 152, while 0, 3 and any other code give 153.
			switch (PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[data2]._sex)
			{
			case 0:
				num = 153;
				break;
			case 1:
				num = 151;
				break;
			case 2:
				num = 152;
				break;
			case 3:
				num = 153;
				break;
			}
			result = MenuListText.GetText(13, num);
			break;
		}
		case 4:
			result = GameCore.m_playerWork[data2]._jyutu_p.ToString();
			break;
		case 30:
			result = GameCore.m_playerWork[data2]._jyutu_p_max.ToString();
			break;
		case 5:
			result = GameCore.m_playerWork[data2]._waza_p.ToString();
			break;
		case 31:
			result = GameCore.m_playerWork[data2]._waza_p_max.ToString();
			break;
		case 6:
			result = GameCore.m_playerWork[data2]._strength.ToString();
			break;
		case 7:
			result = GameCore.m_playerWork[data2]._dexterity.ToString();
			break;
		case 8:
			result = GameCore.m_playerWork[data2]._force.ToString();
			break;
		case 9:
			result = GameCore.m_playerWork[data2]._agility.ToString();
			break;
		case 10:
			result = GameCore.m_playerWork[data2]._endure.ToString();
			break;
		case 11:
			result = "99";
			break;
		case 12:
			result = "9";
			break;
		case 14:
			result = "9";
			break;
		case 13:
		case 15:
		{
			// One call yields both totals, and data1 picks which one is shown.
			MenuManager.GetCharaArmorTotal(data2, out var chara_bougyo, out var chara_magibougyo);
			if (data1 == 13)
			{
				result = chara_bougyo.ToString();
			}
			else
			{
				result = chara_magibougyo.ToString();
			}
			break;
		}
		case 16:
			result = GameCore.m_playerWork[data2]._will.ToString();
			break;
		case 17:
		{
			int num2 = GameCore.m_playerWork[data2]._fascination;
			float charaStatusEquipBenefit = MenuManager.GetCharaStatusEquipBenefit(data2, MenuStatusType.CHARM);
			// The equipment multiplier is applied and the result is truncated toward zero, so 50
			// charm with a 1.25 benefit shows 62.
			num2 = (int)((float)num2 * charaStatusEquipBenefit);
			result = num2.ToString();
			break;
		}
		case 32:
			result = "0";
			break;
		case 33:
			result = "0";
			break;
		case 34:
			result = "0";
			break;
		case 35:
			result = "0";
			break;
		case 36:
			result = "0";
			break;
		case 37:
			result = "0";
			break;
		case 38:
			result = "0";
			break;
		case 2:
			result = GameCore.m_partyWork._party_money.ToString();
			break;
		case 24:
			// Here data2 is an item index, not a player index.
			result = GameCore.m_partyWork._party_item_kazu[data2].ToString();
			break;
		case 46:
		case 47:
			// Page values echo data2, which NamingAnalysis sets from the trailing number.
			result = data2.ToString();
			break;
		}
		// Selectors with no case, such as 18 to 23 or 48, give an empty string.
		return result;
	}

	public string GetTradeText()
	{
		// Returned when type is not TRADE_TEXT or when data1 matches no case.
		string result = "ERROR";
		PartyWork partyWork = GameCore.m_partyWork;
		if (type == NamingType.TRADE_TEXT)
		{
			switch ((MenuTradeType)data1)
			{
			case MenuTradeType.PERIO:
				result = partyWork._trade_count.ToString();
				break;
			case MenuTradeType.POINT:
				result = TradeManager.GetWorldTrust().ToString();
				break;
			case MenuTradeType.PROPE:
				result = "0";
				break;
			case MenuTradeType.TARANK:
				result = "0";
				break;
			case MenuTradeType.ACNUM:
				result = "0";
				break;
			case MenuTradeType.TOAS:
				result = "0";
				break;
			case MenuTradeType.TOFU:
				result = MenuManager.GetTradeMoneyTextZero(partyWork._tr_money);
				break;
			case MenuTradeType.ALFU:
				result = "0";
				break;
			case MenuTradeType.FFNT:
				result = "0";
				break;
			case MenuTradeType.REFO:
				result = "0";
				break;
			case MenuTradeType.PROCTIV:
				result = "0";
				break;
			case MenuTradeType.TRUST:
				result = "0";
				break;
			case MenuTradeType.PROAC:
				result = "0";
				break;
			case MenuTradeType.FUNBO:
				result = "0";
				break;
			case MenuTradeType.PROBO:
				result = "0";
				break;
			case MenuTradeType.BEACOS:
				result = "0";
				break;
			case MenuTradeType.TOWPOP:
				result = "0";
				break;
			case MenuTradeType.MARPRI:
				result = "0";
				break;
			case MenuTradeType.FEE:
				result = "0";
				break;
			case MenuTradeType.DAYS:
				result = "0";
				break;
			case MenuTradeType.BIDVAL:
				result = "0";
				break;
			case MenuTradeType.REQAM:
				result = "0";
				break;
			case MenuTradeType.SELSTO:
				result = "0";
				break;
			case MenuTradeType.ACQEXP:
				result = "0";
				break;
			case MenuTradeType.COMNAM:
				result = "0";
				break;
			}
		}
		return result;
	}
}
