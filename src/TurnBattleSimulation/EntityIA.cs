/*
 * Picks a turn for a computer-controlled entity. GetSkillToUse filters usable skills and tries a
 * heal skill, then a dispel skill, each only if a fitting target exists, before falling back to a
 * random skill of any other category. GetTargetForSkill then picks a target by category.
 * GetIAInput turns the result into a skip-turn or use-skill input, widening to extra random
 * targets when the skill allows more than one. Every target check runs over the entity list of the
 * entity's simulation and the skill's target team.
 */
using System.Collections.Generic;

namespace TurnBattleSimulation
{
	public class EntityIA
	{
		public EntityIA()
		{
		}
		
		/// <summary>
		/// Builds the candidate pool from the skill's target team (Self adds only the entity
		/// itself), then draws without replacement until MaxTargetCount is reached or the pool is
		/// empty. A forced entity is placed first and counts toward the limit even if it was not in
		/// the pool; e.g. MaxTargetCount 3 with forced A and pool {A, B, C, D} returns A followed
		/// by two of B, C, D.
		/// </summary>
		public static List< Entity > GetMultipleRandomTargets( Entity entity, EntitySkill skill, Random random, Entity forcedEntity = null )
		{
			List< Entity > validTargets = new List< Entity >();
			List< Entity > targetEntities = new List< Entity >();
			
			if ( entity.Alive && skill.TargetTeam == EntitySkillTargetTeam.Self && entity.IsValidTarget )
			{
				validTargets.Add( entity );
			}

			for ( int j = 0; j < entity.Simulation.Entities.Count; ++j )
			{
				if ( entity.Simulation.Entities[ j ].Alive && entity.Simulation.Entities[ j ].IsValidTarget )
				{
					if ( ( skill.TargetTeam == EntitySkillTargetTeam.Team && entity.Simulation.Entities[ j ].Team == entity.Team ) || ( skill.TargetTeam == EntitySkillTargetTeam.OpponentTeam && entity.Simulation.Entities[ j ].Team != entity.Team ) )
					{
						validTargets.Add( entity.Simulation.Entities[ j ] );
					}
				}
			}
			
			int maxTargets = skill.MaxTargetCount;
			if ( forcedEntity != null )
			{
				targetEntities.Add( forcedEntity );
				// Removing the forced entity keeps it from being drawn a second time.
				validTargets.Remove( forcedEntity );
				--maxTargets;
			}
			for ( int j = 0; j < maxTargets && validTargets.Count > 0; ++j )
			{
				int index = random.Range( 0, validTargets.Count );
				Entity selectedTarget = validTargets[ index ];
				validTargets.Remove( selectedTarget );
				targetEntities.Add( selectedTarget );
			}
			
			return targetEntities;
		}
		
		public static EntityInput GetIAInput( Entity entity, Random random )
		{
			EntityInput input = null;
			
			Entity target = null;
			EntitySkill skillToUse = GetSkillToUse( entity, random, out target );
			
			if ( skillToUse == null ) 
			{
				//ia doesn't have any skill to use, skip turn
				return EntityInput.SkipTurn( entity );
			}
			else if ( target == null )
			{
				//ia couldn't determine a proper target, skip turn
				return EntityInput.SkipTurn( entity );
			}
			else
			{
				// The single chosen target is passed as the forced entity, so it stays first in
				// the target array.
				if ( skillToUse.MaxTargetCount > 1 )
				{
					List< Entity > targetEntities = GetMultipleRandomTargets( entity, skillToUse, random, target );
					input = EntityInput.UseSkill( entity, skillToUse, targetEntities.ToArray() );
				}
				else
				{
					input = EntityInput.UseSkill( entity, skillToUse, target );
				}
			}

			return input;
		}
		
		public static EntitySkill GetSkillToUse( Entity entity, Random random, out Entity target )
		{
			List< EntitySkill > availableSkills = new List< EntitySkill >();
			for ( int i = 0; i < entity.Skills.Count; ++i )
			{
				// CanBeUsed already covers passivity, cooldown, action points and silence.
				if ( entity.Skills[ i ].CanBeUsed )
				{
					availableSkills.Add( entity.Skills[ i ] );
				}
			}

			// Only the first heal skill in list order is tried; if it finds no target the search
			// moves on to dispel rather than trying another heal skill.
			EntitySkill healSkill = GetSkillForType( SkillCategory.Heal, availableSkills );
			if ( healSkill != null )
			{
				Entity healTarget = GetTargetForSkill( entity, healSkill, random );
				if ( healTarget != null )
				{
					target = healTarget;
					return healSkill;
				}
			}

			EntitySkill dispelSkill = GetSkillForType( SkillCategory.Dispel, availableSkills );
			if ( dispelSkill != null )
			{
				Entity dispelTarget = GetTargetForSkill( entity, dispelSkill, random );
				if ( dispelTarget != null )
				{
					target = dispelTarget;
					return dispelSkill;
				}
			}

			// Heal and dispel skills are excluded here, so an entity whose only usable skills are
			// heals with nobody to heal ends up with no skill and skips its turn.
			List< SkillCategory > categoriesToIgnore = new List< SkillCategory >() { SkillCategory.Heal, SkillCategory.Dispel };
			EntitySkill randomAttackSkill = GetRandomSkill( availableSkills, categoriesToIgnore, random );

			if ( randomAttackSkill != null )
			{
				target = GetTargetForSkill( entity, randomAttackSkill, random );
			}
			else
			{
				target = null;
			}
			
			return randomAttackSkill;
		}

