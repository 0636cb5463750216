/*
 * Decides whether a used skill becomes mastered (極意化) in this battle. exec passes the skill
 * through a fixed chain of refusals, then rolls the chance in is_got_gokui. On success it appends
 * the id to BattleWork.result_data_gokui. That list both caps successes at 4 per battle and blocks
 * a second success for the same id. All trace lines go to GameCore.m_battle._dm_skill.
 */
using UnityEngine;
using System.Linq;

namespace BattleLogic
{
    public class GokuiCalc
    {
        public GokuiCalc() { }

        /*極意化全般*/
        public bool exec(int skill_id, int use_waza_pt, bool gokui_well)
        {
            debug_monitor dm = GameCore.m_battle._dm_skill;

            // Ids that PrivaRia.Math.is_in places between 169 and 219 are refused silently, with
            // nothing written to the monitor.
            if (PrivaRia.Math.is_in(skill_id, 169, 219))
            { return false; }

            if (skill_id == 230)
            {
                dm.write("      フリーズバリア(カウンター) は、極意化できません。");
                return false;
            }

            // All refusals come before the roll, so a refused skill consumes no random draw.
            if (BattleWork.result_data_gokui.Count >= 4)
            {
                dm.write("      1戦闘に極意化できる上限 4 に達しています。");
                return false;
            }


            if (GameCore.m_partyWork.has_gokui(skill_id))
            {
                dm.write("      この技は、既に極意化済みです。");
                return false;
            }


            if (BattleWork.result_data_gokui.Contains(skill_id))
            {
                dm.write("      この技は、先ほど極意化に成功しています。");
                return false;
            }


            if (!is_got_gokui(use_waza_pt, gokui_well))
            {
                dm.write("      極意化 失敗");
                dm.push_indent();
                return false;
            }

            dm.write("      極意化 成功");
            dm.push_indent();
            BattleWork.result_data_gokui.Add(skill_id);
            return true;

        }

        /* 算出値 = 30 - 7 * 技Pt / 4 (極意の指輪で x1.5)、0..255 の乱数以上なら成功 */
        bool is_got_gokui(int use_waza_pt, bool gokui_well)
        {
            debug_monitor dm = GameCore.m_battle._dm_skill;

            dm.push_indent();
            dm.write("      ==================================");
            dm.write("      極意化判定 : ");
            dm.write("      ==================================");
            dm.write("      消費技Pt : " + use_waza_pt);

            // Integer math runs left to right: 4 pt gives 30 - 28/4 = 23, and the ring turns that
            // into 23*3/2 = 34. From 18 pt on, the value is below zero.
            int value = 30 - 7 * use_waza_pt / 4;

            if (gokui_well)
            {
                value *= 3;
                value /= 2;
                dm.write("      極意の指輪効果 x 1.5 " + value);
            }

            dm.write("      算出値 : " + value);

            int judge = Sys.Rand(0, 256);

            dm.write("       判定値   : "+judge);
            dm.write("      ==================================");
            dm.push_indent();
            // Success when the computed value is not below the drawn judge value.
            return (value >= judge);
        }

    }
}
