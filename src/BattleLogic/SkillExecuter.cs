/*
 * Turns one detailed command into one BattleAction. init must run before make_exec_list, because
 * the list's lambdas drive the single Skill_1on1_Executer that init creates, and setup_unit and
 * setup_order must run before exec. exec first picks the targets and may swap in the skill that
 * HiramekiCalc.hirameki_judge returns. It then charges WP/JP and fills the action's header. For
 * each target it re-configures the shared executer, queues the routine's steps, runs them and
 * collects an ActResult. The action is appended to BattleWork.decide_actions, while a consumable's
 * loss waits for item_lost.
 */
using System;
using System.Collections.Generic;
using DataStruct.Skill;

namespace BattleLogic
{
	/// <summary>
	/// 技を実行するオブジェクト. 詳細コマンド 1 件を、対象ごとに Skill_1on1_Executer で解決し、
	/// 結果を 1 件の BattleAction にまとめて BattleWork.decide_actions に積む.
	/// ルーチン番号は TinyDataTable.exec_routine_name_table の並び (表の添字 - 1).
	/// </summary>
	public class SkillExecuter
	{
		public BattleAction _one_skills_act;		// 実行中の技の結果

		/// <summary>
		/// Reused for every target of every exec; each target repeats the setup calls and
		/// list_clear before its steps are queued.
		/// </summary>
		private Skill_1on1_Executer _one;			// 1 対 1 の解決
		/// <summary>
		/// Indexed by the skill's _routine; exec falls back to entry 23, which queues nothing, when
		/// the routine is out of range.
		/// </summary>
		private Action[] _exec_list;				// ルーチンごとの処理手順
		private BattleUnitManager _unit_all_mng;
		private BattleUnitManager _player_mng;
		private BattleUnitManager _enemy_mng;
		private DetailCommand _dc;
		/// <summary>
		/// Set by exec when a player uses an _item_lost skill; item_lost applies the loss and
		/// clears it.
		/// </summary>
		private BattleUnit _lost_acter;				// 消耗品を使った行動者
		private int _lost_slot;
		/// <summary>
		/// Sum of _hit_cnt over a player acter's hits on non-players; each exec resets it.
		/// </summary>
		private int _players_hit_num;
		/// <summary>
		/// Set by last_btl_climax and never cleared in this class, not even by init.
		/// </summary>
		private bool _last_btl_climax_flag;

		/// <summary>
		/// Must run before make_exec_list, whose lambdas capture the _one created here; calling
		/// init again later leaves the list driving the old executer.
		/// </summary>
		public void init()
		{
			_one = new Skill_1on1_Executer();
			_one.initialize();
			_one_skills_act = new BattleAction();
			_lost_acter = null;
			_players_hit_num = 0;
		}

