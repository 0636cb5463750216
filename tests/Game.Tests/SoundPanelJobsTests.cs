using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// The sound test scenes from the start command: the n-th button of a label and the sliders of an input file, and
/// the music panel's sections and modes.
/// </summary>
public class SoundPanelJobsTests
{
	// The start command in a process of its own (a test scene replaces the booted game's scene), in a home folder
	// of the test's; gives what it prints and what it writes to the error stream (the exceptions that the frame
	// loop reports).
	static (string[] lines, string errors) Run(string inputs, params string[] args)
	{
		string home = Path.Combine(Path.GetTempPath(), "sound-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		try
		{
			string input = Path.Combine(home, "input.txt");
			File.WriteAllText(input, inputs);
			var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
			{
				WorkingDirectory = Path.GetDirectoryName(GameBoot.Assets()),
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
			Directory.Delete(home, true);
		}
	}

	[Fact]
	public void SoundTestsSecondPlusOneStepsTheBgmNumberTo45()
	{
		// The effect row draws the first "+1", the BGM row the second.
		var (lines, errors) = Run("10 \"+1\":2\n20 \"BGM Play\"\n", "--scene", "SoundTest", "--frames", "30");
		Assert.Equal(new[] { "0 -", "21 BGM/BGM_045.sab" }, lines);
		Assert.Equal("", errors);
	}

	[Fact]
	public void TheMusicPanelStepsItsSectionAndModeAndItsVolumeSliderSetsTheMusicsVolume()
	{
		// player/seadmusic.txt: "Play" at 10; the section's ">" and "<" at 20 and 22, the mode's at 24 and 26 (the
		// second buttons of those labels); the first slider, the volume, at 0.5 at 30; "Stop" at 40.
		var (lines, errors) = Run(File.ReadAllText(Path.Combine(Path.GetDirectoryName(GameBoot.Assets()), "player", "seadmusic.txt")), "--scene", "SeadMusicGUIController", "--frames", "50");
		Assert.Equal(new[] { "0 -", "10 BGM_044.sab volume 1.00", "30 BGM_044.sab volume 0.50", "40 -" }, lines);
		Assert.Equal("", errors);
	}
}
