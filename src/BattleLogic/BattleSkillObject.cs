/*
 * Holds one battle skill's data in a common shape, whichever table the data came from. One of
 * three setup overloads copies a player, enemy or formation table row into the fields, and the
 * getters then answer questions about that data. The overload used sets _player_or_enemy_or_form,
 * and get_skill_name uses it to pick a text sheet. The constructor must run first because it
 * creates the _attr object every overload writes into, and it sets defaults that some rows never
 * overwrite. Nothing is reset between setups, so a later setup keeps any field that its overload
 * does not assign.
 */
namespace BattleLogic
{
    public class BattleSkillObject
    {
        /// <summary>
        /// Stored in _mikiri_skill_id when the skill has no linked mikiri skill. can_mikiri
        /// compares against it, and the enemy setup produces it from a stored 0 by subtracting 1.
        /// </summary>
        public const int CANNOT_MIKIRI = -1;
                /** =0がプレイヤー, =1がエネミー, =2が陣形 */
        public int _player_or_enemy_or_form;
                /** そのバトルスキルがプレイヤースキルかどうか */
        public bool _player_skill_flag;
                /** そのバトルスキルが陣形スキルかどうか */
        public bool _formation_skill_flag;
                /** スキルのID */
        public int _kind_id;
                /** 命中補正（100が標準、小さいほど命中しづらくなる） */
        public int _hit_correction;
                /** スキルによる基礎効果値（攻撃力＋回復値＋シールド消去の確率）*/
        public int _effect_value;
                /** ヒット回数*/
        public int _hit_num;
                /** スキルの成長値 (0が1回目) */
        public int _skill_grow;
                /** その他追加効果（テクスチャを変えるだけのフラグ）*/
        public int _add_eff;
                /** 攻撃属性 */
        public attack_attribute _attr;
                /** スキルの効果対象個所 */
        public int _main_target;
                /** スキルの効果対象個所 */
        public int _sub_target;
                /** スキル効果が全体かどうか */
        public bool _all_flag;
                /** スキル発動に両手持ちが必要かどうか */
        public bool _two_handed_flag;
                /** スキルの格闘攻撃属性が対象外か */
        public bool _remote_flag;
                /** スキルの武器消失効果を防ぐ */
        public bool _shieldchange_flag;
                /** 防御無効かどうか */
        public bool _masic_shield_can_flag;
                /** 回避が可能かどうか */
        public bool _dodge_can_flag;
                /** 反撃が可能かどうか */
        public bool _counter_can_flag;
                /** 20%回避攻撃かどうか */
        public bool _shield_dodge_one_flag;
                /** 50%回避攻撃かどうか */
        public bool _shield_dodge_half_flag;
                /** 攻撃側のエフェクトID */
        public int _kind_id_attack;
                /** 処理の内容 */
        public int _routine;
                /** 与えた状態異常、0～4以外はエラー */
        public int _chisou_change_id;
                /** 与えた状態異常が絶対か */
        public bool _chisou_change_absolutely_flag;
                /** 武器固有のスキルかどうか */
        public bool _weapon_unique_skill_flag;
                /** 状態異常を与えるスキルかどうか */
        public bool _got_effect_flag;
                /** 盲目を与えるスキルかどうか */
        public bool _blindnessgot_flag;
                /** カウンタースキルかどうか */
        public bool _counter_skill_flag;
                /** スキル発動タイミングフラグ、0の場合は通常戦闘 */
        public int _act_timing;
                /** 修行による発動lvid */
        public int _usable_skill_Lv_id;
                /** 状態による発動 */
        public int _usable_execution_level_id;
                /** WP消費 */
        public int _use_wp;
                /** JP消費 */
        public int _use_jp;
                /** 消費消費品かどうか */
        public bool _item_lost;
                /** ターゲット、ビット演算(0000 0000)*/
        public int _target_ai_id;
                        
