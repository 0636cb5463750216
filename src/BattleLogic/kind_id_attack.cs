/*
 * Attack kind ids 0 to 6 with NUM 7 as their count; judge_bit_attack holds each as a bit.
 */
namespace BattleLogic {
	public enum kind_id_attack {
		NONE,
		GROUND,
		ANTI_AIR,
		GAZE,
		SONIC,
		THROW,
		WATER,
		NUM,
	}
}
