using System.Collections.Generic;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game once per test run as the start does (player/Program), to the title screen.
/// Every system that GameMain.Start initialises is then ready for the tests that call the game's code.
/// </summary>
public static class GameBoot
{
	static string m_log;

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
		Program.Start(Assets(), log);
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
