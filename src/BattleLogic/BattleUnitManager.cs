/*
 * Keeps a shared array of BattleUnit and answers battle queries over it: filtered lists of unit
 * ids or units, enemy-AI target picks, sub-target sets for area hits, front-row flags for monster
 * layouts, and the formation-bonus check. Many methods also read global state
 * (GameCore.m_partyWork._formation, GameCore.m_battle, BattleWork flags, layout id and
 * monster_list), so the same array can give different answers as battle state changes. setup must
 * run first, because every query dereferences _units. Player units are addressed at indices 0-4;
 * enemy code addresses _units[10 + i] and maps an enemy id to a monster_list index by subtracting
 * 10. Target pickers return -1 when no unit qualifies, and many of them log their candidates to
 * BattleWork.dm_target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataStruct;
using PrivaRia;
using UnityEngine;

namespace BattleLogic
{
	public class BattleUnitManager
	{
		/// <summary>
		/// Holds the caller's array reference, not a copy, so writes through the indexer or
		/// set_unit are also visible to whoever passed the array to setup.
		/// </summary>
		private BattleUnit[] _units;

		public BattleUnitManager()
		{
		}

		/// <summary>
		/// Stores the reference without validation; a null array only fails later, on the first
		/// query that touches _units.
		/// </summary>
		public void setup(BattleUnit[] member)
		{
			_units = member;
		}

		public BattleUnit this[int i]
		{
			get { return _units[i]; }
			set { _units[i] = value; }
		}

		public void set_unit(int id, BattleUnit u)
		{
			_units[id] = u;
		}

		public bool is_live_anyone()
		{
			// True when at least one unit reports is_live; an empty array gives false.
			return _units.Any((BattleUnit it) => it.is_live());
		}

		public bool is_live_all()
		{
			// Ignores _units and checks the first N player units of GameCore.m_battle, where N is
			// the party size of the current formation. flag starts false when N is 0, so an empty
			// formation never counts as all alive. Example: with N = 3 and unit 1 down, true &
			// false & true gives false.
			int num = TinyMethods.get_formation_party_number((kind_id_formation_name)GameCore.m_partyWork._formation);
			bool flag = num != 0;
			BattleUnit[] array = GameCore.m_battle._unit_players;
			for (int i = 0; i < num; i++)
			{
				flag &= array[i].is_live();
			}
			return flag;
		}

		public void resister_turn_result()
		{
		}

		public int[] find_forward_list()
		{
			List<int> list = new List<int>();
			foreach (BattleUnit battleUnit in _units)
			{
				// A unit is eligible only if its slot is not empty, it is not a general and it has
				// joined; the same filter recurs in most list methods below.
				if (!battleUnit._empty_flag && !battleUnit._general_flag && !battleUnit._is_not_join_flag && battleUnit._pos_forward_flag)
				{
					list.Add(battleUnit._unit_id);
				}
			}
			return list.ToArray();
		}

		public int[] find_forward_list_enemy()
		{
			List<int> list = new List<int>();
			foreach (BattleUnit battleUnit in _units)
			{
				if (!battleUnit._empty_flag && !battleUnit._general_flag && !battleUnit._is_not_join_flag && battleUnit._pos_forward_flag)
				{
					// Returns _unit_id % 10, so enemy id 12 is reported as 2 and player id 3 stays
					// 3.
					list.Add(battleUnit._unit_id % 10);
				}
			}
			return list.ToArray();
		}

		public int[] find_rear_list()
		{
			List<int> list = new List<int>();
			foreach (BattleUnit battleUnit in _units)
			{
				if (!battleUnit._empty_flag && !battleUnit._general_flag && !battleUnit._is_not_join_flag && !battleUnit._pos_forward_flag)
				{
					// Rear-row counterpart of find_forward_list, but it collects
					// _player_or_enemy_id instead of _unit_id.
					list.Add(battleUnit._player_or_enemy_id);
				}
			}
			return list.ToArray();
		}

		public int[] find_same_colmun_list(int id)
		{
			List<int> list = new List<int>();
			// Array.Find yields null for an unknown id, so this read throws;
			// find_same_colmun_unit_list returns null in that case instead. The result includes
			// the unit itself when it is eligible.
			bool forward_flag = Array.Find(_units, (BattleUnit x) => x._unit_id == id)._pos_forward_flag;
			foreach (BattleUnit battleUnit in _units)
			{
				if (!battleUnit._empty_flag && !battleUnit._general_flag && !battleUnit._is_not_join_flag && battleUnit._pos_forward_flag == forward_flag)
				{
					list.Add(battleUnit._unit_id);
				}
			}
			return list.ToArray();
		}

		public List<BattleUnit> find_active_unit_list()
		{
			List<BattleUnit> list = new List<BattleUnit>();
			foreach (BattleUnit battleUnit in _units)
			{
				if (battleUnit.can_act())
				{
					list.Add(battleUnit);
				}
			}
			return list;
		}

		public List<BattleUnit> find_join_unit_list()
		{
			List<BattleUnit> list = new List<BattleUnit>();
			foreach (BattleUnit battleUnit in _units)
			{
				if (!battleUnit._is_not_join_flag)
				{
					list.Add(battleUnit);
				}
			}
			return list;
		}

		public List<BattleUnit> get_all()
		{
			// ToList copies the array into a new list, so adding or removing entries leaves _units
			// unchanged; the BattleUnit objects themselves are shared.
			return _units.ToList();
		}

		/// <summary>
		/// Picks a player id in priority order. Formations 3, 8 and 18 first try two fixed slots,
		/// each only if its LP is not zero (formation 8 tries 3, then 4). Next comes the first
		/// eligible unit that formation_pos_data_table marks as forward and that still has LP. Last
		/// comes any eligible unit with LP left. Otherwise it returns -1.
		/// </summary>
		public int find_forward_unit_id_list_routine32_player()
		{
			List<BattleUnit> list = new List<BattleUnit>();
			int formation = GameCore.m_partyWork._formation;
			switch (formation)
			{
			case 3:
				if (!_units[1].is_lp_zero())
				{
					return 1;
				}
				if (!_units[2].is_lp_zero())
				{
					return 2;
				}
				break;
			case 8:
				if (!_units[3].is_lp_zero())
				{
					return 3;
				}
				if (!_units[4].is_lp_zero())
				{
					return 4;
				}
				break;
			case 18:
				if (!_units[2].is_lp_zero())
				{
					return 2;
				}
				if (!_units[3].is_lp_zero())
				{
					return 3;
				}
				break;
			}
			foreach (BattleUnit battleUnit in _units)
			{
				if (!battleUnit._empty_flag && !battleUnit._general_flag && !battleUnit._is_not_join_flag && DataTable.formation_pos_data_table[GameCore.m_partyWork._formation, battleUnit._unit_id].is_forward() && !battleUnit.is_lp_zero())
				{
					return battleUnit._unit_id;
				}
			}
			if (list.Count == 0)
			{
				foreach (BattleUnit battleUnit2 in _units)
				{
					if (!battleUnit2._empty_flag && !battleUnit2._general_flag && !battleUnit2._is_not_join_flag && !battleUnit2.is_lp_zero())
					{
						return battleUnit2._unit_id;
					}
				}
			}
			return -1;
		}

		public List<BattleUnit> find_forward_unit_list()
		{
			List<BattleUnit> list = new List<BattleUnit>();
			foreach (BattleUnit battleUnit in _units)
			{
				if (!battleUnit._empty_flag && !battleUnit._general_flag && !battleUnit._is_not_join_flag && battleUnit._pos_forward_flag)
				{
					list.Add(battleUnit);
				}
			}
			return list;
		}

		public List<BattleUnit> find_forward_live_unit_list()
		{
			List<BattleUnit> list = new List<BattleUnit>();
			foreach (BattleUnit battleUnit in _units)
			{
				// Same as find_forward_unit_list, plus an is_live check, so downed front-row units
				// are left out.
				if (!battleUnit._empty_flag && !battleUnit._general_flag && !battleUnit._is_not_join_flag && battleUnit.is_live() && battleUnit._pos_forward_flag)
				{
					list.Add(battleUnit);
				}
			}
			return list;
		}

		public List<BattleUnit> find_rear_unit_list()
		{
			List<BattleUnit> list = new List<BattleUnit>();
			foreach (BattleUnit battleUnit in _units)
			{
				if (!battleUnit._empty_flag && !battleUnit._general_flag && !battleUnit._is_not_join_flag && !battleUnit._pos_forward_flag)
				{
					list.Add(battleUnit);
				}
			}
			return list;
		}

		public void reset_forward_flag()
		{
		}

		public List<BattleUnit> find_same_colmun_unit_list(int id)
		{
			List<BattleUnit> list = new List<BattleUnit>();
			BattleUnit unit = Array.Find(_units, (BattleUnit x) => x._unit_id == id);
			// A missing id yields null rather than an empty list, so callers must check for null
			// before iterating.
			if (unit == null)
			{
				return null;
			}
			bool forward_flag = unit._pos_forward_flag;
			foreach (BattleUnit battleUnit in _units)
			{
				if (!battleUnit._empty_flag && !battleUnit._general_flag && !battleUnit._is_not_join_flag && battleUnit._pos_forward_flag == forward_flag)
				{
					list.Add(battleUnit);
				}
			}
			return list;
		}

		public bool can_command_any_one()
		{
			foreach (BattleUnit battleUnit in _units)
			{
				// Only eligible units count; anyone_unit_can_command_select asks the same question
				// without the empty, general and join filters.
				if (!battleUnit._empty_flag && !battleUnit._general_flag && !battleUnit._is_not_join_flag && battleUnit.can_command_select())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Collects target-selectable units whose defense slayer bits include MALE. If there are
		/// none, it takes every target-selectable unit instead. The pick is list[Sys.Rand(0,
		/// list.Count)], so each candidate is equally likely, and the method returns -1 when both
		/// passes find nothing. Each candidate is also written to dm_target.
		/// </summary>
		public int get_random_live_unit_id_male_first()
		{
			List<int> list = new List<int>();
			debug_monitor dm_target = BattleWork.dm_target;
			dm_target.push_indent();
			dm_target.write("    候補者(男性優先)");
			foreach (BattleUnit battleUnit in _units)
			{
				if (battleUnit.can_target_select() && (battleUnit._defense_manager._slayer_bit & judge_bit_slayer.MALE) == judge_bit_slayer.MALE)
				{
					list.Add(battleUnit._unit_id);
					dm_target.write("    ユニットID " + battleUnit._unit_id + " : " + battleUnit.get_own_name());
				}
			}
			if (list.Count == 0)
			{
				dm_target.write("    ...がいなかったので男性以外もOK");
				foreach (BattleUnit battleUnit2 in _units)
				{
					if (battleUnit2.can_target_select())
					{
						list.Add(battleUnit2._unit_id);
						dm_target.write("    ユニットID " + battleUnit2._unit_id + " : " + battleUnit2.get_own_name());
					}
				}
			}
			dm_target.push_indent();
			if (list.Count == 0)
			{
				dm_target.write("    候補者は、誰もいませんでした。");
				return -1;
			}
			return list[Sys.Rand(0, list.Count)];
		}

		/// <summary>
		/// Mirror of the male-first picker, testing the FEMALE slayer bit instead.
		/// </summary>
		public int get_random_live_unit_id_female_first()
		{
			List<int> list = new List<int>();
			debug_monitor dm_target = BattleWork.dm_target;
			dm_target.push_indent();
			dm_target.write("    候補者(女性優先)");
			foreach (BattleUnit battleUnit in _units)
			{
				if (battleUnit.can_target_select() && (battleUnit._defense_manager._slayer_bit & judge_bit_slayer.FEMALE) == judge_bit_slayer.FEMALE)
				{
					list.Add(battleUnit._unit_id);
					dm_target.write("    ユニットID " + battleUnit._unit_id + " : " + battleUnit.get_own_name());
				}
			}
			if (list.Count == 0)
			{
				dm_target.write("    ...がいなかったので女性以外もOK");
				foreach (BattleUnit battleUnit2 in _units)
				{
					if (battleUnit2.can_target_select())
					{
						list.Add(battleUnit2._unit_id);
						dm_target.write("    ユニットID " + battleUnit2._unit_id + " : " + battleUnit2.get_own_name());
					}
				}
			}
			dm_target.push_indent();
			if (list.Count == 0)
			{
				dm_target.write("    候補者は、誰もいませんでした。");
				return -1;
			}
			return list[Sys.Rand(0, list.Count)];
		}

		/// <summary>
		/// Starts from the formation-weighted pick. If anyone is down, that pick is returned as is;
		/// it already came from the survivor fallback inside get_target_player_by_formation_1st.
		/// </summary>
		public int get_random_live_unit_id_back_first()
		{
			int num = get_target_player_by_formation_1st();
			if (!is_live_all())
			{
				return num;
			}
			PartyWork m_partyWork = GameCore.m_partyWork;
			debug_monitor dm_target = BattleWork.dm_target;
			dm_target.push_indent();
			dm_target.write("    後列優先により");
			dm_target.set_text("    ユニットID " + num + " → ");
			// Remaps the chosen slot toward the other end of the party, by party size. Size 5:
			// 0→4, 1 and 2→3, 3 and 4→2. Size 4: 0→3, 1 and 2→2, 3→1. Size 3: 0→2, 1 and 2→1. Size
			// 2 swaps 0 and 1. Any other size, or an id of -1, passes through unchanged.
			switch (TinyMethods.get_formation_party_number(m_partyWork._formation))
			{
			case 5:
				switch (num)
				{
				case 0:
					num = 4;
					break;
				case 1:
					num = 3;
					break;
				case 2:
					num = 3;
					break;
				case 3:
					num = 2;
					break;
				case 4:
					num = 2;
					break;
				}
				break;
			case 4:
				switch (num)
				{
				case 0:
					num = 3;
					break;
				case 1:
					num = 2;
					break;
				case 2:
					num = 2;
					break;
				case 3:
					num = 1;
					break;
				}
				break;
			case 3:
				switch (num)
				{
				case 0:
					num = 2;
					break;
				case 1:
					num = 1;
					break;
				case 2:
					num = 1;
					break;
				}
				break;
			case 2:
				switch (num)
				{
				case 0:
					num = 1;
					break;
				case 1:
					num = 0;
					break;
				}
				break;
			}
			dm_target.add_text(num + " に変更");
			dm_target.write();
			return num;
		}

		/// <summary>
		/// Sorts a copy of the units by ascending hp and returns the first target-selectable id, so
		/// no random draw is made: the weakest selectable unit wins. List.Sort is not stable, so
		/// the winner among equal-hp units is not fixed. Returns -1 when nothing is selectable.
		/// </summary>
		public int get_random_live_unit_id_weekness()
		{
			List<int> list = new List<int>();
			debug_monitor dm_target = BattleWork.dm_target;
			dm_target.push_indent();
			dm_target.write("    候補者(弱者狙い)");
			List<BattleUnit> list2 = new List<BattleUnit>();
			foreach (BattleUnit item in _units)
			{
				list2.Add(item);
			}
			list2.Sort((BattleUnit a, BattleUnit b) => a.hp.CompareTo(b.hp));
			dm_target.write("    HP昇順ソート");
			foreach (BattleUnit item2 in list2)
			{
				if (item2.can_target_select())
				{
					list.Add(item2._unit_id);
					dm_target.push_indent();
					dm_target.write("    ユニットID " + item2._unit_id + " : " + item2.get_own_name());
					dm_target.write("    HP  : " + item2.hp);
				}
			}
			if (list.Count == 0)
			{
				return -1;
			}
			return list[0];
		}

		public int get_random_live_unit_id_toughness()
		{
			List<int> list = new List<int>();
			debug_monitor dm_target = BattleWork.dm_target;
			dm_target.push_indent();
			dm_target.write("    候補者(タフ狙い)");
			List<BattleUnit> list2 = new List<BattleUnit>();
			foreach (BattleUnit item in _units)
			{
				list2.Add(item);
			}
			// Comparing b to a sorts by descending hp, so the first selectable unit is the one
			// with the most HP.
			list2.Sort((BattleUnit a, BattleUnit b) => b.hp.CompareTo(a.hp));
			dm_target.write("    HP降順ソート");
			foreach (BattleUnit item2 in list2)
			{
				if (item2.can_target_select())
				{
					list.Add(item2._unit_id);
					dm_target.push_indent();
					dm_target.write("    ユニットID " + item2._unit_id + " : " + item2.get_own_name());
					dm_target.write("    HP  : " + item2.hp);
				}
			}
			if (list.Count == 0)
			{
				return -1;
			}
			return list[0];
		}

		/// <summary>
		/// Uniform pick over every target-selectable unit, with no front-row preference; returns -1
		/// when there is none.
		/// </summary>
		public int get_random_live_unit_id_enemy_ai()
		{
			List<int> list = new List<int>();
			debug_monitor dm_target = BattleWork.dm_target;
			dm_target.push_indent();
			dm_target.write("    候補者(ランダム)");
			foreach (BattleUnit battleUnit in _units)
			{
				if (battleUnit.can_target_select())
				{
					list.Add(battleUnit._unit_id);
					dm_target.write("    ユニットID " + battleUnit._unit_id + " : " + battleUnit.get_own_name());
				}
			}
			if (list.Count == 0)
			{
				return -1;
			}
			return list[Sys.Rand(0, list.Count)];
		}

		public int get_random_live_unit_id_enemy_ai_only_hyouteki_0()
		{
			List<int> list = new List<int>();
			debug_monitor dm_target = BattleWork.dm_target;
			dm_target.push_indent();
			dm_target.write("    候補者(ランダム)");
			foreach (BattleUnit battleUnit in _units)
			{
				// Uses the narrower can_target_select_only_hyouteki_0 filter.
				// get_target_player_by_formation_1st falls back to this picker once anyone is
				// down.
				if (battleUnit.can_target_select_only_hyouteki_0())
				{
					list.Add(battleUnit._unit_id);
					dm_target.write("    ユニットID " + battleUnit._unit_id + " : " + battleUnit.get_own_name());
				}
			}
			if (list.Count == 0)
			{
				return -1;
			}
			return list[Sys.Rand(0, list.Count)];
		}

		/// <summary>
		/// Two passes: first, front-row selectable units other than own_id; only if that is empty,
		/// any selectable unit other than own_id. Example: if own_id is the only front unit and
		/// rear unit 3 is selectable, the result is 3.
		/// </summary>
		public int get_random_live_unit_id_without_id(int own_id)
		{
			List<int> list = new List<int>();
			foreach (BattleUnit battleUnit in _units)
			{
				if (battleUnit.can_target_select() && battleUnit._pos_forward_flag && battleUnit._unit_id != own_id)
				{
					list.Add(battleUnit._unit_id);
				}
			}
			if (list.Count == 0)
			{
				foreach (BattleUnit battleUnit2 in _units)
				{
					if (battleUnit2.can_target_select() && battleUnit2._unit_id != own_id)
					{
						list.Add(battleUnit2._unit_id);
					}
				}
			}
			if (list.Count == 0)
			{
				return -1;
			}
			return list[Sys.Rand(0, list.Count)];
		}

		/// <summary>
		/// Same two-pass preference as above, with no unit excluded.
		/// </summary>
		public int get_random_live_unit_id()
		{
			List<int> list = new List<int>();
			foreach (BattleUnit battleUnit in _units)
			{
				if (battleUnit.can_target_select() && battleUnit._pos_forward_flag)
				{
					list.Add(battleUnit._unit_id);
				}
			}
			if (list.Count == 0)
			{
				foreach (BattleUnit battleUnit2 in _units)
				{
					if (battleUnit2.can_target_select())
					{
						list.Add(battleUnit2._unit_id);
					}
				}
			}
			if (list.Count == 0)
			{
				return -1;
			}
			return list[Sys.Rand(0, list.Count)];
		}

		/// <summary>
		/// Same filtering and fallback as get_random_live_unit_id_without_id, with the excluded id
		/// passed as without_id.
		/// </summary>
		public int get_random_live_unit_id_use_without_id(int without_id)
		{
			List<int> list = new List<int>();
			foreach (BattleUnit battleUnit in _units)
			{
				if (battleUnit.can_target_select() && battleUnit._pos_forward_flag && battleUnit._unit_id != without_id)
				{
					list.Add(battleUnit._unit_id);
				}
			}
			if (list.Count == 0)
			{
				foreach (BattleUnit battleUnit2 in _units)
				{
					if (battleUnit2.can_target_select() && battleUnit2._unit_id != without_id)
					{
						list.Add(battleUnit2._unit_id);
					}
				}
			}
			if (list.Count == 0)
			{
				return -1;
			}
			return list[Sys.Rand(0, list.Count)];
		}

		/// <summary>
		/// Candidates are non-general units that are dead but still have LP left, so units with LP
		/// zero are never chosen. Uniform pick, or -1 when there are none.
		/// </summary>
		public int get_random_dead_unit_id()
		{
			List<BattleUnit> list = new List<BattleUnit>();
			foreach (BattleUnit battleUnit in _units)
			{
				if (battleUnit._general_flag)
				{
					continue;
				}

				if (battleUnit.is_dead() && !battleUnit.is_lp_zero())
				{
					list.Add(battleUnit);
				}
			}
			if (list.Count == 0)
			{
				return -1;
			}
			return list[Sys.Rand(0, list.Count)]._unit_id;
		}

		public int get_target_player_by_formation()
		{
			// Weighted pick: num starts from Sys.Rand(0, 1000), and each unit's _tgt_per is
			// subtracted in array order. The first eligible unit reached once num goes negative
			// wins. The subtraction happens before the eligibility checks, so an ineligible unit's
			// share passes to the next eligible one. Example: roll 250 with shares 300 and 400 and
			// unit 0 not selectable gives -50 at unit 0, so unit 1 is taken.
			int num = Sys.Rand(0, 1000);
			int result = -1;
			bool flag = false;
			if (!is_live_all())
			{
				return get_random_live_unit_id();
			}
			// Under this battle flag the formation weights are ignored: a roll from Sys.Rand(0,
			// 1024) below 9 picks _units[0], and any other roll picks _units[1].
			if (BattleWork.byuunei_btl_at_sky_flag)
			{
				num = Sys.Rand(0, 1024);
				flag = num < 9;
				return flag ? _units[0]._unit_id : _units[1]._unit_id;
			}
			int num2 = 0;
			BattleUnit[] units = _units;
			foreach (BattleUnit battleUnit in units)
			{
				num2 = battleUnit._formation._correction._tgt_per;
				num -= num2;
				if (!battleUnit.can_target_select())
				{
					continue;
				}
				// Units with LP zero are skipped unless _reoneed_flag is set, and _reoneed_flag
				// units are skipped while their HP is zero.
				if (battleUnit.is_lp_zero() && !battleUnit._reoneed_flag)
				{
					continue;
				}
				if (battleUnit._reoneed_flag && battleUnit.is_hp_zero())
				{
					continue;
				}
				result = battleUnit._unit_id;
				if (num < 0)
				{
					return result;
				}
			}
			// If the roll never goes negative, the last eligible unit visited is returned, or -1
			// if none was eligible.
			return result;
		}

		/// <summary>
		/// Logged variant of the weighted pick, with three differences. The fallback when anyone is
		/// down uses the only_hyouteki_0 picker. Every HP-zero unit is skipped, whatever its
		/// _reoneed_flag. And if the roll never goes negative, the result is -1 rather than the
		/// last eligible unit.
		/// </summary>
		public int get_target_player_by_formation_1st()
		{
			int num = Sys.Rand(0, 1000);
			int num2 = -1;
			bool flag = false;
			debug_monitor dm_target = BattleWork.dm_target;
			dm_target.push_indent();
			dm_target.write("    陣形に応じたターゲット");
			if (!is_live_all())
			{
				dm_target.write("    は、戦闘不能者がいるため 生存者からランダムに切り替えます。");
				return get_random_live_unit_id_enemy_ai_only_hyouteki_0();
			}
			if (BattleWork.byuunei_btl_at_sky_flag)
			{
				num = Sys.Rand(0, 1024);
				dm_target.write("    乱数(0〜1023) : " + num);
				dm_target.write("    ※ 特殊ケースです。 判定値が 0 〜 8 なら、主人公がターゲットになります。");
				flag = num < 9;
				dm_target.push_indent();
				dm_target.write("    判定値(0 ~ 8 なら 主人公) : " + (flag ? "主人公" : "グウェイン"));
				return flag ? _units[0]._unit_id : _units[1]._unit_id;
			}
			dm_target.write("    乱数(0 〜 1000) : " + num);
			dm_target.write("    ※ 以降、被弾率を引いて行き マイナスに転じた時のIDが ターゲットになります。");
			int num3 = 0;
			int num4 = 1;
			BattleUnit[] units = _units;
			foreach (BattleUnit battleUnit in units)
			{
				// num4 only feeds the log lines; num2 holds the result.
				num4 = battleUnit._unit_id;
				num3 = battleUnit._formation._correction._tgt_per;
				num -= num3;
				dm_target.push_indent();
				dm_target.write("    攻撃確率 : " + num3);
				dm_target.write("    判定値 : " + num);
				if (!battleUnit.can_target_select())
				{
					dm_target.write("    ユニットID " + num4 + " のキャラは、ターゲットに出来ない状態です");
					continue;
				}
				if (battleUnit.is_lp_zero() && !battleUnit._reoneed_flag)
				{
					dm_target.write("    ユニットID " + num4 + " のキャラは、ターゲットに出来ない状態です");
					continue;
				}
				if (battleUnit.is_hp_zero())
				{
					dm_target.write("    ユニットID " + num4 + " のキャラは、ターゲットに出来ない状態です");
					continue;
				}
				num2 = battleUnit._unit_id;
				if (num < 0)
				{
					dm_target.write("    ユニットID " + num4 + " に決定");
					return num2;
				}
			}
			dm_target.write("    末尾まできたので");
			dm_target.write("    誰もターゲットに出来ません。");
			num2 = -1;
			return num2;
		}

		/// <summary>
		/// Returns the lowest index below the first layout's _limit_appear_num whose unit is not
		/// alive, so a new monster can take that slot. Returns -1 when every such slot is occupied
		/// by a live unit.
		/// </summary>
		public int get_addable_monster_id()
		{
			int num = -1;
			int num2 = BattleWork.monster_pos_data[0]._limit_appear_num;
			for (int i = 0; i < num2; i++)
			{
				if (!_units[i].is_live())
				{
					return i;
				}
			}
			return num;
		}

		public List<BattleUnit> get_subtarget_rear(BattleUnit main_t)
		{
			return main_t._player_flag ? get_subtarget_rear_player(main_t) : get_subtarget_rear_enemy(main_t);
		}

		/// <summary>
		/// Returns -1 for layout id -1 or whenever PrivaRia.Math.is_out rejects the id against 0
		/// and 10. Otherwise it walks up to five entries of the cursor table row for the layout: an
		/// entry of -1 ends the walk, and the first targetable, non-player, front-row unit wins.
		/// Table entries are used directly as _units indices.
		/// </summary>
		private int get_auto_cursor()
		{
			int monster_pos_data_id = BattleWork.monster_pos_data_id;
			if (monster_pos_data_id == -1)
			{
				return -1;
			}
			if (PrivaRia.Math.is_out(monster_pos_data_id, 0, 10))
			{
				return -1;
			}
			for (int i = 0; i < 5; i++)
			{
				int num = TinyDataTable.posdata_cursor_move_id_table[monster_pos_data_id, i];
				if (num == -1)
				{
					return -1;
				}
				BattleUnit battleUnit = _units[num];
				if (!battleUnit.can_target())
				{
					continue;
				}
				if (battleUnit._player_flag)
				{
					continue;
				}
				if (!battleUnit._pos_forward_flag)
				{
					continue;
				}
				return battleUnit._unit_id;
			}
			return -1;
		}

		/// <summary>
		/// Chooses the automatic target in stages. The cursor table is tried first. Next it gathers
		/// targetable non-player front-row units from _units[0..4], and a single candidate is
		/// returned at once. Otherwise it keeps the units with the largest _x, then the smallest
		/// _y, and finally falls back to a random live pick.
		/// </summary>
		public int get_concentration_auto_target()
		{
			int num = get_auto_cursor();
			if (num != -1)
			{
				return num;
			}
			List<int> list = new List<int>();
			int num2 = int.MinValue;
			int num3 = int.MaxValue;
			List<MonsterGift> monster_list = BattleWork.monster_list;
			for (int i = 0; i < 5; i++)
			{
				BattleUnit battleUnit = _units[i];
				if (!battleUnit.can_target())
				{
					continue;
				}
				if (battleUnit._player_flag)
				{
					continue;
				}
				if (!battleUnit._pos_forward_flag)
				{
					continue;
				}
				list.Add(battleUnit._unit_id);
			}
			if (list.Count == 1)
			{
				return list[0];
			}
			int[] array = list.ToArray();
			for (int j = 0; j < array.Length; j++)
			{
				// Candidate ids are turned back into array indices by subtracting 10, the enemy id
				// offset.
				BattleUnit battleUnit2 = _units[array[j] - 10];
				if (!battleUnit2.can_target())
				{
					continue;
				}
				if (battleUnit2._player_flag)
				{
					continue;
				}
				// _x is read from monster_list by the candidate's position j in the list, not by
				// its unit index.
				int x = monster_list[j]._x;
				if (x > num2)
				{
					num2 = x;
					list.Clear();
					list.Add(battleUnit2._unit_id);
				}
				else if (x == num2)
				{
					list.Add(battleUnit2._unit_id);
				}
			}
			if (list.Count == 0)
			{
				// Falls back to id 10 when no candidate survives the _x pass.
				return 10;
			}
			if (list.Count == 1)
			{
				return list[0];
			}
			// The _y pass scans all five slots of _units and monster_list with no targetable or
			// side checks. The lowest _y wins, and a tie there ends in get_random_live_unit_id.
			list.Clear();
			for (int k = 0; k < 5; k++)
			{
				BattleUnit battleUnit3 = _units[k];
				int y = monster_list[k]._y;
				if (y < num3)
				{
					num3 = y;
					list.Clear();
					list.Add(battleUnit3._unit_id);
				}
				else if (y == num3)
				{
					list.Add(battleUnit3._unit_id);
				}
			}
			if (list.Count == 0)
			{
				return 10;
			}
			if (list.Count == 1)
			{
				return list[0];
			}
			return get_random_live_unit_id();
		}

		/// <summary>
		/// Under nahato_zyi_ga_battle_flag the groups are fixed: 10 hits 11 and 12, while 11 and 12
		/// each hit 10. Layout 7 with main target 10 adds only unit 11, and only if the array has
		/// at least 12 entries, slot 11 is not null and it can be targeted.
		/// </summary>
		private List<BattleUnit> get_subtarget_rear_enemy(BattleUnit main_t)
		{
			List<BattleUnit> list = new List<BattleUnit>();
			if (BattleWork.nahato_zyi_ga_battle_flag)
			{
				switch (main_t._unit_id)
				{
				case 10:
					list.Add(_units[11]);
					list.Add(_units[12]);
					break;
				case 11:
					list.Add(_units[10]);
					break;
				case 12:
					list.Add(_units[10]);
					break;
				}
				return list;
			}
			if (BattleWork.monster_pos_data_id == 7 && main_t._unit_id == 10)
			{
				if (_units.Count() < 12)
				{
					return list;
				}
				if (_units[11] == null)
				{
					return list;
				}
				if (_units[11].can_target())
				{
					list.Add(_units[11]);
				}
				return list;
			}
			List<MonsterGift> monster_list = BattleWork.monster_list;
			// The main target's id minus 10 indexes monster_list, so the main target must be an
			// enemy with an id of 10 or more.
			int y = monster_list[main_t._unit_id - 10]._y;
			for (int i = 0; i < 5; i++)
			{
				if (!_units[10 + i].can_target())
				{
					continue;
				}
				if (_units[10 + i]._pos_forward_flag)
				{
					continue;
				}
				if (_units[10 + i] == main_t)
				{
					continue;
				}
				if (_units[10 + i]._player_flag)
				{
					continue;
				}
				int y2 = monster_list[i]._y;
				// Keeps back-row enemies whose _y is within 6 of the main target's. Example: a
				// main _y of 20 includes 26 but not 27.
				if (Mathf.Abs(y - y2) > 6)
				{
					continue;
				}
				list.Add(_units[10 + i]);
			}
			return list;
		}

		/// <summary>
		/// Player side: every targetable player unit at indices 0-4, other than the main target,
		/// whose formation _pos_y is within 3 of the main target's. No front or back filter is
		/// applied.
		/// </summary>
		private List<BattleUnit> get_subtarget_rear_player(BattleUnit main_t)
		{
			List<BattleUnit> list = new List<BattleUnit>();
			int formation = GameCore.m_partyWork._formation;
			DataStruct.Formation.FormationPos[,] formation_pos_data_table = DataTable.formation_pos_data_table;
			int pos_y = formation_pos_data_table[formation, main_t._unit_id]._pos_y;
			for (int i = 0; i < 5; i++)
			{
				if (!_units[i].can_target())
				{
					continue;
				}
				if (_units[i] == main_t)
				{
					continue;
				}
				if (!_units[i]._player_flag)
				{
					continue;
				}
				int pos_y2 = formation_pos_data_table[formation, _units[i]._unit_id]._pos_y;
				if (Mathf.Abs(pos_y - pos_y2) > 3)
				{
					continue;
				}
				list.Add(_units[i]);
			}
			return list;
		}

		public List<BattleUnit> get_subtarget_row(BattleUnit main_t)
		{
			return main_t._player_flag ? get_subtarget_row_player(main_t) : get_subtarget_row_enemy(main_t);
		}

		/// <summary>
		/// Same fixed groups as the rear version under the battle flag, except that 12 hits 11.
		/// Otherwise it takes targetable enemies in either row whose _x is within 6 of the main
		/// target's.
		/// </summary>
		private List<BattleUnit> get_subtarget_row_enemy(BattleUnit main_t)
		{
			List<BattleUnit> list = new List<BattleUnit>();
			if (BattleWork.nahato_zyi_ga_battle_flag)
			{
				switch (main_t._unit_id)
				{
				case 10:
					list.Add(_units[11]);
					list.Add(_units[12]);
					break;
				case 11:
					list.Add(_units[10]);
					break;
				case 12:
					list.Add(_units[11]);
					break;
				}
				return list;
			}
			List<MonsterGift> monster_list = BattleWork.monster_list;
			int x = monster_list[main_t._unit_id - 10]._x;
			for (int i = 0; i < 5; i++)
			{
				if (!_units[10 + i].can_target())
				{
					continue;
				}
				if (_units[10 + i] == main_t)
				{
					continue;
				}
				if (_units[10 + i]._player_flag)
				{
					continue;
				}
				int x2 = monster_list[i]._x;
				if (Mathf.Abs(x - x2) > 6)
				{
					continue;
				}
				list.Add(_units[10 + i]);
			}
			return list;
		}

		private List<BattleUnit> get_subtarget_row_player(BattleUnit main_t)
		{
			List<BattleUnit> list = new List<BattleUnit>();
			int formation = GameCore.m_partyWork._formation;
			DataStruct.Formation.FormationPos[,] formation_pos_data_table = DataTable.formation_pos_data_table;
			int pos_x = formation_pos_data_table[formation, main_t._unit_id]._pos_x;
			// Formation 8 splits the party into two groups, so it uses its own routine. pos_x is
			// computed above but is not needed on that path.
			if (formation == 8)
			{
				return get_subtarget_row_player_koketsu_jin(main_t);
			}
			for (int i = 0; i < 5; i++)
			{
				if (!_units[i].can_target())
				{
					continue;
				}
				if (_units[i] == main_t)
				{
					continue;
				}
				if (!_units[i]._player_flag)
				{
					continue;
				}
				int pos_x2 = formation_pos_data_table[formation, _units[i]._unit_id]._pos_x;
				if (Mathf.Abs(pos_x - pos_x2) > 3)
				{
					continue;
				}
				list.Add(_units[i]);
			}
			return list;
		}

		/// <summary>
		/// Slots 0-2 and 3-4 form separate groups, and only units in the main target's group are
		/// considered. Example: main target 1 can only add 0 and 2, each only if its _pos_x is
		/// within 3 of the main target's.
		/// </summary>
		private List<BattleUnit> get_subtarget_row_player_koketsu_jin(BattleUnit main_t)
		{
			List<BattleUnit> list = new List<BattleUnit>();
			int formation = GameCore.m_partyWork._formation;
			DataStruct.Formation.FormationPos[,] formation_pos_data_table = DataTable.formation_pos_data_table;
			int pos_x = formation_pos_data_table[formation, main_t._unit_id]._pos_x;
			for (int i = 0; i < 5; i++)
			{
				if (main_t._unit_id < 3 && i >= 3)
				{
					continue;
				}
				if (main_t._unit_id >= 3 && i < 3)
				{
					continue;
				}
				if (!_units[i].can_target())
				{
					continue;
				}
				if (_units[i] == main_t)
				{
					continue;
				}
				if (!_units[i]._player_flag)
				{
					continue;
				}
				int pos_x2 = formation_pos_data_table[formation, _units[i]._unit_id]._pos_x;
				if (Mathf.Abs(pos_x - pos_x2) > 3)
				{
					continue;
				}
				list.Add(_units[i]);
			}
			return list;
		}

		public bool anyone_unit_can_command_select()
		{
			return Array.Exists(_units, (BattleUnit x) => x.can_command_select());
		}

		/// <summary>
		/// Recomputes front-row flags for enemy slots 0-4 from the layout id. A front unit stays
		/// front while alive, and a rear unit becomes front once the units covering it are down.
		/// Layout -1 and ids without a case change nothing.
		/// </summary>
		public void reset_forward_or_back()
		{
			switch (BattleWork.monster_pos_data_id)
			{
			case -1:
				break;
			case 0:
			{
				BattleUnit battleUnit9 = _units[2];
				BattleUnit battleUnit10 = _units[0];
				BattleUnit battleUnit11 = _units[1];
				BattleUnit battleUnit12 = _units[4];
				BattleUnit battleUnit13 = _units[3];
				battleUnit9._pos_forward_flag = battleUnit9.is_live();
				battleUnit10._pos_forward_flag = battleUnit10.is_live();
				battleUnit11._pos_forward_flag = battleUnit11.is_live();
				// In layout 0, unit 4 is covered by units 2 and 0, and unit 3 by units 1 and 0.
				// Example: with 2 dead but 0 alive, unit 4 stays in the rear.
				battleUnit12._pos_forward_flag = !battleUnit9.is_live() && !battleUnit10.is_live();
				battleUnit13._pos_forward_flag = !battleUnit11.is_live() && !battleUnit10.is_live();
				break;
			}
			case 1:
			{
				BattleUnit battleUnit14 = _units[3];
				BattleUnit battleUnit15 = _units[2];
				BattleUnit battleUnit16 = _units[1];
				BattleUnit battleUnit17 = _units[4];
				BattleUnit battleUnit18 = _units[0];
				battleUnit14._pos_forward_flag = battleUnit14.is_live();
				battleUnit15._pos_forward_flag = battleUnit15.is_live();
				battleUnit16._pos_forward_flag = battleUnit16.is_live();
				battleUnit17._pos_forward_flag = !battleUnit14.is_live() && !battleUnit15.is_live();
				battleUnit18._pos_forward_flag = !battleUnit16.is_live() && !battleUnit15.is_live();
				break;
			}
			case 2:
			{
				BattleUnit battleUnit19 = _units[1];
				BattleUnit battleUnit20 = _units[0];
				BattleUnit battleUnit21 = _units[4];
				BattleUnit battleUnit22 = _units[2];
				BattleUnit battleUnit23 = _units[3];
				battleUnit19._pos_forward_flag = battleUnit19.is_live();
				battleUnit20._pos_forward_flag = battleUnit20.is_live();
				// Here a rear unit can be covered by a single unit: 4 comes forward as soon as 1
				// is down, and 3 as soon as 0 is down.
				battleUnit21._pos_forward_flag = !battleUnit19.is_live();
				battleUnit22._pos_forward_flag = !battleUnit19.is_live() && !battleUnit20.is_live();
				battleUnit23._pos_forward_flag = !battleUnit20.is_live();
				break;
			}
			case 3:
			{
				BattleUnit battleUnit24 = _units[1];
				BattleUnit battleUnit25 = _units[2];
				BattleUnit battleUnit26 = _units[3];
				BattleUnit battleUnit27 = _units[0];
				BattleUnit battleUnit28 = _units[4];
				battleUnit24._pos_forward_flag = battleUnit24.is_live();
				battleUnit25._pos_forward_flag = battleUnit25.is_live();
				battleUnit26._pos_forward_flag = !battleUnit24.is_live();
				battleUnit27._pos_forward_flag = !battleUnit24.is_live() && !battleUnit25.is_live();
				battleUnit28._pos_forward_flag = !battleUnit25.is_live();
				break;
			}
			case 4:
			{
				BattleUnit battleUnit29 = _units[1];
				BattleUnit battleUnit30 = _units[0];
				BattleUnit battleUnit31 = _units[2];
				battleUnit29._pos_forward_flag = battleUnit29.is_live();
				battleUnit30._pos_forward_flag = battleUnit30.is_live();
				battleUnit31._pos_forward_flag = !battleUnit29.is_live() && !battleUnit30.is_live();
				break;
			}
			case 5:
			{
				BattleUnit battleUnit32 = _units[2];
				BattleUnit battleUnit33 = _units[1];
				BattleUnit battleUnit34 = _units[0];
				battleUnit32._pos_forward_flag = battleUnit32.is_live();
				battleUnit33._pos_forward_flag = battleUnit33.is_live();
				battleUnit34._pos_forward_flag = !battleUnit32.is_live() && !battleUnit33.is_live();
				break;
			}
			case 6:
			{
				// Layout 6 has a single front unit, so both rear units come forward together when
				// unit 0 dies.
				BattleUnit battleUnit35 = _units[0];
				BattleUnit battleUnit36 = _units[2];
				BattleUnit battleUnit37 = _units[1];
				battleUnit35._pos_forward_flag = battleUnit35.is_live();
				battleUnit36._pos_forward_flag = !battleUnit35.is_live();
				battleUnit37._pos_forward_flag = !battleUnit35.is_live();
				break;
			}
			case 7:
			{
				BattleUnit battleUnit43 = _units[0];
				BattleUnit battleUnit44 = _units[1];
				battleUnit43._pos_forward_flag = battleUnit43.is_live();
				battleUnit44._pos_forward_flag = !battleUnit43.is_live();
				break;
			}
			case 8:
			{
				// Layouts 8, 9 and 10 have no rear row, so each unit is forward exactly while it
				// is alive.
				BattleUnit battleUnit40 = _units[0];
				BattleUnit battleUnit41 = _units[1];
				BattleUnit battleUnit42 = _units[2];
				battleUnit40._pos_forward_flag = battleUnit40.is_live();
				battleUnit41._pos_forward_flag = battleUnit41.is_live();
				battleUnit42._pos_forward_flag = battleUnit42.is_live();
				break;
			}
			case 9:
			{
				BattleUnit battleUnit38 = _units[0];
				BattleUnit battleUnit39 = _units[1];
				BattleUnit battleUnit40 = _units[2];
				battleUnit38._pos_forward_flag = battleUnit38.is_live();
				battleUnit39._pos_forward_flag = battleUnit39.is_live();
				battleUnit40._pos_forward_flag = battleUnit40.is_live();
				break;
			}
			case 10:
			{
				BattleUnit battleUnit45 = _units[0];
				BattleUnit battleUnit46 = _units[1];
				battleUnit45._pos_forward_flag = battleUnit45.is_live();
				battleUnit46._pos_forward_flag = battleUnit46.is_live();
				break;
			}
			}
		}

		/// <summary>
		/// Counts non-empty, joined units in array order and returns false at the first counted
		/// unit that is not alive. Returns true when all counted units are alive, including when
		/// none are counted.
		/// </summary>
		private bool form_hosei_judge()
		{
			int num = 0;
			BattleUnit[] units = _units;
			foreach (BattleUnit battleUnit in units)
			{
				if (battleUnit._empty_flag)
				{
					continue;
				}

				if (battleUnit._is_not_join_flag)
				{
					continue;
				}
				// With a commander flag set, when five units have already been counted and the
				// array has a sixth slot that is not empty, the current unit is counted without
				// its life check.
				if (BattleWork.commander_flag || BattleWork.sarah_commander_flag)
				{
					if (num == 5 && _units.Length > 5 && !_units[num]._empty_flag)
					{
						num++;
						continue;
					}
				}
				num++;
				if (!battleUnit.is_live())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Re-judges only while the bonus is still active, so once lost it stays lost through this
		/// method. On loss it records decide_actions.Count() as the loss timing and clears
		/// _defense_by_form_flag on every unit.
		/// </summary>
		public void form_hosei_judge_1()
		{
			if (BattleWork.form_hosei_active)
			{
				BattleWork.form_hosei_active = form_hosei_judge();
				if (!BattleWork.form_hosei_active)
				{
					BattleWork.form_hosei_inactive_timing = BattleWork.decide_actions.Count();
					BattleUnit[] units = _units;
					foreach (BattleUnit battleUnit in units)
					{
						battleUnit._defense_by_form_flag = false;
					}
				}
			}
		}

		public void form_hosei_judge_2()
		{
			// Recomputes the active flag alone: the timing and the per-unit defense flags are left
			// untouched.
			BattleWork.form_hosei_active = form_hosei_judge();
		}

		public void form_hosei_judge_3()
		{
			// The timing is reset to int.MaxValue first, so it stays at that value while the bonus
			// holds. On failure it is set to the current action count, and the defense flags are
			// cleared as in form_hosei_judge_1.
			BattleWork.form_hosei_inactive_timing = int.MaxValue;
			BattleWork.form_hosei_active = form_hosei_judge();
			if (!BattleWork.form_hosei_active)
			{
				BattleWork.form_hosei_inactive_timing = BattleWork.decide_actions.Count();
				BattleUnit[] units = _units;
				foreach (BattleUnit battleUnit in units)
				{
					battleUnit._defense_by_form_flag = false;
				}
			}
		}
	}
}
