/*
 * Maps each HeroPersonality to its single entry in OnInit, so GetEntryByPersonality is one
 * dictionary lookup that returns null for a personality with no entry.
 */
using System.Collections.Generic;

public class PersonalityMasterList : MasterList<PersonalityMasterList, PersonalityEntry>
{
	private Dictionary<HeroPersonality, PersonalityEntry> entriesByPersonality = new Dictionary<HeroPersonality, PersonalityEntry>();

	public PersonalityMasterList() : base("personality")
	{

	}

	protected override void OnInit()
	{
		for (int i = 0; i < Entries.Count; i++)
		{
			// Add throws when two entries share a personality.
			entriesByPersonality.Add(Entries[i].HeroPersonality, Entries[i]);
		}
	}
	
	public PersonalityEntry GetEntryByPersonality(HeroPersonality heroPersonality)
	{
		if (entriesByPersonality.ContainsKey(heroPersonality))
		{
			return entriesByPersonality[heroPersonality];
		}

		return null;
	}
}
