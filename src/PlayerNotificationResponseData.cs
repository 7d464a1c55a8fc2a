/*
 * Parses the server's reply for a processed notification: the notification id, the prizes granted,
 * optional guild data and whether a help hero was added. FromJsonArray skips elements that are not
 * tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class PlayerNotificationResponseData {
    public string id;

    public PrizeData[] prizesData;
    public GuildData guildData;
    public bool helpHeroAdded;

    public PlayerNotificationResponseData() {
    }

    #region Serialization
    public static PlayerNotificationResponseData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        return new PlayerNotificationResponseData {
            id = MiniJSONUtils.GetString(json, "id", string.Empty),
            prizesData = PrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "prizesData", new ArrayList())).ToArray(),
            guildData = GuildData.FromJson(MiniJSONUtils.GetJson(json, "guildData", null)),
            helpHeroAdded = MiniJSONUtils.GetBool(json, "helpHeroAdded", false)
        };
    }
    /// <summary>
    /// Takes an ArrayList directly instead of testing an object's type as the other parsers do.
    /// </summary>
    public static List<PlayerNotificationResponseData> FromJsonArray(ArrayList jsonArray) {
        List<PlayerNotificationResponseData> result = new List<PlayerNotificationResponseData>();
        foreach (object obj in jsonArray) {
            PlayerNotificationResponseData responseData = PlayerNotificationResponseData.FromJson(obj);
            if (responseData != null)
                result.Add(responseData);
        }
        return result;
    }
    #endregion
}
