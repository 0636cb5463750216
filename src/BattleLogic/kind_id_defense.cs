/*
 * Explicit ids NONE 0 to WATER 5; each is a bit position in judge_bit_defense.
 */
namespace BattleLogic {
	public enum kind_id_defense {
		NONE = 0,
		FLYING = 1,
		GAZE = 2,
		SONIC = 3,
		THROW = 4,
		WATER = 5,
		NUM = 6,
	}
}
