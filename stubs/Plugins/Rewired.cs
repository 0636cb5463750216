// Stand-in for the Rewired input plug-in: the members the game calls. There are no devices:
// the host names the actions held down each frame (ReInput.SetPressed), and player 0 answers
// GetButton / GetButtonDown / GetButtonUp / GetAxis from them. A keyboard map's element also
// holds its action while its key is held (Input.GetKey): the host names the action each
// element id stands for (ReInput.SetKeyboardActions), as the scene's input manager does.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		static HashSet<string> s_now = new HashSet<string>(), s_last = new HashSet<string>();

		public static readonly PlayerHelper players = new PlayerHelper();
		public static readonly ControllerHelper controllers = new ControllerHelper();

		/// <summary>
		/// Host: call once per frame, before the frame runs, with the action names held down in it
		/// (e.g. "KeyUp", "KeyButton0"; "Horizontal+" / "Horizontal-" push an axis to +1 / -1).
		/// What was held in the previous call becomes last frame's state.
		/// </summary>
		public static void SetPressed(IEnumerable<string> actionNames)
		{
			s_last = s_now;
			s_now = new HashSet<string>(actionNames);
		}

		static IList<string> s_keyboardActions = new string[0];

		/// <summary>
		/// Host: the action that each element of a keyboard map stands for, by element id.
		/// </summary>
		public static void SetKeyboardActions(IList<string> actionNames)
		{
			s_keyboardActions = actionNames;
		}

		internal static bool Now(string action) { return s_now.Contains(action); }
		internal static bool Last(string action) { return s_last.Contains(action); }
		internal static string KeyboardAction(int elementId) { return elementId < s_keyboardActions.Count ? s_keyboardActions[elementId] : null; }

		public sealed class PlayerHelper
		{
			readonly Player m_player0 = new Player();

			/// <summary>One player is configured: id 0; other ids give null.</summary>
			public Player GetPlayer(int playerId) { return playerId == 0 ? m_player0 : null; }
		}

		public sealed class ControllerHelper
		{
			/// <summary>No joystick is attached.</summary>
			public int joystickCount { get { return 0; } }
		}
	}

	public class Player
	{
		public readonly ControllerHelper controllers = new ControllerHelper();

		public bool GetButton(string actionName) { return Held(actionName, false); }
		public bool GetButtonDown(string actionName) { return Held(actionName, false) && !Held(actionName, true); }
		public bool GetButtonUp(string actionName) { return !Held(actionName, false) && Held(actionName, true); }

		// Held this frame (or the last): pressed by the host, or a keyboard element's key held.
		bool Held(string actionName, bool last)
		{
			return (last ? ReInput.Last(actionName) : ReInput.Now(actionName)) || controllers.maps.KeyHeld(actionName, last);
		}

		public float GetAxis(string actionName)
		{
			return (ReInput.Now(actionName + "+") ? 1f : 0f) - (ReInput.Now(actionName + "-") ? 1f : 0f);
		}

		public sealed class ControllerHelper
		{
			public readonly MapHelper maps = new MapHelper();

			public sealed class MapHelper
			{
				readonly Dictionary<(ControllerType, int, int), ControllerMap> m_maps = new Dictionary<(ControllerType, int, int), ControllerMap>();

				/// <summary>The same map object for the same controller and map id.</summary>
				public ControllerMap GetMap(ControllerType controllerType, int controllerId, int mapId)
				{
					ControllerMap map;
					if (!m_maps.TryGetValue((controllerType, controllerId, mapId), out map))
					{
						m_maps[(controllerType, controllerId, mapId)] = map = new ControllerMap();
					}
					return map;
				}

				internal bool KeyHeld(string actionName, bool last)
				{
					foreach (KeyValuePair<(ControllerType, int, int), ControllerMap> map in m_maps)
					{
						if (map.Key.Item1 == ControllerType.Keyboard && map.Value.KeyHeld(actionName, last)) return true;
					}
					return false;
				}
			}
		}
	}

	public enum ControllerType
	{
		Keyboard
	}

	public class ControllerMap
	{
		readonly Dictionary<int, ActionElementMap> m_buttonMaps = new Dictionary<int, ActionElementMap>();

		/// <summary>The same element map object for the same button id.</summary>
		public ActionElementMap GetButtonMap(int elementMapId)
		{
			ActionElementMap map;
			if (!m_buttonMaps.TryGetValue(elementMapId, out map))
			{
				m_buttonMaps[elementMapId] = map = new ActionElementMap();
			}
			return map;
		}

		// Whether the key of an element standing for the action is held (in the last frame, when last).
		internal bool KeyHeld(string actionName, bool last)
		{
			foreach (KeyValuePair<int, ActionElementMap> element in m_buttonMaps)
			{
				KeyCode key = element.Value.keyCode;
				if (ReInput.KeyboardAction(element.Key) == actionName && (last ? Input.GetKeyUp(key) || Input.GetKey(key) && !Input.GetKeyDown(key) : Input.GetKey(key))) return true;
			}
			return false;
		}
	}

	public class ActionElementMap
	{
		public KeyCode keyCode { get; set; }
	}

	public interface IControllerTemplate
	{
	}

	public interface IControllerTemplateAxis
	{
	}

	/// <summary>Base of the scene's input manager component (src/Rewired/InputManager.cs).</summary>
	public abstract class InputManager_Base : MonoBehaviour
	{
		protected Platforms.EditorPlatform editorPlatform;
		protected Platforms.Platform platform;
		protected Platforms.WebplayerPlatform webplayerPlatform;
		protected bool isEditor;

		protected abstract void CheckRecompile();
		protected abstract void DetectPlatform();
		protected abstract Utils.Interfaces.IExternalTools GetExternalTools();
	}
}

namespace Rewired.Platforms
{
	public enum Platform
	{
		Unknown,
		Windows
	}

	public enum EditorPlatform
	{
		None
	}

	public enum WebplayerPlatform
	{
		None
	}
}

namespace Rewired.Utils
{
	public class ExternalTools : Interfaces.IExternalTools
	{
	}
}

namespace Rewired.Utils.Interfaces
{
	public interface IExternalTools
	{
	}
}
