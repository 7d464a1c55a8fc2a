/*
 * Holds the client's session-wide game state and login identity as singletons created on first
 * access, plus JSON readers for generic events, guild battles and guild upgrades. GameData keeps
 * server data in public fields and manages player notifications: an in-memory active list, and a
 * per-player cache stored as one JSON string in PlayerPrefsWrapper. The notification methods read
 * PlayerData.PlayerId, so PlayerData must be assigned before they run. GameLoginData keeps the
 * account id, the token and recently used player ids, and saves them each time they are set or
 * reset. Each FromJson returns null for input of the wrong shape and uses defaults for missing
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class GameData
{
	/// <summary>
	/// Limit on processed notifications kept in the cache; unprocessed entries are not counted
	/// against it, so the cache itself can grow past this number.
	/// </summary>
	const int MAX_UNREAD_NOTIFICATION_CACHE = 100;
	private static GameData instance = null;
	public AccountLoginResponseData AccountLoginResponseData = new AccountLoginResponseData();			// default values to avoid null error.
	/// <summary>
	/// Must be set before any notification method runs, because those methods compare against
	/// PlayerData.PlayerId.
	/// </summary>
	public PlayerData PlayerData;
	public MultiplayerBattleData[] NewBattles = null;
	public string[] NewBattlesRevengeOpponentIds = null;
	public QuestData ActiveQuest = null;
	public VaultData[] ActiveVaults = null;
	public ActiveLimitedTimeSaleData[] ActiveLimitedTimeSales = null;
	public PackOfferData[] ActivePackOffersData = null;
	public GenericEventData[] ActiveGenericEventsData = null;
	public DungeonData[] ActiveDungeonsData = null;
	public GuildWarSeasonData ActiveGuildWarSeason = null;
	public PvpWeeklyData ActivePvpWeeklyData = null;
	public bool DeveloperMasterList = false;
	public int MasterListUniqueIdentifier = 0;
	public string PlatformId;
	public string Country;
	public GuildWarSeasonEndData LastGuildWarSeasonEndData = null;
	public int NextWarSeasonStartTime = 0;
	public bool KickedFromGuild = false;
	public string KickedFromGuildId = null;
	public GuildJoinStatus JoinGuildRequestStatus = GuildJoinStatus.None;
	public string JoinGuildRequestStatusGuildId = null;
	public SessionVariable<MultiplayerBattleLogData> MultiplayerBattleLogData = null;
	public SessionVariable<PvpLeaderboardData> PvpLeaderboardData = null;
	public SessionVariable<int> PvpLeaderboardMyPosition;
	public List<PlayerNotificationData> ActivePlayerNotifications = new List<PlayerNotificationData>();
	public List<PlayerNotificationData> PlayerNotificationsCache = new List<PlayerNotificationData>();
	public PrizeData[] DailyRewards = null;
	public int DailyRewardDay;

	/// <summary>
	/// Creates the instance on first access and returns that same object afterwards.
	/// </summary>
	public static GameData Instance
	{
		get	
		{
			if (instance == null)
				instance = new GameData();
			return instance;
		}
	}
	
	/// <summary>
	/// Returns whatever the last stored login response holds; before login this comes from the
	/// default object the field starts with.
	/// </summary>
	public string GetGameServerURL()
	{
		return AccountLoginResponseData.gameServerUrl;
	}
	
	public string GetChatServerURL()
	{
		return AccountLoginResponseData.chatServerUrl;
	}

	/*
	 * PlayerNotifications 
	 */
	public List<PlayerNotificationData> GetActivePlayerNotificationsByType(PlayerNotificationType notificationType, int serverTime)
	{
		// FindAll builds a new list, so callers can change the result without touching
		// ActivePlayerNotifications.
		return ActivePlayerNotifications.FindAll(x => x.NotificationType == notificationType && !x.IsExpired(serverTime));
	}
	
	public void LoadPlayerNotificationsCache()
	{
		// A missing key gives null, which skips the decode below and leaves the cache empty.
		string srlzPlayerNotificationsCache = PlayerPrefsWrapper.GetString("PlayerNotificationsCache", null);
		// Clearing first means calling this again rebuilds the cache instead of appending
		// duplicates.
		PlayerNotificationsCache.Clear();
		int currentTime = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		if (!string.IsNullOrEmpty(srlzPlayerNotificationsCache))
		{
			List<PlayerNotificationData> notificationsInCache = PlayerNotificationData.FromJsonArray(MiniJSON.jsonDecode(srlzPlayerNotificationsCache));
			for (int i = 0; i < notificationsInCache.Count; i++)
			{
				PlayerNotificationData notification = notificationsInCache[i];
				// Drops entries that belong to another player or have expired at the current
				// server time, so one device can keep several players' entries in storage but
				// loads only the current one's.
				if (notification.PlayerId != PlayerData.PlayerId || notification.IsExpired(currentTime))
					continue;
				PlayerNotificationsCache.Add(notification);
			}
		}
	}
	
	public void AddPlayerNotification(PlayerNotificationData playerNotification)
	{
		// The active list is appended without any duplicate check; only the cache is deduplicated.
		ActivePlayerNotifications.Add(playerNotification);
		bool cacheChanged = false;
		// An entry counts as already cached only if the same Id is stored for the current player.
		if (PlayerNotificationsCache.Find(x=>x.Id == playerNotification.Id && x.PlayerId == PlayerData.PlayerId) == null)
		{
			cacheChanged = true;
			PlayerNotificationsCache.Add(playerNotification);
		}
		
		// Trimming runs on every add, but the cache is written back only when something new was
		// added, so a trim alone is not persisted until the next write.
		CheckNotificationCacheCapacity();
		
		if (cacheChanged)
		{
			PlayerPrefsWrapper.SetString("PlayerNotificationsCache", MiniJSON.jsonEncode(PlayerNotificationData.ToJsonArray(PlayerNotificationsCache)));
			PlayerPrefsWrapper.Save();	
		}
	}
	
	public void AddPlayerNotifications(List<PlayerNotificationData> playerNotifications)
	{
		// Same flow as AddPlayerNotification, but it writes storage once for the whole batch.
		ActivePlayerNotifications.AddRange(playerNotifications);
		bool cacheChanged = false;
		for (int i = 0; i < playerNotifications.Count; i++)
		{
			PlayerNotificationData notification = playerNotifications[i];
			if (PlayerNotificationsCache.Find(x=>x.Id == notification.Id && x.PlayerId == PlayerData.PlayerId) == null)
			{
				PlayerNotificationsCache.Add(notification);
				cacheChanged = true;
			}
		}
		
		CheckNotificationCacheCapacity();
		
		if (cacheChanged)
		{
			PlayerPrefsWrapper.SetString("PlayerNotificationsCache", MiniJSON.jsonEncode(PlayerNotificationData.ToJsonArray(PlayerNotificationsCache)));
			PlayerPrefsWrapper.Save();	
		}
	}
	
	public void DeleteNotifications(List<PlayerNotificationData> playerNotifications)
	{
		List<PlayerNotificationRequestData> processRequests = new List<PlayerNotificationRequestData>();
		for (int i = 0; i < playerNotifications.Count; i++)
		{
			PlayerNotificationData notification = playerNotifications[i];
			// Only notifications still in the active list are sent to the server as REJECT; ones
			// found only in the cache are removed locally. ActivePlayerNotifications itself is
			// left unchanged here.
			if (ActivePlayerNotifications.Find(x=>x.Id == notification.Id) != null)
				processRequests.Add(new PlayerNotificationRequestData(notification.Id, PlayerNotificationRequestType.REJECT));
			
			PlayerNotificationData notificationInCache = PlayerNotificationsCache.Find(x=>x.Id == notification.Id);
			if (notificationInCache != null)
				PlayerNotificationsCache.Remove(notificationInCache);
		}
		
		if (processRequests.Count > 0)
			MonoBehaviorSingleton<GameServer>.Instance.ProcessNotifications(processRequests, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
		
		// Storage is rewritten even when no cache entry was removed.
		PlayerPrefsWrapper.SetString("PlayerNotificationsCache", MiniJSON.jsonEncode(PlayerNotificationData.ToJsonArray(PlayerNotificationsCache)));
		PlayerPrefsWrapper.Save();	
	}
	
	public void CheckNotificationCacheCapacity()
	{
		if (PlayerNotificationsCache.Count > MAX_UNREAD_NOTIFICATION_CACHE)
		{
			// Works on a copy so the cache is not reordered. After RemoveAll the copy holds only
			// processed notifications.
			List<PlayerNotificationData> unprocessedNotifications = new List<PlayerNotificationData>(PlayerNotificationsCache);
			unprocessedNotifications.RemoveAll(x=>!x.IsProcessed);
			if (unprocessedNotifications.Count > MAX_UNREAD_NOTIFICATION_CACHE)
			{

				// Sorts oldest CreationTime first, so the loop below removes the oldest processed
				// entries. Example: 130 cached with 110 processed gives 110 - 100 = 10 removals,
				// leaving 120; with only 90 processed nothing is removed.
				unprocessedNotifications.Sort((x,y)=>x.CreationTime.CompareTo(y.CreationTime));
				int amountToDeleteFromCache = unprocessedNotifications.Count - MAX_UNREAD_NOTIFICATION_CACHE;
				for (int i = 0; i < amountToDeleteFromCache; i++)
				{
					// Removes every cache entry with this Id, whichever player it belongs to.
					PlayerNotificationsCache.RemoveAll(x=>x.Id == unprocessedNotifications[i].Id);
				}
			}
		}
	}
}

