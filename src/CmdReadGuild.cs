/*
 * Reads one guild by id and returns it decoded from "data", or null if the field is absent or
 * empty; the player's cached guild is not touched.
 */
using System.Collections.Generic;

public class CmdReadGuild : GameServerCommand {
	
	public CmdReadGuild (string guildId) : base ("guild_read") {
		Parameters.Add ("id", guildId);
	}

	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		if (responseParameters.ContainsKey ("data")) {
			var guildJson = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (guildJson)) {
				var guildObj = MiniJSON.jsonDecode (guildJson);
				return GuildData.FromJson (guildObj);
			}
		}
		return null;
	}

}
