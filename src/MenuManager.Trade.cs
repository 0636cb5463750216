/*
 * Answers the trade menus' questions about who owns which property, company rankings, income and
 * asset sums, alliance lists and the goods properties make. Every property query comes back to
 * GetPropertyPossessCompanyId or the _bukken_flag table, so both ownership rules live in one
 * place. The data tables store most ids 1-based with 0 meaning none, and each read subtracts 1 to
 * get the 0-based ids used here. Alliance tables are byte arrays filled from the front, with 255
 * marking a free place; TradeAlianceRemove rebuilds them so the ids stay packed in their old
 * order.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 商売（トレード）のデータ参照
/// Property ids index TradeData.property, company ids TradeData.company (0-19 rival companies, 30
/// the player's own company), town ids are 1-based. The player owns the properties flagged in
/// _bukken_flag; _tr_doumei (allies) and _tr_abyss (the Abyss league) list property ids, 255 for an
/// empty place.
/// </summary>
public partial class MenuManager
{
	private const int MY_COMPANY_ID = 30;
	private const int MY_COMPANY_PROPERTY_ID = 255;	// TradeManager.ranking での自社
	/// <summary>
	/// Property ids are stored as bytes, so 255 can serve as the free-place marker in the alliance
	/// tables.
	/// </summary>
	private const byte ALIANCE_EMPTY = 255;

	/// <summary>
	/// The company holding the property: the player's company for the player's own unless
	/// isOriginal, else the data's owner for the current trade stage (_tr_cnf[0]); -1 for none.
	/// </summary>
	public static int GetPropertyPossessCompanyId(int propertyId, bool isOriginal = false)
	{
		if (!isOriginal && GameCore.m_partyWork._bukken_flag[propertyId])
		{
			return MY_COMPANY_ID;
		}
		// Company numbers in the data are 1-based, so a startBelongCompany of 0 becomes -1 (no
		// owner).
		TradeProperty p = TradeData.property[propertyId];
		int owner = p.startBelongCompany - 1;
		// Later entries overwrite earlier ones, so the last listed term the stage has reached
		// wins. Example: terms {3,7} with companies {5,9} give owner 8 at stage 8 and owner 4 at
		// stage 5.
		for (int i = 0; i < p.owningCompanyTerm.Length; i++)
		{
			if (p.owningCompanyTerm[i] > 0 && p.owningCompany[i] > 0 && GameCore.m_partyWork._tr_cnf[0] >= p.owningCompanyTerm[i])
			{
				owner = p.owningCompany[i] - 1;
			}
		}
		return owner;
	}

	// この物件を本社とする会社（なければ -1）
	public static int GetCompanyHeadOfficeId(int propertyId)
	{
		for (int i = 0; i < TradeData.company.Length; i++)
		{
			// headProperty is 1-based; the first company whose head office is this property is
			// returned.
			if (TradeData.company[i].headProperty - 1 == propertyId)
			{
				return i;
			}
		}
		return -1;
	}

	public static int[] GetCompanyPossessPropertyTable(int companyId)
	{
		// Ownership is not stored per company, so every property is tested; with isOriginal false
		// the player's flagged properties count under MY_COMPANY_ID.
		return Enumerable.Range(0, TradeData.property.Length).Where(i => GetPropertyPossessCompanyId(i) == companyId).ToArray();
	}

	public static int GetCompanyPossessPropertyNum(int companyId)
	{
		return GetCompanyPossessPropertyTable(companyId).Length;
	}

	public static long GetCompanyTotalAssets(int companyId)
	{
		return GetCompanyPossessPropertyTable(companyId).Sum(p => TradeManager.GetPropertyAsset(p));
	}

	// 順位（1から）
	public static int GetPropertyRank(int propertyId)
	{
		// IndexOf gives -1 for an id missing from the ranking, so such an id gets rank 0.
		return System.Array.IndexOf(TradeManager.ranking, propertyId) + 1;
	}

	public static int GetTradeMyRunk()
	{
		return GetPropertyRank(MY_COMPANY_PROPERTY_ID);
	}

	public static int GetCompanyRank(int companyId)
	{
		// The player's company is ranked by its own entry in TradeManager.ranking; a rival company
		// is ranked by its head-office property.
		return (companyId == MY_COMPANY_ID) ? GetTradeMyRunk() : GetPropertyRank(TradeData.company[companyId].headProperty - 1);
	}

	public static int[] GetMyPropertyIdTable()
	{
		bool[] flag = GameCore.m_partyWork._bukken_flag;
		return Enumerable.Range(0, TradeData.property.Length).Where(i => flag[i]).ToArray();
	}

	public static int[] GetMyPropertyIdTableTown(int townId)
	{
		return GetMyPropertyIdTable().Where(i => TradeData.property[i].town == townId).ToArray();
	}

	// 物件を持っている町
	public static int[] GetTownActiveTable()
	{
		// Town 0 is dropped, and each town appears once, in ascending order.
		return GetMyPropertyIdTable().Select(i => (int)TradeData.property[i].town).Where(t => t > 0).Distinct().OrderBy(t => t).ToArray();
	}

	// 町で買収できる物件
	public static int[] GetTownAcquirePropaty(int townId)
	{
		return Enumerable.Range(0, TradeData.property.Length).Where(i => TradeData.property[i].town == townId && !GameCore.m_partyWork._bukken_flag[i] && TradeManager.CheckAcquireProperty(i)).ToArray();
	}

	public static int[] GetAgentIdAcquirePropaty(int agent)
	{
		// Agents are numbered from 0 and towns from 1.
		return GetTownAcquirePropaty(agent + 1);
	}

	public static long GetTownForecastOfIncome(int townId)
	{
		return GetMyPropertyIdTableTown(townId).Sum(p => TradeManager.GetPropertyIncomeAnticipate(p));
	}

	public static long GetForecastOfIncome()
	{
		return GetMyPropertyIdTable().Sum(p => TradeManager.GetPropertyIncomeAnticipate(p));
	}

	// 町の秘書（キャラ番号+1）
	public static int[] GetTownSecretaryTable(int townId)
	{
		// The town table is indexed by townId - 1; a secretary value of 0 is an empty place.
		return TradeData.town[townId - 1].secretary.Where(s => s > 0).Select(s => (int)s).ToArray();
	}

	//--------------------------
	// 名前・文字
	public static string GetTradeTownIdName(int townId)
	{
		return MenuListText.GetText(MenuSheetType.TOWN, townId);
	}

	public static string GetPropertyName(int propertyId)
	{
		return MenuListText.GetText(MenuSheetType.TRD_AR, propertyId + 1);
	}

	public static string GetPropertyPlace(int propertyId)
	{
		return GetTradeTownIdName(TradeData.property[propertyId].town);
	}

	// 会社名は本社物件の名前
	public static string GetOtherCompanyName(int companyId)
	{
		// Ids outside the company table give an empty name, so the player's company name comes
		// from GetMyCompanyName instead.
		return (companyId >= 0 && companyId < TradeData.company.Length) ? GetPropertyName(TradeData.company[companyId].headProperty - 1) : string.Empty;
	}

	public static string GetMyCompanyName()
	{
		return GameCore.m_partyWork._hero_name;
	}

	public static string GetTradeDateText(int date)
	{
		return date.ToString();
	}

	// 0 は空欄
	public static string GetTradeMoneyText(long money, bool isShort = false)
	{
		return (money == 0) ? string.Empty : GetTradeMoneyTextZero(money, isShort);
	}

	// isShort は百万単位
	public static string GetTradeMoneyTextZero(long money, bool isShort = false)
	{
		// The short form cuts the amount with integer division, so 12,345,678 shows as "12M".
		return isShort ? (money / 1000000).ToString("#,0") + "M" : money.ToString("#,0");
	}

	// digit 桁で四捨五入
	public static long GetRoundingOff(long value, int digit)
	{
		long p = (long)System.Math.Pow(10, digit);
		// Adding half a step before dividing rounds to the nearest step: with digit 2, 1249 gives
		// 1200 and 1250 gives 1300.
		return (value + p / 2) / p * p;
	}

	// digit 桁未満を切り捨て
	public static long GetEndFold(long value, int digit)
	{
		long p = (long)System.Math.Pow(10, digit);
		// With digit 2, 1299 gives 1200.
		return value / p * p;
	}

	//--------------------------
	// 同盟（isFriend: 味方、false: アビス同盟）
	private static byte[] AlianceTable(bool isFriend)
	{
		return isFriend ? GameCore.m_partyWork._tr_doumei : GameCore.m_partyWork._tr_abyss;
	}

	public static int[] GetTradeAlianceTable(bool isFriend)
	{
		// Drops the 255 markers and leaves the ids in table order.
		return AlianceTable(isFriend).Where(p => p != ALIANCE_EMPTY).Select(p => (int)p).ToArray();
	}

	public static bool CheckTradePropertyAliance(int propertyId, bool isFriend = true)
	{
		return GetTradeAlianceTable(isFriend).Contains(propertyId);
	}

	public static long GetTradeAlianceAssets(bool isFriend)
	{
		return GetTradeAlianceTable(isFriend).Sum(p => TradeManager.GetPropertyAsset(p));
	}

	public static void TradeAlianceAdd(int[] propertyIds, bool isFriend)
	{
		byte[] table = AlianceTable(isFriend);
		foreach (int p in propertyIds)
		{
			// A property already listed is skipped, and once the table has no 255 left the
			// remaining ids are not added.
			int idx = System.Array.IndexOf(table, ALIANCE_EMPTY);
			if (idx >= 0 && !CheckTradePropertyAliance(p, isFriend))
			{
				table[idx] = (byte)p;
			}
		}
	}

	public static void TradeAlianceRemove(int[] propertyIds, bool isFriend)
	{
		// The kept ids are collected before the table is cleared, then added back from the front,
		// which closes the gaps left by the removed ids.
		int[] rest = GetTradeAlianceTable(isFriend).Where(p => !propertyIds.Contains(p)).ToArray();
		TradeAllianceRemoveAll(isFriend);
		TradeAlianceAdd(rest, isFriend);
	}

	public static void TradeAllianceRemoveAll(bool isFriend)
	{
		byte[] table = AlianceTable(isFriend);
		for (int i = 0; i < table.Length; i++)
		{
			table[i] = ALIANCE_EMPTY;
		}
	}

	//--------------------------
	// グループ・かけひき技
	// 物件が入っているグループ
	public static int[] GetPropartyBelongGroupTable(int propertyId)
	{
		// Group tables hold 1-based property ids as bytes, hence the + 1.
		return Enumerable.Range(0, TradeData.groupTec.Length).Where(g => TradeData.groupTec[g].property.Contains((byte)(propertyId + 1))).ToArray();
	}

	public static bool IsPropertyBelongToGroup(int propertyId)
	{
		return GetPropartyBelongGroupTable(propertyId).Length > 0;
	}

	public static int[] GetTradeGroupIdTable()
	{
		bool[] flag = GameCore.m_partyWork._tr_group;
		return Enumerable.Range(0, flag.Length).Where(i => flag[i]).ToArray();
	}

	public static int[] GetTradeTacticsIdTable()
	{
		bool[] flag = GameCore.m_partyWork._tr_nego;
		return Enumerable.Range(0, flag.Length).Where(i => flag[i]).ToArray();
	}

	// 弱点の状況（-1 はなし）で使えないかけひき技か
	public static bool IsDisableTactics(int weak, int tacticsId)
	{
		// Tactic ids in the table are 1-based; a weak value below 0 disables nothing.
		return weak >= 0 && TradeData.disabledWeakContext[weak].disabledBeardTec.Contains((byte)(tacticsId + 1));
	}

	//--------------------------
	// 品物
	/// <summary>
	/// Goods the properties make: ids, with the amounts of entries whose item flag is set (ok) and
	/// not set (no).
	/// </summary>
	private static int[] CollectTradeItem(IEnumerable<int> propertyIds, out int[] ok, out int[] no)
	{
		// The two tables always get a key at the same time, so their sorted Values arrays line up
		// index by index with the returned Keys.
		var okTable = new SortedDictionary<int, int>();
		var noTable = new SortedDictionary<int, int>();
		foreach (int p in propertyIds)
		{
			TradeProperty prop = TradeData.property[p];
			for (int i = 0; i < prop.itemID.Length; i++)
			{
				// An itemID of 0 is an empty entry; other values are 1-based item ids.
				if (prop.itemID[i] == 0)
				{
					continue;
				}
				int item = prop.itemID[i] - 1;
				if (!okTable.ContainsKey(item))
				{
					okTable[item] = noTable[item] = 0;
				}
				if (prop.itemFlag[i] != 0) okTable[item] += prop.itemNum[i]; else noTable[item] += prop.itemNum[i];
			}
		}
		ok = okTable.Values.ToArray();
		no = noTable.Values.ToArray();
		return okTable.Keys.ToArray();
	}

	// 主人公の物件（isAliance なら味方同盟も）の品物
	private static IEnumerable<int> MyTradeProperty(bool isAliance)
	{
		return isAliance ? GetMyPropertyIdTable().Concat(GetTradeAlianceTable(true)) : GetMyPropertyIdTable();
	}

	public static int[] GetAllTradeItemTable(bool isAliance)
	{
		return CollectTradeItem(MyTradeProperty(isAliance), out int[] ok, out int[] no);
	}

	public static int[] GetAllTradeItemTable(out int[] produce, out int[] num)
	{
		int[] mine = GetMyPropertyIdTable();
		int[] items = CollectTradeItem(mine, out produce, out int[] no);
		// For each item, counts how many owned properties list it at least once, whether or not
		// its flag is set.
		num = items.Select(item => mine.Count(p => CheckPropertyInItem(new int[] { p }, item))).ToArray();
		return items;
	}

	public static int[] GetAllTradeItemTable(int companyId, out int[] ok, out int[] no, bool isAliance)
	{
		return CollectTradeItem(GetCompanyPossessPropertyTable(companyId), out ok, out no);
	}

	public static bool CheckPropertyInItem(int[] propertyIds, int itemId)
	{
		return CheckPropertyInItem(propertyIds, new int[] { itemId });
	}

	// A trade lost leaves no properties obtained (null).
	public static bool CheckPropertyInItem(int[] propertyIds, int[] itemIds)
	{
		// An item counts as made here whether its entries are flagged or not, because only the
		// returned ids are compared.
		return propertyIds != null && CollectTradeItem(propertyIds, out int[] ok, out int[] no).Intersect(itemIds).Any();
	}

	//--------------------------
	// 画面
	// 主人公と秘書の絵
	public static void InitTradeMenuPlayarAndSecretary(MenuObjectCharacter player, MenuObjectCharacter secretary)
	{
		player.SetCharacterId(GetPartyPictureId(0), true);
		// The trade setting _tr_cnf[3] is passed straight in as the secretary's character id; the
		// player picture is that of the first party member.
		secretary.SetCharacterId(GameCore.m_partyWork._tr_cnf[3], true);
	}

	// 吹き出しはレイアウトの絵のまま使う
	public static void TradeMenuBalloon(MenuWindow window)
	{
	}

	public static void TradeMenuBalloon2(MenuWindow window)
	{
	}

	public static void TradeMenuBalloon3(MenuWindow window)
	{
	}
}
