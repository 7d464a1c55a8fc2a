/*
 * Describes one guild help request and its optional response, parsed from a MiniJSON Hashtable,
 * with expiry checks that take the server time as an argument.
 */
using System.Collections;

public class GuildHelpRequestData {
    public string guildId;
    public int requestId;
    public string playerId;
    public int serverTime;
    public int expirationTime;
    public GuildHelpRequestType requestType;
    public string requestParameters;
    public string message;
    public GuildHelpRequestResponseData response;

    public bool IsExpired(int serverTime) {
        return serverTime >= expirationTime;
    }

    /// <summary>
    /// A request outlives its own expiry while an unexpired response exists: with expirationTime
    /// 100 and a response expiring at 200, it becomes deletable only at 200.
    /// </summary>
    public bool CanBeDeleted(int serverTime) {
        return IsExpired(serverTime) && (response == null || response.IsExpired(serverTime));
    }

    public bool IsResponded() {
        return response != null;
    }

    /// <summary>
    /// Open only when unanswered, not deletable and not the player's own request. For an unanswered
    /// request, deletable is the same as expired.
    /// </summary>
    public bool CanBeRepondedByPlayer(string playerId, int serverTime) {
        return !IsResponded() && !CanBeDeleted(serverTime) && this.playerId != playerId;
    }

    public static GuildHelpRequestData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable)) {
            return null;
        }
        Hashtable GuildHelpRequestDataJson = (Hashtable)jsonObj;

        // response stays null when the key is missing or not an object, and IsResponded then
        // reports the request as unanswered.
        return new GuildHelpRequestData {
            guildId = MiniJSONUtils.GetString(GuildHelpRequestDataJson, "guildId", string.Empty),
            requestId = MiniJSONUtils.GetInt32(GuildHelpRequestDataJson, "requestId", 0),
            playerId = MiniJSONUtils.GetString(GuildHelpRequestDataJson, "playerId", string.Empty),
            serverTime = MiniJSONUtils.GetInt32(GuildHelpRequestDataJson, "serverTime", 0),
            expirationTime = MiniJSONUtils.GetInt32(GuildHelpRequestDataJson, "expirationTime", 0),
            requestType = (GuildHelpRequestType)MiniJSONUtils.GetInt32(GuildHelpRequestDataJson, "requestType", 0),
            requestParameters = MiniJSONUtils.GetString(GuildHelpRequestDataJson, "requestParameters", string.Empty),
            message = MiniJSONUtils.GetString(GuildHelpRequestDataJson, "message", string.Empty),
            response = GuildHelpRequestResponseData.FromJson(MiniJSONUtils.GetJson(GuildHelpRequestDataJson, "response", null))
        };
    }
}
