/*
 * Item targets as ZERO 0, ONE 1 and ALL 2.
 */
namespace BattleLogic {
	public enum kind_id_item_target {
		ZERO,
		ONE,
		ALL,
	}
}
