/*
 * Powers up or evolves a hero by consuming source heroes. The change is applied to local player
 * data in the constructor, before the server answers. The response handler only compares the
 * server's level, xp and quality with the local hero and logs an error on any mismatch. It still
 * returns the local hero, so local state is kept either way.
 */
using System.Collections.Generic;
using UnityEngine;

public class CmdPowerupHero : GameServerCommand {
	
	private HeroData clientHero;
	
	public CmdPowerupHero (HeroData heroToPowerup, HeroData[] sourceHeroes, bool evolve) : base ("hero_powerup") {
		int[] uniqueIdSource = new int [sourceHeroes.Length];
		for (int i = 0; i < sourceHeroes.Length; i++) {
			uniqueIdSource [i] = sourceHeroes [i].Id;
		}
		Parameters.Add ("powerup", heroToPowerup.Id);
		Parameters.Add ("source", ParametersUtil.EncodeIntArray (uniqueIdSource));
		Parameters.Add ("evolve", evolve);
		
		GameData.Instance.PlayerData.PowerupHero (heroToPowerup, sourceHeroes, evolve);
		this.clientHero = heroToPowerup;
	}
	
	protected override object OnResponseOk (Dictionary<string, object> responseParameters) {
		HeroData responseHero = HeroData.FromJson (MiniJSON.jsonDecode ((string)responseParameters ["data"]));
		if ( responseHero.Level != clientHero.Level || 
			responseHero.Xp != clientHero.Xp || 
			responseHero.Quality != clientHero.Quality ) {
			
			Debug.LogError (string.Format ("CmdSacrificeHero: Inconsistent hero level / xp / quality after sacrifice. Client level {0} xp {1} quality {2} - Server level {3} xp {4} quality {5}",
				clientHero.Level, clientHero.Xp, clientHero.Quality,
				responseHero.Level, responseHero.Xp, responseHero.Quality));
		}

		return clientHero;
	}

}
