/*
 * Sends the player's notification decisions as one "notification_process" request and applies each
 * returned response to local state. The constructor keeps the request list. OnResponseOk matches
 * every response by notification id both to the active notification it removes and to the request
 * that gives its process mode. Depending on the removed notification's type, a response adds
 * prizes, sets the guild, adds a friend or sets a guild help hero.
 */
using System.Collections;
using System.Collections.Generic;

public class CmdProcessNotifications : GameServerCommand
{
    private int serverTime;
    private List<PlayerNotificationRequestData> requests;

    public CmdProcessNotifications(List<PlayerNotificationRequestData> requests, int serverTime) : base("notification_process")
    {
        Parameters.Add("serverTime", serverTime);
        // The whole request list is encoded into a single JSON string parameter.
        Parameters.Add("processRequestArray", MiniJSON.jsonEncode(PlayerNotificationRequestData.ToJsonArray(requests)));

        this.serverTime = serverTime;
        this.requests = requests;
        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        List<PlayerNotificationResponseData> responses = new List<PlayerNotificationResponseData>();
        if (responseParameters.ContainsKey("processResponseArray"))
        {
            string processResponseJson = (string)responseParameters["processResponseArray"];
            if (!string.IsNullOrEmpty(processResponseJson))
            {
                object processResponse = MiniJSON.jsonDecode(processResponseJson);
                // The decoded value is cast to ArrayList, so a reply that is not a JSON array
                // throws here.
                responses = PlayerNotificationResponseData.FromJsonArray((ArrayList)processResponse);
                foreach (PlayerNotificationResponseData resp in responses)
                {
                    PlayerNotificationData oldNotification = GameData.Instance.ActivePlayerNotifications.Find(x => x.Id == resp.id);
                    // May be null when no request has this id; the ACCEPT checks below then fail.
                    PlayerNotificationRequestData reqData = requests.Find(x => x.NotificationId == resp.id);
                    // Removing the match means a later response with the same id finds nothing and
                    // is skipped, so its effects apply once.
                    if (oldNotification != null)
                    {
                        GameData.Instance.ActivePlayerNotifications.Remove(oldNotification);
                    }
                    else
                    {
                        // Responses for notifications not held locally are skipped but remain in
                        // the returned list.
                        continue;
                    }
                    switch (oldNotification.NotificationType)
                    {
                        case PlayerNotificationType.Gift:
                        case PlayerNotificationType.PvpWeeklyReward:
                        case PlayerNotificationType.AdNetworkReward:
                            // Prizes come from the server response, while the friend and help-hero
                            // cases below take their data from the removed local notification.
                            if (resp.prizesData != null)
                            {
                                for (int i = 0; i < resp.prizesData.Length; i++)
                                {
                                    GameData.Instance.PlayerData.AddPrize(resp.prizesData[i], serverTime);
                                }
                            }
                            break;
                        case PlayerNotificationType.GuildInvitvation:
                            if (resp.guildData != null)
                            {
                                GameData.Instance.PlayerData.SetGuildId(resp.guildData.Id);
                                GameData.Instance.PlayerData.GuildData = resp.guildData;
                            }
                            break;
                        case PlayerNotificationType.FriendRequest:
                            // The friend is added only when this request was ACCEPT; any other
                            // mode just drops the notification.
                            if (reqData != null && reqData.ProcessMode == PlayerNotificationRequestType.ACCEPT && oldNotification.Friend != null)
                            {
                                GameData.Instance.PlayerData.FriendListData.AddFriend(oldNotification.Friend);
                            }
                            break;
                        case PlayerNotificationType.GuildHelpRequestResponse:
                            // Besides ACCEPT, the server must report helpHeroAdded; otherwise the
                            // help hero is left unchanged.
                            if (reqData != null && reqData.ProcessMode == PlayerNotificationRequestType.ACCEPT && oldNotification.GuildHelpRequestResponse != null && resp.helpHeroAdded)
                            {
                                GameData.Instance.PlayerData.SetGuildHelpHero(oldNotification.GuildHelpRequestResponse.hero, 
                                    oldNotification.GuildHelpRequestResponse.heroRunes, 
                                    oldNotification.GuildHelpRequestResponse.expirationTime, 
                                    oldNotification.GuildHelpRequestResponse.requestId);
                            }
                            break;
                        case PlayerNotificationType.PvpAttack:
                            // PvpAttack notifications are only removed, as are any types not
                            // listed in this switch.
                            break;
                    }
                }
            }
        }
        return responses;
    }
}
