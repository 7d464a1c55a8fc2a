/*
 * Turns a guild war update received as a MiniJSON Hashtable into typed fields, and returns null
 * for any other input. Members arrive as parallel column arrays, and GuildWarUpdateMembersData
 * turns them into one record per member.
 */
using System.Collections;
using UnityEngine;

public class GuildWarUpdateData
{
	public GuildWarUpdateMemberData[] mu;
	public GuildWarState st;
	public int se;
	public GuildWarResultData re;
	public int lu;
	public static GuildWarUpdateData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}
		Hashtable json = (Hashtable)jsonObj;
		return new GuildWarUpdateData
		{
			mu = GuildWarUpdateMembersData.FromJson(MiniJSONUtils.GetJson(json, "mu", null)).GetArray(),
			st = (GuildWarState)MiniJSONUtils.GetInt32(json, "st", 0),
			se = MiniJSONUtils.GetInt32(json, "se", 0),
			re = GuildWarResultData.FromJson(MiniJSONUtils.GetJson(json, "re", null)),
			lu = MiniJSONUtils.GetInt32(json, "lu", 0)
		};
	}
}
