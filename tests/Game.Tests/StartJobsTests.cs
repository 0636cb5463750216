using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MMenu;
using Xunit;
using static GameBoot;

/// <summary>
/// The start and the stand-ins under it, as a player meets them: saves and full screen kept from one run of the
/// start command to the next, keyboard keys in the key config, the window menu's sizes, the test scenes' buttons and
/// sliders, and sound through a long run.
/// </summary>
public class StartJobsTests
{
	// From the title (the README's example): new game, the second handover choice, the mode, a hero, the star,
	// the weapon, yes; on the field a step right, beside the start map's monster, then the menu, the save, its
	// first slot, yes; back to the field.
	const string SaveInputs = "420 KeyButton0\n460 KeyDown\n462 KeyButton0\n502 KeyButton0\n542 KeyButton0\n582 KeyButton0\n"
		+ "622 KeyButton0\n662 KeyButton0\n702 KeyLeft\n704 KeyButton0\n760-767 KeyRight\n780 KeyButton2\n840-841 KeyDown\n844-845 KeyDown\n"
		+ "848-849 KeyDown\n852-853 KeyDown\n856-857 KeyDown\n860-861 KeyDown\n864 KeyButton0\n904 KeyButton0\n944 KeyUp\n"
		+ "948 KeyButton0\n1068 KeyButton1\n";

	// The title's cursor starts on continue once a game is saved: the load list, its slot, yes; on the saved map
	// and cell, a short step right touches the monster.
	const string ContinueInputs = "420 KeyButton0\n460 KeyButton0\n500 KeyUp\n504 KeyButton0\n640-643 KeyRight\n";

	[Fact]
	public void AGameSavedInOneRunOfTheStartCommandContinuesInTheNext()
	{
		string home = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		try
		{
			string[] first = StartCommand(home, SaveInputs, "--frames", "1100").lines;
			Assert.Contains(first, l => l.EndsWith("MENU SAVE_CHECK"));
			Assert.EndsWith("FIELD -", first[first.Length - 1]);

			string[] next = StartCommand(home, ContinueInputs, "--frames", "700").lines;
			Assert.Contains(next, l => l.EndsWith("TITLE LOAD_SELECT"));
			Assert.Contains(next, l => l.EndsWith("TITLE LOAD_CHECK"));
			Assert.DoesNotContain(next, l => l.EndsWith("TITLE_HANDOVER_TOP"));
			Assert.EndsWith("FIELD -", next[next.Length - 2]);
			Assert.EndsWith("BATTLE -", next[next.Length - 1]);
		}
		finally
		{
			Directory.Delete(home, true);
		}
	}

	// The effects started while a test watches them (each stays in the effect list while it plays, half a second).
	static readonly HashSet<CSound> m_effects = new HashSet<CSound>();

