// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIUtility, Event), drawing nothing;
// a button answers a press UnityPlayer.PressGUIButton gives it.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class GUIStyle
	{
		/// <summary>
		/// The name is ignored and a default style is returned; Unity looks the name up among the
		/// current skin's styles.
		/// </summary>
		public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }
	}

	/// <summary>The event being handled by OnGUI. Headless there is one pass per frame: a repaint.</summary>
	public sealed class Event
	{
		static readonly Event repaint = new Event();

		public static Event current { get { return repaint; } }
		public EventType type { get { return EventType.Repaint; } }
		public int button { get { return 0; } }
	}

	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;

		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
	}

	public static class GUILayout
	{
		static readonly GUILayoutOption option = new GUILayoutOption();
		// The label of the button UnityPlayer.PressGUIButton presses, and how many buttons with it to pass first; null
		// once the button took it.
		internal static string s_Pressing;
		internal static int s_PressingSkip;

		public static GUILayoutOption Width(float width) { return option; }
		public static GUILayoutOption Height(float height) { return option; }
		public static GUILayoutOption MinHeight(float minHeight) { return option; }
		public static GUILayoutOption ExpandWidth(bool expand) { return option; }

		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			// Unlike Unity's answer to a real click, true comes only for the pending label; each
			// button with that label first counts the skip down, so skip 1 presses the second one.
			if (s_Pressing == null || s_Pressing != text || s_PressingSkip-- > 0)
				return false;
			s_Pressing = null;
			return true;
		}
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
	}
}
