// Stand-in for Unity's GameObject: a named node holding components, with the activation hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;          // root of a prefab asset: never runs callbacks
		internal bool m_Loading;          // built as scene content, not yet awoken
		internal bool m_DontDestroyOnLoad;
		internal string m_SceneName;

		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			m_SceneName = PlayerLoop.CurrentSceneName;
			m_Loading = PlayerLoop.LoadingDepth > 0;
			PlayerLoop.Register(this);
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		// Active in the hierarchy and part of the running world (not a prefab asset, not still loading).
		internal bool IsLive
		{
			get
			{
				if (m_Destroyed)
					return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_IsAsset || t.m_GameObject.m_Loading)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			if (value)
			{
				m_ActiveSelf = true;
				if (IsLive)
					PlayerLoop.Activate(this);
			}
			else
			{
				bool wasLive = IsLive;
				m_ActiveSelf = false;
				if (wasLive)
					PlayerLoop.Deactivate(this);
			}
		}

		/// <summary>
		/// Adds only a MeshFilter and a MeshRenderer; Unity also adds a matching collider, a
		/// SphereCollider for a sphere.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			return go;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
				return m_Transform;
			if (componentType == typeof(RectTransform))
				return m_Transform.ToRectTransform();
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
					if (req != null && GetComponent(req) == null)
						AddComponent(req);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			PlayerLoop.Register(c);
			if (IsLive)
				PlayerLoop.AwakeAndEnable(c);
			return c;
		}

		public T GetComponent<T>() { return Component.Find<T>(this); }
		public Component GetComponent(Type type) { return Component.Find(this, type); }
		public T[] GetComponentsInChildren<T>() { return m_Transform.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_Transform.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(List<T> results) { m_Transform.GetComponentsInChildren<T>(false, results); }
		public T GetComponentInParent<T>() { return m_Transform.GetComponentInParent<T>(); }
	}
}
