/// <summary>
/// Static holder for the chosen formation slot, read by the formation-select menu.
/// </summary>
internal class CombatReady
{
	public CombatReady()
	{
	}

	public static int m_SelectFormation;

	public static int m_SelectTactics;
}
