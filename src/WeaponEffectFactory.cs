/*
 * Lazily creates one particle pool per weapon effect id, loading the prefab from Resources at
 * resourcesPath/effectID the first time the id is asked for, then places the retrieved effect.
 * Null or empty ids, and ids with no prefab, yield null.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponEffectFactory : MonoBehaviour
{
	Dictionary<string, ExtendablePool<PoolableParticles>> poolMap = new Dictionary<string, ExtendablePool<PoolableParticles>>();

	public string resourcesPath;

	private PoolableParticles InstantiatePrefab(string effectID)
	{
		var go = Resources.Load<PoolableParticles>(resourcesPath + "/" + effectID) ;
		if (go)
		{
			ExtendablePool<PoolableParticles> effectPool = new ExtendablePool<PoolableParticles>(go, transform);
			effectPool.SetInitialSize(1);
			poolMap[effectID] = effectPool;

			return effectPool.Retrieve();
		}
		else return null;
	}

	public PoolableParticles GetWeaponEffect(string effectID, Vector3 position, Quaternion rot)
	{
		if (string.IsNullOrEmpty(effectID))
		{
			return null;
		}
		ExtendablePool<PoolableParticles> pool = null;
		PoolableParticles effect = null;
		// A failed load is not recorded, so each later request for that id calls Resources.Load
		// again.
		if( poolMap.TryGetValue(effectID, out pool))
		{
			effect = pool.Retrieve();
		}
		else
		{
			effect = InstantiatePrefab(effectID);
		}
		if (effect)
		{
			effect.transform.position = position;
			effect.transform.rotation = rot;
		}
		return effect;	
	}
}
