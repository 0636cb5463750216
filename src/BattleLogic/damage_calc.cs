/*
 * Damage and heal formulas for each skill family. Each public wrapper calls its calc_ helper for
 * the stat part and adds the caller's random_value. It then scales by reduce_percent with
 * truncation and subtracts reduce_value; counter and hp_heal skip both steps. Nothing clamps the
 * results, so a large reduce_value can return a negative number. All arithmetic is int with
 * left-to-right truncating division, which the examples follow.
 */
using UnityEngine;
using System.Linq;

namespace BattleLogic
{
    public class damage_calc
    {
        public damage_calc() { }

        /*武器攻撃系*/
        public int weapon_basic(
            int base_power,
            int skill_active_num,
            int skill_grow,
            int C,
            int affect_param,
            int affect_param_bonus,
            float atk_per_def,
            float reduce_percent,
            int reduce_value,
            int random_value
            )
        {
            // The random value is added before scaling, so the reduction shrinks it as well.
            int dmg = calc_weapon_basic(
                base_power, skill_active_num, skill_grow, C,
                affect_param, affect_param_bonus, atk_per_def) +
                random_value;

            // A stat part of 266 plus random 5 is 271. At 0.5 that truncates to 135, and a
            // reduce_value of 10 leaves 125.
            return (int)(dmg * reduce_percent) - reduce_value;
        }

        /*地震*/
        public int earth_quake_skill(
            int base_power,
            int skill_grow,
            int C,
            int strength,
            int weapon_power,
            int weapon_weight,
            float reduce_percent,
            int reduce_value,
            int random_value
            )
        {
            int weapon = calc_earth_quake_skill(
                base_power,
                skill_grow,
                C,
                strength,
                weapon_power,
                weapon_weight
                ) +
                random_value;
            return (int)(weapon * reduce_percent) - reduce_value;
        }

        /*凛気の浸食*/
        public int endure_skill(
            int base_power,
            int hit_correction,
            int skill_grow,
            int C,
            int endure,
            int attacker_max_hp,
            int attacker_hp,
            float reduce_percent,
            int reduce_value,
            int random_value
            )
        {
            int endure_skill = calc_endure_skill(
                base_power, hit_correction, skill_grow, C,
                endure, attacker_max_hp, attacker_hp) +
                random_value;

            return (int)(endure_skill * reduce_percent) - reduce_value;
        }

        /*HP割り合いダメージ*/
        public int hp_percentage_damage(
            int target_max_hp,
            int skill_grow,
            float reduce_percent,
            int reduce_value,
            int random_value
            )
        {
            int hp = calc_hp_percentage_damage(target_max_hp, skill_grow) +
                random_value;
            return (int)(hp * reduce_percent) - reduce_value;
        }


        /*カウンター*/
        public int counter(
            int skill_grow,
            int C,
            int dexterity,
            int weapon_power,
            int random_value
        )
        {
            // Counter damage only adds the random value; no percent or flat reduction is applied.
            return calc_counter(skill_grow, C, dexterity, weapon_power) +
                random_value;
        }

        /*魔法剣*/
        public int magic_weapon(
            int hit_percent,
            int use_cost,
            int base_power,
            int skill_active_num,
            int skill_grow,
            int C,
            int force,
            int force_bonus,
            float atk_per_def,
            float reduce_percent,
            int reduce_value,
            int random_value
        )
        {
            int dmg = calc_magic_weapon(
                hit_percent, use_cost, base_power, skill_active_num, skill_grow, C,
                force, force_bonus, atk_per_def) +
                random_value;

            return (int)(dmg * reduce_percent) - reduce_value;
        }


        /*HP回復*/
        public int hp_heal(
            int skill_grow,
            int C,
            int force,
            int target_max_hp,
            int random_value
            )
        {
            // Healing takes no reduction, and calc_hp_heal draws a second random amount of its
            // own.
            return calc_hp_heal(skill_grow, C, force, target_max_hp) + random_value;
        }


        /*気力*/
        public int will_skill(
            int hit_correction,
            int base_power,
            int skill_grow,
            int will,
            int attacker_max_hp,
            int attacker_current_hp,
            float reduce_percent,
            int reduce_value,
            int random_value
        )
        {
            int willSkill = calc_will_skill(hit_correction, base_power, skill_grow, will, attacker_max_hp, attacker_current_hp) +
                random_value;
            return (int)(willSkill * reduce_percent) - reduce_value;
        }


        /*組み付き通常*/
        public int wrestle_basic(
            int base_power,
            int skill_active_num,
            int skill_grow,
            int C,
            int strength,
            int strength_bonus,
            int agility,
            float reduce_percent_grapple,
            int reduce_value,
            int random_value
            )
        {
            int dmg = calc_wrestle_basic
                (base_power, skill_active_num, skill_grow, C,
                strength, strength_bonus, agility) + random_value;

            // Grapple damage is scaled by reduce_percent_grapple, in the slot where the other
            // wrappers use reduce_percent.
            return (int)(dmg * reduce_percent_grapple) - reduce_value;
        }


