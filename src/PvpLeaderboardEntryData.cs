using System;
using System.Collections;

/// <summary>
/// One leaderboard row. Position comes from the server, and SetEntryHonorPoints keeps it in sync
/// when rows are swapped.
/// </summary>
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

        Hashtable dictionary = (Hashtable)jsonObj;
        return new PvpLeaderboardEntryData {
            Position = MiniJSONUtils.GetInt32(dictionary, "Position"),
            Score = MiniJSONUtils.GetInt32(dictionary, "Score"),
            PlayerId = MiniJSONUtils.GetString(dictionary, "PlayerId", string.Empty),
            PlayerName = MiniJSONUtils.GetString(dictionary, "PlayerName", string.Empty),
        };
    }
    #endregion
}
