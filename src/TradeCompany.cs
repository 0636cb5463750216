/// <summary>
/// Value record for a trade company: a byte id, a ushort headProperty, race and sign bytes, term
/// bytes for rank entry, alliance, trade start and strike flag, groupTec and beard tec id arrays,
/// two defense line bytes, and several rate arrays; a copy of the struct shares those arrays.
/// </summary>
internal struct TradeCompany {
	public byte id;
	public ushort headProperty;
	public byte race;
	public byte signNumber;
	public byte rankEntryTerm;
	public byte allianceTerm;
	public byte tradeStartTerm;
	public byte strikeFlagOffTerm;
	public byte strikeFlagPos;
	public byte[] groupTec;
	public byte tradeLevel;
	public byte fluctuation;
	public byte addLevel;
	public byte reactionTime;
	public byte[] commonBeardTec;
	public byte disabledWeakContext;
	public byte attributeRateLimit;
	public byte finalDefenseLine;
	public byte primaryDefenseLine;
	public byte[] mainOfficeBeardRate;
	public byte[] mainOfficeBeardTec;
	public byte[] beardRate;
	public byte[] mainBeardTec;
	public byte[] propertyUseRate;
	public byte[] groupUseRate;
	public byte explainMsg;
}
