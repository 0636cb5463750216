
/*
 * Holds the monster records that battle code reads: drop chances, base stats with a choice between
 * two action tables, and action tables of up to eight skills. monster_base_data uses
 * _act_1_or_2_ratio, the turn number and Sys.Rand to pick which action table id applies this turn.
 * monster_act_ai_data then picks a skill id from the first act_level+1 slots of that table. It
 * checks points with DataTable.can_use_enemys_skill and, in get_random_usable_skill, logs each
 * candidate to the shared BattleWork.dm_target monitor. All three types are structs, so every
 * assignment or pass copies them.
 */
namespace DataStruct.Enemy
{
    public struct monster_drop_item_data
    {
        /// <summary>
        /// _gold is a plain field. The indexer below cannot reach it.
        /// </summary>
        public int _1_per_1 , _1_per_16 , _1_per_32 , _1_per_64 , _gold;

        public monster_drop_item_data(int t_1_per_1 , int t_1_per_16 , int t_1_per_32 , int t_1_per_64 , int gold)
        {
            _1_per_1 = t_1_per_1;
            _1_per_16 = t_1_per_16;
            _1_per_32 = t_1_per_32;
            _1_per_64 = t_1_per_64;
            _gold = gold;
        }

        /// <summary>
        /// Indices 0 to 3 give the four chance columns in declaration order. Any other index,
        /// including 4, returns _1_per_1 rather than _gold.
        /// </summary>
        public int this[int i]{ get {
                                              switch (i)
                                            {
                                                case 0: return _1_per_1;
                                                case 1: return _1_per_16;
                                                case 2: return _1_per_32;
                                                case 3: return _1_per_64;
                                                // エラー
                                                default: return _1_per_1;
                                            }
                    }
        }
    }
    // モンスター基礎データ構造体
    public struct monster_base_data
    {
        public int _lank ,
                   _slayer_id_0 , _slayer_id_1 , _heal_chisou , _special_attribute_id_0 , _special_attribute_id_1 , _boss_special_attr_id ,
                   _hp , _strength , _dexterity , _agility , _endure , _force , _will , _fascination ,
                   _skill_Lv , _spell_Lv , _rise_Lv , _hirameki_Lv , _honesty ,
                   _act_table_id_0 , _act_table_id_1 , _act_1_or_2_ratio , _base_act_level ,
                   _equip_weapon_id_0 , _equip_weapon_id_1 , _equip_shield_id , _equip_armor_id_0 , _equip_armor_id_1 ,
                   _drop_item_table_id;

        public bool _twice_act_flag ,
            _can_mutoudori_0 , _can_mutoudori_1;


        public monster_base_data(
            int lank, int slayer_id_0, int slayer_id_1 ,
            int heal_chisou , int special_attribute_id_0 , int special_attribute_id_1 , int boss_special_attr_id ,
            int hp, int strength, int dexterity, int agility, int endure, int force, int will, int fascination,
            int skill_Lv, int spell_Lv, int rise_Lv, int hirameki_Lv, 
            int unaffect,
            int act_table_id_0, int act_table_id_1, int act_1_or_2_ratio,
            int base_act_level, bool twice_act_flag,
            int equip_weapon_id_0, bool can_mutoudori_0, int equip_weapon_id_1, bool can_mutoudori_1, int equip_shield_id,
            int equip_armor_id_0 , int equip_armor_id_1 , int drop_item_table_id               
            )
        {
	        _lank = lank;
	        // Both slayer ids are stored one higher than passed, so an argument of 0 is kept as 1.
	        // Code reading these fields sees the shifted value.
	        _slayer_id_0 = slayer_id_0+1;
	        _slayer_id_1 = slayer_id_1+1;
            _heal_chisou = heal_chisou;
            _special_attribute_id_0 = special_attribute_id_0;
	        _special_attribute_id_1 = special_attribute_id_1;
	        _boss_special_attr_id = boss_special_attr_id;
	        _hp = hp;
	        _strength = strength;
	        _dexterity = dexterity;
	        _agility = agility;
	        _endure = endure;
	        _force = force;
	        _will = will;
            _fascination = fascination;
	        _skill_Lv = skill_Lv;
	        _spell_Lv = spell_Lv;
	        _rise_Lv = rise_Lv;
	        _hirameki_Lv = hirameki_Lv;
	        // The constructor parameter named unaffect is the one stored in _honesty.
	        _honesty = unaffect;

	        _act_table_id_0 = act_table_id_0;
	        _act_table_id_1 = act_table_id_1;
	        _act_1_or_2_ratio = act_1_or_2_ratio;

	        _base_act_level = base_act_level;
	        _twice_act_flag = twice_act_flag;

	        _equip_weapon_id_0 = equip_weapon_id_0;
	        _can_mutoudori_0 = can_mutoudori_0;
	        _equip_weapon_id_1 = equip_weapon_id_1;
	        _can_mutoudori_1 = can_mutoudori_1;
	        _equip_shield_id = equip_shield_id;
	        _equip_armor_id_0 = equip_armor_id_0;
            _equip_armor_id_1 = equip_armor_id_1;
	        _drop_item_table_id = drop_item_table_id;
        }

