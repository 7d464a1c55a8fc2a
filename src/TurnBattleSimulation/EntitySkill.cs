/*
 * Runs one skill owned by an entity, built from a configuration that supplies targeting,
 * cooldowns, action point cost, attack count and script programs. The constructor resolves three
 * script hooks in every program into lists aligned with scriptPrograms by index, and Use and
 * OnEntityKilled walk those lists in step with the programs. Use opens a skill-used step on the
 * simulation, then for each target and attack opens an action group, runs the scripts, applies
 * what the group holds and closes it, before closing the step, letting a countering target answer,
 * and finally letting the simulation react to kills. Cooldown, cost and attack count are read live
 * through the owner's attribute modifiers.
 */
using System.Collections.Generic;
using ScriptLanguage;
using ScriptLanguage.Shared;
using ScriptLanguage.VirtualMachine;
using UnityEngine;

namespace TurnBattleSimulation
{
	public class EntitySkill
	{
		/// <summary>
		/// Signature strings passed to FindFunction to locate the three hooks in each program.
		/// </summary>
		public const string SCRIPT_FUNCTION_NAME_ON_SKILL_ACTIVATED = "void#OnSkillActivated(Entity,Skill,Entity,Utils)";
		public const string SCRIPT_FUNCTION_NAME_ON_SKILL_COUNTER_ATTACK = "void#OnSkillCounterAttack(Entity,Skill,Entity,Utils)";
		public const string SCRIPT_FUNCTION_NAME_ON_ENTITY_KILLED = "void#OnEntityKilled(Entity,Skill,Utils)";
		
		private Entity entity;
		private string id;
		private EntitySkillTargetTeam targetTeam;
		private int maxTargetCount;
		private int waitingCooldown;
		private int level;
		private Stats stats;
		private ScriptEntitySkill scriptEntitySkill;
		/// <summary>
		/// Holds the base cooldown, action point cost and number of attacks; every read combines
		/// them with the owner's attribute modifiers.
		/// </summary>
		private AttributeValues attributeValues = new AttributeValues();
		private List< ProgramDefinition > scriptPrograms = new List< ProgramDefinition >();
		
		private List< Function > onSkillActivatedFunctions = new List< Function >();
		private List< Function > onSkillCounterAttackFunctions = new List< Function >();
		private List< Function > onEntityKilledFunctions = new List< Function >();
		
		private SkillCategory skillCategory;
		private SkillType skillType;
		