        /// <summary>
        /// Zero-based id of a linked mikiri skill, or CANNOT_MIKIRI. Only the enemy setup writes
        /// it, so on a fresh object player and formation skills keep the constructor's
        /// CANNOT_MIKIRI.
        /// </summary>
        public int _mikiri_skill_id;
        // ============================================
                /** 盾受けスキルかどうか */
        public bool _slash_guard_flag;
        /// <summary>
        /// Like the rest of the block down to _critical_correction_id, these per-attribute guard
        /// flags are written only by the formation setup. Objects built from player or enemy rows
        /// leave them at their default false or 0.
        /// </summary>
        public bool _beat_guard_flag;
        public bool _thrust_guard_flag;
        public bool _shoot_guard_flag;
        public bool _heat_guard_flag;
        public bool _cold_guard_flag;
        public bool _thunder_guard_flag;
        public bool _magic_guard_flag;
        public int _use_formation_point;
                /** 何もしないプレイヤーのID */
        public int _none_act_players_act_id_0;
        public int _none_act_players_act_id_1;
        public int _none_act_players_act_id_2;
        public int _none_act_players_act_id_3;
        public int _none_act_players_act_id_4;
                /** 怪力代用プレイヤーのID */
        public int _use_must_join_player_id_0;
        public int _use_must_join_player_id_1;
        public int _use_must_join_player_id_2;
        public int _use_must_join_player_id_3;
        public int _use_must_join_player_id_4;
        public bool _taijyutsu_flag;
        public bool _partial_flag;
                /** 怪力代用武器 */
        public int _use_must_join_weapon_sword;
        public int _use_must_join_weapon_great_sword;
        public int _use_must_join_weapon_axe;
        public int _use_must_join_weapon_club;
        public int _use_must_join_weapon_fleuret;
        public int _use_must_join_weapon_lance;
        public int _use_must_join_weapon_bow;
        public int _use_must_join_weapon_scimiter;
                /** 怪力代用術技 */
        public int _use_must_join_jyutsu_souryu;
        public int _use_must_join_jyutsu_syuchou;
        public int _use_must_join_jyutsu_byakko;
        public int _use_must_join_jyutsu_genbu;
        public int _use_must_join_jyutsu_sun;
        public int _use_must_join_jyutsu_moon;
                /** 陣形スキルを格闘で上書きするかどうか */
        public bool _free_fusion_flag;
                /** 陣形スキルと重複術技で発動する */
        public bool _spell_fusion_flag;
        public double _critical_percent;	//クリティカル適用率
        public int _critical_correction_id;	//クリティカル補正値ID

        // ==========================================================
        // 設定
        // ==========================================================
        /**
		 * コンストラクタ
		 * 
		 */
        public BattleSkillObject()
        {
            // _attr must exist before any setup call, because every overload writes its eight
            // attribute flags straight into this object instead of replacing it.
            _attr = new attack_attribute();

            // No linked mikiri skill by default. The enemy overload is the only one that writes
            // this field.
            _mikiri_skill_id = CANNOT_MIKIRI;
            // Timing 0 is the default. BattleUnit.act_end treats a next skill with timing 0 like
            // having no next skill and halves the unit's speed instead of forcing it.
            _act_timing = 0;
        }
		/**
		 * プレイヤーのスキルデータで初期化
		 * 
		 */
        public void setup(DataStruct.Skill.skill_player s)
        {
            // Tag 0 makes get_skill_name read the MAGIC sheet. The remaining lines copy the row
            // field of the same name, and _routine is taken as stored, unlike the enemy and
            // formation overloads, which shift it down by one.
            _player_or_enemy_or_form = 0;
            _player_skill_flag = true;
            _formation_skill_flag = false;
            // Only this overload copies _kind_id. BattleUnit.use_wp_calc and use_jp_calc compare
            // it against 6 and 11 for their per-unit discounts.
            _kind_id = s._kind_id;
            _hit_correction = s._hit_correction;
            _effect_value = s._effect_value;
            _hit_num = s._hit_num;
            _skill_grow = s._skill_grow;
            _add_eff = s._add_eff;
            _attr._slash = s._slash_contain_flag;
            _attr._beat = s._beat_contain_flag;
            _attr._thrust = s._thrust_contain_flag;
            _attr._shoot = s._shoot_contain_flag;
            _attr._heat = s._heat_contain_flag;
            _attr._cold = s._cold_contain_flag;
            _attr._thunder = s._thunder_contain_flag;
            _attr._magic = s._magic_contain_flag;
            _main_target = s._main_target;
            _sub_target = s._sub_target;
            _all_flag = s._all_flag;
            _two_handed_flag = s._two_handed_flag;
            _remote_flag = s._remote_flag;
            _shieldchange_flag = s._shieldchange_flag;
            _masic_shield_can_flag = s._masic_shield_can_flag;
            _dodge_can_flag = s._dodge_can_flag;
            _counter_can_flag = s._counter_can_flag;
            _shield_dodge_one_flag = s._shield_dodge_one_flag;
            _shield_dodge_half_flag = s._shield_dodge_half_flag;
            _kind_id_attack = s._kind_id_attack;
            _routine = s._routine;
            _chisou_change_id = s._chisou_change_id;
            _chisou_change_absolutely_flag = s._chisou_change_absolutely_flag;
            _weapon_unique_skill_flag = s._weapon_unique_skill_flag;
            _got_effect_flag = s._got_effect_flag;
            _blindnessgot_flag = s._blindnessgot_flag;
            _counter_skill_flag = s._counter_skill_flag;
            // BattleUnit.act_end reads this field when the skill is queued next. Timing 0 halves
            // speed, 1 forces 254, 2 forces 0, and any other value keeps the current speed and
            // locks it.
            _act_timing = s._act_timing;
            _usable_skill_Lv_id = s._usable_skill_Lv_id;
            _usable_execution_level_id = s._usable_execution_level_id;
            _use_wp = s._use_wp;
            _use_jp = s._use_jp;
            _item_lost = s._item_lost;
        }