		/// <summary>
		/// 実行リスト(ルーチン順)を作成
		/// </summary>
		public void make_exec_list()
		{
			// A local copy, so every lambda captures this executer instead of reading _one when
			// invoked.
			Skill_1on1_Executer e = _one;
			// attack queues the attack-kind judge plus the mikiri, magic shield, shield guard and
			// counter steps; spell queues only the judge and the magic shield.
			Action attack = () => { e.add_attack_kind_judge(); e.add_mikiri_calc(); e.add_masic_shield_calc(); e.add_shield_guard_calc(); e.add_counter_calc(); };
			Action spell = () => { e.add_attack_kind_judge(); e.add_masic_shield_calc(); };
			// Shared actions serve several routine numbers, so editing one changes all of them;
			// strength, for example, is entries 0, 26, 35, 42 and 44.
			Action strength = () => { attack(); e.add_hit_calc_weapon_slash_club_spear(); e.add_additional_effect_calc(); e.add_damage_weapon_strength(); };
			Action magic_weapon = () => { attack(); e.add_hit_calc_weapon_slash_club_spear(); e.add_additional_effect_calc(); e.add_damage_magic_weapon(); };
			Action heal = () => { e.add_damage_hp_heal(); };
			Action suction = () => { spell(); e.add_badstatus_calc_hp_suction(); e.add_damage_suction(); };
			Action shield_set = () => { e.add_exec_22_magic_shield_set(); };
			Action spell_damage = () => { spell(); e.add_additional_effect_calc(); e.add_damage_spell_basic(); };
			Action badstatus = () => { spell(); e.add_badstatus_calc_basic(); e.add_exec_14_badstatus(); };
			Action param_up = () => { e.add_exec_17_param_up(); };
			Action support_set = () => { e.add_exec_21_support_skill_set(); };
			Action none = () => { };
			// Entry i is routine i; with 52 entries (0 to 51), exec sends any _routine below 0 or
			// above 51 to entry 23.
			_exec_list = new Action[]
			{
				strength,																												// 0 力技
				() => { attack(); e.add_hit_calc_weapon_axe(); e.add_additional_effect_calc(); e.add_damage_weapon_strength(); },		// 1 斧技
				() => { attack(); e.add_hit_calc_weapon_rapier_shoot(); e.add_additional_effect_calc(); e.add_damage_weapon_dexterity(); },	// 2 器用系技
				() => { attack(); e.add_hit_calc_wrestle(); e.add_additional_effect_calc(); e.add_damage_wrestle_basic(); },			// 3 体術
				heal,																													// 4 ポーション
				() => { e.add_attack_kind_judge(); e.add_masic_shield_calc(); e.add_shield_guard_calc(); e.add_hit_calc_weapon_slash_club_spear(); e.add_damage_counter(); },	// 5 カウンター
				() => { attack(); e.add_hit_calc_weapon_slash_club_spear(); e.add_additional_effect_calc(); e.add_damage_earth_quake(); },	// 6 グランドスラム
				magic_weapon,																											// 7 マジックウェポン
				magic_weapon,																											// 8 ブレスウェポン
				() => { attack(); e.add_hit_calc_weapon_slash_club_spear(); e.add_additional_effect_calc(); e.add_damage_endure_skill(); },	// 9 切り札
				heal,																													// 10 HP回復
				() => { attack(); e.add_hit_calc_weapon_slash_club_spear(); e.add_damage_weapon_strength(); },						// 11 無刀取り
				spell_damage,																											// 12 ダメージ魔法
				() => { spell(); e.add_damage_windaato(); },																		// 13 マジックミサイル
				badstatus,																												// 14 ステータス変化
				() => { spell(); e.add_badstatus_calc_basic(); e.add_exec_15_param_down(); },										// 15 能力値低下
				() => { attack(); e.add_hit_calc_weapon_slash_club_spear(); e.add_additional_effect_calc(); e.add_damage_twin_spike(); },	// 16 連続攻撃
				param_up,																												// 17 能力値上昇
				spell_damage,																											// 18 大津波
				() => { e.add_exec_19_miracle(); },																					// 19 ミラクル
				support_set,																											// 20 武器変身
				support_set,																											// 21 特殊変身
				shield_set,																												// 22 魔法盾セット
				none,																													// 23 魔法盾発動
				() => { spell(); e.add_badstatus_calc_hp_percentage_damage(); e.add_damage_hp_percentage_damage(); },				// 24 HP倍率攻撃
				() => { attack(); e.add_hit_calc_death_slayer(); e.add_additional_effect_calc(); e.add_damage_weapon_strength(); },	// 25 種族殺し
				strength,																												// 26 分身攻撃
				suction,																												// 27 HP吸収(単体)
				suction,																												// 28 HP吸収(全体)
				() => { spell(); e.add_badstatus_calc_lp_attack(); e.add_lp_damage(); },											// 29 生命力攻撃
				shield_set,																												// 30 パワーウォールセット
				none,																													// 31 パワーウォール発動
				() => { e.add_badstatus_calc_fascination_skill(); e.add_exec_32_temptation_skill(); },								// 32 異性攻撃
				() => { attack(); e.add_hit_calc_throw_skill(); e.add_additional_effect_calc(); e.add_damage_throw_skill(); },		// 33 体術(投げ)
				() => { attack(); e.add_hit_calc_weapon_slash_club_spear(); e.add_exec_34_fatal_slayer_skill(); },					// 34 武器必殺攻撃
				strength,																												// 35 ワルキューレ
				() => { spell(); e.add_badstatus_calc_act_controll(); },															// 36 クイックタイム
				none,																													// 37 グランドスラムセット
				() => { spell(); e.add_badstatus_calc_basic(); e.add_insanity(); },													// 38 インサニティ
				none,																													// 39 集気法取得
				() => { attack(); e.add_hit_calc_throw_skill(); e.add_damage_throw_skill(); },										// 40 ジャイアントスィング
				() => { spell(); e.add_damage_item(); },																			// 41 マジックアイテム
				strength,																												// 42 グウェインアタック
				param_up,																												// 43 エンジン全開
				strength,																												// 44 連続攻撃その2
				() => { spell(); e.add_badstatus_calc_stone_death_ashibarai(); e.add_exec_14_badstatus(); },						// 45 即死攻撃
				() => { spell(); e.add_badstatus_calc_stone_death_ashibarai(); e.add_exec_34_fatal_slayer_skill(); },				// 46 種族支配
				none,																													// 47 闇の翼 / 光の翼
				none,																													// 48 獣魔の翼
				badstatus,																												// 49 ハウリング
				none,																													// 50 エクリプス
				() => { attack(); e.add_hit_calc_weapon_rapier_shoot(); e.add_damage_weapon_dexterity(); },							// 51 陣形弓技
			};
		}

