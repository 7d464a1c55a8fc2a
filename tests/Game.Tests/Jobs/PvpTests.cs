/*
 * Plays the arena through the client's screens against a SecondPlayer account on the server the
 * test holds, then checks both the client's PlayerData and the server's stored player. The helpers
 * chain the usual path: the team screen's PvP button opens the arena, and attack opens the
 * opponent selector. A picked opponent opens the find-opponent screen, and attack then fight
 * starts the battle. The stored players are changed inside the state's Sync lock, and Settle runs
 * the game after taps before the next step. Every test ends by expecting no recorded exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using StandInServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The PvP arena jobs from the main screen against a second player the servers know: find an opponent and attack,
// the defense squad, the leaderboard, the battle history, the weekly season and its rewards.
[Collection("Engine")]
public class PvpTests
{
	// The second player, with the honor points it starts with.
	private static SecondPlayer NewRival(TestGame game, int honorPoints)
	{
		// The rival is created on the same server, and then its stored honorPoints is overwritten,
		// so the leaderboard and honor deltas start from a known value.
		SecondPlayer rival = new SecondPlayer(game.Server, "Rival");
		Change(game.Server, rival.PlayerId, player => player["honorPoints"] = honorPoints);
		return rival;
	}

	// Changes a player's data as the server keeps it.
	private static void Change(Server server, string playerId, Action<JsonObject> change)
	{
		// The player JSON is the server's own object, so it is changed under the state's Sync
		// lock.
		lock (server.State.Sync)
			change(server.State.FindAccount(playerId).Player);
	}

	private static int Number(GUI3DText text)
	{
		// Reward texts are expected to be plain integers; any other text throws here.
		return int.Parse(text.text);
	}

	// The arena, reached by the team screen's PvP button.
	private static PvpArenaScreen OpenArena(TestGame game)
	{
		Tap(Gui<TeamScreen>("Team").pvpButton);
		game.Settle();
		return Gui<PvpArenaScreen>("PvpArena");
	}

	// The arena's attack button, then the opponent picked from the selector popup's list.
	// A player past the first tutorial at the arena's defense squad.
	private static PvpDefensesScreen OpenDefenses(TestGame game)
	{
		game.StartPastTutorial();
		game.ClosePopups();
		Tap(OpenArena(game).defenseButton);
		game.Settle();
		return Gui<PvpDefensesScreen>("PvpDefenses");
	}

	private static PvpFindOpponentScreen FindOpponent(TestGame game, string opponentId)
	{
		Tap(OpenArena(game).attackButton);
		game.Settle();
		PvpFindOpponentSelectorPopup popup = Gui<PvpFindOpponentSelectorPopup>("PvpFindOpponentSelectorPopup");
		// Single fails if the opponent is missing from the offered rows or is offered twice.
		Tap(popup.findOpponentResultList.Items.Single(x => x.DataItem.playerId == opponentId).button);
		game.Settle();
		return Gui<PvpFindOpponentScreen>("PvpFindOpponent");
	}

	// Fills the player's slots with every hero of the squad, each picked from the hero list.
	private static void AddHeroes(TestGame game, PvpFindOpponentScreen screen)
	{
		// The loop runs once per squad hero and always takes the list's first row. Settle runs
		// once, after every slot is filled.
		for (int i = 0; i < GameData.Instance.PlayerData.SquadData.Heroes.Count; i++)
		{
			Tap(screen.playerSlots[i].addHeroButton);
			Tap(screen.playerHeroList.Items[0].button);
		}
		game.Settle();
	}

	// Attack, then fight: the battle is created and loads.
	private static void Fight(TestGame game, PvpFindOpponentScreen screen)
	{
		Tap(screen.attackButton);
		Tap(screen.fightButton);
		// Both buttons are tapped with no settling between them. The helper then waits up to 3000
		// for the battle state and the BattleScreen.
		Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.PlayingBattle && GUI3DManager.Instance.GetActiveGUI("BattleScreen") != null, 3000));
	}

	private static void WaitForResult(TestGame game)
	{
		// The limit, 30000, is ten times the one for loading the battle.
		Assert.True(game.RunUntil(() => GUI3DManager.Instance.TransitionManager.CurrentState == "Result", 30000));
	}

	[Fact]
	public void FindAnOpponentAndWinTheArenaBattle()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer rival = NewRival(game, 100))
		{
			// The rival's paladin defends against the player's paladin of level 5: both heal, and the battle ends.
			Change(game.Server, rival.PlayerId, player => player["squadData"]["heroes"] = new JsonArray(new JsonObject { ["id"] = 1, ["avatarId"] = "paladin", ["level"] = 0, ["xp"] = 0, ["quality"] = 0 }));
			game.StartPastTutorial(player => player["squadData"]["heroes"][0]["level"] = 5);
			game.ClosePopups();
			PlayerData me = GameData.Instance.PlayerData;
			int gold = me.Gold;
			int pvpCurrency = me.PvpCurrency;
			// Gold, currency and energy are captured before the battle, so the rewards and the
			// cost can be checked as differences.
			int energy = me.GetMultiplayerEnergy(GameServer.Instance.GetServerTimeNow());

			PvpFindOpponentScreen screen = FindOpponent(game, rival.PlayerId);
			Assert.Equal("Rival", screen.opponentNameText.text);
			Assert.Equal("paladin", screen.opponentSlots[0].Hero.AvatarId);
			int rewardGold = Number(screen.rewardGoldText);
			int rewardPvpCurrency = Number(screen.rewardPvpCurrencyText);
			int rewardHonor = Number(screen.rewardHonorPointsText);
			Tap(screen.playerSlots[0].addHeroButton);
			// Only hero 1 is placed, so the battle's squad is that one paladin.
			Tap(screen.playerHeroList.Items.Single(x => x.DataItem.Id == 1).button);
			Fight(game, screen);
			Assert.Equal(new[] { "paladin" }, TestGame.Logic.BattleMode.BattleData.playerSquadData.Heroes.Select(x => x.AvatarId));

			MultiplayerBattleData battle = (MultiplayerBattleData)TestGame.Logic.BattleMode.BattleData;
			Assert.Equal("Arena", TestGame.Logic.BattleMode.MapId);
			Assert.True(SceneManager.GetSceneByName("Arena").isLoaded);
			Assert.Equal(rival.PlayerId, battle.EnemyPlayerId);
			// Starting the battle spent one unit of multiplayer energy.
			Assert.Equal(energy - 1, me.GetMultiplayerEnergy(GameServer.Instance.GetServerTimeNow()));
			// Auto play lets the battle finish without further taps.
			Tap(Gui<BattleScreen>("BattleScreen").autoPlayButton.button);
			WaitForResult(game);

			// What the screen promised for a win is what the server gave.
			Assert.Equal(BattleResultDataType.PlayerWon, battle.result.result);
			Assert.Equal(rewardHonor, TestGame.Logic.BattleMode.UpdateBattleResultResponse.honorPointsDelta);
			// The player's honor equals the delta, so it started from zero. The rival's stored
			// honor drops from 100 by the same amount, and the server's gold and currency match
			// the client's.
			Assert.Equal(rewardHonor, me.HonorPoints);
			Assert.Equal(gold + rewardGold, me.Gold);
			Assert.Equal(pvpCurrency + rewardPvpCurrency, me.PvpCurrency);
			Assert.Equal(1, me.Stats.MultiplayerMatchesWon);
			Assert.Equal(rewardHonor.ToString(), Gui<ResultScreen>("Result").honorPointsWon.text);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(100 - rewardHonor, (int)game.Server.State.FindAccount(rival.PlayerId).Player["honorPoints"]);
				Assert.Equal(me.Gold, (int)game.ServerPlayer()["gold"]);
				Assert.Equal(me.PvpCurrency, (int)game.ServerPlayer()["pvpCurrency"]);
			}
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void SetTheDefenseSquad()
	{
		using (TestGame game = new TestGame())
		{
			PvpDefensesScreen screen = OpenDefenses(game);
			// Until the player sets one, the squad's first heroes defend.
			Assert.Equal(new[] { 1, 2 }, screen.partySlots.Where(x => x.Hero != null).Select(x => x.Hero.Id));

			// Removing hero 1 leaves only hero 2. The squad is saved when Back leaves the screen,
			// and the server's DefenseHeroIds then holds [2].
			Tap(screen.partySlots[0].removeHeroButton);
			Tap(screen.backButton);
			game.Settle();

			Assert.Equal("PvpArena", GUI3DManager.Instance.TransitionManager.CurrentState);
			Assert.Equal(new List<int> { 2 }, game.Server.State.Pvp.DefenseHeroIds[GameData.Instance.PlayerData.PlayerId]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheDefenseKeepsAtLeastOneHero()
	{
		using (TestGame game = new TestGame())
		{
			PvpDefensesScreen screen = OpenDefenses(game);
			// With both heroes removed, Back is refused: a MessagePopup shows, the screen stays,
			// and the server keeps no defense entry for the player.
			Tap(screen.partySlots[0].removeHeroButton);
			Tap(screen.partySlots[1].removeHeroButton);
			Tap(screen.backButton);
			game.Settle();

			Assert.True(GUI3DPopupManager.Instance.IsShowing("MessagePopup"));
			Assert.Equal("PvpDefenses", GUI3DManager.Instance.TransitionManager.CurrentState);
			Assert.False(game.Server.State.Pvp.DefenseHeroIds.ContainsKey(GameData.Instance.PlayerData.PlayerId));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheLeaderboardAndMyPosition()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer rival = NewRival(game, 100))
		{
			// The player's 40 honor against the rival's 100 puts the player second. The profile
			// tab and the leaderboard tab both show 2 and 40.
			game.StartPastTutorial(player => player["honorPoints"] = 40);
			game.ClosePopups();

			Tap(Gui<TopBar>("TopBar").settingsButton);
			game.Settle();
			GameSettingsProfileTab profile = (GameSettingsProfileTab)Gui<GameSettingsScreen>("GameSettings").tabs[0];
			Assert.Equal("2", profile.arenaRankText.text);
			Assert.Equal("40", profile.trophiesText.text);
			game.ClosePopups();

			PvpLeaderboardTab tab = (PvpLeaderboardTab)OpenArena(game).tabs[0];
			// Rows come highest score first, and the player's row is named by its squad name.
			Assert.Equal(new[] { "Rival", GameData.Instance.PlayerData.SquadData.Name }, tab.leaderboardScrollList.Items.Select(x => x.DataItem.PlayerName));
			Assert.Equal(new[] { 100, 40 }, tab.leaderboardScrollList.Items.Select(x => x.DataItem.Score));
			Assert.Equal("2", tab.yourPositionText.text);
			Assert.Equal("40", tab.yourHonorPointsText.text);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheBattleHistoryShowsAnAttackOnMyDefense()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer rival = NewRival(game, 0))
		{
			game.StartToMain();
			// The honor is changed on the server after the client has started; the client's
			// HonorPoints is checked only after the restart below.
			Change(game.Server, GameData.Instance.PlayerData.PlayerId, player => player["honorPoints"] = 50);
			// The rival attacks the player's defense and wins.
			JsonObject data = (JsonObject)JsonNode.Parse((string)rival.Command("battle_data_create", new JsonObject { ["opponentId"] = GameData.Instance.PlayerData.PlayerId, ["playerHeroes"] = "1;2", ["battleTime"] = ServerState.Now() })["data"]);
			rival.Command("battle_data_update_result", new JsonObject { ["battleId"] = (string)data["battleId"], ["battleResult"] = "{\"result\":1}", ["battleUserEvents"] = "[]" });
			// Starting again reloads the player, bringing in the new honor and the battle the
			// rival recorded.
			game.StartPastTutorial(started: true);
			game.ClosePopups();

			PvpArenaScreen arena = OpenArena(game);
			// Turning on the second tab's toggle switches the arena to the battle history.
			arena.tabs[1].toggle.isOn = true;
			game.Settle();
			PvpBattleHistoryGUI entry = ((PvpBattleHistoryTab)arena.tabs[1]).battleHistoryScrollList.Items.Single();
			Assert.Equal("Rival", entry.enemyPlayerNameText.text);
			Assert.True(entry.defeatContainer.activeSelf);
			Assert.False(entry.victoryContainer.activeSelf);
			// The entry's enemyDeltaHonorPoints is negative and equals the player's change from
			// 50.
			Assert.Equal(50 + entry.DataItem.enemyDeltaHonorPoints, GameData.Instance.PlayerData.HonorPoints);
			Assert.True(entry.DataItem.enemyDeltaHonorPoints < 0);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheWeeklySeasonEndsAndItsRewardIsClaimedFromTheTeamScreen()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer rival = NewRival(game, 100))
		{
			// With 150 honor against the rival's 100, the player ends the week first, which is why
			// the prize checked below is the one at position 0.
			game.StartPastTutorial(player => player["honorPoints"] = 150);
			game.ClosePopups();
			PlayerData me = GameData.Instance.PlayerData;
			int gems = me.Gems;
			int pvpCurrency = me.PvpCurrency;
			PvpWeeklyData week = GameData.Instance.ActivePvpWeeklyData;

			Tap(OpenArena(game).rewardsButton);
			game.Settle();
			PvpWeeklyRewardsScreen screen = Gui<PvpWeeklyRewardsScreen>("PvpWeeklyRewards");
			Assert.Equal(MasterList<PvpWeeklyPrizeMasterList, PvpWeeklyPrizeEntry>.Instance.Entries.Count, screen.weeklyRewardsScrollList.GetItemsCount());
			Assert.Equal("150", screen.honorPointsText.text);

			// The server closes the week; the game's clock reaches the end of the week it knows.
			PvpCommands.EndWeek(game.Server.State, game.Server.MasterData, ServerState.Now());
			float step = UnityPlayer.FrameStep;
			// For a single frame, FrameStep is set to the time left in the known week plus one,
			// then restored. This moves the client's clock past week.EndTime in one jump.
			UnityPlayer.FrameStep = week.EndTime - GameServer.Instance.GetServerTimeNow() + 1;
			UnityPlayer.RunFrame();
			UnityPlayer.FrameStep = step;
			// The client is expected to load the next week and a PvpWeeklyReward notification, and
			// the week's end resets honor to 0.
			Assert.True(game.RunUntil(() => GameData.Instance.ActivePvpWeeklyData.Id != week.Id && GameData.Instance.ActivePlayerNotifications.Any(x => x.NotificationType == PlayerNotificationType.PvpWeeklyReward), 1000));
			Assert.Equal(0, me.HonorPoints);

			// Back to the arena, then back to the team screen.
			game.TapBack("PvpWeeklyRewards");
			Assert.Equal("PvpArena", GUI3DManager.Instance.TransitionManager.CurrentState);
			game.TapBack("PvpArena");
			// Leaving the arena for the team screen brings up the reward claim popup.
			Assert.True(game.RunUntil(() => GUI3DPopupManager.Instance.IsShowing("RewardsClaimPopUp"), 1000));
			DropEntry[] prizes = MasterList<DropsMasterList, DropEntry>.Instance.GetEntriesByBagId(MasterList<PvpWeeklyPrizeMasterList, PvpWeeklyPrizeEntry>.Instance.GetEntryByPosition(0).DropBagId);
			// Gems and PvP currency grow by the sums of the matching prizes in the position-0
			// prize's drop bag. The notification is then gone on both the client and the server.
			Assert.Equal(gems + prizes.Where(x => x.ServerPrize.PrizeType == ServerPrizeType.Gems).Sum(x => x.ServerPrize.PrizeAmount), me.Gems);
			Assert.Equal(pvpCurrency + prizes.Where(x => x.ServerPrize.PrizeType == ServerPrizeType.PvpCurrency).Sum(x => x.ServerPrize.PrizeAmount), me.PvpCurrency);
			Assert.DoesNotContain(GameData.Instance.ActivePlayerNotifications, x => x.NotificationType == PlayerNotificationType.PvpWeeklyReward);
			lock (game.Server.State.Sync)
				Assert.DoesNotContain(game.Server.State.Notifications, x => (string)x["playerId"] == me.PlayerId);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ANewOpponentSearchCostsGoldAndIsRefusedWithoutIt()
	{
		using (TestGame game = new TestGame())
		{
			// Gold is set to the cost of one paid search plus 50, enough for exactly one.
			game.StartPastTutorial(player => player["gold"] = GameConstants.PvpFindOpponentCost + 50);
			game.ClosePopups();
			// Alone on the servers, the first search offers nobody; once another player is there, the search of the
			// next start (free again) offers that player.
			Tap(OpenArena(game).attackButton);
			game.Settle();
			Assert.Equal(0, Gui<PvpFindOpponentSelectorPopup>("PvpFindOpponentSelectorPopup").findOpponentResultList.GetItemsCount());
			using SecondPlayer rival = NewRival(game, 0);
			game.StartToMain();
			game.ClosePopups();
			Tap(OpenArena(game).attackButton);
			game.Settle();
			PvpFindOpponentSelectorPopup popup = Gui<PvpFindOpponentSelectorPopup>("PvpFindOpponentSelectorPopup");
			Assert.Equal(1, popup.findOpponentResultList.GetItemsCount());
			// The search that opened the popup took no gold.
			Assert.Equal(GameConstants.PvpFindOpponentCost + 50, GameData.Instance.PlayerData.Gold);

			Tap(popup.nextOpponentsButton);
			game.Settle();
			// The paid search takes PvpFindOpponentCost on the client and the server alike.
			Assert.Equal(50, GameData.Instance.PlayerData.Gold);
			Assert.Equal(50, (int)game.ServerPlayer()["gold"]);

			Tap(popup.nextOpponentsButton);
			game.Settle();
			// With only 50 left, the next search is refused with a MessagePopup, and neither
			// side's gold changes.
			Assert.True(GUI3DPopupManager.Instance.IsShowing("MessagePopup"));
			Assert.Equal(50, GameData.Instance.PlayerData.Gold);
			Assert.Equal(50, (int)game.ServerPlayer()["gold"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void AnAttackNeedsOneOfThePlayersHeroesAndPvpEnergy()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer rival = NewRival(game, 0))
		{
			game.StartPastTutorial();
			game.ClosePopups();
			PvpFindOpponentScreen screen = FindOpponent(game, rival.PlayerId);
			// No hero is placed before attack and fight, so a MessagePopup is expected and the
			// server holds no battle.
			Tap(screen.attackButton);
			Tap(screen.fightButton);
			game.Settle();
			Assert.True(GUI3DPopupManager.Instance.IsShowing("MessagePopup"));
			Assert.Empty(game.Server.State.Battles);
			// With an opponent picked, the screen's back button leaves it for the arena.
			game.ClosePopups();
			game.TapBack("PvpFindOpponent");
			Assert.Equal("PvpArena", GUI3DManager.Instance.TransitionManager.CurrentState);

			// The restart empties multiplayer energy as of the current server time.
			game.StartPastTutorial(player =>
			{
				player["energyMultiplayer"] = 0;
				player["energyMultiplayerTime"] = ServerState.Now();
			}, started: true);
			game.ClosePopups();
			screen = FindOpponent(game, rival.PlayerId);
			Tap(screen.attackButton);
			game.Settle();
			// Without energy, attack alone brings up GetCurrencyPopUp, and the fight button stays
			// hidden.
			Assert.True(GUI3DPopupManager.Instance.IsShowing("GetCurrencyPopUp"));
			Assert.False(screen.fightButton.gameObject.activeSelf);
			Assert.Empty(game.Server.State.Battles);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ASurrenderedAttackGivesTheDefenderHonor()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer rival = NewRival(game, 50))
		{
			game.StartPastTutorial(player => player["honorPoints"] = 50);
			game.ClosePopups();
			PvpFindOpponentScreen screen = FindOpponent(game, rival.PlayerId);
			AddHeroes(game, screen);
			Fight(game, screen);

			Tap(Gui<BattleScreen>("BattleScreen").settingsButton);
			game.Settle();
			BattleSettingsScreen settings = Gui<BattleSettingsScreen>("BattleSettings");
			// The third tab of the battle settings holds the quit confirmation.
			settings.tabs[2].toggle.isOn = true;
			Tap(((BattleSettingsQuitTab)settings.tabs[2]).yesButton);
			// A surrender goes straight back to the main screen.
			Assert.True(game.RunUntil(() => TestGame.InMain && GameServer.Instance.IsIdle));

			// The server holds exactly one PvP battle, stored with the surrender result and the
			// player's negative honor delta.
			JsonObject battle = game.Server.State.Pvp.Battles.Single();
			int delta = (int)battle["playerDeltaHonorPoints"];
			Assert.Equal((int)BattleResultDataType.PlayerSurrender, (int)battle["result"]["result"]);
			Assert.True(delta < 0);
			Assert.Equal(50 + delta, GameData.Instance.PlayerData.HonorPoints);
			// A surrender is expected not to count as a multiplayer match played.
			Assert.Equal(0, GameData.Instance.PlayerData.Stats.MultiplayerMatchesPlayed);
			lock (game.Server.State.Sync)
				Assert.Equal(50 - delta, (int)game.Server.State.FindAccount(rival.PlayerId).Player["honorPoints"]);
			Assert.Empty(game.Exceptions);
		}
	}
}
