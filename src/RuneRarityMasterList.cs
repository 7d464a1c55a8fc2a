/*
 * Indexes rune rarity entries by RuneLevel in OnInit; GetEntryByLevel returns null for a level
 * that has no entry.
 */
using System.Collections.Generic;

public class RuneRarityMasterList : MasterList<RuneRarityMasterList, RuneRarityEntry>
{
	public Dictionary<int, RuneRarityEntry> entriesByLevel = new Dictionary<int, RuneRarityEntry>();

	public RuneRarityMasterList() : base("runeRarity")
	{

	}

	protected override void OnInit()
	{
		for (int i = 0; i < Entries.Count; i++)
		{
			// Add throws when two entries share a RuneLevel, which stops the build partway.
			entriesByLevel.Add(Entries[i].RuneLevel, Entries[i]);
		}
	}

	public RuneRarityEntry GetEntryByLevel(int runeLevel)
	{
		if (entriesByLevel.ContainsKey(runeLevel))
		{
			return entriesByLevel[runeLevel];
		}

		return null;
	}
}
