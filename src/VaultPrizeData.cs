/*
 * Pairs a vault prize Id with the ServerPrizeData it grants, parsed from JSON.
 */
using System.Collections;
using System.Collections.Generic;

public class VaultPrizeData
{
	public int Id;
	public ServerPrizeData ServerPrize;

	public VaultPrizeData()
	{
	}

	/// <summary>
	/// Returns null rather than an empty list when the input is not an ArrayList; entries that fail
	/// to parse are skipped.
	/// </summary>
	public static List<VaultPrizeData> FromJsonArray(object jsonObj)
	{
		if (!(jsonObj is ArrayList))
		{
			return null;
		}
		ArrayList jsonArray = (ArrayList)jsonObj;
		List<VaultPrizeData> list = new List<VaultPrizeData>();
		for (int i = 0; i < jsonArray.Count; i++)
		{
			VaultPrizeData vaultPrizeData = VaultPrizeData.FromJson(jsonArray[i]);
			if (vaultPrizeData != null)
			{
				list.Add(vaultPrizeData);
			}
		}
		return list;
	}

	public static VaultPrizeData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}
		Hashtable json = (Hashtable)jsonObj;
		// When the ServerPrize key is missing, an empty Hashtable is passed to
		// ServerPrizeData.FromJson instead of null.
		return new VaultPrizeData
		{
			Id = MiniJSONUtils.GetInt32(json, "Id", 0),
			ServerPrize = ServerPrizeData.FromJson(MiniJSONUtils.GetJson(json, "ServerPrize", new Hashtable()))
		};
	}
}
