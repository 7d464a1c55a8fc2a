/*
 * Kinds of simulation step; SimulationViewListener has a matching callback for each one.
 */
namespace TurnBattleSimulation
{
	public enum SimulationStepType
	{
		SimulationStarted,
		SimulationEnded,
		PhaseTransitionStarted,
		PhaseTransitionEnded,
		EntityAdded,
		EntityRemoved,
		EntityKilled,
		EntityRevived,
		EntitySkillUsed,
		EntityEffectApplied,
	}
}
