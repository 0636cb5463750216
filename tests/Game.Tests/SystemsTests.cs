/*
 * Tests of saving and loading, sound, achievements and the mass combat's unit flags, each run
 * against the game that GameBoot.Ensure or GameBoot.BackToTitle has started, with its static state
 * shared by every test. SaveTests sends saves to a fresh folder, catches exceptions thrown inside
 * frames in a list, and puts the game's work and the save summaries back in Dispose. Its tests
 * save or load, then run frames until both SaveData and the file object are idle, since each step
 * finishes over later frames. The other classes drive SoundManager, SteamAchievement through
 * reflection, and GameCore's bank bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : IDisposable
{
	/// <summary>
	/// The trailing slash matters: file paths are built by joining strings, as m_folder +
	/// "save_data3".
	/// </summary>
	readonly string m_folder = Path.Combine(Path.GetTempPath(), "save-test-" + Guid.NewGuid().ToString("N")) + "/";
	readonly string m_oldFolder;
	readonly PartyWork m_party;
	readonly PlayerWork[] m_playerArray;
	readonly PlayerWork[] m_players;
	/// <summary>
	/// These initializers run before the constructor body, so they read the save statics as they
	/// stand before GameBoot.Ensure is called.
	/// </summary>
	readonly SaveData.SaveDataOne[] m_summaries = SaveData.m_SaveData;
	readonly int m_summaryCount = SaveData.m_saveDataNum;
	readonly int m_slot = SaveData.m_CurrentSaveLoadSlot;
	readonly uint m_count = SaveData.m_saveCount;
	readonly List<Exception> m_thrown = new List<Exception>();
	readonly Action<Exception> m_handler = PlayerLoop.exceptionHandler;

	// Saves go to a temporary folder; the game's work and the load menu's summaries are put back after.
	public SaveTests()
	{
		GameBoot.Ensure();
		m_oldFolder = CommonSaveLoad.folderPath;
		CommonSaveLoad.folderPath = m_folder;
		m_party = GameCore.m_partyWork;
		m_playerArray = GameCore.m_playerWork;
		// A copy of the array's elements; Dispose copies them back into the same array object, so
		// references held elsewhere see the original entries again.
		m_players = (PlayerWork[])m_playerArray.Clone();
		// A fresh summary array sized to every slot, so saves made here do not fill the load
		// menu's real one.
		SaveData.m_SaveData = new SaveData.SaveDataOne[(int)SaveData.Slot.SlotMax];
		// Exceptions thrown during frames land in m_thrown, which every Wait asserts is empty.
		PlayerLoop.exceptionHandler = m_thrown.Add;
	}

	public void Dispose()
	{
		PlayerLoop.exceptionHandler = m_handler;
		CommonSaveLoad.folderPath = m_oldFolder;
		GameCore.m_partyWork = m_party;
		GameCore.m_playerWork = m_playerArray;
		Array.Copy(m_players, m_playerArray, m_players.Length);
		SaveData.m_SaveData = m_summaries;
		SaveData.m_saveDataNum = m_summaryCount;
		SaveData.m_CurrentSaveLoadSlot = m_slot;
		SaveData.m_saveCount = m_count;
		// The folder exists only if a test wrote something.
		if (Directory.Exists(m_folder)) Directory.Delete(m_folder, true);
	}

	// Runs frames until done, at most limit, none of them throwing.
	void Wait(Func<bool> done, int limit = 10)
	{
		Assert.True(GameBoot.Until(done, limit));
		Assert.Empty(m_thrown);
	}

	// The file object ends a frame after SaveData's own: both must be gone before the next save or load.
	void Wait(int limit = 10)
	{
		Wait(() => !SaveData.IsCurrentSaveLoad() && !CommonSaveLoad.IsCurrentWriteRead(), limit);
	}

	void Save(int slot)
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
		// Slot 3 becomes the file save_data3, and its summary is filled at once with the saved
		// party.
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
		// Slot 0 is the autosave: saving it leaves both the count and the latest slot as slot 2
		// set them.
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
		// Clearing the latest slot shows that the rebuild works it out from the files: slot 1,
		// saved last, wins over slot 2, and slot 3, never saved, has no summary.
		SaveData.m_CurrentSaveLoadSlot = 0;
		SaveData.CreateSaveDataInfo();
		// The rebuild reads every slot's file, so it gets more frames than a single save.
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
			// Bytes that cannot be read as a save.
			File.WriteAllBytes(m_folder + "save_data5", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF });
			GameCore.m_partyWork._party_money = 4321;
			SaveData.Load(5);
			Wait();
			Assert.False(File.Exists(m_folder + "save_data5"));
			// The party object is the same one, not a half-read replacement.
			Assert.Same(m_party, GameCore.m_partyWork);
			Assert.Equal(4321, GameCore.m_partyWork._party_money);
		}
		finally
		{
			CommonSaveLoad.notErrorDialog = oldDialog;
		}
	}

	[Fact]
	public void LoadingASlotWithNoFileEndsAndTheNextSaveIsWritten()
	{
		GameCore.m_partyWork._party_money = 4321;
		// The folder is new, so slot 6 has no file.
		SaveData.Load(6);
		Wait();
		Assert.Same(m_party, GameCore.m_partyWork);
		Assert.Equal(4321, GameCore.m_partyWork._party_money);
		Save(2);
		Assert.True(File.Exists(m_folder + "save_data2"));
	}

	[Fact]
	public void TheSettingsFileKeepsTheVolumesAndKeysAcrossAWriteAndARead()
	{
		string oldPath = Application.persistentDataPath;
		// The settings file is written under the test folder; the finally block restores the path.
		Application.persistentDataPath = m_folder;
		Directory.CreateDirectory(m_folder);
		CommonWork work = GameCore.m_commonWork;
		byte[] before = work.GetSaveFile();
		try
		{
			work._bgm = 40;
			// Puts the snapshot's bytes for keys 3 and 4 into each other's places, so the written
			// file differs from the first state and the read can be told apart.
			work._key[3] = before[12 + 4];
			work._key[4] = before[12 + 3];
			CommonWorkSaveLoad.Write();
			Wait(() => !CommonWorkSaveLoad.IsCurrentWriteRead());
			work._bgm = 100;
			work._key[3] = before[12 + 3];
			work._key[4] = before[12 + 4];
			CommonWorkSaveLoad.Read();
			Wait(() => !CommonWorkSaveLoad.IsCurrentWriteRead());
			Assert.Equal(40, work._bgm);
			Assert.Equal(before[12 + 4], work._key[3]);
			Assert.Equal(before[12 + 3], work._key[4]);
		}
		finally
		{
			// Restores the volumes and keys from the snapshot taken before the test.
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
		// While E_005 is in the effect list, a second play of the same file returns null.
		Assert.Null(SoundManager.PlaySE("E_005.sab"));
		// The sound reaches PLAY mode only after an update.
		SoundManager.Update();
		Assert.Equal(CSound.MODE.PLAY, se.GetMode());
		Assert.True(se.IsPlay());
		Assert.Same(se, SoundManager.m_SoundList_SE.GetPlayingSound("Sound/SE/E_005.sab"));

		SoundManager.StopSE();
		Assert.False(se.IsPlay());
		// Stopped sounds leave the list on a later update, not when they are stopped.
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
		// AddSound refuses a file that is already in the list.
		Assert.Null(SoundManager.m_SoundList_BGM.AddSound("Sound/BGM/BGM_044.sab", false));

		SoundManager.PlayBGM(45);
		// A new BGM stops the old one and takes its place, so the list holds one entry.
		Assert.False(bgm.IsPlay());
		Assert.Single(SoundManager.m_SoundList_BGM.m_SoundList);
		// Stops the BGM so that it does not carry into other tests.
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
		// Once a fade-out has begun, an immediate stop does not change it; the next update ends
		// the sound.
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
		// Looks up a static method taking one int on that type and invokes it with the number.
		typeof(SteamAchievement).Assembly.GetType("AchivementManager").GetMethod(method).Invoke(null, new object[] { number });
	}

	[Fact]
	public void UnlockingAnAchievementByItsNumberStoresItUnderItsNameAndClearingRemovesIt()
	{
		GameBoot.Ensure();
		SteamAchievement steam = SteamAchievement.Instance;
		// One frame passes before the stats are valid.
		GameBoot.Run(1);
		Assert.True(steam.IsStatsValid());
		Type names = typeof(SteamAchievement).Assembly.GetType("AchivementManager+eAchievement");
		int max = (int)Enum.Parse(names, "MAX");
		// Both enums have the same count, so each number from 0 up to MAX names an achievement.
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
	// A story battle (12) as its script starts one, from the title with its menu closed: the unit bytes at 0xFAD9
	// and 0xFADA, copied into the unit flags when the battle begins, stay for the next story battle.
	[Fact]
	public void TheUnitBytesAreCopiedHighBitFirstAndKeptForTheStoryBattles()
	{
		GameBoot.BackToTitle();
		int[] units = (int[])GameCore.m_partyWork._combat_unitflag.Clone();
		var thrown = new List<Exception>();
		Action<Exception> old = PlayerLoop.exceptionHandler;
		PlayerLoop.exceptionHandler = thrown.Add;
		try
		{
			// Clears the flags so that only bits copied from the bytes are set.
			Array.Clear(GameCore.m_partyWork._combat_unitflag);
			// 64217 and 64218 are 0xFAD9 and 0xFADA. 0x81 has its top and bottom bits set, so
			// units 0 and 7 get flags. In 0x40 only the second bit from the top is set, so unit 9
			// gets a flag and unit 8 does not.
			GameCore.SetBank7EValue(64217, 0x81);
			GameCore.SetBank7EValue(64218, 0x40);
			// Closes the menu to the TITLE state, and one update applies that before the battle
			// starts.
			MenuManager.Instance.MenuExit(GameCore.State.TITLE);
			MenuManager.Instance.Update();
			GameCore.MassCombatStart(0, 12, -1);
			Assert.True(GameBoot.Until(() => GameCore.m_state == GameCore.State.MASSCOMBAT, 300));
			int[] seen = GameCore.m_partyWork._combat_unitflag;
			Assert.Equal(1, seen[0] & 1);
			Assert.Equal(0, seen[1] & 1);
			Assert.Equal(1, seen[7] & 1);
			Assert.Equal(0, seen[8] & 1);
			Assert.Equal(1, seen[9] & 1);
			// The byte still holds 0x81 after the copy, so the next story battle reads it again.
			Assert.Equal(0x81, GameCore.GetBank7EValue(64217, 0));
			Assert.Empty(thrown);
		}
		finally
		{
			PlayerLoop.exceptionHandler = old;
			Array.Copy(units, GameCore.m_partyWork._combat_unitflag, units.Length);
			GameCore.SetBank7EValue(64217, 0);
			GameCore.SetBank7EValue(64218, 0);
			// Once the battle has set itself up, the game's soft reset ends it.
			GameBoot.Run(10);
			GameBoot.BackToTitle();
		}
	}
}
