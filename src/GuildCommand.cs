/*
 * Base for commands that keep the cached guild in step with the server. Each request carries the
 * cached guild's last update time, or 0 with no guild. The sealed response handler runs the
 * subclass hook first, then replaces the cached guild from "guildData" and merges
 * "guildUpdateData" into it. Finally it passes the hook's result through a post hook.
 */
using System.Collections.Generic;

public class GuildCommand : GameServerCommand {

	public GuildCommand (string name) : base (name) {
		if (GameData.Instance.PlayerData.GuildData != null) {
			Parameters.Add ("guildLastUpdateTime", GameData.Instance.PlayerData.GuildData.LastUpdateTime);
		} else {
			Parameters.Add ("guildLastUpdateTime", 0);	
		}
    }

	protected sealed override object OnResponseOk (Dictionary<string, object> responseParameters) {
		object response = this.OnResponseGuildCommandOk (responseParameters);

		if (responseParameters.ContainsKey ("guildData")) {
			var dataStr = (string)responseParameters ["guildData"];
			if (!string.IsNullOrEmpty (dataStr)) {
				var dataObj = MiniJSON.jsonDecode (dataStr);
				var guildData = GuildData.FromJson (dataObj);
				// A payload that is present but fails to decode leaves the player guildless,
				// clearing both the guild id and the cached guild.
				if (guildData != null) {
					GameData.Instance.PlayerData.SetGuildId (guildData.Id);
					GameData.Instance.PlayerData.GuildData = guildData;
				} else {
                    GameData.Instance.PlayerData.SetGuildId (null);
                    GameData.Instance.PlayerData.GuildData = null;
				}
			}
		}

		if (responseParameters.ContainsKey ("guildUpdateData")) {
			var dataStr = (string)responseParameters ["guildUpdateData"];
			if (!string.IsNullOrEmpty (dataStr)) {
				var dataObj = MiniJSON.jsonDecode (dataStr);
				var guildUpdateData = GuildUpdateData.FromJson (dataObj);
				// The update is merged only into an existing cached guild; with none, it is
				// dropped.
				if (guildUpdateData != null && GameData.Instance.PlayerData.GuildData != null) {
					GameData.Instance.PlayerData.GuildData.UpdateFromData (guildUpdateData);
				}
			}
		}

		response = OnPostResponseGuildCommandOk (response);

		return response;
	}

	protected virtual object OnPostResponseGuildCommandOk (object response) {
		return response;
	}

	/// <summary>
	/// The default returns the raw response dictionary, so subclasses without an override return
	/// that.
	/// </summary>
	protected virtual object OnResponseGuildCommandOk (Dictionary<string, object> responseParameters) {
		return responseParameters;
	}

}
