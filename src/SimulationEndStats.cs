/*
 * Holds a battle's outcome: the winning team, a turn count, and per-team lists of killed enemy
 * ids.
 */
using System.Collections.Generic;

public class SimulationTeamEndStats
{
	public List<int> KilledEnemiesId = new List<int>();
}

public class SimulationEndStats
{
	public TurnBattleSimulation.EntityTeam WinningTeam;
	public int Turns;

	public SimulationTeamEndStats PlayerStats = new SimulationTeamEndStats();
	public SimulationTeamEndStats EnemyStats = new SimulationTeamEndStats();
}
