using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using MMenu;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game once per test run as the start does (player/Program), from the Boot scene to the title screen.
/// Every system that GameMain.Start initialises is then ready for the tests that call the game's code. The helpers
/// that the test classes share play the game as a player does: frames with an action held, the open menu, the soft
/// reset to the title, a new game from it, and walks on the field; and the start command run in a process of its
/// own.
/// </summary>
public static class GameBoot
{
	static string m_log;

	/// <summary>The Boot scene's behaviour, as the start built it (destroyed once Boot has changed to the Game scene).</summary>
	public static Boot Boot { get; private set; }

	public static string Log
	{
		get
		{
			Ensure();
			return m_log;
		}
	}

	public static void Ensure()
	{
		if (m_log != null) return;
		var log = new StringWriter();
		// The saves and settings of this test run go to a new folder of its own, so that the run replays the
		// same way whatever an earlier run or the player saved.
		string data = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Environment.ProcessId);
		if (Directory.Exists(data)) Directory.Delete(data, true);
		Program.Start(Assets(), log, data);
		Boot = UnityEngine.GameObject.Find("Canvas").GetComponent<Boot>();
		Program.Frames(450, new Dictionary<int, List<string>>(), log);
		m_log = log.ToString();
	}

	/// <summary>Runs after each frame that Run runs, while a test sets it (one that watches every frame).</summary>
	public static Action AfterEachFrame;

	/// <summary>Runs frames, holding the action during each of them (none when null).</summary>
	public static void Run(int frames, string action = null)
	{
		var held = new Dictionary<int, List<string>> { { 1, action == null ? new List<string>() : new List<string> { action } } };
		for (int f = 0; f < frames; f++)
		{
			Program.Frames(1, held, TextWriter.Null);
			AfterEachFrame?.Invoke();
		}
	}

	/// <summary>Holds the action (an action or a keyboard key) for one frame, then lets the game run on.</summary>
	public static void Press(string action, int frames = 40)
	{
		Run(1, action);
		Run(frames - 1);
	}

	/// <summary>Runs frame by frame until the condition holds, at most max frames; whether it holds.</summary>
	public static bool Until(Func<bool> condition, int max)
	{
		for (int i = 0; i < max && !condition(); i++) Run(1);
		return condition();
	}

	/// <summary>The open menu (NONE when none is).</summary>
	public static MENU_ID Open()
	{
		MenuBase menu = MenuManager.Instance.GetCurrentMenu();
		return menu == null ? MENU_ID.NONE : menu.GetMenuType();
	}

	/// <summary>The open menu's cursor, the row it has chosen.</summary>
	public static int Cursor() => Field<int>(MenuManager.Instance.GetCurrentMenu(), "m_select");

	/// <summary>A field of the game's object, public or not (the game keeps most of its state in private fields).</summary>
	public static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
	}

	/// <summary>The text an object of the open menu's window shows (it must be shown).</summary>
	public static string Shown(string name)
	{
		MenuObjectFont font = Field<MenuWindow>(MenuManager.Instance.GetCurrentMenu(), "m_menuWindow").GetMenuObject<MenuObjectFont>(name);
		Assert.True(font.isVisible, name + " is hidden");
		return font.GetText();
	}

	/// <summary>The first line of the item's explanation (the menus show it under their lists).</summary>
	public static string ItemLine(int item)
	{
		return MenuListText.GetText((int)MenuSheetType.ITEM_EX, item + 1).Split('\n')[0];
	}

	/// <summary>The BGM playing, read as the start prints the sounds (player/Program.cs, Playing).</summary>
	public static string Bgm()
	{
		return string.Join(" ", SoundManager.m_SoundList_BGM.m_SoundList.Where(s => s.GetState() == (int)SEAD.SEAD_SOUND_STATE.PLAYING).Select(s => s.GetFileName()));
	}

	/// <summary>The hero on the field.</summary>
	public static Character Hero => GameCore.m_field.m_player;

	/// <summary>The hero's cell on the field.</summary>
	public static (int x, int y) Cell => (Hero.m_cell_x, Hero.m_cell_y);

	/// <summary>
	/// The game's own soft reset, back to a settled title. A battle that failed half way cannot end itself: it is
	/// left for a fresh one first.
	/// </summary>
	public static void BackToTitle()
	{
		Ensure();
		if (GameCore.m_state == GameCore.State.BATTLE)
		{
			GameCore.m_battle = new BattleLogic.BattleScene();
			GameCore.m_battle.setup();
			GameCore.m_state = GameCore.State.FIELD;
		}
		GameCore.m_isSoftWareReset = true;
		Run(150);
		Assert.Equal(GameCore.State.TITLE, GameCore.m_state);
		Assert.Equal(MENU_ID.TITLE, Open());
	}

	/// <summary>
	/// From the title, as the player does: new game, the second handover choice, the mode, a hero (the first one, or
	/// Sarah, the first of the second row), the star, the weapon (the hero's own, or weaponUps rows up: for Sarah 3 is
	/// the sword, for the first hero 1 is magic), yes. The hero then stands on the start map at (32,51).
	/// </summary>
	public static void NewGame(bool sarah = false, int weaponUps = 0)
	{
		BackToTitle();
		// With a save the title's cursor starts on continue.
		for (int i = 0; i < 5 && Cursor() != 0; i++) Press("KeyUp", 2);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_HANDOVER_TOP, Open());
		Press("KeyDown", 2);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_MODE, Open());
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_CHARA, Open());
		if (sarah) Press("KeyRight", 4);
		Press("KeyButton0");
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_NAME, Open());
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_WEAPON, Open());
		for (int i = 0; i < weaponUps; i++) Press("KeyUp", 6);
		Press("KeyButton0");
		Assert.Equal(MENU_ID.TITLE_CHECKSTATUS, Open());
		Press("KeyLeft", 2);
		Press("KeyButton0", 100);
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Assert.False(GameCore.IsEvent());
	}

	/// <summary>
	/// From a new game on the start map: out by its exit, the area map's second place enters m03out at (10,8).
	/// </summary>
	public static void ToTheSecondMap()
	{
		Run(8, "KeyLeft");
		Run(40, "KeyDown");
		Run(60);
		Run(2, "KeyRight");
		Run(2, "KeyButton0");
		Run(90);
		Assert.Equal(BgMap.GetFloorIndex("m03out"), GameCore.m_partyWork._hero_map_id & 0x3FF);
		Assert.Equal((10, 8), Cell);
	}

	// One cell in the held direction.
	static void Step(string key)
	{
		var from = Cell;
		for (int i = 0; i < 20 && Cell == from; i++) Run(1, key);
		for (int i = 0; i < 30 && !(Hero.IsInCell() && Hero.IsMoveEnd()); i++) Run(1);
		Run(2);
	}

	/// <summary>Along the row, then along the column; the hero then faces the way of his last step.</summary>
	public static void WalkTo(int x, int y)
	{
		for (int i = 0; i < 40 && Hero.m_cell_x != x; i++) Step(Hero.m_cell_x < x ? "KeyRight" : "KeyLeft");
		for (int i = 0; i < 40 && Hero.m_cell_y != y; i++) Step(Hero.m_cell_y < y ? "KeyDown" : "KeyUp");
		Assert.Equal((x, y), Cell);
	}

	/// <summary>
	/// The start command (Player.dll) in a process of its own, with the inputs and the arguments, in a home folder
	/// (the user's documents and settings folders are under it; null: a new one, deleted afterwards); what it
	/// prints, and what it writes to the error stream (the exceptions that the frame loop reports).
	/// </summary>
	public static (string[] lines, string errors) StartCommand(string home, string inputs, params string[] args)
	{
		bool own = home == null;
		home ??= Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		try
		{
			string input = Path.Combine(home, "input.txt");
			File.WriteAllText(input, inputs);
			var start = new ProcessStartInfo(System.Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
			{
				WorkingDirectory = Path.GetDirectoryName(Assets()),
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
			start.ArgumentList.Add(input);
			foreach (string arg in args) start.ArgumentList.Add(arg);
			start.Environment["HOME"] = home;
			start.Environment.Remove("XDG_CONFIG_HOME");
			using Process player = Process.Start(start);
			var errors = player.StandardError.ReadToEndAsync();
			string output = player.StandardOutput.ReadToEnd();
			player.WaitForExit();
			return (output.Split('\n', StringSplitOptions.RemoveEmptyEntries), errors.Result);
		}
		finally
		{
			if (own) Directory.Delete(home, true);
		}
	}

	/// <summary>The text of an input file of the start's, player/name.</summary>
	public static string PlayerFile(string name)
	{
		return File.ReadAllText(Path.Combine(Path.GetDirectoryName(Assets()), "player", name));
	}

	public static string Assets()
	{
		for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
		{
			if (Directory.Exists(Path.Combine(dir, "Assets", "StreamingAssets"))) return Path.Combine(dir, "Assets");
		}
		throw new DirectoryNotFoundException("Assets");
	}
}
