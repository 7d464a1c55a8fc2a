using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one prefab, kept to be used again. Retrieve hands out a free copy, or makes a new one
/// when none is free; a copy given back is deactivated and kept under the pool.
/// </summary>
public class Pool : MonoBehaviour
{
	public GameObject prefab;

	private readonly List<PoolGameObject> freeObjects = new List<PoolGameObject>();

	/// <summary>
	/// The object comes active, under the pool until the caller moves it.
	/// </summary>
	public PoolGameObject Retrieve()
	{
		PoolGameObject poolObject = null;
		while (!poolObject && freeObjects.Count > 0)
		{
			poolObject = freeObjects[freeObjects.Count - 1];
			freeObjects.RemoveAt(freeObjects.Count - 1);
		}

		if (!poolObject)
		{
			if (!prefab)
			{
				Debug.LogError("Pool " + name + " has no prefab", this);
				return null;
			}

			GameObject go = Instantiate(prefab);
			go.name = prefab.name;
			go.transform.SetParent(transform, false);
			poolObject = go.GetComponent<PoolGameObject>();
			if (!poolObject)
			{
				poolObject = go.AddComponent<PoolGameObject>();
			}
		}

		poolObject.gameObject.SetActive(true);
		poolObject.OnRetrieve(this);
		return poolObject;
	}

	/// <summary>
	/// Giving back an object that is already back changes nothing.
	/// </summary>
	public void Return(PoolGameObject poolObject)
	{
		if (freeObjects.Contains(poolObject))
		{
			return;
		}

		poolObject.OnReturn();
		poolObject.gameObject.SetActive(false);
		poolObject.transform.SetParent(transform, false);
		freeObjects.Add(poolObject);
	}
}
