/// <summary>
/// Four curve patterns: NORMAL 0, SLOW_FAST 1, FAST_SLOW 2 and SLOW_FAST_SLOW 3.
/// </summary>
public enum time_curve_ptn {
	NORMAL,
	SLOW_FAST,
	FAST_SLOW,
	SLOW_FAST_SLOW,
}
