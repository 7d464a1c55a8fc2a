/*
 * Groups rune main-stat entries by Slot into arrays in OnInit and exposes them publicly as
 * runesBySlot. GetEntryByParameters scans Entries directly for the first entry that matches slot,
 * quality and stat id, and returns null when none does.
 */
using System.Collections.Generic;

public class RuneMainStatsMasterList : MasterList<RuneMainStatsMasterList, RuneMainStatEntry>
{
	public Dictionary<int, RuneMainStatEntry[]> runesBySlot;

	public RuneMainStatsMasterList() : base("runeMainStats")
	{

	}
	
	protected override void OnInit()
	{
		Dictionary<int,List<RuneMainStatEntry>> runesDict = new Dictionary<int,List<RuneMainStatEntry>>();
		
		foreach (RuneMainStatEntry item in Entries)
		{
			if (!runesDict.ContainsKey(item.Slot))
				runesDict.Add(item.Slot, new List<RuneMainStatEntry>());
			
			runesDict[item.Slot].Add(item);
		}
		
		runesBySlot = new Dictionary<int, RuneMainStatEntry[]>();
		foreach (KeyValuePair<int,List<RuneMainStatEntry>> entry in runesDict)
		{
			runesBySlot.Add(entry.Key, entry.Value.ToArray());
		}
	}
    
	/// <summary>
	/// Each call scans all of Entries, since the slot map is not used here.
	/// </summary>
	public RuneMainStatEntry GetEntryByParameters(int slot, int quality, string statId)
	{
		for (int i = 0; i < Entries.Count; i++)
		{
			RuneMainStatEntry tmpEntry = Entries[i];
			if (tmpEntry.Slot == slot && tmpEntry.Quality == quality && tmpEntry.StatId == statId)
			{
				return tmpEntry;
			}
		}
		
		return null;
	}
}
