/*
 * Reads the current weekly PvP data and caches it as the active week. When the week id differs
 * from the cached one, or nothing is cached, it first resets honor points. It also invalidates the
 * cached position and leaderboard, and forces the notifications cron to run.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmdReadPvpUpdateData : GameServerCommand {

	public CmdReadPvpUpdateData () : base ("pvp_update_read") {
	}

	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		PvpWeeklyData pvpWeeklyData = null;
		if (responseParameters.ContainsKey ("data")) {
			var jsonString = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (jsonString)) {
				var jsonObject = MiniJSON.jsonDecode (jsonString);
				pvpWeeklyData = PvpWeeklyData.FromJson (jsonObject);
				if (pvpWeeklyData != null) {
					if (GameData.Instance.ActivePvpWeeklyData == null || GameData.Instance.ActivePvpWeeklyData.Id != pvpWeeklyData.Id) {
                        // we have a new pvp week or are missing local data so reset our honor points, clear leaderboard caches and notifications
						GameData.Instance.PlayerData.ResetHonorPoints ();
						GameData.Instance.PvpLeaderboardMyPosition.Invalidate ();
						GameData.Instance.PvpLeaderboardData.Invalidate ();
						MonoBehaviorSingleton<CronManager>.Instance.ForceUpdateCron<UpdateNotificationsCron> (null);
					}
					// This is stored after the comparison above, so the comparison sees the
					// previous week; an undecodable payload keeps the old week and returns null.
					GameData.Instance.ActivePvpWeeklyData = pvpWeeklyData;
				}
			}
		}
		
		return pvpWeeklyData;
	}

}
