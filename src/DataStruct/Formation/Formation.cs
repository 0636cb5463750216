/*
 * Defines formation data and formation skill definitions. formation_base_data is a class: five
 * correction entries, filled by calling setup on each element of _corrections, plus auto-heal
 * values and fifteen formation skill ids. skill_formation_data is a struct holding one formation
 * skill's complete definition. This covers damage numbers, per-attribute contain and guard flags,
 * targeting, permission flags, required players, weapons and jyutsu, and critical values. Its
 * constructor copies every parameter into the matching field. Its one method, is_damage_skill,
 * sorts a skill as damaging or not purely by the value of _routine. Nothing here reads the other
 * types; callers read the public fields directly.
 */
using BattleLogic;

namespace DataStruct.Formation
{
    /// <summary>
    /// A class, so instances are shared by reference. Any change to _corrections or to the fields
    /// is seen by every holder.
    /// </summary>
    public class formation_base_data
    {
        /// <summary>
        /// Fourteen numbered skill ids, _00 to _13, plus _base_formation_skill_id. The fields are
        /// spelled "_fomation" while the constructor parameters are spelled "formation", so search
        /// for both when renaming.
        /// </summary>
        public int _auto_heal , _auto_heal_value
            , _fomation_skill_id_00 , _fomation_skill_id_01
            , _fomation_skill_id_02 , _fomation_skill_id_03
            , _fomation_skill_id_04 , _fomation_skill_id_05
            , _fomation_skill_id_06 , _fomation_skill_id_07
            , _fomation_skill_id_08 , _fomation_skill_id_09
            , _fomation_skill_id_10 , _fomation_skill_id_11
            , _fomation_skill_id_12 , _fomation_skill_id_13  , _base_formation_skill_id;

        /// <summary>
        /// The field initializer creates a five-element array before the constructor body runs, so
        /// the setup calls below always have slots 0 to 4 to write into.
        /// </summary>
        public formation_correction[] _corrections = new formation_correction[5];

        /// <summary>
        /// Arguments come in five position, speed and target-percentage triples, one per correction
        /// slot, followed by auto-heal and then the skill ids in order.
        /// </summary>
        public
        formation_base_data(     int pos_correction_id_0, int speed_correction_id_0, int target_percentage_0
                                ,int pos_correction_id_1, int speed_correction_id_1, int target_percentage_1
                                ,int pos_correction_id_2, int speed_correction_id_2, int target_percentage_2
                                ,int pos_correction_id_3, int speed_correction_id_3, int target_percentage_3
                                ,int pos_correction_id_4, int speed_correction_id_4, int target_percentage_4
                                ,int auto_heal , int auto_heal_value
                                ,int formation_skill_id_00 , int formation_skill_id_01
                                ,int formation_skill_id_02 , int formation_skill_id_03
                                ,int formation_skill_id_04 , int formation_skill_id_05
                                ,int formation_skill_id_06 , int formation_skill_id_07
                                ,int formation_skill_id_08 , int formation_skill_id_09
                                ,int formation_skill_id_10 , int formation_skill_id_11
                                ,int formation_skill_id_12 , int formation_skill_id_13 , int base_formation_skill_id
                            )
        {
            // Slot i gets triple i, for i from 0 to 4. setup is called directly on the array
            // element, so each slot is set in place inside _corrections.
            _corrections[0].setup( pos_correction_id_0 , speed_correction_id_0 , target_percentage_0 );
            _corrections[1].setup( pos_correction_id_1 , speed_correction_id_1 , target_percentage_1 );
            _corrections[2].setup( pos_correction_id_2 , speed_correction_id_2 , target_percentage_2 );
            _corrections[3].setup( pos_correction_id_3 , speed_correction_id_3 , target_percentage_3 );
            _corrections[4].setup( pos_correction_id_4 , speed_correction_id_4 , target_percentage_4 );
            // The remaining fields are copied unchanged.
            _auto_heal = auto_heal;
            _auto_heal_value = auto_heal_value;
            _fomation_skill_id_00 = formation_skill_id_00;
            _fomation_skill_id_01 = formation_skill_id_01;
            _fomation_skill_id_02 = formation_skill_id_02;
            _fomation_skill_id_03 = formation_skill_id_03;
            _fomation_skill_id_04 = formation_skill_id_04;
            _fomation_skill_id_05 = formation_skill_id_05;
            _fomation_skill_id_06 = formation_skill_id_06;
            _fomation_skill_id_07 = formation_skill_id_07;
            _fomation_skill_id_08 = formation_skill_id_08;
            _fomation_skill_id_09 = formation_skill_id_09;
            _fomation_skill_id_10 = formation_skill_id_10;
            _fomation_skill_id_11 = formation_skill_id_11;
            _fomation_skill_id_12 = formation_skill_id_12;
            _fomation_skill_id_13 = formation_skill_id_13;
            _base_formation_skill_id = base_formation_skill_id;
        }
    }

