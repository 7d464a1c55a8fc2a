// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, Image, RawImage, Text); nothing is drawn, values are held.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultMaterial;

		Color m_Color = Color.white;
		Material m_Material;

		public Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }

		public virtual Material defaultMaterial
		{
			get { return s_DefaultMaterial != null ? s_DefaultMaterial : (s_DefaultMaterial = new Material(Shader.Find("UI/Default"))); }
		}

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set { m_Material = value; }
		}

		/// <summary>Sprites carry no pixel size headless, so the rectangle keeps its size.</summary>
		public virtual void SetNativeSize() { }

		/// <summary>A hit needs the graphic active and every enabled raycast filter on it and above it to accept the point.</summary>
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
				foreach (ICanvasRaycastFilter filter in t.GetComponents<ICanvasRaycastFilter>())
				{
					Behaviour b = filter as Behaviour;
					if ((b == null || b.enabled) && !filter.IsRaycastLocationValid(sp, eventCamera))
						return false;
				}
			return true;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		Sprite m_Sprite;
		float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Text : MaskableGraphic
	{
		string m_Text = "";
		FontStyle m_FontStyle;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
	}
}
