// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIStyleState, GUIContent,
// GUILayoutOption, GUISkin) and UnityEngine.UI.Text. Nothing is drawn. A button is clicked when the host names
// its label and its order among the buttons drawn with that label in this frame (1 for the first; an input
// file's "+1":2 is the second button labelled +1); a slider takes the value that the host sets for its order
// among the sliders drawn in this frame (an input file's slider:1=0.5 sets the first to 0.5), within its range,
// and otherwise returns the value given, as scroll views do; the styles keep what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;
		public static bool changed;
		public static GUISkin skin = new GUISkin();

		private static readonly List<(string, int)> s_clicks = new List<(string, int)>();
		private static readonly Dictionary<string, int> s_buttonsDrawn = new Dictionary<string, int>();
		private static readonly Dictionary<int, float> s_sliders = new Dictionary<int, float>();
		private static int s_slidersDrawn;

		// Host: call once per frame, before the frame runs, with the buttons clicked in it (label and order among
		// the buttons with that label) and the sliders set in it (order among the sliders, value).
		public static void SetClicks(IEnumerable<(string, int)> buttons, IEnumerable<(int, float)> sliders)
		{
			s_clicks.Clear();
			s_clicks.AddRange(buttons);
			s_buttonsDrawn.Clear();
			s_sliders.Clear();
			foreach (var (order, value) in sliders) s_sliders[order] = value;
			s_slidersDrawn = 0;
		}

		private static bool Click(string text)
		{
			s_buttonsDrawn[text] = s_buttonsDrawn.TryGetValue(text, out int drawn) ? drawn + 1 : 1;
			return s_clicks.Remove((text, s_buttonsDrawn[text]));
		}

		public static bool Button(Rect position, string text) => Click(text);
		public static bool Button(Rect position, string text, GUIStyle style) => Click(text);
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return s_sliders.TryGetValue(++s_slidersDrawn, out float set) ? Mathf.Clamp(set, leftValue, rightValue) : value;
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
		public static void EndScrollView() { }
	}

	public static class GUILayout
	{
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public float fixedWidth;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			font = other.font;
			fontSize = other.fontSize;
			fixedWidth = other.fixedWidth;
			alignment = other.alignment;
			normal = new GUIStyleState { textColor = other.normal.textColor };
			hover = new GUIStyleState { textColor = other.hover.textColor };
		}

		// Half the font size a character wide (Unity's default 13 when the size is 0), one line high.
		public Vector2 CalcSize(GUIContent content)
		{
			int size = fontSize > 0 ? fontSize : 13;
			return new Vector2(content.text.Length * size * 0.5f, size + 4);
		}
	}

	public class GUISkin : Object
	{
		private readonly Dictionary<string, GUIStyle> m_styles = new Dictionary<string, GUIStyle>();
		public GUIStyle box => GetStyle("box");
		public GUIStyle verticalScrollbar => GetStyle("verticalscrollbar");
		public GUIStyle verticalScrollbarThumb => GetStyle("verticalscrollbarthumb");

		public GUIStyle GetStyle(string styleName)
		{
			string key = styleName.ToLowerInvariant();
			if (!m_styles.TryGetValue(key, out GUIStyle s))
			{
				m_styles[key] = s = new GUIStyle();
			}
			return s;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}
}
