using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Runs whole frames of the booted game and fails on any exception that a behaviour throws.</summary>
static class SystemFrames
{
	public static void Run(int count)
	{
		var thrown = new List<Exception>();
		Action<Exception> old = PlayerLoop.exceptionHandler;
		PlayerLoop.exceptionHandler = thrown.Add;
		try
		{
			for (int i = 0; i < count; i++) PlayerLoop.RunFrame();
		}
		finally
		{
			PlayerLoop.exceptionHandler = old;
		}
		Assert.Empty(thrown);
	}

	public static void Until(Func<bool> done, int limit)
	{
		for (int i = 0; i < limit && !done(); i++) Run(1);
		Assert.True(done());
	}
}

public class SaveTests : IDisposable
{
	readonly string m_folder = Path.Combine(Path.GetTempPath(), "save-test-" + Guid.NewGuid().ToString("N")) + "/";
	readonly string m_oldFolder;
	readonly PartyWork m_party;
	readonly PlayerWork[] m_playerArray;
	readonly PlayerWork[] m_players;
	readonly SaveData.SaveDataOne[] m_summaries = SaveData.m_SaveData;
	readonly int m_summaryCount = SaveData.m_saveDataNum;
	readonly int m_slot = SaveData.m_CurrentSaveLoadSlot;
	readonly uint m_count = SaveData.m_saveCount;

	// Saves go to a temporary folder; the game's work and the load menu's summaries are put back after.
	public SaveTests()
	{
		GameBoot.Ensure();
		m_oldFolder = CommonSaveLoad.folderPath;
		CommonSaveLoad.folderPath = m_folder;
		m_party = GameCore.m_partyWork;
		m_playerArray = GameCore.m_playerWork;
		m_players = (PlayerWork[])m_playerArray.Clone();
		SaveData.m_SaveData = new SaveData.SaveDataOne[(int)SaveData.Slot.SlotMax];
	}

	public void Dispose()
	{
		CommonSaveLoad.folderPath = m_oldFolder;
		GameCore.m_partyWork = m_party;
		GameCore.m_playerWork = m_playerArray;
		Array.Copy(m_players, m_playerArray, m_players.Length);
		SaveData.m_SaveData = m_summaries;
		SaveData.m_saveDataNum = m_summaryCount;
		SaveData.m_CurrentSaveLoadSlot = m_slot;
		SaveData.m_saveCount = m_count;
		if (Directory.Exists(m_folder)) Directory.Delete(m_folder, true);
	}

	// The file object ends a frame after SaveData's own: both must be gone before the next save or load.
	static void Wait(int limit = 10)
	{
		SystemFrames.Until(() => !SaveData.IsCurrentSaveLoad() && !CommonSaveLoad.IsCurrentWriteRead(), limit);
	}

	static void Save(int slot)
	{
		SaveData.Save(slot);
		Wait();
	}

	[Fact]
	public void SavingASlotAndLoadingItBackRestoresThePartyAndThePlayers()
	{
		GameCore.m_partyWork._party_money = 12345;
		GameCore.m_playerWork[1]._hp = 77;
		Save(3);
		Assert.True(File.Exists(m_folder + "save_data3"));
		Assert.Equal(12345, SaveData.m_SaveData[3].m_partyWork._party_money);
		Assert.Equal(3, SaveData.m_CurrentSaveLoadSlot);

		GameCore.m_partyWork._party_money = 1;
		GameCore.m_playerWork[1]._hp = 1;
		SaveData.Load(3);
		Wait();
		Assert.Equal(12345, GameCore.m_partyWork._party_money);
		Assert.Equal(77, GameCore.m_playerWork[1]._hp);
	}

	[Fact]
	public void TheAutosaveLeavesTheSaveCountAndTheLatestManualSlotAlone()
	{
		Save(2);
		uint count = SaveData.m_saveCount;
		Save(0);
		Assert.True(File.Exists(m_folder + "save_data0"));
		Assert.Equal(count, SaveData.m_saveCount);
		Assert.Equal(2, SaveData.m_CurrentSaveLoadSlot);
	}

