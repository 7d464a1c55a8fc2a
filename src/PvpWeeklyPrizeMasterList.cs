/// <summary>
/// Finds the prize bracket that contains a rank by scanning entries and stopping once a bracket
/// starts above that rank, so Entries must be ordered by MinPosition.
/// </summary>
public class PvpWeeklyPrizeMasterList : MasterList<PvpWeeklyPrizeMasterList, PvpWeeklyPrizeEntry>
{
	public PvpWeeklyPrizeMasterList() : base("pvpWeekylPrizes")
	{

	}

	public PvpWeeklyPrizeEntry GetEntryByPosition(int position)
	{
		for (int i = 0; i < Entries.Count; i++)
		{
			if (position < Entries[i].MinPosition)
				break;
			if (position >= Entries[i].MinPosition && position <= Entries[i].MaxPosition)
				return Entries[i];
		}
		
		return null;
	}
}
