/*
 * Invites a player to the guild, sending their id and the server time, and appends the returned
 * pending invite to the cached guild's list.
 */
using System.Collections.Generic;

public class CmdRequestInviteGuild : GuildCommand {
	
	public CmdRequestInviteGuild (string playerIdToInvite, int serverTime) : base ("guild_request_invite") {
		Parameters.Add ("playerIdToInvite", playerIdToInvite);
		Parameters.Add ("serverTime", serverTime);
	}

	protected override object OnResponseGuildCommandOk (Dictionary<string, object> responseParameters) {
		PendingInviteGuildRequestData pendingInviteRequest = null;
		if (responseParameters.ContainsKey ("data")) {
			var strValue = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (strValue)) {
				var obj = MiniJSON.jsonDecode (strValue);
				pendingInviteRequest = PendingInviteGuildRequestData.FromJson (obj);
			}
		}
		// This runs before the guild base applies any "guildData" in the same response, which
		// would replace the guild object this list belongs to.
		if (pendingInviteRequest != null) {
			GameData.Instance.PlayerData.GuildData.PendingInviteGuildRequests.Add (pendingInviteRequest);
		}
		return pendingInviteRequest;
	}

}
