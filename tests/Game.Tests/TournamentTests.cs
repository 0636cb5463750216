using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MMenu;
using UnityEngine;
using Xunit;

/// <summary>
/// The tournament, entered as the game enters it: an event script runs tournamentInitialize, then for each
/// round tournamentTable (the bracket, then the preparation menu: fight, reorder or forfeit) and
/// tournamentBattle, and tournamentEnd; forfeiting jumps to the script's label __1182. And the debug menu,
/// whose screens (DebugMenu) are immediate-mode GUI drawn once a GUI pass: nothing in this build opens it
/// (GameMain keeps its modes, m_menu_mode, but has no OnGUI to draw them), so a test draws a screen itself.
/// Each test leaves the game on the title again by the soft reset that the game itself uses.
/// </summary>
public class TournamentTests : IDisposable
{
	// The player's team in the bracket (TounamentManager._Selection).
	const int Player = 15;

	// A tournament event as the game's scripts hold one: the bracket, a round fought (the battle command does
	// not wait, the next line does), the bracket again and the end; forfeiting jumps to the game's own __1182
	// (r3script), which ends the tournament.
	const string Script =
		"tourney|||\n" +
		"|tournamentInitialize||\n" +
		"|tournamentTable||\n" +
		"|tournamentBattle 0||\n" +
		"|wait 1||\n" +
		"|set1Byte $E0$01||\n" +
		"|tournamentTable||\n" +
		"|tournamentEnd||\n" +
		"|set1Byte $E1$01||\n" +
		"|end||\n";

	readonly List<Exception> m_thrown = new List<Exception>();
	ScriptDrive m_game;

	// Runs frames holding the action during the first, and keeps what the frames threw.
	void Run(int frames, string action = null)
	{
		Action<Exception> old = PlayerLoop.exceptionHandler;
		PlayerLoop.exceptionHandler = m_thrown.Add;
		try
		{
			Program.Frames(frames, new Dictionary<int, List<string>> { { 1, action == null ? new List<string>() : new List<string> { action } } }, TextWriter.Null);
		}
		finally
		{
			PlayerLoop.exceptionHandler = old;
		}
	}

	// A new game as the title starts it when no character is picked (Title.Decision, default branch), with
	// the hero that the character menu then gives the party (MenuTitleChara, MenuTitleCheckStatus).
	void NewGame()
	{
		MenuManager.Instance.MenuExit(GameCore.State.FIELD, true, false);
		GameCore.m_partyWork._tsuikajun[0] = byte.MaxValue;
		GameCore.m_partyWork._narabi[0] = byte.MaxValue;
		GameCore.m_partyWork._party_number = 0;
		GameCore.ScenarioStart();
		Run(60);
		PlayerCleate.heroIdx = 0;
		GameCore.m_partyWork._tsuikajun[0] = 0;
		GameCore.m_partyWork._narabi[0] = 0;
		GameCore.m_partyWork._party_number = 1;
		PlayerCleate.SetPlayerParam();
	}

	// The game's scripts with the tournament event added. A drive clears the party when made.
	static ScriptDrive Drive()
	{
		string root = Path.Combine(Path.GetTempPath(), "tournament-tests-resources");
		Directory.CreateDirectory(Path.Combine(root, "r3script"));
		foreach (string file in Directory.GetFiles(Path.Combine(GameBoot.Assets(), "Resources", "r3script")))
		{
			File.Copy(file, Path.Combine(root, "r3script", Path.GetFileName(file)), true);
		}
		File.AppendAllText(Path.Combine(root, "r3script", "r3script.txt"), Script);
		string resources = UnityEngine.Resources.root;
		try
		{
			UnityEngine.Resources.root = root;
			var drive = new ScriptDrive();
			drive.SetUp();
			return drive;
		}
		finally
		{
			UnityEngine.Resources.root = resources;
		}
	}

	// TounamentManager is internal to the game: it is reached through its public statics.
	static object Tournament(string name, bool call = false)
	{
		Type type = typeof(MenuManager).Assembly.GetType("TounamentManager");
		return call ? type.GetMethod(name).Invoke(null, null) : type.GetProperty(name).GetValue(null);
	}

	static MENU_ID Open()
	{
		MenuBase menu = MenuManager.Instance.GetCurrentMenu();
		return menu == null ? MENU_ID.NONE : menu.GetMenuType();
	}

	public void Dispose()
	{
		if (m_game != null) GameCore.m_scriptDrive = m_game;
		Rewired.ReInput.SetPressed(new List<string>());
		DebugMenu.m_mc_debug_battle = false;
		// A battle that failed half way cannot term itself: it is left for a fresh one (as BattleTests does).
		if (GameCore.m_state == GameCore.State.BATTLE)
		{
			GameCore.m_battle = new BattleLogic.BattleScene();
			GameCore.m_battle.setup();
			GameCore.m_state = GameCore.State.FIELD;
		}
		GameCore.m_isSoftWareReset = true;
		Program.Frames(150, new Dictionary<int, List<string>>(), TextWriter.Null);
	}

