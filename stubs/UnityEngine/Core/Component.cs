// Stand-in for Unity's Component: something attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject != null ? m_GameObject.m_Transform : null; } }

		internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
		internal override void SetName(string value)
		{
			if (m_GameObject != null)
				m_GameObject.name = value;
			else
				base.SetName(value);
		}

		internal static T Find<T>(GameObject go)
		{
			foreach (Component c in go.m_Components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		internal static Component Find(GameObject go, Type type)
		{
			foreach (Component c in go.m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		internal static List<T> FindAll<T>(GameObject go)
		{
			List<T> list = new List<T>();
			foreach (Component c in go.m_Components)
				if (c is T)
					list.Add((T)(object)c);
			return list;
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> results)
		{
			if (!includeInactive && !t.m_GameObject.activeInHierarchy)
				return;
			results.AddRange(FindAll<T>(t.m_GameObject));
			foreach (Transform child in t.m_Children.ToArray())
				Collect(child, includeInactive, results);
		}

		public T GetComponent<T>() { return Find<T>(m_GameObject); }
		public T[] GetComponents<T>() { return FindAll<T>(m_GameObject).ToArray(); }

		public T GetComponentInChildren<T>()
		{
			List<T> all = new List<T>();
			Collect(transform, false, all);
			return all.Count > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> all = new List<T>();
			Collect(transform, includeInactive, all);
			return all.ToArray();
		}


		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			Collect(transform, includeInactive, results);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy)
					continue;
				T c = Find<T>(t.m_GameObject);
				if (c != null)
					return c;
			}
			return default(T);
		}
	}
}
