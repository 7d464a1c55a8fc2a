using System;
using System.Collections;

public class GuildWarSeasonData
{
    // Having a bit of client side expiration helps us prevent players from being still in the
    // past season when hitting server endpoints.
    public const int CLIENT_EXPIRATION_AHEAD_OF_SERVER_TIME = 300;

    public string Id;
    public string GuildWarSeasonTemplateId;
    public int StartTime;
    public int EndTime;
    public GuildWarSeasonTemplateData Template;

    public bool IsActive(int serverTime)
    {
        // The season ends 300 seconds early on the client. For example, with EndTime 10000, it is
        // active only up to 9699.
        return serverTime >= StartTime && serverTime < EndTime - CLIENT_EXPIRATION_AHEAD_OF_SERVER_TIME;
    }

    // Prevent from matchmaking the player if the Guild War is going to end before the player's war state is over
    public bool CanStartWar(int serverTime)
    {
        // The whole preparation, war and end cycle must fit inside the season. The extra 300 on
        // top of IsActive's margin means the cycle must finish 600 seconds before EndTime.
        return IsActive(
            serverTime +
            GameConstants.GuildWarPreparationDuration +
            GameConstants.GuildWarWarDuration +
            GameConstants.GuildWarEndDuration +
            CLIENT_EXPIRATION_AHEAD_OF_SERVER_TIME); }

    public int GetRemainingTime(int serverTime)
    {
        // Counts down to the client-side end, not to EndTime, and never goes below 0.
        return Math.Max(EndTime - CLIENT_EXPIRATION_AHEAD_OF_SERVER_TIME - serverTime, 0);
    }

    public static GuildWarSeasonData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;
        var ht = (Hashtable)jsonObj;
        return new GuildWarSeasonData
        {
            Id = MiniJSONUtils.GetString(ht, "Id", string.Empty),
            GuildWarSeasonTemplateId = MiniJSONUtils.GetString(ht, "GuildWarSeasonTemplateId", string.Empty),
            StartTime = MiniJSONUtils.GetInt32(ht, "StartTime", 0),
            EndTime = MiniJSONUtils.GetInt32(ht, "EndTime", 0),
            Template = GuildWarSeasonTemplateData.FromJson(MiniJSONUtils.GetJson(ht, "Template", new Hashtable()))
        };
    }
}
