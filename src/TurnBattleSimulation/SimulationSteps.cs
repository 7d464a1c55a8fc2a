/*
 * Defines the records a battle produces and SimulationSteps, the log that collects them until
 * GetNewSteps drains it. Skill uses, effect applications and kill reactions are bracketed. A Start
 * call opens lastStepActions, StartActions/EndActions open one EntityActions group inside it, and
 * StartReaction/EndReaction open one reaction inside that group. Attribute and effect changes go
 * to the innermost open level. Each level allows only one open at a time and throws on nesting or
 * on an End call without its Start. Every step is stamped with the turn last passed to StartTurn.
 */
using System;
using System.Collections.Generic;

namespace TurnBattleSimulation
{
	/// <summary>
	/// Base record of the step log, holding the turn it happened in and its type. Subclasses add
	/// the entity, skill, effect or phase involved.
	/// </summary>
	public class SimulationStep
	{
		public int turn;
		public SimulationStepType type;

		public SimulationStep( int turn, SimulationStepType type )
		{
			this.turn = turn;
			this.type = type;
		}

		override public string ToString()
		{
			return "Turn: " + turn + " Type: " + type;
		}
	}

	public class SimulationStepBattleEnded : SimulationStep
	{
		public EntityTeam winner;

		public SimulationStepBattleEnded( EntityTeam winner, int turn ) : base( turn, SimulationStepType.SimulationEnded )
		{
			this.winner = winner;
		}

		override public string ToString()
		{
			return base.ToString() + " Winner: " + winner;
		}
	}

	public class SimulationStepBattleStarted : SimulationStep
	{
		public EntityTeam winner;

		public SimulationStepBattleStarted( int turn ) : base( turn, SimulationStepType.SimulationStarted )
		{
		}

		override public string ToString()
		{
			return base.ToString();
		}
	}

	public class SimulationStepEntity : SimulationStep
	{
		public Entity entity;

		public int startingActionPoints;
		public int startingHealth;

		/// <summary>
		/// Copies the entity's action points and health when the step is created, before any
		/// actions later grouped into it.
		/// </summary>
		public SimulationStepEntity( Entity entity, int turn, SimulationStepType type ) : base( turn, type )
		{
			this.entity = entity;
			startingActionPoints = entity.ActionPoints;
			startingHealth = entity.Health;
		}

		override public string ToString()
		{
			return base.ToString() + " Entity: " + entity.Team + "-" + entity.Id;
		}
	}

	/// <summary>
	/// A step that owns groups of EntityActions, filled through StartActions/EndActions while the
	/// step is open.
	/// </summary>
	public class SimulationStepEntityActions : SimulationStepEntity
	{
		public List<EntityActions> actions = new List<EntityActions>();

		public SimulationStepEntityActions( Entity entity, int turn, SimulationStepType type ) : base( entity, turn, type )
		{
		}

		override public string ToString()
		{
			string ret = base.ToString();

			if( actions.Count > 0 )
			{
				ret += " Actions:";
				for( int i = 0; i < actions.Count; i++ )
				{
					ret += " " + actions[i].ToString();
				}
			}

			return ret;
		}

		/// <summary>
		/// Flattens the Actions of every group into one new list, keeping group order.
		/// </summary>
		public List<EntityAction> GetActionsPlain()
		{
			List<EntityAction> plainActions = new List<EntityAction>();

			for( int i = 0; i < actions.Count; i++ )
			{
				plainActions.AddRange( actions[i].Actions );
			}

			return plainActions;
		}
	}

	public class SimulationStepEntityAdded : SimulationStepEntity
	{
		public SimulationStepEntityAdded( Entity entity, int turn ) : base( entity, turn, SimulationStepType.EntityAdded )
		{
		}
	}

	public class SimulationStepEntityEffectApplied : SimulationStepEntityActions
	{
		public EntityEffect effect;
		public bool effectExpired;

		public SimulationStepEntityEffectApplied( Entity entity, EntityEffect effect, bool effectExpired, int turn ) : base( entity, turn, SimulationStepType.EntityEffectApplied )
		{
			this.effect = effect;
			this.effectExpired = effectExpired;
		}

		override public string ToString()
		{
			return base.ToString() + " Effect Applied: " + effect.Id;
		}
	}

	public class SimulationStepEntityKilled : SimulationStepEntityActions
	{
		public SimulationStepEntityKilled( Entity entity, int turn ) : base( entity, turn, SimulationStepType.EntityKilled )
		{
		}
	}

