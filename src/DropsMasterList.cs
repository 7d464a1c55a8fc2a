/*
 * Groups drop entries by BagId once in OnInit, so each bag lookup is one dictionary hit that
 * returns a fixed array. The map is assigned only in OnInit, so GetEntriesByBagId must not run
 * before it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropsMasterList : MasterList<DropsMasterList, DropEntry>
{
	Dictionary<string, DropEntry[]> dropsByBagId;

	public DropsMasterList() : base("drops")
	{

	}

	public DropEntry[] GetEntriesByBagId(string bagId)
	{
		if (dropsByBagId.ContainsKey(bagId))
			return dropsByBagId[bagId];

		// A bag with no drops gets an empty array rather than null.
		return new DropEntry[0];
	}

	protected override void OnInit()
	{
		Dictionary<string,List<DropEntry>> dropsDict = new Dictionary<string,List<DropEntry>>();
		
		foreach (DropEntry drop in Entries)
		{
			if (!dropsDict.ContainsKey(drop.BagId))
				dropsDict.Add(drop.BagId, new List<DropEntry>());
			
			dropsDict[drop.BagId].Add(drop);
		}
		
		dropsByBagId = new Dictionary<string, DropEntry[]>();
		foreach (KeyValuePair<string,List<DropEntry>> entry in dropsDict)
		{
			dropsByBagId.Add(entry.Key, entry.Value.ToArray());
		}
	}
}
