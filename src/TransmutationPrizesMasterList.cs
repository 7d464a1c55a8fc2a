/*
 * Indexes the loaded transmutation prize entries by tier. OnInit groups them once, keeping their
 * load order, and GetEntriesByTier answers lookups from that index.
 */
using System.Collections.Generic;
using FyberPlugin;
using FyberLitJson;

/// <summary>
/// Contain all the drop rate for item when transmuting gears
/// </summary>
public class TransmutationPrizesMasterList : MasterList<TransmutationPrizesMasterList, TransmutationPrizeEntry>
{
	private Dictionary<int, List<TransmutationPrizeEntry>> prizesByTier = new Dictionary<int, List<TransmutationPrizeEntry>>();

	public TransmutationPrizesMasterList() : base("transmutationPrizes") {}

	public List<TransmutationPrizeEntry> GetEntriesByTier(int tier)
	{
		// Returns the stored list itself, so a caller that changes it changes the index. An
		// unknown tier gets a new empty list.
		if (prizesByTier.ContainsKey(tier))
		{
			return prizesByTier[tier];
		}
		else
		{
			return new List<TransmutationPrizeEntry>();
		}
	}

	protected override void OnInit()
	{
		foreach (TransmutationPrizeEntry transmutationPrizeEntry in Entries)
		{
			if (!prizesByTier.ContainsKey(transmutationPrizeEntry.Tier))
			{
				prizesByTier[transmutationPrizeEntry.Tier] = new List<TransmutationPrizeEntry>();
			}
			// Entries keep the order in which they appear in Entries within each tier.
			prizesByTier[transmutationPrizeEntry.Tier].Add(transmutationPrizeEntry);
		}
	}
	
	public string GetDescriptionForTier(int tier)
	{
		return string.Empty;
	}
}
