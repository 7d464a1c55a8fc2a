/*
 * Loads single-player entries under the "singlePlayer" list name. In OnInit it groups them by
 * campaign id into three lists indexed by difficulty. The lookups read this index, so OnInit must
 * have run before they are used.
 */
using System.Collections.Generic;

public class SinglePlayerMasterList : MasterList<SinglePlayerMasterList, SinglePlayerEntry>
{
	private Dictionary<string, List<SinglePlayerEntry>[]> entriesByCampaignId;

    public SinglePlayerMasterList()
        : base("singlePlayer")
    {
    }

	public List<SinglePlayerEntry> GetEntriesByCampaignIdAndDifficulty(string campaignId, SinglePlayerDifficulty difficulty)
	{
		if (entriesByCampaignId.ContainsKey(campaignId))
		{
			// Returns the stored list itself, not a copy. An unknown campaign id yields null.
			return entriesByCampaignId[campaignId][(int)difficulty];
		}

		return null;
	}

	protected override void OnInit()
	{
		entriesByCampaignId = new Dictionary<string,List<SinglePlayerEntry>[]>();

		foreach (SinglePlayerEntry entry in Entries)
		{
			if (!entriesByCampaignId.ContainsKey(entry.CampaignId))
			{
				// Three slots cover difficulty values 0 to 2, so every entry's difficulty must
				// fall in that range.
				List<SinglePlayerEntry>[] temp = new List<SinglePlayerEntry>[3];
				temp[0] = new List<SinglePlayerEntry>();
				temp[1] = new List<SinglePlayerEntry>();
				temp[2] = new List<SinglePlayerEntry>();
				entriesByCampaignId.Add(entry.CampaignId, temp);
			}
			
			// Entries are appended in Entries order, which sets the order used for the next and
			// previous battle lookups.
			entriesByCampaignId[entry.CampaignId][(int)entry.Difficulty].Add(entry);
		}
	}
	
	public bool IsDifficultyUnlocked(SinglePlayerDifficulty difficulty)
	{
		// Returns true as soon as any entry of that difficulty is unlocked. Each check goes
		// through Unlocked, which performs its own list lookups.
		for (int i = 0; i < Entries.Count; i++)
		{
			if (Entries[i].Difficulty == difficulty && Entries[i].Unlocked)
			{
				return true;
			}
		}
		
		return false;
	}
}
