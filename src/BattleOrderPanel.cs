/*
 * Shows a vertical column of portraits that predicts which entities act next. UpdateOrder runs
 * throwaway copies of the living entities through the simulation's selector to get the upcoming
 * turns. If portraits are already on screen, it first raises the fade overlay. Update then swaps
 * in the new portraits once that fade finishes and lowers the overlay again. With none or one
 * portrait shown, the swap happens at once. Portrait objects come from a pool and are returned on
 * every rebuild.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TurnBattleSimulation;

public class BattleOrderPanel : MonoBehaviour
{

	public GameObject battleOrderPortraitPrefab;
	public float portraitHeight;

	public int portraitsAmount = 6;
	public float fadeDuration = 0.25f;

	private Pool battleOrderPortraitPool;

	private List<BattleOrderPortrait> portraits = new List<BattleOrderPortrait>();

	private List<Entity> entitiesToShow;

	private CounterTimer fadeInTimer;
	private CounterTimer fadeOutTimer;

	public void Awake()
	{
		battleOrderPortraitPool = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(battleOrderPortraitPrefab.name);
	}

	public void UpdateOrder(Simulation simulation)
	{
		entitiesToShow = SimulateOrder(simulation.Entities, simulation);
		// With zero or one portrait there is nothing worth fading, so the first fill skips the
		// fade.
		if (portraits.Count > 1)
		{
			HideEntities();
		}
		else
		{
			ShowEntities(entitiesToShow);
		}
	}

	private List<Entity> SimulateOrder(List<Entity> entities, Simulation simulation)
	{
		// create a list of simulated entities
		List<Entity> simulatedEntities = new List<Entity>();
		// Dead entities are skipped; each copy carries avatar, team, action points, their recovery
		// and turn priority, so the prediction writes only to copies.
		for (int i = 0; i < entities.Count; i++)
		{
			Entity entity = entities[i];
			if (!entity.Alive)
			{
				continue;
			}

			// create a new simulation entity with default config
			EntityConfiguration config = new EntityConfiguration();
			config.avatarId = entity.AvatarId;
			config.team = entity.Team;
			config.startingValues.Add(new AttributeValue(simulation.AttributeDefinitions.ActionPointsRecoveryPerTurnAttribute, entity.ActionPointsRecovery));
			Entity simulatedEntity = new Entity(simulation as Simulation, config);
			simulatedEntity.SetAttributeValue(simulation.AttributeDefinitions.ActionPointsAttribute, entity.ActionPoints);
			simulatedEntity.turnOrderPriority = entity.turnOrderPriority;
			simulatedEntities.Add(simulatedEntity);
		}

		// calculate the upcomingEntities
		List<Entity> portraitsEntities = new List<Entity>();
		// Each pick has its action points set to zero before the next call, so the following
		// selection sees it as spent; the result holds portraitsAmount entries, six by default.
		for (int i = 0; i < portraitsAmount; i++)
		{
			Entity playingEntity = Simulation.SelectNextEntity(simulatedEntities, simulation.AttributeDefinitions);
			portraitsEntities.Add(playingEntity);
			playingEntity.SetAttributeValue(simulation.AttributeDefinitions.ActionPointsAttribute, 0);
		}

		// returned the simulated ones
		return portraitsEntities;
	}

	private void ShowEntities(List<Entity> entities)
	{
		Clear();
		for (int i = 0; i < entities.Count; i++)
		{
			BattleOrderPortrait battleOrderPortrait = battleOrderPortraitPool.Retrieve().GetComponent<BattleOrderPortrait>();
			portraits.Add(battleOrderPortrait);
			battleOrderPortrait.Init(entities[i]);
			battleOrderPortrait.ShowCurrentTurn(i == 0);

			battleOrderPortrait.transform.SetParent(this.transform);
			battleOrderPortrait.transform.localScale = Vector2.one;
			// Portraits stack downward: with portraitHeight 80, the third one (i = 2) sits at y =
			// -160; only the first shows the current-turn marker.
			battleOrderPortrait.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, i * -portraitHeight);
		}
		// Starting the fade-out timer makes Update lower the overlay over the freshly placed
		// portraits.
		fadeOutTimer = new CounterTimer(fadeDuration);
    }

    private void HideEntities()
	{
		// hide all
		fadeInTimer = new CounterTimer(fadeDuration);
    }

    public void Clear()
	{
		for (int i = 0; i < portraits.Count; i++)
		{
			portraits[i].GetComponent<PoolGameObject>().Return();
		}
		portraits.Clear();
	}

    public void Update()
    {
        // The fade-in branch takes priority; when it ends it rebuilds the portraits, which in turn
        // starts the fade-out.
        if (fadeInTimer != null)
        {
            if (!fadeInTimer.Finished)
            {
                fadeInTimer.Update(Time.deltaTime);
                UpdateAllFadeEffect(GUI3DTransitionUtils.CubicEaseOut(fadeInTimer.NormalizedTime, 1, 0, 1));
            }
            else
            {
                ShowEntities(entitiesToShow);
                fadeInTimer = null;
            }
        }
        else if (fadeOutTimer != null)
        {
            if (!fadeOutTimer.Finished)
            {
                fadeOutTimer.Update(Time.deltaTime);
                UpdateAllFadeEffect(1 - GUI3DTransitionUtils.CubicEaseIn(fadeOutTimer.NormalizedTime, 1, 0, 1));
            }
            else
            {
                fadeOutTimer = null;

            }
        }
    }

	private void UpdateAllFadeEffect(float val)
	{
		for (int i = 0; i < portraits.Count; i++)
		{
			portraits[i].UpdateFadeEffect(val);
		}
	}

}
