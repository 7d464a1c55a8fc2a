/*
 * Answers mission queries over Entries. It caches the daily subset in OnInit, builds fresh
 * filtered lists of unlocked, in-progress and claimable non-daily missions, and counts claimable
 * entries. The two GetNew methods compare the current filter result with a remembered list held in
 * a SessionVariable. Repeated calls then report only missions that appeared since the last call
 * asked to forget them. The filter methods reuse a list passed in by clearing it, which saves an
 * allocation but overwrites that list's contents.
 */
using System;
using System.Collections.Generic;

public class MissionMasterList : MasterList<MissionMasterList, MissionEntry>
{
	List<MissionEntry> dailyMissions = new List<MissionEntry>();
	
	SessionVariable<List<MissionEntry>> oldAvailableMissions;
	SessionVariable<List<MissionEntry>> oldNotClaimedMissions;

	public MissionMasterList() : base("missions")
	{

	}

	protected override void OnInit()
	{
		dailyMissions = Entries.FindAll(x => x.MissionType == MissionType.Daily);
	}

	public List<MissionEntry> GetMissionsInProgressOrClaimed()
	{
		return Entries.FindAll(x => x.InProgress || x.IsClaimed);
	}
	
	public List<MissionEntry> GetDailyMissions()
	{
		return dailyMissions;
	}
	
	/// <summary>
	/// Counts every entry that can be claimed, daily missions included, unlike
	/// GetNotClaimedMissions.
	/// </summary>
	public int GetClaimableAchievementsCount()
	{
		int numClaimableAchievements = 0;
		
		for (int i = 0; i < Entries.Count; i++)
		{
			if (Entries[i].CanBeClaimed)
				++numClaimableAchievements;
		}

		return numClaimableAchievements;
	}
	
	public List<MissionEntry> GetUnlockedMissions(List<MissionEntry> toReturn = null)
	{
		if (toReturn == null)
		{
			toReturn = new List<MissionEntry>();
		}
		else
		{
			toReturn.Clear();
		}
		
		for (int i = 0; i < Entries.Count; i++)
		{
            if (Entries[i].MissionType != MissionType.Daily && Entries[i].CanBeStarted)
                toReturn.Add(Entries[i]);
		}
		
		return toReturn;
	}
	
	public List<MissionEntry> GetAvailableMissions(List<MissionEntry> toReturn = null)
	{
		if (toReturn == null)
		{
			toReturn = new List<MissionEntry>();
		}
		else
		{
			toReturn.Clear();
		}
		
		for (int i = 0; i < Entries.Count; i++)
		{
			if (Entries[i].MissionType != MissionType.Daily && Entries[i].InProgress)
				toReturn.Add(Entries[i]);
		}
		
		return toReturn;
	}
    
    public List<MissionEntry> GetNotClaimedMissions(List<MissionEntry> toReturn = null)
	{
		if (toReturn == null)
		{
			toReturn = new List<MissionEntry>();
		}
		else
		{
			toReturn.Clear();
		}
		
		for (int i = 0; i < Entries.Count; i++)
		{
			if (Entries[i].MissionType != MissionType.Daily && Entries[i].CanBeClaimed)
				toReturn.Add(Entries[i]);
		}
		
		return toReturn;
	}
	
	/// <summary>
	/// Example: remembered {A,B} and available {B,C}. B is dropped from the result, and A is
	/// dropped from the memory because it is no longer available. The result is {C}; with
	/// forgetNewMissions the memory becomes {B,C}, so C is not reported again.
	/// </summary>
	public List<MissionEntry> GetNewMissionsAvailable(bool forgetNewMissions, List<MissionEntry> toReturn = null)
	{
		if (toReturn != null)
		{
			toReturn.Clear();
		}
		else
		{
			toReturn = new List<MissionEntry>();
		}
		
		// On first use the memory is seeded with everything currently available, so that first
		// call reports nothing new.
		if (!oldAvailableMissions.IsValid)
		{
			oldAvailableMissions = GetAvailableMissions(oldAvailableMissions);
		}

		toReturn = GetAvailableMissions(toReturn);
		// The loop walks backwards because RemoveAt shrinks the memory list while it runs.
		for (int i = oldAvailableMissions.Value.Count - 1; i >= 0; i--)
		{
			if (toReturn.Contains(oldAvailableMissions.Value[i]))
			{
				toReturn.Remove(oldAvailableMissions.Value[i]);
			}
			else
			{
				oldAvailableMissions.Value.RemoveAt(i);
			}
		}

		if (toReturn.Count > 0 && forgetNewMissions)
		{
			oldAvailableMissions.Value.AddRange(toReturn);
		}
		
		return toReturn;
	}
	
	public List<MissionEntry> GetNewMissionsNotClaimed(bool forgetNewMissions, List<MissionEntry> toReturn = null)
	{
		if (toReturn != null)
		{
			toReturn.Clear();
		}
		else
		{
			toReturn = new List<MissionEntry>();
		}
		
		// Uses the same seeding and comparison as GetNewMissionsAvailable, applied to claimable
		// non-daily missions.
		if (!oldNotClaimedMissions.IsValid)
		{
			oldNotClaimedMissions = GetNotClaimedMissions(oldNotClaimedMissions);
		}
		
		toReturn = GetNotClaimedMissions(toReturn);
		for (int i = oldNotClaimedMissions.Value.Count - 1; i >= 0; i--)
		{
			if (toReturn.Contains(oldNotClaimedMissions.Value[i]))
			{
				toReturn.Remove(oldNotClaimedMissions.Value[i]);
			}
			else
			{
				oldNotClaimedMissions.Value.RemoveAt(i);
			}
		}

		if (toReturn.Count > 0 && forgetNewMissions)
		{
			oldNotClaimedMissions.Value.AddRange(toReturn);
		}
		
		return toReturn;
	}
}
