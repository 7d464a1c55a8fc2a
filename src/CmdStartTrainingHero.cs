using UnityEngine;

/// <summary>
/// Puts a hero into a training slot, applied locally with the same server time sent to the server.
/// </summary>
public class CmdStartTrainingHero : GameServerCommand {

	public CmdStartTrainingHero(HeroData hero, int slot, int serverTime) : base("training_grounds_start_training") {
		Parameters.Add("heroId", hero.Id);
		Parameters.Add("slot", slot);
		Parameters.Add("serverTime", serverTime);
		
		// Handled in offline prod, but also done in a call for online prod
		GameData.Instance.PlayerData.StartTrainingHero(hero, slot, serverTime);
	}
}
