/*
 * Picks which enemies appear in a battle and where they stand, and writes the result into
 * BattleWork.monster_list and BattleWork.monster_pos_data. Init must run first: it copies the
 * party counters and the BattleWork settings into fields. After that, Execute handles a random
 * encounter, while setup_event_battle followed by ev_btl_exec handles an event battle. Both paths
 * turn a counter into a roll X (0–255) through get_decide_value; X/16 gives the main monster rank
 * and X's low bits feed the per-slot add rolls. The chosen ids build up in _monster_order_list,
 * with _decide_num and _kind_num tracking how many slots and how many distinct ids are used, and
 * each step logs to _dm_encount.
 */
using System.Collections.Generic;
using UnityEngine;
using DataStruct;
using Encount = DataStruct.Encount;
using DataStruct.EventBattleData;

public class MonsterEncountCalc
{
	// Defines
	private enum battle_kind
	{
		NOMAL,
		SAME_KIND,
		DEBUG_BTL,
		NUM
	}

	// Members
	public debug_monitor _dm_encount;

	/// <summary>
	/// Per-kind counters from the party work, indexed by _monster_kind_id. The entry for the
	/// current kind is the input to X in Execute and monster_decide_same_kind.
	/// </summary>
	private	int[]			_monster_counter;
	/// <summary>
	/// Party-wide counter, raised in Init for some event battles. It is the input to X for event
	/// battles and for every sub monster, and it is the base of Z.
	/// </summary>
	private	int				_pc_counter;
	/// <summary>
	/// Added to every X roll in get_decide_value, so a larger party nudges X up.
	/// </summary>
	private	int				_number_of_party;
	/// <summary>
	/// Kind row in main_monster_table, kept in 0–15 by the range checks. In event battles a
	/// negative value means no main kind, and the main and add-main steps are skipped.
	/// </summary>
	private	int				_monster_kind_id;
	/// <summary>
	/// Floors each X roll at level * 16. Init clamps it to at least 0, so the floor is never
	/// negative.
	/// </summary>
	private int				_monster_level;
	/// <summary>
	/// Row index into main_monster_table's kind row: X / 16, then clamped per kind (for example X
	/// 200 gives 12).
	/// </summary>
	private	int				_main_monster_rank;
	/// <summary>
	/// Row of monster_pos_data_table. In event battles a negative value means that
	/// ev_monster_decide_pos_data picks the row.
	/// </summary>
	private	int				_pos_table_id;

	/// <summary>
	/// Dispatch table filled in Init and indexed by battle_kind in Execute.
	/// </summary>
	private	System.Action[]	_decide_func;

	/// <summary>
	/// Entry 0 of the chosen placement row. Its _limit_appear_num caps how many enemies may be
	/// decided, and can_set tests whether an enemy's size still fits.
	/// </summary>
	private	Encount.monster_pos_data	_set_up_table;
	/// <summary>
	/// Event battle record set by setup_event_battle. All later event steps read and edit it
	/// through this field.
	/// </summary>
	private	sp_battle_data				_sp_data;
	/// <summary>
	/// Location id used to look up sub monsters. In Execute, 15 switches to same-kind selection; in
	/// event battles it holds _sub_monster_id - 1, and a negative value skips sub monsters.
	/// </summary>
	private	int							_place_id;
	/// <summary>
	/// Count of enemy slots decided so far. It includes slots reserved by the judge loops before
	/// their monster is picked.
	/// </summary>
	private	int							_decide_num;
	/// <summary>
	/// Count of distinct enemy ids in the list; can_add_monster_by_kind_num stops new ids once it
	/// reaches 3.
	/// </summary>
	private	int							_kind_num;
	/// <summary>
	/// Minimum enemy count for fixed event lists; ev_monster_decide_order pads the list up to it.
	/// </summary>
	private	int							_appear_limit;
	/// <summary>
	/// Current X roll (0–255). It is overwritten on each re-roll, so add_judge sees the most recent
	/// value.
	/// </summary>
	private	int							_decide_value;
	/// <summary>
	/// Bonus to add chances: how far X fell below _pc_counter, in steps of 16, never negative.
	/// </summary>
	private	int							_z;
	/// <summary>
	/// Chosen enemy ids in order. Entry i is placed at BattleWork.monster_pos_data[i], and entry 0
	/// is the main monster wherever one was picked.
	/// </summary>
	private	List<int>					_monster_order_list = new List<int>();

	// Methods
	public void Init()
	{
		// Snapshots party and battle settings into fields, so later changes to PartyWork or
		// BattleWork do not reach this calculation until Init runs again.
		PartyWork	pt = GameCore.m_partyWork;

		_monster_counter    = pt._mon_counter;
		_pc_counter         = pt._pc_counter;
		_number_of_party    = pt._party_number;
		_monster_kind_id    = BattleWork.monster_kind_id;
		_monster_level      = Mathf.Max(BattleWork.monster_level, 0);
		_place_id           = BattleWork.place_id;

		// A fresh dispatch array is built on every Init, one slot per battle_kind value before
		// NUM.
		_decide_func      = new System.Action[(int)battle_kind.NUM];

		_dm_encount = GameCore.m_battle._dm_encount;
		_dm_encount.write("エンカウント計算");

		_decide_func[(int)battle_kind.NOMAL]    = monster_decide_normal;
		_decide_func[(int)battle_kind.SAME_KIND] = monster_decide_same_kind;
		_decide_func[(int)battle_kind.DEBUG_BTL] = monster_decide_same_kind;

		// Only battle_opt -3 reaches the counter boost below. Every other battle returns here,
		// after pushing the same debug indent the boost path pushes at its end.
		if(BattleWork.battle_opt != -3) { _dm_encount.push_indent(); return; }

		// The stored event id is 1-based, so the switch keys are one less than the event ids.
		int				ev_id	= BattleWork.event_battle_id - 1;
		int				pc_add	= 0;

		// Listed events raise the party counter, and any other id adds 0. For example,
		// event_battle_id 5 gives ev_id 4 and adds 24.
		switch(ev_id)
		{
			case 4:		{ pc_add = 24; } break;
			case 28:	{ pc_add = 32; } break;
			case 46:	{ pc_add = 16; } break;
			case 50:	{ pc_add = 32; } break;
			case 51:	{ pc_add = 32; } break;
			case 57:	{ pc_add = 16; } break;
			case 59:	{ pc_add = 16; } break;
			case 115:	{ pc_add = 8; } break;
			case 116:	{ pc_add = 16;} break;
			case 117:	{ pc_add = 24;} break;
			case 120:	{ pc_add = 16;} break;
			case 130:	{ pc_add = 24;} break;
			case 134:	{ pc_add = 24;} break;
			case 135:	{ pc_add = 32;} break;
			case 138:	{ pc_add = 32;} break;
			case 139:	{ pc_add = 32;} break;
			case 182:	{ pc_add = 32;} break;
		}

		_dm_encount.write(" 底上げLv(PCカウンター) : " + pc_add);

		// Only _pc_counter rises; the per-kind counters are untouched. This lifts event X rolls,
		// sub monster rolls and Z, but not the main monster roll in Execute.
		_pc_counter	+= pc_add;

		_dm_encount.push_indent();
	}