        //怪力・地撃ち
        public int throw_skill(
            int base_power,
            int skill_grow,
            int C,
            int target_endure,
            int skill_and_spell_Lv,
            float reduce_percent,
            int reduce_value,
            int random_value
            )
        {
            int dmg = calc_throw_skill(base_power, skill_grow, C, target_endure, skill_and_spell_Lv) +
                random_value;
            return (int)(dmg * reduce_percent) - reduce_value;
        }


        /*魔法全般*/
        public int spell_basic(
            int base_power,
            int skill_grow,
            int C,
            int force,
            int force_bonus,
            float reduce_percent,
            int reduce_value,
            int random_value
            )
        {
            int dmg = calc_spell_basic(base_power, skill_grow, C, force, force_bonus) +
                random_value;
            return (int)(dmg * reduce_percent) - reduce_value;
        }

        /*風皇全般(暗黒風を除く)*/
        public int windaato(
            int base_power,
            int skill_grow,
            int add_eff,
            int skill_and_spell_Lv,
            int C,
            int force,
            float reduce_percent,
            int reduce_value,
            int random_value
            )
        {
            int dmg = calc_windaato(base_power, skill_grow, add_eff, skill_and_spell_Lv, C, force) +
                random_value;

            return (int)(dmg * reduce_percent) - reduce_value;
        }
        //吸収
        public int suction(
            int base_power,
            int skill_grow,
            int C,
            int force,
            float reduce_percent,
            int reduce_value,
            int random_value
            )
        {
            int dmg = calc_suction(base_power, skill_grow, C, force) +
                random_value;

            return (int)(dmg * reduce_percent) - reduce_value;
        }

        // アイテムグラ
        public int item(
            int base_power,
            int skill_grow,
            int force_bonus,
            int attacker_max_hp,
            float reduce_percent,
            int reduce_value,
            int random_value_by_force
        )
        {
            // random_value_by_force enters exactly as random_value does in the other wrappers.
            int dmg = calc_item(base_power, skill_grow, force_bonus, attacker_max_hp) +
                random_value_by_force;
            return (int)(dmg * reduce_percent) - reduce_value;
        }

        // 武器の威力と防御の差
        public int atk_per_def(int weapon_power, int defense)
        {
            // Defense counts at half and the gap floors at 0: power 40 against defense 30 gives 40
            // - 15 = 25. The int result fits the float atk_per_def parameter of the weapon
            // formulas.
            return Mathf.Max(weapon_power - defense / 2, 0);
        }


        /*武器攻撃等で共通の計算式*/
        public int calc_weapon_basic(
            int base_power, 
            int skill_active_num, 
            int skill_grow, 
            int C, 
            int affect_param, 
            int affect_param_bonus, 
            float atk_per_def)
        {
            // The stat term is ((affect*8 + 50 - C) * C / 32) * grow, divided before the grow
            // multiply. Base 10, 1 activation, grow 2, C 10, affect 20, bonus 5 and atk 12.0 give
            // 40 + 62*2 = 124 + (int)(12*17)/2 = 102, for 266.
            int damage = base_power * 4 * skill_active_num +
                (affect_param * 8 + (50 - C)) * C / 32 * skill_grow +
                ((int)(atk_per_def * (C + affect_param_bonus + skill_grow))) / 2;

            return damage;
        }

        /*地震*/
        int calc_earth_quake_skill(
            int base_power, 
            int skill_grow, 
            int C, 
            int strength,
            int weapon_power, 
            int weapon_weight)
        {
            // strength / 1 leaves strength unchanged. The last term counts only strength above
            // twice the weight. Base 10, grow 2, C 8, strength 30, power 20 and weight 5 give 40 +
            // 50*8/4 = 100 + 20*5*8*2/8 = 200, for 340.
            int damage = base_power * 4 +
                (weapon_power + strength / 1) * C / 4 +
                Mathf.Max(strength - weapon_weight * 2, 0) * weapon_weight * C * skill_grow / 8;

            return damage;
        }

        /*凛気の浸食*/
        int calc_endure_skill(
            int base_power,
            int hit_correction,
            int skill_grow,
            int C,
            int endure,
            int attacker_max_hp,
            int attacker_hp)
        {
            // Current HP is cut to sixteenths, multiplied by grow, then divided by 1 + max HP/64
            // before C. HP 320 of 640, grow 2, C 5, base 10, endure 20 and correction 3 give 40 +
            // (40/11 = 3)*5 + 60 = 115.
            int damage = base_power * 4 +
                ((attacker_hp / 16 * skill_grow) /
                (1 + attacker_max_hp / 64)) * C +
                endure * hit_correction;

            return damage;
        }
        
        /*HP割り合いダメージ*/
        int calc_hp_percentage_damage(int target_max_hp, int skill_grow)
        {
            // Divides before multiplying: 800 max HP at grow 3 gives 100*3 = 300, and a max HP
            // under 8 gives 0.
            int damage = target_max_hp / 8 * skill_grow;
            return damage;
        }


