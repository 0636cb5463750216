/*
 * Holds one character's stats as plain public fields: HP, LP and the two point pools, base
 * parameters, weapon and spell skill levels, equipped techniques and spells, four weapon and four
 * armor slots, and menu cursor state. Characters live as entries of PlayerWork arrays indexed by
 * character number, such as GameCore.m_playerWork. Static helpers write groups of fields into one
 * entry of a caller's array, and the two Init overloads rebuild entries from
 * PlayerWorkDefaultDataTable. Instance methods check equipment against DataTable, apply healing,
 * copy battle results back from a BattleLogic.BattleUnit, and read or write parameters by text
 * name for scripts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataStruct.Item;
using UnityEngine;
using Utility_H=PrivaRia;

//スクリプトDeriv用のプレイヤー構造体
public class PlayerWork
{
    /// <summary>
    /// Does nothing itself; the field initializers still allocate every array, so a new instance
    /// has zeroed arrays and fields until Init or the setters fill it.
    /// </summary>
    public PlayerWork() { } 

 
    //バージョン情報
    public const int DataVersion = 1;
    /// <summary>
    /// Each new instance takes the current DataVersion constant, so saved data can be compared
    /// against the value the code expects.
    /// </summary>
    public int _data_version = DataVersion;

 
    //"ID "
    public int _number;

 
    //"名前",
    public string _name;

 
    //"見た目",
    public int _looks;

 
    //"クラス ",
    public int _class;

 
    //"バトルID ",
    public int _id;

 
    //"専門 ",
    public int _speciality;

 
    //状態
    public int _status0;
    /// <summary>
    /// The seven status fields and the two fields below are all reset to 0 by both Init overloads;
    /// nothing shown sets them to anything else.
    /// </summary>
    public int _status1;
    public int _status2;
    public int _status3;
    public int _status4;
    public int _status5;
    public int _status6;

 
    //状態異常
    public int _bad_status0;
    public int _bad_status1;

 
    //"ターン消滅効果",
    public int _timer0;
    /// <summary>
    /// The six timer fields are reset to 0 by both Init overloads, along with _timer0.
    /// </summary>
    public int _timer1;
    public int _timer2;
    public int _timer3;
    public int _timer4;
    public int _timer5;

   
    //特殊効果
    public int _hp;
    /// <summary>
    /// Both Init overloads load _hp and _hp_max from the same default _hp value, so a freshly
    /// initialized character starts at full HP; SetParamValue keeps _hp no higher than _hp_max.
    /// </summary>
    public int _hp_max;
    /// <summary>
    /// LP follows the same pattern as HP: Init loads both from the default _lp, and heal_at_yadoya
    /// refills _lp to _lp_max.
    /// </summary>
    public int _lp;
    public int _lp_max;
    /// <summary>
    /// Technique points: Init() starts every character at 10 of 20, while Init(id) derives the pool
    /// from the weapon skill levels; heal_at_item caps refills at _waza_p_max.
    /// </summary>
    public int _waza_p;
    public int _waza_p_max;
    /// <summary>
    /// Spell points: Init() sets current and max to 0, while Init(id) derives them from the six
    /// spell levels below.
    /// </summary>
    public int _jyutu_p;
    public int _jyutu_p_max;
    /// <summary>
    /// The seven base parameters from _strength to _fascination are copied from the default table
    /// and can be read or written by name through GetParamValue and SetParamValue.
    /// </summary>
    public int _strength;
    public int _dexterity;
    public int _agility;
    public int _endure;
    public int _force;
    public int _will;
    public int _fascination;
    /// <summary>
    /// The five weapon skill levels from _slash to _wrestle feed the technique point formula in
    /// Init(id), the "act" query in GetParamValue and get_max_skill_lv.
    /// </summary>
    public int _slash;
    public int _beat;
    public int _thrust;
    public int _shoot;
    public int _wrestle;
    /// <summary>
    /// The six spell levels from _souryu to _moon feed the spell point formula in Init(id), the
    /// "magic" query in GetParamValue and get_max_skill_lv.
    /// </summary>
    public int _souryu;
    public int _syuchoh;
    public int _byakko;
    public int _genbu;
    public int _sun;
    public int _moon;
    public int _command_flg;
    /// <summary>
    /// Both Init overloads reset this to 0 and then give character 5 the value 5.
    /// </summary>
    public int _general_lv;
    public int _skill_grade;
    public int _waza_grade;
    public int _action_modify;
    public int _waza_getting;

 
    //技
    public int[] _waza_equip = new int[8];

 
    //術
    public int[] _jyutu_equip = new int[8];

 
    //装備中アイテム
    public int _weapon0;
    /// <summary>
    /// The four weapon slots hold item ids; setEquipment only writes ids in the range 0 to 95 here,
    /// and delEquipment marks an emptied slot with -1.
    /// </summary>
    public int _weapon1;
    public int _weapon2;
    public int _weapon3;
    /// <summary>
    /// The four armor slots hold item ids; setEquipment writes ids in the ranges 96 to 223 and 246
    /// to 249 here, and delEquipment marks an emptied slot with -1.
    /// </summary>
    public int _armor0;
    public int _armor1;
    public int _armor2;
    public int _armor3;

 
    //武器固定
    public int _weapon_lock;

 
    //時の精霊の宿っている装備品ID
    public int _form_own;

 
    //運命の星の装備ID
    public int _destiny_star;

 
    /// <summary>
    /// Both Init overloads reset _guardian to 0, while _strong_point on the next line comes from
    /// the default table.
    /// </summary>
    public int _guardian;
    public int _strong_point;

 
    //鍛冶の腕で習得した武器固
    public int _fix_weapon;

 
    //意匠で習得した防具の固有グラ
    public int _fix_armor;

 
    //奥義で習得した武器固
    public int _fix_magic;

 
    //装備した固有アイテム(5が装
    public int _equip_kind_w;

 
    //装備した固有アイテム(5が装
    public int _equip_kind_j;

 
    //FI戦闘 ボーナス用 現在状態で封されている属性
    public int _cond_defence;

 
    //FI戦闘 ボーナス用 パリィ成
    public int _parry_success;

 
    //FI戦闘 ボーナス用 パリィ属
    public int _parry_prop;

 
    //FI戦闘 ボーナス用 防御レベ
    public int _def_addition;

 
    //所属クランID
    public int _char_type;

 
    //階級
    public int _grade;

 
    //戦闘クエストからもらえる
    public int _hirameki_type_id;

 
    //狩り支配人の消費SP減
    public int _use_point_reduce_id;

 
    //戦闘で使う固定魔術
    public int _fixed_spell_id;

 
    //100個にしないと怖いので
    public int _reserve;

 
    /// <summary>
    /// The seven _b parameter fields are filled by both Init overloads from the same default values
    /// as the live parameters, so they start equal to them.
    /// </summary>
    public int _strength_b;
    public int _dexterity_b;
    public int _agility_b;
    public int _endure_b;
    public int _force_b;
    public int _will_b;
    public int _fascination_b;
    /// <summary>
    /// Copies of the four default weapon ids, taken by both Init overloads at the same time as the
    /// live weapon slots.
    /// </summary>
    public int _weapon0_b;
    public int _weapon1_b;
    public int _weapon2_b;
    public int _weapon3_b;
    /// <summary>
    /// Eight entries, zeroed by both Init overloads; Clone gives the copy its own array.
    /// </summary>
    public int[] _prop_b = new int[8];

 
    /// <summary>
    /// Init sets the selected target and selected skill id to -1.
    /// </summary>
    public int _selectTargetNum;
    public int _selectSkillId;
    /// <summary>
    /// Cursor line and page are restored from the battle unit by update_by_unit and
    /// update_tournament_player; Init(id) sets both to -1, while Init() sets the page from the
    /// default table's _cursor_def_page.
    /// </summary>
    public int _cursorLine;
    public int _cursorPage;

 
    //戦闘不能時にページカーソル
    public int _cursor_def_page;
    /// <summary>
    /// Menu scroll position: Init() sets it to 0, and the two battle update methods copy it from
    /// the unit.
    /// </summary>
    public int _menuScroll;

 
    //過去のプレイヤーカウンター
    public int _pre_pc_counter;

 
    /// <summary>
    /// Reset to 0 by both Init overloads.
    /// </summary>
    public int _g_counter;

 
    /// <summary>
    /// Static, so a single pair of dictionaries is shared by every PlayerWork instance.
    /// </summary>
    private static Dictionary<string, int> apb, apc;

 
    /// <summary>
    /// Seven entries; neither Init overload writes it, but Clone gives the copy its own array.
    /// </summary>
    public int[] _all_weapon_b = new int[7];

 
    /// <summary>
    /// Init(id) resets this to false; Init() leaves it unchanged.
    /// </summary>
    public bool _once_join;

 
    //---------------追加------------------//
    public int[] _prop_def_base = new int[2];

 
    /// <summary>
    /// Eight entries; both Init overloads zero this and the two-entry _prop_def_base array above.
    /// </summary>
    public int[] _prop_defence = new int[8];

 
    /// <summary>
    /// Stores the same object reference from WorkPlayerWork into MainPlayerWork at index id, so
    /// afterwards both arrays share one instance and a later change through either array shows in
    /// both. Use Clone when an independent copy is needed.
    /// </summary>
    public static void SetPlayerWork(int id, PlayerWork[] MainPlayerWork, PlayerWork[] WorkPlayerWork)
    {
        MainPlayerWork[id] = WorkPlayerWork[id];
    }
    /// <summary>
    /// Writes current and maximum HP exactly as given. Unlike SetParamValue, it does no clamping
    /// and does not keep hp at or below hp_max, so the caller must pass a consistent pair.
    /// </summary>
    public static void SetHP(int id, PlayerWork[] playerWork, int hp, int hp_max)
    {
        playerWork[id]._hp = hp;
        playerWork[id]._hp_max = hp_max;
    }
    /// <summary>
    /// Writes current and maximum LP as given, with no clamping or ordering check.
    /// </summary>
    public static void SetLP(int id, PlayerWork[] playerWork, int lp, int lp_max)
    {
        playerWork[id]._lp = lp;
        playerWork[id]._lp_max = lp_max;
    }
    /// <summary>
    /// Writes technique points and their maximum as given, with no clamping or ordering check.
    /// </summary>
    public static void SetWazaP(int id, PlayerWork[] playerWork, int waza_p, int waza_p_max)
    {
        playerWork[id]._waza_p = waza_p;
        playerWork[id]._waza_p_max = waza_p_max;
    }
    /// <summary>
    /// Writes spell points and their maximum as given, with no clamping or ordering check.
    /// </summary>
    public static void SetJyutuP(int id, PlayerWork[] playerWork, int jyutu_p, int jyutu_p_max)
    {
        playerWork[id]._jyutu_p = jyutu_p;
        playerWork[id]._jyutu_p_max = jyutu_p_max;
    }
    /// <summary>
    /// Overwrites all seven base parameters of entry id in one call; the _b copies are left
    /// untouched.
    /// </summary>
    public static void SetParameterAll(int id, PlayerWork[] playerWork, int strength, int dexterity, int agility, int endure, int force, int will, int fascination)
    {
        playerWork[id]._strength = strength;
        playerWork[id]._dexterity = dexterity;
        playerWork[id]._agility = agility;
        playerWork[id]._endure = endure;
        playerWork[id]._force = force;
        playerWork[id]._will = will;
        playerWork[id]._fascination = fascination;
    }
    //武器系技レベルを一斉に変更
    public static void SetWazaLevel(int id, PlayerWork[] playerWork, int slash, int beat, int thrust, int shoot, int wrestle)
    {
        // All five weapon skill levels are replaced together, with no range check. The technique
        // point pool is not recomputed here; only Init(id) derives it from these levels.
        playerWork[id]._slash = slash;
        playerWork[id]._beat = beat;
        playerWork[id]._thrust = thrust;
        playerWork[id]._shoot = shoot;
        playerWork[id]._wrestle = wrestle;
    }
    //術系技レベルを一斉に変更
    public static void SetJyutuLevel(int id, PlayerWork[] playerWork, int souryu, int syuchoh, int byakko, int genbu, int sun, int moon)
    {
        // All six spell levels are replaced together; the spell point pool is not recomputed.
        playerWork[id]._souryu = souryu;
        playerWork[id]._syuchoh = syuchoh;
        playerWork[id]._byakko = byakko;
        playerWork[id]._genbu = genbu;
        playerWork[id]._sun = sun;
        playerWork[id]._moon = moon;
    }
    /// <summary>
    /// Fills all eight technique slots in order; every slot is written, so pass -1 or 0 for empty
    /// slots to match what Init uses.
    /// </summary>
    public static void SetWazaEquipAll(int id, PlayerWork[] playerWork, int waza_equip_0, int waza_equip_1, int waza_equip_2, int waza_equip_3, int waza_equip_4, int waza_equip_5, int waza_equip_6, int waza_equip_7)
    {
        playerWork[id]._waza_equip[0] = waza_equip_0;
        playerWork[id]._waza_equip[1] = waza_equip_1;
        playerWork[id]._waza_equip[2] = waza_equip_2;
        playerWork[id]._waza_equip[3] = waza_equip_3;
        playerWork[id]._waza_equip[4] = waza_equip_4;
        playerWork[id]._waza_equip[5] = waza_equip_5;
        playerWork[id]._waza_equip[6] = waza_equip_6;
        playerWork[id]._waza_equip[7] = waza_equip_7;
    }
    //番号で指定して技の装備を変更
    public static void SetWazaEquip(int id, PlayerWork[] playerWork, int waza_equip_num, int waza_id)
    {
        // waza_equip_num must be 0 to 7, because the array has eight entries; any other index
        // makes the array access throw.
        playerWork[id]._waza_equip[waza_equip_num] = waza_id;
    }
    /// <summary>
    /// Fills all eight spell slots in order; Init uses -1 for an empty spell slot.
    /// </summary>
    public static void SetJyutuEquipAll(int id, PlayerWork[] playerWork, int jyutu_equip_0, int jyutu_equip_1, int jyutu_equip_2, int jyutu_equip_3, int jyutu_equip_4, int jyutu_equip_5, int jyutu_equip_6, int jyutu_equip_7)
    {
        playerWork[id]._jyutu_equip[0] = jyutu_equip_0;
        playerWork[id]._jyutu_equip[1] = jyutu_equip_1;
        playerWork[id]._jyutu_equip[2] = jyutu_equip_2;
        playerWork[id]._jyutu_equip[3] = jyutu_equip_3;
        playerWork[id]._jyutu_equip[4] = jyutu_equip_4;
        playerWork[id]._jyutu_equip[5] = jyutu_equip_5;
        playerWork[id]._jyutu_equip[6] = jyutu_equip_6;
        playerWork[id]._jyutu_equip[7] = jyutu_equip_7;
    }
    //番号で指定して術の装備を変更
    public static void SetJyutuEquip(int id, PlayerWork[] playerWork, int jyutu_equip_num, int jyutu_id)
    {
        // jyutu_equip_num must be 0 to 7, or the array access throws.
        playerWork[id]._jyutu_equip[jyutu_equip_num] = jyutu_id;
    }
    //装備アイテムをコピー 現在未使用
    public static void SetWeaponAll(int id, PlayerWork[] playerWork, int weapon_0, int weapon_1, int weapon_2, int weapon_3)
    {
        // Writes the four weapon slot ids as given, without the range test that setEquipment
        // applies.
        playerWork[id]._weapon0 = weapon_0;
        playerWork[id]._weapon1 = weapon_1;
        playerWork[id]._weapon2 = weapon_2;
        playerWork[id]._weapon3 = weapon_3;
    }

    //装備アイテムをコピー 現在未使用
    public static void SetArmorAll(int id, PlayerWork[] playerWork, int armor_0, int armor_1, int armor_2, int armor_3)
    {
        // Writes the four armor slot ids as given, without the range test that setEquipment
        // applies.
        playerWork[id]._armor0 = armor_0;
        playerWork[id]._armor1 = armor_1;
        playerWork[id]._armor2 = armor_2;
        playerWork[id]._armor3 = armor_3;
    }

    //ワーク初期化
    public static void Init()
    {
        // Resets entries 0 to 41 of GameCore.m_playerWork in place, so that array and the default
        // table must both hold at least 42 entries, each entry must already exist, and
        // GameCore.m_scriptDrive must be set for the looks lookup. Unlike Init(id), this overload
        // leaves _use_point_reduce_id, _fixed_spell_id, _pre_pc_counter, _once_join and
        // _cursor_def_page as they were. It also skips the looks override for 33 to 40 and the
        // special case for character 17.
        for (var cc1 = 0; cc1 < 42; cc1++)
        {
            // _looks is derived by passing the default name to NpcNameToPicNumber, rather than
            // read from the table.
            GameCore.m_playerWork[cc1]._number = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._number;//番号
            GameCore.m_playerWork[cc1]._name = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._name;//名前
            //名前から画像番号の取得
            GameCore.m_playerWork[cc1]._looks = GameCore.m_scriptDrive.NpcNameToPicNumber(
                PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._name);
            GameCore.m_playerWork[cc1]._class = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._class;//クラス
            GameCore.m_playerWork[cc1]._id = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._id;//キャラID
            GameCore.m_playerWork[cc1]._speciality = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._slayer;//専門
            GameCore.m_playerWork[cc1]._status0 = 0;
            GameCore.m_playerWork[cc1]._status1 = 0;
            GameCore.m_playerWork[cc1]._status2 = 0;
            GameCore.m_playerWork[cc1]._status3 = 0;
            GameCore.m_playerWork[cc1]._status4 = 0;
            GameCore.m_playerWork[cc1]._status5 = 0;
            GameCore.m_playerWork[cc1]._status6 = 0;
            GameCore.m_playerWork[cc1]._bad_status0 = 0;
            GameCore.m_playerWork[cc1]._bad_status1 = 0;
            GameCore.m_playerWork[cc1]._timer0 = 0;
            GameCore.m_playerWork[cc1]._timer1 = 0;
            GameCore.m_playerWork[cc1]._timer2 = 0;
            GameCore.m_playerWork[cc1]._timer3 = 0;
            GameCore.m_playerWork[cc1]._timer4 = 0;
            GameCore.m_playerWork[cc1]._timer5 = 0;
            GameCore.m_playerWork[cc1]._hp = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._hp;
            GameCore.m_playerWork[cc1]._hp_max = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._hp;
            GameCore.m_playerWork[cc1]._lp = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._lp;
            GameCore.m_playerWork[cc1]._lp_max = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._lp;
            //ここのwpはMAXが20で初期値が10なら0-10をセット
            GameCore.m_playerWork[cc1]._waza_p = (20 / 2);
            // The pool is fixed for every character here: max 20 and current 20 / 2 = 10, with no
            // dependence on skill levels, whereas Init(id) computes it from them.
            GameCore.m_playerWork[cc1]._waza_p_max = 20;
            GameCore.m_playerWork[cc1]._jyutu_p = 0;
            GameCore.m_playerWork[cc1]._jyutu_p_max = 0;
            GameCore.m_playerWork[cc1]._strength = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._strength;
            GameCore.m_playerWork[cc1]._dexterity = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._dexterity;
            GameCore.m_playerWork[cc1]._agility = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._agility;
            GameCore.m_playerWork[cc1]._endure = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._endure;
            GameCore.m_playerWork[cc1]._force = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._force;
            GameCore.m_playerWork[cc1]._will = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._will;
            GameCore.m_playerWork[cc1]._fascination = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._fascination;
            GameCore.m_playerWork[cc1]._slash = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._slash;
            GameCore.m_playerWork[cc1]._beat = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._beat;
            GameCore.m_playerWork[cc1]._thrust = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._thrust;
            GameCore.m_playerWork[cc1]._shoot = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._shoot;
            GameCore.m_playerWork[cc1]._wrestle = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._wrestle;
            GameCore.m_playerWork[cc1]._souryu = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._souryu;
            GameCore.m_playerWork[cc1]._syuchoh = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._syuchoh;
            GameCore.m_playerWork[cc1]._byakko = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._byakko;
            GameCore.m_playerWork[cc1]._genbu = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._genbu;
            GameCore.m_playerWork[cc1]._sun = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._sun;
            GameCore.m_playerWork[cc1]._moon = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._moon;
            GameCore.m_playerWork[cc1]._command_flg = 0;
            GameCore.m_playerWork[cc1]._general_lv = 0;
            GameCore.m_playerWork[cc1]._skill_grade = 0;
            GameCore.m_playerWork[cc1]._waza_grade = 0;
            GameCore.m_playerWork[cc1]._action_modify = 0;
            GameCore.m_playerWork[cc1]._waza_getting = 0;
            //初期化
            for (var cc1_0 = 0; cc1_0 < 8; cc1_0++)
            {
                // Technique slots start at 0 here, not -1 as in Init(id); spell slots start at -1.
                // Only spell slots 0 to 5 are refilled below, so slots 6 and 7 stay -1.
                GameCore.m_playerWork[cc1]._waza_equip[cc1_0] = 0;
                GameCore.m_playerWork[cc1]._jyutu_equip[cc1_0] = -1;
            }
        
            //使用するスロットのみセットする
            GameCore.m_playerWork[cc1]._waza_equip[0] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._waza0;
            // Only the first three technique slots come from the table; slots 3 to 7 keep the 0
            // written by the loop above.
            GameCore.m_playerWork[cc1]._waza_equip[1] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._waza1;
            GameCore.m_playerWork[cc1]._waza_equip[2] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._waza2;
            //-1の場合は0にしないと攻撃選択できない可能性があるのでやっておく
            if (GameCore.m_playerWork[cc1]._waza_equip[0] == -1)
            {
                // The same normalization is applied to slots 1 and 2 below, so after Init() no
                // technique slot holds -1.
                GameCore.m_playerWork[cc1]._waza_equip[0] = 0;
            }
            if (GameCore.m_playerWork[cc1]._waza_equip[1] == -1)
            {
                GameCore.m_playerWork[cc1]._waza_equip[1] = 0;
            }
            if (GameCore.m_playerWork[cc1]._waza_equip[2] == -1)
            {
                GameCore.m_playerWork[cc1]._waza_equip[2] = 0;
            }
            // Six spell slots come from the default table; any -1 in the table stays as -1, unlike
            // the technique slots.
            GameCore.m_playerWork[cc1]._jyutu_equip[0] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._jyutu0;
            GameCore.m_playerWork[cc1]._jyutu_equip[1] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._jyutu1;
            GameCore.m_playerWork[cc1]._jyutu_equip[2] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._jyutu2;
            GameCore.m_playerWork[cc1]._jyutu_equip[3] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._jyutu3;
            GameCore.m_playerWork[cc1]._jyutu_equip[4] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._jyutu4;
            GameCore.m_playerWork[cc1]._jyutu_equip[5] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._jyutu5;
            GameCore.m_playerWork[cc1]._weapon0 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._weapon0;
            GameCore.m_playerWork[cc1]._weapon1 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._weapon1;
            GameCore.m_playerWork[cc1]._weapon2 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._weapon2;
            GameCore.m_playerWork[cc1]._weapon3 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._weapon3;
            GameCore.m_playerWork[cc1]._armor0 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._armor0;
            GameCore.m_playerWork[cc1]._armor1 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._armor1;
            GameCore.m_playerWork[cc1]._armor2 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._armor2;
            GameCore.m_playerWork[cc1]._armor3 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._armor3;
            GameCore.m_playerWork[cc1]._weapon_lock = 0;
            GameCore.m_playerWork[cc1]._form_own = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._form_own;
            GameCore.m_playerWork[cc1]._destiny_star = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._destiny_star;
            GameCore.m_playerWork[cc1]._guardian = 0;
            GameCore.m_playerWork[cc1]._strong_point = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._strong_point;
            // No learned weapon or spell form at start: _fix_weapon and _fix_magic are -1, while
            // _fix_armor comes from the table for every character.
            GameCore.m_playerWork[cc1]._fix_weapon = -1;
            GameCore.m_playerWork[cc1]._fix_armor = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._fix_armor;
            GameCore.m_playerWork[cc1]._fix_magic = -1;
            GameCore.m_playerWork[cc1]._equip_kind_w = 0;
            GameCore.m_playerWork[cc1]._equip_kind_j = 0;
        
            for (var cc3 = 0; cc3 < 2; cc3++)
            {
                GameCore.m_playerWork[cc1]._prop_def_base[cc3] = 0;
            }
            for (var cc3 = 0; cc3 < 8; cc3++)
            {
                GameCore.m_playerWork[cc1]._prop_defence[cc3] = 0;
            }
            GameCore.m_playerWork[cc1]._cond_defence = 0;
            GameCore.m_playerWork[cc1]._parry_success = 0;
            GameCore.m_playerWork[cc1]._parry_prop = 0;
            GameCore.m_playerWork[cc1]._def_addition = 0;
            // The _b parameter and weapon copies are seeded from the same default values as the
            // live fields, so both sets start equal.
            GameCore.m_playerWork[cc1]._strength_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._strength;
            GameCore.m_playerWork[cc1]._dexterity_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._dexterity;
            GameCore.m_playerWork[cc1]._agility_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._agility;
            GameCore.m_playerWork[cc1]._endure_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._endure;
            GameCore.m_playerWork[cc1]._force_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._force;
            GameCore.m_playerWork[cc1]._will_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._will;
            GameCore.m_playerWork[cc1]._fascination_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._fascination;
            GameCore.m_playerWork[cc1]._weapon0_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._weapon0;
            GameCore.m_playerWork[cc1]._weapon1_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._weapon1;
            GameCore.m_playerWork[cc1]._weapon2_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._weapon2;
            GameCore.m_playerWork[cc1]._weapon3_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._weapon3;
        
            for (var cc3 = 0; cc3 < 8; cc3++)
            {
                GameCore.m_playerWork[cc1]._prop_b[cc3] = 0;
            }
            GameCore.m_playerWork[cc1]._g_counter = 0;
            // _char_type is taken from the default _class value, the same source as _class itself.
            GameCore.m_playerWork[cc1]._char_type = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._class;
            GameCore.m_playerWork[cc1]._grade = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._grade;
            GameCore.m_playerWork[cc1]._hirameki_type_id = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._hirameki;
            GameCore.m_playerWork[cc1]._reserve = 0;
            GameCore.m_playerWork[cc1]._selectTargetNum = -1;
            GameCore.m_playerWork[cc1]._selectSkillId = -1;
            GameCore.m_playerWork[cc1]._cursorLine = -1;
            // The page comes from the table's _cursor_def_page, but the _cursor_def_page field
            // itself is not written by this overload.
            GameCore.m_playerWork[cc1]._cursorPage = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[cc1]._cursor_def_page;
            GameCore.m_playerWork[cc1]._menuScroll = 0;
        }
        // Runs after the loop so it overrides the 0 the loop gave character 5.
        GameCore.m_playerWork[5]._general_lv = 5;
    }

    //指定番号に関して初期化
    public static void Init(int id, PlayerWork[] playerWork)
    {
        // Rebuilds the single entry at index id of any PlayerWork array from the default table row
        // for id. The entry must already exist, id must be a valid index into both, and
        // GameCore.m_scriptDrive must be set. default_data is the same row used throughout; it is
        // only read for _waza_getting.
        var default_data = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id];
        playerWork[id]._number = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._number;
        playerWork[id]._name = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._name;
        //名前から画像番号の取得
        playerWork[id]._looks = GameCore.m_scriptDrive.NpcNameToPicNumber(PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._name);
        // For ids that Utility_H.Math.is_in reports between 33 and 40, the looks value from the
        // name lookup is replaced with 18.
        if (Utility_H.Math.is_in(id, 33, 40))
        {
            playerWork[id]._looks = 18;
        }
        // _char_type later in this method is also copied from this same _class value.
        playerWork[id]._class = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._class;//クラス
        playerWork[id]._id = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._id;//キャラID
        playerWork[id]._speciality = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._slayer;//専門
        playerWork[id]._status0 = 0;
        playerWork[id]._status1 = 0;
        playerWork[id]._status2 = 0;
        playerWork[id]._status3 = 0;
        playerWork[id]._status4 = 0;
        playerWork[id]._status5 = 0;
        playerWork[id]._status6 = 0;
        playerWork[id]._bad_status0 = 0;
        playerWork[id]._bad_status1 = 0;
        playerWork[id]._timer0 = 0;
        playerWork[id]._timer1 = 0;
        playerWork[id]._timer2 = 0;
        playerWork[id]._timer3 = 0;
        playerWork[id]._timer4 = 0;
        playerWork[id]._timer5 = 0;
        // HP and LP start full: current and maximum both take the default value.
        playerWork[id]._hp = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._hp;
        playerWork[id]._hp_max = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._hp;
        playerWork[id]._lp = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._lp;
        playerWork[id]._lp_max = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._lp;
        playerWork[id]._strength = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._strength;
        playerWork[id]._dexterity = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._dexterity;
        playerWork[id]._agility = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._agility;
        playerWork[id]._endure = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._endure;
        playerWork[id]._force = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._force;
        playerWork[id]._will = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._will;
        playerWork[id]._fascination = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._fascination;
        playerWork[id]._slash = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._slash;
        playerWork[id]._beat = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._beat;
        playerWork[id]._thrust = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._thrust;
        playerWork[id]._shoot = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._shoot;
        playerWork[id]._wrestle = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._wrestle;
        playerWork[id]._souryu = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._souryu;
        playerWork[id]._syuchoh = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._syuchoh;
        playerWork[id]._byakko = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._byakko;
        playerWork[id]._genbu = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._genbu;
        playerWork[id]._sun = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._sun;
        playerWork[id]._moon = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._moon;
        //ここは武器系技レベルと術系技レベルの最大値から算出する
        playerWork[id]._waza_p = Mathf.Max(playerWork[id]._slash, playerWork[id]._beat, playerWork[id]._thrust, playerWork[id]._shoot, playerWork[id]._wrestle) * 2 + playerWork[id]._slash + playerWork[id]._beat + playerWork[id]._thrust + playerWork[id]._shoot + playerWork[id]._wrestle;
        // Both maxima start equal to the computed current value. Technique points are twice the
        // highest weapon level plus the sum of all five. For example, slash 3, beat 1, thrust 0,
        // shoot 2 and wrestle 1 give 3 * 2 + 7 = 13. Spell points use the same rule over the six
        // spell levels, so all zero levels give 0.
        playerWork[id]._waza_p_max = playerWork[id]._waza_p;
        playerWork[id]._jyutu_p = Mathf.Max(playerWork[id]._souryu, playerWork[id]._syuchoh, playerWork[id]._byakko, playerWork[id]._genbu, playerWork[id]._sun, playerWork[id]._moon) * 2 + playerWork[id]._souryu + playerWork[id]._syuchoh + playerWork[id]._byakko + playerWork[id]._genbu + playerWork[id]._sun + playerWork[id]._moon;
        playerWork[id]._jyutu_p_max = playerWork[id]._jyutu_p;
        playerWork[id]._command_flg = 0;
        playerWork[id]._general_lv = 0;
        playerWork[id]._skill_grade = 0;
        playerWork[id]._waza_grade = 0;
        playerWork[id]._action_modify = 0;
        // Unlike Init(), which resets this to 0, this overload seeds it from the default table's
        // _hirameki, the same value given to _hirameki_type_id below.
        playerWork[id]._waza_getting = default_data._hirameki;
        //初期化
        for (var cc3 = 0; cc3 < 8; cc3++)
        {
            // Every technique and spell slot starts at -1 here. The table then fills technique
            // slots 0 to 2 and spell slots 0 to 5, so the rest stay -1; unlike Init(), a -1
            // technique value from the table is kept.
            playerWork[id]._waza_equip[cc3] = -1;
            playerWork[id]._jyutu_equip[cc3] = -1;
        }

        //使用するスロットのみセットする
        playerWork[id]._waza_equip[0] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._waza0;
        // Technique slots 1 and 2 are filled from the table in the same way as slot 0, with no
        // conversion of -1.
        playerWork[id]._waza_equip[1] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._waza1;
        playerWork[id]._waza_equip[2] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._waza2;
        playerWork[id]._jyutu_equip[0] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._jyutu0;
        playerWork[id]._jyutu_equip[1] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._jyutu1;
        playerWork[id]._jyutu_equip[2] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._jyutu2;
        playerWork[id]._jyutu_equip[3] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._jyutu3;
        playerWork[id]._jyutu_equip[4] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._jyutu4;
        playerWork[id]._jyutu_equip[5] = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._jyutu5;
        playerWork[id]._weapon0 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._weapon0;
        playerWork[id]._weapon1 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._weapon1;
        playerWork[id]._weapon2 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._weapon2;
        playerWork[id]._weapon3 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._weapon3;
        playerWork[id]._armor0 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._armor0;
        playerWork[id]._armor1 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._armor1;
        playerWork[id]._armor2 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._armor2;
        playerWork[id]._armor3 = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._armor3;
        playerWork[id]._weapon_lock = 0;
        playerWork[id]._form_own = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._form_own;
        playerWork[id]._destiny_star = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._destiny_star;
        playerWork[id]._guardian = 0;
        playerWork[id]._strong_point = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._strong_point;
        // Character 17 is the one case where the table's _fix_armor value goes into _fix_weapon
        // and _fix_armor becomes -1; every other id keeps the armor value as armor and has no
        // fixed weapon.
        if (id == 17)
        {
            // Swaps the meaning of the table column for this character only, so the armor slot is
            // left empty of a fixed form.
            playerWork[id]._fix_weapon = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._fix_armor;//固有アイテム扱いは武器のみ
            playerWork[id]._fix_armor = -1;
        }
        else
        {
            // Default branch: no fixed weapon form, and the armor form comes straight from the
            // table.
            playerWork[id]._fix_weapon = -1;
            playerWork[id]._fix_armor = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._fix_armor;
        }
        // No fixed magic form at start for any character, and both equip kind counters are
        // cleared.
        playerWork[id]._fix_magic = -1;
        playerWork[id]._equip_kind_w = 0;
        playerWork[id]._equip_kind_j = 0;

        for (var cc4 = 0; cc4 < 2; cc4++)
        {
            playerWork[id]._prop_def_base[cc4] = 0;
        }
        for (var cc3 = 0; cc3 < 8; cc3++)
        {
            playerWork[id]._prop_defence[cc3] = 0;
        }
        playerWork[id]._cond_defence = 0;
        playerWork[id]._parry_success = 0;
        playerWork[id]._parry_prop = 0;
        playerWork[id]._def_addition = 0;
        playerWork[id]._strength_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._strength;
        playerWork[id]._dexterity_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._dexterity;
        playerWork[id]._agility_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._agility;
        playerWork[id]._endure_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._endure;
        playerWork[id]._force_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._force;
        playerWork[id]._will_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._will;
        playerWork[id]._fascination_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._fascination;
        playerWork[id]._weapon0_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._weapon0;
        playerWork[id]._weapon1_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._weapon1;
        playerWork[id]._weapon2_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._weapon2;
        playerWork[id]._weapon3_b = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._weapon3;

        for (var cc3 = 0; cc3 < 8; cc3++)
        {
            playerWork[id]._prop_b[cc3] = 0;
        }
        playerWork[id]._g_counter = 0;
        playerWork[id]._char_type = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._class;
        playerWork[id]._grade = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._grade;
        playerWork[id]._hirameki_type_id = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._hirameki;
        //狩り支配人の消費SP減
        if (id == 13 || id == 14)
        {
            // Ids 13 and 14 get reduce id 5, ids 20 and 29 get 11, and every other id gets 0; the
            // ids are tested in that order.
            playerWork[id]._use_point_reduce_id = 5;
        }
        else if (id == 20 || id == 29)
        {
            playerWork[id]._use_point_reduce_id = 11;
        }
        else
        {
            playerWork[id]._use_point_reduce_id = 0;
        }
        //戦闘で使う固定魔術
        if (id == 31 || id == 29)
        {
            // Id 29 gets 4 here and also 11 in the branch above, because the two choices are
            // separate fields. Ids 24, 16 and 41, and 8 get 1, 2 and 7; all others get 0.
            playerWork[id]._fixed_spell_id = 4;
        }
        else if (id == 24)
        {
            playerWork[id]._fixed_spell_id = 1;
        }
        else if (id == 16 || id == 41)
        {
            playerWork[id]._fixed_spell_id = 2;
        }
        else if (id == 8)
        {
            playerWork[id]._fixed_spell_id = 7;
        }
        else
        {
            playerWork[id]._fixed_spell_id = 0;
        }
        // Cursor and selection state is fully cleared: line and page are -1, and the default page
        // goes into _cursor_def_page instead of _cursorPage as in Init().
        playerWork[id]._reserve = 0;
        playerWork[id]._selectTargetNum = -1;
        playerWork[id]._selectSkillId = -1;
        playerWork[id]._cursorLine = -1;
        playerWork[id]._cursorPage = -1;
        playerWork[id]._cursor_def_page = PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[id]._cursor_def_page;
        // _pre_pc_counter and _once_join are reset only by this overload.
        playerWork[id]._pre_pc_counter = -1;
        playerWork[id]._once_join = false;
        // Runs after _general_lv was reset to 0 above, so character 5 ends with 5 and everyone
        // else with 0.
        if (id == 5) {
            playerWork[id]._general_lv = 5;
        }
    }
    //******************************************************************
    //  メニュー武器ID取得
    //******************************************************************
    public int get_weapon_id(int weapon_menu_id)
    {
        // Maps a menu position 0 to 3 to the matching weapon slot; any other position returns -1,
        // the same value an empty slot holds, so callers cannot tell the two apart.
        switch (weapon_menu_id)
        {
            case 0:
                return _weapon0;
            case 1:
                return _weapon1;
            case 2:
                return _weapon2;
            case 3:
                return _weapon3;
            default:
                return -1;
        }
    }

    //******************************************************************
    //  メニュー防具ID取得
    //******************************************************************
    public int get_armor_id(int armor_menu_id)
    {
        // Maps a menu position 0 to 3 to the matching armor slot; any other position returns -1.
        switch (armor_menu_id)
        {
            case 0:
                return _armor0;
            case 1:
                return _armor1;
            case 2:
                return _armor2;
            case 3:
                return _armor3;
            default:
                return -1;
        }
    }

    //******************************************************************
    //  武器付け かえ
    //******************************************************************
    public bool can_change_weapon(int weapon_menu_id)
    {
        // The slot's item id decides which table is consulted. A bad menu position yields -1 and
        // so falls into the first branch.
        var armot_id = get_weapon_id(weapon_menu_id);
        
        // Ids that Utility_H.Math.is_in places between -1 and 7, which include an empty slot, can
        // always be changed, and no table lookup is made.
        if (Utility_H.Math.is_in(armot_id, 
            -1, 7))
        {
            return true;
        }

        //武器
        if (Utility_H.Math.is_in(armot_id, 
            8 , 79))
        {
            // Ids in the 8 to 79 range are looked up with DataTable.search_weapon, and the weapon
            // can be changed unless its _cannot_take_off_flag is set.
            return !DataTable.search_weapon(armot_id)._cannot_take_off_flag;
        }
        else if (Utility_H.Math.is_out(armot_id,
            0 ,
            95))
        {
            // Anything outside 0 to 95 is logged and refused. Only ids in the remaining 80 to 95
            // range reach the shield lookup below, where the answer is again the negation of
            // _cannot_take_off_flag.
            Debug.Log("武器欄に装備されているアイテムが 不正です");
            return false;
        }

        //盾
        return DataTable.search_shield(armot_id)._cannot_take_off_flag ?false : true;
    }

    //******************************************************************
    //  防具 よそおい
    //******************************************************************
    public bool can_change_armor(int armor_menu_id)
    {
        // Unlike the weapon check, there is no early path for an empty slot or a bad menu
        // position: -1 goes straight to search_armor.
        var armot_id = get_armor_id(armor_menu_id);

        // search_armor returns a nullable record here, and null is the signal that the id has no
        // armor entry.
        item_armor_data? buff = DataTable.search_armor(armot_id);
        
        // No record means the slot holds an id with no armor entry, so the change is logged and
        // refused.
        if (buff == null)
        {
            Debug.Log("防具欄に装備されているアイテムが 不正です");
            return false;
        }

        // Changeable unless the record's _cannot_take_off_flag is set.
        return buff.Value._cannot_take_off_flag ? false : true;
    }

    //******************************************************************
    //  盾装備判定
    //******************************************************************
    public bool is_equip_shield()
    {

        // True when any of the four weapon slots holds an id in the 80 to 95 range, the same range
        // can_change_weapon sends to the shield table.
        var ans = false;

        // Uses |= rather than ||, so all four slots are always tested even after a match.
        ans |= Utility_H.Math.is_in(_weapon0, 80, 95);
        ans |= Utility_H.Math.is_in(_weapon1, 80, 95);
        ans |= Utility_H.Math.is_in(_weapon2, 80, 95);
        ans |= Utility_H.Math.is_in(_weapon3, 80, 95);

        return ans;
    }

    //******************************************************************
    //  熱血装備判定
    //******************************************************************
    public bool is_equip_heavy_bodys()
    {

        // True when any of the four armor slots has a DataTable.search_armor record with _kind_id
        // 1. The |= steps never short-circuit, so all four lookups always run, including for empty
        // slots holding -1.
        var ans = false;

        ans |= DataTable.search_armor(_armor0)._kind_id == 1;
        ans |= DataTable.search_armor(_armor1)._kind_id == 1;
        ans |= DataTable.search_armor(_armor2)._kind_id == 1;
        ans |= DataTable.search_armor(_armor3)._kind_id == 1;

        return ans;
    }

    //******************************************************************
    //  軽装装備判定
    //******************************************************************
    public bool is_equip_bodys()
    {

        // Same four-slot scan as above, matching _kind_id 2.
        var ans = false;

        ans |= DataTable.search_armor(_armor0)._kind_id == 2;
        ans |= DataTable.search_armor(_armor1)._kind_id == 2;
        ans |= DataTable.search_armor(_armor2)._kind_id == 2;
        ans |= DataTable.search_armor(_armor3)._kind_id == 2;

        return ans;
    }

    //******************************************************************
    //  衣装装備判定
    //******************************************************************
    public bool is_equip_suits()
    {

        // Same four-slot scan, matching _kind_id 3.
        var ans = false;

        ans |= DataTable.search_armor(_armor0)._kind_id == 3;
        ans |= DataTable.search_armor(_armor1)._kind_id == 3;
        ans |= DataTable.search_armor(_armor2)._kind_id == 3;
        ans |= DataTable.search_armor(_armor3)._kind_id == 3;

        return ans;
    }

    //******************************************************************
    //  衣服装備判定
    //******************************************************************
    public bool is_equip_suit_and_cloth()
    {

        // Same four-slot scan, matching _kind_id 9.
        var ans = false;

        ans |= DataTable.search_armor(_armor0)._kind_id == 9;
        ans |= DataTable.search_armor(_armor1)._kind_id == 9;
        ans |= DataTable.search_armor(_armor2)._kind_id == 9;
        ans |= DataTable.search_armor(_armor3)._kind_id == 9;

        return ans;
    }

    //******************************************************************
    //  外套装備判定
    //******************************************************************
    public bool is_equip_clothes()
    {

        // Same four-slot scan, matching _kind_id 4.
        var ans = false;

        ans |= DataTable.search_armor(_armor0)._kind_id == 4;
        ans |= DataTable.search_armor(_armor1)._kind_id == 4;
        ans |= DataTable.search_armor(_armor2)._kind_id == 4;
        ans |= DataTable.search_armor(_armor3)._kind_id == 4;

        return ans;
    }

    //******************************************************************
    //  頭防具装備判定
    //******************************************************************
    public bool is_equip_heads()
    {

        // Same four-slot scan, matching _kind_id 5.
        var ans = false;

        ans |= DataTable.search_armor(_armor0)._kind_id == 5;
        ans |= DataTable.search_armor(_armor1)._kind_id == 5;
        ans |= DataTable.search_armor(_armor2)._kind_id == 5;
        ans |= DataTable.search_armor(_armor3)._kind_id == 5;

        return ans;
    }

    //******************************************************************
    //  腕防具装備判定
    //******************************************************************
    public bool is_equip_arms()
    {

        // Same four-slot scan, matching _kind_id 6.
        var ans = false;

        ans |= DataTable.search_armor(_armor0)._kind_id == 6;
        ans |= DataTable.search_armor(_armor1)._kind_id == 6;
        ans |= DataTable.search_armor(_armor2)._kind_id == 6;
        ans |= DataTable.search_armor(_armor3)._kind_id == 6;

        return ans;
    }

    //******************************************************************
    //  足防具装備判定
    //******************************************************************
    public bool is_equip_legs()
    {

        // Same four-slot scan, matching _kind_id 7.
        var ans = false;

        ans |= DataTable.search_armor(_armor0)._kind_id == 7;
        ans |= DataTable.search_armor(_armor1)._kind_id == 7;
        ans |= DataTable.search_armor(_armor2)._kind_id == 7;
        ans |= DataTable.search_armor(_armor3)._kind_id == 7;

        return ans;
    }

    //宿屋回復
    public void heal_at_yadoya()
    {
        // Refills LP, technique points and spell points to their maxima. HP is not touched here.
        _lp = _lp_max;
        _waza_p = _waza_p_max;
        _jyutu_p = _jyutu_p_max;
    }

    //アイテムによる回復
    public bool heal_at_item(int lp, int wp, int jp)
    {
        // Returns true only if at least one of the three pools actually changed, so a caller can
        // tell whether the item did anything.
        var result = false;
        var pre_lp = _lp;
        var pre_waza_p = _waza_p;
        var pre_jyutu_p = _jyutu_p;
        // Each pool is raised by its amount and then capped at its maximum. For example, LP 5 of 8
        // plus 5 gives Mathf.Min(10, 8) = 8. A pool already at its maximum stays put, so healing a
        // full character returns false.
        _lp = Mathf.Min(_lp + lp, _lp_max);
        _waza_p = Mathf.Min(_waza_p + wp, _waza_p_max);
        _jyutu_p = Mathf.Min(_jyutu_p + jp, _jyutu_p_max);
        // The pools are compared with their values from before the heal, rather than with the
        // amounts passed in, so a gain that was fully absorbed by the cap counts as no change.
        if (_lp != pre_lp) result = true;
        if (_waza_p != pre_waza_p) result = true;
        if (_jyutu_p != pre_jyutu_p) result = true;
        return result;
    }

    //byパーティ
    public void update_by_unit(BattleLogic.BattleUnit t)
    {
        // Copies the state of a battle unit back into this record after combat. HP is set to the
        // unit's max_hp, not its current HP, so the character leaves battle with full HP; LP takes
        // the unit's current value while _lp_max is left alone.
        this._hp = t.max_hp;
        this._hp_max = t.max_hp;
        this._lp = t.lp;
        this._waza_p = t.wp;
        this._waza_p_max = t.max_wp;
        this._jyutu_p = t.jp;
        this._jyutu_p_max = t.max_jp;

        // The weapon skill levels and spell levels are overwritten with the unit's levels, so any
        // level change from battle carries over.
        this._slash = t._skill_Lv.slash;
        this._beat = t._skill_Lv.beat;
        this._thrust = t._skill_Lv.thrust;
        this._shoot = t._skill_Lv.shoot;
        this._wrestle = t._skill_Lv.wrestle;
        this._souryu = t._spell_Lv.chi.souryu;
        this._syuchoh = t._spell_Lv.chi.syuchoh;
        this._byakko = t._spell_Lv.chi.byakko;
        this._genbu = t._spell_Lv.chi.genbu;
        this._sun = t._spell_Lv.ten.sun;
        this._moon = t._spell_Lv.ten.moon;
        // All eight technique and spell slots are copied from the unit's equip index arrays, which
        // must hold at least eight entries.
        for (int j = 0; j < 8; j++)
        {
            this._waza_equip[j] = t._skill_equip._idx[j];
            this._jyutu_equip[j] = t._spell_equip._idx[j];
        }
        // Each weapon slot is then refreshed from the unit's weapon manager at the same index. A
        // slot currently holding 19, 29, 37, 47 or 52 keeps its id and is not overwritten.
        int from_weapon_id = 0;
        from_weapon_id = this._weapon0;
        // This five-id test is repeated for slots 1 to 3 below, each reading the manager at its
        // own index.
        if (this._weapon0 != 19
            && this._weapon0 != 29
            && this._weapon0 != 37
            && this._weapon0 != 47
            && this._weapon0 != 52)
        {
            this._weapon0 = t._weapon_manager.get_weapon_item_id(0);
        }
        from_weapon_id = this._weapon1;
        if (this._weapon1 != 19
            && this._weapon1 != 29
            && this._weapon1 != 37
            && this._weapon1 != 47
            && this._weapon1 != 52)
        {
            this._weapon1 = t._weapon_manager.get_weapon_item_id(1);
        }
        from_weapon_id = this._weapon2;
        if (this._weapon2 != 19
            && this._weapon2 != 29
            && this._weapon2 != 37
            && this._weapon2 != 47
            && this._weapon2 != 52)
        {
            this._weapon2 = t._weapon_manager.get_weapon_item_id(2);
        }
        from_weapon_id = this._weapon3;
        if (this._weapon3 != 19
            && this._weapon3 != 29
            && this._weapon3 != 37
            && this._weapon3 != 47
            && this._weapon3 != 52)
        {
            this._weapon3 = t._weapon_manager.get_weapon_item_id(3);
        }
        // Menu cursor state is restored from the unit so the command menu reopens where it was
        // left. _cursor_def_page is then set to -1.
        this._cursorLine = t._cursorLine;
        this._cursorPage = t._cursorPage;
        this._menuScroll = t._menuScroll;
        this._cursor_def_page = -1;
    }

    /// <summary>
    /// A narrower form of update_by_unit: it copies only the technique and spell slots, the weapon
    /// slots with the same five-id exceptions, and the cursor state. HP, LP, points and skill
    /// levels are left unchanged.
    /// </summary>
    public void update_tournament_player(BattleLogic.BattleUnit t)
    {

        // Copies all eight technique and spell slots; the unit's index arrays must have at least
        // eight entries.
        for (var i = 0; i < 8; i++)
        {
            this._waza_equip[i] = t._skill_equip._idx[i];
            this._jyutu_equip[i] = t._spell_equip._idx[i];
        }

        int from_weapon_id = 0;
        from_weapon_id = this._weapon0;
        // Slots holding 19, 29, 37, 47 or 52 keep their id; every other weapon slot takes the
        // manager's item id for that index.
        if (this._weapon0 != 19
         && this._weapon0 != 29
         && this._weapon0 != 37
         && this._weapon0 != 47
         && this._weapon0 != 52)
        {
            this._weapon0 = t._weapon_manager.get_weapon_item_id(0);
        }
        from_weapon_id = this._weapon1;
        if (this._weapon1 != 19
         && this._weapon1 != 29
         && this._weapon1 != 37
         && this._weapon1 != 47
         && this._weapon1 != 52)
        {
            this._weapon1 = t._weapon_manager.get_weapon_item_id(1);
        }
        from_weapon_id = this._weapon2;
        if (this._weapon2 != 19
         && this._weapon2 != 29
         && this._weapon2 != 37
         && this._weapon2 != 47
         && this._weapon2 != 52)
        {
            this._weapon2 = t._weapon_manager.get_weapon_item_id(2);
        }
        from_weapon_id = this._weapon3;
        if (this._weapon3 != 19
         && this._weapon3 != 29
         && this._weapon3 != 37
         && this._weapon3 != 47
         && this._weapon3 != 52)
        {
            this._weapon3 = t._weapon_manager.get_weapon_item_id(3);
        }

        // Cursor line, page and scroll come from the unit, and _cursor_def_page is set to -1, as
        // in update_by_unit.
        this._cursorLine = t._cursorLine;
        this._cursorPage = t._cursorPage;
        this._menuScroll = t._menuScroll;
        this._cursor_def_page = -1;
    }

    /// <summary>
    /// Reads a parameter by a script-supplied name. Several English and Japanese aliases map to the
    /// same field, and the lookup is case-insensitive for the ASCII names.
    /// </summary>
    public int GetParamValue(string paramName)
    {
        // paramName must not be null, since ToLower is called on it. Lowercasing first lets "HP",
        // "Hp" and "hp" all match the lowercase case labels.
        paramName = paramName.ToLower();
        switch (paramName)
        {
            case "hp":
                return _hp;
            case "maxhp":
            case "hpmax":
                return _hp_max;
            case "lp":
                return _lp;
            case "maxlp":
            case "lpmax":
                return _lp_max;
            case "waza":
            case "技":
                return _waza_p;
            case "maxwaza":
            case "wazamax":
            case "技最大":
                return _waza_p_max;
            case "jyutu":
            case "術":
                return _jyutu_p;
            case "maxjyutu":
            case "jyutumax":
            case "術最大":
                return _jyutu_p_max;
            case "strength":
            case "腕力":
                return _strength;
            case "dexterity":
            case "器用さ":
                return _dexterity;
            case "agility":
            case "素早さ":
                return _agility;
            case "endure":
            case "体力":
                return _endure;
            case "force":
            case "魔力":
                return _force;
            case "will":
            case "意志力":
                return _will;
            case "fascination":
            case "魅力":
                return _fascination;
            case "slash":
            case "剣":
            case "大剣":
                return _slash;
            case "beat":
            case "斧":
            case "棍棒":
                return _beat;
            case "thrust":
            case "小剣":
            case "槍":
                return _thrust;
            case "shoot":
            case "弓":
                return _shoot;
            case "wrestle":
            case "格闘":
            case "素手":
            case "体術":
                return _wrestle;
            case "souryu":
            case "蒼龍":
                return _souryu;
            case "syuchoh":
            case "朱鳥":
                return _syuchoh;
            case "byakko":
            case "白虎":
                return _byakko;
            case "genbu":
            case "玄武":
                return _genbu;
            case "sun":
            case "太陽":
                return _sun;
            case "moon":
            case "月":
                return _moon;
            case "act":
            case "武器レベル":
                {
                    // "act" returns the highest of the five weapon skill levels through MaxLV; for
                    // example, levels 3, 1, 0, 2, 1 return 3.
                    int[] a = { _slash, _beat, _thrust, _shoot, _wrestle };
                    return MaxLV(a);
                }
            case "magic":
            case "術レベル":
                {
                    // "magic" returns the highest of the six spell levels in the same way.
                    int[] d = { _souryu, _syuchoh, _byakko, _genbu, _sun, _moon };
                    return MaxLV(d);
                }
            case "looks":
            case "look":
                return _looks;
            // Any unknown name returns 0, which cannot be told apart from a parameter whose real
            // value is 0.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Writes a parameter by script-supplied name, using the same aliases as GetParamValue except
    /// "act" and "magic", which are read-only and fall through to the default. paramName must not
    /// be null.
    /// </summary>
    public void SetParamValue(string paramName, int value)
    {
        paramName = paramName.ToLower();
        // Every value is clamped to 0 to 999 before it is stored. For example, -5 becomes 0 and
        // 1500 becomes 999.
        if (value < 0) value = 0;
        if (value > 999) value = 999;
        switch (paramName)
        {
            case "hp":
                _hp = value;
                // Raising current HP above the maximum lifts the maximum with it, so current HP
                // never exceeds the maximum. LP, technique points and spell points below follow
                // the same rule.
                if (_hp > _hp_max) _hp_max = _hp;
                break;
            case "maxhp":
            case "hpmax":
                _hp_max = value;
                // Lowering the maximum below current HP pulls current HP down to it. For example,
                // HP 50 with a new maximum of 30 ends as 30 of 30.
                if (_hp > _hp_max) _hp = _hp_max;
                break;
            case "lp":
                _lp = value;
                if (_lp > _lp_max) _lp_max = _lp;
                break;
            case "maxlp":
            case "lpmax":
                _lp_max = value;
                if (_lp > _lp_max) _lp = _lp_max;
                break;
            case "waza":
            case "技":
                _waza_p = value;
                if (_waza_p > _waza_p_max) _waza_p_max = _waza_p;
                break;
            case "maxwaza":
            case "wazamax":
            case "技最大":
                _waza_p_max = value;
                if (_waza_p > _waza_p_max) _waza_p = _waza_p_max;
                break;
            case "jyutu":
            case "術":
                _jyutu_p = value;
                if (_jyutu_p > _jyutu_p_max) _jyutu_p_max = _jyutu_p;
                break;
            case "maxjyutu":
            case "jyutumax":
            case "術最大":
                _jyutu_p_max = value;
                if (_jyutu_p > _jyutu_p_max) _jyutu_p = _jyutu_p_max;
                break;
            // Plain parameters and skill levels are stored after clamping, with no other
            // adjustment. Changing a skill level here does not recompute the point pools.
            case "strength":
            case "腕力":
                _strength = value;
                break;
            case "dexterity":
            case "器用さ":
                _dexterity = value;
                break;
            case "agility":
            case "素早さ":
                _agility = value;
                break;
            case "endure":
            case "体力":
                _endure = value;
                break;
            case "force":
            case "魔力":
                _force = value;
                break;
            case "will":
            case "意志力":
                _will = value;
                break;
            case "fascination":
            case "魅力":
                _fascination = value;
                break;
            case "slash":
            case "剣":
            case "大剣":
                _slash = value;
                break;
            case "beat":
            case "斧":
            case "棍棒":
                _beat = value;
                break;
            case "thrust":
            case "小剣":
            case "槍":
                _thrust = value;
                break;
            case "shoot":
            case "弓":
                _shoot = value;
                break;
            case "wrestle":
            case "格闘":
            case "素手":
            case "体術":
                _wrestle = value;
                break;
            case "souryu":
            case "蒼龍":
                _souryu = value;
                break;
            case "syuchoh":
            case "朱鳥":
                _syuchoh = value;
                break;
            case "byakko":
            case "白虎":
                _byakko = value;
                break;
            case "genbu":
            case "玄武":
                _genbu = value;
                break;
            case "sun":
            case "太陽":
                _sun = value;
                break;
            case "moon":
            case "月":
                _moon = value;
                break;
            case "looks":
            case "look":
                _looks = value;
                break;
            // An unknown name changes nothing.
            default:
                break;
        }
    }
        /// <summary>
        /// Returns the largest value passed in. With no values it returns 0 instead of throwing.
        /// </summary>
        public int MaxLV(params int[] nums)
    {
        // The guard is needed because nums[0] below would throw on an empty array.
        if (nums.Length == 0) return 0;
        int max = nums[0];
        for (int i = 1; i < nums.Length; i++)
        {
            max = max > nums[i] ? max : nums[i];
        }
        return max;
    }

    /// <summary>
    /// Highest level across all five weapon skills and all six spell schools together. For example,
    /// weapons at most 4 and a sun level of 6 give 6.
    /// </summary>
    public int get_max_skill_lv()
    {
        return Mathf.Max(new int[]{_slash, _beat, _thrust, _shoot, _wrestle, _souryu, _syuchoh, _byakko, _genbu, _sun, _moon});
    }

    /// <summary>
    /// Returns an independent copy. The shallow copy from MemberwiseClone would share the arrays,
    /// so each array field is cloned afterwards. A change to the copy's slots or property arrays
    /// then leaves this instance untouched.
    /// </summary>
    public PlayerWork Clone()
    {
        // MemberwiseClone copies every int, bool and the _name reference. Sharing the string is
        // harmless because strings cannot be modified.
        var pw = (PlayerWork)MemberwiseClone();
        // All six array fields are replaced with their own copies; an array field added later must
        // also be cloned here, or the two objects will share it.
        pw._waza_equip = (int[])_waza_equip.Clone();
        pw._jyutu_equip = (int[])_jyutu_equip.Clone();
        pw._prop_def_base = (int[])_prop_def_base.Clone();
        pw._prop_defence = (int[])_prop_defence.Clone();
        pw._prop_b = (int[])_prop_b.Clone();
        pw._all_weapon_b = (int[])_all_weapon_b.Clone();
        return pw;
    }
    /// <summary>
    /// Places an item id into slot index 0 to 3. The id range picks weapon or armor: 0 to 95 goes
    /// to a weapon slot, while 96 to 223 or 246 to 249 goes to an armor slot.
    /// </summary>
    public void setEquipment(int equipId, int index)
    {
        //武器
        if (Utility_H.Math.is_in(equipId, 0, 95))
        {
            // An index outside 0 to 3 matches no case, so nothing is written.
            switch (index)
            {
                case 0:
                    _weapon0 = equipId;
                    break;
                case 1:
                    _weapon1 = equipId;
                    break;
                case 2:
                    _weapon2 = equipId;
                    break;
                case 3:
                    _weapon3 = equipId;
                    break;
            }
        } //防具
        else if (Utility_H.Math.is_in(equipId, 96, 223) 
            || Utility_H.Math.is_in(equipId, 246, 249))
        {
            // An id in neither range, such as 230 or -1, reaches no branch and is ignored, so
            // setEquipment cannot be used to empty a slot; delEquipment does that.
            switch (index)
            {
                case 0:
                    _armor0 = equipId;
                    break;
                case 1:
                    _armor1 = equipId;
                    break;
                case 2:
                    _armor2 = equipId;
                    break;
                case 3:
                    _armor3 = equipId;
                    break;
            }
        }
    }
    /// <summary>
    /// Clears only the first slot holding equipId, checking weapon slots 0 to 3 and then armor
    /// slots 0 to 3, and sets it to -1. If the same id sits in two slots, a second call is needed
    /// for the other one.
    /// </summary>
    public void delEquipment(int equipId)
    {
        // Passing -1 matches the first slot that is already empty and leaves everything
        // effectively unchanged.
        if (_weapon0 == equipId)
        {
            _weapon0 = -1;
        }
        else if (_weapon1 == equipId)
        {
            _weapon1 = -1;
        }
        else if (_weapon2 == equipId)
        {
            _weapon2 = -1;
        }
        else if (_weapon3 == equipId)
        {
            _weapon3 = -1;
        }

        else if (_armor0 == equipId)
        {
            _armor0 = -1;
        }
        else if (_armor1 == equipId)
        {
            _armor1 = -1;
        }
        else if (_armor2 == equipId)
        {
            _armor2 = -1;
        }
        else if (_armor3 == equipId)
        {
            _armor3 = -1;
        }
    }
}
