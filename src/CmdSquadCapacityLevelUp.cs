/*
 * Raises squad capacity by one level locally, paying the current level's price in gems or gold.
 * The request with the gem flag is queued in every case.
 */
using UnityEngine;

public class CmdSquadCapacityLevelUp : GameServerCommand {
	
	public CmdSquadCapacityLevelUp(bool useGems) : base("capacity_level_up") {
		Parameters.Add("useGems", useGems);
		
		PlayerData playerData = GameData.Instance.PlayerData;
		SquadCapacityLevelEntry squadCapacityLevelEntry = MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetEntryByLevel(playerData.SquadData.CapacityLevel);
		if(squadCapacityLevelEntry != null) {
			
			PriceData price;
			if(useGems) {
				price = new PriceData(0, squadCapacityLevelEntry.price.Gems);
				
			}
			else {
				price = new PriceData(squadCapacityLevelEntry.price.Gold, 0);
			}
			
			// Nothing is paid or raised if no entry exists for the current level, the player
			// cannot afford the price, or the capacity cannot level up.
			if(playerData.ValidatePrice(price) && playerData.SquadData.CanLevelUpCapacity) {
				playerData.RemovePrice(price);
				playerData.SquadData.LevelUpCapacity();
			}
			
		}
	}
}
