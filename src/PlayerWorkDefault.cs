/*
 * Holds one character's starting record as a mutable value type: integer codes with paired display
 * strings, base stat numbers, a parallel set of bool flags, and numbered slots for weapons, armor,
 * waza and jyutu entries. The single constructor copies its arguments in order into same-named
 * public fields and checks nothing, so the record is only as consistent as the caller's argument
 * list. Because it is a struct, assigning it or passing it by value gives an independent copy, and
 * edits to that copy leave the source untouched.
 */
using UnityEngine;

public struct PlayerWorkDefault
{

	/// <summary>
	/// パラメータ初期値を登録する。
	/// </summary>
	public PlayerWorkDefault (
		int number
		,string name
		,int id
		,string id_name
		,int sex
		,int slayer
		,int destiny_star
		,string destiny_star_name
		,int strong_point
		,string strong_point_name
		,int guardian
		,string guardian_name
		,int grade
		,int hirameki
		,int classtype
		,int hp
		,int lp
		,int strength
		,int dexterity
		,int agility
		,int endure
		,int force
		,int will
		,int fascination
		,int slash
		,int beat
		,int thrust
		,int shoot
		,int wrestle
		,int souryu
		,int syuchoh
		,int byakko
		,int genbu
		,int sun
		,int moon
		,bool hp_up
		,bool lp_up
		,bool strength_up
		,bool dexterity_up
		,bool agility_up
		,bool endure_up
		,bool force_up
		,bool will_up
		,bool fascination_up
		,bool slash_up
		,bool beat_up
		,bool thrust_up
		,bool shoot_up
		,bool wrestle_up
		,bool souryu_up
		,bool syuchoh_up
		,bool byakko_up
		,bool genbu_up
		,bool sun_up
		,bool moon_up
		,int form_own
		,string form_own_name
		,int weapon0
		,string weapon0_name
		,int weapon1
		,string weapon1_name
		,int weapon2
		,string weapon2_name
		,int weapon3
		,string weapon3_name
		,int armor0
		,string armor0_name
		,int armor1
		,string armor1_name
		,int armor2
		,string armor2_name
		,int armor3
		,string armor3_name
		,int fix_armor
		,string fix_armor_name
		,int waza0
		,string waza0_name
		,int waza1
		,string waza1_name
		,int waza2
		,string waza2_name
        ,int jyutu0
        ,string jyutu0_name
        ,int jyutu1
        ,string jyutu1_name
        ,int jyutu2
        ,string jyutu2_name
        ,int jyutu3
        ,string jyutu3_name
        ,int jyutu4
        ,string jyutu4_name
        ,int jyutu5
        ,string jyutu5_name
        ,int cursor_def_page
    )
	{
		// The assignments mirror the parameter list one for one. Every argument is positional and
		// long runs share a type (int, bool, or int/string pairs), so swapping two arguments at a
		// call site still compiles and quietly stores values in the wrong fields. Adding a field
		// means adding both a parameter and an assignment here, keeping the same order.
		_number = number;
		_name = name;
		_id = id;
		_id_name = id_name;
		_sex = sex;
		_slayer = slayer;
		_destiny_star = destiny_star;
		_destiny_star_name = destiny_star_name;
		_strong_point = strong_point;
		_strong_point_name = strong_point_name;
		_guardian = guardian;
		_guardian_name = guardian_name;
		_grade = grade;
		_hirameki = hirameki;
		// This is the one place where a parameter name differs from its field: the argument
		// classtype is stored in _class.
		_class = classtype;
		_hp = hp;
		_lp = lp;
		_strength = strength;
		_dexterity = dexterity;
		_agility = agility;
		_endure = endure;
		_force = force;
		_will = will;
		_fascination = fascination;
		_slash = slash;
		_beat = beat;
		_thrust = thrust;
		_shoot = shoot;
		_wrestle = wrestle;
		_souryu = souryu;
		_syuchoh = syuchoh;
		_byakko = byakko;
		_genbu = genbu;
		_sun = sun;
		_moon = moon;
		// The flags are assigned in the same order as the stats above, hp through moon. Each _up
		// flag matches by name the int field with the same stem, for example _agility_up and
		// _agility.
		_hp_up = hp_up;
		_lp_up = lp_up;
		_strength_up = strength_up;
		_dexterity_up = dexterity_up;
		_agility_up = agility_up;
		_endure_up = endure_up;
		_force_up = force_up;
		_will_up = will_up;
		_fascination_up = fascination_up;
		_slash_up = slash_up;
		_beat_up = beat_up;
		_thrust_up = thrust_up;
		_shoot_up = shoot_up;
		_wrestle_up = wrestle_up;
		_souryu_up = souryu_up;
		_syuchoh_up = syuchoh_up;
		_byakko_up = byakko_up;
		_genbu_up = genbu_up;
		_sun_up = sun_up;
		_moon_up = moon_up;
		// Each int code from here on is followed by its _name string. The two are stored
		// separately, so nothing makes the string agree with the code, and a null string is kept
		// as null.
		_form_own = form_own;
		_form_own_name = form_own_name;
		_weapon0 = weapon0;
		_weapon0_name = weapon0_name;
		_weapon1 = weapon1;
		_weapon1_name = weapon1_name;
		_weapon2 = weapon2;
		_weapon2_name = weapon2_name;
		_weapon3 = weapon3;
		_weapon3_name = weapon3_name;
		_armor0 = armor0;
		_armor0_name = armor0_name;
		_armor1 = armor1;
		_armor1_name = armor1_name;
		_armor2 = armor2;
		_armor2_name = armor2_name;
		_armor3 = armor3;
		_armor3_name = armor3_name;
		_fix_armor = fix_armor;
		_fix_armor_name = fix_armor_name;
		_waza0 = waza0;
		_waza0_name = waza0_name;
		_waza1 = waza1;
		_waza1_name = waza1_name;
		_waza2 = waza2;
		_waza2_name = waza2_name;
        _jyutu0 = jyutu0;
        _jyutu0_name = jyutu0_name;
        _jyutu1 = jyutu1;
        _jyutu1_name = jyutu1_name;
        _jyutu2 = jyutu2;
        _jyutu2_name = jyutu2_name;
        _jyutu3 = jyutu3;
        _jyutu3_name = jyutu3_name;
        _jyutu4 = jyutu4;
        _jyutu4_name = jyutu4_name;
        _jyutu5 = jyutu5;
        _jyutu5_name = jyutu5_name;
        // _cursor_def_page is the only equipment-area value with no _name partner.
        _cursor_def_page = cursor_def_page;
    }
	/// <summary>
	/// The fields are public and writable. default(PlayerWorkDefault), or new PlayerWorkDefault()
	/// with no arguments, skips the constructor above and leaves every int at 0, every bool false
	/// and every string null.
	/// </summary>
	public int _number;
	public string _name;
	public int _id;
	public string _id_name;
	public int _sex;
	public int _slayer;
	public int _destiny_star;
	public string _destiny_star_name;
	public int _strong_point;
	public string _strong_point_name;
	public int _guardian;
	public string _guardian_name;
	public int _grade;
	public int _hirameki;
	public int _class;
	public int _hp;
	public int _lp;
	public int _strength;
	public int _dexterity;
	public int _agility;
	public int _endure;
	public int _force;
	public int _will;
	public int _fascination;
	public int _slash;
	public int _beat;
	public int _thrust;
	public int _shoot;
	public int _wrestle;
	public int _souryu;
	public int _syuchoh;
	public int _byakko;
	public int _genbu;
	public int _sun;
	public int _moon;