		private bool hasOnSkillActivatedFunctions;
		private bool hasOnEntityKilledFunctions;
		private bool hasOnSkillCounterAttackFunctions;
		
		
		public EntitySkill( Entity entity, EntitySkillConfiguration configuration )
		{
			this.entity = entity;
			this.id = configuration.id;
			this.targetTeam = configuration.targetTeam;
			this.maxTargetCount = configuration.maxTargetCount;
			this.skillType = configuration.skillType;
			this.skillCategory = configuration.skillCategory;
			this.scriptEntitySkill = new ScriptEntitySkill( this );
			this.stats = configuration.stats;
			this.level = configuration.level;
			
			attributeValues.SetAttributeValue( entity.Simulation.AttributeDefinitions.CooldownAttribute, configuration.cooldown );
			attributeValues.SetAttributeValue( entity.Simulation.AttributeDefinitions.ActionPointsCostAttribute, configuration.actionPointsCost );
			attributeValues.SetAttributeValue( entity.Simulation.AttributeDefinitions.NumberOfAttacksAttribute, configuration.numberOfAttacks );
			
			this.waitingCooldown = configuration.startingCooldown;
			
			// Keeps the configuration's own list in place of the empty one created by the field
			// initializer.
			this.scriptPrograms = configuration.scriptPrograms;
			for ( int i = 0; i < scriptPrograms.Count; ++i )
			{
				// A null program adds null entries, which keeps that alignment for later
				// programs.
				if ( scriptPrograms[ i ] != null )
				{
					Function onSkillActivatedFunction = scriptPrograms[ i ].FindFunction( SCRIPT_FUNCTION_NAME_ON_SKILL_ACTIVATED );
					onSkillActivatedFunctions.Add( onSkillActivatedFunction );
					if ( onSkillActivatedFunction != null )
					{
						hasOnSkillActivatedFunctions = true;
					}
					
					Function onSkillCounterAttackFunction = scriptPrograms[ i ].FindFunction( SCRIPT_FUNCTION_NAME_ON_SKILL_COUNTER_ATTACK );
					onSkillCounterAttackFunctions.Add( onSkillCounterAttackFunction );
					if ( onSkillCounterAttackFunction != null )
					{
						hasOnSkillCounterAttackFunctions = true;
					}
					
					Function onEntityKilledFunction = scriptPrograms[ i ].FindFunction( SCRIPT_FUNCTION_NAME_ON_ENTITY_KILLED );
					onEntityKilledFunctions.Add( onEntityKilledFunction );
					if ( onEntityKilledFunction != null )
					{
						hasOnEntityKilledFunctions = true;
					}
				}
				else
				{
					onSkillActivatedFunctions.Add( null );
					onSkillCounterAttackFunctions.Add( null );
					onEntityKilledFunctions.Add( null );
				}
			}
			// Passive skills need an activated or entity-killed hook and active skills an
			// activated hook; a missing hook is only logged and construction still completes. The
			// counterattack hook is never required.
			if ( IsPassive )
			{
				if ( !hasOnSkillActivatedFunctions && !hasOnEntityKilledFunctions )
				{
					Debug.LogError( "No skill active / entity killed related functions found in passive skill " + Id );
				}
			}
			else
			{
				if ( ! hasOnSkillActivatedFunctions )
				{
					Debug.LogError( "No skill active related functions found in active skill " + Id );
				}
			}
		}
		
		
		public string Id { get { return id; } }
		
		public EntitySkillTargetTeam TargetTeam { get { return targetTeam; } }
		
		public int MaxTargetCount { get { return maxTargetCount; } }
		
		public int Cooldown { get { return GetAttributeValue( entity.Simulation.AttributeDefinitions.CooldownAttribute ); } }
		
		public int WaitingCooldown { get { return waitingCooldown; } }

		public int Level { get { return level; } }

		public bool CanBeUsed
		{
			get
			{
				switch (skillCategory)
				{
					case SkillCategory.Attack: break;
					case SkillCategory.Buff: break;
					case SkillCategory.Heal: break;
					case SkillCategory.Disable: break;
					case SkillCategory.Dispel: break;
				}
				// Usable only when active, off cooldown and affordable; a silenced owner can still
				// use skills whose Cooldown is 1 or less, so a silenced entity cannot use a
				// cooldown-3 skill.
				return ( !IsPassive ) && WaitingCooldown == 0 && ( Entity.ActionPoints >= ActionPointsCost ) && ( !Entity.IsSilenced || Cooldown <= 1 );
			}
		}

		public Entity Entity { get { return entity; } }
		
		public int ActionPointsCost { get { return GetAttributeValue( entity.Simulation.AttributeDefinitions.ActionPointsCostAttribute ); } }
		
		public int NumberOfAttacks { get { return GetAttributeValue( entity.Simulation.AttributeDefinitions.NumberOfAttacksAttribute ); } }
		
		public bool IsPassive { get { return skillType == SkillType.Passive || skillType == SkillType.Leader; } }


		public Stats Stats
		{
			get { return stats; }
		}


		public ScriptEntitySkill ScriptEntitySkill
		{
			get { return scriptEntitySkill; }
		}

		public SkillCategory Category { get { return skillCategory; } }

		public bool HasOnSkillCounterAttackFunctions
		{
			get { return hasOnSkillCounterAttackFunctions; }
		}

		
		public int GetAttributeValue( Attribute attribute )
		{
			return attributeValues.GetAttributeValue( attribute, entity.AttributeModifiers );
		}

		
		public int GetStatValueOptional( string id, int defaultValue )
		{
			return stats.GetValueOptional( id, defaultValue );
		}

