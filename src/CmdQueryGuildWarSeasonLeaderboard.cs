/*
 * Fetches the guild war season leaderboard by decoding the "data" JSON string; a missing or empty
 * field yields null, and nothing is cached here.
 */
using System.Collections.Generic;

public class CmdQueryGuildWarSeasonLeaderboard : GameServerCommand {

	public CmdQueryGuildWarSeasonLeaderboard () : base ("guild_war_season_leaderboard_query") {
	}

	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		if (responseParameters.ContainsKey ("data")) {
			var jsonStr = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (jsonStr)) {
				var jsonObj = MiniJSON.jsonDecode (jsonStr);
				return GuildWarSeasonLeaderboardData.FromJson (jsonObj);
			}
		}
		return null;
	}

}
