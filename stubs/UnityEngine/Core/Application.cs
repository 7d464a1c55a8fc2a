// Stand-in for Unity's Application: a player on Android (not the editor), with the log event and OpenURL recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		internal static readonly List<string> s_OpenedUrls = new List<string>();
		internal static bool s_QuitRequested;

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		/// <summary>
		/// Fixed at Android; Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; }

		/// <summary>
		/// Only records and logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url)
		{
			s_OpenedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}

		/// <summary>
		/// Only sets a flag; Unity's Quit ends the player.
		/// </summary>
		public static void Quit()
		{
			s_QuitRequested = true;
		}

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			TextWriter w = type == LogType.Log ? Console.Out : Console.Error;
			w.WriteLine(type == LogType.Log ? condition : type == LogType.Exception ? condition + "\n" + stackTrace : type + ": " + condition);
			LogCallback handler = logMessageReceived;
			if (handler == null)
				return;
			try
			{
				handler(condition, stackTrace, type);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Exception in a log handler: " + e);
			}
		}

		internal static void Reset()
		{
			logMessageReceived = null;
			s_OpenedUrls.Clear();
			s_QuitRequested = false;
			targetFrameRate = 0;
		}
	}
}
