// Stand-in for what Unity's loader gives a scene or prefab object whose data is missing: blank serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Every empty serialized field gets a blank value: a child object with the component, an empty array or list, "",
	// a new plain object. Objects made at run time get nothing.
	internal static class Placeholders
	{
		const int MaxDepth = 6;

		internal static void Fill(GameObject go)
		{
			Fill(go, 0, new List<Type>());
		}

		static void Fill(GameObject go, int depth, List<Type> path)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (!(c is Transform))
				{
					path.Add(c.GetType());
					FillFields(c, go, depth, path);
					path.RemoveAt(path.Count - 1);
				}
		}

		static void FillFields(object target, GameObject owner, int depth, List<Type> path)
		{
			foreach (FieldInfo f in SerializedFields.Fields(target.GetType()))
			{
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
					continue;
				if (f.IsDefined(typeof(HideInInspector), false))
					continue;
				object v = f.GetValue(target);
				object filled = FillValue(f.FieldType, v, f.Name, owner, depth, path);
				if (!ReferenceEquals(filled, v))
					f.SetValue(target, filled);
			}
		}

		static object FillValue(Type type, object v, string name, GameObject owner, int depth, List<Type> path)
		{
			if (typeof(Object).IsAssignableFrom(type))
				return v != null || depth >= MaxDepth ? v : Blank(type, name, owner, depth, path);
			if (type == typeof(string))
				return v ?? "";
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				Array a = (Array)v ?? Array.CreateInstance(et, 0);
				for (int i = 0; i < a.Length; i++)
					a.SetValue(FillValue(et, a.GetValue(i), name + i, owner, depth, path), i);
				return a;
			}
			if (SerializedFields.IsList(type))
			{
				IList l = (IList)v ?? (IList)Activator.CreateInstance(type);
				Type et = type.GetGenericArguments()[0];
				for (int i = 0; i < l.Count; i++)
					l[i] = FillValue(et, l[i], name + i, owner, depth, path);
				return l;
			}
			if (!SerializedFields.IsPlainSerializable(type) || depth >= MaxDepth || path.Contains(type))
				return v;
			if (v == null)
				v = SerializedFields.New(type);
			path.Add(type);
			FillFields(v, owner, depth + 1, path);
			path.RemoveAt(path.Count - 1);
			return v;
		}

		// A blank child object for a GameObject or Component field; assets and abstract types stay null.
		static Object Blank(Type type, string name, GameObject owner, int depth, List<Type> path)
		{
			bool isGameObject = type == typeof(GameObject);
			if (!isGameObject && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)))
				return null;
			GameObject child = new GameObject(name);
			child.m_Transform.SetParent(owner.m_Transform, false);
			if (owner.m_Transform is RectTransform)
				child.AddComponent(typeof(RectTransform));
			if (isGameObject)
				return child;
			if (typeof(Transform).IsAssignableFrom(type))
				return child.AddComponent(type);
			Component c = child.AddComponent(type);
			Fill(child, depth + 1, path);
			return c;
		}
	}
}
