using UnityEngine;

/// <summary>
/// Puts an object and all its children in one layer.
/// </summary>
public static class LayerUtils
{
	public static void SetLayerRecursive(this GameObject gameObject, LayerEnum layer)
	{
		SetLayerRecursiveExplicit(gameObject, (int)layer);
	}

	public static void SetLayerRecursiveExplicit(GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		Transform transform = gameObject.transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			SetLayerRecursiveExplicit(transform.GetChild(i).gameObject, layer);
		}
	}
}
