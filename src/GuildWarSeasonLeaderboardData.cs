/*
 * Parses a guild war season leaderboard into an expiration time and an ordered list of entry rows.
 * Entries keep the order of the JSON array. Elements that are not objects are dropped, and a
 * missing Entries key gives an empty list.
 */
using System.Collections;
using System.Collections.Generic;

public class GuildWarSeasonLeaderboardData
{
    /// <summary>
    /// Initialized here so that a default-constructed instance has an empty list rather than null.
    /// </summary>
    public List<GuildWarSeasonLeaderboardEntryData> Entries = new List<GuildWarSeasonLeaderboardEntryData>();
    public int ExpirationTime;

    /// <summary>
    /// Returns null only when the input is not a Hashtable; ExpirationTime defaults to 0 when
    /// absent.
    /// </summary>
    public static GuildWarSeasonLeaderboardData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;
        var ht = (Hashtable)jsonObj;
        var data = new GuildWarSeasonLeaderboardData();
        data.ExpirationTime = MiniJSONUtils.GetInt32(ht, "ExpirationTime", 0);
        var entriesList = MiniJSONUtils.GetArrayList(ht, "Entries", new ArrayList());
        for (var i = 0; i < entriesList.Count; i++)
        {
            var entry = GuildWarSeasonLeaderboardEntryData.FromJson(entriesList[i]);
            if (entry != null)
                data.Entries.Add(entry);
        }
        return data;
    }
}

public class GuildWarSeasonLeaderboardEntryData
{
    public int Position;

    public string GuildId;

    public string GuildName;

    public string GuildLogo;

    public int GuildMembers;

    public int GuildMaxMembers;

    public int WarsWon;

    public int WarsLost;

    public int BattlesWon;

    public int BattlesLost;

    /// <summary>
    /// Each missing field defaults to 0 or an empty string. Position is taken as sent, not derived
    /// from the entry's place in the list.
    /// </summary>
    public static GuildWarSeasonLeaderboardEntryData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;
        var ht = (Hashtable)jsonObj;
        return new GuildWarSeasonLeaderboardEntryData
        {
            Position = MiniJSONUtils.GetInt32(ht, "Position", 0),
            GuildId = MiniJSONUtils.GetString(ht, "GuildId", string.Empty),
            GuildName = MiniJSONUtils.GetString(ht, "GuildName", string.Empty),
            GuildLogo = MiniJSONUtils.GetString(ht, "GuildLogo", string.Empty),
            GuildMembers = MiniJSONUtils.GetInt32(ht, "GuildMembers", 0),
            GuildMaxMembers = MiniJSONUtils.GetInt32(ht, "GuildMaxMembers", 0),
            WarsWon = MiniJSONUtils.GetInt32(ht, "WarsWon", 0),
            WarsLost = MiniJSONUtils.GetInt32(ht, "WarsLost", 0),
            BattlesWon = MiniJSONUtils.GetInt32(ht, "BattlesWon", 0),
            BattlesLost = MiniJSONUtils.GetInt32(ht, "BattlesLost", 0)
        };
    }
}
