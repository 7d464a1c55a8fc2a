/*
 * Sends game commands to the server in batches, driven by Update each frame. A command gets a
 * rising id and, when asked, a player-data snapshot, then waits in `queue`. When no batch is in
 * flight and no error is raised, `queue` becomes `sentQueue` and goes out as one request. When the
 * request finishes, HandleReply hands the responses to the sent commands, and commands with no
 * response are failed. A raised error blocks sending but not queueing until ResetError drops
 * everything. A counter of master-list reads holds back the login callback until those reads are
 * in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The client's side of the game server. Each command wrapper builds its Cmd (whose constructor
/// applies the local change at once), queues it and hands the Cmd's result to the callback. The
/// queue goes out as one batch POST at a time; the reply's responses are matched back by command
/// id. Also keeps the server's time, the session cookie and the error state the game polls.
/// </summary>
public class GameServer : MonoBehaviorSingleton<GameServer>
{
	/// <summary>
	/// Command name used by ReadMasterList. It is sent as a plain GameServerCommand with a "name"
	/// parameter, so its callbacks read the reply's "rows" parameter directly instead of a Cmd's
	/// result.
	/// </summary>
	public const string COMMAND_MASTER_LIST_READ = "master_list_read";

	public bool editorAutoRestartOnError;
	public int editorSimServerNotFoundTimes;
	public int editorSimUnderAttackTimes;
	public int editorSimServerDownTimes;

	/// <summary>
	/// Commands gathered since the last send. SendQueue swaps in a fresh queue, so commands added
	/// while a batch is in flight, including from reply callbacks, wait for the next batch.
	/// </summary>
	private GameServerCommandQueue queue = new GameServerCommandQueue();
	/// <summary>
	/// The batch in flight. SendQueue sets it together with `request`, and HandleReply and
	/// ResetError clear both, so it is non-null exactly while `request` is.
	/// </summary>
	private GameServerCommandQueue sentQueue;
	/// <summary>
	/// Null when no batch is pending. Update and IsIdle test it, and Update starts a new send only
	/// while it is null.
	/// </summary>
	private WWW request;
	/// <summary>
	/// Post-incremented per enqueued command, so the first id is 1. ResetError does not reset it,
	/// so ids keep rising across batches, and HandleReply matches responses by this id.
	/// </summary>
	private int nextCommandId = 1;

	/// <summary>
	/// Starts from the device clock in Initialize and is replaced by SetServerTime.
	/// </summary>
	private ServerTimeData serverTime = new ServerTimeData();
	/// <summary>
	/// Copied into every batch as its cookie and stays empty until SetSessionCookie is called.
	/// </summary>
	private string sessionCookie = string.Empty;
	private string serverVersion = string.Empty;
	private bool connected;

	/// <summary>
	/// While set, Update starts no new batch. A batch already in flight is still handled when its
	/// request finishes.
	/// </summary>
	private bool error;
	private GameServerErrorType errorType = GameServerErrorType.None;
	private string errorDescription = string.Empty;

	// Master lists asked for and not yet in; the login callback waits for them, since the game
	// reads the lists as soon as it has the login.
	private int pendingMasterLists;
	/// <summary>
	/// Actions parked by WhenMasterListsRead. They run in order, and the list is emptied when the
	/// pending count drops to zero.
	/// </summary>
	private List<Action> waitingMasterLists = new List<Action>();

	protected override void Initialize()
	{
		// Until the login gives the server's clock, the device's UTC clock stands in for it.
		DateTime now = DateTime.UtcNow;
		// System.DayOfWeek numbers Sunday 0 and Saturday 6. Sunday is passed as 7, so the value
		// runs from Monday 1 to Sunday 7; for example, a Saturday gives 6 and a Sunday gives 7.
		serverTime.Init(now, DateUtil.ConvertToInt32(now.Date), (ServerDayOfWeek)(now.DayOfWeek == System.DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek));
	}

	//------------------------------------------------------------------------
	// Time

	public void SetServerTime(DateTime serverTime, int serverDayStartTime, ServerDayOfWeek serverDayOfWeek)
	{
		// `this.` is needed because the parameter has the same name as the field.
		this.serverTime.Init(serverTime, serverDayStartTime, serverDayOfWeek);
	}

	public int GetServerTimeNow()
	{
		return serverTime.GetServerTimeNow();
	}

	public int GetServerDayStartTime()
	{
		// The start of the server day that holds the current server time.
		return serverTime.GetDayStartTime(GetServerTimeNow());
	}

	public ServerDayOfWeek GetServerDayOfWeekNow()
	{
		return serverTime.GetDayOfWeek(GetServerTimeNow());
	}

	public int GetTimeUntilDayOfWeek(int time, ServerDayOfWeek day)
	{
		return serverTime.GetTimeUntilDayOfWeek(time, day);
	}

	/// <summary>
	/// The device's local time at which the server's clock shows the given time.
	/// </summary>
	public DateTime GetLocalTimeFromServerTime(int time)
	{
		// The difference is taken as seconds and added to the device's local clock. For example,
		// with the server clock at 1000 and time 1600, the result is now plus 600 seconds, and a
		// time already past gives a moment before now.
		return DateTime.Now.AddSeconds(time - GetServerTimeNow());
	}

	//------------------------------------------------------------------------
	// Session

	public void SetSessionCookie(string cookie)
	{
		sessionCookie = cookie;
	}

	public string GetSessionCookie()
	{
		return sessionCookie;
	}

	public void SetServerVersion(string version)
	{
		serverVersion = version;
	}

	public string GetServerVersion()
	{
		return serverVersion;
	}

	public void SetConnected(bool connected)
	{
		this.connected = connected;
	}

	public bool IsConnected
	{
		get { return connected; }
	}

	/// <summary>
	/// Nothing waits to be sent and no batch is in flight.
	/// </summary>
	public bool IsIdle
	{
		// Commands stay queued while an error blocks sending, so IsIdle can stay false until
		// ResetError clears them.
		get { return queue.IsEmpty && request == null; }
	}

	//------------------------------------------------------------------------
	// Errors

	public bool Error
	{
		get { return error; }
	}

	public GameServerErrorType ErrorType
	{
		get { return errorType; }
	}

	/// <summary>
	/// Nothing more is sent until ResetError.
	/// </summary>
	public void SetError(string description, GameServerErrorType type)
	{
		// A later call overwrites the type and description. The batch in flight is neither stopped
		// nor disposed here.
		Debug.LogWarning("GameServer error (" + type + "): " + description);
		error = true;
		errorType = type;
		errorDescription = description;
	}

	/// <summary>
	/// Clears the error and stops any pending request: queued commands and the batch in flight
	/// are dropped without their callbacks.
	/// </summary>
	public void ResetError()
	{
		error = false;
		errorType = GameServerErrorType.None;
		errorDescription = string.Empty;

		// Dropping the queued commands and disposing the request means the in-flight reply is
		// never handled.
		queue.ClearCommands();
		if (sentQueue != null)
		{
			sentQueue.ClearCommands();
			sentQueue = null;
		}
		if (request != null)
		{
			request.Dispose();
			request = null;
		}
		// Zeroing the count keeps a later login from waiting on master-list reads whose commands
		// were just dropped.
		pendingMasterLists = 0;
		waitingMasterLists.Clear();
	}

	//------------------------------------------------------------------------
	// Batches

	public void Update()
	{
		// The finished reply is handled before a new batch is started. Commands that its callbacks
		// enqueue can then go out in the same frame, unless the reply raised an error.
		if (request != null && request.isDone)
		{
			HandleReply();
		}

		// Only one batch is in flight at a time. Commands queued meanwhile collect in `queue`.
		if (request == null && !error && !queue.IsEmpty)
		{
			SendQueue();
		}
	}

	private void Enqueue(GameServerCommand command)
	{
		// The id is assigned before the snapshot and the queueing, so any snapshot taken here
		// already belongs to the numbered command.
		command.Id = nextCommandId++;
		// Here the snapshot shows the player data as it stands once the command object exists,
		// before any reply.
		if (command.RegisterDebugInfoWhen == GameServerCommandRegisterDebugInfoWhen.BeforeEnqueue)
		{
			TakeDebugInfo(command);
		}
		queue.EnqueueCommand(command);
	}

	private void SendQueue()
	{
		// The sent queue is kept aside so HandleReply can route responses to its commands, and the
		// fresh queue collects new commands while this request runs.
		sentQueue = queue;
		queue = new GameServerCommandQueue();

		GameServerBatchCommands batch = new GameServerBatchCommands();
		batch.cookie = sessionCookie;
		batch.playerId = GameData.Instance.AccountLoginResponseData.playerId;
		batch.commands = sentQueue.GetCommands();

		WWWForm form = new WWWForm();
		// The whole batch is JSON-encoded into a single form field named "data". A WWW built with
		// a WWWForm is sent as a POST.
		form.AddField("data", MiniJSON.jsonEncode(batch.ToJson()));
		request = new WWW(GameData.Instance.GetGameServerURL(), form);
	}

	/// <summary>
	/// A request that failed or a reply that does not parse fails every command of the batch and
	/// raises a ConnectivityError; a command the reply leaves out fails on its own.
	/// </summary>
	private void HandleReply()
	{
		// The fields are cleared before any callback runs. Callbacks therefore see no batch in
		// flight, and a ResetError called from one finds no request to dispose again.
		GameServerCommandQueue sent = sentQueue;
		GameServerCommand[] commands = sent.GetCommands();
		string requestError = request.error;
		string text = request.text;
		request.Dispose();
		request = null;
		sentQueue = null;

		GameServerBatchCommandsResponse reply = null;
		// The reply is parsed only when the request reports no error text. A null parse result is
		// treated as a failure with the description "malformed reply".
		if (string.IsNullOrEmpty(requestError))
		{
			reply = GameServerBatchCommandsResponse.FromJson(MiniJSON.jsonDecode(text));
			if (reply == null)
			{
				requestError = "malformed reply";
			}
		}

		// Each command is failed before SetError is called, so callbacks run while Error still
		// holds its earlier value. The error then blocks sending until ResetError.
		if (reply == null)
		{
			for (int i = 0; i < commands.Length; i++)
			{
				FailCommand(commands[i], requestError);
			}
			SetError("Game server request failed: " + requestError, GameServerErrorType.ConnectivityError);
			sent.ClearCommands();
			return;
		}

		// Responses go to the sent queue first. The loop below covers commands the reply left out
		// and the debug-info checks.
		sent.HandleResponses(reply.responses);

		for (int i = 0; i < commands.Length; i++)
		{
			// Linear search by id. For example, with a batch of ids 7, 8 and 9 and a reply
			// carrying 7 and 9, command 8 is failed with "no response".
			GameServerCommandResponse response = Array.Find(reply.responses, x => x.Id == commands[i].Id);
			if (response == null)
			{
				FailCommand(commands[i], "no response");
			}
			else if (response.Status == GameServerCommandResponseStatus.Ok)
			{
				// Only Ok responses get the after-handle snapshot and the drift check. Error
				// responses that have a match get neither.
				if (commands[i].RegisterDebugInfoWhen == GameServerCommandRegisterDebugInfoWhen.AfterHandle)
				{
					TakeDebugInfo(commands[i]);
				}
				ValidateDebugInfo(commands[i], response);
			}
		}
		sent.ClearCommands();
	}

	private static void FailCommand(GameServerCommand command, string description)
	{
		// A made-up ServerError response carrying the description. It is passed through
		// HandleResponse like a real reply, so the command handles it the same way.
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add(GameServerCommand.PARAMETER_ERROR_DESCRIPTION, description);
		command.HandleResponse(new GameServerCommandResponse(command.Id, GameServerCommandResponseStatus.ServerError, parameters));
	}

	/// <summary>
	/// A snapshot of the player's values, compared with the server's copy when a reply carries
	/// one ("debugInfo"), to spot client/server drift.
	/// </summary>
	private static void TakeDebugInfo(GameServerCommand command)
	{
		// With no PlayerData no snapshot is taken, and ValidateDebugInfo then skips the command.
		if (GameData.Instance.PlayerData != null)
		{
			command.DebugInfo = new DebugInfoData(command.Name, GameData.Instance.PlayerData);
		}
	}

	private static void ValidateDebugInfo(GameServerCommand command, GameServerCommandResponse response)
	{
		// A check runs only when a local snapshot exists and the reply carries "debugInfo".
		if (command.DebugInfo == null || !response.Parameters.ContainsKey("debugInfo"))
			return;
		object json = response.Parameters["debugInfo"];
		// The server's copy may come as a JSON string or as an already decoded value. Strings are
		// decoded before FromJson.
		DebugInfoData serverDebugInfo = DebugInfoData.FromJson(json is string ? MiniJSON.jsonDecode((string)json) : json);
		if (serverDebugInfo != null)
		{
			command.DebugInfo.Validate(serverDebugInfo);
		}
	}

	//------------------------------------------------------------------------
	// Callbacks

	/// <summary>
	/// userData is what the Cmd's OnResponseOk returned; a result of another type (a Cmd gives
	/// null for data it cannot read) reports false.
	/// </summary>
	private void Enqueue<T>(GameServerCommand command, Action<bool, T> callback)
	{
		// With a null callback, the command's own callbacks are left as they are.
		if (callback != null)
		{
			command.OnResponseOkCallback = delegate(Dictionary<string, object> parameters, object userData)
			{
				// `is T` is false for null, so null reports false even for reference types. For
				// example, with T as int, a boxed 5 gives (true, 5) and null gives (false, 0).
				if (userData is T)
					callback(true, (T)userData);
				else
					callback(false, default(T));
			};
			command.OnResponseErrorCallback = delegate(GameServerCommandResponseStatus status, string description)
			{
				// The status and description are dropped, and the caller sees only false with T's
				// default.
				callback(false, default(T));
			};
		}
		Enqueue(command);
	}

	private void Enqueue(GameServerCommand command, Action<bool> callback)
	{
		if (callback != null)
		{
			// Any Ok response counts as success, whatever the Cmd returned.
			command.OnResponseOkCallback = delegate(Dictionary<string, object> parameters, object userData)
			{
				callback(true);
			};
			command.OnResponseErrorCallback = delegate(GameServerCommandResponseStatus status, string description)
			{
				callback(false);
			};
		}
		Enqueue(command);
	}

	//------------------------------------------------------------------------
	// Login, master lists, accounts

	/// <summary>
	/// The login's answer is held until every master list asked for is in.
	/// </summary>
	public void Login(Action<bool, LoginData> callback)
	{
		CmdLogin command = new CmdLogin();
		// The Ok callback is set by hand because the result is deferred through
		// WhenMasterListsRead. Success requires the Cmd's result to be LoginData.
		command.OnResponseOkCallback = delegate(Dictionary<string, object> parameters, object userData)
		{
			WhenMasterListsRead(delegate
			{
				callback(userData is LoginData, userData as LoginData);
			});
		};
		command.OnResponseErrorCallback = delegate(GameServerCommandResponseStatus status, string description)
		{
			callback(false, null);
		};
		Enqueue(command);
	}

	/// <summary>
	/// The rows of the named master list, or null when it could not be read.
	/// </summary>
	public void ReadMasterList(string name, Action<ArrayList> onRows)
	{
		GameServerCommand command = new GameServerCommand(COMMAND_MASTER_LIST_READ);
		command.Parameters.Add("name", name);
		// The count rises when the read is queued, not when it is sent. A login whose reply is
		// handled in the same batch or later therefore still waits for this list.
		pendingMasterLists++;
		command.OnResponseOkCallback = delegate(Dictionary<string, object> parameters, object userData)
		{
			// Null when "rows" is missing or is not an ArrayList. onRows runs before the count
			// drops, so the rows are handed over before a waiting login callback runs.
			onRows(parameters.ContainsKey("rows") ? parameters["rows"] as ArrayList : null);
			OnMasterListRead();
		};
		command.OnResponseErrorCallback = delegate(GameServerCommandResponseStatus status, string description)
		{
			onRows(null);
			OnMasterListRead();
		};
		Enqueue(command);
	}

	private void OnMasterListRead()
	{
		// For example, with three reads pending, the first two replies bring the count to 2 and
		// then 1, and the third brings it to 0 and runs the waiting actions.
		pendingMasterLists--;
		if (pendingMasterLists > 0)
			return;
		// The list is copied and cleared first, so actions that add to it while running do not
		// change the list being walked.
		List<Action> actions = new List<Action>(waitingMasterLists);
		waitingMasterLists.Clear();
		foreach (Action action in actions)
		{
			action();
		}
	}

	private void WhenMasterListsRead(Action action)
	{
		// With no reads pending, the action runs at once and synchronously.
		if (pendingMasterLists > 0)
			waitingMasterLists.Add(action);
		else
			action();
	}

	public void SwitchShard(string shardId, Action<bool, LoginStatus> callback)
	{
		Enqueue(new CmdSwitchShard(shardId), callback);
	}

	public void SyncAccount(string playerName, Action<bool, bool> callback)
	{
		Enqueue(new CmdSyncAccount(playerName), callback);
	}

	public void ValidateSyncAccount(Action<bool, ValidateSyncAccountResponseData> callback)
	{
		Enqueue(new CmdValidateSyncAccount(), callback);
	}

	/// <summary>
	/// The callback gets the server's copy for the cheats that have one, else null.
	/// </summary>
	public void Cheat(string id, string param1, string param2, string param3, int serverTime, Action<bool, object> callback = null)
	{
		CmdCheat command = new CmdCheat(id, param1, param2, param3, serverTime);
		if (callback != null)
		{
			command.OnResponseOkCallback = delegate(Dictionary<string, object> parameters, object userData)
			{
				callback(true, userData);
			};
			command.OnResponseErrorCallback = delegate(GameServerCommandResponseStatus status, string description)
			{
				callback(false, null);
			};
		}
		Enqueue(command);
	}

	//------------------------------------------------------------------------
	// Tutorial

	public void StartTutorial(string tutorialId, int serverTime, Action<bool> callback = null)
	{
		Enqueue(new CmdStartTutorial(tutorialId, serverTime), callback);
	}

	public void NextTutorialStep(int serverTime, Action<bool> callback = null)
	{
		Enqueue(new CmdNextTutorialStep(serverTime), callback);
	}

	public void SkipTutorial(int serverTime, Action<bool> callback = null)
	{
		Enqueue(new CmdSkipTutorial(serverTime), callback);
	}

	public void ReportTutorialStep(string tutorialId, int step, bool final, Action<bool> callback)
	{
		Enqueue(new CmdReportTutorialStep(tutorialId, step, final), callback);
	}

	//------------------------------------------------------------------------
	// Heroes, runes, squad

	public void AwakeHero(HeroData hero)
	{
		// No callback is given, so the command is queued with only the callbacks its Cmd sets
		// itself.
		Enqueue(new CmdAwakeHero(hero));
	}

	public void PowerupHero(HeroData hero, HeroData[] sourceHeroes, bool evolve)
	{
		Enqueue(new CmdPowerupHero(hero, sourceHeroes, evolve));
	}

	public void PowerupHeroSkill(HeroData hero, HeroData heroToSacrifice, SkillEntry skill, Action<bool> callback)
	{
		Enqueue(new CmdPowerupHeroSkill(hero, heroToSacrifice, skill), callback);
	}

	public void PowerupRune(RuneData rune, bool useGems, LuckyStoneEntry luckyStone, Action<bool, bool> callback)
	{
		Enqueue(new CmdPowerupRune(rune, useGems, luckyStone), callback);
	}

	public void EquipRune(HeroData hero, RuneData rune)
	{
		Enqueue(new CmdEquipRune(hero, rune));
	}

	public void UnequipRune(HeroData hero, RuneData rune)
	{
		Enqueue(new CmdUnequipRune(hero, rune));
	}

	public void SellRunes(List<RuneData> runes, Action<bool> callback = null)
	{
		Enqueue(new CmdSellRune(runes), callback);
	}

	public void ChangeSquadName(string name, bool useGems)
	{
		Enqueue(new CmdSquadChangeName(name, useGems));
	}

	/// <summary>
	/// Squad expansion is bought with gems.
	/// </summary>
	public void SquadCapacityLevelUp()
	{
		Enqueue(new CmdSquadCapacityLevelUp(true));
	}

	public void ClaimPendingPrize(PrizeData prize, int serverTime)
	{
		Enqueue(new CmdClaimPendingPrize(prize, serverTime));
	}

	public void SellPendingPrize(PrizeData prize, int serverTime)
	{
		Enqueue(new CmdSellPendingPrize(prize, serverTime));
	}

	//------------------------------------------------------------------------
	// Shop

	public void BuyShop(ShopEntry shopEntry, int serverTime, string token, Action<bool, List<PrizeResult>> callback)
	{
		Enqueue(new CmdBuyShop(shopEntry, serverTime, token), callback);
	}

	public void BuyPackOffer(PackOfferData packOffer, int serverTime, Action<bool, List<PrizeResult>> callback)
	{
		Enqueue(new CmdBuyPackOffer(packOffer, serverTime), callback);
	}

	public void RollVault(VaultData vault, bool freeRoll, int serverTime, Action<bool, VaultPrizeResult> callback)
	{
		Enqueue(new CmdRollVault(vault, freeRoll, serverTime), callback);
	}

	public void SummonHero(string scrollId, int serverTime, Action<bool, PrizeResult> callback)
	{
		Enqueue(new CmdSummonHero(scrollId, serverTime), callback);
	}

	public void ProcessPendingPurchases(int serverTime, string data, Action<bool, ProcessPendingPurchasesResponse> callback)
	{
		Enqueue(new CmdProcessPendingPurchases(serverTime, data), callback);
	}

	public void ClaimAdEnergy(int serverTime, Action<bool> callback = null)
	{
		Enqueue(new CmdClaimAdEnergy(serverTime), callback);
	}

	//------------------------------------------------------------------------
	// Missions

	public void StartMission(MissionEntry mission, int serverTime, Action<bool> callback = null)
	{
		Enqueue(new CmdStartMission(mission, serverTime), callback);
	}

	public void ClaimMission(MissionEntry mission, int serverTime, Action<bool, PrizeResult[]> callback)
	{
		Enqueue(new CmdClaimMission(mission, serverTime), callback);
	}

	public void StartDailyMission(int serverTime, Action<bool> callback)
	{
		Enqueue(new CmdStartDailyMissions(serverTime), callback);
	}

	//------------------------------------------------------------------------
	// Battles

	public void CreateSinglePlayerBattle(SinglePlayerEntry entry, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, int battleTime, Action<bool, SinglePlayerBattleData> callback)
	{
		Enqueue(new CmdCreateSinglePlayerBattleData(entry, playerHeroes, friendHero, useGuildHelpHero, battleTime), callback);
	}

	/// <summary>
	/// An opponent who attacked the player recently is fought as a revenge battle.
	/// </summary>
	public void CreateMultiplayerBattle(string opponentId, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, int battleTime, Action<bool, MultiplayerBattleData> callback)
	{
		string[] revengeOpponentIds = GameData.Instance.NewBattlesRevengeOpponentIds;
		// A null id list means every battle is a normal one. Array.IndexOf compares the ids with
		// ordinary string equality.
		if (revengeOpponentIds != null && Array.IndexOf(revengeOpponentIds, opponentId) >= 0)
			Enqueue(new CmdCreateMultiplayerRevengeBattleData(opponentId, playerHeroes, friendHero, useGuildHelpHero, battleTime), callback);
		else
			Enqueue(new CmdCreateMultiplayerBattleData(opponentId, playerHeroes, friendHero, useGuildHelpHero, battleTime), callback);
	}

	public void CreateQuestBattle(QuestData questData, QuestDifficultyType difficulty, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, int battleTime, Action<bool, QuestBattleData> callback)
	{
		Enqueue(new CmdCreateQuestBattleData(questData, difficulty, playerHeroes, friendHero, useGuildHelpHero, battleTime), callback);
	}

	public void CreateDungeonBattle(DungeonStageData dungeonStage, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, int battleTime, Action<bool, DungeonBattleData> callback)
	{
		Enqueue(new CmdCreateDungeonBattleData(dungeonStage, playerHeroes, friendHero, useGuildHelpHero, battleTime), callback);
	}

	public void CreateGuildBattle(string opponentId, List<HeroData> playerHeroes, FriendData friendHero, int battleTime, Action<bool, GuildBattleData> callback)
	{
		Enqueue(new CmdCreateGuildBattleData(opponentId, playerHeroes, friendHero, battleTime), callback);
	}

	public void UpdateSinglePlayerBattleResult(int serverTime, SinglePlayerBattleData battleData, Action<bool, UpdateBattleDataResultResponse> callback)
	{
		Enqueue(new CmdUpdateSinglePlayerBattleDataResult(battleData, serverTime), callback);
	}

	/// <summary>
	/// Here the callback comes before serverTime, unlike UpdateSinglePlayerBattleResult and
	/// UpdateGuildBattleResult.
	/// </summary>
	public void UpdateMultiplayerBattleResult(MultiplayerBattleData battleData, Action<bool, UpdateBattleDataResultResponse> callback, int serverTime)
	{
		Enqueue(new CmdUpdateMultiplayerBattleDataResult(battleData, serverTime), callback);
	}

	public void UpdateQuestBattleResult(QuestBattleData battleData, Action<bool, UpdateBattleDataResultResponse> callback, int serverTime)
	{
		Enqueue(new CmdUpdateQuestBattleDataResult(battleData, serverTime), callback);
	}

	public void UpdateDungeonBattleResult(DungeonBattleData battleData, Action<bool, UpdateBattleDataResultResponse> callback, int serverTime)
	{
		Enqueue(new CmdUpdateDungeonBattleDataResult(battleData, serverTime), callback);
	}

	public void UpdateGuildBattleResult(GuildBattleData battleData, int serverTime, Action<bool, UpdateBattleDataResultResponse> callback)
	{
		Enqueue(new CmdUpdateGuildBattleDataResult(battleData, serverTime), callback);
	}

	//------------------------------------------------------------------------
	// PvP

	public void FindOpponent(bool forceNew, Action<bool, FindOpponentResultData[]> callback)
	{
		// Success also requires the Cmd's result to be a FindOpponentResultData array.
		Enqueue(new CmdFindOpponent(forceNew), callback);
	}

	public void ReadBattleLog(Action<bool, MultiplayerBattleLogData> callback)
	{
		Enqueue(new CmdReadMultiplayerBattlesLogData(), callback);
	}

	public void ReadPlayerDefense(int serverTime, Action<bool, PlayerDefenseData> callback)
	{
		Enqueue(new CmdReadPlayerDefense(serverTime), callback);
	}

	public void UpdatePlayerDefense(HeroData[] defenseHeroes, int serverTime)
	{
		Enqueue(new CmdUpdatePlayerDefense(defenseHeroes, serverTime));
	}

	public void QueryPvpLeaderboard(Action<bool, PvpLeaderboardData> callback)
	{
		Enqueue(new CmdQueryPvpLeaderboard(), callback);
	}

	public void QueryMyPvpLeaderboardPosition(Action<bool, int> callback)
	{
		// With a value type T, success requires the Cmd's result to be a boxed int. Null reports
		// (false, 0).
		Enqueue(new CmdQueryMyPvpLeaderboardPosition(), callback);
	}

	public void ReadPvpUpdateData(Action<bool, PvpWeeklyData> callback)
	{
		Enqueue(new CmdReadPvpUpdateData(), callback);
	}

	//------------------------------------------------------------------------
	// Notifications, friends

	public void ProcessNotifications(List<PlayerNotificationRequestData> requests, int serverTime, Action<bool, List<PlayerNotificationResponseData>> callback = null)
	{
		// A null callback leaves the command's own callbacks in place.
		Enqueue(new CmdProcessNotifications(requests, serverTime), callback);
	}

	/// <summary>
	/// One notification; the callback gets the server's answer to it.
	/// </summary>
	public void ProcessNotifications(PlayerNotificationData notification, PlayerNotificationRequestType requestType, int serverTime, Action<bool, PlayerNotificationResponseData> callback)
	{
		List<PlayerNotificationRequestData> requests = new List<PlayerNotificationRequestData>();
		requests.Add(new PlayerNotificationRequestData(notification.Id, requestType));
		// The callback is checked inside the wrapper, so the notification is still sent when none
		// is given.
		ProcessNotifications(requests, serverTime, delegate(bool res, List<PlayerNotificationResponseData> responses)
		{
			if (callback == null)
				return;
			// For example, if the reply succeeds but has no entry with this notification's id, the
			// callback gets (false, null). On failure, the response list is not searched.
			PlayerNotificationResponseData response = res ? responses.Find(x => x.id == notification.Id) : null;
			callback(response != null, response);
		});
	}

	public void UpdateNotifications(Action<bool, List<PlayerNotificationData>> callback)
	{
		Enqueue(new CmdUpdateNotifications(), callback);
	}

	public void FindFriends(string searchText, Action<bool, List<FriendData>> callback)
	{
		Enqueue(new CmdFindFriends(searchText), callback);
	}

	public void RequestFriend(string friendId, int serverTime, Action<bool, FriendRequestData> callback)
	{
		Enqueue(new CmdRequestFriend(friendId, serverTime), callback);
	}

	//------------------------------------------------------------------------
	// Guilds

	public void CreateGuild(string name, string description, string logo, string country, GuildMode mode, long minimumPowerRating, int serverTime, Action<bool, GuildData> callback)
	{
		Enqueue(new CmdCreateGuild(name, description, logo, country, mode, minimumPowerRating, serverTime), callback);
	}

	public void UpdateGuild(string name, string description, string logo, string country, GuildMode mode, long minimumPowerRating, int serverTime, Action<bool> callback)
	{
		Enqueue(new CmdUpdateGuild(name, description, logo, country, mode, minimumPowerRating), callback);
	}

	public void ListGuilds(string searchText, Action<bool, List<GuildData>> callback)
	{
		Enqueue(new CmdListGuilds(searchText), callback);
	}

	public void ReadGuild(string guildId, Action<bool, GuildData> callback)
	{
		Enqueue(new CmdReadGuild(guildId), callback);
	}

	public void JoinGuild(string guildId, int serverTime, Action<bool, JoinGuildResponse> callback)
	{
		Enqueue(new CmdJoinGuild(guildId, serverTime), callback);
	}

	public void RequestJoinGuild(string guildId, string message, int serverTime, Action<bool, RequestJoinGuildResponse> callback)
	{
		Enqueue(new CmdRequestJoinGuild(guildId, message, serverTime), callback);
	}

	public void CancelRequestJoinGuild(Action<bool> callback)
	{
		Enqueue(new CmdCancelRequestJoinGuild(), callback);
	}

	public void AcceptRejectJoinGuildRequests(string[] acceptPlayerIds, string[] rejectPlayerIds, int serverTime, Action<bool, GuildMemberData[]> callback)
	{
		Enqueue(new CmdAcceptRejectJoinGuildRequests(acceptPlayerIds, rejectPlayerIds, serverTime), callback);
	}

	public void KickFromGuild(string playerId, Action<bool> callback)
	{
		Enqueue(new CmdKickFromGuild(playerId), callback);
	}

	public void LeaveGuild(Action<bool> callback)
	{
		Enqueue(new CmdLeaveGuild(), callback);
	}

	/// <summary>
	/// With Action&lt;bool&gt;, the callback gets only success or failure, and the Cmd's result is
	/// not passed on.
	/// </summary>
	public void ReadGuildUpdate(Action<bool> callback)
	{
		Enqueue(new CmdReadGuildUpdate(), callback);
	}

	public void UpdateGuildState(Action<bool> callback)
	{
		Enqueue(new CmdUpdateGuildState(), callback);
	}

	public void ReadPendingJoinGuildUpdate(int serverTime, Action<bool, PendingJoinGuildRequestUpdateData> callback)
	{
		Enqueue(new CmdReadPendingJoinGuildUpdate(serverTime), callback);
	}

	public void SendGuildHelpRequest(GuildHelpRequestType requestType, string requestParameters, string message, bool force, int serverTime, Action<bool, GuildHelpRequestData> callback)
	{
		Enqueue(new CmdSendGuildHelpRequest(requestType, requestParameters, message, force, serverTime), callback);
	}

	public void RespondGuildHelpRequest(GuildHelpRequestData request, string responseParameters, Action<bool, GuildHelpRequestResponseData> callback)
	{
		Enqueue(new CmdRespondGuildHelpRequest(request, responseParameters), callback);
	}

	public void QueryGuildLeaderboard(Action<bool, GuildLeaderboardData> callback)
	{
		Enqueue(new CmdQueryGuildLeaderboard(), callback);
	}

	public void ReadGuildWar(Action<bool, GuildWarData> callback)
	{
		Enqueue(new CmdReadGuildWar(), callback);
	}

	public void ReadGuildWarUpdate(Action<bool> callback)
	{
		Enqueue(new CmdReadGuildWarUpdate(), callback);
	}

	public void UpdateGuildWarState(Action<bool> callback)
	{
		Enqueue(new CmdUpdateGuildWarState(), callback);
	}

	public void ReadGuildWarSeasonUpdateData(Action<bool, GuildWarSeasonUpdateData> callback)
	{
		// Success requires the Cmd's result to be GuildWarSeasonUpdateData; any other result or an
		// error reports (false, null).
		Enqueue(new CmdReadGuildWarSeasonUpdateData(), callback);
	}
}
