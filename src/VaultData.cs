/*
 * Describes a vault event: the base fields from EventData, the gold and gem roll costs, and a list
 * of prize sets whose prizes are found by Id.
 */
using System.Collections;
using System.Collections.Generic;

public class VaultData : EventData
{
	public int RollCostGold;
	public int RollCostGems;
	public VaultSetData[] Sets;

	public VaultData()
	{
	}
	
	/// <summary>
	/// Searches every set in order and returns the first prize whose Id matches, or null when none
	/// does; Sets must not be null.
	/// </summary>
	public VaultPrizeData GetPrizeById(int prizeId)
	{
	    for (int i = 0; i < Sets.Length; i++)
	    {
	        for (int j = 0; j < Sets[i].Prizes.Length; j++)
	        {
	            if (Sets[i].Prizes[j].Id == prizeId)
	            {
	                return Sets[i].Prizes[j];
	            }
	        }
	    }

	    return null;
	}

	public static VaultData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}
		Hashtable json = (Hashtable)jsonObj;
		VaultData eventData = new VaultData();
		// The base EventData fields are filled first, then the vault-specific ones.
		eventData.InitFromJson(json);
		eventData.RollCostGold = MiniJSONUtils.GetInt32(json, "RollCostGold", 0);
		eventData.RollCostGems = MiniJSONUtils.GetInt32(json, "RollCostGems", 0);
		eventData.Sets = VaultSetData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "Sets", new ArrayList())).ToArray();
		return eventData;
	}

	/// <summary>
	/// Returns null when the input is not an ArrayList; elements that are not JSON objects are
	/// dropped.
	/// </summary>
	public static VaultData[] FromJsonArray(object jsonObj)
	{
		if (!(jsonObj is ArrayList))
		{
			return null;
		}
		ArrayList jsonArray = (ArrayList)jsonObj;
		List<VaultData> list = new List<VaultData>();
		for (int i = 0; i < jsonArray.Count; i++)
		{
			VaultData eventData = VaultData.FromJson(jsonArray[i]);
			if (eventData != null)
			{
				list.Add(eventData);
			}
		}
		return list.ToArray();
	}
}
