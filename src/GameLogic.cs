/*
 * Runs the game's top-level state machine as a Unity singleton. It covers startup, the account and
 * game-server logins, the master-list downloads, the main menu, the loading, playing and ending of
 * a battle, and server-error recovery. Server callbacks only set flags such as waitingServer and
 * loginFailed; each frame Update checks for a server error and then runs the handler for the
 * current state, which polls those flags and calls SwitchToState. SwitchToState resets the
 * per-state timer and frame count and runs the entry actions for the new state. Battle loading
 * advances one step per frame through asset unloading, preloading, an additive map scene, the
 * WorldMap lookup and simulation creation. Speed and pause settings drive Time.timeScale and
 * fixedDeltaTime, and OnGUI draws an immediate-mode overlay for entering an editor user id or
 * reading collected errors.
 */
using ScriptLanguage.Shared;
using System;
using System.Collections.Generic;
using TurnBattleSimulation;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity calls Initialize through the singleton base; after that, Update and OnGUI run every frame.
/// </summary>
public class GameLogic : MonoBehaviorSingleton<GameLogic>
{
	private const float SLOW_MOTION_DELAY = 5f;

	/// <summary>
	/// Scene names CreateBattleMap may load additively. A battle's MapId is used only when it
	/// appears here; otherwise a random entry is picked, and an empty array only logs an error.
	/// </summary>
	public string[] validMapSceneIds;

	/// <summary>
	/// Set by PlayBattleMode and read by the battle loading, playing and ending steps, all of which
	/// dereference it, so it must be set before the state becomes LoadingBattle.
	/// </summary>
	private GameBattleMode battleMode;
	private WorldMap worldMap;

	/// <summary>
	/// Set by PauseSimulation and cleared by ResumeSimulation; while it is true, SetSpeed stores
	/// the speed but leaves Time.timeScale at 0.
	/// </summary>
	private bool paused;
	/// <summary>
	/// Base speed; the effective Time.timeScale is speed times speedMultiplier, e.g. 2 × 1.5 = 3.
	/// </summary>
	private float speed = 1f;
	private float speedMultiplier = 1f;
	/// <summary>
	/// Guards DestroyBattleSimulation so its teardown runs once per created simulation.
	/// </summary>
	private bool simulationCreated;
	/// <summary>
	/// The three loading-step flags below are reset when the state becomes LoadingBattle, so every
	/// battle load starts again from the first step.
	/// </summary>
	private bool assetsPreLoaded;
	private bool battleMapCreated;
	private bool waitingCreateBattleMap;
	/// <summary>
	/// Name of the map scene last loaded; DestroyBattleMap uses it to unload that scene.
	/// </summary>
	String mapSceneId;

	private GameState state;
	private MainSubState mainSubState;
	/// <summary>
	/// Real seconds since the last SwitchToState, summed from realtimeSinceStartup deltas, so it
	/// keeps advancing while Time.timeScale is 0.
	/// </summary>
	private float stateTime;
	/// <summary>
	/// Incremented before the state handler runs, so a handler sees 1 on its first Update after a
	/// switch.
	/// </summary>
	private int stateFrames;

	/// <summary>
	/// True while an account or game login request is outstanding; master-list reads do not affect
	/// it. The splash and loading handlers wait until it is false.
	/// </summary>
	private bool waitingServer;
	/// <summary>
	/// Set in the editor when no account alias is cached; it blocks splash progress and shows the
	/// OnGUI identifier form until Continue calls Restart.
	/// </summary>
	private bool waitingNewUser;

	/// <summary>
	/// Static, and overwritten in Initialize from the build type; the OnGUI "Don't Show More
	/// Errors" button sets it to false.
	/// </summary>
	public static bool debugShowErrors = true;
	/// <summary>
	/// Errors collected by OnHandleLog; the error overlay shows while this is non-empty and
	/// debugShowErrors is true.
	/// </summary>
	private string debugErrorString = string.Empty;
	private string newUserEditorIdentifier = string.Empty;

	public delegate void SimulationEventHandler(SimulationView simulationView);
	public event SimulationEventHandler SimulationCreated;
	public event SimulationEventHandler SimulationDestroyed;

	public delegate void BattleEventHandler();
	public event BattleEventHandler BattleStarted;
	public event BattleEventHandler BattleEnded;

	/// <summary>
	/// True while the end-of-battle cinematic plays at speed 1; UpdatePlayingLevelEnd waits for the
	/// camera to finish before freezing the game.
	/// </summary>
	private bool waitingEndCinematic;

	/// <summary>
	/// Kept from a successful game login and applied by OnLoginOk only after the asset cache has
	/// loaded.
	/// </summary>
	private LoginData loginData;
	private bool loginFailed;
	private LoginStatus loginFailedReason;
	/// <summary>
	/// Deadline in realtimeSinceStartup seconds, truncated to int; e.g. a failure at 12.7 s with a
	/// 30 s retry gives 42.
	/// </summary>
	private int loginFailedWaitingUntilTime;

	public bool Paused
	{
		get
		{
			return paused;
		}
	}

	public bool IsSimulationCreated
	{
		get
		{
			return simulationCreated;
		}
	}

	public GameState State
	{
		get
		{
			return state;
		}
	}

	public MainSubState MainSubState
	{
		get
		{
			return mainSubState;
		}
	}

	public float StateTime
	{
		get
		{
			return stateTime;
		}
	}

	public float Speed
	{
		get
		{
			return speed;
		}
	}

	public WorldMap WorldMap
	{
		get
		{
			return worldMap;
		}
	}

	public GameBattleMode BattleMode
	{
		get
		{
			return battleMode;
		}
	}

	public bool LoginFailed
	{
		get
		{
			return loginFailed;
		}
	}

	public LoginStatus LoginFailedReason
	{
		get
		{
			return loginFailedReason;
		}
	}

	public int LoginFailedWaitingUntilTime
	{
		get
		{
			return loginFailedWaitingUntilTime;
		}
	}

	/// <summary>
	/// Runs setup in a fixed order: the log hook comes first so later errors are captured, and
	/// settings load before the language is chosen from them. The state is set to Splash before
	/// login starts, so login callbacks find the splash state already active.
	/// </summary>
	protected override void Initialize()
	{
		// Error collection is enabled by default only when the build type is Dev.
		debugShowErrors = MonoBehaviorSingleton<BlackLordInfo>.Instance.GetBuildTypeSelector() == BlackLordInfo.BuildTypeSelector.Dev;

		if (Application.isEditor == true)
			ScriptLanguage.TestScriptLanguage.Test();

		Application.logMessageReceived += OnHandleLog;
		Application.targetFrameRate = 60;

		Shader.WarmupAllShaders();

		// Disable the simulation/map by default.
		MonoBehaviorSingleton<SimulationView>.Instance.gameObject.SetActive(false);

		// Config parameters load before game settings, and the language is set only after
		// GameSettings has loaded.
		ConfigParams.Instance.LoadSettings();
		GameSettings.Instance.LoadSettings();
		GUI3DLocalization.Instance.SetCurrentLanguage(GameSettings.Instance.language);
		WorldFilter.Instance.Init();

		// Entering Splash shows the splash screen and disables the screen sleep timeout.
		SwitchToState(GameState.Splash);

		OnGameInitialized();
	}

	/// <summary>
	/// Outside the editor, appends each Error or Exception log to debugErrorString, but only for a
	/// player whose type is Developer. Errors logged before PlayerData is assigned at login are not
	/// recorded.
	/// </summary>
	private void OnHandleLog(string logString, string stackTrace, LogType type)
	{
		if (Application.isEditor == true)
			return;

		if (type == LogType.Exception || type == LogType.Error)
		{
			if (GameData.Instance != null
				&& GameData.Instance.PlayerData != null
				&& GameData.Instance.PlayerData.PlayerType == PlayerType.Developer)
			{
				// The string grows until one of the OnGUI clear buttons empties it.
				this.debugErrorString += "ERROR: " + logString + " \nSTACKTRACE: " + stackTrace + "\n";
			}
		}
	}

	private void Start()
	{
	}