	/// <summary>
	/// There is one flag for each stat field above, from _hp through _moon, in the same order.
	/// </summary>
	public bool _hp_up;
	public bool _lp_up;
	public bool _strength_up;
	public bool _dexterity_up;
	public bool _agility_up;
	public bool _endure_up;
	public bool _force_up;
	public bool _will_up;
	public bool _fascination_up;
	public bool _slash_up;
	public bool _beat_up;
	public bool _thrust_up;
	public bool _shoot_up;
	public bool _wrestle_up;
	public bool _souryu_up;
	public bool _syuchoh_up;
	public bool _byakko_up;
	public bool _genbu_up;
	public bool _sun_up;
	public bool _moon_up;

	/// <summary>
	/// The slot counts are fixed by the field names: four weapons and four armors (0 to 3), three
	/// waza (0 to 2) and six jyutu (0 to 5), plus a single _form_own and _fix_armor. Changing a
	/// count means editing the fields, the parameters and the assignments together.
	/// </summary>
	public int _form_own;
	public string _form_own_name;
	public int _weapon0;
	public string _weapon0_name;
	public int _weapon1;
	public string _weapon1_name;
	public int _weapon2;
	public string _weapon2_name;
	public int _weapon3;
	public string _weapon3_name;
	public int _armor0;
	public string _armor0_name;
	public int _armor1;
	public string _armor1_name;
	public int _armor2;
	public string _armor2_name;
	public int _armor3;
	public string _armor3_name;
	public int _fix_armor;
	public string _fix_armor_name;
	public int _waza0;
	public string _waza0_name;
	public int _waza1;
	public string _waza1_name;
	public int _waza2;
	public string _waza2_name;
    public int _jyutu0;
    public string _jyutu0_name;
    public int _jyutu1;
    public string _jyutu1_name;
    public int _jyutu2;
    public string _jyutu2_name;
    public int _jyutu3;
    public string _jyutu3_name;
    public int _jyutu4;
    public string _jyutu4_name;
    public int _jyutu5;
    public string _jyutu5_name;
    public int _cursor_def_page;
}
