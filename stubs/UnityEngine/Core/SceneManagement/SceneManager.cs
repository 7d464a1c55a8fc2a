// Stand-in for Unity's SceneManagement: scenes are built by builders the host registered by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		readonly string m_Name;

		internal Scene(string name) { m_Name = name; }

		public bool isLoaded { get { return m_Name != null && SceneManager.s_Loaded.Contains(m_Name); } }
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		internal static readonly List<string> s_Loaded = new List<string>();
		static readonly List<KeyValuePair<string, LoadSceneMode>> s_Pending = new List<KeyValuePair<string, LoadSceneMode>>();

		// Like Unity, the scene is loaded at the start of the next frame.
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			s_Pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
		}

		public static bool UnloadScene(string sceneName)
		{
			if (!s_Loaded.Remove(sceneName))
				return false;
			PlayerLoop.DestroyAll(sceneName, false);
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			return s_Loaded.Contains(name) || s_Builders.ContainsKey(name) ? new Scene(name) : new Scene();
		}

		internal static void ProcessPending()
		{
			KeyValuePair<string, LoadSceneMode>[] pending = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (KeyValuePair<string, LoadSceneMode> p in pending)
				LoadNow(p.Key, p.Value);
		}

		internal static void LoadNow(string sceneName, LoadSceneMode mode)
		{
			Action build;
			if (!s_Builders.TryGetValue(sceneName, out build))
			{
				Debug.LogError("No scene " + sceneName + " is registered, so it is not loaded");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				PlayerLoop.DestroyAll(null, true);
				s_Loaded.Clear();
				PlayerLoop.CurrentSceneName = sceneName;
			}
			if (!s_Loaded.Contains(sceneName))
				s_Loaded.Add(sceneName);
			PlayerLoop.Load(sceneName, build);
		}

		internal static void Reset()
		{
			s_Builders.Clear();
			s_Loaded.Clear();
			s_Pending.Clear();
		}
	}
}
