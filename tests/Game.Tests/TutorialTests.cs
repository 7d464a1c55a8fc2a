using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The tutorial a new player starts in, run by TutorialManager in the game as the host starts it.
[Collection("Engine")]
public class TutorialTests : IDisposable
{
	private string resources;

	// The game's Resources with TutorialScripts.xml replaced by scripts.
	private void UseScripts(string scripts)
	{
		resources = Path.Combine(Path.GetTempPath(), "tutorial-tests-" + Guid.NewGuid().ToString("N"));
		string defaultResources = UnityPlayer.ResourcesFolder;
		foreach (string file in Directory.GetFiles(defaultResources, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(resources, Path.GetRelativePath(defaultResources, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		File.WriteAllText(Path.Combine(resources, "TutorialScripts.xml"), scripts);
		UnityPlayer.ResourcesFolder = resources;
	}

	public void Dispose()
	{
		if (resources != null)
		{
			UnityPlayer.ResourcesFolder = null;
			Directory.Delete(resources, true);
		}
	}

	private static int ServerStep(TestGame game)
	{
		lock (game.Server.State.Sync)
		{
			JsonObject player = game.Server.State.FindAccount(GameData.Instance.PlayerData.PlayerId).Player;
			return (int)player["activeTutorialStep"];
		}
	}

	private static bool WaitingTutorial()
	{
		return TestGame.InMain && TestGame.Logic.MainSubState == MainSubState.WaitingTutorial && TutorialManager.Instance.IsActive;
	}

	[Fact]
	public void ANewPlayerGoesThroughTheFirstBattleToTheMainScreen()
	{
		using (TestGame game = new TestGame())
		{
			game.Start();
			List<string> errors = new List<string>();
			Application.logMessageReceived += (message, stackTrace, type) =>
			{
				if (type == LogType.Error && message.Contains("Tutorial"))
					errors.Add(message);
			};
			Assert.True(game.RunUntil(WaitingTutorial), "The game stopped in " + TestGame.Logic.State);
			// The steps' scripts exist and report their steps as the steps list says.
			Assert.Empty(errors);
			Assert.Equal("TutorialStart", GameData.Instance.PlayerData.ActiveTutorialId);
			Assert.Equal(0, GameData.Instance.PlayerData.ActiveTutorialStep);

			// The step ends once the battle's screen lets the player use the forced skill.
			Assert.True(game.RunUntil(() => ServerStep(game) == 1, 3000));
			Assert.Equal(GameState.PlayingBattle, TestGame.Logic.State);
			Assert.Single(game.Server.State.Battles);
			Assert.Equal(1, GameData.Instance.PlayerData.ActiveTutorialStep);
			// Step 1 waits for the team screen, which the battle has left.
			Assert.True(TutorialManager.Instance.IsActive);

			// Played by taps only: a skill, then an enemy's button.
			BattlesTests.PlayByTaps(game);
			Assert.Equal(BattleResultDataType.PlayerWon, TestGame.Logic.BattleMode.BattleData.result.result);
			GUI3DManager.Instance.GetActiveGUI("Result").GetComponent<ResultScreen>().teamButton.onClick.Invoke();

			// Back on the main screen, step 1 ends the tutorial.
			Assert.True(game.RunUntil(() => GameData.Instance.PlayerData.IsTutorialFinished("TutorialStart") && GameServer.Instance.IsIdle));
			Assert.Equal(MainSubState.Team, TestGame.Logic.MainSubState);
			Assert.False(TutorialManager.Instance.IsActive);
			lock (game.Server.State.Sync)
			{
				Assert.Equal("TutorialStart", (string)game.Server.State.FindAccount(GameData.Instance.PlayerData.PlayerId).Player["finishedTutorialIds"][0]);
			}
			Assert.DoesNotContain(game.Exceptions, x => x.Contains("Tutorial"));

			// The tutorial's end started the first-time offer's timer on the server's clock too, so a later start keeps it.
			game.StartToMain();
			int now = StandInServer.ServerState.Now();
			Assert.InRange(GameData.Instance.PlayerData.firstTimeOfferStartedTimer, now - 60, now);
			Assert.Empty(game.Exceptions);
		}
	}

	// The first step's script replaced by one that waits for a click on a hero; step 1's never ends.
	private const string ClickScripts = @"<TutorialScripts>
	<Script id=""TutorialStartBattle"">
		<Step>
			<Conditions><WaitCameraIdle /></Conditions>
			<Actions><TeamScrollToHeroForRune RuneSlot=""0"" /></Actions>
		</Step>
		<Step>
			<Conditions><WaitClickHeroForRune RuneSlot=""0"" /></Conditions>
		</Step>
	</Script>
	<Script id=""TutorialStartTeam"">
		<Step>
			<Conditions><WaitComicFinished /></Conditions>
		</Step>
	</Script>
</TutorialScripts>";

	[Fact]
	public void AStepWaitsForTheClickItAwaits()
	{
		UseScripts(ClickScripts);
		using (TestGame game = new TestGame())
		{
			game.Start();
			Assert.True(game.RunUntil(WaitingTutorial), "The game stopped in " + TestGame.Logic.State);
			TeamScreen team = GUI3DManager.Instance.GetActiveGUI("Team").GetComponent<TeamScreen>();
			HeroData hero = GameData.Instance.PlayerData.SquadData.Heroes[0];
			Assert.True(game.RunUntil(() => team.heroList.HeroesButtons.Exists(x => x.Hero == hero)));

			game.RunUntil(() => false, 60);
			Assert.Equal(0, GameData.Instance.PlayerData.ActiveTutorialStep);
			Assert.Equal(0, ServerStep(game));

			// A click elsewhere is not the one awaited.
			TutorialEventDispatcher.Dispatch(TutorialEventType.ButtonClick, "ShopBuyButton-1");
			game.RunUntil(() => false, 10);
			Assert.Equal(0, GameData.Instance.PlayerData.ActiveTutorialStep);

			team.heroList.HeroesButtons.Find(x => x.Hero == hero).button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
			Assert.True(game.RunUntil(() => ServerStep(game) == 1));
			Assert.Equal(1, GameData.Instance.PlayerData.ActiveTutorialStep);
			Assert.True(TutorialManager.Instance.IsActive);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void AStepWhoseScriptIsMissingSkipsTheTutorialAndTheGameRestarts()
	{
		UseScripts("<TutorialScripts />");
		using (TestGame game = new TestGame())
		{
			game.Start();
			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.ServerError), "The game stopped in " + TestGame.Logic.State);
			Assert.Equal(GameServerErrorType.Restart, GameServer.Instance.ErrorType);

			Assert.True(game.RunUntil(() => TestGame.InMain && TestGame.Logic.MainSubState == MainSubState.Team));
			Assert.True(GameData.Instance.PlayerData.IsTutorialFinished("TutorialStart"));
			Assert.False(GameData.Instance.PlayerData.IsInTutorial);
			Assert.False(TutorialManager.Instance.IsActive);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ReportStepsFollowOnAcrossStepsAndOnlyTheLastIsFinal()
	{
		TutorialScript script = new TutorialScript { Id = "Reports" };
		script.Steps.Add(new TutorialScript.Step());
		script.Steps[0].Actions.Add(new TutorialActionReportTutorialStep { TutorialStep = 2 });
		script.Steps[0].Actions.Add(new TutorialActionReportTutorialStep { TutorialStep = 3, TutorialStepFinal = true });
		List<string> errors = new List<string>();
		Application.LogCallback log = (message, stackTrace, type) =>
		{
			if (type == LogType.Error)
				errors.Add(message);
		};
		Application.logMessageReceived += log;
		try
		{
			script.ValidateReportTutorialSteps(2, 4, true);
			Assert.Empty(errors);

			// Not the tutorial's last step: no report may be final.
			script.ValidateReportTutorialSteps(2, 4, false);
			Assert.Single(errors);

			errors.Clear();
			script.ValidateReportTutorialSteps(1, 3, true);
			Assert.Equal(2, errors.Count);

			errors.Clear();
			script.ValidateReportTutorialSteps(2, 5, true);
			Assert.Single(errors);
		}
		finally
		{
			Application.logMessageReceived -= log;
		}
	}
}
