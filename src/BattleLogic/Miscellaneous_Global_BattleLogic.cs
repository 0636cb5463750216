/*
 * Declares shared battle identifiers: spell colors numbered 0 to 5 plus NONE, two level-kind enums
 * counting up from ZERO, and a struct of four independent boolean effect flags.
 */
using UnityEngine;
using MassCombat;
using BattleLogic;

namespace BattleLogic
{
    public enum spell_id_color
    {
        /// <summary>
        /// NONE is -1, outside the 0 to 5 range.
        /// </summary>
        NONE = -1,
        BYAKKO = 0,
        GENBU = 1,
        SYUCHOU = 2,
        SOURYU = 3,
        SUN = 4,
        MOON = 5
    }
    public enum kind_id_use_exec_level
    {
        /// <summary>
        /// Later members take successive values, so SWORD is 1 and FORM is 15.
        /// </summary>
        ZERO = 0,
        SWORD,
        G_SWORD,
        AXE,
        CLUB,
        RAPIER,
        SPEAR,
        SHOOT,
        WRESTLE,
        SOURYU,
        SYUCHOH,
        BYAKKO,
        GENBU,
        SUN,
        MOON,
        FORM
    }
    public enum kind_id_use_skill_level
    {
            ZERO = 0,
            SLASH,
            BEAT,
            THRUST,
            SHOOT,
            WRESTLE,
            SOURYU,
            SYUCHOH,
            BYAKKO,
            GENBU,
            SUN,
            MOON,
            GENERAL,
            NOT_USE
    }
    public struct surpport_effect
    {
        public bool hide;
        public bool shadow_servant;
        public bool ryuu_jin_kou_rin;
        public bool revive;
    };
}
