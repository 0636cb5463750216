/*
 * Defense flags are 1 << the kind_id_defense id: NONE 0 gives 1, WATER 5 gives 32.
 */
namespace BattleLogic {
	public enum judge_bit_defense {
		NONE = 1,
		FLYING = 2,
		GAZE = 4,
		SONIC = 8,
		THROW = 16,
		WATER = 32,
		NUM = 5,
	}
}
