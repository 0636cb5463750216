/*
 * Keeps the party-wide game state (member slots, backpack and stock inventory, learned skills and
 * formations, growth counters, scenario records, savings, trade and NPC arrays) along with the
 * methods that read and change it. The constructor only sizes the arrays. init fills them for a
 * new game, Inheritance resets them for a carried-over one, and both finish with setInitialValue.
 * Party arrays mark an empty entry with 255, the backpack marks an empty slot with a count of 0,
 * and per-character data is read and written through GameCore.m_playerWork. Adding or removing a
 * member keeps _narabi, _tsuikajun and _party_number in step and resets _formation to 0. The
 * _pc_counter snapshot taken when a member leaves lets outside_party_grow raise that member's
 * stats on rejoining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleLogic;
using DataStruct;
using DataStruct.Encount;
using static MapInfo;
using UnityEngine;

public class PartyWork
{
    /// <summary>
    /// Indices into _spare; MAX equals the 32 entries the constructor allocates, and SAVE_COUNT is
    /// entry 0.
    /// </summary>
    public enum SpareID
    {
        SAVE_COUNT,
        MAX = 32
    }

    // _tr_flag の添字 (0-20 は本社ID, 21 と 22 は一度きりの通知)
    public enum LOGIC_FLAG
    {
        GIANT_BASE_ACQUIRED = 23,
        CASINO_ACQUIRED = 24
    }

    /// <summary>
    /// Equal to int.MaxValue; the savings setter clamps to it, and add_savings falls back to it
    /// when an addition wraps past it.
    /// </summary>
    public const int _savings_max_value = 2147483647;
    /// <summary>
    /// Copied into _data_version by that field's initializer each time a PartyWork is constructed.
    /// </summary>
    public const int DataVersion = 4;
    public bool _dash_flag;
    public bool _battle_mess_defa_speed_flag;
    public bool _indicator_flag;
    public bool _D_button_Left_flag;
    public int[] _bank7e;
    public int[] _spare;
    public int _hero_star;
    public int _hero_favorite;
    public int _play_time;
    public string _hero_map_name;
    public int _hero_map;
    public int _hero_area;
    public int _hero_map_id;
    public int _hero_prev_map_id;
    public int _hero_pos_x;
    public int _hero_pos_y;
    public int _hero_prev_pos_x;
    public int _hero_prev_pos_y;
    public int _hero_dir;
    /// <summary>
    /// Number of filled _narabi slots. The add_player_at_player_id overloads raise it and the
    /// player_byebye methods lower it. overwrite_player_at_player_id leaves it unchanged, and the
    /// formation code compares it with a formation's size.
    /// </summary>
    public int _party_number;
    public int _party_money = 0;
    public int _savings = 0;
    /// <summary>
    /// Bit mask of unlocked formations: bit n is set when the kind_id_formation_name value n is
    /// available; see can_use_formation.
    /// </summary>
    public int _form_flag = 0;
    /// <summary>
    /// Holds a kind_id_formation_name value as an int; membership changes set it back to 0, and
    /// calc_formation may swap it for a smaller variant.
    /// </summary>
    public int _formation;
    /// <summary>
    /// Is_CommanderMode treats a value of 1 as commander mode.
    /// </summary>
    public int _battle_mode;
    /// <summary>
    /// Kept in 0..158 by pc_counter_clamp; its rank is the value shifted right by 4, so the top
    /// rank is 158 &gt;&gt; 4 = 9. A leaving member's _pre_pc_counter is set from it.
    /// </summary>
    public int _pc_counter;
    public int _spell_combo;
    public int _mess_speed;
    public int _sound;
    public string _field_music;
    public string _current_music;
    public int _combat_no;
    public int _battle_count;
    public int _trade_count;
    public int _scenario_count;
    public int _combat_count;
    public int _menu_cursors;
    public int _data_version = PartyWork.DataVersion;
    public string _hero_name = "プレイヤー名";
    public int _tatiana_gimei_id;
    /// <summary>
    /// The seven commander cursor fields start at -1 after both init and Inheritance.
    /// </summary>
    public int _commander_cursor_line;
    public int _commander_cursor_page;
    public int _commander_cursor_scroll;
    public int _commander_tactics_cursor_line;
    public int _commander_tactics_cursor_scroll;
    public int _commander_formation_cursor_line;
    public int _commander_formation_cursor_scroll;
    public bool _silver_charl;
    public bool _harman_to_brack;
    public int[] _viecle_pos;
    /// <summary>
    /// Six player ids in the order they were added, with 255 for an empty entry; removals shift
    /// later entries left.
    /// </summary>
    public int[] _tsuikajun;
    /// <summary>
    /// Six party slots holding player ids, or 255 when empty; the byebye methods shift later
    /// entries left, so filled slots stay at the front.
    /// </summary>
    public int[] _narabi;
    /// <summary>
    /// Parallel to _party_item_kazu: slot i holds an item id here and its count there, and a slot
    /// counts as empty when its count is 0.
    /// </summary>
    public int[] _party_item_syurui;
    public int[] _party_item_kazu;
    /// <summary>
    /// Indexed directly by item id; add_item_to_stock caps each entry at 9 for ids 8..223 and
    /// 246..249, and at 99 otherwise.
    /// </summary>
    public int[] _stock_item;
    public int[] _kat_stock_item;
    /// <summary>
    /// 512 entries; Inheritance replaces the whole array and carries over only entry 218.
    /// </summary>
    public int[] _flag_tbl;
    public int[] _box_flag_tbl;
    public int _tbox_flag;
    public int _tbox_gid;
    public int _tbox_tflag;
    public int _tbox_val;
    public int _tbox_x;
    public int _tbox_y;
    public int _tr_pop;
    public long _tr_money;
    public int _tr_timeplus;
    public int _worldplus;
    public int _tr_kyouju;
    public int _tr_debt;
    public byte _tr_economy;
    public byte _tr_boe_count;
    public byte _tr_rec_count;
    public byte _tr_trend_1;
    public byte _tr_trend_2;
    public bool[] _waza_flag;
    public bool[] _tactics_flag;
    /// <summary>
    /// One counter per monster kind, indexed by BattleWork.monster_kind_id in grow_enemys and
    /// clamped by monster_counter_clamp to a maximum for each kind.
    /// </summary>
    public int[] _mon_counter;
    public int[] _ret_jump;
    public int[] _battle_cursors;
    public int _combat_form1;
    public int _combat_form2;
    /// <summary>
    /// Entries use 255 as the empty marker; reserve_shorten removes the first entry and
    /// reserve_reset empties them all.
    /// </summary>
    public int[] _party_reserve;
    /// <summary>
    /// The record arrays share the length 838, and check_record_num accepts only indices 1 through
    /// 837.
    /// </summary>
    public bool[] _record_flag;
    public bool[] _record_new_flag;
    /// <summary>
    /// Lists record indices in the order set_record added them, with 0 or less marking a free
    /// entry.
    /// </summary>
    public short[] _record_narabi;
    public bool[] _bukken_flag;
    public bool[] _tr_group;
    public bool[] _tr_nego;
    public bool[] _tr_network;
    public int[] _t_lv;
    public int[] _tr_complv;
    public int[] _tr_cnf;
    public bool[] _tr_flag;
    public int[] _bukken_souba;
    public int[] _bukken_sisan;
    public byte[] _town_trust;
    public byte[] _tr_doumei;
    public bool[] _tr_doumei_once;
    public byte[] _tr_abyss;
    public int[] _combat_works;
    public int[] _combat_unitflag;
    public bool[] _combat_opeflag;
    public bool[] _combat_formflag;
    public int[] _combat_ope1;
    public int[] _combat_ope2;
    public int _map_npc_count = 0;
    public int[] _npc_cell_x;
    public int[] _npc_cell_y;
    public int[] _npc_x;
    public int[] _npc_y;
    public int[] _npc_dir;
    public bool[] _npc_hide;
    public int[] _npc_obj_no;
    public int[] _npc_event;
    public int[] _npc_move_ptn;
    public int[] _npc_actionVM_counter;
    public int[] _npc_floor;

    /// <summary>
    /// Only allocates the arrays at fixed sizes, leaving every element at zero or false; the 255
    /// empty markers and starting values come from init.
    /// </summary>
    public PartyWork()
    {
        _bank7e = new int[64];
        _viecle_pos = new int[3];
        _tsuikajun = new int[6];
        _narabi = new int[6];
        _party_item_syurui = new int[32];
        _party_item_kazu = new int[32];
        _stock_item = new int[256];
        _kat_stock_item = new int[256];
        _flag_tbl = new int[512];
        _box_flag_tbl = new int[256];
        _waza_flag = new bool[256];
        _tactics_flag = new bool[64];
        _mon_counter = new int[16];
        _ret_jump = new int[2];
        _battle_cursors = new int[12];
        _party_reserve = new int[8];
        _record_flag = new bool[838];
        _record_new_flag = new bool[838];
        _record_narabi = new short[838];
        _spare = new int[32];
        _bukken_flag = new bool[256];
        _tr_group = new bool[48];
        _tr_nego = new bool[24];
        _tr_network = new bool[16];
        _t_lv = new int[32];
        _tr_complv = new int[20];
        _tr_cnf = new int[4];
        _tr_flag = new bool[29];
        _bukken_souba = new int[256];
        _bukken_sisan = new int[256];
        _town_trust = new byte[32];
        _tr_doumei = new byte[64];
        _tr_doumei_once = new bool[256];
        _tr_abyss = new byte[64];
        _combat_works = new int[16];
        _combat_unitflag = new int[40];
        _combat_opeflag = new bool[96];
        _combat_formflag = new bool[32];
        _combat_ope1 = new int[8];
        _combat_ope2 = new int[8];
        _npc_cell_x = new int[64];
        _npc_cell_y = new int[64];
        _npc_x = new int[64];
        _npc_y = new int[64];
        _npc_dir = new int[64];
        _npc_hide = new bool[64];
        _npc_obj_no = new int[64];
        _npc_event = new int[64];
        _npc_move_ptn = new int[64];
        _npc_actionVM_counter = new int[32];
        _npc_floor = new int[64];
    }

    /// <summary>
    /// EnhanceCode:初期値設定用
    /// </summary>
    private void setInitialValue()
    {
        //戦闘カーソル初期位置の設定
        _combat_form1 = 0;
        _combat_form2 = 2;
        // Each id placed in _combat_ope1[0..4] (12, 6, 2, 4, 5) also gets its _combat_opeflag
        // entry set below. _combat_formflag is set for ids 0 and 2, the values given to
        // _combat_form1 and _combat_form2.
        _combat_ope1[0] = 12;
        _combat_ope1[1] = 6;
        _combat_ope1[2] = 2;
        _combat_ope1[3] = 4;
        _combat_ope1[4] = 5;
        _combat_formflag[0] = true;
        _combat_formflag[2] = true;
        _combat_opeflag[12] = true;
        _combat_opeflag[4] = true;
        _combat_opeflag[5] = true;
        _combat_opeflag[6] = true;
        _combat_opeflag[2] = true;

        // init and Inheritance both call this method after their own resets, so the values written
        // by these GameCore calls are not overwritten by those resets.
        GameCore.SetBank7EValue(62668, 255, 0);
        GameCore.SetBank7EValue(62669, 255, 0);

        GameCore.SetFlag(240, 6);
        GameCore.SetFlag(241, 4);
        GameCore.SetFlag(248, 6);
        GameCore.SetFlag(249, 4);
        GameCore.SetFlag(250, 5);
        GameCore.SetFlag(251, 0);
    }

    /// <summary>
    /// Sets up a new game. It empties both member lists and gives 100 money, marks the starting
    /// skills, tactics, formations and record 1, resets the commander cursors, trade data and
    /// reserve list, and then applies setInitialValue.
    /// </summary>
    public void init()
    {
        _party_number = 0;

        // 255 marks an empty entry in both arrays; add_player_at_player_id searches for it when
        // placing a member.
        for (int i = 0; i < 6; ++i)
        {
            _narabi[i]      = 255;
            _tsuikajun[i]   = 255;
        }

        _party_money = 100;

        // Skill ids 0 through 14 are always learned, in addition to the ids listed in
        // TinyDataTable.default_leaned_table; each listed id must be below 256, the size of
        // _waza_flag.
        for (int i = 0; i < 15; i++)
        {
            _waza_flag[i] = true;
        }
        int[] goki_tbl = TinyDataTable.default_leaned_table;
        foreach (int goki_id in goki_tbl)
        {
            _waza_flag[goki_id] = true;
        }

        // Each id in TinyDataTable.default_leaned_tactics must be below 64, the size of
        // _tactics_flag.
        int[] tact_tbl = TinyDataTable.default_leaned_tactics;
        foreach (int tactid in tact_tbl)
        {
            _tactics_flag[tactid] = true;
        }

        // These bits cover FREE_FIGHT for 1 to 5 members plus the fixed 2-, 3- and 4-member
        // formations that get_can_use_formation_list always offers, so can_use_formation agrees
        // with that list from the start.
        _form_flag |= 1 << (int)kind_id_formation_name.FREE_FIGHT_5;
        _form_flag |= 1 << (int)kind_id_formation_name.FREE_FIGHT_4;
        _form_flag |= 1 << (int)kind_id_formation_name.FREE_FIGHT_3;
        _form_flag |= 1 << (int)kind_id_formation_name.FREE_FIGHT_2;
        _form_flag |= 1 << (int)kind_id_formation_name.FREE_FIGHT_1;
        _form_flag |= 1 << (int)kind_id_formation_name.BATTLE_SHIELD;
        _form_flag |= 1 << (int)kind_id_formation_name.SPELL_PYRAMID;
        _form_flag |= 1 << (int)kind_id_formation_name.CLOSE_DELTA;
        _form_flag |= 1 << (int)kind_id_formation_name.OPEN_DELTA;
        _form_flag |= 1 << (int)kind_id_formation_name.LIFE_SHIELD;

        // Clears every record, then marks record 1 as both held and new.
        for (int i = 0; i < _record_flag.Count<bool>(); i++)
        {
            _record_flag[i] = false;
            _record_new_flag[i] = false;
        }
        _record_flag[1] = true;
        _record_new_flag[1] = true;

        _commander_cursor_line = -1;
        _commander_cursor_page = -1;
        _commander_cursor_scroll = -1;
        _commander_tactics_cursor_line = -1;
        _commander_tactics_cursor_scroll = -1;
        _commander_formation_cursor_line = -1;
        _commander_formation_cursor_scroll = -1;

        TradeManager.InitSaveData();

        for (int i = 0; i < _party_reserve.Count<int>(); ++i)
        {
            _party_reserve[i] = 255;
        }

        // Runs last so the cursor and flag values it writes are not cleared by the steps above.
        setInitialValue();
    }

    /// <summary>
    /// Calls register_form_flag_by_player for all six slots, unlocking each current member's own
    /// formation (empty 255 slots are skipped there). Bits are only ever added here, never cleared.
    /// </summary>
    public void update_form_flag()
    {
        for (int i = 0; i < 6; ++i)
        {
            register_form_flag_by_player(_narabi[i]);
        }
    }

    /// <summary>
    /// Returns the formations offered for a party of join_num members. The 5-member candidates are
    /// each filtered through can_use_formation, but for 4 members only DESERT_LANCE_4 is checked.
    /// The 1- to 3-member lists are returned whole, and any join_num outside 1..5 gives an empty
    /// list.
    /// </summary>
    public List<kind_id_formation_name> get_can_use_formation_list(int join_num)
    {
        List<kind_id_formation_name> usebl = new List<kind_id_formation_name>();
        switch (join_num)
        {
            // Candidates are checked in this order, and the returned list keeps that order.
            case 5:
                List<kind_id_formation_name> fbl = new List<kind_id_formation_name>();
                fbl.Add(kind_id_formation_name.FREE_FIGHT_5);
                fbl.Add(kind_id_formation_name.SPECULATION);
                fbl.Add(kind_id_formation_name.WHIRL_WIND);
                fbl.Add(kind_id_formation_name.HOUTENBU_NO_JIN);
                fbl.Add(kind_id_formation_name.GENBU_JIN);
                fbl.Add(kind_id_formation_name.POWER_RISE);
                fbl.Add(kind_id_formation_name.RYUU_JIN);
                fbl.Add(kind_id_formation_name.TRI_ANCHOR);
                fbl.Add(kind_id_formation_name.KOKETSU_JIN);
                fbl.Add(kind_id_formation_name.HUNTER_SHIFT);
                fbl.Add(kind_id_formation_name.DESERT_LANCE_5);
                int fbl_count = fbl.Count;
                for (int i = 0; i < fbl_count; ++i)
                {
                    if (can_use_formation(fbl[i]))
                        usebl.Add(fbl[i]);
                }
                break;

            case 4:
                usebl.Add(kind_id_formation_name.FREE_FIGHT_4);
                usebl.Add(kind_id_formation_name.BATTLE_SHIELD);
                usebl.Add(kind_id_formation_name.SPELL_PYRAMID);
                if (can_use_formation(kind_id_formation_name.DESERT_LANCE_4))
                    usebl.Add(kind_id_formation_name.DESERT_LANCE_4);
                break;

            case 3:
                usebl.Add(kind_id_formation_name.FREE_FIGHT_3);
                usebl.Add(kind_id_formation_name.CLOSE_DELTA);
                usebl.Add(kind_id_formation_name.OPEN_DELTA);
                break;

            case 2:
                usebl.Add(kind_id_formation_name.FREE_FIGHT_2);
                usebl.Add(kind_id_formation_name.LIFE_SHIELD);
                break;

            case 1:
                usebl.Add(kind_id_formation_name.FREE_FIGHT_1);
                break;
        }

        return usebl;
    }

    /// <summary>
    /// Tests bit name_id of _form_flag; for example, SPELL_PYRAMID is available as soon as init has
    /// set bit (int)SPELL_PYRAMID.
    /// </summary>
    public bool can_use_formation(kind_id_formation_name name_id)
    {
        return (_form_flag & (1 << (int)name_id)) > 0;
    }

    public void register_form_flag_by_id(kind_id_formation_name name_id)
    {
        _form_flag |= 1 << (int)name_id;
    }

    /// <summary>
    /// Looks up the character's own formation id in the default table and sets that bit; 255 marks
    /// an empty party slot and is ignored.
    /// </summary>
    public void register_form_flag_by_player(int player_id)
    {
        if (player_id == 255) return;
        int fo_id = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[player_id]._form_own;
        _form_flag |= 1 << fo_id;
        // An own formation value of 10 also unlocks DESERT_LANCE_4.
        if (fo_id == 10) _form_flag |= 1 << (int)kind_id_formation_name.DESERT_LANCE_4;
    }

    /// <summary>
    /// Lists the backpack items that can go into weapon slot weapon_cursor_id of player_id. The
    /// list is empty when the player can't change that slot. Otherwise it keeps ids up to 95 with a
    /// count above 0 and narrows them by the player and by the item now in the slot.
    /// </summary>
    public List<PartyItemData> get_can_equip_weapons_list(int weapon_cursor_id, int player_id)
    {
        List<PartyItemData> itbl = new List<PartyItemData>();
        PlayerWork player = GameCore.m_playerWork[player_id];

        if (!player.can_change_weapon(weapon_cursor_id))
            return itbl;

        // Adds one entry per backpack slot, including empty ones, which the count filter below
        // drops.
        for (int i = 0; i < 32; ++i)
            itbl.Add(new PartyItemData(_party_item_syurui[i], _party_item_kazu[i]));

        itbl = itbl.Where(x => (x.syurui <= 95)).ToList();
        itbl = itbl.Where(x => (x.kazu > 0)).ToList();

        // Player 4's first slot only accepts weapons with ids 8..79 whose table kind is 2.
        if (player_id == 4 && weapon_cursor_id == 0)
        {
            itbl = itbl.Where(x => (x.syurui > 7 && x.syurui < 80)).ToList(); //基本武器
            return itbl.Where(x => (DataTable.search_weapon(x.syurui)._kind_id == 2)).ToList();
        }

        // When the slot holds an id in 80..95, every id up to 95 except the current one is
        // offered.
        int now_weapon_id = player.get_weapon_id(weapon_cursor_id);
        if (PrivaRia.Math.is_in(now_weapon_id, 80, 95)) //楯を選択しているときは今の装備を表示しない
            return itbl.Where(x => (x.syurui != now_weapon_id)).ToList();

        // With no shield equipped, ids 80..95 stay in the list; with one equipped, only ids below
        // 80 remain.
        if (!player.is_equip_shield()) //盾を装備していないなら盾も候補に入れる
            return itbl.ToList();

        return itbl.Where(x => (x.syurui < 80)).ToList();
    }

    /// <summary>
    /// Lists the backpack armor ids that can go into armor slot armor_cursor_id of player_id. It
    /// removes every kind that clashes with what the player already wears, then adds back the kinds
    /// that fit the slot being changed, and finally drops the item now in that slot.
    /// </summary>
    public List<PartyItemData> get_can_equip_armors_list(int armor_cursor_id, int player_id)
    {
        List<PartyItemData> itbl = new List<PartyItemData>();
        PlayerWork player = GameCore.m_playerWork[player_id];

        if (!player.can_change_armor(armor_cursor_id))
            return itbl;

        for (int i = 0; i < 32; ++i)
            itbl.Add(new PartyItemData(_party_item_syurui[i], _party_item_kazu[i]));

        // Together these filters keep ids 96..249, minus 224..245, with a count above 0.
        itbl = itbl.Where(x => (x.syurui > 95)).ToList(); //防具スタート
        itbl = itbl.Where(x => (x.syurui < 250)).ToList(); //指輪終了
        itbl = itbl.Where(x => !(223 < x.syurui && x.syurui < 246)).ToList(); //あまった武器防具取り除く
        itbl = itbl.Where(x => (x.kazu > 0)).ToList();

        // These Where queries are bound to the list built just above and are only evaluated when
        // AddRange runs. The later filters assign new lists to itbl, so these subsets still see
        // the unfiltered items and never enumerate the list they are added to.
        IEnumerable<PartyItemData> itbl3 = itbl.Where(x => (DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.HEAVY_BODY));
        IEnumerable<PartyItemData> itbl4 = itbl.Where(x => (DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.BODY));
        IEnumerable<PartyItemData> itbl1 = itbl.Where(x => (DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT));
        IEnumerable<PartyItemData> itbl2 = itbl.Where(x => (DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT_AND_CLOTH));
        IEnumerable<PartyItemData> itbl9 = itbl.Where(x => (DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.CLOTH));
        IEnumerable<PartyItemData> itbl5 = itbl.Where(x => (DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.HEAD));
        IEnumerable<PartyItemData> itbl6 = itbl.Where(x => (DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.ARM));
        IEnumerable<PartyItemData> itbl7 = itbl.Where(x => (DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.LEG));
        // The kind of the item in the slot being changed decides which subsets the switch below
        // adds back.
        int now_armor_id = player.get_armor_id(armor_cursor_id);
        bool equal_kind_excouter = true;
        DataStruct.Item.item_armor_data cmp_armor = DataTable.search_armor(now_armor_id);
        int current_kind_id = cmp_armor._kind_id;

        #region 取り除きテスト (同時装備できない防具を取り除く)

        // Wearing a suit or suit-and-cloth removes every kind except cloth, and suit-and-cloth
        // removes cloth as well.
        if (player.is_equip_suits() || player.is_equip_suit_and_cloth())
        {
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.HEAVY_BODY)).ToList();
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.BODY)).ToList();
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT)).ToList();
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.HEAD)).ToList();
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.ARM)).ToList();
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.LEG)).ToList();
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT_AND_CLOTH)).ToList();

            if (player.is_equip_suit_and_cloth())
                itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.CLOTH)).ToList();
        }

        // Wearing any body or heavy body removes all body-covering kinds, suits included.
        if (player.is_equip_heavy_bodys() || player.is_equip_bodys())
        {
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.HEAVY_BODY)).ToList();
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.BODY)).ToList();
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT)).ToList();
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT_AND_CLOTH)).ToList();
        }

        if (player.is_equip_clothes())
        {
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.CLOTH)).ToList();
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT_AND_CLOTH)).ToList();
        }

        // A worn head piece removes head items. When the slot being changed is not the head slot,
        // it also removes suits, because a suit cannot be worn together with that head piece.
        if (player.is_equip_heads())
        {
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.HEAD)).ToList();

            // equal_kind_excouter becomes false the first time a head, arm or leg piece outside
            // the changed slot forces suits out. The arm and leg blocks then skip repeating that
            // removal, and the switch below does not add suits back.
            if (equal_kind_excouter && current_kind_id != (int)kind_id_item_armor.HEAD)
            {
                equal_kind_excouter = false;
                itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT)).ToList();
                itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT_AND_CLOTH)).ToList();
            }
        }

        if (player.is_equip_arms())
        {
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.ARM)).ToList();

            if (equal_kind_excouter && current_kind_id != (int)kind_id_item_armor.ARM)
            {
                equal_kind_excouter = false;
                itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT)).ToList();
                itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT_AND_CLOTH)).ToList();
            }
        }

        if (player.is_equip_legs())
        {
            itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.LEG)).ToList();

            if (equal_kind_excouter && current_kind_id != (int)kind_id_item_armor.LEG)
            {
                equal_kind_excouter = false;
                itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT)).ToList();
                itbl = itbl.Where(x => !(DataTable.search_armor(x.syurui)._kind_id == (int)kind_id_item_armor.SUIT_AND_CLOTH)).ToList();
            }
        }

        #endregion 取り除きテスト

        // Adds back the subsets that match the changed slot. Example: a player in BODY armor
        // changing that slot, with no head, arm, leg or cloth piece worn, keeps
        // equal_kind_excouter true. Heavy body, body, suit and suit-and-cloth items therefore all
        // come back.
        switch ((kind_id_item_armor)current_kind_id)
        {
            case kind_id_item_armor.HEAVY_BODY:
            case kind_id_item_armor.BODY:
            case kind_id_item_armor.SUIT:
            case kind_id_item_armor.SUIT_AND_CLOTH:
                itbl.AddRange(itbl3);
                itbl.AddRange(itbl4);

                if (equal_kind_excouter)
                {
                    itbl.AddRange(itbl1);
                    if (!player.is_equip_clothes())
                        itbl.AddRange(itbl2);
                }

                // When a suit or suit-and-cloth is being changed, the head, arm and leg items
                // removed by the suit block are added back, along with cloth items for
                // suit-and-cloth.
                if (current_kind_id == (int)kind_id_item_armor.SUIT || current_kind_id == (int)kind_id_item_armor.SUIT_AND_CLOTH)
                {
                    itbl.AddRange(itbl5);
                    itbl.AddRange(itbl6);
                    itbl.AddRange(itbl7);

                    if (current_kind_id == (int)kind_id_item_armor.SUIT_AND_CLOTH)
                        itbl.AddRange(itbl9);
                }
                break;

            case kind_id_item_armor.CLOTH:
                itbl.AddRange(itbl9);
                break;

            case kind_id_item_armor.HEAD:
                itbl.AddRange(itbl5);
                break;

            case kind_id_item_armor.ARM:
                itbl.AddRange(itbl6);
                break;

            case kind_id_item_armor.LEG:
                itbl.AddRange(itbl7);
                break;
        }

        itbl = itbl.Where(x => !(x.syurui == cmp_armor._item_id)).ToList(); //かぶってる一時的な防具を取り除いて候補に入れない
        return itbl.ToList();
    }

    public bool Is_CommanderMode()
    {
        return _battle_mode == 1;
    }

    /// <summary>
    /// No range check: id must lie within the 256 entries of _waza_flag.
    /// </summary>
    public bool has_gokui(int id)
    {
        return _waza_flag[id];
    }

    /// <summary>
    /// Heals every entry in GameCore.m_playerWork, not only current members.
    /// </summary>
    public void heal_at_yadoya()
    {
        foreach (PlayerWork player in GameCore.m_playerWork)
            player.heal_at_yadoya();
    }

    /// <summary>
    /// Looks up item_id as a field item and returns false if it is not found. LP, WP and JP each
    /// receive the item's single _heal_value when the matching flag is set, and 0 otherwise. The
    /// result is true when at least one target's heal_at_item returned true.
    /// </summary>
    public bool heal_at_field_item(int item_id, int player_id = -1)
    {
        bool use_item = false;
        DataStruct.Item.item_other_data item_data = DataTable.search_field_item(item_id);
        if (item_data == null) return false;

        int heal_lp = item_data._lp_heal_flag ? item_data._heal_value : 0;
        int heal_wp = item_data._wp_heal_flag ? item_data._heal_value : 0;
        int heal_jp = item_data._jp_heal_flag ? item_data._heal_value : 0;

        // Target 2 applies the heal to every entry of GameCore.m_playerWork; any other target
        // heals only player_id.
        if (item_data._target == 2)
        {
            foreach (PlayerWork player in GameCore.m_playerWork)
            {
                if (player.heal_at_item(heal_lp, heal_wp, heal_jp))
                    use_item = true;
            }
        }
        else
        {
            PlayerWork player = GameCore.m_playerWork[player_id];
            use_item = player.heal_at_item(heal_lp, heal_wp, heal_jp);
        }
        return use_item;
    }

    /// <summary>
    /// Sets the battle flags from the current party: commander mode from _battle_mode, then the
    /// formation adjustment, then hikae_chara_flag again.
    /// </summary>
    public void flag_setup_by_narabi()
    {
        BattleWork.commander_flag = Is_CommanderMode();
        calc_formation();
        // calc_formation has already set hikae_chara_flag with a greater-than test; this line
        // replaces it with a not-equal test against the possibly adjusted _formation.
        BattleWork.hikae_chara_flag = _party_number != BattleLogic.TinyMethods.get_formation_party_number((kind_id_formation_name)_formation);
    }

    /// <summary>
    /// Sets BattleWork.hikae_chara_flag when the party has more members than the current formation
    /// holds, and in that case lets calc_form_exist_hikae pick the formation. Otherwise
    /// DESERT_LANCE_5 becomes DESERT_LANCE_4 in a 4-member party, and FREE_FIGHT_5 becomes the
    /// FREE_FIGHT variant matching _party_number.
    /// </summary>
    public void calc_formation()
    {
        BattleWork.hikae_chara_flag = _party_number > BattleLogic.TinyMethods.get_formation_party_number((kind_id_formation_name)_formation);
        if (BattleWork.hikae_chara_flag)
        {
            calc_form_exist_hikae();
            return;
        }

        if (_formation == (int)kind_id_formation_name.DESERT_LANCE_5 && _party_number == 4)
            _formation = (int)kind_id_formation_name.DESERT_LANCE_4;

        // Example: 3 members with FREE_FIGHT_5 become FREE_FIGHT_3, while with 5 members no branch
        // matches and FREE_FIGHT_5 stays.
        if (_formation == (int)kind_id_formation_name.FREE_FIGHT_5)
        {
            if (_party_number == 1) _formation = (int)kind_id_formation_name.FREE_FIGHT_1;
            else if (_party_number == 2) _formation = (int)kind_id_formation_name.FREE_FIGHT_2;
            else if (_party_number == 3) _formation = (int)kind_id_formation_name.FREE_FIGHT_3;
            else if (_party_number == 4) _formation = (int)kind_id_formation_name.FREE_FIGHT_4;
        }
    }

    /// <summary>
    /// Applies the same substitutions as calc_formation, but each party size maps to the variant
    /// one member smaller: 5 members give DESERT_LANCE_4 or FREE_FIGHT_4, and 2 members give
    /// FREE_FIGHT_1.
    /// </summary>
    private void calc_form_exist_hikae()
    {
        if (_formation == (int)kind_id_formation_name.DESERT_LANCE_5 && _party_number == 5)
            _formation = (int)kind_id_formation_name.DESERT_LANCE_4;

        if (_formation == (int)kind_id_formation_name.FREE_FIGHT_5)
        {
            if (_party_number == 2) _formation = (int)kind_id_formation_name.FREE_FIGHT_1;
            else if (_party_number == 3) _formation = (int)kind_id_formation_name.FREE_FIGHT_2;
            else if (_party_number == 4) _formation = (int)kind_id_formation_name.FREE_FIGHT_3;
            else if (_party_number == 5) _formation = (int)kind_id_formation_name.FREE_FIGHT_4;
        }
    }

    /// <summary>
    /// Returns the FREE_FIGHT id for the party size, one member smaller when
    /// BattleWork.hikae_chara_flag is set. It returns -1 when no variant fits, such as 1 member
    /// with the flag set, or 6 members without it.
    /// </summary>
    public int get_formation_confused_id()
    {
        if (BattleWork.hikae_chara_flag)
        {
            if (_party_number == 1) return -1;
            else if (_party_number == 2) return (int)kind_id_formation_name.FREE_FIGHT_1;
            else if (_party_number == 3) return (int)kind_id_formation_name.FREE_FIGHT_2;
            else if (_party_number == 4) return (int)kind_id_formation_name.FREE_FIGHT_3;
            else if (_party_number == 5) return (int)kind_id_formation_name.FREE_FIGHT_4;
            else if (_party_number == 6) return (int)kind_id_formation_name.FREE_FIGHT_5;
        }

        if (_party_number == 1) return (int)kind_id_formation_name.FREE_FIGHT_1;
        else if (_party_number == 2) return (int)kind_id_formation_name.FREE_FIGHT_2;
        else if (_party_number == 3) return (int)kind_id_formation_name.FREE_FIGHT_3;
        else if (_party_number == 4) return (int)kind_id_formation_name.FREE_FIGHT_4;
        else if (_party_number == 5) return (int)kind_id_formation_name.FREE_FIGHT_5;
        return -1;
    }

    /// <summary>
    /// Maps _formation to its member count of 5, 4, 3, 2 or 1, and to -1 for a value not listed.
    /// </summary>
    public int get_now_form_ninzu()
    {
        switch (_formation)
        {
            case (int)kind_id_formation_name.FREE_FIGHT_5: //5人用
            case (int)kind_id_formation_name.SPECULATION:
            case (int)kind_id_formation_name.WHIRL_WIND:
            case (int)kind_id_formation_name.HOUTENBU_NO_JIN:
            case (int)kind_id_formation_name.GENBU_JIN:
            case (int)kind_id_formation_name.POWER_RISE:
            case (int)kind_id_formation_name.RYUU_JIN:
            case (int)kind_id_formation_name.TRI_ANCHOR:
            case (int)kind_id_formation_name.KOKETSU_JIN:
            case (int)kind_id_formation_name.HUNTER_SHIFT:
            case (int)kind_id_formation_name.DESERT_LANCE_5:
                return 5;

            case (int)kind_id_formation_name.FREE_FIGHT_4: //4人用
            case (int)kind_id_formation_name.BATTLE_SHIELD:
            case (int)kind_id_formation_name.SPELL_PYRAMID:
            case (int)kind_id_formation_name.DESERT_LANCE_4:
                return 4;

            case (int)kind_id_formation_name.FREE_FIGHT_3: //3人用
            case (int)kind_id_formation_name.CLOSE_DELTA:
            case (int)kind_id_formation_name.OPEN_DELTA:
                return 3;

            case (int)kind_id_formation_name.FREE_FIGHT_2: //2人用
            case (int)kind_id_formation_name.LIFE_SHIELD:
                return 2;

            case (int)kind_id_formation_name.FREE_FIGHT_1: //1人用
                return 1;

            default:
                return -1;
        }
    }

    /// <summary>
    /// Maps a member count to its FREE_FIGHT formation; any count outside 1..5 falls back to
    /// FREE_FIGHT_5.
    /// </summary>
    public kind_id_formation_name get_freefight_by_form_num(int t)
    {
        switch (t)
        {
            case 5:
                return kind_id_formation_name.FREE_FIGHT_5;

            case 4:
                return kind_id_formation_name.FREE_FIGHT_4;

            case 3:
                return kind_id_formation_name.FREE_FIGHT_3;

            case 2:
                return kind_id_formation_name.FREE_FIGHT_2;

            case 1:
                return kind_id_formation_name.FREE_FIGHT_1;

            default:
                return kind_id_formation_name.FREE_FIGHT_5;
        }
    }

    /// <summary>
    /// True when any of the 32 backpack slots has a count of 0, meaning a free slot exists.
    /// </summary>
    public bool is_item_contains_empty()
    {
        return _party_item_kazu.Contains(0);
    }

    /// <summary>
    /// Only a slot with this id and a positive count qualifies, so an id left behind in an emptied
    /// slot does not.
    /// </summary>
    public bool has_item_by_back_pack(int id)
    {
        for (int i = 0; i < _party_item_syurui.Length; i++)
        {
            if (_party_item_syurui[i] == id && _party_item_kazu[i] > 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Indexes _stock_item by item id with no range check.
    /// </summary>
    public bool has_item_by_stock(int id)
    {
        return _stock_item[id] > 0;
    }

    /// <summary>
    /// Checks the eight equipment slots of each member listed in _narabi; the check below skips
    /// entries outside 0..47, including 255.
    /// </summary>
    public bool has_item_any_party_member(int id)
    {
        PlayerWork player;
        for (int i = 0; i < 6; i++)
        {
            if (PrivaRia.Math.is_out(_narabi[i], 0, 47)) //外部参加を省く
                continue;

            player = GameCore.m_playerWork[_narabi[i]];
            if (player._weapon0 == id)
                return true;
            if (player._weapon1 == id)
                return true;
            if (player._weapon2 == id)
                return true;
            if (player._weapon3 == id)
                return true;
            if (player._armor0 == id)
                return true;
            if (player._armor1 == id)
                return true;
            if (player._armor2 == id)
                return true;
            if (player._armor3 == id)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the same search as has_item_any_party_member but walks _tsuikajun, returning the player
    /// id of the first holder found, or -1.
    /// </summary>
    public int get_ID_has_item_any_party_member(int id)
    {
        PlayerWork player;
        for (int i = 0; i < 6; i++)
        {
            int tsuika_id = _tsuikajun[i];
            if (PrivaRia.Math.is_out(tsuika_id, 0, 47)) //外部参加を省く
                continue;

            player = GameCore.m_playerWork[tsuika_id];
            if (player._weapon0 == id)
                return tsuika_id;
            if (player._weapon1 == id)
                return tsuika_id;
            if (player._weapon2 == id)
                return tsuika_id;
            if (player._weapon3 == id)
                return tsuika_id;
            if (player._armor0 == id)
                return tsuika_id;
            if (player._armor1 == id)
                return tsuika_id;
            if (player._armor2 == id)
                return tsuika_id;
            if (player._armor3 == id)
                return tsuika_id;
        }
        return -1;
    }

    /// <summary>
    /// Sets every equipment slot holding id to -1 for every listed member, not just the first
    /// match.
    /// </summary>
    public void erase_equipment(int id)
    {
        for (int i = 0; i < 6; i++)
        {
            if (PrivaRia.Math.is_out(_narabi[i], 0, 47)) //外部参加を省く
                continue;

            PlayerWork player = GameCore.m_playerWork[_narabi[i]];
            if (player._weapon0 == id)
                player._weapon0 = -1;
            if (player._weapon1 == id)
                player._weapon1 = -1;
            if (player._weapon2 == id)
                player._weapon2 = -1;
            if (player._weapon3 == id)
                player._weapon3 = -1;
            if (player._armor0 == id)
                player._armor0 = -1;
            if (player._armor1 == id)
                player._armor1 = -1;
            if (player._armor2 == id)
                player._armor2 = -1;
            if (player._armor3 == id)
                player._armor3 = -1;
        }
    }

    /// <summary>
    /// Sets the slot's count to 0 and closes the gap with item_shorten_by_id; the items are
    /// discarded, not moved to stock.
    /// </summary>
    public void erase_item(int item_id)
    {
        int backpack_id = Array.IndexOf(_party_item_syurui, item_id);
        _party_item_kazu[backpack_id] = 0;
        item_shorten_by_id(backpack_id);
    }

    /// <summary>
    /// Adds one of item_id to the backpack. It returns 0 on success, 1 when the item is new and no
    /// slot is free, 2 when its slot is already at the cap, and 3 for id -1.
    /// </summary>
    public int add_item_to_backpack(int item_id)
    {
        if (item_id == -1) return 3; //空白
        int backpack_id;
        if (!has_item_by_back_pack(item_id))
        {
            if (!is_item_contains_empty())
                return 1; //追加できなかった場合
            // A new item takes the first slot whose count is 0; that count is still 0 here and
            // becomes 1 below.
            backpack_id = Array.IndexOf(_party_item_kazu, 0);
            _party_item_syurui[backpack_id] = item_id;
        }

        backpack_id = Array.IndexOf(_party_item_syurui, item_id);
        // The cap is 9 for ids 8..223 and 246..249, and 99 otherwise; the same rule appears in
        // each add method and in Inheritance. Example: with 8 copies of id 100, one more is
        // accepted, and a tenth returns 2.
        int item_max = (PrivaRia.Math.is_in(item_id, 8, 223) || PrivaRia.Math.is_in(item_id, 246, 249)) ? 9 : 99;
        if (_party_item_kazu[backpack_id] >= item_max) //入れられない個数
            return 2;
        _party_item_kazu[backpack_id] = Mathf.Min(_party_item_kazu[backpack_id] + 1, item_max);

        return 0;
    }

    /// <summary>
    /// Works like add_item_to_backpack, except that when the backpack can't take the item it goes
    /// to the stock instead; return codes 1 and 2 then mean the item was stocked, not lost.
    /// </summary>
    public int add_item_to_backpack_to_stock(int item_id)
    {
        if (item_id == -1) return 3; //空白
        int backpack_id;
        if (!has_item_by_back_pack(item_id))
        {
            if (!is_item_contains_empty())
            {
                add_item_to_stock(item_id);
                return 1; //追加できなかった場合
            }
            backpack_id = Array.IndexOf(_party_item_kazu, 0);
            _party_item_syurui[backpack_id] = item_id;
        }

        backpack_id = Array.IndexOf(_party_item_syurui, item_id);
        int item_max = (PrivaRia.Math.is_in(item_id, 8, 223) || PrivaRia.Math.is_in(item_id, 246, 249)) ? 9 : 99;

        if (_party_item_kazu[backpack_id] >= item_max) //入れられない個数
        {
            add_item_to_stock(item_id);
            return 2;
        }
        _party_item_kazu[backpack_id] = Mathf.Min(_party_item_kazu[backpack_id] + 1, item_max);

        return 0;
    }

    /// <summary>
    /// Runs the same checks as add_item_to_backpack and returns the same codes without raising any
    /// count. When the item is new and a slot is free, it still writes item_id into that slot's id
    /// entry, which stays empty because its count remains 0.
    /// </summary>
    public int can_add_item_to_backpack(int item_id)
    {
        if (item_id == -1) return 3; //空白
        int backpack_id;
        if (!has_item_by_back_pack(item_id))
        {
            if (!is_item_contains_empty())
                return 1; //追加できない
            backpack_id = Array.IndexOf(_party_item_kazu, 0);
            _party_item_syurui[backpack_id] = item_id;
        }

        backpack_id = Array.IndexOf(_party_item_syurui, item_id);
        int item_max = (PrivaRia.Math.is_in(item_id, 8, 223) || PrivaRia.Math.is_in(item_id, 246, 249)) ? 9 : 99;

        if (_party_item_kazu[backpack_id] >= item_max) //入れられない個数
            return 2;
        return 0;
    }

    /// <summary>
    /// Adds one to the stock entry for item_id, capped at 9 or 99 by the same rule as the backpack.
    /// </summary>
    public void add_item_to_stock(int item_id)
    {
        int item_max = (PrivaRia.Math.is_in(item_id, 8, 223) || PrivaRia.Math.is_in(item_id, 246, 249)) ? 9 : 99;
        _stock_item[item_id] = Mathf.Min(_stock_item[item_id] + 1, item_max);
    }

    /// <summary>
    /// Applies the same cap rule as add_item_to_stock, to _kat_stock_item.
    /// </summary>
    public void add_item_to_kat_stock(int item_id)
    {
        int item_max = (PrivaRia.Math.is_in(item_id, 8, 223) || PrivaRia.Math.is_in(item_id, 246, 249)) ? 9 : 99;
        _kat_stock_item[item_id] = Mathf.Min(_kat_stock_item[item_id] + 1, item_max);
    }

    /// <summary>
    /// Moves the whole backpack stack of item_id into the stock, capped at 99 whatever the item
    /// kind, then closes the slot's gap.
    /// </summary>
    public void delete_item(int item_id)
    {
        int backpack_id = Array.IndexOf(_party_item_syurui, item_id);

        _stock_item[item_id] += _party_item_kazu[backpack_id];
        if (_stock_item[item_id] > 99)
            _stock_item[item_id] = 99;

        item_shorten_by_id(backpack_id);
    }

    /// <summary>
    /// すべての装備を取る
    /// </summary>
    public void take_off_all_equipment(int player_or_enemy_id)
    {
        if (PrivaRia.Math.is_out(player_or_enemy_id, 0, 47))
            return;

        PlayerWork player = GameCore.m_playerWork[player_or_enemy_id];

        // Every slot is handled the same way: a removable item goes back to the backpack, or to
        // the stock when the backpack is full, and the slot becomes -1. An empty slot (-1) passes
        // can_take_off, and add_item_to_backpack_to_stock returns 3 for it, so nothing is stored.
        if (can_take_off(player._weapon0))
        {
            add_item_to_backpack_to_stock(player._weapon0);
            player._weapon0 = -1;
        }
        if (can_take_off(player._weapon1))
        {
            add_item_to_backpack_to_stock(player._weapon1);
            player._weapon1 = -1;
        }
        if (can_take_off(player._weapon2))
        {
            add_item_to_backpack_to_stock(player._weapon2);
            player._weapon2 = -1;
        }
        if (can_take_off(player._weapon3))
        {
            add_item_to_backpack_to_stock(player._weapon3);
            player._weapon3 = -1;
        }
        if (can_take_off(player._armor0))
        {
            add_item_to_backpack_to_stock(player._armor0);
            player._armor0 = -1;
        }
        if (can_take_off(player._armor1))
        {
            add_item_to_backpack_to_stock(player._armor1);
            player._armor1 = -1;
        }
        if (can_take_off(player._armor2))
        {
            add_item_to_backpack_to_stock(player._armor2);
            player._armor2 = -1;
        }
        if (can_take_off(player._armor3))
        {
            add_item_to_backpack_to_stock(player._armor3);
            player._armor3 = -1;
        }
    }

    /// <summary>
    /// Decides by item id range: only weapons 8..79 and armor 96..223 can refuse, through their
    /// table's cannot-take-off flag. Ids 0..7, ids 80..95 and anything outside these ranges, -1
    /// included, return true.
    /// </summary>
    public bool can_take_off(int item_id)
    {
        if (PrivaRia.Math.is_in(item_id, 0, 7)) //素手
            return true;
        else if (PrivaRia.Math.is_in(item_id, 8, 79)) //武器
            return !DataTable.search_weapon(item_id)._cannot_take_off_flag;
        else if (PrivaRia.Math.is_in(item_id, 80, 95)) //楯
            return true;
        else if (PrivaRia.Math.is_in(item_id, 96, 223)) //防具
            return !DataTable.search_armor(item_id)._cannot_take_off_flag;
        //何にもない
        return true;
    }

    /// <summary>
    /// Removes one of item_id from the backpack and frees the slot once the count reaches 0.
    /// </summary>
    public void use_item(int item_id)
    {
        int backpack_id = Array.IndexOf(_party_item_syurui, item_id);
        --_party_item_kazu[backpack_id];
        if (_party_item_kazu[backpack_id] <= 0)
            item_shorten_by_id(backpack_id);
    }

    /// <summary>
    /// Shifts slots idx+1..31 down by one and zeros slot 31, keeping the filled slots contiguous.
    /// Example: idx 29 gives copy 1, so slot 29 takes slot 30 and slot 30 takes slot 31. For idx 31
    /// the loop is skipped and only the last slot is cleared.
    /// </summary>
    private void item_shorten_by_id(int idx)
    {
        int copy = 30 - idx;
        for (int i = 0; i <= copy; ++i)
        {
            _party_item_syurui[idx + i] = _party_item_syurui[idx + i + 1];
            _party_item_kazu[idx + i] = _party_item_kazu[idx + i + 1];
        }
        _party_item_syurui[_party_item_syurui.Length - 1] = 0;
        _party_item_kazu[_party_item_kazu.Length - 1] = 0;
    }

    /// <summary>
    /// Removes player_id from _narabi and, only if it was found there, from _tsuikajun, shifting
    /// later entries left and putting 255 at the end. It then lowers _party_number, resets
    /// _formation, stores the current _pc_counter in the player's _pre_pc_counter for
    /// outside_party_grow, and fully heals the player.
    /// </summary>
    public void player_byebye_at_player_id(int player_id)
    {
        int new_id;
        bool ohi_flag = false;
        for (int i = 0; i < 6; ++i)
        {
            if (_narabi[i] == player_id)
            {
                ohi_flag = true;
                new_id = i;

                for (int j = new_id; j < 5; ++j)
                    _narabi[j] = _narabi[j + 1];

                _narabi[5] = 255;
            }
        }
        if (!ohi_flag) return;
        for (int i = 0; i < 6; ++i)
        {
            if (_tsuikajun[i] == player_id)
            {
                new_id = i;

                for (int j = new_id; j < 5; ++j)
                    _tsuikajun[j] = _tsuikajun[j + 1];

                _tsuikajun[5] = 255;
            }
        }
        _party_number--;
        _formation = 0;
        GameCore.m_playerWork[player_id]._pre_pc_counter = GameCore.m_partyWork._pc_counter;
        GameCore.m_playerWork[player_id].heal_at_yadoya();
    }

    /// <summary>
    /// Works like player_byebye_at_player_id but picks the member by slot index; a narabi_id
    /// outside 0..5 leaves everything unchanged.
    /// </summary>
    public void player_byebye_at_narabi(int narabi_id)
    {
        int player_id = 0, new_id;
        bool ohi_flag = false;
        for (int i = 0; i < 6; ++i)
        {
            if (i == narabi_id)
            {
                ohi_flag = true;
                player_id = _narabi[i];
                new_id = i;

                for (int j = new_id; j < 5; ++j)
                    _narabi[j] = _narabi[j + 1];

                _narabi[5] = 255;
            }
        }
        if (!ohi_flag) return;
        for (int i = 0; i < 6; ++i)
        {
            if (_tsuikajun[i] == player_id)
            {
                new_id = i;

                for (int j = new_id; j < 5; ++j)
                    _tsuikajun[j] = _tsuikajun[j + 1];

                _tsuikajun[5] = 255;
            }
        }

        _party_number--;
        _formation = 0;
        GameCore.m_playerWork[player_id]._pre_pc_counter = GameCore.m_partyWork._pc_counter;
        GameCore.m_playerWork[player_id].heal_at_yadoya();
    }

    /// <summary>
    /// Puts player_id into the first empty _narabi slot and appends it to _tsuikajun. It does
    /// nothing when the party already has 6 members or when the player appears among the filled
    /// slots.
    /// </summary>
    public void add_player_at_player_id(int player_id)
    {
        if (_party_number == 6)
            return;

        for (int i = 0; i < 6; ++i)
        {
            if (_narabi[i] == player_id)
                return;

            if (_narabi[i] == 255)
            {
                _narabi[i] = player_id;
                break;
            }
        }

        // For ids 33..40, character 18's name is set from this player's default entry.
        if (PrivaRia.Math.is_in(player_id, 33, 40))
            tachiana_name_set(player_id);

        for (int i = 0; i < 6; ++i)
        {
            if (_tsuikajun[i] == 255)
            {
                _tsuikajun[i] = player_id;
                break;
            }
        }

        // Growth runs after the slot updates. outside_party_grow heals the player and grows them
        // for the counter gained since _pre_pc_counter, after which the player's own formation is
        // unlocked and _formation is reset.
        _party_number++;
        outside_party_grow(player_id);
        register_form_flag_by_player(player_id);

        _formation = 0;
        GameCore.m_scriptDrive.SetOncePartyFlag(player_id);

        // Passes HeroStats the highest skill level among all characters who have ever joined.
        int skill_lv = get_best_skill_lv();
        HeroStats.SkillHighestLevel(skill_lv);
    }

    /// <summary>
    /// Places player_id directly at slot narabi_id with no full-party or duplicate check,
    /// overwriting whatever was there. It then appends to _tsuikajun and counts the member the same
    /// way as the other overload.
    /// </summary>
    public void add_player_at_player_id(int player_id, int narabi_id)
    {
        if (PrivaRia.Math.is_in(player_id, 33, 40))
            tachiana_name_set(player_id);

        _narabi[narabi_id] = player_id;

        for (int i = 0; i < 6; ++i)
        {
            if (_tsuikajun[i] == 255)
            {
                _tsuikajun[i] = player_id;
                break;
            }
        }

        _party_number++;
        outside_party_grow(player_id);
        register_form_flag_by_player(player_id);

        _formation = 0;
        GameCore.m_scriptDrive.SetOncePartyFlag(player_id);

        int skill_lv = get_best_skill_lv();
        HeroStats.SkillHighestLevel(skill_lv);
    }

    /// <summary>
    /// Writes player_id into both given slots without changing _party_number or shifting entries,
    /// then applies the same growth, formation and flag steps as adding a member.
    /// </summary>
    public void overwrite_player_at_player_id(int player_id, int narabi_id, int tsuika_id)
    {
        if (PrivaRia.Math.is_in(player_id, 33, 40))
            tachiana_name_set(player_id);

        _narabi[narabi_id] = player_id;
        _tsuikajun[tsuika_id] = player_id;
        outside_party_grow(player_id);
        register_form_flag_by_player(player_id);

        _formation = 0;
        GameCore.m_scriptDrive.SetOncePartyFlag(player_id);

        int skill_lv = get_best_skill_lv();
        HeroStats.SkillHighestLevel(skill_lv);
    }

    /// <summary>
    /// Copies this player's default name onto character 18.
    /// </summary>
    public void tachiana_name_set(int player_id)
    {
        PlayerWork[] pw = GameCore.m_playerWork;
        pw[18]._name = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[player_id]._name;
    }

    /// <summary>
    /// Heals the player and raises stats by the party counter gained since the player's
    /// _pre_pc_counter. A _pre_pc_counter of -1 is treated as 0, and in that case the _waza_p and
    /// _jyutu_p pools are recomputed at the end. Nothing grows when the gain is 0 or less.
    /// </summary>
    public void outside_party_grow(int player_id)
    {
        PlayerWork player = GameCore.m_playerWork[player_id];
        player.heal_at_yadoya();

        bool pc_counter_zero = player._pre_pc_counter == -1;
        if (pc_counter_zero)
            player._pre_pc_counter = 0;

        int counter_delta = GameCore.m_partyWork._pc_counter - player._pre_pc_counter;
        int hp_rate = counter_delta;
        if (counter_delta <= 0)
            return;

        // Integer division comes first: a gain of 32 gives HP +60 (32 / 8 * 15) and stats +2 (32 /
        // 16), while a gain of 7 gives neither.
        hp_rate /= 8;
        hp_rate *= 15;

        counter_delta /= 16;

        PlayerWorkDefault pwd = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[player_id];

        // HP max is capped at 999, and HP is refilled, only for characters whose default entry has
        // _hp_up; every other stat is capped at 50.
        if (pwd._hp_up)
            player._hp_max = Mathf.Min(player._hp_max + hp_rate, 999);

        if (pwd._hp_up)
            player._hp = player._hp_max;

        if (pwd._slash_up)
            player._slash = Mathf.Min(player._slash + counter_delta, 50);

        if (pwd._beat_up)
            player._beat = Mathf.Min(player._beat + counter_delta, 50);

        if (pwd._thrust_up)
            player._thrust = Mathf.Min(player._thrust + counter_delta, 50);

        if (pwd._shoot_up)
            player._shoot = Mathf.Min(player._shoot + counter_delta, 50);

        if (pwd._wrestle_up)
            player._wrestle = Mathf.Min(player._wrestle + counter_delta, 50);

        // These six stats grow only when already at least 1, so a level the character never had
        // stays at 0.
        if (pwd._souryu_up && player._souryu >= 1)
            player._souryu = Mathf.Min(player._souryu + counter_delta, 50);

        if (pwd._syuchoh_up && player._syuchoh >= 1)
            player._syuchoh = Mathf.Min(player._syuchoh + counter_delta, 50);

        if (pwd._byakko_up && player._byakko >= 1)
            player._byakko = Mathf.Min(player._byakko + counter_delta, 50);

        if (pwd._genbu_up && player._genbu >= 1)
            player._genbu = Mathf.Min(player._genbu + counter_delta, 50);

        if (pwd._sun_up && player._sun >= 1)
            player._sun = Mathf.Min(player._sun + counter_delta, 50);

        if (pwd._moon_up && player._moon >= 1)
            player._moon = Mathf.Min(player._moon + counter_delta, 50);

        // Players 3 and 5 also gain the same amount of _general_lv.
        if ((player_id == 5) ||
            (player_id == 3))
            player._general_lv = Mathf.Min(player._general_lv + counter_delta, 50);

        if (pc_counter_zero)
        {
            int swd_lv = (player._slash + player._beat + player._thrust + player._shoot + player._wrestle);
            int swd_max = Mathf.Max(player._slash, player._beat, player._thrust, player._shoot, player._wrestle);

            int jtu_lv = (player._souryu + player._syuchoh + player._byakko + player._genbu + player._sun + player._moon);
            int jtu_max = Mathf.Max(player._souryu, player._syuchoh, player._byakko, player._genbu, player._sun, player._moon);

            // Each pool becomes twice the highest level plus the sum of the levels; slash 5 and
            // beat 3, with the rest at 0, give 5 * 2 + 8 = 18.
            player._waza_p = player._waza_p_max = swd_max * 2 + swd_lv;
            player._jyutu_p = player._jyutu_p_max = jtu_max * 2 + jtu_lv;
        }
    }

    /// <summary>
    /// Swaps two _narabi entries by addition and subtraction instead of a temporary: entries 3 and
    /// 7 become 10 and 3, then 7 and 3.
    /// </summary>
    public void swap_player(int id_0, int id_1)
    {
        _narabi[id_0] += _narabi[id_1];
        _narabi[id_1] = _narabi[id_0] - _narabi[id_1];
        _narabi[id_0] -= _narabi[id_1];
    }

    /// <summary>
    /// Raises the party counter and the counter for the battle's monster kind, logging each step to
    /// dm. Each counter can rise by a random step, and by a catch-up step of one sixteenth of how
    /// far the other counter is ahead.
    /// </summary>
    public void grow_enemys(debug_monitor dm)
    {
        dm.set_col(Color.white, new Color(255.0f / 255.0f, 0.0f / 255.0f, 0.0f / 255.0f, 96.0f / 255.0f)); //赤
        dm.push_indent();
        dm.write("  ◇◆ 敵の成長 判定 ◆◇");
        dm.push_indent();
        dm.color_reset();

        int kind_id = BattleWork.monster_kind_id;
        int lv = BattleWork.decide_main_monster_lank;

        // A rank is the counter divided by 16; pcAbs is only used for the log.
        int pcAbs = _pc_counter >> 4;
        int rand;
        int test = 0;
        int result;

        rand = Sys.Rand(0, 256);
        dm.set_col(new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(160.0f / 255.0f, 160.0f / 255.0f, 160.0f / 255.0f, 128.0f / 255.0f)); //灰
        dm.write("PCランクの上昇");
        dm.color_reset();
        dm.write(" 現在のPCカウンター : " + _pc_counter);
        dm.write(" 現在のPCランク　　 : " + pcAbs);
        dm.write(" 乱数値　　　　　　 : " + rand);
        dm.write("乱数による上昇");

        // Below 32, the random value picks a step: i is the index of the first of the 8 grow table
        // entries whose _pc is at least rand, or 8 when there is none.
        if (rand < 32)
        {
            int i = 0;
            for (; i < 8; ++i)
            {
                monster_grow_data mgd = DataTable.monster_grow_data_table[i];
                result = mgd._pc;
                dm.write(" 比較値　　　　　　　 : " + result);
                if (rand <= mgd._pc)
                    break;
            }

            dm.write(" カウンター加算値 : " + i);
            _pc_counter += i;
            pc_counter_clamp();
        }

        dm.push_indent();
        dm.write("Lv差による上昇");
        // Catch-up step: with _mon_counter at 100 and _pc_counter at 60, (100 - 60) / 16 = 2 is
        // added, while a negative gap adds 0.
        test = Mathf.Max((_mon_counter[kind_id] - _pc_counter) / 16, 0);
        dm.write(" カウンター加算値 : " + test);
        _pc_counter += test;
        pc_counter_clamp();

        dm.push_indent();
        dm.write(" 補正後のPCカウンター : " + _pc_counter);
        dm.write(" 補正後のPCランク　　 : " + (_pc_counter >> 4));

        //逃げる系は成長しない
        dm.push_indent();
        if (BattleWork.battle_opt != -3)
        {
            pcAbs = _pc_counter >> 4;
            test = 0;

            rand = Sys.Rand(0, 256);
            dm.set_col(new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(160.0f / 255.0f, 160.0f / 255.0f, 160.0f / 255.0f, 128.0f / 255.0f)); //灰
            dm.write("モンスターランクの上昇");
            dm.color_reset();
            dm.write(" 対象種族 : " + TinyDataTable.monster_syuzoku_name_table[kind_id]);
            dm.write(" 現在のカウンター : " + _mon_counter[kind_id]);
            dm.write(" 現在のランク　　 : " + (_mon_counter[kind_id] >> 4));
            dm.write(" 乱数値　　　　　 : " + rand);
            dm.write("乱数による上昇");

            // Uses the same random step as the party, but with a threshold of 72 and the table
            // value for this monster kind. It runs after the party counter was raised, so the
            // catch-up step below uses the new party value.
            if (rand < 72)
            {
                int i = 0;
                for (; i < 8; ++i)
                {
                    monster_grow_data grow_data_ref = DataTable.monster_grow_data_table[i];
                    result = grow_data_ref[kind_id];
                    dm.write(" 比較値　　　　　　　 : " + result);
                    if (rand <= grow_data_ref[kind_id])
                        break;
                }

                dm.write(" カウンター加算値 : " + i);
                _mon_counter[kind_id] += i;
                monster_counter_clamp(kind_id);
            }

            dm.push_indent();
            dm.write("Lv差による上昇");
            test = Mathf.Max((_pc_counter - _mon_counter[kind_id]) / 16, 0);
            dm.write(" カウンター加算値 : " + test);
            _mon_counter[kind_id] += test;
            monster_counter_clamp(kind_id);

            dm.push_indent();
            dm.write(" 補正後のカウンター : " + _mon_counter[kind_id]);
            dm.write(" 補正後のランク　　 : " + (_mon_counter[kind_id] >> 4));
        }
        dm.push_indent();
    }

    /// <summary>
    /// Keeps the party counter within 0..158 after every increase.
    /// </summary>
    public void pc_counter_clamp()
    {
        _pc_counter = Mathf.Clamp(_pc_counter, 0, 158);
    }

    /// <summary>
    /// Each of the 16 monster kinds has its own upper bound in max, one per entry of _mon_counter;
    /// the lower bound is 0.
    /// </summary>
    public void monster_counter_clamp(int id)
    {
        int[] max = { 159, 168, 155, 168, 159, 145, 131, 131, 159, 159, 126, 131, 146, 153, 159, 168 };
        _mon_counter[id] = Mathf.Clamp(_mon_counter[id], 0, max[id]);
    }

    /// <summary>
    /// Refuses index 0 along with anything at or past the array lengths; 0 is also the value
    /// set_record uses for a free _record_narabi entry.
    /// </summary>
    public bool check_record_num(int idx)
    {
        if (idx > 0 && idx < _record_flag.Count<bool>() && idx < _record_new_flag.Count<bool>())
            return true;
        else
            return false;
    }

    /// <summary>
    /// 新記録フラグON, 記録欄にも追加
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="flag"></param>
    public void set_record(int idx, bool flag)
    {
        // Setting a record does nothing if it is already held, has no scenario data, or is not a
        // hero scenario. Otherwise it marks the record held and new, and a menu-3 record also
        // takes the first free _record_narabi entry. Clearing a record drops both flags and
        // removes its index from _record_narabi.
        if (check_record_num(idx))
        {
            if (flag)
            {
                if (_record_flag[idx])
                {
                    return;
                }

                ScenarioRecord? record = ScenarioManager.GetScenarioRecordData(idx);
                if (record == null)
                {
                    return;
                }
                if (!ScenarioManager.IsHeroScenario(record.Value))
                {
                    return;
                }
                // When no entry is free, the record is still flagged but not listed.
                if (record.Value.menu == 3)
                {
                    //記録欄を上書きできる箇所を探す
                    for (int i = 0; i < _record_narabi.Length; i++)
                    {
                        if (_record_narabi[i] <= 0)
                        {
                            _record_narabi[i] = System.Convert.ToInt16(idx);
                            break;
                        }
                    }
                }

                _record_flag[idx] = true;
                _record_new_flag[idx] = true;
            }
            else
            {
                _record_flag[idx] = false;
                _record_new_flag[idx] = false;

                int i;
                // If idx is not listed, i ends at the array length and the shifting loop below
                // does nothing.
                for (i = 0; i < _record_narabi.Length; i++)
                {
                    if (_record_narabi[i] == idx)
                    {
                        _record_narabi[i] = 0;
                        break;
                    }
                }

                //詰める
                for (; i < _record_narabi.Length - 1; i++)
                {
                    _record_narabi[i] = _record_narabi[i + 1];
                }
            }
        }
    }

    /// <summary>
    /// 新記録フラグOFF
    /// </summary>
    /// <param name="idx"></param>
    public void read_record(int idx)
    {
        if (check_record_num(idx))
        {
            _record_new_flag[idx] = false;
        }
    }

    /// <summary>
    /// Resets the party for a carried-over game. Characters 0..31 and 41 are grown if outside the
    /// party, healed, and given default equipment and skills, with removable extras sent to stock.
    /// The backpack is then emptied into stock, listed items are dropped and caps applied. Finally
    /// the flags, counters, records, combat and trade state are reset and setInitialValue is
    /// applied again.
    /// </summary>
    public void Inheritance()
    {
        _play_time = 0;

        PlayerWork[] pw = GameCore.m_playerWork;
        int[] art_wall1_list = { 176, 183, 190, 197 };
        int[] only_heatour_removal =
        {
            19, 22, 27, 37, 44, 52, 65, 72, 76, 79, 87, 102,
            113, 148, 178, 183, 191, 199, 215, 216, 223, 239, 240
        };
        // Calls MenuManager.PlayerPalamSyncCharaId with the arguments (16, 41) or (41, 16),
        // depending on whether character 16 has item 191 equipped.
        if (MenuManager.IsCharaEquipItem(16, 191))
        {
            MenuManager.PlayerPalamSyncCharaId(16, 41);
        }
        else
        {
            MenuManager.PlayerPalamSyncCharaId(41, 16);
        }

        for (int i = 0; i < 33; ++i)
        {
            bool join = false;
            // Setting i to 41 on the 33rd pass makes that pass handle character 41; ++i then gives
            // 42, which ends the loop, so characters 0..31 and 41 are processed.
            if (i == 32)
            {
                i = 41;
            }

            // join is true when the character appears anywhere in _tsuikajun; only characters not
            // found there get outside_party_grow.
            for (int j = 0; j < _tsuikajun.Length; ++j)
            {
                if (_tsuikajun[j] == i)
                {
                    join = true;
                }
            }

            PlayerWork player = pw[i];
            PlayerWorkDefault pwd = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[i];

            if (!join)
            {
                outside_party_grow(i);
            }

            // HP max returns to the default entry's value, while LP and the point pools are
            // refilled to their current maximums.
            player._hp_max = pwd._hp;
            player._hp = player._hp_max;
            player._lp = player._lp_max;
            player._jyutu_p = player._jyutu_p_max;
            player._waza_p = player._waza_p_max;

            // Removes arts 176, 183, 190 and 197 from every _jyutu_equip entry before
            // MenuManager.CharaCheckFreeSpaceArtsEquip runs for the character.
            for (int j = 0; j < player._jyutu_equip.Length; j++)
            {
                for (int k = 0; k < art_wall1_list.Length; k++)
                {
                    if (player._jyutu_equip[j] == art_wall1_list[k])
                    {
                        player._jyutu_equip[j] = -1;
                    }
                }
            }

            MenuManager.CharaCheckFreeSpaceArtsEquip(i);

            if (i == 6)
            {
                player._looks = 0;
            }

            // Only characters who have joined at some point, or who are first in _tsuikajun, go
            // further; character 41 follows character 16's _once_join. Skipped characters keep
            // their current equipment and skills, because the continue also bypasses the reset
            // below.
            if (i == 41)
            {
                if (!pw[16]._once_join)
                {
                    continue;
                }
            }
            else if (!player._once_join && _tsuikajun[0] != i)
            {
                continue;
            }
            // Slots 0..3 are weapons and 4..7 are armor. A slot's item goes to stock unless it is
            // a cannot-take-off item equal to that slot's default, which the reset below puts back
            // anyway.
            for (int j = 0; j < 8; ++j)
            {
                int itemid = MenuManager.GetCharaEquipId(i, j);
                if (itemid < 0)
                {
                    continue;
                }
                int kind = MenuManager.GetItemTypeItemId(itemid);
                bool weapon_locked = false;
                bool armor_locked = false;

                if (kind == 1)
                {
                    DataStruct.Item.item_weapon_data data = DataTable.search_weapon(itemid);
                    weapon_locked = data._cannot_take_off_flag;
                }

                if (kind == 2)
                {
                    DataStruct.Item.item_shield_data data = DataTable.search_shield(itemid);
                    weapon_locked = data._cannot_take_off_flag;
                }

                if (kind == 3)
                {
                    DataStruct.Item.item_armor_data data = DataTable.search_armor(itemid);
                    armor_locked = data._cannot_take_off_flag;
                }

                if (weapon_locked)
                {
                    if (j == 0 && pwd._weapon0 == itemid) { continue; }
                    if (j == 1 && pwd._weapon1 == itemid) { continue; }
                    if (j == 2 && pwd._weapon2 == itemid) { continue; }
                    if (j == 3 && pwd._weapon3 == itemid) { continue; }
                }

                if (armor_locked)
                {
                    if (j == 4 && pwd._armor0 == itemid) { continue; }
                    if (j == 5 && pwd._armor1 == itemid) { continue; }
                    if (j == 6 && pwd._armor2 == itemid) { continue; }
                    if (j == 7 && pwd._armor3 == itemid) { continue; }
                }
                // Character 41's items never go to stock.
                if (i == 41)
                {
                    continue;
                }

                ++_stock_item[itemid];
            }

            player._weapon0 = pwd._weapon0;
            player._weapon1 = pwd._weapon1;
            player._weapon2 = pwd._weapon2;
            player._weapon3 = pwd._weapon3;
            player._armor0 = pwd._armor0;
            player._armor1 = pwd._armor1;
            player._armor2 = pwd._armor2;
            player._armor3 = pwd._armor3;

            // Clears every _waza_equip entry, then fills the first three from the default entry.
            for (int j = 0; j < player._waza_equip.Length; j++)
            {
                player._waza_equip[j] = -1;
            }
            player._waza_equip[0] = pwd._waza0;
            player._waza_equip[1] = pwd._waza1;
            player._waza_equip[2] = pwd._waza2;
        }

        // Moves every non-empty backpack stack into the stock, leaving all slots empty.
        for (int i = 0; i < _party_item_syurui.Length; i++)
        {
            if (_party_item_kazu[i] <= 0)
            {
                continue;
            }
            int item_id = _party_item_syurui[i];
            int value = _party_item_kazu[i];
            _party_item_syurui[i] = 0;
            _party_item_kazu[i] = 0;
            _stock_item[item_id] += value;
        }

        // Zeroes the stock entries whose ids are in only_heatour_removal, and cuts every entry to
        // its 9 or 99 cap.
        for (int i = 0; i < _stock_item.Length; i++)
        {
            for (int k = 0; k < only_heatour_removal.Length; k++)
            {
                if (i == only_heatour_removal[k])
                {
                    _stock_item[i] = 0;
                    break;
                }
            }
            int max = (PrivaRia.Math.is_in(i, 8, 223) || PrivaRia.Math.is_in(i, 246, 249)) ? 9 : 99;

            if (_stock_item[i] > max)
            {
                _stock_item[i] = max;
            }
        }

        PlayerCleate.Inheritance();

        // The party is emptied only after the character loop, which still needed the old
        // _tsuikajun for its join and first-member checks.
        _party_number = 0;

        for (int i = 0; i < 6; ++i)
        {
            _narabi[i] = 255;
            _tsuikajun[i] = 255;
        }

        _commander_cursor_line = -1;
        _commander_cursor_page = -1;
        _commander_cursor_scroll = -1;
        _commander_tactics_cursor_line = -1;
        _commander_tactics_cursor_scroll = -1;
        _commander_formation_cursor_line = -1;
        _commander_formation_cursor_scroll = -1;

        // The "faddcontent" named flag is read before _flag_tbl is replaced and set again
        // afterwards, and entry 218 is copied across, so these two carry over the reset.
        bool isClearScenario = GameCore.m_scriptDrive.CheckNamedFlag("faddcontent", 1);
        int keep_flag = _flag_tbl[218];
        _flag_tbl = new int[512];
        _flag_tbl[218] = keep_flag;
        _box_flag_tbl = new int[256];
        if (isClearScenario)
        {
            GameCore.m_scriptDrive.SetNamedFlag("faddcontent", 1);
        }

        _pc_counter = 0;
        _mon_counter = new int[16];
        _battle_count = 0;
        _scenario_count = 0;
        _combat_count = 0;
        _mess_speed = 0;
        _sound = 0;

        _battle_cursors = new int[12];
        _menu_cursors = 0;

        _ret_jump = new int[2];

        //記録履歴
        for (int i = 0; i < _record_flag.Count<bool>(); i++)
        {
            _record_flag[i] = false;
            _record_new_flag[i] = false;
        }

        _record_narabi = new short[838];

        TradeManager.InheritanceSaveData();
        _combat_works = new int[16];
        _combat_unitflag = new int[40];
        // _combat_ope1 is replaced here and setInitialValue below refills its first five entries;
        // _combat_opeflag, _combat_formflag and _combat_ope2 keep their values.
        _combat_ope1 = new int[8];
        _savings = 0;
        if (_party_money < 100) //初期持ち金保障
        {
            _party_money = 100;
        }
        _silver_charl = false;

        setInitialValue();
    }

    /// <summary>
    /// Returns a copy in which each listed array is duplicated, so changing one of those arrays in
    /// either object leaves the other unchanged.
    /// </summary>
    public PartyWork Clone()
    {
        // MemberwiseClone copies every field, but each array field keeps pointing at the same
        // array until it is reassigned below.
        PartyWork o = (PartyWork)MemberwiseClone();

        o._viecle_pos = (int[])_viecle_pos.Clone();
        o._tsuikajun = (int[])_tsuikajun.Clone();
        o._narabi = (int[])_narabi.Clone();
        o._party_item_syurui = (int[])_party_item_syurui.Clone();
        o._party_item_kazu = (int[])_party_item_kazu.Clone();
        o._stock_item = (int[])_stock_item.Clone();
        o._kat_stock_item = (int[])_kat_stock_item.Clone();
        o._flag_tbl = (int[])_flag_tbl.Clone();
        o._box_flag_tbl = (int[])_box_flag_tbl.Clone();
        o._waza_flag = (bool[])_waza_flag.Clone();
        o._tactics_flag = (bool[])_tactics_flag.Clone();
        o._mon_counter = (int[])_mon_counter.Clone();
        o._ret_jump = (int[])_ret_jump.Clone();
        o._battle_cursors = (int[])_battle_cursors.Clone();
        o._bukken_flag = (bool[])_bukken_flag.Clone();
        o._tr_group = (bool[])_tr_group.Clone();
        o._tr_nego = (bool[])_tr_nego.Clone();
        o._tr_network = (bool[])_tr_network.Clone();
        o._t_lv = (int[])_t_lv.Clone();
        o._tr_complv = (int[])_tr_complv.Clone();
        o._tr_cnf = (int[])_tr_cnf.Clone();
        o._tr_flag = (bool[])_tr_flag.Clone();
        o._bukken_souba = (int[])_bukken_souba.Clone();
        o._bukken_sisan = (int[])_bukken_sisan.Clone();
        o._town_trust = (byte[])_town_trust.Clone();
        o._tr_doumei = (byte[])_tr_doumei.Clone();
        o._tr_doumei_once = (bool[])_tr_doumei_once.Clone();
        o._tr_abyss = (byte[])_tr_abyss.Clone();
        o._combat_works = (int[])_combat_works.Clone();
        o._combat_unitflag = (int[])_combat_unitflag.Clone();
        o._combat_opeflag = (bool[])_combat_opeflag.Clone();
        o._combat_formflag = (bool[])_combat_formflag.Clone();
        o._combat_ope1 = (int[])_combat_ope1.Clone();
        o._combat_ope2 = (int[])_combat_ope2.Clone();
        o._npc_cell_x = (int[])_npc_cell_x.Clone();
        o._npc_cell_y = (int[])_npc_cell_y.Clone();
        o._npc_x = (int[])_npc_x.Clone();
        o._npc_y = (int[])_npc_y.Clone();
        o._npc_dir = (int[])_npc_dir.Clone();
        o._npc_hide = (bool[])_npc_hide.Clone();
        o._record_flag = (bool[])_record_flag.Clone();
        o._record_new_flag = (bool[])_record_new_flag.Clone();
        o._party_reserve = (int[])_party_reserve.Clone();

        return o;
    }

    /// <summary>
    /// Drops entry 0, moves the other entries forward by one, and puts 255 in the last entry.
    /// </summary>
    public void reserve_shorten()
    {
        for (int i = 0; i < _party_reserve.Count<int>() - 1; ++i)
        {
            _party_reserve[i] = _party_reserve[i + 1];
        }
        _party_reserve[_party_reserve.Count<int>() - 1] = 255;
    }

    public void reserve_reset()
    {
        for (int i = 0; i < _party_reserve.Count<int>(); ++i)
        {
            _party_reserve[i] = 255;
        }
    }

    /// <summary>
    /// 預り金
    /// </summary>
    public int savings
    {
        get { return _savings; }
        // Clamps to 0..int.MaxValue, so assigning a negative amount stores 0.
        set { _savings = Mathf.Clamp(value, 0, _savings_max_value); }
    }

    /// <summary>
    /// 預り金を増減させる処理
    /// </summary>
    /// <param name="value">増減値</param>
    public void add_savings(int value)
    {
        // A negative amount is handed to sub_savings as a positive one.
        if (value < 0)
        {
            sub_savings(-value);
            return;
        }

        int old = _savings;
        int result = _savings + value;

        // Under C#'s default unchecked arithmetic, a sum past int.MaxValue wraps to a negative
        // number, so a result below the old value means overflow. For example, 2147483000 + 1000
        // wraps and is replaced by _savings_max_value.
        if (result < old)
        {
            result = _savings_max_value;
        }

        this._savings = result;
    }

    /// <summary>
    /// 預り金を減少させる処理
    /// </summary>
    /// <param name="value">増減値</param>
    public void sub_savings(int value)
    {
        // A negative amount is handed to add_savings as a positive one.
        if (value < 0)
        {
            add_savings(-value);
            return;
        }

        int old = _savings;
        int result = _savings - value;

        // A result below 0, or above the old value after wrapping, becomes 0, so withdrawing more
        // than is held empties the savings: 500 - 800 = -300 stores 0.
        if (result > old || result < 0)
        {
            result = 0;
        }

        this._savings = result;
    }

    /// <summary>
    /// Copies the six fields of tbox into the matching _tbox_ fields.
    /// </summary>
    public void saveTBoxInfo(MapInfo.TBox tbox)
    {
        _tbox_flag = tbox.m_flag;
        _tbox_gid = tbox.m_gid;
        _tbox_tflag = tbox.m_tflag;
        _tbox_val = tbox.m_val;
        _tbox_x = tbox.m_x;
        _tbox_y = tbox.m_y;
    }

    /// <summary>
    /// 育てたキャラクター中のスキル最高値を取得する。
    /// </summary>
    /// <returns>育てたキャラクター中の最高スキル値。</returns>
    public int get_best_skill_lv()
    {
        int t = -1; // まだレベルが0であることも考えて、-1を初期値とする。
        PlayerWork[] pw = GameCore.m_playerWork;
        // Characters whose _once_join is false are skipped, so the result only covers characters
        // who have joined at least once.
        foreach (PlayerWork player in pw)
        {
            if (!player._once_join) continue;

            t = Mathf.Max(t, player.get_max_skill_lv());
        }
        return t;
    }

}
