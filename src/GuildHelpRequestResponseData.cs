/*
 * Holds one member's answer to a help request, including the lent hero and its runes. It converts
 * to and from MiniJSON Hashtables, and FromJson returns null for anything but a Hashtable, which
 * leaves the owning request unanswered.
 */
using System.Collections;

public class GuildHelpRequestResponseData {
    public string guildId;
    public int requestId;
    public string playerId;
    public int serverTime;
    public int expirationTime;
    public HeroData hero;
    public RuneData[] heroRunes;

    /// <summary>
    /// Expired at or after expirationTime; both CanBeDeleted on the request and the guild's
    /// hero-lending check rely on this.
    /// </summary>
    public bool IsExpired(int serverTime) {
        return serverTime >= expirationTime;
    }

    public static GuildHelpRequestResponseData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable)) {
            return null;
        }
        Hashtable GuildHelpRequestDataJson = (Hashtable)jsonObj;

        return new GuildHelpRequestResponseData {
            guildId = MiniJSONUtils.GetString(GuildHelpRequestDataJson, "guildId", string.Empty),
            requestId = MiniJSONUtils.GetInt32(GuildHelpRequestDataJson, "requestId", 0),
            playerId = MiniJSONUtils.GetString(GuildHelpRequestDataJson, "playerId", string.Empty),
            serverTime = MiniJSONUtils.GetInt32(GuildHelpRequestDataJson, "serverTime", 0),
            expirationTime = MiniJSONUtils.GetInt32(GuildHelpRequestDataJson, "expirationTime", 0),
            hero = HeroData.FromJson(MiniJSONUtils.GetJson(GuildHelpRequestDataJson, "hero", null)),
            heroRunes = RuneData.FromJsonArray(MiniJSONUtils.GetArrayList(GuildHelpRequestDataJson, "heroRunes", null))
        };
    }

    /// <summary>
    /// Writes the scalar fields, and the hero only when one is set. heroRunes are not written, so a
    /// round trip through ToJson and FromJson does not carry them.
    /// </summary>
    public Hashtable ToJson() {
        Hashtable GuildHelpRequestResponseRequestDataJson = new Hashtable();

        GuildHelpRequestResponseRequestDataJson["guildId"] = guildId;
        GuildHelpRequestResponseRequestDataJson["requestId"] = requestId;
        GuildHelpRequestResponseRequestDataJson["playerId"] = playerId;
        GuildHelpRequestResponseRequestDataJson["serverTime"] = serverTime;
        GuildHelpRequestResponseRequestDataJson["expirationTime"] = expirationTime;

        if (hero != null) {
            MiniJSONUtils.SetJson(GuildHelpRequestResponseRequestDataJson, "hero", hero.ToJson());
        }

        return GuildHelpRequestResponseRequestDataJson;
    }
}
