/*
 * Fifteen grow act ids, HP 0 through MOON 14, with no NUM member.
 */
namespace BattleLogic {
	public enum kind_id_grow_act {
		HP,
		WP,
		JP,
		COMMANDER,
		SLASH,
		BEAT,
		THRUST,
		SHOOT,
		WRESTLE,
		SOURYU,
		SYUCHOH,
		BYAKKO,
		GENBU,
		SUN,
		MOON,
	}
}
