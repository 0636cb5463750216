/*
 * Target AI ids NONE 0 through TOUGH 6, with NUM 7 as the count.
 */
namespace BattleLogic {
	public enum kind_id_skill_target_ai {
		NONE,
		GUY,
		LADY,
		BACK,
		RAND,
		WEEK,
		TOUGH,
		NUM,
	}
}
