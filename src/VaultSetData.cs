/*
 * Holds one vault prize set together with its position in the parsed list.
 */
using System.Collections;
using System.Collections.Generic;

public class VaultSetData
{
	public VaultPrizeData[] Prizes;
    public int index;

	public VaultSetData()
	{
	}

	public static List<VaultSetData> FromJsonArray(object jsonObj)
	{
		if (!(jsonObj is ArrayList))
		{
			return null;
		}
		ArrayList jsonArray = (ArrayList)jsonObj;
		List<VaultSetData> list = new List<VaultSetData>();
		for (int i = 0; i < jsonArray.Count; i++)
		{
			VaultSetData vaultSetData = VaultSetData.FromJson(jsonArray[i]);
			if (vaultSetData != null)
			{
			    // index is the number of sets kept so far, so skipped non-object entries leave no
			    // gaps; [set, 5, set] gives indexes 0 and 1.
			    vaultSetData.index = list.Count;
				list.Add(vaultSetData);
			}
		}
		return list;
	}

	public static VaultSetData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}

		Hashtable json = (Hashtable)jsonObj;
		// FromJson does not set index, so a set parsed alone keeps 0; only FromJsonArray assigns
		// it.
		return new VaultSetData
		{
			Prizes = VaultPrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "Prizes", new ArrayList())).ToArray()
		};
	}
}
