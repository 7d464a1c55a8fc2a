/*
 * A weekly PvP period with an id and start and end times, compared against a server time the
 * caller supplies.
 */
using System;
using System.Collections;

[Serializable]
public class PvpWeeklyData {
    public string Id;
    public int StartTime;
    public int EndTime;

    public PvpWeeklyData() {
    }

    public bool IsActive(int serverTime) {
        // A half-open interval: with StartTime 100 and EndTime 200, server time 100 is active and
        // 200 is not.
        return serverTime >= StartTime && serverTime < EndTime;
    }
    public int GetRemainingTime(int serverTime) {
        // Clamped at zero after the end; before the start it still counts down to EndTime, not
        // StartTime.
        return Math.Max(EndTime - serverTime, 0);
    }

    #region Serialization
    public static PvpWeeklyData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        return new PvpWeeklyData {
            Id = MiniJSONUtils.GetString(json, "Id", string.Empty),
            StartTime = MiniJSONUtils.GetInt32(json, "StartTime"),
            EndTime = MiniJSONUtils.GetInt32(json, "EndTime")
        };
    }
    #endregion
}
