// Stand-in for Steamworks.NET and its SteamManager: the members the game calls. No network:
// one local signed-in user whose achievements live in memory for the run. Calls that Steam
// answers with a callback (RequestCurrentStats, StoreStats) succeed and call the registered
// Callback<T> delegates at once with k_EResultOK. The game language comes from the environment
// variable STEAM_LANGUAGE (default "english").
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Steam is always up.</summary>
public class SteamManager : MonoBehaviour
{
	public static bool Initialized { get { return true; } }
}

namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct CGameID
	{
		public ulong m_GameID;

		public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }

		public static explicit operator ulong(CGameID that) { return that.m_GameID; }
	}

	public struct CSteamID
	{
		public ulong m_SteamID;

		public CSteamID(ulong id) { m_SteamID = id; }

		public override string ToString() { return m_SteamID.ToString(); }
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		static readonly List<Callback<T>> s_registered = new List<Callback<T>>();
		readonly DispatchDelegate m_func;

		Callback(DispatchDelegate func) { m_func = func; }

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>(func);
			s_registered.Add(callback);
			return callback;
		}

		internal static void Post(T param)
		{
			foreach (Callback<T> callback in s_registered.ToArray())
			{
				callback.m_func(param);
			}
		}
	}

	public static class SteamUtils
	{
		/// <summary>Steamworks' example app id.</summary>
		public static AppId_t GetAppID() { return new AppId_t(480); }
	}

	public static class SteamUser
	{
		/// <summary>The local user: a fixed individual account id.</summary>
		public static CSteamID GetSteamID() { return new CSteamID(76561197960265729UL); }
	}

	public static class SteamApps
	{
		public static string GetCurrentGameLanguage()
		{
			return Environment.GetEnvironmentVariable("STEAM_LANGUAGE") ?? "english";
		}
	}

	public static class SteamUserStats
	{
		static readonly HashSet<string> s_achieved = new HashSet<string>();

		static ulong GameID { get { return (ulong)new CGameID(SteamUtils.GetAppID()); } }

		public static bool RequestCurrentStats()
		{
			Callback<UserStatsReceived_t>.Post(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool StoreStats()
		{
			Callback<UserStatsStored_t>.Post(new UserStatsStored_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = s_achieved.Contains(pchName);
			return true;
		}

		public static bool SetAchievement(string pchName) { s_achieved.Add(pchName); return true; }

		public static bool ClearAchievement(string pchName) { s_achieved.Remove(pchName); return true; }

		/// <summary>No display names are registered: always "".</summary>
		public static string GetAchievementDisplayAttribute(string pchName, string pchKey) { return string.Empty; }

		/// <summary>The user holds no stats; with bAchievementsToo the achievements are cleared.</summary>
		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (bAchievementsToo)
			{
				s_achieved.Clear();
			}
			return true;
		}
	}
}
