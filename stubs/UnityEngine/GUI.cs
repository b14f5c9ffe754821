// Stand-in for the Unity engine's immediate-mode GUI and its screen elements (GUI, GUIStyle, GUISkin,
// GUIText, GUITexture): only the members the game's scripts call. What OnGUI draws is
// recorded in Host.Gui; a button is pressed by a host click inside it.
namespace UnityEngine
{
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin = new GUISkin ();

		public static void Box (Rect position, string text, GUIStyle style) { Draw ("box", position); }

		// True in the frame of a host click whose point lies in the button as drawn through GUI.matrix.
		public static bool Button (Rect position, Texture image, GUIStyle style)
		{
			Rect r = Draw ("button", position);
			Vector2? c = Input.click;
			return c.HasValue && c.Value.x >= r.x && c.Value.x <= r.x + r.width && c.Value.y >= r.y && c.Value.y <= r.y + r.height;
		}

		static Rect Draw (string kind, Rect p)
		{
			Vector3 a = matrix.MultiplyPoint (new Vector3 (p.x, p.y, 0));
			Vector3 b = matrix.MultiplyPoint (new Vector3 (p.x + p.width, p.y + p.height, 0));
			Rect r = new Rect (Mathf.Min (a.x, b.x), Mathf.Min (a.y, b.y), Mathf.Abs (b.x - a.x), Mathf.Abs (b.y - a.y));
			Host.Gui.Add ((kind, r));
			return r;
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState ();
		public GUIStyle () { }
		public GUIStyle (GUIStyle other) { normal.background = other.normal.background; }
	}

	public class GUISkin
	{
		public GUIStyle box = new GUIStyle ();
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
	}

	public class GUITexture : Behaviour
	{
		public Color color = Color.grey;
	}
}
