/*
 * Main target ids ZERO 0 to MYSELF 4, with NUM 5 as the count.
 */
namespace BattleLogic {
	public enum kind_id_skill_main_target {
		ZERO,
		ALLY,
		ENEMY,
		BOTH,
		MYSELF,
		NUM,
	}
}
