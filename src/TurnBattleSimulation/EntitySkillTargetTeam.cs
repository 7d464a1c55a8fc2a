namespace TurnBattleSimulation
{
	/// <summary>
	/// Whom a skill may target (skills data, key TargetTeam). PlayerTeam is the caster's own team.
	/// </summary>
	public enum EntitySkillTargetTeam
	{
		Self = 0,
		OpponentTeam = 1,
		Team = 2,
		PlayerTeam = Team,
	}
}
