/*
 * Hands out pooled prize GUI objects. Initialize only logs errors when a prefab lacks its expected
 * component. Each getter finds the pool registered under its prefab's name on first use and caches
 * it, then retrieves one pooled object per requested slot and returns its GUI component.
 * ReturnPoolObjects gives server prize objects back to their pool.
 */
using UnityEngine;

public class ServerPrizeGUIManager : MonoBehaviorSingleton<ServerPrizeGUIManager>
{
#region Editor fields
	public GameObject serverPrizeGUIPrefab;
	public GameObject rewardsPrizeGUIPrefab;
#endregion

#region privates
	private Pool serverPrizePool;
	private Pool rewardsPrizePool;
#endregion

	protected override void Initialize()
	{
		base.Initialize();
		// These checks only log an error; initialization carries on either way.
		if (!serverPrizeGUIPrefab.GetComponent(typeof(ServerPrizeGUI)))
		{
			Debug.LogError("No item of type " + typeof(ServerPrizeGUI) + " found in item " + serverPrizeGUIPrefab, this);
		}
		if(!rewardsPrizeGUIPrefab.GetComponent(typeof(DailyRewardsGUI)))
		{
			Debug.LogError("No item of type " + typeof(DailyRewardsGUI) + " found in item " + rewardsPrizeGUIPrefab, this);
		}

	}
	
	public ServerPrizeGUI[] GetServerPrizeGUI(int count)
	{
		// A count of zero returns an empty array and retrieves nothing from the pool.
		ServerPrizeGUI[] serverPrizeGUIs = new ServerPrizeGUI[count];
		if (!serverPrizePool)
		{
			// The pool is found by the prefab's name, so it must be registered under exactly that
			// name.
			serverPrizePool = MonoBehaviorSingleton<PoolManager>.Instance.GetPool( serverPrizeGUIPrefab.name );
			if (!serverPrizePool)
			{
				Debug.LogError("No pool with item " + serverPrizeGUIPrefab.name + " found", this);
			}
		}
		for (int i = 0; i < serverPrizeGUIs.Length; i++)
		{
			PoolGameObject go = serverPrizePool.Retrieve();
			serverPrizeGUIs[i] = go.GetComponent<ServerPrizeGUI>();
		}
		return serverPrizeGUIs;
	}

	/// <summary>
	/// Single-object form of the array getter, sharing the same cached pool.
	/// </summary>
	public ServerPrizeGUI GetServerPrizeGUI()
	{
		
		if (!serverPrizePool)
		{
			serverPrizePool = MonoBehaviorSingleton<PoolManager>.Instance.GetPool( serverPrizeGUIPrefab.name );
			if (!serverPrizePool)
			{
				Debug.LogError("No pool with item " + serverPrizeGUIPrefab.name + " found", this);
			}
		}		
		PoolGameObject go = serverPrizePool.Retrieve();
		return go.GetComponent<ServerPrizeGUI>();
	}

	/// <summary>
	/// Same flow as the server prize getter, but it uses the separate rewards pool and prefab.
	/// </summary>
	public DailyRewardsGUI[] GetRewardPrizeGUI(int count)
	{
		DailyRewardsGUI[] dailyRewardsGUIs = new DailyRewardsGUI[count];
		if (!rewardsPrizePool)
		{
			rewardsPrizePool = MonoBehaviorSingleton<PoolManager>.Instance.GetPool( rewardsPrizeGUIPrefab.name );
			if (!rewardsPrizePool)
			{
				Debug.LogError("No pool with item " + rewardsPrizeGUIPrefab.name + " found", this);
			}
		}
		for (int i = 0; i < dailyRewardsGUIs.Length; i++)
		{
			PoolGameObject go = rewardsPrizePool.Retrieve();
			dailyRewardsGUIs[i] = go.GetComponent<DailyRewardsGUI>();
		}
		return dailyRewardsGUIs;
	}
	
	public void ReturnPoolObjects(ServerPrizeGUI[] serverPrizeGUIs)
	{
		// A null array is ignored; otherwise each element must carry a PoolGameObject component.
		if (serverPrizeGUIs == null)
		{
			return;
		}
		for (int i = 0; i < serverPrizeGUIs.Length; i++)
		{
			serverPrizeGUIs[i].GetComponent<PoolGameObject>().Return();
		}
	}
}
