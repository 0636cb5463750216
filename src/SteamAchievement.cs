/*
 * Tracks Steam achievements through a single MonoBehaviour kept across scene loads. Once
 * SteamManager reports Steam initialized, OnEnable registers callbacks and Update requests current
 * stats until Steam accepts. OnUserStatsReceived marks stats valid and caches each achievement's
 * unlocked state; only then do unlocks reach Steam. Unlocks and clears set m_bStoreStats, and
 * Update calls StoreStats each frame until it succeeds. Steam identifies each achievement by its
 * enum member name.
 */
using System;
using Steamworks;
using UnityEngine;

public class SteamAchievement : MonoBehaviour
{
	/// <summary>
	/// Local cache of one achievement. m_bAchieved is read from Steam when stats arrive and flipped
	/// by unlock and clear, so a repeat of the same change skips Steam. Name and description are
	/// replaced by Steam's display values once stats arrive.
	/// </summary>
	private class Achievement_t
	{
		public SteamAchievement.Achievement m_eAchievementID;

		public string m_strName;

		public string m_strDescription;

		public bool m_bAchieved;

		public Achievement_t(SteamAchievement.Achievement achievementID, string name, string desc)
		{
			this.m_eAchievementID = achievementID;
			this.m_strName = name;
			this.m_strDescription = desc;
			this.m_bAchieved = false;
		}
	}

	/// <summary>
	/// Values 0–40 match m_Achievements indexes one for one, and MAX (41) has no entry.
	/// </summary>
	public enum Achievement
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

	private static SteamAchievement Inst = null;

