using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Canvas raycast filter that accepts hits only inside maskRects, given in this RectTransform's
/// local space.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class RaycastMaskRects : MonoBehaviour, ICanvasRaycastFilter {

	// The mask that will act as an invisible mask.
	public Rect[] maskRects;

	/// The array of temporal points used in the Gizmos drawenr.
	private Vector3[] tmpRect = new Vector3[4];

	/// <summary>Determines whether the specified sp in screen point is a valid raycast.</summary>
	/// <returns><c>true</c> if this instance is raycast valid in the specified sp pointing to the specified eventCamera; otherwise, <c>false</c>.</returns>
	/// <param name="sp">The Screen point it to be checked against the raycaster.</param>
	/// <param name="eventCamera">The Camera the raycaster matches to.</param>
	public bool IsRaycastLocationValid (Vector2 sp, Camera eventCamera) {
		// if we don't have a mask set, then let everything pass.
		if (maskRects == null || maskRects.Length == 0) {
			// A null or empty array blocks nothing.
			return true;
		}

		var rectTransform = (RectTransform)transform;
		Vector2 localMousePosition;
		// Converts the screen point into the same local space the rects use, so Contains compares
		// like with like.
		RectTransformUtility.ScreenPointToLocalPointInRectangle (rectTransform, sp, eventCamera, out localMousePosition);

		for (int i=0; i<maskRects.Length; i++) {
			if (maskRects[i].Contains (localMousePosition)) {
				return true;
			}
		}

		// Outside every rect the hit is rejected and passes to whatever is behind.
		return false;
	}
	
	/// <summary>Raised when the object should draw its gizmos in the inspector.</summary>
	public void OnDrawGizmosSelected () {
		// Only null is guarded here. An empty array simply draws nothing.
		if (maskRects == null) {
			return;
		}


		// Set the color...
		Gizmos.color = new Color (1, 0, 0, 1f);

		// Calculate two axis-aligned rects that match the rects in the component.
		var tr = transform;
		for (int i=0; i<maskRects.Length; i++) {
			
			float xMin = maskRects[i].x;
			float yMin = maskRects[i].y;
			float xMax = maskRects[i].xMax;
			float yMax = maskRects[i].yMax;

			tmpRect[0] = new Vector3 (xMin, yMin, 0);
			tmpRect[1] = new Vector3 (xMin, yMax, 0);
			tmpRect[2] = new Vector3 (xMax, yMax, 0);
			tmpRect[3] = new Vector3 (xMax, yMin, 0);

			for (int j=0; j<4; j++) {
			 	// Corners go to world space one at a time, so rotation or scale on the transform
			 	// is kept before the bounds are taken.
			 	tmpRect[j] = tr.TransformPoint (tmpRect[j]);
			}
			
			// Starting from the extremes makes the first corner set all four bounds.
			float minX = float.MaxValue;
			float minY = float.MaxValue;
			float maxX = float.MinValue;
			float maxY = float.MinValue;
			
			for (int j=0; j<4; j++) {
				minX = Mathf.Min (minX, tmpRect[j].x);
				minY = Mathf.Min (minY, tmpRect[j].y);
				maxX = Mathf.Max (maxX, tmpRect[j].x);
				maxY = Mathf.Max (maxY, tmpRect[j].y);
			}
			
			// Axis-aligned bounds of the transformed corners. A rotated rect is drawn as its
			// enclosing box, not its exact shape.
			var grabCanvasTR = new Rect (minX, minY, maxX - minX, maxY - minY);
			
			Vector3 cen = new Vector3 (grabCanvasTR.center.x, grabCanvasTR.center.y, tr.position.z);
			// Small depth so the wire cube stays visible in a flat canvas.
			Vector3 size = new Vector3 (grabCanvasTR.width, grabCanvasTR.height, 0.1f);

			Gizmos.DrawWireCube (cen, size);
		}
	}
}