		public static EntitySkill GetRandomSkill( List< EntitySkill > availableSkills, List< SkillCategory > categoriesToIgnore, Random random )
		{
			List< EntitySkill > potentialSkills = new List< EntitySkill >();
			for ( int i = 0; i < availableSkills.Count; ++i )
			{
				if ( categoriesToIgnore != null && !categoriesToIgnore.Contains( availableSkills[ i ].Category ) )
				{
					potentialSkills.Add( availableSkills[ i ] );
				}
			}
			if ( potentialSkills.Count > 0 )
			{
				// Each remaining skill has the same chance of being chosen.
				return potentialSkills[ random.Range( 0, potentialSkills.Count ) ];
			}

			return null;
		}
		
		/// <summary>
		/// Returns the first skill of the category in list order, or null.
		/// </summary>
		public static EntitySkill GetSkillForType( SkillCategory category, List< EntitySkill > availableSkills )
		{
			for ( int i = 0; i < availableSkills.Count; ++i )
			{
				if ( availableSkills[ i ].Category == category )
				{
					return availableSkills[ i ];
				}
			}
			return null;
		}
		
		public static Entity GetTargetForSkill( Entity entity, EntitySkill skill, Random random )
		{
			switch ( skill.Category )
			{
				case SkillCategory.Heal: return GetHealingTarget( entity, skill, random );
				case SkillCategory.Dispel: return GetDispelTarget( entity, skill, random );
				case SkillCategory.Attack: return GetAttackTarget( entity, skill, random );
				// Buff, Disable and any other category get a random valid target.
				default: return GetRandomTarget( entity, skill, random );
			}
		}
		
		public static Entity GetRandomTarget( Entity entity, EntitySkill skill, Random random )
		{
			List<Entity> validTargets = new List< Entity >();

			for ( int j = 0; j < entity.Simulation.Entities.Count; ++j )
			{
				if ( ValidateTarget( entity, entity.Simulation.Entities[ j ], skill ) )
				{
					validTargets.Add( entity.Simulation.Entities[ j ] );
				}
			}

			if ( validTargets.Count == 0 )
			{
				return null;
			}

			return validTargets[ random.Range( 0, validTargets.Count ) ];
		}

		public static Entity GetHealingTarget( Entity entity, EntitySkill skill, Random random )
		{
			List< Entity > validTargets = new List< Entity >();
			// Only targets at or below half their maximum health qualify, using integer division:
			// MaxHealth 75 gives 75 * 50 / 100 = 37, so Health must be 37 or less. Entities
			// flagged CannotBeHealed are skipped.
			int hpThreshold = 50;
			for ( int j = 0; j < entity.Simulation.Entities.Count; ++j )
			{
				if ( ValidateTarget( entity, entity.Simulation.Entities[ j ], skill ) )
				{
					if ( entity.Simulation.Entities[ j ].Health <= ( entity.Simulation.Entities[ j ].MaxHealth * hpThreshold / 100 ) )
					{
						if ( ! entity.Simulation.Entities[ j ].CannotBeHealed )
						{
							validTargets.Add( entity.Simulation.Entities[ j ] );
						}
					}
				}
			}

			if ( validTargets.Count == 0 )
			{
				return null;
			}

			Entity lowest = validTargets[ 0 ];
			for ( int i = 1; i < validTargets.Count; ++i )
			{
				// Compares Health/MaxHealth ratios by cross-multiplying, avoiding integer
				// division; e.g. 20/100 against 15/50 gives 15 * 100 = 1500, not below 20 * 50 =
				// 1000, so 20/100 stays the lowest. Ties keep the earlier entity.
				if ( ( validTargets[ i ].Health * lowest.MaxHealth) < (lowest.Health * validTargets[ i ].MaxHealth ) )
				{
					lowest = validTargets[ i ];
				}
			}
			return lowest;
		}

