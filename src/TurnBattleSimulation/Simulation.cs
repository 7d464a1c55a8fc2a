/*
 * Runs a turn-based battle that advances only when the caller asks. Start begins it, then each
 * ProcessTurn (or Revive/DontRevive after the player team is first wiped out) resolves the current
 * entity's input, ticks every living entity, checks whether a side is gone, and picks the next
 * entity by action points. Every change is written to the shared SimulationSteps log, and each
 * public call that steps the battle drains that log and returns the new steps. Dead non-player
 * entities are removed when a phase starts, while player-team entities stay across phases. Only
 * one revive offer is made per battle.
 */
using System;
using System.Collections.Generic;

namespace TurnBattleSimulation
{
	public class Simulation
	{
		List<Entity> entities = new List<Entity>();

		/// <summary>
		/// Index into phases. A value of -1 means Start has not run yet, and Start uses this to
		/// tell a first call from a later one.
		/// </summary>
		int currentPhaseIndex;

		public SimulationSteps Steps
		{
			get { return steps; }
		}
		SimulationSteps steps = new SimulationSteps();
		List<SimulationPhaseConfiguration> phases = new List<SimulationPhaseConfiguration>();

		int turn;

		Entity currentEntity;

		/// <summary>
		/// Limits the battle to one revive offer. The first player-team wipe clears this flag and
		/// sets waitingRevive, and any later wipe ends the battle.
		/// </summary>
		bool canRevive = true;

		AttributeDefinitions attributeDefinitions;
		Random random;
		SimulationScriptUtils scriptUtils;

		bool ended;

		SimulationEndStats endStats;

		bool waitingRevive;
		bool tutorialBattle;

		/// <summary>
		/// Registers itself with scriptUtils, so configuration.scriptUtils must be set. The seed
		/// fixes the sequence drawn from Random, including turn-order priorities and AI input.
		/// </summary>
		public Simulation( SimulationConfiguration configuration )
		{
			attributeDefinitions = configuration.attributeDefinitions;
			random = new Random( configuration.randomSeed );

			phases.AddRange( configuration.phases );

			scriptUtils = configuration.scriptUtils;
			endStats = new SimulationEndStats();

			tutorialBattle = configuration.tutorialBattle;
			scriptUtils.SetSimulation( this );

			currentPhaseIndex = -1;
		}

		public List<Entity> Entities
		{
			get { return entities; }
		}

		public Entity CurrentEntity
		{
			get { return currentEntity; }
		}

		public bool IsWaitingRevive
		{
			get { return waitingRevive; }
		}

		/// <summary>
		/// True only when the current entity is alive, on the player team, not asleep and not
		/// stunned, and still needs input, and the battle is neither over nor waiting on a revive
		/// choice. Enemies never ask for input.
		/// </summary>
		public bool NeedsEntityPlayerInput
		{
			get
			{
				if( Ended )
				{
					return false;
				}

				if( IsWaitingRevive )
				{
					return false;
				}

				if( CurrentEntity == null )
				{
					return false;
				}

				if( !CurrentEntity.Alive )
				{
					return false;
				}

				if( CurrentEntity.Team == EntityTeam.Enemy )
				{
					return false;
				}

				if( CurrentEntity.IsSleep )
				{
					return false;
				}

				if( CurrentEntity.IsStunned )
				{
					return false;
				}

				return currentEntity.NeedsInput;
			}
		}

		public SimulationPhaseConfiguration CurrentPhase
		{
			get
			{
				// Returns null once the index passes the last phase, which is how StartNextPhase
				// detects that no phases remain.
				if( currentPhaseIndex < phases.Count )
				{
					return phases[currentPhaseIndex];
				}

				return null;
			}
		}

		public int CurrentPhaseIndex
		{
			get { return currentPhaseIndex; }
		}

		public int PhasesCount
		{
			get { return phases.Count; }
		}

		public int Turn
		{
			get { return turn; }
		}

		public bool Ended
		{
			get { return ended; }
		}

		public SimulationEndStats EndStats
		{
			get { return endStats; }
		}