		/**
		 * エネミースキルのデータで初期化
		 * 
		 */
        public void setup(DataStruct.Skill.skill_enemy s)
        {
            // Tag 1 selects the MAGIC_ENEMY sheet in get_skill_name. This overload leaves _kind_id
            // as it was.
            _player_or_enemy_or_form = 1;
            _player_skill_flag = false;
            _formation_skill_flag = false;
            _hit_correction = s._hit_correction;
            _effect_value = s._effect_value;
            _hit_num = s._hit_num;
            _skill_grow = s._skill_grow;
            _add_eff = s._add_eff;
            _attr._slash = s._slash_contain_flag;
            _attr._beat = s._beat_contain_flag;
            _attr._thrust = s._thrust_contain_flag;
            _attr._shoot = s._shoot_contain_flag;
            _attr._heat = s._heat_contain_flag;
            _attr._cold = s._cold_contain_flag;
            _attr._thunder = s._thunder_contain_flag;
            _attr._magic = s._magic_contain_flag;
            _main_target = s._main_target;
            _sub_target = s._sub_target;
            _all_flag = s._all_flag;
            _two_handed_flag = s._two_handed_flag;
            _remote_flag = s._remote_flag;
            // Each of the enemy table's flags is copied into the field of the same name.
            _shieldchange_flag = s._shieldchange_flag;
            _masic_shield_can_flag = s._masic_shield_can_flag;
            _dodge_can_flag = s._dodge_can_flag;
            _counter_can_flag = s._counter_can_flag;
            _shield_dodge_one_flag = s._shield_dodge_one_flag;
            _shield_dodge_half_flag = s._shield_dodge_half_flag;
            _kind_id_attack = s._kind_id_attack;
            // Stored one lower than the row value, so a row value of 5 becomes 4. The player
            // overload copies _routine unchanged.
            _routine = s._routine - 1;
            _chisou_change_id = s._chisou_change_id;
            _chisou_change_absolutely_flag = s._chisou_change_absolutely_flag;
            _weapon_unique_skill_flag = s._weapon_unique_skill_flag;
            _got_effect_flag = s._got_effect_flag;
            _blindnessgot_flag = s._blindnessgot_flag;
            _counter_skill_flag = s._counter_skill_flag;
            _act_timing = s._act_timing;
            _usable_skill_Lv_id = s._usable_skill_Lv_id;
            _usable_execution_level_id = s._usable_execution_level_id;
            _use_wp = s._use_wp;
            _use_jp = s._use_jp;
            _item_lost = s._item_lost;
            // Only the enemy overload sets _target_ai_id.
            _target_ai_id = s._target_ai_id;
            // The row stores the link one-based, with 0 for none. A stored 0 becomes -1
            // (CANNOT_MIKIRI), and a stored 12 becomes 11.
            _mikiri_skill_id = s._mikiri_skill_id - 1;
        }