		/// <summary>
		/// Must come before exec: the all-units manager is indexed by unit id, and the player and
		/// enemy managers supply each side's candidates.
		/// </summary>
		public void setup_unit(BattleUnitManager unit_all_mng, BattleUnitManager player_mng, BattleUnitManager enemy_mng)
		{
			_unit_all_mng = unit_all_mng;
			_player_mng = player_mng;
			_enemy_mng = enemy_mng;
		}

		public void setup_order(DetailCommand dc)
		{
			_dc = dc;
		}

		/// <summary>
		/// 設定された詳細コマンドを実行する
		/// </summary>
		public void exec()
		{
			BattleUnit acter = _unit_all_mng[_dc._me];
			BattleSkillObject skill = _dc._skill;
			int skill_id = _dc._skill_id;
			int slot = _dc._cur_col;
			_players_hit_num = 0;
			_lost_acter = null;

			// 復活の割り込みは、実行したら待ちから外す
			if (skill_id == 183)
			{
				GameCore.m_battle._internal_calc._t_e_revive.Remove(acter._unit_id);
			}

			// An empty target list skips the hirameki check and the loop, so the action is still
			// queued with no results.
			List<BattleUnit> targets = decide_targets(acter, skill);

			// 閃き (プレイヤーの武器技のみ)
			int hirameki_you = -1;
			_one._hirameki_flag = false;
			// Only a player using a kind-0 skill from a slot accepted by is_in(slot, 0, 3) against
			// a non-player first target is judged; a negative new_id keeps the original skill.
			if (acter._player_flag && skill._player_or_enemy_or_form == 0 && PrivaRia.Math.is_in(slot, 0, 3) && targets.Count > 0 && !targets[0]._player_flag)
			{
				int new_id = new HiramekiCalc().hirameki_judge(skill_id, slot, acter, targets[0]._hirameki_Lv);
				if (new_id >= 0)
				{
					// From here on, the new skill drives the cost, the animation and every
					// target's steps; hirameki_you marks only the first result actually produced.
					skill = new BattleSkillObject();
					skill.setup(DataTable.skill_player_table[new_id]);
					skill_id = new_id;
					_one._hirameki_flag = true;
					hirameki_you = acter._unit_id;
				}
			}

			// 消費
			if (skill._player_or_enemy_or_form != 2)
			{
				if (skill._use_wp > 0) acter.wp_use(acter.use_wp_calc(skill_id));
				if (skill._use_jp > 0) acter.jp_use(acter.use_jp_calc(skill_id));
			}

			BattleAction ba = _one_skills_act = new BattleAction();
			ba._me.Add(acter._unit_id);
			ba._skill_id = skill_id;
			ba._acter_name = acter.get_own_name();
			ba._animationType = skill._player_or_enemy_or_form;
			set_animation(ba, skill._player_or_enemy_or_form, skill_id);
			ba._me_bad_status_act.Add(acter.check_condition_bst_0());
			ba._me_bad_status_blind.Add(acter._blindness_flag);
			ba._me_bad_status_poison.Add(acter._poison_flag);
			ba._me_bad_status_spirit.Add(acter.check_condition_bst_4());
			// 2 for an acter at zero HP, else 0, matching BTL_DEFINE.helth FLOOR and NORMAL.
			ba._me_helth.Add(acter.is_hp_zero() ? 2 : 0);

			// Example: _routine 12 runs spell_damage, while 60 or -1 becomes 23 and queues only
			// add_done.
			int routine = (skill._routine >= 0 && skill._routine < _exec_list.Length) ? skill._routine : 23;
			_one._counter_cansel_flag = false;
			foreach (BattleUnit target in targets)
			{
				ActResult ar = new ActResult();
				_one.setup_act_result(ar);
				_one.setup_acter(acter);
				_one.setup_target(target);
				_one.setup_use_act_table_id(slot);
				_one.setup_skill(skill, skill_id);
				_one.list_clear();
				// Formation skills whose routine is in attack_skill_routine_id_table bypass
				// _exec_list and run a fixed judge, shield and form-damage sequence, spell or
				// weapon by _spell_fusion_flag.
				if (skill._formation_skill_flag && Array.IndexOf(TinyDataTable.attack_skill_routine_id_table, skill._routine) >= 0)
				{
					_one.add_attack_kind_judge();
					_one.add_masic_shield_calc();
					if (skill._spell_fusion_flag) _one.add_damage_spell_form(); else _one.add_damage_weapon_strength_form();
				}
				else
				{
					_exec_list[routine].Invoke();
				}
				_one.add_done();
				_one.exec();
				// A target whose run sets _none_exec_flag yields no result and cannot take the
				// hirameki mark.
				if (_one._none_exec_flag)
				{
					continue;
				}
				if (hirameki_you != -1)
				{
					ar._hirameki = hirameki_you;
					hirameki_you = -1;
				}
				if (acter._player_flag && !target._player_flag)
				{
					_players_hit_num += _one._hit_cnt;
				}
				ba.AddActResult(ar);
			}

			// The loss waits for item_lost; because exec clears _lost_acter at its start, a loss
			// not applied before the next exec is dropped.
			if (skill._item_lost && acter._player_flag)
			{
				_lost_acter = acter;
				_lost_slot = slot;
			}
			BattleWork.decide_actions.Add(ba);
		}

