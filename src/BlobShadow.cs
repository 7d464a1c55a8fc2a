/*
 * Pooled blob shadow that follows a target's horizontal position at the height of a floor
 * reference and goes back to its pool when either transform is gone.
 */
using UnityEngine;

public class BlobShadow : MonoBehaviour, PoolableObject<BlobShadow>
{
	private Transform transformToFollow;
	private Transform floorTransformReference;
	private ExtendablePool<BlobShadow> pool;

	public void Initialize(Transform t, Transform floorTransformReference, int layer)
	{
		transformToFollow = t;
		this.floorTransformReference = floorTransformReference;
		LayerUtils.SetLayerRecursiveExplicit(gameObject, layer);
		if (!transformToFollow)
		{
			Debug.LogError("Blob shadow initialized with invalid transform!", this);
		}
	}

	public void Update()
	{
		if (transformToFollow && floorTransformReference)
		{
			// use the hierarchy up transform of the mesh to position the shadow below
			// y is always the tile we're in.
			transform.position = Vector3.Scale(transformToFollow.position, new Vector3(1f,0f,1f)) + Vector3.up * floorTransformReference.position.y;
			// Layers are re-synced each frame, so the shadow follows the target when the target
			// changes layer.
			if (transformToFollow.gameObject.layer != gameObject.layer)
			{
				LayerUtils.SetLayerRecursiveExplicit(gameObject, transformToFollow.gameObject.layer);
			}
		}
		else
		{
			// This relies on OnRetrieve having stored the pool, so the shadow must be taken from
			// an ExtendablePool before it updates without a target.
			pool.Return(this);
		}
	}

	public void OnRetrieve(ExtendablePool<BlobShadow> pool)
	{
		this.pool = pool;
	}

	public void OnReturn()
	{
	}
}
