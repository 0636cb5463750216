/*
 * Counter-attack hit values, raw and unclamped, for the general case and against an armed target.
 */
using UnityEngine;
using System.Linq;

namespace BattleLogic
{
    public class counter_judge
    {
        public counter_judge() { }

        /*カウンター共通*/
        public int basic(
            int skill_base_dodge,
            int skill_and_spell_Lv,
            int agility,
            int weapon_weight,
            int target_agility
        )
        {
            // Each weapon weight point cancels 4 agility, floored at 0 before target agility is
            // taken off: dodge 20, level 6, agility 30, weight 5 and target 12 give 20 + 3 + 10 -
            // 12 = 21.
            int hit = skill_base_dodge + skill_and_spell_Lv / 2 +
                Mathf.Max(agility - weapon_weight * 4, 0) - target_agility;
            return hit;
        }

        /*武器を持った相手に発動*/
        public int got_weapon(
            int dexterity,
            int skill_and_spell_Lv,
            int target_agility
        )
        {
            int hit = 20 + skill_and_spell_Lv / 4 + dexterity - target_agility;
            return hit;
        }
    }
}
