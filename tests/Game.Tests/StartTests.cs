using System.Collections.Generic;
using Xunit;
using static GameBoot;

public class StartTests
{
	[Fact]
	public void BootsFromTheBootSceneThroughTheLogosAndTheOpeningToTheTitleWhereKeysMoveTheCursor()
	{
		string[] lines = GameBoot.Log.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
		// The Boot scene named its buttons in the profile's language, hid them and changed to the Game scene.
		Boot boot = GameBoot.Boot;
		Assert.Equal("Quit", boot.end_btntext.text);
		Assert.Equal("Information", boot.detail_btntext.text);
		Assert.False(boot.end_btntext.transform.parent.gameObject.active);
		Assert.False(boot.detail_btntext.transform.parent.gameObject.active);
		Assert.True(boot == null);
		Assert.Equal("game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		var states = new List<string>();
		foreach (string line in lines) states.Add(line.Split(' ')[1]);
		Assert.Equal("BOOT", states[0]);
		Assert.True(states.IndexOf("COMMON_WORK_LOAD") < states.IndexOf("LOGO_OPENNING"));
		Assert.True(states.IndexOf("LOGO_OPENNING") < states.IndexOf("OPENNING"));
		Assert.True(states.IndexOf("OPENNING") < states.IndexOf("TITLE"));
		Assert.EndsWith("TITLE TITLE", lines[lines.Length - 1].Trim());

		// Other tests may have just come back to the title: let its fade-in end before keys count.
		Run(30);
		int first = Cursor();
		Press("KeyDown", 2);
		Assert.NotEqual(first, Cursor());
		Press("KeyUp", 2);
		Assert.Equal(first, Cursor());
	}
}
