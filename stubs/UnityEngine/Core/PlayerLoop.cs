// Stand-in for Unity's player loop: object registry, magic-method calls, activation, destruction and the frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static int LoadingDepth;
		internal static string CurrentSceneName = "Main";

		// Removes by reference: a destroyed engine object equals every other destroyed one.
		internal static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0)
				list.RemoveAt(i);
		}

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static void Register(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null)
				s_Behaviours.Add(b);
		}


		internal static List<Object> FindObjects(Type type, bool liveOnly)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in s_Objects)
			{
				if (go.m_Destroyed || (liveOnly && !go.IsLive))
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found;
		}

		// Magic method declared on the most derived type (any access level), up to MonoBehaviour.
		static MethodInfo Method(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_Methods.TryGetValue(type, out byName))
				s_Methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (byName.TryGetValue(name, out m))
				return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType == typeof(bool)))
					{
						m = mi;
						break;
					}
				}
				if (m != null)
					break;
			}
			byName[name] = m;
			return m;
		}

		internal static bool Has(Behaviour b, string name) { return Method(b.GetType(), name) != null; }

		// Calls a magic method; an exception is logged and the caller goes on.
		internal static object Call(Behaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null)
				return null;
			try
			{
				object[] a = m.GetParameters().Length == 0 ? null : (args.Length > 0 ? args : new object[] { false });
				return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, a, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e, b);
				return null;
			}
		}

		internal static void AwakeAndEnable(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.m_Destroyed)
				return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, "Awake");
			}
			if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.m_GameObject.IsLive)
			{
				b.m_OnEnableCalled = true;
				Call(b, "OnEnable");
			}
		}

		// go has just become live: Awake / OnEnable down its hierarchy.
		internal static void Activate(GameObject go)
		{
			if (!go.IsLive)
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.IsLive)
					return;
				AwakeAndEnable(c);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.IsLive)
					Activate(child.m_GameObject);
		}

		// go has just stopped being live: OnDisable down its hierarchy; its coroutines stop.
		// The hierarchy is taken first: an OnDisable may move a child elsewhere (back to a pool);
		// one moved to a live place stays enabled.
		internal static void Deactivate(GameObject go)
		{
			List<GameObject> hierarchy = new List<GameObject>();
			Collect(go, hierarchy);
			foreach (GameObject o in hierarchy)
			{
				if (o.IsLive)
					continue;
				foreach (Component c in o.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null)
						continue;
					Coroutine.StopAll(b as MonoBehaviour);
					if (b.m_OnEnableCalled)
					{
						b.m_OnEnableCalled = false;
						Call(b, "OnDisable");
					}
				}
			}
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.m_GameObject, into);
		}

		internal static void Destroy(Object obj)
		{
			if (obj)
				s_DestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyTree(go);
				Transform t = go.m_Transform;
				if (t.m_Parent != null)
					RemoveRef(t.m_Parent.m_Children, t);
				t.m_Parent = null;
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroy was given a Transform; a Transform goes only with its game object");
					return;
				}
				DestroyComponent(c);
				RemoveRef(c.m_GameObject.m_Components, c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				Coroutine.StopAll(b as MonoBehaviour);
				if (b.m_OnEnableCalled)
				{
					b.m_OnEnableCalled = false;
					Call(b, "OnDisable");
				}
				if (b.m_Awoken)
					Call(b, "OnDestroy");
				RemoveRef(s_Behaviours, b);
			}
			c.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			if (go.m_Destroyed)
				return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is Behaviour && ((Behaviour)c).m_OnEnableCalled)
				{
					((Behaviour)c).m_OnEnableCalled = false;
					Call((Behaviour)c, "OnDisable");
				}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				DestroyTree(child.m_GameObject);
			foreach (Component c in go.m_Components.ToArray())
				DestroyComponent(c);
			go.m_Destroyed = true;
			RemoveRef(s_Objects, go);
		}

		static bool Running(Behaviour b)
		{
			return !b.m_Destroyed && b.m_Enabled && b.m_OnEnableCalled;
		}

		internal static void RunFrame()
		{
			Time.Advance();
			SceneManagement.SceneManager.ProcessPending();
			Behaviour[] snapshot = s_Behaviours.ToArray();
			foreach (Behaviour b in snapshot)
				if (!b.m_Started && Running(b))
				{
					b.m_Started = true;
					// A Start declared to return IEnumerator only hands back its iterator here, so
					// its body never runs, unlike Unity, which runs such a Start as a coroutine.
					Call(b, "Start");
				}
			// FixedUpdate is never called in this stub, unlike Unity, which calls it on the fixed
			// timestep before Update.
			foreach (Behaviour b in snapshot)
				if (b.m_Started && Running(b))
					Call(b, "Update");
			Coroutine.StepAll();
			foreach (Behaviour b in s_Behaviours.ToArray())
				if (b.m_Started && Running(b))
					Call(b, "LateUpdate");
			foreach (Behaviour b in s_Behaviours.ToArray())
				if (Running(b) && Has(b, "OnGUI"))
					Call(b, "OnGUI");
			ProcessDestroyQueue();
		}

		static void ProcessDestroyQueue()
		{
			Object[] due = s_DestroyQueue.ToArray();
			s_DestroyQueue.Clear();
			foreach (Object o in due)
				DestroyNow(o);
		}

		internal static void SendToAll(string message, bool value)
		{
			foreach (Behaviour b in s_Behaviours.ToArray())
				if (Running(b))
					Call(b, message, value);
		}

		// Destroys every object (or every object of one scene, sparing DontDestroyOnLoad ones when asked).
		internal static void DestroyAll(string sceneName, bool spareDontDestroy)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || go.m_Transform.m_Parent != null)
					continue;
				if (sceneName != null && go.m_SceneName != sceneName)
					continue;
				if (spareDontDestroy && go.m_DontDestroyOnLoad)
					continue;
				DestroyNow(go);
			}
		}

		internal static void Reset()
		{
			Coroutine.Reset();
			DestroyAll(null, false);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_DestroyQueue.Clear();
			LoadingDepth = 0;
			CurrentSceneName = "Main";
		}

		// Builds content: objects made inside build stay asleep until it returns; their empty serialized fields get
		// blank placeholders (as the engine's loader fills a prefab whose data is missing). Returns the objects made.
		internal static List<GameObject> Build(string sceneName, Action build)
		{
			string previousScene = CurrentSceneName;
			CurrentSceneName = sceneName ?? CurrentSceneName;
			LoadingDepth++;
			try
			{
				build();
				foreach (GameObject go in s_Objects.FindAll(o => o.m_Loading))
					Placeholders.Fill(go);
			}
			finally
			{
				LoadingDepth--;
				CurrentSceneName = previousScene;
			}
			if (LoadingDepth > 0)
				return new List<GameObject>();
			List<GameObject> made = s_Objects.FindAll(o => o.m_Loading);
			foreach (GameObject go in made)
				go.m_Loading = false;
			return made;
		}

		// Builds scene content and wakes it: Awake/OnEnable for each new root in the order it was made.
		internal static void Load(string sceneName, Action build)
		{
			List<GameObject> made = Build(sceneName, build);
			HashSet<GameObject> set = new HashSet<GameObject>(made);
			foreach (GameObject go in made)
			{
				Transform p = go.m_Transform.m_Parent;
				if (!go.m_Destroyed && (p == null || !set.Contains(p.m_GameObject)) && go.IsLive)
					Activate(go);
			}
		}
	}
}
