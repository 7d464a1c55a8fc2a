using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of a prefab component, made under a parent as they are needed. Retrieve activates a free
/// copy (or a new one) and tells it its pool; Return tells it, deactivates it and keeps it.
/// </summary>
public class ExtendablePool<T> where T : MonoBehaviour, PoolableObject<T>
{
	private readonly T prefab;
	private readonly Transform parent;
	private readonly List<T> freeObjects = new List<T>();
	private int count;

	public ExtendablePool(T prefab, Transform parent)
	{
		this.prefab = prefab;
		this.parent = parent;
	}

	/// <summary>
	/// Makes copies until the pool holds size of them; a pool already that big is left as it is.
	/// </summary>
	public void SetInitialSize(int size)
	{
		while (count < size)
		{
			T obj = Create();
			obj.gameObject.SetActive(false);
			freeObjects.Add(obj);
		}
	}

	public T Retrieve()
	{
		T obj = null;
		while (!obj && freeObjects.Count > 0)
		{
			obj = freeObjects[freeObjects.Count - 1];
			freeObjects.RemoveAt(freeObjects.Count - 1);
		}

		if (!obj)
		{
			obj = Create();
		}

		obj.gameObject.SetActive(true);
		obj.OnRetrieve(this);
		return obj;
	}

	/// <summary>
	/// Giving back an object that is already back changes nothing.
	/// </summary>
	public void Return(T obj)
	{
		if (freeObjects.Contains(obj))
		{
			return;
		}

		obj.OnReturn();
		obj.gameObject.SetActive(false);
		obj.transform.SetParent(parent, false);
		freeObjects.Add(obj);
	}

	private T Create()
	{
		T obj = Object.Instantiate(prefab);
		obj.name = prefab.name;
		obj.transform.SetParent(parent, false);
		count++;
		return obj;
	}
}
