/*
 * Holds game-tuning values as public static fields with built-in defaults, and lets server-sent
 * configuration overwrite them one entry at a time. Each entry arrives as a code string plus a
 * text value. SetValue matches the code against the private constant keys and parses the text into
 * the matching field's type: int, bool, int array, KeyValueCollection, enum or raw string. The
 * fields are public and mutable, so anything read before the server entries are applied sees the
 * defaults declared here, and later SetValue calls replace values in place. GetRushCostInGems
 * turns a remaining time into a gem price using whatever rushMinutesPerGem currently holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static, so the class holds one process-wide set of values and no instance state.
/// </summary>
public class GameConstants
{
    /// <summary>
    /// Lookup codes for SetValue. They are const so they can be used as switch case labels, and
    /// each must match the server's code text exactly, because a switch on a string compares
    /// ordinally and is case-sensitive.
    /// </summary>
    private const string GAME_VERSION="version";
    /// <summary>
    /// The startingAvatars entry is parsed with KeyValueCollection.FromString; the gems and gold
    /// entries are parsed as ints.
    /// </summary>
    private const string STARTING_AVATARS="startingAvatars";
    private const string STARTING_GEMS="startingGems";
    private const string STARTING_GOLD="startingGold";

    /// <summary>
    /// Its value feeds GetRushCostInGems as the number of minutes one gem covers.
    /// </summary>
    private const string RUSH_MINUTES_PER_GEM="rushMinutesPerGem";

    /// <summary>
    /// Five threshold codes, one per difficulty name, each parsed as an int.
    /// </summary>
    private const string BATTLE_DIFFICULTY_VERY_EASY="battleDifficultyVeryEasy";
    private const string BATTLE_DIFFICULTY_EASY="battleDifficultyEasy";
    private const string BATTLE_DIFFICULTY_NORMAL="battleDifficultyNormal";
    private const string BATTLE_DIFFICULTY_HARD="battleDifficultyHard";
    private const string BATTLE_DIFFICULTY_VERY_HARD="battleDifficultyVeryHard";

    /// <summary>
    /// Six health-left codes, one more than the threshold codes because of the extra nightmare
    /// entry.
    /// </summary>
    private const string BATTLE_DIFFICULTY_VERY_EASY_HEALTH_LEFT="battleDifficultyVeryEasyHealthLeft";
    private const string BATTLE_DIFFICULTY_EASY_HEALTH_LEFT="battleDifficultyEasyHealthLeft";
    private const string BATTLE_DIFFICULTY_NORMAL_HEALTH_LEFT="battleDifficultyNormalHealthLeft";
    private const string BATTLE_DIFFICULTY_HARD_HEALTH_LEFT="battleDifficultyHardHealthLeft";
    private const string BATTLE_DIFFICULTY_VERY_HARD_HEALTH_LEFT="battleDifficultyVeryHardHealthLeft";
    private const string BATTLE_DIFFICULTY_NIGHTMARE_HEALTH_LEFT="battleDifficultyNightmareHealthLeft";

    private const string ALTAR_HERO_SACRIFICE_COST_GOLD="altarHeroSacrificeCostGold";
    /// <summary>
    /// This code's value is parsed as a ';'-separated int array, not a single int.
    /// </summary>
    private const string SACRIFICES_REQUIRED_TO_UPGRADE="sacrificesRequiredToUpgrade";
    private const string ALTAR_SACRIFICE_MIN_HERO_LEVEL="altarSacrificeMinHeroLevel";

    private const string BATTLE_TIE_GOLD="battleTieGold";
    private const string BATTLE_AVERAGE_ATTACKS_BETWEEN_SESSIONS="battleAverageAttacksBetweenSessions";

    private const string BUILDING_UPGRADE_MAX_SIMULTANEOUS="buildingUpgradeMaxSimultaneous";	

    private const string BUY_RESOURCES_GOLD_PER_GEM="buyResourcesGoldPerGem";
    private const string BUY_RESOURCES_GEMS_PER_RESOURCE="buyResourcesGemsPerResource";

    private const string ENERGY_FULL_RECOVERY_COST_GEMS="energyFullRecoveryCostGems";

    private const string SINGLE_PLAYER_MAX_ENERGY="singlePlayerMaxEnergy";
    private const string SINGLE_PLAYER_ENERGY_RECOVERY_TIME="singlePlayerEnergyRecoveryTime";

    private const string MULTIPLAYER_MAX_ENERGY="multiplayerMaxEnergy";
    private const string MULTIPLAYER_ENERGY_RECOVERY_TIME="multiplayerEnergyRecoveryTime";

    private const string GUILD_MAX_ENERGY="guildMaxEnergy";
    private const string GUILD_ENERGY_RECOVERY_TIME="guildEnergyRecoveryTime";

    /// <summary>
    /// Combination time codes and the cost codes below run over qualities 1 to 4, one int each.
    /// </summary>
    private const string AVATAR_COMBINATION_TIME_QUALITY1="avatarCombinationTimeQuality1";
    private const string AVATAR_COMBINATION_TIME_QUALITY2="avatarCombinationTimeQuality2";
    private const string AVATAR_COMBINATION_TIME_QUALITY3="avatarCombinationTimeQuality3";
    private const string AVATAR_COMBINATION_TIME_QUALITY4="avatarCombinationTimeQuality4";

    private const string AVATAR_COMBINATION_COST_GOLD_QUALITY1="avatarCombinationCostGoldQuality1";
    private const string AVATAR_COMBINATION_COST_GOLD_QUALITY2="avatarCombinationCostGoldQuality2";
    private const string AVATAR_COMBINATION_COST_GOLD_QUALITY3="avatarCombinationCostGoldQuality3";
    private const string AVATAR_COMBINATION_COST_GOLD_QUALITY4="avatarCombinationCostGoldQuality4";

    private const string CREATE_GUILD_COST_GOLD="createGuildCostGold";
    private const string JOIN_GUILD_COOLDOWN_TIME="joinGuildCooldownTime";

    private const string LIMITED_TIME_SALES_UNLOCK_BATTLES="limitedTimeSalesUnlockBattles";
    private const string VAULT_POPUP_UNLOCK_BATTLES="vaultPopupUnlockBattles";

	/// <summary>
	/// This is the only key here that starts with a capital letter, so the server must send
	/// SinglePlayerMinRandomResourcePercent with exactly that casing or the entry falls through the
	/// switch.
	/// </summary>
	private const string SINGLE_PLAYER_MIN_RANDOM_RESOURCE_PERCENT="SinglePlayerMinRandomResourcePercent";

    private const string HONOR_BADGES="honorBadges";

    private const string DRAMATIC_SACRIFICE="dramaticSacrifice";

    private const string PRIORITY_POPUP_QUEUE_TIME="priorityPopupQueueTime";
    private const string PRIORITY_POPUP_QUEUE_SIZE="priorityPopupQueueSize";
    /// <summary>
    /// Note the capital P in multiPlayerBuffBonus; the server code must use that casing. Its value
    /// is kept as unparsed text.
    /// </summary>
    private const string MULTIPLAYER_BUFF_BONUS="multiPlayerBuffBonus";

    private const string RESOURCE_AMOUNT_PER_TRANSMUTATION_POINT="resourceAmountPerTransmutationPoint";
    private const string TRANSMUTATION_UNLOCK_CAMPAIGN_ID="transmutationUnlockCampaignId";
    /// <summary>
    /// Parsed as a ';'-separated int array; the campaign id above is kept as raw text.
    /// </summary>
    private const string TRANSMUTATION_POINT_THRESHOLDS="transmutationPointThresholds";

    private const string ENABLE_QUALITY_UPGRADE="enableQualityUpgrade";

    private const string MIN_TIME_BETWEEN_LOCAL_NOTIFICATIONS="minTimeBetweenLocalNotifications";

    private const string GUILD_WAR_PREPARATION_DURATION="guildWarPreparationDuration";
    private const string GUILD_WAR_WAR_DURATION="guildWarWarDuration";
    private const string GUILD_WAR_END_DURATION="guildWarEndDuration";

    private const string SHOW_FUTURE_FROZEN_HEROES="showFutureFrozenHeroes";

    private const string MULTIPLAYER_GOLD_TO_GUILD_CURRENCY="multiplayerGoldToGuildCurrency";

    private const string MULTIPLAYER_HONOR_POINTS_DIFFERENCE_TO_GOLD="multiplayerHonorPointsDifferenceToGold";

    private const string MIN_GUILD_MEMBERS_TO_START_WAR="minGuildMembersToStartWar";

    private const string DAILY_FREE_VAULT_ROLLS="dailyFreeVaultRolls";

    private const string ENERGY_HARD_CAP="energyHardCap";

	/// <summary>
	/// Three damage-percent codes, one each for good, neutral and bad targets.
	/// </summary>
	private const string DAMAGE_PERCENT_AGAINST_GOOD_TARGET="damagePercentAgainstGoodTarget";
	private const string DAMAGE_PERCENT_AGAINST_NEUTRAL_TARGET="damagePercentAgainstNeutralTarget";
	private const string DAMAGE_PERCENT_AGAINST_BAD_TARGET="damagePercentAgainstBadTarget";

    private const string PERSUASION_CHANCE_INCREMENT_BY_HOURS="persuasionChanceIncrementByHours";

    private const string MARKET_REFRESH_BY_MINS="marketRefreshByMins";
    private const string MARKET_REFRESH_COST_GEMS="marketRefreshCostGems";

    private const string REVIVE_COST_GEMS="reviveCostGems";
    
    private const string RUNES_SLOTS_COUNT="runesSlotsCount";
    private const string RUNES_MAX_QUALITY="runesMaxQuality";

    private const string TIME_BETWEEN_FRIEND_HELPS="timeBetweenFriendHelps";
    private const string MAX_FRIENDS="maxFriends";
    private const string FRIEND_REQUEST_EXPIRATION_TIME="friendRequestExpirationTime";
    private const string PVP_DEFENSES_ATTACK_DELAY="pvpDefensesAttackDelay";
    private const string DEFENSE_CURVE_SLOPE = "defenseCurveSlope";

    private const string MAX_RUNES="maxRunes";

    private const string GUILD_HELP_REQUEST_EXPIRATION_TIME="guildHelpRequestExpirationTime";
    private const string GUILD_HELP_EXPIRATION_TIME="guildHelpExpirationTime";
    private const string GUILD_HELP_USAGE_COOLDOWN_TIME="guildHelpUsageCooldownTime";
    private const string GUILD_FORCE_HELP_REQUEST_COST_GEMS="guildForceHelpRequestCostGems";

    /// <summary>
    /// Parsed as an int and then cast to HeroQuality.
    /// </summary>
    private const string MAX_NON_AWAKEN_QUALITY="maxNonAwakenQuality";

    /// <summary>
    /// This code and heroSellPriceByQuality are both parsed as ';'-separated int arrays.
    /// </summary>
    private const string RUNE_UNEQUIP_MULTIPLIER_BY_QUALITY="runeUnequipMultiplierByQuality";

    private const string FIRST_TIME_OFFER_REQUIRED_TUTORIAL="firstTimeOfferRequiredTutorial";
    private const string FIRST_TIME_OFFER_DURATION="firstTimeOfferDuration";
    /// <summary>
    /// The two shop-id codes are also used as the starting values of FirstTimeOfferShopId and
    /// SecondTimeOfferShopId.
    /// </summary>
    private const string FIRST_TIME_OFFER_SHOP_ID="firstTimeOfferShopId";
    private const string SECOND_TIME_OFFER_DURATION="secondTimeOfferDuration";
    private const string SECOND_TIME_OFFER_SHOP_ID="secondTimeOfferShopId";

    private const string CHANGE_NAME_GEMS_COST="changeNameGemsCost";	

    private const string MIN_GUILD_CAPACITY="minGuildCapacity";

    private const string DAILY_REWARDS_RESET_LIMIT="dailyRewardsResetLimit";

    private const string HERO_SELL_PRICE_BY_QUALITY="heroSellPriceByQuality";

    private const string PVP_FIND_OPPONENT_COST="pvpFindOpponentCost";

    private const string AD_NETWORK_FREE_REVIVE_MAX_USES="adNetworkFreeReviveMaxUses";
    private const string AD_NETWORK_FREE_REVIVE_MAX_USES_24_HS="adNetworkFreeReviveMaxUses24hs";
    private const string AD_NETWORK_FREE_REVIVE_MAX_USES_WEEK="adNetworkFreeReviveMaxUsesWeek";
    private const string AD_NETWORK_FREE_REVIVE_MIN_TIME_BETWEEN_USES="adNetworkFreeReviveMinTimeBetweenUses";

    private const string AD_NETWORK_FREE_ENERGY_AMOUNT="adNetworkFreeEnergyAmount";
    private const string AD_NETWORK_FREE_ENERGY_MAX_USES="adNetworkFreeEnergyMaxUses";
    private const string AD_NETWORK_FREE_ENERGY_MAX_USES_24_HS="adNetworkFreeEnergyMaxUses24hs";
    private const string AD_NETWORK_FREE_ENERGY_MAX_USES_WEEK="adNetworkFreeEnergyMaxUsesWeek";
    private const string AD_NETWORK_FREE_ENERGY_MIN_TIME_BETWEEN_USES="adNetworkFreeEnergyMinTimeBetweenUses";

    /// <summary>
    /// Empty until a version entry arrives; the value is stored exactly as sent.
    /// </summary>
    public static string ServerGameVersion = string.Empty;

    /// <summary>
    /// Built during static initialization from a literal in the same text format that FromString
    /// later reads for the server's startingAvatars value. A server entry replaces the whole
    /// collection rather than merging into it.
    /// </summary>
    public static KeyValueCollection StartingAvatars = KeyValueCollection.FromString("paladin:0;paladin:1;paladin:2;warlock:0;warlock:2");
    public static int StartingGold = 15000;
    public static int StartingGems = 5000;

    /// <summary>
    /// No initializer, so both stay 0 until the server sends them.
    /// </summary>
    public static int LimitedTimeSalesUnlockBattles;
    public static int VaultPopupUnlockBattles;

    public static int AltarHeroSacrificeCostGold = 2000;
    public static int AltarSacrificeMinHeroLevel = 1;

    /// <summary>
    /// The thresholds default to 40, 80, 110, 150 and 200. SetValue writes each one on its own, so
    /// nothing here keeps them ascending if the server sends an unordered set.
    /// </summary>
    public static int BattleDifficultyVeryEasy = 40;
    public static int BattleDifficultyEasy = 80;
    public static int BattleDifficultyNormal = 110;
    public static int BattleDifficultyHard = 150;
    public static int BattleDifficultyVeryHard = 200;

    /// <summary>
    /// These default to 70, 40, 25, 15, 10 and 5, falling as the difficulty rises, with six values
    /// against five thresholds.
    /// </summary>
    public static int BattleDifficultyVeryEasyHealthLeft = 70;
    public static int BattleDifficultyEasyHealthLeft = 40;
    public static int BattleDifficultyNormalHealthLeft = 25;
    public static int BattleDifficultyHardHealthLeft = 15;
    public static int BattleDifficultyVeryHardHealthLeft = 10;
    public static int BattleDifficultyNightmareHealthLeft = 5;

    public static int BattleTieGold = 100;
    public static int BattleAverageAttacksBetweenSessions = 1;

    public static int BuildingUpgradeMaxSimultaneous = 1;

    /// <summary>
    /// Default rates are 1000 gold per gem and 5 gems per resource.
    /// </summary>
    public static int BuyResourcesGoldPerGem = 1000;
    public static int BuyResourcesGemsPerResource = 5;

    /// <summary>
    /// Set by the rushMinutesPerGem code and read by GetRushCostInGems as the minutes one gem
    /// covers. With the default of 1, each started minute costs one gem.
    /// </summary>
    public static int rushMinutesPerGem=1;

    /// <summary>
    /// Both energy recovery times default to 60.
    /// </summary>
    public static int SinglePlayerEnergyRecoveryTime = 60;

    public static int EnergyFullRecoveryCostGems = 1;

    public static int MultiplayerEnergyRecoveryTime = 60;

    /// <summary>
    /// Guild energy defaults to a cap of 6, with a recovery time of 60.
    /// </summary>
    public static int GuildMaxEnergy = 6;
    public static int GuildEnergyRecoveryTime = 60;

    /// <summary>
    /// The defaults are 7200, 21600, 43200 and 86400, rising with quality.
    /// </summary>
    public static int AvatarCombinationTimeQuality1 = 7200;
    public static int AvatarCombinationTimeQuality2 = 21600;
    public static int AvatarCombinationTimeQuality3 = 43200;
    public static int AvatarCombinationTimeQuality4 = 86400;

    /// <summary>
    /// By default the cost doubles with each quality: 800, 1600, 3200, 6400.
    /// </summary>
    public static int AvatarCombinationCostGoldQuality1 = 800;
    public static int AvatarCombinationCostGoldQuality2 = 1600;
    public static int AvatarCombinationCostGoldQuality3 = 3200;
    public static int AvatarCombinationCostGoldQuality4 = 6400;

    public static int CreateGuildCostGold = 1000;
    public static int JoinGuildCooldownTime = 3600;

    /// <summary>
    /// Defaults to 50, read as a percent by its name.
    /// </summary>
    public static int SinglePlayerMinRandomResourcePercent = 50;

    /// <summary>
    /// No default, so this is null until an honorBadges entry arrives; readers before that see
    /// null.
    /// </summary>
    public static KeyValueCollection HonorBadges;

    /// <summary>
    /// False until the server sends dramaticSacrifice.
    /// </summary>
    public static bool DramaticSacrifice;

    /// <summary>
    /// Six zeros until the server sends sacrificesRequiredToUpgrade. That entry replaces the whole
    /// array with whatever StringUtil.SplitIntArray returns, so the length then follows the server
    /// text, not the 6 here.
    /// </summary>
    public static int[] SacrificesRequiredToUpgrade = new int[6];

    public static int PriorityPopupQueueTime = 60;
    public static int PriorityPopupQueueSize = 2;

    /// <summary>
    /// Stored as raw text; nothing in this class parses it.
    /// </summary>
    public static string MultiPlayerBuffBonus = string.Empty;

    public static int ResourceAmountPerTransmutationPoints = 1000;

    public static string TransmutationUnlockCampaignId = string.Empty;

    /// <summary>
    /// Null until transmutationPointThresholds arrives, when a ';'-separated int array replaces it.
    /// </summary>
    public static int[] TransmutationPointTresholds;

    public static int BaseSquadCapacity;

    public static int MinTimeBetweenLocalNotifications=30;

    /// <summary>
    /// Guild war phase defaults are 60 for preparation, 7200 for the war and 3600 for the end
    /// phase.
    /// </summary>
    public static int GuildWarPreparationDuration=60;
    public static int GuildWarWarDuration=7200;
    public static int GuildWarEndDuration=3600;

    /// <summary>
    /// Defaults to true. The server value goes through the same lower-case and bool parse as
    /// dramaticSacrifice.
    /// </summary>
    public static bool ShowFutureFrozenHeroes=true;

    public static int MultiplayerGoldToGuildCurrency=100;

    public static int MultiplayerHonorPointsDifferenceToGold=100;

    public static int MinGuildMembersToStartWar=2;

    public static int DailyFreeVaultRolls=1;

    /// <summary>
    /// Defaults to 999 until energyHardCap arrives.
    /// </summary>
    public static int EnergyHardCap = 999;

    /// <summary>
    /// Defaults are 150, 100 and 75 for good, neutral and bad targets.
    /// </summary>
    public static int DamagePercentAgainstGoodTarget = 150;
	public static int DamagePercentAgainstNeutralTarget = 100;
	public static int DamagePercentAgainstBadTarget = 75;

    public static int PersuasionChanceIncrementByHours = 0;

    /// <summary>
    /// Market refresh defaults to 24 with a cost of 5 gems.
    /// </summary>
    public static int MarketRefreshByMins=24;
    public static int MarketRefreshCostGems=5;

    public static int ReviveCostGems=10;

    /// <summary>
    /// Both default to 6, matching the six entries in the per-quality arrays below.
    /// </summary>
    public static int RunesSlotsCount=6;
    public static int RunesMaxQuality=6;
    
    /// <summary>
    /// 60*60*24 is 86400. The friend request expiry below is 60*60*24*5, which is 432000.
    /// </summary>
    public static int TimeBetweenFriendHelps=60*60*24;
    public static int MaxFriends=30;
    public static int FriendRequestExpirationTime=60*60*24*5;
    /// <summary>
    /// Defaults to {3, 2, 1}. A server entry replaces the whole array from ';'-separated text, so
    /// its length can change.
    /// </summary>
    public static int[] PvpDefensesAttackDelay = { 3, 2, 1 };
	public static int DefenseCurveSlope = 1000;

    public static int MaxRunes = 500;

    /// <summary>
    /// Defaults are 60*60*5 = 18000, 60*60*24 = 86400 and 60*15 = 900.
    /// </summary>
    public static int GuildHelpRequestExpirationTime = 60*60*5;
    public static int GuildHelpExpirationTime = 60*60*24;
    public static int GuildHelpUsageCooldownTime = 60 * 15;

    public static int GuildForceHelpRequestCostGems = 1;

    /// <summary>
    /// Defaults to Quality5. The server value is cast straight from int to HeroQuality, and C# lets
    /// an enum hold any int, so a number outside the named members is stored unchanged.
    /// </summary>
    public static HeroQuality MaxNonAwakenQuality = HeroQuality.Quality5;

    /// <summary>
    /// Six default entries, 100 through 600, at indexes 0 to 5.
    /// </summary>
    public static int[] RuneUnequipMultiplierByQuality = { 100,200,300,400,500,600 };

    /// <summary>
    /// A tutorial name kept as text; both offer durations below default to 0.
    /// </summary>
    public static string FirstTimeOfferRequiredTutorial = "TutorialStart";
    public static int FirstTimeOfferDuration = 0;
    /// <summary>
    /// Starts out holding the text of its own lookup code, and keeps it until the server sends
    /// firstTimeOfferShopId. SecondTimeOfferShopId below works the same way.
    /// </summary>
    public static string FirstTimeOfferShopId = FIRST_TIME_OFFER_SHOP_ID;
    public static int SecondTimeOfferDuration = 0;
    public static string SecondTimeOfferShopId = SECOND_TIME_OFFER_SHOP_ID;

    /// <summary>
    /// Defaults to 0 until the changeNameGemsCost entry arrives.
    /// </summary>
    public static int changeNameGemsCost = 0;

    public static int MinGuildCapacity = 5;

    public static int DailyRewardsResetLimit = 30;

    /// <summary>
    /// Six default entries, 100 through 600, replaced as a whole by a server entry.
    /// </summary>
    public static int[] HeroSellPriceByQuality = new int[] { 100, 200, 300, 400, 500, 600 };

    public static int PvpFindOpponentCost=100;

    /// <summary>
    /// The overall cap defaults to int.MaxValue. The 24-hour and weekly caps are 10 and 50, and the
    /// minimum gap between uses is 15*60 = 900.
    /// </summary>
    public static int AdNetworkFreeReviveMaxUses = int.MaxValue;
    public static int AdNetworkFreeReviveMaxUses24hs = 10;
    public static int AdNetworkFreeReviveMaxUsesWeek = 50;
    public static int AdNetworkFreeReviveMinTimeBetweenUses = 15*60;

    /// <summary>
    /// Free energy grants 5 per use by default; the use limits mirror the revive defaults above.
    /// </summary>
    public static int AdNetworkFreeEnergyAmount = 5;
    public static int AdNetworkFreeEnergyMaxUses = int.MaxValue;
    public static int AdNetworkFreeEnergyMaxUses24hs = 10;
    public static int AdNetworkFreeEnergyMaxUsesWeek = 50;
    public static int AdNetworkFreeEnergyMinTimeBetweenUses = 15*60;
    
    private static Dictionary<string,int> sk;

    /// <summary>
    /// Applies one server entry. A code with no matching case is ignored and leaves every field
    /// untouched, and sending the same code twice overwrites, so the last call wins. Int entries
    /// use Convert.ToInt32, which returns 0 for null text and throws FormatException or
    /// OverflowException for non-numeric or out-of-range text. When that happens the field keeps
    /// its old value and the exception leaves this method, since nothing here catches it.
    /// </summary>
    public static void SetValue(string code,string val)
    {
        // The string switch matches ordinally, so "StartingGold" does not match the startingGold
        // case and is silently dropped.
        switch(code)
        {
            // Plain string entries are stored as sent, empty text included, with no trimming.
            case GAME_VERSION:                              ServerGameVersion = val; break;
            // Replaces the collection wholesale; earlier avatar entries are not merged.
            case STARTING_AVATARS:                          StartingAvatars = KeyValueCollection.FromString(val); break;
            // For example, "15000" gives 15000, while "15k" throws FormatException and
            // StartingGold stays at its previous value.
            case STARTING_GOLD:                             StartingGold = Convert.ToInt32(val); break;
            case STARTING_GEMS:                             StartingGems = Convert.ToInt32(val); break;
            case ALTAR_HERO_SACRIFICE_COST_GOLD:            AltarHeroSacrificeCostGold=Convert.ToInt32(val); break;
            case ALTAR_SACRIFICE_MIN_HERO_LEVEL:            AltarSacrificeMinHeroLevel = Convert.ToInt32(val); break; 
            case BATTLE_TIE_GOLD:                           BattleTieGold=Convert.ToInt32(val); break;
            case BATTLE_AVERAGE_ATTACKS_BETWEEN_SESSIONS:   BattleAverageAttacksBetweenSessions=Convert.ToInt32(val); break;
            case BUILDING_UPGRADE_MAX_SIMULTANEOUS:         BuildingUpgradeMaxSimultaneous = Convert.ToInt32(val); break;
            case BUY_RESOURCES_GOLD_PER_GEM:                BuyResourcesGoldPerGem = Convert.ToInt32(val); break;
            case BUY_RESOURCES_GEMS_PER_RESOURCE:           BuyResourcesGemsPerResource = Convert.ToInt32(val); break;
            case BATTLE_DIFFICULTY_VERY_EASY_HEALTH_LEFT:   BattleDifficultyVeryEasyHealthLeft = Convert.ToInt32(val); break;
            case BATTLE_DIFFICULTY_EASY_HEALTH_LEFT:        BattleDifficultyEasyHealthLeft = Convert.ToInt32(val); break;
            case BATTLE_DIFFICULTY_NORMAL_HEALTH_LEFT:      BattleDifficultyNormalHealthLeft = Convert.ToInt32(val); break;
            case BATTLE_DIFFICULTY_HARD_HEALTH_LEFT:        BattleDifficultyHardHealthLeft = Convert.ToInt32(val); break;
            case BATTLE_DIFFICULTY_VERY_HARD_HEALTH_LEFT:   BattleDifficultyVeryHardHealthLeft = Convert.ToInt32(val); break;
            case BATTLE_DIFFICULTY_NIGHTMARE_HEALTH_LEFT:   BattleDifficultyNightmareHealthLeft = Convert.ToInt32(val); break;
            case BATTLE_DIFFICULTY_VERY_EASY:               BattleDifficultyVeryEasy = Convert.ToInt32(val); break;
            case BATTLE_DIFFICULTY_EASY:                    BattleDifficultyEasy = Convert.ToInt32(val); break;
            case BATTLE_DIFFICULTY_NORMAL:                  BattleDifficultyNormal = Convert.ToInt32(val); break;
            case BATTLE_DIFFICULTY_HARD:                    BattleDifficultyHard = Convert.ToInt32(val); break;
            case BATTLE_DIFFICULTY_VERY_HARD:               BattleDifficultyVeryHard = Convert.ToInt32(val); break;
            case RUSH_MINUTES_PER_GEM:                      rushMinutesPerGem = Convert.ToInt32(val); break;
	        case SINGLE_PLAYER_ENERGY_RECOVERY_TIME:        SinglePlayerEnergyRecoveryTime = Convert.ToInt32(val); break;
	        case ENERGY_FULL_RECOVERY_COST_GEMS:            EnergyFullRecoveryCostGems = Convert.ToInt32(val); break;
	        case MULTIPLAYER_ENERGY_RECOVERY_TIME:          MultiplayerEnergyRecoveryTime = Convert.ToInt32(val); break;
            case GUILD_MAX_ENERGY:                          GuildMaxEnergy = Convert.ToInt32(val); break;
            case GUILD_ENERGY_RECOVERY_TIME:                GuildEnergyRecoveryTime = Convert.ToInt32(val); break;
	        case AVATAR_COMBINATION_TIME_QUALITY1:          AvatarCombinationTimeQuality1 = Convert.ToInt32(val); break;
	        case AVATAR_COMBINATION_TIME_QUALITY2:          AvatarCombinationTimeQuality2 = Convert.ToInt32(val); break;
	        case AVATAR_COMBINATION_TIME_QUALITY3:          AvatarCombinationTimeQuality3 = Convert.ToInt32(val); break;
	        case AVATAR_COMBINATION_TIME_QUALITY4:          AvatarCombinationTimeQuality4 = Convert.ToInt32(val); break;
	        case AVATAR_COMBINATION_COST_GOLD_QUALITY1:     AvatarCombinationCostGoldQuality1 = Convert.ToInt32(val); break;
            case AVATAR_COMBINATION_COST_GOLD_QUALITY2:     AvatarCombinationCostGoldQuality2 = Convert.ToInt32(val); break;
            case AVATAR_COMBINATION_COST_GOLD_QUALITY3:     AvatarCombinationCostGoldQuality3 = Convert.ToInt32(val); break;
            case AVATAR_COMBINATION_COST_GOLD_QUALITY4:     AvatarCombinationCostGoldQuality4 = Convert.ToInt32(val); break;
            case CREATE_GUILD_COST_GOLD:                    CreateGuildCostGold = Convert.ToInt32(val); break;
            case JOIN_GUILD_COOLDOWN_TIME:                  JoinGuildCooldownTime = Convert.ToInt32(val); break;
            case LIMITED_TIME_SALES_UNLOCK_BATTLES:         LimitedTimeSalesUnlockBattles = Convert.ToInt32(val); break;
			case SINGLE_PLAYER_MIN_RANDOM_RESOURCE_PERCENT: SinglePlayerMinRandomResourcePercent = Convert.ToInt32(val); break;
            case HONOR_BADGES:                              HonorBadges = KeyValueCollection.FromString(val); break;
            // The text is lower-cased before Convert.ToBoolean, so "True" and "TRUE" both give
            // true. A null val throws at ToLower, and any text other than true or false throws
            // FormatException.
            case DRAMATIC_SACRIFICE:                        DramaticSacrifice = Convert.ToBoolean(val.ToLower()); break;
            // StringUtil.SplitIntArray with ';' builds a new array that replaces the old one, so
            // its length is set by the server text.
            case SACRIFICES_REQUIRED_TO_UPGRADE:            SacrificesRequiredToUpgrade = StringUtil.SplitIntArray(val,';'); break;
            case VAULT_POPUP_UNLOCK_BATTLES:                VaultPopupUnlockBattles = Convert.ToInt32(val); break;
            case PRIORITY_POPUP_QUEUE_TIME:                 PriorityPopupQueueTime = Convert.ToInt32(val); break;
            case PRIORITY_POPUP_QUEUE_SIZE:                 PriorityPopupQueueSize = Convert.ToInt32(val); break;
            // Kept as raw text with no parsing.
            case MULTIPLAYER_BUFF_BONUS:                    MultiPlayerBuffBonus = val; break;
            case RESOURCE_AMOUNT_PER_TRANSMUTATION_POINT:   ResourceAmountPerTransmutationPoints = Convert.ToInt32(val); break;
            case TRANSMUTATION_POINT_THRESHOLDS:            TransmutationPointTresholds = StringUtil.SplitIntArray(val,';'); break;
            case TRANSMUTATION_UNLOCK_CAMPAIGN_ID:          TransmutationUnlockCampaignId = val; break;
            case MIN_TIME_BETWEEN_LOCAL_NOTIFICATIONS:      MinTimeBetweenLocalNotifications = Convert.ToInt32(val); break;
            case GUILD_WAR_PREPARATION_DURATION:            GuildWarPreparationDuration = Convert.ToInt32(val); break;
            case GUILD_WAR_WAR_DURATION:                    GuildWarWarDuration = Convert.ToInt32(val); break;
            case GUILD_WAR_END_DURATION:                    GuildWarEndDuration = Convert.ToInt32(val); break;
            case SHOW_FUTURE_FROZEN_HEROES:                 ShowFutureFrozenHeroes = Convert.ToBoolean(val.ToLower()); break;
            case MULTIPLAYER_GOLD_TO_GUILD_CURRENCY:        MultiplayerGoldToGuildCurrency = Convert.ToInt32(val); break;
			case MULTIPLAYER_HONOR_POINTS_DIFFERENCE_TO_GOLD: MultiplayerHonorPointsDifferenceToGold = Convert.ToInt32(val); break;
			case MIN_GUILD_MEMBERS_TO_START_WAR: 			MinGuildMembersToStartWar = Convert.ToInt32(val); break;
			case DAILY_FREE_VAULT_ROLLS: 					DailyFreeVaultRolls = Convert.ToInt32(val); break;
            case ENERGY_HARD_CAP:                           EnergyHardCap = Convert.ToInt32(val); break;
			case DAMAGE_PERCENT_AGAINST_GOOD_TARGET: 		DamagePercentAgainstGoodTarget = Convert.ToInt32(val);break;
			case DAMAGE_PERCENT_AGAINST_NEUTRAL_TARGET: 	DamagePercentAgainstNeutralTarget = Convert.ToInt32(val);break;
			case DAMAGE_PERCENT_AGAINST_BAD_TARGET: 		DamagePercentAgainstBadTarget = Convert.ToInt32(val);break;
            case PERSUASION_CHANCE_INCREMENT_BY_HOURS:      PersuasionChanceIncrementByHours = Convert.ToInt32(val);break;
            case MARKET_REFRESH_BY_MINS:                    MarketRefreshByMins = Convert.ToInt32(val);break;
            case MARKET_REFRESH_COST_GEMS:                  MarketRefreshCostGems = Convert.ToInt32(val);break;
            case REVIVE_COST_GEMS:                          ReviveCostGems = Convert.ToInt32(val);break;
            case RUNES_SLOTS_COUNT:                         RunesSlotsCount = Convert.ToInt32(val);break;
            case RUNES_MAX_QUALITY:                         RunesMaxQuality = Convert.ToInt32(val); break;
            case TIME_BETWEEN_FRIEND_HELPS:                 TimeBetweenFriendHelps = Convert.ToInt32(val); break;
            case MAX_FRIENDS:                               MaxFriends = Convert.ToInt32(val); break;
            case FRIEND_REQUEST_EXPIRATION_TIME:            FriendRequestExpirationTime = Convert.ToInt32(val); break;
            case PVP_DEFENSES_ATTACK_DELAY:                 PvpDefensesAttackDelay = StringUtil.SplitIntArray(val, ';'); break;
			case DEFENSE_CURVE_SLOPE:                       DefenseCurveSlope = Convert.ToInt32(val); break;
            case MAX_RUNES:                                 MaxRunes = Convert.ToInt32(val); break;
            case GUILD_HELP_REQUEST_EXPIRATION_TIME:        GuildHelpRequestExpirationTime = Convert.ToInt32(val); break;
            case GUILD_HELP_EXPIRATION_TIME:                GuildHelpExpirationTime = Convert.ToInt32(val); break;
            case GUILD_HELP_USAGE_COOLDOWN_TIME:            GuildHelpUsageCooldownTime= Convert.ToInt32(val); break;
            case GUILD_FORCE_HELP_REQUEST_COST_GEMS:        GuildForceHelpRequestCostGems = Convert.ToInt32(val); break;
            // The int goes straight into the enum with no range check, so "7" is stored even if
            // HeroQuality has no member for 7.
            case MAX_NON_AWAKEN_QUALITY:                    MaxNonAwakenQuality = (HeroQuality)Convert.ToInt32(val); break;
            // Like the other array entries, the whole array is replaced by the ';'-split result.
            case RUNE_UNEQUIP_MULTIPLIER_BY_QUALITY:        RuneUnequipMultiplierByQuality = StringUtil.SplitIntArray(val,';'); break;
            case FIRST_TIME_OFFER_REQUIRED_TUTORIAL:        FirstTimeOfferRequiredTutorial = val; break;
            case FIRST_TIME_OFFER_DURATION:                 FirstTimeOfferDuration = Convert.ToInt32(val); break;
            case FIRST_TIME_OFFER_SHOP_ID:                  FirstTimeOfferShopId = val; break;
            case SECOND_TIME_OFFER_DURATION:                SecondTimeOfferDuration = Convert.ToInt32(val); break;
            case SECOND_TIME_OFFER_SHOP_ID:                 SecondTimeOfferShopId = val; break;
            case CHANGE_NAME_GEMS_COST:                     changeNameGemsCost  = Convert.ToInt32(val); break;         
            case MIN_GUILD_CAPACITY:                        MinGuildCapacity = Convert.ToInt32(val); break;
            case DAILY_REWARDS_RESET_LIMIT:                 DailyRewardsResetLimit = Convert.ToInt32(val); break;
            case HERO_SELL_PRICE_BY_QUALITY:                HeroSellPriceByQuality = StringUtil.SplitIntArray(val, ';'); break;
            case PVP_FIND_OPPONENT_COST:                    PvpFindOpponentCost = Convert.ToInt32(val); break;
            // These are parsed like any int: 2147483647 is accepted as int.MaxValue, and anything
            // larger throws OverflowException.
            case AD_NETWORK_FREE_REVIVE_MAX_USES:           AdNetworkFreeReviveMaxUses = Convert.ToInt32(val); break;
            case AD_NETWORK_FREE_REVIVE_MAX_USES_24_HS:     AdNetworkFreeReviveMaxUses24hs = Convert.ToInt32(val); break;
            case AD_NETWORK_FREE_REVIVE_MAX_USES_WEEK:      AdNetworkFreeReviveMaxUsesWeek = Convert.ToInt32(val); break;
            case AD_NETWORK_FREE_REVIVE_MIN_TIME_BETWEEN_USES:AdNetworkFreeReviveMinTimeBetweenUses = Convert.ToInt32(val); break;             
            case AD_NETWORK_FREE_ENERGY_AMOUNT:             AdNetworkFreeEnergyAmount = Convert.ToInt32(val); break; 
            case AD_NETWORK_FREE_ENERGY_MAX_USES:           AdNetworkFreeEnergyMaxUses = Convert.ToInt32(val); break;
            case AD_NETWORK_FREE_ENERGY_MAX_USES_24_HS:     AdNetworkFreeEnergyMaxUses24hs = Convert.ToInt32(val); break;
            case AD_NETWORK_FREE_ENERGY_MAX_USES_WEEK:      AdNetworkFreeEnergyMaxUsesWeek = Convert.ToInt32(val); break;
            case AD_NETWORK_FREE_ENERGY_MIN_TIME_BETWEEN_USES:AdNetworkFreeEnergyMinTimeBetweenUses = Convert.ToInt32(val); break;             
        }
    }

    /// <summary>
    /// Divides seconds by the seconds one gem covers (60 × rushMinutesPerGem) and rounds up, so any
    /// started block costs a whole gem. With rushMinutesPerGem = 1, 90 gives 1.5 → 2, 60 gives
    /// exactly 1, and 0 gives 0. With rushMinutesPerGem = 2, 150 gives 1.25 → 2. Negative input
    /// rounds toward zero, so -90 gives -1.
    /// </summary>
    public static int GetRushCostInGems(int seconds)
    {
        // The 60f makes the division floating-point; integer division would truncate 90/60 to 1
        // before Ceil could round it up. If rushMinutesPerGem is 0, the divisor is 0f and the
        // quotient is infinity or NaN, so the int cast gives no meaningful gem count.
        return (int) Mathf.Ceil(seconds/(60f * rushMinutesPerGem));
    }
}
