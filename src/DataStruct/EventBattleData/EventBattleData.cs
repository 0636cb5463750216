
/*
 * Defines plain records for scripted special battles, with no behaviour of their own.
 * sp_battle_data gathers in one flat struct everything one such battle needs: script id, two HP
 * values, a set of event flags, main, sub, changed and added monster ids, placement and formation
 * data, background, turn limit and final attack. Its constructor copies each parameter into the
 * matching field, in declaration order, with no checks or derived values. tournament_member_data
 * holds six monster ids in numbered slots. Both are structs, so readers get independent copies.
 */
namespace DataStruct.EventBattleData
{
    public struct sp_battle_data
    {
        /// <summary>
        /// _hp_bairitu_0 and _hp_bairitu_1 are two separate values. Nothing in this struct combines
        /// them or applies them.
        /// </summary>
        public int
                _script_id,
                _hp_bairitu_0,
                _hp_bairitu_1;
        /// <summary>
        /// Each flag is an independent bool. Nothing here checks combinations, so any mix the
        /// caller passes is stored as given.
        /// </summary>
        public bool
                _jyutsu_appear_sensya_flag,
                _have_nekoirazu_flag,
                _henshin_flag,
                _have_message_flag,
                _guein_flag,
                _jyutsu_battle_flag,
                _monika_rescue_flag,
                _yonma_genei_flag,
                _hp_up_by_time_flag,
                _muma_with_myuze_flag,
                _aunasu_with_yukidaruma_flag,
                _last_battle_flag,
                _aunasu_flag,
                _yonma_hontai_flag,
                _arujyanon_flag,
                _fight_by_will_flag;

        /// <summary>
        /// Sub monster and main-monster kind are kept as single ids, apart from the six numbered
        /// main monster slots below.
        /// </summary>
        public int
                _sub_monster_id,
                _kind_id_main_monster;
        /// <summary>
        /// Related ids come in fixed numbered slots: six main monster ids, three change ids, five
        /// added monster ids, two formation skills and three x,y position pairs. A caller needing
        /// more must add fields and constructor parameters together.
        /// </summary>
        public int
                _battle_message_id,
                _appear_num, // 敵の出現数（サブがいる場合、＋サブ表記） 
                _main_monster_id_0, _main_monster_id_1, _main_monster_id_2, _main_monster_id_3, _main_monster_id_4, _main_monster_id_5,
                _monster_pos_data_id,
                _monster_change_id_0, _monster_change_id_1, _monster_change_id_2,
                _add_monster_id_0, _add_monster_id_1, _add_monster_id_2, _add_monster_id_3, _add_monster_id_4,
                _add_num, _add_percent,
                _formation_skill_0, _formation_skill_1,
                _key_speed,
                _pos_x_0, _pos_y_0, _pos_x_1, _pos_y_1, _pos_x_2, _pos_y_2,
                _back_ground_id,
                _limit_turn,
                _final_attack;


