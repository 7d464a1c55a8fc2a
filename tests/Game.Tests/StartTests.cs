using GameHost;
using UnityEngine;
using Xunit;

// The start of the game as the host runs it: login, the main screen, a later start, a restart after an error.
[Collection("Engine")]
public class StartTests
{
	private static void AssertMainScreen()
	{
		GUI3DManager gui = GUI3DManager.Instance;
		Assert.Equal("Team", gui.TransitionManager.CurrentState);
		Assert.NotNull(gui.GetActiveGUI("Team").GetComponent<TeamScreen>());
		if (TestGame.Logic.MainSubState == MainSubState.Team)
		{
			Assert.True(gui.IsActive("TopBar"));
			Assert.True(gui.IsActive("Communications"));
		}
		else
		{
			Assert.Equal(MainSubState.WaitingTutorial, TestGame.Logic.MainSubState);
		}
	}

	[Fact]
	public void ANewPlayerLogsInAndReachesTheMainScreen()
	{
		using (TestGame game = new TestGame())
		{
			game.StartToMain();

			string playerId = GameData.Instance.PlayerData.PlayerId;
			Assert.False(string.IsNullOrEmpty(playerId));
			Assert.Equal(playerId, PlayerPrefsWrapper.GetString("AccountPlayerId", null));
			Assert.True(GameServer.Instance.IsConnected);
			AssertMainScreen();
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ALaterStartLogsIntoTheStoredAccount()
	{
		using (TestGame game = new TestGame())
		{
			game.StartToMain();
			string playerId = GameData.Instance.PlayerData.PlayerId;

			game.StartToMain();

			Assert.Equal(playerId, GameData.Instance.PlayerData.PlayerId);
			Assert.Single(game.Server.State.Accounts);
			AssertMainScreen();
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ACommandAnsweredWithErrorRestartsTheGameBackToMain()
	{
		using (TestGame game = new TestGame())
		{
			game.StartToMain();
			string name = GameData.Instance.PlayerData.SquadData.Name;

			// The server refuses an empty squad name; the client has already renamed the squad.
			GameServer.Instance.ChangeSquadName(" ", false);

			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.ServerError));
			Assert.Equal(GameServerErrorType.Error, GameServer.Instance.ErrorType);
			Assert.True(game.RunUntil(() => TestGame.InMain));
			Assert.False(GameServer.Instance.Error);
			Assert.Equal(name, GameData.Instance.PlayerData.SquadData.Name);
			AssertMainScreen();
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheErrorScreenRetriesUntilTheServerIsBack()
	{
		using (TestGame game = new TestGame())
		{
			game.StartToMain();
			string playerId = GameData.Instance.PlayerData.PlayerId;
			int httpPort = game.Server.HttpPort;
			int chatPort = game.Server.ChatPort;

			// The server can't be reached: a command leads to the error screen, whose countdown restarts the game at
			// once; that login fails too and the error screen shows again.
			game.Server.Stop();
			GameServer.Instance.ChangeSquadName("Renamed", false);
			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.LoginFailed));
			Assert.Equal(LoginStatus.Error, TestGame.Logic.LoginFailedReason);
			game.Settle();
			ServerErrorScreen screen = TestGame.Gui<ServerErrorScreen>("ServerError");

			// The server is back with the same accounts: Retry logs in to the main screen.
			game.Server.Settings.HttpPort = httpPort;
			game.Server.Settings.ChatPort = chatPort;
			game.Server.Start();
			Assert.True(game.RunUntil(() => screen.button.interactable));
			TestGame.Tap(screen.button);
			Assert.True(game.RunUntil(() => TestGame.InMain));
			Assert.Equal(playerId, GameData.Instance.PlayerData.PlayerId);
			AssertMainScreen();
			Assert.Empty(game.Exceptions);
		}
	}
}