/// <summary>
/// Keeps the account credentials, mirrored in PlayerPrefsWrapper; call InitFromCache at startup to
/// restore them.
/// </summary>
public class GameLoginData
{
	private static GameLoginData instance = null;
	private string accountPlayerId;
	private string accountToken;
	private List<string> lastKnownPlayerIds = new List<string>();
	
	public static GameLoginData Instance
	{
		get	
		{
			if (instance == null)
				instance = new GameLoginData();
			return instance;
		}
	}
	
	public string GetAccountPlayerId()
	{
		return accountPlayerId;
	}
	public string GetAccountToken()
	{
		return accountToken;
	}
	
	public string[] GetLastKnownPlayerIds()
	{
		return lastKnownPlayerIds.ToArray();
	}
	
	/// <summary>
	/// Stores the credentials and records the player id once in the recent list. When that addition
	/// makes eleven entries, the entry at index 10 is removed so the list stays at ten. Every call
	/// saves, whether or not the list changed.
	/// </summary>
	public void SetAccountData(string accountPlayerId, string accountToken)
	{
		this.accountPlayerId = accountPlayerId;
		this.accountToken = accountToken;
		if (!lastKnownPlayerIds.Contains(accountPlayerId))
		{
			lastKnownPlayerIds.Add(accountPlayerId);
			if (lastKnownPlayerIds.Count > 10)
				lastKnownPlayerIds.RemoveAt(10);
		}
		SaveCachedData();
	}
	
