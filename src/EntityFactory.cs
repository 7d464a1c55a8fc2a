/*
 * Builds a view for a simulation entity by looking up a hero from the shared hero factory.
 */
using UnityEngine;
using Entity = TurnBattleSimulation.Entity;

public class EntityFactory : MonoBehaviour 
{
    public EntityView	Build(Entity entity)
    {
		HeroView hero = HeroFactory.Instance.GetHero(entity.ModelId, entity.AvatarId);

		// When the lookup gives no hero, Init is skipped and that result is still returned.
		if (hero)
			hero.Init(entity);

		return hero;
    }
}
