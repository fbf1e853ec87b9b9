// Stands in for the Unity engine (not rebuilt): immediate-mode GUI drawn as text, a line for each control.
// Layout, skins, styles, the matrix, colour and depth change nothing; art is missing, so every style is blank.
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown,
		MouseUp,
		KeyDown,
		Repaint
	}

	public enum KeyCode
	{
		None,
		Escape
	}

	public class Event
	{
		public static Event current;
		public EventType type;
		public KeyCode keyCode;
		/// <summary>The text of the control that a click is on.</summary>
		internal string target;
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public class GUIStyle
	{
		public Vector2 CalcSize(GUIContent content)
		{
			return new Vector2(content.text.Length * 10, 20);
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle GetStyle(string styleName)
		{
			return new GUIStyle();
		}

		public GUIStyle FindStyle(string styleName)
		{
			return new GUIStyle();
		}
	}

	public class GUILayoutOption
	{
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static int depth;
		public static Matrix4x4 matrix;
		public static Color color;

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Engine.lines.Add(text);
		}

		/// <summary>Whether this frame's event is the mouse-up of a click on the control showing text.</summary>
		internal static bool IsClicked(string text)
		{
			return Event.current.type == EventType.MouseUp && Event.current.target == text.Trim();
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }

		public static void Label(string text, params GUILayoutOption[] options)
		{
			Engine.lines.Add(text);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			Engine.lines.Add(text);
		}

		public static void Label(Texture image, params GUILayoutOption[] options)
		{
			Engine.lines.Add(image.name);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			Engine.lines.Add("[" + text.Trim() + "]");
			return GUI.IsClicked(text);
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			Engine.lines.Add((value ? "[x] " : "[ ] ") + text.Trim());
			return GUI.IsClicked(text) ? !value : value;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return TextField(text, int.MaxValue, options);
		}

		public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
		{
			if (Engine.typed != null)
			{
				text = Engine.typed.Length > maxLength ? Engine.typed.Substring(0, maxLength) : Engine.typed;
				Engine.typed = null;
			}
			Engine.lines.Add("<" + text + ">");
			return text;
		}
	}
}
