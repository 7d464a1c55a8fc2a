/*
 * Describes a guild war season template: its display text and images, plus the prize rows awarded
 * by finishing position. GetPrizesGroupedByPosition folds rows that share a MinPosition and
 * MaxPosition range into one group holding all their server prizes.
 */
using System.Collections;
using System.Collections.Generic;

public class GuildWarSeasonTemplateData
{
    public string Id;
    public string Image;
    public string Name;
    public string Description;
    public string Icon;
    public List<GuildWarSeasonTemplatePrizeData> Prizes;

    /// <summary>
    /// Groups keep the order in which each range first appears, and each key is the first row seen
    /// for its range. For example, rows A(1-1), B(2-5), C(1-1) give a group keyed by A holding the
    /// prizes of A and C, then a group keyed by B holding B's prize.
    /// </summary>
    public List<KeyValuePair<GuildWarSeasonTemplatePrizeData, List<ServerPrizeData>>> GetPrizesGroupedByPosition()
    {
        var groups = new List<KeyValuePair<GuildWarSeasonTemplatePrizeData, List<ServerPrizeData>>>();
        foreach (var prize in Prizes)
        {
            KeyValuePair<GuildWarSeasonTemplatePrizeData, List<ServerPrizeData>> kvp;
            var index = groups.FindIndex(x => x.Key.MinPosition == prize.MinPosition && x.Key.MaxPosition == prize.MaxPosition);
            if (index >= 0)
            {
                kvp = groups[index];
            }
            else
            {
                kvp = new KeyValuePair<GuildWarSeasonTemplatePrizeData, List<ServerPrizeData>>(prize, new List<ServerPrizeData>());
                groups.Add(kvp);
            }
            // KeyValuePair is a struct, but Value refers to the list stored in the group, so
            // adding through this copy updates that group.
            kvp.Value.Add(prize.ServerPrize);
        }
        return groups;
    }

    #region FromJson

    /// <summary>
    /// A missing Prizes key falls back to an empty ArrayList, which FromJsonArray turns into an
    /// empty list rather than null.
    /// </summary>
    public static GuildWarSeasonTemplateData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;
        var ht = (Hashtable) jsonObj;
        return new GuildWarSeasonTemplateData
        {
            Id = MiniJSONUtils.GetString(ht, "Id", string.Empty),
            Name = MiniJSONUtils.GetString(ht, "Name", string.Empty),
            Description = MiniJSONUtils.GetString(ht, "Description", string.Empty),
            Icon = MiniJSONUtils.GetString(ht, "Icon", string.Empty),
            Image = MiniJSONUtils.GetString(ht, "Image", string.Empty),
            Prizes = GuildWarSeasonTemplatePrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "Prizes", new ArrayList()))
        };
    }

    #endregion
}
