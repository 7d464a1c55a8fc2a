/*
 * Starts a guild war and returns the cached guild's active war afterwards. With no cached guild it
 * returns null at once. A decoded war becomes active and an undecodable one clears it; a missing
 * or empty "warData" returns whichever war was already cached.
 */
using System.Collections.Generic;
using UnityEngine;

public class CmdStartGuildWar : GuildCommand {
	
	public CmdStartGuildWar () : base ("guild_war_start") {
	}

	protected override object OnResponseGuildCommandOk (Dictionary<string, object> responseParameters) {
		if (GameData.Instance.PlayerData.GuildData == null) {
			return null;
		}

		if (responseParameters.ContainsKey ("warData")) {
			var warDataStr = (string)responseParameters ["warData"];
			if (!string.IsNullOrEmpty (warDataStr)) {
				var warDataObj = MiniJSON.jsonDecode (warDataStr);
				GuildWarData war = GuildWarData.FromJson (warDataObj);
				
				if (war != null) {
					GameData.Instance.PlayerData.GuildData.ActiveWarId = war.Id;
					GameData.Instance.PlayerData.GuildData.ActiveWarData = war;
				} else {
					GameData.Instance.PlayerData.GuildData.ActiveWarId = null;
					GameData.Instance.PlayerData.GuildData.ActiveWarData = null;
				}
			}
		}
		return GameData.Instance.PlayerData.GuildData.ActiveWarData;
	}

}