	/// <summary>
	/// One entry per achievement in enum order, so m_Achievements[i] is achievement i. The
	/// "achieve_nn" strings are only initial names and are not what this class passes to Steam.
	/// </summary>
	private SteamAchievement.Achievement_t[] m_Achievements = new SteamAchievement.Achievement_t[]
	{
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.OVERCOMING_DEATHS_REIGNS, "achieve_00", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.HOMEWARD_BOUND, "achieve_01", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.NOTHING_VENTURED_NOTHING_GAINED, "achieve_02", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.THE_POWER_OF_CREATION, "achieve_03", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.REMINISCING_BY_THE_OASIS, "achieve_04", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.MONARCHY_OVER_ANARCHY, "achieve_05", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.REIGN_OF_THE_NEW_KING, "achieve_06", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.LOOSE_ENDS_AND_KNOTS, "achieve_07", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.SWEET_FACADE, "achieve_08", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.IN_SEARCH_OF_TALE_AND_SONG, "achieve_09", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.GODDESS_OF_OLD_PIDONA, "achieve_10", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.CLAUDIUS_LOYAL_VASSAL, "achieve_11", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.SMITHING_KNOWS_NO_GENDER, "achieve_12", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.YOUTH_WITH_A_DARK_PAST_AND_EYES, "achieve_13", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.MYSTERIOUS_CAPED_CRUSADER, "achieve_16", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.GREAT_HUNTSMAN_OF_THE_NORTH, "achieve_17", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.SAY_NO_TO_THUGS, "achieve_18", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.ONE_LEGGED_EX_PIRATE, "achieve_19", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.LOST_LIMB_AND_YOUTH_RESTORED, "achieve_20", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.A_MERCHANT_OF_GREAT_AMBITION, "achieve_21", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.ARCHER_OF_THE_GREAT_PLAINS, "achieve_22", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.GENERAL_OF_GEN_CASTLE, "achieve_23", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.THE_OLD_MISTRESS_OF_SORYU_MAGIC, "achieve_24", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.INHABITANT_OF_WORLDS_END_ISLAND, "achieve_25", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.MISCHIEVOUS_FOREST_FAIRY, "achieve_26", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.WARRIOR_OF_RASHKUTA, "achieve_27", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.WHERE_NO_SNOWMAN_HAS_GONE, "achieve_28", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.THE_FACE_OF_GENBU_MAGIC, "achieve_29", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.ACOLYTE_OF_THE_ARCHLORD, "achieve_30", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.HOLY_GRAIL_IN_UNHOLY_HANDS, "achieve_31", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.WORLDS_GREATEST_WORKSHOP, "achieve_32", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.DEMON_WARLORD_DEFEATED, "achieve_33", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.INFERNAL_DEMON_DEFEATED, "achieve_34", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.SEA_DEMON_DEFEATED, "achieve_35", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.DRACO_DEMON_DEFEATED, "achieve_36", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.DUEL_IN_THE_OPEN_SKIES, "achieve_37", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.CATCHING_THE_MASTERMIND, "achieve_38", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.PRAISE_BE_TO_DEATH, "achieve_39", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.EMBODIMENT_OF_DESTRUCTION, "achieve_40", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.DEMONIC_WINGS_OF_MONSTROSITY, "achieve_41", "Descript"),
		new SteamAchievement.Achievement_t(SteamAchievement.Achievement.HEROES_OF_WORLD_TRADE, "achieve_42", "Descript")
	};

	private CGameID m_GameID;

	/// <summary>
	/// True once RequestCurrentStats has accepted, or once Steam was found uninitialized; after
	/// that, Update stops requesting.
	/// </summary>
	private bool m_bRequestedStats;

	/// <summary>
	/// Set only by a successful stats callback for this game; unlocks are dropped while it is
	/// false.
	/// </summary>
	private bool m_bStatsValid;

	private bool m_bStoreStats;

	private float m_flGameFeetTraveled;

	private float m_ulTickCountGameStart;

	private double m_flGameDurationSeconds;

	private int m_nTotalGamesPlayed;

	private int m_nTotalNumWins;

	private int m_nTotalNumLosses;

	private float m_flTotalFeetTraveled;

	private float m_flMaxFeetTraveled;

	private float m_flAverageSpeed;

	/// <summary>
	/// Kept in fields so each registration lives as long as this component.
	/// </summary>
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;

	protected Callback<UserStatsStored_t> m_UserStatsStored;

	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	private bool flg_ResetAllStatus = false;

	/// <summary>
	/// With no instance, it creates a game object and adds the component. AddComponent runs Awake,
	/// which stores the component in Inst.
	/// </summary>
	public static SteamAchievement Instance
	{
		get
		{
			if (SteamAchievement.Inst == null)
			{
				GameObject gameObject = new GameObject("SteamAchievement");
				return gameObject.AddComponent<SteamAchievement>();
			}
			return SteamAchievement.Inst;
		}
	}

	/// <summary>
	/// A second instance destroys its whole game object, so one instance remains.
	/// </summary>
	private void Awake()
	{
		if (SteamAchievement.Inst != null)
		{
			UnityEngine.Object.DestroyObject(base.gameObject);
		}
		else
		{
			SteamAchievement.Inst = this;
			UnityEngine.Object.DontDestroyOnLoad(SteamAchievement.Inst);
		}
	}

	/// <summary>
	/// Without Steam, it registers nothing. Clearing both flags makes Update request stats again
	/// and blocks unlocks until fresh stats arrive.
	/// </summary>
	private void OnEnable()
	{
		if (!SteamManager.Initialized)
		{
			return;
		}
		this.m_GameID = new CGameID(SteamUtils.GetAppID());
		this.m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(new Callback<UserStatsReceived_t>.DispatchDelegate(this.OnUserStatsReceived));
		this.m_UserStatsStored = Callback<UserStatsStored_t>.Create(new Callback<UserStatsStored_t>.DispatchDelegate(this.OnUserStatsStored));
		this.m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(new Callback<UserAchievementStored_t>.DispatchDelegate(this.OnAchievementStored));
		this.m_bRequestedStats = false;
		this.m_bStatsValid = false;
	}

	public bool IsStatsValid()
	{
		return SteamManager.Initialized && this.m_bStatsValid;
	}

	/// <summary>
	/// arch indexes m_Achievements directly, so it must be 0–40. Calls made before Steam is
	/// initialized or before stats arrive are dropped, not queued.
	/// </summary>
	public void UnlockAchievement(int arch)
	{
		if (!SteamManager.Initialized)
		{
			return;
		}
		if (!this.m_bStatsValid)
		{
			return;
		}
		this.UnlockAchievement(this.m_Achievements[arch]);
	}

	/// <summary>
	/// Marks the unlock in Steam's local state; the next Update writes it.
	/// </summary>
	private void UnlockAchievement(SteamAchievement.Achievement_t achievement)
	{
		if (achievement.m_bAchieved)
		{
			return;
		}
		achievement.m_bAchieved = true;
		SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
		this.m_bStoreStats = true;
	}

	/// <summary>
	/// Ignores indexes at or past the end and entries not marked achieved. Every entry starts
	/// unachieved, so a clear before stats arrive does nothing.
	/// </summary>
	public void ClearAchievement(int arch)
	{
		if (arch >= this.m_Achievements.Length)
		{
			return;
		}
		SteamAchievement.Achievement_t achievement_t = this.m_Achievements[arch];
		if (!achievement_t.m_bAchieved)
		{
			return;
		}
		achievement_t.m_bAchieved = false;
		SteamUserStats.ClearAchievement(achievement_t.m_eAchievementID.ToString());
		this.m_bStoreStats = true;
	}

	/// <summary>
	/// Stats are requested each frame until RequestCurrentStats returns true. Without Steam, the
	/// flag is set anyway so requests stop. A failed StoreStats leaves m_bStoreStats set and is
	/// retried next frame.
	/// </summary>
	private void Update()
	{
		if (!this.m_bRequestedStats)
		{
			if (!SteamManager.Initialized)
			{
				this.m_bRequestedStats = true;
				return;
			}
			this.m_bRequestedStats = SteamUserStats.RequestCurrentStats();
		}
		if (this.m_bStoreStats)
		{
			bool flag = SteamUserStats.StoreStats();
			if (flag)
			{
				this.m_bStoreStats = false;
			}
		}
	}

	/// <summary>
	/// Only results for this game's ID count. On success, each entry's flag is read from Steam, and
	/// its name and description are refreshed where that read works; otherwise it only logs a
	/// warning. On failure, stats stay invalid and are not requested again until OnEnable runs.
	/// </summary>
	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized)
		{
			return;
		}
		if ((ulong)this.m_GameID == pCallback.m_nGameID)
		{
			if (pCallback.m_eResult == EResult.k_EResultOK)
			{
				Debug.Log("Received stats and achievements from Steam\n");
				this.m_bStatsValid = true;
				foreach (SteamAchievement.Achievement_t current in this.m_Achievements)
				{
					bool achievement = SteamUserStats.GetAchievement(current.m_eAchievementID.ToString(), out current.m_bAchieved);
					if (achievement)
					{
						current.m_strName = SteamUserStats.GetAchievementDisplayAttribute(current.m_eAchievementID.ToString(), "name");
						current.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(current.m_eAchievementID.ToString(), "desc");
					}
					else
					{
						Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + current.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
					}
				}
			}
			else
			{
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	/// <summary>
	/// On k_EResultInvalidParam, passes a built success result for this game to
	/// OnUserStatsReceived, reloading every cached flag from Steam. Other results are ignored.
	/// </summary>
	private void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		if ((ulong)this.m_GameID == pCallback.m_nGameID)
		{
			if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
			{
				UserStatsReceived_t pCallback2 = default(UserStatsReceived_t);
				pCallback2.m_eResult = EResult.k_EResultOK;
				pCallback2.m_nGameID = (ulong)this.m_GameID;
				this.OnUserStatsReceived(pCallback2);
			}
		}
	}

	private void OnAchievementStored(UserAchievementStored_t pCallback)
	{
	}

	/// <summary>
	/// Resets all stats and, through the true argument, achievements, at most once per instance.
	/// The cached m_bAchieved flags are left as they are.
	/// </summary>
	public void ResetAllStatus()
	{
		if (this.flg_ResetAllStatus)
		{
			return;
		}
		SteamUserStats.ResetAllStats(true);
		this.flg_ResetAllStatus = true;
	}
}
