/*
 * Extends the guild command with the same syncing for the guild's active war. Requests also carry
 * the active war's last update time, or 0 when there is no guild or no active war. The sealed hook
 * first calls the war subclass hook, then replaces the active war from "warData" and merges
 * "warUpdateData" into it. Only after that does the guild base go on to "guildData" and
 * "guildUpdateData".
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildWarCommand : GuildCommand {
	
	public GuildWarCommand (string name) : base (name) {
		if (GameData.Instance.PlayerData.GuildData != null && GameData.Instance.PlayerData.GuildData.ActiveWarData != null) {
			Parameters.Add ("warLastUpdateTime", GameData.Instance.PlayerData.GuildData.ActiveWarData.LastUpdateTime);
		} else {
			Parameters.Add ("warLastUpdateTime", 0);	
		}
    }

	protected sealed override object OnResponseGuildCommandOk (Dictionary<string, object> responseParameters) {
		object response = this.OnResponseWarCommandOk (responseParameters);

		if (responseParameters.ContainsKey ("warData")) {
			var dataStr = (string)responseParameters ["warData"];
			if (!string.IsNullOrEmpty (dataStr)) {
				var dataObj = MiniJSON.jsonDecode (dataStr);
				var guildWarData = GuildWarData.FromJson (dataObj);
				// The war is written only when a cached guild exists; a decoded war that arrives
				// with no guild cached is dropped.
				if (guildWarData != null) {
					if (GameData.Instance.PlayerData.GuildData != null) {
						GameData.Instance.PlayerData.GuildData.ActiveWarId = guildWarData.Id;
						GameData.Instance.PlayerData.GuildData.ActiveWarData = guildWarData;
					}
				} else {
					// An undecodable "warData" clears both the active war id and data, but only if
					// a guild is cached.
					if (GameData.Instance.PlayerData.GuildData != null) {
						// If a war is over on the client but still doesn't get null here, it maybe a timezone issue.
						Debug.Log ("War deleted on server, removing on client");
						GameData.Instance.PlayerData.GuildData.ActiveWarId = null;
						GameData.Instance.PlayerData.GuildData.ActiveWarData = null;
					}
				}
			}
		}

		if (responseParameters.ContainsKey ("warUpdateData")) {
			var dataStr = (string)responseParameters ["warUpdateData"];
			if (!string.IsNullOrEmpty (dataStr)) {
				var dataObj = MiniJSON.jsonDecode (dataStr);
				var guildWarUpdateData = GuildWarUpdateData.FromJson (dataObj);
				if (guildWarUpdateData != null) {
					// The update merges only into an already active war; it cannot create one.
					if (GameData.Instance.PlayerData.GuildData != null && GameData.Instance.PlayerData.GuildData.ActiveWarData != null) {
						GameData.Instance.PlayerData.GuildData.ActiveWarData.UpdateFromData (guildWarUpdateData);
					}
				} else {
					// An undecodable update also ends the active war, the same way an undecodable
					// "warData" does.
					if (GameData.Instance.PlayerData.GuildData != null) {
						// If a war is over on the client but still doesn't get null here, it maybe a timezone issue.
						Debug.Log ("War deleted on server, removing on client");
						GameData.Instance.PlayerData.GuildData.ActiveWarId = null;
						GameData.Instance.PlayerData.GuildData.ActiveWarData = null;
					}
				}
			}
		}
		
		return response;
	}

	/// <summary>
	/// The default returns the raw response dictionary, which the guild base then returns unless
	/// the post hook changes it.
	/// </summary>
	protected virtual object OnResponseWarCommandOk (Dictionary<string, object> responseParameters) {
		return responseParameters;
	}

}
