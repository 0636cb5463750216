/*
 * Stores a skill's per-use add-on effects as one value type. It holds 19 slayer flags, 14
 * bad-status flags, 8 stat-lowering amounts and 5 stat-raising amounts, and its constructor copies
 * all 46 arguments one to one into fields. get_slayer_bits folds the 19 slayer flags into a single
 * BattleLogic.judge_bit_slayer value by OR-ing one enum member per true flag. is_param_down looks
 * only at the 8 lowering amounts and reports whether their total is non-zero. Being a struct, each
 * copy is independent, and default(skill_add_eff) has every flag false and every amount 0.
 */
using UnityEngine;

namespace DataStruct.Skill
{
    /// <summary>
    /// 魔法可変効果構造体
    /// </summary>
    public struct skill_add_eff
    {
        /// <summary>
        /// 男効果
        /// </summary>
        public bool _slayer_male_flag;

        /// <summary>
        /// 女効果
        /// </summary>
        public bool _slayer_female_flag;

        /// <summary>
        /// アンデッド効果
        /// </summary>
        public bool _slayer_undead_flag;

        /// <summary>
        /// 亜人効果
        /// </summary>
        public bool _slayer_demi_human_flag;

        /// <summary>
        /// 獣効果
        /// </summary>
        public bool _slayer_beast_flag;

        /// <summary>
        /// 蛇効果
        /// </summary>
        public bool _slayer_snake_flag;

        /// <summary>
        /// 爬虫類効果
        /// </summary>
        public bool _slayer_reptiles_flag;

        /// <summary>
        /// 蛙効果
        /// </summary>
        public bool _slayer_frog_flag;

        /// <summary>
        /// 鳥効果
        /// </summary>
        public bool _slayer_bird_flag;

        /// <summary>
        /// 虫効果
        /// </summary>
        public bool _slayer_insect_flag;

        /// <summary>
        /// 植物効果
        /// </summary>
        public bool _slayer_plant_flag;

        /// <summary>
        /// 無機生物効果
        /// </summary>
        public bool _slayer_inorganic_creature_flag;

        /// <summary>
        /// 魚効果
        /// </summary>
        public bool _slayer_fish_flag;

        /// <summary>
        /// 水生生物効果
        /// </summary>
        public bool _slayer_aquatic_creature_flag;

        /// <summary>
        /// 亀効果
        /// </summary>
        public bool _slayer_turtle_flag;

        /// <summary>
        /// 悪魔効果
        /// </summary>
        public bool _slayer_devil_flag;

        /// <summary>
        /// 骨効果
        /// </summary>
        public bool _slayer_bone_flag;

        /// <summary>
        /// 土効果
        /// </summary>
        public bool _slayer_ground_spilit_flag;

        /// <summary>
        /// 火効果
        /// </summary>
        public bool _slayer_fire_spilit_flag;

        /// <summary>
        /// 即死効果
        /// </summary>
        public bool _bad_status_death_flag;

        /// <summary>
        /// 石化効果
        /// </summary>
        public bool _bad_status_stone_flag;

        /// <summary>
        /// 麻痺効果
        /// </summary>
        public bool _bad_status_paralysis_flag;

        /// <summary>
        /// 睡眠効果
        /// </summary>
        public bool _bad_status_sleep_flag;

        /// <summary>
        /// 盲目効果
        /// </summary>
        public bool _bad_status_blindness_flag;

        /// <summary>
        /// 混乱効果
        /// </summary>
        public bool _bad_status_confusion_flag;

        /// <summary>
        /// 猛毒効果
        /// </summary>
        public bool _bad_status_poison_flag;

        /// <summary>
        /// 行動不能効果
        /// </summary>
        public bool _bad_status_stun_flag;

        /// <summary>
        /// 震え効果
        /// </summary>
        public bool _bad_status_shock_flag;

        /// <summary>
        /// 狂戦士効果
        /// </summary>
        public bool _bad_status_berserk_flag;

        /// <summary>
        /// 術システム変更効果
        /// </summary>
        public bool _bad_status_jyutsu_sensya_change_flag;

        /// <summary>
        /// 行動スタン効果
        /// </summary>
        public bool _bad_status_acter_stun_flag;

        /// <summary>
        /// 霞二段効果
        /// </summary>
        public bool _bad_status_kasumi_nidan_flag;

        /// <summary>
        /// 隠れる効果
        /// </summary>
        public bool _bad_status_hide_flag;

