/*
 * Holds one player's saved state and applies game actions to it locally: currencies, XP and level,
 * three regenerating energy pools, tutorial progress, guild help, transmutation points and the two
 * timed starter offers. FromJson builds an instance from a parsed Hashtable. Most actions come as
 * a Can* check and a matching action that re-runs that check, then pays through RemovePrice,
 * RemoveGold or RemoveGems, which also add to counters in stats. Rewards from battles, shops,
 * packs, vaults and missions all pass through AddPrize. Each energy pool is stored as a count plus
 * an anchor time and is worked out from server time when needed. Get* methods only compute a
 * value, while Update*, Consume*, Fill* and Set* write it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
	private const int MIN_HONOR_POINTS = 0;
	private const int MAX_HONOR_POINTS = 5000;

	/// <summary>
	/// Starts as an empty string. FromJson copies it into squadData.PlayerId, and the guild-help
	/// methods use it to find this player's own requests in GuildData.
	/// </summary>
	private string playerId = string.Empty;

	private PlayerType playerType;

	/// <summary>
	/// Server time when the first-time offer window opened. Any value &lt;= 0, including the
	/// default -1, means the window never started. FinishActiveTutorial sets it when the required
	/// tutorial is first completed, and ResetFirstTimeOffers sets it again.
	/// </summary>
	public int firstTimeOfferStartedTimer = -1;

	/// <summary>
	/// Set to the purchase time when the first-time offer is bought in BuyShop.
	/// SecondTimeOfferRemainingTime reads it only when firstTimeOfferBought is true.
	/// </summary>
	public int secondTimeOfferStartedTimer = -1;

	/// <summary>
	/// Set together with firstTimeOfferStartedTimer when
	/// GameConstants.FirstTimeOfferRequiredTutorial is finished for the first time. It stays -1
	/// until then.
	/// </summary>
	public int firstTutorialFinishedTime = -1;

	private int gold;

	private int pvpCurrency;

	private int gems;

	private int honorPoints;

	private int xp;

	private int level;

	/// <summary>
	/// Counts multiplayer wins in which the battle's player squad belonged to another player id.
	/// UpdateFromBattleResultResponse increments it.
	/// </summary>
	private int multiplayerLossesVictimCount;

	/// <summary>
	/// A null or empty value means no tutorial is running, which is how IsInTutorial tests it.
	/// StopActiveTutorial sets it to null, while FinishActiveTutorial sets it to an empty string.
	/// </summary>
	private string activeTutorialId;

	private int activeTutorialStep;

	/// <summary>
	/// Ordered record of finished tutorials. It must be changed together with
	/// finishedTutorialIdsSet, because IsTutorialFinished reads only the set.
	/// </summary>
	private List<string> finishedTutorialIds = new List<string>();

	/// <summary>
	/// Set version of finishedTutorialIds used for lookups. FromJson rebuilds it from the list, and
	/// every method that adds or removes a tutorial id updates both collections.
	/// </summary>
	private HashSet<string> finishedTutorialIdsSet = new HashSet<string>();

	private InventoryData inventory = new InventoryData();

	private SinglePlayerProgressData singlePlayerProgress = new SinglePlayerProgressData();

	private MissionsProgressData missionsProgress = new MissionsProgressData();

	private StatsData stats = new StatsData();

	private QuestProgressData questProgress = new QuestProgressData();

	private VaultProgressData vaultProgress = new VaultProgressData();

	private EventProgressData eventProgressData = new EventProgressData();

	private DungeonProgressData dungeonProgressData = new DungeonProgressData();

	private int dailyMissionsStartTime;

	/// <summary>
	/// Single-player energy as it stood at energySinglePlayerTime. The current value adds one unit
	/// for each full SinglePlayerEnergyRecoveryTime that has passed since then, up to the level's
	/// maximum.
	/// </summary>
	private int energySinglePlayer;

	/// <summary>
	/// Anchor time for energySinglePlayer. When regenerated units are committed it moves forward by
	/// whole recovery periods only, so progress toward the next unit is kept.
	/// </summary>
	private int energySinglePlayerTime;

	/// <summary>
	/// Multiplayer energy at energyMultiplayerTime. It regenerates with
	/// MultiplayerEnergyRecoveryTime up to GetMaxMultiplayerEnergy.
	/// </summary>
	private int energyMultiplayer;

	private int energyMultiplayerTime;

	/// <summary>
	/// Guild energy at energyGuildTime. Unlike the other pools, its maximum is the fixed
	/// GameConstants.GuildMaxEnergy and does not depend on level.
	/// </summary>
	private int energyGuild;

	private int energyGuildTime;

	private string guildId;

	private int lastJoinGuildTime;

	/// <summary>
	/// Has no initializer, so in a PlayerData made with new it stays null until FromJson assigns
	/// it. The same holds for the other uninitialized reference fields below.
	/// </summary>
	private ActiveBoostsData activeBoostsData;

	private AdNetworkData adNetworkData;

	/// <summary>
	/// The player's heroes and runes. CreateFakeOpponent and FromJson both set its PlayerId to this
	/// player's id.
	/// </summary>
	private SquadData squadData;

	private CollectionData collectionData;

	private MarketFeatureData marketData;

	/// <summary>
	/// Hero lent through guild help. HasGuildHelpHero treats it as usable only while the server
	/// time is before guildHelpHeroExpirationTime.
	/// </summary>
	private HeroData guildHelpHero;

	private RuneData[] guildHelpHeroRunes;

	private int guildHelpHeroExpirationTime;

	/// <summary>
	/// Id of the guild help request that supplied guildHelpHero. ResetGuildHelp clears it, but
	/// UseGuildHelpHero keeps it, so CanRequestGuildHelp can still recognise that request as
	/// already used.
	/// </summary>
	private int guildHelpHeroRequestId;

	/// <summary>
	/// Earliest server time for the next normal help request. UseGuildHelpHero sets it to the usage
	/// time plus GuildHelpUsageCooldownTime.
	/// </summary>
	private int nextGuildHelpRequestTime;

	private int transmutationPoints;

	public bool firstTimeOfferBought;

	public bool secondTimeOfferBought;

	public bool firstTimeGemScrollUsed;

	private PendingJoinGuildRequestData pendingJoinGuildRequest;

	private DailyRewardData dailyRewardData;

	/// <summary>
	/// Null when the player has no guild data loaded. Every guild-related method here except
	/// StartGuildUpgrade checks it for null before use.
	/// </summary>
	public GuildData GuildData;

	public FriendListData FriendListData;

	public string PlayerId
	{
		get
		{
			return playerId;
		}
	}

	public PlayerType PlayerType
	{
		get
		{
			return playerType;
		}
	}

	public int Gold
	{
		get
		{
			return gold;
		}
	}

	/// <summary>
	/// Upper limit that AddGold applies unless canExceedCapacity is passed. Gold can still go above
	/// it through the bypass paths, such as bought gold and sold heroes.
	/// </summary>
	public int GoldCapacity
	{
		get
		{
			return 999999999;
		}
	}

	public int Gems
	{
		get
		{
			return gems;
		}
	}

	public int PvpCurrency
	{
		get
		{
			return pvpCurrency;
		}
	}

	public int HonorPoints
	{
		get
		{
			return honorPoints;
		}
	}

	public int XP
	{
		get
		{
			return xp;
		}
	}

	/// <summary>
	/// XP needed to leave the current level, read from the level table. XP holds only the progress
	/// within the current level, because AddXp subtracts each threshold it passes.
	/// </summary>
	public int NextLevelXP
	{
		get
		{
			return MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(level).NextLevelXp;
		}
	}

	public bool HasNextLevel
	{
		get
		{
			return MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.HasNextLevel(level);
		}
	}

	public int Level
	{
		get
		{
			return level;
		}
	}

	/// <summary>
	/// Returns the stored count without regeneration. GetSinglePlayerEnergy gives the value at a
	/// given server time.
	/// </summary>
	public int DebugEnergySinglePlayer
	{
		get
		{
			return energySinglePlayer;
		}
	}

	public int DebugEnergyMultiplayer
	{
		get
		{
			return energyMultiplayer;
		}
	}

	public int DebugEnergyGuild
	{
		get
		{
			return energyGuild;
		}
	}

	public InventoryData Inventory
	{
		get
		{
			return inventory;
		}
	}

	public CollectionData Collection
	{
		get
		{
			return collectionData;
		}
	}

	public MarketFeatureData MarketData
	{
		get
		{
			return marketData;
		}
	}

	public string ActiveTutorialId
	{
		get
		{
			return activeTutorialId;
		}
	}

	public int ActiveTutorialStep
	{
		get
		{
			return activeTutorialStep;
		}
	}

	public SinglePlayerProgressData SinglePlayerProgress
	{
		get
		{
			return singlePlayerProgress;
		}
	}

	public int TransmutationPoints
	{
		get
		{
			return transmutationPoints;
		}
	}

	public StatsData Stats
	{
		get
		{
			return stats;
		}
	}

	public string GuildId
	{
		get
		{
			return guildId;
		}
	}

	public int LastJoinGuildTime
	{
		get
		{
			return lastJoinGuildTime;
		}
	}

	public QuestProgressData QuestProgress
	{
		get
		{
			return questProgress;
		}
	}

	public VaultProgressData VaultProgress
	{
		get
		{
			return vaultProgress;
		}
	}

	public ActiveBoostsData ActiveBoosts
	{
		get
		{
			return activeBoostsData;
		}
	}

	public EventProgressData EventProgressData
	{
		get
		{
			return eventProgressData;
		}
	}

	public DungeonProgressData DungeonProgressData
	{
		get
		{
			return dungeonProgressData;
		}
	}

	public AdNetworkData AdNetworkData
	{
		get
		{
			return adNetworkData;
		}
	}

	public MissionsProgressData MissionsProgress
	{
		get
		{
			return missionsProgress;
		}
	}

	public int DailyMissionsStartTime
	{
		get
		{
			return dailyMissionsStartTime;
		}
	}

	/// <summary>
	/// Feature gates here compare the current level against the level table, so raising level
	/// through AddXp or SetLevel can open features.
	/// </summary>
	public bool IsMultiplayerEnabled
	{
		get
		{
			return MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.IsFeatureUnlockedByLevel(PlayerFeature.Pvp, level);
		}
	}

	public bool IsGuildEnabled
	{
		get
		{
			return MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.IsFeatureUnlockedByLevel(PlayerFeature.Guild, level);
		}
	}

	public bool IsSpecialDungeonEnabled
	{
		get
		{
			return MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.IsFeatureUnlockedByLevel(PlayerFeature.SpecialDungeon, level);
		}
	}

	public bool IsQuestEnabled
	{
		get
		{
			// True once TutorialQuest is finished, and also while it is the active tutorial, so
			// quests open during that tutorial itself.
			return IsTutorialFinished("TutorialQuest") || (IsInTutorial && ActiveTutorialId == "TutorialQuest");
		}
	}

	public bool IsRunesEnabled
	{
		get
		{
			// Runes unlock when one specific campaign stage has been won.
			SinglePlayerEntry entryById = MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntryById("campaign1-4-Normal");
			// If that stage is missing from the master list, the property logs a warning and
			// returns true, so runes are not locked by the absence.
			if (entryById == null)
			{
				UnityEngine.Debug.LogWarning("Single Player entry required for IsRunesEnabled doesn't exists");
				return true;
			}
			return singlePlayerProgress.GetWon(entryById.Id);
		}
	}

	public bool IsStartTutorialFinished
	{
		get
		{
			return IsTutorialFinished("TutorialStart");
		}
	}

	public bool IsStartTutorialFirstStepActive
	{
		get
		{
			// The id comes from this instance, but the step is read through
			// GameData.Instance.PlayerData. Both count only on the global player's data.
			return ActiveTutorialId == "TutorialStart" && (GameData.Instance.PlayerData.ActiveTutorialStep == 0 || GameData.Instance.PlayerData.ActiveTutorialStep == 1);
		}
	}

	public int FirstTimeOfferRemainingTime
	{
		get
		{
			// Returns 0 if the window never started or the offer was already bought.
			if (firstTimeOfferStartedTimer <= 0)
			{
				return 0;
			}
			if (firstTimeOfferBought)
			{
				return 0;
			}
			// Example: started at 1000 with a duration of 3600. At server time 1300, elapsed is
			// 300, so 3300 remains. A non-positive elapsed time or one past the duration gives 0.
			int elapsed = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() - firstTimeOfferStartedTimer;
			if (elapsed <= 0 || elapsed > GameConstants.FirstTimeOfferDuration)
			{
				return 0;
			}
			return GameConstants.FirstTimeOfferDuration - elapsed;
		}
	}

	public bool IsFirstTimeOfferAvailable
	{
		get
		{
			ShopEntry entryById = MasterList<ShopMasterList, ShopEntry>.Instance.GetEntryById(GameConstants.FirstTimeOfferShopId);
			// Needs the shop entry to exist, the required tutorial to be finished, the offer to be
			// unbought and time left in its window.
			return entryById != null && IsTutorialFinished(GameConstants.FirstTimeOfferRequiredTutorial) && !firstTimeOfferBought && FirstTimeOfferRemainingTime > 0;
		}
	}

	public int SecondTimeOfferRemainingTime
	{
		get
		{
			// The first window must have started even when the second offer's own timer is used,
			// so a player who never opened the first window gets 0.
			if (firstTimeOfferStartedTimer <= 0)
			{
				return 0;
			}
			if (secondTimeOfferBought)
			{
				return 0;
			}
			int startTime;
			// The second window opens at the first-offer purchase time if the first offer was
			// bought. Otherwise it opens when the first window ends. Example: first started at
			// 1000 with a duration of 3600 and not bought, so the second opens at 4600. At 5000
			// with a second duration of 7200, 6800 remains.
			if (firstTimeOfferBought)
			{
				startTime = secondTimeOfferStartedTimer;
			}
			else
			{
				startTime = firstTimeOfferStartedTimer + GameConstants.FirstTimeOfferDuration;
			}
			if (startTime <= 0)
			{
				return 0;
			}
			int elapsed = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() - startTime;
			if (elapsed <= 0 || elapsed > GameConstants.SecondTimeOfferDuration)
			{
				return 0;
			}
			return GameConstants.SecondTimeOfferDuration - elapsed;
		}
	}

	public bool IsSecondTimeOfferAvailable
	{
		get
		{
			ShopEntry entryById = MasterList<ShopMasterList, ShopEntry>.Instance.GetEntryById(GameConstants.SecondTimeOfferShopId);
			// The first offer must be bought or have run out, so the two offers are never offered
			// together.
			return entryById != null && IsTutorialFinished(GameConstants.FirstTimeOfferRequiredTutorial) && (firstTimeOfferBought || FirstTimeOfferRemainingTime == 0) && SecondTimeOfferRemainingTime > 0 && !secondTimeOfferBought;
		}
	}

	public PendingJoinGuildRequestData PendingJoinGuildRequest
	{
		get
		{
			return pendingJoinGuildRequest;
		}
	}

	public SquadData SquadData
	{
		get
		{
			return squadData;
		}
	}

	public DailyRewardData DailyRewardData
	{
		get
		{
			return dailyRewardData;
		}
	}

	public HeroData GuildHelpHero
	{
		get
		{
			return guildHelpHero;
		}
	}

	public RuneData[] GuildHelpHeroRunes
	{
		get
		{
			return guildHelpHeroRunes;
		}
	}

	public int GuildHelpHeroExpirationTime
	{
		get
		{
			return guildHelpHeroExpirationTime;
		}
	}

	public int GuildHelpHeroRequestId
	{
		get
		{
			return guildHelpHeroRequestId;
		}
	}

	public int NextGuildHelpRequestTime
	{
		get
		{
			return nextGuildHelpRequestTime;
		}
	}

	/// <summary>
	/// Requires no live help hero, the cooldown to be over or allowForce to be set, and a loaded
	/// guild. The player's latest request then decides the answer: allowed if there is none, if it
	/// is the request already used for the current help hero, or if it is unanswered and the
	/// request is being forced.
	/// </summary>
	public bool CanRequestGuildHelp(int serverTime, bool allowForce)
	{
		if (!HasGuildHelpHero(serverTime) && (serverTime >= nextGuildHelpRequestTime || allowForce) && GuildData != null)
		{
			global::GuildHelpRequestData guildHelpRequestData = GuildData.FindLastHelpRequestByPlayerId(playerId, serverTime);
			return guildHelpRequestData == null || guildHelpRequestData.requestId == guildHelpHeroRequestId || (!guildHelpRequestData.IsResponded() && allowForce);
		}
		return false;
	}

	/// <summary>
	/// Returns the longest of three waits: the help hero expiring, the usage cooldown ending, and
	/// this player's latest other request expiring. Example: 100, 300 and 200 seconds give 300.
	/// Starting from 0 with Max keeps the result non-negative.
	/// </summary>
	public int GetRequestGuildHelpCooldownRemainingTime(int serverTime)
	{
		int remainingTime = 0;
		if (serverTime < guildHelpHeroExpirationTime && guildHelpHero != null)
		{
			remainingTime = Mathf.Max(remainingTime, guildHelpHeroExpirationTime - serverTime);
		}
		if (serverTime < nextGuildHelpRequestTime)
		{
			remainingTime = Mathf.Max(remainingTime, nextGuildHelpRequestTime - serverTime);
		}
		if (GuildData != null)
		{
			global::GuildHelpRequestData guildHelpRequestData = GuildData.FindLastHelpRequestByPlayerId(playerId, serverTime);
			if (guildHelpRequestData != null && guildHelpRequestData.requestId != guildHelpHeroRequestId)
			{
				remainingTime = Mathf.Max(remainingTime, guildHelpRequestData.expirationTime - serverTime);
			}
		}
		return remainingTime;
	}

	public int FirstTutorialFinishedTime
	{
		get
		{
			return firstTutorialFinishedTime;
		}
	}

	public bool IsFeatureUnlocked(PlayerFeature feature)
	{
		return MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.IsFeatureUnlockedByLevel(feature, Level);
	}

	/// <summary>
	/// Makes a minimal opponent record with only id, honor points and an empty squad tied to that
	/// id. Every other nullable sub-object stays null.
	/// </summary>
	public static PlayerData CreateFakeOpponent(string id, int honorPoints)
	{
		PlayerData playerData = new PlayerData();
		playerData.playerId = id;
		playerData.honorPoints = honorPoints;
		playerData.squadData = new SquadData();
		playerData.squadData.PlayerId = id;
		return playerData;
	}

	/// <summary>
	/// Returns null for anything that is not a Hashtable. Missing keys fall back to zero, empty or
	/// -1 defaults. Nested objects are parsed from an empty Hashtable when absent, except the
	/// pending join request, the help hero and its runes, which get null as input.
	/// </summary>
	public static PlayerData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}
		Hashtable hashtable = (Hashtable)jsonObj;
		PlayerData playerData = new PlayerData();
		playerData.playerId = hashtable.GetString("playerId", string.Empty);
		playerData.playerType = (PlayerType)hashtable.GetInt32("playerType", 0);
		playerData.gold = hashtable.GetInt32("gold", 0);
		playerData.gems = hashtable.GetInt32("gems", 0);
		playerData.pvpCurrency = hashtable.GetInt32("pvpCurrency", 0);
		playerData.honorPoints = hashtable.GetInt32("honorPoints", 0);
		playerData.xp = hashtable.GetInt32("xp", 0);
		playerData.level = hashtable.GetInt32("level", 0);
		playerData.multiplayerLossesVictimCount = hashtable.GetInt32("multiplayerLossesVictimCount", 0);
		playerData.activeTutorialId = hashtable.GetString("activeTutorialId", string.Empty);
		playerData.activeTutorialStep = hashtable.GetInt32("activeTutorialStep", 0);
		playerData.finishedTutorialIds = hashtable.GetListString("finishedTutorialIds", new List<string>());
		playerData.inventory = InventoryData.FromJson(hashtable.GetJson("inventory", new Hashtable()));
		playerData.singlePlayerProgress = SinglePlayerProgressData.FromJson(hashtable.GetJson("singlePlayerProgress", new Hashtable()));
		playerData.stats = global::StatsData.FromJson(hashtable.GetJson("stats", new Hashtable()));
		playerData.missionsProgress = MissionsProgressData.FromJson(hashtable.GetJson("missionsProgress", new Hashtable()));
		playerData.dailyMissionsStartTime = hashtable.GetInt32("dailyMissionsStartTime", 0);
		playerData.energySinglePlayer = hashtable.GetInt32("energySinglePlayer", 0);
		playerData.energySinglePlayerTime = hashtable.GetInt32("energySinglePlayerTime", 0);
		playerData.energyMultiplayer = hashtable.GetInt32("energyMultiplayer", 0);
		playerData.energyMultiplayerTime = hashtable.GetInt32("energyMultiplayerTime", 0);
		playerData.energyGuild = hashtable.GetInt32("energyGuild", 0);
		playerData.energyGuildTime = hashtable.GetInt32("energyGuildTime", 0);
		playerData.questProgress = QuestProgressData.FromJson(hashtable.GetJson("questProgress", new Hashtable()));
		playerData.vaultProgress = VaultProgressData.FromJson(hashtable.GetJson("vaultProgress", new Hashtable()));
		playerData.activeBoostsData = ActiveBoostsData.FromJson(hashtable.GetJson("activeBoostsData", new Hashtable()));
		playerData.eventProgressData = global::EventProgressData.FromJson(hashtable.GetJson("eventProgressData", new Hashtable()));
		playerData.dungeonProgressData = global::DungeonProgressData.FromJson(hashtable.GetJson("dungeonProgressData", new Hashtable()));
		playerData.adNetworkData = global::AdNetworkData.FromJson(hashtable.GetJson("adNetworkData", new Hashtable()));
		playerData.guildId = hashtable.GetString("guildId", null);
		playerData.lastJoinGuildTime = hashtable.GetInt32("lastJoinGuildTime", 0);
		playerData.squadData = global::SquadData.FromJson(hashtable.GetJson("squadData", new Hashtable()));
		// Ties the parsed squad to this player's id, whatever the squad JSON contained.
		playerData.squadData.PlayerId = playerData.playerId;
		playerData.collectionData = CollectionData.FromJson(hashtable.GetJson("collectionData", new Hashtable()));
		playerData.pendingJoinGuildRequest = PendingJoinGuildRequestData.FromJson(hashtable.GetJson("pendingJoinGuildRequest", null));
		playerData.transmutationPoints = hashtable.GetInt32("transmutationPoints", 0);
		playerData.dailyRewardData = global::DailyRewardData.FromJson(hashtable.GetJson("dailyRewardData", new Hashtable()));
		playerData.marketData = MarketFeatureData.FromJson(hashtable.GetJson("marketData", new Hashtable()));
		// Rebuilt from the parsed list, because only the set is read by IsTutorialFinished.
		// Duplicate ids in the list collapse here.
		playerData.finishedTutorialIdsSet = new HashSet<string>();
		foreach (string finishedTutorialId in playerData.finishedTutorialIds)
		{
			playerData.finishedTutorialIdsSet.Add(finishedTutorialId);
		}
		playerData.guildHelpHero = HeroData.FromJson(hashtable.GetJson("guildHelpHero", null));
		playerData.guildHelpHeroRunes = RuneData.FromJsonArray(hashtable.GetArrayList("guildHelpHeroRunes", null));
		playerData.guildHelpHeroExpirationTime = hashtable.GetInt32("guildHelpHeroExpirationTime", 0);
		playerData.guildHelpHeroRequestId = hashtable.GetInt32("guildHelpHeroRequestId", 0);
		playerData.nextGuildHelpRequestTime = hashtable.GetInt32("nextGuildHelpRequestTime", 0);
		// -1 is the not-started marker that the offer getters test with <= 0.
		playerData.firstTimeOfferStartedTimer = hashtable.GetInt32("firstTimeOfferStartedTimer", -1);
		playerData.firstTimeOfferBought = hashtable.GetBool("firstTimeOfferBought");
		playerData.secondTimeOfferStartedTimer = hashtable.GetInt32("secondTimeOfferStartedTimer", -1);
		playerData.secondTimeOfferBought = hashtable.GetBool("secondTimeOfferBought");
		playerData.firstTutorialFinishedTime = hashtable.GetInt32("firstTutorialFinishedTime", -1);
		playerData.firstTimeGemScrollUsed = hashtable.GetBool("firstTimeGemScrollUsed");
		return playerData;
	}

	/// <summary>
	/// Only charges the gold cost and plays the purchase sound. If gold is short, nothing happens.
	/// </summary>
	public void CreateGuild()
	{
		if (CanCreateGuild())
		{
			RemovePrice(new PriceData(GameConstants.CreateGuildCostGold, 0));
			MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PURCHASE);
		}
	}

	public bool CanCreateGuild()
	{
		if (!ValidatePrice(new PriceData(GameConstants.CreateGuildCostGold, 0)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Charges the price and plays the sound. Squad space is not checked here; CanHireHero does
	/// that.
	/// </summary>
	public void HireHero(PriceData price)
	{
		if (ValidatePrice(price))
		{
			RemovePrice(price);
			MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PURCHASE);
		}
	}

	/// <summary>
	/// Requires room in the squad, enough gold or gems for the scroll's price, and an owned scroll
	/// when the entry needs one.
	/// </summary>
	public bool CanSummonHero(string scrollId)
	{
		SummonScrollsEntry entryById = MasterList<SummonScrollsMasterList, SummonScrollsEntry>.Instance.GetEntryById(scrollId);
		if (!squadData.CanAddHero())
		{
			return false;
		}
		if (!ValidatePrice(entryById.price))
		{
			return false;
		}
		if (entryById.NeedScroll)
		{
			if (!inventory.HasScroll(scrollId))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Charges the price and consumes one scroll when the entry needs one. No hero is added to the
	/// squad in this method.
	/// </summary>
	public void SummonHero(string scrollId)
	{
		SummonScrollsEntry entryById = MasterList<SummonScrollsMasterList, SummonScrollsEntry>.Instance.GetEntryById(scrollId);
		if (CanSummonHero(scrollId))
		{
			RemovePrice(entryById.price);
			if (entryById.NeedScroll)
			{
				inventory.RemoveScroll(scrollId, 1);
			}
		}
	}

	public bool CanHireHero(PriceData price)
	{
		if (!ValidatePrice(price))
		{
			return false;
		}
		if (!SquadData.CanAddHero())
		{
			return false;
		}
		return true;
	}

	public bool CanRollVault(PriceData price, bool freeRoll)
	{
		if (freeRoll)
		{
			return true;
		}
		return ValidatePrice(price);
	}

	/// <summary>
	/// A free roll uses up one free roll only if any remain. A paid roll is charged only if
	/// affordable. Neither case reports failure to the caller.
	/// </summary>
	public void RollVault(PriceData price, bool freeRoll, int serverTime)
	{
		if (freeRoll)
		{
			if (VaultProgress.GetFreeRollCount() > 0)
			{
				VaultProgress.ConsumeFreeRoll(serverTime);
			}
		}
		else if (ValidatePrice(price))
		{
			RemovePrice(price);
		}
	}

	public bool CanAwakeHero(HeroData heroToPowerUp)
	{
		// A hero can awaken only if its parameters name an awaken target and the inventory holds
		// every required resource amount.
		return !string.IsNullOrEmpty(heroToPowerUp.Parameters.AwakenId) && ValidateResources(heroToPowerUp.Parameters.ResourcesToAwaken);
	}

	public void AwakeHero(HeroData heroToPowerUp)
	{
		if (CanAwakeHero(heroToPowerUp))
		{
			RemoveResources(heroToPowerUp.Parameters.ResourcesToAwaken);
			heroToPowerUp.Awake(heroToPowerUp.Parameters.AwakenId);
		}
	}

	public PriceData GetHeroSkillPowerupCost(HeroData heroToPowerup, HeroData heroToSacrifice, SkillEntry skill)
	{
		// The gold cost depends only on the SacrificeCost at the powered-up hero's current level
		// parameters.
		return new PriceData(heroToPowerup.ParametersLevel.SacrificeCost, 0);
	}

	public bool CanUseHeroToPowerupHeroSkill(HeroData heroToPowerup, HeroData heroToSacrifice)
	{
		// The sacrifice must share the hero's class, unless the sacrifice is a SkillSacrificeOnly
		// hero, which can feed any hero.
		return heroToPowerup.Parameters.IsSameClass(heroToSacrifice.Parameters) || heroToSacrifice.Parameters.SacrificeType == SacrificeType.SkillSacrificeOnly;
	}

	public bool CanPowerupHeroSkill(HeroData heroToPowerup, HeroData heroToSacrifice, SkillEntry skill)
	{
		if (!ValidatePrice(GetHeroSkillPowerupCost(heroToPowerup, heroToSacrifice, skill)))
		{
			return false;
		}
		if (!heroToPowerup.Parameters.HasSkill(skill.Id))
		{
			return false;
		}
		// Example: with MaxLevel 5, a skill at 3 passes (3 + 1 < 5) and becomes 4, but at 4 it is
		// refused. The highest stored level is therefore MaxLevel - 1.
		if (heroToPowerup.GetSkillLevel(skill.Id) + 1 >= skill.MaxLevel)
		{
			return false;
		}
		if (!CanUseHeroToPowerupHeroSkill(heroToPowerup, heroToSacrifice))
		{
			return false;
		}
		return true;
	}

	public void PowerupHeroSkill(HeroData heroToPowerup, HeroData heroToSacrifice, SkillEntry skill)
	{
		if (CanPowerupHeroSkill(heroToPowerup, heroToSacrifice, skill))
		{
			// The cost is taken while the sacrifice is still in the squad, and the sacrifice is
			// removed only after the skill level rises.
			PriceData heroSkillPowerupCost = GetHeroSkillPowerupCost(heroToPowerup, heroToSacrifice, skill);
			RemovePrice(heroSkillPowerupCost);
			MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PURCHASE);
			heroToPowerup.SetSkillLevel(skill.Id, heroToPowerup.GetSkillLevel(skill.Id) + 1);
			squadData.RemoveHero(heroToSacrifice);
			stats.hs++;
		}
	}

	public void PowerupHero(HeroData heroToPowerup, HeroData[] sourceHeroes, bool evolve)
	{
		if (CanPowerupHero(heroToPowerup, sourceHeroes))
		{
			PriceData heroPowerupCost = GetHeroPowerupCost(sourceHeroes);
			RemovePrice(heroPowerupCost);
			MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PURCHASE);
			// Powerup receives the source heroes before they leave their squads. Each source is
			// then removed from its own Squad, adding one to stats.hs, and stats.hp goes up once
			// per call.
			heroToPowerup.Powerup(sourceHeroes, evolve);
			for (int i = 0; i < sourceHeroes.Length; i++)
			{
				HeroData heroData = sourceHeroes[i];
				global::SquadData squad = heroData.Squad;
				squad.RemoveHero(heroData);
				stats.hs++;
			}
			stats.hp++;
		}
	}

	/// <summary>
	/// Sums each source hero's SacrificeCost. Example: 100 and 250 give a price of 350 gold. An
	/// empty array gives 0, which ValidatePrice accepts.
	/// </summary>
	public PriceData GetHeroPowerupCost(HeroData[] sourceHeroes)
	{
		int totalCost = 0;
		foreach (HeroData heroData in sourceHeroes)
		{
			totalCost += heroData.ParametersLevel.SacrificeCost;
		}
		return new PriceData(totalCost, 0);
	}

	public bool CanPowerupHero(HeroData heroToPowerup, HeroData[] sourceHeroes)
	{
		return ValidatePrice(GetHeroPowerupCost(sourceHeroes));
	}

	public bool CanPowerupRune(RuneData rune)
	{
		if (rune.IsMaxLevel)
		{
			return false;
		}
		// Gold is checked against GameData.Instance.PlayerData rather than this instance.
		if (!GameData.Instance.PlayerData.ValidatePrice(new PriceData(rune.RuneLevelParameters.CostGold, 0)))
		{
			return false;
		}
		return true;
	}

	public void StartHeroCombination(AvatarCombinationEntry combination, HeroData hero1, HeroData hero2, int serverTime)
	{
		if (CanStartHeroCombination(combination, hero1, hero2))
		{
		}
	}

	public bool CanStartHeroCombination(AvatarCombinationEntry combination, HeroData hero1, HeroData hero2)
	{
		return false;
	}

	public HeroData EndHeroCombination(int serverTime)
	{
		return null;
	}

	public bool CanSpeedupHeroCombination(int serverTime)
	{
		return false;
	}

	public HeroData SpeedupHeroCombination(int serverTime)
	{
		HeroData result = null;
		if (CanSpeedupHeroCombination(serverTime))
		{
		}
		return result;
	}

	public bool CanStartTrainingHero(HeroData hero, int slot, int serverTime)
	{
		return false;
	}

	public void StartTrainingHero(HeroData hero, int slot, int serverTime)
	{
		if (CanStartTrainingHero(hero, slot, serverTime))
		{
		}
	}

	public bool CanEndTrainingHero(int slot, bool refresh, int serverTime)
	{
		return true;
	}

	public void EndTrainingHero(int slot, bool refresh, int serverTime)
	{
		if (CanEndTrainingHero(slot, refresh, serverTime))
		{
		}
	}

	public bool CanForceSendGuildHelpRequest(int serverTime)
	{
		// Same rules as a normal request, with allowForce set, plus enough gems for the force
		// cost.
		if (!CanRequestGuildHelp(serverTime, true))
		{
			return false;
		}
		return ValidatePrice(new PriceData(0, GameConstants.GuildForceHelpRequestCostGems));
	}

	public void ForceSendGuildHelpRequest(int serverTime)
	{
		if (CanForceSendGuildHelpRequest(serverTime))
		{
			RemoveGems(GameConstants.GuildForceHelpRequestCostGems);
		}
	}

	/// <summary>
	/// Returns false and charges nothing when ValidatePrice fails. Gold is charged when its amount
	/// is positive, and gems only otherwise.
	/// </summary>
	public bool RemovePrice(PriceData price)
	{
		if (!ValidatePrice(price))
		{
			return false;
		}
		if (price.Gold > 0)
		{
			RemoveGold(price.Gold);
		}
		else if (price.Gems > 0)
		{
			RemoveGems(price.Gems);
		}
		return true;
	}

	/// <summary>
	/// Components that are zero or negative are ignored, so a default PriceData always passes.
	/// </summary>
	public bool ValidatePrice(PriceData price)
	{
		if (price.Gold > 0 && Gold < price.Gold)
		{
			return false;
		}
		if (price.Gems > 0 && Gems < price.Gems)
		{
			return false;
		}
		return true;
	}

	private void RemoveResources(KeyValueCollection resources)
	{
		// Entries with non-positive amounts are skipped, matching ValidateResources.
		for (int i = 0; i < resources.Values.Count; i++)
		{
			KeyValue keyValue = resources.Values[i];
			if (keyValue.Value > 0)
			{
				inventory.RemoveResources(keyValue.Key, keyValue.Value);
			}
		}
	}

	public bool ValidateResources(KeyValueCollection resources)
	{
		for (int i = 0; i < resources.Values.Count; i++)
		{
			KeyValue keyValue = resources.Values[i];
			if (keyValue.Value > 0 && inventory.GetResourcesAmount(keyValue.Key) < keyValue.Value)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the part of toAdd that did not fit. Example: at the cap of 999,999,999 with
	/// 999,999,000 gold, adding 5,000 fills to the cap and returns 4,001. A negative amount logs an
	/// error and returns 0.
	/// </summary>
	public int AddGold(int toAdd, bool canExceedCapacity = false)
	{
		if (toAdd < 0)
		{
			UnityEngine.Debug.LogError("Can't add negative value");
			return 0;
		}
		if (gold + toAdd > GoldCapacity && !canExceedCapacity)
		{
			// Gold can already be above the cap after a capacity-bypassing add. Then nothing is
			// added and the whole amount is returned.
			if (gold > GoldCapacity)
			{
				return toAdd;
			}
			int result = toAdd - Math.Max(GoldCapacity - gold, 0);
			gold = GoldCapacity;
			return result;
		}
		gold += toAdd;
		return 0;
	}

	public void RemoveGold(int toRemove)
	{
		if (toRemove < 0)
		{
			UnityEngine.Debug.LogError("Can't remove negative value");
			return;
		}
		// The full requested amount is counted in stats.gs before the balance is clamped at 0.
		stats.gs += toRemove;
		gold -= toRemove;
		if (gold < 0)
		{
			gold = 0;
		}
	}

	public void AddGems(int toAdd)
	{
		if (toAdd < 0)
		{
			UnityEngine.Debug.LogError("Can't add negative value");
			return;
		}
		gems += toAdd;
	}

	public void RemoveGems(int toRemove)
	{
		if (toRemove < 0)
		{
			UnityEngine.Debug.LogError("Can't remove negative value");
			return;
		}
		// Spent gems are counted in stats.cg, and the balance is clamped at 0 the same way as
		// gold.
		stats.cg += toRemove;
		gems -= toRemove;
		if (gems < 0)
		{
			gems = 0;
		}
	}

	public void AddPvpCurrency(int toAdd)
	{
		if (toAdd < 0)
		{
			UnityEngine.Debug.LogError("Can't add negative value");
			return;
		}
		pvpCurrency += toAdd;
	}

	public void RemovePvpCurrency(int toRemove)
	{
		if (toRemove < 0)
		{
			UnityEngine.Debug.LogError("Can't remove negative value");
			return;
		}
		pvpCurrency -= toRemove;
		if (pvpCurrency < 0)
		{
			pvpCurrency = 0;
		}
	}

	/// <summary>
	/// Clamps to 0 through 5000. Example: 4900 + 300 gives 5000, and 100 - 250 gives 0.
	/// </summary>
	public void AddOrRemoveHonorPoints(int delta)
	{
		honorPoints += delta;
		if (honorPoints < 0)
		{
			honorPoints = 0;
		}
		else if (honorPoints > 5000)
		{
			honorPoints = 5000;
		}
	}

	public void ResetHonorPoints()
	{
		honorPoints = 0;
	}

	public void AddXp(int xpToAdd, int serverTime)
	{
		// At the final level nothing is added.
		if (MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.HasNextLevel(level))
		{
			xp += xpToAdd;
			// Can pass several levels in one call. Example: thresholds of 100 at level 3 and 150
			// at level 4, with xp 80 plus 200 = 280, leads to level 4 with 180, then level 5 with
			// 30.
			while (xp >= MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(level).NextLevelXp && MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.HasNextLevel(level))
			{
				xp -= MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(level).NextLevelXp;
				level++;
				OnLevelUp(serverTime);
			}
			// XP is kept at 0 once no next level exists.
			if (!MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.HasNextLevel(level))
			{
				xp = 0;
			}
		}
	}

	/// <summary>
	/// Called after level is incremented, so both pools refill to the new level's maxima.
	/// </summary>
	private void OnLevelUp(int serverTime)
	{
		FillSinglePlayerEnergy(serverTime);
		FillMultiplayerEnergy(serverTime);
	}

	/// <summary>
	/// Writes the value directly, with no level-up handling or energy refill.
	/// </summary>
	public void SetLevel(int level)
	{
		this.level = level;
	}

	public void SetXp(int xp)
	{
		this.xp = xp;
	}

	public bool CanBuyShop(GuildShopEntry shopEntry, int serverTime)
	{
		// A guild shop item needs a loaded guild whose shop level at serverTime is at least the
		// item's ShopLevel. The normal affordability check follows.
		if (GuildData == null || shopEntry.ShopLevel > GuildData.GetShopLevel(serverTime))
		{
			return false;
		}
		return CanBuyShop((ShopEntry)shopEntry, serverTime);
	}

	public bool CanBuyShop(ShopEntry shopEntry, int serverTime)
	{
		// In-app purchases pass without any currency check.
		if (shopEntry.IsIAP)
		{
			return true;
		}
		// If an item has a gem cost, only gems are checked and any gold cost is ignored. BuyShop
		// charges in the same order.
		if (shopEntry.GetCostGems(serverTime, true) > 0)
		{
			return Gems >= shopEntry.GetCostGems(serverTime, true);
		}
		if (shopEntry.GetCostGold(serverTime, true) > 0)
		{
			return Gold >= shopEntry.GetCostGold(serverTime, true);
		}
		return true;
	}

	public List<PrizeResult> BuyShop(ShopEntry shopEntry, int serverTime, PrizeData[] prizes)
	{
		List<PrizeResult> list = new List<PrizeResult>();
		// Prizes are granted first and each is tagged with the shop entry id.
		if (prizes != null)
		{
			for (int i = 0; i < prizes.Length; i++)
			{
				PrizeResult item = AddPrize(prizes[i], serverTime);
				item.sourceId = shopEntry.Id;
				list.Add(item);
			}
		}
		// The cost is taken without checking the balance again, so callers are expected to call
		// CanBuyShop first. RemoveGems and RemoveGold clamp at 0.
		if (!shopEntry.IsIAP)
		{
			if (shopEntry.GetCostGems(serverTime, true) > 0)
			{
				RemoveGems(shopEntry.GetCostGems(serverTime, true));
			}
			else if (shopEntry.GetCostGold(serverTime, true) > 0)
			{
				RemoveGold(shopEntry.GetCostGold(serverTime, true));
			}
		}
		MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PURCHASE);
		// Buying the first-time offer also starts the second offer's timer at the purchase time.
		if (shopEntry.Id == GameConstants.FirstTimeOfferShopId)
		{
			firstTimeOfferBought = true;
			secondTimeOfferStartedTimer = serverTime;
		}
		if (shopEntry.Id == GameConstants.SecondTimeOfferShopId)
		{
			secondTimeOfferBought = true;
		}
		// Purchases during a limited-time sale count toward that sale's action limit.
		if (shopEntry.GetLimitedTimeSale(serverTime) != null)
		{
			EventProgressData.UpdateActionLimit(shopEntry.GetLimitedTimeSale(serverTime));
		}
		return list;
	}

	public List<PrizeResult> BuyGuildShop(GuildShopEntry shopEntry, int serverTime, PrizeData[] prizes)
	{
		// Same charging order as BuyShop, but results get no sourceId and the starter-offer flags
		// and sale limits are left alone.
		List<PrizeResult> list = new List<PrizeResult>();
		if (prizes != null)
		{
			for (int i = 0; i < prizes.Length; i++)
			{
				list.Add(AddPrize(prizes[i], serverTime));
			}
		}
		if (!shopEntry.IsIAP)
		{
			if (shopEntry.GetCostGems(serverTime, true) > 0)
			{
				RemoveGems(shopEntry.GetCostGems(serverTime, true));
			}
			else if (shopEntry.GetCostGold(serverTime, true) > 0)
			{
				RemoveGold(shopEntry.GetCostGold(serverTime, true));
			}
		}
		MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PURCHASE);
		return list;
	}

	public List<PrizeResult> BuyPackOffer(PackOfferData packOffer, int serverTime, PrizeData[] prizes)
	{
		// Results are tagged with the offer id as a string. Each purchase counts toward the
		// offer's action limit in EventProgressData.
		List<PrizeResult> list = new List<PrizeResult>();
		if (prizes != null)
		{
			for (int i = 0; i < prizes.Length; i++)
			{
				PrizeResult item = AddPrize(prizes[i], serverTime);
				item.sourceId = packOffer.Id.ToString();
				list.Add(item);
			}
		}
		if (packOffer.OfferCostGems > 0)
		{
			RemoveGems(packOffer.OfferCostGems);
		}
		else if (packOffer.OfferCostGold > 0)
		{
			RemoveGold(packOffer.OfferCostGold);
		}
		MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PURCHASE);
		EventProgressData.UpdateActionLimit(packOffer);
		return list;
	}

	public void BuyResources(KeyValueCollection resources)
	{
		// Pays in gems, then adds the resources. Gold is added without the capacity limit.
		if (CanBuyResources(resources))
		{
			RemovePrice(GetBuyResourcesPrice(resources));
			AddBoughtResources(resources);
			MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PURCHASE);
		}
	}

	public bool CanBuyResources(KeyValueCollection resources)
	{
		if (!ValidatePrice(GetBuyResourcesPrice(resources)))
		{
			return false;
		}
		if (!ValidateCap(resources))
		{
			return false;
		}
		return true;
	}

	public bool CanStartGuildUpgrade(GuildUpgradeEntry upgradeEntry, int serverTime)
	{
		// Requires a loaded guild in which this player is admin or owner, enough guild currency,
		// and no upgrade already running.
		return GuildData != null && GuildData.IsAdminOrOwner(playerId) && GuildData.Currency >= upgradeEntry.CostGuildCurrency && !GuildData.IsUpgradeInProgress(serverTime);
	}

	public void StartGuildUpgrade(GuildUpgradeEntry upgradeEntry, int serverTime)
	{
		// Does not recheck anything and needs GuildData to be non-null. CanStartGuildUpgrade
		// should pass first.
		GuildData.Currency -= upgradeEntry.CostGuildCurrency;
		GuildData.StartUpgrade(upgradeEntry, serverTime);
		MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PURCHASE);
	}

	public bool ValidateCap(KeyValueCollection resources)
	{
		for (int i = 0; i < resources.Values.Count; i++)
		{
			string key = resources.Values[i].Key;
			if (key != null && key == "gold")
			{
			}
		}
		return true;
	}

	/// <summary>
	/// Always returns a gem-only price.
	/// </summary>
	public PriceData GetBuyResourcesPrice(KeyValueCollection resources)
	{
		PriceData result;
		result = default(PriceData);
		for (int i = 0; i < resources.Values.Count; i++)
		{
			KeyValue keyValue = resources.Values[i];
			string key = keyValue.Key;
			if (key != null && key == "gold")
			{
				// Gold is converted to gems rounding up. Example: if BuyResourcesGoldPerGem were
				// 100, 250 gold would cost 2 + 1 = 3 gems, and 200 gold exactly 2.
				result.Gems += keyValue.Value / GameConstants.BuyResourcesGoldPerGem + ((keyValue.Value % GameConstants.BuyResourcesGoldPerGem <= 0) ? 0 : 1);
				continue;
			}
			// Every other resource costs a fixed number of gems per unit.
			result.Gems += keyValue.Value * GameConstants.BuyResourcesGemsPerResource;
		}
		return result;
	}

	/// <summary>
	/// Gold entries raise the gold balance, and every other key goes into the inventory as a
	/// resource.
	/// </summary>
	private void AddBoughtResources(KeyValueCollection resources)
	{
		for (int i = 0; i < resources.Values.Count; i++)
		{
			KeyValue keyValue = resources.Values[i];
			string key = keyValue.Key;
			if (key != null && key == "gold")
			{
				// Bought gold goes past GoldCapacity, since capacityless adding is requested here.
				AddGold(keyValue.Value, true);
				continue;
			}
			inventory.AddResources(keyValue.Key, keyValue.Value);
		}
	}

	public void RemoveFindOpponentCost(bool forceNew)
	{
		// A normal search has a zero price, so only a forced new opponent charges gold and plays
		// the sound.
		if (CanFindOpponent(forceNew) && !GetFindOpponentPrice(forceNew).IsZero)
		{
			RemovePrice(GetFindOpponentPrice(forceNew));
			MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PURCHASE);
		}
	}

	public bool CanFindOpponent(bool forceNew)
	{
		return ValidatePrice(GetFindOpponentPrice(forceNew));
	}

	/// <summary>
	/// A forced new opponent costs PvpFindOpponentCost gold; otherwise the default zero price is
	/// returned.
	/// </summary>
	public PriceData GetFindOpponentPrice(bool forceNew)
	{
		if (forceNew)
		{
			return new PriceData(GameConstants.PvpFindOpponentCost, 0);
		}
		return default(PriceData);
	}

	/// <summary>
	/// Applies a server battle result. XP first, which may level up and refill energy, then honor,
	/// currencies, energy, level-up prizes, battle prizes, unlock prize, guild currency, an
	/// optional refill and squad updates. Stats and progress are then updated by battle type.
	/// </summary>
	public void UpdateFromBattleResultResponse(UpdateBattleDataResultResponse response, BattleData battleData, int serverTime)
	{
		if (response.wonPlayerXp > 0)
		{
			AddXp(response.wonPlayerXp, serverTime);
		}
		if (response.honorPointsDelta != 0)
		{
			AddOrRemoveHonorPoints(response.honorPointsDelta);
			// Honor changes are also reported to GamePlatform.
			MonoBehaviorSingleton<GamePlatform>.Instance.UpdateHonorPoints();
		}
		if (response.wonGold > 0)
		{
			AddGold(response.wonGold);
		}
		if (response.wonGems > 0)
		{
			AddGems(response.wonGems);
		}
		if (response.wonEnergy > 0)
		{
			AddSinglePlayerEnergy(response.wonEnergy, serverTime);
		}
		// Prizes for the level-ups listed in the response are granted in full. AddXp above only
		// changes level and energy.
		for (int i = 0; i < response.playerLevelUps.Length; i++)
		{
			for (int j = 0; j < response.playerLevelUps[i].prizes.Length; j++)
			{
				AddPrize(response.playerLevelUps[i].prizes[j], serverTime);
			}
		}
		for (int k = 0; k < response.prizes.Length; k++)
		{
			// Hero and rune prizes that would exceed squad capacity are skipped. Other prize types
			// always pass.
			if (validatePrizeCapacity(response.prizes[k]))
			{
				AddPrize(response.prizes[k], serverTime);
			}
		}
		if (response.unlockedPrize != null)
		{
			AddPrize(response.unlockedPrize, serverTime);
		}
		if (response.wonGuildCurrency != 0 && GuildData != null)
		{
			GuildData.AddCurrency(response.wonGuildCurrency);
		}
		if (response.refillEnergy)
		{
			FillSinglePlayerEnergy(serverTime);
			FillMultiplayerEnergy(serverTime);
		}
		squadData.UpdateFromBattleResultResponse(response);
		// Total gold won counts toward stats.gb even when parts of it came through prizes.
		stats.gb += response.GetTotalWonGold();
		if (battleData is MultiplayerBattleData)
		{
			MultiplayerBattleData multiplayerBattleData = (MultiplayerBattleData)battleData;
			// Surrendered battles do not count as played. Wins count separately in stats.wm.
			if (battleData.result.result != BattleResultDataType.PlayerSurrender)
			{
				stats.mp++;
			}
			if (multiplayerBattleData.result.result == BattleResultDataType.PlayerWon)
			{
				stats.wm++;
			}
			// Counted when this player won a battle whose player squad belongs to another id.
			if (multiplayerBattleData.result.result == BattleResultDataType.PlayerWon && playerId != battleData.playerSquadData.PlayerId)
			{
				multiplayerLossesVictimCount++;
			}
		}
		else if (battleData is SinglePlayerBattleData)
		{
			SinglePlayerBattleData singlePlayerBattleData = (SinglePlayerBattleData)battleData;
			if (singlePlayerBattleData.result.result == BattleResultDataType.PlayerWon)
			{
				singlePlayerProgress.SetWon(singlePlayerBattleData.singlePlayerId);
			}
			if (singlePlayerBattleData.result.result != BattleResultDataType.PlayerSurrender)
			{
				stats.sp++;
				// Per-difficulty counters are kept only for stages in Normal-type campaigns.
				SinglePlayerEntry stage = MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntryById(singlePlayerBattleData.singlePlayerId);
				CampaignEntry campaign = MasterList<CampaignMasterList, CampaignEntry>.Instance.GetEntryById(stage.CampaignId);
				if (campaign.CampaignType == CampaignType.Normal)
				{
					if (stage.Difficulty == SinglePlayerDifficulty.Normal)
					{
						stats.sno++;
					}
					else if (stage.Difficulty == SinglePlayerDifficulty.Hard)
					{
						stats.sh++;
					}
					else if (stage.Difficulty == SinglePlayerDifficulty.Nightmare)
					{
						stats.sni++;
					}
				}
			}
			if (singlePlayerBattleData.result.result == BattleResultDataType.PlayerWon)
			{
				stats.ws++;
			}
		}
		else if (battleData is QuestBattleData)
		{
			QuestBattleData questBattleData = (QuestBattleData)battleData;
			if (questBattleData.result.result == BattleResultDataType.PlayerWon)
			{
				questProgress.IncrementWonCount(questBattleData.questId, questBattleData.difficulty, 1);
			}
			// Crusade quests reset their win count to 0 on a loss, and also after the win that
			// reaches the maximum. Example: with a maximum of 5 and wonPlayCount 4 before this
			// battle, 4 + 1 >= 5, so the count just incremented is reset to 0.
			if (questBattleData.template.QuestType == QuestType.Crusade)
			{
				if (battleData.result.result == BattleResultDataType.PlayerWon)
				{
					if (questBattleData.wonPlayCount + 1 >= questBattleData.template.GetMaxWonCount())
					{
						questProgress.SetWonCount(questBattleData.questId, questBattleData.difficulty, 0);
					}
				}
				else
				{
					questProgress.SetWonCount(questBattleData.questId, questBattleData.difficulty, 0);
				}
			}
			if (questBattleData.result.result != BattleResultDataType.PlayerSurrender)
			{
				stats.qm++;
			}
			if (questBattleData.result.result == BattleResultDataType.PlayerWon)
			{
				stats.wq++;
			}
		}
		else if (battleData is DungeonBattleData)
		{
			DungeonBattleData dungeonBattleData = (DungeonBattleData)battleData;
			if (dungeonBattleData.result.result == BattleResultDataType.PlayerWon)
			{
				dungeonProgressData.SetStageWon(dungeonBattleData.dungeonId, dungeonBattleData.stageNumber);
			}
			if (dungeonBattleData.result.result != BattleResultDataType.PlayerSurrender)
			{
				stats.dm++;
			}
			if (dungeonBattleData.result.result == BattleResultDataType.PlayerWon)
			{
				stats.wd++;
			}
		}
		else
		{
			// Battle types other than those handled above end the method here.
			if (!(battleData is GuildBattleData))
			{
				return;
			}
			GuildBattleData guildBattleData = (GuildBattleData)battleData;
			// The guild war is updated only when a guild and an active war are loaded, but the
			// stats below count either way.
			if (GuildData != null && GuildData.ActiveWarData != null)
			{
				GuildData.ActiveWarData.UpdateBattleResult(guildBattleData);
			}
			if (guildBattleData.result.result != BattleResultDataType.PlayerSurrender)
			{
				stats.mp++;
			}
			if (guildBattleData.result.result == BattleResultDataType.PlayerWon)
			{
				stats.wm++;
			}
		}
	}

	/// <summary>
	/// Grants each prize in order and returns the results in the same order. A null array is not
	/// accepted.
	/// </summary>
	public List<PrizeResult> AddPrizesFromProcessedPendingPurchases(PrizeData[] prizes, int serverTime)
	{
		List<PrizeResult> list = new List<PrizeResult>();
		for (int i = 0; i < prizes.Length; i++)
		{
			list.Add(AddPrize(prizes[i], serverTime));
		}
		return list;
	}

	public List<PrizeResult> AddPrizesFromBattle(PrizeData[] prizes, int serverTime)
	{
		List<PrizeResult> list = new List<PrizeResult>();
		for (int i = 0; i < prizes.Length; i++)
		{
			list.Add(AddPrize(prizes[i], serverTime));
		}
		return list;
	}

	public void CheckDailyReward()
	{
	}

	public PrizeResult AddPrizeFromVault(PrizeData prizeData, int serverTime)
	{
		return AddPrize(prizeData, serverTime);
	}

	public PrizeResult AddPrizeFromMission(PrizeData prizeData, int serverTime)
	{
		return AddPrize(prizeData, serverTime);
	}

	/// <summary>
	/// Applies one prize and returns a result holding the prize, an empty sourceId, and the heroes
	/// created, which is filled only for hero prizes. Prize types not listed change nothing but
	/// still return a result.
	/// </summary>
	public PrizeResult AddPrize(PrizeData prizeData, int serverTime)
	{
		PrizeResult result;
		result.prizeData = prizeData;
		result.heroes = new List<HeroData>();
		result.sourceId = string.Empty;
		switch (prizeData.PrizeType)
		{
		case PrizeType.Gold:
			// Gold prizes go through the capacity limit of AddGold.
			AddGold(prizeData.Amount);
			break;
		case PrizeType.Gems:
			AddGems(prizeData.Amount);
			break;
		case PrizeType.XP:
			AddXp(prizeData.Amount, serverTime);
			// XP prizes also grant the prizes of any level-ups attached to the prize data,
			// recursively through AddPrize.
			if (prizeData.PlayerLevelUps != null)
			{
				for (int j = 0; j < prizeData.PlayerLevelUps.Count; j++)
				{
					for (int prizeIndex = 0; prizeIndex < prizeData.PlayerLevelUps[j].prizes.Length; prizeIndex++)
					{
						AddPrize(prizeData.PlayerLevelUps[j].prizes[prizeIndex], serverTime);
					}
				}
			}
			break;
		case PrizeType.PvpCurrency:
			AddPvpCurrency(prizeData.Amount);
			break;
		case PrizeType.Boost:
		{
			BoostEntry entryById = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(prizeData.PrizeId);
			// Boost prizes are activated at once rather than stored in the inventory.
			activeBoostsData.ActivateBoost(entryById, serverTime);
			break;
		}
		case PrizeType.Resource:
			inventory.AddResources(prizeData.PrizeId, prizeData.Amount);
			break;
		case PrizeType.Hero:
			for (int i = 0; i < prizeData.HeroPrizes.Length; i++)
			{
				result.heroes.Add(SquadData.addHeroFromHeroPrize(prizeData.HeroPrizes[i]));
			}
			break;
		case PrizeType.Energy:
			AddSinglePlayerEnergy(prizeData.Amount, serverTime);
			break;
		case PrizeType.MultiplayerEnergy:
			AddMultiplayerEnergy(prizeData.Amount, serverTime);
			break;
		case PrizeType.Scroll:
			inventory.AddScroll(prizeData.PrizeId, prizeData.Amount);
			break;
		case PrizeType.Rune:
			for (int k = 0; k < prizeData.RunePrizes.Length; k++)
			{
				SquadData.AddRune(prizeData.RunePrizes[k]);
				// Each rune received adds one to stats.rr.
				Stats.rr++;
			}
			break;
		case PrizeType.LuckyStone:
			inventory.AddLuckyStone(prizeData.PrizeId, prizeData.Amount);
			break;
		case PrizeType.RefillEnergy:
			FillSinglePlayerEnergy(serverTime);
			break;
		case PrizeType.RefillMultiplayerEnergy:
			FillMultiplayerEnergy(serverTime);
			break;
		}
		return result;
	}

	/// <summary>
	/// Only hero and rune prizes can fail, by count against squad capacity.
	/// </summary>
	public bool validatePrizeCapacity(PrizeData prizeData)
	{
		switch (prizeData.PrizeType)
		{
		case PrizeType.Hero:
		{
			int heroCount = 0;
			// The loop counts one per entry, so heroCount equals HeroPrizes.Length.
			for (int j = 0; j < prizeData.HeroPrizes.Length; j++)
			{
				heroCount++;
			}
			return squadData.CanAddHeroes(heroCount);
		}
		case PrizeType.Rune:
		{
			int runeCount = prizeData.RunePrizes.Length;
			return squadData.CanAddRunes(runeCount);
		}
		default:
			return true;
		}
	}

	public void SellBoost(BoostEntry boost)
	{
		// Credits the boost's gold sell price within the capacity limit and removes one such boost
		// from the inventory.
		AddGold(boost.SellPriceGold);
		inventory.RemoveBoost(boost);
	}

	public void SellPrize(PrizeData prizeData)
	{
		// Only credits gold and removes nothing. Runes pay their SellPrice within the capacity
		// limit.
		if (prizeData.PrizeType == PrizeType.Rune)
		{
			for (int i = 0; i < prizeData.RunePrizes.Length; i++)
			{
				AddGold(prizeData.RunePrizes[i].SellPrice);
			}
		}
		else if (prizeData.PrizeType == PrizeType.Hero)
		{
			for (int j = 0; j < prizeData.HeroPrizes.Length; j++)
			{
				// Hero gold comes from a table indexed by the hero's quality value and ignores the
				// capacity limit.
				AddGold(GameConstants.HeroSellPriceByQuality[(int)prizeData.HeroPrizes[j].Quality], true);
			}
		}
	}

	public void SellRunes(List<RuneData> runes)
	{
		// Each rune is paid for and then removed from the squad by id.
		for (int i = 0; i < runes.Count; i++)
		{
			AddGold(runes[i].SellPrice);
			squadData.RemoveRune(runes[i].Id);
		}
	}

	public bool IsInTutorial
	{
		get
		{
			return !string.IsNullOrEmpty(activeTutorialId);
		}
	}

	public bool IsTutorialFinished(string tutorialId)
	{
		return finishedTutorialIdsSet.Contains(tutorialId);
	}

	public void StartTutorial(string tutorialId, int serverTime, SquadData squadData)
	{
		// If the tutorial has no step 0 entry, SetTutorialStep marks it finished at once.
		SetTutorialStep(tutorialId, 0, serverTime, squadData);
	}

	public void StopActiveTutorial()
	{
		// Leaves the tutorial unfinished and keeps activeTutorialStep. Only the id is cleared.
		activeTutorialId = null;
	}

	public void FinishActiveTutorial(int serverTime)
	{
		if (!string.IsNullOrEmpty(activeTutorialId))
		{
			// An already finished tutorial is not added twice, and offer timers start only on its
			// first completion.
			if (!IsTutorialFinished(activeTutorialId))
			{
				finishedTutorialIds.Add(activeTutorialId);
				finishedTutorialIdsSet.Add(activeTutorialId);
				if (activeTutorialId == GameConstants.FirstTimeOfferRequiredTutorial)
				{
					firstTutorialFinishedTime = serverTime;
					firstTimeOfferStartedTimer = serverTime;
				}
			}
			// The active id is cleared even when the tutorial was already finished.
			activeTutorialId = string.Empty;
			UnityEngine.Debug.Log("Finished active tutorial");
		}
	}

	public void RemoveFinishedTutorial(string tutorialId)
	{
		// Both collections must change together, or IsTutorialFinished and saved data disagree.
		finishedTutorialIds.Remove(tutorialId);
		finishedTutorialIdsSet.Remove(tutorialId);
	}

	public void ClearFinishedTutorial()
	{
		finishedTutorialIds.Clear();
		finishedTutorialIdsSet.Clear();
	}

	public void NextTutorialStep(int serverTime, SquadData squadData)
	{
		// Past the last defined step no master-list entry exists, so the tutorial is finished.
		SetTutorialStep(activeTutorialId, activeTutorialStep + 1, serverTime, squadData);
	}

	public void SetActiveTutorialIdAndStep(string tutorialId, int step)
	{
		// Sets the id and step without looking up or applying the step's state.
		activeTutorialId = tutorialId;
		activeTutorialStep = step;
	}

	public void SetTutorialStep(string tutorialId, int step, int serverTime, SquadData squadData)
	{
		activeTutorialId = tutorialId;
		activeTutorialStep = step;
		// A found step is applied to this player and the given squad. A missing entry finishes the
		// current tutorial.
		TutorialStepEntry entryByIdAndStep = MasterList<TutorialStepMasterList, TutorialStepEntry>.Instance.GetEntryByIdAndStep(tutorialId, step);
		if (entryByIdAndStep != null)
		{
			ApplyTutorialStepToPlayer(entryByIdAndStep, serverTime, this, squadData);
		}
		else
		{
			FinishActiveTutorial(serverTime);
		}
	}

	/// <summary>
	/// Forces the player's state to match a tutorial step by writing fields directly. Resets run
	/// first, then fixed values, then minimum floors, then gifts. For gold, gems and energy a
	/// negative fixed value means leave unchanged. Example: Gold -1, MinGold 500, GiftGold 100,
	/// with 200 gold, ends at 600.
	/// </summary>
	public static void ApplyTutorialStepToPlayer(TutorialStepEntry tutorialStep, int serverTime, PlayerData playerData, SquadData squadData)
	{
		playerData.activeTutorialId = tutorialStep.TutorialId;
		playerData.activeTutorialStep = tutorialStep.Step;
		if (tutorialStep.ResetSinglePlayer)
		{
			playerData.singlePlayerProgress = new SinglePlayerProgressData();
		}
		if (tutorialStep.ResetStats)
		{
			playerData.stats.Clear();
		}
		if (tutorialStep.ResetInventory)
		{
			playerData.Inventory.RemoveAllBoosts();
			playerData.Inventory.RemoveAllResources();
			playerData.Inventory.RemoveAllScrolls();
			playerData.Inventory.RemoveAllLuckyStones();
			// Resetting the inventory also clears stats.
			playerData.Stats.Clear();
		}
		if (tutorialStep.ResetSquad)
		{
			squadData.RemoveAllHeroes();
		}
		if (tutorialStep.ResetRunes)
		{
			squadData.RemoveAllRunes();
		}
		if (tutorialStep.Gold >= 0)
		{
			playerData.gold = tutorialStep.Gold;
		}
		if (tutorialStep.MinGold >= 0 && playerData.gold < tutorialStep.MinGold)
		{
			playerData.gold = tutorialStep.MinGold;
		}
		if (tutorialStep.GiftGold > 0)
		{
			playerData.AddGold(tutorialStep.GiftGold);
		}
		if (tutorialStep.Gems >= 0)
		{
			playerData.gems = tutorialStep.Gems;
		}
		if (tutorialStep.MinGems >= 0 && playerData.gems < tutorialStep.MinGems)
		{
			playerData.gems = tutorialStep.MinGems;
		}
		if (tutorialStep.GiftGems > 0)
		{
			playerData.AddGems(tutorialStep.GiftGems);
		}
		// Energy is written without the level maximum, the hard cap, or moving the anchor time.
		// The energy minimums apply only when positive, while gold and gem minimums apply from 0.
		if (tutorialStep.SpEnergy >= 0)
		{
			playerData.energySinglePlayer = tutorialStep.SpEnergy;
		}
		if (tutorialStep.MinSpEnergy > 0 && playerData.energySinglePlayer < tutorialStep.MinSpEnergy)
		{
			playerData.energySinglePlayer = tutorialStep.MinSpEnergy;
		}
		if (tutorialStep.MpEnergy >= 0)
		{
			playerData.energyMultiplayer = tutorialStep.MpEnergy;
		}
		if (tutorialStep.MinMpEnergy > 0 && playerData.energyMultiplayer < tutorialStep.MinMpEnergy)
		{
			playerData.energyMultiplayer = tutorialStep.MinMpEnergy;
		}
		if (tutorialStep.GuEnergy >= 0)
		{
			playerData.energyGuild = tutorialStep.GuEnergy;
		}
		if (tutorialStep.MinGuEnergy > 0 && playerData.energyGuild < tutorialStep.MinGuEnergy)
		{
			playerData.energyGuild = tutorialStep.MinGuEnergy;
		}
		// A non-empty hero list reshapes the squad to match it. Existing heroes are reused by
		// position, missing ones are added, and changed avatars get a new name id. Each hero then
		// takes the template's level and quality.
		HeroData[] heroes = tutorialStep.Heroes;
		if (heroes.Length > 0)
		{
			for (int i = 0; i < heroes.Length; i++)
			{
				HeroData hero = heroes[i];
				AvatarEntry entryById = MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(hero.AvatarId);
				HeroData heroData;
				if (i < squadData.Heroes.Count)
				{
					heroData = squadData.Heroes[i];
				}
				else
				{
					heroData = squadData.AddHero(true, string.Empty);
				}
				// Stops filling the squad if AddHero cannot create another hero.
				if (heroData == null)
				{
					break;
				}
				if (heroData.AvatarId != entryById.Id)
				{
					heroData.SetAvatarId(entryById.Id);
					heroData.SetNameId(squadData.GetNextNameId(heroData.Id, entryById.NameType));
				}
				heroData.SetLevel(hero.Level);
				heroData.SetQuality(hero.Quality);
				if (heroData.Level < MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(heroData.Quality))
				{
					// XP is kept below the next-level threshold so the hero does not level on its
					// own. Example: a threshold of 200 with 350 XP leaves 199. At the quality's
					// maximum level XP becomes 0.
					heroData.SetXp(Math.Min(heroData.Xp, MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(heroData.Quality, heroData.Level).NextLevelXp - 1));
				}
				else
				{
					heroData.SetXp(0);
				}
			}
			// Heroes beyond the template count are removed from the end backwards, so the indexes
			// still to be visited stay valid.
			for (int heroIndex = squadData.Heroes.Count - 1; heroIndex >= heroes.Length; heroIndex--)
			{
				squadData.RemoveHero(squadData.Heroes[heroIndex]);
			}
		}
		HeroData[] giftHeroes = tutorialStep.GiftHeroes;
		if (giftHeroes.Length > 0)
		{
			for (int j = 0; j < giftHeroes.Length; j++)
			{
				// Gift heroes are added on top of whatever squad the steps above left.
				squadData.AddHeroFromTemplate(giftHeroes[j], false);
			}
		}
		for (int k = 0; k < tutorialStep.GiftRunes.Length; k++)
		{
			// Runes are cloned, so the step's template objects are never placed in the squad.
			squadData.AddRune(tutorialStep.GiftRunes[k].Clone());
		}
		// A non-empty Boosts list replaces all inventory boosts. Each known id is added count
		// times, and unknown ids are skipped.
		KeyValueCollection boosts = tutorialStep.Boosts;
		if (boosts.Values.Count > 0)
		{
			playerData.inventory.RemoveAllBoosts();
			for (int l = 0; l < boosts.Values.Count; l++)
			{
				string boostId = boosts.Values[l].Key;
				int count = boosts.Values[l].Value;
				BoostEntry boost = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(boostId);
				if (boost == null)
				{
					continue;
				}
				for (int m = 0; m < count; m++)
				{
					playerData.inventory.AddBoost(boost);
				}
			}
		}
		// Gift boosts are added on top of the current inventory without clearing it.
		KeyValueCollection giftBoosts = tutorialStep.GiftBoosts;
		if (giftBoosts.Values.Count > 0)
		{
			for (int n = 0; n < giftBoosts.Values.Count; n++)
			{
				string boostId = giftBoosts.Values[n].Key;
				int count = giftBoosts.Values[n].Value;
				BoostEntry boost = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(boostId);
				if (boost == null)
				{
					continue;
				}
				for (int boostIndex = 0; boostIndex < count; boostIndex++)
				{
					playerData.inventory.AddBoost(boost);
				}
			}
		}
		KeyValueCollection giftResources = tutorialStep.GiftResources;
		if (giftResources.Values.Count > 0)
		{
			for (int resourceIndex = 0; resourceIndex < giftResources.Values.Count; resourceIndex++)
			{
				string resourceId = giftResources.Values[resourceIndex].Key;
				int amount = giftResources.Values[resourceIndex].Value;
				// Unknown resource ids are skipped.
				ResourceEntry resource = MasterList<ResourceMasterList, ResourceEntry>.Instance.GetEntryById(resourceId);
				if (resource != null)
				{
					playerData.inventory.AddResources(resource.Id, amount);
				}
			}
		}
		// A non-empty list deactivates every running boost before activating the listed known ones
		// at serverTime.
		string[] activeBoosts = tutorialStep.ActiveBoosts;
		if (activeBoosts.Length > 0)
		{
			playerData.ActiveBoosts.DeactivateAllBoosts();
			for (int activeBoostIndex = 0; activeBoostIndex < activeBoosts.Length; activeBoostIndex++)
			{
				string id = activeBoosts[activeBoostIndex];
				BoostEntry boost = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(id);
				if (boost != null)
				{
					playerData.activeBoostsData.ActivateBoost(boost, serverTime);
				}
			}
		}
		KeyValueCollection scrolls = tutorialStep.Scrolls;
		// Scroll handling comes last because it returns early when the step lists none. A
		// non-empty list replaces all scrolls.
		if (scrolls.Values.Count <= 0)
		{
			return;
		}
		playerData.inventory.RemoveAllScrolls();
		for (int scrollIndex = 0; scrollIndex < scrolls.Values.Count; scrollIndex++)
		{
			string scrollId = scrolls.Values[scrollIndex].Key;
			int count = scrolls.Values[scrollIndex].Value;
			SummonScrollsEntry scroll = MasterList<SummonScrollsMasterList, SummonScrollsEntry>.Instance.GetEntryById(scrollId);
			if (scroll != null)
			{
				playerData.inventory.AddScroll(scrollId, count);
			}
		}
	}

	public int GetMaxEnergy()
	{
		return MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(level).MaxEnergy;
	}

	/// <summary>
	/// Computes without writing back. Example: recovery 300, energy 10 at time 1000, maximum 30. At
	/// 2000 the elapsed 1000 seconds give 3 units, so 13. A stored value already above the maximum
	/// is returned as is.
	/// </summary>
	public int GetSinglePlayerEnergy(int serverTime)
	{
		int energy = energySinglePlayer;
		int energyTime = energySinglePlayerTime;
		int maxEnergy = GetMaxEnergy();
		int singlePlayerEnergyRecoveryTime = GameConstants.SinglePlayerEnergyRecoveryTime;
		if (energy < maxEnergy)
		{
			int elapsed = serverTime - energyTime;
			// After more than 31536000 seconds the pool counts as full without dividing.
			if (elapsed > 31536000)
			{
				energy = maxEnergy;
			}
			else
			{
				energy = Math.Min(energy + elapsed / singlePlayerEnergyRecoveryTime, maxEnergy);
			}
		}
		return energy;
	}

	/// <summary>
	/// Moves a local anchor forward by the whole units recovered, then returns the rest of the
	/// current period. Example: recovery 300, energy 10 at 1000, now 2000. 3 units are recovered,
	/// the anchor moves to 1900, and 300 - 100 = 200 seconds remain.
	/// </summary>
	public int GetSecondsToFillNextSinglePlayerEnergySlot(int serverTime)
	{
		int energy = energySinglePlayer;
		int energyTime = energySinglePlayerTime;
		int maxEnergy = GetMaxEnergy();
		int singlePlayerEnergyRecoveryTime = GameConstants.SinglePlayerEnergyRecoveryTime;
		if (energy < maxEnergy)
		{
			int elapsed = serverTime - energyTime;
			if (elapsed > 31536000)
			{
				energy = maxEnergy;
				energyTime = serverTime;
			}
			else
			{
				int recoveredEnergy = Math.Min(energy + elapsed / singlePlayerEnergyRecoveryTime, maxEnergy);
				energyTime += (recoveredEnergy - energy) * singlePlayerEnergyRecoveryTime;
				energy = recoveredEnergy;
			}
		}
		if (energy >= maxEnergy)
		{
			return 0;
		}
		return singlePlayerEnergyRecoveryTime - (serverTime - energyTime);
	}

	/// <summary>
	/// The full time is the anchor plus one period for each missing unit. Example: maximum 30,
	/// energy 10, anchor 1000, recovery 300 gives 7000. At 2000, 5000 seconds remain.
	/// </summary>
	public int GetSecondsToFillSinglePlayerEnergy(int serverTime)
	{
		int energy = energySinglePlayer;
		int energyTime = energySinglePlayerTime;
		int maxEnergy = GetMaxEnergy();
		int singlePlayerEnergyRecoveryTime = GameConstants.SinglePlayerEnergyRecoveryTime;
		if (energy < maxEnergy)
		{
			int elapsed = serverTime - energyTime;
			if (elapsed > 31536000)
			{
				return 0;
			}
			int fullTime = energyTime + singlePlayerEnergyRecoveryTime * (maxEnergy - energy);
			if (serverTime >= fullTime)
			{
				return 0;
			}
			return fullTime - serverTime;
		}
		return 0;
	}

	/// <summary>
	/// Saves the regenerated value. Only whole periods move the anchor, so partial progress carries
	/// into the next read.
	/// </summary>
	public void UpdateSinglePlayerEnergy(int serverTime)
	{
		int energy = energySinglePlayer;
		int energyTime = energySinglePlayerTime;
		int maxEnergy = GetMaxEnergy();
		int singlePlayerEnergyRecoveryTime = GameConstants.SinglePlayerEnergyRecoveryTime;
		if (energy < maxEnergy)
		{
			int elapsed = serverTime - energyTime;
			if (elapsed > 31536000)
			{
				energy = maxEnergy;
				energyTime = serverTime;
			}
			else
			{
				int recoveredEnergy = Math.Min(energy + elapsed / singlePlayerEnergyRecoveryTime, maxEnergy);
				energyTime += (recoveredEnergy - energy) * singlePlayerEnergyRecoveryTime;
				energy = recoveredEnergy;
			}
			energySinglePlayer = energy;
			energySinglePlayerTime = energyTime;
		}
		// A full pool re-anchors at the current time, so regeneration after spending starts from
		// that moment.
		if (energy >= maxEnergy)
		{
			energySinglePlayerTime = serverTime;
		}
	}

	/// <summary>
	/// Checks the regenerated amount, saves it, then subtracts and adds the spent amount to
	/// stats.es. Returns false and changes nothing when short.
	/// </summary>
	public bool ConsumeSinglePlayerEnergy(int amount, int serverTime)
	{
		if (GetSinglePlayerEnergy(serverTime) >= amount)
		{
			UpdateSinglePlayerEnergy(serverTime);
			energySinglePlayer -= amount;
			stats.es += amount;
			return true;
		}
		return false;
	}

	public int GetEnergyFullRecoveryCostInGems(int serverTime)
	{
		// Charges the recovery price if either the single-player or the multiplayer pool is below
		// its maximum.
		return (GetSinglePlayerEnergy(serverTime) < GetMaxEnergy() || GetMultiplayerEnergy(serverTime) < GetMaxMultiplayerEnergy()) ? GameConstants.EnergyFullRecoveryCostGems : 0;
	}

	/// <summary>
	/// Refills both pools only when a recovery price applies and the player has enough gems.
	/// </summary>
	public void RechargeEnergyWithGems(int serverTime)
	{
		int energyFullRecoveryCostInGems = GetEnergyFullRecoveryCostInGems(serverTime);
		if (energyFullRecoveryCostInGems > 0 && energyFullRecoveryCostInGems <= Gems)
		{
			RemoveGems(energyFullRecoveryCostInGems);
			FillSinglePlayerEnergy(serverTime);
			FillMultiplayerEnergy(serverTime);
		}
	}

	public int GetGuildEnergyFullRecoveryCostInGems(int serverTime)
	{
		return (GetGuildEnergy(serverTime) < GameConstants.GuildMaxEnergy) ? GameConstants.EnergyFullRecoveryCostGems : 0;
	}

	public void RechargeGuildEnergyWithGems(int serverTime)
	{
		int guildEnergyFullRecoveryCostInGems = GetGuildEnergyFullRecoveryCostInGems(serverTime);
		if (guildEnergyFullRecoveryCostInGems > 0 && guildEnergyFullRecoveryCostInGems <= Gems)
		{
			RemoveGems(guildEnergyFullRecoveryCostInGems);
			FillGuildEnergy(serverTime);
		}
	}

	/// <summary>
	/// Never lowers a pool that is above its maximum, and always re-anchors at serverTime.
	/// </summary>
	public void FillSinglePlayerEnergy(int serverTime)
	{
		int maxEnergy = GetMaxEnergy();
		if (energySinglePlayer < maxEnergy)
		{
			energySinglePlayer = maxEnergy;
		}
		energySinglePlayerTime = serverTime;
	}

	/// <summary>
	/// The value is capped by EnergyHardCap and not by the level maximum, so it can exceed the
	/// normal maximum.
	/// </summary>
	public void SetSinglePlayerEnergy(int energy, int serverTime)
	{
		energySinglePlayer = Math.Min(energy, GameConstants.EnergyHardCap);
		energySinglePlayerTime = serverTime;
	}

	public void AddSinglePlayerEnergy(int energy, int serverTime)
	{
		// Adds to the regenerated amount and re-anchors at serverTime, which drops progress toward
		// the next unit.
		SetSinglePlayerEnergy(GetSinglePlayerEnergy(serverTime) + energy, serverTime);
	}

	public void AddMultiplayerEnergy(int energy, int serverTime)
	{
		SetMultiplayerEnergy(GetMultiplayerEnergy(serverTime) + energy, serverTime);
	}

	public int GetMaxMultiplayerEnergy()
	{
		return MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(level).MaxMultiplayerEnergy;
	}

	/// <summary>
	/// Same calculation as GetSinglePlayerEnergy, using the multiplayer maximum and recovery time.
	/// </summary>
	public int GetMultiplayerEnergy(int serverTime)
	{
		int energy = energyMultiplayer;
		int energyTime = energyMultiplayerTime;
		int maxEnergy = GetMaxMultiplayerEnergy();
		int multiplayerEnergyRecoveryTime = GameConstants.MultiplayerEnergyRecoveryTime;
		if (energy < maxEnergy)
		{
			int elapsed = serverTime - energyTime;
			if (elapsed > 31536000)
			{
				energy = maxEnergy;
			}
			else
			{
				energy = Math.Min(energy + elapsed / multiplayerEnergyRecoveryTime, maxEnergy);
			}
		}
		return energy;
	}

	/// <summary>
	/// Same method as the single-player version, with multiplayer values.
	/// </summary>
	public int GetSecondsToFillNextMultiplayerEnergySlot(int serverTime)
	{
		int energy = energyMultiplayer;
		int energyTime = energyMultiplayerTime;
		int maxEnergy = GetMaxMultiplayerEnergy();
		int multiplayerEnergyRecoveryTime = GameConstants.MultiplayerEnergyRecoveryTime;
		if (energy < maxEnergy)
		{
			int elapsed = serverTime - energyTime;
			if (elapsed > 31536000)
			{
				energy = maxEnergy;
				energyTime = serverTime;
			}
			else
			{
				int recoveredEnergy = Math.Min(energy + elapsed / multiplayerEnergyRecoveryTime, maxEnergy);
				energyTime += (recoveredEnergy - energy) * multiplayerEnergyRecoveryTime;
				energy = recoveredEnergy;
			}
		}
		if (energy >= maxEnergy)
		{
			return 0;
		}
		return multiplayerEnergyRecoveryTime - (serverTime - energyTime);
	}

	public int GetSecondsToFillMultiplayerEnergy(int serverTime)
	{
		int energy = energyMultiplayer;
		int energyTime = energyMultiplayerTime;
		int maxEnergy = GetMaxMultiplayerEnergy();
		int multiplayerEnergyRecoveryTime = GameConstants.MultiplayerEnergyRecoveryTime;
		if (energy < maxEnergy)
		{
			int elapsed = serverTime - energyTime;
			if (elapsed > 31536000)
			{
				return 0;
			}
			int fullTime = energyTime + multiplayerEnergyRecoveryTime * (maxEnergy - energy);
			if (serverTime >= fullTime)
			{
				return 0;
			}
			return fullTime - serverTime;
		}
		return 0;
	}

	/// <summary>
	/// Saves regenerated multiplayer energy, keeping partial progress, and re-anchors once full.
	/// </summary>
	public void UpdateMultiplayerEnergy(int serverTime)
	{
		int energy = energyMultiplayer;
		int energyTime = energyMultiplayerTime;
		int maxEnergy = GetMaxMultiplayerEnergy();
		int multiplayerEnergyRecoveryTime = GameConstants.MultiplayerEnergyRecoveryTime;
		if (energy < maxEnergy)
		{
			int elapsed = serverTime - energyTime;
			if (elapsed > 31536000)
			{
				energy = maxEnergy;
				energyTime = serverTime;
			}
			else
			{
				int recoveredEnergy = Math.Min(energy + elapsed / multiplayerEnergyRecoveryTime, maxEnergy);
				energyTime += (recoveredEnergy - energy) * multiplayerEnergyRecoveryTime;
				energy = recoveredEnergy;
			}
			energyMultiplayer = energy;
			energyMultiplayerTime = energyTime;
		}
		if (energy >= maxEnergy)
		{
			energyMultiplayerTime = serverTime;
		}
	}

	/// <summary>
	/// Spent multiplayer energy is counted in stats.em.
	/// </summary>
	public bool ConsumeMultiplayerEnergy(int amount, int serverTime)
	{
		if (GetMultiplayerEnergy(serverTime) >= amount)
		{
			UpdateMultiplayerEnergy(serverTime);
			energyMultiplayer -= amount;
			stats.em += amount;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Like FillSinglePlayerEnergy, a value above the maximum is kept.
	/// </summary>
	public void FillMultiplayerEnergy(int serverTime)
	{
		int maxMultiplayerEnergy = GetMaxMultiplayerEnergy();
		if (energyMultiplayer < maxMultiplayerEnergy)
		{
			energyMultiplayer = maxMultiplayerEnergy;
		}
		energyMultiplayerTime = serverTime;
	}

	public void SetMultiplayerEnergy(int energy, int serverTime)
	{
		energyMultiplayer = Math.Min(energy, GameConstants.EnergyHardCap);
		energyMultiplayerTime = serverTime;
	}

	/// <summary>
	/// Guild energy follows the same rules with a fixed maximum and GuildEnergyRecoveryTime.
	/// </summary>
	public int GetGuildEnergy(int serverTime)
	{
		int energy = energyGuild;
		int energyTime = energyGuildTime;
		int guildMaxEnergy = GameConstants.GuildMaxEnergy;
		int guildEnergyRecoveryTime = GameConstants.GuildEnergyRecoveryTime;
		if (energy < guildMaxEnergy)
		{
			int elapsed = serverTime - energyTime;
			if (elapsed > 31536000)
			{
				energy = guildMaxEnergy;
			}
			else
			{
				energy = Math.Min(energy + elapsed / guildEnergyRecoveryTime, guildMaxEnergy);
			}
		}
		return energy;
	}

	public int GetSecondsToFillNextGuildEnergySlot(int serverTime)
	{
		int energy = energyGuild;
		int energyTime = energyGuildTime;
		int guildMaxEnergy = GameConstants.GuildMaxEnergy;
		int guildEnergyRecoveryTime = GameConstants.GuildEnergyRecoveryTime;
		if (energy < guildMaxEnergy)
		{
			int elapsed = serverTime - energyTime;
			if (elapsed > 31536000)
			{
				energy = guildMaxEnergy;
				energyTime = serverTime;
			}
			else
			{
				int recoveredEnergy = Math.Min(energy + elapsed / guildEnergyRecoveryTime, guildMaxEnergy);
				energyTime += (recoveredEnergy - energy) * guildEnergyRecoveryTime;
				energy = recoveredEnergy;
			}
		}
		if (energy >= guildMaxEnergy)
		{
			return 0;
		}
		return guildEnergyRecoveryTime - (serverTime - energyTime);
	}

	public int GetSecondsToFillGuildEnergy(int serverTime)
	{
		int energy = energyGuild;
		int energyTime = energyGuildTime;
		int guildMaxEnergy = GameConstants.GuildMaxEnergy;
		int guildEnergyRecoveryTime = GameConstants.GuildEnergyRecoveryTime;
		if (energy < guildMaxEnergy)
		{
			int elapsed = serverTime - energyTime;
			if (elapsed > 31536000)
			{
				return 0;
			}
			int fullTime = energyTime + guildEnergyRecoveryTime * (guildMaxEnergy - energy);
			if (serverTime >= fullTime)
			{
				return 0;
			}
			return fullTime - serverTime;
		}
		return 0;
	}

	/// <summary>
	/// Saves regenerated guild energy the same way as the other pools.
	/// </summary>
	public void UpdateGuildEnergy(int serverTime)
	{
		int energy = energyGuild;
		int energyTime = energyGuildTime;
		int guildMaxEnergy = GameConstants.GuildMaxEnergy;
		int guildEnergyRecoveryTime = GameConstants.GuildEnergyRecoveryTime;
		if (energy < guildMaxEnergy)
		{
			int elapsed = serverTime - energyTime;
			if (elapsed > 31536000)
			{
				energy = guildMaxEnergy;
				energyTime = serverTime;
			}
			else
			{
				int recoveredEnergy = Math.Min(energy + elapsed / guildEnergyRecoveryTime, guildMaxEnergy);
				energyTime += (recoveredEnergy - energy) * guildEnergyRecoveryTime;
				energy = recoveredEnergy;
			}
			energyGuild = energy;
			energyGuildTime = energyTime;
		}
		if (energy >= guildMaxEnergy)
		{
			energyGuildTime = serverTime;
		}
	}

	/// <summary>
	/// Unlike the other pools, spent guild energy is not counted in stats.
	/// </summary>
	public bool ConsumeGuildEnergy(int amount, int serverTime)
	{
		if (GetGuildEnergy(serverTime) >= amount)
		{
			UpdateGuildEnergy(serverTime);
			energyGuild -= amount;
			return true;
		}
		return false;
	}

	public void FillGuildEnergy(int serverTime)
	{
		// Sets the pool to exactly GuildMaxEnergy, lowering any higher value.
		energyGuild = GameConstants.GuildMaxEnergy;
		energyGuildTime = serverTime;
	}

	public void SetGuildEnergy(int energy, int serverTime)
	{
		energyGuild = Math.Min(energy, GameConstants.EnergyHardCap);
		energyGuildTime = serverTime;
	}

	/// <summary>
	/// Time until all three pools are full, which is the longest of their individual waits.
	/// </summary>
	public int GetSecondsToFillAllEnergies(int serverTime)
	{
		return Mathf.Max(new int[3]
		{
			GetSecondsToFillSinglePlayerEnergy(serverTime),
			GetSecondsToFillMultiplayerEnergy(serverTime),
			GetSecondsToFillGuildEnergy(serverTime)
		});
	}

	public void SetGuildId(string guildId)
	{
		this.guildId = guildId;
	}

	public void SetLastJoinGuildTime(int time)
	{
		lastJoinGuildTime = time;
	}

	public void SetPendingJoinGuildRequest(PendingJoinGuildRequestData pendingJoinGuildRequest)
	{
		this.pendingJoinGuildRequest = pendingJoinGuildRequest;
	}

	public int GetJoinGuildRemainingCooldownTime(int serverTime)
	{
		// Example: joined at 1000 with a cooldown of 3600. At 2000, 2600 seconds remain. The
		// result never goes below 0.
		return Mathf.Max(lastJoinGuildTime + GameConstants.JoinGuildCooldownTime - serverTime, 0);
	}

	public int GetTransmutationPointsFor(List<TransmutationOffer> requestOffers)
	{
		int points = 0;
		for (int i = 0; i < requestOffers.Count; i++)
		{
			points += GetTransmutationPointsFor(requestOffers[i].offerType, requestOffers[i].offerId, requestOffers[i].offerAmount);
		}
		return points;
	}

	/// <summary>
	/// A boost gives its Level + 1 points and ignores offerAmount. Resources give offerAmount
	/// divided by ResourceAmountPerTransmutationPoints, rounded down. Example: with 10 per point,
	/// 25 units give 2 points. Other offer types give 0.
	/// </summary>
	public int GetTransmutationPointsFor(TransmutationOfferType offerType, string offerId, int offerAmount)
	{
		int points = 0;
		switch (offerType)
		{
		case TransmutationOfferType.Boost:
		{
			BoostEntry entryById = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(offerId);
			points += entryById.Level + 1;
			break;
		}
		case TransmutationOfferType.Resource:
			points += offerAmount / GameConstants.ResourceAmountPerTransmutationPoints;
			break;
		}
		return points;
	}

	public void SetTransmutationPoints(int tp)
	{
		transmutationPoints = tp;
	}

	public void TransmutationOffer(List<TransmutationOffer> requestOffers)
	{
		for (int i = 0; i < requestOffers.Count; i++)
		{
			TransmutationOffer(requestOffers[i].offerType, requestOffers[i].offerId, requestOffers[i].offerAmount);
		}
	}

	/// <summary>
	/// Removes one boost or the given resource amount from the inventory, then credits the points
	/// computed by GetTransmutationPointsFor.
	/// </summary>
	private void TransmutationOffer(TransmutationOfferType offerType, string offerId, int offerAmount)
	{
		switch (offerType)
		{
		case TransmutationOfferType.Boost:
		{
			BoostEntry entryById = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(offerId);
			inventory.RemoveBoost(entryById);
			break;
		}
		case TransmutationOfferType.Resource:
			inventory.RemoveResources(offerId, offerAmount);
			break;
		}
		transmutationPoints += GetTransmutationPointsFor(offerType, offerId, offerAmount);
	}

	public void TransmutationPull()
	{
		// Pulling spends every stored point.
		transmutationPoints = 0;
	}

	public void SetDailyMissionsStartTime(int serverTime)
	{
		dailyMissionsStartTime = serverTime;
	}

	/// <summary>
	/// Clears the hero and starts the usage cooldown, but keeps guildHelpHeroRequestId so that
	/// request counts as used.
	/// </summary>
	public void UseGuildHelpHero(int serverTime)
	{
		guildHelpHero = null;
		guildHelpHeroRunes = null;
		guildHelpHeroExpirationTime = 0;
		nextGuildHelpRequestTime = serverTime + GameConstants.GuildHelpUsageCooldownTime;
	}

	public void SetGuildHelpHero(HeroData helpHero, RuneData[] helpHeroRunes, int expirationTime, int guildHelpHeroRequestId)
	{
		guildHelpHero = helpHero;
		guildHelpHeroRunes = helpHeroRunes;
		guildHelpHeroExpirationTime = expirationTime;
		this.guildHelpHeroRequestId = guildHelpHeroRequestId;
	}

	public bool HasGuildHelpHero(int serverTime)
	{
		// A help hero counts only while set and before its expiration time.
		return guildHelpHero != null && serverTime < guildHelpHeroExpirationTime;
	}

	/// <summary>
	/// Clears every guild-help field, including the cooldown and the used request id.
	/// </summary>
	public void ResetGuildHelp()
	{
		guildHelpHero = null;
		guildHelpHeroRunes = null;
		guildHelpHeroExpirationTime = 0;
		guildHelpHeroRequestId = 0;
		nextGuildHelpRequestTime = 0;
	}

	public long GetPowerRating()
	{
		return squadData.GetPowerRating();
	}

	/// <summary>
	/// Reopens the first-offer window at serverTime. The second offer waits to start again from the
	/// first offer's purchase or expiry.
	/// </summary>
	public void ResetFirstTimeOffers(int serverTime)
	{
		firstTimeOfferBought = false;
		firstTimeOfferStartedTimer = serverTime;
		secondTimeOfferBought = false;
		secondTimeOfferStartedTimer = -1;
	}
}
