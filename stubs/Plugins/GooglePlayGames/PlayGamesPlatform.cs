// Stands in for Google Play Games' PlayGamesPlatform; the player is never signed in, so nothing is shown.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform instance;

		private PlayGamesClientConfiguration configuration;

		private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			this.configuration = configuration;
		}

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
				}
				return instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform(configuration);
		}

		/// <summary>Leaves the engine's Social front end as it is: its local user stays signed out.</summary>
		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		/// <summary>Signed out, so no leaderboard is shown.</summary>
		public void ShowLeaderboardUI(string leaderboardId)
		{
			UnityEngine.Debug.Log("PlayGamesPlatform: not signed in, leaderboard " + leaderboardId + " not shown");
		}
	}
}
