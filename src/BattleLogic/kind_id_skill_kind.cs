/*
 * Skill kind ids NONE 0 through ITEM 17, with NUM 18 counting them.
 */
namespace BattleLogic {
	public enum kind_id_skill_kind {
		NONE,
		TAIJYUTSU,
		SWORD,
		GREAT_SWORD,
		AXE,
		CLUB,
		FLEURET,
		LANCE,
		BOW,
		SOURYU,
		SYUCHOU,
		BYAKKO,
		GENBU,
		SUN,
		MOON,
		MIKIRI,
		ABYSS,
		ITEM,
		NUM,
	}
}
