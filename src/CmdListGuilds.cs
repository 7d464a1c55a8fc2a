/*
 * Searches guilds by the given text and returns the decoded list.
 */
using System.Collections.Generic;

public class CmdListGuilds : GameServerCommand {
	
	public CmdListGuilds (string searchText) : base ("guild_list") {
		Parameters.Add ("searchText", searchText);
	}

	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		// The list is returned even when "guilds" is missing or empty, so callers get an empty
		// list rather than null.
		var result = new List<GuildData> ();
		
		if (responseParameters.ContainsKey ("guilds")) {
			var guildsJson = (string)responseParameters ["guilds"];
			if (!string.IsNullOrEmpty (guildsJson)) {
				var guildsObj = MiniJSON.jsonDecode (guildsJson);
				result.AddRange (GuildData.FromJsonArray (guildsObj));
			}
		}

		return result;
	}

}