	public void InitFromCache()
	{
		LoadCachedData();
	}
	
	private void SaveCachedData()
	{
		PlayerPrefsWrapper.SetString("AccountPlayerId", accountPlayerId);
		PlayerPrefsWrapper.SetString("AccountToken", accountToken);
		// Ids are joined with commas, so an id that contains a comma would come back split into
		// several ids on load.
		PlayerPrefsWrapper.SetString("LastKnownPlayerIds", string.Join(",", lastKnownPlayerIds.ToArray()));
		PlayerPrefsWrapper.Save();
	}
	
	private void LoadCachedData()
	{
		accountPlayerId = PlayerPrefsWrapper.GetString("AccountPlayerId", string.Empty);
		accountToken = PlayerPrefsWrapper.GetString("AccountToken", string.Empty);
		// RemoveEmptyEntries turns a missing or empty value into an empty list rather than a list
		// with one empty id.
		lastKnownPlayerIds = new List<string>(PlayerPrefsWrapper.GetString("LastKnownPlayerIds", string.Empty).Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries));
	}
	
	/// <summary>
	/// Clears only the id and the token; the recent player id list is kept and saved again as it
	/// is.
	/// </summary>
	public void Reset()
	{
		accountPlayerId = string.Empty;
		accountToken = string.Empty;
		SaveCachedData();
	}
}
/** 
 * Represents a GenericEvent.
 * @class GenericEventData
 */
public class GenericEventData : EventData 
{
	/** event's target type*/
	public GenericEventTargetType TargetType;
	/** event's target url */
	public string TargetUrl;
	/** event's target single player entry id found in SingePlayerEntryMasterlist */
	public string TargetSinglePlayerEntryId;
	/** event's target shop entry id */
	public string TargetShopEntryId;

	/** 
	 * Create a GenericEventData object from JSON object.
	 */
	public static GenericEventData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
			return null;
		Hashtable jsonHashtable = (Hashtable)jsonObj;
		GenericEventData data = new GenericEventData();
		// Base EventData fields are filled first; the target fields below are read from the same
		// table.
		data.InitFromJson(jsonHashtable);
		