	/// <summary>
	/// Restores cached login data, then either stops to ask for an editor identifier or starts the
	/// login chain. That chain runs social authentication when it is enabled and not done yet, then
	/// the account login.
	/// </summary>
	private void OnGameInitialized()
	{
		GameLoginData.Instance.InitFromCache();
		PlatformLoginData.Instance.InitFromCache();

		// In the editor with no cached alias nothing is sent to the server; OnGUI collects an
		// identifier and Restart begins the login.
		if (Application.isEditor == true && string.IsNullOrEmpty(PlatformLoginData.Instance.GetAccountAliasId()) == true)
		{
			this.waitingNewUser = true;
			return;
		}
		waitingServer = true;

		if (MonoBehaviorSingleton<SocialChecker>.Instance.SocialEnabled == true &&
		    MonoBehaviorSingleton<SocialChecker>.Instance.Authenticated == false)
		{
			MonoBehaviorSingleton<SocialChecker>.Instance.Authenticate(OnSocialAuthenticated);
		}
		else
		{
			OnSocialAuthenticated(true);
		}
	}

	/// <summary>
	/// The authentication result is ignored, so the account login goes ahead whether or not social
	/// authentication succeeded.
	/// </summary>
	private void OnSocialAuthenticated(bool res)
	{
		LoadAccountServerData();
	}

	/// <summary>
	/// Clears the game server's error, connection flag and session cookie before a new account
	/// login; both the first launch and Restart come through here.
	/// </summary>
	private void LoadAccountServerData()
	{
		MonoBehaviorSingleton<GameServer>.Instance.ResetError();
		MonoBehaviorSingleton<GameServer>.Instance.SetConnected(false);
		MonoBehaviorSingleton<GameServer>.Instance.SetSessionCookie(string.Empty);

		this.waitingServer = true;
		MonoBehaviorSingleton<AccountServer>.Instance.LoginAccount(OnAccountLogin);
	}

	/// <summary>
	/// On an Ok status, stores the account response and goes on to the game login; any other
	/// outcome sets loginFailed with a reason and a retry deadline. waitingServer is cleared here
	/// but set again by LoadGameServerData in the same call, so no frame sees it false between the
	/// two logins.
	/// </summary>
	private void OnAccountLogin(bool res, AccountLoginResponseData accountLoginResponseData)
	{
		this.waitingServer = false;

		if (res == true)
		{
			if (accountLoginResponseData.status == AccountLoginResponseLoginStatus.Ok)
			{
				GameData.Instance.AccountLoginResponseData = accountLoginResponseData;
				Debug.LogFormat("Connecting to shard {0} with URL {1}", accountLoginResponseData.shardId, accountLoginResponseData.gameServerUrl);
				GameLoginData.Instance.SetAccountData(accountLoginResponseData.playerId, accountLoginResponseData.accountServerToken);

				LoadGameServerData();
			}
			else
			{
				this.loginFailed = true;

				// InvalidUser and ServerDown keep their meaning; every other non-Ok status becomes
				// the generic Error.
				if (accountLoginResponseData.status == AccountLoginResponseLoginStatus.InvalidUser)
					this.loginFailedReason = LoginStatus.InvalidUser;
				else if (accountLoginResponseData.status == AccountLoginResponseLoginStatus.ServerDown)
					this.loginFailedReason = LoginStatus.ServerDown;
				else
					this.loginFailedReason = LoginStatus.Error;

				this.loginFailedWaitingUntilTime = (int)(Time.realtimeSinceStartup + accountLoginResponseData.retryInTime);
			}
		}
		else
		{
			this.loginFailed = true;
			this.loginFailedReason = LoginStatus.Error;
			this.loginFailedWaitingUntilTime = (int)(Time.realtimeSinceStartup + 60);
		}
	}

	/// <summary>
	/// Starts the game login and requests every master list at once. Only the login callback clears
	/// waitingServer, so the splash and loading gates do not wait on these lists. The lists given
	/// callbacks use them to set up purchasing, load tutorial scripts or check data in the editor.
	/// </summary>
	private void LoadGameServerData()
	{
		this.waitingServer = true;
		MonoBehaviorSingleton<GameServer>.Instance.Login(OnGameLogin);

		MasterList<AttributeMasterList, AttributeEntry>.ReadFromServer();

		MasterList<GameConstantsMasterList, ConstantEntry>.ReadFromServer();

		MasterList<BattleConstantsMasterList, ConstantEntry>.ReadFromServer();

		MasterList<PlayerPortraitsMasterList, PlayerPortraitEntry>.ReadFromServer(OnPlayerPortraitMasterListLoaded);

		MasterList<PlayerLevelMasterList, PlayerLevelEntry>.ReadFromServer();

		MasterList<SkillMasterList, SkillEntry>.ReadFromServer(OnSkillsMasterListLoaded);

		MasterList<BoostMasterList, BoostEntry>.ReadFromServer();

		MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.ReadFromServer();

		MasterList<HeroNameMasterList, HeroNameEntry>.ReadFromServer();

		MasterList<ResourceMasterList, ResourceEntry>.ReadFromServer();

		MasterList<AvatarMasterList, AvatarEntry>.ReadFromServer();

		MasterList<SinglePlayerMasterList, SinglePlayerEntry>.ReadFromServer();

		MasterList<SinglePlayerEventsMasterList, SinglePlayerEventEntry>.ReadFromServer();

		MasterList<CampaignMasterList, CampaignEntry>.ReadFromServer(OnCampaignsMasterListLoaded);

		MasterList<ShopMarketMasterList, ShopMarketEntry>.ReadFromServer();
		MasterList<ShopMasterList, ShopEntry>.ReadFromServer(OnShopMasterListLoaded);

		MasterList<GuildShopMasterList, GuildShopEntry>.ReadFromServer(OnGuildShopMasterListLoaded);

		MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.ReadFromServer();
		MasterList<RuneSecondaryStatMasterList, RuneSecondaryStatEntry>.ReadFromServer();
		MasterList<RunePrefixStatMasterList, RunePrefixStatEntry>.ReadFromServer();
		MasterList<RuneSetMasterList, RuneSetEntry>.ReadFromServer();
		MasterList<RuneLevelsMasterList, RuneLevelEntry>.ReadFromServer();

		MasterList<TutorialStepMasterList, TutorialStepEntry>.ReadFromServer(OnTutorialStepsMasterListLoaded);

		MasterList<AvatarCombinationMasterList, AvatarCombinationEntry>.ReadFromServer();

		MasterList<MissionMasterList, MissionEntry>.ReadFromServer();

		MasterList<AchievementPlatformMasterList, AchievementPlatformEntry>.ReadFromServer();

		MasterList<GuildUpgradeMasterList, GuildUpgradeEntry>.ReadFromServer();
		MasterList<GuildIconMasterList, GuildIconEntry>.ReadFromServer(OnGuildIconMasterListLoaded);

		MasterList<TransmutationPrizesMasterList, TransmutationPrizeEntry>.ReadFromServer();

		MasterList<AvatarSkinColorMasterList, AvatarSkinColorEntry>.ReadFromServer();

		MasterList<DailyRewardsMasterList, DailyRewardEntry>.ReadFromServer();

		MasterList<SummonScrollsMasterList, SummonScrollsEntry>.ReadFromServer(OnSummonScrollMasterListLoaded);
		MasterList<FactionMasterList, FactionEntry>.ReadFromServer();

		MasterList<AvatarSacrificeExperienceMasterList, AvatarSacrificeExperienceEntry>.ReadFromServer();

		MasterList<PersonalityMasterList, PersonalityEntry>.ReadFromServer();

		MasterList<ServerHeroPrizeMasterList, ServerHeroPrizeEntry>.ReadFromServer();

		MasterList<DropsMasterList, DropEntry>.ReadFromServer();

		MasterList<PvpWeeklyPrizeMasterList, PvpWeeklyPrizeEntry>.ReadFromServer();

		MasterList<LuckyStonesMasterList, LuckyStoneEntry>.ReadFromServer();

		MasterList<RuneRarityMasterList, RuneRarityEntry>.ReadFromServer();

		MasterList<RuneSellPricesMasterList, RuneSellPriceEntry>.ReadFromServer();

		MasterList<CountryMasterList, CountryEntry>.ReadFromServer(OnCountryMasterListLoaded);

		MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.ReadFromServer();

		MasterList<ServerRunePrizeMasterList, ServerRunePrizeEntry>.ReadFromServer();
	}

