/*
 * Armor kind ids, ZERO 0 to SUIT_AND_CLOTH 9, with NUM 10 as the count.
 */
namespace BattleLogic {
	public enum kind_id_item_armor {
		ZERO,
		HEAVY_BODY,
		BODY,
		SUIT,
		CLOTH,
		HEAD,
		ARM,
		LEG,
		RING,
		SUIT_AND_CLOTH,
		NUM,
	}
}