	// From the title, settled, its third command: the settings.
	static void ToTheSettings()
	{
		BackToTitle();
		Run(30);
		for (int i = 0; i < 5 && Cursor() != 2; i++) Press("KeyDown", 2);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.CONFIG_COMMON, Open());
	}

	[Fact]
	public void AKeyGivenInTheKeyConfigSwapsWithTheBindingThatHeldItAndTakesEffectAtOnce()
	{
		GameBoot.Ensure();
		CommonWork work = GameCore.m_commonWork;
		byte[] key = (byte[])work._key.Clone();
		try
		{
			// The settings' first command, the key config.
			ToTheSettings();
			Press("KeyButton0");
			Assert.Equal(MENU_ID.KEY_CONFIG, Open());

			// The keyboard column: the first row (up, W) gets S, which the second (down) held; down gets W, so that
			// no key is bound twice, and the keyboard map has both at once.
			Assert.Equal((KeyConfig.KEY.W, KeyConfig.KEY.S), ((KeyConfig.KEY)work._key[0], (KeyConfig.KEY)work._key[1]));
			Press("KeyRight", 2);
			Assert.Equal(11, Cursor());
			Press("KeyButton0", 10);
			Press("S", 10);
			Assert.Equal((KeyConfig.KEY.S, KeyConfig.KEY.W), ((KeyConfig.KEY)work._key[0], (KeyConfig.KEY)work._key[1]));
			var map = Rewired.ReInput.players.GetPlayer(0).controllers.maps.GetMap(Rewired.ControllerType.Keyboard, 0, 0);
			Assert.Equal((UnityEngine.KeyCode.S, UnityEngine.KeyCode.W), (map.GetButtonMap(0).keyCode, map.GetButtonMap(1).keyCode));

			// Back on the title, its cursor still on the settings: S now moves it up, to the new game, and W down.
			for (int i = 0; i < 3 && Open() != MENU_ID.TITLE; i++) Press("KeyButton1");
			Assert.Equal(MENU_ID.TITLE, Open());
			Assert.Equal(2, Cursor());
			Press("S", 10);
			Press("S", 10);
			Assert.Equal(0, Cursor());
			Press("W", 10);
			Assert.Equal(1, Cursor());
		}
		finally
		{
			work._key = key;
			KeyConfig.InitKeyBoardConfig();
			BackToTitle();
		}
	}

	// From the title: its third command, the settings; their third, the window menu; full screen (its first row's
	// first column), back.
	const string FullScreen = "420 KeyDown\n424 KeyDown\n430 KeyButton0\n470 KeyDown\n474 KeyDown\n478 KeyButton0\n"
		+ "540 KeyButton0\n580 KeyButton1\n";

	// From the title: the settings, the window menu, window mode (the first row's second column), back.
	const string WindowMode = "420 KeyDown\n424 KeyDown\n430 KeyButton0\n470 KeyDown\n474 KeyDown\n478 KeyButton0\n"
		+ "540 KeyRight\n560 KeyButton0\n600 KeyButton1\n";

	[Fact]
	public void FullScreenChosenInOneRunOfTheStartCommandIsFullScreenInTheNext()
	{
		string data = Path.Combine(Path.GetTempPath(), "screen-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		string screen = Path.Combine(data, ScreenSaveWork.filename);
		try
		{
			string[] first = StartCommand(data, FullScreen, "--data", data, "--frames", "620").lines;
			Assert.Contains(first, l => l.EndsWith("TITLE CONFIG_WINDOW"));
			Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(screen));

			// Window mode switches (and saves the switch) only from full screen, which the boot has put back.
			string[] next = StartCommand(data, WindowMode, "--data", data, "--frames", "640").lines;
			Assert.Contains(next, l => l.EndsWith("TITLE CONFIG_WINDOW"));
			Assert.Equal(new byte[] { 0 }, File.ReadAllBytes(screen));

			// In the game as the start boots it, on the title: F11 takes the display's size, as the boot's switch does;
			// F11 again gives the window its size back.
			BackToTitle();
			Press("F11", 2);
			Assert.Equal((1920, 1080, true), (UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.Screen.fullScreen));
			Press("F11", 2);
			Assert.Equal((960, 540, false), (UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.Screen.fullScreen));
		}
		finally
		{
			Directory.Delete(data, true);
			UnityEngine.Screen.SetResolution(960, 540, false);
			BackToTitle();
		}
	}

	[Fact]
	public void TheWindowMenuOffersTheDisplaysSizesAndSetsTheOneChosen()
	{
		GameBoot.Ensure();
		try
		{
			// The settings' third command, the window menu.
			ToTheSettings();
			Press("KeyDown", 2);
			Press("KeyDown", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.CONFIG_WINDOW, Open());
			MenuWindow window = Field<MenuWindow>(MenuManager.Instance.GetCurrentMenu(), "m_menuWindow");
			MenuObjectFont[] rows = Enumerable.Range(1, 10).Select(i => window.GetMenuObject<MenuObjectFont>(string.Format("mtxt_cmd_n_{0:000}", i))).ToArray();
			Assert.Equal(new[] { "960 X 540", "1280 X 720", "1600 X 900", "1920 X 1080" }, rows.Where(r => r.isVisible).Select(r => r.GetText()));

			// The second size (the second row's second column).
			Press("KeyDown", 2);
			Press("KeyRight", 2);
			Press("KeyButton0", 2);
			Assert.Equal(1280, UnityEngine.Screen.width);
			Assert.Equal(720, UnityEngine.Screen.height);
		}
		finally
		{
			UnityEngine.Screen.SetResolution(960, 540, false);
			BackToTitle();
		}
	}

	[Fact]
	public void SoundTestsButtonsPlayAnEffectThatEndsOnceItHasPlayedAndABgmUntilItIsStopped()
	{
		// player/soundtest.txt: the effect number up to 17, "SE Play" at 30 (the effect plays half a second, 30
		// frames); "BGM Play" at 70, "BGM Stop" at 80; "SE Play" at 90 and "SE Stop" at 91, which stops it before it
		// plays. Then the BGM row's "+1" (the second of that label; the effect row draws the first) steps the BGM
		// number to 45, played at 102.
		var (lines, errors) = StartCommand(null, PlayerFile("soundtest.txt") + "100 \"+1\":2\n102 \"BGM Play\"\n", "--scene", "SoundTest", "--frames", "110");
		Assert.Equal(new[] { "0 -", "31 SE/B_017.sab", "61 -", "71 BGM/BGM_044.sab", "80 -", "103 BGM/BGM_045.sab" }, lines);
		Assert.Equal("", errors);
	}

	[Fact]
	public void TheSoundPanelsControlsSetTheirSoundWhileItPlaysAndTheEffectEndsByItself()
	{
		// player/seadmusic.txt: "Play" at 10; the section's ">" and "<" at 20 and 22, the mode's at 24 and 26 (the
		// second buttons of those labels); the first slider, the volume, at 0.5 at 30; "Stop" at 40.
		var (lines, errors) = StartCommand(null, PlayerFile("seadmusic.txt"), "--scene", "SeadMusicGUIController", "--frames", "50");
		Assert.Equal(new[] { "0 -", "10 BGM_044.sab volume 1.00 switch 0.00", "30 BGM_044.sab volume 0.50 switch 0.00", "40 -" }, lines);
		Assert.Equal("", errors);

		// player/seadsound.txt: the switch slider at 0.25 at 5, before it plays; "Play" at 10; while the effect plays
		// (30 frames), the volume slider at 0.5 at 14, the pitch slider at 16, "Suspend" at 20 (no longer playing, nor
		// counting its time), "Resume" at 40, "Stop" at 50; "Play" at 60, and the effect ends by itself at 90.
		(lines, errors) = StartCommand(null, PlayerFile("seadsound.txt"), "--scene", "SeadSoundGUIController", "--frames", "100");
		Assert.Equal(new[] { "0 -", "10 E_005.sab volume 1.00 switch 0.25", "14 E_005.sab volume 0.50 switch 0.25", "20 -",
			"40 E_005.sab volume 0.50 switch 0.25", "50 -", "60 E_005.sab volume 1.00 switch 0.25", "90 -" }, lines);
		Assert.Equal("", errors);
	}

	static CSound Playing(CSoundList list, string file)
	{
		return list.m_SoundList.Find(s => s.GetFileName() == file && s.GetState() == (int)SEAD.SEAD_SOUND_STATE.PLAYING);
	}

	// As the README example: a new game, the hero walks right into the monster; the battle's music plays and the
	// battle is won with the decide key.
	static void BattleTheStartMapsMonster()
	{
		NewGame();
		for (int i = 0; i < 30 && GameCore.m_state == GameCore.State.FIELD; i++) Run(4, "KeyRight");
		Run(60);
		Assert.Equal(GameCore.State.BATTLE, GameCore.m_state);
		Assert.NotNull(Playing(SoundManager.m_SoundList_BGM, "Sound/BGM/BGM_078.sab"));
		for (int i = 0; i < 400 && GameCore.m_state == GameCore.State.BATTLE; i++) Run(8, "KeyButton0");
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
	}

	// Faces the NPC below the hero's next cells (dx cells along row 9) and talks: its line, then its job.
	static void Visit(int dx)
	{
		for (int i = 0; i < System.Math.Abs(dx); i++) Run(8, dx < 0 ? "KeyLeft" : "KeyRight");
		Run(10);
		Run(2, "KeyDown");
		Run(10);
		Run(2, "KeyButton0");
		Run(60);
		Assert.True(GameCore.IsEvent());
		Run(2, "KeyButton0");
		Run(60);
	}

	[Fact]
	public void AfterTheReadmeExampleAndAVisitToEachNpcEffectsStillPlayAndTheBattleMusicPlays()
	{
		GameBoot.Ensure();
		m_effects.Clear();
		AfterEachFrame = () => m_effects.UnionWith(SoundManager.m_SoundList_SE.m_SoundList);
		try
		{
			BattleTheStartMapsMonster();
			// Back to the start cell, out by the start map's exit to the area map, whose second place is m03out.
			WalkTo(32, 51);
			ToTheSecondMap();

			// The shop (10,10) and the trade (7,10), each left with the cancel key.
			Run(8, "KeyDown");
			Visit(0);
			Assert.Equal(MENU_ID.SHOP_ITEM_TOP, Open());
			for (int i = 0; i < 6 && GameCore.m_state != GameCore.State.FIELD; i++) Press("KeyButton1");
			Visit(-3);
			Assert.Equal(MENU_ID.TRADE_TOP, Open());
			for (int i = 0; i < 6 && GameCore.m_state != GameCore.State.FIELD; i++) Press("KeyButton1");
			// The tournament (16,10): the bracket, then the preparation menu's third command, forfeit.
			Visit(9);
			Assert.Equal(MENU_ID.TOURNAMENT, Open());
			Run(120, "KeyButton0");
			Assert.Equal(MENU_ID.TOURNAMENT_PREPARE, Open());
			Run(30);
			Press("KeyDown", 4);
			Press("KeyDown", 4);
			Press("KeyButton0", 60);
			Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
			// The mass combat (13,10), after its preparation menu, and its music; the game's soft reset leaves it
			// for the title.
			Visit(-3);
			Assert.Equal(MENU_ID.COMBAT_READY, Open());
			Press("KeyButton1", 120);
			Assert.Equal(GameCore.State.MASSCOMBAT, GameCore.m_state);
			Assert.NotNull(Playing(SoundManager.m_SoundList_BGM, "Sound/BGM/BGM_051.sab"));
			Run(400, "KeyButton0");
			BackToTitle();

			// Many more effects have played than the sixteen the effect list holds at once; a cursor move still
			// plays its effect, which ends after half a second, and the list lets it go.
			Run(30);
			for (int i = 0; i < 4; i++)
			{
				Press("KeyDown", 2);
				Press("KeyUp", 2);
			}
			Assert.True(m_effects.Count > 16);
			Press("KeyDown", 2);
			Assert.NotNull(Playing(SoundManager.m_SoundList_SE, "Sound/SE/E_017.sab"));
			Run(32);
			Assert.Empty(SoundManager.m_SoundList_SE.m_SoundList);
			Press("KeyUp", 2);

			// And a second battle has its music again.
			BattleTheStartMapsMonster();
		}
		finally
		{
			AfterEachFrame = null;
			BackToTitle();
		}
	}
}
