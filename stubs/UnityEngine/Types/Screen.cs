// Stand-in for the Unity engine: Screen, SleepTimeout, SystemInfo and Security (a fixed landscape phone screen).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Headless"; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
	}

	public static class Security
	{
		/// <summary>
		/// Returns true without any network request; Unity fetches the socket policy from the host.
		/// </summary>
		public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout) { return true; }
	}
}
