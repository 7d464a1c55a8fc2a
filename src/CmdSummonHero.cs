/*
 * Summons a hero with a scroll. The constructor applies the summon locally through SummonHero and
 * queues the request. The prize in the reply is then added to player data with the stored server
 * time.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmdSummonHero : GameServerCommand {

	private int serverTime;
	
	public CmdSummonHero(string scrollId, int serverTime) : base("summon_hero") {
		Parameters.Add("scrollId", scrollId);
		Parameters.Add("serverTime", serverTime);

		this.serverTime = serverTime;
		
		// Handled in offline prod, but also done in a call for online prod
		GameData.Instance.PlayerData.SummonHero(scrollId);
		
		registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
		
		// The first-time gem scroll flag is set whenever this exact scroll id is used, independent
		// of the server reply.
		if(scrollId == SummonScrollsEntry.FIRST_GEM_SUMMON_ID) {
			GameData.Instance.PlayerData.firstTimeGemScrollUsed = true;
		}
	}
	
	protected override object OnResponseOk(Dictionary<string, object> responseParameters) {
		PrizeData wonPrize = null;
		PrizeResult prizeResult = new PrizeResult();
		
		// Read the received prize
		if(responseParameters.ContainsKey("prize")) {
			wonPrize = PrizeData.FromJson(MiniJSON.jsonDecode((string) responseParameters["prize"]));
			prizeResult = GameData.Instance.PlayerData.AddPrize(wonPrize, serverTime);
            GameData.Instance.PlayerData.Stats.hh++;

			
		}
		
		// Without a prize key, an empty PrizeResult is returned and hh is not incremented.
		return prizeResult;
	}
	
}
