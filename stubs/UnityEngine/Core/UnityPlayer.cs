// Stand-in for what Unity's player does: runs the frame loop, loads the scenes and prefabs the host builds, resets.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// Entry points for the host and the tests. Scenes and prefabs are built by code (what Unity reads from its files).
	public static class UnityPlayer
	{
		// Seconds the clock advances per frame (default 1/30).
		public static float FrameStep
		{
			get { return Time.s_Step; }
			set { Time.s_Step = value; }
		}

		// Runs one frame: pending responses and scene loads, Start, Update, coroutines, LateUpdate, OnGUI, Destroy.
		public static void RunFrame()
		{
			WWW.CompleteArrived();
			PlayerLoop.RunFrame();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
				RunFrame();
		}

		// A tap anywhere on the screen: a key or touch goes down for one frame (Input.anyKeyDown), which runs now.
		public static void TapScreen()
		{
			Input.s_Tapped = true;
			RunFrame();
			Input.s_Tapped = false;
		}

		// Presses the IMGUI button labelled label: runs one frame, in whose OnGUI the GUILayout.Button drawn index-th
		// (from 0) with that label answers true. False if no such button was drawn.
		public static bool PressGUIButton(string label, int index = 0)
		{
			GUILayout.s_Pressing = label;
			GUILayout.s_PressingSkip = index;
			RunFrame();
			bool pressed = GUILayout.s_Pressing == null;
			GUILayout.s_Pressing = null;
			return pressed;
		}

		// Runs frames until condition holds (checked before each frame); false if maxFrames ran out first.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				RunFrame();
			}
			return condition();
		}

		// Registers the builder of a scene: SceneManager.LoadScene(name) runs it to make the scene's objects.
		public static void RegisterScene(string name, Action build)
		{
			SceneManager.s_Builders[name] = build;
		}

		// Loads a registered scene now (the first scene of the game).
		public static void LoadScene(string name, LoadSceneMode mode)
		{
			SceneManager.LoadNow(name, mode);
		}

		// Builds scene content in the active scene: objects made inside build get blank placeholders for their
		// empty serialized fields, then wake (Awake, OnEnable) in the order they were made.
		public static void Build(Action build)
		{
			PlayerLoop.Load(null, build);
		}

		// Builds a prefab asset: a root that never runs callbacks itself; Instantiate makes live copies.
		// Its empty serialized fields get blank placeholders. Registered for Resources.Load under path if given.
		public static GameObject BuildPrefab(string name, string path, Action<GameObject> build)
		{
			GameObject root = null;
			PlayerLoop.Build(null, () =>
			{
				root = new GameObject(name);
				root.m_IsAsset = true;
				build(root);
			});
			if (path != null)
				RegisterResource(path, root);
			return root;
		}

		// Makes an asset loadable with Resources.Load(path).
		public static void RegisterResource(string path, Object asset)
		{
			Resources.s_Registered[path.Replace('\\', '/').Trim('/')] = asset;
		}

		// Folder read by Resources (default: Resources beside the build output).
		public static string ResourcesFolder
		{
			get { return Resources.Folder; }
			set { Resources.SetFolder(value); }
		}

		// Uses a fresh PlayerPrefs store in folder (null: the folder named by GAME_PLAYERPREFS_DIR again).
		public static void SetPlayerPrefsFolder(string folder)
		{
			PlayerPrefs.Reset(folder);
		}

		// The URLs passed to Application.OpenURL, and whether Application.Quit was called.
		public static IList<string> OpenedUrls { get { return Application.s_OpenedUrls; } }
		public static bool QuitRequested { get { return Application.s_QuitRequested; } }

		// The app going to the background (true) or back (false): OnApplicationPause and OnApplicationFocus.
		public static void SetPaused(bool paused)
		{
			PlayerLoop.SendToAll("OnApplicationFocus", !paused);
			PlayerLoop.SendToAll("OnApplicationPause", paused);
		}

		// Back to a fresh engine: every object destroyed, scenes, registered assets, clock and log handlers cleared.
		public static void Reset()
		{
			Application.Reset();
			PlayerLoop.Reset();
			SceneManager.Reset();
			Resources.Reset();
			WWW.Reset();
			Time.Reset();
			Application.Reset();
			Caching.CleanCache();
		}
	}
}
