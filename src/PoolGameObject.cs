using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks an object handed out by a Pool; Return gives it back. Listeners on the object hear when it
/// is handed out and given back.
/// </summary>
public class PoolGameObject : MonoBehaviour
{
	private Pool pool;
	private readonly List<PoolGameObjectListener> listeners = new List<PoolGameObjectListener>();

	public void AddListener(PoolGameObjectListener listener)
	{
		if (!listeners.Contains(listener))
		{
			listeners.Add(listener);
		}
	}

	/// <summary>
	/// An object that came from no pool is destroyed instead.
	/// </summary>
	public void Return()
	{
		if (pool)
		{
			pool.Return(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	internal void OnRetrieve(Pool pool)
	{
		this.pool = pool;
		for (int i = 0; i < listeners.Count; i++)
		{
			listeners[i].OnRetrieve(this);
		}
	}

	internal void OnReturn()
	{
		for (int i = 0; i < listeners.Count; i++)
		{
			listeners[i].OnReturn(this);
		}
	}
}
