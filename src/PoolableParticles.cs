using UnityEngine;

/// <summary>
/// A particle effect kept in an ExtendablePool: handed out, it plays its particle systems and gives
/// itself back once the longest of them has run its duration.
/// </summary>
public class PoolableParticles : MonoBehaviour, PoolableObject<PoolableParticles>
{
	private ExtendablePool<PoolableParticles> pool;
	private ParticleSystem[] particleSystems;
	private float duration;
	private float time;

	public void OnRetrieve(ExtendablePool<PoolableParticles> pool)
	{
		this.pool = pool;

		particleSystems = GetComponentsInChildren<ParticleSystem>(true);
		duration = 0f;
		for (int i = 0; i < particleSystems.Length; i++)
		{
			particleSystems[i].Play(false);
			duration = Mathf.Max(duration, particleSystems[i].duration);
		}
		time = 0f;
	}

	public void OnReturn()
	{
		for (int i = 0; i < particleSystems.Length; i++)
		{
			if (particleSystems[i])
			{
				particleSystems[i].Stop();
				particleSystems[i].Clear();
			}
		}
	}

	/// <summary>
	/// Runs on game time, so effects slow down and speed up with the battle.
	/// </summary>
	public void Update()
	{
		if (pool == null)
		{
			return;
		}

		time += Time.deltaTime;
		if (time >= duration)
		{
			pool.Return(this);
		}
	}
}
