/*
 * Slayer ids ZERO 0 to FIRE_SPILIT 20; judge_bit_slayer puts each one at 1 << id, and both enums
 * have NUM 21.
 */
namespace BattleLogic {
	public enum kind_id_slayer {
		ZERO,
		MALE,
		FEMALE,
		UNDEAD,
		DEMI_HUMAN,
		BEAST,
		SNAKE,
		RAPTILES,
		FROG,
		BIRD,
		INSECT,
		PLANT,
		INORGANIC_CREATURE,
		FISH,
		AQUATIC_CREATURE,
		TURTLE,
		DEVIL,
		BONE,
		GIANT,
		GROUND_SPILIT,
		FIRE_SPILIT,
		NUM,
	}
}
