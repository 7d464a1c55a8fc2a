/*
 * Holds a parsed guild leaderboard together with the server time at which it expires.
 */
using System.Collections;
using System.Collections.Generic;

public class GuildLeaderboardData {
    public List<GuildLeaderboardEntryData> Entries = new List<GuildLeaderboardEntryData>();
    public int ExpirationTime;

    /// <summary>
    /// A missing ExpirationTime parses as 0, which reads as expired for any non-negative server
    /// time.
    /// </summary>
    public bool IsExpired(int serverTime) {
        return serverTime >= ExpirationTime;
    }

    public static GuildLeaderboardData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable)) {
            return null;
        }
        Hashtable GuildLeaderboardDataJson = (Hashtable)jsonObj;

        GuildLeaderboardData GuildLeaderboardData = new GuildLeaderboardData();
        GuildLeaderboardData.ExpirationTime = MiniJSONUtils.GetInt32(GuildLeaderboardDataJson, "ExpirationTime", 0);
        // Entries that are not Hashtables are skipped, so gaps in the source do not stop parsing.
        ArrayList entries = MiniJSONUtils.GetArrayList(GuildLeaderboardDataJson, "Entries", new ArrayList());
        for (int i = 0; i < entries.Count; i++) {
            GuildLeaderboardEntryData entry = GuildLeaderboardEntryData.FromJson(entries[i]);
            if (entry != null) {
                GuildLeaderboardData.Entries.Add(entry);
            }
        }

        return GuildLeaderboardData;
    }
}
