/*
 * Formation flags, one per bit across all 32 bits of the int enum, so any set of formations fits
 * in a single int mask.
 */
namespace BattleLogic {
	public enum judge_bit_formation_name {
		FREE_FIGHT_5 = 1,
		SPECULATION = 2,
		WHIRL_WIND = 4,
		HOUTENBU_NO_JIN = 8,
		GENBU_JIN = 16,
		POWER_RISE = 32,
		RYUU_JIN = 64,
		TRI_ANCHOR = 128,
		KOKETSU_JIN = 256,
		HUNTER_SHIFT = 512,
		DESERT_LANCE_5 = 1024,
		FREE_FIGHT_BOTSU_1 = 2048,
		EVENT_JYUTU_SENSYA_NORMAL = 4096,
		EVENT_JYUTU_SENSYA_CROSS = 8192,
		EVENT_GUEIN_KYOUTOU = 16384,
		EVENT_TOURNAMENT = 32768,
		FREE_FIGHT_4 = 65536,
		BATTLE_SHIELD = 131072,
		SPELL_PYRAMID = 262144,
		DESERT_LANCE_4 = 524288,
		YONIN_SONO_YON = 1048576,
		YONIN_SONO_GO = 2097152,
		YONIN_SONO_ROKU = 4194304,
		YONIN_SONO_NANA = 8388608,
		FREE_FIGHT_3 = 16777216,
		CLOSE_DELTA = 33554432,
		OPEN_DELTA = 67108864,
		SANNIN_SONO_SAN = 134217728,
		SANNIN_SONO_YON = 268435456,
		FREE_FIGHT_2 = 536870912,
		LIFE_SHIELD = 1073741824,
		/// <summary>
		/// Bit 31 is the sign bit of the signed int base type, so this flag's value is
		/// int.MinValue.
		/// </summary>
		FREE_FIGHT_1 = -2147483648,
		/// <summary>
		/// NUM is the bit count, not a flag.
		/// </summary>
		NUM = 32,
	}
}
