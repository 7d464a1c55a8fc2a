/*
 * Declares the callbacks a view implements to follow a battle's playback. They cover the battle's
 * start and its end with the winner, each turn and its steps, and entities being added, removed,
 * killed or revived. They also cover entities using skills, effects being applied, and phase
 * transitions.
 */
using System.Collections.Generic;
using TurnBattleSimulation;

/// <summary>
/// What SimulationView tells the views as it plays a battle back. Listeners are called in
/// ascending priority.
/// </summary>
public interface SimulationViewListener
{
	int GetSimulationViewListenerPriority();

	void OnSimulationBattleStarted();
	void OnSimulationBattleEnded(EntityTeam winner, int turn);

	/// <summary>
	/// The turn's steps arrive here as one list, while OnSimulationTurnStepEnded names single
	/// steps.
	/// </summary>
	void OnSimulationTurnStarted(List<SimulationStep> steps);
	void OnSimulationTurnStepEnded(SimulationStep step);
	void OnSimulationTurnEnded();

	void OnSimulationEntityAdded(EntityView entityView, int turn);
	void OnSimulationEntityRemoved(EntityView entityView, int turn);
	void OnSimulationEntityRevived(EntityView entityView, int turn);
	void OnSimulationEntityKilled(EntityView entityView, List<EntityAction> actions, int turn);
	/// <summary>
	/// Gets the caster, the skill, its targets, the actions the use produced and the turn number.
	/// </summary>
	void OnSimulationEntitySkillUsed(EntityView entityView, EntitySkill skill, EntityView[] targets, List<EntityAction> actions, int turn);
	void OnSimulationEntityEffectApplied(EntityView entityView, EntityEffect effect, List<EntityAction> actions, int turn);

	void OnSimulationPhaseTransitionStarted(SimulationPhaseConfiguration phase, int turn);
	void OnSimulationPhaseTransitionEnded(SimulationPhaseConfiguration phase, int turn);
}
