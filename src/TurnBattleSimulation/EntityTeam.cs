namespace TurnBattleSimulation
{
	/// <summary>
	/// The two sides of a battle. The numbers are sent to the server and used as ints by scripts.
	/// </summary>
	public enum EntityTeam
	{
		Player = 1,
		Enemy = 2,
	}
}
