/*
 * Tracks the player's free vault rolls per server day. The daily counter counts as stale whenever
 * the last free roll happened before the current server day start.
 */
using System;
using System.Collections;

public class VaultProgressData
{
	private int LastFreeRollTime;
	private int RollsDoneToday;

	public VaultProgressData()
	{
	}

	public void Clear()
	{
		RollsDoneToday = 0;
		LastFreeRollTime = 0;
	}

	/// <summary>
	/// With a daily allowance of 3: a last roll before today's start returns 3 whatever
	/// RollsDoneToday holds; 2 rolls today returns 1; 4 rolls today returns 0 because of the
	/// Math.Max floor.
	/// </summary>
	public int GetFreeRollCount()
	{
		if (LastFreeRollTime < MonoBehaviorSingleton<GameServer>.Instance.GetServerDayStartTime())
		{
			return GameConstants.DailyFreeVaultRolls;
		}
		return Math.Max(GameConstants.DailyFreeVaultRolls - RollsDoneToday, 0);
	}

	public void ConsumeFreeRoll(int serverTime)
	{
		// This check reads the old LastFreeRollTime, so it has to run before that value is
		// overwritten below.
		if (LastFreeRollTime < MonoBehaviorSingleton<GameServer>.Instance.GetServerDayStartTime())
		{
			RollsDoneToday = 0;
		}

		RollsDoneToday++;
		LastFreeRollTime = serverTime;
	}

	public static VaultProgressData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}
		Hashtable json = (Hashtable)jsonObj;
		return new VaultProgressData
		{
			LastFreeRollTime = MiniJSONUtils.GetInt32(json, "LastFreeRollTime", 0),
			RollsDoneToday = MiniJSONUtils.GetInt32(json, "RollsDoneToday", 0)
		};
	}
}
