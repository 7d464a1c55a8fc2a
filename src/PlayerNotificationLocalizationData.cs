/*
 * Holds one language's override texts for a notification and converts them to and from MiniJSON
 * tables, singly or as arrays. PlayerNotificationData looks entries up by language, ignoring case,
 * and uses a field only when it is non-empty. An entry can therefore override some texts and leave
 * the rest to the raw values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerNotificationLocalizationData {
    public string language; // Always a two letter code.
    public string title;
    public string notificationText;
    public string notificationImageURL;
    public string notificationURL;

    public PlayerNotificationLocalizationData() {
    }

    #region Serialization
    /// <summary>
    /// Input that is not a table gives null. An absent language becomes an empty string, which can
    /// match only an empty current language name.
    /// </summary>
    public static PlayerNotificationLocalizationData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        return new PlayerNotificationLocalizationData {
            language = MiniJSONUtils.GetString(json, "language", string.Empty),
            title = MiniJSONUtils.GetString(json, "title", string.Empty),
            notificationText = MiniJSONUtils.GetString(json, "notificationText", string.Empty),
            notificationImageURL = MiniJSONUtils.GetString(json, "notificationImageURL", string.Empty),
            notificationURL = MiniJSONUtils.GetString(json, "notificationURL", string.Empty)
        };
    }
    /// <summary>
    /// Input that is not an array gives an empty list rather than null, so the ToArray call in
    /// PlayerNotificationData.FromJson never runs on null.
    /// </summary>
    public static List<PlayerNotificationLocalizationData> FromJsonArray(object jsonObj) {
        if (!(jsonObj is ArrayList))
            return new List<PlayerNotificationLocalizationData>();

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<PlayerNotificationLocalizationData> data = new List<PlayerNotificationLocalizationData>();
        for (int i = 0; i < jsonArray.Count; i++) {
            PlayerNotificationLocalizationData playerNotificationLocalizationData = PlayerNotificationLocalizationData.FromJson(jsonArray[i]);
            if (playerNotificationLocalizationData != null)
                data.Add(playerNotificationLocalizationData);
        }
        return data;
    }

    public Hashtable ToJson() {
        Hashtable jsonObj = new Hashtable();

        MiniJSONUtils.SetString(jsonObj, "language", language);
        MiniJSONUtils.SetString(jsonObj, "title", title);
        MiniJSONUtils.SetString(jsonObj, "notificationText", notificationText);
        MiniJSONUtils.SetString(jsonObj, "notificationImageURL", notificationImageURL);
        MiniJSONUtils.SetString(jsonObj, "notificationURL", notificationURL);

        return jsonObj;
    }
    /// <summary>
    /// Writes the entries in array order, mirroring what FromJsonArray reads.
    /// </summary>
    public static ArrayList ToJsonArray(PlayerNotificationLocalizationData[] array) {
        ArrayList jsonArray = new ArrayList();
        foreach (PlayerNotificationLocalizationData playerNotificationLocalization in array) {
            jsonArray.Add(playerNotificationLocalization.ToJson());
        }
        return jsonArray;
    }
    #endregion
}
