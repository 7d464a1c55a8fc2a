/*
 * Kind of battle entity; values run from Normal = 0 to PvpDefenses = 3.
 */
namespace TurnBattleSimulation
{
	public enum EntityType
	{
		Normal = 0,
		Boss,
		MiniBoss,
		PvpDefenses,
	}
}
