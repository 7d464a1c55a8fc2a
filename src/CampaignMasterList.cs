using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CampaignMasterList : MasterList< CampaignMasterList, CampaignEntry >
{
	public const string FIRST_CAMPAIGN_ID = "campaign1";
    public string[] CampaignIds
    {
        get { return campaignIds; }
    }

	string[] campaignIds = null;

	private SessionVariable<List<CampaignEntry>> oldCampaignsUnlocked;

	public CampaignMasterList() : base("campaigns") {}

	protected override void OnInit()
	{
		List<string> ids = new List<string>();
		foreach( CampaignEntry entry in Entries )
			ids.Add( entry.Id );
		campaignIds = ids.ToArray();
	}

	/// <summary>
	/// Fills and returns the given list when one is passed, so callers can reuse a buffer instead
	/// of allocating each call.
	/// </summary>
	public List<CampaignEntry> GetUnlockedCampaigns(List<CampaignEntry> toReturn = null)
	{
		if (toReturn != null)
			toReturn.Clear();
		else
			toReturn = new List<CampaignEntry>();

		for (int i = 0; i < Entries.Count; i++)
		{
			if (Entries[i].Unlocked)
			{
				toReturn.Add(Entries[i]);
			}
		}

		return toReturn;
	}

	/// <summary>
	/// Returns all the unlocked Campaigns from the last time this method was called.
	/// If this is the first time this method gets called, it returns every campaign that is currently unlocked
	/// </summary>
	/// <param name="removeNew">the newly unlocked campaigns are removed from the internal List to keep track of already seen ones</param>
	/// <param name="toReturn">the list to return by ref</param>
	/// <returns></returns>
	public List<CampaignEntry> GetNewCampaignsUnlocked(bool removeNew, List<CampaignEntry> toReturn = null)
	{
		if (toReturn != null)
			toReturn.Clear();
		else
			toReturn = new List<CampaignEntry>();

		// The first call seeds the seen list with every campaign unlocked now, so that call
		// reports nothing new.
		if (!oldCampaignsUnlocked.IsValid)
		{
			oldCampaignsUnlocked = MasterList<CampaignMasterList, CampaignEntry>.Instance.GetUnlockedCampaigns(oldCampaignsUnlocked);
		}
		// Got all new campaigns unlocked.
		toReturn = MasterList<CampaignMasterList, CampaignEntry>.Instance.GetUnlockedCampaigns(toReturn);

		// Remove all old entries.
		for (int i = oldCampaignsUnlocked.Value.Count - 1; i >= 0; i--)
		{
			if (toReturn.Contains(oldCampaignsUnlocked.Value[i]))
			{
				toReturn.Remove(oldCampaignsUnlocked.Value[i]);
			}
			else
			{
				oldCampaignsUnlocked.Value.RemoveAt(i);
			}
		}

		// With removeNew false the same campaigns are reported again on the next call.
		if (toReturn.Count > 0 && removeNew)
		{
			oldCampaignsUnlocked.Value.AddRange(toReturn);
		}

		return toReturn;
	}

}