        /// <summary>
        /// The parameter list follows the field declaration order exactly, so a positional call
        /// must keep that order. Swapping two same-typed neighbours, such as an x and y pair,
        /// compiles without error but stores the wrong values.
        /// </summary>
        public sp_battle_data( int script_id ,
                               int hp_bairitu_0, int hp_bairitu_1,
                               bool jyutsu_appear_sensya_flag, bool have_nekoirazu_flag, bool henshin_flag, bool have_message_flag,
                               bool guein_flag, bool jyutsu_battle_flag, bool monika_rescue_flag, bool yonma_genei_flag,
                               bool hp_up_by_time_flag, bool muma_with_myuze_flag, bool aunasu_with_yukidaruma_flag, bool last_battle_flag,
                               bool aunasu_flag, bool yonma_hontai_flag, bool arujyanon_flag, bool fight_by_will_flag,
                               int sub_monster_id, int kind_id_main_monster, int battle_message_id, int appear_num,
                               int main_monster_id_0, int main_monster_id_1, int main_monster_id_2, int main_monster_id_3, int main_monster_id_4, int main_monster_id_5,
                               int monster_pos_data_id,
                               int monster_change_id_0, int monster_change_id_1, int monster_change_id_2,
                               int add_monster_id_0, int add_monster_id_1, int add_monster_id_2, int add_monster_id_3, int add_monster_id_4,
                               int add_num, int add_percent,
                               int formation_skill_0, int formation_skill_1,
                               int key_speed, int pos_x_0, int pos_y_0, int pos_x_1, int pos_y_1, int pos_x_2, int pos_y_2,
                               int back_ground_id, int limit_turn, int final_attack
                               )
        {
            // A straight one-to-one copy: no value is clamped, shifted or checked.
            _script_id = script_id;
            _hp_bairitu_0 = hp_bairitu_0;
            _hp_bairitu_1 = hp_bairitu_1;
            _jyutsu_appear_sensya_flag = jyutsu_appear_sensya_flag;
            _have_nekoirazu_flag = have_nekoirazu_flag;
            _henshin_flag = henshin_flag;
            _have_message_flag = have_message_flag;

            _guein_flag = guein_flag;
            _jyutsu_battle_flag = jyutsu_battle_flag;
            _monika_rescue_flag = monika_rescue_flag;
            _yonma_genei_flag = yonma_genei_flag;

            _hp_up_by_time_flag = hp_up_by_time_flag;
            _muma_with_myuze_flag = muma_with_myuze_flag;
            _aunasu_with_yukidaruma_flag = aunasu_with_yukidaruma_flag;
            _last_battle_flag = last_battle_flag;

            _aunasu_flag = aunasu_flag;
            _yonma_hontai_flag = yonma_hontai_flag;
            _arujyanon_flag = arujyanon_flag;
            _fight_by_will_flag = fight_by_will_flag;

            _sub_monster_id = sub_monster_id;
            _kind_id_main_monster = kind_id_main_monster;
            _battle_message_id = battle_message_id;
            _appear_num = appear_num;

            _main_monster_id_0 = main_monster_id_0;
            _main_monster_id_1 = main_monster_id_1;
            _main_monster_id_2 = main_monster_id_2;
            _main_monster_id_3 = main_monster_id_3;
            _main_monster_id_4 = main_monster_id_4;
            _main_monster_id_5 = main_monster_id_5;

            _monster_pos_data_id = monster_pos_data_id;

            _monster_change_id_0 = monster_change_id_0;
            _monster_change_id_1 = monster_change_id_1;
            _monster_change_id_2 = monster_change_id_2;

            _add_monster_id_0 = add_monster_id_0;
            _add_monster_id_1 = add_monster_id_1;
            _add_monster_id_2 = add_monster_id_2;
            _add_monster_id_3 = add_monster_id_3;
            _add_monster_id_4 = add_monster_id_4;

            _add_num = add_num;
            _add_percent = add_percent;

            _formation_skill_0 = formation_skill_0;
            _formation_skill_1 = formation_skill_1;

            _key_speed = key_speed;

            // Each x is assigned before its y, matching the parameter order pos_x_0, pos_y_0 and
            // so on.
            _pos_x_0 = pos_x_0;
            _pos_y_0 = pos_y_0;
            _pos_x_1 = pos_x_1;
            _pos_y_1 = pos_y_1;
            _pos_x_2 = pos_x_2;
            _pos_y_2 = pos_y_2;
            _back_ground_id = back_ground_id;
            _limit_turn = limit_turn;
            _final_attack = final_attack;
        }
    }

    // 序盤イベント戦闘の友達の 記録用 場所
    public struct tournament_member_data
    {
        /// <summary>
        /// Six fixed slots, _monster_id_0 to _monster_id_5. There is no count field, so readers
        /// must decide from the ids themselves which slots are in use.
        /// </summary>
        public int
                _monster_id_0,
                _monster_id_1,
                _monster_id_2,
                _monster_id_3,
                _monster_id_4,
                _monster_id_5;

        /// <summary>
        /// Assigns each argument to the slot with the same number.
        /// </summary>
        public tournament_member_data( int monster_id_0, int monster_id_1, int monster_id_2, int monster_id_3,
                                       int monster_id_4, int monster_id_5 )
        {
            _monster_id_0 = monster_id_0;
            _monster_id_1 = monster_id_1;
            _monster_id_2 = monster_id_2;
            _monster_id_3 = monster_id_3;
            _monster_id_4 = monster_id_4;
            _monster_id_5 = monster_id_5;
        }
    }
    // 序盤イベント戦闘の友達の 記録用 場所
}
