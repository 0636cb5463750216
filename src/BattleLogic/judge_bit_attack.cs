/*
 * Bit flag form of kind_id_attack: each flag is 1 << that kind's id, so WATER, id 6, becomes 64
 * and flags can be OR-ed into one int.
 */
namespace BattleLogic {
	public enum judge_bit_attack {
		NONE = 1,
		GROUND = 2,
		ANTI_AIR = 4,
		GAZE = 8,
		SONIC = 16,
		THROW = 32,
		WATER = 64,
		/// <summary>
		/// NUM counts the seven flags; as bits, 7 equals NONE|GROUND|ANTI_AIR.
		/// </summary>
		NUM = 7,
	}
}
