// Stands in for Google Play Games' PlayGamesClientConfiguration and its Builder (the sign-in options).
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		private PlayGamesClientConfiguration()
		{
		}

		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}