	/// <summary>
	/// Random encounter path. It picks the main monster from the kind counter, then the placement
	/// row, then lets the battle_kind method add more enemies, and finally places them all. Init
	/// must have run first.
	/// </summary>
	public void Execute()
	{
		_dm_encount.write(" メインモンスター選出");

		// Both counts restart, so the main monster added below becomes slot 1 and kind 1.
		_decide_num	= 0;
		_kind_num	= 0;

		// When PrivaRia.Math.is_out flags the kind id against 0–15, it falls back to kind 0 and
		// logs, so the table lookups below stay in range.
		if(PrivaRia.Math.is_out(_monster_kind_id, 0, 15))
		{
			Debug.Log("敵の種類IDが不正です");
			_monster_kind_id	= 0;
		}
		_dm_encount.write(" 種族 : " + TinyDataTable.monster_syuzoku_name_table[_monster_kind_id]);

		_dm_encount.push_indent();

		// X comes from this kind's counter. For example, a counter of 128 gives a base of 112,
		// plus two rolls up to 16 each, plus party size, minus a roll, clamped to 0–255.
		_decide_value     = get_decide_value(_monster_counter[_monster_kind_id]);
		// For example, _pc_counter 100 and X 60 give (100 - 60) / 16 = 2. When X is above the
		// counter, Z is 0.
		_z                = Mathf.Max(_pc_counter - _decide_value, 0) / 16;
		// For example, X 60 gives rank 3, before the per-kind cap is applied.
		_main_monster_rank= _decide_value / 16;

		// Uses the normal-battle caps, which hold DEVIL and FISH to 11 instead of the event caps
		// of 12.
		clamp_main_monster_normal_battle();

		Encount.main_monster_data	mmd	= DataTable.main_monster_table[_monster_kind_id, _main_monster_rank];

		_pos_table_id   = mmd._pos_id;

		// Published for other battle code; register_monster_list reads the same row through
		// _pos_table_id.
		BattleWork.monster_pos_data_id	= _pos_table_id;

		// Only entry 0 of the row is kept here, for its capacity and its can_set test.
		_set_up_table   = DataTable.monster_pos_data_table[_pos_table_id, 0];

		_dm_encount.write(" X : " + _decide_value);
		_dm_encount.write(" Z : " + _z);
		_dm_encount.write(" ランク : " + _main_monster_rank);
		_dm_encount.set_text(" モンスター : " + DataTable.enemy_name_table[mmd._monster_id]);

		Encount.size	sz	= DataTable.enemy_size_table[mmd._monster_id];
		_dm_encount.add_text(" ( " + sz._width + "×" + sz._height + " )");
		_dm_encount.write();

		_dm_encount.write(" 配置テーブルID : " + _pos_table_id);
		_dm_encount.push_indent();

		// The main monster goes in first, so index 0 is the id that monster_decide_normal repeats.
		_monster_order_list.Clear();
		_monster_order_list.Add(mmd._monster_id);

		// The main monster counts as one slot and one kind before any add rolls.
		_decide_num++;
		_kind_num++;

		// battle_opt -4 takes priority; otherwise place 15 selects same-kind adds, and every other
		// place takes the normal main-plus-sub adds.
		int				func	= (BattleWork.battle_opt == -4) ? (int)battle_kind.DEBUG_BTL : (_place_id == 15) ? (int)battle_kind.SAME_KIND : (int)battle_kind.NOMAL;

		_decide_func[func]();

		// モンスターリスト
		register_monster_list();

		// パーティ側のステータス用
		BattleWork.decide_main_monster_lank		= _main_monster_rank;
		// Records the kind counter that drove the roll, alongside the final rank.
		BattleWork.decide_main_monster_counter	= _monster_counter[_monster_kind_id];
	}

	/// <summary>
	/// Places one given enemy without any rolls. All five position slots come from row 1 of the
	/// placement table, and the enemy stands at slot 0's coordinates.
	/// </summary>
	public void Execute_Selected_Battle(int id)
	{
		for(int i = 0; i < 5; ++i)
		{
			BattleWork.monster_pos_data[i] = new Encount.monster_pos_data(DataTable.monster_pos_data_table[1, i]);
		}


		BattleWork.monster_list.Clear();
		BattleWork.monster_list.Add(new MonsterGift(id, DataTable.monster_pos_data_table[1, 0]._x, DataTable.monster_pos_data_table[1, 0]._y));
	}

	// イベントバトル用 ++++++++++++++++++++++++++++++++++++++++++++++++++++++
	public void setup_event_battle(sp_battle_data ev)
	{
		// Loads an event battle record into fields and applies per-script overrides of the fixed
		// enemy ids and counts. ev_btl_exec then does the rolls.
		_dm_encount.write(" イベントバトル モンスター選出");
		_dm_encount.push_indent();

		// The dungeon reset in add_dungeon_ev_btl_orders_init runs before any field is read,
		// because it replaces the record's selection fields with -1 or 0.
		_sp_data		= ev;

		// モンスター数を強制設定するかどうかの判定
		add_dungeon_ev_btl_orders_init();

		// Data ids are 1-based, so a stored 0 becomes -1 here, which the later steps treat as
		// none.
		_monster_kind_id	= _sp_data._kind_id_main_monster - 1;
		_place_id			= _sp_data._sub_monster_id - 1;
		_appear_limit		= _sp_data._appear_num;
		_pos_table_id		= _sp_data._monster_pos_data_id - 1;

		// Script 6582 forces kind 1 and place 15 regardless of the record.
		if(_sp_data._script_id == 6582)	{ _monster_kind_id	= 1;				_place_id			= 15; }

		_decide_num			= 0;
		_kind_num			= 0;

		// The per-script overrides below rewrite the fixed main ids and appear_num after
		// _appear_limit was read at the top, which is why it is read again at the end.
		if(_sp_data._script_id == 6599)	{ _sp_data._main_monster_id_0 = 143;	_sp_data._appear_num = 1; }
		if(_sp_data._script_id == 6600)	{ _sp_data._main_monster_id_0 = 201;	_sp_data._appear_num = 1; }
		if(_sp_data._script_id == 6601)	{ _sp_data._main_monster_id_0 = 43;		_sp_data._appear_num = 1; }

		if(_sp_data._script_id == 6602)	{ _sp_data._main_monster_id_0 = 263;	_sp_data._appear_num = 1; }

		// Script 6603 also forces placement row 0 for its five identical enemies.
		if(_sp_data._script_id == 6603)	{ _pos_table_id = 0; _sp_data._main_monster_id_0 = 171; _sp_data._main_monster_id_1 = 171; _sp_data._main_monster_id_2 = 171; _sp_data._main_monster_id_3 = 171; _sp_data._main_monster_id_4 = 171; _sp_data._appear_num = 5; }

		if(_sp_data._script_id == 6604)	{ _sp_data._main_monster_id_0 = 11;		_sp_data._main_monster_id_1 = 11;	_sp_data._main_monster_id_2 = 11; _sp_data._appear_num = 3; }

		if(_sp_data._script_id == 6605)	{ _sp_data._main_monster_id_0 = 62;		_sp_data._main_monster_id_1 = 120;	_sp_data._main_monster_id_2 = 120;	_sp_data._appear_num = 3; }

		if(_sp_data._script_id == 6606)	{ _sp_data._main_monster_id_0 = 158;	_sp_data._appear_num = 1; }

		// Script 6607 also forces placement row 8.
		if(_sp_data._script_id == 6607)	{ _pos_table_id = 8; _sp_data._main_monster_id_0 = 255; _sp_data._main_monster_id_1 = 253; _sp_data._main_monster_id_2 = 254; _sp_data._appear_num = 3; }

		if(_sp_data._script_id == 6608)	{ _sp_data._main_monster_id_0 = 259;	_sp_data._appear_num = 1; }

		if(_sp_data._script_id == 6609)	{ _sp_data._main_monster_id_0 = 28;		_sp_data._appear_num = 1; }

		if(_sp_data._script_id == 6610)	{ _sp_data._main_monster_id_0 = 196;	_sp_data._main_monster_id_1 = 202;	_sp_data._main_monster_id_2 = 200;	_sp_data._appear_num = 3; }

		if(_sp_data._script_id == 6611)	{ _sp_data._main_monster_id_0 = 15;		_sp_data._appear_num = 1; }

		if(_sp_data._script_id == 6612)	{ _sp_data._main_monster_id_0 = 292;	_sp_data._appear_num = 1; }

		if(_sp_data._script_id == 6613)	{ _sp_data._main_monster_id_0 = 251;	_sp_data._appear_num = 1; }

		// Script 6614 also forces placement row 5.
		if(_sp_data._script_id == 6614)	{ _pos_table_id = 5; _sp_data._main_monster_id_0 = 234; _sp_data._main_monster_id_1 = 235; _sp_data._main_monster_id_2 = 233; _sp_data._appear_num = 3; }

		if(_sp_data._script_id == 6615)	{ _sp_data._main_monster_id_0 = 169;	_sp_data._appear_num = 1; }

		// 最後の敵
		if(_sp_data._script_id == 6616)	{ _sp_data._main_monster_id_0 = BattleWork.last_boss_enemy_id;	_sp_data._appear_num = 1; _sp_data._pos_x_0 = 20; _sp_data._pos_y_0 = 10; }

		// These overrides each fix a single enemy, like the others that set appear_num to 1.
		if(_sp_data._script_id == 6576)	{ _sp_data._main_monster_id_0 = 252;	_sp_data._appear_num = 1; }

		if(_sp_data._script_id == 6577)	{ _sp_data._main_monster_id_0 = 91;		_sp_data._appear_num = 1; }

		if(_sp_data._script_id == 6578)	{ _sp_data._main_monster_id_0 = 43;		_sp_data._appear_num = 1; }

		if(_sp_data._script_id == 6579)	{ _sp_data._main_monster_id_0 = 219;	_sp_data._appear_num = 1; }

		if(_sp_data._script_id == 6580)	{ _sp_data._main_monster_id_0 = 169;	_sp_data._appear_num = 1; }

		if(_sp_data._script_id == 6581)	{ _sp_data._main_monster_id_0 = 12;		_sp_data._appear_num = 1; }

		// Runs after the overrides. For dungeon scripts it fills ids, the count, and possibly the
		// placement row and slot positions.
		add_dungeon_ev_btl_orders();

		// Picks up appear_num as changed by the overrides and the dungeon table.
		_appear_limit		= _sp_data._appear_num;
	}

