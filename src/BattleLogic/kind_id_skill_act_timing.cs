/*
 * Timing ids ZERO 0, FAST 1, LAST 2 and GAP 3, with NUM 4 as the count.
 */
namespace BattleLogic {
	public enum kind_id_skill_act_timing {
		ZERO,
		FAST,
		LAST,
		GAP,
		NUM,
	}
}
