/*
 * Base data for timed events: an id, a start and end time, display texts and images, and an
 * optional use limit. The end time is treated as arriving CLIENT_EXPIRATION_AHEAD_OF_SERVER_TIME
 * seconds early, so both the active check and the remaining time stop short of EndTime. CanBeUsed
 * combines the time window with the player's remaining uses, which are read from the global event
 * progress counters.
 */
using System;
using System.Collections;
using System.Text;

public class EventData
{
    public const int CLIENT_EXPIRATION_AHEAD_OF_SERVER_TIME = 600;      // 10 minutes

    public int Id;
    public int StartTime;
    public int EndTime;

    public string EventTitle;
    public string EventDescription;
    public string EventShopIcon;
    public string EventShopBackground;
    public string EventCenterBackground;

    public int Limit;

    public bool IsActive(int serverTime)
    {
        // The start is inclusive and the shortened end is exclusive: with StartTime 1000 and
        // EndTime 5000, the event is active from 1000 through 4399.
        return StartTime <= serverTime && serverTime < EndTime - CLIENT_EXPIRATION_AHEAD_OF_SERVER_TIME;
    }

    public int GetRemainingTime(int serverTime)
    {
        // Clamped at 0. With EndTime 5000 and serverTime 4000 this gives 400, and from 4400 on it
        // gives 0.
        return Math.Max(EndTime - CLIENT_EXPIRATION_AHEAD_OF_SERVER_TIME - serverTime, 0);
    }

    public int GetRemainingUses()
    {
        // A Limit of 0 or less means unlimited and reports Int32.MaxValue. With Limit 3 and 2
        // recorded actions, 1 use remains.
        if (Limit > 0)
            return Math.Max(0, Limit - GameData.Instance.PlayerData.EventProgressData.GetActionsCount(Id));
        else
            return Int32.MaxValue;
    }

    public bool CanBeUsed(int serverTime)
    {
        return IsActive(serverTime) && GetRemainingUses() > 0;
    }

    /// <summary>
    /// Subclasses call this from their own FromJson to fill the shared fields; missing keys give 0
    /// or empty strings.
    /// </summary>
    protected void InitFromJson(Hashtable ht)
    {
        Id = MiniJSONUtils.GetInt32(ht, "Id", 0);
        StartTime = MiniJSONUtils.GetInt32(ht, "StartTime", 0);
        EndTime = MiniJSONUtils.GetInt32(ht, "EndTime", 0);
        EventTitle = MiniJSONUtils.GetString(ht, "EventTitle", string.Empty);
        EventDescription = MiniJSONUtils.GetString(ht, "EventDescription", string.Empty);
        EventShopIcon = MiniJSONUtils.GetString(ht, "EventShopIcon", string.Empty);
        EventShopBackground = MiniJSONUtils.GetString(ht, "EventShopBackground", string.Empty);
        EventCenterBackground = MiniJSONUtils.GetString(ht, "EventCenterBackground", string.Empty);
        Limit = MiniJSONUtils.GetInt32(ht, "Limit", 0);
    }
}
