/*
 * Fetches the player's defense squad from the server without changing local state, and parses the
 * reply into PlayerDefenseData.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmdReadPlayerDefense : GameServerCommand {
	
	public CmdReadPlayerDefense(int serverTime) : base("get_defense_squad") {
		Parameters.Add("serverTime", serverTime);
	}
	
	protected override object OnResponseOk(Dictionary<string, object>  responseParameters) {
		if(responseParameters.ContainsKey("data")) {
			string playerDefenseData = (string) responseParameters["data"];
			if(!string.IsNullOrEmpty(playerDefenseData)) {
				object playerDefenseDataJson = MiniJSON.jsonDecode(playerDefenseData);
				return PlayerDefenseData.FromJson(playerDefenseDataJson);
			}
		}
		
		// Returns null when the reply has no data key or has an empty data string.
		return null;
	}
	
}
