/// <summary>
/// Two text variants, indexed 0 and 1 in declaration order: HIRA, then KANJI.
/// </summary>
public enum TEXT_IDX
{
	HIRA,
	KANJI,
}
