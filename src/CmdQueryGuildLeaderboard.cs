/*
 * Fetches the guild leaderboard and returns it decoded from the "data" JSON string, or null when
 * that field is missing or empty; no cached state changes.
 */
using System.Collections.Generic;

public class CmdQueryGuildLeaderboard : GameServerCommand {

	public CmdQueryGuildLeaderboard () : base ("guild_leaderboard_query") {
	}

	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		if (responseParameters.ContainsKey ("data")) {
			var jsonStr = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (jsonStr)) {
				var jsonObj = MiniJSON.jsonDecode (jsonStr);
				return GuildLeaderboardData.FromJson (jsonObj);
			}
		}
		return null;
	}

}
