/*
 * Describes a request to process one notification, pairing its id with a processing mode, and
 * serializes a list of such requests into MiniJSON tables. Unlike the notification tables, its
 * keys are capitalized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerNotificationRequestData {
    public string NotificationId;
    public PlayerNotificationRequestType ProcessMode;

    public PlayerNotificationRequestData() {
    }

    public PlayerNotificationRequestData(string notificationId, PlayerNotificationRequestType processMode) {
        NotificationId = notificationId;
        ProcessMode = processMode;
    }

    #region Serialization
    public Hashtable ToJson() {
        Hashtable jsonObj = new Hashtable();

        MiniJSONUtils.SetString(jsonObj, "NotificationId", NotificationId);
        // Sent as the enum's integer value, so reordering PlayerNotificationRequestType members
        // changes what is sent.
        MiniJSONUtils.SetInt32(jsonObj, "ProcessMode", (int)ProcessMode);

        return jsonObj;
    }
    public static ArrayList ToJsonArray(List<PlayerNotificationRequestData> array) {
        ArrayList jsonArray = new ArrayList();
        foreach (PlayerNotificationRequestData playerNotificationData in array) {
            jsonArray.Add(playerNotificationData.ToJson());
        }
        return jsonArray;
    }
    #endregion
}
