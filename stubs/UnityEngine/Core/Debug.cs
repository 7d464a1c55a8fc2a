// Stand-in for Unity's Debug: log lines go to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Application.Log(Str(message), "", LogType.Log); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Application.Log(Str(message), "", LogType.Warning); }
		/// <summary>
		/// The context object is dropped here; Unity attaches it to the log entry.
		/// </summary>
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Application.Log(Str(message), "", LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

		public static void LogException(Exception exception)
		{
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		internal static void LogException(Exception exception, Object context) { LogException(exception); }

		static string Str(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
