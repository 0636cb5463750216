/// <summary>
/// Value record for a trade town: a byte id, broker, starting level, base trust and trust error,
/// four darkCirculation bytes, color, race, master, food and salt bytes, a growth limit and an
/// entry term, sixteen preference bytes each from 0 to 255, and a secretary byte array that copies
/// of the struct share.
/// </summary>
internal struct TradeTown {
	public byte id;
	public byte broker;
	public byte initTownLevel;
	public byte baseTrust;
	public byte initTrustError;
	public byte darkCirculationDrug;
	public byte darkCirculationSlave;
	public byte darkCirculationInfo;
	public byte darkCirculationLiquor;
	public byte regionalColor;
	public byte existentRace;
	public byte master;
	public byte stapleFood;
	public byte saltSelfService;
	public byte growthLimit;
	public byte townEntryTerm;
	public byte preferenceRice;
	public byte preferenceWheat;
	public byte preferenceLiquor;
	public byte preferenceBeer;
	public byte preferenceWine;
	public byte preferenceAppleWine;
	public byte preferenceTea;
	public byte preferenceCoffee;
	public byte preferenceMeat;
	public byte preferenceSeafood;
	public byte preferenceSpice;
	public byte preferenceValuables;
	public byte preferenceClothes;
	public byte preferenceMagicGoods;
	public byte preferenceFaithHeavenlyKing;
	public byte preferenceReligiousSpiritism;
	public byte[] secretary;
}