		public int GetStatValue( string id )
		{
			return stats.GetValue( id );
		}
		
		
		public void OnSelfTurnStarted()
		{
			// Counts down by one per call and stops at 0; after Use sets it to a Cooldown of 2,
			// two calls make the skill usable again.
			if ( waitingCooldown > 0 )
			{
				--waitingCooldown;
			}
		}

		
		public bool IsValidTarget( Entity target )
		{
			return  ( ( TargetTeam == EntitySkillTargetTeam.Self ) && ( target == entity ) ) ||
			        ( ( TargetTeam == EntitySkillTargetTeam.Team ) && ( target.Team == entity.Team ) ) ||
					( ( TargetTeam == EntitySkillTargetTeam.OpponentTeam ) && ( target.Team != entity.Team ) );
		}

		/// <summary>
		/// A counterattack or passive use costs no action points and leaves the cooldown as it is.
		/// Every target receives NumberOfAttacks separate attacks, each with its own action group.
		/// When called with counterattack true, counterattacker stays null, so a counterattack
		/// cannot trigger another one.
		/// </summary>
		public void Use( Entity[] targets, bool counterattack )
		{
			Entity counterattacker = null;
			
			if ( !counterattack && !IsPassive )
			{
				entity.ModifyAttributeValue( entity.Simulation.AttributeDefinitions.ActionPointsAttribute, -ActionPointsCost );
				waitingCooldown = Cooldown;
			}
			
			SimulationStep skillUsedStep = entity.Simulation.Steps.StartSkillUsed( entity, this, targets, counterattack );
			
			int numberOfAttacks = NumberOfAttacks;
			// Fixed before the loop: the counterattack hook runs only when this call is itself a
			// counterattack and some program has one; otherwise the activated hook runs, also for
			// counterattacks by skills without a counterattack hook. A counterattack detected
			// during the loop changes counterattack but not this choice.
			bool counterattackFunctionCalled = counterattack && hasOnSkillCounterAttackFunctions;
			
			for ( int i = 0; i < targets.Length; ++i )
			{
				for ( int j = 0; j < numberOfAttacks; ++j )
				{
					Entity target = targets[ i ];
					// The group opened here is read back after the scripts, so whatever it holds
					// then, including any wake-up action, is applied for this attack.
					EntityActions actions = entity.Simulation.Steps.StartActions();
					
					
					//Wake target up. This needs to be done before calling the scripts so that the effects still are in the target
					if ( target.IsSleep )
					{
						EntityAction wakeUp = new EntityAction( entity, target );
						for ( int k = 0; k < target.Effects.Count; ++k )
						{
							// Every effect with this id is queued for removal; the wake-up action
							// is added only when at least one was found.
							if ( target.Effects[ k ].Id == "sleep" )
							{
								wakeUp.EffectsToRemove.Add( target.Effects[ k ] );
							}
						}
						if ( wakeUp.EffectsToRemove.Count > 0 )
						{
							actions.Actions.Add( wakeUp );
						}
					}
					
					
					for ( int k = 0; k < scriptPrograms.Count; ++k )
					{
						Function scriptFunction;
						if ( counterattackFunctionCalled )
						{
							scriptFunction = onSkillCounterAttackFunctions[ k ];
						}
						else
						{
							scriptFunction = onSkillActivatedFunctions[ k ];
						}
						
						if ( scriptFunction != null )
						{
							ScriptLanguageUtils.CallFunction( scriptPrograms[ k ],
							                                  scriptFunction,
					                                          new Variable( entity.ScriptEntity ),
					                                          new Variable( scriptEntitySkill ),
					                                          new Variable( target.ScriptEntity ),
					                                          new Variable( entity.Simulation.ScriptUtils ) );
						}
					}
					
					for ( int k = 0; k < actions.Actions.Count; ++k )
					{
						EntityAction action = actions.Actions[ k ];
						// The last argument tells ApplyAction whether the action's target is on
						// the owner's team.
						EntityAction targetReaction = action.Target.ApplyAction( action, entity.Team == action.Target.Team );
						// Only the first reaction flagged as a counterattack is recorded, since
						// counterattack becomes true once one is found.
						if ( ! counterattack && ((targetReaction.Flags & EntityActionFlags.Counterattack) != 0) )
						{
							counterattack = true;
							counterattacker = action.Target;
						}
					}
					
					entity.Simulation.Steps.EndActions();
				}
			}
			
			entity.Simulation.Steps.EndSkillUsed();
			
			// The counterattack comes after the whole skill-used step has closed, and only if both
			// sides are still alive and the counterattacker is neither asleep nor stunned.
			if ( counterattack && counterattacker != null && entity.Alive && counterattacker.Alive && ! counterattacker.IsSleep && ! counterattacker.IsStunned  )
			{
				EntitySkill counterattackSkill = counterattacker.GetCounterAttackSkill();
				
				if ( counterattackSkill != null )
				{
					counterattackSkill.Use( new Entity[] { entity }, true );
				}
			}
			
			// Comes last, after any counterattack has finished.
			entity.Simulation.ReactToAnyEntityKilledAfterStep( skillUsedStep );
		}

