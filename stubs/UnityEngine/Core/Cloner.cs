// Stand-in for Unity's Instantiate: deep copy of a hierarchy and its serialized fields, references inside remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly object Skip = new object();

		internal static Transform TransformOf(Object o)
		{
			GameObject go = o as GameObject;
			if (go != null)
				return go.transform;
			Component c = o as Component;
			return c != null ? c.transform : null;
		}

		internal static Object Clone(Object original, Transform parent)
		{
			if (!original)
				throw new ArgumentException("Instantiate was given no object to copy");
			Transform src = TransformOf(original);
			if (src == null)
			{
				// A shallow member copy, so reference fields such as lists stay shared with the
				// original; Unity's Instantiate copies such an object's serialized data instead.
				Object copy = (Object)CloneMemberwise(original);
				copy.m_InstanceID = Object.NextInstanceID();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = CopyTree(src.gameObject, null, map, made);
			root.name = src.gameObject.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && !(p.Key is Transform))
					CopyFields(p.Key, p.Value, map, 0);
			Transform rt = root.m_Transform;
			if (parent != null)
				rt.SetParent(parent, false);
			bool loading = PlayerLoop.LoadingDepth > 0;
			foreach (GameObject go in made)
				go.m_Loading = loading;
			if (root.IsLive)
				PlayerLoop.Activate(root);
			return map[original];
		}

		static object CloneMemberwise(object o)
		{
			MethodInfo mc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			return mc.Invoke(o, null);
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name);
			go.m_Loading = true;
			made.Add(go);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			Transform st = src.m_Transform;
			Transform t = st is RectTransform ? go.m_Transform.ToRectTransform() : go.m_Transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			RectTransform sr = st as RectTransform;
			if (sr != null)
			{
				RectTransform r = (RectTransform)t;
				r.anchorMin = sr.anchorMin;
				r.anchorMax = sr.anchorMax;
				r.pivot = sr.pivot;
				r.sizeDelta = sr.sizeDelta;
			}
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform)
					continue;
				Component cc = (Component)SerializedFields.New(c.GetType());
				cc.m_GameObject = go;
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)cc).m_Enabled = b.m_Enabled;
				go.m_Components.Add(cc);
				PlayerLoop.Register(cc);
				map[c] = cc;
			}
			foreach (Transform child in st.m_Children)
				CopyTree(child.m_GameObject, t, map, made);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields.Fields(from.GetType()))
			{
				object v = CopyValue(f.GetValue(from), map, depth);
				if (v != Skip)
					f.SetValue(to, v);
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return null;
			Object o = v as Object;
			if ((object)o != null)
			{
				Object c;
				return map.TryGetValue(o, out c) ? c : (o ? o : null);
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string)
				return v;
			if (depth > 10 || !SerializedFields.IsSerializable(t))
				return Skip;
			Array a = v as Array;
			if (a != null)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CopyValue(a.GetValue(i), map, depth + 1);
					na.SetValue(e == Skip ? null : e, i);
				}
				return na;
			}
			if (SerializedFields.IsList(t))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object ce = CopyValue(e, map, depth + 1);
					if (ce != Skip)
						nl.Add(ce);
				}
				return nl;
			}
			object n = SerializedFields.New(t);
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}
}
