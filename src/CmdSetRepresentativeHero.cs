/*
 * Sets the squad's representative hero locally and sends the same hero id to the server.
 */
using UnityEngine;

public class CmdSetRepresentativeHero : GameServerCommand {
	
	public CmdSetRepresentativeHero(HeroData hero) : base("hero_set_representative") {
		Parameters.Add("heroId", hero.Id);
		
		GameData.Instance.PlayerData.SquadData.SetRepresentativeHeroId(hero.Id);
	}
}
