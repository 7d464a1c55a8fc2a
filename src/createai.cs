/// <summary>
/// Declares game-wide shared types: status codes for login and server commands; battle, hero,
/// guild, chat, prize and mission categories; Unity-serializable data structs; purchase and
/// tutorial callback delegates; and interfaces for chat listeners, checksums, local notifications
/// and object pools. Most enum members carry an explicit number, so that number, not declaration
/// order, is the value. Several enums end with a COUNT or Count member equal to the number of
/// members before it. The pooling interfaces are generic over a MonoBehaviour that implements
/// PoolableObject of itself, so a pooled object is handed its own ExtendablePool.
/// </summary>
public enum AccountLoginResponseLoginStatus
{
  Ok = 0,
  Error = 1,
  ServerDown = 2,
  /// <summary>
  /// InvalidUser is 3 here but 4 in LoginStatus, which puts UnderAttack at 3. Casting one enum to
  /// the other by number therefore turns 3 into UnderAttack.
  /// </summary>
  InvalidUser = 3
}

public enum AttributeModifierClassification
{
  None = 0,
  Attack = 1,
  Defense = 2,
  Tactic = 3,
  Magic = 4
}

/// <summary>
/// System.Serializable lets Unity save and show these public clip fields when the struct is a field
/// of a serialized object.
/// </summary>
[System.Serializable]
public struct AvatarAnimationData
{
  public UnityEngine.AnimationClip idle;
  public UnityEngine.AnimationClip idleAttitude;
  public UnityEngine.AnimationClip idleBattle;
  public UnityEngine.AnimationClip hit;
  public UnityEngine.AnimationClip death;
  public UnityEngine.AnimationClip victory;
  public UnityEngine.AnimationClip skillBasic;
  public UnityEngine.AnimationClip skill1;
  public UnityEngine.AnimationClip skill2;
  public UnityEngine.AnimationClip skill3;
}

public enum AvatarSoundType
{
  NONE = 0,
  STEP = 1,
  PAIN = 2,
  VICTORY = 3,
  DEATH = 4,
  GROUND_HIT = 5,
  VICTORY_ALT = 6
}

public enum BattleConfigurationBattleType
{
  SinglePlayer = 0,
  Multiplayer = 1,
  Dungeon = 2
}

public enum BattleDifficulty
{
  VERY_EASY = 0,
  EASY = 1,
  NORMAL = 2,
  HARD = 3,
  VERY_HARD = 4,
  NIGHTMARE = 5
}

public enum BattleResultDataType
{
  None = 0,
  PlayerWon = 1,
  EnemyWon = 2,
  Tie = 3,
  PlayerSurrender = 4
}

public enum BattleUserEventReviveType
{
  ReviveNormal = 0,
  ReviveAd = 1
}

public enum BattleUserEventType
{
  None = 0,
  UseSkill = 1,
  SkipTurn = 2,
  Revive = 3
}

public enum BindBone
{
  Root = 0,
  Hips = 1,
  Projectile = 2
}

public enum BoostType
{
  None = 0,
  ExperienceMultiplier = 1,
  GoldMultiplier = 2
}

public enum BubbleChatActionsShowOnSide
{
  Left = 0,
  Right = 1
}

public enum BubbleChatMessageType
{
  Server = 0,
  Mine = 1,
  Other = 2,
  HelpRequest = 3
}

public enum CampaignType
{
  Normal = 0,
  SpecialDungeon = 1
}

[System.Serializable]
public enum CharacterShaderType
{
  Standard = 0,
  Jelly = 1,
  Dummy = 2
}

public interface ChatClientListener
{

  // Methods
  void OnChatStateChanged(ServerConnectionState state);
  /// <summary>
  /// The message kind arrives as a ChatMessageType, and serverTime is a plain int.
  /// </summary>
  void OnChatMessage(int serverTime, string playerId, string playerName, string playerPortrait, string message, ChatMessageType messageType);
  void OnChatError(string error);
  void OnChatGuildStateChanged(bool connected);
  void OnUserNotOnline(string userId);
}

public struct ChatClientMessage
{
  public string userId;
  public string userName;
  public string userPortrait;
  public UnityEngine.Color messageColor;
  public string message;
  public ChatMessageType messageType;
  public GUI3DImagesOverTextInfo[] images;
}

public enum ChatEntryMessageType
{
  Default = 0
}

