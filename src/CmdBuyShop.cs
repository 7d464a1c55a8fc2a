/*
 * Buys a shop entry. The constructor only queues the entry id, server time and token. The purchase
 * is applied to player data once the server reply arrives, together with any prizes the reply
 * reports.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmdBuyShop : GameServerCommand {
	
	private ShopEntry shopEntry;
	private int serverTime;
	
	public CmdBuyShop(ShopEntry shopEntry, int serverTime, string token) : base("shop_buy") {
		Parameters.Add("id", shopEntry.Id);
		Parameters.Add("serverTime", serverTime);
		Parameters.Add("token", token);
		this.shopEntry = shopEntry;
		this.serverTime = serverTime;
		registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
	}
	
	protected override object OnResponseOk(Dictionary<string, object> responseParameters) {
		// This stays empty when the reply has no prize key or has an empty prize string, so
		// BuyShop still runs with no prizes.
		PrizeData[] wonPrizes = new PrizeData[0];
		
		// Read the received prize
		if(responseParameters.ContainsKey("prize")) {
			string wonPrizesString = (string) responseParameters["prize"];
			if(!string.IsNullOrEmpty(wonPrizesString)) {
				object wonPrizesJson = MiniJSON.jsonDecode(wonPrizesString);
				wonPrizes = PrizeData.FromJsonArray(wonPrizesJson).ToArray();
			}
		}
		
		return GameData.Instance.PlayerData.BuyShop(shopEntry, serverTime, wonPrizes);
	}
	
}
