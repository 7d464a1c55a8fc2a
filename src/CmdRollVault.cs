/*
 * Rolls a vault. The constructor passes the vault's gold and gem roll cost and the free-roll flag
 * to RollVault, then queues the request. The reply is read into a VaultPrizeResult that holds the
 * prize ids and won prizes for each set. Each won prize is added to player data, and the event
 * action limit is updated for the vault.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Both arrays are set to empty before the reply is read, so callers get empty arrays rather than
/// null when a key is absent.
/// </summary>
public class VaultPrizeResult {
	public PrizeData[] rollPrizesPerSet;
	public int[] vaultPrizeIdsPerSet;
}

public class CmdRollVault : GameServerCommand {

	private int serverTime;
	private VaultData vault;

	public CmdRollVault(VaultData vault, bool freeRoll, int serverTime) : base("vault_roll") {
		Parameters.Add("vaultId", vault.Id.ToString());
		Parameters.Add("serverTime", serverTime);
		Parameters.Add("freeRoll", freeRoll);

		this.serverTime = serverTime;
		this.vault = vault;
		
		// Handled in offline prod, but also done in a call for online prod
		GameData.Instance.PlayerData.RollVault(new PriceData(vault.RollCostGold, vault.RollCostGems), freeRoll, serverTime);

		registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
	}

	protected override object OnResponseOk(Dictionary<string, object> responseParameters) {
		VaultPrizeResult result = new VaultPrizeResult();
		result.rollPrizesPerSet = new PrizeData[] {};
		result.vaultPrizeIdsPerSet = new int[] {};

		// Read the prize ids and set them in the client vault
		if(responseParameters.ContainsKey("vaultPrizeIdsPerSet")) {
			object vaultPrizeIdsPerSetAsJson = MiniJSON.jsonDecode((string)responseParameters["vaultPrizeIdsPerSet"]);
			// A decoded value that is not a JSON array leaves the ids empty. Each element goes
			// through Convert.ToInt32, whatever numeric type the decoder produced.
			if(vaultPrizeIdsPerSetAsJson is ArrayList) {
				ArrayList prizeIdsArray = (ArrayList) vaultPrizeIdsPerSetAsJson;
				result.vaultPrizeIdsPerSet = new int[prizeIdsArray.Count];
				for(int i=0; i<prizeIdsArray.Count; i++) {
					result.vaultPrizeIdsPerSet[i] = Convert.ToInt32(prizeIdsArray[i]);
				}
			}
		}

		// Read the prize the player won
		if(responseParameters.ContainsKey("rollPrizesPerSet")) {
			object wonPrizesJson = MiniJSON.jsonDecode((string) responseParameters["rollPrizesPerSet"]);
			// Prizes are added in reply order, each with the server time stored at construction.
			if(wonPrizesJson is ArrayList) {
				result.rollPrizesPerSet = PrizeData.FromJsonArray(wonPrizesJson).ToArray();
				for(int i=0; i<result.rollPrizesPerSet.Length; i++) {
					PrizeData prizeWon = result.rollPrizesPerSet[i];
					GameData.Instance.PlayerData.AddPrizeFromVault(prizeWon, serverTime);
				}
			}
		}
		
		// Update the current amount of action points if any
		GameData.Instance.PlayerData.EventProgressData.UpdateActionLimit(vault);
		
		// The action limit update runs on every successful reply, even when neither prize key is
		// present.
		return result;
	}
	
}
