/*
 * Holds a pending guild invitation's guild id, player id and expiry time, parsed from JSON, with
 * an expiry check.
 */
using System.Collections;

public class PendingInviteGuildRequestData
{
    public string guildId;
    public string playerId;
    public int expirationTime;

    public bool IsExpired(int serverTime)
    {
        // The boundary is inclusive: with an expirationTime of 1000, a server time of 1000 already
        // counts as expired.
        return (serverTime >= this.expirationTime);
    }

    public static PendingInviteGuildRequestData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;

        PendingInviteGuildRequestData data = new PendingInviteGuildRequestData
        {
            guildId = MiniJSONUtils.GetString(json, "guildId", string.Empty),
            playerId = MiniJSONUtils.GetString(json, "playerId", string.Empty),
            expirationTime = MiniJSONUtils.GetInt32(json, "expirationTime", 0),
        };

        return data;
    }
}
