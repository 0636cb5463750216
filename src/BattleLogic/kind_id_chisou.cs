/*
 * Ids ZERO 0 through HI_ABYSS 8, with NUM 9 as their count.
 */
namespace BattleLogic {
	public enum kind_id_chisou {
		ZERO,
		SOURYU,
		SYUCHOH,
		BYAKKO,
		GENBU,
		SUN,
		MOON,
		ABYSS,
		HI_ABYSS,
		NUM,
	}
}
