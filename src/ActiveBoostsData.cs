/*
 * Tracks the player's timed boosts and turns them into XP and gold multipliers. Each entry stores
 * only a boost id and its times, so every query looks the entry up in the boost master list and
 * skips ids it cannot find. Callers pass the current server time to every method. ActivateBoost
 * removes expired entries first, while the count and multiplier getters only filter by activity
 * and remove nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActiveBoostsData
{
    public const int MAX_ACTIVE_BOOSTS = 10;

    /// <summary>
    /// May still hold expired entries until RemoveInactiveBoosts or ActivateBoost runs, and the
    /// public property hands out this same list rather than a copy.
    /// </summary>
    private List<ActiveBoostData> activeBoosts = new List<ActiveBoostData>();
    public List<ActiveBoostData> ActiveBoosts { get { return activeBoosts; } }

    /// <summary>
    /// Matching compares the catalog entries' type, amount and percent, not their ids, so two
    /// different ids with equal stats stack onto one entry. Example: a matching boost that expires
    /// at 1000, activated again at 500 with a 600-second duration, now expires at 1600 and no entry
    /// is added.
    /// </summary>
    public void ActivateBoost(BoostEntry boostEntryToActivate, int serverTime)
    {
        // Pruning first means an expired boost is replaced by a fresh one starting now, instead of
        // having its stale expiration extended.
        RemoveInactiveBoosts(serverTime);

        for (int i = 0; i < activeBoosts.Count; i++)
        {
            ActiveBoostData activeBoost = activeBoosts[i];
            BoostEntry boostEntry = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(activeBoost.BoostId);
            if (boostEntry == null)
                continue;

            if (boostEntry.BoostType == boostEntryToActivate.BoostType &&
                boostEntry.AttributeAmount == boostEntryToActivate.AttributeAmount &&
                boostEntry.AttributePercent == boostEntryToActivate.AttributePercent)
            {
                activeBoosts[i].ExpirationTime += boostEntryToActivate.Duration;
                return;
            }
        }

        activeBoosts.Add(new ActiveBoostData(boostEntryToActivate.Id, serverTime, serverTime + boostEntryToActivate.Duration));
    }

    public void DeactivateAllBoosts()
    {
        activeBoosts.Clear();
    }

    public void RemoveInactiveBoosts(int serverTime)
    {
        // Walks backwards so that RemoveAt does not shift an unvisited item into a slot the loop
        // has already passed.
        for (int i = activeBoosts.Count - 1; i >= 0; i--)
        {
            if (!activeBoosts[i].IsActive(serverTime))
            {
                activeBoosts.RemoveAt(i);
            }
        }
    }

    public int GetActiveBoostsCount(int serverTime)
    {
        int count = 0;
        for (int i = 0; i < activeBoosts.Count; i++)
        {
            if (activeBoosts[i].IsActive(serverTime))
            {
                count++;
            }
        }
        return count;
    }

    public int GetXpMultiplierPercent(int serverTime)
    {
        // The result starts at 100 for no bonus, and each active positive XP boost adds its
        // percent, so active boosts of 50 and 25 give 175. Zero or negative percents are ignored.
        int xpMultiplier = 100;

        for (int i = 0; i < activeBoosts.Count; i++)
        {
            if (activeBoosts[i].IsActive(serverTime))
            {
                BoostEntry boostEntry = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(activeBoosts[i].BoostId);
                if (boostEntry != null && boostEntry.BoostType == BoostType.ExperienceMultiplier)
                {
                    if (boostEntry.AttributePercent > 0)
                    {
                        xpMultiplier += boostEntry.AttributePercent;
                    }
                }
            }
        }

        return xpMultiplier;
    }

    public int GetGoldMultiplierPercent(int serverTime)
    {
        // Uses the same rule as the XP multiplier, restricted to gold boosts.
        int goldMultiplier = 100;

        for (int i = 0; i < activeBoosts.Count; i++)
        {
            if (activeBoosts[i].IsActive(serverTime))
            {
                BoostEntry boostEntry = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(activeBoosts[i].BoostId);
                if (boostEntry != null && boostEntry.BoostType == BoostType.GoldMultiplier)
                {
                    if (boostEntry.AttributePercent > 0)
                    {
                        goldMultiplier += boostEntry.AttributePercent;
                    }
                }
            }
        }

        return goldMultiplier;
    }

    // ========================================================================
    // JSON
    public static ActiveBoostsData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;
        
        Hashtable ht = (Hashtable)jsonObj;
        ActiveBoostsData newData = new ActiveBoostsData();

        // A missing key yields an empty list. Entries that fail to parse are dropped, and expired
        // ones are kept until they are pruned.
        ArrayList activeBoostsJson = MiniJSONUtils.GetArrayList(ht, "activeBoosts", new ArrayList());
        for (int i = 0; i < activeBoostsJson.Count; i++)
        {
            ActiveBoostData activeBoost = ActiveBoostData.FromJson(activeBoostsJson[i]);
            if (activeBoost != null)
            {
                newData.activeBoosts.Add(activeBoost);
            }
        }

        return newData;
    }

    /// <summary>
    /// Returns the first active XP boost in list order, or null. It reads the catalog entry through
    /// the boost's own BoostEntry property instead of the master list.
    /// </summary>
    public ActiveBoostData GetAvailableXpBoost(int serverTime)
    {
        for (int i = 0; i < activeBoosts.Count; i++)
        {
            ActiveBoostData activeBoost = activeBoosts[i];
            if (activeBoost.BoostEntry != null && activeBoost.BoostEntry.BoostType == BoostType.ExperienceMultiplier && activeBoost.IsActive(serverTime))
            {
                return activeBoost;
            }
        }

        return null;
    }
}
