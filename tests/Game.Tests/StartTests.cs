using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

public class StartTests
{
	static string Assets()
	{
		for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
		{
			if (Directory.Exists(Path.Combine(dir, "Assets", "StreamingAssets"))) return Path.Combine(dir, "Assets");
		}
		throw new DirectoryNotFoundException("Assets");
	}

	static int TitleCursor()
	{
		var manager = (MenuManager)typeof(MenuManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		MenuBase title = manager.GetCurrentMenu();
		return (int)title.GetType().GetField("m_select", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(title);
	}

	[Fact]
	public void BootsThroughTheLogosAndTheOpeningToTheTitleWhereKeysMoveTheCursor()
	{
		var log = new StringWriter();
		Program.Start(Assets(), log);
		Program.Frames(450, new Dictionary<int, List<string>>(), log);
		string[] lines = log.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
		var states = new List<string>();
		foreach (string line in lines) states.Add(line.Split(' ')[1]);
		Assert.Equal("BOOT", states[0]);
		Assert.True(states.IndexOf("COMMON_WORK_LOAD") < states.IndexOf("LOGO_OPENNING"));
		Assert.True(states.IndexOf("LOGO_OPENNING") < states.IndexOf("OPENNING"));
		Assert.True(states.IndexOf("OPENNING") < states.IndexOf("TITLE"));
		Assert.EndsWith("TITLE TITLE", lines[lines.Length - 1].Trim());

		int first = TitleCursor();
		Program.Frames(10, new Dictionary<int, List<string>> { { 452, new List<string> { "KeyDown" } } }, log);
		Assert.NotEqual(first, TitleCursor());
		Program.Frames(10, new Dictionary<int, List<string>> { { 462, new List<string> { "KeyUp" } } }, log);
		Assert.Equal(first, TitleCursor());
	}
}
