/*
 * Sends "notification_update" and, on an OK reply, adds to GameData only the notifications whose
 * ids are not already active, returning the ones added.
 */
using System.Collections.Generic;

public class CmdUpdateNotifications : GameServerCommand
{
    public CmdUpdateNotifications() : base("notification_update")
    {
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        List<PlayerNotificationData> newNotifications = null;
        if (responseParameters.ContainsKey("notifications"))
        {
            string notificationsJson = (string)responseParameters["notifications"];
            if (!string.IsNullOrEmpty(notificationsJson))
            {
                object json = MiniJSON.jsonDecode(notificationsJson);
                newNotifications = PlayerNotificationData.FromJsonArray(json);
                if (newNotifications != null)
                {
                    // remove notifications we already have
                    newNotifications.RemoveAll(x => GameData.Instance.ActivePlayerNotifications.Find(y => y.Id == x.Id) != null);

                    // Only the filtered, new notifications are added and returned.
                    GameData.Instance.AddPlayerNotifications(newNotifications);
                }
            }
        }
        // Never returns null: a missing or empty JSON string, or a null decoded list, gives an
        // empty list.
        if (newNotifications == null)
        {
            newNotifications = new List<PlayerNotificationData>();
        }
        return newNotifications;
    }
}
