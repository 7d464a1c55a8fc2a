using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The hero, rune and squad jobs from the main screen: a player past the first tutorial whose server-kept data holds
// what the job needs (set on the server, then a later start of the game logs in with it), driven through the screens'
// own buttons, toggles and popups.
[Collection("Engine")]
public class HeroesTests
{
	// The player data the server keeps for the test's one account.
	private static JsonObject ServerPlayer(TestGame game)
	{
		return game.Server.State.Accounts.Values.Single().Player;
	}

	private static JsonObject ServerHero(TestGame game, int id)
	{
		return game.Server.State.Accounts.Values.Single().GetHero(id);
	}

	// Starts a new player, changes what the server keeps for it (past the first tutorial, then setUp) and starts the
	// game again, to the team screen.
	private static void StartWith(TestGame game, Action<JsonObject> setUp)
	{
		game.StartToMain();
		lock (game.Server.State.Sync)
		{
			JsonObject player = ServerPlayer(game);
			player["activeTutorialId"] = "";
			player["finishedTutorialIds"] = new JsonArray("TutorialStart");
			setUp(player);
		}
		game.StartToMain();
		Assert.Equal(MainSubState.Team, TestGame.Logic.MainSubState);
		Settle(game);
	}

	private static JsonArray Heroes(JsonObject player)
	{
		return player["squadData"]["heroes"].AsArray();
	}

	private static JsonObject Hero(int id, string avatarId, int quality, int level)
	{
		return new JsonObject { ["id"] = id, ["avatarId"] = avatarId, ["quality"] = quality, ["level"] = level, ["xp"] = 0, ["nameId"] = 2 };
	}

	// Runs until no command waits for the server and no transition runs.
	private static void Settle(TestGame game)
	{
		Assert.True(game.RunUntil(() => GameServer.Instance.IsIdle && !GUI3DManager.Instance.TransitionManager.IsExecutingTransition()));
		game.RunUntil(() => false, 5);
	}

	private static T Gui<T>(string name) where T : Component
	{
		GUI3D gui = GUI3DManager.Instance.GetActiveGUI(name);
		Assert.True(gui != null, name + " is not showing");
		return gui.GetComponent<T>();
	}

	private static GUI3DPopup Popup(string name)
	{
		GUI3DPopup popup = GUI3DPopupManager.Instance.GetShowingPopup(name);
		Assert.True(popup != null, name + " is not showing");
		return popup;
	}

	// Taps a hero of the team screen's list and waits for its info screen.
	private static TeamHeroInfoScreen OpenHero(TestGame game, int heroId)
	{
		TeamScreen team = Gui<TeamScreen>("Team");
		team.heroList.HeroesButtons.Single(b => b.Hero.Id == heroId).button.onClick.Invoke();
		Settle(game);
		TeamHeroInfoScreen info = Gui<TeamHeroInfoScreen>("TeamHeroInfo");
		Assert.Equal(heroId, info.HeroView.Hero.Id);
		return info;
	}

	private static HeroData MyHero(int id)
	{
		return GameData.Instance.PlayerData.SquadData.GetHeroById(id);
	}

	[Fact]
	public void PowerUpSacrificesAHeroForXp()
	{
		using (TestGame game = new TestGame())
		{
			StartWith(game, player => { });
			TeamHeroInfoScreen info = OpenHero(game, 1);
			TeamHeroInfoPowerUpTab tab = (TeamHeroInfoPowerUpTab)info.GetTab(TeamHeroInfoTabIndex.PowerUp);

			tab.heroScrollList.Items.Single(item => item.HeroData.Id == 2).button.onClick.Invoke();
			tab.powerUpButton.onClick.Invoke();
			Popup("PowerUpConfirmationPopup").OkButton.onClick.Invoke();
			Settle(game);

			// The warlock (level 1: 50 sacrifice xp, 100 gold) is gone into the paladin, here and on the server.
			Assert.Null(MyHero(2));
			Assert.Equal(50, MyHero(1).Xp);
			Assert.Equal(900, GameData.Instance.PlayerData.Gold);
			Assert.Equal(50, (int)ServerHero(game, 1)["xp"]);
			Assert.Null(ServerHero(game, 2));
			Assert.Equal(900, (int)ServerPlayer(game)["gold"]);
			Assert.Empty(game.Exceptions);
		}
	}
}
