/*
 * Ids SKELTON 0 through FAIRY 15, with NUM 16; the order differs from kind_id_slayer, so DEVIL is
 * 1 here but 16 there.
 */
namespace BattleLogic {
	public enum kind_id_syuzoku {
		SKELTON,
		DEVIL,
		BEAST,
		FISH,
		DEMI_HUMAN,
		PLANT,
		AQUATIC_CREATURE,
		ELEMENTAL_SPILIT,
		ZOMBIE,
		AMPHIBIAN,
		SNAKE,
		INORGANIC_CREATURE,
		INSECT,
		BIRD,
		GHOST,
		FAIRY,
		NUM,
	}
}
