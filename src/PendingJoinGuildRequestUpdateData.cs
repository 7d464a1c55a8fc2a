/*
 * Carries an update on a join-guild request: the guild data, the request status and the guild id
 * that the status refers to, all read from JSON.
 */
using System.Collections;

public class PendingJoinGuildRequestUpdateData
{
    public GuildData guild;
    public GuildJoinStatus joinGuildRequestStatus;
    public string joinGuildRequestStatusGuildId = string.Empty;
    
    public static PendingJoinGuildRequestUpdateData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        
        // The status is stored as an integer and cast to GuildJoinStatus, falling back to None
        // when the key is missing.
        PendingJoinGuildRequestUpdateData data = new PendingJoinGuildRequestUpdateData {
            guild = GuildData.FromJson(MiniJSONUtils.GetJson(json, "guild", null)),
            joinGuildRequestStatus = (GuildJoinStatus)MiniJSONUtils.GetInt32(json, "joinGuildRequestStatus", (int)GuildJoinStatus.None),
            joinGuildRequestStatusGuildId = MiniJSONUtils.GetString(json, "joinGuildRequestStatusGuildId", string.Empty),
        };

        return data;
    }   
}