		/// <summary>
		/// 行動後、消耗品を失う
		/// </summary>
		public void item_lost()
		{
			if (_lost_acter == null)
			{
				return;
			}
			_lost_acter._weapon_manager.lost(_lost_slot);
			_lost_acter = null;
		}

		public int get_players_hit_num()
		{
			return _players_hit_num;
		}

		/// <summary>
		/// ラスボス最後の暴走. 以後ボスの技は生きているプレイヤー全員を狙う.
		/// </summary>
		public void last_btl_climax()
		{
			// For every later exec, the non-player unit whose id equals
			// BattleWork.MONSTER_ID_OFFSET targets every qualifying unit on the side of _you.
			_last_btl_climax_flag = true;
		}

		// 対象を決める. 全体技は陣営全員、倒れた相手は同じ陣営の別の相手に変える.
		private List<BattleUnit> decide_targets(BattleUnit acter, BattleSkillObject skill)
		{
			List<BattleUnit> list = new List<BattleUnit>();
			if (skill._main_target == (int)kind_id_skill_main_target.MYSELF || _dc._you < 0)
			{
				list.Add(acter);
				return list;
			}
			// Ids below MONSTER_ID_OFFSET are players. On the other side only living units
			// qualify, and on the acter's own side can_target decides. Example: a player acter
			// with _you at or above the offset picks among living enemies.
			bool player_side = _dc._you < BattleWork.MONSTER_ID_OFFSET;
			BattleUnitManager side = player_side ? _player_mng : _enemy_mng;
			bool opponent = player_side != acter._player_flag;
			if (skill._all_flag || (_last_btl_climax_flag && !acter._player_flag && acter._unit_id == BattleWork.MONSTER_ID_OFFSET))
			{
				foreach (BattleUnit u in side.get_all())
				{
					if (opponent ? u.is_live() : u.can_target()) list.Add(u);
				}
				return list;
			}
			BattleUnit main = _unit_all_mng[_dc._you];
			// A main target that no longer qualifies is swapped for a random live unit of that
			// side; with none left (id below 0), the list comes back empty.
			if (opponent ? !main.is_live() : !main.can_target())
			{
				int id = side.get_random_live_unit_id();
				if (id < 0)
				{
					return list;
				}
				main = _unit_all_mng[id];
			}
			list.Add(main);
			// REAR or ROW sub targets are added when they are live and not already listed, on
			// either side.
			if (skill._sub_target == (int)kind_id_skill_sub_target.REAR || skill._sub_target == (int)kind_id_skill_sub_target.ROW)
			{
				List<BattleUnit> sub = skill._sub_target == (int)kind_id_skill_sub_target.REAR ? side.get_subtarget_rear(main) : side.get_subtarget_row(main);
				foreach (BattleUnit u in sub)
				{
					if (!list.Contains(u) && u.is_live()) list.Add(u);
				}
			}
			return list;
		}

		// 演出番号と技名
		private static void set_animation(BattleAction ba, int kind, int skill_id)
		{
			// Kind 2 uses the skill id as the animation number and takes the name from
			// formSkillDataList; kind 1 reads the enemy table and other kinds the player table,
			// each taking the first _animationNum. An id outside its table leaves the name unset.
			if (kind == 2)
			{
				ba._animationNum = skill_id;
				if (PrivaRia.Math.is_in(skill_id, 0, BattleDataList.formSkillDataList.Count - 1))
				{
					ba._skillName = BattleDataList.formSkillDataList[skill_id].nameJpn;
				}
				return;
			}
			if (kind == 1)
			{
				if (PrivaRia.Math.is_in(skill_id, 0, EnemyBattleSkillDataTable.EnemyBattleSkillTable.Length - 1))
				{
					ba._animationNum = EnemyBattleSkillDataTable.EnemyBattleSkillTable[skill_id]._animationNum[0];
					ba._skillName = EnemyBattleSkillDataTable.EnemyBattleSkillTable[skill_id]._skillName;
				}
				return;
			}
			if (PrivaRia.Math.is_in(skill_id, 0, BattleSkillDataTable.BattleSkillTable.Length - 1))
			{
				ba._animationNum = BattleSkillDataTable.BattleSkillTable[skill_id]._animationNum[0];
				ba._skillName = BattleSkillDataTable.BattleSkillTable[skill_id]._skillName;
			}
		}
	}
}
