/*
 * Posts a guild help request of a given type, with parameters and a message. When the reply
 * decodes, a forced request is first recorded in player data with the given server time. The raw
 * JSON is then forwarded through the chat client and the decoded request is returned.
 */
using System.Collections.Generic;

public class CmdSendGuildHelpRequest : GuildCommand {
	private bool force;
	private int serverTime;
	
	public CmdSendGuildHelpRequest (GuildHelpRequestType requestType, string requestParameters, string message, bool force, int serverTime) : base ("guild_send_help_request") {
		this.force = force;
		this.serverTime = serverTime;
		Parameters.Add ("requestType", (int)requestType);
		Parameters.Add ("requestParameters", requestParameters);
		Parameters.Add ("message", message);
		Parameters.Add ("force", force);
		Parameters.Add ("serverTime", serverTime);

		registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
	}

	protected override object OnResponseGuildCommandOk (Dictionary<string, object> responseParameters) {
		if (responseParameters.ContainsKey ("data")) {
			string strValue = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (strValue)) {
				var obj = MiniJSON.jsonDecode (strValue);
				var response = GuildHelpRequestData.FromJson (obj);
				if (response != null) {
					// Only forced requests are recorded locally; an undecodable reply records
					// nothing, sends nothing and returns null.
					if (force) {
						GameData.Instance.PlayerData.ForceSendGuildHelpRequest (serverTime);
					}
					MonoBehaviorSingleton<ChatClient>.Instance.SendGuildHelpRequest (strValue);
					return response;
				}
			}
		}
		return null;
	}
}
