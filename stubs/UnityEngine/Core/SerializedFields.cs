// Stand-in for Unity's serializer rules: which fields of a script are serialized (copied by Instantiate, filled at load).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class SerializedFields
	{
		static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

		internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static bool IsBaseType(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);
		}

		// Serialized instance fields of t and its bases: public or [SerializeField], not static/readonly/[NonSerialized].
		// Engine types keep all their fields (their state lives in private fields).
		internal static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (s_Fields.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsBaseType(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || IsEngineType(t))
						list.Add(f);
				}
			s_Fields[type] = list;
			return list;
		}

		// A plain class the serializer stores by value: the project's [Serializable] classes and engine data classes.
		internal static bool IsPlainSerializable(Type t)
		{
			if (!t.IsClass || t.IsAbstract || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t == typeof(string))
				return false;
			if (IsEngineType(t))
				return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
		}

		// A type whose values the serializer stores: engine objects (by reference), primitives, strings, enums,
		// structs, plain serializable classes, and arrays or lists of these.
		internal static bool IsSerializable(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (IsList(t))
				return IsSerializable(t.GetGenericArguments()[0]);
			return typeof(Object).IsAssignableFrom(t) || t.IsValueType || t == typeof(string) || IsPlainSerializable(t);
		}

		internal static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		internal static object New(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			}
		}
	}
}