		public AttributeDefinitions AttributeDefinitions
		{
			get { return attributeDefinitions; }
		}

		public Random Random
		{
			get { return random; }
		}

		public SimulationScriptUtils ScriptUtils
		{
			get { return scriptUtils; }
		}

		public bool IsTutorialBattle
		{
			get { return tutorialBattle; }
		}

		/// <summary>
		/// Only the first call sets turn 0, records the start and loads the first phase. Every call
		/// then runs one turn, so a repeated Start acts like ProcessTurn.
		/// </summary>
		public List<SimulationStep> Start()
		{
			if( currentPhaseIndex == -1 )
			{
				turn = 0;
				steps.StartTurn( turn );
				Steps.RegisterSimulationStarted();

				StartNextPhase();
			}

			return ProcessTurn();
		}

		/// <summary>
		/// Moves to the next phase and returns false when none is left. It drops dead non-player
		/// entities, resets the survivors' action points to the default, then adds the phase's
		/// entities, all between the transition-started and transition-ended steps.
		/// </summary>
		bool StartNextPhase()
		{
			currentPhaseIndex++;

			SimulationPhaseConfiguration phase = CurrentPhase;
			if( phase != null )
			{
				Steps.RegisterPhaseTransitionStarted( phase );

				// Walks backwards because RemoveEntity shrinks the list. Dead player-team entities
				// are kept, so Revive can still reach them.
				for( int i = entities.Count - 1; i >= 0; i-- )
				{
					if( entities[i].Team != EntityTeam.Player )
					{
						if( !entities[i].Alive )
						{
							RemoveEntity( entities[i] );
						}
					}
				}

				ResetEntitiesActionPoints();

				for( int i = 0; i < phase.entities.Count; i++ )
				{
					AddEntity( phase.entities[i] );
				}

				Steps.RegisterPhaseTransitionEnded( phase );
				return true;
			}

			return false;
		}

		public Entity AddEntity( EntityConfiguration entityConfiguration )
		{
			Entity e = new Entity( this, entityConfiguration );
			// Random value used as the last tie-break in SelectNextEntity, where the lower value
			// goes first.
			e.turnOrderPriority = Random.Range( 0, int.MaxValue );
			entities.Add( e );

			Steps.RegisterEntityAdded( e );

			return e;
		}

		public void RemoveEntity( Entity entity )
		{
			entities.Remove( entity );

			Steps.RegisterEntityRemoved( entity );
		}

		/// <summary>
		/// Input that arrives when none is needed is logged and dropped.
		/// </summary>
		public void SetEntityPlayerInput( EntityInput input )
		{
			if( NeedsEntityPlayerInput )
			{
				CurrentEntity.SetInput( input );
			}
			else
			{
				SimulationLog.Error( "No player input needed" );
			}
		}

		public List<SimulationStep> ProcessTurn()
		{
			return UpdateSimulationTurn();
		}

		/// <summary>
		/// Valid only while waitingRevive. It revives every player-team entity and then runs a
		/// turn; otherwise it logs an error and returns an empty list.
		/// </summary>
		public List<SimulationStep> Revive()
		{
			if( waitingRevive )
			{
				waitingRevive = false;

				for( int i = 0; i < entities.Count; i++ )
				{
					if( entities[i].Team == EntityTeam.Player )
					{
						entities[i].Revive();
					}
				}

				return ProcessTurn();
			}

			SimulationLog.Error( "Simulation isn't waiting for revive decision" );

			return new List<SimulationStep>();
		}

		/// <summary>
		/// Declines the revive. If no player is revived in between, the next turn again counts no
		/// living players, and since canRevive is already false the battle ends with an enemy win.
		/// </summary>
		public List<SimulationStep> DontRevive()
		{
			if( waitingRevive )
			{
				waitingRevive = false;

				return ProcessTurn();
			}

			SimulationLog.Error( "Simulation isn't waiting for revive decision" );

			return new List<SimulationStep>();
		}

