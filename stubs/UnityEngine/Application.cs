// Stand-in for Unity's player environment: Application (folders set by the host, Quit raises a flag the host
// reads), SceneManager/Scene, QualitySettings, SystemInfo, Screen (a 960x540 window on a 1920x1080 display, which
// reports three 16:9 sizes and its own as currentResolution), Input (the keyboard keys the host holds; no mouse or
// touch) and AndroidJavaClass (does nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		private static string m_streamingAssetsPath;
		public static string streamingAssetsPath { get => m_streamingAssetsPath ?? Path.Combine(dataPath, "StreamingAssets"); set => m_streamingAssetsPath = value; }
		public static string productName { get; } = "Game";
		// Where Unity keeps a Linux player's data, ~/.config/unity3d/<company>/<product>: kept between runs.
		public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "DefaultCompany", productName);
		public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
		public static int targetFrameRate = -1;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

		// Set by Quit; the host reads it and stops running frames.
		public static bool quitRequested { get; private set; }
		public static void Quit() => quitRequested = true;
		public static void OpenURL(string url) { }

		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name, false);
		public static void LoadLevelAdditive(string name) => SceneManagement.SceneManager.LoadScene(name, true);
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	public static class SystemInfo
	{
		public static string deviceModel => "PC";
		public static string deviceName => Environment.MachineName;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 540;
		public static bool fullScreen;
		// The display's size, the largest it reports (listed smallest first, as Unity does), whatever the window's.
		public static Resolution currentResolution => resolutions[resolutions.Length - 1];
		// The sizes a 1920x1080 display reports.
		public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 } };

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	// The keyboard answers from the keys the host holds each frame; no mouse or touch.
	public static class Input
	{
		private static HashSet<KeyCode> s_now = new HashSet<KeyCode>(), s_last = new HashSet<KeyCode>();

		// Host: call once per frame, before the frame runs, with the keys held down in it; what was held in the
		// previous call becomes last frame's state.
		public static void SetKeys(IEnumerable<KeyCode> keys)
		{
			s_last = s_now;
			s_now = new HashSet<KeyCode>(keys);
		}

		public static bool GetKey(KeyCode key) => s_now.Contains(key);
		public static bool GetKeyDown(KeyCode key) => s_now.Contains(key) && !s_last.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !s_now.Contains(key) && s_last.Contains(key);
		public static bool GetButton(string buttonName) => false;
		public static float GetAxis(string axisName) => 0f;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static Vector3 mousePosition => Vector3.zero;
		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];
		public static Touch GetTouch(int index) => touches[index];
	}

	public class AndroidJavaClass : IDisposable
	{
		public AndroidJavaClass(string className) { }
		public void CallStatic(string methodName, params object[] args) { }
		public void Dispose() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public bool isLoaded { get; internal set; }
	}

	// Scenes are names only: loading one calls sceneBuilder, which the host sets to build that scene's objects.
	// A level load (Application.LoadLevel) happens at the end of the frame, as in Unity; without "additive" it
	// first destroys every root object not kept by DontDestroyOnLoad. As in Unity, a scene is loaded and found
	// by its name in any case and then has its own name, as the host lists the build's scenes in sceneNames.
	public static class SceneManager
	{
		public static Action<string> sceneBuilder;
		public static string[] sceneNames = new string[0];
		private static readonly List<string> s_loaded = new List<string>();
		private static string s_active;
		private static readonly List<(string name, bool additive)> s_pending = new List<(string, bool)>();

		public static Scene GetActiveScene() => GetSceneByName(s_active);
		public static Scene GetSceneByName(string name) => new Scene { name = s_loaded.FirstOrDefault(n => n == Own(name)), isLoaded = s_loaded.Contains(Own(name)) };

		private static string Own(string name) => sceneNames.FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) ?? name;

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
			{
				return false;
			}
			s_active = scene.name;
			return true;
		}

		// The host calls this for the first scene; it is built at once.
		public static void LoadScene(string name) => Load(name, false);

		internal static void LoadScene(string name, bool additive) => s_pending.Add((name, additive));

		public static AsyncOperation UnloadSceneAsync(string name)
		{
			s_loaded.Remove(name);
			return new AsyncOperation();
		}

		internal static void LoadPending()
		{
			while (s_pending.Count > 0)
			{
				var (name, additive) = s_pending[0];
				s_pending.RemoveAt(0);
				Load(name, additive);
			}
		}

		private static void Load(string name, bool additive)
		{
			name = Own(name);
			if (!additive)
			{
				PlayerLoop.DestroyScene();
				s_loaded.Clear();
				s_active = name;
			}
			s_loaded.Add(name);
			sceneBuilder?.Invoke(name);
		}
	}
}
