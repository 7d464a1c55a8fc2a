/*
 * Models a server notification shown to the player and converts it to and from MiniJSON tables.
 * Text fields are read through properties that prefer the entry in localizations matching the
 * current GUI3DLocalization language, falling back to the raw value from JSON. GetTitle and
 * GetDescription then fall back further to a per-type localized default and finally to a fixed
 * English string. Whether a notification is processed is not stored here but derived from
 * GameData.Instance.ActivePlayerNotifications, and expiry is computed against a server time the
 * caller passes in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerNotificationData {
    public string Id;
    public string PlayerId;
    public PlayerNotificationType NotificationType;

    /// <summary>
    /// Raw server values; the public properties below wrap them with localization, while ToJson
    /// writes these unlocalized values back.
    /// </summary>
    private string title;
    private string notificationText;
    private string notificationImageURL;
    private string notificationURL;
    /// <summary>
    /// Parsed from the "localization" key. FromJson always assigns an array here, possibly empty,
    /// because FromJsonArray never returns null.
    /// </summary>
    private PlayerNotificationLocalizationData[] localizations;

    public ServerPrizeData[] Prizes;
    public PlayerNotificationGuildData Guild;
    public int CreationTime;
    public int ExpirationTime;

    public FriendData Friend;

    public MultiplayerBattleData AttackData;
    public GuildHelpRequestResponseData GuildHelpRequestResponse;

    public PlayerNotificationData() {
    }

    // Use these read-only fields insted of the original ones.
    public string Title {
        get {
            // A localized title wins only when a matching entry exists and its title is non-empty;
            // otherwise the raw title from JSON is returned, which may itself be empty.
            PlayerNotificationLocalizationData localizationData = GetLocalizationForCurrentLanguage();
            if (localizationData != null && !string.IsNullOrEmpty(GetLocalizationForCurrentLanguage().title))
                return GetLocalizationForCurrentLanguage().title;
            return title;
        }
    }
    public string NotificationText {
        get {
            // Same rule as Title, applied to the body text.
            PlayerNotificationLocalizationData localizationData = GetLocalizationForCurrentLanguage();
            if (localizationData != null && !string.IsNullOrEmpty(GetLocalizationForCurrentLanguage().notificationText))
                return localizationData.notificationText;
            return notificationText;
        }
    }
    public string NotificationImageURL {
        get {
            PlayerNotificationLocalizationData localizationData = GetLocalizationForCurrentLanguage();
            if (localizationData != null && !string.IsNullOrEmpty(GetLocalizationForCurrentLanguage().notificationImageURL))
                return localizationData.notificationImageURL;
            return notificationImageURL;
        }
    }
    public string NotificationURL {
        get {
            // FromJson trims the raw notificationURL, but a localized URL is returned exactly as
            // stored.
            PlayerNotificationLocalizationData localizationData = GetLocalizationForCurrentLanguage();
            if (localizationData != null && !string.IsNullOrEmpty(GetLocalizationForCurrentLanguage().notificationURL))
                return localizationData.notificationURL;
            return notificationURL;
        }
    }
    public bool IsProcessed {
        get {
            // A notification counts as processed when its Id is absent from
            // GameData.Instance.ActivePlayerNotifications, so the result changes whenever that
            // list changes.
            return GameData.Instance.ActivePlayerNotifications.Find(x => x.Id == Id) == null;
        }
    }

    /// <summary>
    /// True when there are prizes to collect, or when the type is GuildInvitvation,
    /// GuildHelpRequestResponse or FriendRequest, even without prizes.
    /// </summary>
    public bool HasToClaim() {
        if (Prizes != null && Prizes.Length > 0)
            return true;

        if (NotificationType == PlayerNotificationType.GuildInvitvation ||
            NotificationType == PlayerNotificationType.GuildHelpRequestResponse ||
            NotificationType == PlayerNotificationType.FriendRequest)
            return true;
        return false;
    }

    /// <summary>
    /// Tries the exact current language first, ignoring case. If the language has a hyphen after
    /// its first character, it then tries only the part before the first hyphen; for example
    /// "pt-BR" tries "pt-BR" and then "pt". A match in the first pass always beats the
    /// base-language pass, and within a pass the earliest array entry wins.
    /// </summary>
    public PlayerNotificationLocalizationData GetLocalizationForCurrentLanguage() {
        string currentLanguage = GUI3DLocalization.Instance.GetCurrentLanguage();
        for (int i = 0; i < localizations.Length; i++) {
            if (localizations[i].language.Equals(currentLanguage, StringComparison.InvariantCultureIgnoreCase))
                return localizations[i];
        }

        if (currentLanguage.IndexOf("-") > 0) {
            currentLanguage = currentLanguage.Split('-')[0];
            for (int i = 0; i < localizations.Length; i++) {
                if (localizations[i].language.Equals(currentLanguage, StringComparison.InvariantCultureIgnoreCase))
                    return localizations[i];
            }
        }

        return null; // no match -> returns null.
    }

    /// <summary>
    /// An ExpirationTime of 0 means the notification never expires. Otherwise it is expired once
    /// serverTime reaches ExpirationTime: with expiration 1000, server time 1000 or 1200 leaves 0
    /// remaining and counts as expired, while 900 leaves 100.
    /// </summary>
    public bool IsExpired(int serverTime) {
        return ExpirationTime != 0 && GetRemainingTime(serverTime) == 0;
    }
    public int GetRemainingTime(int serverTime) {
        // Clamped at zero so callers never see a negative countdown. With ExpirationTime 0 this
        // gives 0 for any non-negative serverTime, which is why IsExpired tests for 0 first.
        return Mathf.Max(ExpirationTime - serverTime, 0);
    }

    /// <summary>
    /// Chooses, in order, the Title property (localized or raw), then a localized default title for
    /// the type from the "Notifications" table, then the literal "Notification". Types with no case
    /// here, such as FriendRequest or GuildInvitvation, skip the first two steps and always get
    /// "Notification".
    /// </summary>
    public string GetTitle() {
        string localizedContent = null;
        string defaultTitle = null;
        switch (NotificationType) {
            case PlayerNotificationType.Announcement:
                localizedContent = Title;
                defaultTitle = GUI3DLocalization.Instance.GetText("Notifications", "ANNOUNCEMENT_DEFAULT_TITTLE");
                break;
            case PlayerNotificationType.Gift:
                localizedContent = Title;
                defaultTitle = GUI3DLocalization.Instance.GetText("Notifications", "GIFT_DEFAULT_TITTLE");
                break;
            case PlayerNotificationType.PvpWeeklyReward:
                localizedContent = Title;
                defaultTitle = GUI3DLocalization.Instance.GetText("Notifications", "PVP_REWARD_DEFAULT_TITTLE");
                break;
            case PlayerNotificationType.PvpAttack:
                localizedContent = Title;
                // The {playerName} placeholder is filled from AttackData.playerSquadData.Name, or
                // "???" when no attack data was parsed.
                defaultTitle = GUI3DLocalization.Instance.GetText("Notifications", "PVP_ATTACK_DEFAULT_TITTLE").Replace("{playerName}", AttackData != null ? AttackData.playerSquadData.Name : "???");
                break;
            case PlayerNotificationType.GuildHelpRequestResponse:
                localizedContent = Title;
                string helpProviderName = string.Empty;
                // The helper's name is looked up in the player's own guild by the response's
                // playerId; "???" is used when there is no response or no guild.
                if (GuildHelpRequestResponse == null || GameData.Instance.PlayerData.GuildData == null)
                    helpProviderName = "???";
                else
                    helpProviderName = GameData.Instance.PlayerData.GuildData.GetMemberNameByPlayerId(GuildHelpRequestResponse.playerId);
                defaultTitle = GUI3DLocalization.Instance.GetText("Notifications", "GUILD_HELP_DEFAULT_TITTLE").Replace("{playerName}", helpProviderName);
                break;
            case PlayerNotificationType.AdNetworkReward:
                localizedContent = Title;
                defaultTitle = GUI3DLocalization.Instance.GetText("Notifications", "AD_NETWORK_REWARD_TITTLE");
                break;
        }
        if (string.IsNullOrEmpty(localizedContent))
            localizedContent = defaultTitle;
        if (string.IsNullOrEmpty(localizedContent))
            localizedContent = "Notification";

        return localizedContent;
    }

    /// <summary>
    /// Uses the same three-step fallback as GetTitle, with NotificationText and per-type default
    /// texts, ending in "This is a notification".
    /// </summary>
    public string GetDescription() {
        string localizedContent = null;
        string defaultDescription = null;
        switch (NotificationType) {
            case PlayerNotificationType.Announcement:
                localizedContent = NotificationText;
                defaultDescription = GUI3DLocalization.Instance.GetText("Notifications", "ANNOUNCEMENT_DEFAULT_TEXT");
                break;
            case PlayerNotificationType.Gift:
                localizedContent = NotificationText;
                defaultDescription = GUI3DLocalization.Instance.GetText("Notifications", "GIFT_DEFAULT_TEXT");
                break;
            case PlayerNotificationType.PvpWeeklyReward:
                localizedContent = NotificationText;
                defaultDescription = GUI3DLocalization.Instance.GetText("Notifications", "PVP_REWARD_DEFAULT_TEXT");
                break;
            case PlayerNotificationType.PvpAttack:
                localizedContent = NotificationText;
                // With no attack data no default text is set, so an empty NotificationText falls
                // straight through to the fixed string. Otherwise the default depends on whether
                // the result is PlayerWon.
                if (AttackData != null) {
                    if (AttackData.result.result == BattleResultDataType.PlayerWon)
                        defaultDescription = GUI3DLocalization.Instance.GetText("Notifications", "PVP_ATTACK_DEFAULT_TEXT_WON").Replace("{playerName}", AttackData != null ? AttackData.playerSquadData.Name : "???");
                    else
                        defaultDescription = GUI3DLocalization.Instance.GetText("Notifications", "PVP_ATTACK_DEFAULT_TEXT_LOSE").Replace("{playerName}", AttackData != null ? AttackData.playerSquadData.Name : "???");
                }
                break;
            case PlayerNotificationType.GuildHelpRequestResponse:
                localizedContent = NotificationText;
                string helpProviderName = string.Empty;
                if (GuildHelpRequestResponse == null || GameData.Instance.PlayerData.GuildData == null)
                    helpProviderName = "???";
                else
                    helpProviderName = GameData.Instance.PlayerData.GuildData.GetMemberNameByPlayerId(GuildHelpRequestResponse.playerId);
                defaultDescription = GUI3DLocalization.Instance.GetText("Notifications", "GUILD_HELP_DEFAULT_TEXT").Replace("{playerName}", helpProviderName);
                break;
            case PlayerNotificationType.AdNetworkReward:
                localizedContent = NotificationText;
                defaultDescription = GUI3DLocalization.Instance.GetText("Notifications", "AD_NETWORK_REWARD_TEXT");
                break;
        }

        if (string.IsNullOrEmpty(localizedContent))
            localizedContent = defaultDescription;

        if (string.IsNullOrEmpty(localizedContent))
            localizedContent = "This is a notification";

        return localizedContent;
    }

    #region Serialization
    /// <summary>
    /// Writes the raw, unlocalized fields under the same keys FromJson reads, with the type stored
    /// as its integer value. guildHelpRequestResponse is written only when present.
    /// </summary>
    public Hashtable ToJson() {
        Hashtable jsonObj = new Hashtable();

        MiniJSONUtils.SetString(jsonObj, "id", Id);
        MiniJSONUtils.SetString(jsonObj, "playerId", PlayerId);
        MiniJSONUtils.SetInt32(jsonObj, "notificationType", (int)NotificationType);
        MiniJSONUtils.SetString(jsonObj, "title", title);
        MiniJSONUtils.SetString(jsonObj, "notificationText", notificationText);
        MiniJSONUtils.SetString(jsonObj, "notificationImageURL", notificationImageURL);
        MiniJSONUtils.SetString(jsonObj, "notificationURL", notificationURL);
        MiniJSONUtils.SetArrayList(jsonObj, "localization", PlayerNotificationLocalizationData.ToJsonArray(localizations));
        MiniJSONUtils.SetArrayList(jsonObj, "prizes", ServerPrizeData.ToJsonArray(Prizes));
        MiniJSONUtils.SetJson(jsonObj, "guild", Guild.ToJson());
        MiniJSONUtils.SetJson(jsonObj, "friend", Friend.ToJson());
        MiniJSONUtils.SetInt32(jsonObj, "expirationTime", ExpirationTime);
        if (GuildHelpRequestResponse != null)
            MiniJSONUtils.SetJson(jsonObj, "guildHelpRequestResponse", GuildHelpRequestResponse.ToJson());
        MiniJSONUtils.SetInt32(jsonObj, "creationTime", CreationTime);
        return jsonObj;
    }
    /// <summary>
    /// Serializes each notification in list order.
    /// </summary>
    public static ArrayList ToJsonArray(List<PlayerNotificationData> array) {
        ArrayList jsonArray = new ArrayList();
        foreach (PlayerNotificationData playerNotificationData in array) {
            jsonArray.Add(playerNotificationData.ToJson());
        }
        return jsonArray;
    }

    /// <summary>
    /// Returns null for input that is not a table. Absent string keys become empty strings and an
    /// absent localization key becomes an empty array. guild, friend and attackData get an empty
    /// Hashtable default, whereas guildHelpRequestResponse gets null.
    /// </summary>
    public static PlayerNotificationData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        return new PlayerNotificationData {
            Id = MiniJSONUtils.GetString(json, "id", string.Empty),
            PlayerId = MiniJSONUtils.GetString(json, "playerId", string.Empty),
            NotificationType = (PlayerNotificationType)MiniJSONUtils.GetInt32(json, "notificationType"),
            title = MiniJSONUtils.GetString(json, "title", string.Empty),
            notificationText = MiniJSONUtils.GetString(json, "notificationText", string.Empty),
            notificationImageURL = MiniJSONUtils.GetString(json, "notificationImageURL", string.Empty),
            notificationURL = MiniJSONUtils.GetString(json, "notificationURL", string.Empty).Trim(),
            localizations = PlayerNotificationLocalizationData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "localization", new ArrayList())).ToArray(),
            Prizes = ServerPrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "prizes", new ArrayList())),
            Guild = PlayerNotificationGuildData.FromJson(MiniJSONUtils.GetJson(json, "guild", new Hashtable())),
            Friend = FriendData.FromJson(MiniJSONUtils.GetJson(json, "friend", new Hashtable())),
            ExpirationTime = MiniJSONUtils.GetInt32(json, "expirationTime"),
            AttackData = MultiplayerBattleData.FromJson(MiniJSONUtils.GetJson(json, "attackData", new Hashtable())),
            GuildHelpRequestResponse = GuildHelpRequestResponseData.FromJson(MiniJSONUtils.GetJson(json, "guildHelpRequestResponse", null)),
            CreationTime = MiniJSONUtils.GetInt32(json, "creationTime")
        };
    }
    /// <summary>
    /// Input that is not an array gives an empty list, never null, and elements that are not tables
    /// are skipped.
    /// </summary>
    public static List<PlayerNotificationData> FromJsonArray(object jsonObj) {
        if (!(jsonObj is ArrayList))
            return new List<PlayerNotificationData>();

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<PlayerNotificationData> data = new List<PlayerNotificationData>();
        for (int i = 0; i < jsonArray.Count; i++) {
            PlayerNotificationData playerNotificationData = PlayerNotificationData.FromJson(jsonArray[i]);
            if (playerNotificationData != null)
                data.Add(playerNotificationData);
        }
        return data;
    }
    #endregion
}
