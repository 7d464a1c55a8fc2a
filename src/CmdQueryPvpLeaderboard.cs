/*
 * Fetches the PvP leaderboard and returns it decoded from "data", or null when that string is
 * missing or empty; the result is not cached here.
 */
using System.Collections.Generic;

public class CmdQueryPvpLeaderboard : GameServerCommand {

	public CmdQueryPvpLeaderboard () : base ("pvp_leaderboard_query") {
	}

	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		if (responseParameters.ContainsKey ("data")) {
			var jsonStr = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (jsonStr)) {
				var jsonObj = MiniJSON.jsonDecode (jsonStr);
				return PvpLeaderboardData.FromJson (jsonObj);
			}
		}
		return null;
	}
}
