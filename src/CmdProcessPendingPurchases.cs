/*
 * Asks the server to process pending store purchases and gathers its answer in
 * ProcessPendingPurchasesResponse. The answer holds the prizes the server granted, which are added
 * to player data with the stored server time, and the ids of the shop entries it restored.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Both lists are set to empty lists before the reply is read, so a missing key leaves an empty
/// list rather than null.
/// </summary>
public class ProcessPendingPurchasesResponse {
	public List<PrizeResult> processedPrizes;
	public List<string> processedShopEntriesIds;
}

public class CmdProcessPendingPurchases : GameServerCommand {
	int serverTime;
	public CmdProcessPendingPurchases(int serverTime, string data) : base("shop_process_pending_purchases") {
		Parameters.Add("serverTime", serverTime);
		Parameters.Add("data", data);
		this.serverTime = serverTime;
		registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
	}

	protected override object OnResponseOk(Dictionary<string, object> responseParameters) {
		ProcessPendingPurchasesResponse resp = new ProcessPendingPurchasesResponse();

		resp.processedPrizes = new List<PrizeResult>();
		if(responseParameters.ContainsKey("processedPrizes")) {
			string prizesString = (string) responseParameters["processedPrizes"];
			if(!string.IsNullOrEmpty(prizesString)) {
				object prizesJson = MiniJSON.jsonDecode(prizesString);
				PrizeData[] wonPrizes = PrizeData.FromJsonArray(prizesJson).ToArray();
				// The parsed prizes are replaced by whatever list
				// AddPrizesFromProcessedPendingPurchases returns for them.
				resp.processedPrizes = GameData.Instance.PlayerData.AddPrizesFromProcessedPendingPurchases(wonPrizes, serverTime);
			}
		}
		
		resp.processedShopEntriesIds = new List<string>();
		if(responseParameters.ContainsKey("processedShopEntriesIds")) {
			// The ids arrive as one string that is split on ';'.
			resp.processedShopEntriesIds = new List<string>(StringUtil.SplitStringArray((string) responseParameters["processedShopEntriesIds"], ';'));
			UnityEngine.Debug.Log("Restored shop entries: " + (string)responseParameters["processedShopEntriesIds"]);
		}

		return resp;
	}
}
