/*
 * Each test gets a new server and a new PlayerPrefs folder from the constructor, and xUnit calls
 * Dispose after the test to tear them down. The production account URL in BlackLordInfo is pointed
 * at this server, so the client singletons talk to it. NewAccount and GameLogin start requests and
 * run frames until their callbacks answer. The tests cover a full login through GameLogic, a
 * battle result the server refuses, and a batch sent with the server stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using StandInServer;
using UnityEngine;
using Xunit;

// The client's server layer (AccountServer, GameServer, master lists) against the server stand-in, run in
// process on free ports with a fresh PlayerPrefs folder.
[Collection("Engine")]
public class ServerTests : IDisposable
{
	private readonly Server server;
	private readonly string prefsFolder;

	public ServerTests()
	{
		UnityPlayer.Reset();
		prefsFolder = Path.Combine(Path.GetTempPath(), "server-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(prefsFolder);
		UnityPlayer.SetPlayerPrefsFolder(prefsFolder);

		// Port 0 leaves the choice of port to the system, so the tests use the server's URL
		// properties rather than these settings.
		server = new Server(new ServerSettings { HttpPort = 0, ChatPort = 0 });
		server.Start();
		MonoBehaviorSingleton<BlackLordInfo>.Instance.accountServerProd = server.AccountServerUrl;
	}

	public void Dispose()
	{
		server.Stop();
		// The engine state is reset before the prefs folder is unset and deleted with everything
		// written into it.
		UnityPlayer.Reset();
		UnityPlayer.SetPlayerPrefsFolder(null);
		Directory.Delete(prefsFolder, true);
	}

	// Frames run on a fixed clock; the servers answer in real time, so each frame also waits a little.
	private static bool RunUntil(Func<bool> condition)
	{
		// With up to 2500 frames and a 2 ms sleep in each, a wait can run for at least about 5
		// seconds before it fails.
		return UnityPlayer.RunUntil(() => { Thread.Sleep(2); return condition(); }, 2500);
	}

	private AccountLoginResponseData NewAccount()
	{
		AccountLoginResponseData account = null;
		// Empty login data asks for a new account; account stays null until the callback gives the
		// reply data.
		MonoBehaviorSingleton<AccountServer>.Instance.LoginAccount(new AccountLoginData(), (res, data) => account = data);
		Assert.True(RunUntil(() => account != null));
		return account;
	}

	private void GameLogin(AccountLoginResponseData account)
	{
		// GameServer's login uses the account held in GameData, so it must be set first.
		GameData.Instance.AccountLoginResponseData = account;
		LoginData login = null;
		MonoBehaviorSingleton<GameServer>.Instance.Login((res, data) => login = data);
		Assert.True(RunUntil(() => login != null));
		Assert.Equal(LoginStatus.Ok, login.status);
	}

	[Fact]
	public void NewPlayerLogsInAndEveryMasterListIsInBeforeTheLoginAnswer()
	{
		GameLoginData.Instance.InitFromCache();
		PlatformLoginData.Instance.InitFromCache();
		GameObject go = new GameObject("GameLogic");
		// The object is kept inactive so that GameLogic's Unity callbacks don't run; the test
		// calls the private LoadAccountServerData by reflection instead.
		go.SetActive(false);
		GameLogic logic = go.AddComponent<GameLogic>();

		typeof(GameLogic).GetMethod("LoadAccountServerData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logic, null);
		FieldInfo waitingServer = typeof(GameLogic).GetField("waitingServer", BindingFlags.NonPublic | BindingFlags.Instance);
		// waitingServer turning false marks the end of the login sequence that
		// LoadAccountServerData began.
		Assert.True(RunUntil(() => !(bool)waitingServer.GetValue(logic)));

		LoginData login = (LoginData)typeof(GameLogic).GetField("loginData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(logic);
		Assert.NotNull(login);
		Assert.Equal(LoginStatus.Ok, login.status);
		string playerId = GameData.Instance.AccountLoginResponseData.playerId;
		// The new account's id is expected in PlayerPrefs under "AccountPlayerId", which later
		// starts read.
		Assert.Equal(playerId, PlayerPrefsWrapper.GetString("AccountPlayerId", null));
		Assert.True(MonoBehaviorSingleton<GameServer>.Instance.IsConnected);
		Assert.False(MonoBehaviorSingleton<GameServer>.Instance.Error);

		// The lists were in when the login was answered: the player's heroes resolve their avatars.
		CmdLogin.DecodeRemainingLoginData(login);
		Assert.Equal(playerId, login.playerData.PlayerId);
		Assert.Equal(2, login.playerData.SquadData.Heroes.Count);
		Assert.All(login.playerData.SquadData.Heroes, hero => Assert.NotNull(hero.Parameters));

		Dictionary<string, int> loaded = new Dictionary<string, int>
		{
			{ "attributes", MasterList<AttributeMasterList, AttributeEntry>.Instance.Entries.Count },
			{ "gameConstants", MasterList<GameConstantsMasterList, ConstantEntry>.Instance.Entries.Count },
			{ "factions", MasterList<FactionMasterList, FactionEntry>.Instance.Entries.Count },
			{ "skills", MasterList<SkillMasterList, SkillEntry>.Instance.Entries.Count },
			{ "avatars", MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries.Count },
			{ "avatarsLevelsParameters", MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.Entries.Count },
			{ "personality", MasterList<PersonalityMasterList, PersonalityEntry>.Instance.Entries.Count },
			{ "heroNames", MasterList<HeroNameMasterList, HeroNameEntry>.Instance.Entries.Count },
			{ "playerLevels", MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.Entries.Count },
			{ "squadCapacityLevel", MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.Entries.Count },
			{ "campaigns", MasterList<CampaignMasterList, CampaignEntry>.Instance.Entries.Count },
			{ "singlePlayer", MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.Entries.Count },
			{ "drops", MasterList<DropsMasterList, DropEntry>.Instance.Entries.Count },
			{ "tutorialSteps", MasterList<TutorialStepMasterList, TutorialStepEntry>.Instance.Entries.Count },
		};
		// Each client list must hold as many entries as the server's list under the same key.
		foreach (KeyValuePair<string, int> list in loaded)
			Assert.Equal(server.MasterData.GetList(list.Key).Count, list.Value);
	}

	[Fact]
	public void AResultForABattleTheServerNeverMadeIsRefusedAsAnError()
	{
		GameLogin(NewAccount());
		bool? answered = null;
		UpdateBattleDataResultResponse response = new UpdateBattleDataResultResponse();
		// "unknown" names a battle the server never started.
		SinglePlayerBattleData battle = new SinglePlayerBattleData { battleId = "unknown", singlePlayerId = "1" };

		MonoBehaviorSingleton<GameServer>.Instance.UpdateSinglePlayerBattleResult(0, battle, (res, data) => { answered = res; response = data; });
		Assert.True(RunUntil(() => answered != null));

		Assert.False(answered.Value);
		// response starts as a new object, so this Null check shows the callback overwrote it with
		// null.
		Assert.Null(response);
		Assert.True(MonoBehaviorSingleton<GameServer>.Instance.Error);
		Assert.Equal(GameServerErrorType.Error, MonoBehaviorSingleton<GameServer>.Instance.ErrorType);
	}

	[Fact]
	public void WithTheServerStoppedTheBatchFailsAsAConnectivityError()
	{
		// The URL is read while the server runs; stopping it next leaves that address with nothing
		// listening.
		GameData.Instance.AccountLoginResponseData = new AccountLoginResponseData { playerId = "p1", gameServerUrl = server.GameServerUrl };
		server.Stop();
		bool? answered = null;

		MonoBehaviorSingleton<GameServer>.Instance.ReportTutorialStep("TutorialStart", 0, false, res => answered = res);
		Assert.True(RunUntil(() => answered != null));

		Assert.False(answered.Value);
		Assert.Equal(GameServerErrorType.ConnectivityError, MonoBehaviorSingleton<GameServer>.Instance.ErrorType);
		// Even after the failure, the GameServer is expected to be idle with nothing left in
		// flight.
		Assert.True(MonoBehaviorSingleton<GameServer>.Instance.IsIdle);
	}
}
