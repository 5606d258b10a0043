// Stand-in for the engine: the immediate-mode GUI. Controls drawn in OnGUI are recorded for the Host's screen line;
// button presses and typed text come from the Host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public partial class Texture : Object
	{
		public int width, height;
	}

	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin : Object { }

	public static partial class GUI
	{
		internal static List<string> s_drawn = new List<string>(), s_lastDrawn = new List<string>();
		internal static string s_press;
		internal static Dictionary<int, string> s_typed = new Dictionary<int, string>();
		static int s_fields;

		public static GUISkin skin { get; set; }

		internal static void BeginFrame() { s_drawn = new List<string>(); s_fields = 0; }
		internal static void EndFrame()
		{
			if (s_press != null) Debug.LogWarning("No button \"" + s_press + "\" on screen");
			s_press = null;
			s_typed.Clear();
			s_lastDrawn = s_drawn;
		}

		public static void DrawTexture(Rect position, Texture image) { s_drawn.Add("Texture " + (image ? image.name : "none") + " " + position); }
		public static void Label(Rect position, string text) { s_drawn.Add("Label \"" + text + "\" " + position); }
		/// <summary>
		/// The style is ignored here, unlike Unity, where it shapes how the text looks.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }

		/// <summary>
		/// No click is read, unlike Unity. True comes back only for the first button this frame
		/// whose text matches the name the Host pressed, and position is only recorded.
		/// </summary>
		public static bool Button(Rect position, string text)
		{
			s_drawn.Add("Button \"" + text + "\" " + position);
			if (s_press != text) return false;
			s_press = null;
			return true;
		}

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Field("TextField", text, maxLength); }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return Field("TextArea", text, maxLength); }

		static string Field(string kind, string text, int maxLength)
		{
			int index = s_fields++;
			string typed;
			if (s_typed.TryGetValue(index, out typed)) text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
			s_drawn.Add(kind + " #" + index + " \"" + text + "\"");
			return text;
		}
	}
}
