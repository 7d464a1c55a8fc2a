/*
 * Holds one guild war member's update values read from a MiniJSON Hashtable. FromJsonArray runs
 * each ArrayList element through FromJson and silently drops elements that are not Hashtables, so
 * the result can be shorter than the input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildWarUpdateMemberData
{
	public string pi;
	public int dv;
	public int dd;
	public int av;
	public int ad;
	public int sc;
	public int ua;
	public static GuildWarUpdateMemberData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}
		Hashtable json = (Hashtable)jsonObj;
		return new GuildWarUpdateMemberData
		{
			pi = MiniJSONUtils.GetString(json, "pi", null),
			dv = MiniJSONUtils.GetInt32(json, "dv", 0),
			dd = MiniJSONUtils.GetInt32(json, "dd", 0),
			av = MiniJSONUtils.GetInt32(json, "av", 0),
			ad = MiniJSONUtils.GetInt32(json, "ad", 0),
			sc = MiniJSONUtils.GetInt32(json, "sc", 0),
			ua = MiniJSONUtils.GetInt32(json, "ua", 0)
		};
	}
	public static GuildWarUpdateMemberData[] FromJsonArray(object jsonObj)
	{
		// Input that is not an ArrayList yields null rather than an empty array, so callers have
		// to handle both cases.
		if (!(jsonObj is ArrayList))
		{
			return null;
		}
		ArrayList jsonArray = (ArrayList)jsonObj;
		List<GuildWarUpdateMemberData> list = new List<GuildWarUpdateMemberData>();
		for (int i = 0; i < jsonArray.Count; i++)
		{
			GuildWarUpdateMemberData guildWarUpdateMemberData = GuildWarUpdateMemberData.FromJson(jsonArray[i]);
			if (guildWarUpdateMemberData != null)
			{
				list.Add(guildWarUpdateMemberData);
			}
		}
		return list.ToArray();
	}
}
