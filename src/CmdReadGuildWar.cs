/*
 * Reads the current guild war and mirrors it into the cached guild's active war. Unlike the guild
 * war commands, it sends no last-update times and handles "warData" itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class CmdReadGuildWar : GameServerCommand {

	public CmdReadGuildWar () : base ("guild_war_read") {
	}

	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		GuildWarData war = null;
		
		if (responseParameters.ContainsKey ("warData")) {
			var warDataStr = (string)responseParameters ["warData"];
			if (!string.IsNullOrEmpty (warDataStr)) {
				var warDataObj = MiniJSON.jsonDecode (warDataStr);
				war = GuildWarData.FromJson (warDataObj);
				// A decoded war replaces the cached one only when the player has a cached guild,
				// but the war is returned either way.
				if (war != null) {
					if (GameData.Instance.PlayerData.GuildData != null) {
						GameData.Instance.PlayerData.GuildData.ActiveWarId = war.Id;
						GameData.Instance.PlayerData.GuildData.ActiveWarData = war;
					}
				} else {
					// A payload that is present but undecodable clears the active war; a missing
					// or empty one leaves it untouched.
					if (GameData.Instance.PlayerData.GuildData != null) {
						// If a war is over on the client but still doesn't get null here, it maybe a timezone issue.
						Debug.Log ("War deleted on server, removing on client");
						GameData.Instance.PlayerData.GuildData.ActiveWarId = null;
						GameData.Instance.PlayerData.GuildData.ActiveWarData = null;
					}
				}
			}
		}
		
		return war;
	}

}