    /// <summary>
    /// A struct with only public fields and one query method, so every copy holds its own complete
    /// skill definition.
    /// </summary>
    public struct skill_formation_data
    {
        //fromation_skill_data_DB.h  な部分
        public int
                _hit_correction,
                _base_damage,
                _skill_grow,
                _add_eff;

        /// <summary>
        /// Eight attack attributes, each with a contain flag and a matching guard flag, in the same
        /// attribute order: slash, beat, thrust, shoot, heat, cold, thunder, magic.
        /// </summary>
        public bool
                _slash_contain_flag,
                _beat_contain_flag,
                _thrust_contain_flag,
                _shoot_contain_flag,
                _heat_contain_flag,
                _cold_contain_flag,
                _thunder_contain_flag,
                _magic_contain_flag,
                _slash_guard_flag,
                _beat_guard_flag,
                _thrust_guard_flag,
                _shoot_guard_flag,
                _heat_guard_flag,
                _cold_guard_flag,
                _thunder_guard_flag,
                _magic_guard_flag;

        /// <summary>
        /// Two int target codes. For comparison, monster_act_ai_data in DataStruct.Enemy treats
        /// main target values 1 and 4 specially for its own skill type.
        /// </summary>
        public int
                _main_target,
                _sub_target;
        /// <summary>
        /// Independent bool switches. Nothing in this struct enforces any relation between them.
        /// </summary>
        public bool
                _all_flag,
                _two_handed_flag,
                _remote_flag,
                _skill_change_flag,
                _masic_shield_can_flag,
                _dodge_can_flag,
                _counter_can_flag,
                _mikiri_can_flag,
                _taijyutsu_counter_can_flag,
                _shield_dodge_one_flag,
                _shield_dodge_half_flag;
        /// <summary>
        /// A single int id kept apart from the bool groups around it.
        /// </summary>
        public int
                _kind_id_attack;
        public bool
                _weapon_unique_skill_flag,
                _got_effect_flag,
                _blindnessgot_flag,
                _counter_skill_flag;
        /// <summary>
        /// Note _routine in this group: it is the only field is_damage_skill reads. The five
        /// _none_act_players_act_id slots and the five _use_must_join_player_id slots are fixed
        /// numbered slots with no count field.
        /// </summary>
        public int
                _act_timing,
                _target_ai_id,
                _routine,
                _chisou_change_id,
                _usable_execution_level_id,
                _use_formation_point,
                _none_act_players_act_id_0,
                _none_act_players_act_id_1,
                _none_act_players_act_id_2,
                _none_act_players_act_id_3,
                _none_act_players_act_id_4,
                _use_must_join_player_id_0,
                _use_must_join_player_id_1,
                _use_must_join_player_id_2,
                _use_must_join_player_id_3,
                _use_must_join_player_id_4;
        public bool
                _taijyutsu_flag,
                _partial_flag;
        /// <summary>
        /// These weapon and jyutsu requirements are ints, not bools. There are eight weapon kinds
        /// followed by six jyutsu kinds, in this order.
        /// </summary>
        public int
                _use_must_join_weapon_sword,
                _use_must_join_weapon_great_sword,
                _use_must_join_weapon_axe,
                _use_must_join_weapon_club,
                _use_must_join_weapon_fleuret,
                _use_must_join_weapon_lance,
                _use_must_join_weapon_bow,
                _use_must_join_weapon_scimiter,
                _use_must_join_jyutsu_souryu,
                _use_must_join_jyutsu_syuchou,
                _use_must_join_jyutsu_byakko,
                _use_must_join_jyutsu_genbu,
                _use_must_join_jyutsu_sun,
                _use_must_join_jyutsu_moon;
        public bool
                _free_fusion_flag,
                _spell_fusion_flag;
        /// <summary>
        /// The only floating-point field. It is stored exactly as passed, with no scaling.
        /// </summary>
        public double
                _critical_percent;

        public int
                _critical_correction_id;
        public bool
                _skill_flag,
                _spell_flag;

