// The host: plays Unity's part for the Game scene. It points Application's folders at Assets/,
// builds what the Game scene holds (the main camera carrying GameMain and ScreenCtrl), runs frames, presses the
// Rewired actions that an input file lists, and prints a line whenever GameCore's state or the
// open menu changes.
//
//   dotnet run --project player -- [input file] [--frames N]
//
// Input file: one line a frame or a range of frames, "<frame> <action> ..." or
// "<from>-<to> <action> ...": the actions (KeyConfig.KeyActionNameTable names, such as KeyUp or
// KeyButton0) are held during those frames. '#' starts a comment.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		string input = null;
		int frames = -1;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--frames") frames = int.Parse(args[++i]);
			else input = args[i];
		}
		var pressed = new Dictionary<int, List<string>>();
		int last = 0;
		if (input != null)
		{
			foreach (string raw in File.ReadAllLines(input))
			{
				string[] w = raw.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length < 2) continue;
				string[] range = w[0].Split('-');
				int from = int.Parse(range[0]), to = int.Parse(range[range.Length - 1]);
				for (int f = from; f <= to; f++)
				{
					if (!pressed.ContainsKey(f)) pressed[f] = new List<string>();
					pressed[f].AddRange(w[1..]);
				}
				last = Math.Max(last, to);
			}
		}
		if (frames < 0) frames = Math.Max(last + 300, 1800);
		Start(FindAssets(), Console.Out);
		Frames(frames, pressed, Console.Out);
		PlayerLoop.Quit();
		Directory.Delete(Application.persistentDataPath, true);
		return 0;
	}

	static string FindAssets()
	{
		for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
		{
			if (Directory.Exists(Path.Combine(dir, "Assets", "StreamingAssets"))) return Path.Combine(dir, "Assets");
		}
		for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
		{
			if (Directory.Exists(Path.Combine(dir, "Assets", "StreamingAssets"))) return Path.Combine(dir, "Assets");
		}
		throw new DirectoryNotFoundException("Assets/StreamingAssets");
	}

	static int m_frame;
	static string m_shown;

	/// <summary>Points Application's folders at the assets and loads the Game scene.</summary>
	public static void Start(string assets, TextWriter log)
	{
		Application.dataPath = assets;
		Application.streamingAssetsPath = Path.Combine(assets, "StreamingAssets");
		Resources.root = Path.Combine(assets, "Resources");
		// The writable folder is new for each run, so an input file replays the same way every time:
		// it holds Application.persistentDataPath and the saves, which the game would put in the
		// user's documents folder.
		string writable = Path.Combine(Path.GetTempPath(), "game-player-" + Environment.ProcessId);
		if (Directory.Exists(writable)) Directory.Delete(writable, true);
		Directory.CreateDirectory(writable);
		Application.persistentDataPath = writable;
		CommonSaveLoad.folderPath = writable + "/";
		SceneManager.sceneBuilder = name =>
		{
			if (name != "Game") return;
			var camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<GameMain>();
			camera.AddComponent<ScreenCtrl>().m_mainCamera = camera.GetComponent<Camera>();
		};
		SceneManager.LoadScene("Game");
		m_shown = GameCore.m_state + " -";
		log.WriteLine(m_frame + " " + m_shown);
	}

	/// <summary>Runs frames, holding the actions listed for each frame (counted from 1, the first frame of this call).</summary>
	public static void Frames(int count, Dictionary<int, List<string>> pressed, TextWriter log)
	{
		for (int begin = m_frame; m_frame < begin + count && !Application.quitRequested; )
		{
			m_frame++;
			Rewired.ReInput.SetPressed(pressed.TryGetValue(m_frame - begin, out var actions) ? actions : new List<string>());
			PlayerLoop.RunFrame();
			string now = GameCore.m_state + " " + OpenMenu();
			if (now != m_shown)
			{
				log.WriteLine(m_frame + " " + now);
				m_shown = now;
			}
		}
	}

	// The open menu, read without creating the MenuManager (the game creates it when it needs it).
	static string OpenMenu()
	{
		var manager = (MenuManager)typeof(MenuManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		MenuBase menu = manager?.GetCurrentMenu();
		return menu == null ? "-" : menu.GetMenuType().ToString();
	}
}