	/// <summary>
	/// Editor-only check that every player portrait's icon exists in PlayerPortraitFactory; each
	/// missing icon is logged.
	/// </summary>
	private void OnPlayerPortraitMasterListLoaded(bool res, PlayerPortraitsMasterList masterList)
	{
		if (res == false || Application.isEditor == false)
			return;

		foreach (var portrait in masterList.Entries)
		{
			if (MonoBehaviorSingleton<PlayerPortraitFactory>.Instance.GetIcon(portrait.Icon) == null)
				Debug.LogError("Icon '" + portrait.Icon + "' not found for player portrait entry " + portrait.Id);
		}
	}

	/// <summary>
	/// Editor-only check. When GUI3DText.GetTags finds tags in a skill's description at its max
	/// level, it logs them next to the skill's accumulated stat ids, each written as {statId}, for
	/// comparison.
	/// </summary>
	private void OnSkillsMasterListLoaded(bool res, SkillMasterList masterList)
	{
		if (res == false || Application.isEditor == false)
			return;


		List<string> tags = new List<string>();
		foreach (var skill in masterList.Entries)
		{
			string rawDescription = skill.GetNiceDescription(skill.MaxLevel);
			if (GUI3DText.GetTags(rawDescription, out tags))
			{
				string tagsString = string.Join(",", tags.ToArray());
				string stats = string.Join(",", skill.GetAccumulatedStats(skill.MaxLevel).Values.ConvertAll((Stat x) => "{" + x.statId + "}").ToArray());

				Debug.LogError("The skill description of " + skill.Id + " contains unused tags: " + tagsString + ", skill tags: " + stats);
			}
		}
	}

	/// <summary>
	/// Tutorial scripts load only after the tutorial steps arrive, and they are validated in the
	/// editor.
	/// </summary>
	private void OnTutorialStepsMasterListLoaded(bool res, TutorialStepMasterList masterList)
	{
		if (res == false)
			return;

		TutorialScriptMasterList.Instance.Load();
		if (Application.isEditor == true)
			TutorialScriptMasterList.Instance.Validate();
	}

	/// <summary>
	/// Runs in every build. It sets up in-app purchasing from the shop entries marked IAP that have
	/// a market entry with a non-empty PlatformId, and in the editor it also checks the shop icons.
	/// </summary>
	private void OnShopMasterListLoaded(bool res, ShopMasterList masterList)
	{
		if (res == false)
			return;

		var iapEntries = masterList.Entries.FindAll(x => x.IsIAP && x.MarketEntry != null && string.IsNullOrEmpty(x.MarketEntry.PlatformId) == false);
		List<string> iapMarketEntryIds = iapEntries.ConvertAll(x => x.MarketEntry.MarketId);

		// Removes duplicate market ids and keeps first-seen order; e.g. three entries with
		// MarketIds a, b, a pass [a, b] to InitializePurchasing.
		List<string> uniqueIapMarketEntryIds = new List<string>();
		foreach (var marketEntryId in iapMarketEntryIds)
		{
			if (uniqueIapMarketEntryIds.Contains(marketEntryId) == false)
				uniqueIapMarketEntryIds.Add(marketEntryId);
		}

		MonoBehaviorSingleton<IAPManager>.Instance.InitializePurchasing(uniqueIapMarketEntryIds.ToArray());

		if (Application.isEditor == true)
		{
			foreach (var shopEntry in masterList.Entries)
			{
				if (string.IsNullOrEmpty(shopEntry.Icon) == false)
				{
					if (MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(shopEntry.Icon) == null)
						Debug.LogError("Icon " + shopEntry.Icon + " not found for shop entry " + shopEntry.Id);
				}

				if (string.IsNullOrEmpty(shopEntry.Background) == false)
				{
					if (MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(shopEntry.Background) == null)
						Debug.LogError("Background " + shopEntry.Background + " not found for shop entry " + shopEntry.Id);
				}
			}
		}
	}

	/// <summary>
	/// Editor-only check of the three optional icons of each summon scroll against ShopIconFactory;
	/// empty icon names are skipped.
	/// </summary>
	private void OnSummonScrollMasterListLoaded(bool res, SummonScrollsMasterList masterList)
	{
		if (res == false || Application.isEditor == false)
			return;

		foreach (var summon in masterList.Entries)
		{
			if (string.IsNullOrEmpty(summon.SummonIcon) == false)
			{
				if (MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(summon.SummonIcon) == null)
					Debug.LogError("Icon " + summon.SummonIcon + " not found for shop entry " + summon.Id);
			}

			if (string.IsNullOrEmpty(summon.ScrollIcon) == false)
			{
				if (MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(summon.ScrollIcon) == null)
					Debug.LogError("Icon " + summon.ScrollIcon + " not found for shop entry " + summon.Id);
			}

			if (string.IsNullOrEmpty(summon.PrizeIcon) == false)
			{
				if (MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(summon.PrizeIcon) == null)
					Debug.LogError("Icon " + summon.PrizeIcon + " not found for shop entry " + summon.Id);
			}
		}
	}

	private void OnGuildShopMasterListLoaded(bool res, GuildShopMasterList masterList)
	{
		if (res == false || Application.isEditor == false)
			return;
	}

	private void OnCampaignsMasterListLoaded(bool res, CampaignMasterList masterList)
	{
	}

	private void OnGuildIconMasterListLoaded(bool res, GuildIconMasterList masterList)
	{
		if (res == false || Application.isEditor == false)
			return;
	}

	/// <summary>
	/// Editor-only check that every country with a non-empty icon name has a flag in
	/// FlagIconFactory.
	/// </summary>
	private void OnCountryMasterListLoaded(bool res, CountryMasterList masterList)
	{
		if (res == false || Application.isEditor == false)
			return;

		foreach (var entry in masterList.Entries)
		{
			if (string.IsNullOrEmpty(entry.Icon) == false)
			{
				if (MonoBehaviorSingleton<FlagIconFactory>.Instance.GetIcon(entry.Icon) == null)
					Debug.LogError("Icon " + entry.Icon + " not found for country " + entry.Name);
			}
		}
	}

	/// <summary>
	/// Stores the login data on Ok; it is not applied until UpdateLoadingGame finishes. On a failed
	/// status the server's status becomes the failure reason as is, while UpdateGameState shows a
	/// screen for only five reason values.
	/// </summary>
	private void OnGameLogin(bool res, LoginData loginData)
	{
		this.waitingServer = false;

		if (res == true)
		{
			if (loginData.status == LoginStatus.Ok)
			{
				this.loginData = loginData;
			}
			else
			{
				this.loginFailed = true;
				this.loginFailedReason = loginData.status;
				this.loginFailedWaitingUntilTime = (int)(Time.realtimeSinceStartup + loginData.retryInTime);

				Debug.Log("LoginFailed: " + loginData.status + "(" + loginData.statusDescription + ")");
			}
		}
		else
		{
			this.loginFailed = true;
			this.loginFailedReason = LoginStatus.Error;
			this.loginFailedWaitingUntilTime = (int)(Time.realtimeSinceStartup + 60);
		}
	}

	/// <summary>
	/// Called once, from UpdateLoadingGame, after the asset cache has loaded. It puts the login
	/// data into GameData first, because the editor checks and the singleton refreshes after it
	/// read the player and master-list data.
	/// </summary>
	private void OnLoginOk()
	{
		ProcessLoginData(loginData);

		if (Application.isEditor == true)
		{
			TestAllSkillScripts();
			ValidateSkillsParameters();
		}

		MonoBehaviorSingleton<GamePlatform>.Instance.UpdateEverything();

		MonoBehaviorSingleton<HeroDialogManager>.Instance.ReadDialogIds();

		MonoBehaviorSingleton<HelpshiftSDK>.Instance.UpdateUserIdentifier();
		MonoBehaviorSingleton<HelpshiftSDK>.Instance.UpdateMetadata();
	}

