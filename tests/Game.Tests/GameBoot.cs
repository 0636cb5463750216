using System.Collections.Generic;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game once per test run as the start does (player/Program), from the Boot scene to the title screen.
/// Every system that GameMain.Start initialises is then ready for the tests that call the game's code.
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

	/// <summary>Runs frames, holding the action during each of them (none when null).</summary>
	public static void Run(int frames, string action = null)
	{
		var pressed = new Dictionary<int, List<string>>();
		for (int f = 1; action != null && f <= frames; f++) pressed[f] = new List<string> { action };
		Program.Frames(frames, pressed, TextWriter.Null);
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
		Assert.Equal(BgMap.GetFloorIndex("m03out"), GameCore.m_partyWork._hero_map_id);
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
