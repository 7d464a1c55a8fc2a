using System.Collections;
using UnityEngine;

/// <summary>
/// Server guild war update; member data arrives column-wise and is turned into one object per
/// member here.
/// </summary>
public class GuildWarUpdateData
{
	public GuildWarUpdateMemberData[] mu;
	public GuildWarState st;
	public int se;
	public GuildWarResultData re;
	public int lu;
	/// <summary>
	/// Returns null for anything but a Hashtable; missing numeric keys default to 0.
	/// </summary>
	public static GuildWarUpdateData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}
		Hashtable hashtable = (Hashtable)jsonObj;
		return new GuildWarUpdateData
		{
			mu = GuildWarUpdateMembersData.FromJson(MiniJSONUtils.GetJson(hashtable, "mu", null)).GetArray(),
			st = (GuildWarState)MiniJSONUtils.GetInt32(hashtable, "st", 0),
			se = MiniJSONUtils.GetInt32(hashtable, "se", 0),
			re = GuildWarResultData.FromJson(MiniJSONUtils.GetJson(hashtable, "re", null)),
			lu = MiniJSONUtils.GetInt32(hashtable, "lu", 0)
		};
	}
}