	/// <summary>
	/// Editor-only check that each stat id a skill uses is either a global attribute or listed for
	/// one of its scripts in the SkillScriptsUsedAttributes text resource. The skills come from
	/// enabled avatars only, with duplicates removed; any leftover ids are logged as unused.
	/// </summary>
	private void ValidateSkillsParameters()
	{
		List<string> stats = new List<string>();
		foreach (var attributeEntry in MasterList<AttributeMasterList, AttributeEntry>.Instance.Entries)
		{
			stats.Add(attributeEntry.Id);
		}

		Dictionary<string, string[]> scriptsStats = new Dictionary<string, string[]>();

		string scriptStatsResourcePath = "SkillScriptsUsedAttributes";
		string raw = Resources.Load<TextAsset>(scriptStatsResourcePath).text;

		// Each line has the form scriptId:stat1,stat2. A line that does not split into exactly two
		// parts on ':' is skipped, and a repeated scriptId makes Dictionary.Add throw.
		string[] lines = raw.Split('\n');
		foreach (string line in lines)
		{
			string[] splittedLine = line.Split(':');
			if (splittedLine.Length == 2)
			{
				string scriptId = splittedLine[0];
				string[] stat = splittedLine[1].Split(',');
				scriptsStats.Add(scriptId, stat);
			}
		}

		List<SkillEntry> allSkillsDefined = new List<SkillEntry>();
		foreach (var avatarEntry in MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries)
		{
			if (avatarEntry.Enabled == false)
				continue;

			foreach (var heroSkillEntry in avatarEntry.AllSkills)
			{
				if (allSkillsDefined.Contains(heroSkillEntry) == true)
					continue;

				allSkillsDefined.Add(heroSkillEntry);
			}
		}

		foreach (var skillEntry in allSkillsDefined)
		{
			// Starts from all of the skill's stat ids and strikes out the known ones. For example,
			// stats {atk, burnDmg} with atk as an attribute and burnDmg listed for one of the
			// skill's scripts leave nothing to report. List.Remove drops one occurrence per call,
			// so an id that appears twice in the skill and once in the list survives.
			List<string> dependentStats = new List<string>(skillEntry.GetAllStatsIds());
			foreach (var statId in stats)
			{
				dependentStats.Remove(statId);
			}

			foreach (var scriptId in skillEntry.ScriptIds)
			{
				if (scriptsStats.ContainsKey(scriptId))
				{
					foreach (var statId in scriptsStats[scriptId])
					{
						dependentStats.Remove(statId);
					}
				}
			}

			if (dependentStats.Count > 0)
				Debug.LogErrorFormat("Error in skill {0}: Unused skill attributes {1}", skillEntry.Id, string.Join(",", dependentStats.ToArray()));
		}
	}

	/// <summary>
	/// Copies the login response into GameData and fills in defaults for missing parts.
	/// CmdLogin.DecodeRemainingLoginData runs before any field is read.
	/// </summary>
	private void ProcessLoginData(LoginData loginData)
	{
		CmdLogin.DecodeRemainingLoginData(loginData);

		PlayerData playerData = loginData.playerData;
		GameData.Instance.PlayerData = playerData;
		GameData.Instance.PlayerData.GuildData = loginData.guildData;
		// Guild war data is attached only when the player has a guild.
		if (GameData.Instance.PlayerData.GuildData != null)
			GameData.Instance.PlayerData.GuildData.ActiveWarData = loginData.guildWarData;

		GameData.Instance.PlayerData.FriendListData = loginData.friendListData;
		// A missing friend list becomes an empty FriendListData, so later code can use it without
		// a null check.
		if (GameData.Instance.PlayerData.FriendListData == null)
			GameData.Instance.PlayerData.FriendListData = new FriendListData();

		GameData.Instance.NewBattlesRevengeOpponentIds = loginData.newBattlesRevengeOpponentIds;
		GameData.Instance.NewBattles = loginData.newBattles;
		GameData.Instance.ActiveQuest = loginData.activeQuest;
		GameData.Instance.ActiveVaults = loginData.activeVaults;
		GameData.Instance.ActiveLimitedTimeSales = loginData.activeLimitedTimeSales;
		GameData.Instance.ActivePackOffersData = loginData.activePackOffersData;
		GameData.Instance.ActiveGenericEventsData = loginData.activeGenericEventsData;
		GameData.Instance.ActiveDungeonsData = loginData.activeDungeonsData;

		// Notifications are rebuilt from the local cache plus the server's active ones, after the
		// old entries are cleared.
		GameData.Instance.ActivePlayerNotifications.Clear();
		GameData.Instance.LoadPlayerNotificationsCache();
		if (loginData.activeNotifications != null)
			GameData.Instance.AddPlayerNotifications(loginData.activeNotifications);

		GameData.Instance.ActivePvpWeeklyData = loginData.activePvpWeeklyData;
		GameData.Instance.DeveloperMasterList = loginData.developerMasterList;
		GameData.Instance.MasterListUniqueIdentifier = loginData.masterListUniqueIdentifier;
		GameData.Instance.PlatformId = loginData.platform;
		GameData.Instance.Country = loginData.country;
		GameData.Instance.DailyRewards = loginData.dailyRewards;
		GameData.Instance.DailyRewardDay = loginData.dailyRewardDay;

		// Without season data the war-season fields are reset to null or 0, so values from an
		// earlier login do not remain.
		if (loginData.warSeasonUpdateData != null)
		{
			GameData.Instance.ActiveGuildWarSeason = loginData.warSeasonUpdateData.ActiveGuildWarSeason;
			GameData.Instance.LastGuildWarSeasonEndData = loginData.warSeasonUpdateData.LastGuildWarSeasonEndData;
			GameData.Instance.NextWarSeasonStartTime = loginData.warSeasonUpdateData.NextWarSeasonStartTime;
		}
		else
		{
			GameData.Instance.ActiveGuildWarSeason = null;
			GameData.Instance.LastGuildWarSeasonEndData = null;
			GameData.Instance.NextWarSeasonStartTime = 0;
		}

		GameData.Instance.KickedFromGuild = loginData.kickedFromGuild;
		GameData.Instance.KickedFromGuildId = loginData.kickedFromGuildId;

		GameData.Instance.JoinGuildRequestStatus = loginData.joinGuildRequestStatus;
		GameData.Instance.JoinGuildRequestStatusGuildId = loginData.joinGuildRequestStatusGuildId;


		MonoBehaviorSingleton<UserIdleDetector>.Instance.NotIdle();

		if (GameData.Instance.LastGuildWarSeasonEndData != null && GameData.Instance.LastGuildWarSeasonEndData.WonPrizes != null && GameData.Instance.LastGuildWarSeasonEndData.WonPrizes.Length > 0)
		{
		}

		// Needs PlayerData to be non-null, which the assignment above requires.
		PrivateChatsData.Instance.Init(GameData.Instance.PlayerData.PlayerId);
	}

	/// <summary>
	/// Editor-only script check. After clearing the script cache it compiles every script program.
	/// Each function's FullName, written as returnType#Name(paramTypes), must be one of the six
	/// allowed signatures. Every non-empty script id on any avatar's skills must name a compiled
	/// program; unlike ValidateSkillsParameters, disabled avatars are checked too.
	/// </summary>
	private void TestAllSkillScripts()
	{
		SimulationScriptUtils forTesting = new SimulationScriptUtils(MasterList<AttributeMasterList, AttributeEntry>.Instance.attributeDefinitions);

		List<string> validFunctionNames = new List<string>(new string[] {
			"void#OnEffectCreated(Entity,Effect,Utils)",
			"void#OnEffectReaction(Entity,Effect,Action,Utils)",
			"void#OnEffectTurnStarted(Entity,Effect,Utils)",
			"void#OnSkillActivated(Entity,Skill,Entity,Utils)",
			"void#OnSkillCounterAttack(Entity,Skill,Entity,Utils)",
			"void#OnEntityKilled(Entity,Skill,Utils)"
		});


		MonoBehaviorSingleton<ScriptFactory>.Instance.ClearCache();
		List<ProgramDefinition> scriptPrograms = MonoBehaviorSingleton<ScriptFactory>.Instance.GetAllScriptPrograms(forTesting);
		foreach (ProgramDefinition program in scriptPrograms)
		{
			foreach (Function func in program.Functions)
			{
				if (validFunctionNames.Contains(func.FullName) == false)
				{
					Debug.LogError("Invalid function name " + func.FullName + " in " + program.Id);
				}
			}
		}

		foreach (AvatarEntry heroEntry in MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries)
		{
			foreach (SkillEntry skill in heroEntry.AllSkills)
			{
				if (skill.ScriptIds == null) continue;
				for (int i = 0; i < skill.ScriptIds.Length; i++)
				{
					string scriptId = skill.ScriptIds[i];
					if (string.IsNullOrEmpty(scriptId))
						continue;

					if (scriptPrograms.Find(x => x.Id == scriptId) == null)
					{
						Debug.LogError("Missing required skill script " + scriptId + " for avatar " + heroEntry.Id);
					}
				}
			}
		}
	}

