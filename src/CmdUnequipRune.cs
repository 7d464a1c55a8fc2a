using UnityEngine;

/// <summary>
/// Unequips a rune locally only if the player can pay its gold unequip price. The request is queued
/// either way.
/// </summary>
public class CmdUnequipRune : GameServerCommand {
	
	public CmdUnequipRune(HeroData hero, RuneData rune) : base("unequip_rune") {
		Parameters.Add("heroId", hero.Id);
		Parameters.Add("runeId", rune.Id);
		
		PriceData price = new PriceData(rune.UnequipPrice, 0);
		
		if(GameData.Instance.PlayerData.ValidatePrice(price)) {
			GameData.Instance.PlayerData.RemovePrice(price);
			hero.UnequipRune(rune);
		}
	}
}