        // どっちのAI表を使うかを決める関数
        public int get_decide_ai_table( int turn )
        {
            // The random value is drawn before the switch on every call, even for ratios that
            // never use it.
            int rand = Sys.Rand(0,8);

            // 0~7の範囲内でランダムに決定
            // 0はAI_ID_0 , 1はAI_ID_1が返る
            switch( _act_1_or_2_ratio )
            {
                // Using the 0 to 7 range the comment above gives, ratio 0 picks table 0 for 7 of 8
                // values. Ratio 1 picks it for 6 of 8 (0 to 5), ratio 2 for 4 of 8 (0 to 3), and
                // ratio 3 for 2 of 8 (0 and 1).
                case 0: return rand != 0 ? _act_table_id_0 : _act_table_id_1;
                case 1: return rand <= 5 ? _act_table_id_0 : _act_table_id_1;
                case 2: return rand <= 3 ? _act_table_id_0 : _act_table_id_1;
                case 3: return rand <= 1 ? _act_table_id_0 : _act_table_id_1;     
                case 4: return _act_table_id_0;
                case 5: return _act_table_id_1;
                // Alternates by turn parity: odd turns give table 0 and even turns give table 1.
                // For example, turn 3 gives 3&1 = 1, so table 0.
                case 6: return (turn&1)==1 ? _act_table_id_0 : _act_table_id_1;
                // On turn 1, ratios 7 and 8 return the negative code -7 or -8 instead of a table
                // id. On later turns they delegate to the private overload with ratio 1, which
                // draws a fresh random value and picks table 0 in 6 of 8 cases.
                case 7: return turn==1 ? -7       // 1ターン目は特殊動作
                                        :get_decide_ai_table(turn,1);
                case 8: return turn==1 ? -8       // 1ターン目は特殊動作
                                       :get_decide_ai_table(turn,1);
                // Ratios 9 and 31 always return the negative codes -9 and -31. Any other ratio
                // returns 0, so callers must tell these results apart from real table ids.
                case 9: return -9;
                case 31: return -31;
                default : return 0;
            }
        }

        // 引数のratio(AI_1_or_2_ratio)が確定なので確定値を返す
        private int get_decide_ai_table( int turn , int ratio )
        {
            int rand = Sys.Rand(0,8);

            // 0~7の範囲内でランダムに決定
            // 0はAI_ID_0 , 1はAI_ID_1が返る
            switch( ratio )
            {
                case 0: return rand != 0 ? _act_table_id_0 : _act_table_id_1;
                case 1: return rand <= 5 ? _act_table_id_0 : _act_table_id_1;
                case 2: return rand <= 3 ? _act_table_id_0 : _act_table_id_1;
                case 3: return rand <= 1 ? _act_table_id_0 : _act_table_id_1;
                case 4: return _act_table_id_0;
                case 5: return _act_table_id_1;
                case 6: return (turn&1)==1 ? _act_table_id_0 : _act_table_id_1;
                case 7: return turn==1 ? -7 : get_decide_ai_table(turn,1);
                case 8: return turn==1 ? -8 : get_decide_ai_table(turn,1);
                case 9: return -9;
                case 31: return -31;
                default : return 0;
            }
        }

        /// <summary>
        /// No randomness: is_cross selects table 1, otherwise table 0.
        /// </summary>
        public int get_decide_ai_table_jyutsu_sensya( bool is_cross )
        {
            return is_cross ? _act_table_id_1 : _act_table_id_0;
        }
    }
    // モンスター基礎データ構造体

    // みんなモンスターAIデータの構造体
    public struct monster_act_ai_data
    {
        public int _table_id , _skill_0 , _skill_1 , _skill_2 , _skill_3 , _skill_4 , _skill_5 , _skill_6 , _skill_7;

        public monster_act_ai_data(
            int table_id , int skill_0, int skill_1, int skill_2, int skill_3, int skill_4, int skill_5, int skill_6, int skill_7 
            )
        {
            _table_id = table_id;

            _skill_0 = skill_0;

            _skill_1 = skill_1;

            _skill_2 = skill_2;

            _skill_3 = skill_3;

            _skill_4 = skill_4;

            _skill_5 = skill_5;

            _skill_6 = skill_6;

            _skill_7 = skill_7;
        }

