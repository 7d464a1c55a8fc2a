using UnityEngine;

/// <summary>Rectangles of UI elements in world space and back.</summary>
public static class GUI3DRectUtils
{
	/// <summary>The world-space rectangle that holds the element's four corners.</summary>
	public static Rect GetWorldCornersRect(RectTransform rectTransform)
	{
		Rect local = rectTransform.rect;
		return Bounds(rectTransform.TransformPoint(new Vector3(local.xMin, local.yMin, 0f)),
		              rectTransform.TransformPoint(new Vector3(local.xMax, local.yMax, 0f)));
	}

	/// <summary>A world-space rectangle in the local space of the given element.</summary>
	public static Rect WorldRectToLocalRect(RectTransform local, Rect world)
	{
		return Bounds(local.InverseTransformPoint(new Vector3(world.xMin, world.yMin, 0f)),
		              local.InverseTransformPoint(new Vector3(world.xMax, world.yMax, 0f)));
	}

	private static Rect Bounds(Vector3 a, Vector3 b)
	{
		float xMin = Mathf.Min(a.x, b.x);
		float yMin = Mathf.Min(a.y, b.y);
		return new Rect(xMin, yMin, Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y));
	}
}
