/// <summary>
/// Value record for one trade tec: a byte id, an acquisition term, a uint cost, an effect type with
/// an efficacy byte array, use restriction and timing bytes, two bool flags and three message
/// bytes.
/// </summary>
internal struct TradeBeardTec {
	public byte id;
	public byte acquisitionTerm;
	public uint cost;
	public byte effectType;
	public byte[] efficacy;
	public byte restrictionOnUse;
	public byte activationTiming;
	public bool unableToOverlapFlag;
	public bool enemySideFlag;
	public byte inputMsg;
	public byte reactionMsg;
	public byte effectExplanationMsg;
}
