/*
 * Reads the trade tables from one binary file into one shared instance and exposes each table
 * through a static property. Load creates that instance once. The constructor reads ten sections
 * in a fixed order; each section is a 32-bit count followed by that many records whose fields are
 * read one after another, so the read order here must match the file byte for byte. Every static
 * property reads ms_instance, so none of them may be used before Load has run.
 */
using System;

internal class TradeData
{
	public static TradeCompany[] company
	{
		get
		{
			return TradeData.ms_instance.m_company;
		}
	}

	public static TradeTown[] town
	{
		get
		{
			return TradeData.ms_instance.m_town;
		}
	}

	public static TradeProperty[] property
	{
		get
		{
			return TradeData.ms_instance.m_property;
		}
	}

	public static TradeBeardTec[] beardTec
	{
		get
		{
			return TradeData.ms_instance.m_beardTec;
		}
	}

	public static TradeItem[] item
	{
		get
		{
			return TradeData.ms_instance.m_item;
		}
	}

	public static TradeDisabledWeakContext[] disabledWeakContext
	{
		get
		{
			return TradeData.ms_instance.m_disabledWeakContext;
		}
	}

	public static TradeGroupTec[] groupTec
	{
		get
		{
			return TradeData.ms_instance.m_groupTec;
		}
	}

	public static TradeTermJudgmentNumber[] termJudgmentNumber
	{
		get
		{
			return TradeData.ms_instance.m_termJudgmentNumber;
		}
	}

	public static TradeMasterNumber[] masterNumber
	{
		get
		{
			return TradeData.ms_instance.m_masterNumber;
		}
	}

	public static TradeStrikeFlagPos[] strikeFlagPos
	{
		get
		{
			return TradeData.ms_instance.m_strikeFlagPos;
		}
	}