	[Fact]
	public void TheSlotSavedLastIsTheLatestOneWhenTheSummariesAreRebuilt()
	{
		Save(2);
		Save(1);
		SaveData.m_CurrentSaveLoadSlot = 0;
		SaveData.CreateSaveDataInfo();
		Wait(40);
		Assert.Equal(1, SaveData.m_CurrentSaveLoadSlot);
		Assert.NotNull(SaveData.m_SaveData[2]);
		Assert.Null(SaveData.m_SaveData[3]);
	}

	[Fact]
	public void ABrokenSaveFileIsDeletedAndLeavesTheGameAsItWas()
	{
		bool oldDialog = CommonSaveLoad.notErrorDialog;
		CommonSaveLoad.notErrorDialog = true;
		try
		{
			Directory.CreateDirectory(m_folder);
			File.WriteAllBytes(m_folder + "save_data5", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF });
			GameCore.m_partyWork._party_money = 4321;
			SaveData.Load(5);
			Wait();
			Assert.False(File.Exists(m_folder + "save_data5"));
			Assert.Same(m_party, GameCore.m_partyWork);
			Assert.Equal(4321, GameCore.m_partyWork._party_money);
		}
		finally
		{
			CommonSaveLoad.notErrorDialog = oldDialog;
		}
	}

	[Fact]
	public void TheSettingsFileKeepsTheVolumesAndKeysAcrossAWriteAndARead()
	{
		string oldPath = Application.persistentDataPath;
		Application.persistentDataPath = m_folder;
		Directory.CreateDirectory(m_folder);
		CommonWork work = GameCore.m_commonWork;
		byte[] before = work.GetSaveFile();
		try
		{
			work._bgm = 40;
			work._key[3] = before[12 + 4];
			work._key[4] = before[12 + 3];
			CommonWorkSaveLoad.Write();
			SystemFrames.Until(() => !CommonWorkSaveLoad.IsCurrentWriteRead(), 10);
			work._bgm = 100;
			work._key[3] = before[12 + 3];
			work._key[4] = before[12 + 4];
			CommonWorkSaveLoad.Read();
			SystemFrames.Until(() => !CommonWorkSaveLoad.IsCurrentWriteRead(), 10);
			Assert.Equal(40, work._bgm);
			Assert.Equal(before[12 + 4], work._key[3]);
			Assert.Equal(before[12 + 3], work._key[4]);
		}
		finally
		{
			work.SetLoadFile(before);
			Application.persistentDataPath = oldPath;
		}
	}
}

public class SoundTests
{
	[Fact]
	public void ASoundEffectPlaysUntilItIsStoppedAndIsThenDropped()
	{
		GameBoot.Ensure();
		CSound se = SoundManager.PlaySE("E_005.sab");
		Assert.NotNull(se);
		Assert.Null(SoundManager.PlaySE("E_005.sab"));
		SoundManager.Update();
		Assert.Equal(CSound.MODE.PLAY, se.GetMode());
		Assert.True(se.IsPlay());
		Assert.Same(se, SoundManager.m_SoundList_SE.GetPlayingSound("Sound/SE/E_005.sab"));

		SoundManager.StopSE();
		Assert.False(se.IsPlay());
		for (int i = 0; i < 3; i++) SoundManager.Update();
		Assert.DoesNotContain(se, SoundManager.m_SoundList_SE.m_SoundList);
	}

	[Fact]
	public void TheBgmPlaysAndANewOneReplacesIt()
	{
		GameBoot.Ensure();
		SoundManager.PlayBGM(44);
		SoundManager.Update();
		CSound bgm = SoundManager.m_SoundList_BGM.GetPlayingSound("Sound/BGM/BGM_044.sab");
		Assert.NotNull(bgm);
		Assert.True(bgm.IsPlay());
		Assert.Null(SoundManager.m_SoundList_BGM.AddSound("Sound/BGM/BGM_044.sab", false));

		SoundManager.PlayBGM(45);
		Assert.False(bgm.IsPlay());
		Assert.Single(SoundManager.m_SoundList_BGM.m_SoundList);
		SoundManager.StopBGM();
		SoundManager.Update();
	}

