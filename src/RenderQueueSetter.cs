/*
 * Assigns consecutive render queue values to every renderer under the listed objects, in list
 * order and then hierarchy order. From the default start of 1000, five renderers get 1000 to 1004,
 * so later ones draw after earlier ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class RenderQueueSetter : MonoBehaviour
{
	public GameObject[] gameObjects;
	public int defaultStartingQueue = 1000;
	public void SetRenderQueue()
	{
		SetRenderQueue(defaultStartingQueue);
	}

	public void SetRenderQueue(int fromValue)
	{
		List<Renderer> renderers = new List<Renderer>();

		int queue = fromValue;
		for (int i = 0; i < gameObjects.Length; i++)
		{
			GameObject item = gameObjects[i];
			if(!item)
			{
				continue;
			}

			renderers.Clear();
			item.transform.GetComponentsInChildren(true, renderers);
			for (int j = 0; j < renderers.Count; j++)
			{
				renderers[j].material.renderQueue = queue++;
			}
		}
	}
}
