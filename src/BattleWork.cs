/*
 * Holds the battle's shared static state and the helpers that read it: lookup enums and constants,
 * per-battle flags, sound helpers and the logic that decides which formation skills the party may
 * use right now. Formation-skill selection is a chain: FormSkillNum gathers candidate ids from the
 * current formation, can_FormSkill filters each one through check_can_act, check_weaopn and
 * check_spell, and decide_spell_fusion then keeps at most one upper and one lower spell-fusion id
 * when the party has three or more members. These steps hand data to each other through static
 * lists (FormSkillList, ActFormSkill, act_player_1/2, skl_list, must_spell, spell_act_count), so
 * each check relies on the earlier ones having just filled them for the same skill id. info_reset
 * clears one battle's state in place, while software_reset calls it and then gives nearly every
 * field a fresh value.
 */
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static DataTable;
using DataStruct.EventBattleData;
using DataStruct;
using PrivaRia;
/// <summary>
/// Every member is static, so the struct acts as one global store: all battles share the single
/// copy of each field until info_reset or software_reset rewrites it.
/// </summary>
public struct BattleWork
{
	/// <summary>
	/// Logical music choices; GetBgmNum turns each value into the number SoundManager takes, so a
	/// new value needs a matching case there or it falls back to 0.
	/// </summary>
	public enum BATTLE_BGM
	{
		WIN,
		LOSE,
		MAS,
		BOSSRAT,
		MAS2,
		MASFAN,
		NORMAL_BATTLE,
		BATTLE,
		BOSSHONTAI,
		BOSSKAGE,
		LASTBATTLE
	}

	/// <summary>
	/// Mapped to sound numbers by GetEventSeNo, where Cancel and Close share one sound.
	/// </summary>
	public enum EventSe
	{
		Select,
		Kettei,
		Buzzer,
		Cancel,
		Close,
		Cancel2
	}

	// 敵ユニットの ID は 10 から (味方は 0 から 9)
	public const int MONSTER_ID_OFFSET = 10;

	// コマンドのページ (0 から 3 は武器欄)
	public enum COMMAND_PAGE
	{
		/// <summary>
		/// Same values as PAGE_MARTIAL_ART, PAGE_ART and PAGE_DEF_LEAVE below, so the two sets must
		/// stay in step.
		/// </summary>
		MATERIAL_ART = 4,
		SPELL = 5,
		LEAVE = 6
	}

	// 戦闘場所 (battle_place_name_table の並び)
	public enum place_type_id
	{
		/// <summary>
		/// Values skip 5 and 10 to 13, so they are positions in the table named above and cannot be
		/// used as a count of places.
		/// </summary>
		DUNGEON_WATER = 0,
		DUNGEON_NO_WATER = 1,
		ARTIFICIAL_STRUCTURE = 2,
		RUINES = 3,
		OUTDOOR = 4,
		FOREST = 6,
		DESERT = 7,
		COLD_AREA = 8,
		SKY = 9,
		UNDER_WATER = 14
	}

	/// <summary>
	/// battle_state_id starts at CONTINUE and software_reset puts it back there; NUM equals the
	/// number of states listed before it (7).
	/// </summary>
	public enum kind_id_battle_state
	{
		WIN,
		HERO_DEAD,
		LOSE,
		ESCAPE,
		END_WIN,
		END_LOSE,
		CONTINUE,
		NUM
	}

	public enum kind_id_battle_in_state
	{
		NOMAL = -1,
		EDIT_BATTLE = -2,
		EVENT_BATTLE = -3,
		DEBUG_BATTLE = -4,
		HAICHI_TEST = -5
	}

	/// <summary>
	/// 316 to 318 fall inside the 315 to 318 range of is_jyuuma_no_tsubasa, while FORUNEUSU (319)
	/// is instead one of the two ids is_yami_no_tsubasa accepts.
	/// </summary>
	public enum kind_id_battle_change_jyuuma
	{
		BYUNEI = 316,
		AUNASU = 317,
		ARAKESU = 318,
		FORUNEUSU = 319
	}

	/// <summary>
	/// IsContainSpecialMonster returns these values as plain ints: 0 for none, 1 when id 256 is
	/// present, 2 when id 282 (RIHITO_ZYI_GA) is present.
	/// </summary>
	public enum kind_id_special_monster_is_in
	{
		NONE,
		NEZUMI_NO_MURE,
		RIHITOZIGA
	}

	/// <summary>
	/// Chooses which target status GetDebugEffectSkill sets to a non-default value; None leaves
	/// every status at its default.
	/// </summary>
	public enum DebugBadStatusType
	{
		None = 0,
		Doku,
		Konran,
		Kyousensi,
		Sekika,
		Suimin,
		Kurayami,
		Miryou,
		Mahi
	}

	/// <summary>
	/// software_reset sets me and you to null; inside GetDebugEffectSkill its parameters of the
	/// same names hide these fields.
	/// </summary>
	public static int[] me;

	public static int[] you;

	public const float FONT_SIZE_24 = 0.8f;

	public const float FONT_SIZE_27 = 0.9f;

	/// <summary>
	/// One width and height per entry, read by index; the entries of (0, 0) carry no size.
	/// </summary>
	public static Vector2[] monsterSize = new Vector2[]
	{
		new Vector2(64f, 56f),
		new Vector2(48f, 48f),
		new Vector2(64f, 56f),
		new Vector2(88f, 64f),
		new Vector2(64f, 56f),
		new Vector2(72f, 72f),
		new Vector2(88f, 72f),
		new Vector2(88f, 88f),
		new Vector2(64f, 72f),
		new Vector2(64f, 112f),
		new Vector2(88f, 64f),
		new Vector2(88f, 72f),
		new Vector2(104f, 136f),
		new Vector2(72f, 88f),
		new Vector2(88f, 88f),
		new Vector2(104f, 136f),
		new Vector2(40f, 40f),
		new Vector2(56f, 64f),
		new Vector2(40f, 48f),
		new Vector2(40f, 40f),
		new Vector2(72f, 88f),
		new Vector2(40f, 56f),
		new Vector2(56f, 64f),
		new Vector2(40f, 56f),
		new Vector2(88f, 80f),
		new Vector2(88f, 88f),
		new Vector2(40f, 56f),
		new Vector2(88f, 88f),
		new Vector2(104f, 152f),
		new Vector2(88f, 124f),
		new Vector2(88f, 88f),
		new Vector2(72f, 88f),
		new Vector2(48f, 48f),
		new Vector2(48f, 64f),
		new Vector2(48f, 64f),
		new Vector2(48f, 48f),
		new Vector2(72f, 80f),
		new Vector2(96f, 72f),
		new Vector2(48f, 64f),
		new Vector2(88f, 96f),
		new Vector2(96f, 88f),
		new Vector2(48f, 64f),
		new Vector2(96f, 96f),
		new Vector2(88f, 88f),
		new Vector2(48f, 48f),
		new Vector2(56f, 48f),
		new Vector2(64f, 64f),
		new Vector2(96f, 64f),
		new Vector2(40f, 48f),
		new Vector2(56f, 72f),
		new Vector2(48f, 40f),
		new Vector2(48f, 56f),
		new Vector2(64f, 80f),
		new Vector2(40f, 48f),
		new Vector2(64f, 72f),
		new Vector2(64f, 56f),
		new Vector2(64f, 64f),
		new Vector2(40f, 56f),
		new Vector2(56f, 72f),
		new Vector2(64f, 80f),
		new Vector2(72f, 80f),
		new Vector2(64f, 56f),
		new Vector2(56f, 88f),
		new Vector2(64f, 80f),
		new Vector2(40f, 48f),
		new Vector2(40f, 48f),
		new Vector2(64f, 56f),
		new Vector2(56f, 88f),
		new Vector2(64f, 64f),
		new Vector2(80f, 64f),
		new Vector2(64f, 64f),
		new Vector2(40f, 48f),
		new Vector2(80f, 64f),
		new Vector2(64f, 88f),
		new Vector2(48f, 48f),
		new Vector2(88f, 72f),
		new Vector2(40f, 48f),
		new Vector2(40f, 56f),
		new Vector2(64f, 64f),
		new Vector2(64f, 72f),
		new Vector2(64f, 64f),
		new Vector2(48f, 56f),
		new Vector2(72f, 88f),
		new Vector2(64f, 64f),
		new Vector2(48f, 72f),
		new Vector2(48f, 56f),
		new Vector2(64f, 64f),
		new Vector2(64f, 72f),
		new Vector2(88f, 88f),
		new Vector2(64f, 64f),
		new Vector2(48f, 56f),
		new Vector2(56f, 104f),
		new Vector2(128f, 136f),
		new Vector2(56f, 80f),
		new Vector2(64f, 64f),
		new Vector2(88f, 88f),
		new Vector2(64f, 52f),
		new Vector2(56f, 48f),
		new Vector2(64f, 64f),
		new Vector2(64f, 56f),
		new Vector2(64f, 40f),
		new Vector2(88f, 80f),
		new Vector2(64f, 56f),
		new Vector2(64f, 64f),
		new Vector2(88f, 80f),
		new Vector2(80f, 88f),
		new Vector2(48f, 40f),
		new Vector2(128f, 136f),
		new Vector2(128f, 136f),
		new Vector2(128f, 136f),
		new Vector2(128f, 136f),
		new Vector2(128f, 136f),
		new Vector2(64f, 96f),
		new Vector2(56f, 88f),
		new Vector2(72f, 80f),
		new Vector2(64f, 104f),
		new Vector2(56f, 88f),
		new Vector2(56f, 104f),
		new Vector2(72f, 80f),
		new Vector2(64f, 96f),
		new Vector2(64f, 104f),
		new Vector2(56f, 88f),
		new Vector2(56f, 64f),
		new Vector2(40f, 56f),
		new Vector2(40f, 56f),
		new Vector2(40f, 56f),
		new Vector2(48f, 80f),
		new Vector2(48f, 72f),
		new Vector2(48f, 56f),
		new Vector2(40f, 80f),
		new Vector2(48f, 64f),
		new Vector2(48f, 72f),
		new Vector2(80f, 64f),
		new Vector2(88f, 72f),
		new Vector2(56f, 48f),
		new Vector2(48f, 56f),
		new Vector2(88f, 72f),
		new Vector2(48f, 80f),
		new Vector2(88f, 72f),
		new Vector2(80f, 64f),
		new Vector2(64f, 72f),
		new Vector2(112f, 128f),
		new Vector2(96f, 112f),
		new Vector2(112f, 136f),
		new Vector2(56f, 48f),
		new Vector2(48f, 48f),
		new Vector2(64f, 48f),
		new Vector2(56f, 64f),
		new Vector2(56f, 48f),
		new Vector2(72f, 72f),
		new Vector2(48f, 48f),
		new Vector2(72f, 56f),
		new Vector2(64f, 56f),
		new Vector2(72f, 72f),
		new Vector2(48f, 48f),
		new Vector2(88f, 72f),
		new Vector2(128f, 136f),
		new Vector2(128f, 136f),
		new Vector2(128f, 136f),
		new Vector2(128f, 136f),
		new Vector2(40f, 40f),
		new Vector2(56f, 64f),
		new Vector2(64f, 80f),
		new Vector2(40f, 40f),
		new Vector2(56f, 56f),
		new Vector2(56f, 72f),
		new Vector2(64f, 80f),
		new Vector2(64f, 64f),
		new Vector2(96f, 112f),
		new Vector2(128f, 152f),
		new Vector2(72f, 56f),
		new Vector2(72f, 56f),
		new Vector2(72f, 56f),
		new Vector2(72f, 56f),
		new Vector2(72f, 56f),
		new Vector2(72f, 56f),
		new Vector2(48f, 32f),
		new Vector2(48f, 56f),
		new Vector2(48f, 32f),
		new Vector2(56f, 48f),
		new Vector2(48f, 32f),
		new Vector2(72f, 56f),
		new Vector2(48f, 40f),
		new Vector2(48f, 32f),
		new Vector2(56f, 48f),
		new Vector2(72f, 56f),
		new Vector2(0f, 0f),
		new Vector2(0f, 0f),
		new Vector2(0f, 0f),
		new Vector2(0f, 0f),
		new Vector2(0f, 0f),
		new Vector2(0f, 0f),
		new Vector2(64f, 40f),
		new Vector2(48f, 40f),
		new Vector2(48f, 40f),
		new Vector2(56f, 56f),
		new Vector2(64f, 88f),
		new Vector2(64f, 56f),
		new Vector2(48f, 40f),
		new Vector2(56f, 40f),
		new Vector2(72f, 88f),
		new Vector2(104f, 104f),
		new Vector2(64f, 96f),
		new Vector2(0f, 0f),
		new Vector2(0f, 0f),
		new Vector2(56f, 72f),
		new Vector2(40f, 56f),
		new Vector2(64f, 96f),
		new Vector2(56f, 48f),
		new Vector2(48f, 48f),
		new Vector2(64f, 88f),
		new Vector2(64f, 112f),
		new Vector2(56f, 48f),
		new Vector2(48f, 48f),
		new Vector2(64f, 80f),
		new Vector2(48f, 48f),
		new Vector2(72f, 120f),
		new Vector2(104f, 88f),
		new Vector2(104f, 88f),
		new Vector2(72f, 120f),
		new Vector2(104f, 88f),
		new Vector2(104f, 88f),
		new Vector2(0f, 0f),
		new Vector2(64f, 112f),
		new Vector2(24f, 40f),
		new Vector2(48f, 64f),
		new Vector2(56f, 48f),
		new Vector2(40f, 80f),
		new Vector2(24f, 40f),
		new Vector2(40f, 48f),
		new Vector2(48f, 64f),
		new Vector2(56f, 72f),
		new Vector2(56f, 48f),
		new Vector2(72f, 104f),
		new Vector2(72f, 104f),
		new Vector2(72f, 104f),
		new Vector2(40f, 40f),
		new Vector2(72f, 104f),
		new Vector2(40f, 48f),
		new Vector2(72f, 64f),
		new Vector2(40f, 56f),
		new Vector2(56f, 72f),
		new Vector2(48f, 72f),
		new Vector2(64f, 56f),
		new Vector2(40f, 56f),
		new Vector2(48f, 72f),
		new Vector2(64f, 64f),
		new Vector2(40f, 56f),
		new Vector2(56f, 56f),
		new Vector2(72f, 120f),
		new Vector2(48f, 72f),
		new Vector2(72f, 120f),
		new Vector2(72f, 120f),
		new Vector2(48f, 56f),
		new Vector2(56f, 64f),
		new Vector2(88f, 64f),
		new Vector2(40f, 40f),
		new Vector2(40f, 40f),
		new Vector2(112f, 84f),
		new Vector2(96f, 128f),
		new Vector2(96f, 128f),
		new Vector2(112f, 128f),
		new Vector2(112f, 128f),
		new Vector2(112f, 128f),
		new Vector2(112f, 128f),
		new Vector2(136f, 136f),
		new Vector2(136f, 136f),
		new Vector2(136f, 136f),
		new Vector2(136f, 136f),
		new Vector2(64f, 72f),
		new Vector2(136f, 136f),
		new Vector2(136f, 136f),
		new Vector2(136f, 136f),
		new Vector2(136f, 136f),
		new Vector2(116f, 148f),
		new Vector2(116f, 142f),
		new Vector2(96f, 116f),
		new Vector2(56f, 72f),
		new Vector2(64f, 72f),
		new Vector2(40f, 40f),
		new Vector2(64f, 56f),
		new Vector2(136f, 20f),
		new Vector2(136f, 60f),
		new Vector2(72f, 48f),
		new Vector2(72f, 48f),
		new Vector2(32f, 32f),
		new Vector2(32f, 32f),
		new Vector2(136f, 60f),
		new Vector2(64f, 56f),
		new Vector2(96f, 128f),
		new Vector2(0f, 0f),
		new Vector2(0f, 0f),
		new Vector2(72f, 136f),
		new Vector2(48f, 60f),
		new Vector2(64f, 60f),
		new Vector2(56f, 72f),
		new Vector2(56f, 72f),
		new Vector2(56f, 72f),
		new Vector2(56f, 72f),
		new Vector2(136f, 136f),
		new Vector2(88f, 120f),
		new Vector2(96f, 112f),
		new Vector2(88f, 120f),
		new Vector2(88f, 128f),
		new Vector2(88f, 120f),
		new Vector2(96f, 112f),
		new Vector2(88f, 120f),
		new Vector2(88f, 128f),
		new Vector2(0f, 0f),
		new Vector2(0f, 0f),
		new Vector2(136f, 168f),
		new Vector2(136f, 168f),
		new Vector2(136f, 168f),
		new Vector2(136f, 168f),
		new Vector2(136f, 168f),
		new Vector2(136f, 168f),
		new Vector2(136f, 168f),
		new Vector2(136f, 168f),
		new Vector2(136f, 168f),
		new Vector2(136f, 168f)
	};

