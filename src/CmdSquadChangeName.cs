/*
 * Renames the squad locally and queues the request, then charges either the fixed gem cost or one
 * changeNameToken resource.
 */
using UnityEngine;

public class CmdSquadChangeName : GameServerCommand {
	
	public CmdSquadChangeName(string name, bool useGems) : base("squad_change_name") {
		Parameters.Add("name", name);
		Parameters.Add("useGems", useGems);
		
		// The name is set before payment and regardless of it, so it changes even when the player
		// can afford neither form of payment.
		GameData.Instance.PlayerData.SquadData.Name = name;
		
		if(useGems) {
			if(GameData.Instance.PlayerData.ValidatePrice(new PriceData(0, GameConstants.changeNameGemsCost))) {
				GameData.Instance.PlayerData.RemoveGems(GameConstants.changeNameGemsCost);
			}
		}
		else if(GameData.Instance.PlayerData.Inventory.HasResources("changeNameToken", 1)){
			GameData.Instance.PlayerData.Inventory.RemoveResources("changeNameToken", 1);
		}
	}
}