	[Fact]
	public void AFadingStopKeepsTheSoundAliveAndIgnoresALaterStop()
	{
		GameBoot.Ensure();
		CSound se = SoundManager.PlaySE("E_017.sab");
		SoundManager.Update();
		se.Stop(500);
		Assert.Equal(CSound.MODE.FADE_OUT, se.GetMode());
		se.Stop(0);
		Assert.Equal(CSound.MODE.FADE_OUT, se.GetMode());
		SoundManager.Update();
		Assert.Equal(CSound.MODE.END, se.GetMode());
	}
}

public class AchievementTests
{
	// AchivementManager is internal to the game: the script command s_unlockAchievement and the debug menu call it.
	static void Call(string method, int number)
	{
		typeof(SteamAchievement).Assembly.GetType("AchivementManager").GetMethod(method).Invoke(null, new object[] { number });
	}

	[Fact]
	public void UnlockingAnAchievementByItsNumberStoresItUnderItsNameAndClearingRemovesIt()
	{
		GameBoot.Ensure();
		SteamAchievement steam = SteamAchievement.Instance;
		SystemFrames.Run(1);
		Assert.True(steam.IsStatsValid());
		Type names = typeof(SteamAchievement).Assembly.GetType("AchivementManager+eAchievement");
		int max = (int)Enum.Parse(names, "MAX");
		Assert.Equal((int)SteamAchievement.Achievement.MAX, max);
		for (int i = 0; i < max; i++)
		{
			string name = Enum.GetName(names, i);
			Call("UnlockAchievement", i);
			Assert.True(Steamworks.SteamUserStats.GetAchievement(name, out bool achieved) && achieved, name);
			Call("ClearAchievement", i);
			Steamworks.SteamUserStats.GetAchievement(name, out achieved);
			Assert.False(achieved, name);
		}
	}
}

public class MassCombatTests
{
	static readonly List<string> s_confirm = new List<string> { "KeyButton0" };

	// Runs one mass combat from GameCore.MassCombatStart, as the script's battle command does, pressing the
	// confirm key every eighth frame, until the game is back on the field. The title menu is closed for
	// the battle (a battle starts from the field, where no menu is open) and opened again after it.
	// started runs on the first frame of the battle proper.
	static int Battle(int id, Action started = null)
	{
		GameBoot.Ensure();
		MenuManager menus = MenuManager.Instance;
		Assert.Equal(GameCore.State.TITLE, GameCore.m_state);
		int[] flags = (int[])GameCore.m_partyWork._flag_tbl.Clone();
		menus.MenuExit(GameCore.State.TITLE);
		menus.Update();
		try
		{
			GameCore.m_partyWork._flag_tbl[114] = 0;
			GameCore.MassCombatStart(0, id, -1);
			for (int frame = 0; frame < 20000 && GameCore.m_state != GameCore.State.FIELD; frame++)
			{
				Rewired.ReInput.SetPressed(frame % 8 == 0 ? s_confirm : new List<string>());
				bool init = GameCore.m_state == GameCore.State.MASSCOMBAT_INIT;
				SystemFrames.Run(1);
				if (init && GameCore.m_state == GameCore.State.MASSCOMBAT && started != null) started();
			}
			Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
			Assert.Null(GameCore.m_masscombat);
			return GameCore.m_partyWork._flag_tbl[114];
		}
		finally
		{
			Rewired.ReInput.SetPressed(new List<string>());
			GameCore.m_state = GameCore.State.TITLE;
			Array.Copy(flags, GameCore.m_partyWork._flag_tbl, flags.Length);
			menus.NextMenu(MMenu.MENU_ID.TITLE, false);
			SystemFrames.Until(() => menus.GetCurrentMenu()?.GetMenuType() == MMenu.MENU_ID.TITLE, 60);
		}
	}

