/*
 * Reads the guild war season update data, returning it decoded from "data", or null when the field
 * is missing or empty.
 */
using System.Collections.Generic;

public class CmdReadGuildWarSeasonUpdateData : GameServerCommand {

	public CmdReadGuildWarSeasonUpdateData () : base ("guild_war_season_update_read") {
	}

	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		GuildWarSeasonUpdateData guildWarWeeklyUpdateData = null;
		if (responseParameters.ContainsKey ("data")) {
			var jsonString = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (jsonString)) {
				var jsonObject = MiniJSON.jsonDecode (jsonString);
				// The result is only returned; no cached state is changed.
				guildWarWeeklyUpdateData = GuildWarSeasonUpdateData.FromJson (jsonObject);
			}
		}
		
		return guildWarWeeklyUpdateData;
	}

}