		public static Entity GetDispelTarget( Entity entity, EntitySkill skill, Random random )
		{
			List< Entity > validTargets = new List< Entity >();

			for ( int j = 0; j < entity.Simulation.Entities.Count; ++j )
			{
				if ( ValidateTarget( entity, entity.Simulation.Entities[ j ], skill ) )
				{
					// An entity qualifies once it carries any effect cast by the other team;
					// effects without a caster are ignored, and the break keeps each entity from
					// being added more than once.
					foreach ( EntityEffect effect in entity.Simulation.Entities[ j ].Effects )
					{
						if ( effect.Caster != null && effect.Caster.Team != entity.Team )
						{
							validTargets.Add( entity.Simulation.Entities[ j ] );
							break;
						}
					}
				}
			}

			if ( validTargets.Count == 0 )
			{
				return null;
			}

			return validTargets[ random.Range( 0, validTargets.Count ) ];
		}

		public static Entity GetAttackTarget( Entity entity, EntitySkill skill, Random random )
		{
			List< Entity > validTargetsTemp = new List< Entity >();
			List< Entity > validTargets = new List< Entity >();

			for ( int j = 0; j < entity.Simulation.Entities.Count; ++j )
			{
				if ( ValidateTarget( entity, entity.Simulation.Entities[ j ], skill ) )
				{
					validTargetsTemp.Add( entity.Simulation.Entities[ j ] );
				}
			}
			
			// First choice is a target the attacker could kill now: with Damage 40 and a final
			// damage percent of 150, 40 * 150 / 100 = 60, so any target at 60 health or less
			// qualifies.
			for ( int i = 0; i < validTargetsTemp.Count; ++i )
			{
				if ( validTargetsTemp[ i ].Health <= entity.Damage * Entity.GetFinalDamagePercent( entity, validTargetsTemp[ i ], false, entity.Simulation.AttributeDefinitions, false, false ) / 100 )
				{
					validTargets.Add( validTargetsTemp[ i ] );
				}
			}

			// Each later tier runs only if every earlier tier found nothing: at or below 30% of
			// maximum health, then targets of the faction the attacker is good against, then
			// targets whose faction is not good against the attacker, then every valid target.
			if ( validTargets.Count == 0 )
			{
				int hpThreshold = 30;
				for ( int i = 0; i < validTargetsTemp.Count; ++i )
				{
					if ( validTargetsTemp[ i ].Health <= ( validTargetsTemp[ i ].MaxHealth * hpThreshold / 100 ) )
					{
						validTargets.Add( validTargetsTemp[ i ] );
					}
				}
			}

			if ( validTargets.Count == 0 )
			{
				for ( int i = 0; i < validTargetsTemp.Count; ++i )
				{
					if ( entity.FactionEntry.GoodAgainst == validTargetsTemp[ i ].FactionEntry.Id )
					{
						validTargets.Add( validTargetsTemp[ i ] );
					}
				}
			}

			if ( validTargets.Count == 0 )
			{
				for ( int i = 0; i < validTargetsTemp.Count; ++i )
				{
					if ( validTargetsTemp[ i ].FactionEntry.GoodAgainst != entity.FactionEntry.Id )
					{
						validTargets.Add( validTargetsTemp[ i ] );
					}
				}
			}

			if ( validTargets.Count == 0 )
			{
				validTargets = validTargetsTemp;
			}
			
			if ( validTargets.Count == 0 )
			{
				return null;
			}

			// Within the chosen tier the lowest health ratio wins, using the same cross-multiplied
			// comparison as the healing choice.
			Entity lowest = validTargets[ 0 ];
			for ( int i = 1; i < validTargets.Count; ++i )
			{
				if ( ( validTargets[ i ].Health * lowest.MaxHealth) < (lowest.Health * validTargets[ i ].MaxHealth ) )
				{
					lowest = validTargets[ i ];
				}
			}
			return lowest;
		}
		
		public static bool ValidateTarget( Entity entity, Entity targetEntity, EntitySkill skill )
		{
			// Requires a living, valid target whose team relation matches the skill: same team,
			// other team, or the entity itself for Self.
			return targetEntity.IsAliveAndValidTarget &&
			       ( ( skill.TargetTeam == EntitySkillTargetTeam.Team && targetEntity.Team == entity.Team ) ||
			         ( skill.TargetTeam == EntitySkillTargetTeam.OpponentTeam && targetEntity.Team != entity.Team ) ||
			         ( skill.TargetTeam == EntitySkillTargetTeam.Self && targetEntity == entity ) );
		}
	}
}