        /// <summary>
        /// 力低下
        /// </summary>
        public int _fall_strength;

        /// <summary>
        /// 器用低下
        /// </summary>
        public int _fall_dexterity;
        /// <summary>
        /// 敏捷低下
        /// </summary>
        public int _fall_agility;
        /// <summary>
        /// 体力低下
        /// </summary>
        public int _fall_endure;

        /// <summary>
        /// 知力低下
        /// </summary>
        public int _fall_force;

        /// <summary>
        /// 精神低下
        /// </summary>
        public int _fall_will;

        /// <summary>
        /// 魅力低下
        /// </summary>
        public int _fall_fascination;

        /// <summary>
        /// 物理防御低下
        /// </summary>
        public int _fall_physicdefense;

        /// <summary>
        /// 力上昇
        /// </summary>
        public int _rise_strength;

        /// <summary>
        /// 知力上昇
        /// </summary>
        public int _rise_force;

        /// <summary>
        /// 体力上昇
        /// </summary>
        public int _rise_endure;

        /// <summary>
        /// 敏捷上昇
        /// </summary>
        public int _rise_agility;

        /// <summary>
        /// 魔導防御上昇
        /// </summary>
        public int _rise_masicdefense;

        /// <summary>
        /// init。
        /// </summary>
        /// <param name="slayer_male_flag"></param>
        /// <param name="slayer_female_flag"></param>
        /// <param name="slayer_undead_flag"></param>
        /// <param name="slayer_demi_human_flag"></param>
        /// <param name="slayer_beast_flag"></param>
        /// <param name="slayer_snake_flag"></param>
        /// <param name="slayer_reptiles_flag"></param>
        /// <param name="slayer_frog_flag"></param>
        /// <param name="slayer_bird_flag"></param>
        /// <param name="slayer_insect_flag"></param>
        /// <param name="slayer_plant_flag"></param>
        /// <param name="slayer_inorganic_creature_flag"></param>
        /// <param name="slayer_fish_flag"></param>
        /// <param name="slayer_aquatic_creature_flag"></param>
        /// <param name="slayer_turtle_flag"></param>
        /// <param name="slayer_devil_flag"></param>
        /// <param name="slayer_bone_flag"></param>
        /// <param name="slayer_ground_spilit_flag"></param>
        /// <param name="slayer_fire_spilit_flag"></param>
        /// <param name="bad_status_death_flag"></param>
        /// <param name="bad_status_stone_flag"></param>
        /// <param name="bad_status_paralysis_flag"></param>
        /// <param name="bad_status_sleep_flag"></param>
        /// <param name="bad_status_blindness_flag"></param>
        /// <param name="bad_status_confusion_flag"></param>
        /// <param name="bad_status_poison_flag"></param>
        /// <param name="bad_status_stun_flag"></param>
        /// <param name="bad_status_shock_flag"></param>
        /// <param name="bad_status_berserk_flag"></param>
        /// <param name="bad_status_jyutsu_sensya_change_flag"></param>
        /// <param name="bad_status_acter_stun_flag"></param>
        /// <param name="bad_status_kasumi_nidan_flag"></param>
        /// <param name="bad_status_hide_flag"></param>
        /// <param name="fall_strength"></param>
        /// <param name="fall_dexterity"></param>
        /// <param name="fall_agility"></param>
        /// <param name="fall_endure"></param>
        /// <param name="fall_force"></param>
        /// <param name="fall_will"></param>
        /// <param name="fall_fascination"></param>
        /// <param name="fall_physicdefense"></param>
        /// <param name="rise_strength"></param>
        /// <param name="rise_force"></param>
        /// <param name="rise_endure"></param>
        /// <param name="rise_agility"></param>
        /// <param name="rise_masicdefense"></param>
        public skill_add_eff(
            bool slayer_male_flag,
            bool slayer_female_flag,
            bool slayer_undead_flag,
            bool slayer_demi_human_flag,
            bool slayer_beast_flag,
            bool slayer_snake_flag,
            bool slayer_reptiles_flag,
            bool slayer_frog_flag,
            bool slayer_bird_flag,
            bool slayer_insect_flag,
            bool slayer_plant_flag,
            bool slayer_inorganic_creature_flag,
            bool slayer_fish_flag,
            bool slayer_aquatic_creature_flag,
            bool slayer_turtle_flag,
            bool slayer_devil_flag,
            bool slayer_bone_flag,
            bool slayer_ground_spilit_flag,
            bool slayer_fire_spilit_flag,
            bool bad_status_death_flag,
            bool bad_status_stone_flag,
            bool bad_status_paralysis_flag,
            bool bad_status_sleep_flag,
            bool bad_status_blindness_flag,
            bool bad_status_confusion_flag,
            bool bad_status_poison_flag,
            bool bad_status_stun_flag,
            bool bad_status_shock_flag,
            bool bad_status_berserk_flag,
            bool bad_status_jyutsu_sensya_change_flag,
            bool bad_status_acter_stun_flag,
            bool bad_status_kasumi_nidan_flag,
            bool bad_status_hide_flag,
            int fall_strength,
            int fall_dexterity,
            int fall_agility,
            int fall_endure,
            int fall_force,
            int fall_will,
            int fall_fascination,
            int fall_physicdefense,
            int rise_strength,
            int rise_force,
            int rise_endure,
            int rise_agility,
            int rise_masicdefense)
        {
            // Every field of the struct is assigned in this body; in C# before version 11, a
            // struct constructor that leaves any field unassigned does not compile. All 33 flags
            // share type bool and all 13 amounts share type int, so swapping two neighbouring
            // arguments at a call site still compiles but silently sets the wrong effect.
            _slayer_male_flag = slayer_male_flag;
            _slayer_female_flag = slayer_female_flag;
            _slayer_undead_flag = slayer_undead_flag;
            _slayer_demi_human_flag = slayer_demi_human_flag;
            _slayer_beast_flag = slayer_beast_flag;
            _slayer_snake_flag = slayer_snake_flag;
            _slayer_reptiles_flag = slayer_reptiles_flag;
            _slayer_frog_flag = slayer_frog_flag;
            _slayer_bird_flag = slayer_bird_flag;
            _slayer_insect_flag = slayer_insect_flag;
            _slayer_plant_flag = slayer_plant_flag;
            _slayer_inorganic_creature_flag = slayer_inorganic_creature_flag;
            _slayer_fish_flag = slayer_fish_flag;
            _slayer_aquatic_creature_flag = slayer_aquatic_creature_flag;
            _slayer_turtle_flag = slayer_turtle_flag;
            _slayer_devil_flag = slayer_devil_flag;
            _slayer_bone_flag = slayer_bone_flag;
            _slayer_ground_spilit_flag = slayer_ground_spilit_flag;
            _slayer_fire_spilit_flag = slayer_fire_spilit_flag;
            // From here on, the bad-status flags are only stored; neither get_slayer_bits nor
            // is_param_down reads them, so changing them affects only code that reads these fields
            // directly.
            _bad_status_death_flag = bad_status_death_flag;
            _bad_status_stone_flag = bad_status_stone_flag;
            _bad_status_paralysis_flag = bad_status_paralysis_flag;
            _bad_status_sleep_flag = bad_status_sleep_flag;
            _bad_status_blindness_flag = bad_status_blindness_flag;
            _bad_status_confusion_flag = bad_status_confusion_flag;
            _bad_status_poison_flag = bad_status_poison_flag;
            _bad_status_stun_flag = bad_status_stun_flag;
            _bad_status_shock_flag = bad_status_shock_flag;
            _bad_status_berserk_flag = bad_status_berserk_flag;
            _bad_status_jyutsu_sensya_change_flag = bad_status_jyutsu_sensya_change_flag;
            _bad_status_acter_stun_flag = bad_status_acter_stun_flag;
            _bad_status_kasumi_nidan_flag = bad_status_kasumi_nidan_flag;
            _bad_status_hide_flag = bad_status_hide_flag;
            // These eight lowering amounts are exactly the fields that is_param_down adds
            // together; a new lowering field would have to be added to that sum as well to be
            // counted.
            _fall_strength = fall_strength;
            _fall_dexterity = fall_dexterity;
            _fall_agility = fall_agility;
            _fall_endure = fall_endure;
            _fall_force = fall_force;
            _fall_will = fall_will;
            _fall_fascination = fall_fascination;
            _fall_physicdefense = fall_physicdefense;
            // The raising amounts are not part of is_param_down, so a value whose only non-zero
            // fields are rises, for example _rise_strength = 10, still makes is_param_down return
            // false.
            _rise_strength = rise_strength;
            _rise_force = rise_force;
            _rise_endure = rise_endure;
            _rise_agility = rise_agility;
            _rise_masicdefense = rise_masicdefense;
        }

