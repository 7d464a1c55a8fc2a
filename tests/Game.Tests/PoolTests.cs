/*
 * Builds prefabs through UnityPlayer and checks pooling at two levels. The first test puts a Pool
 * under PoolManager, then retrieves, returns and retrieves again to show that returned objects are
 * deactivated, reparented and handed out again, and that an empty pool makes a new object. The
 * second test gets effects and blob shadows from EffectsFactory, runs frames until they give
 * themselves back, and checks that later requests reuse them.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PoolTests
{
	/// <summary>
	/// Counts listener callbacks, so the test can check that returning an object twice notifies
	/// only once.
	/// </summary>
	class CountingListener : PoolGameObjectListener
	{
		public int retrieved;
		public int returned;

		public void OnRetrieve(PoolGameObject go) { retrieved++; }
		public void OnReturn(PoolGameObject go) { returned++; }
	}

	[Fact]
	public void PoolHandsOutTakesBackAndGrowsWhenEmpty()
	{
		UnityPlayer.Reset();
		GameObject prefab = UnityPlayer.BuildPrefab("HeroGUI", null, root => { });
		GameObject poolObject = new GameObject("HeroGUIPool");
		// The pool's object is placed under PoolManager's transform, and the later GetPool call
		// for "HeroGUI" depends on that.
		poolObject.transform.SetParent(PoolManager.Instance.transform);
		poolObject.AddComponent<Pool>().prefab = prefab;

		Pool pool = PoolManager.Instance.GetPool("HeroGUI");
		PoolGameObject first = pool.Retrieve();
		PoolGameObject second = pool.Retrieve();
		CountingListener listener = new CountingListener();
		first.AddListener(listener);
		first.Return();
		// The second Return on an object that is already back in the pool is expected to do
		// nothing; the returned count stays at 1.
		first.Return();

		Assert.NotSame(first, second);
		Assert.False(first.gameObject.activeSelf);
		Assert.Same(pool.transform, first.transform.parent);
		Assert.Equal(1, listener.returned);

		Assert.Same(first, pool.Retrieve());
		Assert.True(first.gameObject.activeSelf);
		Assert.Equal(1, listener.retrieved);
		// The pool has no free object left here, because first and second are both out, so this
		// Retrieve must make a new one.
		Assert.NotSame(first, pool.Retrieve());
		Assert.Null(PoolManager.Instance.GetPool("Missing"));
	}

	[Fact]
	public void EffectsGoBackToTheirPoolsOnceDone()
	{
		UnityPlayer.Reset();
		GameObject shadowPrefab = UnityPlayer.BuildPrefab("BlobShadow", null, root => root.AddComponent<BlobShadow>());
		UnityPlayer.BuildPrefab("Hit", EffectsFactory.EFFECTS_PATH + "/Hit", root =>
		{
			root.AddComponent<PoolableParticles>();
			root.AddComponent<ParticleSystem>();
		});
		GameObject factoryObject = new GameObject("EffectsFactory");
		// The object stays inactive while the shadow prefab is assigned, so the factory's Unity
		// start-up callbacks only run once the field is set.
		factoryObject.SetActive(false);
		EffectsFactory factory = factoryObject.AddComponent<EffectsFactory>();
		factory.blobShadowPrefab = shadowPrefab.GetComponent<BlobShadow>();
		factoryObject.SetActive(true);

		PoolableParticles hit = factory.GetEffect("Hit");
		BlobShadow shadow1 = factory.GetBlobShadow();
		BlobShadow shadow2 = factory.GetBlobShadow();
		Assert.NotSame(shadow1, shadow2);
		Assert.True(hit.gameObject.activeSelf);

		// A shadow with nothing to follow gives itself back; the hit effect when its particles are done.
		UnityPlayer.RunFrames(1);
		Assert.False(shadow1.gameObject.activeSelf);
		Assert.True(hit.gameObject.activeSelf);
		Assert.True(UnityPlayer.RunUntil(() => !hit.gameObject.activeSelf, 600));

		Assert.Same(hit, factory.GetEffect("Hit"));
		BlobShadow again = factory.GetBlobShadow();
		// Both shadows have been returned by now, so the test accepts either one rather than
		// depend on the order the pool reuses them.
		Assert.True(again == shadow1 || again == shadow2);
	}
}
