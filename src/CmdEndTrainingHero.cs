using UnityEngine;

/// <summary>
/// Ends training in a slot; refresh is passed both to the server and to the local handling.
/// </summary>
public class CmdEndTrainingHero : GameServerCommand {
	
	public CmdEndTrainingHero(int slot, bool refresh, int serverTime) : base("training_grounds_end_training") {
		Parameters.Add("slot", slot);
		Parameters.Add("serverTime", serverTime);
		Parameters.Add("refresh", refresh);
		
		// Handled in offline prod, but also done in a call for online prod
		GameData.Instance.PlayerData.EndTrainingHero(slot, refresh, serverTime);
	}
}