	[Fact]
	public void TheUnitBytesAreCopiedHighBitFirstAndKeptForTheStoryBattles()
	{
		GameBoot.Ensure();
		int[] units = (int[])GameCore.m_partyWork._combat_unitflag.Clone();
		try
		{
			Array.Clear(GameCore.m_partyWork._combat_unitflag);
			GameCore.SetBank7EValue(64217, 0x81);
			GameCore.SetBank7EValue(64218, 0x40);
			int[] seen = null;
			int result = Battle(12, () => seen = (int[])GameCore.m_partyWork._combat_unitflag.Clone());
			Assert.True(result == 9 || result == 2, result.ToString());
			Assert.Equal(1, seen[0] & 1);
			Assert.Equal(0, seen[1] & 1);
			Assert.Equal(1, seen[7] & 1);
			Assert.Equal(0, seen[8] & 1);
			Assert.Equal(1, seen[9] & 1);
			Assert.Equal(0x81, GameCore.GetBank7EValue(64217, 0));
		}
		finally
		{
			Array.Copy(units, GameCore.m_partyWork._combat_unitflag, units.Length);
			GameCore.SetBank7EValue(64217, 0);
			GameCore.SetBank7EValue(64218, 0);
		}
	}
}

public class ContinueTests
{
	static MMenu.MENU_ID Open()
	{
		MenuBase menu = MenuManager.Instance.GetCurrentMenu();
		return menu == null ? MMenu.MENU_ID.NONE : menu.GetMenuType();
	}

	static void Press(string action, int frames = 40)
	{
		Program.Frames(frames, new Dictionary<int, List<string>> { { 1, new List<string> { action } } }, TextWriter.Null);
	}

	[Fact]
	public void AGameSavedOnTheFieldContinuesFromTheTitleOnTheSavedMapWithTheSavedParty()
	{
		// The boot first: it points the saves at the test run's folder, which is what is put back after.
		GameBoot.Ensure();
		SaveData.SaveDataOne[] summaries = (SaveData.SaveDataOne[])SaveData.m_SaveData.Clone();
		int slot = SaveData.m_CurrentSaveLoadSlot, count = SaveData.m_saveDataNum;
		string folder = CommonSaveLoad.folderPath;
		CommonSaveLoad.folderPath = Path.Combine(Path.GetTempPath(), "continue-test-" + Guid.NewGuid().ToString("N")) + "/";
		var thrown = new List<Exception>();
		Action<Exception> old = PlayerLoop.exceptionHandler;
		try
		{
			MenuTests.NewGame();
			BgMap.FloorInfo map = GameCore.m_field.m_floor_info;
			int x = GameCore.m_field.m_player.m_cell_x, y = GameCore.m_field.m_player.m_cell_y;
			GameCore.m_partyWork._party_money = 2468;
			// As the save check does: the field is stored into the party, then the slot is written.
			GameCore.Store();
			SaveData.Save(3);
			SystemFrames.Until(() => !SaveData.IsCurrentSaveLoad() && !CommonSaveLoad.IsCurrentWriteRead(), 10);
			GameCore.m_partyWork._party_money = 1;
			MenuTests.BackToTitle();
			PlayerLoop.exceptionHandler = thrown.Add;
			// The title's cursor starts on continue once a slot is saved, the load list on the slot saved last.
			Press("KeyButton0");
			Assert.Equal(MMenu.MENU_ID.LOAD_SELECT, Open());
			Press("KeyButton0");
			Assert.Equal(MMenu.MENU_ID.LOAD_CHECK, Open());
			Press("KeyUp", 2);
			Press("KeyButton0", 120);
			Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
			Assert.Equal(MMenu.MENU_ID.NONE, Open());
			Assert.Equal(2468, GameCore.m_partyWork._party_money);
			Assert.Equal(map.data_name, GameCore.m_field.m_floor_info.data_name);
			Assert.Equal((x, y), (GameCore.m_field.m_player.m_cell_x, GameCore.m_field.m_player.m_cell_y));
			Assert.Contains(GameCore.m_field.m_player, GameCore.m_field.m_npc);
			Program.Frames(30, new Dictionary<int, List<string>>(), TextWriter.Null);
			Assert.Empty(thrown);
		}
		finally
		{
			PlayerLoop.exceptionHandler = old;
			MenuTests.BackToTitle();
			if (Directory.Exists(CommonSaveLoad.folderPath)) Directory.Delete(CommonSaveLoad.folderPath, true);
			CommonSaveLoad.folderPath = folder;
			SaveData.m_SaveData = summaries;
			SaveData.m_CurrentSaveLoadSlot = slot;
			SaveData.m_saveDataNum = count;
		}
	}
}
