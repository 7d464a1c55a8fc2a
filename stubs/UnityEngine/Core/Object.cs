// Stand-in for Unity's Object: base of every engine object, with Unity's "fake null" (a destroyed object equals null).
using System;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID;

		internal static int NextInstanceID() { return ++s_NextInstanceID; }

		internal bool m_Destroyed;
		string m_Name = "";
		internal int m_InstanceID;

		public Object()
		{
			m_InstanceID = NextInstanceID();
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value ?? ""; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null)
				return false;
			return this == o;
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, parent);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null);
		}

		public static void Destroy(Object obj)
		{
			PlayerLoop.Destroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			PlayerLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Marks the root even when target sits deeper; Unity warns for a non-root object and
			// does not keep it.
			Transform t = Cloner.TransformOf(target);
			if (t != null)
			{
				t.root.gameObject.m_DontDestroyOnLoad = true;
				t.root.gameObject.m_SceneName = "DontDestroyOnLoad";
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in PlayerLoop.FindObjects(type, true))
				return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}
	}
}