        /// <summary>
        /// The parameter list matches the field declaration order one to one. Many neighbouring
        /// parameters share a type, so a positional call with two swapped bools or ints compiles
        /// silently and stores the wrong flags. The parameter masic_shield_can_flag keeps the
        /// field's spelling.
        /// </summary>
        public
        skill_formation_data( int hit_correction , int base_damage , int skill_grow , int add_eff , 
                						bool slash_contain_flag , bool beat_contain_flag , bool thrust_contain_flag , 
                						bool shoot_contain_flag , bool heat_contain_flag , bool cold_contain_flag , 
                						bool thunder_contain_flag , bool magic_contain_flag ,
                						bool slash_guard_flag , bool beat_guard_flag ,  bool thrust_guard_flag ,  bool shoot_guard_flag , 
                						bool heat_guard_flag ,  bool cold_guard_flag ,  bool thunder_guard_flag ,  bool magic_guard_flag ,
                						int main_target , int sub_target ,
                						bool all_flag , bool two_handed_flag , bool remote_flag , bool skill_change_flag ,  bool masic_shield_can_flag ,
                						bool dodge_can_flag , bool counter_can_flag ,  bool mikiri_can_flag ,  bool taijyutsu_counter_can_flag ,
                						bool shield_dodge_one_flag , bool shield_dodge_half_flag ,  int kind_id_attack ,  bool weapon_unique_skill_flag ,   
                						bool got_effect_flag , bool blindnessgot_flag ,   bool counter_skill_flag ,   
                						int act_timing ,  int target_ai_id ,  int routine ,   int chisou_change_id ,   
                						int usable_execution_level_id ,   int use_formation_point ,
                						int none_act_players_act_id_0 ,   int none_act_players_act_id_1 ,   int none_act_players_act_id_2 ,
                						int none_act_players_act_id_3 ,   int none_act_players_act_id_4 ,   int use_must_join_player_id_0 ,
                						int use_must_join_player_id_1 ,   int use_must_join_player_id_2 ,   int use_must_join_player_id_3 ,
                						int use_must_join_player_id_4 ,   bool taijyutsu_flag ,   bool partial_flag ,
                						int use_must_join_weapon_sword ,   int use_must_join_weapon_great_sword ,   int use_must_join_weapon_axe ,
                						int use_must_join_weapon_club ,   int use_must_join_weapon_fleuret ,   int use_must_join_weapon_lance ,
                						int use_must_join_weapon_bow ,   int use_must_join_weapon_scimiter ,   int use_must_join_jyutsu_souryu ,
                						int use_must_join_jyutsu_syuchou ,   int use_must_join_jyutsu_byakko ,   int use_must_join_jyutsu_genbu ,
                						int use_must_join_jyutsu_sun ,   int use_must_join_jyutsu_moon ,   bool free_fusion_flag ,
                						bool spell_fusion_flag ,   double critical_percent ,   int critical_correction_id, bool skill_flag, bool spell_flag )
        {
            // Every field is copied unchanged. No flag is derived from another, and no number is
            // range-checked.
            _hit_correction=hit_correction;
            _base_damage=base_damage;
            _skill_grow=skill_grow;
            _add_eff=add_eff;

	        _slash_contain_flag = slash_contain_flag ;
	        _beat_contain_flag = beat_contain_flag ;
	        _thrust_contain_flag = thrust_contain_flag ;
	        _shoot_contain_flag = shoot_contain_flag ;
	        _heat_contain_flag = heat_contain_flag ;
	        _cold_contain_flag = cold_contain_flag ;
	        _thunder_contain_flag = thunder_contain_flag ;
	        _magic_contain_flag = magic_contain_flag ;
	        _slash_guard_flag = slash_guard_flag ;
	        _beat_guard_flag = beat_guard_flag ;
	        _thrust_guard_flag = thrust_guard_flag ;
	        _shoot_guard_flag = shoot_guard_flag ;
	        _heat_guard_flag = heat_guard_flag ;
	        _cold_guard_flag = cold_guard_flag ;
	        _thunder_guard_flag = thunder_guard_flag ;
	        _magic_guard_flag = magic_guard_flag ;

	        // From here on the assignments follow the remaining fields in declaration order,
	        // ending with the skill and spell flags.
	        _main_target = main_target ;
            _sub_target = sub_target;
            _all_flag = all_flag;
            _two_handed_flag = two_handed_flag;
            _remote_flag = remote_flag;
            _skill_change_flag = skill_change_flag;
            _masic_shield_can_flag = masic_shield_can_flag;
            _dodge_can_flag = dodge_can_flag;
            _counter_can_flag = counter_can_flag;
            _mikiri_can_flag = mikiri_can_flag;
            _taijyutsu_counter_can_flag = taijyutsu_counter_can_flag;
            _shield_dodge_one_flag = shield_dodge_one_flag;
            _shield_dodge_half_flag = shield_dodge_half_flag;
            _kind_id_attack = kind_id_attack;
            _weapon_unique_skill_flag = weapon_unique_skill_flag;
            _got_effect_flag = got_effect_flag;
            _blindnessgot_flag = blindnessgot_flag;
            _counter_skill_flag = counter_skill_flag;

            _act_timing = act_timing;
            _target_ai_id = target_ai_id;
            _routine=routine;
            _chisou_change_id = chisou_change_id;
            _usable_execution_level_id = usable_execution_level_id;
            _use_formation_point = use_formation_point;
            _none_act_players_act_id_0 = none_act_players_act_id_0;
            _none_act_players_act_id_1 = none_act_players_act_id_1;
            _none_act_players_act_id_2 = none_act_players_act_id_2;
            _none_act_players_act_id_3 = none_act_players_act_id_3;
            _none_act_players_act_id_4 = none_act_players_act_id_4;
            _use_must_join_player_id_0 = use_must_join_player_id_0;
            _use_must_join_player_id_1 = use_must_join_player_id_1;
            _use_must_join_player_id_2 = use_must_join_player_id_2;
            _use_must_join_player_id_3 = use_must_join_player_id_3;
            _use_must_join_player_id_4 = use_must_join_player_id_4;
            _taijyutsu_flag = taijyutsu_flag;
            _partial_flag = partial_flag;
            _use_must_join_weapon_sword = use_must_join_weapon_sword;
            _use_must_join_weapon_great_sword = use_must_join_weapon_great_sword;
            _use_must_join_weapon_axe = use_must_join_weapon_axe;
            _use_must_join_weapon_club = use_must_join_weapon_club;
            _use_must_join_weapon_fleuret = use_must_join_weapon_fleuret;
            _use_must_join_weapon_lance = use_must_join_weapon_lance;
            _use_must_join_weapon_bow = use_must_join_weapon_bow;
            _use_must_join_weapon_scimiter = use_must_join_weapon_scimiter;
            _use_must_join_jyutsu_souryu = use_must_join_jyutsu_souryu;
            _use_must_join_jyutsu_syuchou = use_must_join_jyutsu_syuchou;
            _use_must_join_jyutsu_byakko = use_must_join_jyutsu_byakko;
            _use_must_join_jyutsu_genbu = use_must_join_jyutsu_genbu;
            _use_must_join_jyutsu_sun = use_must_join_jyutsu_sun;
            _use_must_join_jyutsu_moon = use_must_join_jyutsu_moon;
            _free_fusion_flag = free_fusion_flag;
            _spell_fusion_flag = spell_fusion_flag;
            // The double is copied as is. _critical_correction_id is a separate int and does not
            // modify it here.
            _critical_percent = critical_percent;
            _critical_correction_id = critical_correction_id;
            _skill_flag = skill_flag;
            _spell_flag = spell_flag;
        }

        /// <summary>
        /// True exactly when _routine is one of 0, 1, 2, 3, 6, 7, 8, 9, 12, 13, 16, 24, 26, 27, 28,
        /// 33 or 40. For example, routine 4 gives false and routine 24 gives true. It reads no
        /// other field, so a new damaging routine value counts only once a matching line is added
        /// here.
        /// </summary>
        public bool is_damage_skill()
        {
            bool ret = false;
            // Each line ORs in one equality test. The order does not matter, and a value listed
            // twice would change nothing.
            ret |= _routine == 0;
            ret |= _routine == 1;
            ret |= _routine == 2;
            ret |= _routine == 3;
            ret |= _routine == 6;
            ret |= _routine == 7;
            ret |= _routine == 8;
            ret |= _routine == 9;
            ret |= _routine == 12;
            ret |= _routine == 13;
            ret |= _routine == 16;
            ret |= _routine == 24;
            ret |= _routine == 26;
            ret |= _routine == 27;
            ret |= _routine == 28;
            ret |= _routine == 33;
            ret |= _routine == 40;
            return ret;
        }
    }
}
