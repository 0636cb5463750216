/*
 * Battle place ids 0 to 15; with the UN_USED entries at 10 to 13, WATER1 sits at 14 and NUM at 16.
 */
namespace BattleLogic {
	public enum kind_id_battle_place {
		DUNGEON1,
		DUNGEON2,
		CITY1,
		RUINS1,
		FIELD1,
		MOUNTAIN1,
		FOREST1,
		DESERT1,
		COLD1,
		FLYING1,
		UN_USED_0,
		UN_USED_1,
		UN_USED_2,
		UN_USED_3,
		WATER1,
		SAME_KIND,
		NUM,
	}
}
