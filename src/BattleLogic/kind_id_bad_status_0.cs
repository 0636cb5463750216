/*
 * Status ids DEATH 0 through STUN 5, with NONE placed after them at 6.
 */
namespace BattleLogic {
	public enum kind_id_bad_status_0 {
		DEATH,
		STONE,
		PARALYSIS,
		SLEEP,
		NIGHTMARE,
		STUN,
		NONE,
	}
}
