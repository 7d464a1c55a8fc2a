/*
 * Builds two lookups in OnInit: name text by numeric id, parsed from each entry's string Id, and
 * the list of those ids for each HeroNameType.
 */
using System;
using System.Collections.Generic;

public class HeroNameMasterList : MasterList<HeroNameMasterList, HeroNameEntry>
{
	private Dictionary<int, string> names;
	private Dictionary<HeroNameType, List<int>> nameIdsByNameType;

	public HeroNameMasterList() : base("heroNames")
	{

	}

	public string GetNameById(int id)
	{
		if (names.ContainsKey(id))
		{
			return names[id];
		}

		return null;
	}
	
	public List<int> GetNameIdsByNameType(HeroNameType nameType)
	{
		// The indexer throws KeyNotFoundException when no entry had this name type, whereas
		// GetNameById returns null for an unknown id.
		return nameIdsByNameType[nameType];
	}

	protected override void OnInit()
	{
		names = new Dictionary<int, string>();
		nameIdsByNameType = new Dictionary<HeroNameType, List<int>>();
		foreach (HeroNameEntry entry in Entries)
		{
			int id;
			if (Int32.TryParse(entry.Id, out id))
			{
				// Add throws when two entries parse to the same numeric id.
				names.Add(id, entry.Name);
			}
			
			if (!nameIdsByNameType.ContainsKey(entry.NameType))
			{
				nameIdsByNameType.Add(entry.NameType, new List<int>());
			}

			nameIdsByNameType[entry.NameType].Add(id);
		}
	}
}
