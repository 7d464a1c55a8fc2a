// Stand-in for Unity's Caching: remembers (in memory) which bundle versions were downloaded.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Caching
	{
		/// <summary>
		/// In memory only; Unity's cache persists on disk across runs.
		/// </summary>
		static readonly HashSet<string> s_Cached = new HashSet<string>();

		public static bool ready { get { return true; } }
		public static int expirationDelay { get; set; }

		static string Key(string url, Hash128 hash) { return url + "#" + hash; }

		internal static void Add(string url, Hash128 hash) { s_Cached.Add(Key(url, hash)); }

		public static bool IsVersionCached(string url, Hash128 hash) { return s_Cached.Contains(Key(url, hash)); }

		public static bool MarkAsUsed(string url, Hash128 hash) { return IsVersionCached(url, hash); }

		public static bool CleanCache()
		{
			s_Cached.Clear();
			return true;
		}
	}
}
