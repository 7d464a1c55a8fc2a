using System;
using System.Collections.Generic;
using UnityEngine;
using TurnBattleSimulation;

/// <summary>
/// Base of the views that follow a battle (battle screen, battle map, battle debug). It listens to
/// SimulationView from its first frame until it is destroyed and hands each callback to a
/// protected hook. A hook that throws is logged and goes no further, so SimulationView still
/// reaches the listeners after this one.
/// </summary>
public abstract class SimulationSafeView : MonoBehaviour, SimulationViewListener
{
	/// <summary>
	/// Lower values are called first; set it before the first frame (e.g. in Awake).
	/// </summary>
	protected int listenerPriority;

	private bool listening;

	public void Start()
	{
		SimulationView.Instance.AddListener(this);
		listening = true;
		// A view made after its battle's simulation started (the battle screen, made on its first
		// showing once the battle has loaded) gets the entities added before it listened.
		foreach (EntityView entityView in SimulationView.Instance.EntityViews)
		{
			OnSimulationEntityAdded(entityView, SimulationView.Instance.Simulation.Turn);
		}
	}

	public virtual void OnDestroy()
	{
		if (listening && SimulationView.IsAvailable())
		{
			SimulationView.Instance.RemoveListener(this);
		}
		listening = false;
	}

	public void Update()
	{
		Safe(() => OnUpdate());
	}

	public int GetSimulationViewListenerPriority()
	{
		return listenerPriority;
	}

	public void OnSimulationBattleStarted()
	{
		Safe(() => OnBattleStarted());
	}

	public void OnSimulationBattleEnded(EntityTeam winner, int turn)
	{
		Safe(() => OnBattleEnded(winner, turn));
	}

	public void OnSimulationTurnStarted(List<SimulationStep> steps)
	{
		Safe(() => OnTurnStarted(steps));
	}

	public void OnSimulationTurnStepEnded(SimulationStep step)
	{
		Safe(() => OnTurnStepEnded(step));
	}

	public void OnSimulationTurnEnded()
	{
		Safe(() => OnTurnEnded());
	}

	public void OnSimulationEntityAdded(EntityView entityView, int turn)
	{
		Safe(() => OnEntityAdded(entityView, turn));
	}

	public void OnSimulationEntityRemoved(EntityView entityView, int turn)
	{
		Safe(() => OnEntityRemoved(entityView, turn));
	}

	public void OnSimulationEntityRevived(EntityView entityView, int turn)
	{
		Safe(() => OnEntityRevived(entityView, turn));
	}

	public void OnSimulationEntityKilled(EntityView entityView, List<EntityAction> actions, int turn)
	{
		Safe(() => OnEntityKilled(entityView, actions, turn));
	}

	/// <summary>
	/// No view here acts on skills or effects; the entity views play them.
	/// </summary>
	public void OnSimulationEntitySkillUsed(EntityView entityView, EntitySkill skill, EntityView[] targets, List<EntityAction> actions, int turn)
	{
	}

	public void OnSimulationEntityEffectApplied(EntityView entityView, EntityEffect effect, List<EntityAction> actions, int turn)
	{
	}

	public void OnSimulationPhaseTransitionStarted(SimulationPhaseConfiguration phase, int turn)
	{
		Safe(() => OnPhaseTransitionStarted(phase, turn));
	}

	public void OnSimulationPhaseTransitionEnded(SimulationPhaseConfiguration phase, int turn)
	{
		Safe(() => OnPhaseTransitionEnded(phase, turn));
	}

	protected virtual void OnUpdate()
	{
	}

	protected virtual void OnBattleStarted()
	{
	}

	protected virtual void OnBattleEnded(EntityTeam winner, int turn)
	{
	}

	protected virtual void OnTurnStarted(List<SimulationStep> steps)
	{
	}

	protected virtual void OnTurnStepEnded(SimulationStep step)
	{
	}

	protected virtual void OnTurnEnded()
	{
	}

	protected virtual void OnEntityAdded(EntityView entityView, int turn)
	{
	}

	protected virtual void OnEntityRemoved(EntityView entityView, int turn)
	{
	}

	protected virtual void OnEntityRevived(EntityView entityView, int turn)
	{
	}

	protected virtual void OnEntityKilled(EntityView entityView, List<EntityAction> actions, int turn)
	{
	}

	protected virtual void OnPhaseTransitionStarted(SimulationPhaseConfiguration phase, int turn)
	{
	}

	protected virtual void OnPhaseTransitionEnded(SimulationPhaseConfiguration phase, int turn)
	{
	}

	// One failing hook is logged and does not stop the other views.
	private void Safe(Action hook)
	{
		try
		{
			hook();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}
}
