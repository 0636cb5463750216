/*
 * Seven parameter ids, STRENGTH 0 to FASCINATION 6, with NUM 7 equal to their count.
 */
namespace BattleLogic {
	public enum kind_id_param {
		STRENGTH,
		DEXTERITY,
		AGILITY,
		ENDURE,
		FORCE,
		WILL,
		FASCINATION,
		NUM,
	}
}
