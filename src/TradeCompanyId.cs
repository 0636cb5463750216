/// <summary>
/// 敵会社 (0〜19) 以外の物件の持ち主.
/// </summary>
public enum TradeCompanyId
{
	BUSINESSWOMAN = 21,
	EX_BUSINESSWOMAN = 22,
	ADO_SECURITY = 23,
}
