/*
 * Slayer flags are 1 << the kind_id_slayer id, from ZERO at 1 up to FIRE_SPILIT at bit 20,
 * 1048576.
 */
namespace BattleLogic {
	public enum judge_bit_slayer {
		ZERO = 1,
		MALE = 2,
		FEMALE = 4,
		UNDEAD = 8,
		DEMI_HUMAN = 16,
		BEAST = 32,
		SNAKE = 64,
		RAPTILES = 128,
		FROG = 256,
		BIRD = 512,
		INSECT = 1024,
		PLANT = 2048,
		INORGANIC_CREATURE = 4096,
		FISH = 8192,
		AQUATIC_CREATURE = 16384,
		TURTLE = 32768,
		DEVIL = 65536,
		BONE = 131072,
		GIANT = 262144,
		GROUND_SPILIT = 524288,
		FIRE_SPILIT = 1048576,
		/// <summary>
		/// Flag count, equal to kind_id_slayer.NUM.
		/// </summary>
		NUM = 21,
	}
}
