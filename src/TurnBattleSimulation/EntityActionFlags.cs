using System;

namespace TurnBattleSimulation
{
	/// <summary>
	/// Bits of an action. Scripts set them by number (ActionFlag constants).
	/// </summary>
	[Flags]
	public enum EntityActionFlags
	{
		None = 0,
		Critical = 1,
		Counterattack = 2,
	}
}