	[Fact]
	public void ARoundIsFoughtFromTheBracketAndTheNextForfeitedWhichEndsTheTournament()
	{
		GameBoot.Ensure();
		m_game = GameCore.m_scriptDrive;
		ScriptDrive drive = Drive();
		GameCore.m_scriptDrive = drive;
		NewGame();
		drive.SetEvent("tourney");
		Run(30);
		Assert.Equal(MENU_ID.TOURNAMENT, Open());
		var entries = (int[])Tournament("entryTable");
		int slot = Array.IndexOf(entries, Player);

		// The bracket, then the preparation menu: fight.
		Run(120, "KeyButton0");
		Assert.Equal(MENU_ID.TOURNAMENT_PREPARE, Open());
		Run(60, "KeyButton0");
		Assert.Equal(GameCore.State.BATTLE, GameCore.m_state);
		Run(10);
		Assert.True(BattleWork.tournament_flag);
		Assert.Equal(225, BattleWork.event_battle_id);
		int opponent = GameCore.m_partyWork._flag_tbl[173];
		Assert.Contains(opponent, entries);
		Assert.NotEqual(Player, opponent);
		for (int i = 0; i < 1000 && GameCore.m_state == GameCore.State.BATTLE; i++) Run(4, "KeyButton0");
		Assert.Equal(BattleWork.kind_id_battle_state.WIN, BattleWork.battle_state_id);

		// Back from the battle the script shows the bracket of the next round, the player's match won.
		Run(30);
		Assert.Equal(1, drive.data.workMem[0xE0]);
		Assert.Equal(MENU_ID.TOURNAMENT, Open());
		Assert.Equal(1, Tournament("round"));
		Assert.Contains(slot, ((int[])Tournament("battleResult")).Take(4));

		// Forfeit: the third command of the preparation menu.
		Run(120, "KeyButton0");
		Assert.Equal(MENU_ID.TOURNAMENT_PREPARE, Open());
		Run(2, "KeyDown");
		Run(2, "KeyDown");
		Run(60, "KeyButton0");
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Assert.Equal((1, 0), (drive.data.workMem[0xE0], drive.data.workMem[0xE1]));
		Assert.Equal(new[] { 0, 255, 255, 255, 255, 255 }, GameCore.m_partyWork._narabi);
		Assert.Empty(m_thrown);
	}

	// The matches of the bracket: two slots each, a value of 12 or more being the winner of match value - 12.
	static readonly int[,] Matches = { { 1, 2 }, { 3, 4 }, { 7, 8 }, { 9, 10 }, { 0, 12 }, { 13, 5 }, { 6, 14 }, { 15, 11 }, { 16, 17 }, { 18, 19 }, { 20, 21 } };

	[Fact]
	public void TheStrongTeamsAreSeededAtTheEndsAndWinnersMeetUntilThePlayerWinsTheFinal()
	{
		GameBoot.Ensure();
		Tournament("Initialize", true);
		try
		{
			var entries = (int[])Tournament("entryTable");
			var results = (int[])Tournament("battleResult");
			Assert.Equal(12, entries.Distinct().Count());
			for (int i = 0; i < 12; i++) Assert.Equal(i == 0 || i == 5 || i == 6 || i == 11, entries[i] >= 10 && entries[i] <= 14);
			int slot = Array.IndexOf(entries, Player);
			Func<int, int> seat = v => v < 12 ? v : results[v - 12];
			// The first call only finds the first opponent; each later one plays a round.
			for (int round = 0, played = 0; round < 4; round++)
			{
				Tournament("BattleResult", true);
				Assert.Equal(round, Tournament("round"));
				for (; played < results.Length && results[played] >= 0; played++)
				{
					Assert.Contains(results[played], new[] { seat(Matches[played, 0]), seat(Matches[played, 1]) });
				}
				int match = Enumerable.Range(0, 11).First(m => results[m] < 0 && (seat(Matches[m, 0]) == slot || seat(Matches[m, 1]) == slot));
				int other = seat(Matches[match, 0]) == slot ? seat(Matches[match, 1]) : seat(Matches[match, 0]);
				Assert.Equal(entries[other], Tournament("GetPlayerOpponent", true));
			}
			Tournament("BattleResult", true);
			Assert.Equal(4, Tournament("round"));
			Assert.Equal(slot, results[10]);
		}
		finally
		{
			Tournament("End", true);
		}
	}

	// An open debug-menu screen drawn as OnGUI would draw it, the input first, then the screen's buttons:
	// one pass with the action held, then passes at rest for the input's cool time, until the screen closes.
	static bool Pass(Func<bool> screen, string action)
	{
		bool done = false;
		for (int i = 0; i < 20 && !done; i++)
		{
			Rewired.ReInput.SetPressed(i == 0 && action != null ? new List<string> { action } : new List<string>());
			DebugMenu.DebugInput.Update();
			done |= screen();
		}
		return done;
	}

	[Fact]
	public void TheDebugMenusMassCombatScreenStartsTheBattlePickedFromItsListWithTheDebugTroops()
	{
		GameBoot.Ensure();
		NewGame();
		// Keys: KeyButton3 moves between the list and the buttons (Back, Start, StartM, Combat Menu),
		// KeyDown steps, KeyButton0 presses.
		Func<bool> screen = DebugMenu.MassCombat;
		Assert.False(Pass(screen, null));
		Assert.False(Pass(screen, "KeyButton3"));
		Assert.False(Pass(screen, "KeyDown"));
		Assert.False(Pass(screen, "KeyButton3"));
		Assert.False(Pass(screen, "KeyDown"));
		Assert.True(Pass(screen, "KeyButton0"));
		Assert.Equal(GameCore.State.MASSCOMBAT_INIT, GameCore.m_state);
		Assert.Equal(1, MassCombat.MCMain.id1);
		for (int i = 0; i < 60 && GameCore.m_state != GameCore.State.MASSCOMBAT; i++) Run(1);
		Assert.Equal(GameCore.State.MASSCOMBAT, GameCore.m_state);
		var troops = (int[])typeof(MassCombat.MCMain).GetField("my_butai", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		Assert.Equal(10, troops[0]);
		for (int i = 0; i < 2500 && GameCore.m_state != GameCore.State.FIELD; i++) Run(8, "KeyButton0");
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Assert.False(DebugMenu.m_mc_debug_battle);
		Assert.Empty(m_thrown);
	}
}
