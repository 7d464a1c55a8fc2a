/*
 * Asks to join a guild with a message and returns the join status, together with any pending
 * request the server created; that request is also stored in player data.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Pairs the join status with the pending request; pendingRequest stays null when "data" is
/// missing, empty or undecodable.
/// </summary>
public class RequestJoinGuildResponse {
	public GuildJoinStatus joinStatus;
	public PendingJoinGuildRequestData pendingRequest;
}

public class CmdRequestJoinGuild : GameServerCommand {
	
	public CmdRequestJoinGuild (string guildId, string message, int serverTime) : base ("guild_request_join") {
		Parameters.Add ("id", guildId);
		Parameters.Add ("message", message);
		Parameters.Add ("serverTime", serverTime);
	}

	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		var response = new RequestJoinGuildResponse ();
		// "joinStatus" must be present; ToInt32 turns the boxed number from the JSON decoder into
		// the enum value.
		response.joinStatus = (GuildJoinStatus)Convert.ToInt32(responseParameters ["joinStatus"]);
		if (responseParameters.ContainsKey ("data")) {
			var strValue = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (strValue)) {
				var obj = MiniJSON.jsonDecode (strValue);
				response.pendingRequest = PendingJoinGuildRequestData.FromJson (obj);
				if (response.pendingRequest != null) {
					GameData.Instance.PlayerData.SetPendingJoinGuildRequest (response.pendingRequest);
				}
			}
		}
		return response;
	}

}
