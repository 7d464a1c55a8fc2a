/*
 * Plays a turn-based battle simulation's steps back as visuals, one step at a time, and notifies
 * registered listeners as each step starts and ends. InitSimulation builds a simulation from a
 * battle mode's configuration. StartSimulation and the player-input methods pass each returned
 * step list to StartTurn, which replaces the pending queue. Update takes the head of the queue
 * whenever no step is current, starts it, and clears it once its animation or timer finishes. When
 * the queue drains, it reports the turn's end once and processes the next turn itself unless the
 * battle ended or awaits a revive choice or player input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SimulationView : MonoBehaviorSingleton<SimulationView>
{
	/// <summary>
	/// Seconds the SimulationEnded step stays current before UpdateCurrentStep clears it; compared
	/// against currentStepTime.
	/// </summary>
	public const float BATTLE_END_DELAY = 0.7f;
	public const float PHASE_TRANSITION_DURATION = 1f;
	public const float PHASE_TRANSITION_END_POST_DELAY = 2f;
	//SIMULATION LAYER
	public EntityFactory entityFactory;
	
	/// <summary>
	/// A null currentStep lets the next Update take the head of pendingSteps; a non-null one blocks
	/// the queue until UpdateCurrentStep clears it.
	/// </summary>
	private TurnBattleSimulation.Simulation simulation;
	private TurnBattleSimulation.SimulationStep currentStep;
	private List<TurnBattleSimulation.SimulationStep> pendingSteps = new List<TurnBattleSimulation.SimulationStep>();
    /// <summary>
    /// Reset to zero by StartCurrentStep and advanced by Time.deltaTime in UpdateCurrentStep, so it
    /// measures how long the current step has been playing.
    /// </summary>
    private float currentStepTime;

	/// <summary>
	/// True only while DispatchSteps walks the listener list; AddListener and RemoveListener then
	/// queue their change instead of editing the list mid-loop.
	/// </summary>
	private bool dispatchingSteps;

	//VIEW LAYER	
	private WorldMap worldMap;
	private List<EntityView> entityViews = new List<EntityView>();
	
	//SimulationViewListener
	private List<SimulationViewListener> listeners = new List<SimulationViewListener>(100);
	/// <summary>
	/// Set when a SimulationEnded step starts playing, not when the simulation itself ends; cleared
	/// by DestroySimulation.
	/// </summary>
	private bool simulationViewEndDispatched;
	
    /// <summary>
    /// The view whose animation the current step waits on; if none is set, those steps finish on
    /// their next update.
    /// </summary>
    private EntityView waitingEntityView;

    /// <summary>
    /// While set, Update returns at once, so no step advances and no further turn is processed.
    /// </summary>
    private bool paused;
    private List<SimulationViewListener> listenersToRemove = new List<SimulationViewListener>(5);
    private List<SimulationViewListener> listenersToAdd = new List<SimulationViewListener>(5);


    /// <summary>
    /// Record of the player's skill, skip and revive choices, each tagged with the simulation turn
    /// it was made in.
    /// </summary>
    private List<BattleUserEventData> userEvents = new List<BattleUserEventData>();

    public TurnBattleSimulation.Simulation Simulation { get { return simulation; } }
	
	public WorldMap WorldMap { get { return worldMap; } }
	public bool EndDispatched { get { return simulationViewEndDispatched; } }

    /// <summary>
    /// Returns the stored list itself, so callers that change it change the record.
    /// </summary>
    public List<BattleUserEventData> UserEvents {
        get {
            return userEvents;
        }
    }

    public List<EntityView> EntityViews {
        get {
            return entityViews;
        }
    }

    public bool Paused {
        get {
            return paused;
        }
    }

    /// <summary>
    /// Any earlier battle is torn down first so its views, queue and user events don't carry over.
    /// The battle mode edits the configuration before the Simulation is built from it; nothing is
    /// played until StartSimulation is called.
    /// </summary>
    public void InitSimulation(GameBattleMode battleMode, WorldMap worldMap)
	{
		DestroySimulation();
		this.worldMap = worldMap;
		
		TurnBattleSimulation.SimulationConfiguration config = new TurnBattleSimulation.SimulationConfiguration();
		config.attributeDefinitions = MasterList<AttributeMasterList, AttributeEntry>.Instance.attributeDefinitions;
		config.scriptUtils = new TurnBattleSimulation.SimulationScriptUtils(config.attributeDefinitions);
		config.tutorialBattle = MonoBehaviorSingleton<TutorialManager>.Instance.IsActive;
		
		battleMode.SetupBattleSimulation(config);
		
		simulation = new TurnBattleSimulation.Simulation(config);

	    paused = false;
	}
	
	public void DestroySimulation()
	{
		for (int i = 0; i < entityViews.Count; i++)
		{
			Destroy(entityViews[i].gameObject);	
		}
		
		entityViews.Clear();
		
		currentStep = null;
		pendingSteps.Clear();
		simulation = null;
		simulationViewEndDispatched = false;
		
		MonoBehaviorSingleton<ScriptFactory>.Instance.ClearCache();

        userEvents.Clear();
	}

	/// <summary>
	/// Needs InitSimulation first, since it calls into the simulation directly.
	/// </summary>
	public void StartSimulation()
	{
		StartTurn(simulation.Start());
	}

    /// <summary>
    /// The event is recorded with the turn before the input is applied and the turn processed;
    /// input types other than UseSkill and SkipTurn are applied but not recorded.
    /// </summary>
    public void AcceptEntityPlayerInput(TurnBattleSimulation.EntityInput input)
    {
        switch (input.type) {
            case TurnBattleSimulation.EntityInputType.UseSkill:
                userEvents.Add(BattleUserEventData.CreateUseSkillEvent(simulation.Turn, input.entity, input.targets, input.skill));
                break;
            case TurnBattleSimulation.EntityInputType.SkipTurn:
                userEvents.Add(BattleUserEventData.CreateSkipTurnEvent(simulation.Turn, input.entity));
                break;
        }
        simulation.SetEntityPlayerInput(input);
		StartTurn(simulation.ProcessTurn());
	}

    public void AcceptPlayerReviveInput(BattleUserEventReviveType reviveType) {
        userEvents.Add(BattleUserEventData.CreateReviveEvent(simulation.Turn, TurnBattleSimulation.EntityTeam.Player, reviveType));
        StartTurn(simulation.Revive());
    }

    /// <summary>
    /// Unlike a revive, declining is not added to userEvents.
    /// </summary>
    public void AcceptPlayerDontReviveInput() {
        StartTurn(simulation.DontRevive());
    }

    /// <summary>
    /// Marks that a turn's steps were queued, so Update sends OnSimulationTurnEnded exactly once
    /// after they have all played.
    /// </summary>
    private bool turnStartedDispatched;
    /// <summary>
    /// Any steps not yet played are dropped rather than appended to, and a step mid-play is
    /// discarded without its ended callback. Listeners receive the whole list before any step of it
    /// plays.
    /// </summary>
    private List<TurnBattleSimulation.SimulationStep> StartTurn(List<TurnBattleSimulation.SimulationStep> steps) {
        pendingSteps.Clear();
		pendingSteps.AddRange(steps);

        currentStep = null;

        turnStartedDispatched = true;

        DispatchSteps(delegate(SimulationViewListener listener) {
		    listener.OnSimulationTurnStarted(steps);
		});

	    return steps;
	}

    /// <summary>
    /// The finally block resets the flag and applies deferred listener changes even when a listener
    /// throws. Because AddListener and RemoveListener cancel each other's pending entry, only the
    /// last of the two calls made during a dispatch takes effect.
    /// </summary>
    private void DispatchSteps(Action<SimulationViewListener> callback) {
        dispatchingSteps = true;

        try {
            for (int i = 0; i < listeners.Count; i++) {
                callback(listeners[i]);
            }
        } finally {
            dispatchingSteps = false;

            if (listenersToAdd.Count > 0) {
                for (int i = 0; i < listenersToAdd.Count; i++) {
                    listeners.Add(listenersToAdd[i]);
                }
                // New listeners are merged, then the list is re-sorted so calls stay in priority
                // order.
                SortListeners();
                listenersToAdd.Clear();
            }

            if (listenersToRemove.Count > 0) {
                for (int i = 0; i < listenersToRemove.Count; i++) {
                    listeners.Remove(listenersToRemove[i]);
                }
                listenersToRemove.Clear();
            }
        }
    }

    /// <summary>
    /// In one frame this can start a step, finish it and report its end: an EntityAdded step, for
    /// example, is taken, built and cleared in the same Update.
    /// </summary>
    public void Update() {
        if (paused) {
            return;
        }

        if (currentStep == null && pendingSteps.Count > 0)
		{
			currentStep = pendingSteps[0];
			pendingSteps.RemoveAt(0);
			StartCurrentStep();
		}
		if (currentStep != null)
		{
		    // Kept because UpdateCurrentStep sets currentStep to null before the ended callback
		    // needs the step.
		    var oldStep = currentStep;
    		UpdateCurrentStep();
            if (currentStep == null)
            {
                DispatchSteps(delegate(SimulationViewListener listener) {
                    listener.OnSimulationTurnStepEnded(oldStep);
                });
            }
		}

        if (!ProcessingSteps) {
            if (turnStartedDispatched) {
                turnStartedDispatched = false;
                DispatchSteps(delegate(SimulationViewListener listener) {
                    listener.OnSimulationTurnEnded();
                });
            }

            // Turns that need no player input are processed without waiting for a caller, which
            // queues the next step list for the following frames.
            if (Simulation != null &&
                !Simulation.Ended && 
                !Simulation.IsWaitingRevive && 
                !Simulation.NeedsEntityPlayerInput) 
            {
                StartTurn(simulation.ProcessTurn());
            }
        }
    }
	
	/// <summary>
	/// Linear search by reference; returns null when no view was built for the entity, for instance
	/// after a failed model build.
	/// </summary>
	public EntityView GetEntityView(TurnBattleSimulation.Entity entity)
	{
		for (int i = 0; i < entityViews.Count; i++)
		{
			if (entityViews[i].Entity == entity)
			{
				return entityViews[i];	
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// The result has one slot per entity in the same order, with null for any entity without a
	/// view.
	/// </summary>
	public EntityView[] GetEntityViews(TurnBattleSimulation.Entity[] entities)
	{
		EntityView[] views = new EntityView[entities.Length];
		
		for (int i = 0; i < entities.Length; i++)
		{
			views[i] = GetEntityView(entities[i]);	
		}
		
		return views;
	}
	
	private void StartCurrentStep()
	{
		currentStepTime = 0;
		switch (currentStep.type)
		{
			case TurnBattleSimulation.SimulationStepType.SimulationStarted:
				DispatchSteps(delegate(SimulationViewListener listener)
				{
					listener.OnSimulationBattleStarted();
				});
				break;
				
			case TurnBattleSimulation.SimulationStepType.SimulationEnded:
				var simulationEndedStep = (TurnBattleSimulation.SimulationStepBattleEnded)currentStep;
				simulationViewEndDispatched = true;
				DispatchSteps(delegate(SimulationViewListener listener)
				{
					// The lambda reads currentStep during dispatch, when it still holds the step
					// being started.
					listener.OnSimulationBattleEnded(simulationEndedStep.winner, currentStep.turn);
				});
				break;
				
			case TurnBattleSimulation.SimulationStepType.PhaseTransitionStarted:
				var stepPhaseTransitionStarted = (TurnBattleSimulation.SimulationStepPhaseTransitionStarted)currentStep;
				DispatchSteps(delegate(SimulationViewListener listener)
				{
					listener.OnSimulationPhaseTransitionStarted(stepPhaseTransitionStarted.phase, currentStep.turn);
				});
				break;

			case TurnBattleSimulation.SimulationStepType.PhaseTransitionEnded:
				var stepPhaseTransitionEnded = (TurnBattleSimulation.SimulationStepPhaseTransitionEnded)currentStep;
				DispatchSteps(delegate(SimulationViewListener listener)
				{
					listener.OnSimulationPhaseTransitionEnded(stepPhaseTransitionEnded.phase, currentStep.turn);
				});
				break;

			case TurnBattleSimulation.SimulationStepType.EntityAdded:
				var entityAdded = ((TurnBattleSimulation.SimulationStepEntityAdded)currentStep).entity;
				var added = entityFactory.Build(entityAdded);
				// A failed build logs an error and adds no view; the step still clears on its next
				// update.
				if (added)
				{
					entityViews.Add(added);
					DispatchSteps(delegate(SimulationViewListener listener)
					{
						listener.OnSimulationEntityAdded(added, currentStep.turn);
					});
					added.PlayEntitySpawned();
					waitingEntityView = added;
				}
				else
				{
					Debug.LogError("No entity model found: "+entityAdded.ModelId);
				}
				break;
				
			case TurnBattleSimulation.SimulationStepType.EntityKilled:
				var entityKilled = (TurnBattleSimulation.SimulationStepEntityKilled)currentStep;
				var entityKilledView = GetEntityView(entityKilled.entity);
				// If no view is found, nothing plays and the step finishes on its next update.
				if (entityKilledView)
				{
					var actions = entityKilled.GetActionsPlain();
					entityKilledView.PlayEntityKilled(actions);
					DispatchSteps(delegate(SimulationViewListener listener)
					{
						listener.OnSimulationEntityKilled(entityKilledView, actions, currentStep.turn);
					});
					waitingEntityView = entityKilledView;
				}
				break;
				
			case TurnBattleSimulation.SimulationStepType.EntityRemoved:
				var entityRemoved = ((TurnBattleSimulation.SimulationStepEntityRemoved)currentStep).entity;
				var removed = GetEntityView(entityRemoved);
				if (removed)
				{
					DispatchSteps(delegate(SimulationViewListener listener)
					{
						listener.OnSimulationEntityRemoved(removed, currentStep.turn);
					});
					// Listeners are notified before the view is destroyed, while it can still be
					// used.
					GameObject.Destroy(removed.gameObject);
					entityViews.Remove(removed); 
				}
				break;
				
			case TurnBattleSimulation.SimulationStepType.EntitySkillUsed:
				var stepSkillUsed = (TurnBattleSimulation.SimulationStepEntitySkillUsed)currentStep;
                // Passive skills play no animation and send no callback, and the step finishes on
                // its next update.
                if (!stepSkillUsed.skill.IsPassive) {
    				var usedBy = GetEntityView(stepSkillUsed.entity);
    				var usedOn = GetEntityViews(stepSkillUsed.targets);
    				if (usedBy)
    				{
                        BattleScreen.RefreshEntityStartingValues(usedBy, stepSkillUsed);
                        var actions = stepSkillUsed.GetActionsPlain();
						usedBy.PlaySkillUsed(stepSkillUsed.skill, usedOn, actions);
						DispatchSteps(delegate(SimulationViewListener listener)
						{
							listener.OnSimulationEntitySkillUsed(usedBy, stepSkillUsed.skill, usedOn, actions, currentStep.turn);
						});
						waitingEntityView = usedBy;
    				}
                }
                break;
				
			case TurnBattleSimulation.SimulationStepType.EntityEffectApplied:
				var stepEffectApplied = (TurnBattleSimulation.SimulationStepEntityEffectApplied)currentStep;
				var effectOn = GetEntityView(stepEffectApplied.entity);
				if (effectOn)
				{
                    BattleScreen.RefreshEntityStartingValues(effectOn, stepEffectApplied);
                    var actions = stepEffectApplied.GetActionsPlain();
					effectOn.PlayEffectApplied(stepEffectApplied.effect, actions, stepEffectApplied.effectExpired);
					DispatchSteps(delegate(SimulationViewListener listener)
					{
						listener.OnSimulationEntityEffectApplied(effectOn, stepEffectApplied.effect, actions, currentStep.turn);
					});
					waitingEntityView = effectOn;
				}
				break;
				
			case TurnBattleSimulation.SimulationStepType.EntityRevived:
				var entityRevived = ((TurnBattleSimulation.SimulationStepEntityRevived)currentStep).entity;
				var revived = GetEntityView(entityRevived);
				if (revived)
				{
					revived.PlayEntityRevived();
					DispatchSteps(delegate(SimulationViewListener listener)
					{
						listener.OnSimulationEntityRevived(revived, currentStep.turn);
					});
					waitingEntityView = revived;
				}
				break;
		}
	}
	
	private void UpdateCurrentStep()
	{
		
		switch (currentStep.type)
		{
			case TurnBattleSimulation.SimulationStepType.EntityAdded:
				currentStep = null;
				break;
				
			case TurnBattleSimulation.SimulationStepType.EntityKilled:
			case TurnBattleSimulation.SimulationStepType.EntitySkillUsed:
			case TurnBattleSimulation.SimulationStepType.EntityEffectApplied:
			case TurnBattleSimulation.SimulationStepType.EntityRevived:
				// These steps hold the queue until the view's animation completes.
				if (waitingEntityView == null || waitingEntityView.IsAnimationComplete) {
					currentStep = null;
				}
				break;
			
			case TurnBattleSimulation.SimulationStepType.EntityRemoved:
				currentStep = null;
				break;
				
			case TurnBattleSimulation.SimulationStepType.SimulationEnded:
				if (currentStepTime > BATTLE_END_DELAY)
				{
					currentStep = null;
				}
				break;

			case TurnBattleSimulation.SimulationStepType.PhaseTransitionStarted:
				// A phase transition at turn 0 finishes at once; later ones hold the queue until
				// more than 0.5 seconds have passed.
				if (currentStep.turn == 0 || currentStepTime > 0.5f)
				{
					currentStep = null;
				}
 				break;

			case TurnBattleSimulation.SimulationStepType.PhaseTransitionEnded:
				if (currentStepTime > 2.5f)
				{
					currentStep = null;
				}
				break;
				
			default:
				currentStep = null;
				break;
		}
		
		// Time is added after the check, so the first update always sees zero. With 0.016-second
		// frames, a SimulationEnded step is cleared on about its 45th update, once the total first
		// exceeds 0.7.
		currentStepTime += Time.deltaTime;
		
		// Clearing the waited view stops a later step that has no view from waiting on this one's
		// animation.
		if (currentStep == null) {
			waitingEntityView = null;
		}
	}
	
	/// <summary>
	/// False only when nothing is playing and nothing is queued; Update relies on this to end the
	/// turn and start the next.
	/// </summary>
	public bool ProcessingSteps
	{
		get { return currentStep != null || pendingSteps.Count > 0; }
	}
	
	/// <summary>
	/// Duplicates are not checked, so adding a listener twice makes it receive each callback twice.
	/// </summary>
	public void AddListener(SimulationViewListener listener)
	{
        if (dispatchingSteps) {
            listenersToAdd.Add(listener);
            listenersToRemove.Remove(listener);
        } else {
    		listeners.Add(listener);
    		SortListeners();
        }
	}

	public void RemoveListener(SimulationViewListener listener)
	{
        if (dispatchingSteps) {
            listenersToRemove.Add(listener);
            listenersToAdd.Remove(listener);
        } else {
            listeners.Remove(listener);
        }
	}
	
	/// <summary>
	/// Ascending priority, so lower values are called first; List.Sort is not stable, so listeners
	/// with equal priority have no fixed order.
	/// </summary>
	private void SortListeners()
	{
		listeners.Sort(delegate (SimulationViewListener x, SimulationViewListener y)
		{
			return x.GetSimulationViewListenerPriority().CompareTo(y.GetSimulationViewListenerPriority());
		});
	}

	/// <summary>
	/// Stops step playback and automatic turn processing until Resume; player-input methods still
	/// queue steps.
	/// </summary>
	public void Pause()
	{
		paused = true;
	}


	public void Resume()
	{
		paused = false;
	}
}