	public class SimulationStepEntityRemoved : SimulationStepEntity
	{
		public SimulationStepEntityRemoved( Entity entity, int turn ) : base( entity, turn, SimulationStepType.EntityRemoved )
		{
		}
	}

	public class SimulationStepEntityRevived : SimulationStepEntity
	{
		public SimulationStepEntityRevived( Entity entity, int turn ) : base( entity, turn, SimulationStepType.EntityRevived )
		{
		}
	}

	public class SimulationStepEntitySkillUsed : SimulationStepEntityActions
	{
		public EntitySkill skill;
		public Entity[] targets;
		public bool counterattack;

		public SimulationStepEntitySkillUsed( Entity entity, EntitySkill skill, Entity[] targets, bool counterattack, int turn ) : base( entity, turn, SimulationStepType.EntitySkillUsed )
		{
			this.skill = skill;
			this.targets = targets;
			this.counterattack = counterattack;
		}

		override public string ToString()
		{
			// Only the first target is printed.
			return base.ToString() + " Skill Used: " + skill.Id + (targets != null && targets.Length > 0 ? " Target: " + targets[0].Team + "-" + targets[0].Id : string.Empty) + (counterattack ? " COUNTERATTACK" : string.Empty);
		}
	}

	public class SimulationStepPhase : SimulationStep
	{
		public SimulationPhaseConfiguration phase;

		public SimulationStepPhase( SimulationPhaseConfiguration phase, int turn, SimulationStepType type ) : base( turn, type )
		{
			this.phase = phase;
		}

		override public string ToString()
		{
			return ( base.ToString() + " Phase: " + phase.id );
		}
	}

	public class SimulationStepPhaseTransitionEnded : SimulationStepPhase
	{
		public SimulationStepPhaseTransitionEnded( SimulationPhaseConfiguration phase, int turn ) : base( phase, turn, SimulationStepType.PhaseTransitionEnded )
		{
		}
	}

	public class SimulationStepPhaseTransitionStarted : SimulationStepPhase
	{
		public SimulationStepPhaseTransitionStarted( SimulationPhaseConfiguration phase, int turn ) : base( phase, turn, SimulationStepType.PhaseTransitionStarted )
		{
		}
	}

	public class SimulationSteps
	{
		/// <summary>
		/// Turn stamped on every new step, set by StartTurn.
		/// </summary>
		int turn;
		/// <summary>
		/// The three open brackets: the current step, the action group inside it, and the reaction
		/// inside that group. Null means closed.
		/// </summary>
		SimulationStepEntityActions lastStepActions = null;
		EntityActions lastEntityActions = null;
		EntityAction lastEntityReaction = null;

		/// <summary>
		/// Steps logged since the last GetNewSteps drain.
		/// </summary>
		List<SimulationStep> steps = new List<SimulationStep>();

		public SimulationSteps()
		{
		}

		public void StartTurn( int turn )
		{
			this.turn = turn;
		}

		public void EndTurn()
		{
		}

		/// <summary>
		/// Appends all pending steps to toReturn (or to a new list) and empties the log, so each
		/// step is handed out once.
		/// </summary>
		public List<SimulationStep> GetNewSteps( List<SimulationStep> toReturn = null )
		{
			if( toReturn == null ) toReturn = new List<SimulationStep>();

			toReturn.AddRange( steps );
			steps.Clear();

			return toReturn;
		}

		/// <summary>
		/// Opens an effect step. It throws if a step bracket is already open.
		/// </summary>
		public SimulationStep StartEffectApplied( Entity entity, EntityEffect effect, bool effectExpired )
		{
			if( lastStepActions != null )
			{
				throw new Exception( "Can't nest StartEffectApplied() calls" );
			}

			lastStepActions = new SimulationStepEntityEffectApplied( entity, effect, effectExpired, turn );

			steps.Add( lastStepActions );

			return lastStepActions;
		}

		/// <summary>
		/// Closes the open step. The action group must be closed first, or it throws.
		/// </summary>
		public void EndEffectApplied()
		{
			if( lastStepActions == null )
			{
				throw new Exception( "Can't call EndEffectApplied() if no StartEffectApplied() is called first" );
			}

			if( lastEntityActions != null )
			{
				throw new Exception( "Can't call EndSkillUsed() while there is an active Step Actions" );
			}

			lastStepActions = null;
		}

		public SimulationStep StartSkillUsed( Entity entity, EntitySkill skill, Entity[] targets, bool counterattack )
		{
			if( lastStepActions != null )
			{
				throw new Exception( "Can't nest StartSkillUsed() calls" );
			}

			lastStepActions = new SimulationStepEntitySkillUsed( entity, skill, targets, counterattack, turn );

			steps.Add( lastStepActions );

			return lastStepActions;
		}

