/*
 * Static lookup tables for encounters, enemies, formations, items, players and skills, plus
 * helpers that turn an id into a table row or a derived value. Main monster ids are split into a
 * row and column of a two-dimensional table by fixed range bounds, sub monsters are picked by
 * scanning a threshold column, and formation slots become screen positions. Item and skill entries
 * are found by linear search on an id field. Every table is static readonly, so each reference is
 * set once during type initialization and shared by all callers.
 */
using UnityEngine;
using System.Collections.Generic;
using BattleLogic;

public partial class DataTable
{
	public static readonly DataStruct.Encount.size[] enemy_size_table;
	/// <summary>
	/// Indexed as [row, column], where the row and column come from the id ranges in
	/// get_main_monster_data_by_main_id.
	/// </summary>
	public static readonly DataStruct.Encount.main_monster_data[,] main_monster_table;
	/// <summary>
	/// Indexed as [place 0..15, slot 0..47] by search_select_sub_monster.
	/// </summary>
	public static readonly DataStruct.Encount.sub_monster_data[,] sub_monster_table;
	public static readonly DataStruct.Encount.monster_pos_data[,] monster_pos_data_table;
	public static readonly DataStruct.Encount.monster_grow_data[] monster_grow_data_table;
	public static readonly int[] monster_appear_ptn_table;
	public static readonly Dictionary<int, string> enemy_name_table;
	public static readonly Dictionary<int, string> enemy_name_eng_table;
	public static readonly DataStruct.Enemy.monster_drop_item_data[] monster_drop_item_data_table;
	public static readonly DataStruct.Enemy.monster_base_data[] monster_base_data_table;
	public static readonly DataStruct.Enemy.monster_act_ai_data[] monster_act_ai_data_table;
	public static readonly DataStruct.EventBattleData.sp_battle_data[] sp_battle_data_table;
	public static readonly string[] sp_battle_name;
	public static readonly DataStruct.EventBattleData.tournament_member_data[] tournament_member_data_table;
	public static readonly DataStruct.Formation.formation_base_data[] formation_base_data_table;
	public static readonly DataStruct.Formation.skill_formation_data[] skill_formation_data_table;
	public static readonly DataStruct.Formation.EnemyFormSkillData[] enemy_skill_formation_data_table;
	/// <summary>
	/// Indexed as [form 0..31, narabi 0..6]; get_form_pos rejects pairs that fail its is_out bounds
	/// checks before reading.
	/// </summary>
	public static readonly DataStruct.Formation.FormationPos[,] formation_pos_data_table;
	public static readonly DataStruct.Hero.hero_param_correction_data[] hero_syukusei_correction_datatable;
	public static readonly DataStruct.Hero.hero_param_correction_data[] hero_favorite_correction_datatable;
	public static readonly Dictionary<int, string> item_name_table;
	public static readonly DataStruct.Item.item_basic_data[] item_basic_data_table;
	public static readonly DataStruct.Item.item_medicine_data[] item_medicine_data_table;
	public static readonly DataStruct.Item.item_weapon_data[] item_weapon_data_table;
	public static readonly DataStruct.Item.item_shield_data[] item_shield_data_table;
	public static readonly DataStruct.Item.item_armor_data[] item_armor_data_table;
	public static readonly DataStruct.Item.item_other_data[] item_other_data_table;
	public static readonly Dictionary<int, string> player_name_table;
	public static readonly DataStruct.Player.player_grow_correction_data[] player_grow_correction_data_table;
	public static readonly DataStruct.Player.grow_order_data[] grow_order_data_table;
	public static readonly DataStruct.Player.skill_hirameki_type_data[] skill_hirameki_type_data_table;
	public static readonly Dictionary<int, string> enemy_skill_name_table;
	public static readonly DataStruct.Skill.skill_player[] skill_player_table;
	public static readonly DataStruct.Skill.skill_enemy[] skill_enemy_table;
	public static readonly DataStruct.Skill.skill_execute_value[] skill_execute_value_table;
	public static readonly DataStruct.Skill.skill_add_eff[] skill_add_eff_table;
	public static readonly DataStruct.Skill.skill_hirameki_hasei_data[] skill_hirameki_hasei_data_table;
	public static readonly DataStruct.Skill.form_skill_hirameki_hasei_data[] formation_skill_hirameki_hasei_data_table;
	public static readonly DataStruct.Skill.skill_mikiri_data[] skill_mikiri_data_table;
	public static readonly DataStruct.Skill.skill_renzoku_kougeki_data[] renzoku_kougeki_skill_table;
	/// <summary>
	/// Converts a flat id into a row and a column offset by the first lower bound it passes, e.g.
	/// 130 passes the bound above 127, so it reads row 11, column 130 - 128 = 2. Ids 0..11 use row
	/// 0 with the id itself as column. A negative id leaves a negative column, which makes the
	/// array index throw.
	/// </summary>
	public static DataStruct.Encount.main_monster_data get_main_monster_data_by_main_id(int main_id)
	{
		int id;
		int arrayNum = main_id;
		if (main_id > 174)
		{
			id = 15;
			arrayNum -= 175;
		}
		else if (main_id > 162)
		{
			id = 14;
			arrayNum -= 163;
		}
		else if (main_id > 148)
		{
			// Ids 161 and 162, as judged by is_in, return a newly constructed entry instead of
			// reading the table.
			if (PrivaRia.Math.is_in(main_id, 161, 162))
			{
				return new DataStruct.Encount.main_monster_data();
			}
			id = 13;
			arrayNum -= 149;
		}
		else if (main_id > 137)
		{
			id = 12;
			arrayNum -= 138;
		}
		else if (main_id > 127)
		{
			id = 11;
			arrayNum -= 128;
		}
		else if (main_id > 117)
		{
			id = 10;
			arrayNum -= 118;
		}
		else if (main_id > 105)
		{
			id = 9;
			arrayNum -= 106;
		}
		else if (main_id > 93)
		{
			id = 8;
			arrayNum -= 94;
		}
		else if (main_id > 83)
		{
			id = 7;
			arrayNum -= 84;
		}
		else if (main_id > 73)
		{
			id = 6;
			arrayNum -= 74;
		}
		else if (main_id > 61)
		{
			id = 5;
			arrayNum -= 62;
		}
		else if (main_id > 49)
		{
			id = 4;
			arrayNum -= 50;
		}
		else if (main_id > 36)
		{
			id = 3;
			arrayNum -= 37;
		}
		else if (main_id > 24)
		{
			id = 2;
			arrayNum -= 25;
		}
		else if (main_id > 11)
		{
			id = 1;
			arrayNum -= 12;
		}
		else
		{
			id = 0;
		}
		return main_monster_table[id, arrayNum];
	}
	/// <summary>
	/// Walks slots from 47 down to 0 and stops at the first whose _controll_value is strictly below
	/// val. If val is 20 and slot 47 holds 10, index stays 0 and slot 47's monster is returned.
	/// </summary>
	public static int search_select_sub_monster(int place_id, int val)
	{
		int index = 0;
		// Out-of-range places are pulled to the nearest valid row rather than rejected.
		place_id = Mathf.Clamp(place_id, 0, 15);
		for (index = 0; 48 > index; ++index)
		{
			if (val > sub_monster_table[place_id, 47 - index]._controll_value)
			{
				break;
			}
		}
		// When no slot qualifies the loop ends at 48; clamping to 47 makes the result fall back to
		// slot 0.
		index = Mathf.Clamp(index, 0, 47);
		return sub_monster_table[place_id, 47 - index]._monster_id;
	}
	public static DataStruct.Enemy.monster_act_ai_data search_ai_table(int id)
	{
		// Returns the first row whose _table_id matches, or the type's default value when none
		// does.
		return System.Array.Find(monster_act_ai_data_table, (DataStruct.Enemy.monster_act_ai_data x)=> {return x._table_id == id;});
	}
	public static Vector2 get_form_pos(int form_id, int narabi_id)
	{
		// Invalid indices yield the origin instead of reading the table.
		if (PrivaRia.Math.is_out(form_id, 0, 31) || PrivaRia.Math.is_out(narabi_id, 0, 6))
		{
			return Vector2.zero;
		}
		Vector2 pos;
		pos = new Vector2();
		pos.x = formation_pos_data_table[form_id, narabi_id]._pos_x;
		pos.y = formation_pos_data_table[form_id, narabi_id]._pos_y;
		// Stored grid coordinates are treated as 1-based, so they are shifted to 0-based before
		// scaling.
		--pos.x;
		--pos.y;
		// Each grid step is 8 * 2.25 = 18 units and x is offset by 155, e.g. stored (3, 1) becomes
		// (2*18+155, 0) = (191, 0).
		pos.x = pos.x * 8f * 2.25f + 155f;
		pos.y = pos.y * 8f * 2.25f;
		return pos;
	}
	/// <summary>
	/// Enum overload that forwards the enum's integer value to the index-based version.
	/// </summary>
	public static Vector2 get_form_pos(kind_id_formation_name form_name, int narabi_id)
	{
		return get_form_pos((int)form_name, narabi_id);
	}
	/// <summary>
	/// First entry whose _item_id matches, or the type's default when none does; the other item
	/// searches below behave the same on their own tables.
	/// </summary>
	public static DataStruct.Item.item_medicine_data search_medicine(int id)
	{
		return System.Array.Find(item_medicine_data_table, (DataStruct.Item.item_medicine_data x)=> {return x._item_id == id;});
	}
	public static DataStruct.Item.item_weapon_data search_weapon(int id)
	{
		return System.Array.Find(item_weapon_data_table, (DataStruct.Item.item_weapon_data x)=> {return x._item_id == id;});
	}
	public static DataStruct.Item.item_shield_data search_shield(int id)
	{
		return System.Array.Find(item_shield_data_table, (DataStruct.Item.item_shield_data x)=> {return x._item_id == id;});
	}
	public static DataStruct.Item.item_armor_data search_armor(int id)
	{
		return System.Array.Find(item_armor_data_table, (DataStruct.Item.item_armor_data x)=> {return x._item_id == id;});
	}
	public static DataStruct.Item.item_other_data search_field_item(int id)
	{
		return System.Array.Find(item_other_data_table, (DataStruct.Item.item_other_data x)=> {return x._item_id == id;});
	}
	/// <summary>
	/// Indexes skill_player_table directly by id, so id must be a valid array position. Both costs
	/// must be strictly below the actor's values: a cost of 5 against 5 WP returns false.
	/// </summary>
	public static bool can_use_players_skill(int id, int acters_wp, int acters_jp)
	{
		DataStruct.Skill.skill_player ski = skill_player_table[id];
		return ski._use_wp < acters_wp && ski._use_jp < acters_jp;
	}
	/// <summary>
	/// Unlike the player check, equal amounts pass here: a cost of 5 against 5 WP returns true.
	/// </summary>
	public static bool can_use_enemys_skill(int id, int acters_wp, int acters_jp)
	{
		DataStruct.Skill.skill_enemy ski = skill_enemy_table[id];
		return ski._use_wp <= acters_wp && !(ski._use_jp > acters_jp);
	}
	public static DataStruct.Skill.skill_hirameki_hasei_data search_hirameki_hasei(int id)
	{
		return System.Array.Find(skill_hirameki_hasei_data_table, (DataStruct.Skill.skill_hirameki_hasei_data x) => {return x._skill_id == id;});
	}
	public static DataStruct.Skill.skill_mikiri_data search_mikiri(int id)
	{
		return System.Array.Find(skill_mikiri_data_table, (DataStruct.Skill.skill_mikiri_data x) => {return x._skill_id == id;});
	}
	public static DataStruct.Skill.skill_renzoku_kougeki_data search_renzoku_kougeki(int id)
	{
		// Matches on org_skill_id rather than the row's own skill id, returning the type's default
		// when nothing matches.
		return System.Array.Find(renzoku_kougeki_skill_table, (DataStruct.Skill.skill_renzoku_kougeki_data x) => {return x.org_skill_id == id;});
	}
}
