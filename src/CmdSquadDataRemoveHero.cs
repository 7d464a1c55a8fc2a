using UnityEngine;

/// <summary>
/// Removes the hero from the squad that was passed in, and tells the server.
/// </summary>
public class CmdSquadDataRemoveHero : GameServerCommand {
	
	public CmdSquadDataRemoveHero(SquadData squad, HeroData hero) : base("squad_data_remove_hero") {
		Parameters.Add("heroId", hero.Id);
		
		// Handled in offline prod, but also done in a call for online prod
		squad.RemoveHero(hero);
	}
}
