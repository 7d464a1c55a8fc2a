// Stand-in for Unity's RectTransform: the UI layout rectangle of a transform.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		internal RectTransform()
		{
		}

		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}

		// The rectangle in local space: its size is sizeDelta (plus the stretch between the anchors within a parent rect).
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				RectTransform p = m_Parent as RectTransform;
				if (p != null && anchorMin != anchorMax)
				{
					Rect pr = p.rect;
					size += new Vector2((anchorMax.x - anchorMin.x) * pr.width, (anchorMax.y - anchorMin.y) * pr.height);
				}
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
	}
}