public enum ChatMessageType
{
  Info = 0,
  Channel = 1,
  Private = 2,
  PrivateTo = 3,
  Guild = 4,
  GuildHelpRequest = 5,
  GuildHelpRequestResponse = 6,
  GuildUserOnline = 7,
  GuildUserOffline = 8
}

public enum DeflateStrategy
{
  Default = 0,
  Filtered = 1,
  HuffmanOnly = 2
}

public enum DungeonStageDataPrizesType
{
  Fixed = 0,
  Random = 1
}

public enum EntityViewState
{
  Idle = 0,
  Spawning = 1,
  PreDying = 2,
  Dying = 3,
  Dead = 4,
  Reviving = 5,
  UsingSkill = 6
}

public enum GUI3DAdjustScale
{
  None = 0,
  Stretch = 1,
  StretchHorizontal = 2,
  StretchVertical = 3,
  StretchMaxToFitAspect = 4,
  StretchMinToFitAspect = 5,
  StretchAverageToFitAspect = 6
}

public enum GUI3DLocalizationNumberFormat
{
  General = 0,
  Currency = 1,
  Decimal = 2,
  Scientific = 3,
  FixedPoint = 4,
  Number = 5,
  NumberNoDecimals = 6,
  Percent = 7
}

public enum GUI3DPanelSortOrder
{
  /// <summary>
  /// Sort offsets run from -3 to +3 around Default 0, and each name spells its signed value.
  /// </summary>
  Minus3 = -3,
  Minus2 = -2,
  Minus1 = -1,
  Default = 0,
  Plus1 = 1,
  Plus2 = 2,
  Plus3 = 3
}

public enum GameServerCommandRegisterDebugInfoWhen
{
  Never = 0,
  BeforeEnqueue = 1,
  AfterHandle = 2
}

public enum GameServerCommandResponseStatus
{
  Ok = 0,
  Error = 1,
  ServerError = 2
}

public enum GameServerErrorType
{
  None = 0,
  Error = 1,
  UserIdle = 2,
  ConnectivityError = 3,
  Restart = 4
}

public enum GameState
{
  None = 0,
  Splash = 1,
  /// <summary>
  /// Numbers do not follow declaration order: LoadingGame is 6 and ServerError 7 though they are
  /// listed right after Splash 1, and 8 to 10 are unused. Any code comparing or storing states by
  /// number sees these values.
  /// </summary>
  LoadingGame = 6,
  ServerError = 7,
  Main = 2,
  LoadingBattle = 3,
  PlayingBattle = 4,
  PlayingBattleEnd = 5,
  PostEndGame = 11,
  PostEndGamePrizeShown = 12,
  LoginFailed = 13
}

public enum GenericDataScreenMode
{
  Default = 0,
  Shop = 1,
  RuneInventory = 2,
  BattlePrize = 3,
  BattlePrizeFull = 4
}

public enum GenericEventTargetType
{
  None = 0,
  URL = 1,
  SinglePlayerMap = 2,
  Shop = 3,
  Arena = 4
}

public enum GetCurrencyPopupType
{
  Gold = 0,
  Gems = 1,
  Energy = 2,
  MultiplayerEnergy = 3
}

[System.Serializable]
public struct GradientMapData
{
  public int layerIndex;
  public UnityEngine.Gradient gradient;
}

public enum GuildHelpRequestType
{
  None = 0,
  Hero = 1
}

public enum GuildJoinStatus
{
  None = 0,
  Accepted = 1,
  Rejected = 2,
  InvalidMode = 3,
  GuildDestroyed = 4
}

public enum GuildMemberType
{
  Normal = 0,
  Admin = 1,
  Owner = 2
}

public enum GuildMode
{
  Open = 0,
  InvitationOnly = 1,
  Closed = 2,
  Count = 3
}

public enum GuildUpgradeType
{
  None = 0,
  GuildCapacity = 1,
  GuildShop = 2,
  PartyBuff = 3
}

public enum GuildWarState
{
  Preparation = 0,
  War = 1,
  End = 2
}

public enum HeroGUIStarType
{
  Normal = 0,
  /// <summary>
  /// No member has 1, so casting 1 gives an unnamed HeroGUIStarType.
  /// </summary>
  Awakened = 2
}

public enum HeroNameType
{
  Brute = 0,
  Order = 1,
  Mystic = 2,
  Evil = 3,
  Female = 4
}

public enum HeroPersonality
{
  Average = 0,
  Aggressive = 1,
  Fast = 2,
  Tough = 3,
  Lucky = 4
}

