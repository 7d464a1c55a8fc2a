/*
 * Sorts squad capacity entries by CapacityLevel in OnInit into an array indexed by position. The
 * level lookup, the capacity search and the gem-cost sum all read that array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SquadCapacityLevelMasterList : MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>
{
	private SquadCapacityLevelEntry[] levels;

	public SquadCapacityLevelMasterList() : base("squadCapacityLevel")
	{

	}

	protected override void OnInit()
	{
		List<SquadCapacityLevelEntry> tempLevelsList = new List<SquadCapacityLevelEntry>(Entries);
        tempLevelsList.Sort(delegate(SquadCapacityLevelEntry x, SquadCapacityLevelEntry y)
        {
            return x.CapacityLevel - y.CapacityLevel;
        });

		levels = tempLevelsList.ToArray();
	}

	public SquadCapacityLevelEntry GetEntryByLevel(int capacityLevel)
	{
		if (capacityLevel < 0 || capacityLevel >= levels.Length)
		{
			return null;
		}

		return levels[capacityLevel];
	}

    /// <summary>
    /// Returns the first index whose Capacity is at least the request; for example, capacities 4, 6
    /// and 8 with a request of 5 give 1. Returns -1 when every capacity is below the request.
    /// </summary>
    public int GetLevelNeededForCapacity(int capacity)
    {
        for (int i = 0; i < levels.Length; i++)
        {
            if (capacity <= levels[i].Capacity)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Sums the gem prices of levels fromLevel through toLevel - 1; for example, 1 to 3 adds levels
    /// 1 and 2. It gives 0 when fromLevel is not below toLevel, and on a missing level it logs an
    /// error and returns the partial sum.
    /// </summary>
    public int GetGemsCostToUpgradeToLevel(int fromLevel, int toLevel)
    {
        int gemsCost = 0;
        for (int i = fromLevel; i < toLevel; i++)
        {
            SquadCapacityLevelEntry level = GetEntryByLevel(i);
            if (level == null)
            {
                Debug.LogError("Invalid level in GetGemsCostToUpgradeToLevel " + i);
                return gemsCost;
            }

            gemsCost += level.price.Gems;
        }

        return gemsCost;
    }
}
