/*
 * Parses a season's end outcome. Position is set to 0 when absent, so the -1 initializer applies
 * only to instances built without FromJson.
 */
using System.Collections;

public class GuildWarSeasonEndData
{
    public PrizeData[] WonPrizes;
    public int Position = -1;

    public static GuildWarSeasonEndData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;
        var ht = (Hashtable)jsonObj;
        return new GuildWarSeasonEndData
        {
            WonPrizes = PrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "WonPrizes", new ArrayList())).ToArray(),
            Position = MiniJSONUtils.GetInt32(ht, "Position", 0)
        };
    }
}