		public void EndSkillUsed()
		{
			if( lastStepActions == null )
			{
				throw new Exception( "Can't call EndSkillUsed() if no StartSkillUsed() is called first" );
			}

			if( lastEntityActions != null )
			{
				throw new Exception( "Can't call EndSkillUsed() while there is an active Step Actions" );
			}

			lastStepActions = null;
		}

		public SimulationStep RegisterEntityKilled( Entity entity )
		{
			steps.Add( new SimulationStepEntityKilled( entity, turn ) );

			return steps[steps.Count - 1];
		}

		/// <summary>
		/// Reopens the most recent kill step for this entity, found by searching backwards, so
		/// reaction actions attach to it instead of to a new step. It throws if the kill step was
		/// never logged or was already drained.
		/// </summary>
		public SimulationStep StartEntityKilledReaction( Entity entity )
		{
			if( lastStepActions != null )
			{
				throw new Exception( "Can't nest StartEntityKilledReaction() calls" );
			}

			for( int i = steps.Count - 1; i >= 0; i-- )
			{
				if( steps[i].type == SimulationStepType.EntityKilled && ( (SimulationStepEntityKilled) steps[i] ).entity == entity )
				{
					lastStepActions = (SimulationStepEntityKilled) steps[i];
					break;
				}
			}
			if( lastStepActions == null )
			{
				throw new Exception( "There isn't a registered SimulationStepEntityKilled step in the existing steps in StartEntityKilledReaction() call" );
			}

			return lastStepActions;
		}

		public void EndEntityKilledReaction()
		{
			if( lastStepActions == null )
			{
				throw new Exception( "Can't call EndEntityKilledReaction() if no StartEntityKilledReaction() is called first" );
			}
			if( lastEntityActions != null )
			{
				throw new Exception( "Can't call EndEntityKilledReaction() while there is an active Step Actions" );
			}

			lastStepActions = null;
		}

		/// <summary>
		/// Opens an action group owned by the open step's entity and attaches it to that step. It
		/// throws if no step is open or a group is already open.
		/// </summary>
		public EntityActions StartActions()
		{
			if( lastStepActions == null )
			{
				throw new Exception( "Can't call StartAction() outside of a Simulation Step" );
			}

			if( lastEntityActions != null )
			{
				throw new Exception( "Can't nest StartActions() calls" );
			}

			lastEntityActions = new EntityActions( lastStepActions.entity );

			lastStepActions.actions.Add( lastEntityActions );

			return lastEntityActions;
		}

		public void EndActions()
		{
			if( lastEntityActions == null )
			{
				throw new Exception( "Can't call EndActions() if no StartActions() is called first" );
			}

			lastEntityActions = null;
		}

		/// <summary>
		/// Opens a reaction built from the target's existing action in the open group. The target
		/// must already have an action there, for example from RegisterAttributeValueChanged.
		/// </summary>
		public EntityAction StartReaction( Entity target )
		{
			if( lastEntityActions == null )
			{
				throw new Exception( "Can't call StartReaction() outside of StartAction() / EndAction()" );
			}

			if( lastEntityReaction != null )
			{
				throw new Exception( "Can't nest StartReaction() calls" );
			}

			if( lastEntityActions.GetAction( target ) == null )
			{
				throw new Exception( "StartReaction() target doesn't exist in lastEntity targets" );
			}

			lastEntityReaction = lastEntityActions.GetAction( target ).CreateReaction( target );

			return lastEntityReaction;
		}

		/// <summary>
		/// Closes the reaction and returns it.
		/// </summary>
		public EntityAction EndReaction()
		{
			if( lastEntityReaction == null )
			{
				throw new Exception( "Can't call EndReaction() if no StartReaction() is called first" );
			}

			EntityAction ret = lastEntityReaction;

			lastEntityReaction = null;

			return ret;
		}

		/// <summary>
		/// Routes an attribute delta. An open reaction takes it, and the target must match the
		/// reaction's target; otherwise the group's action for the target is fetched or created.
		/// Returns the action that received the delta.
		/// </summary>
		public EntityAction RegisterAttributeValueChanged( Entity target, Attribute attribute, int amount )
		{
			// Needs at least an open group, since StartReaction only opens a reaction inside a
			// group.
			if( lastEntityActions == null && lastEntityReaction == null )
			{
				throw new Exception( "Can't call RegisterAttributeValueChanged() outside of StartActions() / EndActions()" );
			}

			if( lastEntityReaction != null )
			{
				if( target != lastEntityReaction.Target )
				{
					throw new Exception( "Invalid target in RegisterAttributeValueChanged() call" );
				}

				lastEntityReaction.AddDelta( attribute, amount );

				return lastEntityReaction;
			}
			else
			{
				lastEntityActions.GetOrCreateAction( target ).AddDelta( attribute, amount );

				return lastEntityActions.GetAction( target );
			}
		}

