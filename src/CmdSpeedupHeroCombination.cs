/*
 * Speeds up the running hero combination locally in the constructor and keeps the hero it returns.
 * On reply, that hero is compared with the server's hero.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmdSpeedupHeroCombination : GameServerCommand {
	
	private HeroData hero;
	
	public CmdSpeedupHeroCombination(int serverTime) : base("sage_tower_combination_speedup") {
		Parameters.Add("serverTime", serverTime);
		
		// Handled in offline prod, but also done in a call for online prod
		hero = GameData.Instance.PlayerData.SpeedupHeroCombination(serverTime);
	}

	protected override object OnResponseOk(Dictionary<string, object> responseParameters) {
		HeroData heroFromServer = HeroData.FromJson(MiniJSON.jsonDecode((string)responseParameters["data"]));
		// Any difference in level, xp, avatar id or quality, or a null hero on either side, is
		// only logged. The local hero is still returned, with its name id copied from the server
		// when both heroes exist.
		if(	hero == null || heroFromServer == null
			|| heroFromServer.Level != hero.Level
			|| heroFromServer.Xp != hero.Xp
			|| heroFromServer.AvatarId != hero.AvatarId
			|| heroFromServer.Quality != hero.Quality) {
			
			Debug.LogError("CmdSpeedupHeroCombination: Inconsistent hero combination, server and client heroes are not equal!!");
		}
		if (heroFromServer != null && hero != null)
		{
			hero.SetNameId(heroFromServer.NameId);
		}
		return hero;
	}
}
