/// <summary>
/// Avoid kinds numbered in declaration order, NONE at 0 through DEFAULT at 7.
/// </summary>
public enum AvoidType {
	NONE,
	GENJITSU,
	WATER_POLE,
	DANCING_LEAF,
	SHADOW_SERVANT,
	ARCHFIENDS_SHIELD,
	GUARDER,
	DEFAULT,
}
