// Stand-in for the Unity engine: UnityEngine.UI layout and effects (LayoutElement, GridLayoutGroup, Shadow, Outline).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		float m_MinHeight = -1f;

		public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
	}

	public class GridLayoutGroup : UIBehaviour
	{
	}

	public class Shadow : UIBehaviour
	{
		Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
	}

	public class Outline : Shadow
	{
	}
}
