/*
 * Drives the game's battle flows from the player's side with taps and frame runs, then checks the
 * client's data, the shown screens and the test server's stored player JSON against each other.
 * The helpers chain into a path: OpenCampaign or OpenDungeons opens a stage's party screen, Fight
 * starts the battle, AutoPlay or PlayByTaps plays it, WaitForResult reaches the result screen, and
 * Continue goes through level-ups and prizes. WinDungeonStage and WinToTheTeam are internal so
 * other test classes can reuse them. Each test makes its own TestGame, starts past the tutorial,
 * closes popups, and ends by asserting that no exceptions were recorded.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The battle jobs from the main screen: a campaign stage from the world map to the result screen (replay, next
// level), a lost battle with its revive popup, surrender, a special dungeon stage, a hero against the dummy, and the
// quest battle the game can start.
[Collection("Engine")]
public class BattlesTests
{
	/// <summary>
	/// Read on every access rather than cached, so each use sees whatever PlayerData GameData holds
	/// at that moment.
	/// </summary>
	private static PlayerData Me
	{
		get { return GameData.Instance.PlayerData; }
	}

	/// <summary>
	/// The server clock that the energy checks pass to GetSinglePlayerEnergy; it is read anew on
	/// each use.
	/// </summary>
	private static int Now
	{
		get { return GameServer.Instance.GetServerTimeNow(); }
	}

	// Campaign stages the player has won, as the server keeps them.
	private static Action<JsonObject> Won(params string[] stages)
	{
		// Replaces the player's singlePlayerProgress with one Battles entry per id, each with
		// WonCount 1. For example, Won("1", "2") stores
		// [{SinglePlayerId:"1",WonCount:1},{SinglePlayerId:"2",WonCount:1}]. Any progress already
		// there is overwritten. The cast to JsonNode lets the entries fill the JsonArray.
		return player => player["singlePlayerProgress"] = new JsonObject { ["Battles"] = new JsonArray(stages.Select(x => (JsonNode)new JsonObject { ["SinglePlayerId"] = x, ["WonCount"] = 1 }).ToArray()) };
	}

	/// <summary>
	/// Expected texts come from the game's own localization, so the assertions do not depend on the
	/// wording.
	/// </summary>
	private static string Localized(string section, string id)
	{
		return GUI3DLocalization.Instance.GetText(section, id);
	}

	// The world map from the team screen, with the campaign's stage list open.
	private static LevelSelector OpenCampaign(TestGame game)
	{
		Tap(Gui<TeamScreen>("Team").mapButton);
		game.Settle();
		CampaignSelectorScreen map = Gui<CampaignSelectorScreen>("CampaignSelector");
		// The first campaign's button; only that campaign's stages are used here.
		Tap(map.campaignButtons[0].button);
		game.Settle();
		// Makes sure the stage list really opened before its items are used.
		Assert.True(map.levelSelector.IsVisible);
		return map.levelSelector;
	}

	// The stage's party screen from the stage list.
	internal static PartySelectorScreen OpenStage(TestGame game, int stage)
	{
		// The stage is an index into the list's items; index 0 is stage "1", as the first test
		// asserts.
		Tap(OpenCampaign(game).scrollList.Items[stage].button);
		game.Settle();
		return Gui<PartySelectorScreen>("PartySelector");
	}

	// Both heroes in the party (the best one is in the first slot already), then the battle button: the battle is
	// created and loads, and the battle screen's autoplay plays it (unless autoPlay is false).
	internal static void Fight(TestGame game, PartySelectorScreen party, bool autoPlay = true)
	{
		// Slot 1 is filled only when it is empty, from the first hero in the list, so a party kept
		// from an earlier battle is left as it is.
		if (party.partySlots[1].Hero == null)
		{
			Tap(party.partySlots[1].addHeroButton);
			Tap(party.playerHeroList.Items[0].button);
		}
		Tap(party.battleButton);
		// The waiting popup is up right after the tap, before any frame runs, so creating the
		// battle is answered later.
		Assert.True(GUI3DPopupManager.Instance.IsShowing("WaitingServer"));
		// Up to 3000 frames for the server's answer and the battle to load.
		Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.PlayingBattle, 3000));
		Assert.False(GUI3DPopupManager.Instance.IsShowing("WaitingServer"));
		// With autoPlay false the battle waits for PlayByTaps.
		if (autoPlay)
			AutoPlay();
	}

	// The battle screen's autoplay button, unless autoplay is on (the pause icon shows) from an earlier battle.
	private static void AutoPlay()
	{
		BattleScreen battle = Gui<BattleScreen>("BattleScreen");
		// The button is tapped only when the pause icon is hidden, that is, when autoplay is off.
		if (!battle.pauseIcon.activeSelf)
			Tap(battle.autoPlayButton.button);
	}

	// Plays the battle to its result by taps only: on each of the player's turns a skill button that hits the other
	// team, then the first enemy's button that shows.
	internal static ResultScreen PlayByTaps(TestGame game)
	{
		BattleScreen battle = Gui<BattleScreen>("BattleScreen");
		Func<bool> ended = () => GUI3DManager.Instance.TransitionManager.CurrentState == "Result";
		// A skill button is sought only when the simulation waits for the player and no steps are
		// processing; otherwise null, so the loop keeps running frames. It must be shown,
		// interactable, usable and aimed at the opponent team.
		Func<BattleSkillButton> skill = () => SimulationView.Instance.Simulation != null && SimulationView.Instance.Simulation.NeedsEntityPlayerInput && !SimulationView.Instance.ProcessingSteps
			? battle.skillButtons.FirstOrDefault(x => x.gameObject.activeInHierarchy && x.button.interactable && x.Skill.CanBeUsed && x.Skill.TargetTeam == TurnBattleSimulation.EntitySkillTargetTeam.OpponentTeam)
			: null;
		// Includes inactive enemy buttons and then appends the boss button last, so the first
		// shown regular enemy is chosen before the boss.
		Func<Button> enemy = () => battle.enemyButtonsContainer.GetComponentsInChildren<EntityButtonUI>(true).Append(battle.bossEntityButton).Select(x => x.button).FirstOrDefault(x => x.gameObject.activeInHierarchy);
		int turns = 0;
		// Each turn waits up to 30000 frames for the end or a usable skill. The loop stops on the
		// end, or when that wait runs out.
		while (game.RunUntil(() => ended() || skill() != null, 30000) && !ended())
		{
			// skill() is evaluated again here; the wait above has just seen it non-null.
			Tap(skill().button);
			Assert.True(game.RunUntil(() => enemy() != null, 5), "No enemy's button shows");
			Tap(enemy());
			// Processing steps right after the enemy tap shows the tap took the player's turn.
			Assert.True(SimulationView.Instance.ProcessingSteps);
			turns++;
		}
		// At least one turn proves the battle was played by taps and did not end on its own.
		Assert.True(turns > 0);
		return WaitForResult(game);
	}

	internal static ResultScreen WaitForResult(TestGame game)
	{
		// Waits up to 30000 frames for the transition to the result state; Settle then lets the
		// result screen finish showing.
		Assert.True(game.RunUntil(() => GUI3DManager.Instance.TransitionManager.CurrentState == "Result", 30000));
		game.Settle();
		return Gui<ResultScreen>("Result");
	}

	// The prize screen the reward chest opens (a prize, a rune or a hero), or null.
	private static GenericDataScreen PrizeScreen()
	{
		// Checks the three prize screens in this order and takes the first one that is active.
		GUI3D screen = new[] { GenericPrizeDataScreen.GUI_NAME, GenericRuneDataScreen.GUI_NAME, GenericHeroDataScreen.GUI_NAME }.Select(x => GUI3DManager.Instance.GetActiveGUI(x)).FirstOrDefault(x => x != null);
		return screen != null ? screen.GetComponent<GenericDataScreen>() : null;
	}

	// Continue through the level-up screen and the reward chest with its prizes to the result's buttons; answers
	// whether the level-up screen showed and the name of the last (not rune or hero) prize shown.
	private static (bool levelUp, string prize) Continue(TestGame game, ResultScreen result)
	{
		(bool levelUp, string prize) shown = (false, null);
		// Continue is tapped only after every hero's experience animation has stopped.
		Assert.True(game.RunUntil(() => result.heroProgressGUIs.All(x => !x.IsAnimatingExperience), 3000));
		// Up to 5 continue taps; the loop ends as soon as the prize-shown state is reached.
		for (int i = 0; i < 5 && TestGame.Logic.State != GameState.PostEndGamePrizeShown; i++)
		{
			Tap(result.continueButton);
			game.Settle();
			GUI3D levelUp = GUI3DManager.Instance.GetActiveGUI("LevelUpPopUp");
			if (levelUp != null)
			{
				shown.levelUp = true;
				// A condition that never holds lets the whole 40-frame budget run before the close
				// button is tapped.
				game.RunUntil(() => false, 40);
				Tap(levelUp.GetComponent<LevelUpScreen>().closeButton);
			}
			// The chest can show several prizes; each prize screen is closed in turn until the
			// reward screen is gone.
			while (GUI3DManager.Instance.GetActiveGUI("RewardScreen") != null)
			{
				Assert.True(game.RunUntil(() => PrizeScreen() != null, 300));
				GenericDataScreen prizeScreen = PrizeScreen();
				// Only the plain prize screen has a name text, so rune and hero screens leave the
				// prize as it was and the last plain prize shown is the one reported.
				if (prizeScreen is GenericPrizeDataScreen)
					shown.prize = ((GenericPrizeDataScreen)prizeScreen).prizeNameText.text;
				Tap(prizeScreen.closeButtons[0]);
				game.Settle();
			}
			// The result of this wait is not checked here; the loop condition and the assertion
			// below check the state.
			game.RunUntil(() => TestGame.Logic.State == GameState.PostEndGamePrizeShown, 200);
		}
		Assert.Equal(GameState.PostEndGamePrizeShown, TestGame.Logic.State);
		return shown;
	}

	// The special dungeons screen: Team › map › dungeon button.
	private static SpecialDungeonsScreen OpenDungeons(TestGame game)
	{
		Tap(Gui<TeamScreen>("Team").mapButton);
		game.Settle();
		Tap(Gui<CampaignSelectorScreen>("CampaignSelector").dungeonButton.button);
		game.Settle();
		return Gui<SpecialDungeonsScreen>("SpecialDungeons");
	}

	// Wins a stage of the special dungeon (the dungeons screen › stage › party › battle), goes through its prizes and
	// back to the team screen.
	internal static void WinDungeonStage(TestGame game, int stage)
	{
		Tap(OpenDungeons(game).specialDungeonStageScrollList.Items[stage].button);
		game.Settle();
		Fight(game, Gui<PartySelectorScreen>("PartySelector"));
		WinToTheTeam(game);
	}

	// The battle being played ends in a win; its prizes are gone through and the result's team button is tapped.
	internal static void WinToTheTeam(TestGame game)
	{
		ResultScreen result = WaitForResult(game);
		// The battle must be won before its prizes are gone through.
		Assert.Equal(BattleResultDataType.PlayerWon, TestGame.Logic.BattleMode.BattleData.result.result);
		Continue(game, result);
		Tap(result.teamButton);
		game.Settle();
	}

	[Fact]
	public void WinACampaignStageAndCollectItsRewards()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			game.ClosePopups();
			// Gold and energy before the battle, to compare after it.
			int gold = Me.Gold;
			int energy = Me.GetSinglePlayerEnergy(Now);

			LevelSelector stages = OpenCampaign(game);
			// A new player sees three stages, with only the first one open.
			Assert.Equal(new[] { "1", "2", "3" }, stages.scrollList.DataItems.Select(x => x.Id));
			Assert.Equal(new[] { true, false, false }, stages.scrollList.Items.Select(x => x.button.interactable));
			Tap(stages.scrollList.Items[0].button);
			game.Settle();
			// No autoplay, so PlayByTaps plays this battle.
			Fight(game, Gui<PartySelectorScreen>("PartySelector"), false);
			// A model without a hips bone: the hip effects follow the hero itself.
			Assert.All(SimulationView.Instance.EntityViews, x => Assert.Same(x.transform, x.Info.hipEffects.parent));

			// The stage's 5 energy are already spent once the battle has been created.
			Assert.Equal(energy - 5, Me.GetSinglePlayerEnergy(Now));
			Assert.Equal("Map1", TestGame.Logic.BattleMode.MapId);
			Assert.True(SceneManager.GetSceneByName("Map1").isLoaded);
			ResultScreen result = PlayByTaps(game);

			UpdateBattleDataResultResponse rewards = TestGame.Logic.BattleMode.UpdateBattleResultResponse;
			Assert.Equal(BattleResultDataType.PlayerWon, TestGame.Logic.BattleMode.BattleData.result.result);
			Assert.Equal("Victory", result.resultLayout.ActiveLayoutId);
			// The won gold may be anywhere in 80..120, so the exact total is read from the
			// response and compared with the result text and the player's gold.
			Assert.InRange(rewards.GetTotalWonGold(), 80, 120);
			Assert.Equal(rewards.GetTotalWonGold().ToString(), result.goldWon.text);
			Assert.Equal(gold + rewards.GetTotalWonGold(), Me.Gold);
			// The player gets 5 xp, and each of the two heroes gets 50.
			Assert.Equal(5, Me.XP);
			Assert.Equal(new[] { 50, 50 }, Me.SquadData.Heroes.Select(x => x.Xp));
			Assert.True(Me.SinglePlayerProgress.GetWon("1"));
			Assert.Equal(1, Me.Stats.SinglePlayerMatchesWon);
			Continue(game, result);
			Assert.True(result.nextLevelButton.interactable);

			// The server gave the same.
			lock (game.Server.State.Sync)
			{
				// The server's data is read under its state's lock, as every server check in these
				// tests is.
				JsonObject player = game.ServerPlayer();
				Assert.Equal(Me.Gold, (int)player["gold"]);
				Assert.Equal(5, (int)player["xp"]);
				Assert.Equal(energy - 5, (int)player["energySinglePlayer"]);
				Assert.Equal(50, (int)player["squadData"]["heroes"][0]["xp"]);
				Assert.Equal("1", (string)player["singlePlayerProgress"]["Battles"][0]["SinglePlayerId"]);
			}
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ReplayAStageThenGoToTheNextOneAfterALevelUp()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			game.ClosePopups();
			// Wins stage "1" by autoplay, then replays it.
			Fight(game, OpenStage(game, 0));
			ResultScreen result = WaitForResult(game);
			Continue(game, result);

			Tap(result.replayButton);
			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.PlayingBattle, 3000));
			// The replay is the same stage "1".
			Assert.Equal("1", ((GameBattleModeSinglePlayer)TestGame.Logic.BattleMode).SinglePlayerParameters.Id);
			AutoPlay();
			result = WaitForResult(game);

			// The second win's 5 xp make level 1.
			Assert.Equal(new[] { 1 }, TestGame.Logic.BattleMode.UpdateBattleResultResponse.playerLevelUps.Select(x => x.level));
			Assert.Equal(1, Me.Level);
			// After the level-up the energy is at its maximum, on the client and on the server
			// alike.
			Assert.Equal(Me.GetMaxEnergy(), Me.GetSinglePlayerEnergy(Now));
			lock (game.Server.State.Sync)
				Assert.Equal(Me.GetMaxEnergy(), (int)game.ServerPlayer()["energySinglePlayer"]);
			// Continue reports that the level-up screen showed.
			Assert.True(Continue(game, result).levelUp);

			Tap(result.nextLevelButton);
			game.Settle();
			PartySelectorScreen party = Gui<PartySelectorScreen>("PartySelector");
			Assert.Equal(MainSubState.CampaignSelector, TestGame.Logic.MainSubState);
			// Next level opens the party screen for stage "2".
			Assert.Equal(Localized("SinglePlayer", "2_NAME"), party.battleTitleText.text);
			// Back to the world map (not to the result), and by its team button to the team screen.
			game.TapBack("PartySelector");
			Assert.Equal("CampaignSelector", GUI3DManager.Instance.TransitionManager.CurrentState);
			Tap(Gui<CampaignSelectorScreen>("CampaignSelector").teamButton);
			game.Settle();
			Assert.Equal("Team", GUI3DManager.Instance.TransitionManager.CurrentState);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void LoseAStageAndDeclineTheRevive()
	{
		using (TestGame game = new TestGame())
		{
			// Stages "1" and "2" are won, so index 2 (stage "3") is open.
			game.StartPastTutorial(Won("1", "2"));
			game.ClosePopups();
			int gold = Me.Gold;
			// Two defeats in one launch: each shows the revive popup.
			for (int lost = 1; lost <= 2; lost++)
			{
				Fight(game, OpenStage(game, 2));

				Assert.True(game.RunUntil(() => GUI3DPopupManager.Instance.IsShowing("RevivePopup"), 30000));
				// Closing the revive popup declines the revive, and the battle goes on to its
				// result.
				Tap(GUI3DPopupManager.Instance.GetShowingPopup("RevivePopup").CloseButton);
				ResultScreen result = WaitForResult(game);

				Assert.Equal(BattleResultDataType.EnemyWon, TestGame.Logic.BattleMode.BattleData.result.result);
				Assert.Equal("Defeat", result.resultLayout.ActiveLayoutId);
				// A defeat gives no gold, no xp and no win; the loss count goes up by one each
				// round, to 1 and then 2.
				Assert.Equal(gold, Me.Gold);
				Assert.Equal(0, Me.XP);
				Assert.False(Me.SinglePlayerProgress.GetWon("3"));
				Assert.Equal(lost, Me.Stats.SinglePlayerMatchesLost);
				Continue(game, result);
				Tap(result.teamButton);
				game.Settle();
				Assert.Equal(MainSubState.Team, TestGame.Logic.MainSubState);
			}
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ReviveWithGemsPaysTheGemsOnBothSides()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(Won("1", "2"));
			game.ClosePopups();
			int gems = Me.Gems;
			Fight(game, OpenStage(game, 2));

			Assert.True(game.RunUntil(() => GUI3DPopupManager.Instance.IsShowing("RevivePopup"), 30000));
			RevivePopup revive = GUI3DPopupManager.Instance.GetShowingPopup("RevivePopup").GetComponent<RevivePopup>();
			// The popup shows the revive's gem cost; the ad button is not interactable.
			Assert.Equal(GameConstants.ReviveCostGems.ToString(), revive.reviveCostText.text);
			Assert.False(revive.reviveAdButton.interactable);
			Tap(revive.reviveGemsButton);

			// The gems are taken on the client at the tap, before the battle's result.
			Assert.Equal(gems - GameConstants.ReviveCostGems, Me.Gems);
			WaitForResult(game);
			// The revive is kept in the battle's data as a user event, and the server's gems
			// agree.
			Assert.True(TestGame.Logic.BattleMode.BattleData.HasUserEventsOfType(BattleUserEventType.Revive));
			lock (game.Server.State.Sync)
				Assert.Equal(Me.Gems, (int)game.ServerPlayer()["gems"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ARevivePopupWithoutTheGemsOffersNoRevive()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(player =>
			{
				Won("1", "2")(player);
				// With only 3 gems the gems button must not be interactable.
				player["gems"] = 3;
			});
			game.ClosePopups();
			Fight(game, OpenStage(game, 2));

			Assert.True(game.RunUntil(() => GUI3DPopupManager.Instance.IsShowing("RevivePopup"), 30000));
			Assert.False(GUI3DPopupManager.Instance.GetShowingPopup("RevivePopup").GetComponent<RevivePopup>().reviveGemsButton.interactable);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void SurrenderFromTheBattleSettings()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			game.ClosePopups();
			Fight(game, OpenStage(game, 0));
			// Kept to find this battle in the server's state after the surrender.
			string battleId = TestGame.Logic.BattleMode.BattleData.battleId;

			Tap(Gui<BattleScreen>("BattleScreen").settingsButton);
			game.Settle();
			BattleSettingsScreen settings = Gui<BattleSettingsScreen>("BattleSettings");
			// Selects the third tab, then taps the quit tab's yes button.
			settings.tabs[2].toggle.isOn = true;
			Tap(((BattleSettingsQuitTab)settings.tabs[2]).yesButton);
			game.Settle();

			// The player is back on the team screen; the stage is not won and no match counts as
			// played.
			Assert.Equal(GameState.Main, TestGame.Logic.State);
			Assert.Equal("Team", GUI3DManager.Instance.TransitionManager.CurrentState);
			Assert.False(Me.SinglePlayerProgress.GetWon("1"));
			Assert.Equal(0, Me.Stats.SinglePlayerMatchesPlayed);
			lock (game.Server.State.Sync)
			{
				// The server marks the battle finished, records no played count and records the
				// spent energy as used.
				Assert.True(game.Server.State.Battles[battleId].Finished);
				// Not counted as played; its energy is spent all the same.
				Assert.Null(game.ServerPlayer()["stats"]["sp"]);
				Assert.Equal(Me.Stats.SinglePlayerEnergyUsed, (int)game.ServerPlayer()["stats"]["es"]);
			}
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void WinASpecialDungeonStage()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			game.ClosePopups();
			int gold = Me.Gold;
			int energy = Me.GetSinglePlayerEnergy(Now);

			SpecialDungeonsScreen dungeons = OpenDungeons(game);
			Assert.Equal("Goblin cave", dungeons.specialDungeonScrollList.Items[0].DataItem.dungeonData.DungeonName);
			// The dungeon has two stages, and only the first one is open.
			Assert.Equal(new[] { true, false }, dungeons.specialDungeonStageScrollList.Items.Select(x => x.button.interactable));
			Tap(dungeons.specialDungeonStageScrollList.Items[0].button);
			game.Settle();
			Fight(game, Gui<PartySelectorScreen>("PartySelector"));
			// A dungeon stage costs 3 energy.
			Assert.Equal(energy - 3, Me.GetSinglePlayerEnergy(Now));
			ResultScreen result = WaitForResult(game);

			// The stage's prizes: its gold, and a scroll shown from the reward chest.
			Assert.Equal(BattleResultDataType.PlayerWon, TestGame.Logic.BattleMode.BattleData.result.result);
			// The stage gives 200 gold and one common scroll; Continue shows the scroll's
			// localized name as the last prize.
			Assert.Equal(gold + 200, Me.Gold);
			Assert.Equal(1, Me.Inventory.GetScrollsAmount("common-scroll"));
			Assert.Equal(Localized("Prizes", "COMMON-SCROLL_NAME"), Continue(game, result).prize);
			Assert.True(Me.DungeonProgressData.GetStageWon(1, 0));
			// After the win stage 1 is unlocked and stage 0 no longer is.
			Assert.True(GameData.Instance.ActiveDungeonsData[0].Stages[1].Unlocked);
			Assert.False(GameData.Instance.ActiveDungeonsData[0].Stages[0].Unlocked);
			Assert.Equal(1, Me.Stats.DungeonMatchesWon);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(Me.Gold, (int)game.ServerPlayer()["gold"]);
				Assert.Equal(1, (int)game.ServerPlayer()["dungeonProgressData"]["Battles"][0]["StagesWon"]);
			}
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TryAHeroAgainstTheDummy()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			game.ClosePopups();
			int gold = Me.Gold;
			// The server's battle count before the test battle, to show that none is added.
			int commands = game.Server.State.Battles.Count;
			// The team's hero with id 1, whose info screen has the test-in-battle button.
			Tap(Gui<TeamScreen>("Team").heroList.HeroesButtons.Single(x => x.Hero.Id == 1).button);
			game.Settle();
			Tap(Gui<TeamHeroInfoScreen>("TeamHeroInfo").testInBattleButton);

			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.PlayingBattle, 3000));
			GameBattleModeDummy dummy = (GameBattleModeDummy)TestGame.Logic.BattleMode;
			Assert.True(SceneManager.GetSceneByName("ParkingLot").isLoaded);
			// One player hero against a single wave of one dummy.
			Assert.Equal("paladin", dummy.BattleData.playerSquadData.Heroes.Single().AvatarId);
			Assert.Equal("dummy-blue", dummy.EnemyHeroesWaves.Single().Single().AvatarId);
			AutoPlay();
			WaitForResult(game);

			Assert.Equal(BattleResultDataType.PlayerWon, dummy.BattleData.result.result);
			// The test battle changes nothing: no gold, no hero xp, no server battle.
			Assert.Equal(gold, Me.Gold);
			Assert.Equal(0, Me.SquadData.GetHeroById(1).Xp);
			Assert.Equal(commands, game.Server.State.Battles.Count);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void PlayTheActiveQuestBattle()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			game.ClosePopups();
			int gold = Me.Gold;
			QuestData quest = GameData.Instance.ActiveQuest;
			Assert.Equal(QuestType.Crusade, quest.Template.QuestType);
			Assert.True(quest.IsActive(Now));

			// No screen of the game starts a quest battle: its mode is made as a quest screen would.
			GameBattleModeQuest mode = new GameBattleModeQuest();
			// Its callback hands the created battle to the game logic to play, as a quest screen
			// would.
			mode.Create(quest, QuestDifficultyType.Easy, Me.SquadData.Heroes.Take(2).ToList(), null, false, (res, battle) => TestGame.Logic.PlayBattleMode(battle));
			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.PlayingBattle, 3000));
			AutoPlay();
			WaitForResult(game);

			// The quest's battle has no enemies in the game, so it is won at once.
			Assert.Equal(BattleResultDataType.PlayerWon, mode.BattleData.result.result);
			// The quest win is counted once for the easy difficulty, on the client and on the
			// server, and gives 100 gold.
			Assert.Equal(1, Me.QuestProgress.GetWonCount(quest.Id, QuestDifficultyType.Easy));
			Assert.Equal(gold + 100, Me.Gold);
			lock (game.Server.State.Sync)
				Assert.Equal(1, (int)game.ServerPlayer()["questProgress"]["WonCount"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheBattleButtonWantsAHeroAndTheEnergy()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(player =>
			{
				// 4 energy stamped with the current time, so the player has 4 right now.
				player["energySinglePlayer"] = 4;
				player["energySinglePlayerTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			});
			game.ClosePopups();
			PartySelectorScreen party = OpenStage(game, 0);
			// The third slot offers no add button.
			Assert.False(party.partySlots[2].addHeroButton.gameObject.activeInHierarchy);
			// Emptying the first slot leaves the party without the heroes the battle button needs.
			Tap(party.partySlots[0].removeHeroButton);
			Tap(party.battleButton);
			Assert.Equal("Not enough player heroes", GUI3DPopupManager.Instance.GetShowingPopup("MessagePopup").Body.text);
			// Closes the message popup before the party is filled again.
			GUI3DPopupManager.Instance.CurrentPopup.Close(PopupResult.Yes, true);

			Tap(party.partySlots[0].addHeroButton);
			Tap(party.playerHeroList.Items[0].button);
			Tap(party.battleButton);
			game.Settle();
			// With a hero but only 4 energy, the battle button opens the currency popup instead.
			// The party screen stays, and no battle is created on the server.
			Assert.True(GUI3DPopupManager.Instance.IsShowing("GetCurrencyPopUp"));
			Assert.Equal("PartySelector", GUI3DManager.Instance.TransitionManager.CurrentState);
			Assert.Empty(game.Server.State.Battles);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheServerRefusesALockedStageTooManyHeroesAndTooLittleEnergy()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			game.ClosePopups();
			SinglePlayerMasterList stages = MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance;
			int energy = Me.GetSinglePlayerEnergy(Now);
			// Each result stays null until its callback answers, so the wait below can tell when
			// all three have answered.
			bool? locked = null;
			bool? crowded = null;
			bool? unpaid = null;

			// The server keeps the energy: 4 there pays for no stage of 5, whatever the client shows.
			lock (game.Server.State.Sync)
			{
				// The energy is changed only on the server, so the client still shows its own
				// value.
				game.ServerPlayer()["energySinglePlayer"] = 4;
				game.ServerPlayer()["energySinglePlayerTime"] = Now;
			}

			// Stage "2" while stage "1" is not yet won.
			GameServer.Instance.CreateSinglePlayerBattle(stages.GetEntryById("2"), Me.SquadData.Heroes, null, false, Now, (res, battle) => locked = res);
			// Three heroes, the first one twice.
			GameServer.Instance.CreateSinglePlayerBattle(stages.GetEntryById("1"), new[] { Me.SquadData.Heroes[0], Me.SquadData.Heroes[1], Me.SquadData.Heroes[0] }.ToList(), null, false, Now, (res, battle) => crowded = res);
			// A valid party and stage, but the server has only 4 energy.
			GameServer.Instance.CreateSinglePlayerBattle(stages.GetEntryById("1"), Me.SquadData.Heroes, null, false, Now, (res, battle) => unpaid = res);
			Assert.True(game.RunUntil(() => locked.HasValue && crowded.HasValue && unpaid.HasValue));

			Assert.False(locked.Value);
			Assert.False(crowded.Value);
			Assert.False(unpaid.Value);
			// Refused requests spend nothing on either side and create no battle.
			Assert.Equal(4, (int)game.ServerPlayer()["energySinglePlayer"]);
			Assert.Equal(energy, Me.GetSinglePlayerEnergy(Now));
			Assert.Empty(game.Server.State.Battles);
			Assert.Empty(game.Exceptions);
		}
	}
}
