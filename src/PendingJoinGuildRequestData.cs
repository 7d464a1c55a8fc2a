/*
 * Holds a player's pending request to join a guild, with the player's name, portrait, power
 * rating, message and expiry time, parsed from a JSON Hashtable.
 */
using System.Collections;

public class PendingJoinGuildRequestData
{
    public string guildId;
    public string playerId;
    public string playerName;
    public string playerPortraitId;
    public int playerPowerRating;
    public string message;
    public int expirationTime;
    
    public bool IsExpired(int serverTime)
    {
        // The boundary is inclusive, so a serverTime equal to expirationTime counts as expired.
        return (serverTime >= this.expirationTime);
    }
    
    public static PendingJoinGuildRequestData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        
        // Missing strings become empty and missing numbers 0; an expirationTime of 0 makes the
        // request expired for any server time of 0 or more.
        PendingJoinGuildRequestData data = new PendingJoinGuildRequestData {
            guildId = MiniJSONUtils.GetString(json, "guildId", string.Empty),
            playerId = MiniJSONUtils.GetString(json, "playerId", string.Empty),
            playerName = MiniJSONUtils.GetString(json, "playerName", string.Empty),
            playerPortraitId = MiniJSONUtils.GetString(json, "playerPortraitId", string.Empty),
            playerPowerRating = MiniJSONUtils.GetInt32(json, "playerPowerRating", 0),
            message = MiniJSONUtils.GetString(json, "message", string.Empty),
            expirationTime = MiniJSONUtils.GetInt32(json, "expirationTime", 0),
        };

        return data;
    }   
}