        /// <summary>
        /// スレイヤー種別を取得。
        /// </summary>
        /// <returns></returns>
        public BattleLogic.judge_bit_slayer get_slayer_bits()
        {
            // Starting at 0 means a struct with every slayer flag false returns the enum with
            // numeric value 0. Each following line ORs in one enum member only when its flag is
            // true, so the line order does not change the result.
            int add_bits = 0;
            // Worked example: with only _slayer_male_flag and _slayer_undead_flag true, add_bits
            // ends as (int)MALE | (int)UNDEAD and every other line contributes 0.
            add_bits |= this._slayer_male_flag ? (int)(BattleLogic.judge_bit_slayer.MALE) : 0;
            add_bits |= this._slayer_female_flag ? (int)(BattleLogic.judge_bit_slayer.FEMALE) : 0;
            add_bits |= this._slayer_undead_flag ? (int)(BattleLogic.judge_bit_slayer.UNDEAD) : 0;
            add_bits |= this._slayer_demi_human_flag ? (int)(BattleLogic.judge_bit_slayer.DEMI_HUMAN) : 0;
            add_bits |= this._slayer_beast_flag ? (int)(BattleLogic.judge_bit_slayer.BEAST) : 0;
            add_bits |= this._slayer_snake_flag ? (int)(BattleLogic.judge_bit_slayer.SNAKE) : 0;
            // The reptiles flag maps to the enum member spelled RAPTILES, so a search for REPTILES
            // in BattleLogic.judge_bit_slayer will not find it.
            add_bits |= this._slayer_reptiles_flag ? (int)(BattleLogic.judge_bit_slayer.RAPTILES) : 0;
            add_bits |= this._slayer_frog_flag ? (int)(BattleLogic.judge_bit_slayer.FROG) : 0;
            add_bits |= this._slayer_bird_flag ? (int)(BattleLogic.judge_bit_slayer.BIRD) : 0;
            add_bits |= this._slayer_insect_flag ? (int)(BattleLogic.judge_bit_slayer.INSECT) : 0;
            add_bits |= this._slayer_plant_flag ? (int)(BattleLogic.judge_bit_slayer.PLANT) : 0;
            add_bits |= this._slayer_inorganic_creature_flag ? (int)(BattleLogic.judge_bit_slayer.INORGANIC_CREATURE) : 0;
            add_bits |= this._slayer_fish_flag ? (int)(BattleLogic.judge_bit_slayer.FISH) : 0;
            add_bits |= this._slayer_aquatic_creature_flag ? (int)(BattleLogic.judge_bit_slayer.AQUATIC_CREATURE) : 0;
            add_bits |= this._slayer_turtle_flag ? (int)(BattleLogic.judge_bit_slayer.TURTLE) : 0;
            add_bits |= this._slayer_devil_flag ? (int)(BattleLogic.judge_bit_slayer.DEVIL) : 0;
            add_bits |= this._slayer_bone_flag ? (int)(BattleLogic.judge_bit_slayer.BONE) : 0;
            add_bits |= this._slayer_ground_spilit_flag ? (int)(BattleLogic.judge_bit_slayer.GROUND_SPILIT) : 0;
            // This is the last of the 19 slayer flags; a new slayer flag needs both a field and a
            // line here, or get_slayer_bits will never report it.
            add_bits |= this._slayer_fire_spilit_flag ? (int)(BattleLogic.judge_bit_slayer.FIRE_SPILIT) : 0;

            // Casting the combined int back to the enum type is legal in C# even when no single
            // named member has that exact value, so callers receive the full combination of set
            // bits.
            return (BattleLogic.judge_bit_slayer)add_bits;
        }

        /// <summary>
        /// バフかデバフかを調べる。
        /// </summary>
        /// <returns></returns>
        public bool is_param_down()
        {
            // Signed values can cancel out: with _fall_strength = 5 and _fall_agility = -5 and the
            // rest 0, the sum is 0 and the method returns false even though two fields are
            // non-zero. In the default unchecked context, a total that exceeds int range wraps
            // around instead of throwing, so very large amounts can also produce an unexpected
            // result.
            var sum = this._fall_strength +
                this._fall_dexterity +
                this._fall_agility +
                this._fall_endure +
                this._fall_force +
                this._fall_will +
                this._fall_fascination +
                this._fall_physicdefense;
            // 上がる系のバフの場合は0となるのでfalse、そうでなければデバフなのでtrueが返る。
            return !(sum == 0);
        }
    }

}
