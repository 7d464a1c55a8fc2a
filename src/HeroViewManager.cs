/*
 * Tracks hero views during battles. Each Update moves views whose entity is no longer alive from
 * the alive list to the dead list and records the last one moved. The dead list is then trimmed to
 * drop destroyed views and keep only the newest entries. Initialize or ClearHeroViews resets all
 * of this state.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroViewManager : MonoBehaviour 
{
	public const int MAX_SIMULTANEOUS_DEAD_AVATARS = 4;
	
	private List<HeroView> heroViews = new List<HeroView>();
	
	private List<HeroView> deadHeroes = new List<HeroView>();
	
	private HeroView lastDeadHero;
	
	/// <summary>
	/// Returns the list itself, not a copy, and it can still hold heroes that died since the last
	/// Update.
	/// </summary>
	public List<HeroView> AliveHeroViews
	{
		get
		{
			return heroViews;
		}
	}
	
	public List<HeroView> DeadHeroViews
	{
		get
		{
			return deadHeroes;
		}
	}
	
	public HeroView LastDeadHero
	{
		get
		{
			return lastDeadHero;
		}
	}
	
	public HeroViewManager()
	{
		
	}

	public void Initialize()
	{
		heroViews = new List<HeroView>();
		deadHeroes = new List<HeroView>();
		lastDeadHero = null;
	}
	
	public void AddAvatarView(HeroView heroView)
	{
		heroViews.Add(heroView);
	}
	
	public List<HeroView> GetAliveHeroesByTeam(TurnBattleSimulation.EntityTeam team)
	{
		List<HeroView> list = new List<HeroView>();
		
		for (int i = 0; i < heroViews.Count; i++)
		{
			// Reads Alive directly, so this also leaves out heroes that died since the last
			// Update.
			if (heroViews[i].Entity.Alive && heroViews[i].Entity.Team == team)
			{
				list.Add(heroViews[i]);
			}
		}
		
		return list;
	}

	public void ClearHeroViews()
	{		
		heroViews.Clear();
		deadHeroes.Clear();
		lastDeadHero = null;
	}

	public void Update()
	{
		// Walking backwards keeps RemoveAt from shifting indices not yet visited.
		for (int i = heroViews.Count - 1; i >= 0; i--)
		{
			if (!heroViews[i].Entity.Alive)
			{
				deadHeroes.Add(heroViews[i]);
				// Because the walk is backwards, when several die in the same frame this ends on
				// the lowest index.
				lastDeadHero = heroViews[i];
				heroViews.RemoveAt(i);
			}
		}
		
		// Drop dead heroes whose views are gone, and cap the rest so they don't get in the way
		// in case of many successive battles.
		for (int i = deadHeroes.Count - 1; i >= 0; i--)
		{
			// Unity's == null also matches HeroView objects that have been destroyed.
			if (deadHeroes[i] == null)
			{
				deadHeroes.RemoveAt(i);
			}
		}
		
		if (deadHeroes.Count > MAX_SIMULTANEOUS_DEAD_AVATARS)
		{
			// With 6 dead heroes the loop starts at 6-4-1=1 and removes indices 1 and 0, the
			// oldest, leaving the 4 newest.
			for (int i = deadHeroes.Count - MAX_SIMULTANEOUS_DEAD_AVATARS - 1; i >= 0; i--)
			{
				deadHeroes.RemoveAt(i);
			}
		}
	}
}
