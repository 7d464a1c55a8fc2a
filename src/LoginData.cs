using System;
using System.Collections.Generic;

/// <summary>
/// Plain holder for the login response with no parsing or logic of its own. Each field keeps its
/// type default until it is assigned elsewhere.
/// </summary>
public class LoginData
{
    // Members
    public LoginStatus status;               // status code for the login attempt
    public string statusDescription;         // request may contain localized describing why the request failed
    public int retryInTime;                  // seconds to wait till next retry
    public string sessionCookie;             // session cookie from the request
    public DateTime serverTime;              // server time casted to a C# DateTime object (see CSUtilities::ServerTimeToDateTime)
    public int serverDayStartTime;           // server day start time as epoch timestamp
    public ServerDayOfWeek serverDayOfWeek;  // current day of the week
    public string serverVersion;             // version of the server building this response
    public string platform;
    public string token;
    public Dictionary<string, object> responseParameters; //map of key-value pairs containing any possible data for critical responses (twitter auth url etc..

    // Player data
    public PlayerData playerData;   // player data object initialized with data from the backend

    // Battle Log
    public MultiplayerBattleData[] newBattles;
    public string[] newBattlesRevengeOpponentIds;
    public QuestData activeQuest;                                                   // active quest from backend
    public VaultData[] activeVaults;
    public ActiveLimitedTimeSaleData[] activeLimitedTimeSales;
    public PackOfferData[] activePackOffersData;                                    // list of active packs to sell
    public GenericEventData[] activeGenericEventsData;                              // Generic events either free to play or gated to a vip
    public DungeonData[] activeDungeonsData;

    // Guild
    public GuildWarSeasonUpdateData warSeasonUpdateData;                     // guild war season update info (if season start/end)
    public GuildData guildData;
    public GuildWarData guildWarData;

    // Guild status for offline notification
    public bool kickedFromGuild;                                // response from LoginRequest
    public string kickedFromGuildId;                            // response from LoginRequest

    public GuildJoinStatus joinGuildRequestStatus;              // response from LoginRequest
    public string joinGuildRequestStatusGuildId;                // response from LoginRequest

    public bool developerMasterList;
    public int masterListUniqueIdentifier;                      // response from LoginRequest

    /// <summary>
    /// Starts at -1, unlike the other numeric fields, which stay 0 until they are assigned.
    /// </summary>
    public int dailyRewardDay = -1;
    public PrizeData[] dailyRewards;

    // Notification
    public List<PlayerNotificationData> activeNotifications;

    public FriendListData friendListData;

    public PvpWeeklyData activePvpWeeklyData;


    public string country;
}
