/*
 * Describes one entity's turn decision: either skip the turn, leaving skill and targets null, or
 * use a skill on an array of targets, with the single-target form wrapping its target in a
 * one-element array.
 */
namespace TurnBattleSimulation
{
	public class EntityInput
	{
		public EntityInputType type;
		public Entity entity;
		public EntitySkill skill;
		public Entity[ ] targets;
		
		
		public EntityInput( Entity entity, EntityInputType type )
		{
			this.entity = entity;
			this.type = type;
		}

		public static EntityInput SkipTurn( Entity entity )
		{
			return new EntityInput( entity, EntityInputType.SkipTurn );
		}

		public static EntityInput UseSkill( Entity entity, EntitySkill skill, Entity target )
		{
			return UseSkill( entity, skill, new Entity[] { target } );
		}
		
		public static EntityInput UseSkill( Entity entity, EntitySkill skill, Entity[] targets )
		{
			EntityInput input = new EntityInput( entity, EntityInputType.UseSkill );
			input.skill = skill;
			input.targets = targets;
			return input;
		}
	}
}