	/// <summary>
	/// Page 0 is the first of the PAGE_EQUIP_MAX (4) weapon pages 0 to 3; pages 4, 5 and 6 follow,
	/// which gives CMD_PAGE_MAX = 7 pages in all.
	/// </summary>
	public const int PAGE_EQUIPMENT = 0;

	public const int PAGE_MARTIAL_ART = 4;

	public const int PAGE_ART = 5;

	public const int PAGE_DEF_LEAVE = 6;

	public const int PAGE_EQUIP_MAX = 4;

	public const int CMD_PAGE_MAX = 7;

	public const int CMDER_PAGE_MAX = 3;

	/// <summary>
	/// 65535 is 0xFFFF, far outside the 0 to 6 page range, so it cannot be taken for a real page.
	/// </summary>
	public const int PAGE_NONE = 65535;

	/// <summary>
	/// Both resets set it to -1, so -1 is its empty value.
	/// </summary>
	public static int result_data_item;

	/// <summary>
	/// 257 and 258 are also the values of CMD_DEF/CMD_LEV and BOUGYO/TAIKYAKU, so these constants
	/// are not told apart by value.
	/// </summary>
	public const int WEAPON_NAME_LEAVE = 256;

	public const int WEAPON_NAME_MATART = 257;

	public const int WEAPON_NAME_SKILL = 258;

	/// <summary>
	/// info_reset zeroes result_data_oramu but leaves oramu_over_flow_flag; only software_reset
	/// clears the flag.
	/// </summary>
	public static int result_data_oramu;

	public static bool oramu_over_flow_flag;

	/// <summary>
	/// CMD_DEF and CMD_LEV equal WEAPON_NAME_MATART and WEAPON_NAME_SKILL numerically; the CMD_
	/// codes run on upward from 257 to 265.
	/// </summary>
	public const int CMD_DEF = 257;

	public const int CMD_LEV = 258;

	public const int CMD_KAGITUME = 259;

	public const int CMD_KAEN = 260;

	public const int CMD_REIKI = 261;

	public const int CMD_DENGEKI = 262;

	public const int CMD_TUIN_SPAIKU = 263;

	public const int CMD_ENJINZENKAI = 264;

	public const int CMD_TAIATARI = 265;

	public const int IDX_WPN_NAME = 0;

	/// <summary>
	/// weaponNamePtr, s1, s2 and i0 to i2 go back to empty strings and zeros only in
	/// software_reset, not in info_reset.
	/// </summary>
	public static string weaponNamePtr;

	public static string s1;

	public static string s2;

	public static int i1 = 0;

	public static int i2 = 0;

	public static int i0 = 0;

	/// <summary>
	/// Candidate formation-skill ids for the current formation, rebuilt by GetFormSkill; each id is
	/// already 0-based, one less than the slot value it came from.
	/// </summary>
	public static List<int> FormSkillList = new List<int>();

	/// <summary>
	/// Party indices taking part in the skill being checked: check_can_act fills it, check_weaopn
	/// may remove members, and check_spell and check_must_spell_count read it. can_FormSkill clears
	/// it at the start of each check, so its content only describes the last skill checked.
	/// </summary>
	public static List<int> ActFormSkill = new List<int>();

	/// <summary>
	/// Spell kind and level of each member in ActFormSkill, in the same order, rebuilt by
	/// check_spell.
	/// </summary>
	public static List<SpellKindLevel> skl_list = new List<SpellKindLevel>();

	/// <summary>
	/// Shared by check_spell, check_must_spell_count and enemys_form_spell_setup; after a
	/// successful check its decide_spell_act holds the spell colour chosen for each unit.
	/// </summary>
	public static SpellActCount spell_act_count = new SpellActCount();

	/// <summary>
	/// Required spell colours and counts for the skill being checked, filled by get_spell_list.
	/// </summary>
	public static MustSpell must_spell = new MustSpell();

	/// <summary>
	/// Main and sub units of the chosen upper fusion skill (55 to 59); decide_up_spell_fusion
	/// replaces the whole object.
	/// </summary>
	public static spell_fusion_skill_info spe_fu_info_0 = new spell_fusion_skill_info();

	/// <summary>
	/// Main and sub units of the chosen lower fusion skill (60 to 63); decide_down_spell_fusion
	/// overwrites its fields in place instead of replacing the object.
	/// </summary>
	public static spell_fusion_skill_info spe_fu_info_1 = new spell_fusion_skill_info();

	/// <summary>
	/// Indices of members who must all be able to act (join value 1 in the skill table).
	/// </summary>
	public static List<int> act_player_1 = new List<int>();

	/// <summary>
	/// Indices of members of whom at least one must be able to act (join value 2 in the skill
	/// table).
	/// </summary>
	public static List<int> act_player_2 = new List<int>();

	/// <summary>
	/// _current_form_point starts at 1 and both resets return it to 1; _max_form_point is 9 here
	/// and in software_reset.
	/// </summary>
	public static int _current_form_point = 1;

	public static int _pre_form_point = 1;

	public static int _max_form_point = 9;

	public static int _act_count = 0;

	/// <summary>
	/// Sets up the player units before the checks run, because check_can_act and check_unit_weapon
	/// read GameCore.m_battle._unit_players; battle_opt is set to -1 first, unlike the 0 that
	/// software_reset leaves.
	/// </summary>
	public static int[] get_usable_form_skills()
	{
		battle_opt = -1;
		GameCore.m_battle.setup_only_players();
		return FormSkillNum();
	}

	/// <summary>
	/// Returns the formation skill ids the party can use now: the filtered ids in formation slot
	/// order, reshaped by decide_spell_fusion, with 54 appended last when
	/// form_skill_add_hikatsuba_flag is set. That appended 54 never goes through can_FormSkill, and
	/// can_FormSkill itself accepts 54 with no checks.
	/// </summary>
	public static int[] FormSkillNum()
	{
		List<int> list = new List<int>();
		// Fills FormSkillList from the current formation; the loop then calls can_FormSkill once
		// per entry, and each call clears and refills the shared member lists.
		GetFormSkill(GameCore.m_battle._party_work._formation);
		for (int i = 0; i < FormSkillList.Count; i++)
		{
			if (can_FormSkill(FormSkillList[i]))
			{
				list.Add(FormSkillList[i]);
			}
		}
		// Runs only after filtering, so it chooses among fusion ids that already passed
		// can_FormSkill; with fewer than three party members the list is left as it is.
		decide_spell_fusion(ref list);
		if (form_skill_add_hikatsuba_flag)
		{
			list.Add(54);
		}
		return list.ToArray();
	}

