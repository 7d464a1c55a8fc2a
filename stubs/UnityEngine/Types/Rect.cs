// Stand-in for the Unity engine: Rect.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Rect
	{
		float left;
		float bottom;
		float w;
		float h;

		public Rect(float x, float y, float width, float height) { left = x; bottom = y; w = width; h = height; }

		/// <summary>
		/// Read-only here; Unity's Rect lets x, y, width and height be set.
		/// </summary>
		public float x { get { return left; } }
		public float y { get { return bottom; } }
		public float width { get { return w; } }
		public float height { get { return h; } }
		public float xMin { get { return left; } }
		public float yMin { get { return bottom; } }
		public float xMax { get { return left + w; } }
		public float yMax { get { return bottom + h; } }
		public Vector2 center { get { return new Vector2(left + w / 2f, bottom + h / 2f); } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point) { return Contains(new Vector2(point.x, point.y)); }
	}
}
