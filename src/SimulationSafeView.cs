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
		try
		{
			OnUpdate();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public int GetSimulationViewListenerPriority()
	{
		return listenerPriority;
	}

	public void OnSimulationBattleStarted()
	{
		try
		{
			OnBattleStarted();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void OnSimulationBattleEnded(EntityTeam winner, int turn)
	{
		try
		{
			OnBattleEnded(winner, turn);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void OnSimulationTurnStarted(List<SimulationStep> steps)
	{
		try
		{
			OnTurnStarted(steps);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void OnSimulationTurnStepEnded(SimulationStep step)
	{
		try
		{
			OnTurnStepEnded(step);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void OnSimulationTurnEnded()
	{
		try
		{
			OnTurnEnded();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void OnSimulationEntityAdded(EntityView entityView, int turn)
	{
		try
		{
			OnEntityAdded(entityView, turn);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void OnSimulationEntityRemoved(EntityView entityView, int turn)
	{
		try
		{
			OnEntityRemoved(entityView, turn);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void OnSimulationEntityRevived(EntityView entityView, int turn)
	{
		try
		{
			OnEntityRevived(entityView, turn);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void OnSimulationEntityKilled(EntityView entityView, List<EntityAction> actions, int turn)
	{
		try
		{
			OnEntityKilled(entityView, actions, turn);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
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
		try
		{
			OnPhaseTransitionStarted(phase, turn);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void OnSimulationPhaseTransitionEnded(SimulationPhaseConfiguration phase, int turn)
	{
		try
		{
			OnPhaseTransitionEnded(phase, turn);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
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
}
