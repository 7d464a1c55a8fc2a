/*
 * Pools particle effects and blob shadows. At singleton initialization it loads every
 * PoolableParticles prefab under Resources/Effects and makes one pool per prefab, keyed by the
 * prefab's GameObject name, plus one pool for blob shadows. Effects are then fetched by prefab, by
 * name or by faction, and unknown names yield null. A context-menu tool gives the common hit
 * effect to every character skill that has none.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectsFactory : MonoBehaviorSingleton<EffectsFactory>
{
	public BlobShadow blobShadowPrefab;

	public const string EFFECTS_PATH = "Effects";

	Dictionary<string, ExtendablePool<PoolableParticles>> poolMap = new Dictionary<string, ExtendablePool<PoolableParticles>>();
	private ExtendablePool<BlobShadow> blobShadowsPool;

	protected override void Initialize()
	{
		blobShadowsPool = new ExtendablePool<BlobShadow>(blobShadowPrefab, transform);
		PoolableParticles[] effects = Resources.LoadAll<PoolableParticles>(EFFECTS_PATH);
		for (int i = 0; i < effects.Length; i++)
		{
			ExtendablePool<PoolableParticles> effectPool = new ExtendablePool<PoolableParticles>(effects[i], transform);
			effectPool.SetInitialSize(1);
			// Prefabs that share a name map to one key, so the last one loaded replaces the
			// earlier pool.
			poolMap[effects[i].gameObject.name] = effectPool;
		}
	}

	public PoolableParticles GetEffect(PoolableParticles particlesPrefab)
	{
		// Lookup goes by the prefab's name, so only prefabs named like one loaded from the Effects
		// folder resolve.
		return GetEffect(particlesPrefab.name);
	}

	public PoolableParticles GetEffect(string effectID)
	{
		ExtendablePool<PoolableParticles> pool = null;
		PoolableParticles effect = null;
		// An unknown id returns null without logging; the positioned overload below is the one
		// that logs.
		if( poolMap.TryGetValue(effectID, out pool))
		{
			effect = pool.Retrieve();
		}
		return effect;
	}

	public PoolableParticles GetEffect(string effectID, Vector3 position, Quaternion rot) 
	{
		var effect = GetEffect(effectID);
		if (!effect)
		{
			Debug.LogError("GetEffect(): Effect not found: " + effectID);
			return null;
		}
		effect.transform.position = position;
		effect.transform.rotation = rot;
		return effect;	
	}

	public BlobShadow GetBlobShadow() 
	{
		return blobShadowsPool.Retrieve();	
	}

	public PoolableParticles GetMiniBossEffect(FactionEntry faction)
	{
		// Each of the five known faction ids maps to a fixed effect name; any other id returns
		// null without a lookup.
		switch(faction.Id)
		{
			case("blue"):
				return GetEffect("BlueMiniBossEffect");
			case("red"):
				return GetEffect("RedMiniBossEffect");
			case("green"):
				return GetEffect("GreenMiniBossEffect");
			case("light"):
				return GetEffect("LightMiniBossEffect");
			case("dark"):
				return GetEffect("DarkMiniBossEffect");
			default:
				return null;
		}
	}

	[ContextMenu("Process Heroes")]
	public void ProcessAllHeroes()
	{
		var avatars = Resources.LoadAll<AvatarViewInfo>("Characters");
		var commonHitEffect = Resources.Load<PoolableParticles>("Effects/Hits/CommonHit");
		for (int i = 0; i < avatars.Length; i++)
		{
			var avatar = avatars[i];
			for (int j = 0; j < avatar.skillsData.Length; j++)
			{
				var skill = avatar.skillsData[j];
				if (skill.hitEffectPrefab == null)
				{
					skill.hitEffectPrefab = commonHitEffect;
				}
				// The element is written back so the change sticks even if SkillData is a value
				// type and skill was a copy.
				avatar.skillsData[j] = skill;
			}
		}
	}
}
