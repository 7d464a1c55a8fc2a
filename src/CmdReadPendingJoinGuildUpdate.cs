/*
 * Polls the status of the player's pending request to join a guild. The given server time is sent,
 * and it is kept as the join time in case the request turns out to be accepted. Each decoded
 * status and guild id is stored in game data before the branches below act on it.
 */
using System.Collections.Generic;

public class CmdReadPendingJoinGuildUpdate : GameServerCommand {
	private int serverTime;
	
	public CmdReadPendingJoinGuildUpdate (int serverTime) : base ("guild_read_pending_join_guild_update") {
		this.serverTime = serverTime;
		Parameters.Add ("serverTime", serverTime);
	}

	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		if (responseParameters.ContainsKey ("data")) {
			var strValue = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (strValue)) {
				var obj = MiniJSON.jsonDecode (strValue);
				var response = PendingJoinGuildRequestUpdateData.FromJson (obj);
				if (response != null) {
					GameData.Instance.JoinGuildRequestStatus = response.joinGuildRequestStatus;
					GameData.Instance.JoinGuildRequestStatusGuildId = response.joinGuildRequestStatusGuildId;

					// On acceptance, the returned guild becomes the player's guild, the chat
					// client joins its channel if connected, and the pending request is cleared;
					// this branch expects response.guild to be set.
					if (response.joinGuildRequestStatus == GuildJoinStatus.Accepted) {
						GameData.Instance.PlayerData.SetGuildId (response.guild.Id);
						GameData.Instance.PlayerData.GuildData = response.guild;
						GameData.Instance.PlayerData.SetLastJoinGuildTime (serverTime);
						if (MonoBehaviorSingleton<ChatClient>.Instance.Connected) {
							MonoBehaviorSingleton<ChatClient>.Instance.JoinGuild (response.guild.Id);
						}
						GameData.Instance.PlayerData.SetPendingJoinGuildRequest (null);
					} else if (response.joinGuildRequestStatus != GuildJoinStatus.None) {
						// regardless of whether we've been accepted, rejected or timed out, clear the pending join guild request.
						GameData.Instance.PlayerData.SetPendingJoinGuildRequest (null);
					}
                    
					// The response is returned whatever the status; a None status leaves the
					// pending request as it was.
					return response;
				}
			}
		}
		return null;
	}
}
