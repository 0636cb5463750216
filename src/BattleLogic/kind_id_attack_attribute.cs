/*
 * Attribute ids MAGIC 0 to SLASH 7 give the bit positions used in judge_bit_attack_attribute.
 */
namespace BattleLogic {
	public enum kind_id_attack_attribute {
		MAGIC,
		THUNDER,
		COLD,
		HEAT,
		SHOOT,
		THRUST,
		BEAT,
		SLASH,
		NUM,
	}
}
