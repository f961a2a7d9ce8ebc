// Stand-in of Unity's immediate-mode GUI (not Unity itself): nothing is rendered; what OnGUI draws
// in a frame is recorded in GUI.drawn (absolute pixel rects, top-left origin) for the host to print.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
	}

	public class GUISkin : Object { }

	// The frame's event: the pointer in GUI pixels (relative to the window being drawn) and, on the
	// frame the button went down, the click until a control uses it.
	public class Event
	{
		public static Event current = new Event();
		public Vector2 mousePosition;
		public int button;
		public bool isMouse;
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static readonly List<string> drawn = new List<string>();
		public static GUISkin skin;
		static Vector2 origin;

		static void Draw(string what, Rect r, string text)
		{
			drawn.Add(string.Format("{0} {1},{2} {3}x{4} {5}", what, origin.x + r.x, origin.y + r.y, r.width, r.height, text));
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Draw("window", clientRect, text);
			Vector2 saved = origin;
			origin = new Vector2(origin.x + clientRect.x, origin.y + clientRect.y);
			Event.current.mousePosition = Event.current.mousePosition - new Vector2(clientRect.x, clientRect.y);
			try { func(id); }
			finally
			{
				Event.current.mousePosition = new Vector2(Event.current.mousePosition.x + clientRect.x, Event.current.mousePosition.y + clientRect.y);
				origin = saved;
			}
			return clientRect;
		}

		public static bool Button(Rect position, string text)
		{
			Draw("button", position, text);
			bool fired = Event.current.isMouse && Event.current.button == 0 && position.Contains(Event.current.mousePosition);
			if (fired) Event.current.isMouse = false; // a button that fires uses the click
			return fired;
		}

		public static void Label(Rect position, string text, GUIStyle style = null) { Draw("label", position, text); }
		public static void DrawTexture(Rect position, Texture image) { Draw("texture", position, image ? image.name : "none"); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { DrawTexture(position, image); }
	}
}