        /*カウンター*/
        int calc_counter(int skill_grow, int C, int dexterity, int weapon_power)
        {
            // Dexterity 20, weapon 30, C 4 and grow 2 give (20 + 15)*4*2/2 = 140.
            return (dexterity + weapon_power / 2) * C * skill_grow / 2;
        }

        /*魔法剣*/
        int calc_magic_weapon(
            int hit_percent,
            int use_cost,
            int base_power,
            int skill_active_num,
            int skill_grow,
            int C,
            int force,
            int force_bonus,
            float atk_per_def
        )
        {
            // 1 * 16 * 2 is 32, as in calc_weapon_basic. Here, though, the atk term is halved in
            // float before truncation, and a hit_percent * use_cost term is added in front.
            int damage = hit_percent * use_cost +
                base_power * 4 +
                (force * 8 + (50 - C)) * C / (1 * 16 * 2) * skill_grow +
                (int)(atk_per_def * (C + force_bonus + skill_grow) / 2.0f);

            return damage;
        }

        /*HP回復*/
        int calc_hp_heal(int skill_grow, int C, int force, int target_max_hp)
        {
            // Sys.Rand(0, force + 1) adds a random bonus based on force inside the grow multiply.
            // Target max HP/8 is then added once, outside it.
            int damage = (force + Sys.Rand(0, force + 1) + C) * skill_grow + target_max_hp / 8;
            return damage;
        }


        /*気力*/
        int calc_will_skill(
            int hit_percent,
            int base_power,
            int skill_grow,
            int will,
            int attacker_max_hp,
            int attacker_current_hp
        )
        {
            // Scales with missing HP, so at full HP only will * hit_percent is left. Max 640,
            // current 320, grow 2, base 10, will 15 and correction 2 give 10*40/11 = 36, plus 30,
            // for 66.
            int willSkill =
                base_power * ((attacker_max_hp - attacker_current_hp) / 16 * skill_grow) /
                (1 + attacker_max_hp / 64) +
                will * hit_percent;
            return willSkill;
        }

        /*組み付き通常*/
        public int calc_wrestle_basic(
            int base_power,
            int skill_active_num,
            int skill_grow,
            int C,
            int strength,
            int strength_bonus,
            int agility
            )
        {
            // Strength and agility combine as a truncated square root: 36 and 25 give sqrt(900) =
            // 30, which is then multiplied by C and grow.
            int damage = base_power * 4 * skill_active_num +
                (int)Mathf.Sqrt(strength * agility) * C * skill_grow +
                strength_bonus * (C + skill_grow);
            return damage;
        }


        //怪力・地撃ち
        int calc_throw_skill(int base_power, int skill_grow, int C, int target_endure,
            int skill_and_spell_Lv)
        {
            // Level divided by grow sets the multiplier: base 10, C 6, level 8 and grow 3 give
            // 46*(8/3 + 1 = 3) = 138. Endurance above 15 times level adds 10*8 = 80, for 218.
            int dmg = (base_power * 4 + C) * (skill_and_spell_Lv / skill_grow + 1) +
                Mathf.Max(target_endure - 15, 0) * skill_and_spell_Lv;
            return dmg;
        }

        /*魔法用計算式*/
        public int calc_spell_basic(int base_power, int skill_grow, int C, int force, int force_bonus)
        {
            // Force 20, C 6, bonus 3, grow 2 and base 10 give 40 + 24*10*2/4 = 160.
            int dmg = base_power * 4 +
                (force + 4) * (C + force_bonus + 1) * skill_grow / 4;

            return dmg;
        }

        /*風皇用*/
        int calc_windaato(int base_power, int skill_grow, int add_eff, int skill_and_spell_Lv, int C, int force)
        {
            // The multiplier is level/(add_eff - 1) + 1: with add_eff 3 and level 8 it is 5. Force
            // 20, grow 2, C 6 and base 10 then give 40 + 46*5 = 270.
            int dmg = base_power * 4 + (force * skill_grow + C) * (skill_and_spell_Lv / (add_eff-1) + 1);
            return dmg;
        }

        int calc_suction(int base_power, int skill_grow, int C, int force)
        {
            // Force 20, C 6, grow 2 and base 10 give 40 + 240/4 = 100.
            return base_power * 4 + force * C * skill_grow / 4;
        }

        /*アイテムグラ用*/
        int calc_item(int base_power, int skill_grow, int force_bonus, int attacker_max_hp)
        {
            // Mathf.Max over one element returns that element, so the bracket reduces to max HP +
            // bonus*32. Max HP 500, bonus 2, grow 4 and base 10 give 40 + 564*4/4 = 604.
            int dmg = base_power * 4 + (999 - Mathf.Max(new int[] { 999 - attacker_max_hp }) + force_bonus * 32) * skill_grow / 4;
            return dmg;
        }
    }
}
