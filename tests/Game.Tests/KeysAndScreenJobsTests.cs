using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using MMenu;
using Xunit;

/// <summary>
/// The title's settings as a player meets them: a keyboard key rebound in the key config drives the game, the window
/// menu offers the display's sizes, and full screen lasts from one run of the start command to the next.
/// </summary>
public class KeysAndScreenJobsTests
{
	// The start command in a process of its own, with the inputs (kept in data) and its settings in data; gives what
	// it prints.
	static string[] Start(string data, string inputs, int frames)
	{
		string input = Path.Combine(data, "input.txt");
		File.WriteAllText(input, inputs);
		var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
		{
			WorkingDirectory = Path.GetDirectoryName(GameBoot.Assets()),
			RedirectStandardOutput = true,
		};
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), input, "--data", data, "--frames", frames.ToString() })
		{
			start.ArgumentList.Add(arg);
		}
		using Process player = Process.Start(start);
		string output = player.StandardOutput.ReadToEnd();
		player.WaitForExit();
		return output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
	}

	// From the title: its third command, the settings; the key config (their first), where the keyboard's up (the
	// keyboard column's first row) gets I; the window menu (their third), full screen; back to the title, whose
	// cursor I moves up twice, to the new game.
	const string RebindAndFullScreen = "420 KeyDown\n424 KeyDown\n430 KeyButton0\n470 KeyButton0\n510 KeyRight\n514 KeyButton0\n"
		+ "524 I\n534 KeyButton1\n574 KeyDown\n578 KeyDown\n582 KeyButton0\n622 KeyButton0\n632 KeyButton1\n672 KeyButton1\n"
		+ "712 I\n716 I\n720 KeyButton0\n";

	// From the title: the settings, the window menu, window mode (the first row's second column), back.
	const string WindowMode = "420 KeyDown\n424 KeyDown\n430 KeyButton0\n470 KeyDown\n474 KeyDown\n478 KeyButton0\n"
		+ "540 KeyRight\n560 KeyButton0\n600 KeyButton1\n";

	[Fact]
	public void AReboundKeyMovesTheTitlesCursorAndFullScreenChosenInOneRunIsFullScreenInTheNext()
	{
		string data = Path.Combine(Path.GetTempPath(), "keys-screen-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		string screen = Path.Combine(data, ScreenSaveWork.filename);
		try
		{
			string[] first = Start(data, RebindAndFullScreen, 760);
			Assert.Contains(first, l => l.EndsWith("TITLE KEY_CONFIG"));
			Assert.Contains(first, l => l.EndsWith("TITLE CONFIG_WINDOW"));
			Assert.EndsWith("TITLE TITLE_HANDOVER_TOP", first[first.Length - 1]);
			Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(screen));

			// Window mode switches (and saves the switch) only from full screen, which the boot has put back.
			string[] next = Start(data, WindowMode, 640);
			Assert.Contains(next, l => l.EndsWith("TITLE CONFIG_WINDOW"));
			Assert.Equal(new byte[] { 0 }, File.ReadAllBytes(screen));
		}
		finally
		{
			Directory.Delete(data, true);
		}
	}

	static MenuBase Menu()
	{
		return MenuManager.Instance.GetCurrentMenu();
	}

	// Holds the action for one frame, then lets the menus settle.
	static void Press(string action, int frames = 40)
	{
		GameBoot.Run(1, action);
		GameBoot.Run(frames - 1);
	}

	[Fact]
	public void TheWindowMenuOffersTheDisplaysSizesAndSetsTheOneChosen()
	{
		GameBoot.Ensure();
		try
		{
			GameBoot.BackToTitle();
			GameBoot.Run(30);
			for (int i = 0; i < 5 && (int)Menu().GetType().GetField("m_select", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menu()) != 2; i++)
			{
				Press("KeyDown", 2);
			}
			Press("KeyButton0");
			Press("KeyDown", 2);
			Press("KeyDown", 2);
			Press("KeyButton0");
			Assert.Equal(MENU_ID.CONFIG_WINDOW, Menu().GetMenuType());
			var window = (MenuWindow)typeof(MenuBase).GetField("m_menuWindow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menu());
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
			GameBoot.BackToTitle();
		}
	}
}
