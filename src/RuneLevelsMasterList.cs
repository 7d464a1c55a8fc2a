/// <summary>
/// Rune level entries, searched linearly for the first entry whose Level matches, or null when none
/// does.
/// </summary>
public class RuneLevelsMasterList : MasterList<RuneLevelsMasterList, RuneLevelEntry>
{
	public RuneLevelsMasterList() : base("runeLevels")
	{

	}

	public RuneLevelEntry GetEntryByLevel(int level)
	{
		for (int i = 0; i < Entries.Count; i++)
		{
			if (Entries[i].Level == level)
			{
				return Entries[i];
			}
		}

		return null;
	}
}
