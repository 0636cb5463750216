/*
 * Declares mass-combat enumerations: special tactic numbers 47 and 48, two flags, and a one-value
 * language enum.
 */
namespace MassCombat
{
	/// <summary>
	///作戦番号（特殊作戦）
	/// </summary>
	public enum MC_COMMAND
	{
		NONE = 0,
		JIGOKU_SP = 47,
		QUEEN_SP = 48,
	}

	public enum FLAG202
	{
		False,
		True,
	}

	public enum FLAG203
	{
		False,
		True,
	}

	public static class ScriptData_Common
	{
		public enum Language
		{
			Japanese,
		}
	}
}