	/// <summary>
	/// The order of steps matters. X and Z must exist before the main rank and the add rolls,
	/// _set_up_table must be set before any add step uses its capacity, and positions must be
	/// copied into BattleWork before the list reads them.
	/// </summary>
	public void ev_btl_exec()
	{
		ev_calc_x_value();

		// EventBattle用モンスター順序セット
		ev_monster_decide_order();

		// メインモンスター選出
		ev_monster_decide_main();

		// 配置データ選出
		ev_monster_decide_pos_data();

		// 配置データ入れ替え
		ev_monster_decide_pos_order();

		// 追加判定　メイン
		ev_monster_decide_add_main();

		// 追加判定　サブ
		ev_monster_decide_add_sub();

		// モンスターリスト
		ev_monster_decide_list();
	}

	private void ev_calc_x_value()
	{
		// Event X is rolled from the party counter, not from the kind counter used in Execute.
		_decide_value = get_decide_value(_pc_counter);

		_dm_encount.write(" X（sp_btl） : " + _decide_value);
	}
	private void ev_monster_decide_order()
	{
		// With no first fixed id, the record lists no fixed enemies and this step leaves the list
		// untouched.
		if(_sp_data._main_monster_id_0 < 0)	{ return; }

		_monster_order_list.Clear();

		_dm_encount.write(" 指定モンスターのセット");

		// Each non-negative id is appended through force_add, which skips the three-kind cap.
		// Unset slots are skipped, so the list compacts: 6499 sets ids 0, 1, 2 and 4, giving [160,
		// 160, 161, 161].
		if(_sp_data._main_monster_id_0 >= 0) { force_add_monster_order_list(_sp_data._main_monster_id_0); }
		if(_sp_data._main_monster_id_1 >= 0) { force_add_monster_order_list(_sp_data._main_monster_id_1); }
		if(_sp_data._main_monster_id_2 >= 0) { force_add_monster_order_list(_sp_data._main_monster_id_2); }
		if(_sp_data._main_monster_id_3 >= 0) { force_add_monster_order_list(_sp_data._main_monster_id_3); }
		if(_sp_data._main_monster_id_4 >= 0) { force_add_monster_order_list(_sp_data._main_monster_id_4); }

		_dm_encount.push_indent();

		// 出現数に満たない = 足りない分を補てん
		int				add_count	= Mathf.Max(_appear_limit - _monster_order_list.Count, 0);

		// 差分分だけ補てん
		for(int i = 0; i < add_count; ++i)
		{
			// Fills any shortfall with copies of the first id. For example, _appear_limit 3 with
			// one fixed id adds two more copies.
			force_add_monster_order_list(_sp_data._main_monster_id_0);
		}

		// Sets the slot count to the list length.
		_decide_num = _monster_order_list.Count;
		// Fixed lists report rank and counter 0; ev_monster_decide_main overwrites both when a
		// kind is set.
		BattleWork.decide_main_monster_lank		= 0;
		BattleWork.decide_main_monster_counter	= 0;
	}
	private void ev_monster_decide_main()
	{
		// Only records with a main kind take a ranked main monster.
		if(_monster_kind_id < 0)	{ return; }

		_dm_encount.write(" メインモンスター選出");

		if(PrivaRia.Math.is_out(_monster_kind_id, 0, 15))
		{
			Debug.Log("敵の種類IDが不正です");
			_monster_kind_id	= 0;
		}
		_dm_encount.write(" 種族 : " + TinyDataTable.monster_syuzoku_name_table[_monster_kind_id]);

		// Both Z and X derive from _pc_counter here, so Z is nonzero only when the roll lands at
		// least 16 below the counter. For example, counter 160 and X 130 give Z 1.
		_z					= Mathf.Max(_pc_counter - _decide_value, 0) / 16;
		_main_monster_rank	= _decide_value / 16;

		_dm_encount.write(" Z : " + _z);
		_dm_encount.write(" ランク : " + _main_monster_rank);

		// Uses the event caps, where DEVIL and FISH may reach rank 12.
		clamp_main_monster();

		BattleWork.decide_main_monster_lank		= _main_monster_rank;
		BattleWork.decide_main_monster_counter	= _monster_counter[_monster_kind_id];
	}
	private void ev_monster_decide_pos_data()
	{
		// 強制的に設定する
		if(_pos_table_id >= 0)
		{
			// A row fixed by the record, by a script override or by the dungeon table wins. The
			// order list keeps the ids set by ev_monster_decide_order.
			BattleWork.monster_pos_data_id	= _pos_table_id;

			_set_up_table = DataTable.monster_pos_data_table[_pos_table_id, 0];

			return;
		}
		
		// With neither a fixed row nor a kind, row 5 is used. A dungeon script with three enemies
		// reaches this case, because its reset leaves _pos_table_id at -2 and the kind at -2.
		if(_monster_kind_id < 0)
		{
			_pos_table_id					= 5;

			BattleWork.monster_pos_data_id	= _pos_table_id;

			_set_up_table = DataTable.monster_pos_data_table[_pos_table_id, 0];

			return;
		}

		// Otherwise the row comes from the main monster entry for this kind and rank.
		Encount.main_monster_data	mmd	= DataTable.main_monster_table[_monster_kind_id, _main_monster_rank];

		_pos_table_id = mmd._pos_id;

		BattleWork.monster_pos_data_id	= _pos_table_id;

		_set_up_table = DataTable.monster_pos_data_table[_pos_table_id, 0];

		_dm_encount.set_text(string.Empty);
		Encount.size	sz	= DataTable.enemy_size_table[mmd._monster_id];

		_dm_encount.push_indent();
		// Any fixed ids placed earlier are replaced by the ranked main monster alone.
		_monster_order_list.Clear();
		force_add_monster_order_list(mmd._monster_id);
	}
	private void ev_monster_decide_pos_order()
	{
		// Fresh position entries are built from the chosen row for all five slots before any
		// per-record overrides.
		for(int i = 0; i < 5; ++i)
		{
			BattleWork.monster_pos_data[i] = new Encount.monster_pos_data(DataTable.monster_pos_data_table[_pos_table_id, i]);
		}

		// Negative values keep the table coordinate, and only slots 0–2 can be overridden. Each
		// _pos_x_n is written to _y and each _pos_y_n to _x, and add_dungeon_ev_btl_orders fills
		// these fields in that same crossed sense.
		if(_sp_data._pos_x_0	>= 0)	{ BattleWork.monster_pos_data[0]._y	= _sp_data._pos_x_0;	}	// 入れ替えないように注意
		if(_sp_data._pos_y_0	>= 0)	{ BattleWork.monster_pos_data[0]._x	= _sp_data._pos_y_0;	}	// 入れ替えないように注意
		if(_sp_data._pos_x_1	>= 0)	{ BattleWork.monster_pos_data[1]._y	= _sp_data._pos_x_1;	}	// 入れ替えないように注意
		if(_sp_data._pos_y_1	>= 0)	{ BattleWork.monster_pos_data[1]._x	= _sp_data._pos_y_1;	}	// 入れ替えないように注意
		if(_sp_data._pos_x_2	>= 0)	{ BattleWork.monster_pos_data[2]._y	= _sp_data._pos_x_2;	}	// 入れ替えないように注意
		if(_sp_data._pos_y_2	>= 0)	{ BattleWork.monster_pos_data[2]._x	= _sp_data._pos_y_2;	}	// 入れ替えないように注意
	}

