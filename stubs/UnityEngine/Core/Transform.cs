// Stand-in for Unity's Transform: position, rotation and scale in a parent/child hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent != null ? Matrix4x4.Multiply(m_Parent.localToWorldMatrix, local) : local;
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = m_LocalRotation * Vector3.Scale(p, m_LocalScale) + m_LocalPosition;
			return m_Parent != null ? m_Parent.TransformPoint(q) : q;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = m_Parent != null ? m_Parent.InverseTransformPoint(p) : p;
			q = Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition);
			return new Vector3(Div(q.x, m_LocalScale.x), Div(q.y, m_LocalScale.y), Div(q.z, m_LocalScale.z));
		}

		static float Div(float a, float b) { return b != 0f ? a / b : 0f; }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		/// <summary>
		/// Internal here, while Unity's Transform.root is public.
		/// </summary>
		internal Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent)
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasLive = m_GameObject.IsLive;
			if (m_Parent != null)
				PlayerLoop.RemoveRef(m_Parent.m_Children, this);
			m_Parent = p;
			if (p != null)
				p.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool isLive = m_GameObject.IsLive;
			if (isLive && !wasLive)
				PlayerLoop.Activate(m_GameObject);
			else if (!isLive && wasLive)
				PlayerLoop.Deactivate(m_GameObject);
		}

		/// <summary>
		/// A bad index throws the list's ArgumentOutOfRangeException here rather than Unity's
		/// out-of-bounds UnityException.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }

		/// <summary>
		/// A root transform gives 0 here, while Unity gives its place among the scene's root
		/// objects.
		/// </summary>
		public int GetSiblingIndex() { return m_Parent != null ? m_Parent.m_Children.IndexOf(this) : 0; }

		public void SetSiblingIndex(int index)
		{
			// A root transform stays where it is here, while Unity would move it among the scene's
			// root objects.
			if (m_Parent == null)
				return;
			List<Transform> list = m_Parent.m_Children;
			PlayerLoop.RemoveRef(list, this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_Children)
					if (c.name == part)
					{
						found = c;
						break;
					}
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string n) { return Find(n); }

		// Unity gives a UI object a RectTransform in place of its Transform.
		internal RectTransform ToRectTransform()
		{
			RectTransform rt = this as RectTransform;
			if (rt != null)
				return rt;
			rt = new RectTransform();
			rt.m_GameObject = m_GameObject;
			rt.m_Parent = m_Parent;
			rt.m_Children = m_Children;
			rt.m_LocalPosition = m_LocalPosition;
			rt.m_LocalRotation = m_LocalRotation;
			rt.m_LocalScale = m_LocalScale;
			if (m_Parent != null)
				m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = rt;
			foreach (Transform c in m_Children)
				c.m_Parent = rt;
			m_GameObject.m_Components[m_GameObject.m_Components.IndexOf(this)] = rt;
			m_GameObject.m_Transform = rt;
			m_Children = new List<Transform>();
			m_Parent = null;
			m_Destroyed = true;
			return rt;
		}
	}
}