	/// <summary>
	/// Stores the mode, resets speed and enters LoadingBattle, which stops any running battle. For
	/// single-player and dungeon modes it also requests a reward video ahead of time. It does so
	/// only when ads are available, no reward video is ready, and the player can use a reward now
	/// with either free energy or a free revive usable.
	/// </summary>
	public void PlayBattleMode(GameBattleMode battleMode, bool unloadUnusedAssets = true)
	{
		this.battleMode = battleMode;
		this.unloadUnusedAssets = unloadUnusedAssets;

		ResetSpeed();

		LoadBattle();

		if (battleMode is GameBattleModeSinglePlayer || battleMode is GameBattleModeDungeon)
		{
			if (MonoBehaviorSingleton<AdNetworkManager>.Instance.Available == true &&
			    MonoBehaviorSingleton<AdNetworkManager>.Instance.RewardVideoAvailable == false)
			{
				int serverTimeNow = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
				PlayerData playerData = GameData.Instance.PlayerData;
				if (playerData.AdNetworkData.CanUseReward(serverTimeNow) == true)
				{
					if (playerData.AdNetworkData.freeEnergy.CanUse(serverTimeNow) == true ||
					    playerData.AdNetworkData.freeRevive.CanUse(serverTimeNow) == true)
					{
						MonoBehaviorSingleton<AdNetworkManager>.Instance.RequestRewardVideo(null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when no simulation exists.
	/// </summary>
	public void StopBattle()
	{
		DestroyBattleSimulation();
	}

	public void LoadBattle()
	{
		SwitchToState(GameState.LoadingBattle, MainSubState.Team);
	}

	/// <summary>
	/// Tears down the current battle, forces a collection, then reloads with the same battleMode.
	/// </summary>
	public void Reset()
	{
		StopBattle();

		//Call the GC
		GC.Collect();

		LoadBattle();
	}


	/// <summary>
	/// The server error check runs first, so a switch to ServerError takes effect before this
	/// frame's state handler runs.
	/// </summary>
	public void Update()
	{
		UpdateServerError();

		UpdateGameState();
	}

	/// <summary>
	/// A game server error sends every state to ServerError except Splash and LoadingGame, which
	/// poll the error themselves, and the two failure states, which are already showing one.
	/// </summary>
	private void UpdateServerError()
	{
		if (MonoBehaviorSingleton<GameServer>.Instance.Error == true)
		{
			switch (state)
			{
				case GameState.Splash:
				case GameState.LoadingGame:
				case GameState.ServerError:
				case GameState.LoginFailed:
					break;

				default:
					SwitchToState(GameState.ServerError, MainSubState.Team);
					break;
			}
		}
	}

	// Realtime of the last update.
	float lastUpdateRealtime = 0;
	/// <summary>
	/// Adds the real time since the previous frame to stateTime; the first frame ever adds nothing
	/// because lastUpdateRealtime is still 0. Then it dispatches to the current state's handler.
	/// </summary>
	void UpdateGameState()
	{
		if (lastUpdateRealtime != 0)
			stateTime += Time.realtimeSinceStartup - lastUpdateRealtime;
		lastUpdateRealtime = Time.realtimeSinceStartup;
		stateFrames++;

		switch (state)
		{
			case GameState.Splash:
				// Wait at least one frame.
				if (stateFrames > 1)
				{
					UpdateSplash();
				}
				break;

			case GameState.LoadingGame:
				// Loading waits until its second frame and until no GUI transition is running.
				if (stateFrames > 1 && MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.IsExecutingTransition() == false)
					UpdateLoadingGame();
				break;

			case GameState.Main:
				switch (mainSubState)
				{
					case MainSubState.Team:
						// The splash is hidden on the first frame of the Team and CampaignSelector
						// sub-states only; WaitingTutorial leaves it up.
						if (stateFrames == 1)
						{
							SplashScreen.Hide();
						}
						break;

					case MainSubState.CampaignSelector:
						if (stateFrames == 1)
						{
							SplashScreen.Hide();
						}
						break;
				}
				break;

			case GameState.LoginFailed:
				if (stateFrames == 1)
				{
					SplashScreen.Hide();

					// Reasons other than these five show no failure screen.
					switch (loginFailedReason)
					{
						case LoginStatus.Error:
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoServerError", true);
							break;

						case LoginStatus.InvalidUser:
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoInvalidUser", true);
							break;

						case LoginStatus.ServerDown:
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoServerDown", true);
							break;

						case LoginStatus.UnderAttack:
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoUnderAttack", true);
							break;

						case LoginStatus.InvalidVersion:
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoInvalidVersion", true);
							break;
					}
				}
				break;

			case GameState.LoadingBattle:
				UpdateLoadingBattle();
				break;

			case GameState.PlayingBattle:
				UpdatePlayingBattle();
				break;

			case GameState.PlayingBattleEnd:
				UpdatePlayingLevelEnd();
				break;

			case GameState.PostEndGame:
				break;

			case GameState.PostEndGamePrizeShown:
				break;

			case GameState.ServerError:
				// First frame of ServerError: the session is prepared for a restart, then an error
				// screen is chosen by error type.
				if (stateFrames == 1)
				{
					UnityEngine.Debug.Log("Restart Required - Preparing GUI - Current Popup: " + GUI3DPopupManager.Instance.CurrentPopup);
					// Quit tutorial.
					MonoBehaviorSingleton<TutorialManager>.Instance.StopTutorial();

					// Hide the splash screen.
					SplashScreen.Hide();

					// Enable timeout.
					Screen.sleepTimeout = SleepTimeout.SystemSetting;

					// Disable chat.
					MonoBehaviorSingleton<ChatClient>.Instance.Disconnect();

					// Close all popups
					int damper = 10;
					// At most 10 Close calls are made, so the loop ends even if CurrentPopup stays
					// set.
					while (GUI3DPopupManager.Instance.CurrentPopup && damper-- > 0)
					{
						GUI3DPopupManager.Instance.CurrentPopup.Close(PopupResult.Cancel, true);
					}

					switch (MonoBehaviorSingleton<GameServer>.Instance.ErrorType)
					{
						case GameServerErrorType.UserIdle:
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoEmptyGUI", true);
							break;

						case GameServerErrorType.ConnectivityError:
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoServerError", true);
							break;

						case GameServerErrorType.Error:
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoEmptyGUI", true);
							break;

						case GameServerErrorType.Restart:
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoEmptyGUI", true);
							break;
					}
				}
				else if (stateFrames > 1 && MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.IsExecutingTransition() == false && MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.IsWaitingTransition() == false && GUI3DPopupManager.Instance.CurrentPopup == null)
				{
					// Restart required.
					switch (MonoBehaviorSingleton<GameServer>.Instance.ErrorType)
					{
						// Reached only once no transition is running or waiting and no popup is
						// open, so it retries each frame until it acts. An idle error shows a
						// restart popup, a Restart error restarts at once, and a connectivity
						// error does nothing here, leaving the game in ServerError.
						case GameServerErrorType.UserIdle:
							GUI3DPopupManager.Instance.ShowPopup("RestartPopup", OnRestartPopupClosed);
							break;

						case GameServerErrorType.ConnectivityError:

							break;

						case GameServerErrorType.Error:

							// In the editor with auto-restart turned off, the player confirms with
							// a popup; in all other cases Restart runs directly.
							if (Application.isEditor == true && MonoBehaviorSingleton<GameServer>.Instance.editorAutoRestartOnError == false)
								GUI3DPopupManager.Instance.ShowPopup("RestartPopup", OnRestartPopupClosed);
							else
								Restart();
							break;

						case GameServerErrorType.Restart:
							Restart();
							break;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Waits for the battle mode's server reply. Without a cinematic it moves to PostEndGame 0.5
	/// real seconds into the state. With one, it waits for the camera, then freezes speed and
	/// resets stateTime, so the switch comes 0.5 s later. Because stateTime counts real time, the
	/// freeze does not stall it.
	/// </summary>
	private void UpdatePlayingLevelEnd()
	{
		if (battleMode.IsWaitingServer == false)
		{
			if (waitingEndCinematic == false && stateTime > 0.5f)
			{
				SwitchToState(GameState.PostEndGame);
			}

			if (waitingEndCinematic == true && MonoBehaviorSingleton<BattleCamera>.Instance.HasBattleEndAnimation() == true && MonoBehaviorSingleton<BattleCamera>.Instance.IsPlayingAnimatedCamerasDone == true)
			{
				MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoGameWaitingServer", true);
				SetSpeed(0);
				waitingEndCinematic = false;
				stateTime = 0;
			}
		}
	}

	/// <summary>
	/// Keeps the idle detector quiet during play. When the simulation has dispatched its end, the
	/// end stats and user events are recorded before FinishBattle and before the state changes.
	/// </summary>
	private void UpdatePlayingBattle()
	{
		MonoBehaviorSingleton<UserIdleDetector>.Instance.NotIdle();

		if (MonoBehaviorSingleton<SimulationView>.Instance.EndDispatched == true)
		{
			battleMode.UpdateBattleResult(MonoBehaviorSingleton<SimulationView>.Instance.Simulation.EndStats, MonoBehaviorSingleton<SimulationView>.Instance.UserEvents);
			battleMode.FinishBattle();
			SwitchToState(GameState.PlayingBattleEnd);
		}
		else
		{
		}
	}

	/// <summary>
	/// Ignored outside PlayingBattle; entering Main stops the battle.
	/// </summary>
	public void Surrender()
	{
		if (state != GameState.PlayingBattle)
			return;

		battleMode.Surrender();

		SwitchToState(GameState.Main);
	}

	/// <summary>
	/// Stops the battle before PlayBattleMode, so the LoadingBattle entry finds no simulation left
	/// to stop.
	/// </summary>
	public void SurrenderAndRestart(GameBattleMode newBattleMode)
	{
		if (state != GameState.PlayingBattle)
			return;

		battleMode.Surrender();

		StopBattle();

		PlayBattleMode(newBattleMode, true);
	}

	/// <summary>
	/// Checks in priority order. While waiting for an editor identifier nothing happens; a login
	/// failure or server error switches to its screen. Once no request is outstanding, the asset
	/// download starts once and the state moves to LoadingGame when the cache has loaded.
	/// </summary>
	void UpdateSplash()
	{
		if (waitingNewUser == true)
			return;

		if (loginFailed == true)
		{
			SwitchToState(GameState.LoginFailed, MainSubState.Team);
		}
		else if (MonoBehaviorSingleton<GameServer>.Instance.Error == true)
		{
			SwitchToState(GameState.ServerError, MainSubState.Team);
		}
		else if (waitingServer == false)
		{
			if (MonoBehaviorSingleton<AssetBundlesManager>.Instance.IsDownloadStarted == false)
				MonoBehaviorSingleton<AssetBundlesManager>.Instance.StartDownload();

			if (MonoBehaviorSingleton<AssetBundlesManager>.Instance.IsCacheLoadedComplete)
			{
				GameLogic.Instance.SwitchToState(GameState.LoadingGame, MainSubState.Team);
			}
		}
	}

	/// <summary>
	/// Repeats the splash checks. Once the server and the cache are both ready, it applies the
	/// login data and enters Main.
	/// </summary>
	void UpdateLoadingGame()
	{
		if (loginFailed == true)
		{
			SwitchToState(GameState.LoginFailed, MainSubState.Team);
		}
		else if (MonoBehaviorSingleton<GameServer>.Instance.Error == true)
		{
			SwitchToState(GameState.ServerError, MainSubState.Team);
		}
		else if (waitingServer == false && waitingNewUser == false)
		{
			if (MonoBehaviorSingleton<AssetBundlesManager>.Instance.IsDownloadStarted == false)
				MonoBehaviorSingleton<AssetBundlesManager>.Instance.StartDownload();

			if (MonoBehaviorSingleton<AssetBundlesManager>.Instance.IsCacheLoadedComplete)
			{
				// Ok, load completed
				OnLoginOk();

				// The WaitingTutorial sub-state is chosen when the player's first tutorial step is
				// pending but the tutorial manager is not running yet.
				if (MonoBehaviorSingleton<TutorialManager>.Instance.IsActive == false && GameData.Instance.PlayerData.IsStartTutorialFirstStepActive == true)
					SwitchToState(GameState.Main, MainSubState.WaitingTutorial);
				else
					SwitchToState(GameState.Main, MainSubState.Team);
			}
		}
	}

	/// <summary>
	/// Chosen per battle by PlayBattleMode; the async handle is non-null only while an unload is
	/// still running.
	/// </summary>
	private bool unloadUnusedAssets;
	private AsyncOperation unloadUnusedAssetsAsync;

	/// <summary>
	/// Runs one loading step per frame after a 0.5 s grace period. The steps are: unload or collect
	/// and preload, wait for the unload, load the map scene, wait for the map and create the
	/// simulation, then wait until 3 s and start the battle. If every step is fast, the battle
	/// starts about 3 seconds after entering the state.
	/// </summary>
	void UpdateLoadingBattle()
	{
		MonoBehaviorSingleton<UserIdleDetector>.Instance.NotIdle();

		if (stateTime < 0.5f)
			return;

		if (assetsPreLoaded == false)
		{
			// The async unload is only started here; the next branch waits for it before any
			// collection runs.
			if (unloadUnusedAssets)
			{
				unloadUnusedAssetsAsync = Resources.UnloadUnusedAssets();
			}
			else
			{
				GC.Collect();
			}

			// Preload assets used in the battle.
			PreLoadAssets();

			assetsPreLoaded = true;
		}
		else if (unloadUnusedAssetsAsync != null)
		{
			// Wait for unused assets to be removed.
			if (unloadUnusedAssetsAsync.isDone)
			{
				GC.Collect();
				unloadUnusedAssetsAsync = null;
			}
		}
		else if (battleMapCreated == false)
		{
			CreateBattleMap();
			battleMapCreated = true;
		}
		else if (waitingCreateBattleMap == true)
		{
			UpdateCreateBattleMap();
		}
		else
		{
			//We need to wait for ui to create the layout.
			if (stateTime < 3.0f)
				return;

			SwitchToState(GameState.PlayingBattle);
			// BattleStarted is raised after the state has changed, so handlers see PlayingBattle.
			if (BattleStarted != null)
				BattleStarted();
		}
	}

	/// <summary>
	/// Preloads the models of both squads; a null squad is skipped.
	/// </summary>
	void PreLoadAssets()
	{
		if (battleMode != null)
		{
			PreLoadSquadData(battleMode.BattleData.playerSquadData);
			PreLoadSquadData(battleMode.BattleData.EnemySquadData);
		}
	}

	/// <summary>
	/// Creates each hero's view only to call Preload on its info, then destroys it right away. The
	/// avatar entry found by AvatarId is dereferenced without a check.
	/// </summary>
	void PreLoadSquadData(SquadData squad)
	{
		if (squad != null)
		{
			for (int i = 0; i < squad.Heroes.Count; i++)
			{
				AvatarEntry avatarEntry = MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(squad.Heroes[i].AvatarId);
				HeroView hero = MonoBehaviorSingleton<HeroFactory>.Instance.GetHero(avatarEntry.Model, avatarEntry.Id);
				hero.Info.Preload();
				UnityEngine.GameObject.Destroy(hero.gameObject);
			}
		}
	}

	/// <summary>
	/// Uses the battle's MapId when it is in validMapSceneIds, otherwise a random valid scene; e.g.
	/// with [A, B] and MapId C, Random.Range(0, 2) picks A or B. Loading is additive, so the
	/// current scenes stay.
	/// </summary>
	void CreateBattleMap()
	{
		if (validMapSceneIds.Length > 0)
		{
			mapSceneId = battleMode.MapId;

			if (string.IsNullOrEmpty(mapSceneId) || Array.IndexOf(validMapSceneIds, mapSceneId) < 0)
			{
				mapSceneId = validMapSceneIds[UnityEngine.Random.Range(0, validMapSceneIds.Length)];
			}

			SceneManager.LoadScene(mapSceneId, LoadSceneMode.Additive);

			waitingCreateBattleMap = true;
		}
		else
		{
			Debug.LogError("Missing starting map configuration!!");
		}
	}

	/// <summary>
	/// Called from UpdateLoadingBattle while waitingCreateBattleMap is true. Once the scene reports
	/// loaded, the flag is cleared and WorldMap is searched for in the same call. Either the
	/// simulation is created or an error is logged; the loading sequence does not call this again
	/// after the flag is cleared.
	/// </summary>
	void UpdateCreateBattleMap()
	{
		//Wait until map scene gets loaded
		if (waitingCreateBattleMap == true && string.IsNullOrEmpty(mapSceneId) == false && waitingCreateBattleMap == true && SceneManager.GetSceneByName(mapSceneId).isLoaded)
		{
			waitingCreateBattleMap = false;
		}

		//when the start map script is loaded we can retrieve the WorldMap object
		if (waitingCreateBattleMap == false && (bool)(worldMap) == false)
		{
			//fetch the World map
			worldMap = (WorldMap)FindObjectOfType(typeof(WorldMap));

			if ((bool)worldMap == false)
			{
				Debug.LogError("No 'WorldMap' component found");
			}
			else
			{
				//Initialize the Simulation.
				CreateBattleSimulation();
			}
		}
	}

	/// <summary>
	/// Destroys the WorldMap object, then unloads the map scene by its stored name.
	/// </summary>
	void DestroyBattleMap()
	{
		if ((bool)worldMap)
		{
			UnityEngine.GameObject.Destroy(worldMap.gameObject);
			worldMap = null;
		}

		//unload current map
		if (!string.IsNullOrEmpty(mapSceneId))
		{
			SceneManager.UnloadScene(mapSceneId);
		}
	}

	/// <summary>
	/// Activates the view and the map before InitSimulation and notifies the camera.
	/// SimulationCreated is raised before StartSimulation, so handlers see an initialized
	/// simulation that has not started.
	/// </summary>
	void CreateBattleSimulation()
	{
		MonoBehaviorSingleton<SimulationView>.Instance.gameObject.SetActive(true);
		worldMap.gameObject.SetActive(true);
		MonoBehaviorSingleton<SimulationView>.Instance.InitSimulation(battleMode, worldMap);
		simulationCreated = true;
		MonoBehaviorSingleton<BattleCamera>.Instance.OnBattleCreated(worldMap);

		if (SimulationCreated != null)
		{
			SimulationCreated(MonoBehaviorSingleton<SimulationView>.Instance);
		}

		MonoBehaviorSingleton<SimulationView>.Instance.StartSimulation();
	}

	/// <summary>
	/// The flag is cleared first, so nested calls do nothing. SimulationDestroyed is raised before
	/// DestroySimulation, so handlers can still read the simulation.
	/// </summary>
	void DestroyBattleSimulation()
	{
		if (simulationCreated == true)
		{
			simulationCreated = false;

			if (SimulationDestroyed != null)
			{
				SimulationDestroyed(MonoBehaviorSingleton<SimulationView>.Instance);
			}

			MonoBehaviorSingleton<SimulationView>.Instance.DestroySimulation();

			DestroyBattleMap();

			MonoBehaviorSingleton<SimulationView>.Instance.gameObject.SetActive(false);
			MonoBehaviorSingleton<BattleCamera>.Instance.OnBattleDestroyed();
		}
	}

	/// <summary>
	/// Sets the new state, zeroes stateTime and stateFrames, then runs that state's entry actions.
	/// The state handlers see the change from the next UpdateGameState on.
	/// </summary>
	public void SwitchToState(GameState newState, MainSubState newMainSubState = MainSubState.Team)
	{
		state = newState;
		mainSubState = newMainSubState;
		stateTime = 0;
		stateFrames = 0;

		switch (newState)
		{
			case GameState.Splash:
				// Disable timeout on all platforms. Could change in the future if needed.
				Screen.sleepTimeout = SleepTimeout.NeverSleep;

				SplashScreen.Show();
				break;

			case GameState.LoadingGame:
				// Pausing comes before ResetSpeed, so the reset stores speed 1 and leaves
				// Time.timeScale at 0 for the whole load.
				StopBattle();

				PauseSimulation();

				ResetSpeed();

				// Disable timeout.
				Screen.sleepTimeout = SleepTimeout.NeverSleep;

				// Show simple text during loading.
				SplashScreen.Show();
				break;

			case GameState.Main:
				StopBattle();

				ResumeSimulation();

				ResetSpeed();

				switch (mainSubState)
				{
					case MainSubState.Team:
						MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI("TopBar");
						if (!MonoBehaviorSingleton<ChatClient>.Instance.Connected)
						{
							// Needs AccountLoginResponseData from OnAccountLogin for the token and
							// shard.
							MonoBehaviorSingleton<ChatClient>.Instance.Connect(GameData.Instance.PlayerData.PlayerId, GameData.Instance.AccountLoginResponseData.gameServerToken, GameData.Instance.AccountLoginResponseData.shardId);
						}
						MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI("Communications");
						MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoTeam");
						break;

					case MainSubState.CampaignSelector:
						MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI("TopBar");
						MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("gocampaignselector");
						break;

					case MainSubState.WaitingTutorial:
						MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoTeam");
						break;
				}

				// Enable timeout.
				Screen.sleepTimeout = SleepTimeout.SystemSetting;

				//Call the GC. It will free pooled objects
				Resources.UnloadUnusedAssets();
				break;

			case GameState.LoadingBattle:
				StopBattle();

				ResumeSimulation();

				ResetSpeed();

				// Disable timeout.
				Screen.sleepTimeout = SleepTimeout.NeverSleep;

				// During the first tutorial step the battle loads behind an empty GUI and no
				// loading screen is shown.
				if (GameData.Instance.PlayerData.IsStartTutorialFirstStepActive == true)
					MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoEmptyGUI", true);
				else
					MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoLoadingBattle", true);


				assetsPreLoaded = false;
				battleMapCreated = false;
				waitingCreateBattleMap = false;
				break;

			case GameState.PlayingBattle:
				// Hide the splash screen.
				SplashScreen.Hide();

				// Disable timeout.
				Screen.sleepTimeout = SleepTimeout.NeverSleep;

				MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoGameBattle", true);
				break;

			case GameState.PlayingBattleEnd:

				// BattleEnded is raised before any speed or GUI change.
				if (BattleEnded != null)
					BattleEnded();

				// Disable timeout.
				Screen.sleepTimeout = SleepTimeout.NeverSleep;

				ResumeSimulation();

				// Without an end animation the waiting GUI shows and the game freezes at speed 0.
				// Otherwise the game runs at speed 1 and waits for the camera. The win cinematic
				// plays only when the player won, but waitingEndCinematic is set in both cases.
				if (MonoBehaviorSingleton<BattleCamera>.Instance.HasBattleEndAnimation() == false)
				{
					MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoGameWaitingServer", true);
					SetSpeed(0);
					waitingEndCinematic = false;
				}
				else
				{
					if (battleMode.BattleData.result.result == BattleResultDataType.PlayerWon)
						MonoBehaviorSingleton<BattleCamera>.Instance.PlayEndCinematic();

					SetSpeed(1);
					waitingEndCinematic = true;
				}
				break;

			case GameState.PostEndGame:
				ResumeSimulation();

				ResetSpeed();

				if (MonoBehaviorSingleton<TutorialManager>.Instance.IsActive == true && GameData.Instance.PlayerData.ActiveTutorialId == "TutorialStart" && GameData.Instance.PlayerData.ActiveTutorialStep == 0)
				{
					//Don't show result after the first battle during the tutorial because it goes to the Campaign tutorial.
				}
				else
				{
					// Show results.
					if (battleMode.IsReplay)
						MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoEndReplay", true);
					else
						MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoResult", true);
				}
				break;

			case GameState.PostEndGamePrizeShown:
				break;

			case GameState.ServerError:
				break;

			case GameState.LoginFailed:
				break;
		}
	}

	/// <summary>
	/// The popup result is ignored; closing the popup in any way restarts.
	/// </summary>
	void OnRestartPopupClosed(GUI3DPopup popup, PopupResult positive)
	{
		Restart();
	}

	/// <summary>
	/// Restores the time scale from the stored speed and multiplier, which PauseSimulation leaves
	/// unchanged.
	/// </summary>
	public void ResumeSimulation()
	{
		// Regular time scale.
		Time.timeScale = speed * speedMultiplier;

		// Resume specific sounds.
		MonoBehaviorSingleton<SoundManager>.Instance.ResumeAllFx();

		paused = false;

		UpdateFixedTime();
	}

	public void PauseSimulation()
	{
		// No time, no fun.
		Time.timeScale = 0;

		// Pause specific sounds.
		MonoBehaviorSingleton<SoundManager>.Instance.PauseAllFx();

		paused = true;
	}

	/// <summary>
	/// Keeps about 50 physics steps per real second. At speed 0.5 with multiplier 1, the step
	/// becomes 0.01 game seconds; at time scale 0.5 that is 50 steps per real second. Speeds of 1
	/// or more use the default 0.02 whatever the multiplier, and speed 0 leaves the step unchanged.
	/// </summary>
	protected void UpdateFixedTime()
	{
		if (speed >= 1)
		{
			// Back to standard.
			Time.fixedDeltaTime = 0.02f; // default 50 Hz.
		}
		else if (speed > 0)
		{
			// Adjust to new speed.
			Time.fixedDeltaTime = 0.02f * speed * speedMultiplier;
		}
	}

	/// <summary>
	/// Reapplies the current speed so the new multiplier reaches Time.timeScale and fixedDeltaTime.
	/// </summary>
	public void SetSpeedMultiplier(float multiplier)
	{
		speedMultiplier = multiplier;
		SetSpeed(speed);
	}

	/// <summary>
	/// The multiplier is reset first, applying the old speed with multiplier 1, and then speed 1 is
	/// applied.
	/// </summary>
	public void ResetSpeed()
	{
		SetSpeedMultiplier(1.0f);

		// Reset time scale.
		SetSpeed(1.0f);
	}

	public void SetSpeed(float speed)
	{
		this.speed = speed;

		if (paused == false)
			Time.timeScale = speed * speedMultiplier;

		UpdateFixedTime();
	}

	/// <summary>
	/// Clears the login failure flags, then follows the same branch as startup. In the editor with
	/// no alias it returns to Splash to wait for an identifier; otherwise it starts a fresh account
	/// login and waits for it in LoadingGame.
	/// </summary>
	public void Restart()
	{
		waitingServer = false;
		waitingNewUser = false;
		loginFailed = false;
		loginFailedReason = LoginStatus.Ok;

		if (Application.isEditor == true &&
		    string.IsNullOrEmpty(PlatformLoginData.Instance.GetAccountAliasId()) == true)
		{
			waitingNewUser = true;
			SwitchToState(GameState.Splash, MainSubState.Team);
			return;
		}

		// Stop any pending request.
		MonoBehaviorSingleton<GameServer>.Instance.ResetError();

		LoadAccountServerData();

		SwitchToState(GameState.LoadingGame, MainSubState.Team);
	}

	/// <summary>
	/// A 2×2 grey texture, created on first use, stretched behind the overlay.
	/// </summary>
	Texture2D onGuiBackground;

	private enum OnGuiState
	{
		None,
		WaitingNewUser,
		HandleError
	}
	/// <summary>
	/// Chosen only during Repaint and used on the next OnGUI pass, so the Layout and Repaint events
	/// of one frame draw the same controls.
	/// </summary>
	private OnGuiState onGuiState = OnGuiState.None;

	private float allowNextRetryAtTime;

	public void OnGUI()
	{
		if (onGuiBackground == null)
		{
			onGuiBackground = new Texture2D(2, 2);
			Color32 color = new Color32(80, 80, 80, 255);
			onGuiBackground.SetPixel(0, 0, color);
			onGuiBackground.SetPixel(0, 1, color);
			onGuiBackground.SetPixel(1, 0, color);
			onGuiBackground.SetPixel(1, 1, color);
			onGuiBackground.Apply();
		}

		// Scales the overlay to a 1024×768 virtual screen. At 1920×1080, xScale is 0.533 and
		// yScale is 0.711, so scale is 0.533. The GUI is magnified 1.875 times, and the 1024×576
		// area then fills the screen.
		float scale = 1.0f;
		if (onGuiState != OnGuiState.None)
		{
			float xScale = 1024.0f / Screen.width;
			float yScale = 768.0f / Screen.height;
			scale = Mathf.Min(xScale, yScale);
			GUIUtility.ScaleAroundPivot(Vector2.one / scale, Vector2.zero);
			GUI.DrawTexture(new Rect(0, 0, Screen.width * scale, Screen.height * scale), onGuiBackground, ScaleMode.StretchToFill);
		}

		// DEBUG ERROR
		if (onGuiState == OnGuiState.HandleError)
		{
			// DrawOnGUIErrorsMessages
			GUILayout.BeginArea(new Rect(0, 0, Screen.width * scale, Screen.height * scale));
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Clear Log", GUILayout.Height(100)))
				debugErrorString = string.Empty;

			if (GUILayout.Button("Clear Log And Don't Show More Errors", GUILayout.Height(100)))
			{
				debugErrorString = string.Empty;
				debugShowErrors = false;
			}

			if (GUILayout.Button("Clear Log", GUILayout.Height(100)))
				debugErrorString = string.Empty;
			GUILayout.EndHorizontal();


			// Only developer players get a button that sends the resetPlayer cheat with the
			// current server time; it also clears the log.
			if (GameData.Instance.PlayerData.PlayerType == PlayerType.Developer)
			{
				GUI.backgroundColor = Color.red;
				if (GUILayout.Button("RESET PLAYER", GUILayout.Height(100)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("resetPlayer", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());

					debugErrorString = string.Empty;
				}
				GUI.backgroundColor = Color.white;
			}

			GUILayout.Label(debugErrorString);
			GUILayout.EndArea();
		}
		else if (onGuiState == OnGuiState.WaitingNewUser)
		{
			GUILayout.BeginArea(new Rect(0, 0, Screen.width * scale, Screen.height * scale));
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();

			GUILayout.BeginHorizontal(GUILayout.Width(Screen.width * scale));
			GUILayout.FlexibleSpace();
			GUILayout.Label("User Identifier");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.Space(30);

			GUILayout.BeginHorizontal(GUILayout.Width(Screen.width * scale));
			GUILayout.FlexibleSpace();
			this.newUserEditorIdentifier = GUILayout.TextField(this.newUserEditorIdentifier, GUILayout.Width(400));
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.Space(30);

			if (Application.isEditor == true)
			{
				GUILayout.BeginHorizontal(GUILayout.Width(Screen.width * scale));
				GUILayout.FlexibleSpace();
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(30);
			}

			GUILayout.BeginHorizontal(GUILayout.Width(Screen.width * scale));
			GUILayout.FlexibleSpace();
			// Continue takes effect only with a non-empty identifier while waitingNewUser is set.
			// It resets the platform login data, stores the identifier as the alias and player
			// name, and restarts the login.
			if (GUILayout.Button("Continue", GUILayout.Width(200), GUILayout.Height(100)) == true &&
			    string.IsNullOrEmpty(newUserEditorIdentifier) == false && waitingNewUser == true)
			{
				PlatformLoginData.Instance.Reset();
				PlatformLoginData.Instance.SetEditorAccountAliasId(newUserEditorIdentifier);
				PlatformLoginData.Instance.SetEditorPlayerName(newUserEditorIdentifier);

				Restart();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}

		// With no overlay to show, useGUILayout is turned off so the layout pass is skipped.
		if (Event.current.type == EventType.Repaint)
		{
			if (waitingNewUser == true)
			{
				onGuiState = OnGuiState.WaitingNewUser;
				useGUILayout = true;
			}
			else if (!string.IsNullOrEmpty(debugErrorString) && debugShowErrors == true)
			{
				onGuiState = OnGuiState.HandleError;
				useGUILayout = true;
			}
			else
			{
				onGuiState = OnGuiState.None;
				useGUILayout = false;
			}
		}
	}
}
