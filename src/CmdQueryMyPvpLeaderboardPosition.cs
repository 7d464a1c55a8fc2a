/*
 * Fetches the player's own PvP leaderboard position and stores it in the game data cache.
 */
using System.Collections.Generic;

public class CmdQueryMyPvpLeaderboardPosition : GameServerCommand {

	public CmdQueryMyPvpLeaderboardPosition () : base ("pvp_leaderboard_query_my_position") {
	}

	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		// When the server sends no position, -1 is returned and the cache is left as it was.
		int position = -1;
		if (responseParameters.ContainsKey ("position")) {
			position = System.Convert.ToInt32(responseParameters ["position"]);
			GameData.Instance.PvpLeaderboardMyPosition = position;
		}
		return position;
	}

}
