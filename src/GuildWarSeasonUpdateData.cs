/*
 * Bundles season state from one server reply: the active season, the last season's end result and
 * the next start time. Each object is null when its key is missing or is not an object, and
 * NextWarSeasonStartTime defaults to 0.
 */
using System.Collections;

public class GuildWarSeasonUpdateData
{
    public GuildWarSeasonData ActiveGuildWarSeason;
    public GuildWarSeasonEndData LastGuildWarSeasonEndData;
    public int NextWarSeasonStartTime;

    public static GuildWarSeasonUpdateData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;
        var ht = (Hashtable)jsonObj;
        return new GuildWarSeasonUpdateData
        {
            ActiveGuildWarSeason = GuildWarSeasonData.FromJson(MiniJSONUtils.GetJson(ht, "ActiveGuildWarSeason", null)),
            LastGuildWarSeasonEndData = GuildWarSeasonEndData.FromJson(MiniJSONUtils.GetJson(ht, "LastGuildWarSeasonEndData", null)),
            NextWarSeasonStartTime = MiniJSONUtils.GetInt32(ht, "NextWarSeasonStartTime", 0)
        };
    }
}
