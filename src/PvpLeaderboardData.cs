/*
 * Holds a PvP leaderboard's entries and expiration time, parsed from MiniJSON. SetEntryHonorPoints
 * relies on Entries being sorted by descending score, with Position tracking rank, and keeps that
 * order when one player's score changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class PvpLeaderboardData {
    public int ExpirationTime;
    public List<PvpLeaderboardEntryData> Entries = new List<PvpLeaderboardEntryData>();

    public PvpLeaderboardData() {
    }

    /// <summary>
    /// Returns the stored Position, not the list index, or -1 when the player is absent.
    /// </summary>
    public int GetPosition(string playerId) {
        for (int i = 0; i < Entries.Count; i++) {
            if (Entries[i].PlayerId == playerId)
                return Entries[i].Position;
        }
        return -1;
    }

    /// <summary>
    /// Updates the first entry with the given id, then moves it up past lower scores or down past
    /// higher ones, swapping Position with each neighbor it passes; ties never move. Example:
    /// scores 500, 400 and 300 at positions 1 to 3; setting the third to 450 swaps it once with
    /// 400, giving 500, 450, 400 at positions 1, 2, 3. An unknown playerId changes nothing.
    /// </summary>
    public void SetEntryHonorPoints(string playerId, int honorPoints) {
        for (int i = 0; i < Entries.Count; i++) {
            PvpLeaderboardEntryData entryData = Entries[i];
            if (entryData.PlayerId == playerId) {
                entryData.Score = honorPoints;

                // Update entry position using a bubble sort:
                int index = i;
                PvpLeaderboardEntryData entry = Entries[index];
                PvpLeaderboardEntryData previousEntry = index > 0 ? Entries[index - 1] : null;
                while (previousEntry != null && entry.Score > previousEntry.Score) {
                    Entries[index - 1] = entry;
                    Entries[index] = previousEntry;
                    entry.Position--;
                    previousEntry.Position++;
                    index--;
                    previousEntry = index > 0 ? Entries[index - 1] : null;
                }

                // Runs after the upward pass. An entry that moved up sits above a lower score, so
                // this loop moves it only when its score dropped, and at most one of the two loops
                // swaps.
                PvpLeaderboardEntryData nextEntry = index + 1 < Entries.Count ? Entries[index + 1] : null;
                while (nextEntry != null && nextEntry.Score > entry.Score) {
                    Entries[index + 1] = entry;
                    Entries[index] = nextEntry;
                    entry.Position++;
                    nextEntry.Position--;
                    index++;
                    nextEntry = index + 1 < Entries.Count ? Entries[index + 1] : null;
                }

                break;
            }
        }
    }

    #region Serialization
    public static PvpLeaderboardData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        PvpLeaderboardData data = new PvpLeaderboardData();
        data.ExpirationTime = MiniJSONUtils.GetInt32(json, "ExpirationTime");
        // Entries stay in the order received; nothing is sorted here.
        ArrayList jsonArray = MiniJSONUtils.GetArrayList(json, "Entries", new ArrayList());
        for (int i = 0; i < jsonArray.Count; i++) {
            PvpLeaderboardEntryData entry = PvpLeaderboardEntryData.FromJson(jsonArray[i]);
            if (entry != null)
                data.Entries.Add(entry);
        }
        return data;
    }
    #endregion
}
