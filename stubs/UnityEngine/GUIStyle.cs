// Stand-in for UnityEngine's immediate-mode GUI that the scripts name: GUI.Label, GUIStyle, its state,
// Rect and the text enums. Nothing is drawn.
namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>Draws nothing: the console player has no screen.</summary>
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public FontStyle fontStyle;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public enum TextAnchor { UpperLeft }

	public enum FontStyle { Normal, Bold }
}
