/*
 * Parses one season prize row: the position range it covers and the prize itself. FromJsonArray
 * drops elements that are not objects, and returns null for input that is not an ArrayList.
 */
using System.Collections;
using System.Collections.Generic;

public class GuildWarSeasonTemplatePrizeData
{
    public const int CONSOLATION_PRIZE_POSITION = 99999;
    
    public string Id;
    public string GuildWarSeasonTemplateId;
    /// <summary>
    /// MinPosition and MaxPosition together form the range key that GetPrizesGroupedByPosition
    /// groups rows by.
    /// </summary>
    public int MinPosition;
    public int MaxPosition;
    public int PrizeNumber;
    /// <summary>
    /// Parsed from the same Hashtable as the row rather than from a nested object, so the prize's
    /// keys sit alongside Id and the position range.
    /// </summary>
    public ServerPrizeData ServerPrize;
    
    #region FromJson

    public static List<GuildWarSeasonTemplatePrizeData> FromJsonArray(object jsonObj)
    {
        if (jsonObj is ArrayList)
        {
            ArrayList array = (ArrayList) jsonObj;
            List<GuildWarSeasonTemplatePrizeData> list = new List<GuildWarSeasonTemplatePrizeData>();
            for (int i = 0; i < array.Count; i++)
            {
                GuildWarSeasonTemplatePrizeData data = FromJson(array[i]);
                if (data != null)
                    list.Add(data);
            }
            return list;
        }
        else
        {
            return null;
        }
    }

    public static GuildWarSeasonTemplatePrizeData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;
        var ht = (Hashtable) jsonObj;
        return new GuildWarSeasonTemplatePrizeData
        {
            Id = MiniJSONUtils.GetString(ht, "Id", string.Empty),
            GuildWarSeasonTemplateId = MiniJSONUtils.GetString(ht, "GuildWarSeasonTemplateId", string.Empty),
            MinPosition = MiniJSONUtils.GetInt32(ht, "MinPosition", 0),
            MaxPosition = MiniJSONUtils.GetInt32(ht, "MaxPosition", 0),
            PrizeNumber = MiniJSONUtils.GetInt32(ht, "PrizeNumber", 0),
            ServerPrize = ServerPrizeData.FromJson(ht)
        };
    }

    #endregion
}
