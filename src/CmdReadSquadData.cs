/*
 * Reads a player's squad data by player id and returns it parsed from the reply. It returns null
 * when the data is missing or empty, and local state is not touched.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmdReadSquadData : GameServerCommand {
	
	public CmdReadSquadData(string playerId) : base("squad_data_read") {
		Parameters.Add("playerId", playerId);
	}
	
	protected override object OnResponseOk(Dictionary<string, object>  responseParameters) {
		if(responseParameters.ContainsKey("data")) {
			string squadData = (string) responseParameters["data"];
			if(!string.IsNullOrEmpty(squadData)) {
				object squadDataJson = MiniJSON.jsonDecode(squadData);
				return SquadData.FromJson(squadDataJson);
			}
		}
		
		return null;
	}
	
}
