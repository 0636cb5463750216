/// <summary>
/// Value record for a trade property's starting state and rules: a ulong market price, a uint
/// asset, a signed int income forecast, float rates, errors and growth, rank flag bytes, a float
/// world trust and an sbyte town trust that can go negative, and item arrays whose itemNum entries
/// are sbyte, so they can be negative; copies share every array.
/// </summary>
internal struct TradeProperty {
	public ushort id;
	public ulong initMarketPrice;
	public uint initAsset;
	public int initForecastOfIncome;
	public float incomeRate;
	public float incomeError;
	public byte funds;
	public float error;
	public byte attributeRate;
	public byte attributeRateAdd;
	public byte alliance;
	public byte abyssLeague;
	public byte startBelongCompany;
	public byte startRankFlag;
	public byte firstRankFlag;
	public byte secondRankFlag;
	public byte therdRankFlag;
	public float worldTrust;
	public sbyte townTrust;
	public byte listAppearTerm;
	public byte listAppearTrust;
	public float growthSingle;
	public float growthPossess;
	public byte groupFunds;
	public float production;
	public byte groupDiscoverPoint;
	public byte[] groupIdCheck;
	public byte disabledWeakContext;
	public byte movementError;
	public byte accelerationFactor;
	public byte propertyRace;
	public byte town;
	public byte[] itemID;
	public sbyte[] itemNum;
	public byte[] scale;
	public byte[] itemFlag;
	public byte[] owningCompanyTerm;
	public byte[] owningCompany;
}
