using UnityEngine;

/// <summary>
/// Starts fusing two heroes with the chosen combination, applied locally at once and reported with
/// the same server time.
/// </summary>
public class CmdStartHeroCombination : GameServerCommand {
	public CmdStartHeroCombination(AvatarCombinationEntry combination, HeroData hero1, HeroData hero2, int serverTime) : base("sage_tower_start_combination_avatars") {
		Parameters.Add("combinationId", combination.Id);
		Parameters.Add("hero1Id", hero1.Id);
		Parameters.Add("hero2Id", hero2.Id);
		Parameters.Add("serverTime", serverTime);
		
		// Handled in offline prod, but also done in a call for online prod
		GameData.Instance.PlayerData.StartHeroCombination(combination, hero1, hero2, serverTime);
	}
}
