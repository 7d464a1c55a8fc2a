/*
 * Tests the hero, rune and squad jobs end to end. Each test first writes the server's player JSON
 * through Funded and starts the game past the tutorial with it. It then drives the real screens by
 * taps, toggles and popups and checks the same result twice: on the client's PlayerData and on the
 * server's stored copy. Some helpers build or read the server JSON, and others open screens and
 * tabs in the order the client needs: a hero's info screen before any of its tabs. Most steps call
 * game.Settle so that screen changes and server replies land before the asserts. Each test ends by
 * asserting that game.Exceptions is empty.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The hero, rune and squad jobs from the main screen. The player is past the first tutorial and the server keeps what
// the job needs (set on the server, then a later start of the game logs in with it); the jobs are driven through the
// screens' own buttons, toggles and popups.
[Collection("Engine")]
public class HeroesTests
{
	// ---- The server's copy of the test's one player ----

	private static JsonObject ServerHero(TestGame game, int id)
	{
		// Looks the hero up by id in the server's account. Several tests assert null here once a
		// hero has been sacrificed, so a missing id is expected to give null.
		return game.ServerAccount().GetHero(id);
	}

	private static JsonArray ServerRunes(TestGame game)
	{
		// The runes list sits under squadData. Tests that set up runes replace it with a fresh
		// JsonArray, so the order here is the order the test wrote.
		return game.ServerPlayer()["squadData"]["runes"].AsArray();
	}

	private static JsonObject Hero(int id, string avatarId, int quality, int level)
	{
		// xp always starts at 0 and nameId is fixed at 2. A test that needs other values edits the
		// node after adding it, as the level cap test does with level and xp.
		return new JsonObject { ["id"] = id, ["avatarId"] = avatarId, ["quality"] = quality, ["level"] = level, ["xp"] = 0, ["nameId"] = 2 };
	}

	// A quality 0 rune of a set with its slot's main stat (the runeMainStats rows of slots 0 to 2).
	private static JsonObject Rune(int id, int slot, string set, int level)
	{
		// The slot indexes this array, so only slots 0, 1 and 2 are valid. A higher slot throws
		// IndexOutOfRangeException before any JSON is built.
		string[] mainStats = { "mainDamage0", "mainHealth0", "mainDefense0" };
		// Rune keys are PascalCase while hero keys are camelCase. Each rune carries a single stat
		// entry of Type 0 with BasePercentageValue 100.
		return new JsonObject
		{
			["Id"] = id, ["Slot"] = slot, ["RuneSet"] = set, ["Level"] = level, ["Quality"] = 0, ["Rarity"] = 0, ["InitialRarity"] = 0,
			["RuneStats"] = new JsonArray(new JsonObject { ["Type"] = 0, ["EntryId"] = mainStats[slot], ["BasePercentageValue"] = 100 })
		};
	}

	/// <summary>
	/// Builds an inventory section of Id/Amount pairs. For example, Items(("luckyStoneBig", 1))
	/// gives [{"Id":"luckyStoneBig","Amount":1}]. Tests assign it to replace a whole section such
	/// as LuckyStones or Resources.
	/// </summary>
	private static JsonArray Items(params (string id, int amount)[] items)
	{
		// An empty call gives an empty array, not null.
		JsonArray list = new JsonArray();
		foreach ((string id, int amount) item in items)
			list.Add(new JsonObject { ["Id"] = item.id, ["Amount"] = item.amount });
		return list;
	}

	// What the tests' player starts with on the server (paladin 1 and warlock 2 already): 1000 gold, 50 gems, then setUp.
	private static Action<JsonObject> Funded(Action<JsonObject> setUp)
	{
		// setUp runs after the defaults, so it can override them. The gold test sets gold back to
		// 0, and the gems test sets gems to 0.
		return player =>
		{
			player["gold"] = 1000;
			player["gems"] = 50;
			setUp(player);
		};
	}

	// A funded player with the special dungeon's first stage won (as the server keeps it) wins its second stage, whose
	// prizes are a rune and 3 awaken crystals.
	private static void WinTheCavesSecondStage(TestGame game)
	{
		// Replaces the player's dungeon progress with one entry, DungeonId 1 with StagesWon 1, so
		// the next stage of that dungeon is the second.
		game.StartPastTutorial(Funded(player => player["dungeonProgressData"] = new JsonObject { ["Battles"] = new JsonArray(new JsonObject { ["DungeonId"] = 1, ["StagesWon"] = 1 }) }));
		// Popups shown at start would otherwise sit over the main screen and take the taps meant
		// for it.
		game.ClosePopups();
		// After this battle helper, the callers find the rune and the 3 crystals already in the
		// client's PlayerData.
		BattlesTests.WinDungeonStage(game, 1);
	}

	// ---- The client ----

	private static PlayerData Me
	{
		// Read through GameData.Instance on every access instead of being held by a test, so each
		// assert sees the data the game has at that moment.
		get { return GameData.Instance.PlayerData; }
	}

	private static HeroData MyHero(int id)
	{
		// The tests read a null result as proof that the hero was consumed or never added.
		return Me.SquadData.GetHeroById(id);
	}

	private static int[] Ids(System.Collections.Generic.IEnumerable<HeroData> heroes)
	{
		// Keeps the list's order, so equality asserts on the result also check the sort order.
		return heroes.Select(h => h.Id).ToArray();
	}

	// Taps a hero of the team screen's list and waits for its info screen.
	private static TeamHeroInfoScreen OpenHero(TestGame game, int heroId)
	{
		// Single throws if the team list has no button for the id, or more than one. A wrong id
		// therefore fails here and not at a later assert.
		Tap(Gui<TeamScreen>("Team").heroList.HeroesButtons.Single(b => b.Hero.Id == heroId).button);
		// The screen transition has to finish before the info screen can be looked up by name.
		game.Settle();
		TeamHeroInfoScreen info = Gui<TeamHeroInfoScreen>("TeamHeroInfo");
		// Guards against the info screen still showing a hero opened earlier.
		Assert.Equal(heroId, info.HeroView.Hero.Id);
		return info;
	}

	private static T OpenTab<T>(TestGame game, TeamHeroInfoScreen info, TeamHeroInfoTabIndex index) where T : TeamHeroInfoTab
	{
		// Looks up the tab by index on the info screen that OpenHero returned.
		TeamHeroInfoTab tab = info.GetTab(index);
		// The toggle is switched in code, which would flip it even when it is disabled. The assert
		// checks that the player would be offered the tab.
		Assert.True(tab.toggle.interactable);
		tab.toggle.isOn = true;
		game.Settle();
		// The cast throws InvalidCastException if the index belongs to a tab of another type.
		return (T)tab;
	}

	private static void TapHero(GUI3DScrollListData<HeroGUI, HeroData> list, int heroId)
	{
		// Empty slots of the scroll list have a null DataItem and are skipped. Single fails if the
		// hero is not listed or is listed twice.
		Tap(list.Items.Single(item => item.DataItem != null && item.DataItem.Id == heroId).button);
	}

	private static void TapRune(RuneScrollList list, int runeId)
	{
		// Same lookup for runes: empty slots are skipped, and exactly one item must carry the id.
		Tap(list.Items.Single(item => item.DataItem != null && item.DataItem.Id == runeId).button);
	}

	// ---- Team screen and collection ----

	[Fact]
	public void TheTeamScreenSortsTheHeroesAndTheCollectionShowsTheOwnedOnes()
	{
		using (TestGame game = new TestGame())
		{
			// Replaces the whole starting list. Ids 1 and 2 keep their avatars but the warlock is
			// level 5, and the goblin 3 is quality 1, the highest of the three.
			game.StartPastTutorial(Funded(player =>
			{
				player["squadData"]["heroes"] = new JsonArray(Hero(1, "paladin", 0, 1), Hero(2, "warlock", 0, 5), Hero(3, "goblin", 1, 2));
			}));
			TeamScreen team = Gui<TeamScreen>("Team");

			// Quality first (the default), then faction order, then power rating; the choice is kept in the settings.
			// The sort toggles are one group: the one tapped on turns the other off.
			Assert.Equal(new[] { 3, 2, 1 }, Ids(team.heroList.Heroes));
			Tap(team.factionButton);
			Assert.False(team.qualityButton.isOn);
			Assert.Equal(new[] { 1, 2, 3 }, Ids(team.heroList.Heroes));
			Tap(team.powerupButton);
			Assert.False(team.factionButton.isOn);
			Assert.Equal(new[] { 2, 3, 1 }, Ids(team.heroList.Heroes));
			// The setting stores the enum's int value. The fallback of -1 makes the assert fail if
			// nothing was saved.
			Assert.Equal((int)SortingHeroesTypes.PowerRating, PlayerPrefs.GetInt("HeroesSortingType", -1));

			Tap(team.gridViewButton);
			GridTeamPopup grid = (GridTeamPopup)Popup("GridTeamPopup");
			// The grid opens in the team screen's current power rating order.
			Assert.Equal(new[] { 2, 3, 1 }, Ids(grid.heroList.DataItems));
			Tap(grid.qualityToggle);
			// After two taps on quality the toggle is still on, and the order is back to quality
			// first.
			Tap(grid.qualityToggle);
			Assert.True(grid.qualityToggle.isOn);
			Assert.Equal(new[] { 3, 2, 1 }, Ids(grid.heroList.DataItems));
			// Picking a hero in the grid opens its info screen directly.
			TapHero(grid.heroList, 2);
			game.Settle();
			Assert.Equal(2, Gui<TeamHeroInfoScreen>("TeamHeroInfo").HeroView.Hero.Id);
			// Going back must return to the team screen, whose collection button is tapped next.
			Tap(Gui<TeamHeroInfoScreen>("TeamHeroInfo").backButton);
			game.Settle();

			// The collection lists every collectable avatar; the starting paladin and warlock are owned, the goblin not.
			Tap(team.collectionButton);
			game.Settle();
			CollectionScreen collection = Gui<CollectionScreen>("Collection");
			// The grid can hold hero views without data; only the filled ones are counted.
			HeroGUI[] shown = collection.gridParent.GetComponentsInChildren<HeroGUI>().Where(h => h.HeroData != null).ToArray();
			// Sorted before comparing, because only which avatars are shown is checked here, not
			// their order.
			Assert.Equal(new[] { "goblin", "paladin", "warlock" }, shown.Select(h => h.HeroData.AvatarId).OrderBy(id => id));
			// Owned over collectable: two owned of three avatars.
			Assert.Equal("2/3", collection.progressionText.text);
			// Hiding Faction3 drops the total by one but leaves the owned count alone, so the
			// hidden avatar is the unowned goblin.
			collection.factionToggles.Single(t => t.factionId == "Faction3").toggle.isOn = false;
			Assert.Equal("2/2", collection.progressionText.text);
			Tap(collection.closeButton);
			game.Settle();
			// Closing the collection returns to the Team state.
			Assert.Equal("Team", GUI3DManager.Instance.TransitionManager.CurrentState);
			Assert.Empty(game.Exceptions);
		}
	}

	// ---- Heroes ----

	[Fact]
	public void PowerUpSacrificesAHeroForXp()
	{
		using (TestGame game = new TestGame())
		{
			// Adds a second warlock, id 3 at level 1, for the second power-up below.
			game.StartPastTutorial(Funded(player => player["squadData"]["heroes"].AsArray().Add(Hero(3, "warlock", 0, 1))));
			TeamHeroInfoPowerUpTab tab = OpenTab<TeamHeroInfoPowerUpTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.PowerUp);

			TapHero(tab.heroScrollList, 2);
			Tap(tab.powerUpButton);
			GUI3DPopup confirm = Popup("PowerUpConfirmationPopup");
			Assert.Equal("paladin gets 50 XP and reaches level 1.", ((PowerUpConfirmationPopup)confirm).descriptionText.text);
			Tap(confirm.OkButton);
			game.Settle();

			// The warlock (level 1: 50 sacrifice xp for 100 gold) is gone into the paladin, here and on the server.
			Assert.Null(MyHero(2));
			Assert.Equal(50, MyHero(1).Xp);
			// Start 1000 minus the 100 gold cost gives 900.
			Assert.Equal(900, Me.Gold);
			Assert.Equal(50, (int)ServerHero(game, 1)["xp"]);
			Assert.Null(ServerHero(game, 2));
			Assert.Equal(900, (int)game.ServerPlayer()["gold"]);

			// The cinematic closes on a tap and the tab's bar runs to the new xp.
			HeroProgressionCinematic cinematic = Gui<HeroProgressionCinematic>("HeroProgressionCinematic");
			// RunUntil returns false if the condition never holds, so the assert fails if the tap
			// prompt never appears.
			Assert.True(game.RunUntil(() => cinematic.tapAnywhereGO.activeSelf));
			UnityPlayer.TapScreen();
			game.Settle();
			Assert.False(GUI3DManager.Instance.IsActive("HeroProgressionCinematic"));

			// A second power-up plays the cinematic from its start: a tap at once does not end it.
			TapHero(tab.heroScrollList, 3);
			Tap(tab.powerUpButton);
			Tap(Popup("PowerUpConfirmationPopup").OkButton);
			game.Settle();
			// No Settle between the confirmation and the tap, so the tap comes while the new
			// cinematic is just starting.
			UnityPlayer.TapScreen();
			// Still active: the tap did not close the restarted cinematic.
			Assert.True(GUI3DManager.Instance.IsActive("HeroProgressionCinematic"));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ThePowerUpBarRunsOnToTheLevelCapWhenAnotherHeroAddsNoXp()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(Funded(player =>
			{
				// Paladin 1 at level 8 with 490 xp is 10 short of the cap that the test's comment
				// gives, so either sacrifice fills it.
				player["squadData"]["heroes"][0]["level"] = 8;
				player["squadData"]["heroes"][0]["xp"] = 490;
				// The second sacrifice, another level 1 warlock.
				player["squadData"]["heroes"].AsArray().Add(Hero(3, "warlock", 0, 1));
			}));
			TeamHeroInfoPowerUpTab tab = OpenTab<TeamHeroInfoPowerUpTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.PowerUp);

			// Both sacrifices give the 10 XP left to the level cap: the second pick keeps the bar running to it.
			TapHero(tab.heroScrollList, 2);
			TapHero(tab.heroScrollList, 3);
			// The bar moves over frames, so it is read only after settling.
			game.Settle(40);
			// The bar must reach 100, and not stop where the first pick alone left it.
			Assert.Equal(100, tab.heroXpProgressBar.heroXpProgressBar.progress);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void EvolveTurnsAMaxedHeroIntoTheNextQualityAtLevelOne()
	{
		using (TestGame game = new TestGame())
		{
			// Only the paladin's level changes, to 9. This makes the power-up a star up, as the
			// button text shows.
			game.StartPastTutorial(Funded(player => player["squadData"]["heroes"][0]["level"] = 9));
			TeamHeroInfoPowerUpTab tab = OpenTab<TeamHeroInfoPowerUpTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.PowerUp);

			TapHero(tab.heroScrollList, 2);
			// With a hero picked at this level, the button reads STAR UP.
			Assert.Equal("STAR UP", tab.powerUpText.text);
			Tap(tab.powerUpButton);
			Tap(Popup("PowerUpConfirmationPopup").OkButton);
			game.Settle();

			Assert.Equal(HeroQuality.Quality2, MyHero(1).Quality);
			// The evolved hero's level drops to 0.
			Assert.Equal(0, MyHero(1).Level);
			Assert.Null(MyHero(2));
			// The client reports HeroQuality.Quality2 while the server's field holds 1.
			Assert.Equal(1, (int)ServerHero(game, 1)["quality"]);
			Assert.Equal(0, (int)ServerHero(game, 1)["level"]);
			// The star up costs 100 gold, as a power-up does: 1000 to 900.
			Assert.Equal(900, (int)game.ServerPlayer()["gold"]);

			// The star-up cinematic closes on a tap once it offers to, back to the power-up tab.
			HeroProgressionCinematic cinematic = Gui<HeroProgressionCinematic>("HeroProgressionCinematic");
			Assert.True(game.RunUntil(() => cinematic.tapAnywhereGO.activeSelf));
			UnityPlayer.TapScreen();
			game.Settle();
			Assert.False(GUI3DManager.Instance.IsActive("HeroProgressionCinematic"));
			// Closing the cinematic leaves the power-up tab active.
			Assert.True(tab.gameObject.activeInHierarchy);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void PromoteAwakensTheHeroForItsResources()
	{
		using (TestGame game = new TestGame())
		{
			// The crystals are a prize of the special dungeon's second stage.
			WinTheCavesSecondStage(game);
			// The prize count is checked before the tab reads it as the cost.
			Assert.Equal(3, Me.Inventory.GetResourcesAmount("awakenCrystal"));
			TeamHeroInfoPromoteTab tab = OpenTab<TeamHeroInfoPromoteTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.Promote);

			// The tab shows the cost: the 3 awaken crystals the player has.
			PromoteResourceGUI cost = tab.promoteResources.Single();
			Assert.True(cost.gameObject.activeInHierarchy);
			Assert.Equal("3/3", cost.resourcesText.text);
			// The owned amount equals the needed amount, so the cost shows its enough layout.
			Assert.Equal("enough", cost.enoughLayout.ActiveLayoutId);
			Tap(tab.promoteButton);
			game.Settle();

			// The avatar id changes to the awakened variant.
			Assert.Equal("paladinAwaken", MyHero(1).AvatarId);
			Assert.True(MyHero(1).Parameters.IsAwaken);
			// All 3 crystals are spent, leaving 0.
			Assert.Equal(0, Me.Inventory.GetResourcesAmount("awakenCrystal"));
			Assert.Equal("paladinAwaken", (string)ServerHero(game, 1)["avatarId"]);
			// Resources[0] is read as the crystals' entry in the server's inventory.
			Assert.Equal(0, (int)game.ServerPlayer()["inventory"]["Resources"][0]["Amount"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ASkillLevelsUpBySacrificingAHeroOfTheSameClass()
	{
		using (TestGame game = new TestGame())
		{
			// Adds a second paladin at level 0 as the same-class sacrifice.
			game.StartPastTutorial(Funded(player => player["squadData"]["heroes"].AsArray().Add(Hero(3, "paladin", 0, 0))));
			TeamHeroInfoSkillTab tab = OpenTab<TeamHeroInfoSkillTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.Skill);

			// Picks the second skill button; the asserts below read its skill as heal.
			Tap(tab.skillButtons[1].button);
			// Only hero 3 is offered, because the warlock 2 is of another class.
			Assert.Equal(new[] { 3 }, Ids(tab.heroScrollList.DataItems));
			TapHero(tab.heroScrollList, 3);
			Tap(tab.powerUpSkillButton);
			game.Settle();

			// The heal skill goes from level 0 to level 1.
			Assert.Equal(1, MyHero(1).GetSkillLevel("heal"));
			Assert.Null(MyHero(3));
			// The skill level-up costs 100 gold: 1000 to 900.
			Assert.Equal(900, Me.Gold);
			// The server's first skillLevels entry holds the level of the skill raised.
			Assert.Equal(1, (int)ServerHero(game, 1)["skillLevels"][0]["level"]);
			Assert.Null(ServerHero(game, 3));
			Assert.Equal(900, (int)game.ServerPlayer()["gold"]);
			Assert.Empty(game.Exceptions);
		}
	}

	// ---- Runes ----

	[Fact]
	public void ARuneIsEquippedFromTheInventoryAndUnequippedForGold()
	{
		using (TestGame game = new TestGame())
		{
			// The rune is a prize of the special dungeon's second stage.
			WinTheCavesSecondStage(game);
			// Single: the player starts with no runes, and the stage gives exactly one.
			RuneData won = Me.SquadData.Runes.Single();
			// The rune has the same id on the client and the server.
			Assert.Equal(won.Id, (int)ServerRunes(game).Single()["Id"]);
			TeamHeroInfoRuneTab tab = OpenTab<TeamHeroInfoRuneTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.Gear);

			// tabs[0] of the gear tab is the rune inventory.
			TapRune(((RuneInventoryTab)tab.tabs[0]).runeScrollList, won.Id);
			GenericRuneDataScreen rune = Gui<GenericRuneDataScreen>("RuneGenericPopUp");
			Tap(rune.equipRuneButton);
			game.Settle();
			// The rune goes into the slot written on the rune itself.
			Assert.Equal(won.Id, MyHero(1).GetEquippedRuneAtSlot(won.slot).runeId);
			// Index 0 works because this is the hero's only worn rune.
			Assert.Equal(won.Id, (int)ServerHero(game, 1)["equippedRunes"][0]["runeId"]);

			// The wearer plays the campaign's first stage beside the warlock: the rune's modifiers are the wearer's alone.
			Tap(Gui<TeamHeroInfoScreen>("TeamHeroInfo").backButton);
			game.Settle();
			BattlesTests.Fight(game, BattlesTests.OpenStage(game, 0));
			// Only the player's side of the battle is compared.
			TurnBattleSimulation.Entity[] party = SimulationView.Instance.Simulation.Entities.Where(x => x.Team == TurnBattleSimulation.EntityTeam.Player).ToArray();
			foreach (RuneAttributeModifier modifier in won.GetAllAttributesModifiers())
			{
				TurnBattleSimulation.Attribute attribute = SimulationView.Instance.Simulation.AttributeDefinitions.GetAttribute(modifier.attributeId);
				// For each attribute the rune modifies, the same base of 1000 must come out
				// different for the warlock (entity 2) and the wearer (entity 1). Entity ids match
				// hero ids here.
				Assert.NotEqual(party.Single(x => x.Id == 2).AttributeModifiers.Apply(attribute, 1000), party.Single(x => x.Id == 1).AttributeModifiers.Apply(attribute, 1000));
			}
			// Winning brings the game back to the team screen, where the hero is opened again.
			BattlesTests.WinToTheTeam(game);
			tab = OpenTab<TeamHeroInfoRuneTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.Gear);

			// The worn rune shows in its slot; taking it off costs its unequip price (50 gold at level 0).
			int gold = Me.Gold;
			Tap(tab.runeSlots[won.slot].button);
			Tap(Gui<GenericRuneDataScreen>("RuneGenericPopUp").unequipRuneButton);
			GUI3DPopup unequip = Popup("UnequipRunePopup");
			// The unequip price is 50 gold for a level 0 rune.
			Assert.Equal("50", ((UnequipRunePopup)unequip).costText.text);
			Tap(unequip.OkButton);
			game.Settle();

			// On the client, EquippedRunes becomes null, while the server keeps an empty array.
			Assert.Null(MyHero(1).EquippedRunes);
			Assert.Equal(gold - 50, Me.Gold);
			Assert.Empty(ServerHero(game, 1)["equippedRunes"].AsArray());
			Assert.Equal(gold - 50, (int)game.ServerPlayer()["gold"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void RunesPickedInTheSellTabAreSoldForTheirPrice()
	{
		using (TestGame game = new TestGame())
		{
			// Three unworn runes, all level 0, in slots 0, 1 and 2.
			game.StartPastTutorial(Funded(player => player["squadData"]["runes"] = new JsonArray(Rune(1, 0, "fury", 0), Rune(2, 1, "guard", 0), Rune(3, 2, "guard", 0))));
			TeamHeroInfoRuneTab tab = OpenTab<TeamHeroInfoRuneTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.Gear);
			// tabs[1] of the gear tab is the sell tab.
			RuneSellTab sell = (RuneSellTab)tab.tabs[1];
			// Switched in code; the picks below read the sell tab's own list.
			sell.toggle.isOn = true;

			TapRune(sell.runeScrollList, 1);
			TapRune(sell.runeScrollList, 3);
			// Runes 1 and 3 together sell for 100.
			Assert.Equal("100", sell.sellAmountText.text);
			// The sell button takes taps from the next frame on, once runes are picked.
			game.RunUntil(() => false, 1);
			Tap(sell.sellButton);
			Tap(Popup("SellRunePopup").OkButton);
			game.Settle();

			Assert.Equal(new[] { 2 }, Me.SquadData.Runes.Select(r => r.Id));
			// 1000 plus the 100 from the sale gives 1100.
			Assert.Equal(1100, Me.Gold);
			// Only rune 2 is left on the server too.
			Assert.Equal(new[] { 2 }, ServerRunes(game).Select(r => (int)r["Id"]));
			Assert.Equal(1100, (int)game.ServerPlayer()["gold"]);
			Assert.Empty(game.Exceptions);
		}
	}

	// Opens the gear upgrade screen of the hero's worn rune from its slot.
	private static RunePowerupScreen OpenGearUpgrade(TestGame game, TeamHeroInfoRuneTab tab, int slot)
	{
		// Opens the worn rune's popup from its slot; the upgrade screen is reached from there.
		Tap(tab.runeSlots[slot].button);
		Tap(Gui<GenericRuneDataScreen>("RuneGenericPopUp").upgradeRuneButton);
		// The screen is looked up only after the transition settles.
		game.Settle();
		return Gui<RunePowerupScreen>("GearUpgrade");
	}

	[Fact]
	public void ARunePowerUpSucceedsOrFailsAsTheServerAnswers()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(Funded(player =>
			{
				// Rune 1 at level 0 in slot 0 and rune 2 at level 2 in slot 1, both worn by the
				// paladin below.
				player["squadData"]["runes"] = new JsonArray(Rune(1, 0, "fury", 0), Rune(2, 1, "fury", 2));
				player["squadData"]["heroes"][0]["equippedRunes"] = new JsonArray(new JsonObject { ["slot"] = 0, ["runeId"] = 1 }, new JsonObject { ["slot"] = 1, ["runeId"] = 2 });
				// The inventory is replaced so that it holds only one big lucky stone.
				player["inventory"] = new JsonObject { ["LuckyStones"] = Items(("luckyStoneBig", 1)) };
			}));
			TeamHeroInfoRuneTab tab = OpenTab<TeamHeroInfoRuneTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.Gear);

			// Level 1 to 2 always succeeds (100%), for 100 gold.
			RunePowerupScreen upgrade = OpenGearUpgrade(game, tab, 0);
			Tap(upgrade.goldPowerupButton);
			game.Settle();
			// Rune 1 goes from level 0 to 1.
			Assert.Equal(1, Me.SquadData.GetRuneById(1).level);
			Assert.Equal(1, (int)ServerRunes(game)[0]["Level"]);
			Assert.Equal("Upgrade successful!", ((GearUpgradeCinematic)Popup("GearUpgradeCinematic")).upgradeResultText.text);
			UnityPlayer.TapScreen();
			game.Settle();
			// A tap after the result closes the cinematic.
			Assert.Null(GUI3DPopupManager.Instance.GetShowingPopup("GearUpgradeCinematic"));
			Tap(upgrade.closeButton);
			game.Settle();

			// Level 3 has no chance (0%) without a lucky stone: the gold is spent, the rune stays.
			upgrade = OpenGearUpgrade(game, tab, 1);
			// The chance shown for rune 2 at level 2 is 0.
			Assert.Equal("0", upgrade.upgradeChanceText.text);
			// No Settle before the tap below, so the server has not yet answered.
			Tap(upgrade.goldPowerupButton);
			// The reused popup waits for the server again: a tap before the answer does not close it.
			UnityPlayer.TapScreen();
			Assert.NotNull(GUI3DPopupManager.Instance.GetShowingPopup("GearUpgradeCinematic"));
			game.Settle();
			// The rune stays at level 2 after the failed try.
			Assert.Equal(2, Me.SquadData.GetRuneById(2).level);
			Assert.Equal(2, (int)ServerRunes(game)[1]["Level"]);
			Assert.Equal("Upgrade failed", ((GearUpgradeCinematic)Popup("GearUpgradeCinematic")).upgradeResultText.text);
			// Closes the failed result's popup before the lucky stone is picked.
			UnityPlayer.TapScreen();

			// With the big lucky stone (+100%) it goes up, and the stone is used.
			Tap(upgrade.openLuckyStonesButton);
			Tap(upgrade.luckyStonesScrollList.Items.Single(item => item.DataItem.Id == "luckyStoneBig").button);
			// With the stone picked, the chance reads 100.
			Assert.Equal("100", upgrade.upgradeChanceText.text);
			Tap(upgrade.goldPowerupButton);
			game.Settle();
			Assert.Equal(3, Me.SquadData.GetRuneById(2).level);
			Assert.Equal(3, (int)ServerRunes(game)[1]["Level"]);
			Assert.Equal(0, Me.Inventory.GetLuckyStonesAmount("luckyStoneBig"));
			// The server keeps the stone's entry but with Amount 0.
			Assert.Equal(0, (int)game.ServerPlayer()["inventory"]["LuckyStones"][0]["Amount"]);
			// 1000 − 100 (first upgrade) − 400 (failed try) − 400 (lucky try) leaves 100.
			Assert.Equal(1000 - 100 - 400 - 400, Me.Gold);
			Assert.Equal(Me.Gold, (int)game.ServerPlayer()["gold"]);
			Assert.Empty(game.Exceptions);
		}
	}

	// ---- Squad ----

	[Fact]
	public void TheSquadIsExpandedForGems()
	{
		using (TestGame game = new TestGame())
		{
			// No setup beyond the defaults: 1000 gold and 50 gems.
			game.StartPastTutorial(Funded(player => { }));
			TeamSquadCapacityButton capacity = Gui<TeamScreen>("Team").heroList.capacityButton.GetComponent<TeamSquadCapacityButton>();

			Tap(capacity.levelUpCapacityButton);
			BuyExpansionScreen expansion = Gui<BuyExpansionScreen>(BuyExpansionScreen.GUI_NAME);
			// The expansion costs 50 gems, all the player has.
			Assert.Equal("50", expansion.costText.text);
			Tap(expansion.buyButton);
			game.Settle();

			// Capacity goes from 20 to 25. The gems test shows that 20 is the starting value.
			Assert.Equal(25, Me.SquadData.BarracksCapacity);
			Assert.Equal(0, Me.Gems);
			Assert.Equal(25, (int)game.ServerPlayer()["squadData"]["barracksCapacity"]);
			Assert.Equal(0, (int)game.ServerPlayer()["gems"]);
			// The expansion screen closes after the purchase.
			Assert.False(GUI3DManager.Instance.IsActive(BuyExpansionScreen.GUI_NAME));
			Assert.Empty(game.Exceptions);
		}
	}

	// A full squad of 20 wins the second stage, whose drops have a hero: the server holds the hero as pending and the
	// result screen shows it with the full squad's choices. Answers the hero's avatar.
	private static string ShowPendingHeroPrize(TestGame game)
	{
		game.StartPastTutorial(Funded(player =>
		{
			// Records SinglePlayerId "1" as won once, so the stage at index 1 can be fought.
			player["singlePlayerProgress"] = new JsonObject { ["Battles"] = new JsonArray(new JsonObject { ["SinglePlayerId"] = "1", ["WonCount"] = 1 }) };
			// Ids 3 to 20 add 18 warlocks. With the starting two, that is 20 heroes, which fills
			// the capacity of 20.
			for (int id = 3; id <= 20; id++)
				player["squadData"]["heroes"].AsArray().Add(Hero(id, "warlock", 0, 0));
		}));
		// The stage takes three heroes.
		PartySelectorScreen party = BattlesTests.OpenStage(game, 1);
		// Fills the third party slot with the first hero in the list.
		Tap(party.partySlots[2].addHeroButton);
		Tap(party.playerHeroList.Items[0].button);
		BattlesTests.Fight(game, party);
		ResultScreen result = BattlesTests.WaitForResult(game);
		// Single: the battle response carries exactly one hero prize, and the server marks it
		// pending.
		PrizeData prize = TestGame.Logic.BattleMode.UpdateBattleResultResponse.prizes.Single(x => x.PrizeType == PrizeType.Hero);
		Assert.True(prize.Pending);
		// The squad stays at 20 on both sides, because the prize hero is not added.
		Assert.Equal(20, Me.SquadData.Heroes.Count);
		Assert.Equal(20, game.Server.State.Accounts.Values.Single().Heroes.Count);
		Assert.Single(game.ServerPlayer()["pendingPrizes"].AsArray());
		// Continue is taken once the heroes' xp shows; the reward chest then opens the hero's popup.
		for (int i = 0; i < 5 && GUI3DManager.Instance.GetActiveGUI("RewardScreen") == null; i++)
		{
			Tap(result.continueButton);
			game.RunUntil(() => GUI3DManager.Instance.GetActiveGUI("RewardScreen") != null, 200);
		}
		Assert.True(game.RunUntil(() => GUI3DManager.Instance.GetActiveGUI(GenericHeroDataScreen.GUI_NAME) != null, 300));
		// The hero popup opens in its full-squad layout, which offers the expand and sell choices.
		Assert.Equal("HeroSlotsFull", Gui<GenericHeroDataScreen>(GenericHeroDataScreen.GUI_NAME).infoLayout.ActiveLayoutId);
		// Returns the prize avatar so the caller can find the hero once it is claimed.
		return prize.HeroPrizes.Single().AvatarId;
	}

	[Fact]
	public void APendingPrizeHeroIsClaimedByExpandingTheSquad()
	{
		using (TestGame game = new TestGame())
		{
			string avatarId = ShowPendingHeroPrize(game);
			GenericHeroDataScreen screen = Gui<GenericHeroDataScreen>(GenericHeroDataScreen.GUI_NAME);
			// The expansion offered here costs 50 gems.
			Assert.Equal("50", screen.expandCostText.text);

			Tap(screen.expandButton);
			game.Settle();

			// 20 + 1: the claimed hero joins the squad as the last entry, with id 21 on the
			// server.
			Assert.Equal(21, Me.SquadData.Heroes.Count);
			Assert.Equal(avatarId, Me.SquadData.Heroes.Last().AvatarId);
			// Capacity 25, paid for with all 50 gems.
			Assert.Equal(25, Me.SquadData.BarracksCapacity);
			Assert.Equal(0, Me.Gems);
			Assert.Equal(21, game.Server.State.Accounts.Values.Single().Heroes.Count);
			Assert.Equal(avatarId, (string)ServerHero(game, 21)["avatarId"]);
			// Claiming clears the server's pending prize.
			Assert.Empty(game.ServerPlayer()["pendingPrizes"].AsArray());
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void APendingPrizeHeroIsSoldForGold()
	{
		using (TestGame game = new TestGame())
		{
			ShowPendingHeroPrize(game);
			int gold = Me.Gold;
			GenericHeroDataScreen screen = Gui<GenericHeroDataScreen>(GenericHeroDataScreen.GUI_NAME);
			// The sale price of the prize hero is 100 gold.
			Assert.Equal("100", screen.sellAmountText.text);

			Tap(screen.sellButton);
			game.Settle();

			// Selling does not add the hero, so the squad stays at 20.
			Assert.Equal(20, Me.SquadData.Heroes.Count);
			Assert.Equal(gold + 100, Me.Gold);
			Assert.Equal(gold + 100, (int)game.ServerPlayer()["gold"]);
			// Selling also clears the server's pending prize.
			Assert.Empty(game.ServerPlayer()["pendingPrizes"].AsArray());
			Assert.Empty(game.Exceptions);
		}
	}

	// Opens the change name popup from the settings' profile tab and types the name.
	private static ChangeNamePopup ChangeName(TestGame game, string name)
	{
		Tap(Gui<TopBar>("TopBar").settingsButton);
		game.Settle();
		// The settings open as a popup over the current screen.
		GameSettingsScreen settings = (GameSettingsScreen)Popup("GameSettings");
		// tabs[0] of the settings is the profile tab.
		GameSettingsProfileTab profile = (GameSettingsProfileTab)settings.tabs[0];
		profile.toggle.isOn = true;
		Tap(profile.changeNameButton);
		ChangeNamePopup popup = (ChangeNamePopup)Popup(ChangeNamePopup.GUI_NAME);
		// The text is set directly on the field instead of being typed key by key.
		popup.nameField.text = name;
		// The popup enables its buttons for a changed name on its next frame.
		game.RunUntil(() => false, 1);
		return popup;
	}

	[Fact]
	public void TheSquadIsRenamedWithGemsOrWithAToken()
	{
		using (TestGame game = new TestGame())
		{
			// Replaces the inventory with one change name token in Resources.
			game.StartPastTutorial(Funded(player => player["inventory"] = new JsonObject { ["Resources"] = Items(("changeNameToken", 1)) }));

			ChangeNamePopup popup = ChangeName(game, "Iron;Wolves");
			Tap(popup.buyButton);
			Tap(Popup("ConfirmationPopup").OkButton);
			game.Settle();
			// The typed "Iron;Wolves" is stored as "Iron Wolves": the semicolon becomes a space.
			Assert.Equal("Iron Wolves", Me.SquadData.Name);
			// Buying the rename costs 20 gems: 50 − 20 = 30.
			Assert.Equal(30, Me.Gems);
			Assert.Equal("Iron Wolves", (string)game.ServerPlayer()["squadData"]["name"]);
			Assert.Equal(30, (int)game.ServerPlayer()["gems"]);

			popup = ChangeName(game, "Night Owls");
			Tap(popup.useButton);
			Tap(Popup("ConfirmationPopup").OkButton);
			game.Settle();
			Assert.Equal("Night Owls", Me.SquadData.Name);
			Assert.Equal(0, Me.Inventory.GetResourcesAmount("changeNameToken"));
			// Using the token leaves the gems at 30.
			Assert.Equal(30, Me.Gems);
			Assert.Equal("Night Owls", (string)game.ServerPlayer()["squadData"]["name"]);
			// The token's server entry stays with Amount 0.
			Assert.Equal(0, (int)game.ServerPlayer()["inventory"]["Resources"][0]["Amount"]);

			// Without another token only gems are offered.
			popup = ChangeName(game, "Owls");
			// The one token is used up, so the use button is disabled.
			Assert.False(popup.useButton.interactable);
			Assert.True(popup.buyButton.interactable);
			Assert.Empty(game.Exceptions);
		}
	}

	// ---- Rules and error paths ----

	// Closes the not-enough popup the job opened instead of sending its command; its title names what is missing.
	private static void AssertOfferedMore(TestGame game, string popupName, string title)
	{
		GUI3DPopup popup = Popup(popupName);
		// Some popups leave the title empty and put the message in the body, so the body is
		// compared when the title is missing or empty.
		Assert.Equal(title, popup.Title != null && popup.Title.text.Length > 0 ? popup.Title.text : popup.Body.text);
		// Closing settles, so the screen under the popup is back in front for the next step.
		Tap(popup.CloseButton);
		game.Settle();
	}

	[Fact]
	public void WithoutTheGoldForItAPowerUpOrAnUnequipOffersGoldAndSendsNothing()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(Funded(player =>
			{
				// Overrides Funded's 1000 gold with 0, so none of the gold jobs can be afforded.
				player["gold"] = 0;
				player["squadData"]["runes"] = new JsonArray(Rune(1, 0, "fury", 0));
				// Rune 1 is worn by the paladin so that it can be unequipped and upgraded.
				player["squadData"]["heroes"][0]["equippedRunes"] = new JsonArray(new JsonObject { ["slot"] = 0, ["runeId"] = 1 });
			}));
			TeamHeroInfoScreen info = OpenHero(game, 1);

			TeamHeroInfoPowerUpTab powerUp = OpenTab<TeamHeroInfoPowerUpTab>(game, info, TeamHeroInfoTabIndex.PowerUp);
			TapHero(powerUp.heroScrollList, 2);
			Tap(powerUp.powerUpButton);
			Tap(Popup("PowerUpConfirmationPopup").OkButton);
			AssertOfferedMore(game, "GetCurrencyPopUp", "Not enough gold!");

			TeamHeroInfoRuneTab gear = OpenTab<TeamHeroInfoRuneTab>(game, info, TeamHeroInfoTabIndex.Gear);
			Tap(gear.runeSlots[0].button);
			Tap(Gui<GenericRuneDataScreen>("RuneGenericPopUp").unequipRuneButton);
			// The rune popup stays open after the gold offer closes, so its upgrade button is
			// tapped next.
			AssertOfferedMore(game, "GetCurrencyPopUp", "Not enough gold!");
			Tap(Gui<GenericRuneDataScreen>("RuneGenericPopUp").upgradeRuneButton);
			game.Settle();
			Tap(Gui<RunePowerupScreen>("GearUpgrade").goldPowerupButton);
			AssertOfferedMore(game, "GetCurrencyPopUp", "Not enough gold!");

			// Nothing changed on either side: the hero is still there, the rune is still worn, and
			// xp and rune level are still 0.
			Assert.NotNull(MyHero(2));
			Assert.Equal(1, MyHero(1).GetEquippedRuneAtSlot(0).runeId);
			Assert.Equal(0, Me.SquadData.GetRuneById(1).level);
			Assert.NotNull(ServerHero(game, 2));
			Assert.Equal(0, (int)ServerHero(game, 1)["xp"]);
			Assert.Single(ServerHero(game, 1)["equippedRunes"].AsArray());
			Assert.Equal(0, (int)ServerRunes(game)[0]["Level"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void WithoutTheGemsOrResourcesForItAnExpansionRenameOrPromotionIsNotSent()
	{
		using (TestGame game = new TestGame())
		{
			// Gems set to 0. There is no change name token and no crystals, because the inventory
			// is left as the game starts it.
			game.StartPastTutorial(Funded(player => player["gems"] = 0));

			Tap(Gui<TeamScreen>("Team").heroList.capacityButton.GetComponent<TeamSquadCapacityButton>().levelUpCapacityButton);
			Tap(Gui<BuyExpansionScreen>(BuyExpansionScreen.GUI_NAME).buyButton);
			AssertOfferedMore(game, "GetCurrencyPopUp", "Not enough gems!");
			// Closes the expansion screen so that the top bar's settings button can be reached.
			Tap(Gui<BuyExpansionScreen>(BuyExpansionScreen.GUI_NAME).closeButton);

			ChangeNamePopup rename = ChangeName(game, "Iron Wolves");
			// There is no token, so only buying with gems is offered.
			Assert.False(rename.useButton.interactable);
			Tap(rename.buyButton);
			AssertOfferedMore(game, "GetCurrencyPopUp", "Not enough gems!");
			Tap(rename.CloseButton);
			// The settings popup must be closed before the team list can be tapped again.
			Tap(Popup("GameSettings").CloseButton);
			game.Settle();

			Tap(OpenTab<TeamHeroInfoPromoteTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.Promote).promoteButton);
			// The promotion's shortfall comes as a MessagePopup, not the currency offer.
			AssertOfferedMore(game, "MessagePopup", "Not enough resources");

			// Capacity stays at the starting 20.
			Assert.Equal(20, Me.SquadData.BarracksCapacity);
			Assert.NotEqual("Iron Wolves", Me.SquadData.Name);
			Assert.Equal("paladin", MyHero(1).AvatarId);
			Assert.Equal(20, (int)game.ServerPlayer()["squadData"]["barracksCapacity"]);
			Assert.NotEqual("Iron Wolves", (string)game.ServerPlayer()["squadData"]["name"]);
			Assert.Equal("paladin", (string)ServerHero(game, 1)["avatarId"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void APowerUpTheServerCannotChargeIsRefusedAndTheGameReloadsTheServersHeroes()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(Funded(player => { }));
			// The server's state is changed under its Sync lock, apart from the client.
			lock (game.Server.State.Sync)
				game.ServerPlayer()["gold"] = 50;
			TeamHeroInfoPowerUpTab tab = OpenTab<TeamHeroInfoPowerUpTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.PowerUp);

			TapHero(tab.heroScrollList, 2);
			Tap(tab.powerUpButton);
			Tap(Popup("PowerUpConfirmationPopup").OkButton);
			// The client removes hero 2 at once, before the server answers.
			Assert.Null(MyHero(2));

			// The server's refusal puts the game in ServerError, and the game then returns to the
			// main screen.
			Assert.True(game.RunUntil(() => TestGame.Logic.State == GameState.ServerError));
			Assert.True(game.RunUntil(() => TestGame.InMain));
			// After the return, the client holds the server's data again: hero 2 is back, xp is 0,
			// and gold is 50.
			Assert.NotNull(MyHero(2));
			Assert.Equal(0, MyHero(1).Xp);
			Assert.Equal(50, Me.Gold);
			Assert.NotNull(ServerHero(game, 2));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void EquippingIntoAWornSlotDiscardsTheWornRuneOnceConfirmed()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(Funded(player =>
			{
				// Two runes for slot 0: rune 1 is worn and rune 2 is unworn.
				player["squadData"]["runes"] = new JsonArray(Rune(1, 0, "fury", 0), Rune(2, 0, "guard", 0));
				player["squadData"]["heroes"][0]["equippedRunes"] = new JsonArray(new JsonObject { ["slot"] = 0, ["runeId"] = 1 });
			}));
			TeamHeroInfoRuneTab tab = OpenTab<TeamHeroInfoRuneTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.Gear);
			RuneScrollList inventory = ((RuneInventoryTab)tab.tabs[0]).runeScrollList;
			// The inventory lists only unworn runes, so only rune 2 appears.
			Assert.Equal(new[] { 2 }, inventory.DataItems.Where(r => r != null).Select(r => r.Id));

			TapRune(inventory, 2);
			Tap(Gui<GenericRuneDataScreen>("RuneGenericPopUp").equipRuneButton);
			// Confirms replacing the worn rune.
			Tap(Popup("ConfirmationPopup").OkButton);
			game.Settle();

			Assert.Equal(2, MyHero(1).GetEquippedRuneAtSlot(0).runeId);
			// Rune 1 is removed from the rune list entirely, not returned to the inventory.
			Assert.Equal(new[] { 2 }, Me.SquadData.Runes.Select(r => r.Id));
			Assert.Equal(2, (int)ServerHero(game, 1)["equippedRunes"].AsArray().Single()["runeId"]);
			Assert.Equal(new[] { 2 }, ServerRunes(game).Select(r => (int)r["Id"]));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void AStarUpTakesExactlyAsManyHeroesOfAtLeastItsQualityAsTheNextStar()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(Funded(player =>
			{
				// Paladin 1 at quality 1 and level 9. Warlock 2 is quality 0, while warlock 3 and
				// goblin 4 are quality 1.
				player["squadData"]["heroes"] = new JsonArray(Hero(1, "paladin", 1, 9), Hero(2, "warlock", 0, 0), Hero(3, "warlock", 1, 0), Hero(4, "goblin", 1, 0));
			}));
			TeamHeroInfoPowerUpTab tab = OpenTab<TeamHeroInfoPowerUpTab>(game, OpenHero(game, 1), TeamHeroInfoTabIndex.PowerUp);

			// Only heroes of the same quality are offered; a quality 2 hero needs two of them.
			Assert.Equal(new[] { 3, 4 }, Ids(tab.heroScrollList.DataItems).OrderBy(id => id));
			TapHero(tab.heroScrollList, 3);
			// One pick is not enough for this star up, so the button stays disabled.
			Assert.False(tab.powerUpButton.interactable);
			TapHero(tab.heroScrollList, 4);
			Tap(tab.powerUpButton);
			Tap(Popup("PowerUpConfirmationPopup").OkButton);
			game.Settle();

			// The client shows Quality3 while the server stores 2. Heroes 3 and 4 are consumed.
			Assert.Equal(HeroQuality.Quality3, MyHero(1).Quality);
			Assert.Equal(new[] { 1, 2 }, Ids(Me.SquadData.Heroes));
			Assert.Equal(2, (int)ServerHero(game, 1)["quality"]);
			Assert.Equal(new[] { 1, 2 }, game.Server.State.Accounts.Values.Single().Heroes.Select(h => (int)h["id"]));
			// Two sacrifices at 200 gold each: 1000 − 200 − 200 = 600.
			Assert.Equal(1000 - 200 - 200, (int)game.ServerPlayer()["gold"]);
			Assert.Empty(game.Exceptions);
		}
	}
}