	/// <summary>
	/// Sections must be read in exactly this order: company, town, property, beard tec, item,
	/// disabled weak context, group tec, term judgment number, master number, strike flag pos.
	/// Reading a field with the wrong width or order shifts every later read.
	/// </summary>
	private TradeData()
	{
		ChunkFile chunkFile = new ChunkFile(Util.fopen(TRADE_DATA_FILE));
		// The count is a uint, and each loop compares an int index against it; each array is sized
		// by it, so a count of zero gives an empty table.
		uint count = chunkFile.ReadUInt32();
		this.m_company = new TradeCompany[count];
		for (int i = 0; i < count; i++)
		{
			// A company record is 49 bytes: one 16-bit headProperty and 47 single bytes, counting
			// the fixed 8-, 4- and 3×6-byte arrays.
			this.m_company[i].id = chunkFile.ReadByte();
			this.m_company[i].headProperty = chunkFile.ReadUInt16();
			this.m_company[i].race = chunkFile.ReadByte();
			this.m_company[i].signNumber = chunkFile.ReadByte();
			this.m_company[i].rankEntryTerm = chunkFile.ReadByte();
			this.m_company[i].allianceTerm = chunkFile.ReadByte();
			this.m_company[i].tradeStartTerm = chunkFile.ReadByte();
			this.m_company[i].strikeFlagOffTerm = chunkFile.ReadByte();
			this.m_company[i].strikeFlagPos = chunkFile.ReadByte();
			this.m_company[i].groupTec = new byte[8];
			for (int j = 0; j < 8; j++)
			{
				this.m_company[i].groupTec[j] = chunkFile.ReadByte();
			}
			this.m_company[i].tradeLevel = chunkFile.ReadByte();
			this.m_company[i].fluctuation = chunkFile.ReadByte();
			this.m_company[i].addLevel = chunkFile.ReadByte();
			this.m_company[i].reactionTime = chunkFile.ReadByte();
			this.m_company[i].commonBeardTec = new byte[4];
			for (int k = 0; k < 4; k++)
			{
				this.m_company[i].commonBeardTec[k] = chunkFile.ReadByte();
			}
			this.m_company[i].disabledWeakContext = chunkFile.ReadByte();
			this.m_company[i].attributeRateLimit = chunkFile.ReadByte();
			this.m_company[i].finalDefenseLine = chunkFile.ReadByte();
			this.m_company[i].primaryDefenseLine = chunkFile.ReadByte();
			this.m_company[i].mainOfficeBeardRate = new byte[3];
			this.m_company[i].mainOfficeBeardTec = new byte[3];
			this.m_company[i].beardRate = new byte[3];
			this.m_company[i].mainBeardTec = new byte[3];
			this.m_company[i].propertyUseRate = new byte[3];
			this.m_company[i].groupUseRate = new byte[3];
			// These six arrays are interleaved in the file: each of the three passes reads one
			// byte for each array in turn, not each array in a block.
			for (int l = 0; l < 3; l++)
			{
				this.m_company[i].mainOfficeBeardRate[l] = chunkFile.ReadByte();
				this.m_company[i].mainOfficeBeardTec[l] = chunkFile.ReadByte();
				this.m_company[i].beardRate[l] = chunkFile.ReadByte();
				this.m_company[i].mainBeardTec[l] = chunkFile.ReadByte();
				this.m_company[i].propertyUseRate[l] = chunkFile.ReadByte();
				this.m_company[i].groupUseRate[l] = chunkFile.ReadByte();
			}
			this.m_company[i].explainMsg = chunkFile.ReadByte();
		}
		// A town record is 47 single bytes: 32 named fields followed by 15 secretary bytes.
		count = chunkFile.ReadUInt32();
		this.m_town = new TradeTown[count];
		for (int m = 0; m < count; m++)
		{
			this.m_town[m].id = chunkFile.ReadByte();
			this.m_town[m].broker = chunkFile.ReadByte();
			this.m_town[m].initTownLevel = chunkFile.ReadByte();
			this.m_town[m].baseTrust = chunkFile.ReadByte();
			this.m_town[m].initTrustError = chunkFile.ReadByte();
			this.m_town[m].darkCirculationDrug = chunkFile.ReadByte();
			this.m_town[m].darkCirculationSlave = chunkFile.ReadByte();
			this.m_town[m].darkCirculationInfo = chunkFile.ReadByte();
			this.m_town[m].darkCirculationLiquor = chunkFile.ReadByte();
			this.m_town[m].regionalColor = chunkFile.ReadByte();
			this.m_town[m].existentRace = chunkFile.ReadByte();
			this.m_town[m].master = chunkFile.ReadByte();
			this.m_town[m].stapleFood = chunkFile.ReadByte();
			this.m_town[m].saltSelfService = chunkFile.ReadByte();
			this.m_town[m].growthLimit = chunkFile.ReadByte();
			this.m_town[m].townEntryTerm = chunkFile.ReadByte();
			this.m_town[m].preferenceRice = chunkFile.ReadByte();
			this.m_town[m].preferenceWheat = chunkFile.ReadByte();
			this.m_town[m].preferenceLiquor = chunkFile.ReadByte();
			this.m_town[m].preferenceBeer = chunkFile.ReadByte();
			this.m_town[m].preferenceWine = chunkFile.ReadByte();
			this.m_town[m].preferenceAppleWine = chunkFile.ReadByte();
			this.m_town[m].preferenceTea = chunkFile.ReadByte();
			this.m_town[m].preferenceCoffee = chunkFile.ReadByte();
			this.m_town[m].preferenceMeat = chunkFile.ReadByte();
			this.m_town[m].preferenceSeafood = chunkFile.ReadByte();
			this.m_town[m].preferenceSpice = chunkFile.ReadByte();
			this.m_town[m].preferenceValuables = chunkFile.ReadByte();
			this.m_town[m].preferenceClothes = chunkFile.ReadByte();
			this.m_town[m].preferenceMagicGoods = chunkFile.ReadByte();
			this.m_town[m].preferenceFaithHeavenlyKing = chunkFile.ReadByte();
			this.m_town[m].preferenceReligiousSpiritism = chunkFile.ReadByte();
			this.m_town[m].secretary = new byte[15];
			for (int n = 0; n < 15; n++)
			{
				this.m_town[m].secretary[n] = chunkFile.ReadByte();
			}
		}
		count = chunkFile.ReadUInt32();
		// Property fields have mixed widths: a 16-bit id, a 64-bit market price, a 32-bit asset, a
		// signed 32-bit income forecast and several 32-bit floats among single bytes.
		this.m_property = new TradeProperty[count];
		for (int p = 0; p < count; p++)
		{
			this.m_property[p].id = chunkFile.ReadUInt16();
			this.m_property[p].initMarketPrice = chunkFile.ReadUInt64();
			this.m_property[p].initAsset = chunkFile.ReadUInt32();
			this.m_property[p].initForecastOfIncome = chunkFile.ReadInt32();
			this.m_property[p].incomeRate = chunkFile.ReadSingle();
			this.m_property[p].incomeError = chunkFile.ReadSingle();
			this.m_property[p].funds = chunkFile.ReadByte();
			this.m_property[p].error = chunkFile.ReadSingle();
			this.m_property[p].attributeRate = chunkFile.ReadByte();
			this.m_property[p].attributeRateAdd = chunkFile.ReadByte();
			this.m_property[p].alliance = chunkFile.ReadByte();
			this.m_property[p].abyssLeague = chunkFile.ReadByte();
			this.m_property[p].startBelongCompany = chunkFile.ReadByte();
			this.m_property[p].startRankFlag = chunkFile.ReadByte();
			this.m_property[p].firstRankFlag = chunkFile.ReadByte();
			this.m_property[p].secondRankFlag = chunkFile.ReadByte();
			this.m_property[p].therdRankFlag = chunkFile.ReadByte();
			this.m_property[p].worldTrust = chunkFile.ReadSingle();
			// townTrust is read as a signed byte, unlike the other byte fields here.
			this.m_property[p].townTrust = chunkFile.ReadSByte();
			this.m_property[p].listAppearTerm = chunkFile.ReadByte();
			this.m_property[p].listAppearTrust = chunkFile.ReadByte();
			this.m_property[p].growthSingle = chunkFile.ReadSingle();
			this.m_property[p].growthPossess = chunkFile.ReadSingle();
			this.m_property[p].groupFunds = chunkFile.ReadByte();
			this.m_property[p].production = chunkFile.ReadSingle();
			this.m_property[p].groupDiscoverPoint = chunkFile.ReadByte();
			this.m_property[p].groupIdCheck = new byte[3];
			for (int g = 0; g < 3; g++)
			{
				this.m_property[p].groupIdCheck[g] = chunkFile.ReadByte();
			}
			this.m_property[p].disabledWeakContext = chunkFile.ReadByte();
			this.m_property[p].movementError = chunkFile.ReadByte();
			this.m_property[p].accelerationFactor = chunkFile.ReadByte();
			this.m_property[p].propertyRace = chunkFile.ReadByte();
			this.m_property[p].town = chunkFile.ReadByte();
			this.m_property[p].itemID = new byte[4];
			this.m_property[p].itemNum = new sbyte[4];
			this.m_property[p].scale = new byte[4];
			this.m_property[p].itemFlag = new byte[4];
			// Item slots are stored as four groups of four bytes each: id, signed count, scale,
			// flag.
			for (int it = 0; it < 4; it++)
			{
				this.m_property[p].itemID[it] = chunkFile.ReadByte();
				this.m_property[p].itemNum[it] = chunkFile.ReadSByte();
				this.m_property[p].scale[it] = chunkFile.ReadByte();
				this.m_property[p].itemFlag[it] = chunkFile.ReadByte();
			}
			this.m_property[p].owningCompanyTerm = new byte[8];
			this.m_property[p].owningCompany = new byte[8];
			// Owning-company data is eight interleaved pairs, a term byte followed by a company
			// byte.
			for (int oc = 0; oc < 8; oc++)
			{
				this.m_property[p].owningCompanyTerm[oc] = chunkFile.ReadByte();
				this.m_property[p].owningCompany[oc] = chunkFile.ReadByte();
			}
		}
		count = chunkFile.ReadUInt32();
		this.m_beardTec = new TradeBeardTec[count];
		for (int bt = 0; bt < count; bt++)
		{
			this.m_beardTec[bt].id = chunkFile.ReadByte();
			this.m_beardTec[bt].acquisitionTerm = chunkFile.ReadByte();
			// cost is the only 32-bit field in a beard tec record; the rest are single bytes.
			this.m_beardTec[bt].cost = chunkFile.ReadUInt32();
			this.m_beardTec[bt].effectType = chunkFile.ReadByte();
			this.m_beardTec[bt].efficacy = new byte[2];
			this.m_beardTec[bt].efficacy[0] = chunkFile.ReadByte();
			this.m_beardTec[bt].efficacy[1] = chunkFile.ReadByte();
			this.m_beardTec[bt].restrictionOnUse = chunkFile.ReadByte();
			this.m_beardTec[bt].activationTiming = chunkFile.ReadByte();
			// Convert.ToBoolean turns any nonzero byte into true and zero into false.
			this.m_beardTec[bt].unableToOverlapFlag = Convert.ToBoolean(chunkFile.ReadByte());
			this.m_beardTec[bt].enemySideFlag = Convert.ToBoolean(chunkFile.ReadByte());
			this.m_beardTec[bt].inputMsg = chunkFile.ReadByte();
			this.m_beardTec[bt].reactionMsg = chunkFile.ReadByte();
			this.m_beardTec[bt].effectExplanationMsg = chunkFile.ReadByte();
		}
		count = chunkFile.ReadUInt32();
		this.m_item = new TradeItem[count];
		for (int itemIdx = 0; itemIdx < count; itemIdx++)
		{
			this.m_item[itemIdx].id = chunkFile.ReadByte();
			this.m_item[itemIdx].explainMsg = chunkFile.ReadByte();
		}
		count = chunkFile.ReadUInt32();
		this.m_disabledWeakContext = new TradeDisabledWeakContext[count];
		for (int dw = 0; dw < count; dw++)
		{
			this.m_disabledWeakContext[dw].id = chunkFile.ReadByte();
			this.m_disabledWeakContext[dw].disabledBeardTec = new byte[15];
			this.m_disabledWeakContext[dw].flag = new byte[15];
			// The loop bound is the 15-element array just allocated, and each step reads a pair: a
			// beard tec byte, then its flag byte.
			for (int d = 0; d < this.m_disabledWeakContext[dw].disabledBeardTec.Length; d++)
			{
				this.m_disabledWeakContext[dw].disabledBeardTec[d] = chunkFile.ReadByte();
				this.m_disabledWeakContext[dw].flag[d] = chunkFile.ReadByte();
			}
			this.m_disabledWeakContext[dw].weak = chunkFile.ReadByte();
			this.m_disabledWeakContext[dw].use = chunkFile.ReadByte();
		}
		count = chunkFile.ReadUInt32();
		this.m_groupTec = new TradeGroupTec[count];
		for (int gt = 0; gt < count; gt++)
		{
			this.m_groupTec[gt].id = chunkFile.ReadByte();
			// Each group tec record holds nine property bytes between its id and explainMsg.
			this.m_groupTec[gt].property = new byte[9];
			for (int pr = 0; pr < 9; pr++)
			{
				this.m_groupTec[gt].property[pr] = chunkFile.ReadByte();
			}
			this.m_groupTec[gt].explainMsg = chunkFile.ReadByte();
		}
		count = chunkFile.ReadUInt32();
		this.m_termJudgmentNumber = new TradeTermJudgmentNumber[count];
		for (int tj = 0; tj < count; tj++)
		{
			// Term judgment ids are 16-bit, whereas most other tables use one-byte ids.
			this.m_termJudgmentNumber[tj].id = chunkFile.ReadUInt16();
		}
		count = chunkFile.ReadUInt32();
		this.m_masterNumber = new TradeMasterNumber[count];
		for (int mn = 0; mn < count; mn++)
		{
			// Each master number record is five bytes.
			this.m_masterNumber[mn].id = chunkFile.ReadByte();
			this.m_masterNumber[mn].startPropertyNumber = chunkFile.ReadByte();
			this.m_masterNumber[mn].properties = chunkFile.ReadByte();
			this.m_masterNumber[mn].picture = chunkFile.ReadByte();
			this.m_masterNumber[mn].townNumber = chunkFile.ReadByte();
		}
		count = chunkFile.ReadUInt32();
		this.m_strikeFlagPos = new TradeStrikeFlagPos[count];
		for (int sf = 0; sf < count; sf++)
		{
			this.m_strikeFlagPos[sf].id = chunkFile.ReadByte();
		}
		// Close is reached only if every read succeeds; if a read throws, the exception leaves the
		// constructor.
		chunkFile.Close();
	}

