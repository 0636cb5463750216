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

	public static string Assets()
	{
		for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
		{
			if (Directory.Exists(Path.Combine(dir, "Assets", "StreamingAssets"))) return Path.Combine(dir, "Assets");
		}
		throw new DirectoryNotFoundException("Assets");
	}
}
