/*
 * xUnit tests that start the game through TestGame and check the settings screens, account
 * linking, developer cheats, shard switching, background notifications, hero dialogs and the app
 * rater, both in the client's state and in the accounts held by game.Server. Each test builds its
 * own TestGame in a using block and ends by asserting that game.Exceptions is empty. Controls are
 * reached through the static helpers imported from TestGame (Tap, Gui, Popup). Time is advanced
 * with Settle and RunUntil, which must follow any action whose result arrives later. The direct
 * edits to server accounts below are made while holding a lock on game.Server.State.Sync.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using StandInServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The settings, account, cheats and device jobs from the main screen. The player is past the first tutorial (set on the
// server, then a later start of the game logs in with it); the jobs are driven through the screens' own controls (the
// cheats screen's IMGUI buttons pressed by their labels), and where a control can't be reached (the platform sign-in
// stays signed out) through the code the control calls.
[Collection("Engine")]
public class SettingsTests
{
	// ---- Helpers ----

	private static T OpenSettingsTab<T>(TestGame game) where T : GameSettingsTab
	{
		// Opens the settings popup from the top bar; Settle lets it appear before Popup looks it
		// up by GUI_NAME.
		Tap(Gui<TopBar>("TopBar").settingsButton);
		game.Settle();
		GameSettingsScreen settings = Popup(GameSettingsScreen.GUI_NAME).GetComponent<GameSettingsScreen>();
		// Single fails the test if the screen has no tab of type T or more than one.
		T tab = settings.tabs.OfType<T>().Single();
		// Turning the tab's toggle on is how a tab is selected; the assertion checks that this
		// really activated the tab's object.
		tab.toggle.isOn = true;
		Assert.True(tab.gameObject.activeInHierarchy);
		return tab;
	}

	// ---- Sound, battle options, help, language ----

	[Fact]
	public void TheSoundVolumesSetInTheOptionsTabAreRestoredOnTheNextStart()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			GameSettingsOptionsTab options = OpenSettingsTab<GameSettingsOptionsTab>(game);

			// Setting value raises the slider's change event, and that event is what reaches
			// SoundManager, as the next assertion checks.
			options.fxVolumeSlider.value = 0.25f;
			Tap(options.muteMusicButton);
			Assert.Equal(0.25f, SoundManager.Instance.FxVolume);
			Assert.Equal(0f, SoundManager.Instance.MusicVolume);

			// A new start of the game, so the assertions after it check the saved volumes rather
			// than the ones just set.
			game.StartToMain();
			game.Settle();
			Assert.Equal(0.25f, SoundManager.Instance.FxVolume);
			Assert.Equal(0f, SoundManager.Instance.MusicVolume);
			options = OpenSettingsTab<GameSettingsOptionsTab>(game);
			Assert.Equal(0.25f, options.fxVolumeSlider.value);
			// Music was muted but fx was only lowered to 0.25, so only the music's muted image is
			// on.
			Assert.True(options.mutedMusicImage.activeSelf);
			Assert.False(options.mutedFxImage.activeSelf);

			// Unmuting gives half volume, not the volume before.
			Tap(options.muteMusicButton);
			// Music went 0 to 0.5 on unmute, although it had its own volume before the mute.
			Assert.Equal(0.5f, SoundManager.Instance.MusicVolume);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheBattleOptionsAndVolumesSetInABattleAreKeptForTheNextBattles()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			// A practice battle of the first hero against a dummy.
			Tap(Gui<TeamScreen>("Team").heroList.HeroesButtons.First().button);
			game.Settle();
			Tap(Gui<TeamHeroInfoScreen>("TeamHeroInfo").testInBattleButton);
			// RunUntil returns false if the battle is not both in PlayingBattle and on screen
			// within the given bound, which fails the test.
			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.PlayingBattle && GUI3DManager.Instance.IsActive("BattleScreen"), 1200));
			Tap(Gui<BattleScreen>("BattleScreen").settingsButton);
			game.Settle();
			BattleSettingsScreen settings = Gui<BattleSettingsScreen>("BattleSettings");
			// Tabs are taken by position (0 battle, 1 sound); if their order changes, these casts
			// throw InvalidCastException.
			BattleSettingsBattleTab battle = (BattleSettingsBattleTab)settings.tabs[0];
			Assert.True(battle.gameObject.activeInHierarchy);

			// Critical skipping is set and then cleared, so its stored value is false before
			// animation skipping is turned on.
			battle.skipCriticalToggle.isOn = true;
			Assert.True(GameSettings.Instance.skipCritical);
			battle.skipCriticalToggle.isOn = false;
			battle.skipAnimationsToggle.isOn = true;
			// Skipping animations skips the criticals too, without changing their own setting.
			Assert.True(GameSettings.Instance.skipAnimations);
			Assert.True(battle.skipCriticalToggle.isOn);
			// The critical toggle is shown on and blocked while animations are skipped, but the
			// stored skipCritical stays false.
			Assert.True(battle.toggleBlocker.activeSelf);
			Assert.False(GameSettings.Instance.skipCritical);
			// The slider at its end value of 1 turns boss auto battle on and shows the auto label.
			battle.bossAutoBattleSlider.value = 1f;
			Assert.True(GameSettings.Instance.autoBossBattle);
			Assert.True(battle.autoText.activeSelf);

			BattleSettingsSoundTab sound = (BattleSettingsSoundTab)settings.tabs[1];
			sound.toggle.isOn = true;
			Assert.True(sound.gameObject.activeInHierarchy);
			Tap(sound.muteFxButton);
			Assert.Equal(0f, SoundManager.Instance.FxVolume);

			// Closing the settings goes back to the running battle.
			Tap(settings.closeButton);
			game.Settle();
			Assert.True(GUI3DManager.Instance.IsActive("BattleScreen"));

			// Restarted straight from inside the battle; the options must already have been saved
			// by then.
			game.StartToMain();
			Assert.True(GameSettings.Instance.skipAnimations);
			// Still false: the on state forced onto the critical toggle by animation skipping was
			// not saved as its own setting.
			Assert.False(GameSettings.Instance.skipCritical);
			Assert.True(GameSettings.Instance.autoBossBattle);
			Assert.Equal(0f, SoundManager.Instance.FxVolume);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheHelpTabOpensTheForumTermsAndPrivacyPagesAndShowsTheVersion()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			GameSettingsHelpTab help = OpenSettingsTab<GameSettingsHelpTab>(game);

			Tap(help.forumsButton);
			Tap(help.termsOfServiceButton);
			Tap(help.privacyPolicyButton);

			// OpenedUrls records each opened URL in order, so the three taps give three entries in
			// tap order.
			Assert.Equal(3, UnityPlayer.OpenedUrls.Count);
			Assert.Contains("forum", UnityPlayer.OpenedUrls[0]);
			Assert.EndsWith("terms-of-service.html", UnityPlayer.OpenedUrls[1]);
			Assert.EndsWith("privacy-policy.html", UnityPlayer.OpenedUrls[2]);
			// The help tab shows the internal version, not CurrentVersion, which also carries the
			// shard.
			Assert.Equal(VersionManager.Instance.internalVersion, help.versionText.text);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheLanguageIsTheSystemsAtTheFirstStartAndAChosenOneIsKept()
	{
		using (TestGame game = new TestGame())
		{
			game.StartToMain();
			// A fresh TestGame's first start stores the system language, which is en-US here,
			// under the Language key.
			Assert.Equal("en-US", PlayerPrefsWrapper.GetString("Language", null));
			Assert.Equal("en-US", GUI3DLocalization.Instance.GetCurrentLanguage());

			// What the cheats screen's language arrows do (IMGUI): save the language and show it.
			GameSettings.Instance.language = "es-ES";
			GameSettings.Instance.SaveSettings();
			GUI3DLocalization.Instance.SetCurrentLanguage(GameSettings.Instance.language);

			// A second start, which must come back with the saved language rather than the system
			// one.
			game.StartToMain();
			Assert.Equal("es-ES", GUI3DLocalization.Instance.GetCurrentLanguage());
			// A language without texts shows the default language's.
			Assert.Equal("Use {newName} as your squad name?", GUI3DLocalization.Instance.GetText("ConfirmationPopup", "SYNC_NAME"));
			Assert.Empty(game.Exceptions);
		}
	}

	// ---- Linking the account ----

	// Stands in for the platform sign-in, which stays signed out: the sync commands waiting to be sent carry the
	// platform account a signed-in player's PlatformLoginData would give them.
	private static void SignedInAs(string aliasId)
	{
		// Reads GameServer's private queue field by reflection; if the field is renamed, GetField
		// returns null and the test throws.
		GameServerCommandQueue queue = (GameServerCommandQueue)typeof(GameServer).GetField("queue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameServer.Instance);
		// Only queued commands with an accountAliasId parameter are changed, and NotEmpty fails if
		// none is queued, so this must run after the action that queues a sync command and before
		// Settle sends it.
		GameServerCommand[] commands = queue.GetCommands().Where(x => x.Parameters.ContainsKey("accountAliasId")).ToArray();
		Assert.NotEmpty(commands);
		foreach (GameServerCommand command in commands)
		{
			// Each such command gets all three alias parameters, type, id and token.
			command.Parameters["accountAliasType"] = "googleplay";
			command.Parameters["accountAliasId"] = aliasId;
			command.Parameters["accountAliasToken"] = "magic";
		}
	}

	// A second account, made by the account server for a platform account, past the first tutorial.
	private static string OtherAccount(TestGame game, string aliasId, string name, int level)
	{
		using (HttpClient http = new HttpClient())
		{
			// aliasId goes into the JSON text as is, so the ids passed here are plain ones such as
			// g-2.
			string data = "{\"playerId\":\"\",\"token\":\"\",\"accountAliasType\":\"googleplay\",\"accountAliasId\":\"" + aliasId + "\"}";
			// Calls the account server's login op with an empty player id and token and only the
			// platform alias, so the server makes a new account for that alias; .Result blocks
			// until the reply.
			HttpResponseMessage response = http.PostAsync(game.Server.AccountServerUrl, new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("op", "login"), new System.Collections.Generic.KeyValuePair<string, string>("data", data) })).Result;
			// The new account's id is read from the reply's playerId field.
			string playerId = (string)JsonNode.Parse(response.Content.ReadAsStringAsync().Result)["playerId"];
			lock (game.Server.State.Sync)
			{
				Account account = game.Server.State.FindAccount(playerId);
				// The new account is moved past the first tutorial, renamed and given a level
				// inside one lock, so the server sees all of these changes together.
				TestGame.PastTutorial(account.Player);
				account.Squad["name"] = name;
				account.Player["level"] = level;
			}
			return playerId;
		}
	}

	[Fact]
	public void SignedOutTheTeamScreenAsksToLinkTheOptionsTabOffersNoLinkAndTheServerLinksNothing()
	{
		using (TestGame game = new TestGame())
		{
			// Linked to no signed-in platform account, the account is not synchronized: the team screen asks to link
			// it, and Yes opens the options tab, which signs in and fails.
			game.StartPastTutorial();
			// Starting without a linked platform account leaves synchronizedInCurrentPlatform
			// false, which is why the ask-to-link popup is up.
			Assert.False(GameData.Instance.AccountLoginResponseData.synchronizedInCurrentPlatform);
			Tap(Popup("AskSyncAccountFirst").OkButton);
			// The waiting popup is awaited first to show and then to go away; waiting only for it
			// to be gone could pass before it ever appeared.
			Assert.True(game.RunUntil(() => GUI3DPopupManager.Instance.IsShowing("WaitingServer")));
			Assert.True(game.RunUntil(() => !GUI3DPopupManager.Instance.IsShowing("WaitingServer")));
			GameSettingsOptionsTab options = Popup(GameSettingsScreen.GUI_NAME).GetComponent<GameSettingsScreen>().tabs.OfType<GameSettingsOptionsTab>().Single();
			Assert.True(options.gameObject.activeInHierarchy);
			Assert.True(options.notLoggedInContainer.activeSelf);
			// Signed out, the link button is hidden and the not-logged-in container is shown
			// instead.
			Assert.False(options.linkAcccountButton.gameObject.activeSelf);

			// The social button signs in: the sign-in fails and the tab stays signed out.
			Tap(options.socialButton[0]);
			Assert.True(GUI3DPopupManager.Instance.IsShowing("WaitingServer"));
			Assert.True(game.RunUntil(() => !GUI3DPopupManager.Instance.IsShowing("WaitingServer")));
			Assert.False(SocialChecker.Instance.Authenticated);
			Assert.True(options.notLoggedInContainer.activeSelf);

			// What the (hidden) link button calls: the server finds no platform account to link.
			options.linkAcccountButton.onClick.Invoke();
			Assert.True(GUI3DPopupManager.Instance.IsShowing("WaitingServer"));
			game.Settle();
			Assert.False(GUI3DPopupManager.Instance.IsShowing("WaitingServer"));
			// After the failed link the settings screen is still the current popup, and the server
			// account has no alias.
			Assert.IsType<GameSettingsScreen>(GUI3DPopupManager.Instance.CurrentPopup);
			Assert.Null(game.ServerAccount().AliasId);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void LinkingAPlatformAccountNoOtherAccountHasLinksItToThisOne()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			GameSettingsOptionsTab options = OpenSettingsTab<GameSettingsOptionsTab>(game);

			// Each server request of the link flow must carry the alias, so the alias is written
			// into the queue after the link call and again after the Yes, each time before Settle
			// sends it.
			options.linkAcccountButton.onClick.Invoke();
			SignedInAs("g-1");
			game.Settle();
			Popup("ConfirmationPopup").Close(PopupResult.Yes);
			SignedInAs("g-1");
			game.Settle();

			Account account = game.ServerAccount();
			Assert.Equal("googleplay", account.AliasType);
			Assert.Equal("g-1", account.AliasId);
			Assert.False(GUI3DPopupManager.Instance.IsShowing("WaitingServer"));
			Assert.True(TestGame.InMain);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void LinkingAPlatformAccountAnotherAccountHasSwitchesToThatAccountAfterTwoConfirmations()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			string myId = GameData.Instance.PlayerData.PlayerId;
			// The other account must exist on the server before linking, so the server finds g-2
			// already taken.
			string otherId = OtherAccount(game, "g-2", "Old squad", 4);
			GameSettingsOptionsTab options = OpenSettingsTab<GameSettingsOptionsTab>(game);

			options.linkAcccountButton.onClick.Invoke();
			SignedInAs("g-2");
			game.Settle();
			// The first confirmation describes the account that would be switched to, not the
			// current one.
			ConfirmSyncExistingAccountPopup first = Popup("ConfirmSwitchExistingAccountFirst").GetComponent<ConfirmSyncExistingAccountPopup>();
			Assert.Equal("Old squad", first.playerNameText.text);
			// OtherAccount stored level 4, and the popup shows 5: the stored level is shown plus
			// one.
			Assert.Equal("5", first.playerLevelText.text);
			// Three confirmations in order: first, second, then a final one, whose command also
			// gets the alias.
			first.Close(PopupResult.Yes);
			Popup("ConfirmSwitchExistingAccountSecond").Close(PopupResult.Yes);
			Popup("ConfirmationPopup").Close(PopupResult.Yes);
			SignedInAs("g-2");

			// The switch passes through the ServerError state and then back to main, so the two
			// waits run in that order.
			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.ServerError));
			Assert.True(game.RunUntil(() => TestGame.InMain));
			Assert.Equal(otherId, GameData.Instance.PlayerData.PlayerId);
			Assert.Equal("Old squad", GameData.Instance.PlayerData.SquadData.Name);
			// The saved player id is replaced, so later starts log in as the other account.
			Assert.Equal(otherId, PlayerPrefsWrapper.GetString("AccountPlayerId", null));
			// The account left behind is not linked.
			Assert.Null(game.Server.State.FindAccount(myId).AliasId);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void DecliningTheFirstConfirmationKeepsTheAccount()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			string myId = GameData.Instance.PlayerData.PlayerId;
			// Level 0 here; the flow is declined at the first confirmation, before the level
			// matters.
			OtherAccount(game, "g-3", "Old squad", 0);
			GameSettingsOptionsTab options = OpenSettingsTab<GameSettingsOptionsTab>(game);

			options.linkAcccountButton.onClick.Invoke();
			SignedInAs("g-3");
			game.Settle();
			Popup("ConfirmSwitchExistingAccountFirst").Close(PopupResult.No);
			game.Settle();

			Assert.False(GUI3DPopupManager.Instance.IsShowing("ConfirmSwitchExistingAccountSecond"));
			// IsIdle shows that no server request is left pending after the No.
			Assert.True(GameServer.Instance.IsIdle);
			Assert.Equal(myId, GameData.Instance.PlayerData.PlayerId);
			Assert.Null(game.Server.State.FindAccount(myId).AliasId);
			Assert.Empty(game.Exceptions);
		}
	}

	// ---- Cheats and shards (developers) ----

	private static int Now
	{
		// Server time as GameServer reports it, passed to calls that take a time.
		get { return GameServer.Instance.GetServerTimeNow(); }
	}

	// A player the server makes a developer, on the cheats screen.
	private static void StartDeveloperOnCheats(TestGame game)
	{
		game.StartToMain();
		// The id is added to the server's developer list, and the game is started again so that
		// login reports the Developer type.
		game.Server.Settings.DeveloperPlayerIds.Add(GameData.Instance.PlayerData.PlayerId);
		lock (game.Server.State.Sync)
			TestGame.PastTutorial(game.ServerPlayer());
		game.StartToMain();
		game.Settle();
		Assert.Equal(PlayerType.Developer, GameData.Instance.PlayerData.PlayerType);
		// The cheats button on the team screen is the way into the cheats screen.
		Tap(Gui<TeamScreen>("Team").cheatsButton);
		game.Settle();
		Assert.True(GUI3DManager.Instance.IsActive(CheatsScreen.GUI_NAME));
	}

	// A press of the cheats screen's button (IMGUI) labelled label, the index-th (from 0) with that label.
	private static void Press(string label, int index = 0)
	{
		// index counts from 0 among buttons with the same label; PressGUIButton returns false when
		// there is no such button, and the message names the label.
		Assert.True(UnityPlayer.PressGUIButton(label, index), label + " is not on the cheats screen");
	}

	[Fact]
	public void ADevelopersCheatsChangeThePlayerAtOnceAndOnTheServer()
	{
		using (TestGame game = new TestGame())
		{
			StartDeveloperOnCheats(game);
			PlayerData me = GameData.Instance.PlayerData;
			int gold = me.Gold;
			int gems = me.Gems;
			int heroes = me.SquadData.Heroes.Count;
			string lastAvatar = me.SquadData.Heroes.Last().AvatarId;

			// Each sub menu is entered by its label and left with Return before the next is
			// entered.
			Press("Player Cheats");
			Press("Edit XP / Level / Gold / Gems / Honor Points / Energy");
			Press("+1.000");
			// The third +100 button of this menu raises the gems, as the gems assertion below
			// checks.
			Press("+100", 2);
			Press("Return");
			Press("Edit Squad");
			Press("Add Hero");
			Press("Return");
			Press("Edit Runes");
			Press("Add 1 Rune");
			Press("Return");
			Press("Edit Summon scrolls");
			// Two +1 and one -1 leave one common scroll.
			Press("+1");
			Press("+1");
			Press("-1");
			Press("Return");
			// The hard and nightmare rows (the fourth and fifth) step their own stats.
			Press("Edit Stats");
			Press("+1", 3);
			Press("+1", 4);
			Press("Return");
			Assert.Equal(1, me.Stats.sni);
			Assert.Equal(gold + 1000, me.Gold);
			Assert.Equal(gems + 100, me.Gems);
			Assert.Equal(1, me.Inventory.GetScrollsAmount("common-scroll"));
			Assert.Equal(heroes + 1, me.SquadData.Heroes.Count);
			HeroData hero = me.SquadData.Heroes.Last();
			RuneData rune = me.SquadData.Runes.Single();
			// Client values are checked before Settle and server values after it, once the cheat
			// commands have been sent.
			game.Settle();

			Assert.False(GameServer.Instance.Error);
			JsonObject player = game.ServerPlayer();
			Assert.Equal(gold + 1000, (int)player["gold"]);
			Assert.Equal(gems + 100, (int)player["gems"]);
			JsonObject serverHero = game.Server.State.FindAccount(me.PlayerId).GetHero(hero.Id);
			Assert.Equal(lastAvatar, (string)serverHero["avatarId"]);
			// The added hero has the same avatar as the squad's last hero before the cheat, and
			// level 0.
			Assert.Equal(0, (int)serverHero["level"]);
			JsonObject serverRune = player["squadData"]["runes"].AsArray().Single().AsObject();
			Assert.Equal(rune.Id, (int)serverRune["Id"]);
			Assert.Equal("fury", (string)serverRune["RuneSet"]);
			// The server's first scroll entry holds the net amount 1 from +1, +1, -1.
			Assert.Equal(1, (int)player["inventory"]["Scrolls"][0]["Amount"]);

			// A reset on the server restarts the game with the player from the start.
			Press("View Reset Options");
			Press("Reset Player (on server)");
			// A server reset restarts the game like a switch: ServerError, then main with the same
			// player id.
			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.ServerError));
			Assert.True(game.RunUntil(() => TestGame.InMain));
			Assert.Equal(me.PlayerId, GameData.Instance.PlayerData.PlayerId);
			// After the reset the squad is back to two heroes and no runes, with the first
			// tutorial active again.
			Assert.Equal(2, GameData.Instance.PlayerData.SquadData.Heroes.Count);
			Assert.Empty(GameData.Instance.PlayerData.SquadData.Runes);
			Assert.Equal("TutorialStart", GameData.Instance.PlayerData.ActiveTutorialId);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ANormalPlayerHasNoCheatsButtonAndTheServerUndoesItsCheats()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			Assert.Equal(PlayerType.Normal, GameData.Instance.PlayerData.PlayerType);
			// A normal player's team screen hides the cheats button, so the cheat is sent by
			// calling GameServer directly.
			Assert.False(Gui<TeamScreen>("Team").cheatsButton.gameObject.activeSelf);
			int gold = GameData.Instance.PlayerData.Gold;

			GameServer.Instance.Cheat("addGold", 1000.ToString(), string.Empty, string.Empty, Now, null);
			// The client applies the cheat at once, before the server answers.
			Assert.Equal(gold + 1000, GameData.Instance.PlayerData.Gold);

			// The server refuses the cheat; the game restarts and both client and server show the
			// old gold.
			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.ServerError));
			Assert.True(game.RunUntil(() => TestGame.InMain));
			Assert.Equal(gold, GameData.Instance.PlayerData.Gold);
			Assert.Equal(gold, (int)game.ServerPlayer()["gold"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ADeveloperSwitchesShardAndTheGameRestartsInIt()
	{
		using (TestGame game = new TestGame())
		{
			StartDeveloperOnCheats(game);
			Assert.EndsWith("Shard: 1", VersionManager.Instance.CurrentVersion);

			// No shard button sends an unknown shard; the server refuses one.
			LoginStatus? status = null;
			// status starts null and is set only by the callback, so RunUntil waits for the
			// server's reply.
			GameServer.Instance.SwitchShard("9", (res, s) => status = s);
			Assert.True(game.RunUntil(() => status != null));
			Assert.Equal(LoginStatus.Error, status);
			// A refused switch reaches the callback as Error without putting GameServer into its
			// error state.
			Assert.False(GameServer.Instance.Error);

			// The cheats screen's shard mode lists the server's shards; a press on the current one does nothing, on
			// another one switches to it.
			Press("Switch Shard");
			// Pressed through RunUntil because the shard list appears only once the server has
			// answered; the label is the shard number, a line break, then its name and
			// description.
			Assert.True(game.RunUntil(() => UnityPlayer.PressGUIButton("1\nName: Shard 1 Description: The stand-in servers on this machine")));
			game.Settle();
			Assert.False(GameServer.Instance.Error);
			// Shard 2 is not the current one, so pressing it switches and restarts the game.
			Press("2\nName: Shard 2 Description: The stand-in servers on this machine");
			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.ServerError));
			Assert.True(game.RunUntil(() => TestGame.InMain));
			Assert.Equal("2", GameData.Instance.AccountLoginResponseData.shardId);
			Assert.EndsWith("Shard: 2", VersionManager.Instance.CurrentVersion);
			Assert.Empty(game.Exceptions);
		}
	}

	// ---- Local notifications, hero dialogs, app rater ----

	private static System.Collections.Generic.List<LocalNotificationAbs> Scheduled
	{
		// Throws InvalidCastException if LocalNotifications is not the dummy, whose Scheduled list
		// holds what is scheduled.
		get { return ((LocalNotificationsDummy)LocalNotificationsManager.Instance.LocalNotifications).Scheduled; }
	}

	[Fact]
	public void GoingToTheBackgroundSchedulesTheRemindersAndComingBackTakesThemBack()
	{
		using (TestGame game = new TestGame())
		{
			// In the first tutorial nothing is scheduled.
			game.StartToMain();
			// Pausing the player is how the game is sent to the background.
			UnityPlayer.SetPaused(true);
			Assert.Empty(Scheduled);
			UnityPlayer.SetPaused(false);

			// The callback sets the server player's energy to 0 as of now before the start, so
			// energy is refilling when the game is paused.
			game.StartPastTutorial(player =>
			{
				player["energySinglePlayer"] = 0;
				player["energySinglePlayerTime"] = ServerState.Now();
			});
			UnityPlayer.SetPaused(true);

			LocalNotificationAbs comeBack = Scheduled.Single(x => x.extraData == "comeBack");
			Assert.Equal("We miss you!", comeBack.title);
			// The come-back reminder fires 24 hours after going to the background, within a
			// tolerance of 0.1 hours.
			Assert.InRange((comeBack.fireDate - DateTime.Now).TotalHours, 23.9, 24.1);
			// The energy fills within two hours: no energy reminder.
			Assert.InRange(GameData.Instance.PlayerData.GetSecondsToFillSinglePlayerEnergy(Now), 1, 7200);
			Assert.DoesNotContain(Scheduled, x => x.extraData == "energy");
			// Not in a guild: the join reminder, not the help one.
			Assert.Contains(Scheduled, x => x.extraData == "joinGuild");
			Assert.DoesNotContain(Scheduled, x => x.extraData == "helpGuild");
			// Checks the list order as time order: each reminder fires at least
			// MinTimeBetweenLocalNotifications minutes after the one before it.
			DateTime[] dates = Scheduled.Select(x => x.fireDate).ToArray();
			for (int i = 1; i < dates.Length; i++)
				Assert.True(dates[i] >= dates[i - 1].AddMinutes(GameConstants.MinTimeBetweenLocalNotifications));

			UnityPlayer.SetPaused(false);
			// Coming back to the foreground removes every scheduled reminder.
			Assert.Empty(Scheduled);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void AHeroWithDialogLinesSaysOneOnTheTeamScreen()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			TeamScreen team = Gui<TeamScreen>("Team");
			// Only heroes with dialog lines are expected to speak: the paladin has some, the
			// warlock none.
			Assert.True(HeroDialogManager.Instance.HasDialoge("paladin"));
			Assert.False(HeroDialogManager.Instance.HasDialoge("warlock"));
			TeamHeroButton paladin = team.heroList.HeroesButtons.Single(x => x.Hero.AvatarId == "paladin");

			// The bubble shows after some time, so RunUntil waits for it up to the given bound.
			Assert.True(game.RunUntil(() => paladin.dialogBubble.gameObject.activeSelf, 2400));
			// The line is one of the paladin's two, chosen by the game.
			Assert.Contains(paladin.dialogText.text, new[] { "For the light!", "Stay behind me." });
			Assert.False(team.heroList.HeroesButtons.Single(x => x.Hero.AvatarId == "warlock").dialogBubble.gameObject.activeSelf);
			Assert.Empty(game.Exceptions);
		}
	}

	// Leaves the team screen for the collection and comes back.
	private static void VisitCollection(TestGame game)
	{
		// Each return to the team screen is followed by checks that no app rater popup appears.
		Tap(Gui<TeamScreen>("Team").collectionButton);
		game.Settle();
		Tap(Gui<CollectionScreen>("Collection").closeButton);
		game.Settle();
	}

	private static void CloseDailyRewards(TestGame game)
	{
		game.Settle();
		// The daily rewards popup may or may not be up, so it is closed with Cancel only when
		// shown.
		if (GUI3DPopupManager.Instance.IsShowing("DailyRewards"))
			Popup("DailyRewards").Close(PopupResult.Cancel);
		game.Settle();
	}

	[Fact]
	public void TheAppRaterAsksOnceAMilestoneIsReachedAndOpensTheStoreOnYes()
	{
		using (TestGame game = new TestGame())
		{
			// A hero at its top level is a milestone: the team screen asks.
			game.StartPastTutorial(player => player["squadData"]["heroes"][0]["level"] = 9);
			// The link question comes first and has to be declined before the app rater shows.
			game.DeclineSyncAccount();
			Tap(Popup("AppRaterPopup").OkButton);
			Assert.Contains(GamePlatform.AndroidStoreUrl, UnityPlayer.OpenedUrls);
			// The read defaults to 1, so 0 proves the answer was saved under hasToShowAppRater.
			Assert.Equal(0, PlayerPrefsWrapper.GetInt("hasToShowAppRater", 1));

			// Answered: not asked again, not even after a new milestone (a purchase begun) or on a later start.
			CloseDailyRewards(game);
			Tap(Gui<TeamScreen>("Team").shopButton);
			game.Settle();
			ShopScreen shop = (ShopScreen)Popup(ShopScreen.POPUP_ID);
			// Selects the gems tab, then taps the small gems item to begin a purchase.
			Tap(shop.shopTabs[(int)ShopScreenTabIndex.Gems].toggle);
			Tap(((ShopGemsTab)shop.shopTabs[(int)ShopScreenTabIndex.Gems]).shopScrollList.Items.Single(x => x.DataItem.Id == "gems-small").button);
			game.Settle();
			Tap(shop.backButton);
			game.Settle();
			VisitCollection(game);
			Assert.False(GUI3DPopupManager.Instance.IsShowing("AppRaterPopup"));
			// A later start, after which the answered app rater must still stay away.
			game.StartToMain();
			game.Settle();
			CloseDailyRewards(game);
			VisitCollection(game);
			Assert.False(GUI3DPopupManager.Instance.IsShowing("AppRaterPopup"));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void WithoutANewMilestoneTheAppRaterDoesNotAskAndANoOffersSupport()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial();
			game.DeclineSyncAccount();
			CloseDailyRewards(game);
			VisitCollection(game);
			Assert.False(GUI3DPopupManager.Instance.IsShowing("AppRaterPopup"));

			lock (game.Server.State.Sync)
				game.ServerPlayer()["squadData"]["heroes"][0]["level"] = 9;
			game.StartToMain();
			game.Settle();
			game.DeclineSyncAccount();
			// Closing the rater without rating brings a confirmation whose body is the localized
			// support offer, and no store URL is opened.
			Tap(Popup("AppRaterPopup").CloseButton);
			Assert.Equal(GUI3DLocalization.Instance.GetText("ConfirmationPopup", "OFFER_HELPSHIFT"), Popup("ConfirmationPopup").Body.text);
			Assert.Empty(UnityPlayer.OpenedUrls);
			Assert.Empty(game.Exceptions);
		}
	}
}
