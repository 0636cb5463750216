/*
 * Keeps a unit's four weapon slots and answers battle queries about them: the strongest weapon, a
 * sub-weapon, the weapon kinds carried, and which slots fit a formation skill's required weapon
 * groups. Slots are filled by setup and emptied by lost or notice_steel_weapon, and the queries
 * treat a null slot or an item id of -1 or less as empty. Beside it sit small value types: a heal
 * terrain tracker whose start-of-battle value is picked by armor priority, skill and spell level
 * totals with their maxima, and formation correction values read from TinyDataTable. TinyMethods
 * maps weapon types, spell colors and formations to basic skill ids, spell ids and party sizes,
 * and turns an enemy's list entry into screen coordinates.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivaRia;
using DataStruct;
using DataStruct.Item;
using DataStruct.Formation;

namespace BattleLogic
{
	/// <summary>
	/// 武器マネージャ
	/// </summary>
	public class weapon_manager
	{
		/// <summary>
		/// 武器 
		/// </summary>
		public item_weapon_data[] _weapon = new item_weapon_data[4];

		/// <summary>
		/// 無刀取り可否
		/// </summary>
		private bool[] _mutoudori_can_flag = new bool[4];
		
		#region コンストラクタ
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public weapon_manager() {}
		
		/// <summary>
		/// 武器のセットアップを行います。
		/// </summary>
		public void setup( int idx, int wp_id )
		{
			// A negative id makes a placeholder marked -2, so the slot reads as empty but is no
			// longer null.
			if( wp_id < 0 ) {
				this._weapon[idx] = new item_weapon_data();
				this._weapon[idx]._item_id = -2;
				return;
			}
			// Only ids that Math.is_in accepts against 8 and 78 are looked up in DataTable. Other
			// ids get a placeholder that keeps the id but has kind -1, and get_basic_skill and
			// get_unique_skill treat kind -1 as having nothing to offer.
			if( Math.is_in( wp_id, 8, 78 )) {
				this._weapon[idx] = DataTable.search_weapon( wp_id );
				this._weapon[idx]._item_id = this._weapon[idx]._item_id;
				this._weapon[idx]._kind_id = this._weapon[idx]._kind_id;
			}
			else {
				this._weapon[idx] = new item_weapon_data();
				this._weapon[idx]._item_id = wp_id;
				this._weapon[idx]._kind_id = -1;
			}
		}

		/// <summary>
		/// 武器のセットアップを行います。
		/// </summary>
		public void setup( int idx, int wp_id, bool b )
		{
			// Runs the plain setup first, then records the flag for the same slot. The
			// two-argument overload never touches the flag, so an earlier value stays.
			this.setup( idx, wp_id );
			this._mutoudori_can_flag[idx] = b;
		}
		#endregion

		#region 関数
		/// <summary>
		/// 空き武器欄の番号を返します。
		/// </summary>
		public int get_empty_number()
		{
			// Reads _item_id with no null check, so all four slots must have been set up first.
			// Returns the first empty index, or 4 when every slot holds a weapon, so callers must
			// check for 4 before indexing.
			int i;
			for (i = 0; i < 4 ; ++i)
				if (this._weapon[i]._item_id < 0)
					break;
			return i;
		}
		
		/// <summary>
		/// サブ武器の番号を返します。
		/// </summary>
		public int get_sub_weapon(int main_id)
		{
			// Picks the lowest slot other than main_id whose item id passes the same 8 to 78 check
			// used by setup and that is not two-handed. Returns -1 when none fits. Slots must not
			// be null.
			for (int i = 0; i < 4; ++i) {
				if (i == main_id) continue;
				if (Math.is_in(this._weapon[i]._item_id, 8, 78)) {
					if (this._weapon[i]._two_handed_flag) {
						continue;
					}
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// 最も強い武器の番号を返します。
		/// </summary>
		public int get_most_powerful_weapon_id()
		{
			// num_y starts at -1, so a weapon needs power 0 or more to be picked. The strict
			// less-than keeps the lowest index on ties: powers 12, 20, 20 give slot 1. Returns -1
			// when every slot is empty.
			int num_x = -1;
			int num_y = -1;
			for( int i = 0; i < 4; i++ )
			{
				if( this._weapon[i] == null ) {
					continue;
				}
				if( this._weapon[i]._item_id <= -1 ) {
					continue;
				}
				if( num_y < this._weapon[i]._power )
				{
					num_y = this._weapon[i]._power;
					num_x = i;
				}
			}
			return num_x;
		}
		
		/// <summary>
		/// 最も強い武器の威力を返します。
		/// </summary>
		public int get_most_powerful_weapons_power()
		{
			// Starts at 0, so it returns 0 both when every slot is empty and when no power is
			// above 0.
			int num = 0;
			for( int i = 0; i < 4; i++ )
			{
				if( this._weapon[i] == null ) {
					continue;
				}
				if( this._weapon[i]._item_id <= -1 ) {
					continue;
				}
				if( num < this._weapon[i]._power ) {
					num = Mathf.Max( num, this._weapon[i]._power );
				}
			}
			return num;
		}
		
		/// <summary>
		/// 最も強い武器の種類IDを返します。
		/// </summary>
		public int get_most_powerful_weapons_kind_id()
		{
			// Uses the same selection as get_most_powerful_weapon_id, with the lowest index
			// winning ties, but returns that weapon's kind id, or -1 when nothing is chosen.
			int num = -1;
			int num2 = -1;
			for( int i = 0; i < 4; i++ )
			{
				if( this._weapon[i] == null ) {
					continue;
				}
				if( this._weapon[i]._item_id <= -1 ) {
					continue;
				}
				if( num2 < this._weapon[i]._power ) {
					num2 = this._weapon[i]._power;
					num = this._weapon[i]._kind_id;
				}
			}
			return num;
		}
		
		/// <summary>
		/// 引数を参照し、最も強い武器の種類IDを返します。
		/// </summary>
		public int get_most_powerful_weapons_kind_id_by_form_skill( int form_skill_id )
		{
			// Keeps the strongest weapon that belongs to at least one weapon group the formation
			// skill requires. Only matching weapons raise num2, so a stronger weapon that doesn't
			// match never hides a weaker one that does. Example: slot 0 is AXE with power 30, slot
			// 1 is SWORD with power 20, and the skill needs sword only; the result is SWORD.
			// Returns -1 when nothing matches.
			int num = -1;
			int num2 = -1;
			for (int i = 0; i < 4; i++) {
				if( this._weapon[i] == null ) {
					continue;
				}
				if( this._weapon[i]._item_id <= -1 ) {
					continue;
				}
				if( num2 < this._weapon[i]._power )
				{
					kind_id_item_kind kind_id_item_kind = (kind_id_item_kind)(this._weapon[i]._kind_id);
					// The skill row is read only for a weapon that would beat the current best.
					// form_skill_id must be a valid index into skill_formation_data_table.
					skill_formation_data skill_formation_data = DataTable.skill_formation_data_table[form_skill_id];
					// flag means "no required group matched". Each group test clears it, so a
					// weapon needs just one group to qualify. BASTARD falls in both the sword and
					// great sword groups, and RAIPIER falls in both sword and fleuret.
					bool flag = true;
					if ( skill_formation_data._use_must_join_weapon_sword > 0 && (kind_id_item_kind == kind_id_item_kind.SWORD || kind_id_item_kind == kind_id_item_kind.RAIPIER || kind_id_item_kind == kind_id_item_kind.STAR_SWORD || kind_id_item_kind == kind_id_item_kind.BASTARD) ) {
						flag = false;
					}
					if ( skill_formation_data._use_must_join_weapon_great_sword > 0 && (kind_id_item_kind == kind_id_item_kind.GREAT_SWORD || kind_id_item_kind == kind_id_item_kind.SHAMSHIR || kind_id_item_kind == kind_id_item_kind.BASTARD || kind_id_item_kind == kind_id_item_kind.ICE_BLADE) ) {
						flag = false;
					}
					if( skill_formation_data._use_must_join_weapon_axe > 0 && kind_id_item_kind == kind_id_item_kind.AXE ) {
						flag = false;
					}
					if( skill_formation_data._use_must_join_weapon_club > 0 && (kind_id_item_kind == kind_id_item_kind.CLUB || kind_id_item_kind == kind_id_item_kind.STUFF) ) {
						flag = false;
					}
					if( skill_formation_data._use_must_join_weapon_fleuret > 0 && (kind_id_item_kind == kind_id_item_kind.FLEURET || kind_id_item_kind == kind_id_item_kind.RAIPIER) ) {
						flag = false;
					}
					if ( skill_formation_data._use_must_join_weapon_lance > 0 && (kind_id_item_kind == kind_id_item_kind.POLE_ARM || kind_id_item_kind == kind_id_item_kind.HALBERT || kind_id_item_kind == kind_id_item_kind.TRIDENT) ) {
						flag = false;
					}
					if( skill_formation_data._use_must_join_weapon_bow > 0 && kind_id_item_kind == kind_id_item_kind.BOW ) {
						flag = false;
					}
					if ( skill_formation_data._use_must_join_weapon_scimiter > 0 && kind_id_item_kind == kind_id_item_kind.SCIMITAR ) {
						flag = false;
					}
					// A weapon outside every required group is skipped and leaves the best power
					// unchanged.
					if( flag ) {
						continue;
					}
					num2 = this._weapon[i]._power;
					num = (int)kind_id_item_kind;
				}
			}
			return num;
		}
		
		/// <summary>
		/// Makes the same group-restricted choice as
		/// get_most_powerful_weapons_kind_id_by_form_skill but keeps the slot index. It then hands
		/// that index to get_basic_skill, which returns 0 when the index stays -1.
		/// </summary>
		public int get_most_powerful_weapons_basic_skill_id_by_form_skill( int form_skill_id )
		{
			int num = -1;
			int num2 = -1;
			for (int i = 0; i < 4; i++) {
				if( this._weapon[i] == null ) {
					continue;
				}
				if( this._weapon[i]._item_id <= -1 ) {
					continue;
				}
				if( num2 < this._weapon[i]._power ) {
					kind_id_item_kind kind_id_item_kind = (kind_id_item_kind)(this._weapon[i]._kind_id);
					skill_formation_data skill_formation_data = DataTable.skill_formation_data_table[form_skill_id];
					bool flag = true;
					if (skill_formation_data._use_must_join_weapon_sword > 0 && (kind_id_item_kind == kind_id_item_kind.SWORD || kind_id_item_kind == kind_id_item_kind.RAIPIER || kind_id_item_kind == kind_id_item_kind.STAR_SWORD || kind_id_item_kind == kind_id_item_kind.BASTARD) ) {
						flag = false;
					}
					if (skill_formation_data._use_must_join_weapon_great_sword > 0 && (kind_id_item_kind == kind_id_item_kind.GREAT_SWORD || kind_id_item_kind == kind_id_item_kind.SHAMSHIR || kind_id_item_kind == kind_id_item_kind.BASTARD || kind_id_item_kind == kind_id_item_kind.ICE_BLADE) ) {
						flag = false;
					}
					if( skill_formation_data._use_must_join_weapon_axe > 0 && kind_id_item_kind == kind_id_item_kind.AXE ) {
						flag = false;
					}
					if( skill_formation_data._use_must_join_weapon_club > 0 && (kind_id_item_kind == kind_id_item_kind.CLUB || kind_id_item_kind == kind_id_item_kind.STUFF) ) {
						flag = false;
					}
					if( skill_formation_data._use_must_join_weapon_fleuret > 0 && (kind_id_item_kind == kind_id_item_kind.FLEURET || kind_id_item_kind == kind_id_item_kind.RAIPIER) ) {
						flag = false;
					}
					if ( skill_formation_data._use_must_join_weapon_lance > 0 && (kind_id_item_kind == kind_id_item_kind.POLE_ARM || kind_id_item_kind == kind_id_item_kind.HALBERT || kind_id_item_kind == kind_id_item_kind.TRIDENT) ) {
						flag = false;
					}
					if( skill_formation_data._use_must_join_weapon_bow > 0 && kind_id_item_kind == kind_id_item_kind.BOW ) {
						flag = false;
					}
					if ( skill_formation_data._use_must_join_weapon_scimiter > 0 && kind_id_item_kind == kind_id_item_kind.SCIMITAR ) {
						flag = false;
					}
					if( flag ) {
						continue;
					}
					num2 = this._weapon[i]._power;
					num = i;
				}
			}
			return this.get_basic_skill( num );
		}
		
		/// <summary>
		/// Reports whether slot idx belongs to any weapon group that the BattleSkillObject
		/// requires. An empty slot gives false. Here the scimitar group is SCIMITAR only, unlike
		/// the form skill id overload below. idx must be 0 to 3.
		/// </summary>
		public bool can_use_weapon_by_form_skill( BattleSkillObject bso, int idx )
		{
			if( this._weapon[idx] == null ) {
				return false;
			}
			if( this._weapon[idx]._item_id <= -1 ) {
				return false;
			}
			kind_id_item_kind kind_id_item_kind = (kind_id_item_kind)(this._weapon[idx]._kind_id);
			// flag turns false as soon as any required group contains the weapon's kind, and the
			// method returns its inverse.
			bool flag = true;
			if ( bso._use_must_join_weapon_sword > 0 && (kind_id_item_kind == kind_id_item_kind.SWORD || kind_id_item_kind == kind_id_item_kind.RAIPIER || kind_id_item_kind == kind_id_item_kind.STAR_SWORD || kind_id_item_kind == kind_id_item_kind.BASTARD) ) {
				flag = false;
			}
			if ( bso._use_must_join_weapon_great_sword > 0 && (kind_id_item_kind == kind_id_item_kind.GREAT_SWORD || kind_id_item_kind == kind_id_item_kind.SHAMSHIR || kind_id_item_kind == kind_id_item_kind.BASTARD || kind_id_item_kind == kind_id_item_kind.ICE_BLADE) ) {
				flag = false;
			}
			if( bso._use_must_join_weapon_axe > 0 && kind_id_item_kind == kind_id_item_kind.AXE ) {
				flag = false;
			}
			if( bso._use_must_join_weapon_club > 0 && (kind_id_item_kind == kind_id_item_kind.CLUB || kind_id_item_kind == kind_id_item_kind.STUFF) ) {
				flag = false;
			}
			if( bso._use_must_join_weapon_fleuret > 0 && (kind_id_item_kind == kind_id_item_kind.FLEURET || kind_id_item_kind == kind_id_item_kind.RAIPIER) ) {
				flag = false;
			}
			if ( bso._use_must_join_weapon_lance > 0 && (kind_id_item_kind == kind_id_item_kind.POLE_ARM || kind_id_item_kind == kind_id_item_kind.HALBERT || kind_id_item_kind == kind_id_item_kind.TRIDENT) ) {
				flag = false;
			}
			if( bso._use_must_join_weapon_bow > 0 && kind_id_item_kind == kind_id_item_kind.BOW ) {
				flag = false;
			}
			if ( bso._use_must_join_weapon_scimiter > 0 && kind_id_item_kind == kind_id_item_kind.SCIMITAR ) {
				flag = false;
			}
			return !flag;
		}
		
		/// <summary>
		/// Same group test, but the requirements come from skill_formation_data_table. An empty or
		/// null slot is accepted only when form_skill_id is 13 and refused for every other id.
		/// </summary>
		public bool can_use_weapon_by_form_skill( int form_skill_id, int idx )
		{
			if( this._weapon[idx] == null ) {
				return form_skill_id == 13;
			}
			if( this._weapon[idx]._item_id <= -1 ) {
				return form_skill_id == 13;
			}
			kind_id_item_kind kind_id_item_kind = (kind_id_item_kind)(this._weapon[idx]._kind_id);
			skill_formation_data skill_formation_data = DataTable.skill_formation_data_table[form_skill_id];
			bool flag = true;
			if (skill_formation_data._use_must_join_weapon_sword > 0 && (kind_id_item_kind == kind_id_item_kind.SWORD || kind_id_item_kind == kind_id_item_kind.RAIPIER || kind_id_item_kind == kind_id_item_kind.STAR_SWORD || kind_id_item_kind == kind_id_item_kind.BASTARD) ) {
				flag = false;
			}
			if (skill_formation_data._use_must_join_weapon_great_sword > 0 && (kind_id_item_kind == kind_id_item_kind.GREAT_SWORD || kind_id_item_kind == kind_id_item_kind.SHAMSHIR || kind_id_item_kind == kind_id_item_kind.BASTARD || kind_id_item_kind == kind_id_item_kind.ICE_BLADE) ) {
				flag = false;
			}
			if( skill_formation_data._use_must_join_weapon_axe > 0 && kind_id_item_kind == kind_id_item_kind.AXE ) {
				flag = false;
			}
			if( skill_formation_data._use_must_join_weapon_club > 0 && (kind_id_item_kind == kind_id_item_kind.CLUB || kind_id_item_kind == kind_id_item_kind.STUFF) ) {
				flag = false;
			}
			if( skill_formation_data._use_must_join_weapon_fleuret > 0 && (kind_id_item_kind == kind_id_item_kind.FLEURET || kind_id_item_kind == kind_id_item_kind.RAIPIER) ) {
				flag = false;
			}
			if ( skill_formation_data._use_must_join_weapon_lance > 0 && (kind_id_item_kind == kind_id_item_kind.POLE_ARM || kind_id_item_kind == kind_id_item_kind.HALBERT || kind_id_item_kind == kind_id_item_kind.TRIDENT) ) {
				flag = false;
			}
			if( skill_formation_data._use_must_join_weapon_bow > 0 && kind_id_item_kind == kind_id_item_kind.BOW ) {
				flag = false;
			}
			// In this overload the scimitar group also takes SHAMSHIR, so a SHAMSHIR qualifies
			// under either a great sword or a scimitar requirement.
			if( skill_formation_data._use_must_join_weapon_scimiter > 0 && (kind_id_item_kind == kind_id_item_kind.SCIMITAR || kind_id_item_kind == kind_id_item_kind.SHAMSHIR) ) {
				flag = false;
			}
			return !flag;
		}
		
		/// <summary>
		/// 武器欄のアイテムIDを返します。
		/// なければ-1を返します。
		/// </summary>
		public int get_weapon_item_id( int id )
		{
			// Folds both an unset slot and an empty marker (-1 or -2) into -1. id must be 0 to 3.
			if( this._weapon[id] == null ) {
				return -1;
			}
			if( this._weapon[id]._item_id <= -1 ) {
				return -1;
			}
			return this._weapon[id]._item_id;
		}
		
		/// <summary>
		/// 武器の種類IDを返します。
		/// </summary>
		public int get_weapon_kind_id( int id )
		{
			// Returns -1 for a null or empty slot. Otherwise it returns the stored kind, which is
			// also -1 for a placeholder made from an out-of-range id.
			if( this._weapon[id] == null ) {
				return -1;
			}
			if( this._weapon[id]._item_id <= -1 ) {
				return -1;
			}
			return this._weapon[id]._kind_id;
		}
		
		/// <summary>
		/// Returns the kind of the first filled slot whose kind is not 22. Slots holding kind 22
		/// are passed over, and -1 comes back when no other kind is present.
		/// </summary>
		public int get_use_diffrect_weapon_kind_id()
		{
			int num = -1;
			int wep_kind_id = -1;
			for (int i = 0; i < 4; i++) {
				if( this._weapon[i] == null ) {
					continue;
				}
				if( this._weapon[i]._item_id <= -1 ) {
					continue;
				}
				wep_kind_id = this._weapon[i]._kind_id;
				if( wep_kind_id != 22 )
				{
					num = wep_kind_id;
					break;
				}
			}
			return num;
		}
		
		/// <summary>
		/// Returns 0 for index -1, a null slot, an empty slot or a placeholder of kind -1.
		/// Otherwise it passes the slot's item id, not its kind id, to
		/// TinyMethods.get_basic_attack_skill_id.
		/// </summary>
		public int get_basic_skill( int id )
		{
			if( id == -1 ) {
				return 0;
			}
			if( this._weapon[id] == null ) {
				return 0;
			}
			if( this._weapon[id]._item_id <= -1 ) {
				return 0;
			}
			if( this._weapon[id]._kind_id == -1 ) {
				return 0;
			}
			return TinyMethods.get_basic_attack_skill_id( this._weapon[id]._item_id );
		}

		/// <summary>
		/// 特殊攻撃
		/// </summary>
		public List<int> get_unique_skill( int id )
		{
			// Returns null, not an empty list, for a null, placeholder or empty slot, so callers
			// must check for null before iterating.
			List<int> list = null;
			if( this._weapon[id] == null ) {
				return list;
			}
			if( this._weapon[id]._kind_id == -1 ) {
				return list;
			}
			if( this._weapon[id]._item_id <= -1 ) {
				return list;
			}
			return this._weapon[id].get_unique_skill();
		}

		/// <summary>
		/// 使用処刑武器を取得します。
		/// </summary>
		public int get_usable_execution_level_id( int id )
		{
			// An index outside 0 to 3 falls back to slot 0. The slot is read without a null check.
			// Kinds are grouped into levels 1 to 7, and any kind not listed gives 0. Unlike the
			// form skill tests, SCIMITAR is grouped here with SWORD, not on its own.
			if (Math.is_out( id, 0, 3 )) {
				id = 0;
			}
			switch ((kind_id_item_kind)this._weapon[id]._kind_id) {
			case kind_id_item_kind.SWORD:
			case kind_id_item_kind.SCIMITAR:
			case kind_id_item_kind.STAR_SWORD:
				return 1;
			case kind_id_item_kind.GREAT_SWORD:
			case kind_id_item_kind.SHAMSHIR:
			case kind_id_item_kind.BASTARD:
			case kind_id_item_kind.ICE_BLADE:
				return 2;
			case kind_id_item_kind.AXE:
				return 3;
			case kind_id_item_kind.CLUB:
			case kind_id_item_kind.STUFF:
				return 4;
			case kind_id_item_kind.FLEURET:
			case kind_id_item_kind.RAIPIER:
				return 5;
			case kind_id_item_kind.POLE_ARM:
			case kind_id_item_kind.HALBERT:
			case kind_id_item_kind.TRIDENT:
				return 6;
			case kind_id_item_kind.BOW:
				return 7;
			default:
				return 0;
			}
		}
		
		public int get_weapon_power( int id )
		{
			// An index outside 0 to 3 falls back to slot 0, while get_weapon_weight below returns
			// 0 for the same input.
			if( Math.is_out( id, 0, 3 ) ) {
				id = 0;
			}
			if( this._weapon[id] == null ) {
				return 0;
			}
			if( this._weapon[id]._item_id <= -1 ) {
				return 0;
			}
			return this._weapon[id]._power;
		}
		
		public int get_weapon_weight( int id )
		{
			// An index outside 0 to 3 returns 0 instead of falling back to slot 0.
			if( Math.is_out( id, 0, 3 ) ) {
				return 0;
			}
			if( this._weapon[id] == null ) {
				return 0;
			}
			if( this._weapon[id]._item_id <= -1 ) {
				return 0;
			}
			return this._weapon[id]._weight;
		}

		/// <summary>
		/// 失う
		/// </summary>
		public void lost( int id )
		{
			// An index outside 0 to 3 is ignored. The slot is replaced with an empty marker of -1.
			// Its flag is kept, but can_mutoudori still gives false because the slot is empty.
			if( Math.is_out( id, 0, 3 ) ) {
				return;
			}
			this._weapon[id] = new item_weapon_data();
			this._weapon[id]._item_id = -1;
		}

		/// <summary>
		/// 無刀取り
		/// </summary>
		public bool can_mutoudori( int id )
		{
			// An index outside 0 to 3 falls back to slot 0. The stored flag counts only while the
			// slot holds a weapon.
			if( Math.is_out( id, 0, 3 ) ) {
				id = 0;
			}
			if( this._weapon[id] == null ) {
				return false;
			}
			if( this._weapon[id]._item_id <= -1 ) {
				return false;
			}
			return this._mutoudori_can_flag[id];
		}

		/// <summary>
		/// 盗まれた武器を失う
		/// </summary>
		public void notice_steel_weapon( int id )
		{
			// Unlike lost, an index outside 0 to 3 empties slot 0 instead of doing nothing. The
			// slot's flag is also cleared, so a later two-argument setup leaves it false.
			if( Math.is_out( id, 0, 3 ) ) {
				id = 0;
			}
			this._weapon[id] = new item_weapon_data();
			this._weapon[id]._item_id = -1;
			this._mutoudori_can_flag[id] = false;
		}

		/// <summary>
		/// 所持武器の種類一覧を返します。
		/// </summary>
		public weapon_has_kind get_weapons_item_kind_list()
		{
			// one is always true, so each "|= one" just marks that kind as present. Several slots
			// of one kind set the same flag once, and kinds not listed, such as -1, leave every
			// flag false.
			bool one = true;
			weapon_has_kind weapon_has_kind = new weapon_has_kind();
			
			for (int i = 0; i < 4; i++) {
				if( this._weapon[i] == null ) {
					continue;
				}
				if( this._weapon[i]._item_id <= -1 ) {
					continue;
				}
				switch ((kind_id_item_kind)(this._weapon[i]._kind_id)) {
				case kind_id_item_kind.ZERO:
					weapon_has_kind.zero_flag |= one;
					break;
				case kind_id_item_kind.SWORD:
					weapon_has_kind.sword_flag |= one;
					break;
				case kind_id_item_kind.SCIMITAR:
					weapon_has_kind.scimitar_flag |= one;
					break;
				case kind_id_item_kind.FLEURET:
					weapon_has_kind.fleuret_flag |= one;
					break;
				case kind_id_item_kind.RAIPIER:
					weapon_has_kind.raipier_flag |= one;
					break;
				case kind_id_item_kind.AXE:
					weapon_has_kind.axe_flag |= one;
					break;
				case kind_id_item_kind.CLUB:
					weapon_has_kind.club_flag |= one;
					break;
				case kind_id_item_kind.STUFF:
					weapon_has_kind.stuff_flag |= one;
					break;
				case kind_id_item_kind.STAR_SWORD:
					weapon_has_kind.star_sword_flag |= one;
					break;
				case kind_id_item_kind.STONE_0:
					weapon_has_kind.stone_0_flag |= one;
					break;
				case kind_id_item_kind.STONE_1:
					weapon_has_kind.stone_1_flag |= one;
					break;
				case kind_id_item_kind.STONE_2:
					weapon_has_kind.stone_2_flag |= one;
					break;
				case kind_id_item_kind.V_SHIELD:
					weapon_has_kind.v_shield_flag |= one;
					break;
				case kind_id_item_kind.POTION:
					weapon_has_kind.potion_flag |= one;
					break;
				case kind_id_item_kind.SHIELD:
					weapon_has_kind.shield_flag |= one;
					break;
				case kind_id_item_kind.GUARDER:
					weapon_has_kind.guarder_flag |= one;
					break;
				case kind_id_item_kind.GREAT_SWORD:
					weapon_has_kind.great_sword_flag |= one;
					break;
				case kind_id_item_kind.SHAMSHIR:
					weapon_has_kind.shamshir_flag |= one;
					break;
				case kind_id_item_kind.BASTARD:
					weapon_has_kind.bastard_flag |= one;
					break;
				case kind_id_item_kind.POLE_ARM:
					weapon_has_kind.pole_arm_flag |= one;
					break;
				case kind_id_item_kind.HALBERT:
					weapon_has_kind.halbert_flag |= one;
					break;
				case kind_id_item_kind.TRIDENT:
					weapon_has_kind.trident_flag |= one;
					break;
				case kind_id_item_kind.BOW:
					weapon_has_kind.bow_flag |= one;
					break;
				case kind_id_item_kind.ICE_BLADE:
					weapon_has_kind.ice_blade_flag |= one;
					break;
				case kind_id_item_kind.INSTRUMENT:
					weapon_has_kind.instrument_flag |= one;
					break;
				case kind_id_item_kind.AMULET:
					weapon_has_kind.amulet_flat |= one;
					break;
				default:
					break;
				}
			}
			return weapon_has_kind;
		}
		#endregion
	}

	/// <summary>
	/// 回復地相
	/// </summary>
	public struct heal_chisou
	{
		/// <summary>
		/// Priority of the armor that set the start-of-battle terrain. reset sets it to -1, while a
		/// default-constructed struct holds 0. Without reset, armor of an unlisted kind (priority
		/// 0) can never win.
		/// </summary>
		private int _decide_armor_priority;
		private kind_id_chisou _heal_chisou_id;
		private kind_id_chisou _heal_chisou_id_btl_start;

		/// <summary>
		/// リセットします。
		/// </summary>
		public void reset()
		{
			// Clears the armor priority and both terrain ids, so the next armor-based
			// change_heal_chisou always takes effect.
			this._decide_armor_priority = -1;
			this._heal_chisou_id = kind_id_chisou.ZERO;
			this._heal_chisou_id_btl_start = kind_id_chisou.ZERO;
		}

		/// <summary>
		/// 回復地相を戦闘開始時の状態に戻します。
		/// </summary>
		public void reset_by_skill()
		{
			// Restores the current terrain to the one chosen when the battle started. This undoes
			// a skill-made change or a heal_chisou_delete.
			this._heal_chisou_id = this._heal_chisou_id_btl_start;
		}

		/// <summary>
		/// 回復地相を変更します。
		/// </summary>
		/// <param name="chisou_id">地相ID</param>
		/// <param name="item_kind_id">防具の種類ID</param>
		public void change_heal_chisou(kind_id_chisou chisou_id, kind_id_item_armor item_kind_id = kind_id_item_armor.ZERO)
		{
			// A ZERO terrain is ignored. Without an armor kind, only the current terrain changes
			// and the start-of-battle value stays.
			if( chisou_id == kind_id_chisou.ZERO ) {
				return;
			}
			if( item_kind_id == kind_id_item_armor.ZERO ) {
				this._heal_chisou_id = chisou_id;
				return;
			}
			// Armor priority ranks RING 4, BODY and HEAVY_BODY 3, CLOTH 2, ARM 1, other kinds 0.
			// Example: after reset, CLOTH (2) sets the start terrain and a later ARM (1) can't
			// replace it. A tie keeps the earlier terrain.
			int num = -1;
			switch (item_kind_id) {
			case kind_id_item_armor.BODY:
			case kind_id_item_armor.HEAVY_BODY:
				num = 3;
				break;
			case kind_id_item_armor.CLOTH:
				num = 2;
				break;
			case kind_id_item_armor.ARM:
				num = 1;
				break;
			case kind_id_item_armor.RING:
				num = 4;
				break;
			default:
				num = 0;
				break;
			}
			if( num > this._decide_armor_priority ) {
				this._decide_armor_priority = num;
				this._heal_chisou_id_btl_start = chisou_id;
			}
			// The current terrain is always reset to the start-of-battle one, even when this armor
			// lost on priority.
			this._heal_chisou_id = this._heal_chisou_id_btl_start;
		}

		/// <summary>
		/// 回復地相を削除します。
		/// </summary>
		public void heal_chisou_delete()
		{
			this._heal_chisou_id = kind_id_chisou.ZERO;
		}

		/// <summary>
		/// 現在の地相で回復できるか取得します。
		/// </summary>
		public bool can_heal()
		{
			// A ZERO terrain never heals. Otherwise healing works when the stored id equals either
			// BattleWork's current chi terrain or its current ten terrain.
			if( this._heal_chisou_id == kind_id_chisou.ZERO ) {
				return false;
			}
			return (BattleWork.current_chisou_chi_id == (int)this._heal_chisou_id)
				|| (BattleWork.current_chisou_ten_id == (int)this._heal_chisou_id);
		}

		public kind_id_chisou heal_chisou_id
		{
			get { return this._heal_chisou_id; }
		}
	}

	/// <summary>
	/// 技レベル
	/// </summary>
	public struct skill_Lv
	{
		public int slash;
		public int beat;
		public int thrust;
		public int shoot;
		public int wrestle;

		public int sum()
		{
			// Plain total of the five levels, with no clamping.
			return this.slash + this.beat + this.thrust + this.shoot + this.wrestle;
		}

		/// <summary>
		/// 最大値を返します。
		/// </summary>
		public int get_max()
		{
			// Uses the Mathf.Max overload that takes an int array. All zero levels give 0.
			return Mathf.Max( new[] {this.slash, this.beat, this.thrust, this.shoot, this.wrestle} );
		}
	}

	/// <summary>
	/// 術レベル
	/// </summary>
	public struct spell_Lv
	{
		public spell_Lv_chi_jyutsu chi;
		public spell_Lv_ten_jyutsu ten;
		
		public int sum()
		{
			// Adds the four chi totals and the two ten totals.
			return this.chi.sum() + this.ten.sum();
		}
		
		public int get_max_value()
		{
			return Mathf.Max( this.chi.get_max_value(), this.ten.get_max_value() );
		}

		public bool is_learned_spell()
		{
			// True when any of the six levels is non-zero.
			return this.get_max_value() != 0;
		}
	}

	/// <summary>
	/// 術レベル 地術
	/// </summary>
	public struct spell_Lv_chi_jyutsu
	{
		public int souryu;
		public int syuchoh;
		public int byakko;
		public int genbu;
		
		public int sum()
		{
			return this.souryu + this.syuchoh + this.byakko + this.genbu;
		}
		
		/// <summary>
		/// The max.
		/// </summary>
		public int get_max_value()
		{
			return Mathf.Max( new[] {this.souryu, this.syuchoh, this.byakko, this.genbu} );
		}
		
		public kind_id_skill_kind get_max_spell_id()
		{
			// Walks the four levels in order and records 9 to 12 for whichever is strictly larger.
			// Ties keep the earlier one: souryu 2, syuchoh 5, byakko 5, genbu 1 gives 10. A
			// maximum of 0 gives 0.
			int num = 9;
			int num2 = this.souryu;
			if( num2 < this.syuchoh ) {
				num = 10;
				num2 = this.syuchoh;
			}
			if( num2 < this.byakko ) {
				num = 11;
				num2 = this.byakko;
			}
			if( num2 < this.genbu ) {
				num = 12;
				num2 = this.genbu;
			}
			if( num2 == 0 ) {
				num = 0;
			}
			return (kind_id_skill_kind)num;
		}
	}

	/// <summary>
	/// 術レベル 天術
	/// </summary>
	public struct spell_Lv_ten_jyutsu
	{
		public int sun;
		public int moon;
		
		public int sum()
		{
			return this.sun + this.moon;
		}
		
		public int get_max_value()
		{
			return Mathf.Max( this.sun, this.moon );
		}
		
		public kind_id_skill_kind get_max_spell_id()
		{
			// sun maps to 13 and moon to 14. A tie keeps sun, and both at 0 gives 0.
			int num = 13;
			int num2 = this.sun;
			if( num2 < this.moon ) {
				num = 14;
				num2 = this.moon;
			}
			if( num2 == 0 ) {
				num = 0;
			}
			return (kind_id_skill_kind)num;
		}
	}

	/// <summary>
	/// 陣形修正値
	/// </summary>
	public struct formation_correction
	{
		/// <summary>
		/// 物理攻撃の修正値
		/// </summary>
		public float _physic_cor;

		/// <summary>
		/// 射撃攻撃の修正値
		/// </summary>
		public float _shoot_cor;

		/// <summary>
		/// 術強力の修正値
		/// </summary>
		public float _magic_cor;

		/// <summary>
		/// 速度の修正値
		/// </summary>
		public int _spd_cor;

		/// <summary>
		/// 攻撃対象の射程
		/// </summary>
		public int _tgt_per;

		/// <summary>
		/// 交戦前にダメージを50%軽減
		/// </summary>
		public bool _before_act_damage_half_flag;

		/// <summary>
		/// 交戦後にダメージを50%軽減
		/// </summary>
		public bool _after_act_damage_half_flag;

		/// <summary>
		/// 強制ダメージを50%軽減
		/// </summary>
		public bool _always_damage_half_flag;

		/// <summary>
		/// p == -1 leaves every field untouched, so this call alone does not reset the struct.
		/// Otherwise p indexes the three multiplier tables, s indexes the speed table, and t is
		/// stored as given. The halving flags depend on p alone: 1 for before, 2 for after, and 3
		/// or 8 for always.
		/// </summary>
		public void setup( int p, int s, int t )
		{
			if( p == -1 ) {
				return;
			}
			this._physic_cor = TinyDataTable.formation_physic_correction[p];
			this._shoot_cor = TinyDataTable.formation_shoot_correction[p];
			this._magic_cor = TinyDataTable.formation_magic_correction[p];
			this._spd_cor = TinyDataTable.formation_spd_correction[s];
			this._tgt_per = t;
			this._before_act_damage_half_flag = (p == 1);
			this._after_act_damage_half_flag = (p == 2);
			this._always_damage_half_flag = (p == 3 || p == 8);
		}

		/// <summary>
		/// Neutral values: multipliers of 1, no speed change, range 1000, no halving.
		/// </summary>
		public void setup()
		{
			this._physic_cor = 1f;
			this._shoot_cor = 1f;
			this._magic_cor = 1f;
			this._spd_cor = 0;
			this._tgt_per = 1000;
			this._before_act_damage_half_flag = false;
			this._after_act_damage_half_flag = false;
			this._always_damage_half_flag = false;
		}
	}

	public struct TinyMethods
	{
		public static int get_basic_attack_skill_id( int weapon_id )
		{
			// A negative id gives 0 before indexing weaponNameMenuDataList. weapon_id must
			// otherwise be a valid index into that list.
			if( weapon_id <= -1 )
			{
				return 0;
			}
			int result;
			// Maps the item's type id to a basic attack skill id. Several type ids share one
			// result, and types 9, 10, 11, 13 and every unlisted type give 0.
			switch( BattleDataList.weaponNameMenuDataList[weapon_id].typeId ){
			case 1:
			case 2:
			case 8:
				result = 1;
				break;
			case 16:
			case 17:
			case 18:
				result = 2;
				break;
			case 23:
				result = 9;
				break;
			case 5:
				result = 3;
				break;
			case 6:
			case 7:
				result = 4;
				break;
			case 19:
			case 20:
			case 21:
				result = 6;
				break;
			case 3:
			case 4:
				result = 5;
				break;
			case 22:
				result = 7;
				break;
			case 9:
			case 10:
			case 11:
			case 13:
				result = 0;
				break;
			default:
				result = 0;
				break;
			}
			return result;
		}

		public static int get_basic_spell_id( kind_id_use_exec_level attr )
		{
			int result;
			// Each spell color maps to a base id, and these are 7 apart from 170 to 205. An
			// unlisted value gives -1.
			switch( attr ){
			case kind_id_use_exec_level.SOURYU:
				result = 170;
				break;
			case kind_id_use_exec_level.SYUCHOH:
				result = 177;
				break;
			case kind_id_use_exec_level.BYAKKO:
				result = 184;
				break;
			case kind_id_use_exec_level.GENBU:
				result = 191;
				break;
			case kind_id_use_exec_level.SUN:
				result = 198;
				break;
			case kind_id_use_exec_level.MOON:
				result = 205;
				break;
			default:
				result = -1;
				break;
			}
			return result;
		}

		public static int get_basic_spell_id( spell_id_color sp_col )
		{
			int result;
			// Same mapping as the kind_id_use_exec_level overload, keyed by spell_id_color.
			switch( sp_col ){
			case spell_id_color.SOURYU:
				result = 170;
				break;
			case spell_id_color.SYUCHOU:
				result = 177;
				break;
			case spell_id_color.BYAKKO:
				result = 184;
				break;
			case spell_id_color.GENBU:
				result = 191;
				break;
			case spell_id_color.SUN:
				result = 198;
				break;
			case spell_id_color.MOON:
				result = 205;
				break;
			default:
				result = -1;
				break;
			}
			return result;
		}
		
		/// <summary>
		/// 陣形による戦闘人数を返します。
		/// </summary>
		/// <param name="id">陣形id.</param>
		public static int get_formation_party_number( int id )
		{
			// Casts the raw id and uses the enum overload.
			return get_formation_party_number((kind_id_formation_name)id);
		}
		
		/// <summary>
		/// 陣形による戦闘人数を返します。
		/// </summary>
		/// <param name="id">陣形id.</param>
		public static int get_formation_party_number( kind_id_formation_name id )
		{
			// Returns the number of units that fight in the given formation. The event formations,
			// the YONIN_ and SANNIN_ entries and every unlisted formation give 0.
			switch( id ){
			case kind_id_formation_name.DESERT_LANCE_5:
			case kind_id_formation_name.FREE_FIGHT_BOTSU_1:
			case kind_id_formation_name.FREE_FIGHT_5:
			case kind_id_formation_name.SPECULATION:
			case kind_id_formation_name.WHIRL_WIND:
			case kind_id_formation_name.HOUTENBU_NO_JIN:
			case kind_id_formation_name.GENBU_JIN:
			case kind_id_formation_name.POWER_RISE:
			case kind_id_formation_name.RYUU_JIN:
			case kind_id_formation_name.TRI_ANCHOR:
			case kind_id_formation_name.KOKETSU_JIN:
			case kind_id_formation_name.HUNTER_SHIFT:
				return 5;
			case kind_id_formation_name.EVENT_JYUTU_SENSYA_NORMAL:
			case kind_id_formation_name.EVENT_JYUTU_SENSYA_CROSS:
			case kind_id_formation_name.EVENT_TOURNAMENT:
				return 0;
			case kind_id_formation_name.DESERT_LANCE_4:
			case kind_id_formation_name.FREE_FIGHT_4:
			case kind_id_formation_name.BATTLE_SHIELD:
			case kind_id_formation_name.SPELL_PYRAMID:
				return 4;
			case kind_id_formation_name.YONIN_SONO_YON:
			case kind_id_formation_name.YONIN_SONO_GO:
			case kind_id_formation_name.YONIN_SONO_ROKU:
			case kind_id_formation_name.YONIN_SONO_NANA:
				return 0;
			case kind_id_formation_name.OPEN_DELTA:
			case kind_id_formation_name.CLOSE_DELTA:
			case kind_id_formation_name.FREE_FIGHT_3:
				return 3;
			case kind_id_formation_name.SANNIN_SONO_SAN:
			case kind_id_formation_name.SANNIN_SONO_YON:
				return 0;
			case kind_id_formation_name.LIFE_SHIELD:
			case kind_id_formation_name.FREE_FIGHT_2:
				return 2;
			case kind_id_formation_name.EVENT_GUEIN_KYOUTOU:
			case kind_id_formation_name.FREE_FIGHT_1:
				return 1;
			default:
				return 0;
			}
		}
		
		/// <summary>
		/// 敵一覧のIDから敵ユニットの表示座標を算出
		/// </summary>
		/// <param name="enemy_narabi_idx">敵一覧のIDを指定</param>
		public static Vector2 get_enemy_pos( int enemy_narabi_idx ) {
			Vector2 vector2;
			// enemy_narabi_idx must be a valid index into BattleWork.monster_list, and that
			// monster's _id must be a valid index into enemy_size_table.
			MonsterGift monsterGift = BattleWork.monster_list[enemy_narabi_idx];
			DataStruct.Encount.size size = DataTable.enemy_size_table[monsterGift._id];

			vector2.x = monsterGift._x;
			vector2.y = monsterGift._y;
			// For event battles 28, 9 and 10, the stored position is only scaled by 8 × 2.25 = 18.
			if( BattleWork.event_battle_id == 28 ||
				BattleWork.event_battle_id == 9 ||
				BattleWork.event_battle_id == 10) {
				vector2.x = (int)(vector2.x * 8f * 2.25f);
				vector2.y = (int)(vector2.y * 8f * 2.25f);
			} else {
				// Elsewhere, a size offset is added before scaling. Width * 2 / 3 and height / 5
				// use integer division. Example: x 10 and width 5 give (10 + 3) × 18 = 234.
				vector2.x = (int)((vector2.x + (float)(size._width * 2 / 3)) * 8f * 2.25f);
				vector2.y = (int)((vector2.y + (float)(size._height / 5)) * 8f * 2.25f);
				// Event battles 25 and 120 move only the first listed enemy by fixed pixel
				// amounts.
				if( BattleWork.event_battle_id == 25 && enemy_narabi_idx == 0 ) {
					vector2.y += 32;
				}
				if( BattleWork.event_battle_id == 120 && enemy_narabi_idx == 0 ) {
					vector2.x -= 16;
					vector2.y -= 32;
				}
			}
			return vector2;
		}
	}
}
