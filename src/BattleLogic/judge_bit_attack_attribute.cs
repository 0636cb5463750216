/*
 * Each attribute bit is 1 << its kind_id_attack_attribute id, so MAGIC 0 gives 1 and SLASH 7 gives
 * 128.
 */
namespace BattleLogic {
	public enum judge_bit_attack_attribute {
		SLASH = 128,
		BEAT = 64,
		THRUST = 32,
		SHOOT = 16,
		HEAT = 8,
		COLD = 4,
		THUNDER = 2,
		MAGIC = 1,
		NUM = 8,
	}
}