	/// <summary>
	/// Adds extra copies of the slot 0 enemy, with one roll per free slot. Unlike
	/// monster_decide_normal, the number of tries is not capped at 4.
	/// </summary>
	private void ev_monster_decide_add_main()
	{
		if(_monster_kind_id < 0)	{ return; }

		// 同族指定の場合は処理を分ける
		if(_sp_data._sub_monster_id == 16)
		{
			// For same-kind records, ev_monster_decide_add_sub_same does the main-kind adds
			// instead.
			return;
		}

		// Remaining capacity of the placement row. When it is zero or negative, the loop below
		// does not run.
		int		ct		= _set_up_table._limit_appear_num - _decide_num;

		// Repeats whatever id sits at index 0, which is the ranked main monster when
		// ev_monster_decide_pos_data picked the row.
		int		id		= _monster_order_list[0];

		_dm_encount.write(" メイン 追加判定 : " + ct + "回");

		for(int i = 0; i < ct; ++i)
		{
			_dm_encount.push_indent();

			// The chance falls with each try, because add_judge subtracts the try index.
			if(!add_judge(i))	{ continue; }

			if(PrivaRia.Math.is_out(id, 0, DataTable.enemy_size_table.Length))
			{
				Debug.Log("敵のIDが不正です");
				id = 0;
			}

			Encount.size	sz	= DataTable.enemy_size_table[id];

			// An enemy too large for the remaining space is skipped for this try only, and the
			// next try may still add another copy.
			if(!_set_up_table.can_set(sz))	{ continue; }

			// Added directly without the kind check, since it repeats an id already in the list.
			_monster_order_list.Add(id);
			_decide_num++;
		}
	}
	private void ev_monster_decide_add_sub()
	{
		// A negative place means the record names no sub monster group.
		if(_place_id < 0)	{ return; }

		// _sp_data._sub_monster_id = 16 で、同族の選出となる
		if(_sp_data._sub_monster_id == 16)
		{
			ev_monster_decide_add_sub_same();
			return;
		}

		// Remaining capacity after the fixed, main and main-add enemies.
		int		ct		= _set_up_table._limit_appear_num - _decide_num;

		_dm_encount.write(" サブ 追加判定 : " + ct + "回");

		int			judge_count = 0;
		int			fail_count	= 0;

		// 判定
		for(int i = 0; i < ct; ++i)
		{
			// Phase one only rolls how many sub slots open, and reserves each in _decide_num.
			// Phase two then picks a monster for each opened slot.
			if(add_judge_sub(i))
			{
				judge_count++;
				_decide_num++;
			}
		}

		// モンスター選出
		for(int i = 0; i < judge_count; ++i)
		{
			// Each sub monster gets its own X from the party counter, so sub picks vary
			// independently of the main rank.
			_decide_value	= get_decide_value(_pc_counter);

			_dm_encount.write(" 制御値 : " + _decide_value);

			if(PrivaRia.Math.is_out(_place_id, 0, 15))
			{
				Debug.Log("戦闘場所IDが不正です");
				_place_id = 0;
			}

			// The sub monster is looked up by place and X.
			int				id	= DataTable.search_select_sub_monster(_place_id, _decide_value);

			_dm_encount.set_text(" モンスター : " + DataTable.enemy_name_table[id]);

			_dm_encount.push_indent();

			if(PrivaRia.Math.is_out(id, 0, DataTable.enemy_size_table.Length))
			{
				Debug.Log("敵のIDが不正です");
				id = 0;
			}

			Encount.size	sz	= DataTable.enemy_size_table[id];

			_dm_encount.add_text(" ( " + sz._width + "×" + sz._height + " )");
			_dm_encount.write();

			if(!_set_up_table.can_set(sz))
			{
				_dm_encount.write(" サイズが大きすぎるため、追加できませんでした。");
				_dm_encount.push_indent();
				fail_count++;

				// A pick that does not fit, or that would be a fourth kind, retries the same slot.
				// After 8 failures in a row the slot is dropped and the failure count restarts.
				if(fail_count < 8)	{ i--; }
				else				{ fail_count = 0; }
			}
			else if(!add_monster_order_list(id)) { fail_count++; if(fail_count < 8) { i--; } else { fail_count = 0; } }
			else																	{ fail_count = 0; }
		}
	}
	/// <summary>
	/// Same-kind variant of the sub step. It opens slots with the main add roll, then fills each
	/// slot with a main-kind monster whose rank comes from a fresh X.
	/// </summary>
	private void ev_monster_decide_add_sub_same()
	{
		int				ct				= 0;
		ct                              = _set_up_table._limit_appear_num - _decide_num;

		_dm_encount.write(" メイン 追加判定【同族】 : " + ct + "回");

		int		judge_count	= 0;
		int		fail_count	= 0;

		// 判定
		for(int i = 0; i < ct; ++i)
		{
			if(add_judge(i))
			{
				judge_count++;
				_decide_num++;
			}
		}

		for(int i = 0; i < judge_count; ++i)
		{
			_dm_encount.push_indent();

			// Uses the party counter, whereas monster_decide_same_kind uses the kind counter.
			_decide_value	= get_decide_value(_pc_counter);

			_main_monster_rank	= _decide_value / 16;

			// After the per-kind event cap, the range check below also keeps the rank within 0–12
			// for kind ids that match no case.
			clamp_main_monster();

			if(PrivaRia.Math.is_out(_main_monster_rank, 0, 12))
			{
				Debug.Log("メインモンスターランクが不正です");
				_main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 12);
			}

			Encount.main_monster_data	mmd	= DataTable.main_monster_table[_monster_kind_id, _main_monster_rank];

			int				id	= mmd._monster_id;

			_dm_encount.write(" X : " + _decide_value);
			_dm_encount.write(" ランク : " + _main_monster_rank);
			_dm_encount.set_text(" モンスター : " + DataTable.enemy_name_table[mmd._monster_id]);

			if(PrivaRia.Math.is_out(id, 0, DataTable.enemy_size_table.Length))
			{
				Debug.Log("敵のIDが不正です");
				id = 0;
			}

			Encount.size	sz	= DataTable.enemy_size_table[id];

			_dm_encount.add_text(" ( " + sz._width + "×" + sz._height + " )");
			_dm_encount.write();

			if(!_set_up_table.can_set(sz))
			{
				_dm_encount.write(" サイズが大きすぎるため、追加できませんでした。");
				fail_count++;
				if(fail_count < 8)	{ i--; }
				else				{ fail_count = 0; }
			}
			else if(!add_monster_order_list(id)) { fail_count++; if(fail_count < 8) { i--; } else { fail_count = 0; } }
			else																	{ fail_count = 0; }
		}
	}

	/// <summary>
	/// Builds the final BattleWork.monster_list for event battles from the order list and the
	/// position slots.
	/// </summary>
	private void ev_monster_decide_list()
	{
		// モンスターリスト
		BattleWork.monster_list.Clear();

		// Scripts with their own offsets fill the list themselves. Returning here skips the solo
		// placement and the later nudges.
		if(ev_monster_decide_list_adjust())	{ return; }

		// Must run before the list is built, because it may rewrite slot 0's position.
		monster_soro_adjust();

		int				monster_count	= _monster_order_list.Count;

		for(int i = 0; i < monster_count; ++i)
		{
			// Enemy i takes slot i's coordinates, after any record overrides from
			// ev_monster_decide_pos_order.
			BattleWork.monster_list.Add(new MonsterGift(_monster_order_list[i], BattleWork.monster_pos_data[i]._x, BattleWork.monster_pos_data[i]._y));
		}

		// 動かしすぎ
		add_battle_pos_adjust();
	}

	// ソロ補正
	private void monster_soro_adjust()
	{
		// Applies only when the record fixed no row, no first id, and not both coordinates of slot
		// 0, and at most one enemy was chosen. This checks the raw record field, not the adjusted
		// _pos_table_id.
		if(_sp_data._monster_pos_data_id	>= 0)	{ return; }
		if(_sp_data._main_monster_id_0		!= -1)	{ return; }
		if(_sp_data._pos_x_0 != -1 && _sp_data._pos_y_0 != -1)	{ return; }
		if(_monster_order_list.Count		>=	2)	{ return; }

		// Row 15 is the same single-enemy row that register_monster_list uses for random battles.
		BattleWork.monster_pos_data[0] = new Encount.monster_pos_data( DataTable.monster_pos_data_table[15, 0] );
	}

	private void add_battle_pos_adjust()
	{
		// Per-script nudges on entries already in the list. Each one indexes fixed positions, so
		// 6565 expects at least four entries.
		if(_sp_data._script_id == 6503)	{ BattleWork.monster_list[0]._y		-= 3; }
		if(_sp_data._script_id == 6555)	{ BattleWork.monster_list[0]._y		+= 3; }
		if(_sp_data._script_id == 6565)	{ BattleWork.monster_list[2]._x		-= 3; BattleWork.monster_list[3]._x -= 3; }
		if(_sp_data._script_id == 6566)	{ BattleWork.monster_list[0]._x		-= 3; }
		if(_sp_data._script_id == 6591)	{ BattleWork.monster_list[0]._x		-= 1; BattleWork.monster_list[0]._y -= 3; }
		if(_sp_data._script_id == 6592)	{ BattleWork.monster_list[0]._x		-= 3; }
	
		// 動かしすぎ 横
		if(_sp_data._script_id == 6503)	{ for(int i = 0; i < BattleWork.monster_list.Count; ++i) { BattleWork.monster_list[i]._x	-= -1;} }
		// Whole-group shifts. For 6503 the line above subtracts -1, which adds 1 to every x, on
		// top of its y nudge.
		if(_sp_data._script_id == 6575)	{ for(int i = 0; i < BattleWork.monster_list.Count; ++i) { BattleWork.monster_list[i]._x	-= 2;} }
		
		if(_sp_data._script_id == 6647)	{ for(int i = 0; i < BattleWork.monster_list.Count; ++i) { BattleWork.monster_list[i]._x	-= 2;} }
		if(_sp_data._script_id == 6648)	{ for(int i = 0; i < BattleWork.monster_list.Count; ++i) { BattleWork.monster_list[i]._x	-= 2;} }
	}

	private bool ev_monster_decide_list_adjust()
	{
		// Each listed script places enemies at slot coordinates shifted in x only: -4, -6 or +4.
		int				monster_count	= _monster_order_list.Count;

		if(_sp_data._script_id == 6449 || _sp_data._script_id == 6469 || _sp_data._script_id == 6470 || _sp_data._script_id == 6479 || _sp_data._script_id == 6485)
		{
			for(int i = 0; i < monster_count; ++i)
			{
				BattleWork.monster_list.Add(new MonsterGift(_monster_order_list[i], BattleWork.monster_pos_data[i]._x - 4, BattleWork.monster_pos_data[i]._y));
			}
			// Returning true tells ev_monster_decide_list that the list is complete.
			return true;
		}

		if(_sp_data._script_id == 6452)
		{
			for (int i = 0; i < monster_count; ++i)
			{
				BattleWork.monster_list.Add(new MonsterGift(_monster_order_list[i], BattleWork.monster_pos_data[i]._x - 6, BattleWork.monster_pos_data[i]._y));
			}
			return true;
		}

		if(_sp_data._script_id == 6454)
		{
			for (int i = 0; i < monster_count; ++i)
			{
				BattleWork.monster_list.Add(new MonsterGift(_monster_order_list[i], BattleWork.monster_pos_data[i]._x + 4, BattleWork.monster_pos_data[i]._y));
			}
			return true;
		}
		return false;
	}

	private void add_dungeon_ev_btl_orders_init()
	{
		// Only script ids inside one of these five ranges pass. is_out must flag the id against
		// every range for the early return.
		if(PrivaRia.Math.is_out(_sp_data._script_id, 6496, 6508)
			&& PrivaRia.Math.is_out(_sp_data._script_id, 6545, 6575)
			&& PrivaRia.Math.is_out(_sp_data._script_id, 6583, 6598)
			&& PrivaRia.Math.is_out(_sp_data._script_id, 6620, 6623)
			&& PrivaRia.Math.is_out(_sp_data._script_id, 6645, 6655)) { return; }

		// 6654 is inside a range but keeps its record's own selection.
		if(_sp_data._script_id == 6654) { return; }

		// ステータス倍率初期値セット
		_sp_data._hp_bairitu_0 = 1; _sp_data._hp_bairitu_1 = 1;

		// Clears every selection field. After the -1 shift in setup_event_battle, the sub place
		// and the kind become -2, so the main and sub rolls are skipped and the enemies come only
		// from the dungeon table below.
		_sp_data._sub_monster_id			= -1;
		_sp_data._kind_id_main_monster		= -1;
		_sp_data._appear_num				= 0;
		_sp_data._main_monster_id_0			= -1;
		_sp_data._main_monster_id_1			= -1;
		_sp_data._main_monster_id_2			= -1;
		_sp_data._main_monster_id_3			= -1;
		_sp_data._main_monster_id_4			= -1;
		_sp_data._monster_pos_data_id		= -1;
	}

	public void add_dungeon_ev_btl_orders()
	{
		// Same gate as the reset. 6654 passes it but has no entry below, so only the count-based
		// defaults at the end can touch it.
		if(PrivaRia.Math.is_out(_sp_data._script_id, 6496, 6508)
			&& PrivaRia.Math.is_out(_sp_data._script_id, 6545, 6575)
			&& PrivaRia.Math.is_out(_sp_data._script_id, 6583, 6598)
			&& PrivaRia.Math.is_out(_sp_data._script_id, 6620, 6623)
			&& PrivaRia.Math.is_out(_sp_data._script_id, 6645, 6655)) { return; }

		// Each entry fixes ids and a count. Four-enemy entries leave id_3 unset and use id_4,
		// which ev_monster_decide_order compacts into list index 3.
		if(_sp_data._script_id == 6496)	{ _sp_data._main_monster_id_0 = 99;	_sp_data._main_monster_id_1 = 100;	_sp_data._main_monster_id_2 = 101;						_sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6497)	{ _sp_data._main_monster_id_0 = 103;	_sp_data._main_monster_id_1 = 102;	_sp_data._main_monster_id_2 = 104;						_sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6498)	{ _sp_data._main_monster_id_0 = 105;	_sp_data._main_monster_id_1 = 106;	_sp_data._main_monster_id_2 = 106;						_sp_data._appear_num = 3; }

		if(_sp_data._script_id == 6499)	{ _sp_data._main_monster_id_0 = 160;	_sp_data._main_monster_id_1 = 160;	_sp_data._main_monster_id_2 = 161;	_sp_data._main_monster_id_4 = 161; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6500)	{ _sp_data._main_monster_id_0 = 163;	_sp_data._main_monster_id_1 = 163;	_sp_data._main_monster_id_2 = 162;	_sp_data._main_monster_id_4 = 162; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6501)	{ _sp_data._main_monster_id_0 = 165;	_sp_data._main_monster_id_1 = 165;	_sp_data._main_monster_id_2 = 164;	_sp_data._main_monster_id_4 = 164; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6502)	{ _sp_data._main_monster_id_0 = 167;	_sp_data._main_monster_id_1 = 167;	_sp_data._main_monster_id_2 = 166;	_sp_data._main_monster_id_4 = 166; _sp_data._appear_num = 4; }

		if(_sp_data._script_id == 6503)	{ _sp_data._main_monster_id_0 = 168;	_sp_data._main_monster_id_1 = 168;	_sp_data._appear_num = 2; }

		if(_sp_data._script_id == 6504)	{ _sp_data._main_monster_id_0 = 144;	_sp_data._main_monster_id_1 = 145;	_sp_data._main_monster_id_2 = 146;	_sp_data._main_monster_id_4 = 146; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6505)	{ _sp_data._main_monster_id_0 = 147;	_sp_data._main_monster_id_1 = 147;	_sp_data._main_monster_id_2 = 148;	_sp_data._main_monster_id_4 = 148; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6506)	{ _sp_data._main_monster_id_0 = 149;	_sp_data._main_monster_id_1 = 150;	_sp_data._main_monster_id_2 = 150;	_sp_data._appear_num = 3; }

		if(_sp_data._script_id == 6507)	{ _sp_data._main_monster_id_0 = 154;	_sp_data._main_monster_id_1 = 151;	_sp_data._main_monster_id_2 = 152;	_sp_data._main_monster_id_4 = 152; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6508)	{ _sp_data._main_monster_id_0 = 155;	_sp_data._main_monster_id_1 = 153;	_sp_data._appear_num = 2; }

		if(_sp_data._script_id == 6545)	{ _sp_data._main_monster_id_0 = 81;	_sp_data._main_monster_id_1 = 81;	_sp_data._main_monster_id_2 = 80;	_sp_data._main_monster_id_4 = 80; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6546)	{ _sp_data._main_monster_id_0 = 83;	_sp_data._main_monster_id_1 = 83;	_sp_data._main_monster_id_2 = 82;	_sp_data._main_monster_id_4 = 82; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6547)	{ _sp_data._main_monster_id_0 = 85;	_sp_data._main_monster_id_1 = 85;	_sp_data._main_monster_id_2 = 84;	_sp_data._main_monster_id_4 = 84; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6548)	{ _sp_data._main_monster_id_0 = 87;	_sp_data._main_monster_id_1 = 86;	_sp_data._main_monster_id_2 = 86;	_sp_data._main_monster_id_4 = 86; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6549)	{ _sp_data._main_monster_id_0 = 89;	_sp_data._main_monster_id_1 = 89;	_sp_data._main_monster_id_2 = 88;	_sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6550)	{ _sp_data._main_monster_id_0 = 90;	_sp_data._main_monster_id_1 = 90;	_sp_data._main_monster_id_2 = 89;	_sp_data._main_monster_id_4 = 89; _sp_data._appear_num = 4; }

		if(_sp_data._script_id == 6551)	{ _sp_data._main_monster_id_0 = 192;	_sp_data._main_monster_id_1 = 193;	_sp_data._main_monster_id_2 = 194;	_sp_data._main_monster_id_4 = 194; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6552)	{ _sp_data._main_monster_id_0 = 195;	_sp_data._main_monster_id_1 = 195;	_sp_data._main_monster_id_2 = 195;	_sp_data._main_monster_id_4 = 195; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6553)	{ _sp_data._main_monster_id_0 = 197;	_sp_data._main_monster_id_1 = 198;	_sp_data._main_monster_id_2 = 199;	_sp_data._main_monster_id_4 = 199; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6554)	{ _sp_data._main_monster_id_0 = 202;	_sp_data._main_monster_id_1 = 196;	_sp_data._main_monster_id_2 = 200;	_sp_data._appear_num = 3; }

		if(_sp_data._script_id == 6555)	{ _sp_data._main_monster_id_0 = 112;	_sp_data._main_monster_id_1 = 112;	_sp_data._main_monster_id_2 = 114;	_sp_data._main_monster_id_4 = 114; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6556)	{ _sp_data._main_monster_id_0 = 116;	_sp_data._main_monster_id_1 = 116;	_sp_data._main_monster_id_2 = 113;	_sp_data._main_monster_id_4 = 113; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6557)	{ _sp_data._main_monster_id_0 = 120;	_sp_data._main_monster_id_1 = 115;	_sp_data._main_monster_id_2 = 118;	_sp_data._main_monster_id_4 = 118; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6558)	{ _sp_data._main_monster_id_0 = 121;	_sp_data._main_monster_id_1 = 119;	_sp_data._main_monster_id_2 = 117;	_sp_data._appear_num = 3; }

		if(_sp_data._script_id == 6559)	{ _sp_data._main_monster_id_0 = 240;	_sp_data._main_monster_id_1 = 240;	_sp_data._main_monster_id_2 = 241;	_sp_data._main_monster_id_4 = 242; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6560)	{ _sp_data._main_monster_id_0 = 245;	_sp_data._main_monster_id_1 = 244;	_sp_data._main_monster_id_2 = 243;	_sp_data._main_monster_id_4 = 243; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6561)	{ _sp_data._main_monster_id_0 = 249;	_sp_data._main_monster_id_1 = 247;	_sp_data._main_monster_id_4 = 246;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6562)	{ _sp_data._main_monster_id_0 = 251;	_sp_data._main_monster_id_1 = 250;	_sp_data._main_monster_id_2 = 248;							   _sp_data._appear_num = 3; }

		if(_sp_data._script_id == 6563)	{ _sp_data._main_monster_id_0 = 32;	_sp_data._main_monster_id_1 = 32;	_sp_data._main_monster_id_2 = 33;	_sp_data._main_monster_id_4 = 33; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6564)	{ _sp_data._main_monster_id_0 = 34;	_sp_data._main_monster_id_1 = 34;	_sp_data._main_monster_id_2 = 35;	_sp_data._main_monster_id_4 = 35; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6565)	{ _sp_data._main_monster_id_0 = 36;	_sp_data._main_monster_id_1 = 38;	_sp_data._main_monster_id_2 = 37;	_sp_data._main_monster_id_4 = 37; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6566)	{ _sp_data._main_monster_id_0 = 40;	_sp_data._main_monster_id_1 = 41;	_sp_data._main_monster_id_2 = 41;	_sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6567)	{ _sp_data._main_monster_id_0 = 42;	_sp_data._main_monster_id_1 = 39;										   _sp_data._appear_num = 2; }

		if(_sp_data._script_id == 6568)	{ _sp_data._main_monster_id_0 = 65;	_sp_data._main_monster_id_1 = 66;	_sp_data._main_monster_id_2 = 64;	_sp_data._main_monster_id_4 = 64; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6569)	{ _sp_data._main_monster_id_0 = 69;	_sp_data._main_monster_id_1 = 68;	_sp_data._main_monster_id_2 = 70;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6570)	{ _sp_data._main_monster_id_0 = 73;	_sp_data._main_monster_id_1 = 67;										   _sp_data._appear_num = 2; }
		if(_sp_data._script_id == 6571)	{ _sp_data._main_monster_id_0 = 75;	_sp_data._main_monster_id_1 = 72;										   _sp_data._appear_num = 2; }
		if(_sp_data._script_id == 6572)	{ _sp_data._main_monster_id_0 = 76;	_sp_data._main_monster_id_1 = 74;	_sp_data._main_monster_id_2 = 74;	_sp_data._main_monster_id_4 = 71; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6573)	{ _sp_data._main_monster_id_0 = 128;	_sp_data._main_monster_id_1 = 130;	_sp_data._main_monster_id_2 = 130;	_sp_data._main_monster_id_4 = 129; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6574)	{ _sp_data._main_monster_id_0 = 132;	_sp_data._main_monster_id_1 = 135;	_sp_data._main_monster_id_2 = 134;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6575)	{ _sp_data._main_monster_id_0 = 138;	_sp_data._main_monster_id_1 = 136;	_sp_data._main_monster_id_2 = 133;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6583)	{ _sp_data._main_monster_id_0 = 139;	_sp_data._main_monster_id_1 = 137;	_sp_data._main_monster_id_2 = 131;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6584)	{ _sp_data._main_monster_id_0 = 176;	_sp_data._main_monster_id_1 = 176;	_sp_data._main_monster_id_2 = 178;	_sp_data._main_monster_id_4 = 177; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6585)	{ _sp_data._main_monster_id_0 = 181;	_sp_data._main_monster_id_1 = 180;	_sp_data._main_monster_id_2 = 179;	_sp_data._main_monster_id_4 = 179; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6586)	{ _sp_data._main_monster_id_0 = 184;	_sp_data._main_monster_id_1 = 184;	_sp_data._main_monster_id_2 = 183;	_sp_data._main_monster_id_4 = 183; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6587)	{ _sp_data._main_monster_id_0 = 185;	_sp_data._main_monster_id_1 = 182;	_sp_data._main_monster_id_2 = 182;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6588)	{ _sp_data._main_monster_id_0 = 0;		_sp_data._main_monster_id_1 = 1;	_sp_data._main_monster_id_2 = 2;	_sp_data._main_monster_id_4 = 2; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6589)	{ _sp_data._main_monster_id_0 = 3;		_sp_data._main_monster_id_1 = 5;	_sp_data._main_monster_id_2 = 4;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6590)	{ _sp_data._main_monster_id_0 = 8;		_sp_data._main_monster_id_1 = 8;	_sp_data._main_monster_id_2 = 6;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6591)	{ _sp_data._main_monster_id_0 = 10;	_sp_data._main_monster_id_1 = 7;										   _sp_data._appear_num = 2; }
		if(_sp_data._script_id == 6592)	{ _sp_data._main_monster_id_0 = 11;	_sp_data._main_monster_id_1 = 9;	_sp_data._main_monster_id_2 = 9;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6593)	{ _sp_data._main_monster_id_0 = 224;	_sp_data._main_monster_id_1 = 224;	_sp_data._main_monster_id_2 = 225;	_sp_data._main_monster_id_4 = 226; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6594)	{ _sp_data._main_monster_id_0 = 227;	_sp_data._main_monster_id_1 = 227;	_sp_data._main_monster_id_2 = 228;	_sp_data._main_monster_id_4 = 228; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6595)	{ _sp_data._main_monster_id_0 = 229;	_sp_data._main_monster_id_1 = 229;	_sp_data._main_monster_id_2 = 230;	_sp_data._main_monster_id_4 = 230; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6596)	{ _sp_data._main_monster_id_0 = 232;	_sp_data._main_monster_id_1 = 232;	_sp_data._main_monster_id_2 = 231;	_sp_data._main_monster_id_4 = 231; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6597)	{ _sp_data._main_monster_id_0 = 235;	_sp_data._main_monster_id_1 = 234;	_sp_data._main_monster_id_2 = 233;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6598)	{ _sp_data._main_monster_id_0 = 208;	_sp_data._main_monster_id_1 = 209;	_sp_data._main_monster_id_2 = 210;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6620)	{ _sp_data._main_monster_id_0 = 211;	_sp_data._main_monster_id_1 = 212;	_sp_data._main_monster_id_2 = 213;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6621)	{ _sp_data._main_monster_id_0 = 217;	_sp_data._main_monster_id_1 = 215;										   _sp_data._appear_num = 2; }
		if(_sp_data._script_id == 6622)	{ _sp_data._main_monster_id_0 = 218;	_sp_data._main_monster_id_1 = 214;										   _sp_data._appear_num = 2; }
		if(_sp_data._script_id == 6623)	{ _sp_data._main_monster_id_0 = 216;	_sp_data._main_monster_id_1 = 216;										   _sp_data._appear_num = 2; }

		if(_sp_data._script_id == 6645)	{ _sp_data._main_monster_id_0 = 16;	_sp_data._main_monster_id_1 = 17;	_sp_data._main_monster_id_2 = 17;	_sp_data._main_monster_id_4 = 19; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6646)	{ _sp_data._main_monster_id_0 = 21;	_sp_data._main_monster_id_1 = 18;	_sp_data._main_monster_id_2 = 22;							   _sp_data._appear_num = 3; }

		if(_sp_data._script_id == 6647)	{ _sp_data._main_monster_id_0 = 26;	_sp_data._main_monster_id_1 = 24;	_sp_data._main_monster_id_2 = 23;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6648)	{ _sp_data._main_monster_id_0 = 27;	_sp_data._main_monster_id_1 = 25;	_sp_data._main_monster_id_2 = 20;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6649)	{ _sp_data._main_monster_id_0 = 28;													   _sp_data._appear_num = 1; }

		if(_sp_data._script_id == 6650)	{ _sp_data._main_monster_id_0 = 48;	_sp_data._main_monster_id_1 = 49;	_sp_data._main_monster_id_2 = 49;	_sp_data._main_monster_id_4 = 50; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6651)	{ _sp_data._main_monster_id_0 = 52;	_sp_data._main_monster_id_1 = 53;	_sp_data._main_monster_id_2 = 53;	_sp_data._main_monster_id_4 = 51; _sp_data._appear_num = 4; }
		if(_sp_data._script_id == 6652)	{ _sp_data._main_monster_id_0 = 54;	_sp_data._main_monster_id_1 = 56;	_sp_data._main_monster_id_2 = 56;							   _sp_data._appear_num = 3; }
		if(_sp_data._script_id == 6653)	{ _sp_data._main_monster_id_0 = 60;	_sp_data._main_monster_id_1 = 59;										   _sp_data._appear_num = 2; }

		if(_sp_data._script_id == 6655)	{ _sp_data._main_monster_id_0 = 96;	_sp_data._main_monster_id_1 = 96;	_sp_data._main_monster_id_2 = 97;	_sp_data._main_monster_id_4 = 98; _sp_data._appear_num = 4; }



		// Every four-enemy layout uses row 2. Three-enemy layouts keep _pos_table_id at -2 and
		// fall back to row 5.
		if(_sp_data._appear_num == 4)	{ _pos_table_id	= 2; }
		// Two-enemy layouts keep the default row and set slots 0 and 1. The origin is added
		// crosswise: pos_x_0 = 18 + (-2) = 16 and pos_y_0 = 8 + (-3) = 5, then pos_x_1 = 22 and
		// pos_y_1 = 13.
		if(_sp_data._appear_num == 2)
		{
			Vector2	origin	= new Vector2(-3f, -2f);
			_sp_data._pos_x_0	= 18 + (int)origin.y;
			_sp_data._pos_y_0	= 8 + (int)origin.x;
			_sp_data._pos_x_1	= 24 + (int)origin.y;
			_sp_data._pos_y_1	= 16 + (int)origin.x;
		}

		// Script 6567 uses row 10 and replaces the two-enemy coordinates with its own values.
		if(_sp_data._script_id == 6567)
		{
			_pos_table_id	= 10;
			_sp_data._pos_y_0 = 5;
			_sp_data._pos_x_0 = 14;
			_sp_data._pos_y_1 = 13;
			_sp_data._pos_x_1 = 22;
		}
	}

	/// <summary>
	/// Random encounter adds: up to 4 extra copies of the main monster, then up to 4 sub monsters,
	/// each limited by the row's remaining capacity.
	/// </summary>
	private void monster_decide_normal()
	{
		int				ct		= 4;

		// For example, a limit of 3 with only the main monster placed allows min(4, 2) = 2 tries.
		ct = Mathf.Min(ct, _set_up_table._limit_appear_num - _decide_num);

		// Index 0 holds the main monster placed by Execute.
		int				id		= _monster_order_list[0];

		_dm_encount.write(" メイン 追加判定 : " + ct + "回");

		for(int i = 0; i < ct; ++i)
		{
			_dm_encount.push_indent();
			if(!add_judge(i))	{ continue; }

			if(PrivaRia.Math.is_out(id, 0, DataTable.enemy_size_table.Length))
			{
				Debug.Log("敵のIDが不正です");
				id = 0;
			}

			Encount.size	sz	= DataTable.enemy_size_table[id];

			if(!_set_up_table.can_set(sz))	{ continue; }

			_monster_order_list.Add(id);
			_decide_num++;
		}

		// Capacity is measured again after the main adds, so the sub tries get whatever room is
		// left.
		ct = 4;

		ct = Mathf.Min(ct, _set_up_table._limit_appear_num - _decide_num);

		_dm_encount.write(" サブ 追加判定 : " + ct + "回");

		_dm_encount.push_indent();
		int			judge_count = 0;
		int			fail_count	= 0;
		int			decide_count= 0;

		// 判定
		for(int i = 0; i < ct; ++i)
		{
			if(add_judge_sub(i))
			{
				judge_count++;
				_decide_num++;
			}
		}

		// モンスター選出
		for(int i = 0; i < judge_count; ++i)
		{
			// Each re-roll lowers the counter fed to X by 8 per step of decide_count. For example,
			// a counter of 200 after two re-rolls rolls from 184.
			_decide_value	= get_decide_value(_pc_counter - (decide_count * 8));

			// Only places 14 and 6 reject high sub rolls.
			if(_place_id == 14 || _place_id == 6)
			{
				if(_decide_value >= 184 && _pc_counter - (decide_count * 8) > 0)
				{
					// This re-roll skips the 8-failure limit; it ends once X falls below 184 or
					// the lowered counter runs out.
					i--;
					// The step grows, so the next roll comes from a counter 8 lower.
					decide_count++;
					continue;
				}
			}

			_dm_encount.write(" 制御値 : " + _decide_value);

			if(PrivaRia.Math.is_out(_place_id, 0, 15))
			{
				Debug.Log("戦闘場所IDが不正です");
				_place_id = 0;
			}

			id	= DataTable.search_select_sub_monster(_place_id, _decide_value);

			_dm_encount.set_text(" モンスター : " + DataTable.enemy_name_table[id]);

			_dm_encount.push_indent();

			if(PrivaRia.Math.is_out(id, 0, DataTable.enemy_size_table.Length))
			{
				Debug.Log("敵のIDが不正です");
				id = 0;
			}

			Encount.size	sz	= DataTable.enemy_size_table[id];

			_dm_encount.add_text(" ( " + sz._width + "×" + sz._height + " )");
			_dm_encount.write();

			if(!_set_up_table.can_set(sz))
			{
				_dm_encount.write(" サイズが大きすぎるため、追加できませんでした。");
				_dm_encount.push_indent();
				fail_count++;

				// Giving up on a slot also resets the counter step, so the next slot rolls from
				// the full counter.
				if(fail_count < 8)	{ i--; }
				else				{ fail_count = 0; decide_count = 0; }
			}
			else if(!add_monster_order_list(id)) { fail_count++; if(fail_count < 8) { i--; } else { fail_count = 0; decide_count = 0; } }
			else																	{ fail_count = 0; decide_count = 0; }
		}
	}

	/// <summary>
	/// Place-15 and debug adds. Every extra enemy is drawn from the main kind's table, with a rank
	/// rolled from the kind counter.
	/// </summary>
	private void monster_decide_same_kind()
	{
		int				ct				= 0;
		ct = 4;
		// Same cap of 4 as the normal path, limited by remaining capacity.
		ct = Mathf.Min(ct, _set_up_table._limit_appear_num - _decide_num);

		_dm_encount.write(" メイン 追加判定【同族】 : " + ct + "回");

		int		judge_count	= 0;
		int		fail_count	= 0;

		// 判定
		for(int i = 0; i < ct; ++i)
		{
			if(add_judge(i))
			{
				judge_count++;
				_decide_num++;
			}
		}

		for(int i = 0; i < judge_count; ++i)
		{
			_dm_encount.push_indent();

			// Uses the kind counter, as Execute does for the main monster.
			_decide_value		= get_decide_value(_monster_counter[_monster_kind_id]);

			_main_monster_rank	= _decide_value / 16;

			// Normal-battle caps, followed by the generic 0–12 check.
			clamp_main_monster_normal_battle();

			if(PrivaRia.Math.is_out(_main_monster_rank, 0, 12))
			{
				Debug.Log("メインモンスターランクが不正です");
				_main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 12);
			}

			Encount.main_monster_data	mmd	= DataTable.main_monster_table[_monster_kind_id, _main_monster_rank];

			int				id	= mmd._monster_id;

			_dm_encount.write(" X : " + _decide_value);
			_dm_encount.write(" ランク : " + _main_monster_rank);
			_dm_encount.set_text(" モンスター : " + DataTable.enemy_name_table[mmd._monster_id]);

			if(PrivaRia.Math.is_out(id, 0, DataTable.enemy_size_table.Length))
			{
				Debug.Log("敵のIDが不正です");
				id = 0;
			}

			Encount.size	sz	= DataTable.enemy_size_table[id];

			_dm_encount.add_text(" ( " + sz._width + "×" + sz._height + " )");
			_dm_encount.write();

			if(!_set_up_table.can_set(sz))
			{
				_dm_encount.write(" サイズが大きすぎるため、追加できませんでした。");
				fail_count++;
				if(fail_count < 8)	{ i--; }
				else				{ fail_count = 0; }
			}
			else if(!add_monster_order_list(id)) { fail_count++; if(fail_count < 8) { i--; } else { fail_count = 0; } }
			else																	{ fail_count = 0; }
		}
	}

	// モンスターリスト設定
	private void register_monster_list()
	{
		// A lone enemy uses row 15, and groups use the chosen row. All five slots are rebuilt
		// either way.
		for(int i = 0; i < 5; ++i)
		{
			BattleWork.monster_pos_data[i] = new Encount.monster_pos_data( (_monster_order_list.Count == 1) ? DataTable.monster_pos_data_table[15, i] : DataTable.monster_pos_data_table[_pos_table_id, i]);
		}

		BattleWork.monster_list.Clear();

		int				monster_count	= _monster_order_list.Count;

		for(int i = 0; i < monster_count; ++i)
		{
			// Enemy i stands at slot i.
			BattleWork.monster_list.Add(new MonsterGift(_monster_order_list[i], BattleWork.monster_pos_data[i]._x, BattleWork.monster_pos_data[i]._y));
		}

		for(int i = 0; i < monster_count; ++i)
		{
			MonsterGift	mg	= BattleWork.monster_list[i];

			// Fixed x offsets for listed enemy ids, applied after placement: 4 for three ids and 5
			// for one.
			if(mg._id == 6 || mg._id == 39 || mg._id == 40)		{ mg._x	-= 4; }
			if(mg._id == 42)									{ mg._x	-= 5; }
		}
	}

	/// <summary>
	/// Passes when a roll from Sys.Rand(0, 16) is at most the add threshold. The threshold grows
	/// with X's low bits and with Z, and falls by one per try.
	/// </summary>
	private bool add_judge(int repeat_num)
	{
		int				chk_val = Sys.Rand(0, 16);
		// For example, X 91 (low four bits 11) and Z 1 give 11 / 2 + 1 - 1 = 5 on the first try
		// and 3 on the third. The value never drops below 0.
		int				add_t	= Mathf.Max(((_decide_value & 15) / 2 + _z - (repeat_num + 1)), 0);
		bool			rtn		= false;

		_dm_encount.write(" 追加係数 : " + add_t);
		
		// The comparison is inclusive, so even a threshold of 0 passes on a roll of 0.
		rtn						= (chk_val <= add_t);

		_dm_encount.write(" 判定値 : " + chk_val);
		_dm_encount.write(" 判定 : " + ((rtn) ? "成功" : "失敗"));

		_dm_encount.push_indent();

		return rtn;
	}

	// 追加判定　サブ
	private bool add_judge_sub(int repeat_num)
	{
		// Same rule as add_judge with a fixed +4, so sub monsters join more readily. For example,
		// X 91 and Z 0 give 5 + 4 - 1 = 8 on the first try.
		int				chk_val = Sys.Rand(0, 16);
		int				add_t	= Mathf.Max(((_decide_value & 15) / 2 + 4 + _z - (repeat_num + 1)), 0);
		bool			rtn		= false;

		_dm_encount.write(" 追加係数 : " + add_t);
		
		rtn						= (chk_val <= add_t);

		_dm_encount.write(" 判定値 : " + chk_val);
		_dm_encount.write(" 判定 : " + ((rtn) ? "成功" : "失敗"));

		_dm_encount.push_indent();

		return rtn;
	}

	private int get_decide_value(int x)
	{
		// Each random part can add up to an eighth of x. Two such rolls plus the 7/8 base put X
		// around x.
		int		rand_max	= x / 8;
		// For example, x 128 gives 112 plus two rolls, and level 3 sets a floor of 48. The larger
		// of the two is kept.
		int		val			= Mathf.Max(x * 7 / 8 + Sys.Rand(0, rand_max + 1) + Sys.Rand(0, rand_max + 1), _monster_level * 16);

		// For example, party size 4 and a roll of 2 add 2. The final clamp keeps X within 0–255.
		val += _number_of_party - Sys.Rand(0, 9);

		return Mathf.Clamp(val, 0, 255);
	}

	/// <summary>
	/// Event-battle rank caps per kind. A kind id that matches no case is left as it is.
	/// </summary>
	private void clamp_main_monster()
	{
		switch((BattleLogic.kind_id_syuzoku)_monster_kind_id)
		{
			case BattleLogic.kind_id_syuzoku.SKELTON:				{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.DEVIL: 					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 12); } break;
			case BattleLogic.kind_id_syuzoku.BEAST: 					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 10); } break;
			case BattleLogic.kind_id_syuzoku.FISH:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 12); } break;
			case BattleLogic.kind_id_syuzoku.DEMI_HUMAN:			{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.PLANT:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 10); } break;
			case BattleLogic.kind_id_syuzoku.AQUATIC_CREATURE:		{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 9); } break;
			case BattleLogic.kind_id_syuzoku.ELEMENTAL_SPILIT:		{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 9); } break;
			case BattleLogic.kind_id_syuzoku.ZOMBIE:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.AMPHIBIAN:				{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.SNAKE:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 8); } break;
			case BattleLogic.kind_id_syuzoku.INORGANIC_CREATURE:		{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 9); } break;
			case BattleLogic.kind_id_syuzoku.INSECT:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 10); } break;
			case BattleLogic.kind_id_syuzoku.BIRD:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 10); } break;
			case BattleLogic.kind_id_syuzoku.GHOST:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.FAIRY:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
		}
	}

	/// <summary>
	/// Normal-battle caps. These match the event caps except for DEVIL and FISH, which stop at 11
	/// here.
	/// </summary>
	private void clamp_main_monster_normal_battle()
	{
		switch((BattleLogic.kind_id_syuzoku)_monster_kind_id)
		{
			case BattleLogic.kind_id_syuzoku.SKELTON:				{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.DEVIL: 					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.BEAST: 					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 10); } break;
			case BattleLogic.kind_id_syuzoku.FISH:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.DEMI_HUMAN:			{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.PLANT:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 10); } break;
			case BattleLogic.kind_id_syuzoku.AQUATIC_CREATURE:		{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 9); } break;
			case BattleLogic.kind_id_syuzoku.ELEMENTAL_SPILIT:		{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 9); } break;
			case BattleLogic.kind_id_syuzoku.ZOMBIE:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.AMPHIBIAN:				{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.SNAKE:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 8); } break;
			case BattleLogic.kind_id_syuzoku.INORGANIC_CREATURE:		{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 9); } break;
			case BattleLogic.kind_id_syuzoku.INSECT:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 10); } break;
			case BattleLogic.kind_id_syuzoku.BIRD:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 10); } break;
			case BattleLogic.kind_id_syuzoku.GHOST:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
			case BattleLogic.kind_id_syuzoku.FAIRY:					{ _main_monster_rank = Mathf.Clamp(_main_monster_rank, 0, 11); } break;
		}
	}

	/// <summary>
	/// Adds an id only when the three-kind rule allows it, and counts it as a decided slot.
	/// </summary>
	private bool add_monster_order_list(int id)
	{
		if(!can_add_monster_by_kind_num(id))	{ return false; }

		_monster_order_list.Add(id);
		_decide_num++;

		return true;
	}
	/// <summary>
	/// Adds an id with no cap and no size check, counting a new kind when the id is not yet
	/// present. Fixed event lists can therefore exceed three kinds.
	/// </summary>
	private void force_add_monster_order_list(int id)
	{
		if(!_monster_order_list.Contains(id))	{ _kind_num++; }

		_dm_encount.set_text(" モンスター : " + DataTable.enemy_name_table[id]);

		Encount.size 		sz	= DataTable.enemy_size_table[id];

		_dm_encount.add_text(" ( " + sz._width + "×" + sz._height + " )");
		_dm_encount.write();

		_monster_order_list.Add(id);
		_decide_num++;
	}

	private bool can_add_monster_by_kind_num(int id)
	{
		// Repeats of an id already present never add a kind, so they always pass.
		if(_monster_order_list.Contains(id))	{ return true; }

		// A new id is accepted while fewer than 3 kinds are counted, which allows at most three
		// distinct ids through this check.
		if(_kind_num < 3)
		{
			_kind_num++;
			return true;
		}

		_dm_encount.write(" モンスターを4種以上出すことができません。");
		_dm_encount.push_indent();
		return false;
	}
}
