/*
 * Exposes static helpers that pass an achievement number unchanged to SteamAchievement.Instance to
 * unlock or clear it, and lists the achievements as an enum. The component holds no state of its
 * own, so both helpers rely on SteamAchievement.Instance being non-null when called.
 */
using UnityEngine;

class AchivementManager : MonoBehaviour
{
    public AchivementManager()
    {
    }

    private void Awake()
    {
        if (SteamAchievement.Instance == null)
        {
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// Passes arch_no straight through with no range check, so the number means whatever
    /// SteamAchievement.Instance makes of it.
    /// </summary>
    public static void UnlockAchievement(int arch_no)
    {
        SteamAchievement.Instance.UnlockAchievement(arch_no);
    }

    public static void ClearAchievement(int arch_no)
    {
        SteamAchievement.Instance.ClearAchievement(arch_no);
    }

    /// <summary>
    /// Members take implicit values from 0 upward in declaration order, so OVERCOMING_DEATHS_REIGNS
    /// is 0, HEROES_OF_WORLD_TRADE is 40 and MAX is 41, the count of real entries.
    /// </summary>
    public enum eAchievement
    {
        OVERCOMING_DEATHS_REIGNS,
        HOMEWARD_BOUND,
        NOTHING_VENTURED_NOTHING_GAINED,
        THE_POWER_OF_CREATION,
        REMINISCING_BY_THE_OASIS,
        MONARCHY_OVER_ANARCHY,
        REIGN_OF_THE_NEW_KING,
        LOOSE_ENDS_AND_KNOTS,
        SWEET_FACADE,
        IN_SEARCH_OF_TALE_AND_SONG,
        GODDESS_OF_OLD_PIDONA,
        CLAUDIUS_LOYAL_VASSAL,
        SMITHING_KNOWS_NO_GENDER,
        YOUTH_WITH_A_DARK_PAST_AND_EYES,
        MYSTERIOUS_CAPED_CRUSADER,
        GREAT_HUNTSMAN_OF_THE_NORTH,
        SAY_NO_TO_THUGS,
        ONE_LEGGED_EX_PIRATE,
        LOST_LIMB_AND_YOUTH_RESTORED,
        A_MERCHANT_OF_GREAT_AMBITION,
        ARCHER_OF_THE_GREAT_PLAINS,
        GENERAL_OF_GEN_CASTLE,
        THE_OLD_MISTRESS_OF_SORYU_MAGIC,
        INHABITANT_OF_WORLDS_END_ISLAND,
        MISCHIEVOUS_FOREST_FAIRY,
        WARRIOR_OF_RASHKUTA,
        WHERE_NO_SNOWMAN_HAS_GONE,
        THE_FACE_OF_GENBU_MAGIC,
        ACOLYTE_OF_THE_ARCHLORD,
        HOLY_GRAIL_IN_UNHOLY_HANDS,
        WORLDS_GREATEST_WORKSHOP,
        DEMON_WARLORD_DEFEATED,
        INFERNAL_DEMON_DEFEATED,
        SEA_DEMON_DEFEATED,
        DRACO_DEMON_DEFEATED,
        DUEL_IN_THE_OPEN_SKIES,
        CATCHING_THE_MASTERMIND,
        PRAISE_BE_TO_DEATH,
        EMBODIMENT_OF_DESTRUCTION,
        DEMONIC_WINGS_OF_MONSTROSITY,
        HEROES_OF_WORLD_TRADE,
        MAX
    }
}