		/// <summary>
		/// Uses the same routing as RegisterAttributeValueChanged, for an effect queued to be
		/// added.
		/// </summary>
		public void RegisterEffectAdded( Entity target, EntityEffect effect )
		{
			if( lastEntityActions == null && lastEntityReaction == null )
			{
				throw new Exception( "Can't call RegisterEffectAdded() outside of StartActions() / EndActions()" );
			}

			if( lastEntityReaction != null )
			{
				if( target != lastEntityReaction.Target )
				{
					throw new Exception( "Invalid target in RegisterEffectAdded() call" );
				}

				lastEntityReaction.EffectsToAdd.Add( effect );
			}
			else
			{
				lastEntityActions.GetOrCreateAction( target ).EffectsToAdd.Add( effect );
			}
		}

		/// <summary>
		/// Uses the same routing as RegisterAttributeValueChanged, for an effect queued to be
		/// removed.
		/// </summary>
		public void RegisterEffectRemoved( Entity target, EntityEffect effect )
		{
			if( lastEntityActions == null && lastEntityReaction == null )
			{
				throw new Exception( "Can't call RegisterEffectRemoved() outside of StartActions() / EndActions()" );
			}

			if( lastEntityReaction != null )
			{
				if( target != lastEntityReaction.Target )
				{
					throw new Exception( "Invalid target in RegisterEffectRemoved() call" );
				}

				lastEntityReaction.EffectsToRemove.Add( effect );
			}
			else
			{
				lastEntityActions.GetOrCreateAction( target ).EffectsToRemove.Add( effect );
			}
		}

		/// <summary>
		/// This and the Register methods below each log one standalone step with the current turn
		/// and return it. They need no open bracket.
		/// </summary>
		public SimulationStep RegisterPhaseTransitionStarted( SimulationPhaseConfiguration phase )
		{
			steps.Add( new SimulationStepPhaseTransitionStarted( phase, turn ) );

			return steps[steps.Count - 1];
		}

		public SimulationStep RegisterPhaseTransitionEnded( SimulationPhaseConfiguration phase )
		{
			steps.Add( new SimulationStepPhaseTransitionEnded( phase, turn ) );

			return steps[steps.Count - 1];
		}

		public SimulationStep RegisterEntityAdded( Entity entity )
		{
			steps.Add( new SimulationStepEntityAdded( entity, turn ) );

			return steps[steps.Count - 1];
		}

		public SimulationStep RegisterEntityRemoved( Entity entity )
		{
			steps.Add( new SimulationStepEntityRemoved( entity, turn ) );

			return steps[steps.Count - 1];
		}

		public SimulationStep RegisterEntityRevived( Entity entity )
		{
			steps.Add( new SimulationStepEntityRevived( entity, turn ) );

			return steps[steps.Count - 1];
		}

		public SimulationStep RegisterSimulationStarted()
		{
			steps.Add( new SimulationStepBattleStarted( turn ) );

			return steps[steps.Count - 1];
		}

		public SimulationStep RegisterSimulationEnded( EntityTeam winner )
		{
			steps.Add( new SimulationStepBattleEnded( winner, turn ) );

			return steps[steps.Count - 1];
		}

		/// <summary>
		/// Returns steps of type T logged after fromStep, searching backwards for fromStep. If
		/// fromStep is null or no longer in the log, the whole log is scanned. It returns null, not
		/// an empty list, when nothing matches. For example, log [A, Kill1, B, Kill2] with fromStep
		/// Kill1 gives offset 1 and returns [Kill2].
		/// </summary>
		public List<T> GetSimulationStepsOfType<T>( SimulationStep fromStep ) where T : SimulationStep
		{
			List<T> ret = null;

			int offset = -1;
			if( fromStep != null )
			{
				for( int i = steps.Count - 1; i >= 0; i-- )
				{
					if( steps[i] == fromStep )
					{
						offset = i;
						break;
					}
				}
			}

			for( int i = offset + 1; i < steps.Count; i++ )
			{
				if( steps[i] is T )
				{
					if( ret == null )
					{
						ret = new List<T>();
					}
					ret.Add( (T) steps[i] );
				}
			}

			return ret;
		}
	}
}