        public void setup(DataStruct.Formation.skill_formation_data s)
        {
            // Tag 2 selects the KIND_FORMATION sheet. This overload leaves these fields untouched:
            // _player_skill_flag, _kind_id, _shieldchange_flag, _chisou_change_absolutely_flag,
            // _act_timing, _use_wp, _use_jp, _item_lost, _target_ai_id and _mikiri_skill_id.
            _player_or_enemy_or_form = 2;
            _formation_skill_flag = true;
            _hit_correction = s._hit_correction;
            // The row's base damage becomes _effect_value, and the hit count is fixed at 1
            // whatever the row says.
            _effect_value = s._base_damage;
            _hit_num = 1;
            _skill_grow = s._skill_grow;
            _add_eff = s._add_eff;
            _attr._slash = s._slash_contain_flag;
            _attr._beat = s._beat_contain_flag;
            _attr._thrust = s._thrust_contain_flag;
            _attr._shoot = s._shoot_contain_flag;
            _attr._heat = s._heat_contain_flag;
            _attr._cold = s._cold_contain_flag;
            _attr._thunder = s._thunder_contain_flag;
            _attr._magic = s._magic_contain_flag;
            _main_target = s._main_target;
            _sub_target = s._sub_target;
            _all_flag = s._all_flag;
            _two_handed_flag = s._two_handed_flag;
            _remote_flag = s._remote_flag;
            _masic_shield_can_flag = s._masic_shield_can_flag;
            _dodge_can_flag = s._dodge_can_flag;
            _counter_can_flag = s._counter_can_flag;
            _shield_dodge_one_flag = s._shield_dodge_one_flag;
            _shield_dodge_half_flag = s._shield_dodge_half_flag;
            _kind_id_attack = s._kind_id_attack;
            // Shifted down by one, like the enemy overload. BattleUnit tests the raw formation row
            // for routine 51, which an object built from that row holds as 50.
            _routine = s._routine - 1;
            _chisou_change_id = s._chisou_change_id;
            _weapon_unique_skill_flag = s._weapon_unique_skill_flag;
            _got_effect_flag = s._got_effect_flag;
            _blindnessgot_flag = s._blindnessgot_flag;
            _counter_skill_flag = s._counter_skill_flag;
            // Fixed at 12 for every formation skill. is_power_up_by_armor compares only against 9,
            // 10 and 11, so it never matches a formation skill. is_power_up_by_chisou matches only
            // chisou id 7 (12 - 5).
            _usable_skill_Lv_id = 12;
            _usable_execution_level_id = s._usable_execution_level_id;
			_slash_guard_flag = s._slash_guard_flag;
            _beat_guard_flag = s._beat_guard_flag;
            _thrust_guard_flag = s._thrust_guard_flag;
            _shoot_guard_flag = s._shoot_guard_flag;
            _heat_guard_flag = s._heat_guard_flag;
            _cold_guard_flag = s._cold_guard_flag;
            _thunder_guard_flag = s._thunder_guard_flag;
            _magic_guard_flag = s._magic_guard_flag;
            _use_formation_point = s._use_formation_point;
            // Five per-slot values copied one to one. BattleUnit.get_commander_mode_ai_act_idx
            // reads the same fields straight from the table row, indexed by unit id 0 to 4.
            _none_act_players_act_id_0 = s._none_act_players_act_id_0;
            _none_act_players_act_id_1 = s._none_act_players_act_id_1;
            _none_act_players_act_id_2 = s._none_act_players_act_id_2;
            _none_act_players_act_id_3 = s._none_act_players_act_id_3;
            _none_act_players_act_id_4 = s._none_act_players_act_id_4;
            _use_must_join_player_id_0 = s._use_must_join_player_id_0;
            _use_must_join_player_id_1 = s._use_must_join_player_id_1;
            _use_must_join_player_id_2 = s._use_must_join_player_id_2;
            _use_must_join_player_id_3 = s._use_must_join_player_id_3;
            _use_must_join_player_id_4 = s._use_must_join_player_id_4;
            _taijyutsu_flag = s._taijyutsu_flag;
            _partial_flag = s._partial_flag;
            _use_must_join_weapon_sword = s._use_must_join_weapon_sword;
            _use_must_join_weapon_great_sword = s._use_must_join_weapon_great_sword;
            _use_must_join_weapon_axe = s._use_must_join_weapon_axe;
            _use_must_join_weapon_club = s._use_must_join_weapon_club;
            _use_must_join_weapon_fleuret = s._use_must_join_weapon_fleuret;
            _use_must_join_weapon_lance = s._use_must_join_weapon_lance;
            _use_must_join_weapon_bow = s._use_must_join_weapon_bow;
            _use_must_join_weapon_scimiter = s._use_must_join_weapon_scimiter;
            _use_must_join_jyutsu_souryu = s._use_must_join_jyutsu_souryu;
            _use_must_join_jyutsu_syuchou = s._use_must_join_jyutsu_syuchou;
            _use_must_join_jyutsu_byakko = s._use_must_join_jyutsu_byakko;
            _use_must_join_jyutsu_genbu = s._use_must_join_jyutsu_genbu;
            _use_must_join_jyutsu_sun = s._use_must_join_jyutsu_sun;
            _use_must_join_jyutsu_moon = s._use_must_join_jyutsu_moon;
            _free_fusion_flag = s._free_fusion_flag;
            _spell_fusion_flag = s._spell_fusion_flag;
            _critical_percent = s._critical_percent;
            _critical_correction_id = s._critical_correction_id;
        }

