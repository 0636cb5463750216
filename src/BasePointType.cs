/// <summary>
/// Four base point choices, LEFT 0, RIGHT 1, CENTER 2 and TRADE_RIGIT 3.
/// </summary>
public enum BasePointType {
	LEFT,
	RIGHT,
	CENTER,
	TRADE_RIGIT,
}
