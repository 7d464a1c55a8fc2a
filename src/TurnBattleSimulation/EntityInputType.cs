/*
 * An entity's choice on its turn: skip it, or use a skill.
 */
namespace TurnBattleSimulation
{
	public enum EntityInputType
	{
		SkipTurn,
		UseSkill,
	}
}
