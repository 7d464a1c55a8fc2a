// Stand-in for the Unity engine: Input, headless (no touches, no mouse, no keys but a tap UnityPlayer.TapScreen gives).
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly Touch[] noTouches = new Touch[0];
		// A tap anywhere (UnityPlayer.TapScreen): down for one frame.
		internal static bool s_Tapped;

		public static Touch[] touches { get { return noTouches; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { return noTouches[index]; }
		public static bool multiTouchEnabled { get { return true; } }
		public static bool mousePresent { get { return false; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool anyKeyDown { get { return s_Tapped; } }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
	}
}