public enum HeroQuality
{
  Quality1 = 0,
  Quality2 = 1,
  Quality3 = 2,
  Quality4 = 3,
  Quality5 = 4,
  Quality6 = 5,
  /// <summary>
  /// Quality1 is 0, so QualityN equals N minus 1, and COUNT 6 can size an array indexed by quality.
  /// </summary>
  COUNT = 6
}

public enum HeroStat
{
  Health = 0,
  Damage = 1,
  Defense = 2,
  Speed = 3,
  CriticalChance = 4,
  CriticalDamage = 5
}

/// <summary>
/// Each in-app purchase callback takes a bool result first, followed by the products, the product
/// with its token, or the granted prizes.
/// </summary>
public delegate void IAPHandlerInitResult(bool res, System.Collections.Generic.List<IAPProduct> products);

public delegate void IAPHandlerPurchaseResult(bool res, IAPProduct product, string token, object consumeIdentifier);

public delegate void IAPProcessPendingPurchasesResultDelegate(bool res, System.Collections.Generic.List<PrizeResult> prizes);

public delegate void IAPPurchaseResultDelegate(bool res, ShopEntry shopEntry, System.Collections.Generic.List<PrizeResult> prizes);

/// <summary>
/// The Update overloads feed one int, a whole buffer, or count bytes starting at offset. Value
/// reads the running checksum as a long, and Reset returns it to its starting state.
/// </summary>
public interface IChecksum
{

  // Properties
  long Value { get; }

  // Methods
  void Reset();
  void Update(int value);
  void Update(byte[] buffer);
  void Update(byte[] buffer, int offset, int count);
}

public interface ILocalNotifications
{

  // Methods
  void Update();
  void ScheduleLocalNotification(LocalNotificationAbs localNotification);
  void CancelAllScheduledLocalNotifications();
  void ClearAllReceivedLocalNotifications();
}

public enum LayerEnum
{
  Default = 0,
  /// <summary>
  /// Ragdoll and ShadowCaster both equal 10, so they compare equal, and ToString on 10 can give
  /// either name.
  /// </summary>
  Ragdoll = 10,
  UI_3D = 9,
  Room = 8,
  ShadowCaster = 10
}

public enum LoginStatus
{
  Ok = 0,
  Error = 1,
  ServerDown = 2,
  UnderAttack = 3,
  InvalidUser = 4,
  InvalidVersion = 5
}

public enum MainSubState
{
  None = 0,
  Team = 1,
  CampaignSelector = 2,
  WaitingTutorial = 3
}

public enum MasterListStatus
{
  SameVersion = 0,
  NewVersion = 1
}

public enum MissionRequirementType
{
  None = 0,
  /// <summary>
  /// Codes are grouped by hundreds: 200s for heroes, 300s for any battle, 400s for single player,
  /// 500s for multiplayer and 600s for quests. From 700 up there is one code per hundred, with 1601
  /// and 1801 as second entries in their groups.
  /// </summary>
  HeroesCount = 200,
  HeroLevel = 201,
  HeroPowerRating = 202,
  BattlesCount = 300,
  BattlesWon = 301,
  BattlesLost = 302,
  SinglePlayerBattlesCount = 400,
  SinglePlayerBattlesWon = 401,
  SinglePlayerBattlesLost = 402,
  SinglePlayerBattlesNormalCount = 403,
  SinglePlayerBattlesHardCount = 404,
  SinglePlayerBattlesNightmareCount = 405,
  MultiplayerBattlesCount = 500,
  MultiplayerBattlesWon = 501,
  MultiplayerBattlesLost = 502,
  QuestBattlesCount = 600,
  QuestBattlesWon = 601,
  QuestBattlesLost = 602,
  HonorPoints = 700,
  HeroesSacrificedCount = 800,
  HeroesHiredCount = 900,
  PotionsUsedCount = 1000,
  PlayerLevel = 1100,
  HeroesPowerUpsCount = 1200,
  MissionCompleted = 1300,
  TutorialFinished = 1400,
  SinglePlayerBattleWon = 1500,
  RunesCount = 1600,
  RunesReceivedCount = 1601,
  AllDailyMissionsCompleted = 1700,
  UsedSinglePlayerEnergy = 1800,
  UsedMultiplayerEnergy = 1801
}

public enum MissionType
{
  Normal = 0,
  NormalAbsolute = 1,
  /// <summary>
  /// The values skip from 1 to 10 to 20, so no member has 2 to 9 or 11 to 19.
  /// </summary>
  Achievement = 10,
  Daily = 20
}

