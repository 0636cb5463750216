/*
 * Hit-value formulas for inflicting bad statuses, each a plain unclamped sum of a base rate and
 * the user's stats.
 */
using UnityEngine;
using System.Linq;

namespace BattleLogic
{
    public class bad_status_hit_judge
    {
        public bad_status_hit_judge() { }

        //炎毒・炎戒・霜薙・木口・怪光・宝眼・果毒・マヒ・封印系
        public int basic(
            int base_hit,
            int skill_and_spell_Lv,
            int will
        )
        {
            // Level counts at half with integer division: base 30, level 5 and will 10 give 30 + 2
            // + 10 = 42.
            int hit = base_hit + skill_and_spell_Lv / 2 + will;
            return hit;
        }

        //石化・死封・足払い
        public int stone_death_ashibarai(
            int base_hit,
            int will
        )
        {
            return base_hit + will;
        }

        //HP割り合いダメージ
        public int hp_percentage_damage(
            int base_hit,
            int C,
            int will
        )
        {
            return base_hit + C / 2 + will;
        }

        // 魅力の差による命中補正
        public int fascination_skill(
            int base_hit,
            int fascination,
            int target_fascination
        )
        {
            // Only a charm lead helps, at 2 per point: 12 against 9 adds 6, while a lower charm
            // adds 0 rather than a penalty.
            int hit = base_hit +
                Mathf.Max(fascination - target_fascination, 0) * 2;
            return hit;
        }


    }
}