		/// <summary>
		/// Does nothing for skills without an entity-killed hook. The hooks receive no target, the
		/// actions left in the group are applied without checking reactions for counterattacks, and
		/// the two steps close in reverse order of opening.
		/// </summary>
		public void OnEntityKilled()
		{
			if ( ! hasOnEntityKilledFunctions)
			{
				return;
			}
			
			entity.Simulation.Steps.StartEntityKilledReaction( entity );
			EntityActions actions = entity.Simulation.Steps.StartActions();

			
			for ( int i = 0; i < scriptPrograms.Count; ++i )
			{
				Function scriptFunction = onEntityKilledFunctions[ i ];
						
				if ( scriptFunction != null )
				{
					ScriptLanguageUtils.CallFunction( scriptPrograms[ i ],
					                                  scriptFunction,
					                                  new Variable( entity.ScriptEntity ),
					                                  new Variable( scriptEntitySkill ),
					                                  new Variable( entity.Simulation.ScriptUtils ) );
				}
			}
					
			for ( int i = 0; i < actions.Actions.Count; ++i )
			{
				EntityAction action = actions.Actions[ i ];
				action.Target.ApplyAction( action, entity.Team == action.Target.Team );
			}
					
			entity.Simulation.Steps.EndActions();
			entity.Simulation.Steps.EndEntityKilledReaction();
		}

		/// <summary>
		/// Scans the simulation's entity list once, starting at a random offset and wrapping round,
		/// and returns the first match; with 4 entities and offset 2 the order is 2, 3, 0, 1. Teams
		/// are compared against the entity passed in, not the owner, and for Self that entity is
		/// returned without any check.
		/// </summary>
		public Entity GetRandomTarget( Entity entity, Random random )
		{
			List< Entity > entities = entity.Simulation.Entities;
			int randomOffset = random.Range( 0, entities.Count );

			if ( ( targetTeam == EntitySkillTargetTeam.OpponentTeam ) )
			{
				for ( int i = 0; i < entities.Count; ++i )
				{
					Entity potentialTarget = entities[ ( i + randomOffset ) % entities.Count ];
					if ( potentialTarget.Team != entity.Team && potentialTarget.Alive && potentialTarget.IsValidTarget )
					{
						return potentialTarget;
					}
				}
			}
			else if ( targetTeam == EntitySkillTargetTeam.Team )
			{
				for ( int i = 0; i < entities.Count; ++i )
				{
					Entity potentialTarget = entities[ ( i + randomOffset ) % entities.Count ];
					if ( potentialTarget.Team == entity.Team && potentialTarget.Alive && potentialTarget.IsValidTarget )
					{
						return potentialTarget;
					}
				}
			} 
			else
			{
				return entity;
			}
			
			return null;
		}
	}
}
