/*
 * Carries the guild summary attached to a notification (id, name and average honor points) and
 * converts it to and from a MiniJSON table, using the same three keys in both directions.
 */
using System;
using System.Collections;

[Serializable]
public class PlayerNotificationGuildData {
    public string id;
    public string name;
    public int averageHonorPoints;

    public PlayerNotificationGuildData() {
    }

    #region Serialization
    public static PlayerNotificationGuildData FromJson(object jsonObj) {
        // Input that is not a table gives null; absent strings become empty strings.
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        return new PlayerNotificationGuildData {
            id = MiniJSONUtils.GetString(json, "id", string.Empty),
            name = MiniJSONUtils.GetString(json, "name", string.Empty),
            averageHonorPoints = MiniJSONUtils.GetInt32(json, "averageHonorPoints")
        };
    }

    public Hashtable ToJson() {
        Hashtable jsonObj = new Hashtable();

        MiniJSONUtils.SetString(jsonObj, "id", id);
        MiniJSONUtils.SetString(jsonObj, "name", name);
        MiniJSONUtils.SetInt32(jsonObj, "averageHonorPoints", averageHonorPoints);

        return jsonObj;
    }
    #endregion
}
