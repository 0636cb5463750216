/*
 * Models one combatant, player or enemy, for the battle logic. setup(PlayerWork) or setup_enemy
 * fills point pools, stats and equipment flags from game data. Battle code then drives the unit
 * through turn_begin, the damage, heal and got_* status calls, act_result_register, act_end,
 * turn_end and turn_end2. Many methods read static BattleWork flags and call back into
 * GameCore.m_battle to cancel or interrupt queued skills. Bad statuses form a body tier that
 * blocks action and a spirit tier that makes the unit act on its own. Each tier has a 0..255
 * sickness counter that decays at turn end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace BattleLogic
{
	public class BattleUnit
	{
		/// <summary>
		/// HP, LP, WP and JP pools, reached through the max_* and current-value properties near the
		/// end of the class. In lp_damage, LP reaching zero also forces HP to zero.
		/// </summary>
		private point _hp;
		private point _lp;
		private point _wp;
		private point _jp;
		/// <summary>
		/// Seven stats. The strength..fascination properties return each param's get() value, armor
		/// writes bonus values, and turn_end attenuates the corrections. debug_disp prints the
		/// base, bonus, rise and fall parts separately.
		/// </summary>
		public param _strength;
		public param _dexterity;
		public param _agility;
		public param _endure;
		public param _force;
		public param _will;
		public param _fascination;
		public int _selectTargetNum;
		public int _selectSkillId;
		public int _cursorLine;
		public int _cursorPage;
		public int _cursor_def_page;
		public int _menuScroll;
		public int _cursor_mutou;
		/// <summary>
		/// Body-tier statuses. check_condition_bst_0 reports only the first one set, in the order
		/// stone, paralysis, sleep, nightmare, stun. For an ordinary unit, any of them makes
		/// can_act false.
		/// </summary>
		public bool _stone_flag;
		public bool _paralysis_flag;
		public bool _sleep_flag;
		public bool _nightmare_flag;
		public bool _stun_flag;
		public bool _blindness_flag;
		public bool _poison_flag;
		public bool _spell_stun_flag;
		/// <summary>
		/// Spirit-tier statuses. check_condition_bst_4 ignores them while any body-tier status is
		/// set.
		/// </summary>
		public bool _berserker_flag;
		public bool _temptation_flag;
		public bool _confusion_flag;
		/// <summary>
		/// Confusion stage, 0..3. Each got_confusion raises it by one up to 3, and
		/// check_condition_bst_4 maps stages 1, 2 and 3 to KYOUKOU, KONRAN and SAKURAN.
		/// </summary>
		public int _confusion_lank;
		/// <summary>
		/// Body and spirit sickness counters, capped at 255 whenever they rise. At turn end each
		/// becomes three quarters of itself minus endure, and its statuses clear when it reaches 0.
		/// </summary>
		public int _body_sickness;
		public int _spirit_sickness;
		/// <summary>
		/// Copy of _body_sickness taken when nightmare lands. When nightmare wears off, this value
		/// becomes the spirit sickness of the random spirit status that replaces it.
		/// </summary>
		public int _nightmare_value;
		/// <summary>
		/// Immunities. In this class they are only OR-ed in from armor rows by equip_armor, so one
		/// immune piece is enough. The got_* methods check them before anything else.
		/// </summary>
		public bool _invalid_death_flag;
		public bool _invalid_stone_flag;
		public bool _invalid_paralysis_flag;
		public bool _invalid_sleep_flag;
		public bool _invalid_blindness_flag;
		public bool _invalid_spirit_flag;
		public bool _invalid_poison_flag;
		public bool _invalid_stun_flag;
		public skill_Lv _skill_Lv;
		public spell_Lv _spell_Lv;
		public formation _formation;
		/// <summary>
		/// Both are set together through zoufukuLv. The multiplier is 1 + level/128, truncated to
		/// two decimals, so level 50 gives 1.39.
		/// </summary>
		public float _zoufuku_persent;
		public int _zoufuku_Lv;
		/// <summary>
		/// Action speed. The sp setter clamps it to 0..300, except for unit id 5, which takes any
		/// value and locks it through _sp_unchangeable.
		/// </summary>
		private int _sp;
		/// <summary>
		/// Speed rolled by sp_reset before any enemy bonus is added. debug_disp shows it through
		/// sp_base_value.
		/// </summary>
		private int _sp_base;
		/// <summary>
		/// While true, sp_setup_by_skill, sp_correction and sp_add leave _sp alone. The sp setter
		/// clears it for every unit except unit 5, and turn_end clears it after rerolling speed.
		/// </summary>
		public bool _sp_unchangeable;
		/// <summary>
		/// Speed saved by notice_interrupt_skill, so act_end can restore it after an interrupting
		/// skill.
		/// </summary>
		private int _real_sp;
		/// <summary>
		/// Backing field for _unit_id, whose setter also copies the id into _magic_shield.
		/// </summary>
		private int _real_unit_id;
		public string _name;
		public int _honesty;
		/// <summary>
		/// Row index into the player or monster tables, or -1 until a setup call. Several values
		/// switch behavior; for example, ids 310..314 and 319 take only a tenth of damage and
		/// healing.
		/// </summary>
		public int _player_or_enemy_id;
		public int _enemy_skill_Lv;
		public int _enemy_spell_Lv;
		public int _rise_Lv_or_hirameki_type;
		public int _hirameki_Lv;
		/// <summary>
		/// Selects the commander-mode method. 1 goes to commander_mode_ai_fighter, 2..7 to the six
		/// magician methods, 8 to commander_mode_ai_magic_fighter and 9 to
		/// commander_mode_ai_vampire. Any other value makes commander_mode_ai return -1.
		/// setup(PlayerWork) copies it from the player's class.
		/// </summary>
		public int _commander_ai_type;
		public int _enemy_pos_data_id;
		public weapon_manager _weapon_manager;
		public int _armor_weight;
		public heal_chisou _heal_chisou;
		public skill_equip _skill_equip;
		public spell_equip _spell_equip;
		public defense_manager _defense_manager;
		/// <summary>
		/// Four armor ids, with -1 for an empty slot. Enemies fill only the first two.
		/// </summary>
		public int[] _equip_armor_id;
		/// <summary>
		/// Actions left this turn. turn_begin sets it to 1 or 2, act_end decrements it, and a
		/// revive adds one back.
		/// </summary>
		public int _act_able_num;
		/// <summary>
		/// True for a slot with no combatant, and also for the virtual group unit built by
		/// setup_form_skill_unit. is_live is false whenever it is set.
		/// </summary>
		public bool _empty_flag;
		public bool _killed_by_touch_gold_flag;
		public bool _ignore_dead_eff_flag;
		public bool _player_flag;
		public bool _use_wp_reduce_flag;
		public bool _use_jp_reduce_flag;
		public bool _twice_act_flag;
		public bool _commander_mode_flag;
		public bool _pos_forward_flag;
		/// <summary>
		/// Set for player number 29. turn_begin skips its per-turn reset for a non-player with this
		/// flag, and get_own_name appends a note for such a non-player.
		/// </summary>
		public bool _boston_flag;
		/// <summary>
		/// Set for player number 8. Many checks treat this unit as alive and targetable at zero LP
		/// but never at zero HP. hp_heal_normal restores nothing to it, and it gets no max HP
		/// growth.
		/// </summary>
		public bool _reoneed_flag;
		/// <summary>
		/// A unit with this flag ignores damage and healing, counts as alive only while
		/// BattleWork.commander_flag is set, and is never targetable.
		/// </summary>
		public bool _general_flag;
		public bool _seihai_equip_flag;
		public bool _silver_hand_equip_flag;
		public bool _ice_sword_equip_flag;
		public bool _fire_mantle_equip_flag;
		public bool _auto_heal_equip_flag;
		public bool _use_wp_jp_twice_flag;
		public bool _genbu_power_up_flag;
		public bool _sun_power_up_flag;
		public bool _moon_power_up_flag;
		public bool _use_wp_half_flag;
		public bool _use_jp_half_flag;
		public bool _gokui_well_flag;
		public magic_shield _magic_shield;
		public surpport_effect _surpport_effect;
		public bool _critical_flag;
		public bool _heal_half_flag;
		public bool _no_heal_flag;
		public bool _cannot_escape_lag;
		/// <summary>
		/// Raised by notice_interrupt_skill. act_end then restores the saved speed before its usual
		/// speed step.
		/// </summary>
		public bool _interrupt_flag;
		public bool _counter_hirameki_flag;
		public bool _m_shield_counter_flag;
		public int _use_skill_id;
		/// <summary>
		/// True while the unit takes part in a formation skill. It lets can_act pass after
		/// _act_end_flag is set, and it makes can_command_select false.
		/// </summary>
		public bool _join_form_skill_flag;
		public bool _defense_flag;
		public bool _defense_by_form_flag;
		public bool _counter_or_parry_flag;
		public BattleSkillObject _counter_skill;
		public bool _auto_act_flag;
		public bool _act_end_flag;
		/// <summary>
		/// got_spell_stun only lands while this flag is set.
		/// </summary>
		public bool _act_spell_flag;
		public bool _is_not_join_flag;
		public bool _undead_shihai_flag;
		/// <summary>
		/// While set, a stoned unit still takes damage in hp_damage, and its stone no longer
		/// suppresses the damage motion.
		/// </summary>
		public bool _stone_by_add_eff;
		/// <summary>
		/// Stone skin state. use_stone_skin raises _stone_skin_sickness and mirrors it into
		/// physical defense. turn_end adds 5 each turn and turns the unit to stone at 64.
		/// </summary>
		public bool _stone_skin_flag;
		public bool _stone_skin_def_up_flag;
		public int _stone_skin_sickness;
		/// <summary>
		/// Records which kinds of action the unit used, set through register_act. can_grow requires
		/// the matching flag before a level can rise.
		/// </summary>
		public bool _act_physic;
		public bool _act_magic;
		public bool _act_slash;
		public bool _act_beat;
		public bool _act_thrust;
		public bool _act_shoot;
		public bool _act_wrestle;
		public bool _act_souryu;
		public bool _act_syuchoh;
		public bool _act_byakko;
		public bool _act_genbu;
		public bool _act_sun;
		public bool _act_moon;
		/// <summary>
		/// Action result record, finished by act_result_register. The four _t_e_ records hold the
		/// turn-end poison damage, auto heal, formation heal and final state.
		/// </summary>
		public ActResult _act_result;
		public TurnResult _turn_result;
		public ActResult _t_e_poison_damage_result;
		public ActResult _t_e_auto_heal_result;
		public ActResult _t_e_form_heal_result;
		public ActResult _t_e_last_result;
		/// <summary>
		/// Unit indices grouped under a virtual formation-skill unit. A list with two or more
		/// entries switches act_end to its group path, and any non-empty list makes turn_end and
		/// turn_end2 skip the unit.
		/// </summary>
		public List<int> _commander_act_units;
		public SpellActCount _spell_acter_data;
		/// <summary>
		/// Monitor that the commander AI writes its reasoning to. This class never assigns it, so
		/// it must be set before commander_mode_ai runs.
		/// </summary>
		public debug_monitor _dm_target;

		/// <summary>
		/// The owned sub-objects are built before init runs, because init writes into
		/// _magic_shield, _defense_manager and the stat params. _player_or_enemy_id is set to -1
		/// only after init.
		/// </summary>
		public BattleUnit()
		{
			_empty_flag = true;
			_weapon_manager = new weapon_manager();
			_defense_manager = new defense_manager();
			_skill_equip = new skill_equip();
			_spell_equip = new spell_equip();
			_formation = default(formation);
			_magic_shield = new magic_shield();
			_act_result = new ActResult();
			_turn_result = new TurnResult();
			_t_e_auto_heal_result = new ActResult();
			_t_e_poison_damage_result = new ActResult();
			_t_e_form_heal_result = new ActResult();
			_t_e_last_result = new ActResult();
			_commander_act_units = new List<int>();
			_equip_armor_id = new int[4];
			init();
			_player_or_enemy_id = -1;
		}

		/// <summary>
		/// MemberwiseClone gives a shallow copy, so reference-type members such as the
		/// _commander_act_units list are shared with the original rather than duplicated.
		/// </summary>
		public object get_copy_object()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// Clears equipment-derived and per-battle flags, resets stat corrections and defenses, and
		/// cures every bad status. It leaves point pools, base stats and levels alone. The
		/// constructor and both setup methods call it before equipment is applied, so flags set by
		/// equipment afterwards survive.
		/// </summary>
		public void init()
		{
			_player_flag = false;
			_use_wp_reduce_flag = false;
			_use_jp_reduce_flag = false;
			_twice_act_flag = false;
			_commander_mode_flag = false;
			_pos_forward_flag = false;
			_boston_flag = false;
			_reoneed_flag = false;
			_general_flag = false;
			_seihai_equip_flag = false;
			_silver_hand_equip_flag = false;
			_ice_sword_equip_flag = false;
			_fire_mantle_equip_flag = false;
			_auto_heal_equip_flag = false;
			_use_wp_jp_twice_flag = false;
			_genbu_power_up_flag = false;
			_sun_power_up_flag = false;
			_moon_power_up_flag = false;
			_use_wp_half_flag = false;
			_use_jp_half_flag = false;
			_gokui_well_flag = false;
			_magic_shield._maou_no_tate = false;
			_magic_shield._dancing_leaf = false;
			_magic_shield._genjitsu = false;
			_magic_shield._water_pole = false;
			_magic_shield._self_burning = false;
			_magic_shield._freeze_barrier = false;
			_surpport_effect.hide = false;
			_surpport_effect.shadow_servant = false;
			_surpport_effect.ryuu_jin_kou_rin = false;
			_surpport_effect.revive = false;
			_critical_flag = false;
			_heal_half_flag = false;
			_no_heal_flag = false;
			_cannot_escape_lag = false;
			_interrupt_flag = false;
			_counter_hirameki_flag = false;
			_use_skill_id = 0;
			_join_form_skill_flag = false;
			_defense_flag = false;
			_defense_by_form_flag = false;
			_counter_or_parry_flag = false;
			_counter_skill = null;
			_auto_act_flag = false;
			_act_end_flag = false;
			_act_spell_flag = false;
			_stone_by_add_eff = false;
			_stone_skin_flag = false;
			_stone_skin_sickness = 0;
			_magic_shield._shin_mahou_tate_state = kind_id_shin_mahou_tate.NONE;
			_sp_unchangeable = false;
			_strength.correction_reset();
			_dexterity.correction_reset();
			_agility.correction_reset();
			_endure.correction_reset();
			_force.correction_reset();
			_will.correction_reset();
			_fascination.correction_reset();
			_defense_manager.all_reset();
			// _magic_shield keeps its own copy of the unit id. The _unit_id setter refreshes the
			// same copy.
			_magic_shield._unit_id = _unit_id;
			badstatus_all_cure();
		}

		/// <summary>
		/// Called from down_judge when HP hits zero. A lighter variant of init: it drops temporary
		/// shields, support effects, stone skin and stat and defense corrections, calls
		/// _heal_chisou.reset_by_skill and cures statuses. Unlike init, it keeps _maou_no_tate, the
		/// equipment flags and the per-turn command state.
		/// </summary>
		public void reset()
		{
			_magic_shield._dancing_leaf = false;
			_magic_shield._genjitsu = false;
			_magic_shield._water_pole = false;
			_magic_shield._self_burning = false;
			_magic_shield._freeze_barrier = false;
			_surpport_effect.hide = false;
			_surpport_effect.shadow_servant = false;
			_surpport_effect.ryuu_jin_kou_rin = false;
			_surpport_effect.revive = false;
			_critical_flag = false;
			_stone_skin_flag = false;
			_stone_skin_sickness = 0;
			_strength.correction_reset();
			_dexterity.correction_reset();
			_agility.correction_reset();
			_endure.correction_reset();
			_force.correction_reset();
			_will.correction_reset();
			_fascination.correction_reset();
			_defense_manager.def_correction_reset();
			_heal_chisou.reset_by_skill();
			badstatus_all_cure();
		}

		/// <summary>
		/// Language setting 1 switches to the English builder. While BattleWork.hikae_chara_flag is
		/// on, player unit 5 takes its name from its player work entry, and this is checked before
		/// _empty_flag. Otherwise the name is one of three: the fixed name for id 258, the party
		/// hero name when this id is first in _tsuikajun, or the sheet entry. A suffix is then
		/// added for a fixed set of enemy ids.
		/// </summary>
		public string get_own_name()
		{
			if (GameCore.m_userProfile.language == 1)
			{
				return get_own_name_en();
			}
			if (BattleWork.hikae_chara_flag && _unit_id == 5 && _player_flag)
			{
				return GameCore.m_playerWork[_player_or_enemy_id]._name;
			}
			if (_empty_flag)
			{
				return "空のユニット";
			}
			PartyWork partyWork = GameCore.m_partyWork;
			bool flag = partyWork._tsuikajun[0] == _player_or_enemy_id;
			// Text sheets are one-based, so id 0 reads row 1.
			string text = ((_player_or_enemy_id == 258) ? "グウェイン" : (_player_flag ? (flag ? partyWork._hero_name : MenuListText.GetText(MenuSheetType.PLAYER, _player_or_enemy_id + 1)) : MenuListText.GetText(MenuSheetType.MONSTER, _player_or_enemy_id + 1)));
			if (!_player_flag && _boston_flag)
			{
				text += "(このユニットは行動しません)";
			}
			switch (_player_or_enemy_id)
			{
				case 62:
					text += " : 永久結晶 専用";
					break;
				case 258:
					text += " : 味方 ver";
					break;
				case 265:
					text += " : 通常 (地上 : 1)";
					break;
				case 266:
					text += " : 赤子出現 (地上 : 2)";
					break;
				case 267:
					text += " : 鳥出現 (地上 : 3)";
					break;
				case 268:
					text += " : 犬出現 (地上 : 4)";
					break;
				case 270:
					text += " : 通常 (空中 : 1)";
					break;
				case 271:
					text += " : 赤子出現 (空中 : 2)";
					break;
				case 272:
					text += " : 鳥出現 (空中 : 3)";
					break;
				case 273:
					text += " : 犬出現 (空中 : 4)";
					break;
				case 310:
					text += " : 通常 (1)";
					break;
				case 311:
					text += " : 通常 (2)";
					break;
				case 312:
					text += " : 通常 (3)";
					break;
				case 313:
					text += " : 通常 (4)";
					break;
				case 314:
					text += " : 闇の翼 (弱体化)";
					break;
				case 315:
					text += " : 獣魔 (ビューネイ)";
					break;
				case 316:
					text += " : 獣魔 (アウナス)";
					break;
				case 317:
					text += " : 獣魔 (アラケス)";
					break;
				case 318:
					text += " : 獣魔 (フォルネウス)";
					break;
				case 319:
					text += " : 闇の翼 (真)";
					break;
			}
			return text;
		}

		/// <summary>
		/// Same choice as get_own_name, but without the unit-5 case or the note for units that do
		/// not act, and with English suffixes. Id 62 gets no suffix here.
		/// </summary>
		public string get_own_name_en()
		{
			if (_empty_flag)
			{
				return "【 empty 】";
			}
			PartyWork partyWork = GameCore.m_partyWork;
			bool flag = partyWork._tsuikajun[0] == _player_or_enemy_id;
			string text = ((_player_or_enemy_id == 258) ? "Gwayne" : (_player_flag ? (flag ? partyWork._hero_name : MenuListText.GetText(MenuSheetType.PLAYER, _player_or_enemy_id + 1)) : MenuListText.GetText(MenuSheetType.MONSTER, _player_or_enemy_id + 1)));
			switch (_player_or_enemy_id)
			{
				case 258:
					text += " : join";
					break;
				case 265:
					text += " : (nest : 1)";
					break;
				case 266:
					text += " : (nest : 2)";
					break;
				case 267:
					text += " : (nest : 3)";
					break;
				case 268:
					text += " : (nest : 4)";
					break;
				case 270:
					text += " : (sky : 1)";
					break;
				case 271:
					text += " : (sky : 2)";
					break;
				case 272:
					text += " : (sky : 3)";
					break;
				case 273:
					text += " : (sky : 4)";
					break;
				case 310:
					text += " : normal (1)";
					break;
				case 311:
					text += " : normal (2)";
					break;
				case 312:
					text += " : normal (3)";
					break;
				case 313:
					text += " : normal (4)";
					break;
				case 314:
					text += " : dark (weak)";
					break;
				case 315:
					text += " : beast (Beunet)";
					break;
				case 316:
					text += " : beast (Auns)";
					break;
				case 317:
					text += " : beast (Allaces)";
					break;
				case 318:
					text += " : beast (Formeus)";
					break;
				case 319:
					text += " : dark (full power)";
					break;
			}
			return text;
		}

		/// <summary>
		/// Speeds of 254 and above are not saved, such as the 254 that act_end forces for a
		/// timing-1 skill; the previously saved value stays in place. act_end later restores
		/// whatever was saved.
		/// </summary>
		public void notice_interrupt_skill()
		{
			if (_sp < 254)
			{
				_real_sp = _sp;
			}
			_interrupt_flag = true;
		}

		/// <summary>
		/// Puts the basic attacks for the weapons in slots 0 and 1 in a list, then uses the
		/// Sys.Rand(0, count) roll directly as the index.
		/// </summary>
		public int get_auto_act_berserker()
		{
			List<int> list = new List<int>();
			int weapon_item_id = _weapon_manager.get_weapon_item_id(0);
			int basic_attack_skill_id = TinyMethods.get_basic_attack_skill_id(weapon_item_id);
			list.Add(basic_attack_skill_id);
			weapon_item_id = _weapon_manager.get_weapon_item_id(1);
			basic_attack_skill_id = TinyMethods.get_basic_attack_skill_id(weapon_item_id);
			list.Add(basic_attack_skill_id);
			int count = list.Count;
			int index = Sys.Rand(0, count);
			return list[index];
		}

		/// <summary>
		/// Candidates are the slot-0 basic attack, each slot-0 unique skill that
		/// can_use_unique_skill allows, and the skills _skill_equip reports as usable at slot 0's
		/// execution level. One is drawn by index, so the basic attack is always a possible result.
		/// </summary>
		public int get_auto_act_sakuran()
		{
			List<int> list = new List<int>();
			int weapon_item_id = _weapon_manager.get_weapon_item_id(0);
			int basic_attack_skill_id = TinyMethods.get_basic_attack_skill_id(weapon_item_id);
			list.Add(basic_attack_skill_id);
			List<int> unique_skill = _weapon_manager.get_unique_skill(0);
			if (unique_skill != null)
			{
				foreach (int item in unique_skill)
				{
					if (can_use_unique_skill(item))
					{
						list.Add(item);
					}
				}
			}
			int usable_execution_level_id = _weapon_manager.get_usable_execution_level_id(0);
			list.AddRange(_skill_equip.get_can_act_skill(usable_execution_level_id, this));
			int count = list.Count;
			int index = Sys.Rand(0, count);
			return list[index];
		}

		/// <summary>
		/// Same pool as get_auto_act_sakuran, plus every spell that _spell_equip reports as usable.
		/// </summary>
		public int get_auto_act_templation()
		{
			List<int> list = new List<int>();
			int weapon_item_id = _weapon_manager.get_weapon_item_id(0);
			int basic_attack_skill_id = TinyMethods.get_basic_attack_skill_id(weapon_item_id);
			list.Add(basic_attack_skill_id);
			List<int> unique_skill = _weapon_manager.get_unique_skill(0);
			if (unique_skill != null)
			{
				foreach (int item in unique_skill)
				{
					if (can_use_unique_skill(item))
					{
						list.Add(item);
					}
				}
			}
			int usable_execution_level_id = _weapon_manager.get_usable_execution_level_id(0);
			list.AddRange(_skill_equip.get_can_act_skill(usable_execution_level_id, this));
			list.AddRange(_spell_equip.get_can_act_spell(this));
			int count = list.Count;
			int index = Sys.Rand(0, count);
			return list[index];
		}

		/// <summary>
		/// Maps the highest chi spell kind to its color. Any other kind, including none, gives
		/// NONE.
		/// </summary>
		public spell_id_color get_usable_chi_spell_id_color()
		{
			kind_id_skill_kind max_spell_id = _spell_Lv.chi.get_max_spell_id();
			switch (max_spell_id)
			{
				case kind_id_skill_kind.SOURYU:
					return spell_id_color.SOURYU;
				case kind_id_skill_kind.SYUCHOU:
					return spell_id_color.SYUCHOU;
				case kind_id_skill_kind.BYAKKO:
					return spell_id_color.BYAKKO;
				case kind_id_skill_kind.GENBU:
					return spell_id_color.GENBU;
				default:
					return spell_id_color.NONE;
			}
		}

		public spell_id_color get_usable_ten_spell_id_color()
		{
			kind_id_skill_kind max_spell_id = _spell_Lv.ten.get_max_spell_id();
			switch (max_spell_id)
			{
				case kind_id_skill_kind.SUN:
					return spell_id_color.SUN;
				case kind_id_skill_kind.MOON:
					return spell_id_color.MOON;
				default:
					return spell_id_color.NONE;
			}
		}

		/// <summary>
		/// Collects the nonzero highest chi and ten spell kinds, picks one, and converts it to a
		/// basic spell id as 170 + 7 * (kind - 9). Kind 9 gives 170 and kind 14 gives 205, the same
		/// ids get_select_basic_spell uses. Returns 257 when no kind is known or the JP cost cannot
		/// be paid.
		/// </summary>
		public int get_random_basic_spell()
		{
			List<int> list = new List<int>();
			kind_id_skill_kind max_spell_id = _spell_Lv.chi.get_max_spell_id();
			// A zero kind is skipped.
			if (max_spell_id != 0)
			{
				list.Add((int)max_spell_id);
			}
			max_spell_id = _spell_Lv.ten.get_max_spell_id();
			if (max_spell_id != 0)
			{
				list.Add((int)max_spell_id);
			}
			int result = 257;
			if (list.Count == 0)
			{
				return 257;
			}
			if (list.Count == 1)
			{
				result = 170 + 7 * (-9 + list[0]);
				if (can_use_spell_by_skill_id(result))
				{
					return result;
				}
				return 257;
			}
			if (list.Count == 2)
			{
				// With both kinds present, Sys.Rand(0, 2) picks one. If that pick is unaffordable
				// the result is 257, and the other kind is not tried.
				result = 170 + 7 * (-9 + list[Sys.Rand(0, 2)]);
				if (can_use_spell_by_skill_id(result))
				{
					return result;
				}
				return 257;
			}
			return 257;
		}

		/// <summary>
		/// Uses the requested school's basic spell when that school's level is above 0 and the JP
		/// cost is payable. Otherwise it falls back to get_random_basic_spell, which may itself
		/// return 257.
		/// </summary>
		public int get_select_basic_spell(kind_id_use_exec_level attr_id)
		{
			int num = 257;
			switch (attr_id)
			{
				case kind_id_use_exec_level.SOURYU:
					if (_spell_Lv.chi.souryu > 0)
					{
						num = 170;
					}
					break;
				case kind_id_use_exec_level.SYUCHOH:
					if (_spell_Lv.chi.syuchoh > 0)
					{
						num = 177;
					}
					break;
				case kind_id_use_exec_level.BYAKKO:
					if (_spell_Lv.chi.byakko > 0)
					{
						num = 184;
					}
					break;
				case kind_id_use_exec_level.GENBU:
					if (_spell_Lv.chi.genbu > 0)
					{
						num = 191;
					}
					break;
				case kind_id_use_exec_level.SUN:
					if (_spell_Lv.ten.sun > 0)
					{
						num = 198;
					}
					break;
				case kind_id_use_exec_level.MOON:
					if (_spell_Lv.ten.moon > 0)
					{
						num = 205;
					}
					break;
			}
			// The num != 257 test is needed because the cost check alone can pass for 257:
			// use_jp_calc may return -1 for it.
			if (can_use_spell_by_skill_id(num) && num != 257)
			{
				return num;
			}
			return get_random_basic_spell();
		}

		/// <summary>
		/// -1 means no skill. Otherwise the party must hold the gokui for the id, and current WP
		/// must cover use_wp_calc. An id that use_wp_calc answers with -1 passes the cost test.
		/// </summary>
		public bool can_use_unique_skill(int id)
		{
			if (id == -1)
			{
				return false;
			}
			if (!GameCore.m_partyWork.has_gokui(id))
			{
				return false;
			}
			if (use_wp_calc(id) > wp)
			{
				return false;
			}
			return true;
		}

		public void reset_forward_or_back()
		{
			if (_player_flag)
			{
				return;
			}
			switch (BattleWork.monster_pos_data_id)
			{
				default:
					return;
				case -1:
				case 0:
					break;
			}
		}

		/// <summary>
		/// Each get_avoid_percent_add_eff_* method starts from add_eff_resistance for the caller's
		/// ref id and adds a status-specific term. Confusion adds will, stun and blindness add
		/// magic defense, and paralysis adds endure. Spell stun, stone and death add 10 more, and
		/// death adds both endure and magic defense.
		/// </summary>
		public int get_avoid_percent_add_eff_param_down(int id)
		{
			return add_eff_resistance(id);
		}

		public int get_avoid_percent_add_eff_poison(int id)
		{
			return add_eff_resistance(id);
		}

		public int get_avoid_percent_add_eff_sleep(int id)
		{
			return add_eff_resistance(id);
		}

		public int get_avoid_percent_add_eff_confusion(int id)
		{
			return add_eff_resistance(id) + will;
		}

		public int get_avoid_percent_add_eff_stun(int id)
		{
			return add_eff_resistance(id) + _defense_manager.magic;
		}

		public int get_avoid_percent_add_eff_blindness(int id)
		{
			return add_eff_resistance(id) + _defense_manager.magic;
		}

		public int get_avoid_percent_add_eff_paralysis(int id)
		{
			return add_eff_resistance(id) + endure;
		}

		public int get_avoid_percent_add_eff_spell_stun(int id)
		{
			return add_eff_resistance(id) + _defense_manager.magic + 10;
		}

		public int get_avoid_percent_add_eff_stone(int id)
		{
			return add_eff_resistance(id) + endure + 10;
		}

		public int get_avoid_percent_add_eff_death(int id)
		{
			return add_eff_resistance(id) + endure + _defense_manager.magic + 10;
		}

		/// <summary>
		/// Half the sum of the stat group chosen by ref_pos 0..4; any other value uses the widest
		/// group. Integer division rounds down, so strength 20 and attack speed 31 under ref 0 give
		/// 25.
		/// </summary>
		private int add_eff_resistance(int ref_pos)
		{
			int num = 0;
			switch (ref_pos)
			{
				case 0:
					num = (strength + attack_speed) / 2;
					break;
				case 1:
					num = (dexterity + attack_speed + endure) / 2;
					break;
				case 2:
					num = (strength + attack_speed + fascination + _defense_manager.magic) / 2;
					break;
				case 3:
					num = (strength + attack_speed + fascination) / 2;
					break;
				case 4:
					num = (force + fascination) / 2;
					break;
				default:
					num = (strength + attack_speed + endure + force + will) / 2;
					break;
			}
			return num;
		}

		/// <summary>
		/// Each use adds 10 plus an eighth of the skill level, capped at 255, and copies the
		/// counter into physical defense; level 24 adds 13. turn_end later caps the counter at 64
		/// and turns the unit to stone there.
		/// </summary>
		public void use_stone_skin(int skill_Lv)
		{
			_stone_skin_flag = true;
			_stone_skin_def_up_flag = true;
			_stone_skin_sickness += 10 + skill_Lv / 8;
			_stone_skin_sickness = Mathf.Min(_stone_skin_sickness, 255);
			_defense_manager._physic_def_up = _stone_skin_sickness;
		}

		/// <summary>
		/// Kills without checking immunity or revive. HP goes to zero, one LP is lost, the result
		/// value is set to -10004, body statuses clear, the action ends and queued skills are
		/// cancelled through the battle scene.
		/// </summary>
		public void got_force_death()
		{
			_hp.force_zero();
			lp_damage(1);
			_act_result._value = -10004;
			_stone_flag = false;
			_paralysis_flag = false;
			_sleep_flag = false;
			_nightmare_flag = false;
			_nightmare_value = 0;
			_act_end_flag = true;
			GameCore.m_battle.skill_cancel_by_badstatus(_unit_id);
		}

		/// <summary>
		/// Death immunity from armor blocks this entirely. A unit with an active revive and no
		/// _reoneed_flag consumes the revive instead: skill 183 from the player table is queued as
		/// an interrupt, the unit gains an action and its speed doubles. Any other unit dies
		/// exactly as in got_force_death.
		/// </summary>
		public void got_death()
		{
			if (_invalid_death_flag)
			{
				return;
			}
			if (_surpport_effect.revive && !_reoneed_flag)
			{
				_surpport_effect.revive = false;
				_act_result._value = -10000;
				_act_result._dmg_motion_invalid_flag = true;
				int num = 183;
				BattleSkillObject battleSkillObject = new BattleSkillObject();
				battleSkillObject.setup(DataTable.skill_player_table[num]);
				// notice_interrupt_skill runs before the doubling, so act_end can later restore
				// the speed the unit had before the revive.
				notice_interrupt_skill();
				GameCore.m_battle.interrupt_by_reviva(this, this, num, battleSkillObject);
				BattleWork.counter_success_flag = true;
				GameCore.m_battle._internal_calc._t_e_revive.Add(_unit_id);
				_act_able_num++;
				_act_end_flag = false;
				// The doubled value goes back through the sp setter, so the 0..300 clamp applies;
				// for example, 180 doubles to 360 and is stored as 300.
				_sp *= 2;
				sp = _sp;
			}
			else
			{
				_hp.force_zero();
				lp_damage(1);
				_act_result._value = -10004;
				_stone_flag = false;
				_paralysis_flag = false;
				_sleep_flag = false;
				_nightmare_flag = false;
				_nightmare_value = 0;
				_act_end_flag = true;
				GameCore.m_battle.skill_cancel_by_badstatus(_unit_id);
			}
		}

		/// <summary>
		/// Enemies are killed outright instead of stoned. Players keep their HP, gain the stone
		/// flag, lose other body statuses and stop acting. A stone-immune or not-alive unit is left
		/// untouched.
		/// </summary>
		public void got_stone()
		{
			if (_invalid_stone_flag || !is_live())
			{
				return;
			}
			_act_result._value = -10000;
			if (!_player_flag)
			{
				_hp.force_zero();
				lp_damage(1);
				_act_result._value = -10004;
				return;
			}
			_stone_flag = true;
			_paralysis_flag = false;
			_sleep_flag = false;
			_nightmare_flag = false;
			_nightmare_value = 0;
			_act_end_flag = true;
			GameCore.m_battle.skill_cancel_by_badstatus(_unit_id);
		}

		/// <summary>
		/// Same as got_stone, except that a killed enemy adds (max HP + Sys.Rand(0, 101)) / 32,
		/// capped at 100, to BattleWork.touch_gold_oramu. For example, max HP 1500 with a roll of
		/// 50 adds 48.
		/// </summary>
		public void got_gold()
		{
			if (_invalid_stone_flag || !is_live())
			{
				return;
			}
			_act_result._value = -10000;
			if (!_player_flag)
			{
				_hp.force_zero();
				lp_damage(1);
				_act_result._value = -10004;
				_killed_by_touch_gold_flag = true;
				int num = Mathf.Min((max_hp + Sys.Rand(0, 101)) / 32, 100);
				BattleWork.touch_gold_oramu += num;
				return;
			}
			_stone_flag = true;
			_paralysis_flag = false;
			_sleep_flag = false;
			_nightmare_flag = false;
			_nightmare_value = 0;
			_act_end_flag = true;
			GameCore.m_battle.skill_cancel_by_badstatus(_unit_id);
		}

		/// <summary>
		/// Overrides sleep and nightmare. Sickness grows by max(64 + level - HP/16, 0) plus a roll
		/// plus 1, capped at 255, so high current HP shortens it. Level 20 with HP 480 gives 54,
		/// plus the roll, plus 1.
		/// </summary>
		public void got_paralysis(int skill_Lv)
		{
			if (_invalid_paralysis_flag || !is_live())
			{
				return;
			}
			_paralysis_flag = true;
			_sleep_flag = false;
			_nightmare_flag = false;
			_nightmare_value = 0;
			_body_sickness += Mathf.Max(64 + skill_Lv - hp / 16, 0) + Sys.Rand(0, 64) + 1;
			_body_sickness = Mathf.Min(_body_sickness, 255);
			_act_end_flag = true;
			GameCore.m_battle.skill_cancel_by_badstatus(_unit_id);
		}

		/// <summary>
		/// Blocked by paralysis. Clears nightmare and uses the same sickness formula as
		/// got_paralysis.
		/// </summary>
		public void got_sleep(int skill_Lv)
		{
			if (_invalid_sleep_flag || !is_live() || _paralysis_flag)
			{
				return;
			}
			_sleep_flag = true;
			_nightmare_flag = false;
			_nightmare_value = 0;
			_body_sickness += Mathf.Max(64 + skill_Lv - hp / 16, 0) + Sys.Rand(0, 64) + 1;
			_body_sickness = Mathf.Min(_body_sickness, 255);
			_act_end_flag = true;
			GameCore.m_battle.skill_cancel_by_badstatus(_unit_id);
		}

		/// <summary>
		/// Blocked by paralysis or sleep. The counter after this hit is also saved in
		/// _nightmare_value, for the spirit status that follows when nightmare wears off.
		/// </summary>
		public void got_nightmare(int skill_Lv)
		{
			if (_invalid_sleep_flag || !is_live() || _paralysis_flag || _sleep_flag)
			{
				return;
			}
			_nightmare_flag = true;
			_body_sickness += Mathf.Max(64 + skill_Lv - hp / 16, 0) + Sys.Rand(0, 64) + 1;
			_body_sickness = Mathf.Min(_body_sickness, 255);
			_nightmare_value = _body_sickness;
			_act_end_flag = true;
			GameCore.m_battle.skill_cancel_by_badstatus(_unit_id);
		}

		/// <summary>
		/// Blocked by paralysis, sleep or nightmare. Unlike the other body statuses it adds no
		/// sickness, and badstatus_turn_end_calc clears it at turn end.
		/// </summary>
		public void got_stun()
		{
			if (_invalid_stun_flag || !is_live() || _paralysis_flag || _sleep_flag || _nightmare_flag)
			{
				return;
			}
			notice_stun();
			_stun_flag = true;
			_act_end_flag = true;
			GameCore.m_battle.skill_cancel_by_badstatus(_unit_id);
		}

		/// <summary>
		/// The result's dark flag is set only on the transition into blindness.
		/// </summary>
		public void got_blindness()
		{
			if (!_invalid_blindness_flag && !_blindness_flag)
			{
				_blindness_flag = true;
				_act_result._hit_dark_flag = true;
			}
		}

		public void got_poison()
		{
			if (!_invalid_poison_flag && !_poison_flag)
			{
				_poison_flag = true;
			}
		}

		/// <summary>
		/// Lands only on a unit currently acting with a spell, and uses the stun immunity. It sets
		/// _stun_flag and marks stun in the result.
		/// </summary>
		public void got_spell_stun()
		{
			if (!_invalid_stun_flag && _act_spell_flag)
			{
				_stun_flag = true;
				_act_end_flag = true;
				GameCore.m_battle.skill_cancel_by_badstatus(_unit_id);
				_act_result._stun = true;
			}
		}

		/// <summary>
		/// Spirit statuses override downward. Berserker clears temptation and confusion; temptation
		/// is blocked by berserker and clears confusion; confusion is blocked by both and by any
		/// body status. Each adds spirit sickness with the same formula the body statuses use.
		/// </summary>
		public void got_berserker(int skill_Lv)
		{
			if (!_invalid_spirit_flag)
			{
				_berserker_flag = true;
				_temptation_flag = false;
				_confusion_flag = false;
				_confusion_lank = 0;
				_spirit_sickness += Mathf.Max(64 + skill_Lv - hp / 16, 0) + Sys.Rand(0, 64) + 1;
				_spirit_sickness = Mathf.Min(_spirit_sickness, 255);
			}
		}

		public void got_temptation(int skill_Lv)
		{
			if (!_invalid_spirit_flag && !_berserker_flag)
			{
				_temptation_flag = true;
				_confusion_flag = false;
				_confusion_lank = 0;
				_spirit_sickness += Mathf.Max(64 + skill_Lv - hp / 16, 0) + Sys.Rand(0, 64) + 1;
				_spirit_sickness = Mathf.Min(_spirit_sickness, 255);
			}
		}

		/// <summary>
		/// Each landing raises the stage by one, up to 3, so two hits take a clean unit from 0 to
		/// 2, which reads as KONRAN.
		/// </summary>
		public void got_confusion(int skill_Lv)
		{
			if (!_invalid_spirit_flag && !_berserker_flag && !_temptation_flag && check_condition_bst_0() == kind_id_bad_status_0.NONE)
			{
				_confusion_flag = true;
				_confusion_lank = Mathf.Min(_confusion_lank + 1, 3);
				_spirit_sickness += Mathf.Max(64 + skill_Lv - hp / 16, 0) + Sys.Rand(0, 64) + 1;
				_spirit_sickness = Mathf.Min(_spirit_sickness, 255);
			}
		}

		/// <summary>
		/// Reports only the first active body status in this fixed order, so a unit that is both
		/// paralysed and stunned reads PARALYSIS.
		/// </summary>
		public kind_id_bad_status_0 check_condition_bst_0()
		{
			if (_stone_flag)
			{
				return kind_id_bad_status_0.STONE;
			}
			if (_paralysis_flag)
			{
				return kind_id_bad_status_0.PARALYSIS;
			}
			if (_sleep_flag)
			{
				return kind_id_bad_status_0.SLEEP;
			}
			if (_nightmare_flag)
			{
				return kind_id_bad_status_0.NIGHTMARE;
			}
			if (_stun_flag)
			{
				return kind_id_bad_status_0.STUN;
			}
			return kind_id_bad_status_0.NONE;
		}

		/// <summary>
		/// Body statuses mask spirit ones: any body status makes the result NONE. Confusion at
		/// stage 0 also reads NONE.
		/// </summary>
		public kind_id_bad_status_4 check_condition_bst_4()
		{
			if (check_condition_bst_0() != kind_id_bad_status_0.NONE)
			{
				return kind_id_bad_status_4.NONE;
			}
			if (_berserker_flag)
			{
				return kind_id_bad_status_4.BERSERKER;
			}
			if (_temptation_flag)
			{
				return kind_id_bad_status_4.TEMPTATION;
			}
			if (_confusion_flag)
			{
				// The clamp writes back to the field, so reading the status can change
				// _confusion_lank.
				_confusion_lank = Mathf.Clamp(_confusion_lank, 0, 3);
				switch (_confusion_lank)
				{
					case 1:
						return kind_id_bad_status_4.KYOUKOU;
					case 2:
						return kind_id_bad_status_4.KONRAN;
					case 3:
						return kind_id_bad_status_4.SAKURAN;
				}
			}
			return kind_id_bad_status_4.NONE;
		}

		/// <summary>
		/// Order matters. The body decay runs first, and a nightmare ending there can set a spirit
		/// status that the spirit decay then handles in the same call. Stun and spell stun always
		/// clear.
		/// </summary>
		private void badstatus_turn_end_calc()
		{
			turn_cure_bst_0();
			turn_cure_bst_4();
			_stun_flag = false;
			_spell_stun_flag = false;
		}

		/// <summary>
		/// Stone never decays here, and nothing happens when there is no body status. Otherwise
		/// sickness becomes three quarters of itself (dividing first) minus endure, floored at 0;
		/// 100 with endure 20 gives 55. At 0, paralysis and sleep clear.
		/// </summary>
		private void turn_cure_bst_0()
		{
			if (check_condition_bst_0() == kind_id_bad_status_0.NONE || check_condition_bst_0() == kind_id_bad_status_0.STONE)
			{
				return;
			}
			_body_sickness = Mathf.Max(_body_sickness / 4 * 3 - endure, 0);
			if (_body_sickness <= 0)
			{
				if (_nightmare_flag)
				{
					_nightmare_flag = false;
					// Sys.Rand(0, 3) picks the spirit status that replaces the nightmare. The
					// saved nightmare value becomes its sickness.
					switch (Sys.Rand(0, 3))
					{
						case 0:
							_berserker_flag = true;
							break;
						case 1:
							_temptation_flag = true;
							break;
						case 2:
							_confusion_flag = true;
							_confusion_lank = Mathf.Min(_confusion_lank + 1, 3);
							break;
					}
					_spirit_sickness = _nightmare_value;
					_nightmare_value = 0;
				}
				_paralysis_flag = false;
				_sleep_flag = false;
			}
		}

		private void turn_cure_bst_4()
		{
			// Spirit sickness decays by the same three-quarters-minus-endure rule, but only while
			// no body status is active. At 0, every spirit status and the confusion stage clear.
			if (check_condition_bst_4() != kind_id_bad_status_4.NONE && check_condition_bst_0() == kind_id_bad_status_0.NONE)
			{
				_spirit_sickness = Mathf.Max(_spirit_sickness / 4 * 3 - endure, 0);
				if (_spirit_sickness <= 0)
				{
					_berserker_flag = false;
					_temptation_flag = false;
					_confusion_flag = false;
					_confusion_lank = 0;
				}
			}
		}

		/// <summary>
		/// Also called from init, from reset and from act_result_register when HP is zero, so a
		/// downed unit carries no bad status.
		/// </summary>
		public void badstatus_all_cure()
		{
			_stone_flag = false;
			_paralysis_flag = false;
			_sleep_flag = false;
			_nightmare_flag = false;
			_stun_flag = false;
			_blindness_flag = false;
			_poison_flag = false;
			_spell_stun_flag = false;
			_berserker_flag = false;
			_temptation_flag = false;
			_confusion_flag = false;
			_confusion_lank = 0;
			_body_sickness = 0;
			_spirit_sickness = 0;
			_nightmare_value = 0;
		}

		/// <summary>
		/// Used by commander formation healing. Unlike badstatus_all_cure, it leaves stone, poison
		/// and the sickness counters as they are.
		/// </summary>
		public void badstatus_cure_commander_ver()
		{
			_paralysis_flag = false;
			_sleep_flag = false;
			_nightmare_flag = false;
			_stun_flag = false;
			_blindness_flag = false;
			_spell_stun_flag = false;
			_berserker_flag = false;
			_temptation_flag = false;
			_confusion_flag = false;
			_confusion_lank = 0;
		}

		/// <summary>
		/// Half of will plus magic defense. The suction variant below uses a quarter, so will 30
		/// and magic 10 give 20 and 10.
		/// </summary>
		public int get_avoid_percent_bad_status_basic()
		{
			return (will + _defense_manager.magic) / 2;
		}

		public int get_avoid_percent_bad_status_suction()
		{
			return (will + _defense_manager.magic) / 4;
		}

		/// <summary>
		/// Picks this unit's action id in commander mode. commander_ai_garyubu decides first, and
		/// any result other than -1 wins. Formation participants then take the participant path,
		/// and tactic 1 (TacticsType.DEFENSE) gives 257 unless health is low. A non-participant act
		/// index of 2 gives 257 for types that PrivaRia.Math.is_out places outside 2..7. Otherwise
		/// _commander_ai_type selects a per-type method. Only tactics slot 0 of the battle scene is
		/// read.
		/// </summary>
		public int commander_mode_ai()
		{
			_dm_target.set_col(Color.white, new Color(0f, 0f, 0.5f, 0.375f));
			_dm_target.write("    ユニットID " + _player_or_enemy_id.ToString("D2") + " : " + get_own_name());
			int num = commander_ai_garyubu();
			if (num != -1)
			{
				return num;
			}
			if (_join_form_skill_flag)
			{
				return commander_mode_ai_join_form_skill();
			}
			BattleCommanderTactics battleCommanderTactics = GameCore.m_battle.battle_commander_tactics[0];
			if (battleCommanderTactics._number == 1)
			{
				// helth 1 means HP at or below a quarter of max, so such a unit attacks even under
				// DEFENSE.
				if (helth == 1)
				{
					_dm_target.write("    防御体勢ですが、瀕死のため攻撃します。");
					// Type 8 takes its weapon attack when Sys.Rand(0, 2) is 0. Otherwise it tries
					// a random basic spell and falls back to the weapon attack if that returns
					// 257.
					if (_commander_ai_type == 8)
					{
						int weapon_item_id = _weapon_manager.get_weapon_item_id(0);
						int num2 = 0;
						// A slot-0 weapon id that PrivaRia.Math.is_out places outside 8..78 gives
						// skill 0; any other id gives that weapon's basic attack.
						num2 = ((!PrivaRia.Math.is_out(weapon_item_id, 8, 78)) ? TinyMethods.get_basic_attack_skill_id(weapon_item_id) : 0);
						if (Sys.Rand(0, 2) == 0)
						{
							return num2;
						}
						int random_basic_spell = get_random_basic_spell();
						return (random_basic_spell != 257) ? random_basic_spell : num2;
					}
					int weapon_item_id2 = _weapon_manager.get_weapon_item_id(0);
					return PrivaRia.Math.is_out(weapon_item_id2, 8, 78) ? 0 : TinyMethods.get_basic_attack_skill_id(weapon_item_id2);
				}
				_dm_target.write("    防御体勢のため、防御を選択します。");
				return 257;
			}
			int commander_mode_ai_act_idx = get_commander_mode_ai_act_idx();
			_dm_target.write("    非参加者行動 ： " + commander_mode_ai_act_idx);
			if (commander_mode_ai_act_idx == 2 && PrivaRia.Math.is_out(_commander_ai_type, 2, 7))
			{
				_dm_target.write("    非参加者行動が 2 のため、防御を選択します。");
				return 257;
			}
			switch (_commander_ai_type)
			{
				case 1:
					return commander_mode_ai_fighter(commander_mode_ai_act_idx);
				case 2:
					return commander_mode_ai_magician_souryu(commander_mode_ai_act_idx);
				case 3:
					return commander_mode_ai_magician_syuchoh(commander_mode_ai_act_idx);
				case 4:
					return commander_mode_ai_magician_byakko(commander_mode_ai_act_idx);
				case 5:
					return commander_mode_ai_magician_genbu(commander_mode_ai_act_idx);
				case 6:
					return commander_mode_ai_magician_sun(commander_mode_ai_act_idx);
				case 7:
					return commander_mode_ai_magician_moon(commander_mode_ai_act_idx);
				case 8:
					return commander_mode_ai_magic_fighter(commander_mode_ai_act_idx);
				case 9:
					return commander_mode_ai_vampire(commander_mode_ai_act_idx);
				default:
					return -1;
			}
		}

		/// <summary>
		/// Handles the cases tied to the selected formation skill, and returns -1 when it has no
		/// choice to make. With no skill selected (-1), types 2..7 first get 257 under DEFENSE,
		/// then use their own method with act index 1. Skill 48 and the worm-hole flag force basic
		/// spells. Other skills are handled for types 2..7 here, and skill 11 also routes types 1,
		/// 8 and 9.
		/// </summary>
		private int commander_ai_garyubu()
		{
			int selected_commander_skill_id = BattleWork.selected_commander_skill_id;
			if (selected_commander_skill_id == -1)
			{
				if (PrivaRia.Math.is_in(_commander_ai_type, 2, 7))
				{
					_dm_target.write("    陣形技を使用していないので戦略に応じた術を使います");
					BattleCommanderTactics battleCommanderTactics2 = GameCore.m_battle.battle_commander_tactics[0];
					if (battleCommanderTactics2._number == 1)
					{
						return 257;
					}
				}
				switch (_commander_ai_type)
				{
					case 2:
						return commander_mode_ai_magician_souryu(1);
					case 3:
						return commander_mode_ai_magician_syuchoh(1);
					case 4:
						return commander_mode_ai_magician_byakko(1);
					case 5:
						return commander_mode_ai_magician_genbu(1);
					case 6:
						return commander_mode_ai_magician_sun(1);
					case 7:
						return commander_mode_ai_magician_moon(1);
					default:
						return -1;
				}
			}
			// Skill 48 for a participant, or BattleWork.worm_hole_flag for any unit except 1 and
			// 2, forces a basic spell. Types 2..7 prefer their own school, and every other type
			// takes a random one.
			if ((selected_commander_skill_id == 48 && _join_form_skill_flag) || (BattleWork.worm_hole_flag && _unit_id != 1 && _unit_id != 2))
			{
				switch (_commander_ai_type)
				{
					case 2:
						return get_select_basic_spell(kind_id_use_exec_level.SOURYU);
					case 3:
						return get_select_basic_spell(kind_id_use_exec_level.SYUCHOH);
					case 4:
						return get_select_basic_spell(kind_id_use_exec_level.BYAKKO);
					case 5:
						return get_select_basic_spell(kind_id_use_exec_level.GENBU);
					case 6:
						return get_select_basic_spell(kind_id_use_exec_level.SUN);
					case 7:
						return get_select_basic_spell(kind_id_use_exec_level.MOON);
					default:
						return get_random_basic_spell();
				}
			}
			if (PrivaRia.Math.is_in(_commander_ai_type, 2, 7))
			{
				// Routine 51 on the raw formation row is the same test
				// commander_mode_ai_join_form_skill uses before calling
				// calc_form_counter_use_skill. A participating caster then returns 257.
				if (DataTable.skill_formation_data_table[selected_commander_skill_id]._routine == 51 && _join_form_skill_flag)
				{
					_dm_target.write("    陣形カウンター に参加可能なので防御します");
					return 257;
				}
				// Participants in any skill other than 11 return their school's basic spell
				// through get_select_basic_spell.
				if (_join_form_skill_flag && selected_commander_skill_id != 11)
				{
					_dm_target.write("    陣形技に参加しているため基本術を仮登録します（失敗時これを使います）");
					switch (_commander_ai_type)
					{
						case 2:
							return get_select_basic_spell(kind_id_use_exec_level.SOURYU);
						case 3:
							return get_select_basic_spell(kind_id_use_exec_level.SYUCHOH);
						case 4:
							return get_select_basic_spell(kind_id_use_exec_level.BYAKKO);
						case 5:
							return get_select_basic_spell(kind_id_use_exec_level.GENBU);
						case 6:
							return get_select_basic_spell(kind_id_use_exec_level.SUN);
						case 7:
							return get_select_basic_spell(kind_id_use_exec_level.MOON);
					}
				}
				else
				{
					// Non-participants, and every caster under skill 11, follow the tactic. Under
					// DEFENSE they return 257 unless health is low; otherwise they use the
					// per-school method with act index 1.
					_dm_target.write("    陣形技に参加していない(or 牙龍舞)ので戦略に応じた術を使います");
					BattleCommanderTactics battleCommanderTactics3 = GameCore.m_battle.battle_commander_tactics[0];
					if (battleCommanderTactics3._number == 1)
					{
						if (helth == 1)
						{
							_dm_target.write("    防御体勢ですが、瀕死のため攻撃します。");
							switch (_commander_ai_type)
							{
								case 2:
									return get_select_basic_spell(kind_id_use_exec_level.SOURYU);
								case 3:
									return get_select_basic_spell(kind_id_use_exec_level.SYUCHOH);
								case 4:
									return get_select_basic_spell(kind_id_use_exec_level.BYAKKO);
								case 5:
									return get_select_basic_spell(kind_id_use_exec_level.GENBU);
								case 6:
									return get_select_basic_spell(kind_id_use_exec_level.SUN);
								case 7:
									return get_select_basic_spell(kind_id_use_exec_level.MOON);
							}
							int weapon_item_id = _weapon_manager.get_weapon_item_id(0);
							return PrivaRia.Math.is_out(weapon_item_id, 8, 78) ? 0 : TinyMethods.get_basic_attack_skill_id(weapon_item_id);
						}
						_dm_target.write("    ・・・が、防御体勢でしたので防御を選択します。");
						return 257;
					}
					switch (_commander_ai_type)
					{
						case 2:
							return commander_mode_ai_magician_souryu(1);
						case 3:
							return commander_mode_ai_magician_syuchoh(1);
						case 4:
							return commander_mode_ai_magician_byakko(1);
						case 5:
							return commander_mode_ai_magician_genbu(1);
						case 6:
							return commander_mode_ai_magician_sun(1);
						case 7:
							return commander_mode_ai_magician_moon(1);
						default:
							return -1;
					}
				}
			}
			// Types 2..7 have all returned above, so only other types reach this point. Any skill
			// other than 11 leaves the choice to commander_mode_ai.
			if (selected_commander_skill_id != 11)
			{
				return -1;
			}
			BattleCommanderTactics battleCommanderTactics4 = GameCore.m_battle.battle_commander_tactics[0];
			if (battleCommanderTactics4._number == 1)
			{
				if (helth == 1)
				{
					_dm_target.write("    防御体勢ですが、瀕死のため攻撃します。");
					if (_commander_ai_type == 8)
					{
						int weapon_item_id2 = _weapon_manager.get_weapon_item_id(0);
						int num = 0;
						num = ((!PrivaRia.Math.is_out(weapon_item_id2, 8, 78)) ? TinyMethods.get_basic_attack_skill_id(weapon_item_id2) : 0);
						if (Sys.Rand(0, 2) == 0)
						{
							return num;
						}
						int random_basic_spell2 = get_random_basic_spell();
						return (random_basic_spell2 != 257) ? random_basic_spell2 : num;
					}
					int weapon_item_id3 = _weapon_manager.get_weapon_item_id(0);
					return PrivaRia.Math.is_out(weapon_item_id3, 8, 78) ? 0 : TinyMethods.get_basic_attack_skill_id(weapon_item_id3);
				}
				_dm_target.write("    防御体勢のため、防御を選択します。");
				return 257;
			}
			// Under skill 11, types 1, 8 and 9 choose with act index 0. Other types get -1.
			switch (_commander_ai_type)
			{
				case 1:
					return commander_mode_ai_fighter(0);
				case 8:
					return commander_mode_ai_magic_fighter(0);
				case 9:
					return commander_mode_ai_vampire(0);
				default:
					return -1;
			}
		}

		/// <summary>
		/// With no formation skill selected the index is 1. Otherwise it is the selected row's
		/// per-slot value for unit ids 0..4. Any other unit id gets 2, which commander_mode_ai
		/// turns into 257 for most types.
		/// </summary>
		private int get_commander_mode_ai_act_idx()
		{
			int selected_commander_skill_id = BattleWork.selected_commander_skill_id;
			if (selected_commander_skill_id == -1)
			{
				return 1;
			}
			_dm_target.write("    陣形技 ： " + MenuListText.GetText(MenuSheetType.FRM_SK, selected_commander_skill_id + 1));
			DataStruct.Formation.skill_formation_data skill_formation_data = DataTable.skill_formation_data_table[selected_commander_skill_id];
			switch (_unit_id)
			{
				case 0:
					return skill_formation_data._none_act_players_act_id_0;
				case 1:
					return skill_formation_data._none_act_players_act_id_1;
				case 2:
					return skill_formation_data._none_act_players_act_id_2;
				case 3:
					return skill_formation_data._none_act_players_act_id_3;
				case 4:
					return skill_formation_data._none_act_players_act_id_4;
				default:
					return 2;
			}
		}

		/// <summary>
		/// The slot-0 weapon id lets _skill_equip choose a skill for this unit.
		/// </summary>
		private int commander_mode_ai_skill()
		{
			int weapon_item_id = _weapon_manager.get_weapon_item_id(0);
			return _skill_equip.get_commander_ai_skill(weapon_item_id, this);
		}

		/// <summary>
		/// First tries a spell tied to the given execution level, then falls back to the
		/// unrestricted choice when that returns 257.
		/// </summary>
		private int commander_mode_ai_spell(kind_id_use_exec_level e_level)
		{
			int num = _spell_equip.get_commander_ai_spell((int)e_level, this);
			return (num != 257) ? num : _spell_equip.get_commander_ai_spell(this);
		}

		private int commander_mode_ai_spell()
		{
			return _spell_equip.get_commander_ai_spell(this);
		}

		/// <summary>
		/// A routine-51 formation skill uses the counter calculation. Any other skill returns the
		/// result of calc_basic_skill_when_form_skill_was_failed.
		/// </summary>
		private int commander_mode_ai_join_form_skill()
		{
			int selected_commander_skill_id = BattleWork.selected_commander_skill_id;
			if (DataTable.skill_formation_data_table[selected_commander_skill_id]._routine == 51)
			{
				return Skill_1on1_Executer.calc_form_counter_use_skill(this);
			}
			_dm_target.write("    陣形技に参加しているため、基本攻撃を登録します");
			return Skill_1on1_Executer.calc_basic_skill_when_form_skill_was_failed(this);
		}

		/// <summary>
		/// Tactic 6 (TacticsType.POWERATTACK) hands the choice to the equipped skills. Otherwise
		/// the result is the slot-0 basic attack, or skill 0 for weapon ids outside 8..78. act_id
		/// is not read.
		/// </summary>
		private int commander_mode_ai_fighter(int act_id)
		{
			BattleCommanderTactics battleCommanderTactics = GameCore.m_battle.battle_commander_tactics[0];
			_dm_target.write("    キャラクタータイプ ： 1 戦士タイプ");
			if (battleCommanderTactics._number == 6)
			{
				return commander_mode_ai_skill();
			}
			_dm_target.write("    一番上の武器の基本攻撃を使用します。（武器がなければパンチ）");
			int weapon_item_id = _weapon_manager.get_weapon_item_id(0);
			return PrivaRia.Math.is_out(weapon_item_id, 8, 78) ? 0 : TinyMethods.get_basic_attack_skill_id(weapon_item_id);
		}

		/// <summary>
		/// The six magician methods differ only in school and monitor text. POWERATTACK picks a
		/// spell restricted to that school's execution level; any other tactic returns the school's
		/// basic spell through get_select_basic_spell. The selected formation skill changes only
		/// what is written to the monitor, and act_id is not read.
		/// </summary>
		private int commander_mode_ai_magician_souryu(int act_id)
		{
			_dm_target.write("    キャラクタータイプ ： 2 術士タイプ(蒼龍)");
			BattleCommanderTactics battleCommanderTactics = GameCore.m_battle.battle_commander_tactics[0];
			int selected_commander_skill_id = BattleWork.selected_commander_skill_id;
			if (selected_commander_skill_id == -1)
			{
				_dm_target.write("    陣形技 ： なし");
				if (battleCommanderTactics._number == 6)
				{
					return commander_mode_ai_spell(kind_id_use_exec_level.SOURYU);
				}
				_dm_target.write("    基本術を 蒼龍優先 で使用します。（不可なら防御）");
				return get_select_basic_spell(kind_id_use_exec_level.SOURYU);
			}
			_dm_target.write("    陣形技 ： " + MenuListText.GetText(MenuSheetType.FRM_SK, selected_commander_skill_id + 1));
			if (battleCommanderTactics._number == 6)
			{
				return commander_mode_ai_spell(kind_id_use_exec_level.SOURYU);
			}
			_ = DataTable.skill_formation_data_table[selected_commander_skill_id];
			_dm_target.write("    基本術を 蒼龍優先 で使用します。（不可なら防御）");
			return get_select_basic_spell(kind_id_use_exec_level.SOURYU);
		}

		private int commander_mode_ai_magician_syuchoh(int act_id)
		{
			_dm_target.write("    キャラクタータイプ ： 3 術士タイプ(朱鳥)");
			BattleCommanderTactics battleCommanderTactics = GameCore.m_battle.battle_commander_tactics[0];
			int selected_commander_skill_id = BattleWork.selected_commander_skill_id;
			if (selected_commander_skill_id == -1)
			{
				_dm_target.write("    陣形技 ： なし");
				if (battleCommanderTactics._number == 6)
				{
					return commander_mode_ai_spell(kind_id_use_exec_level.SYUCHOH);
				}
				_dm_target.write("    基本術を 朱鳥優先 で使用します。（不可なら防御）");
				return get_select_basic_spell(kind_id_use_exec_level.SYUCHOH);
			}
			_dm_target.write("    陣形技 ： " + MenuListText.GetText(MenuSheetType.FRM_SK, selected_commander_skill_id + 1));
			if (battleCommanderTactics._number == 6)
			{
				return commander_mode_ai_spell(kind_id_use_exec_level.SYUCHOH);
			}
			_ = DataTable.skill_formation_data_table[selected_commander_skill_id];
			_dm_target.write("    基本術を 朱鳥優先 で使用します。（不可なら防御）");
			return get_select_basic_spell(kind_id_use_exec_level.SYUCHOH);
		}

		private int commander_mode_ai_magician_byakko(int act_id)
		{
			_dm_target.write("    キャラクタータイプ ： 4 術士タイプ(白虎)");
			BattleCommanderTactics battleCommanderTactics = GameCore.m_battle.battle_commander_tactics[0];
			int selected_commander_skill_id = BattleWork.selected_commander_skill_id;
			if (selected_commander_skill_id == -1)
			{
				_dm_target.write("    陣形技 ： なし");
				if (battleCommanderTactics._number == 6)
				{
					return commander_mode_ai_spell(kind_id_use_exec_level.BYAKKO);
				}
				_dm_target.write("    基本術を 白虎優先 で使用します。（不可なら防御）");
				return get_select_basic_spell(kind_id_use_exec_level.BYAKKO);
			}
			_dm_target.write("    陣形技 ： " + MenuListText.GetText(MenuSheetType.FRM_SK, selected_commander_skill_id + 1));
			if (battleCommanderTactics._number == 6)
			{
				return commander_mode_ai_spell(kind_id_use_exec_level.BYAKKO);
			}
			_ = DataTable.skill_formation_data_table[selected_commander_skill_id];
			_dm_target.write("    基本術を 白虎優先 で使用します。（不可なら防御）");
			return get_select_basic_spell(kind_id_use_exec_level.BYAKKO);
		}

		private int commander_mode_ai_magician_genbu(int act_id)
		{
			_dm_target.write("    キャラクタータイプ ： 5 術士タイプ(玄武)");
			BattleCommanderTactics battleCommanderTactics = GameCore.m_battle.battle_commander_tactics[0];
			int selected_commander_skill_id = BattleWork.selected_commander_skill_id;
			if (selected_commander_skill_id == -1)
			{
				_dm_target.write("    陣形技 ： なし");
				if (battleCommanderTactics._number == 6)
				{
					return commander_mode_ai_spell(kind_id_use_exec_level.GENBU);
				}
				_dm_target.write("    基本術を 玄武優先 で使用します。（不可なら防御）");
				return get_select_basic_spell(kind_id_use_exec_level.GENBU);
			}
			_dm_target.write("    陣形技 ： " + MenuListText.GetText(MenuSheetType.FRM_SK, selected_commander_skill_id + 1));
			if (battleCommanderTactics._number == 6)
			{
				return commander_mode_ai_spell(kind_id_use_exec_level.GENBU);
			}
			_ = DataTable.skill_formation_data_table[selected_commander_skill_id];
			_dm_target.write("    基本術を 玄武優先 で使用します。（不可なら防御）");
			return get_select_basic_spell(kind_id_use_exec_level.GENBU);
		}

		private int commander_mode_ai_magician_sun(int act_id)
		{
			_dm_target.write("    キャラクタータイプ ： 6 術士タイプ(太陽)");
			BattleCommanderTactics battleCommanderTactics = GameCore.m_battle.battle_commander_tactics[0];
			int selected_commander_skill_id = BattleWork.selected_commander_skill_id;
			if (selected_commander_skill_id == -1)
			{
				_dm_target.write("    陣形技 ： なし");
				if (battleCommanderTactics._number == 6)
				{
					return commander_mode_ai_spell(kind_id_use_exec_level.SUN);
				}
				_dm_target.write("    基本術を 太陽優先 で使用します。（不可なら防御）");
				return get_select_basic_spell(kind_id_use_exec_level.SUN);
			}
			_dm_target.write("    陣形技 ： " + MenuListText.GetText(MenuSheetType.FRM_SK, selected_commander_skill_id + 1));
			if (battleCommanderTactics._number == 6)
			{
				return commander_mode_ai_spell(kind_id_use_exec_level.SUN);
			}
			_ = DataTable.skill_formation_data_table[selected_commander_skill_id];
			_dm_target.write("    基本術を 太陽優先 で使用します。（不可なら防御）");
			return get_select_basic_spell(kind_id_use_exec_level.SUN);
		}

		private int commander_mode_ai_magician_moon(int act_id)
		{
			_dm_target.write("    キャラクタータイプ ： 7 術士タイプ(月)");
			BattleCommanderTactics battleCommanderTactics = GameCore.m_battle.battle_commander_tactics[0];
			int selected_commander_skill_id = BattleWork.selected_commander_skill_id;
			if (selected_commander_skill_id == -1)
			{
				_dm_target.write("    陣形技 ： なし");
				if (battleCommanderTactics._number == 6)
				{
					return commander_mode_ai_spell(kind_id_use_exec_level.MOON);
				}
				_dm_target.write("    基本術を 月優先 で使用します。（不可なら防御）");
				return get_select_basic_spell(kind_id_use_exec_level.MOON);
			}
			_dm_target.write("    陣形技 ： " + MenuListText.GetText(MenuSheetType.FRM_SK, selected_commander_skill_id + 1));
			if (battleCommanderTactics._number == 6)
			{
				return commander_mode_ai_spell(kind_id_use_exec_level.MOON);
			}
			_ = DataTable.skill_formation_data_table[selected_commander_skill_id];
			_dm_target.write("    基本術を 月優先 で使用します。（不可なら防御）");
			return get_select_basic_spell(kind_id_use_exec_level.MOON);
		}

		/// <summary>
		/// A unit with no learned spell treats spells as unavailable. Under POWERATTACK it compares
		/// the WP and JP fill ratios. When Sys.Rand(0, 4) is above 0 it uses the fuller pool's
		/// side, and otherwise the other side. When the spell side is chosen without a learned
		/// spell, it uses the weapon attack instead. Under other tactics it splits between the
		/// weapon attack and a random basic spell.
		/// </summary>
		private int commander_mode_ai_magic_fighter(int act_id)
		{
			BattleCommanderTactics battleCommanderTactics = GameCore.m_battle.battle_commander_tactics[0];
			_dm_target.write("    キャラクタータイプ ： 8 魔法戦士");
			bool flag = !_spell_Lv.is_learned_spell();
			if (battleCommanderTactics._number == 6)
			{
				// Dividing by max + 1 keeps the divisor above zero; WP 30 of max 59 gives 0.5.
				float num = (float)wp / (float)(max_wp + 1);
				float num2 = (float)jp / (float)(max_jp + 1);
				_dm_target.write("    WP残量(パーセンテージ) : " + num);
				_dm_target.write("    JP残量(パーセンテージ) : " + num2);
				_dm_target.push_indent();
				if (Sys.Rand(0, 4) > 0)
				{
					if (num > num2)
					{
						return commander_mode_ai_skill();
					}
					if (flag)
					{
						_dm_target.write("    一番上の武器の基本攻撃を使用します。（武器がなければパンチ）");
						int weapon_item_id = _weapon_manager.get_weapon_item_id(0);
						return PrivaRia.Math.is_out(weapon_item_id, 8, 78) ? 0 : TinyMethods.get_basic_attack_skill_id(weapon_item_id);
					}
					return commander_mode_ai_spell();
				}
				if (num > num2)
				{
					if (flag)
					{
						_dm_target.write("    一番上の武器の基本攻撃を使用します。（武器がなければパンチ）");
						int weapon_item_id2 = _weapon_manager.get_weapon_item_id(0);
						return PrivaRia.Math.is_out(weapon_item_id2, 8, 78) ? 0 : TinyMethods.get_basic_attack_skill_id(weapon_item_id2);
					}
					return commander_mode_ai_spell();
				}
				return commander_mode_ai_skill();
			}
			if (flag || Sys.Rand(0, 2) == 0)
			{
				_dm_target.write("    一番上の武器の基本攻撃を使用します。（武器がなければパンチ）");
				int weapon_item_id3 = _weapon_manager.get_weapon_item_id(0);
				return PrivaRia.Math.is_out(weapon_item_id3, 8, 78) ? 0 : TinyMethods.get_basic_attack_skill_id(weapon_item_id3);
			}
			_dm_target.write("    使用可能な基本術を ランダム に使用します。（不可なら防御）");
			return get_random_basic_spell();
		}

		/// <summary>
		/// Lists the skills 213..215 the unit can pay WP for, then the slot-0 basic attack last.
		/// Starting at index 0, the pick moves on while Sys.Rand(0, 2) is nonzero and stops at the
		/// last entry. With four entries and even flips, the chances are 1/2, 1/4, 1/8 and 1/8.
		/// </summary>
		private int commander_mode_ai_vampire(int act_id)
		{
			BattleCommanderTactics battleCommanderTactics = GameCore.m_battle.battle_commander_tactics[0];
			_dm_target.write("    キャラクタータイプ ： 9 ヴァンパイア");
			if (battleCommanderTactics._number == 6)
			{
				return commander_mode_ai_skill();
			}
			int weapon_item_id = _weapon_manager.get_weapon_item_id(0);
			List<int> list = new List<int>();
			for (int i = 1; i < 4; i++)
			{
				int id = 212 + i;
				if (can_use_skill_by_skill_id(id))
				{
					list.Add(id);
				}
			}
			list.Add(TinyMethods.get_basic_attack_skill_id(weapon_item_id));
			int count = list.Count;
			int num = 0;
			while (num < count && Sys.Rand(0, 2) != 0)
			{
				num++;
			}
			num = Mathf.Min(num, count - 1);
			return list.ElementAt(num);
		}

		/// <summary>
		/// Writes a status summary to the given monitor, stopping after the name when the unit is
		/// not alive. The three sickness lines appear only when some status text was produced.
		/// </summary>
		public void debug_disp(debug_monitor m)
		{
			m.set_col(new Color(0f, 0f, 0f, 1f), new Color(0.625f, 0.625f, 0.625f, 0.5f));
			m.add_text(get_own_name());
			m.write();
			m.color_reset();
			if (!is_live())
			{
				m.write("  は、生きていない...");
				return;
			}
			m.write("  HP " + hp + " / " + max_hp);
			m.write("  LP " + lp + " / " + max_lp);
			m.write("  WP " + wp + " / " + max_wp);
			m.write("  JP " + jp + " / " + max_jp);
			m.push_indent();
			string empty = string.Empty;
			m.set_text("  状態  :");
			if (_stone_flag)
			{
				empty += " 石化";
			}
			if (_paralysis_flag)
			{
				empty += " 麻痺";
			}
			if (_sleep_flag)
			{
				empty += " 眠り";
			}
			if (_nightmare_flag)
			{
				empty += " 悪夢";
			}
			if (_stun_flag)
			{
				empty += " スタン";
			}
			if (_berserker_flag)
			{
				empty += " 狂戦士";
			}
			if (_temptation_flag)
			{
				empty += " 魅了";
			}
			if (_confusion_flag)
			{
				if (_confusion_lank == 3)
				{
					empty += " 錯乱(乱:3)";
				}
				else if (_confusion_lank == 2)
				{
					empty += " 混乱(乱:2)";
				}
				else if (_confusion_lank == 1)
				{
					empty += " 恐慌(乱:1)";
				}
				else
				{
					empty = empty + " 不正な混乱段階(乱:" + _confusion_lank + ")";
				}
			}
			if (_poison_flag)
			{
				empty += " 毒";
			}
			if (_blindness_flag)
			{
				empty += " 暗闇";
			}
			if (_stone_skin_flag)
			{
				empty += " 徐々に石化";
			}
			m.add_text((empty == string.Empty) ? " 正常" : empty);
			m.write();
			if (empty != string.Empty)
			{
				m.write("身体異常(麻痺、眠り 等)度 : " + _body_sickness);
				m.write("精神異常(錯乱、混乱 等)度 : " + _spirit_sickness);
				m.write("石化度合（ストーンスキン） : " + _stone_skin_sickness);
			}
			m.push_indent();
			int magic_shield_skill_id = _magic_shield.get_magic_shield_skill_id();
			string text = "無効な名前";
			switch (magic_shield_skill_id)
			{
				case 172:
					text = "【回避型】ダンシングリーフ";
					break;
				case 194:
					text = "【回避型】ウォーターポール";
					break;
				case 204:
					text = "【回避型】幻日";
					break;
				case 219:
					text = "【回避型】魔王の盾";
					break;
				case 179:
					text = "【反撃型】セルフバーニング";
					break;
				case 230:
					text = "【反撃型】フリーズバリア";
					break;
				default:
					text = "なし";
					break;
			}
			switch (_magic_shield._shin_mahou_tate_state)
			{
				case kind_id_shin_mahou_tate.EQUIP_OK:
					m.write(" 真・魔法盾 ： 装備条件のみOK まずは、魔法盾を上書きしてください");
					break;
				case kind_id_shin_mahou_tate.ON:
					m.write(" ◇◆ 真・魔法盾 発動中 ◆◆");
					break;
				case kind_id_shin_mahou_tate.OVER_WRITE_MS:
					m.write(" 真・魔法盾 ： この状態で補助魔法を使うことで発動します");
					break;
			}
			m.write(" 魔法盾 : " + text);
			m.push_indent();
			if (_surpport_effect.hide)
			{
				m.write(" 補助 : 透明化");
			}
			if (_surpport_effect.revive)
			{
				m.write(" 補助 : リヴァイヴァ");
			}
			if (_surpport_effect.ryuu_jin_kou_rin)
			{
				m.write(" 補助 : 龍神降臨");
			}
			if (_surpport_effect.shadow_servant)
			{
				m.write(" 補助 : シャドウサーバント");
			}
			m.push_indent();
			string empty2 = string.Empty;
			switch (_heal_chisou.heal_chisou_id)
			{
				case kind_id_chisou.ZERO:
					empty2 = "なし";
					break;
				case kind_id_chisou.SOURYU:
					empty2 = "蒼龍";
					break;
				case kind_id_chisou.SYUCHOH:
					empty2 = "朱鳥";
					break;
				case kind_id_chisou.BYAKKO:
					empty2 = "白虎";
					break;
				case kind_id_chisou.GENBU:
					empty2 = "玄武";
					break;
				case kind_id_chisou.SUN:
					empty2 = "太陽";
					break;
				case kind_id_chisou.MOON:
					empty2 = "月";
					break;
				case kind_id_chisou.ABYSS:
					empty2 = "アビス";
					break;
				default:
					empty2 = "不正値";
					break;
			}
			m.write("  回復地相 : " + empty2);
			m.push_indent();
			m.write("  腕 " + strength + "   器 " + dexterity + "   早 " + agility);
			m.write("  体 " + endure + "   魔 " + force + "   意 " + will + "   魅 " + fascination);
			m.push_indent();
			m.write("  腕:" + _strength._base_value + " 補:" + _strength._bonus_value + " +:" + _strength._rise_value + " -:" + _strength._fall_value + " 計:" + strength);
			m.write("  器:" + _dexterity._base_value + " 補:" + _dexterity._bonus_value + " +:" + _dexterity._rise_value + " -:" + _dexterity._fall_value + " 計:" + dexterity);
			m.write("  早:" + _agility._base_value + " 補:" + _agility._bonus_value + " +:" + _agility._rise_value + " -:" + _agility._fall_value + " 計:" + agility);
			m.write("  体:" + _endure._base_value + " 補:" + _endure._bonus_value + " +:" + _endure._rise_value + " -:" + _endure._fall_value + " 計:" + endure);
			m.write("  魔:" + _force._base_value + " 補:" + _force._bonus_value + " +:" + _force._rise_value + " -:" + _force._fall_value + " 計:" + force);
			m.write("  意:" + _will._base_value + " 補:" + _will._bonus_value + " +:" + _will._rise_value + " -:" + _will._fall_value + " 計:" + will);
			m.write("  魅:" + _fascination._base_value + " 補:" + _fascination._bonus_value + " +:" + _fascination._rise_value + " -:" + _fascination._fall_value + " 計:" + fascination);
			m.push_indent();
			m.write("  攻撃速度 : " + attack_speed);
			m.write("  SP 基礎値 : " + sp_base_value);
			if (!_player_flag)
			{
				// The same enemy speed bonus that sp_reset adds.
				int num = Mathf.Max(BattleWork.dungeon_level - BattleWork.command_ability, 0);
				m.write("  SP 補正値 : " + num);
			}
			m.push_indent();
			m.write("  前後列 : " + (_pos_forward_flag ? "前列" : "後列"));
			m.push_indent();
			for (int i = 0; i < 4; i++)
			{
				if (_weapon_manager._weapon[i] != null)
				{
					int item_id = _weapon_manager._weapon[i]._item_id;
					// Ids that PrivaRia.Math.is_out places outside 0..255 print as no equipment. A
					// null weapon slot prints nothing.
					if (PrivaRia.Math.is_out(item_id, 0, 255))
					{
						m.write("  武器 " + i + " : - - 装備なし - -");
					}
					else
					{
						m.write("  武器 " + i + " : " + DataTable.item_name_table[item_id]);
					}
				}
			}
			m.push_indent();
			for (int j = 0; j < 4; j++)
			{
				int num2 = _equip_armor_id[j];
				if (PrivaRia.Math.is_out(num2, 0, 255))
				{
					m.write("  防具 " + j + " : - - 装備なし - -");
				}
				else
				{
					m.write("  防具 " + j + " : " + DataTable.item_name_table[num2]);
				}
			}
		}

		/// <summary>
		/// Marks the action family for growth checks. Ids 1..5 are physical kinds that also set
		/// _act_physic, and 6..11 are spell schools that also set _act_magic. Other ids change
		/// nothing.
		/// </summary>
		public void register_act(int id)
		{
			switch (id)
			{
				case 1:
					_act_slash = true;
					_act_physic = true;
					break;
				case 2:
					_act_beat = true;
					_act_physic = true;
					break;
				case 3:
					_act_thrust = true;
					_act_physic = true;
					break;
				case 4:
					_act_shoot = true;
					_act_physic = true;
					break;
				case 5:
					_act_wrestle = true;
					_act_physic = true;
					break;
				case 6:
					_act_souryu = true;
					_act_magic = true;
					break;
				case 7:
					_act_syuchoh = true;
					_act_magic = true;
					break;
				case 8:
					_act_byakko = true;
					_act_magic = true;
					break;
				case 9:
					_act_genbu = true;
					_act_magic = true;
					break;
				case 10:
					_act_sun = true;
					_act_magic = true;
					break;
				case 11:
					_act_moon = true;
					_act_magic = true;
					break;
			}
		}

		public void register_act(kind_id_use_skill_level t)
		{
			register_act((int)t);
		}

		/// <summary>
		/// Growth id 0 is max HP, 1 max WP, 2 max JP, 3 _zoufuku_Lv, 4..8 the weapon levels and
		/// 9..14 the spell levels. Each id needs a value below its cap (999, 250, 255 or 50), and
		/// ids 1, 2 and 4..14 also need the matching action recorded by register_act. HP growth is
		/// barred for _reoneed_flag units.
		/// </summary>
		public bool can_grow(int id)
		{
			switch (id)
			{
				case 0:
					return !_reoneed_flag && max_hp != 999;
				case 1:
					return _act_physic && max_wp != 250;
				case 2:
					return _act_magic && max_jp != 255;
				case 3:
					return _zoufuku_Lv != 50;
				case 4:
					return _act_slash && _skill_Lv.slash != 50;
				case 5:
					return _act_beat && _skill_Lv.beat != 50;
				case 6:
					return _act_thrust && _skill_Lv.thrust != 50;
				case 7:
					return _act_shoot && _skill_Lv.shoot != 50;
				case 8:
					return _act_wrestle && _skill_Lv.wrestle != 50;
				case 9:
					return _act_souryu && _spell_Lv.chi.souryu != 50;
				case 10:
					return _act_syuchoh && _spell_Lv.chi.syuchoh != 50;
				case 11:
					return _act_byakko && _spell_Lv.chi.byakko != 50;
				case 12:
					return _act_genbu && _spell_Lv.chi.genbu != 50;
				case 13:
					return _act_sun && _spell_Lv.ten.sun != 50;
				case 14:
					return _act_moon && _spell_Lv.ten.moon != 50;
				default:
					return false;
			}
		}

		/// <summary>
		/// Computes a gap for the chosen parameter. For HP it is 5/128 of max HP minus tmp_grow,
		/// and for WP and JP it is max minus twice the top level minus the level sum. The gap is
		/// clamped to -10..10 and shifted to an index 0..20 into
		/// TinyDataTable.grow_percentage_table. grow_prevent_counter is subtracted from that table
		/// entry, and the result is clamped to 0..250 for WP or 0..255 otherwise. Slash level 20
		/// with tmp_grow 25 gives index 5.
		/// </summary>
		public int get_grow_percent(int grow_param, int tmp_grow, int grow_prevent_counter)
		{
			int num = 0;
			switch (grow_param)
			{
				case 0:
					num = max_hp * 5 / 128 - tmp_grow;
					break;
				case 1:
					{
						// For WP the weapon levels take the place of tmp_grow. Levels 10, 5, 0, 0,
						// 0 give 2*10 + 15 = 35, so max WP 40 has a gap of 5 and reads index 15.
						int num3 = Mathf.Max(_skill_Lv.slash, _skill_Lv.beat, _skill_Lv.thrust, _skill_Lv.shoot, _skill_Lv.wrestle) * 2 + (_skill_Lv.slash + _skill_Lv.beat + _skill_Lv.thrust + _skill_Lv.shoot + _skill_Lv.wrestle);
						num = max_wp - num3;
						break;
					}
				case 2:
					{
						int num2 = Mathf.Max(_spell_Lv.chi.souryu, _spell_Lv.chi.syuchoh, _spell_Lv.chi.byakko, _spell_Lv.chi.genbu, _spell_Lv.ten.sun, _spell_Lv.ten.moon) * 2 + (_spell_Lv.chi.souryu + _spell_Lv.chi.syuchoh + _spell_Lv.chi.byakko + _spell_Lv.chi.genbu + _spell_Lv.ten.sun + _spell_Lv.ten.moon);
						num = max_jp - num2;
						break;
					}
				case 3:
					num = _zoufuku_Lv - tmp_grow;
					break;
				case 4:
					num = _skill_Lv.slash - tmp_grow;
					break;
				case 5:
					num = _skill_Lv.beat - tmp_grow;
					break;
				case 6:
					num = _skill_Lv.thrust - tmp_grow;
					break;
				case 7:
					num = _skill_Lv.shoot - tmp_grow;
					break;
				case 8:
					num = _skill_Lv.wrestle - tmp_grow;
					break;
				case 9:
					num = _spell_Lv.chi.souryu - tmp_grow;
					break;
				case 10:
					num = _spell_Lv.chi.syuchoh - tmp_grow;
					break;
				case 11:
					num = _spell_Lv.chi.byakko - tmp_grow;
					break;
				case 12:
					num = _spell_Lv.chi.genbu - tmp_grow;
					break;
				case 13:
					num = _spell_Lv.ten.sun - tmp_grow;
					break;
				case 14:
					num = _spell_Lv.ten.moon - tmp_grow;
					break;
				default:
					num = 0;
					break;
			}
			// The clamp keeps the table index within 0..20.
			num = Mathf.Clamp(num, -10, 10) + 10;
			if (grow_param == 1)
			{
				return Mathf.Clamp(TinyDataTable.grow_percentage_table[num] - grow_prevent_counter, 0, 250);
			}
			return Mathf.Clamp(TinyDataTable.grow_percentage_table[num] - grow_prevent_counter, 0, 255);
		}

		/// <summary>
		/// Applies one growth step, with the same caps that can_grow checks. HP rises by endure/4 +
		/// 3 plus a roll, so endure 20 gives 8 plus the roll.
		/// </summary>
		public void grow(int id)
		{
			switch (id)
			{
				case 0:
					{
						int num2 = endure / 4 + 2 + Sys.Rand(0, endure / 4) + 1;
						max_hp = Mathf.Min(max_hp + num2, 999);
						break;
					}
				case 1:
					max_wp = Mathf.Min(max_wp + 1, 250);
					break;
				case 2:
					max_jp = Mathf.Min(max_jp + 1, 255);
					break;
				case 3:
					_zoufuku_Lv = Mathf.Min(_zoufuku_Lv + 1, 50);
					break;
				case 4:
					_skill_Lv.slash = Mathf.Min(_skill_Lv.slash + 1, 50);
					break;
				case 5:
					_skill_Lv.beat = Mathf.Min(_skill_Lv.beat + 1, 50);
					break;
				case 6:
					_skill_Lv.thrust = Mathf.Min(_skill_Lv.thrust + 1, 50);
					break;
				case 7:
					_skill_Lv.shoot = Mathf.Min(_skill_Lv.shoot + 1, 50);
					break;
				case 8:
					_skill_Lv.wrestle = Mathf.Min(_skill_Lv.wrestle + 1, 50);
					break;
				case 9:
					_spell_Lv.chi.souryu = Mathf.Min(_spell_Lv.chi.souryu + 1, 50);
					break;
				case 10:
					_spell_Lv.chi.syuchoh = Mathf.Min(_spell_Lv.chi.syuchoh + 1, 50);
					break;
				case 11:
					_spell_Lv.chi.byakko = Mathf.Min(_spell_Lv.chi.byakko + 1, 50);
					break;
				case 12:
					_spell_Lv.chi.genbu = Mathf.Min(_spell_Lv.chi.genbu + 1, 50);
					break;
				case 13:
					_spell_Lv.ten.sun = Mathf.Min(_spell_Lv.ten.sun + 1, 50);
					break;
				case 14:
					_spell_Lv.ten.moon = Mathf.Min(_spell_Lv.ten.moon + 1, 50);
					break;
			}
		}

		/// <summary>
		/// Adds 1 max HP without the can_grow check, still capped at 999.
		/// </summary>
		public void omake_grow()
		{
			max_hp = Mathf.Min(max_hp + 1, 999);
		}

		/// <summary>
		/// Alive requires all of these: a filled slot, not a general unless
		/// BattleWork.commander_flag is set, HP above zero, LP above zero (waived for
		/// _reoneed_flag), not stoned, and taking part. Most can_* predicates build on this.
		/// </summary>
		public bool is_live()
		{
			return !_empty_flag && (!_general_flag || BattleWork.commander_flag) && !is_hp_zero() && (!is_lp_zero() || _reoneed_flag) && !_stone_flag && !_is_not_join_flag;
		}

		/// <summary>
		/// Like is_live without the stone check, and HP zero rules out only _reoneed_flag units. A
		/// hidden unit qualifies only when it is the current target. The target index comes from
		/// _sarah_cmd, _cm or _cmd, chosen by BattleWork.sarah_commander_flag and the party's
		/// commander mode.
		/// </summary>
		public bool can_cursor_kuttukeru()
		{
			if (!_reoneed_flag || !is_hp_zero())
			{
				BattleScene battleScene = GameCore.m_battle;
				int num = ((!BattleWork.sarah_commander_flag) ? (GameCore.m_battle._party_work.Is_CommanderMode() ? battleScene._cm.targetIdx : battleScene._cmd.targetIdx) : battleScene._sarah_cmd.targetIdx);
				if (!_empty_flag)
				{
					if (!_general_flag || BattleWork.commander_flag)
					{
						if (!is_lp_zero() || _reoneed_flag)
						{
							if (!_is_not_join_flag)
							{
								return !(_surpport_effect.hide && num != _unit_id);
							}
							return false;
						}
						return false;
					}
					return false;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// False when the unit cannot act, is unit 9 or 19, is in a formation skill, or is not
		/// berserk while check_condition_bst_4 converts to 2 or less.
		/// </summary>
		public bool can_command_select()
		{
			if (!can_act() || _unit_id == 9 || _unit_id == 19 || ((int)check_condition_bst_4() <= 2 && !_berserker_flag) || _join_form_skill_flag)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Temptation and stage-3 confusion block commands; berserk and the lower confusion stages
		/// do not.
		/// </summary>
		public bool can_command()
		{
			if (!can_act() || check_condition_bst_4() == kind_id_bad_status_4.TEMPTATION || check_condition_bst_4() == kind_id_bad_status_4.SAKURAN)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Three overrides come first. BattleWork.howling_flag lets every unit act. Unit 5 needs
		/// only a filled, unfinished slot, and units 9 and 19 need only pending group members. Any
		/// other unit must be alive and not finished (unless it is in a formation skill), free of
		/// body statuses and both stuns, and taking part.
		/// </summary>
		public bool can_act()
		{
			if (BattleWork.howling_flag)
			{
				return true;
			}
			if (_unit_id == 5 && !_empty_flag && !_act_end_flag)
			{
				return true;
			}
			if ((_unit_id == 9 || _unit_id == 19) && _commander_act_units.Count != 0 && !_act_end_flag)
			{
				return true;
			}
			return is_live() && (!_act_end_flag || _join_form_skill_flag) && check_condition_bst_0() == kind_id_bad_status_0.NONE && !_stun_flag && !_spell_stun_flag && !_is_not_join_flag;
		}

		public bool can_move()
		{
			return is_live() && check_condition_bst_0() == kind_id_bad_status_0.NONE && !_is_not_join_flag;
		}

		/// <summary>
		/// Among body statuses, only stone blocks escape here.
		/// </summary>
		public bool can_escape()
		{
			return is_live() && check_condition_bst_0() != kind_id_bad_status_0.STONE && !_is_not_join_flag;
		}

		/// <summary>
		/// Dead means HP zero in a filled slot, whatever the LP.
		/// </summary>
		public bool is_dead()
		{
			return !_empty_flag && is_hp_zero();
		}

		/// <summary>
		/// A player may grow when it passes the HP, LP, stone and taking-part rules. While
		/// BattleWork.hikae_chara_flag is set, unit 5 may always grow, even when empty.
		/// </summary>
		public bool can_grow()
		{
			if (!_empty_flag && !is_hp_zero() && ((!is_lp_zero() || _reoneed_flag) && (_player_flag && !_stone_flag && !_is_not_join_flag)))
			{
				return true;
			}
			if (_unit_id == 5 && BattleWork.hikae_chara_flag)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A living unit in a spirit status acts on its own. Because body statuses mask spirit
		/// ones, a paralysed berserker does not.
		/// </summary>
		public bool is_auto_act()
		{
			kind_id_bad_status_4 bad_status = check_condition_bst_4();
			return is_live() && bad_status != kind_id_bad_status_4.NONE;
		}

		/// <summary>
		/// Only players qualify, and blindness or any body status prevents it.
		/// </summary>
		public bool can_mikiri()
		{
			return is_live() && _player_flag && check_condition_bst_0() == kind_id_bad_status_0.NONE && !_blindness_flag;
		}

		/// <summary>
		/// Needs a working shield, no body or spirit status, and no blindness.
		/// </summary>
		public bool can_shield_guard()
		{
			return is_live() && !_defense_manager._shield_invalid_flag && check_condition_bst_0() == kind_id_bad_status_0.NONE && !_blindness_flag && check_condition_bst_4() == kind_id_bad_status_4.NONE;
		}

		/// <summary>
		/// Defending rules out a counter, as do blindness, stun and any bad status.
		/// </summary>
		public bool can_counter()
		{
			return is_live() && !_defense_flag && check_condition_bst_0() == kind_id_bad_status_0.NONE && !_blindness_flag && !_stun_flag && check_condition_bst_4() == kind_id_bad_status_4.NONE;
		}

		/// <summary>
		/// The four can_target* methods share one rule: a _reoneed_flag unit at zero HP is never a
		/// target, and zero LP counts only against units without that flag. can_target_select also
		/// skips generals and hidden units. The without_hp_zero and only_hyouteki_0 variants also
		/// skip zero HP, and can_target allows hidden units.
		/// </summary>
		public bool can_target_select()
		{
			if (_reoneed_flag && is_hp_zero())
			{
				return false;
			}
			return !((is_lp_zero() && !_reoneed_flag) || _empty_flag || _is_not_join_flag || _general_flag || _surpport_effect.hide);
		}

		public bool can_target_select_without_hp_zero()
		{
			if (_reoneed_flag && is_hp_zero())
			{
				return false;
			}
			return !((is_lp_zero() && !_reoneed_flag) || is_hp_zero() || _empty_flag || _is_not_join_flag || _general_flag || _surpport_effect.hide);
		}

		public bool can_target()
		{
			if (_reoneed_flag && is_hp_zero())
			{
				return false;
			}
			return !((is_lp_zero() && !_reoneed_flag) || _empty_flag || _is_not_join_flag || _general_flag);
		}

		public bool can_target_select_only_hyouteki_0()
		{
			if (_reoneed_flag && is_hp_zero())
			{
				return false;
			}
			return !((is_lp_zero() && !_reoneed_flag) || is_hp_zero() || _empty_flag || _is_not_join_flag || _general_flag || _surpport_effect.hide);
		}

		/// <summary>
		/// For monster id 31 the check passes while it lives. For any other id it passes once the
		/// unit is not alive.
		/// </summary>
		public bool yukidaruma_ev_check()
		{
			if (_player_or_enemy_id == 31)
			{
				return is_live();
			}
			return !is_live();
		}

		/// <summary>
		/// Physical damage ends sleep and leaves every other status in place.
		/// </summary>
		public void physic_damage_badstatus_cure()
		{
			_sleep_flag = false;
		}

		public bool is_avoid_by_masic_shield(attack_attribute attr)
		{
			return _magic_shield.dodge_judge(attr);
		}

		/// <summary>
		/// Before commands are chosen, re-arms the per-turn shield state, clears the critical flag
		/// and restores the barriers granted by the ice sword and fire mantle flags. Empty slots
		/// are skipped.
		/// </summary>
		public void setup_before_command()
		{
			if (!_empty_flag)
			{
				_defense_manager.shield_reset();
				_critical_flag = false;
				if (_ice_sword_equip_flag)
				{
					_magic_shield._freeze_barrier = true;
				}
				if (_fire_mantle_equip_flag)
				{
					_magic_shield._self_burning = true;
				}
			}
		}

		/// <summary>
		/// Resets per-turn action state for filled slots; a non-player with _boston_flag keeps last
		/// turn's values. Ids 314..319 always get two actions. With formation bonuses active, a
		/// player whose formation sets _before_act_damage_half_flag or _always_damage_half_flag
		/// starts the turn with _defense_by_form_flag on.
		/// </summary>
		public void turn_begin()
		{
			_turn_result.clear();
			if (!_empty_flag && (_player_flag || !_boston_flag))
			{
				_act_able_num = ((!_twice_act_flag) ? 1 : 2);
				switch (_player_or_enemy_id)
				{
					case 314:
						_act_able_num = 2;
						break;
					case 315:
						_act_able_num = 2;
						break;
					case 316:
						_act_able_num = 2;
						break;
					case 317:
						_act_able_num = 2;
						break;
					case 318:
						_act_able_num = 2;
						break;
					case 319:
						_act_able_num = 2;
						break;
				}
				_use_skill_id = 0;
				_defense_flag = false;
				_defense_by_form_flag = false;
				_counter_or_parry_flag = false;
				_counter_skill = null;
				_auto_act_flag = false;
				_act_spell_flag = false;
				_act_end_flag = false;
				_defense_manager._shield_invalid_flag = false;
				if (_player_flag && BattleWork.form_hosei_active)
				{
					if (_formation._correction._before_act_damage_half_flag)
					{
						_defense_by_form_flag = true;
					}
					if (_formation._correction._always_damage_half_flag)
					{
						_defense_by_form_flag = true;
					}
				}
			}
		}

		/// <summary>
		/// Runs after each action. A unit whose group list holds 0 or 1 entries spends one action,
		/// then sets its speed from the next queued skill. The formation halving flag switches from
		/// its before-act setting to its after-act setting. A group unit instead spends its
		/// remaining actions by restoring the saved speed. On the last one it zeroes speed and
		/// releases its members.
		/// </summary>
		public void act_end()
		{
			if (_commander_act_units.Count == 0 || _commander_act_units.Count == 1)
			{
				if (_empty_flag)
				{
					return;
				}
				// Undoes an interrupt: the saved speed is restored and doubled, so the halving
				// below, when it applies, brings it back; 120 becomes 240 and then 120.
				if (_interrupt_flag)
				{
					_interrupt_flag = false;
					sp = _real_sp;
					_sp *= 2;
				}
				_act_able_num--;
				BattleSkillObject next_skill_by_unit = GameCore.m_battle._internal_calc.get_next_skill_by_unit(this);
				if (next_skill_by_unit._player_or_enemy_or_form == -1)
				{
					_sp /= 2;
				}
				else if (next_skill_by_unit._act_timing == 0)
				{
					_sp /= 2;
				}
				else
				{
					// Timing 1 forces 254, timing 2 forces 0, and any other non-zero timing
					// rewrites the current speed clamped to 0..255. Then _sp_unchangeable blocks
					// later adjustments.
					sp_force_setup_by_skill((next_skill_by_unit._act_timing == 1) ? 254 : ((next_skill_by_unit._act_timing != 2) ? sp : 0));
					_sp_unchangeable = true;
				}
				if (_player_flag && BattleWork.form_hosei_active)
				{
					if (_formation._correction._before_act_damage_half_flag)
					{
						_defense_by_form_flag = false;
					}
					if (_formation._correction._after_act_damage_half_flag)
					{
						_defense_by_form_flag = true;
					}
				}
				if (_act_able_num <= 0)
				{
					_act_end_flag = true;
				}
				return;
			}
			// A group unit with actions left restores the saved speed for its next member. At
			// zero, the group ends.
			if (_act_able_num > 0)
			{
				_act_able_num--;
				sp = _real_sp;
				return;
			}
			sp = 0;
			_commander_act_units.Clear();
			_act_end_flag = true;
			if (_player_flag && BattleWork.form_hosei_active)
			{
				if (_formation._correction._before_act_damage_half_flag)
				{
					_defense_by_form_flag = false;
				}
				if (_formation._correction._after_act_damage_half_flag)
				{
					_defense_by_form_flag = true;
				}
			}
		}

		/// <summary>
		/// First turn-end pass. Units 9 and 19 keep their member list, and every other unit's list
		/// is cleared. Empty, general, non-joining or grouped units only clear their turn result.
		/// The rest reset per-turn flags, decay statuses, advance stone skin and re-arm equipment
		/// barriers. They then attenuate corrections, reroll speed, start a fresh action result and
		/// take poison or abyss damage. turn_end2 carries out the healing half.
		/// </summary>
		public void turn_end(debug_monitor m)
		{
			if (_unit_id != 9 && _unit_id != 19)
			{
				_commander_act_units.Clear();
			}
			if (_empty_flag || _general_flag || _is_not_join_flag || _commander_act_units.Count != 0)
			{
				_turn_result.clear();
				return;
			}
			m.set_col(new Color(0f, 0f, 0f, 1f), new Color(0.625f, 0.625f, 0.625f, 0.5f));
			m.write(get_own_name());
			m.set_col(Color.white, (!_player_flag) ? new Color(0.5f, 0f, 0f, 0.375f) : new Color(0f, 0f, 0.5f, 0.375f));
			_use_skill_id = 0;
			_join_form_skill_flag = false;
			_defense_flag = false;
			_defense_by_form_flag = false;
			_counter_or_parry_flag = false;
			_counter_skill = null;
			_auto_act_flag = false;
			_act_spell_flag = false;
			_act_end_flag = false;
			_stone_by_add_eff = false;
			badstatus_turn_end_calc();
			if (_stone_skin_flag)
			{
				// Stone skin advances by 5 per turn up to 64; 60 reaches 64 and the unit turns to
				// stone. An enemy also loses all HP and one LP.
				_stone_skin_sickness = Mathf.Min(_stone_skin_sickness + 5, 64);
				if (_stone_skin_def_up_flag)
				{
					_defense_manager._physic_def_up = _stone_skin_sickness;
				}
				if (_stone_skin_sickness >= 64)
				{
					_stone_flag = true;
					_stone_skin_flag = false;
					_stone_skin_sickness = 0;
					if (!_player_flag)
					{
						_hp.force_zero();
						lp_damage(1);
						_act_result._value = -10004;
					}
				}
			}
			_defense_manager.shield_reset();
			_critical_flag = false;
			_undead_shihai_flag = false;
			if (_ice_sword_equip_flag)
			{
				_magic_shield._freeze_barrier = true;
			}
			if (_fire_mantle_equip_flag)
			{
				_magic_shield._self_burning = true;
			}
			_strength.correction_attenuate();
			_dexterity.correction_attenuate();
			_agility.correction_attenuate();
			_endure.correction_attenuate();
			_force.correction_attenuate();
			_will.correction_attenuate();
			_fascination.correction_attenuate();
			_defense_manager.def_down_attenuate();
			// Speed is rerolled, then unlocked, and a new ActResult replaces the old one.
			sp_reset();
			_sp_unchangeable = false;
			_turn_result.clear();
			_act_result = new ActResult();
			_act_result._value = -10000;
			_t_e_auto_heal_result.clear();
			_t_e_poison_damage_result.clear();
			_t_e_form_heal_result.clear();
			_t_e_last_result.clear();
			string empty = string.Empty;
			switch (_heal_chisou.heal_chisou_id)
			{
				case kind_id_chisou.ZERO:
					empty = "なし";
					break;
				case kind_id_chisou.SOURYU:
					empty = "蒼龍";
					break;
				case kind_id_chisou.SYUCHOH:
					empty = "朱鳥";
					break;
				case kind_id_chisou.BYAKKO:
					empty = "白虎";
					break;
				case kind_id_chisou.GENBU:
					empty = "玄武";
					break;
				case kind_id_chisou.SUN:
					empty = "太陽";
					break;
				case kind_id_chisou.MOON:
					empty = "月";
					break;
				case kind_id_chisou.ABYSS:
					empty = "アビス";
					break;
				default:
					empty = "不正値";
					break;
			}
			m.write("  回復地相 : " + empty);
			turn_end_damage_poison_or_abyss(m);
			turn_result_register();
		}

		/// <summary>
		/// Second turn-end pass, with the same skip rules. It applies equipment or chisou healing,
		/// then formation healing, then 1 WP from _seihai_equip_flag, and finally records the
		/// last-result snapshot.
		/// </summary>
		public void turn_end2(debug_monitor m)
		{
			if (_unit_id != 9 && _unit_id != 19)
			{
				_commander_act_units.Clear();
			}
			if (_empty_flag || _general_flag || _is_not_join_flag || _commander_act_units.Count != 0)
			{
				_turn_result.clear();
				return;
			}
			turn_end_heal_equip_or_chisou(m);
			turn_end_heal_formation(m);
			if (_seihai_equip_flag)
			{
				_wp.heal(1);
				m.write("  聖杯よるWP回復 : " + 1);
				_turn_result._waza_p_heal = is_live();
			}
			turn_result_register2();
		}

		/// <summary>
		/// A unit already at zero HP, or stoned, only records its state. Otherwise poison deals max
		/// HP/8 + 40 - 2*endure, clamped to 0..999. So does a BattleWork.current_chisou_ten_id of 8
		/// when the unit's heal chisou is not ABYSS. Max HP 400 with endure 20 takes 50.
		/// </summary>
		private void turn_end_damage_poison_or_abyss(debug_monitor m)
		{
			if (is_hp_zero() || _stone_flag)
			{
				ActResult actResult = _t_e_poison_damage_result;
				int num;
				if (is_hp_zero())
				{
					num = 2;
				}
				else if ((float)hp / (float)max_hp <= 0.25f)
				{
					num = 1;
				}
				else
				{
					num = 0;
				}
				actResult._helth = num;
				_t_e_poison_damage_result._bad_status_act = check_condition_bst_0();
				_t_e_poison_damage_result._bad_status_blind = _blindness_flag;
				_t_e_poison_damage_result._bad_status_poison = _poison_flag;
				_t_e_poison_damage_result._bad_status_spirit = check_condition_bst_4();
				return;
			}
			if (_poison_flag || (_heal_chisou.heal_chisou_id != kind_id_chisou.ABYSS && BattleWork.current_chisou_ten_id == 8))
			{
				// Zeroing first makes the damage accumulate from 0, so set_poison_or_abyss_damage
				// copies exactly this amount.
				_act_result._value = 0;
				hp_damage(poison_or_abiss_damage);
				m.write("  毒 or アビスダメージ : " + poison_or_abiss_damage);
				set_poison_or_abyss_damage();
			}
			ActResult actResult2 = _t_e_poison_damage_result;
			int num2;
			if (is_hp_zero())
			{
				num2 = 2;
			}
			else if ((float)hp / (float)max_hp <= 0.25f)
			{
				num2 = 1;
			}
			else
			{
				num2 = 0;
			}
			actResult2._helth = num2;
			_t_e_poison_damage_result._bad_status_act = check_condition_bst_0();
			_t_e_poison_damage_result._bad_status_blind = _blindness_flag;
			_t_e_poison_damage_result._bad_status_poison = _poison_flag;
			_t_e_poison_damage_result._bad_status_spirit = check_condition_bst_4();
		}

		/// <summary>
		/// Applies to players whose formation row has auto heal, unless
		/// BattleWork.sarah_commander_flag is set. In battle mode 1 the heal also runs a commander
		/// cure and brings a unit at 0 HP back with 1 HP. Otherwise the heal happens only when
		/// _formation.GENBU_JIN_confim() passes, and only for units with HP left.
		/// </summary>
		private void turn_end_heal_formation(debug_monitor m)
		{
			if (_player_flag && DataTable.formation_base_data_table[_formation.id]._auto_heal != 0 && !BattleWork.sarah_commander_flag)
			{
				_act_result._value = -10000;
				if (GameCore.m_battle._party_work._battle_mode == 1)
				{
					commander_bad_statusheal();
					commander_hp_heal(formation_heal);
					m.write("  陣形による回復 : " + formation_heal);
					set_commander_heal();
				}
				else if (_formation.GENBU_JIN_confim())
				{
					hp_heal_auto_heal(formation_heal);
					m.write("  陣形による回復 : " + formation_heal);
					set_commander_heal();
				}
				ActResult actResult = _t_e_form_heal_result;
				int num;
				if (is_hp_zero())
				{
					num = 2;
				}
				else if ((float)hp / (float)max_hp <= 0.25f)
				{
					num = 1;
				}
				else
				{
					num = 0;
				}
				actResult._helth = num;
				_t_e_form_heal_result._bad_status_act = check_condition_bst_0();
				_t_e_form_heal_result._bad_status_blind = _blindness_flag;
				_t_e_form_heal_result._bad_status_poison = _poison_flag;
				_t_e_form_heal_result._bad_status_spirit = check_condition_bst_4();
			}
			else
			{
				ActResult actResult2 = _t_e_form_heal_result;
				int num2;
				if (is_hp_zero())
				{
					num2 = 2;
				}
				else if ((float)hp / (float)max_hp <= 0.25f)
				{
					num2 = 1;
				}
				else
				{
					num2 = 0;
				}
				actResult2._helth = num2;
				_t_e_form_heal_result._bad_status_act = check_condition_bst_0();
				_t_e_form_heal_result._bad_status_blind = _blindness_flag;
				_t_e_form_heal_result._bad_status_poison = _poison_flag;
				_t_e_form_heal_result._bad_status_spirit = check_condition_bst_4();
			}
		}

		/// <summary>
		/// Living units with a healing chisou or regen equipment recover equip_or_chisou_heal.
		/// </summary>
		private void turn_end_heal_equip_or_chisou(debug_monitor m)
		{
			if ((_heal_chisou.can_heal() || _auto_heal_equip_flag) && is_live())
			{
				_act_result._value = 0;
				hp_heal_auto_heal(equip_or_chisou_heal);
				m.write("  装備 or 地相による回復 : " + equip_or_chisou_heal);
				set_auto_heal();
			}
			ActResult actResult = _t_e_auto_heal_result;
			int num;
			if (is_hp_zero())
			{
				num = 2;
			}
			else if ((float)hp / (float)max_hp <= 0.25f)
			{
				num = 1;
			}
			else
			{
				num = 0;
			}
			actResult._helth = num;
			_t_e_auto_heal_result._bad_status_act = check_condition_bst_0();
			_t_e_auto_heal_result._bad_status_blind = _blindness_flag;
			_t_e_auto_heal_result._bad_status_poison = _poison_flag;
			_t_e_auto_heal_result._bad_status_spirit = check_condition_bst_4();
		}

		public bool is_hp_zero()
		{
			return _hp.is_zero();
		}

		public bool is_lp_zero()
		{
			return _lp.is_zero();
		}

		/// <summary>
		/// Applies damage and records it in _act_result._value. Generals ignore damage. A unit
		/// already out records -10000: zero HP with _reoneed_flag, or zero LP without it. A stoned
		/// unit takes nothing unless the stone came from an added effect. While ryuu_jin_kou_rin is
		/// active, or when HP is already zero, the hit costs one LP instead. Otherwise an active
		/// revive can absorb a lethal hit, or HP drops and down_judge runs.
		/// </summary>
		public void hp_damage(int value)
		{
			if (_general_flag)
			{
				return;
			}
			if (_reoneed_flag && is_hp_zero())
			{
				_act_result._value = -10000;
				return;
			}
			if (_lp.is_zero() && !_reoneed_flag)
			{
				_act_result._value = -10000;
				return;
			}
			if (_stone_flag && !_stone_by_add_eff)
			{
				_hp.damage(0);
				_act_result._value -= 0;
				return;
			}
			if (_surpport_effect.ryuu_jin_kou_rin || _hp.is_zero())
			{
				// During suction damage the value is still reported, and
				// BattleWork.force_set_hp_damage_flag is set. Otherwise the result reads -10001.
				if (BattleWork.damage_calc_suction_flag)
				{
					BattleWork.force_set_hp_damage_flag = true;
					_act_result._dmg_motion_invalid_flag = true;
					_act_result._value = value;
					lp_damage(1);
				}
				else
				{
					_act_result._value = -10001;
					lp_damage(1);
				}
				return;
			}
			// The markers -10000 and -10002 are replaced by 0, so hits within one action add up;
			// two hits of 30 record 60.
			if (_act_result._value == -10000 || _act_result._value == -10002)
			{
				_act_result._value = 0;
			}
			// The recorded value is the full damage, taken before the tenth reduction below. For
			// ids 310..314 and 319, 500 damage records 500 but removes only 50 HP.
			_act_result._value += value;
			if (PrivaRia.Math.is_in(_player_or_enemy_id, 310, 314) || _player_or_enemy_id == 319)
			{
				value /= 10;
			}
			// The revive test compares the reduced damage against current HP.
			if (_surpport_effect.revive && !_reoneed_flag && hp - value <= 0)
			{
				_surpport_effect.revive = false;
				_act_result._value = -10000;
				_act_result._dmg_motion_invalid_flag = true;
				int num = 183;
				BattleSkillObject battleSkillObject = new BattleSkillObject();
				battleSkillObject.setup(DataTable.skill_player_table[num]);
				notice_interrupt_skill();
				GameCore.m_battle.interrupt_by_reviva(this, this, num, battleSkillObject);
				BattleWork.counter_success_flag = true;
				GameCore.m_battle._internal_calc._t_e_revive.Add(_unit_id);
				_act_able_num++;
				_act_end_flag = false;
				_sp *= 2;
				sp = _sp;
			}
			else
			{
				_hp.damage(value);
				// In the last battle, with BattleWork.lb_noway_death_flag set, unit 10 with id
				// 310..314 or 319 is held at 1 HP before down_judge, so it is never knocked down.
				if (BattleWork.last_battle_flag && BattleWork.lb_noway_death_flag && _unit_id == 10 && (PrivaRia.Math.is_in(_player_or_enemy_id, 310, 314) || _player_or_enemy_id == 319) && hp < 1)
				{
					hp = 1;
				}
				down_judge();
			}
		}

		/// <summary>
		/// Ignored for generals, for a _reoneed_flag unit at zero HP, and for any other unit
		/// already at zero LP. A stoned unit only loses its damage motion. Reaching zero LP also
		/// sets HP to zero.
		/// </summary>
		public void lp_damage(int value)
		{
			if (!_general_flag && (!_reoneed_flag || !is_hp_zero()) && (!_lp.is_zero() || _reoneed_flag))
			{
				if (_stone_flag)
				{
					_act_result._dmg_motion_invalid_flag = true;
					return;
				}
				_lp.damage(value);
				_act_result._lp_damage = true;
				if (_lp.is_zero())
				{
					hp = 0;
				}
			}
		}

		/// <summary>
		/// Healing is recorded as a negative value. When the unit cannot heal (zero LP, stoned,
		/// _reoneed_flag, undead or no-heal), -10003 is recorded and nothing is restored. Ids
		/// 310..314 and 319 heal a tenth, so 200 restores 20 but records -200.
		/// </summary>
		public void hp_heal_normal(int value)
		{
			if (_general_flag)
			{
				return;
			}
			if (_lp.is_zero() || _stone_flag || _reoneed_flag)
			{
				value = 10003;
			}
			if (_defense_manager.is_undead() || _no_heal_flag)
			{
				value = 10003;
			}
			if (_act_result._value == -10000 || _act_result._value == -10002)
			{
				_act_result._value = 0;
			}
			_act_result._value = -value;
			if (_lp.is_zero() || _stone_flag || _reoneed_flag)
			{
				value = 0;
			}
			if (_defense_manager.is_undead() || _no_heal_flag)
			{
				value = 0;
			}
			if (PrivaRia.Math.is_in(_player_or_enemy_id, 310, 314) || _player_or_enemy_id == 319)
			{
				value /= 10;
			}
			_hp.heal(value);
		}

		/// <summary>
		/// Unlike hp_heal_normal, this also works on undead, no-heal and _reoneed_flag units. Only
		/// zero LP without _reoneed_flag, or stone, blocks it, and the blocked case records -10000.
		/// </summary>
		public void hp_heal_suction(int value)
		{
			if (_general_flag)
			{
				return;
			}
			if ((_lp.is_zero() && !_reoneed_flag) || _stone_flag)
			{
				_act_result._value = -10000;
				return;
			}
			if (_act_result._value == -10000 || _act_result._value == -10002)
			{
				_act_result._value = 0;
			}
			_act_result._value = -value;
			if (PrivaRia.Math.is_in(_player_or_enemy_id, 310, 314) || _player_or_enemy_id == 319)
			{
				value /= 10;
			}
			_hp.heal(value);
		}

		/// <summary>
		/// Does nothing for generals and for units at zero HP, at zero LP (unless _reoneed_flag),
		/// or stoned. Undead and no-heal units still heal here.
		/// </summary>
		public void hp_heal_auto_heal(int value)
		{
			if (!_general_flag && !is_hp_zero() && ((!_lp.is_zero() || _reoneed_flag) && !_stone_flag))
			{
				if (_act_result._value == -10000 || _act_result._value == -10002)
				{
					_act_result._value = 0;
				}
				_act_result._value = -value;
				if (PrivaRia.Math.is_in(_player_or_enemy_id, 310, 314) || _player_or_enemy_id == 319)
				{
					value /= 10;
				}
				_hp.heal(value);
			}
		}

		/// <summary>
		/// Heals four times the medicine value, halved when is_half, so 25 gives 100 or 50; it goes
		/// through hp_heal_normal, so its blocks apply. Before curing, a tempted or stage-3
		/// confused unit has its queued skills cancelled. A confusion cure also clears berserk and
		/// temptation and resets spirit sickness. A sleep or paralysis cure resets body sickness. A
		/// stone cure removes the stone skin defense.
		/// </summary>
		public void heal_by_medicine(DataStruct.Item.item_medicine_data m, bool is_half)
		{
			if (_general_flag)
			{
				return;
			}
			hp_heal_normal(m._heal_value * 4 / (is_half ? 2 : 1));
			if (m._confusion_cure_flag && (_temptation_flag || check_condition_bst_4() == kind_id_bad_status_4.SAKURAN))
			{
				GameCore.m_battle.skill_cancel_by_badstatus(_unit_id);
			}
			_blindness_flag = (_blindness_flag && !m._blindness_cure_flag);
			_stone_flag = (_stone_flag && !m._stone_cure_flag);
			_paralysis_flag = (_paralysis_flag && !m._paralysis_cure_flag);
			_sleep_flag = (_sleep_flag && !m._sleep_cure_flag);
			_confusion_flag = (_confusion_flag && !m._confusion_cure_flag);
			_berserker_flag = (_berserker_flag && !m._confusion_cure_flag);
			_temptation_flag = (_temptation_flag && !m._confusion_cure_flag);
			_poison_flag = (_poison_flag && !m._poison_cure_flag);
			if (m._sleep_cure_flag || m._paralysis_cure_flag)
			{
				_body_sickness = 0;
			}
			if (m._confusion_cure_flag)
			{
				_spirit_sickness = 0;
				_confusion_lank = 0;
			}
			if (m._stone_cure_flag)
			{
				_stone_skin_def_up_flag = false;
				_defense_manager._physic_def_up = 0;
			}
		}

		/// <summary>
		/// At zero HP the unit comes back with 1 HP instead of the full amount, and it can act
		/// again.
		/// </summary>
		private void commander_hp_heal(int value)
		{
			if (_general_flag)
			{
				return;
			}
			if (!_lp.is_zero() && !_stone_flag)
			{
				int num = (is_hp_zero() ? 1 : value);
				_hp.heal(num);
				_act_result._value = -num;
				_act_end_flag = false;
			}
		}

		private void commander_bad_statusheal()
		{
			if (!BattleWork.sarah_commander_flag)
			{
				badstatus_cure_commander_ver();
			}
		}

		/// <summary>
		/// Builds a throwaway skill object from the player or enemy table to read the WP cost. Ids
		/// outside the player table map through ev_btl_sp_skill_table when they are 259 or higher,
		/// and lower ids return -1. Then the cost is halved, reduced by 1 (_use_wp_reduce_flag, or
		/// a kind-6 skill on unit 13 or 14), doubled and zeroed in that order, then clamped to
		/// 0..999. Base 9 gives 4, 3, 6.
		/// </summary>
		public int use_wp_calc(int skill_id)
		{
			BattleSkillObject battleSkillObject = new BattleSkillObject();
			if (PrivaRia.Math.is_out(skill_id, 0, DataTable.skill_player_table.Length - 1))
			{
				if (skill_id < 259)
				{
					return -1;
				}
				skill_id = TinyDataTable.ev_btl_sp_skill_table[skill_id];
				battleSkillObject.setup(DataTable.skill_enemy_table[skill_id]);
			}
			if (_player_flag)
			{
				battleSkillObject.setup(DataTable.skill_player_table[skill_id]);
			}
			else
			{
				battleSkillObject.setup(DataTable.skill_enemy_table[skill_id]);
			}
			int num = battleSkillObject._use_wp;
			if (_use_wp_half_flag)
			{
				num /= 2;
			}
			if (_use_wp_reduce_flag)
			{
				num--;
			}
			if (!_use_wp_reduce_flag && ((_player_or_enemy_id == 13 || _player_or_enemy_id == 14) && battleSkillObject._kind_id == 6))
			{
				num--;
			}
			if (_use_wp_jp_twice_flag)
			{
				num *= 2;
			}
			if (_surpport_effect.ryuu_jin_kou_rin)
			{
				num = 0;
			}
			// Player skills 13 and 14 cost all current WP, so 37 WP costs 37.
			if ((skill_id == 13 || skill_id == 14) && _player_flag)
			{
				num = wp;
			}
			return Mathf.Clamp(num, 0, 999);
		}

		/// <summary>
		/// Mirror of use_wp_calc for JP. Units 20 and 29 get the kind-11 discount, and player skill
		/// 197 costs all current JP.
		/// </summary>
		public int use_jp_calc(int skill_id)
		{
			BattleSkillObject battleSkillObject = new BattleSkillObject();
			if (PrivaRia.Math.is_out(skill_id, 0, DataTable.skill_player_table.Length - 1))
			{
				if (skill_id < 259)
				{
					return -1;
				}
				skill_id = TinyDataTable.ev_btl_sp_skill_table[skill_id];
				battleSkillObject.setup(DataTable.skill_enemy_table[skill_id]);
			}
			if (_player_flag)
			{
				battleSkillObject.setup(DataTable.skill_player_table[skill_id]);
			}
			else
			{
				battleSkillObject.setup(DataTable.skill_enemy_table[skill_id]);
			}
			int num = battleSkillObject._use_jp;
			if (_use_jp_half_flag)
			{
				num /= 2;
			}
			if (_use_jp_reduce_flag)
			{
				num--;
			}
			if (!_use_jp_reduce_flag && ((_player_or_enemy_id == 20 || _player_or_enemy_id == 29) && battleSkillObject._kind_id == 11))
			{
				num--;
			}
			if (_use_wp_jp_twice_flag)
			{
				num *= 2;
			}
			if (_surpport_effect.ryuu_jin_kou_rin)
			{
				num = 0;
			}
			if (skill_id == 197 && _player_flag)
			{
				num = jp;
			}
			return Mathf.Clamp(num, 0, 999);
		}

		public bool can_use_skill_by_skill_id(int id)
		{
			return wp >= use_wp_calc(id);
		}

		public bool can_use_skill_by_cost(int cost)
		{
			return wp >= cost;
		}

		public bool can_use_spell_by_skill_id(int id)
		{
			return jp >= use_jp_calc(id);
		}

		public bool can_use_spell_by_cost(int cost)
		{
			return jp >= cost;
		}

		/// <summary>
		/// Zero and negative values are ignored, so this never refills WP.
		/// </summary>
		public void wp_use(int value)
		{
			if (value > 0)
			{
				_wp.damage(value);
			}
		}

		public void jp_use(int value)
		{
			if (value > 0)
			{
				_jp.damage(value);
			}
		}

		/// <summary>
		/// On zero HP the unit loses one LP and stops acting. Queued skills are cancelled unless
		/// this is unit 10 or event battle 65, 126, 128 or 137. reset then runs, and _reoneed_flag
		/// units also record -10004.
		/// </summary>
		private void down_judge()
		{
			if (!_hp.is_zero())
			{
				return;
			}
			lp_damage(1);
			_act_end_flag = true;
			int[] array = new int[4] { 65, 126, 128, 137 };
			if (_unit_id != 10 && !array.Contains(BattleWork.event_battle_id))
			{
				GameCore.m_battle.skill_cancel_by_badstatus(_unit_id);
			}
			reset();
			if (_reoneed_flag)
			{
				_act_result._value = -10004;
			}
		}

		private int poison_or_abiss_damage => Mathf.Clamp(max_hp / 8 + 40 - endure * 2, 0, 999);

		/// <summary>
		/// (_zoufuku_Lv + 10) times the formation's heal value, plus max HP/16 in commander mode or
		/// /32 otherwise, capped at 99. Level 0, heal value 2 and max HP 320 outside commander mode
		/// give 20 + 10 = 30.
		/// </summary>
		private int formation_heal
		{
			get
			{
				int b = (_zoufuku_Lv + 10) * DataTable.formation_base_data_table[_formation.id]._auto_heal_value + max_hp / (_commander_mode_flag ? 16 : 32);
				return Mathf.Min(b, 99);
			}
		}

		/// <summary>
		/// The lesser of (max HP/32) * (endure/4) and max HP/10. Max HP 640 with endure 20 gives
		/// min(100, 64) = 64.
		/// </summary>
		private int equip_or_chisou_heal
		{
			get
			{
				int a = max_hp / 32 * (endure / 4);
				int b = max_hp / 10;
				return Mathf.Min(Mathf.Min(a, b), 999);
			}
		}

		public int max_hp
		{
			get
			{
				return _hp.max_value_get();
			}
			set
			{
				_hp.max_value_set(value);
			}
		}

		public int max_lp
		{
			get
			{
				return _lp.max_value_get();
			}
			set
			{
				_lp.max_value_set(value);
			}
		}

		public int max_wp
		{
			get
			{
				return _wp.max_value_get();
			}
			set
			{
				_wp.max_value_set(value);
			}
		}

		public int max_jp
		{
			get
			{
				return _jp.max_value_get();
			}
			set
			{
				_jp.max_value_set(value);
			}
		}

		public int hp
		{
			get
			{
				return _hp.current_value_get();
			}
			set
			{
				_hp.current_value_set(value);
			}
		}

		public int lp
		{
			get
			{
				return _lp.current_value_get();
			}
			set
			{
				_lp.current_value_set(value);
			}
		}

		public int wp
		{
			get
			{
				return _wp.current_value_get();
			}
			set
			{
				_wp.current_value_set(value);
			}
		}

		public int jp
		{
			get
			{
				return _jp.current_value_get();
			}
			set
			{
				_jp.current_value_set(value);
			}
		}

		/// <summary>
		/// The stat getters return the combined value from param.get(), while the setters change
		/// only the base value.
		/// </summary>
		public int strength
		{
			get
			{
				return _strength.get();
			}
			set
			{
				_strength.base_value_set(value);
			}
		}

		public int dexterity
		{
			get
			{
				return _dexterity.get();
			}
			set
			{
				_dexterity.base_value_set(value);
			}
		}

		public int agility
		{
			get
			{
				return _agility.get();
			}
			set
			{
				_agility.base_value_set(value);
			}
		}

		public int endure
		{
			get
			{
				return _endure.get();
			}
			set
			{
				_endure.base_value_set(value);
			}
		}

		public int force
		{
			get
			{
				return _force.get();
			}
			set
			{
				_force.base_value_set(value);
			}
		}

		public int will
		{
			get
			{
				return _will.get();
			}
			set
			{
				_will.base_value_set(value);
			}
		}

		public int fascination
		{
			get
			{
				return _fascination.get();
			}
			set
			{
				_fascination.base_value_set(value);
			}
		}

		public int strength_bonus => _strength._bonus_value;

		public int dexterity_bonus => _dexterity._bonus_value;

		public int agility_bonus => _agility._bonus_value;

		public int endure_bonus => _endure._bonus_value;

		public int force_bonus => _force._bonus_value;

		public int will_bonus => _will._bonus_value;

		public int fascination_bonus => _fascination._bonus_value;

		/// <summary>
		/// Setting the id also updates _magic_shield's copy, keeping the two in step.
		/// </summary>
		public int _unit_id
		{
			get
			{
				return _real_unit_id;
			}
			set
			{
				_real_unit_id = value;
				_magic_shield._unit_id = value;
			}
		}

		public float zoufukuparsent => _zoufuku_persent;

		public int defense => _defense_manager.defense;

		/// <summary>
		/// Unit 5 bypasses the 0..300 clamp and locks its speed. Any other assignment clamps and
		/// unlocks.
		/// </summary>
		public int sp
		{
			get
			{
				return _sp;
			}
			set
			{
				if (_unit_id == 5)
				{
					_sp = value;
					_sp_unchangeable = true;
				}
				else
				{
					_sp = Mathf.Clamp(value, 0, 300);
					_sp_unchangeable = false;
				}
			}
		}

		/// <summary>
		/// sp_setup_by_skill respects the lock and clamps to 0..255. sp_force_setup_by_skill
		/// ignores the lock. Neither changes _sp_unchangeable.
		/// </summary>
		public void sp_setup_by_skill(int value)
		{
			if (!_sp_unchangeable)
			{
				_sp = Mathf.Clamp(value, 0, 255);
			}
		}

		public void sp_force_setup_by_skill(int value)
		{
			_sp = Mathf.Clamp(value, 0, 255);
		}

		public int sp_base_value => _sp_base;

		/// <summary>
		/// Base plus bonus agility, minus half the armor weight. With formation bonuses active, a
		/// quarter of that is added per speed-correction step. Rise is added and fall subtracted,
		/// and the result is clamped to 0..255. Agility 20, armor weight 8 and correction 1 give 16
		/// + 4 = 20.
		/// </summary>
		public int attack_speed
		{
			get
			{
				int b = _agility._base_value + _agility._bonus_value - _armor_weight / 2;
				int b2 = b + b / 4 * (BattleWork.form_hosei_active ? _formation._correction._spd_cor : 0) + _agility._rise_value - _agility._fall_value;
				return Mathf.Clamp(b2, 0, 255);
			}
		}

		/// <summary>
		/// Returns (128 - defense - endure/2) / 128, floored at 0; defense 32 with endure 20 gives
		/// 86/128, about 0.67.
		/// </summary>
		public float reduce_persent => Mathf.Max((float)(128 - defense - endure / 2), 0f) / 128f;

		public int reduce_value => defense * 2;

		public int get_skill_grow_value()
		{
			return _skill_equip.get_grow_value(max_wp);
		}

		public int get_spell_grow_value()
		{
			return _skill_equip.get_grow_value(max_jp);
		}

		/// <summary>
		/// The sum of all weapon and spell levels, minus the single highest level, divided by 16. A
		/// sum of 60 with a highest of 20 gives 2.
		/// </summary>
		public int get_grow_prevent_value()
		{
			int num = _skill_Lv.sum() + _spell_Lv.sum();
			int num2 = Mathf.Max(_skill_Lv.get_max(), _spell_Lv.get_max_value());
			return (num - num2) / 16;
		}

		/// <summary>
		/// Maps a use-skill-level id to the matching level. GENERAL reads _zoufuku_Lv, ZERO and
		/// NOT_USE give 0, and unknown ids give -1.
		/// </summary>
		public int get_use_skill_level(int id)
		{
			switch ((kind_id_use_skill_level)id)
			{
				case kind_id_use_skill_level.ZERO:
					return 0;
				case kind_id_use_skill_level.SLASH:
					return _skill_Lv.slash;
				case kind_id_use_skill_level.BEAT:
					return _skill_Lv.beat;
				case kind_id_use_skill_level.THRUST:
					return _skill_Lv.thrust;
				case kind_id_use_skill_level.SHOOT:
					return _skill_Lv.shoot;
				case kind_id_use_skill_level.WRESTLE:
					return _skill_Lv.wrestle;
				case kind_id_use_skill_level.SOURYU:
					return _spell_Lv.chi.souryu;
				case kind_id_use_skill_level.SYUCHOH:
					return _spell_Lv.chi.syuchoh;
				case kind_id_use_skill_level.BYAKKO:
					return _spell_Lv.chi.byakko;
				case kind_id_use_skill_level.GENBU:
					return _spell_Lv.chi.genbu;
				case kind_id_use_skill_level.SUN:
					return _spell_Lv.ten.sun;
				case kind_id_use_skill_level.MOON:
					return _spell_Lv.ten.moon;
				case kind_id_use_skill_level.GENERAL:
					return _zoufuku_Lv;
				case kind_id_use_skill_level.NOT_USE:
					return 0;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Pairs the best chi and ten schools with their levels through get_use_skill_level ids
		/// 6..11. A school of NONE reports level 0.
		/// </summary>
		public SpellKindLevel get_skill_kind_level(int unit_id)
		{
			spell_id_color usable_chi_spell_id_color = get_usable_chi_spell_id_color();
			spell_id_color usable_ten_spell_id_color = get_usable_ten_spell_id_color();
			int num = 0;
			if (usable_chi_spell_id_color == spell_id_color.SOURYU)
			{
				num = get_use_skill_level(6);
			}
			if (usable_chi_spell_id_color == spell_id_color.SYUCHOU)
			{
				num = get_use_skill_level(7);
			}
			if (usable_chi_spell_id_color == spell_id_color.BYAKKO)
			{
				num = get_use_skill_level(8);
			}
			if (usable_chi_spell_id_color == spell_id_color.GENBU)
			{
				num = get_use_skill_level(9);
			}
			int num2 = 0;
			if (usable_ten_spell_id_color == spell_id_color.SUN)
			{
				num2 = get_use_skill_level(10);
			}
			if (usable_ten_spell_id_color == spell_id_color.MOON)
			{
				num2 = get_use_skill_level(11);
			}
			return new SpellKindLevel(unit_id, (int)usable_chi_spell_id_color, num, (int)usable_ten_spell_id_color, num2);
		}

		/// <summary>
		/// Looks up the relevant level in skill_execute_value_table and reads the column for the
		/// weapon or school; sword and great sword both use the slash level. FORM uses _zoufuku_Lv.
		/// </summary>
		public int get_use_execution_level_id(int id)
		{
			switch ((kind_id_use_exec_level)id)
			{
				case kind_id_use_exec_level.ZERO:
					return 0;
				case kind_id_use_exec_level.SWORD:
					return DataTable.skill_execute_value_table[_skill_Lv.slash]._sword;
				case kind_id_use_exec_level.G_SWORD:
					return DataTable.skill_execute_value_table[_skill_Lv.slash]._great_sword;
				case kind_id_use_exec_level.AXE:
					return DataTable.skill_execute_value_table[_skill_Lv.beat]._axe;
				case kind_id_use_exec_level.CLUB:
					return DataTable.skill_execute_value_table[_skill_Lv.beat]._club;
				case kind_id_use_exec_level.RAPIER:
					return DataTable.skill_execute_value_table[_skill_Lv.thrust]._rapier;
				case kind_id_use_exec_level.SPEAR:
					return DataTable.skill_execute_value_table[_skill_Lv.thrust]._spear;
				case kind_id_use_exec_level.SHOOT:
					return DataTable.skill_execute_value_table[_skill_Lv.shoot]._shoot;
				case kind_id_use_exec_level.WRESTLE:
					return DataTable.skill_execute_value_table[_skill_Lv.wrestle]._wrestle;
				case kind_id_use_exec_level.SOURYU:
					return DataTable.skill_execute_value_table[_spell_Lv.chi.souryu]._souryu;
				case kind_id_use_exec_level.SYUCHOH:
					return DataTable.skill_execute_value_table[_spell_Lv.chi.syuchoh]._syuchoh;
				case kind_id_use_exec_level.BYAKKO:
					return DataTable.skill_execute_value_table[_spell_Lv.chi.byakko]._byakko;
				case kind_id_use_exec_level.GENBU:
					return DataTable.skill_execute_value_table[_spell_Lv.chi.genbu]._genbu;
				case kind_id_use_exec_level.SUN:
					return DataTable.skill_execute_value_table[_spell_Lv.ten.sun]._sun;
				case kind_id_use_exec_level.MOON:
					return DataTable.skill_execute_value_table[_spell_Lv.ten.moon]._moon;
				case kind_id_use_exec_level.FORM:
					return DataTable.skill_execute_value_table[_zoufuku_Lv]._formation_skill;
				default:
					return -1;
			}
		}

		public int get_weapon_power(int id)
		{
			return _weapon_manager.get_weapon_power(id);
		}

		public int get_weapon_weight(int id)
		{
			return _weapon_manager.get_weapon_weight(id);
		}

		/// <summary>
		/// Returns 0 above a quarter of max HP, 1 at or below it, and 2 at zero HP; 50 of 200 is
		/// exactly 0.25 and reads 1. The turn-end and result methods repeat the same test inline.
		/// </summary>
		public int helth
		{
			get
			{
				int num2;
				if (is_hp_zero())
				{
					num2 = 2;
				}
				else if ((float)hp / (float)max_hp <= 0.25f)
				{
					num2 = 1;
				}
				else
				{
					num2 = 0;
				}
				return num2;
			}
		}

		public void notice_value(int t)
		{
			_act_result._value = t;
		}

		public void notice_hit()
		{
			_act_result._hit_flag = true;
		}

		public void notice_lp_damage()
		{
			_act_result._lp_damage = true;
		}

		public void notice_miss()
		{
			_act_result._miss = true;
		}

		public void notice_stun()
		{
			_act_result._stun = true;
		}

		public void notice_avoid_shadow()
		{
			_act_result._avoid = AvoidType.SHADOW_SERVANT;
		}

		public void notice_avoid_genjitsu()
		{
			_act_result._avoid = AvoidType.GENJITSU;
		}

		public void notice_avoid_water()
		{
			_act_result._avoid = AvoidType.WATER_POLE;
		}

		public void notice_avoid_leaf()
		{
			_act_result._avoid = AvoidType.DANCING_LEAF;
		}

		/// <summary>
		/// The mikiri, hirameki and counter notices store this unit's id in the result, not a flag.
		/// </summary>
		public void notice_mikiri()
		{
			_act_result._mikiri = _unit_id;
		}

		public void notice_hirameki()
		{
			_act_result._hirameki = _unit_id;
		}

		public void notice_mikiri_hirameki()
		{
			_act_result._mikiri_hirameki = _unit_id;
		}

		public void notice_counter()
		{
			_act_result._counter = _unit_id;
		}

		/// <summary>
		/// Finalises the action result. It stamps the unit id and, for any non-marker value, counts
		/// a hit unless it is a miss with value 0. It records the shield and critical, and clears
		/// critical on misses, avoids and some _reoneed_flag player cases. Zero HP cures every
		/// status before the snapshot. fall_value_apply and down_value_apply then run, and the team
		/// flips for unit 1 or 3 in two flagged battles.
		/// </summary>
		public void act_result_register()
		{
			_act_result._you = _unit_id;
			if (_act_result._value != -10000)
			{
				_act_result._hit_flag = _act_result._hit_flag || _act_result._value != 0 || !_act_result._miss;
			}
			_act_result._shield = ((!_defense_manager.shield_active_confim) ? (-1) : _unit_id);
			_act_result._critical_flag = _defense_manager._critical_flag;
			if (_act_result._miss || _act_result._avoid != 0 || (!is_live() && _act_result._value <= 0 && _reoneed_flag && _act_result._value != -10004 && _player_flag))
			{
				_act_result._critical_flag = false;
			}
			ActResult actResult = _act_result;
			int num2;
			if (is_hp_zero())
			{
				num2 = 2;
			}
			else if ((float)hp / (float)max_hp <= 0.25f)
			{
				num2 = 1;
			}
			else
			{
				num2 = 0;
			}
			actResult._helth = num2;
			if (_act_result._helth == 2)
			{
				badstatus_all_cure();
			}
			_act_result._bad_status_act = check_condition_bst_0();
			_act_result._bad_status_blind = _blindness_flag;
			_act_result._bad_status_poison = _poison_flag;
			_act_result._bad_status_spirit = check_condition_bst_4();
			_strength.fall_value_apply();
			_dexterity.fall_value_apply();
			_agility.fall_value_apply();
			_endure.fall_value_apply();
			_force.fall_value_apply();
			_will.fall_value_apply();
			_fascination.fall_value_apply();
			_defense_manager.down_value_apply();
			if ((BattleWork.byuunei_btl_at_sky_flag && _unit_id == 1) || (BattleWork.nahato_zyi_ga_battle_flag && _unit_id == 3))
			{
				_act_result.change_team_to_enemy();
			}
			if (_surpport_effect.ryuu_jin_kou_rin || (_stone_flag && !_stone_by_add_eff))
			{
				_act_result._dmg_motion_invalid_flag = true;
			}
		}

		/// <summary>
		/// Empty slots report -1 as their id.
		/// </summary>
		public void turn_result_register()
		{
			_turn_result._you = ((!_empty_flag) ? _unit_id : (-1));
			if ((BattleWork.byuunei_btl_at_sky_flag && _unit_id == 1) || (BattleWork.nahato_zyi_ga_battle_flag && _unit_id == 3))
			{
				_act_result.change_team_to_enemy();
			}
			_t_e_poison_damage_result._you = _turn_result._you;
		}

		public void turn_result_register2()
		{
			_turn_result._you = ((!_empty_flag) ? _unit_id : (-1));
			if ((BattleWork.byuunei_btl_at_sky_flag && _unit_id == 1) || (BattleWork.nahato_zyi_ga_battle_flag && _unit_id == 3))
			{
				_act_result.change_team_to_enemy();
			}
			_t_e_auto_heal_result._you = _turn_result._you;
			_t_e_form_heal_result._you = _turn_result._you;
			_t_e_last_result._you = _turn_result._you;
			_t_e_last_result._bad_status_act = check_condition_bst_0();
			_t_e_last_result._bad_status_blind = _blindness_flag;
			_t_e_last_result._bad_status_poison = _poison_flag;
			_t_e_last_result._bad_status_spirit = check_condition_bst_4();
			ActResult actResult = _t_e_last_result;
			int num2;
			if (is_hp_zero())
			{
				num2 = 2;
			}
			else if ((float)hp / (float)max_hp <= 0.25f)
			{
				num2 = 1;
			}
			else
			{
				num2 = 0;
			}
			actResult._helth = num2;
		}

		/// <summary>
		/// The turn result stores healing as a positive amount by negating the recorded value, so
		/// -40 becomes 40.
		/// </summary>
		private void set_auto_heal()
		{
			_turn_result._chisou_heal = -_act_result._value;
			_t_e_auto_heal_result._hit_flag = true;
			_t_e_auto_heal_result._value = _act_result._value;
		}

		private void set_poison_or_abyss_damage()
		{
			_turn_result._poison_or_abyss_damage = _act_result._value;
			_turn_result._lp_damage = _act_result._lp_damage;
			_t_e_poison_damage_result._hit_flag = true;
			_t_e_poison_damage_result._value = _act_result._value;
			_t_e_poison_damage_result._lp_damage = _act_result._lp_damage;
		}

		private void set_commander_heal()
		{
			_turn_result._commander_heal = -_act_result._value;
			_t_e_form_heal_result._hit_flag = true;
			_t_e_form_heal_result._value = _act_result._value;
		}

		/// <summary>
		/// Rebuilds the unit from a player record. It makes new sub-objects and runs init. Then it
		/// sets points, stats, levels, equipped skills and spells, weapons and armor, in an order
		/// that matters: equipment sets flags that init would clear, and _shin_mahou_tate_state
		/// reads those flags. Player numbers 29 and 8 set _boston_flag and _reoneed_flag. Speed is
		/// rolled after armor weight is known.
		/// </summary>
		public void setup(PlayerWork t)
		{
			_weapon_manager = new weapon_manager();
			_defense_manager = new defense_manager();
			_skill_equip = new skill_equip();
			_spell_equip = new spell_equip();
			_magic_shield = new magic_shield();
			_act_result = new ActResult();
			_turn_result = new TurnResult();
			_commander_act_units = new List<int>();
			_heal_chisou.reset();
			_equip_armor_id = new int[4];
			init();
			_player_or_enemy_id = t._number;
			_commander_ai_type = t._class;
			_empty_flag = false;
			_player_flag = true;
			_boston_flag = t._number == 29;
			_reoneed_flag = t._number == 8;
			PlayerWorkDefault playerWorkDefault = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[t._number];
			// Bits 1 and 2 of _sex add the MALE and FEMALE slayer marks, and both can be set.
			// equip_armor reads these marks, so they are added before armor.
			if ((playerWorkDefault._sex & 1) != 0)
			{
				_defense_manager.slayer_add(kind_id_slayer.MALE);
			}
			if ((playerWorkDefault._sex & 2) != 0)
			{
				_defense_manager.slayer_add(kind_id_slayer.FEMALE);
			}
			if (playerWorkDefault._slayer == 4)
			{
				_defense_manager.slayer_add(kind_id_slayer.UNDEAD);
			}
			point_set(t._hp_max, t._lp_max, t._waza_p_max, t._jyutu_p_max, t._lp, t._waza_p, t._jyutu_p);
			param_set(t._strength, t._dexterity, t._agility, t._endure, t._force, t._will, t._fascination);
			_enemy_skill_Lv = 0;
			_enemy_spell_Lv = 0;
			_rise_Lv_or_hirameki_type = t._grade;
			_hirameki_Lv = t._hirameki_type_id;
			skill_Lv_set(t._slash, t._beat, t._thrust, t._shoot, t._wrestle);
			spell_Lv_set(t._souryu, t._syuchoh, t._byakko, t._genbu, t._sun, t._moon);
			_skill_equip.setup(ref t._waza_equip);
			_spell_equip.setup(ref t._jyutu_equip);
			weapon_set_player(t._weapon0, t._weapon1, t._weapon2, t._weapon3);
			armor_set_for_player(t._armor0, t._armor1, t._armor2, t._armor3);
			// EQUIP_OK when the equipment just applied set either the ice sword flag or the fire
			// mantle flag.
			_magic_shield._shin_mahou_tate_state = (_ice_sword_equip_flag || _fire_mantle_equip_flag) ? kind_id_shin_mahou_tate.EQUIP_OK : kind_id_shin_mahou_tate.NONE;
			_commander_mode_flag = GameCore.m_battle._party_work._battle_mode == 1;
			if (BattleWork.hikae_chara_flag)
			{
				PartyWork partyWork = GameCore.m_partyWork;
				PlayerWork playerWork = GameCore.m_playerWork[partyWork._narabi[partyWork._party_number - 1]];
				zoufukuLv = playerWork._general_lv;
			}
			else
			{
				zoufukuLv = 0;
			}
			_cursorLine = t._cursorLine;
			_cursorPage = t._cursorPage;
			_menuScroll = t._menuScroll;
			_cursor_def_page = t._cursor_def_page;
			sp_reset();
			setup_before_command();
			_name = get_own_name();
		}

		/// <summary>
		/// Rebuilds the unit from a monster row. LP is 1, WP is 7 per skill level and JP is 8 per
		/// spell level, so skill level 5 gives 35 WP. Every weapon level equals the row's skill
		/// level, and every spell level equals its spell level. Shield, armor and the event HP
		/// scaling follow, and speed is rolled last.
		/// </summary>
		public void setup_enemy(int enemy_id)
		{
			bool flag = true;
			_weapon_manager = new weapon_manager();
			_defense_manager = new defense_manager();
			_skill_equip = new skill_equip();
			_spell_equip = new spell_equip();
			_magic_shield = new magic_shield();
			_act_result = new ActResult();
			_turn_result = new TurnResult();
			_commander_act_units = new List<int>();
			_heal_chisou.reset();
			_equip_armor_id = new int[4];
			init();
			DataStruct.Enemy.monster_base_data monster_base_data = DataTable.monster_base_data_table[enemy_id];
			_player_or_enemy_id = enemy_id;
			_honesty = monster_base_data._honesty;
			_empty_flag = false;
			_player_flag = false;
			_twice_act_flag = monster_base_data._twice_act_flag;
			_boston_flag = false;
			_general_flag = false;
			point_set(monster_base_data._hp, 1, monster_base_data._skill_Lv * 7, monster_base_data._spell_Lv * 8, 1, monster_base_data._skill_Lv * 7, monster_base_data._spell_Lv * 8);
			param_set(monster_base_data._strength, monster_base_data._dexterity, monster_base_data._agility, monster_base_data._endure, monster_base_data._force, monster_base_data._will, monster_base_data._fascination);
			_enemy_skill_Lv = monster_base_data._skill_Lv;
			_enemy_spell_Lv = monster_base_data._spell_Lv;
			_rise_Lv_or_hirameki_type = monster_base_data._rise_Lv;
			_hirameki_Lv = monster_base_data._hirameki_Lv;
			_defense_manager.slayer_add((kind_id_slayer)monster_base_data._slayer_id_0);
			_defense_manager.slayer_add((kind_id_slayer)monster_base_data._slayer_id_1);
			_heal_chisou.change_heal_chisou((kind_id_chisou)monster_base_data._heal_chisou, kind_id_item_armor.ZERO);
			_defense_manager.defense_kind_add((kind_id_defense)monster_base_data._special_attribute_id_0);
			_defense_manager.defense_kind_add((kind_id_defense)monster_base_data._special_attribute_id_1);
			boss_set(monster_base_data._boss_special_attr_id);
			skill_Lv_set(monster_base_data._skill_Lv, monster_base_data._skill_Lv, monster_base_data._skill_Lv, monster_base_data._skill_Lv, monster_base_data._skill_Lv);
			spell_Lv_set(monster_base_data._spell_Lv, monster_base_data._spell_Lv, monster_base_data._spell_Lv, monster_base_data._spell_Lv, monster_base_data._spell_Lv, monster_base_data._spell_Lv);
			weapon_set_enemy(monster_base_data._equip_weapon_id_0, monster_base_data._can_mutoudori_0, monster_base_data._equip_weapon_id_1, monster_base_data._can_mutoudori_1);
			// The row's shield id is shifted down by one, so a raw -1 becomes -2 and means no
			// shield.
			int shield_id = monster_base_data._equip_shield_id - 1;
			if (shield_id != -2)
			{
				if (shield_id == 87)
				{
					_use_wp_jp_twice_flag |= flag;
					_magic_shield.maou_no_tate = true;
				}
				_weapon_manager.setup(2, shield_id);
				DataStruct.Item.item_shield_data item_shield_data = DataTable.search_shield(shield_id);
				_defense_manager.shield_setup(item_shield_data._defense, item_shield_data._avoid_percent, item_shield_data._guarder_flag, item_shield_data._attack_attr);
				// Kinds 12 and 14 get shield type 1, or 3 for item 87; every other kind becomes
				// GUARDER.
				_defense_manager._shield._type = (((item_shield_data._kind_id == 12 || item_shield_data._kind_id == 14) ? true : false) ? ((shield.shield_type)((item_shield_data._item_id != 87) ? 1 : 3)) : shield.shield_type.GUARDER);
			}
			armor_set_for_enemy(monster_base_data._equip_armor_id_0, monster_base_data._equip_armor_id_1);
			_formation.setup();
			_zoufuku_Lv = 0;
			_zoufuku_persent = 1f;
			// For event battles listed here by zero-based id, max HP grows by 1/32 per 8 points of
			// _pc_counter, and then HP is refilled. Max HP 3200 with counter 16 gains 200.
			int event_battle_id = BattleWork.event_battle_id - 1;
			switch (event_battle_id)
			{
				case 7:
				case 14:
				case 17:
				case 19:
				case 20:
				case 25:
				case 29:
				case 80:
				case 81:
				case 82:
				case 92:
				case 93:
				case 94:
				case 95:
					max_hp += max_hp / 32 * (GameCore.m_partyWork._pc_counter / 8);
					hp = max_hp;
					break;
			}
			sp_reset();
			setup_before_command();
			_name = get_own_name();
		}

		/// <summary>
		/// Max values are set before current ones. The reduce flags mark lopsided pools: max WP of
		/// at least 45 + 10 * max JP, such as 45 WP with 0 JP, gives the WP discount, and the
		/// reverse gives the JP discount.
		/// </summary>
		public void point_set(int hp, int max_lp, int max_wp, int max_jp, int current_lp, int current_wp, int current_jp)
		{
			max_hp = hp;
			this.max_lp = max_lp;
			this.max_wp = max_wp;
			this.max_jp = max_jp;
			this.hp = hp;
			lp = current_lp;
			wp = current_wp;
			jp = current_jp;
			_use_wp_reduce_flag = max_wp >= 45 + 10 * max_jp;
			_use_jp_reduce_flag = max_jp >= 45 + 10 * max_wp;
		}

		public void param_set(int strength, int dexterity, int agility, int endure, int force, int will, int fascination)
		{
			this.strength = strength;
			this.dexterity = dexterity;
			this.agility = agility;
			this.endure = endure;
			this.force = force;
			this.will = will;
			this.fascination = fascination;
		}

		public void skill_Lv_set(int slash, int beat, int thrust, int shoot, int wrestle)
		{
			_skill_Lv.slash = slash;
			_skill_Lv.beat = beat;
			_skill_Lv.thrust = thrust;
			_skill_Lv.shoot = shoot;
			_skill_Lv.wrestle = wrestle;
		}

		public void spell_Lv_set(int souryu, int syuchoh, int byakko, int genbu, int sun, int moon)
		{
			_spell_Lv.chi.souryu = souryu;
			_spell_Lv.chi.syuchoh = syuchoh;
			_spell_Lv.chi.byakko = byakko;
			_spell_Lv.chi.genbu = genbu;
			_spell_Lv.ten.sun = sun;
			_spell_Lv.ten.moon = moon;
		}

		/// <summary>
		/// Ids whose bits 4..7 read 0x5, such as 80..95, are shields and set up the defense shield.
		/// Id 87 also doubles costs and raises _maou_no_tate. Other ids can set the no-heal, ice
		/// sword or doubled-cost flags, and id 79 in any slot sets _seihai_equip_flag.
		/// </summary>
		public void weapon_set_player(int weapon_0, int weapon_1, int weapon_2, int weapon_3)
		{
			bool flag = true;
			int[] array = new int[4] { weapon_0, weapon_1, weapon_2, weapon_3 };
			for (int i = 0; i < 4; i++)
			{
				_weapon_manager.setup(i, array[i]);
				if (array[i] == 79)
				{
					_seihai_equip_flag = true;
				}
				if ((array[i] & 0xF0) == 80)
				{
					if (array[i] == 87)
					{
						_use_wp_jp_twice_flag |= flag;
						_magic_shield.maou_no_tate = true;
					}
					DataStruct.Item.item_shield_data item_shield_data = DataTable.search_shield(array[i]);
					_defense_manager.shield_setup(item_shield_data._defense, item_shield_data._avoid_percent, item_shield_data._guarder_flag, item_shield_data._attack_attr);
					_defense_manager._shield._type = (((item_shield_data._kind_id == 12 || item_shield_data._kind_id == 14) ? true : false) ? ((shield.shield_type)((item_shield_data._item_id != 87) ? 1 : 3)) : shield.shield_type.GUARDER);
				}
				else
				{
					if (array[i] == 73)
					{
						_no_heal_flag = true;
					}
					_ice_sword_equip_flag |= array[i] == 27;
					_use_wp_jp_twice_flag |= array[i] == 37;
				}
			}
		}

		public void weapon_set_enemy(int weapon_0, bool weapon_0_mutoudori, int weapon_1, bool weapon_1_mutoudori)
		{
			_weapon_manager.setup(0, weapon_0, weapon_0_mutoudori);
			_weapon_manager.setup(1, weapon_1, weapon_1_mutoudori);
			if (weapon_0 == 73)
			{
				_no_heal_flag = true;
			}
			_ice_sword_equip_flag |= weapon_0 == 27;
			_use_wp_jp_twice_flag |= weapon_0 == 37;
			if (weapon_1 == 73)
			{
				_no_heal_flag = true;
			}
			_ice_sword_equip_flag |= weapon_1 == 27;
			_use_wp_jp_twice_flag |= weapon_1 == 37;
		}

		/// <summary>
		/// Applies each armor through equip_armor, which adds to defenses and weight, then records
		/// the ids that debug_disp prints.
		/// </summary>
		public void armor_set_for_player(int armor_0, int armor_1, int armor_2, int armor_3)
		{
			equip_armor(armor_0);
			equip_armor(armor_1);
			equip_armor(armor_2);
			equip_armor(armor_3);
			_equip_armor_id[0] = armor_0;
			_equip_armor_id[1] = armor_1;
			_equip_armor_id[2] = armor_2;
			_equip_armor_id[3] = armor_3;
		}

		public void armor_set_for_enemy(int armor_0, int armor_1)
		{
			equip_armor(armor_0);
			equip_armor(armor_1);
			_equip_armor_id[0] = armor_0;
			_equip_armor_id[1] = armor_1;
			_equip_armor_id[2] = -1;
			_equip_armor_id[3] = -1;
		}

		/// <summary>
		/// -1 means an empty slot, and ids 246..249 take the fixed path in equip_add_armor. Other
		/// armor adds its defenses, ORs in immunities and flags, sets stat bonuses, adds weight and
		/// may change the heal chisou. An ABYSS chisou also sets _heal_half_flag. Some ids halve
		/// base fascination, two of them only for the matching sex mark.
		/// </summary>
		private void equip_armor(int id)
		{
			bool flag = true;
			if (id == -1)
			{
				return;
			}
			if (PrivaRia.Math.is_in(id, 246, 249))
			{
				equip_add_armor(id);
				return;
			}
			DataStruct.Item.item_armor_data item_armor_data = DataTable.search_armor(id);
			_defense_manager._slash += item_armor_data._slash_defense;
			_defense_manager._beat += item_armor_data._beat_defense;
			_defense_manager._thrust += item_armor_data._thrust_defense;
			_defense_manager._shoot += item_armor_data._shoot_defense;
			_defense_manager._heat += item_armor_data._heat_defense;
			_defense_manager._cold += item_armor_data._cold_defense;
			_defense_manager._thunder += item_armor_data._thunder_defense;
			_defense_manager._magic += item_armor_data._magic_defense;
			_invalid_death_flag |= item_armor_data._invalid_death_flag;
			_invalid_stone_flag |= item_armor_data._invalid_stone_flag;
			_invalid_paralysis_flag |= item_armor_data._invalid_paralysis_flag;
			_invalid_sleep_flag |= item_armor_data._invalid_sleep_flag;
			_invalid_blindness_flag |= item_armor_data._invalid_blindness_flag;
			_invalid_spirit_flag |= item_armor_data._invalid_spirit_flag;
			_invalid_poison_flag |= item_armor_data._invalid_poison_flag;
			_invalid_stun_flag |= item_armor_data._invalid_stun_flag;
			_strength.bonus_value_set(item_armor_data._bonus_strength);
			_dexterity.bonus_value_set(item_armor_data._bonus_dexterity);
			_agility.bonus_value_set(item_armor_data._bonus_agility);
			_endure.bonus_value_set(item_armor_data._bonus_endure);
			_force.bonus_value_set(item_armor_data._bonus_force);
			_will.bonus_value_set(item_armor_data._bonus_will);
			_fascination.bonus_value_set(item_armor_data._bonus_fascination);
			_armor_weight += item_armor_data._weight;
			_heal_chisou.change_heal_chisou(item_armor_data._chisou_heal.heal_chisou_id, (kind_id_item_armor)item_armor_data._kind_id);
			if (item_armor_data._chisou_heal.heal_chisou_id == kind_id_chisou.ABYSS)
			{
				_heal_half_flag = true;
			}
			_defense_manager.defense_kind_add(item_armor_data.get_attack_kind_bit());
			if (id == 135 || id == 215)
			{
				_genbu_power_up_flag |= flag;
			}
			if (id == 155)
			{
				_sun_power_up_flag |= flag;
			}
			if (id == 156 || id == 201)
			{
				_moon_power_up_flag |= flag;
			}
			if (id == 169 && (_defense_manager._slayer_bit & judge_bit_slayer.MALE) != 0)
			{
				_fascination._base_value /= 2;
			}
			if (id == 173 && (_defense_manager._slayer_bit & judge_bit_slayer.FEMALE) != 0)
			{
				_fascination._base_value /= 2;
			}
			if (id == 221)
			{
				_fascination._base_value /= 2;
			}
			_auto_heal_equip_flag |= item_armor_data._regene_flag;
			_silver_hand_equip_flag |= id == 191;
			_fire_mantle_equip_flag |= id == 136;
			_use_wp_jp_twice_flag |= id == 102;
			if (id == 217)
			{
				_no_heal_flag = true;
			}
		}

		/// <summary>
		/// Write-only. It stores the level and derives the multiplier through an int step, keeping
		/// two decimals; level 10 gives 1.07.
		/// </summary>
		public int zoufukuLv
		{
			set
			{
				_zoufuku_Lv = value;
				int num = (int)((1f + (float)_zoufuku_Lv / 128f) * 100f);
				_zoufuku_persent = (float)num / 100f;
			}
		}

		/// <summary>
		/// Rolls 2 * attack speed + Sys.Rand(0, attack speed + 1) + 1, so attack speed 40 gives 81
		/// plus the roll. The value goes through the sp setter, so the 0..300 clamp or the unit-5
		/// rule applies, and the clamped value is kept as the base. Enemies then add max(dungeon
		/// level - command ability, 0).
		/// </summary>
		public void sp_reset()
		{
			_sp_base = attack_speed * 2 + Sys.Rand(0, Mathf.Max(attack_speed, 0) + 1) + 1;
			sp = _sp_base;
			_sp_base = sp;
			if (!_player_flag)
			{
				int num = Mathf.Max(BattleWork.dungeon_level - BattleWork.command_ability, 0);
				_sp += num;
				sp = _sp;
			}
		}

		/// <summary>
		/// Adds 5 when the given side differs from this unit's side, unless speed is locked.
		/// </summary>
		public void sp_correction(bool player_flag)
		{
			if (!_sp_unchangeable)
			{
				_sp += ((_player_flag != player_flag) ? 5 : 0);
				sp = _sp;
			}
		}

		public void sp_add(int value)
		{
			if (!_sp_unchangeable)
			{
				_sp += value;
				sp = _sp;
			}
		}

		/// <summary>
		/// Turns this slot into a virtual group unit. It is marked empty, so is_live is false for
		/// it, and it takes the members' average speed, locked. The member list is taken by
		/// reference, not copied.
		/// </summary>
		public void setup_form_skill_unit(int avr_sp, List<int> units)
		{
			_empty_flag = true;
			_act_end_flag = false;
			sp = avr_sp;
			_sp_unchangeable = true;
			_commander_act_units = units;
		}

		public void setup_form_spell_data(SpellActCount sac)
		{
			_spell_acter_data = sac;
		}

		/// <summary>
		/// Multiplies max HP by scale and refills HP.
		/// </summary>
		public void hp_scale(int scale)
		{
			max_hp *= scale;
			hp = max_hp;
		}

		/// <summary>
		/// Adds defense-kind bits for the boss id, and ids 1..6 also replace the heal chisou. Id 7
		/// changes defenses only, and any other id adds nothing.
		/// </summary>
		private void boss_set(int boss_sp_id)
		{
			judge_bit_defense judge_bit_defense2 = (judge_bit_defense)0;
			switch (boss_sp_id)
			{
				case 1:
					judge_bit_defense2 |= judge_bit_defense.SONIC;
					_heal_chisou.change_heal_chisou(kind_id_chisou.ABYSS, kind_id_item_armor.ZERO);
					break;
				case 2:
					judge_bit_defense2 |= judge_bit_defense.FLYING;
					judge_bit_defense2 |= judge_bit_defense.SONIC;
					judge_bit_defense2 |= judge_bit_defense.THROW;
					_heal_chisou.change_heal_chisou(kind_id_chisou.SOURYU, kind_id_item_armor.ZERO);
					break;
				case 3:
					judge_bit_defense2 |= judge_bit_defense.SONIC;
					_heal_chisou.change_heal_chisou(kind_id_chisou.SYUCHOH, kind_id_item_armor.ZERO);
					break;
				case 4:
					judge_bit_defense2 |= judge_bit_defense.SONIC;
					_heal_chisou.change_heal_chisou(kind_id_chisou.BYAKKO, kind_id_item_armor.ZERO);
					break;
				case 5:
					judge_bit_defense2 |= judge_bit_defense.SONIC;
					judge_bit_defense2 |= judge_bit_defense.WATER;
					_heal_chisou.change_heal_chisou(kind_id_chisou.GENBU, kind_id_item_armor.ZERO);
					break;
				case 6:
					judge_bit_defense2 |= judge_bit_defense.FLYING;
					judge_bit_defense2 |= judge_bit_defense.GAZE;
					judge_bit_defense2 |= judge_bit_defense.SONIC;
					judge_bit_defense2 |= judge_bit_defense.THROW;
					judge_bit_defense2 |= judge_bit_defense.WATER;
					_heal_chisou.change_heal_chisou(kind_id_chisou.ABYSS, kind_id_item_armor.ZERO);
					break;
				case 7:
					judge_bit_defense2 |= judge_bit_defense.GAZE;
					judge_bit_defense2 |= judge_bit_defense.SONIC;
					break;
			}
			_defense_manager.defense_kind_add(judge_bit_defense2);
		}

		/// <summary>
		/// Each of these four ids adds 3 to every defense and one +5 bonus. 246 gives will (plus
		/// fascination for player 4), 247 force with half JP cost, 248 strength with half WP cost,
		/// and 249 dexterity with _gokui_well_flag.
		/// </summary>
		private void equip_add_armor(int id)
		{
			_defense_manager._slash += 3;
			_defense_manager._beat += 3;
			_defense_manager._thrust += 3;
			_defense_manager._shoot += 3;
			_defense_manager._heat += 3;
			_defense_manager._cold += 3;
			_defense_manager._thunder += 3;
			_defense_manager._magic += 3;
			if (id == 246)
			{
				_will.bonus_value_set(5);
				if (_player_or_enemy_id == 4)
				{
					_fascination.bonus_value_set(5);
				}
			}
			if (id == 247)
			{
				_force.bonus_value_set(5);
				_use_jp_half_flag = true;
			}
			if (id == 248)
			{
				_strength.bonus_value_set(5);
				_use_wp_half_flag = true;
			}
			if (id == 249)
			{
				_dexterity.bonus_value_set(5);
				_gokui_well_flag = true;
			}
		}
	}
}