        /// <summary>
        /// Indices 0 to 7 give _skill_0 through _skill_7. Any other index returns _skill_0, so an
        /// act_level above 7 makes the loops below read _skill_0 again for slots 8 and up.
        /// </summary>
        public int this[int i]{ get {
                                    switch (i)
                                    {
                                        case 0: return _skill_0;
                                        case 1: return _skill_1;
                                        case 2: return _skill_2;
                                        case 3: return _skill_3;
                                        case 4: return _skill_4;
                                        case 5: return _skill_5;
                                        case 6: return _skill_6;
                                        case 7: return _skill_7;
                                        // 対応カテゴリがおかしいとき
                                        default: return _skill_0;
                                    }
                                }                            
        }       

        // 誰か倒されてターゲット不在の時にrandomで決める
        public int get_random_usable_skill( int act_level , int wp , int jp , int basic_skill_id )
        {
            // Every slot from 0 to act_level adds exactly one entry. A usable skill adds itself
            // and an unusable one adds basic_skill_id. For act_level 2 with skills A usable, B not
            // and C usable, the list is [A, basic, C], and each has a 1 in 3 chance.
            System.Collections.Generic.List<int> skill_list = new System.Collections.Generic.List<int>();

            int skill_id;
            // Uses the shared debug monitor from BattleWork. Logged ids are shown one higher than
            // the stored skill id.
            debug_monitor dm = BattleWork.dm_target;
            // やれる用の技候補を探す
            dm.write( "    技候補" );

            for( int i = 0; i < act_level+1 ; ++i )
            {
                skill_id = this[i];
                // 使用できる
                if( DataTable.can_use_enemys_skill( skill_id , wp , jp ) )
                {
                    skill_list.Add(skill_id);
                    dm.write( "    ID " + (skill_id+1) + " : " +  DataTable.enemy_skill_name_table[skill_id] );
                }else
                {// 使用できない
                    // set_text, add_text and write together build a single log line showing the
                    // skill that lacks points and its replacement.
                    dm.set_text( "    ID " + (skill_id+1) + " : " +  DataTable.enemy_skill_name_table[skill_id]  + " ポイント不足 → " );
                    skill_list.Add(basic_skill_id);
                    dm.add_text( "ID " + (skill_id+1) + " : " +  DataTable.enemy_skill_name_table[basic_skill_id]  );
                    dm.write();
                }                
            }

            // push_indent runs on every call before the return, whether or not a skill was found.
            dm.push_indent();

            //候補者がいない場合はパンチ
            int size = skill_list.Count;
            // おかしな状態
            if( size == 0 ) dm.write( "    使える技がないため パンチ になります" );
            // The list is empty only when act_level is negative, because each loop pass adds one
            // entry. That case returns 0. Otherwise Sys.Rand(0,size) is used directly as a list
            // index.
            return size == 0 ? 0 : skill_list[ Sys.Rand(0,size) ];
        }

        // 誰もいない時に使う用技を探す
        public int get_usable_skill_when_lost_target( int act_level , int wp , int jp )
        {
            // Unlike get_random_usable_skill, unusable skills are dropped rather than replaced.
            // Only skills whose skill_enemy entry has _all_flag set, or _main_target of 1 or 4,
            // are kept.
            System.Collections.Generic.List<int> skill_list = new System.Collections.Generic.List<int>();

            {
                int skill_id;
                for( int i = 0; i < act_level+1 ; ++i )
                {
                    skill_id = this[i];
                    // The skill_enemy entry is looked up for every slot, before the usability
                    // check, so each skill_id must be a valid index into
                    // DataTable.skill_enemy_table.
                    DataStruct.Skill.skill_enemy e = DataTable.skill_enemy_table[skill_id];

                    // 使用できる
                    if( DataTable.can_use_enemys_skill( skill_id , wp , jp ) )
                    {
                        if( e._all_flag || e._main_target == 1  || e._main_target == 4  )
                        {
                            skill_list.Add(skill_id);
                        }
                    }
                }
            }

            //候補者がいない場合は-1
            int size = skill_list.Count - 1;
            // size holds Count minus 1, so Sys.Rand(0,size+1) is the same call as
            // Sys.Rand(0,Count). An empty list returns -1 instead of a skill id.
            return size == -1 ? -1 : skill_list[ Sys.Rand(0,size+1) ];
        }
    }
    // みんなモンスターAIデータの構造体
}