	public static void Load()
	{
		// Only the first call reads the file; later calls keep the arrays already loaded.
		if (TradeData.ms_instance == null)
		{
			// ms_instance is assigned only after the constructor finishes, so if the read throws
			// it stays null and the next Load tries again.
			TradeData.ms_instance = new TradeData();
		}
	}

	private const string TRADE_DATA_FILE = "Trade.bin";

	public const int bangard0 = 5;

	public const int yarmouth0 = 5;

	public const int wilmington0 = 5;

	public const int moses0 = 3;

	public const int worldend0 = 1;

	public const int greatarch0 = 2;

	public const int akhe0 = 1;

	public const int fairy0 = 1;

	public const int shinnou0 = 4;

	public const int librov0 = 4;

	public const int pidna0 = 7;

	public const int farse0 = 2;

	public const int stanley0 = 3;

	public const int lens0 = 3;

	public const int justherm0 = 2;

	public const int snowland0 = 1;

	public const int kidoland0 = 1;

	public const int zweik0 = 4;

	public const int podolui0 = 3;

	public const int mulus0 = 2;

	public const int loine0 = 4;

	public const int chinon0 = 1;

	public const int lachecouta0 = 2;

	public const int plain0 = 1;

	public const int genjou0 = 3;

	public const int huangking0 = 6;

	private TradeCompany[] m_company;

	private TradeTown[] m_town;

	private TradeProperty[] m_property;

	private TradeBeardTec[] m_beardTec;

	private TradeItem[] m_item;

	private TradeDisabledWeakContext[] m_disabledWeakContext;

	private TradeGroupTec[] m_groupTec;

	private TradeTermJudgmentNumber[] m_termJudgmentNumber;

	private TradeMasterNumber[] m_masterNumber;

	private TradeStrikeFlagPos[] m_strikeFlagPos;

	/// <summary>
	/// Set only by Load; it is null until then, and the static properties dereference it directly.
	/// </summary>
	private static TradeData ms_instance;
}
