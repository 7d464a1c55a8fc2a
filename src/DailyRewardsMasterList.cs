/*
 * Indexes daily reward rows by day number. Lookups for a day without a row return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyRewardsMasterList : MasterList<DailyRewardsMasterList, DailyRewardEntry>
{
    public Dictionary<int, DailyRewardEntry> dailyRewards = new Dictionary<int, DailyRewardEntry>();

    public DailyRewardsMasterList()
        : base ("dailyRewards")
	{
	}

	#region implemented abstract members of MasterList

	protected override void OnInit()
	{
        foreach (DailyRewardEntry entry in this.Entries)
        {
            // When two rows share a day, the first in load order is kept and later ones are
            // ignored.
            if (!dailyRewards.ContainsKey(entry.Day))
            {
                dailyRewards[entry.Day] = entry;
            }
        }
	}

    public DailyRewardEntry GetEntryByDay(int day)
    {
        if (dailyRewards.ContainsKey(day))
        {
            return dailyRewards[day];
        }
        return null;
    }

    /// <summary>
    /// Counts distinct days, not the highest day number: rows for days 1, 2 and 5 give 3.
    /// </summary>
    public int GetMaxDays()
    {
        return dailyRewards.Count;
    }
	#endregion //override members of MasterList
}
