using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the pools set up under this object (each a Pool component on it or on a child) by the
/// name of their prefab.
/// </summary>
public class PoolManager : MonoBehaviorSingleton<PoolManager>
{
	private readonly Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

	/// <summary>
	/// Null, with an error logged, for a name no pool has.
	/// </summary>
	public Pool GetPool(string name)
	{
		Pool pool;
		if (pools.TryGetValue(name, out pool) && pool)
		{
			return pool;
		}

		// Pools added since the last look are found here.
		pools.Clear();
		Pool[] children = GetComponentsInChildren<Pool>(true);
		for (int i = 0; i < children.Length; i++)
		{
			if (children[i].prefab)
			{
				pools[children[i].prefab.name] = children[i];
			}
		}

		if (pools.TryGetValue(name, out pool))
		{
			return pool;
		}

		Debug.LogError("No pool for " + name);
		return null;
	}
}
