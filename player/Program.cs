// The host: plays Unity's part. It points Application's folders at Assets/, builds what the Boot scene holds
// (the Boot behaviour, its texts and its two buttons) and, when Boot changes to the Game scene, what that holds
// (the main camera carrying GameMain and ScreenCtrl), sets up Rewired's keyboard map as its input manager does
// (element i stands for KeyConfig.KeyActionNameTable[i]), runs frames, presses the Rewired actions, keyboard
// keys, GUI buttons and sliders that an input file lists, and prints a line whenever GameCore's state or the
// open menu changes (in a test scene, whenever the sounds playing or the volume of the scene's own sound
// change). The saves and settings stay where the game keeps them (CommonSaveLoad.folderPath,
// Application.persistentDataPath), so they last from one run to the next, unless --data names a folder for
// them.
//
//   dotnet run --project player -- [input file] [--frames N] [--data DIR] [--scene NAME]
//
// Input file: one line a frame or a range of frames, "<frame> <input> ..." or "<from>-<to> <input> ...": the
// inputs are held during those frames. An input is an action (KeyConfig.KeyActionNameTable names, such as
// KeyUp or KeyButton0), a keyboard key (a UnityEngine.KeyCode name, such as Z or Return), a GUI button's
// label in double quotes, clicked on that frame ("+1" the first button drawn with that label, "+1":2 the
// second), or slider:N=V, the N-th GUI slider drawn set to V. '#' starts a comment.
//
// --scene NAME starts with a test scene instead of Boot: a scene holding the game's behaviour of that name
// (SoundTest, test_sound, SeadSoundGUIController, SeadMusicGUIController), as Unity loads a test scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		string input = null, data = null, scene = "Boot";
		int frames = -1;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--frames") frames = int.Parse(args[++i]);
			else if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--scene") scene = args[++i];
			else input = args[i];
		}
		var pressed = new Dictionary<int, List<string>>();
		int last = 0;
		if (input != null)
		{
			foreach (string raw in File.ReadAllLines(input))
			{
				string[] w = Regex.Matches(raw.Split('#')[0], "\"[^\"]*\"(:\\d+)?|\\S+").Select(m => m.Value).ToArray();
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
		// The game saves under the user's documents folder, which Windows always has: made here if missing.
		if (data == null) Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
		Start(FindAssets(), Console.Out, data, scene);
		Frames(frames, pressed, Console.Out);
		PlayerLoop.Quit();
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
	// The test scene's sound (a SeadSound panel's); m_test is set in a test scene.
	static SeadSound m_sound;
	static bool m_test;

	/// <summary>
	/// Points Application's folders at the assets (and the saves and settings at data, when given) and loads
	/// the first scene.
	/// </summary>
	public static void Start(string assets, TextWriter log, string data = null, string scene = "Boot")
	{
		Application.dataPath = assets;
		Application.streamingAssetsPath = Path.Combine(assets, "StreamingAssets");
		Resources.root = Path.Combine(assets, "Resources");
		if (data != null)
		{
			Application.persistentDataPath = Path.GetFullPath(data);
			CommonSaveLoad.folderPath = Application.persistentDataPath + "/";
		}
		Directory.CreateDirectory(Application.persistentDataPath);
		// Rewired's input manager holds the keyboard map: its element i stands for the game's action i, the
		// element that KeyConfig.InitKeyBoardConfig gives the key bound to that action.
		Rewired.ReInput.SetKeyboardActions(KeyConfig.KeyActionNameTable);
		SceneManager.sceneBuilder = Build;
		// The build's scenes by their own names: Boot loads "Game", which the game's sound code knows as "game".
		SceneManager.sceneNames = new[] { "Boot", "game" };
		m_test = !SceneManager.sceneNames.Contains(scene, StringComparer.OrdinalIgnoreCase);
		SceneManager.LoadScene(scene);
		m_shown = m_test ? Playing() : GameCore.m_state + " -";
		log.WriteLine(m_frame + " " + m_shown);
	}

	// What each scene holds.
	static void Build(string scene)
	{
		if (scene == "Boot")
		{
			var canvas = new GameObject("Canvas");
			Boot boot = canvas.AddComponent<Boot>();
			boot.text = Child(canvas, "Text").AddComponent<Text>();
			boot.end_btntext = Child(Child(canvas, "EndButton"), "Text").AddComponent<Text>();
			boot.detail_btntext = Child(Child(canvas, "DetailButton"), "Text").AddComponent<Text>();
		}
		else if (scene == "game")
		{
			var camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<GameMain>();
			camera.AddComponent<ScreenCtrl>().m_mainCamera = camera.GetComponent<Camera>();
		}
		else
		{
			// A test scene: its behaviour on one object; a SeadSound panel also holds the engine's initializer
			// and the sound (an effect's bank, or a BGM's for music) that it plays.
			Type type = typeof(GameMain).Assembly.GetType(scene);
			if (type == null || !type.IsSubclassOf(typeof(MonoBehaviour))) throw new ArgumentException("no scene " + scene);
			var go = new GameObject(scene);
			go.SetActive(false);
			if (typeof(SeadSoundGUIController).IsAssignableFrom(type))
			{
				var engine = new GameObject("SeadInitializer");
				engine.SetActive(false);
				engine.AddComponent<SeadInitializer>().seadConfigFile = Resources.Load<TextAsset>("Sound/sead.config");
				engine.SetActive(true);
				bool music = type == typeof(SeadMusicGUIController);
				m_sound = music ? go.AddComponent<SeadMusic>() : go.AddComponent<SeadSound>();
				m_sound.seadSoundFile = Resources.Load<TextAsset>(music ? "Sound/BGM/BGM_044.sab" : "Sound/SE/E_005.sab");
			}
			go.AddComponent(type);
			go.SetActive(true);
		}
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// Not part of the sound engine's API: the stand-in's own frame (stubs/sead/sead.c), given the frame's time.
	[DllImport("sead")]
	static extern void seadStandInFrame(float seconds);

	static readonly HashSet<string> s_keyNames = new HashSet<string>(Enum.GetNames(typeof(KeyCode)));

	/// <summary>
	/// Runs frames, holding the inputs listed for each frame (counted from 1, the first frame of this call):
	/// actions, KeyCode names, button labels in double quotes (with :n, the n-th button of the label) and
	/// slider:n=value.
	/// </summary>
	public static void Frames(int count, Dictionary<int, List<string>> pressed, TextWriter log)
	{
		for (int begin = m_frame; m_frame < begin + count && !Application.quitRequested; )
		{
			m_frame++;
			List<string> held = pressed.TryGetValue(m_frame - begin, out var inputs) ? inputs : new List<string>();
			seadStandInFrame(Time.deltaTime);
			Rewired.ReInput.SetPressed(held);
			Input.SetKeys(held.Where(s_keyNames.Contains).Select(Enum.Parse<KeyCode>));
			GUI.SetClicks(held.Where(h => h.Length > 1 && h[0] == '"').Select(Button), held.Where(h => h.StartsWith("slider:")).Select(Slider));
			PlayerLoop.RunFrame();
			string now = m_test ? Playing() : GameCore.m_state + " " + OpenMenu();
			if (now != m_shown)
			{
				log.WriteLine(m_frame + " " + now);
				m_shown = now;
			}
		}
	}

	// A button: "label" (the first drawn with the label) or "label":n (the n-th).
	static (string, int) Button(string input)
	{
		int end = input.LastIndexOf('"');
		return (input[1..end], end + 1 < input.Length ? int.Parse(input[(end + 2)..]) : 1);
	}

	// A slider: slider:n=value, the n-th slider drawn.
	static (int, float) Slider(string input)
	{
		string[] w = input["slider:".Length..].Split('=');
		return (int.Parse(w[0]), float.Parse(w[1], CultureInfo.InvariantCulture));
	}

	// The sounds playing: SoundManager's BGM and effects, and the test scene's own sound with its volume and switch
	// value; "-" when none.
	static string Playing()
	{
		var names = new List<string>();
		foreach (CSoundList list in new[] { SoundManager.m_SoundList_BGM, SoundManager.m_SoundList_SE })
		{
			names.AddRange(list?.m_SoundList.Where(s => s.GetState() == (int)SEAD.SEAD_SOUND_STATE.PLAYING).Select(s => s.GetFileName().Replace("Sound/", "")) ?? new string[0]);
		}
		if (m_sound != null && m_sound.State == SEAD.SEAD_SOUND_STATE.PLAYING)
		{
			names.Add(m_sound.seadSoundFile.name + " volume " + m_sound.Volume.ToString("F2", CultureInfo.InvariantCulture)
				+ " switch " + m_sound.SwitchValue.ToString("F2", CultureInfo.InvariantCulture));
		}
		return names.Count == 0 ? "-" : string.Join(" ", names);
	}

	// The open menu, read without creating the MenuManager (the game creates it when it needs it).
	static string OpenMenu()
	{
		var manager = (MenuManager)typeof(MenuManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		MenuBase menu = manager?.GetCurrentMenu();
		return menu == null ? "-" : menu.GetMenuType().ToString();
	}
}
