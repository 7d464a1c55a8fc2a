/*
 * Counts how often an ad reward has been claimed and decides whether it can be claimed again, all
 * in server-time seconds. Limits come from four overridable getters: a cooldown since the last
 * use, a lifetime cap, and caps per day and per week. The day and week counts live in fixed
 * windows that start at the first use after the previous window ran out, not in rolling ones.
 * CanUse answers yes or no, GetNextUseInTime says how long to wait, and Use records a claim.
 */
using System.Collections;

public class AdNetworkRewardData
{
    private const int DAY_SECONDS = 86400;
    private const int WEEK_SECONDS = 604800;

    /// <summary>
    /// Server time of the latest Use. It is 0 after Clear or when the key is absent from JSON.
    /// </summary>
    private int lastUseServerTime;

    private int totalUses;
    /// <summary>
    /// Start of the current day window. Its count only counts while serverTime is less than this
    /// start plus DAY_SECONDS.
    /// </summary>
    private int totalUsesLast24hsServerTime;
    private int totalUsesLast24hs;
    private int totalUsesLastWeekServerTime;
    private int totalUsesLastWeek;

    #region Overridable methods

    protected virtual int GetMinTimeBetweenUses()
    {
        return 900;
    }
    
    protected virtual int GetMaxTotalUses()
    {
        return int.MaxValue; 
    }

    protected virtual int GetMaxTotalUsesLast24hs()
    {
        return 10;
    }

    protected virtual int GetMaxTotalUsesLastWeek()
    {
        return 50;
    }

    #endregion

    #region Parameters

    public int GetTotalUses(int serverTime)
    {
        return totalUses;
    }

    public int GetTotalUsesLast24hs(int serverTime)
    {
        // Example: a window that started at 1000 with 4 uses returns 4 at time 87399 and 0 at time
        // 87400, because by then the window has ended.
        if (totalUsesLast24hsServerTime + DAY_SECONDS > serverTime)
        {
            return totalUsesLast24hs;
        }

        return 0;
    }

    public int GetTotalUsesLastWeek(int serverTime)
    {
        if (totalUsesLastWeekServerTime + WEEK_SECONDS > serverTime)
        {
            return totalUsesLastWeek;
        }

        return 0;
    }
    #endregion

    /// <summary>
    /// Returns 0 when usable now, the seconds until the blocking window resets or the cooldown ends, or int.MaxValue
    /// when no window reset will help.
    /// </summary>
    public int GetNextUseInTime(int serverTime)
    {
        if (CanUse(serverTime))
            return 0;

        // Once the lifetime cap is reached, every window check is skipped and the method falls
        // through to int.MaxValue, since no reset would help. The week is checked before the day,
        // so when both caps are hit the week wait is reported.
        int maxTotalUses = GetMaxTotalUses();
        if (GetTotalUses(serverTime) < maxTotalUses)
        {
            int maxTotalUsesLastWeek = GetMaxTotalUsesLastWeek();
            if (maxTotalUsesLastWeek > 0)
            {
                if (GetTotalUsesLastWeek(serverTime) >= maxTotalUsesLastWeek)
                {
                    // Example: a week window that started at 1000 with its cap reached, checked at
                    // 600000, gives 1000 + 604800 - 600000 = 5800 seconds.
                    return totalUsesLastWeekServerTime + WEEK_SECONDS - serverTime;
                }
            }

            int maxTotalUseLast24hs = GetMaxTotalUsesLast24hs();
            if (maxTotalUseLast24hs > 0)
            {
                if (GetTotalUsesLast24hs(serverTime) >= maxTotalUseLast24hs)
                {
                    return totalUsesLast24hsServerTime + DAY_SECONDS - serverTime;
                }
            }

            int minTimeBetweenUses = GetMinTimeBetweenUses();
            // A server time earlier than the last use fails CanUse but skips this branch, so that
            // case ends at int.MaxValue.
            if (serverTime >= lastUseServerTime && (serverTime - lastUseServerTime) < minTimeBetweenUses)
            {
                return lastUseServerTime + minTimeBetweenUses - serverTime;
            }
        }

        return int.MaxValue;
    }

    public bool CanUse(int serverTime)
    {
        // If the server time is earlier than the last use, the reward cannot be used at all.
        if (serverTime < lastUseServerTime)
            return false;

        if ((serverTime - lastUseServerTime) < GetMinTimeBetweenUses())
            return false; 
        
        if (GetTotalUses(serverTime) >= GetMaxTotalUses())
            return false;

        if (GetTotalUsesLastWeek(serverTime) >= GetMaxTotalUsesLastWeek())
            return false;

        if (GetTotalUsesLast24hs(serverTime) >= GetMaxTotalUsesLast24hs())
            return false;

        return true;
    }

    public void Use(int serverTime)
    {
        lastUseServerTime = serverTime;

        totalUses = GetTotalUses(serverTime) + 1;

        totalUsesLast24hs = GetTotalUsesLast24hs(serverTime) + 1;
        // The window restarts at this use when the old one is at least a day old, which matches
        // the zero count GetTotalUsesLast24hs gave above. Otherwise the start is kept and only the
        // count grows. Example: with a start of 1000, a use at 90000 gives a count of 1 and a
        // start of 90000.
        totalUsesLast24hsServerTime = (serverTime - totalUsesLast24hsServerTime >= DAY_SECONDS) ? serverTime : totalUsesLast24hsServerTime;

        totalUsesLastWeek = GetTotalUsesLastWeek(serverTime) + 1;
        totalUsesLastWeekServerTime = (serverTime - totalUsesLastWeekServerTime >= WEEK_SECONDS) ? serverTime : totalUsesLastWeekServerTime;
    }

    #region JSON
    public static AdNetworkRewardData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;
        
        Hashtable ht = (Hashtable)jsonObj;

        AdNetworkRewardData data = new AdNetworkRewardData();
        InitFromJson(data, ht);

        return data;
    }

    /// <summary>
    /// Protected so that subclasses can fill their own instances. Missing keys give 0, the same
    /// state Clear leaves.
    /// </summary>
    protected static void InitFromJson(AdNetworkRewardData data, Hashtable ht)
    {
        data.lastUseServerTime = MiniJSONUtils.GetInt32(ht, "lastUseServerTime", 0);

        data.totalUses = MiniJSONUtils.GetInt32(ht, "totalUses", 0);

        data.totalUsesLast24hsServerTime = MiniJSONUtils.GetInt32(ht, "totalUsesLast24hsServerTime", 0);
        data.totalUsesLast24hs = MiniJSONUtils.GetInt32(ht, "totalUsesLast24hs", 0);

        data.totalUsesLastWeekServerTime = MiniJSONUtils.GetInt32(ht, "totalUsesLastWeekServerTime", 0);
        data.totalUsesLastWeek = MiniJSONUtils.GetInt32(ht, "totalUsesLastWeek", 0);
    }

    #endregion

    public void Clear()
    {
        lastUseServerTime = 0;
        totalUses = 0;
        totalUsesLast24hs = 0;
        totalUsesLast24hsServerTime = 0;
        totalUsesLastWeek = 0;
        totalUsesLastWeekServerTime = 0;
    }
}
