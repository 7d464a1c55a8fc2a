/// <summary>
/// Sends the hero, skill and sacrificed-hero ids to power up a skill, applying the same change to
/// local player data at once, before any response.
/// </summary>
public class CmdPowerupHeroSkill : GameServerCommand {
	
	public CmdPowerupHeroSkill (HeroData heroToPowerup, HeroData heroToSacrifice, SkillEntry skill) : base ("hero_skill_power_up") {
		Parameters.Add ("heroId", heroToPowerup.Id);
		Parameters.Add ("skillId", skill.Id);
		Parameters.Add ("heroToSacrificeId", heroToSacrifice.Id);

		GameData.Instance.PlayerData.PowerupHeroSkill (heroToPowerup, heroToSacrifice, skill);
	}
}
