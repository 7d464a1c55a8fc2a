/*
 * One leaderboard row (rank, score, player id and name) read from a MiniJSON table. Input that is
 * not a table gives null, and absent strings become empty. PvpLeaderboardData.SetEntryHonorPoints
 * changes Position and Score in place.
 */
using System;
using System.Collections;

[Serializable]
public class PvpLeaderboardEntryData {
    public int Position;
    public int Score;
    public string PlayerId;
    public string PlayerName;

    public PvpLeaderboardEntryData() {
    }

    #region Serialization
    public static PvpLeaderboardEntryData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        return new PvpLeaderboardEntryData {
            Position = MiniJSONUtils.GetInt32(json, "Position"),
            Score = MiniJSONUtils.GetInt32(json, "Score"),
            PlayerId = MiniJSONUtils.GetString(json, "PlayerId", string.Empty),
            PlayerName = MiniJSONUtils.GetString(json, "PlayerName", string.Empty),
        };
    }
    #endregion
}
