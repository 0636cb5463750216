/*
 * Four states: NONE 0, EQUIP_OK 1, OVER_WRITE_MS 2 and ON 3.
 */
namespace BattleLogic {
	public enum kind_id_shin_mahou_tate {
		NONE,
		EQUIP_OK,
		OVER_WRITE_MS,
		ON,
	}
}
