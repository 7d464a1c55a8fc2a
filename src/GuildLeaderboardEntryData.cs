/*
 * Holds one leaderboard row with a guild's rank, total power rating, identity and member counts.
 * It is read from a MiniJSON Hashtable, with zero or empty defaults for missing keys, and anything
 * but a Hashtable yields null.
 */
using System.Collections;

public class GuildLeaderboardEntryData {
    public int Position;
    public long TotalPowerRating;
    public string GuildId;
    public string GuildName;
    public string GuildLogo;
    public int GuildMembers;
    public int GuildMaxMembers;

    public static GuildLeaderboardEntryData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable)) {
            return null;
        }
        Hashtable GuildLeaderboardEntryDataJson = (Hashtable)jsonObj;

        return new GuildLeaderboardEntryData {
            Position = MiniJSONUtils.GetInt32(GuildLeaderboardEntryDataJson, "Position", 0),
            TotalPowerRating = MiniJSONUtils.GetInt32(GuildLeaderboardEntryDataJson, "TotalPowerRating", 0),
            GuildId = MiniJSONUtils.GetString(GuildLeaderboardEntryDataJson, "GuildId", string.Empty),
            GuildName = MiniJSONUtils.GetString(GuildLeaderboardEntryDataJson, "GuildName", string.Empty),
            GuildLogo = MiniJSONUtils.GetString(GuildLeaderboardEntryDataJson, "GuildLogo", string.Empty),
            GuildMembers = MiniJSONUtils.GetInt32(GuildLeaderboardEntryDataJson, "GuildMembers", 0),
            GuildMaxMembers = MiniJSONUtils.GetInt32(GuildLeaderboardEntryDataJson, "GuildMaxMembers", 0)
        };
    }
}