		/// <summary>
		/// Reused buffer for draining the step log. Its contents are copied into a fresh list, so
		/// callers never hold this buffer.
		/// </summary>
		List<SimulationStep> tmpNewTurns = new List<SimulationStep>();

		/// <summary>
		/// Runs one turn: finish the current entity's action, advance the turn counter, tick every
		/// living entity, check for a wipe (revive offer, next phase or battle end), then pick and
		/// start the next entity. It returns every step logged since the last drain, even when the
		/// battle has ended or is waiting on a revive.
		/// </summary>
		List<SimulationStep> UpdateSimulationTurn()
		{
			List<SimulationStep> simulationSteps = new List<SimulationStep>();

			if( !ended && !waitingRevive )
			{
				if( currentEntity != null )
				{
					// Any current entity still lacking input, including a player-team one, gets
					// its input from the AI.
					if( currentEntity.NeedsInput )
					{
						currentEntity.SetInput( EntityIA.GetIAInput( currentEntity, random ) );
					}

					currentEntity.HandleInput();
					currentEntity.OnSelfTurnEnded();
					currentEntity = null;
				}

				steps.EndTurn();

				turn++;
				steps.StartTurn( turn );

				int playerCount = 0;
				int enemyCount = 0;

				// turn counts single entity actions, not rounds, so every living entity gets
				// NewTurnStarted each time any one of them acts.
				for( int i = 0; i < entities.Count; i++ )
				{
					if( entities[i].Alive )
					{
						entities[i].NewTurnStarted();
					}
				}

				// Only alive entities that are valid targets are counted, and every non-player
				// team counts as enemy.
				for( int i = 0; i < entities.Count; i++ )
				{
					if( entities[i].Alive && entities[i].IsValidTarget )
					{
						if( entities[i].Team == EntityTeam.Player )
						{
							playerCount++;
						}
						else
						{
							enemyCount++;
						}
					}
				}

				// Players are checked first, so if both sides are empty the revive offer or an
				// enemy win takes precedence over a phase change.
				if( playerCount == 0 )
				{
					if( canRevive == true )
					{
						canRevive = false;
						waitingRevive = true;
					}
					else
					{
						EndSimulation( EntityTeam.Enemy );
					}
				}
				else if( enemyCount == 0 )
				{
					// All enemies are gone: load the next phase, or give the player the win when
					// there is none.
					if( !StartNextPhase() )
					{
						EndSimulation( EntityTeam.Player );
					}
				}

				// No entity is picked while the battle has ended or is waiting on a revive, so the
				// next ProcessTurn has nothing to resolve.
				if( !ended && !waitingRevive )
				{
					currentEntity = SelectNextEntity( entities, attributeDefinitions );
				}
				else
				{
					currentEntity = null;
				}

				if( currentEntity != null )
				{
					// The skip flag is read before OnSelfTurnStarted runs. If OnSelfTurnStarted
					// kills the entity, it is cleared and gets no input.
					bool shouldSkip = currentEntity.ShouldSkilTurn;

					currentEntity.OnSelfTurnStarted( turn );

					if( !currentEntity.Alive )
					{
						currentEntity = null;
					}

					if( currentEntity != null && shouldSkip )
					{
						currentEntity.SetInput( EntityInput.SkipTurn( currentEntity ) );
					}
				}
			}

			tmpNewTurns.Clear();
			tmpNewTurns = steps.GetNewSteps( tmpNewTurns );

			simulationSteps.AddRange( tmpNewTurns );

			return simulationSteps;
		}

