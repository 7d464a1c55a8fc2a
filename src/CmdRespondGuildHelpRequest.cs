/*
 * Answers a guildmate's help request by id with a parameter string. When the reply decodes, its
 * raw JSON string is forwarded through the chat client and the decoded reply is returned.
 * Otherwise null is returned and nothing is sent.
 */
using System.Collections.Generic;

public class CmdRespondGuildHelpRequest : GuildCommand {
	
	public CmdRespondGuildHelpRequest (GuildHelpRequestData request, string responseParameters) : base ("guild_respond_help_request") {
		Parameters.Add ("requestId", request.requestId);
		Parameters.Add ("responseParameters", responseParameters);
	}

	protected override object OnResponseGuildCommandOk (Dictionary<string, object> responseParameters) {
		if (responseParameters.ContainsKey ("data")) {
			string strValue = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (strValue)) {
				var obj = MiniJSON.jsonDecode (strValue);
				var response = GuildHelpRequestResponseData.FromJson (obj);
				if (response != null) {
					MonoBehaviorSingleton<ChatClient>.Instance.SendGuildHelpRequestResponse (strValue);
					return response;
				}
			}
		}
		return null;
	}
}