public delegate void OnTutorialEvent(TutorialEvent tutorialEvent);

public enum PlayerFeature
{
  None = 0,
  AutoPlay = 1,
  Guild = 2,
  Pvp = 3,
  SpecialDungeon = 4,
  /// <summary>
  /// COUNT 5 includes None, so it can size an array indexed by feature values 0 to 4.
  /// </summary>
  COUNT = 5
}

public enum PlayerNotificationRequestType
{
  NONE = 0,
  ACCEPT = 1,
  REJECT = 2
}

public enum PlayerNotificationType
{
  None = 0,
  Gift = 1,
  Announcement = 2,
  GuildInvitvation = 3,
  Feature = 4,
  FriendRequest = 5,
  FriendRequestAccept = 6,
  FriendRequestReject = 7,
  FriendRemove = 8,
  /// <summary>
  /// NotUsedAnymore holds 9, so the members after it keep 10 to 13.
  /// </summary>
  NotUsedAnymore = 9,
  PvpWeeklyReward = 10,
  PvpAttack = 11,
  GuildHelpRequestResponse = 12,
  AdNetworkReward = 13
}

public enum PlayerType
{
  Normal = 0,
  Developer = 1
}

public interface PoolGameObjectListener
{
  // Methods
  void OnRetrieve(PoolGameObject go);
  void OnReturn(PoolGameObject go);
}

/// <summary>
/// T must be a MonoBehaviour that also implements PoolableObject of T, the same constraint
/// PoolableObject itself uses.
/// </summary>
public interface PoolListener<T> where T : UnityEngine.MonoBehaviour, PoolableObject<T>
{
  // Methods
  void OnObjectRetrieved(PoolableObject<T> obj);
  void OnObjectReturned(PoolableObject<T> obj);
}

/// <summary>
/// OnRetrieve receives the ExtendablePool the object came from; OnReturn gets no pool.
/// </summary>
public interface PoolableObject<T> where T : UnityEngine.MonoBehaviour, PoolableObject<T>
{
  // Methods
  void OnRetrieve(ExtendablePool<T> pool);
  void OnReturn();
}

public enum PopupResult
{
  Yes = 0,
  No = 1,
  Cancel = 2,
  Error = 3
}

public enum PortraitBackground
{
  None = 0,
  BlueBasic = 1,
  RedBasic = 2,
  GreenBasic = 3,
  LightBasic = 4,
  DarkBasic = 5
}

public struct PrizeResult
{
  public PrizeData prizeData;
  public System.Collections.Generic.List<HeroData> heroes;
  public string sourceId;
}

public enum PrizeType
{
  None = 0,
  Gold = 1,
  Gems = 2,
  NotUsed = 3,
  Boost = 4,
  Resource = 5,
  Hero = 6,
  Energy = 7,
  MultiplayerEnergy = 8,
  Scroll = 9,
  PvpCurrency = 10,
  Rune = 11,
  LuckyStone = 12,
  RefillEnergy = 13,
  RefillMultiplayerEnergy = 14,
  XP = 15
}

[System.Serializable]
public struct ProjectileData
{
  public ProjectileViewInfo info;
  public float shotDuration;
}

public enum ProjectileSoundType
{
  NONE = 0,
  HIT_NORMAL = 1,
  HIT_CRITICAL = 2
}

public enum ProjectileType
{
  Normal = 0,
  Ray = 1
}

/// <summary>
/// With Flags, members combine bitwise, and ShowWaitingServer, ShowConfirmation,
/// ShowBuyMissingResources and ShowPrizesAfterPurcahse each use one bit: 1, 2, 4 and 8.
/// </summary>
[System.Flags]
public enum PurchaseOptions
{
  None = 0,
  ShowWaitingServer = 1,
  ShowConfirmation = 2,
  ShowBuyMissingResources = 4,
  ShowPrizesAfterPurcahse = 8,
  /// <summary>
  /// 15 is 1|2|4|8, every option turned on.
  /// </summary>
  Default = 15,
  /// <summary>
  /// 13 is 1|4|8, which is Default with ShowConfirmation (2) cleared; Default &amp;
  /// ~ShowConfirmation equals this value.
  /// </summary>
  DefaultWithoutConfirmation = 13
}

public enum QuestDifficultyType
{
  Easy = 0,
  Normal = 1,
  Hard = 2,
  Nightmare = 3,
  /// <summary>
  /// COUNT 4 equals the number of difficulties, Easy 0 through Nightmare 3.
  /// </summary>
  COUNT = 4
}
