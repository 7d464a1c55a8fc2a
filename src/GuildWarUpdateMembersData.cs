/*
 * Reads member updates sent column-wise, with one array per field. GetArray then pivots those
 * columns into one GuildWarUpdateMemberData per index, which is the form GuildWarUpdateData
 * stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildWarUpdateMembersData
{
	public string[] pi;
	public int[] dv;
	public int[] dd;
	public int[] av;
	public int[] ad;
	public int[] sc;
	public int[] ua;
	public static GuildWarUpdateMembersData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}
		Hashtable json = (Hashtable)jsonObj;
		return new GuildWarUpdateMembersData
		{
			pi = MiniJSONUtils.GetListString(json, "pi", new List<string>()).ToArray(),
			dv = MiniJSONUtils.GetListInt32(json, "dv", new List<int>()).ToArray(),
			dd = MiniJSONUtils.GetListInt32(json, "dd", new List<int>()).ToArray(),
			av = MiniJSONUtils.GetListInt32(json, "av", new List<int>()).ToArray(),
			ad = MiniJSONUtils.GetListInt32(json, "ad", new List<int>()).ToArray(),
			sc = MiniJSONUtils.GetListInt32(json, "sc", new List<int>()).ToArray(),
			ua = MiniJSONUtils.GetListInt32(json, "ua", new List<int>()).ToArray()
		};
	}
	public GuildWarUpdateMemberData[] GetArray()
	{
		// The row count comes from pi alone, and every other column is read at the same index, so
		// each must be at least as long as pi. Example: 3 ids with 3 values in each column give 3
		// member records.
		GuildWarUpdateMemberData[] array = new GuildWarUpdateMemberData[this.pi.Length];
		for (int i = 0; i < this.pi.Length; i++)
		{
			array[i] = new GuildWarUpdateMemberData();
			array[i].pi = this.pi[i];
			array[i].dv = this.dv[i];
			array[i].dd = this.dd[i];
			array[i].av = this.av[i];
			array[i].ad = this.ad[i];
			array[i].sc = this.sc[i];
			array[i].ua = this.ua[i];
		}
		return array;
	}
}
