/*
 * Item kind ids set only by position, ZERO 0 to AMULET 25 and NUM 26, so inserting a member shifts
 * every later id.
 */
namespace BattleLogic {
	public enum kind_id_item_kind {
		ZERO,
		SWORD,
		SCIMITAR,
		FLEURET,
		RAIPIER,
		AXE,
		CLUB,
		STUFF,
		STAR_SWORD,
		STONE_0,
		STONE_1,
		STONE_2,
		V_SHIELD,
		POTION,
		SHIELD,
		GUARDER,
		GREAT_SWORD,
		SHAMSHIR,
		BASTARD,
		POLE_ARM,
		HALBERT,
		TRIDENT,
		BOW,
		ICE_BLADE,
		INSTRUMENT,
		AMULET,
		NUM,
	}
}
