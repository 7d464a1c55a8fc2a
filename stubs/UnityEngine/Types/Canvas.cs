// Stand-in for the Unity engine: Canvas, ICanvasRaycastFilter and RectTransformUtility (screen space is world space).
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		Camera m_WorldCamera;

		public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; } }
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
			localPoint = rect.InverseTransformPoint(world);
			// Always true here; Unity gives false when the screen ray misses the rectangle's
			// plane.
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
		}
	}
}
