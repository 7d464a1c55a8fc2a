/*
 * Powers up a rune. The constructor queues the request, spends an optional lucky stone and pays
 * the current level's cost in gems or gold. The reply then overwrites the same rune object with
 * the server's data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CmdPowerupRune : GameServerCommand {
	
	public RuneData rune;
	
	public CmdPowerupRune(RuneData rune, bool useGems, LuckyStoneEntry luckyStone) : base("powerup_rune") {
		Parameters.Add("runeId", rune.Id);
		Parameters.Add("useGems", useGems);
		this.rune = rune;
		if(luckyStone != null) {
			// The stone id is sent and one stone is removed only if the inventory has it.
			// Otherwise the request goes out without it and an error is logged.
			if(GameData.Instance.PlayerData.Inventory.HasLuckyStone(luckyStone.Id)) {
				Parameters.Add("luckyStoneId", luckyStone.Id);
				GameData.Instance.PlayerData.Inventory.RemoveLuckyStone(luckyStone.Id, 1);
			}
			else {
				Debug.LogError("Missing lucky stone from inventory");
			}
		}

		// The cost comes from the rune's level before the powerup. PriceData takes gold first,
		// then gems.
		RuneLevelEntry runeLevelEntry = MasterList<RuneLevelsMasterList, RuneLevelEntry>.Instance.GetEntryByLevel(rune.level);
		if(useGems) {
			GameData.Instance.PlayerData.RemovePrice( new PriceData(0,runeLevelEntry.CostGems));
			
		} else {
			GameData.Instance.PlayerData.RemovePrice( new PriceData(runeLevelEntry.CostGold,0));
		}
	}
	
	protected override object OnResponseOk(Dictionary<string, object> responseParameters) {
		if(responseParameters.ContainsKey("rune")) {
			this.rune.InitFromJson((Hashtable) MiniJSON.jsonDecode((string) responseParameters["rune"]));
			return true;
		}
		
		return false;
	}
	
}
