/*
 * Builds the "login" request from the stored account login response, the platform id, the client
 * version and device info, and turns the reply into a LoginData. OnResponseOk reads only the
 * status and session fields. When the status is Ok, it pushes the cookie, server time and version
 * into GameServer, then marks it connected, and keeps the raw reply in
 * LoginData.responseParameters. DecodeRemainingLoginData must later be called on that same
 * LoginData to decode the player, battle, guild, event and friend payloads. responseParameters is
 * assigned only on the Ok path, so only Ok results are meant for it. In the editor, counters on
 * GameServer can force simulated failure statuses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CmdLogin : GameServerCommand
{
    public CmdLogin() : base("login")
    {
        string platformId = AccountServer.GetPlatformId();
        int clientVersion = VersionManager.GetClientVersion();
        string playerId = GameData.Instance.AccountLoginResponseData.playerId;
        string gameServerToken = GameData.Instance.AccountLoginResponseData.gameServerToken;
        string shardId = GameData.Instance.AccountLoginResponseData.shardId;
        // Always sent as an empty string.
        string analyticsPlayerId = string.Empty;

        Parameters.Add("playerId", playerId);
        Parameters.Add("platformId", platformId);
        Parameters.Add("shardId", shardId);
        Parameters.Add("token", gameServerToken);
        Parameters.Add("clientVersion", clientVersion);          
        Parameters.Add("analyticsPlayerId", analyticsPlayerId);

        // The developerMasterList parameter is sent only when the stored preference equals 1; any
        // other value leaves the key out entirely.
        if (PlayerPrefsWrapper.GetInt("developerMasterList", 0) == 1)
        {
            Parameters.Add("developerMasterList", "true");
        }

        Parameters.Add("deviceCode", SystemInfo.deviceModel);
        Parameters.Add("osVersion", SystemInfo.operatingSystem);

        // Debug info is never registered for this command.
        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.Never;
    }

    /// <summary>
    /// Marks this as the login command; it is the only command in these files that overrides this
    /// property.
    /// </summary>
    public override bool IsLoginCommand
    {
        get
        {
            return true;
        }
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        LoginData loginData = new LoginData();
        // The "status" key is read unconditionally, so a reply without it throws
        // KeyNotFoundException before any field is set.
        loginData.status = (LoginStatus)Convert.ToInt32(responseParameters["status"]);

        // TEST BEGIN

        if (Application.isEditor)
        {
            // Post-decrement: the counter is compared before it drops. A value of 2 forces
            // UnderAttack on the next two editor logins, and the counter then keeps falling below
            // zero, where the test stays false. The ServerDown counter is checked and decremented
            // only when the UnderAttack test failed.
            if (MonoBehaviorSingleton<GameServer>.Instance.editorSimUnderAttackTimes-- > 0)
            {
                loginData.status = LoginStatus.UnderAttack;
                // Adds the retry time that a real reply carries for these statuses, so the branch
                // below can read it.
                responseParameters.Add("retryInTime", 120);
            }
            else if (MonoBehaviorSingleton<GameServer>.Instance.editorSimServerDownTimes-- > 0)
            {
                // Same simulation for ServerDown, also with a 120 retry time.
                loginData.status = LoginStatus.ServerDown;
                responseParameters.Add("retryInTime", 120);
            }
        }

        // TEST END

        loginData.statusDescription = (string)responseParameters["statusDescription"];
        if (loginData.status == LoginStatus.Ok)
        {
            // These keys are required only for Ok; a missing one throws here, before GameServer is
            // updated.
            loginData.sessionCookie = (string)responseParameters["cookie"];
            // The integer server time becomes a DateTime through DateUtil, while the day start
            // time stays a raw integer.
            loginData.serverTime = DateUtil.ConvertToDateTime(Convert.ToInt32(responseParameters["serverTime"]));
            loginData.serverDayStartTime = Convert.ToInt32(responseParameters["serverDayStartTime"]);
            loginData.serverDayOfWeek = (ServerDayOfWeek)Convert.ToInt32(responseParameters["serverDayOfWeek"]);
            loginData.serverVersion = (string)responseParameters["serverVersion"];
        	MonoBehaviorSingleton<GameServer>.Instance.SetSessionCookie(loginData.sessionCookie);
        	MonoBehaviorSingleton<GameServer>.Instance.SetServerTime(loginData.serverTime, loginData.serverDayStartTime, loginData.serverDayOfWeek);
        	MonoBehaviorSingleton<GameServer>.Instance.SetServerVersion(loginData.serverVersion);
            // The whole reply is kept so DecodeRemainingLoginData can finish decoding later.
            loginData.responseParameters = responseParameters;

        	// Connected is set last, after the cookie, time and version are in place.
        	MonoBehaviorSingleton<GameServer>.Instance.SetConnected(true);
        }
        else if (loginData.status == LoginStatus.UnderAttack || loginData.status == LoginStatus.ServerDown)
        {
            // Read only for these two statuses; any other non-Ok status leaves retryInTime
            // unassigned.
            loginData.retryInTime = Convert.ToInt32(responseParameters["retryInTime"]);
        }

        return loginData;
    }

    /// <summary>
    /// Second stage of login decoding: reads the kept reply and fills the remaining LoginData
    /// fields. The keys playerData, newBattles, newBattlesRevengeOpponentIds, activeQuest,
    /// activeLimitedTimeSales, activeNotifications and platform are required and throw when
    /// missing; the others fall back to defaults.
    /// </summary>
    public static void DecodeRemainingLoginData(LoginData loginData)
    {
        Dictionary<string, object> responseParameters = loginData.responseParameters;

        loginData.playerData = PlayerData.FromJson(MiniJSON.jsonDecode((string)responseParameters["playerData"]));
        // An absent "dailyRewards" gives null rather than an empty array, and an absent day below
        // gives -1.
        loginData.dailyRewards = responseParameters.ContainsKey("dailyRewards") ? PrizeData.FromJsonArray(MiniJSON.jsonDecode((string)responseParameters["dailyRewards"])).ToArray() : null;
        loginData.dailyRewardDay = responseParameters.ContainsKey("dailyRewardDay") ? Convert.ToInt32(responseParameters["dailyRewardDay"]) : -1;
        loginData.newBattles = MultiplayerBattleData.FromJsonArray(MiniJSON.jsonDecode((string)responseParameters["newBattles"]));
        List<string> newBattlesOpponentIds = new List<string>();
        object newBattlesRevengeOpponentIds = MiniJSON.jsonDecode((string)responseParameters["newBattlesRevengeOpponentIds"]);
        // A decoded value that is not an array yields an empty id list. Each element is converted
        // with Convert.ToString, so a number 42 becomes "42".
        if (newBattlesRevengeOpponentIds is ArrayList)
        {
            foreach (object temp in (ArrayList)newBattlesRevengeOpponentIds)
            {
                newBattlesOpponentIds.Add(Convert.ToString(temp));
            }
        }
        loginData.newBattlesRevengeOpponentIds = newBattlesOpponentIds.ToArray();
        loginData.activeQuest = QuestData.FromJson(MiniJSON.jsonDecode((string)responseParameters["activeQuest"]));

        // These optional collections become null when their key is absent, while
        // activeLimitedTimeSales and activeNotifications are always decoded.
        loginData.activeVaults = responseParameters.ContainsKey("activeVaults") ? VaultData.FromJsonArray(MiniJSON.jsonDecode((string)responseParameters["activeVaults"])) : null;
        loginData.activeLimitedTimeSales = ActiveLimitedTimeSaleData.FromJsonArray(MiniJSON.jsonDecode((string)responseParameters["activeLimitedTimeSales"]));
        loginData.activePackOffersData = responseParameters.ContainsKey("activePackOffers") ? PackOfferData.FromJsonArray(MiniJSON.jsonDecode((string)responseParameters["activePackOffers"])) : null;
        loginData.activeGenericEventsData = responseParameters.ContainsKey("activeGenericEventsData") ? GenericEventData.FromJsonArray(MiniJSON.jsonDecode((string)responseParameters["activeGenericEventsData"])) : null;
        loginData.activeDungeonsData = responseParameters.ContainsKey("activeDungeonsData") ? DungeonData.FromJsonArray(MiniJSON.jsonDecode((string)responseParameters["activeDungeonsData"])) : null;
        loginData.activeNotifications = PlayerNotificationData.FromJsonArray(MiniJSON.jsonDecode((string)responseParameters["activeNotifications"]));
        loginData.activePvpWeeklyData = responseParameters.ContainsKey("activePvpWeeklyData") ? PvpWeeklyData.FromJson(MiniJSON.jsonDecode((string)responseParameters["activePvpWeeklyData"])) : null;
        // -1 when absent; developerMasterList below is false when absent.
        loginData.masterListUniqueIdentifier = responseParameters.ContainsKey("masterListUniqueIdentifier") ? Convert.ToInt32(responseParameters["masterListUniqueIdentifier"]) : -1;
        loginData.developerMasterList = responseParameters.ContainsKey("developerMasterList") && Convert.ToBoolean(responseParameters["developerMasterList"]);
        loginData.platform = (string)responseParameters["platform"];
        // warSeasonUpdateData, guildData, guildWarData and friendListData are assigned only when
        // present; otherwise they keep whatever LoginData already holds.
        if (responseParameters.ContainsKey("warSeasonUpdateData"))
        {
            loginData.warSeasonUpdateData = GuildWarSeasonUpdateData.FromJson(MiniJSON.jsonDecode((string)responseParameters["warSeasonUpdateData"]));
        }
        if (responseParameters.ContainsKey("guild"))
        {
            loginData.guildData = GuildData.FromJson(MiniJSON.jsonDecode((string)responseParameters["guild"]));
        }
        if (responseParameters.ContainsKey("guildWar"))
        {
            loginData.guildWarData = GuildWarData.FromJson(MiniJSON.jsonDecode((string)responseParameters["guildWar"]));
        }
        loginData.kickedFromGuild = responseParameters.ContainsKey("kickedFromGuild") ? Convert.ToBoolean(responseParameters["kickedFromGuild"]) : false;
        loginData.kickedFromGuildId = responseParameters.ContainsKey("kickedFromGuildId") ? (string)responseParameters["kickedFromGuildId"] : null;
        // A missing join status is cast from 0.
        loginData.joinGuildRequestStatus = (GuildJoinStatus)(responseParameters.ContainsKey("joinGuildRequestStatus") ? Convert.ToInt32(responseParameters["joinGuildRequestStatus"]) : 0);
        loginData.joinGuildRequestStatusGuildId = responseParameters.ContainsKey("joinGuildRequestStatusGuildId") ? (string)responseParameters["joinGuildRequestStatusGuildId"] : null;
        if (responseParameters.ContainsKey("friendList"))
        {
            loginData.friendListData = FriendListData.FromJson(MiniJSON.jsonDecode((string)responseParameters["friendList"]));
        }
        // token and country fall back to empty strings, not null.
        loginData.token = responseParameters.ContainsKey("token") ? (string)responseParameters["token"] : string.Empty;
        loginData.country = responseParameters.ContainsKey("country") ? (string)responseParameters["country"] : string.Empty;
    }
}