        // ==========================================================
        // 公開関数
        // ==========================================================

        /**
		 * スキルの名前を取得
		 * 
		 * int id スキルのID(0から)
		 */
        public string get_skill_name(int id)
        {
            // The tag written by setup picks the text sheet. The zero-based id is shifted to the
            // sheet's one-based row, so id 0 reads row 1. The id parameter is independent of
            // _kind_id. Any other tag, such as the -1 that BattleUnit.act_end checks for, returns
            // the literal string "-1".
            switch (_player_or_enemy_or_form)
            {
                case 0:
                    return MenuListText.GetText((int)MenuListText.Elements.MAGIC, id + 1);
                case 1:
                    return MenuListText.GetText((int)MenuListText.Elements.MAGIC_ENEMY, id + 1);
                case 2:
                    return MenuListText.GetText((int)MenuListText.Elements.KIND_FORMATION, id + 1);
                default:
                    return "-1";
            }
        }

        /// <summary>
        /// True only after an enemy setup whose row named a link (see the -1 shift in that
        /// overload).
        /// </summary>
        public bool can_mikiri
        {
            get
            {
                return _mikiri_skill_id != CANNOT_MIKIRI;
            }
        }

        /// <summary>
        /// Passes the training level id to PrivaRia.Math.is_out with bounds 6 and 11. For a
        /// formation skill the value passed is always 12.
        /// </summary>
        public bool is_waza
        {
            get
            {
                return PrivaRia.Math.is_out(_usable_skill_Lv_id, 6, 11);
            }
        }

        /// <summary>
        /// Each armor flag on the unit boosts only its matching level id: 9 with
        /// _genbu_power_up_flag, 10 with _sun_power_up_flag and 11 with _moon_power_up_flag.
        /// BattleUnit.equip_armor sets these flags from specific armor ids; for example, id 135 or
        /// 215 sets the first.
        /// </summary>
        public bool is_power_up_by_armor(BattleUnit u)
        {
            return (_usable_skill_Lv_id == 9 && u._genbu_power_up_flag) ||
               (_usable_skill_Lv_id == 10 && u._sun_power_up_flag) ||
               (_usable_skill_Lv_id == 11 && u._moon_power_up_flag);
        }
        /// <summary>
        /// Level ids are offset by 5 from chisou ids: level id 6 matches chisou 1, and level id 11
        /// matches chisou 6.
        /// </summary>
        public bool is_power_up_by_chisou(int chisou_id)
        {
            return _usable_skill_Lv_id - 5 == chisou_id;
        }
    }
}