		/// <summary>
		/// Picks the living entity that reaches full action points soonest and fast-forwards time
		/// to that moment. Time to full is (max − AP) × 1000 / recovery; ties go to the higher
		/// recovery, then to the lower turnOrderPriority. For example, with max 100, A at 40 with
		/// recovery 10 gives 6000 and B at 70 with recovery 5 gives 6000. A wins on recovery, every
		/// other living entity gains recovery × 60 / 10 (B gains 30 and reaches 100), and A is set
		/// to 100.
		/// </summary>
		public static Entity SelectNextEntity( List<Entity> entityList, AttributeDefinitions attributeDefinitions )
		{
			// The list must not be empty. A dead first entry is replaced by the next entry
			// examined.
			Entity fasterEntity = entityList[0];
			for( int i = 1; i < entityList.Count; i++ )
			{
				if( !fasterEntity.Alive )
				{
					fasterEntity = entityList[i];
					continue;
				}

				if( !entityList[i].Alive ) continue;

				// Scaling by 1000 in long keeps three decimal places through the integer division,
				// so close times are still told apart.
				long t1 = ( attributeDefinitions.ActionPointsAttribute.maxValue - fasterEntity.ActionPoints ) * 1000L / fasterEntity.ActionPointsRecovery;
				long t2 = ( attributeDefinitions.ActionPointsAttribute.maxValue - entityList[i].ActionPoints ) * 1000L / entityList[i].ActionPointsRecovery;

				if( t2 < t1 || (t2 == t1 && entityList[i].ActionPointsRecovery > fasterEntity.ActionPointsRecovery || ( t2 == t1 && entityList[i].ActionPointsRecovery == fasterEntity.ActionPointsRecovery && entityList[i].turnOrderPriority < fasterEntity.turnOrderPriority ) ) )
				{
					fasterEntity = entityList[i];
				}
			}

			// This is the AP the winner lacks. If the winner is already full, no one advances;
			// otherwise the others gain AP in proportion to their recovery, truncated by integer
			// division.
			int timeToMax = attributeDefinitions.ActionPointsAttribute.maxValue - fasterEntity.ActionPoints;
			if( timeToMax != 0 )
			{
				for( int i = 0; i < entityList.Count; i++ )
				{
					if( entityList[i] == fasterEntity || !entityList[i].Alive ) continue;

					entityList[i].
						ModifyAttributeValue( attributeDefinitions.ActionPointsAttribute, 
							entityList[i].ActionPointsRecovery * timeToMax /
							fasterEntity.ActionPointsRecovery );
				}

				fasterEntity.SetAttributeValue( attributeDefinitions.ActionPointsAttribute,
											   attributeDefinitions.ActionPointsAttribute.maxValue );
			}

			return fasterEntity;
		}

		public void ResetEntitiesActionPoints()
		{
			for( int i = 0; i < entities.Count; i++ )
			{
				entities[i].SetAttributeValue( attributeDefinitions.ActionPointsAttribute,
											  attributeDefinitions.ActionPointsAttribute.defaultValue );
			}
		}

		/// <summary>
		/// Calls OnKilled for every kill step logged after lastStep, then repeats for any kills
		/// those calls logged, so chains of deaths are handled in order. Only steps still in the
		/// undrained log are seen, and a null lastStep scans the whole log.
		/// </summary>
		public void ReactToAnyEntityKilledAfterStep( SimulationStep lastStep )
		{
			var killedSteps = steps.GetSimulationStepsOfType<SimulationStepEntityKilled>( lastStep );

			// Caps the chain at 99 rounds so a kill and revive cycle can't loop forever. Reaching
			// the cap is logged.
			int c = 99;
			while( killedSteps != null && killedSteps.Count > 0 && c-- > 0 )
			{
				for( int i = 0; i < killedSteps.Count; i++ )
				{
					killedSteps[i].entity.OnKilled();
					lastStep = killedSteps[i];
				}

				killedSteps = steps.GetSimulationStepsOfType<SimulationStepEntityKilled>( lastStep );
			}

			if( c <= 0 )
			{
				SimulationLog.Error( "ReactToAnyEntityKilledAfterStep() ran out of iteration, there must be a revive / killed loop somewhere!!" );
			}
		}

		/// <summary>
		/// Clears currentEntity so no further input is resolved, and records the winner in both
		/// endStats and the step log.
		/// </summary>
		void EndSimulation( EntityTeam winner )
		{
			ended = true;
			currentEntity = null;

			endStats.WinningTeam = winner;

			steps.RegisterSimulationEnded( winner );
		}
	}
}
