/*
 * Sub target ids ZERO 0 to OTHER 3, with NUM 4 as the count.
 */
namespace BattleLogic {
	public enum kind_id_skill_sub_target {
		ZERO,
		REAR,
		ROW,
		OTHER,
		NUM,
	}
}
