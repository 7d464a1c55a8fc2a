/*
 * Performs a transmutation pull locally in the constructor. On reply, it adds the prize the server
 * reports through the vault prize path, using the stored server time.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmdTransmutationPull : GameServerCommand {
	int serverTime;
	public CmdTransmutationPull(int serverTime) : base("transmutation_pull") {
		Parameters.Add("serverTime", serverTime);
		this.serverTime = serverTime;
		GameData.Instance.PlayerData.TransmutationPull();
		registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
	}

	protected override object OnResponseOk(Dictionary<string, object> responseParameters) {
		PrizeData wonPrize = null;
		// Read the received prize
		if(responseParameters.ContainsKey("transmutationPrize")) {
			string wonPrizeString = (string) responseParameters["transmutationPrize"];
			if(!string.IsNullOrEmpty(wonPrizeString)) {
				object wonPrizeJson = MiniJSON.jsonDecode(wonPrizeString);
				wonPrize = PrizeData.FromJson(wonPrizeJson);
				GameData.Instance.PlayerData.AddPrizeFromVault(wonPrize, serverTime);
			}
		}
		
		// Returns null when the reply has no transmutationPrize key or its string is empty; in
		// that case nothing is added.
		return wonPrize;
	}
}
