// Stands in for Fyber's CacheManager (video pre-download control); there is nothing to download here.
namespace FyberPlugin
{
	public static class CacheManager
	{
		private static bool downloadsPaused;

		public static void PauseDownloads()
		{
			downloadsPaused = true;
		}

		public static void ResumeDownloads()
		{
			downloadsPaused = false;
		}
	}
}
