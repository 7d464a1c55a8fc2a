/// <summary>
/// Rune sell prices, found by a linear scan for the first entry that matches initial rarity,
/// current rarity and quality together; returns null when no entry matches all three.
/// </summary>
public class RuneSellPricesMasterList : MasterList<RuneSellPricesMasterList, RuneSellPriceEntry>
{
	public RuneSellPricesMasterList() : base("runeSellPrices")
	{

	}

	public RuneSellPriceEntry GetEntryByRaritiesAndQuality(int initialRarity, int currentRarity, int quality)
	{
		for (int i = 0; i < Entries.Count; i++)
		{
			if (Entries[i].InitialRarity == initialRarity && Entries[i].CurrentRarity == currentRarity && Entries[i].Quality == quality)
			{
				return Entries[i];
			}
		}
		
		return null;
	}
}