		// A missing key gives 0, which is cast straight to GenericEventTargetType.
		data.TargetType = (GenericEventTargetType)MiniJSONUtils.GetInt32(jsonHashtable, "TargetType", 0);
		data.TargetUrl  = MiniJSONUtils.GetString(jsonHashtable, "TargetUrl", string.Empty);
		data.TargetSinglePlayerEntryId = MiniJSONUtils.GetString(jsonHashtable, "TargetSinglePlayerEntryId", string.Empty);
		data.TargetShopEntryId = MiniJSONUtils.GetString(jsonHashtable, "TargetShopEntryId", string.Empty);
		return data;
	}

	/** Checks if event is available for live ops
	  * Only events which target available not locked feature are allowed on live ops. 
	  * Example of this scenario: single player mode event target is Arena but not unlocked.*/
	public bool IsTargetAvailable()
	{
		switch(TargetType)
		{
		case GenericEventTargetType.None:
			return true;

		case GenericEventTargetType.Arena:
			// Needs PlayerData to be set, since it asks whether the Pvp feature is unlocked.
			return GameData.Instance.PlayerData.IsFeatureUnlocked(PlayerFeature.Pvp);

		case GenericEventTargetType.Shop:
			return true;

		case GenericEventTargetType.URL:
			return true;

		case GenericEventTargetType.SinglePlayerMap:
			// An empty entry id counts as available; a given id must exist in the single-player
			// master list.
			if (!string.IsNullOrEmpty(TargetSinglePlayerEntryId))
			{
				SinglePlayerEntry entry = MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntryById(TargetSinglePlayerEntryId);
				return (entry != null);
			}
			return true;

		default:
			// Any target type not listed above is treated as unavailable.
			return false;
		}
	}

	/** 
	 * Create an array of GenericEventData objects from JSON array object.
	 */
	public static GenericEventData[] FromJsonArray(object jsonObj)
	{
		if (!(jsonObj is ArrayList))
			return null;
		ArrayList jsonArray = (ArrayList)jsonObj;
		List<GenericEventData> list = new List<GenericEventData>();
		for (int i = 0; i < jsonArray.Count; i++)
		{
			// Elements that are not tables are skipped, so the result can be shorter than the
			// input; a non-array input gives null instead.
			GenericEventData data = GenericEventData.FromJson(jsonArray[i]);
			if (data != null)
				list.Add(data);
		}
		return list.ToArray();
	}
}
/// <summary>
/// Battle record whose enemy name, id and squad all come from enemySquadData.
/// </summary>
public class GuildBattleData : BattleData
{
	public string enemyPartyBuff;
	public int enemyDefeats;
	public int masterListUniqueIdentifier;
	public SquadData enemySquadData = new SquadData();

    public GuildBattleData()
	{
	}

    public override string EnemyName
    {
        get { return this.enemySquadData.Name; }
    }
    public override string EnemyPlayerId
    {
        get { return this.enemySquadData.PlayerId; }
    }
    public override SquadData EnemySquadData
    {
        get { return this.enemySquadData; }
    }
	
	public static GuildBattleData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
			return null;
		
		Hashtable jsonHashtable = (Hashtable)jsonObj;		
		GuildBattleData data = new GuildBattleData();
		
		// Set base class
		BattleData.SetBattleDataFromJson(data, jsonHashtable);
	
		data.enemyPartyBuff = MiniJSONUtils.GetString(jsonHashtable, "enemyPartyBuff", string.Empty);
		// A missing squad key passes an empty table, so SquadData.FromJson still runs on a table.
		data.enemySquadData = SquadData.FromJson(MiniJSONUtils.GetJson(jsonHashtable, "enemySquadData", new Hashtable()));
		data.enemyDefeats = MiniJSONUtils.GetInt32(jsonHashtable, "enemyDefeats", 0);
		data.masterListUniqueIdentifier = MiniJSONUtils.GetInt32(jsonHashtable, "masterListUniqueIdentifier", 0);
		return data;
	}
	
	public static GuildBattleData[] FromJsonArray(object jsonObj)
	{
		if (!(jsonObj is ArrayList))
			return null;
		
		ArrayList jsonArray = (ArrayList)jsonObj;
		GuildBattleData[] battles = new GuildBattleData[jsonArray.Count];
		for (int i = 0; i < jsonArray.Count; i++)
		{	
			GuildBattleData battle = GuildBattleData.FromJson(jsonArray[i]);
			// Unlike the other array readers here, one element that is not a table makes the whole
			// result null.
			if (battle == null)
				return null;
			battles[i] = battle;
		}
		return battles;
	}
}

public class GuildBoughtUpgradeData
{
	public string UpgradeId;
	public int UpgradeLevel;
	
	public static GuildBoughtUpgradeData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
			return null;
		Hashtable jsonHashtable = (Hashtable)jsonObj;
		return new GuildBoughtUpgradeData() 
		{
			UpgradeId = MiniJSONUtils.GetString(jsonHashtable, "UpgradeId", string.Empty),
			UpgradeLevel = MiniJSONUtils.GetInt32(jsonHashtable, "UpgradeLevel", 0)
		};
	}
	
	/// <summary>
	/// Takes an ArrayList directly; null input gives null, and elements that are not tables are
	/// skipped.
	/// </summary>
	public static List<GuildBoughtUpgradeData> FromJsonArray(ArrayList jsonArray)
	{
		if (jsonArray == null)
			return null;
		List<GuildBoughtUpgradeData> result = new List<GuildBoughtUpgradeData>();
		foreach (object jsonObj in jsonArray)
		{
			GuildBoughtUpgradeData data = FromJson(jsonObj);
			if (data != null)
				result.Add(data);
		}
		return result;
	}
}