	/// <summary>
	/// Reads the fourteen skill slots (00 to 13) of the formation row in order and passes each
	/// positive value to SetFormSkill; zero or negative slots are treated as empty. FormSkillList
	/// is cleared first so ids from a previous formation do not remain.
	/// </summary>
	public static void GetFormSkill(int formationID)
	{
		DataStruct.Formation.formation_base_data formation_base_data = DataTable.formation_base_data_table[formationID];
		FormSkillList.Clear();
		if (formation_base_data._fomation_skill_id_00 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_00);
		}
		if (formation_base_data._fomation_skill_id_01 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_01);
		}
		if (formation_base_data._fomation_skill_id_02 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_02);
		}
		if (formation_base_data._fomation_skill_id_03 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_03);
		}
		if (formation_base_data._fomation_skill_id_04 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_04);
		}
		if (formation_base_data._fomation_skill_id_05 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_05);
		}
		if (formation_base_data._fomation_skill_id_06 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_06);
		}
		if (formation_base_data._fomation_skill_id_07 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_07);
		}
		if (formation_base_data._fomation_skill_id_08 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_08);
		}
		if (formation_base_data._fomation_skill_id_09 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_09);
		}
		if (formation_base_data._fomation_skill_id_10 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_10);
		}
		if (formation_base_data._fomation_skill_id_11 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_11);
		}
		if (formation_base_data._fomation_skill_id_12 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_12);
		}
		if (formation_base_data._fomation_skill_id_13 > 0)
		{
			SetFormSkill(formation_base_data._fomation_skill_id_13);
		}
	}

	/// <summary>
	/// The parameter is a 1-based skill number taken from a formation slot, not a formation id:
	/// value n tests _tactics_flag[n - 1] and, when set, adds n - 1. Example: slot value 5 tests
	/// flag 4 and adds 4.
	/// </summary>
	public static void SetFormSkill(int formationID)
	{
		if (GameCore.m_partyWork._tactics_flag[formationID - 1])
		{
			FormSkillList.Add(formationID - 1);
		}
	}

	/// <summary>
	/// Applies the checks in order: members able to act, then weapons when _skill_flag is set, then
	/// spells when _spell_flag is set. Each check reads and narrows the lists the one before it
	/// built, so this order must stay. Negative ids are rejected before anything is touched.
	/// </summary>
	public static bool can_FormSkill(int formSkillID)
	{
		if (formSkillID < 0)
		{
			return false;
		}
		DataStruct.Formation.skill_formation_data skill_formation_data = DataTable.skill_formation_data_table[formSkillID];
		// The lists are cleared before the 54 shortcut and before any check, so a skill never sees
		// members left from the previous skill.
		ActFormSkill.Clear();
		act_player_1.Clear();
		act_player_2.Clear();
		if (formSkillID == 54)
		{
			return true;
		}
		if (!check_can_act(formSkillID))
		{
			return false;
		}
		if (skill_formation_data._skill_flag && !check_weaopn(formSkillID))
		{
			return false;
		}
		if (skill_formation_data._spell_flag)
		{
			if (!check_spell(formSkillID))
			{
				return false;
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Decides which members the skill needs and whether they can act, recording those who can in
	/// ActFormSkill. Fusion skills use two fixed members; other skills read five join fields, where
	/// 1 puts member 0 to 4 into act_player_1 and 2 puts it into act_player_2, and any other value
	/// leaves that member out.
	/// </summary>
	public static bool check_can_act(int formSkillID)
	{
		DataStruct.Formation.skill_formation_data skill_formation_data = DataTable.skill_formation_data_table[formSkillID];
		if (skill_formation_data._spell_fusion_flag)
		{
			PartyWork partyWork = GameCore.m_partyWork;
			int num = partyWork._party_number - 1;
			// The fusion pair is the two members just before the last one: a party of 5 gives num
			// = 4 and members 2 and 3, a party of 3 gives members 0 and 1, and a party of 2 or
			// fewer has no such pair and fails.
			if (num <= 1)
			{
				return false;
			}
			act_player_1.Add(num - 2);
			act_player_1.Add(num - 1);
		}
		else
		{
			if (skill_formation_data._use_must_join_player_id_0 == 1)
			{
				act_player_1.Add(0);
			}
			else if (skill_formation_data._use_must_join_player_id_0 == 2)
			{
				act_player_2.Add(0);
			}
			if (skill_formation_data._use_must_join_player_id_1 == 1)
			{
				act_player_1.Add(1);
			}
			else if (skill_formation_data._use_must_join_player_id_1 == 2)
			{
				act_player_2.Add(1);
			}
			if (skill_formation_data._use_must_join_player_id_2 == 1)
			{
				act_player_1.Add(2);
			}
			else if (skill_formation_data._use_must_join_player_id_2 == 2)
			{
				act_player_2.Add(2);
			}
			if (skill_formation_data._use_must_join_player_id_3 == 1)
			{
				act_player_1.Add(3);
			}
			else if (skill_formation_data._use_must_join_player_id_3 == 2)
			{
				act_player_2.Add(3);
			}
			if (skill_formation_data._use_must_join_player_id_4 == 1)
			{
				act_player_1.Add(4);
			}
			else if (skill_formation_data._use_must_join_player_id_4 == 2)
			{
				act_player_2.Add(4);
			}
		}
		// Every act_player_1 member must be able to act; the first one who cannot rejects the
		// skill.
		if (act_player_1.Count > 0)
		{
			for (int i = 0; i < act_player_1.Count; i++)
			{
				int num = act_player_1[i];
				if (num < 0)
				{
					return false;
				}
				if (GameCore.m_battle._unit_players[num].can_act())
				{
					ActFormSkill.Add(num);
					continue;
				}
				return false;
			}
		}
		// act_player_2 members are optional one by one: those who can act join ActFormSkill, and
		// the check fails only if ActFormSkill is still empty, which can happen only when
		// act_player_1 was empty too.
		if (act_player_2.Count > 0)
		{
			for (int j = 0; j < act_player_2.Count; j++)
			{
				int num2 = act_player_2[j];
				if (num2 < 0)
				{
					return false;
				}
				if (GameCore.m_battle._unit_players[num2].can_act())
				{
					ActFormSkill.Add(num2);
				}
			}
			if (ActFormSkill.Count == 0)
			{
				return false;
			}
		}
		// With both join lists empty this returns true with an empty ActFormSkill.
		return true;
	}

	/// <summary>
	/// Removes from ActFormSkill each member without a required weapon, then decides: with
	/// act_player_1 members nobody may have been removed; failing that, with act_player_2 members
	/// at least one must remain. Skills 12, 13 and 25 skip the weapon test, so only the count rules
	/// apply to them. Example: ActFormSkill {0, 2} from act_player_2 with member 2 lacking the
	/// weapon leaves {0}, which passes. With both join lists empty it returns false.
	/// </summary>
	public static bool check_weaopn(int formSkillID)
	{
		int count = ActFormSkill.Count;
		// Iterates a copy because members are removed from ActFormSkill inside the loop.
		List<int> list = new List<int>();
		for (int i = 0; i < count; i++)
		{
			list.Add(ActFormSkill[i]);
		}
		if (formSkillID != 12 && formSkillID != 13 && formSkillID != 25)
		{
			for (int j = 0; j < list.Count; j++)
			{
				int num = list[j];
				if (num < 0)
				{
					return false;
				}
				if (!check_unit_weapon(formSkillID, num))
				{
					ActFormSkill.Remove(num);
				}
			}
		}
		// count is the size before removals, so equality means no required member was dropped.
		if (act_player_1.Count > 0 && ActFormSkill.Count == count)
		{
			return true;
		}
		if (act_player_2.Count > 0 && ActFormSkill.Count > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true when the member holds a weapon kind matching any one required category, a
	/// category being required when its field is positive. Some kinds fit two categories: bastard
	/// counts for sword and great sword, raipier for sword and fleuret, shamshir for great sword
	/// and scimitar. Example: a skill requiring only lance accepts pole arm, halbert or trident and
	/// rejects a member holding only a bow.
	/// </summary>
	public static bool check_unit_weapon(int formSkillID, int unit_idx)
	{
		DataStruct.Formation.skill_formation_data skill_formation_data = DataTable.skill_formation_data_table[formSkillID];
		BattleLogic.weapon_has_kind item_kind_list = GameCore.m_battle._unit_players[unit_idx]._weapon_manager.get_weapons_item_kind_list();
		if (skill_formation_data._use_must_join_weapon_sword > 0 && (item_kind_list.sword_flag || item_kind_list.raipier_flag || item_kind_list.star_sword_flag || item_kind_list.bastard_flag))
		{
			return true;
		}
		if (skill_formation_data._use_must_join_weapon_great_sword > 0 && (item_kind_list.great_sword_flag || item_kind_list.shamshir_flag || item_kind_list.bastard_flag || item_kind_list.ice_blade_flag))
		{
			return true;
		}
		if (skill_formation_data._use_must_join_weapon_axe > 0 && item_kind_list.axe_flag)
		{
			return true;
		}
		if (skill_formation_data._use_must_join_weapon_club > 0 && (item_kind_list.club_flag || item_kind_list.stuff_flag))
		{
			return true;
		}
		if (skill_formation_data._use_must_join_weapon_fleuret > 0 && (item_kind_list.fleuret_flag || item_kind_list.raipier_flag))
		{
			return true;
		}
		if (skill_formation_data._use_must_join_weapon_lance > 0 && (item_kind_list.pole_arm_flag || item_kind_list.halbert_flag || item_kind_list.trident_flag))
		{
			return true;
		}
		if (skill_formation_data._use_must_join_weapon_bow > 0 && item_kind_list.bow_flag)
		{
			return true;
		}
		if (skill_formation_data._use_must_join_weapon_scimiter > 0 && (item_kind_list.scimitar_flag || item_kind_list.shamshir_flag))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Collects the spell kind and level of each acting member into skl_list, primes
	/// spell_act_count with them and lets check_must_spell_count decide. get_spell_list must run
	/// first because delete_count takes must_spell._spell_all, which that call fills, and
	/// search_count then builds the count lists read by check_must_spell_count.
	/// </summary>
	public static bool check_spell(int formSkillID)
	{
		skl_list.Clear();
		get_spell_list(formSkillID);
		for (int i = 0; i < ActFormSkill.Count; i++)
		{
			int num = ActFormSkill[i];
			if (num < 0)
			{
				return false;
			}
			SpellKindLevel skill_kind_level = GameCore.m_battle._unit_players[num].get_skill_kind_level(num);
			skl_list.Add(skill_kind_level);
		}
		spell_act_count.ListClear();
		spell_act_count.set_count(skl_list);
		spell_act_count.delete_count(must_spell._spell_all);
		spell_act_count.search_count();
		if (!check_must_spell_count(formSkillID))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fills must_spell with each spell colour whose required count is positive, in the order
	/// byakko, genbu, syuchou, souryu, sun, moon. Skills 55 and 56 also add SUN or MOON with the
	/// table's count whatever that count is, and the fusion flag is copied across last.
	/// </summary>
	public static void get_spell_list(int formSkillID)
	{
		DataStruct.Formation.skill_formation_data skill_formation_data = DataTable.skill_formation_data_table[formSkillID];
		must_spell.Clear();
		if (skill_formation_data._use_must_join_jyutsu_byakko > 0)
		{
			must_spell.Add(BattleLogic.spell_id_color.BYAKKO, skill_formation_data._use_must_join_jyutsu_byakko);
		}
		if (skill_formation_data._use_must_join_jyutsu_genbu > 0)
		{
			must_spell.Add(BattleLogic.spell_id_color.GENBU, skill_formation_data._use_must_join_jyutsu_genbu);
		}
		if (skill_formation_data._use_must_join_jyutsu_syuchou > 0)
		{
			must_spell.Add(BattleLogic.spell_id_color.SYUCHOU, skill_formation_data._use_must_join_jyutsu_syuchou);
		}
		if (skill_formation_data._use_must_join_jyutsu_souryu > 0)
		{
			must_spell.Add(BattleLogic.spell_id_color.SOURYU, skill_formation_data._use_must_join_jyutsu_souryu);
		}
		if (skill_formation_data._use_must_join_jyutsu_sun > 0)
		{
			must_spell.Add(BattleLogic.spell_id_color.SUN, skill_formation_data._use_must_join_jyutsu_sun);
		}
		if (skill_formation_data._use_must_join_jyutsu_moon > 0)
		{
			must_spell.Add(BattleLogic.spell_id_color.MOON, skill_formation_data._use_must_join_jyutsu_moon);
		}
		if (formSkillID == 55)
		{
			must_spell.Add(BattleLogic.spell_id_color.SUN, skill_formation_data._use_must_join_jyutsu_sun);
		}
		if (formSkillID == 56)
		{
			must_spell.Add(BattleLogic.spell_id_color.MOON, skill_formation_data._use_must_join_jyutsu_moon);
		}
		must_spell.SetFlag(skill_formation_data._spell_fusion_flag);
	}

	/// <summary>
	/// Assigns spell colours to the acting members in up to two passes and fails when a colour
	/// cannot be covered. For 50 to 53 and 55 to 63 every colour in must_spell._spell_1 must be
	/// matched; 48 and 49 only need each member to have a spell and then take each member's first
	/// hi spell; 55 to 63 then keep assigning colours from must_spell._spell_2 until every acting
	/// member has one. num counts assignments across both passes, so the second pass only fills the
	/// members left over.
	/// </summary>
	public static bool check_must_spell_count(int formSkillID)
	{
		int num = 0;
		int count = ActFormSkill.Count;
		BattleLogic.spell_id_color spell_id_color = BattleLogic.spell_id_color.NONE;
		// Ids outside 48 to 53 and 55 to 63 skip every pass and return true.
		if (PrivaRia.Math.is_in(formSkillID, 50, 53) || PrivaRia.Math.is_in(formSkillID, 55, 63))
		{
			// Each round removes one colour from _spell_1, so the loop ends after as many rounds
			// as there were required colours, unless a check below fails first.
			while (must_spell._spell_1.Count != 0)
			{
				// A required colour listed in count_0_spell rejects the skill at once.
				foreach (BattleLogic.spell_id_color item in must_spell._spell_1)
				{
					if (spell_act_count.count_0_spell.Contains(item))
					{
						return false;
					}
				}
				// count_1_spell is searched before count_2_spell: the first required colour found
				// there wins, and count_2_spell is searched only when none was found.
				if (spell_act_count.count_1_spell.Count != 0)
				{
					foreach (BattleLogic.spell_id_color item2 in spell_act_count.count_1_spell)
					{
						if (must_spell._spell_1.Contains(item2))
						{
							spell_id_color = item2;
							break;
						}
					}
				}
				if (spell_act_count.count_2_spell.Count != 0 && spell_id_color == BattleLogic.spell_id_color.NONE)
				{
					foreach (BattleLogic.spell_id_color item3 in spell_act_count.count_2_spell)
					{
						if (must_spell._spell_1.Contains(item3))
						{
							spell_id_color = item3;
							break;
						}
					}
				}
				if (spell_id_color == BattleLogic.spell_id_color.NONE)
				{
					return false;
				}
				// decide_id and search_count refresh the count lists before the next round, and
				// spell_id_color goes back to NONE so the next round's searches start fresh.
				must_spell._spell_1.Remove(spell_id_color);
				spell_act_count.decide_id(spell_id_color);
				spell_act_count.search_count();
				num++;
				spell_id_color = BattleLogic.spell_id_color.NONE;
			}
		}
		// MUTOUDORI is 48, so this covers ids 48 and 49, which return here without running the 55
		// to 63 pass.
		if (PrivaRia.Math.is_in(formSkillID, MUTOUDORI, 49))
		{
			using (List<SpellKindLevel>.Enumerator enumerator3 = skl_list.GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					if (!enumerator3.Current.have_spell())
					{
						return false;
					}
				}
			}
			using (List<SpellKindLevel>.Enumerator enumerator3 = skl_list.GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					SpellKindLevel current = enumerator3.Current;
					// The member's first hi spell is cast to a colour and stored under the
					// member's _id.
					spell_id_color = (BattleLogic.spell_id_color)current.get_hi_spell(0);
					spell_act_count.decide_spell_act.Add(current._id, spell_id_color);
				}
				return true;
			}
		}
		// Runs after the _spell_1 pass for 55 to 63 and stops once num equals the number of acting
		// members, so each member ends up with one colour.
		if (PrivaRia.Math.is_in(formSkillID, 55, 63))
		{
			while (num != count)
			{
				// Six entries in count_0_spell, as many as the colours get_spell_list knows, leave
				// nothing to pick, so the skill fails.
				if (spell_act_count.count_0_spell.Count == 6)
				{
					return false;
				}
				if (spell_act_count.count_1_spell.Count != 0)
				{
					foreach (BattleLogic.spell_id_color item4 in spell_act_count.count_1_spell)
					{
						if (must_spell._spell_2.Contains(item4))
						{
							spell_id_color = item4;
							break;
						}
					}
				}
				if (spell_act_count.count_2_spell.Count != 0 && spell_id_color == BattleLogic.spell_id_color.NONE)
				{
					foreach (BattleLogic.spell_id_color item5 in spell_act_count.count_2_spell)
					{
						if (must_spell._spell_2.Contains(item5))
						{
							spell_id_color = item5;
							break;
						}
					}
				}
				if (spell_id_color == BattleLogic.spell_id_color.NONE)
				{
					return false;
				}
				spell_act_count.decide_id(spell_id_color);
				spell_act_count.search_count();
				num++;
				spell_id_color = BattleLogic.spell_id_color.NONE;
			}
		}
		return true;
	}

	/// <summary>
	/// Resolves the sound name from the number through Sound.getSeName and plays it through
	/// SoundManager.
	/// </summary>
	public static void PlayEventSe(EventSe seType)
	{
		int eventSeNo = GetEventSeNo(seType);
		SoundManager.PlaySE(Sound.getSeName(1, eventSeNo));
	}

	/// <summary>
	/// A value outside the listed cases yields 0.
	/// </summary>
	private static int GetEventSeNo(EventSe seType)
	{
		int result = 0;
		switch (seType)
		{
		case EventSe.Select:
			result = 17;
			break;
		case EventSe.Kettei:
			result = 5;
			break;
		case EventSe.Buzzer:
			result = 2;
			break;
		case EventSe.Cancel:
		case EventSe.Close:
			result = 3;
			break;
		case EventSe.Cancel2:
			result = 6;
			break;
		}
		return result;
	}

	/// <summary>
	/// Callers pass BATTLE_BGM, so the raw track numbers live only in GetBgmNum.
	/// </summary>
	public static void PlayBGM(BATTLE_BGM _type)
	{
		int bgmNum = GetBgmNum(_type);
		SoundManager.PlayBGM(bgmNum);
	}

	public static void StopBGM()
	{
		SoundManager.StopBGM();
	}

	/// <summary>
	/// Stops only the given track, unlike the overload above, which takes no track.
	/// </summary>
	public static void StopBGM(BATTLE_BGM _type)
	{
		int bgmNum = GetBgmNum(_type);
		SoundManager.StopBGM(bgmNum);
	}

	/// <summary>
	/// Every BATTLE_BGM value has a case; 0 comes back only for a value cast from outside the enum.
	/// </summary>
	private static int GetBgmNum(BATTLE_BGM _type)
	{
		int result = 0;
		switch (_type)
		{
		case BATTLE_BGM.WIN:
			result = 4;
			break;
		case BATTLE_BGM.LOSE:
			result = 11;
			break;
		case BATTLE_BGM.MAS:
			result = 38;
			break;
		case BATTLE_BGM.BOSSRAT:
			result = 39;
			break;
		case BATTLE_BGM.MAS2:
			result = 50;
			break;
		case BATTLE_BGM.MASFAN:
			result = 51;
			break;
		case BATTLE_BGM.NORMAL_BATTLE:
			result = 78;
			break;
		case BATTLE_BGM.BATTLE:
			result = 66;
			break;
		case BATTLE_BGM.BOSSHONTAI:
			result = 76;
			break;
		case BATTLE_BGM.BOSSKAGE:
			result = 84;
			break;
		case BATTLE_BGM.LASTBATTLE:
			result = 87;
			break;
		}
		return result;
	}

	/// <summary>
	/// True only for ids 314 and 319; 319 is also FORUNEUSU in kind_id_battle_change_jyuuma.
	/// </summary>
	public static bool is_yami_no_tsubasa(int monster_id)
	{
		if (monster_id != 314 && monster_id != 319)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Covers 315 to 318, which includes BYUNEI, AUNASU and ARAKESU but not FORUNEUSU.
	/// </summary>
	public static bool is_jyuuma_no_tsubasa(int monster_id)
	{
		return PrivaRia.Math.is_in(monster_id, 315, 318);
	}

	/// <summary>
	/// Builds a single BattleAction for trying out an animation, with the actor name set to the
	/// debug label, one entry per acting unit in me and one per target in you. The action's
	/// per-unit lists are parallel, so each list for a side must get exactly one value per unit in
	/// the same order; a new list must be added in the matching loop below. The result is a
	/// one-element list.
	/// </summary>
	public static List<BattleAction> GetDebugEffectSkill(int selectId, int[] me, int[] you, BattleAction.AnimType animType, DebugBadStatusType btype = DebugBadStatusType.None, string skillName = "")
	{
		List<BattleAction> list = new List<BattleAction>();
		BattleAction battleAction = new BattleAction();
		int num = you.Length;
		battleAction._animationNum = selectId;
		battleAction._animationType = (int)animType;
		battleAction._acter_name = "デバッグ";
		// An explicit skillName wins; otherwise the name comes from MenuListText by skill id plus
		// one, with first argument 8 for player skills (animType 0), 9 for enemy skills and 11 for
		// any other type.
		if (skillName != string.Empty)
		{
			battleAction._skillName = skillName;
		}
		else if ((int)animType == 0)
		{
			int num2 = -1;
			BattleSkillData[] battleSkillTable = BattleSkillDataTable.BattleSkillTable;
			// Looks for any skill whose animation list contains selectId; num2 stays -1 when none
			// does.
			for (int i = 0; i < battleSkillTable.Length; i++)
			{
				if (battleSkillTable[i]._animationNum.Contains(selectId))
				{
					num2 = selectId;
					break;
				}
			}
			battleAction._skill_id = Array.IndexOf(BattleSkillDataTable.BattleSkillTable, num2);
			battleAction._skillName = MenuListText.GetText(8, battleAction._skill_id + 1);
		}
		else if (animType == BattleAction.AnimType.ENEMY_SKILL)
		{
			int num3 = -1;
			EnemyBattleSkillData[] enemyBattleSkillTable = EnemyBattleSkillDataTable.EnemyBattleSkillTable;
			for (int j = 0; j < enemyBattleSkillTable.Length; j++)
			{
				if (enemyBattleSkillTable[j]._animationNum.Contains(selectId))
				{
					num3 = selectId;
					break;
				}
			}
			battleAction._skill_id = Array.IndexOf(EnemyBattleSkillDataTable.EnemyBattleSkillTable, num3);
			battleAction._skillName = MenuListText.GetText(9, battleAction._skill_id + 1);
		}
		else
		{
			// Other animation types use selectId itself as the skill id.
			battleAction._skill_id = selectId;
			battleAction._skillName = MenuListText.GetText(11, battleAction._skill_id + 1);
		}
		for (int k = 0; k < me.Length; k++)
		{
			battleAction._me.Add(me[k]);
			battleAction._me_bad_status_act.Add(BattleLogic.kind_id_bad_status_0.NONE);
			battleAction._me_bad_status_blind.Add(false);
			battleAction._me_bad_status_poison.Add(false);
			battleAction._me_bad_status_spirit.Add(BattleLogic.kind_id_bad_status_4.NONE);
			battleAction._use_spell.Add(0);
		}
		for (int l = 0; l < you.Length; l++)
		{
			battleAction._you.Add(you[l]);
			battleAction._helth.Add(0);
			// Targets with odd ids are marked as missed: you {10, 11} gives miss false for 10 and
			// true for 11, while _is_hit below is true for both.
			bool num4 = you[l] % 2 == 1;
			battleAction._miss.Add(num4);
			battleAction._value.Add(0);
			battleAction._avoid.Add(AvoidType.NONE);
			battleAction._dmg_motion_invalid_flag.Add(false);
			// btype chooses one status to set on every target; each case adds exactly one entry to
			// all four target status lists so their lengths stay equal to you.Length.
			switch (btype)
			{
			case DebugBadStatusType.Doku:
				battleAction._you_bad_status_act.Add(BattleLogic.kind_id_bad_status_0.NONE);
				battleAction._you_bad_status_blind.Add(false);
				battleAction._you_bad_status_poison.Add(true);
				battleAction._you_bad_status_spirit.Add(BattleLogic.kind_id_bad_status_4.NONE);
				break;
			case DebugBadStatusType.Mahi:
				battleAction._you_bad_status_act.Add(BattleLogic.kind_id_bad_status_0.PARALYSIS);
				battleAction._you_bad_status_blind.Add(false);
				battleAction._you_bad_status_poison.Add(false);
				battleAction._you_bad_status_spirit.Add(BattleLogic.kind_id_bad_status_4.NONE);
				break;
			case DebugBadStatusType.Konran:
				battleAction._you_bad_status_act.Add(BattleLogic.kind_id_bad_status_0.NONE);
				battleAction._you_bad_status_blind.Add(false);
				battleAction._you_bad_status_poison.Add(false);
				battleAction._you_bad_status_spirit.Add(BattleLogic.kind_id_bad_status_4.KONRAN);
				break;
			case DebugBadStatusType.Kyousensi:
				battleAction._you_bad_status_act.Add(BattleLogic.kind_id_bad_status_0.NONE);
				battleAction._you_bad_status_blind.Add(false);
				battleAction._you_bad_status_poison.Add(false);
				battleAction._you_bad_status_spirit.Add(BattleLogic.kind_id_bad_status_4.BERSERKER);
				break;
			case DebugBadStatusType.Kurayami:
				battleAction._you_bad_status_act.Add(BattleLogic.kind_id_bad_status_0.NONE);
				battleAction._you_bad_status_blind.Add(true);
				battleAction._you_bad_status_poison.Add(false);
				battleAction._you_bad_status_spirit.Add(BattleLogic.kind_id_bad_status_4.NONE);
				break;
			case DebugBadStatusType.Miryou:
				battleAction._you_bad_status_act.Add(BattleLogic.kind_id_bad_status_0.NONE);
				battleAction._you_bad_status_blind.Add(false);
				battleAction._you_bad_status_poison.Add(false);
				battleAction._you_bad_status_spirit.Add(BattleLogic.kind_id_bad_status_4.TEMPTATION);
				break;
			case DebugBadStatusType.Sekika:
				battleAction._you_bad_status_act.Add(BattleLogic.kind_id_bad_status_0.STONE);
				battleAction._you_bad_status_blind.Add(false);
				battleAction._you_bad_status_poison.Add(false);
				battleAction._you_bad_status_spirit.Add(BattleLogic.kind_id_bad_status_4.NONE);
				break;
			case DebugBadStatusType.Suimin:
				battleAction._you_bad_status_act.Add(BattleLogic.kind_id_bad_status_0.SLEEP);
				battleAction._you_bad_status_blind.Add(false);
				battleAction._you_bad_status_poison.Add(false);
				battleAction._you_bad_status_spirit.Add(BattleLogic.kind_id_bad_status_4.NONE);
				break;
			default:
				battleAction._you_bad_status_act.Add(BattleLogic.kind_id_bad_status_0.NONE);
				battleAction._you_bad_status_blind.Add(false);
				battleAction._you_bad_status_poison.Add(false);
				battleAction._you_bad_status_spirit.Add(BattleLogic.kind_id_bad_status_4.NONE);
				break;
			}
			battleAction._is_hit.Add(true);
			battleAction._is_invalid.Add(false);
			battleAction._lp_dmg.Add(false);
			battleAction._stun.Add(false);
			battleAction._hit_dark_flag.Add(false);
		}
		list.Add(battleAction);
		return list;
	}

	/// <summary>
	/// Needs party_number - 1 &gt;= 2, that is three or more members, the same pair check_can_act
	/// uses for fusion skills. The upper family (55 to 59) is settled before the lower family (60
	/// to 63), and each replaces its candidates with at most one id.
	/// </summary>
	public static void decide_spell_fusion(ref List<int> formSkillList)
	{
		PartyWork partyWork = GameCore.m_partyWork;
		int num = partyWork._party_number - 1;
		if (num >= 2)
		{
			decide_up_spell_fusion(ref formSkillList);
			decide_down_spell_fusion(ref formSkillList);
		}
	}

	/// <summary>
	/// Scores three pairings of the fusion members' spell levels: first ten with second ten, first
	/// ten with second chi, first chi with second ten. A score is the sum of both levels, or 0 when
	/// either level is 0, and the higher-level member becomes main unit, ties going to the second
	/// member. The best pairing picks the id: pairing 0 takes the first 55 to 57 candidate, while
	/// pairings 1 and 2 give 58 for a SUN pairing or 59 for a MOON one.
	/// </summary>
	public static void decide_up_spell_fusion(ref List<int> formSkillList)
	{
		int num = -1;
		// list2 holds the 58 to 59 candidates and list3 the 55 to 57 candidates; list3[0] and
		// list2[0] are the ids chosen below.
		List<int> list = formSkillList.FindAll((int it) => PrivaRia.Math.is_in(it, 55, 59));
		List<int> list2 = list.FindAll((int it) => PrivaRia.Math.is_in(it, 58, 59));
		List<int> list3 = list.FindAll((int it) => PrivaRia.Math.is_in(it, 55, 57));
		PartyWork partyWork = GameCore.m_partyWork;
		int num2 = partyWork._party_number - 1;
		// num3 and num4 are the two members just before the last one, the same pair check_can_act
		// uses.
		int num3 = num2 - 2;
		int num4 = num2 - 1;
		if (num3 >= 0 && num4 >= 0)
		{
			SpellKindLevel skill_kind_level = GameCore.m_battle._unit_players[num3].get_skill_kind_level(num3);
			SpellKindLevel skill_kind_level2 = GameCore.m_battle._unit_players[num4].get_skill_kind_level(num4);
			// Returns before any change when no 55 to 59 id survived filtering, so spe_fu_info_0
			// keeps its previous value.
			if (list.Count == 0)
			{
				return;
			}
			bool flag = false;
			// Example: ten levels 3 and 2 give num5 = 5 with the first member as main; ten 3 with
			// chi 0 gives num6 = 0; chi 4 with ten 2 gives num7 = 6, the unique best.
			int num5 = (skill_kind_level._ten_level * skill_kind_level2._ten_level == 0) ? 0 : (skill_kind_level._ten_level + skill_kind_level2._ten_level);
			flag = ((skill_kind_level._ten_level > skill_kind_level2._ten_level) ? true : false);
			spell_fusion_skill_info spell_fusion_skill_info = new spell_fusion_skill_info();
			spell_fusion_skill_info._main_unit._unit_id = (flag ? skill_kind_level._id : skill_kind_level2._id);
			spell_fusion_skill_info._main_unit._use_spell = (BattleLogic.spell_id_color)(flag ? skill_kind_level._ten : skill_kind_level2._ten);
			spell_fusion_skill_info._sub_unit._unit_id = (flag ? skill_kind_level2._id : skill_kind_level._id);
			spell_fusion_skill_info._sub_unit._use_spell = (BattleLogic.spell_id_color)(flag ? skill_kind_level2._ten : skill_kind_level._ten);
			int num6 = (skill_kind_level._ten_level * skill_kind_level2._chi_level == 0) ? 0 : (skill_kind_level._ten_level + skill_kind_level2._chi_level);
			flag = ((skill_kind_level._ten_level > skill_kind_level2._chi_level) ? true : false);
			spell_fusion_skill_info spell_fusion_skill_info2 = new spell_fusion_skill_info();
			spell_fusion_skill_info2._main_unit._unit_id = (flag ? skill_kind_level._id : skill_kind_level2._id);
			spell_fusion_skill_info2._main_unit._use_spell = (BattleLogic.spell_id_color)(flag ? skill_kind_level._ten : skill_kind_level2._chi);
			spell_fusion_skill_info2._sub_unit._unit_id = (flag ? skill_kind_level2._id : skill_kind_level._id);
			spell_fusion_skill_info2._sub_unit._use_spell = (BattleLogic.spell_id_color)(flag ? skill_kind_level2._chi : skill_kind_level._ten);
			int num7 = (skill_kind_level._chi_level * skill_kind_level2._ten_level == 0) ? 0 : (skill_kind_level._chi_level + skill_kind_level2._ten_level);
			flag = ((skill_kind_level._chi_level > skill_kind_level2._ten_level) ? true : false);
			spell_fusion_skill_info spell_fusion_skill_info3 = new spell_fusion_skill_info();
			spell_fusion_skill_info3._main_unit._unit_id = (flag ? skill_kind_level._id : skill_kind_level2._id);
			spell_fusion_skill_info3._main_unit._use_spell = (BattleLogic.spell_id_color)(flag ? skill_kind_level._chi : skill_kind_level2._ten);
			spell_fusion_skill_info3._sub_unit._unit_id = (flag ? skill_kind_level2._id : skill_kind_level._id);
			spell_fusion_skill_info3._sub_unit._use_spell = (BattleLogic.spell_id_color)(flag ? skill_kind_level2._ten : skill_kind_level._chi);
			List<int> list4 = new List<int>
			{
				num5,
				num6,
				num7
			}.ToList();
			int num8 = -1;
			int num9 = list4.Max();
			// The number of pairings sharing the top score chooses the branch. With one winner its
			// position decides; a winning pairing 1 or 2 with neither SUN nor MOON leaves num at
			// -1, so every 55 to 59 id is removed and none is added back.
			switch (list4.Where((int x) => x == num9).Count())
			{
			case 1:
				num8 = list4.IndexOf(num9);
				switch (num8)
				{
				case 0:
					num = list3[0];
					break;
				case 1:
					if (spell_fusion_skill_info2._main_unit._use_spell == BattleLogic.spell_id_color.SUN || spell_fusion_skill_info2._sub_unit._use_spell == BattleLogic.spell_id_color.SUN)
					{
						num = 58;
					}
					else if (spell_fusion_skill_info2._main_unit._use_spell == BattleLogic.spell_id_color.MOON || spell_fusion_skill_info2._sub_unit._use_spell == BattleLogic.spell_id_color.MOON)
					{
						num = 59;
					}
					break;
				case 2:
					if (spell_fusion_skill_info3._main_unit._use_spell == BattleLogic.spell_id_color.SUN || spell_fusion_skill_info3._sub_unit._use_spell == BattleLogic.spell_id_color.SUN)
					{
						num = 58;
					}
					else if (spell_fusion_skill_info3._main_unit._use_spell == BattleLogic.spell_id_color.MOON || spell_fusion_skill_info3._sub_unit._use_spell == BattleLogic.spell_id_color.MOON)
					{
						num = 59;
					}
					break;
				}
				break;
			// On a tie, pairing 0 wins whenever it is among the best; otherwise the pairing
			// holding SUN is recorded and the first 58 to 59 candidate is used. Example: all
			// levels 0 make all three scores 0, a three-way tie settled by pairing 0.
			case 2:
			case 3:
				if (num9 == list4[0])
				{
					num8 = 0;
					num = list3[0];
				}
				else
				{
					if (spell_fusion_skill_info2._main_unit._use_spell == BattleLogic.spell_id_color.SUN || spell_fusion_skill_info2._sub_unit._use_spell == BattleLogic.spell_id_color.SUN)
					{
						num8 = 1;
					}
					else if (spell_fusion_skill_info3._main_unit._use_spell == BattleLogic.spell_id_color.SUN || spell_fusion_skill_info3._sub_unit._use_spell == BattleLogic.spell_id_color.SUN)
					{
						num8 = 2;
					}
					num = list2[0];
				}
				break;
			}
			// num8 stays -1 when no pairing was recorded, and then spe_fu_info_0 is left as it
			// was.
			if (num8 == 0)
			{
				spe_fu_info_0 = spell_fusion_skill_info;
			}
			if (num8 == 1)
			{
				spe_fu_info_0 = spell_fusion_skill_info2;
			}
			if (num8 == 2)
			{
				spe_fu_info_0 = spell_fusion_skill_info3;
			}
			// Every 55 to 59 candidate is dropped and only the chosen id, if any, goes back, so
			// the list holds at most one upper fusion skill.
			formSkillList.RemoveAll((int it) => PrivaRia.Math.is_in(it, 55, 59));
			if (num != -1)
			{
				formSkillList.Add(num);
			}
		}
	}

	/// <summary>
	/// Chooses one lower fusion skill (60 to 63) from the two fusion members' chi spells and
	/// records main and sub units in spe_fu_info_1. Ids and colours map both ways as 60 SOURYU, 61
	/// SYUCHOU, 62 BYAKKO, 63 GENBU.
	/// </summary>
	public static void decide_down_spell_fusion(ref List<int> formSkillList)
	{
		int num = -1;
		List<int> list = formSkillList.FindAll((int it) => PrivaRia.Math.is_in(it, 60, 63));
		PartyWork partyWork = GameCore.m_partyWork;
		int num2 = partyWork._party_number - 1;
		int num3 = num2 - 2;
		int num4 = num2 - 1;
		if (num3 >= 0 && num4 >= 0)
		{
			SpellKindLevel skill_kind_level = GameCore.m_battle._unit_players[num3].get_skill_kind_level(num3);
			SpellKindLevel skill_kind_level2 = GameCore.m_battle._unit_players[num4].get_skill_kind_level(num4);
			if (list.Count == 0)
			{
				return;
			}
			// With equal chi levels the first surviving candidate is kept, and the member whose
			// chi colour matches it becomes main; when the first member does not match, the second
			// member is main.
			if (skill_kind_level._chi_level == skill_kind_level2._chi_level)
			{
				num = list[0];
				BattleLogic.spell_id_color spell_id_color = BattleLogic.spell_id_color.NONE;
				switch (num)
				{
				case 62:
					spell_id_color = BattleLogic.spell_id_color.BYAKKO;
					break;
				case 60:
					spell_id_color = BattleLogic.spell_id_color.SOURYU;
					break;
				case 63:
					spell_id_color = BattleLogic.spell_id_color.GENBU;
					break;
				case 61:
					spell_id_color = BattleLogic.spell_id_color.SYUCHOU;
					break;
				}
				spe_fu_info_1._main_unit._unit_id = ((skill_kind_level._chi == (int)spell_id_color) ? skill_kind_level._id : skill_kind_level2._id);
				spe_fu_info_1._main_unit._use_spell = (BattleLogic.spell_id_color)((skill_kind_level._chi == (int)spell_id_color) ? skill_kind_level._chi : skill_kind_level2._chi);
				spe_fu_info_1._sub_unit._unit_id = ((skill_kind_level._chi == (int)spell_id_color) ? skill_kind_level2._id : skill_kind_level._id);
				spe_fu_info_1._sub_unit._use_spell = (BattleLogic.spell_id_color)((skill_kind_level._chi == (int)spell_id_color) ? skill_kind_level2._chi : skill_kind_level._chi);
			}
			else
			{
				// Otherwise the member with the higher chi level is main, and the main colour
				// picks the id: chi levels 4 and 2 with the first member's chi GENBU give 63,
				// while a main colour outside the four leaves num at -1.
				spe_fu_info_1._main_unit._unit_id = ((skill_kind_level._chi_level > skill_kind_level2._chi_level) ? skill_kind_level._id : skill_kind_level2._id);
				spe_fu_info_1._main_unit._use_spell = (BattleLogic.spell_id_color)((skill_kind_level._chi_level > skill_kind_level2._chi_level) ? skill_kind_level._chi : skill_kind_level2._chi);
				spe_fu_info_1._sub_unit._unit_id = ((skill_kind_level._chi_level > skill_kind_level2._chi_level) ? skill_kind_level2._id : skill_kind_level._id);
				spe_fu_info_1._sub_unit._use_spell = (BattleLogic.spell_id_color)((skill_kind_level._chi_level > skill_kind_level2._chi_level) ? skill_kind_level2._chi : skill_kind_level._chi);
				switch (spe_fu_info_1._main_unit._use_spell)
				{
				case BattleLogic.spell_id_color.BYAKKO:
					num = 62;
					break;
				case BattleLogic.spell_id_color.SOURYU:
					num = 60;
					break;
				case BattleLogic.spell_id_color.GENBU:
					num = 63;
					break;
				case BattleLogic.spell_id_color.SYUCHOU:
					num = 61;
					break;
				}
			}
			// Every 60 to 63 candidate is dropped and only the chosen id, if any, goes back, so
			// the list holds at most one lower fusion skill.
			formSkillList.RemoveAll((int it) => PrivaRia.Math.is_in(it, 60, 63));
			if (num != -1)
			{
				formSkillList.Add(num);
			}
		}
	}

	/// <summary>
	/// Clears the spell count lists and then marks every listed unit id with SOURYU in
	/// decide_spell_act; a repeated id sets the same entry again, and an empty list leaves only the
	/// clear.
	/// </summary>
	public static void enemys_form_spell_setup(List<int> _unit_ids)
	{
		int key = -1;
		spell_act_count.ListClear();
		for (int i = 0; i < _unit_ids.Count; i++)
		{
			key = _unit_ids[i];
			spell_act_count.decide_spell_act[key] = BattleLogic.spell_id_color.SOURYU;
		}
	}

	/// <summary>
	/// Starts true, but software_reset sets it false and info_reset leaves it alone.
	/// </summary>
	public static bool can_escape_flag = true;

	/// <summary>
	/// software_reset restores this same default path.
	/// </summary>
	public static string bg_filename = "map/btl_f01a";

	public static bool formation_confused_flag;

	public static bool take_enemys_behind_flag;

	public static bool from_debug_menu;

	/// <summary>
	/// -1 is the value both resets restore.
	/// </summary>
	public static int monster_pos_data_id = -1;

	/// <summary>
	/// Five slots, recreated empty by software_reset.
	/// </summary>
	public static DataStruct.Encount.monster_pos_data[] monster_pos_data = new DataStruct.Encount.monster_pos_data[5];

	/// <summary>
	/// can_add_monster_by_kind_num allows any kind already in this list without counting.
	/// </summary>
	public static List<MonsterGift> monster_list = new List<MonsterGift>();

	public static bool damage_calc_suction_flag;

	public static bool force_set_hp_damage_flag;

	public static int undead_shihai_target = -1;

	public static bool howling_flag;

	public static int current_chisou_chi_id;

	public static int current_chisou_ten_id;

	public static BattleLogic.attack_attribute magic_wall_attr_player = new BattleLogic.attack_attribute();

	public static BattleLogic.attack_attribute magic_wall_attr_enemy = new BattleLogic.attack_attribute();

	public static bool worm_hole_flag;

	public static bool worm_hole_counter_flag;

	public static int hirameki_count;

	public static bool cannot_enemy_act_flag;

	public static bool counter_success_flag;

	public static int quick_time_counter;

	public static int mutoudori_got_weapons_kind_id;

	/// <summary>
	/// Starts at CONTINUE; software_reset puts it back there.
	/// </summary>
	public static kind_id_battle_state battle_state_id = kind_id_battle_state.CONTINUE;

	/// <summary>
	/// Ten slots each; IsForwardMonsterLive indexes is_enemy_live by enemy slot, and
	/// Is_Enemy_DeadAll reads only slots 0 to 5.
	/// </summary>
	public static bool[] is_player_live = new bool[10];

	public static bool[] is_enemy_live = new bool[10];

	public static bool battle_end_none_result_flag;

	public static int bunshin_reference_value;

	public static int magic_shield_reference_defence;

	public static int touch_gold_oramu;

	public static bool form_hosei_active = true;

	/// <summary>
	/// Both resets restore int.MaxValue here while setting form_hosei_active back to true.
	/// </summary>
	public static int form_hosei_inactive_timing = int.MaxValue;

	public static int selected_commander_skill_id;

	public static int concentration_target_id;

	public static bool basic_commander_skill_flag;

	public static bool genbu_base_form_skill_flag;

	public static bool counter_commander_skill_flag;

	public static bool commander_youdou_flag;

	public static bool can_change_form_at_commander_mode = true;

	public static int form_skill_fail_skill_use_wp_cur_page_id = -1;

	public static int event_battle_id;

	public static bool player_special_appear;

	public static bool hyouko_special_appear;

	public static bool zenmetsu_shinai_yo_flag;

	public static bool jyutsu_sensya_cross_flag;

	public static bool yukidaruma_atk_flag;

	public static bool muma_spoken_flag;

	/// <summary>
	/// Seven entries; software_reset recreates the array filled with zeros.
	/// </summary>
	public static int[] tournament_enemys_order = new int[7];

	public static bool dying_mess_flag;

	public static bool sarah_commander_flag;

	public static bool lb_lose_eff_flag;

	public static bool form_skill_add_hikatsuba_flag;

	public static bool lb_noway_death_flag;

	/// <summary>
	/// Six entries each; software_reset recreates them zeroed.
	/// </summary>
	public static int[] pre_last_narabi = new int[6];

	public static int[] pre_last_tsuika = new int[6];

	/// <summary>
	/// Same value as LAST_BOSS_BASE_ID; software_reset restores it.
	/// </summary>
	public static int last_boss_enemy_id = 310;

	/// <summary>
	/// init puts 0 in entry 0 and 255 in entries 1 to 5; software_reset leaves them all zero.
	/// </summary>
	public static int[] last_narabi = new int[6];

	public static int[] last_tsuika = new int[6];

	public static int last_join_num = 1;

	public static int last_disp_num = 1;

	public static int last_formation = 31;

	public static BattleFieldAction last_condition = new BattleFieldAction();

	public static bool last_is_commander;

	public static debug_monitor dm_target = new debug_monitor();

	public static debug_monitor dm_skill = new debug_monitor();

	public static debug_monitor dm_hirameki = new debug_monitor();

	public static debug_monitor dm_turn_end = new debug_monitor();

	public static debug_monitor dm_grow = new debug_monitor();

	public static debug_monitor dm_player = new debug_monitor();

	public static debug_monitor dm_enemy = new debug_monitor();

	public static debug_monitor dm_encount = new debug_monitor();

	/// <summary>
	/// software_reset assigns new lists here, so a reference taken before the reset keeps the old
	/// contents.
	/// </summary>
	public static List<Command> selected_command = new List<Command>();

	public static List<Command> enemys_command = new List<Command>();

	public static List<BattleAction> decide_actions = new List<BattleAction>();

	public static BattleFieldAction battle_field_action = new BattleFieldAction();

	public static int commander_preemptive_value;

	/// <summary>
	/// info_reset clears these lists in place, while software_reset replaces them with new ones.
	/// </summary>
	public static List<ResultDataGrow> result_data_grow = new List<ResultDataGrow>();

	public static List<int> result_data_gokui = new List<int>();

	/// <summary>
	/// Explicit values with gaps; some also exist as plain int constants below, such as GROUND_SLAM
	/// 82, MINNA_NO_UTA 149 and SUTOON_SUKIN with STONE_SKIN at 187.
	/// </summary>
	public enum DefinePlayerSkillId
	{
		KEN_KIHON = 1,
		SHOUKEN_KIHON = 5,
		YUMI_KIHON = 7,
		KIZUGUSURI = 8,
		KASUMI_NIDAN = 17,
		SITUREIKEN = 18,
		JYUUMONJIGIRI = 19,
		ZANZOUKEN = 24,
		HARAINUKE = 44,
		GYAKUHUU_NO_TATI = 49,
		TAIMA_SINKEN = 53,
		DANSINGU_SOODO = 55,
		DAISHINGEKI = 78,
		EAROBIITO = 79,
		KASSATU_JYUURYOKU_HA = 81,
		GROUND_SLAM = 82,
		MAIDASU_HANDO = 90,
		AKUSERU_SUNAIPAA = 94,
		SAZANKUROSU = 101,
		SUPAIRARU_TYAAJI = 118,
		MUSOU_SANDAN = 122,
		KAGE_NUI = 130,
		DETARAME_YA = 131,
		IDO_BUREIKU = 132,
		BIISUTO_TYEISAA = 133,
		SYUNSOKU_NO_YA = 134,
		HURASSYU_ARROW = 135,
		SAIDO_WAINDA = 136,
		SYOTTO_WEIBU = 137,
		TYOUHATU_UTI = 138,
		PURAZUMA_SYOTTO = 139,
		RENSYA = 140,
		KAGE_GOROSI = 141,
		MIRION_DARAA = 142,
		YOUSEINO_YA = 143,
		REZONANSU_WEEP = 144,
		SINGAN_DETARAME_YAH = 145,
		SINEYA = 146,
		MINNA_NO_UTA = 149,
		NAIAGARA_BASUTAA = 158,
		GYAKU_IPPON = 159,
		FIRE_WALL = 182,
		KURAKKU = 186,
		SUTOON_SUKIN = 187,
		TATTI_GORUDO = 189,
		TAIYOUFUU = 202,
		JENTORU_TATTI = 215
	}

	public enum DefineMonstersSkillId
	{
		TAIATARI_MIKATA = 45,
		DAISYARIN = 89,
		BUCHIKAMASHI = 110,
		RARABAI = 126,
		SAIREN = 152,
		JIBAKU = 228
	}

	/// <summary>
	/// JIKANSA_KOUGEKI_5 has no initializer and so is 0; every other value is explicit.
	/// </summary>
	public enum DefineFormaionSkillId
	{
		JIKANSA_KOUGEKI_5,
		X_KOUGEKI = 1,
		KOUSOKUNABRA_5 = 3,
		SIBA_TORAIANGRU = 4,
		JYAKKU_NAIHU_5 = 7,
		DABURU_X = 8,
		ARROW_STORM = 20,
		CROSS_BOW_BORUTO_5 = 21,
		KAGEYA_5 = 22,
		RYUUSIN = 23,
		DABURU_INPAKUTO = 25,
		JIKANSA_KOUGEKI_4 = 32,
		CROSS_BOW_BORUTO_4 = 35,
		KAGEYA_4 = 36,
		KOUSOKUNABRA_4 = 37,
		JYAKKU_NAIHU_4 = 38,
		JIKANSA_KOUGEKI_3 = 40,
		CROSS_BOW_BORUTO_3 = 41,
		KOUSOKUNABRA_3 = 43,
		JYAKKU_NAIHU_3 = 44,
		JIKANSA_KOUGEKI_2 = 46,
		WAAMU_HOORU = 49
	}

	/// <summary>
	/// These int constants span several id spaces side by side and values repeat: BUNSHIN_KEN and
	/// KOORI_NO_KEN are both 27, YAMI_NO_TSUBASA and IRUKA_ZOU both 215, TOTAL_ECLIPCE and
	/// SHI_NO_YUBIWA both 217, BOUGYO and ARUJYA_NON both 257, so a value alone does not say which
	/// constant was meant.
	/// </summary>
	public const int PUNCH = 0;

	public const int EIKYUU_KESSYOO = 12;

	public const int BUNSHIN_KEN = 27;

	/// <summary>
	/// check_must_spell_count uses MUTOUDORI (48) as the low end of its 48 to 49 formation-skill
	/// range.
	/// </summary>
	public const int MUTOUDORI = 48;

	public const int DEDDORII_SUPIN = 67;

	public const int YO_YO = 68;

	public const int GROUND_SLAM = 82;

	public const int REN_SYA = 140;

	public const int MINNA_NO_UTA = 149;

	public const int COUNTER = 153;

	public const int SHIELD_RUSH = 167;

	public const int YURIAN_BLOCK = 168;

	public const int WINDAATO = 170;

	public const int RYUU_JIN_KOU_RIN = 176;

	public const int AIR_SLASH = 177;

	public const int FEATHER_SEAL = 180;

	public const int REVIVA = 183;

	public const int STONE_BULLET = 184;

	public const int STONE_SKIN = 187;

	public const int EARTH_HEAL = 188;

	public const int SEIMEI_NO_MIZU = 192;

	public const int QUICK_TIME = 197;

	public const int SAISEI_KOU = 203;

	public const int MOON_SHINE = 208;

	public const int SHADOW_SERVANT = 211;

	public const int HOWLING = 212;

	public const int JYUU_MA_NO_TSUBASA = 214;

	public const int YAMI_NO_TSUBASA = 215;

	public const int TOTAL_ECLIPCE = 217;

	public const int NIGHTMARE = 221;

	public const int MAEL_STORM = 223;

	public const int BOUGYO = 257;

	public const int TAIKYAKU = 258;

	public const int NEKO_IRAZU = 300;

	public const int GIANT_SWING_0 = 34;

	public const int KOORI_NO_KEN = 27;

	public const int MAOU_NO_ONO = 37;

	public const int SHIKOMI_TSUE = 47;

	public const int SHISEIKYUU = 73;

	public const int SEIHAI = 79;

	public const int SPIKE_SHIELD = 83;

	public const int MAOU_NO_TATE = 87;

	public const int MAOU_NO_YOROI = 102;

	public const int ROBUSUTAH_MEIRU = 135;

	public const int HONOO_NO_MANTO = 136;

	public const int YOUEN_NO_ROHBU = 155;

	public const int GEPPAKU_NO_ROHBU = 156;

	public const int GIN_NO_TE = 191;

	public const int SEI_OU_NO_BUUTSU = 199;

	public const int TUKI_NO_HONE = 201;

	public const int IRUKA_ZOU = 215;

	public const int SHI_NO_YUBIWA = 217;

	public const int CHESYA_BEAST = 14;

	public const int ARUJYA_NON = 257;

	public const int PLAYER_GUWEIN = 258;

	public const int NAHATO_ZYI_GA = 281;

	public const int RIHITO_ZYI_GA = 282;

	/// <summary>
	/// Same value that last_boss_enemy_id starts with.
	/// </summary>
	public const int LAST_BOSS_BASE_ID = 310;

	public const int HIKARERU_MACHI = 122;

	public const int HIKARERU_MORI = 123;

	public const string BUTTON_RETURN = "btn_return";

	public const string BUTTON_R = "R_btn";

	public const string BUTTON_L = "L_btn";

	public const string BUTTON_D = "D_btn";

	public const string BUTTON_INFO = "btn_joho";

	public const string BUTTON_PAUSE = "btn_pose";

	public const string BUTTON_STRATEGY = "btn_strategy";

	public const int BUTTON_MAX = 6;

	/// <summary>
	/// Consecutive codes 0 to 17, with NONE as 0.
	/// </summary>
	public const int WAZA_TYPE_NONE = 0;

	public const int WAZA_TYPE_TAIJYUTU = 1;

	public const int WAZA_TYPE_KATATE = 2;

	public const int WAZA_TYPE_RYOUTE = 3;

	public const int WAZA_TYPE_ONO = 4;

	public const int WAZA_TYPE_KONNBOU = 5;

	public const int WAZA_TYPE_SYOUKEN = 6;

	public const int WAZA_TYPE_YARI = 7;

	public const int WAZA_TYPE_YUMI = 8;

	public const int WAZA_TYPE_SOURYUU = 9;

	public const int WAZA_TYPE_SYUTYOU = 10;

	public const int WAZA_TYPE_BYAKKO = 11;

	public const int WAZA_TYPE_GENNBU = 12;

	public const int WAZA_TYPE_TAIYOU = 13;

	public const int WAZA_TYPE_TUKI = 14;

	public const int WAZA_TYPE_MIKIRI = 15;

	public const int WAZA_TYPE_SISEI = 16;

	public const int WAZA_TYPE_USE = 17;

	/// <summary>
	/// Consecutive codes 0 to 25, with NONE as 0.
	/// </summary>
	public const int WEAPON_TYPE_NONE = 0;

	public const int WEAPON_TYPE_KEN = 1;

	public const int WEAPON_TYPE_KYOKUTOU = 2;

	public const int WEAPON_TYPE_SYOUKEN = 3;

	public const int WEAPON_TYPE_HOSOMINOKEN = 4;

	public const int WEAPON_TYPE_ONO = 5;

	public const int WEAPON_TYPE_KONNBOU = 6;

	public const int WEAPON_TYPE_TUE = 7;

	public const int WEAPON_TYPE_HIKARINOKEN = 8;

	public const int WEAPON_TYPE_ISI1 = 9;

	public const int WEAPON_TYPE_ISI2 = 10;

	public const int WEAPON_TYPE_ISI3 = 11;

	public const int WEAPON_TYPE_KAIZOKUTATE = 12;

	public const int WEAPON_TYPE_KUSURI = 13;

	public const int WEAPON_TYPE_TATE = 14;

	public const int WEAPON_TYPE_GADA = 15;

	public const int WEAPON_TYPE_TAIKEN = 16;

	public const int WEAPON_TYPE_KYOKUTOURYOUTE = 17;

	public const int WEAPON_TYPE_BASUTADO = 18;

	public const int WEAPON_TYPE_YARI = 19;

	public const int WEAPON_TYPE_YARIONO = 20;

	public const int WEAPON_TYPE_SANNSASOU = 21;

	public const int WEAPON_TYPE_YUMI = 22;

	public const int WEAPON_TYPE_ICESWORD = 23;

	public const int WEAPON_TYPE_GAKKI = 24;

	public const int WEAPON_TYPE_AMULET = 25;

	/// <summary>
	/// SOKUSHI and NO_DAMAGE to HEAL_ZERO take the negative codes -10000 to -10004, with
	/// DYING_MESS_SKILL at -11000, each value distinct.
	/// </summary>
	public const int SOKUSHI = -10004;

	/// <summary>
	/// Cursor codes 0 to 7.
	/// </summary>
	public const int CURSOR_NEAR_ENEMY = 0;

	public const int CURSOR_LONG_ENEMY = 1;

	public const int CURSOR_ALL_ENEMY = 2;

	public const int CURSOR_NEAR_PARTY = 3;

	public const int CURSOR_ALL_PARTY = 4;

	public const int CURSOR_NEAR_ME = 5;

	public const int CURSOR_ALL_BOTH = 6;

	public const int CURSOR_NOT_LEONID = 7;

	public const int NO_DAMAGE = -10000;

	public const int LP_DAMAGE = -10001;

	public const int NO_DAMAGE_GIANT = -10002;

	public const int HEAL_ZERO = -10003;

	public const int DYING_MESS_SKILL = -11000;

	public const int RANDOM_SELECT = -1;

	public const int FORM_SKILL_BASE_ID = 70;

	public static int monster_kind_id;

	public static int monster_level;

	public static int dungeon_level;

	public static int place_id;

	public static int encounter_map_x;

	public static int encounter_map_y;

	public static int player_map_x;

	public static int player_map_y;

	public static int player_map_dir;

	public static int encounter_map_dir;

	public static bool player_map_dash;

	public static bool demo_battle_flag;

	public static bool hikae_chara_flag;

	public static bool commander_flag;

	public static bool end_bgm_flag;

	public static int special_number;

	/// <summary>
	/// get_usable_form_skills sets it to -1 and software_reset to 0.
	/// </summary>
	public static int battle_opt;

	public static int command_ability;

	public static int visible_player_number;

	public static int hero_narabi_idx;

	public static bool hero_join_battle_flag;

	public static int decide_main_monster_lank;

	public static int decide_main_monster_counter;

	public static BattleLogic.kind_id_chisou auto_overwrite_chisou_chi;

	public static BattleLogic.kind_id_chisou auto_overwrite_chisou_ten;

	public static int magic_wall_reduce_value_player;

	public static int magic_wall_reduce_value_enemy;

	/// <summary>
	/// No initializer and neither reset assigns it, so it stays null until something sets it;
	/// sp_battle below is the same.
	/// </summary>
	public static List<int> form_skill_use_spell_list;

	public static List<int> form_skill_use_spells_skill_id_list;

	public static sp_battle_data sp_battle;

	public static bool op_ev_btl_flag;

	public static bool ed_ev_btl_flag;

	public static bool form_correction_invalid_flag;

	public static int event_change_monster_id;

	public static bool nezumi_event_flag;

	public static bool nezumi_none_nekoirazu_event_flag;

	public static bool nezumi_has_nekoirazu_event_flag;

	public static bool byuunei_btl_at_ground_flag;

	public static bool byuunei_btl_at_sky_flag;

	public static bool yukidaruma_event_flag;

	public static bool monika_get_back_flag;

	public static bool nahato_zyi_ga_battle_flag;

	public static bool myu_zu_event_flag;

	public static bool kariudo_event_flag;

	public static bool makushimusu_event_flag;

	public static bool nahato_zyi_ga_town_flag;

	public static bool nahato_zyi_ga_forest_flag;

	public static bool fasination_event_flag;

	public static bool tournament_flag;

	public static bool last_battle_flag;

	public static bool yon_ma_battle_flag;

	/// <summary>
	/// Both resets set it to null.
	/// </summary>
	public static BattleLogic.BattleUnit event_unit;

	/// <summary>
	/// Built by init; software_reset sets it to null, so a read after software_reset and before
	/// init sees null.
	/// </summary>
	public static BattleAction last_boss_fatal_skill;

	/// <summary>
	/// Clears one battle's state with info_reset, then prepares the last-battle data: entry 0 of
	/// last_narabi and last_tsuika gets 0, entries 1 to 5 get 255, and last_boss_fatal_skill
	/// becomes a ready action from unit 0 to unit 10, the first enemy id given MONSTER_ID_OFFSET.
	/// Fields that neither info_reset nor this method touches, such as monster_list, keep their
	/// values.
	/// </summary>
	public static void init()
	{
		info_reset();
		sarah_commander_flag = false;
		last_boss_fatal_skill = null;
		last_narabi = new int[6];
		last_tsuika = new int[6];
		last_join_num = 1;
		last_formation = 31;
		last_condition = new BattleFieldAction();
		last_is_commander = false;
		last_narabi[0] = (last_tsuika[0] = 0);
		for (int i = 0; i < 5; i++)
		{
			last_narabi[i + 1] = 255;
			last_tsuika[i + 1] = 255;
		}
		last_boss_fatal_skill = new BattleAction();
		last_boss_fatal_skill._me.Add(0);
		last_boss_fatal_skill._you.Add(10);
		last_boss_fatal_skill._is_hit.Add(true);
		last_boss_fatal_skill._miss.Add(false);
		last_boss_fatal_skill._is_invalid.Add(false);
		last_boss_fatal_skill._avoid.Add(AvoidType.NONE);
		// Uses the first animation of skill table entry 0, the entry PUNCH (0) names, and the
		// lists above mark the hit as landed, not missed, not invalid and not avoided.
		last_boss_fatal_skill._animationNum = BattleSkillDataTable.BattleSkillTable[0]._animationNum[0];
		last_boss_fatal_skill._animationType = 0;
		last_boss_fatal_skill._skillName = "パンチ";
	}

	/// <summary>
	/// True when none of slots 0 to 5 of is_enemy_live is set; slots 6 to 9 are not read.
	/// </summary>
	public static bool Is_Enemy_DeadAll()
	{
		for (int i = 0; i < 6; i++)
		{
			if (is_enemy_live[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns all battle state to start-up values. info_reset runs first and clears some
	/// collections in place; the lines after it assign new instances, so lists or arrays a caller
	/// already holds keep their old data. Unlike init it leaves last_boss_fatal_skill null,
	/// last_narabi and last_tsuika all zero, and can_escape_flag false.
	/// </summary>
	public static void software_reset()
	{
		info_reset();
		demo_battle_flag = false;
		can_escape_flag = false;
		monster_kind_id = 0;
		monster_level = 0;
		dungeon_level = 0;
		place_id = 0;
		bg_filename = "map/btl_f01a";
		formation_confused_flag = false;
		take_enemys_behind_flag = false;
		encounter_map_x = 0;
		encounter_map_y = 0;
		player_map_x = 0;
		player_map_y = 0;
		player_map_dir = 0;
		encounter_map_dir = 0;
		player_map_dash = false;
		hikae_chara_flag = false;
		commander_flag = false;
		end_bgm_flag = false;
		special_number = 0;
		battle_opt = 0;
		from_debug_menu = false;
		command_ability = 0;
		visible_player_number = 0;
		hero_narabi_idx = 0;
		hero_join_battle_flag = false;
		monster_pos_data_id = -1;
		monster_pos_data = new DataStruct.Encount.monster_pos_data[5];
		monster_list = new List<MonsterGift>();
		decide_main_monster_lank = 0;
		undead_shihai_target = -1;
		current_chisou_chi_id = 0;
		current_chisou_ten_id = 0;
		auto_overwrite_chisou_chi = BattleLogic.kind_id_chisou.ZERO;
		auto_overwrite_chisou_ten = BattleLogic.kind_id_chisou.ZERO;
		magic_wall_reduce_value_player = 0;
		magic_wall_attr_player = new BattleLogic.attack_attribute();
		magic_wall_reduce_value_enemy = 0;
		magic_wall_attr_enemy = new BattleLogic.attack_attribute();
		worm_hole_flag = false;
		worm_hole_counter_flag = false;
		hirameki_count = 0;
		cannot_enemy_act_flag = false;
		counter_success_flag = false;
		quick_time_counter = 0;
		mutoudori_got_weapons_kind_id = 0;
		battle_state_id = kind_id_battle_state.CONTINUE;
		is_player_live = new bool[10];
		is_enemy_live = new bool[10];
		battle_end_none_result_flag = false;
		bunshin_reference_value = 0;
		magic_shield_reference_defence = 0;
		touch_gold_oramu = 0;
		selected_commander_skill_id = 0;
		concentration_target_id = 0;
		basic_commander_skill_flag = false;
		genbu_base_form_skill_flag = false;
		counter_commander_skill_flag = false;
		commander_youdou_flag = false;
		event_battle_id = 0;
		player_special_appear = false;
		hyouko_special_appear = false;
		op_ev_btl_flag = false;
		ed_ev_btl_flag = false;
		form_correction_invalid_flag = false;
		event_change_monster_id = 0;
		nezumi_event_flag = false;
		nezumi_none_nekoirazu_event_flag = false;
		nezumi_has_nekoirazu_event_flag = false;
		byuunei_btl_at_ground_flag = false;
		byuunei_btl_at_sky_flag = false;
		yukidaruma_event_flag = false;
		monika_get_back_flag = false;
		nahato_zyi_ga_battle_flag = false;
		myu_zu_event_flag = false;
		kariudo_event_flag = false;
		makushimusu_event_flag = false;
		nahato_zyi_ga_town_flag = false;
		nahato_zyi_ga_forest_flag = false;
		fasination_event_flag = false;
		tournament_flag = false;
		last_battle_flag = false;
		yon_ma_battle_flag = false;
		zenmetsu_shinai_yo_flag = false;
		jyutsu_sensya_cross_flag = false;
		event_unit = null;
		yukidaruma_atk_flag = false;
		muma_spoken_flag = false;
		tournament_enemys_order = new int[7];
		dying_mess_flag = false;
		sarah_commander_flag = false;
		lb_lose_eff_flag = false;
		form_skill_add_hikatsuba_flag = false;
		lb_noway_death_flag = false;
		pre_last_narabi = new int[6];
		pre_last_tsuika = new int[6];
		last_boss_enemy_id = 310;
		last_boss_fatal_skill = null;
		last_narabi = new int[6];
		last_tsuika = new int[6];
		last_join_num = 1;
		last_formation = 31;
		last_condition = new BattleFieldAction();
		last_is_commander = false;
		selected_command = new List<Command>();
		enemys_command = new List<Command>();
		decide_actions = new List<BattleAction>();
		battle_field_action = new BattleFieldAction();
		commander_preemptive_value = 0;
		result_data_grow = new List<ResultDataGrow>();
		result_data_gokui = new List<int>();
		result_data_item = -1;
		result_data_oramu = 0;
		oramu_over_flow_flag = false;
		FormSkillList = new List<int>();
		ActFormSkill = new List<int>();
		skl_list = new List<SpellKindLevel>();
		spell_act_count = new SpellActCount();
		must_spell = new MustSpell();
		spe_fu_info_0 = new spell_fusion_skill_info();
		spe_fu_info_1 = new spell_fusion_skill_info();
		act_player_1 = new List<int>();
		act_player_2 = new List<int>();
		_current_form_point = 1;
		_max_form_point = 9;
		_act_count = 0;
		form_hosei_active = true;
		form_hosei_inactive_timing = int.MaxValue;
		can_change_form_at_commander_mode = true;
		me = null;
		you = null;
		dm_target = new debug_monitor();
		dm_skill = new debug_monitor();
		dm_hirameki = new debug_monitor();
		dm_turn_end = new debug_monitor();
		dm_grow = new debug_monitor();
		dm_player = new debug_monitor();
		dm_enemy = new debug_monitor();
		dm_encount = new debug_monitor();
		weaponNamePtr = string.Empty;
		s1 = string.Empty;
		s2 = string.Empty;
		i0 = 0;
		i1 = 0;
		i2 = 0;
	}

	/// <summary>
	/// Clears one battle's state in place and keeps encounter, map and last-battle data. It calls
	/// clear() on the magic wall attributes and Clear() on the result lists, so those objects must
	/// already exist, which their initializers and software_reset provide.
	/// </summary>
	public static void info_reset()
	{
		form_skill_add_hikatsuba_flag = false;
		formation_confused_flag = false;
		take_enemys_behind_flag = false;
		monster_pos_data_id = -1;
		decide_main_monster_lank = 0;
		damage_calc_suction_flag = false;
		force_set_hp_damage_flag = false;
		undead_shihai_target = -1;
		howling_flag = false;
		current_chisou_chi_id = 0;
		current_chisou_ten_id = 0;
		auto_overwrite_chisou_chi = BattleLogic.kind_id_chisou.ZERO;
		auto_overwrite_chisou_ten = BattleLogic.kind_id_chisou.ZERO;
		magic_wall_reduce_value_player = 0;
		magic_wall_attr_player.clear();
		magic_wall_reduce_value_enemy = 0;
		magic_wall_attr_enemy.clear();
		worm_hole_flag = false;
		worm_hole_counter_flag = false;
		hirameki_count = 0;
		cannot_enemy_act_flag = false;
		counter_success_flag = false;
		quick_time_counter = 0;
		mutoudori_got_weapons_kind_id = 0;
		result_data_grow.Clear();
		result_data_gokui.Clear();
		result_data_item = -1;
		result_data_oramu = 0;
		_current_form_point = 1;
		form_hosei_active = true;
		form_hosei_inactive_timing = int.MaxValue;
		can_change_form_at_commander_mode = true;
		selected_commander_skill_id = 0;
		concentration_target_id = 0;
		basic_commander_skill_flag = false;
		genbu_base_form_skill_flag = false;
		counter_commander_skill_flag = false;
		commander_youdou_flag = false;
		event_change_monster_id = 0;
		player_special_appear = false;
		hyouko_special_appear = false;
		touch_gold_oramu = 0;
		nezumi_event_flag = false;
		nezumi_none_nekoirazu_event_flag = false;
		nezumi_has_nekoirazu_event_flag = false;
		byuunei_btl_at_ground_flag = false;
		byuunei_btl_at_sky_flag = false;
		yukidaruma_event_flag = false;
		monika_get_back_flag = false;
		nahato_zyi_ga_battle_flag = false;
		myu_zu_event_flag = false;
		kariudo_event_flag = false;
		makushimusu_event_flag = false;
		nahato_zyi_ga_town_flag = false;
		nahato_zyi_ga_forest_flag = false;
		fasination_event_flag = false;
		tournament_flag = false;
		last_battle_flag = false;
		yon_ma_battle_flag = false;
		zenmetsu_shinai_yo_flag = false;
		jyutsu_sensya_cross_flag = false;
		event_unit = null;
		yukidaruma_atk_flag = false;
		muma_spoken_flag = false;
		dying_mess_flag = false;
		sarah_commander_flag = false;
		lb_lose_eff_flag = false;
		form_skill_add_hikatsuba_flag = false;
		lb_noway_death_flag = false;
		damage_calc_suction_flag = false;
		force_set_hp_damage_flag = false;
		undead_shihai_target = -1;
		howling_flag = false;
	}

	/// <summary>
	/// Scans in array order and returns on the first special id, so {5, 282, 256} gives 2; the
	/// values match kind_id_special_monster_is_in.
	/// </summary>
	public static int IsContainSpecialMonster(int[] _monsterIdxArray)
	{
		foreach (int num in _monsterIdxArray)
		{
			if (num == 256)
			{
				return 1;
			}
			if (num == 282)
			{
				return 2;
			}
		}
		return 0;
	}

	/// <summary>
	/// The hero is whoever is first in _tsuikajun.
	/// </summary>
	public static bool IsHero(int _playerId)
	{
		if (GameCore.m_partyWork._tsuikajun[0] == _playerId)
		{
			return true;
		}
		return false;
	}

	public static string GetHeroName()
	{
		string result = string.Empty;
		result = GameCore.m_partyWork._hero_name;
		return result;
	}

	/// <summary>
	/// Any value above -1 from GetMenuInput counts as a key press.
	/// </summary>
	public static bool IsAnyKey()
	{
		if (-1 < InputManager.GetMenuInput(false))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only the input value 16 counts as OK.
	/// </summary>
	public static bool IsKeyOk()
	{
		if (InputManager.GetMenuInput(false) == 16)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each element is an index into is_enemy_live; true as soon as one listed slot is alive, false
	/// for an empty array.
	/// </summary>
	public static bool IsForwardMonsterLive(int[] array)
	{
		bool[] array2 = is_enemy_live;
		for (int i = 0; i < array.Length; i++)
		{
			int num = array[i];
			if (array2[num])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first index holding null.
	/// </summary>
	public static int IndexOfEmpty<T>(T[] array) where T : class
	{
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Allows the kind when it already appears in monster_list; otherwise counts distinct kinds
	/// among live enemies in slots 0 to 4 and allows a new one only while fewer than 3 are present.
	/// Example: live kinds 7, 7 and 9 make two distinct kinds, so a new kind is allowed, while 7, 8
	/// and 9 block it.
	/// </summary>
	public static bool can_add_monster_by_kind_num(int id)
	{
		if (monster_list.Exists((MonsterGift it) => it._id == id))
		{
			return true;
		}
		List<int> list = new List<int>();
		BattleLogic.BattleUnitManager enemy_mng = GameCore.m_battle._enemy_mng;
		for (int i = 0; i < 5; i++)
		{
			if (enemy_mng[i].is_live() && !list.Contains(enemy_mng[i]._player_or_enemy_id))
			{
				list.Add(enemy_mng[i]._player_or_enemy_id);
			}
		}
		return list.Count < 3;
	}

	public static void SetNonReloadTextureRedmine13897()
	{
	}
}
