/*
 * These tests start a game past the first tutorial, often after a lambda has edited the server's
 * stored player JSON, then drive shop, summon, vault, offer, in-app purchase, daily reward and
 * mission flows by invoking buttons and setting toggles directly. After each tap they settle a few
 * frames so popups and server replies can land. Shared helpers open a shop tab from the team
 * screen, tap a summon or purchase row, and tap through the prize screens that follow. Most tests
 * end with AssertSamePurse, which compares the client's gold, gems, common scrolls and hero count
 * with the server's account, so a change made on only one side fails. Each test also requires that
 * the game raised no exceptions.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Prime31;
using StandInServer;
using UnityEngine;
using Xunit;
using static TestGame;

// The shop, summon and reward jobs from the main screen: a player past the first tutorial whose server-kept data holds
// what the job needs (set on the server, then a later start of the game logs in with it), driven through the screens'
// own buttons, toggles and popups.
[Collection("Engine")]
public class ShopTests
{
	/// <summary>
	/// Reads an integer field of the server's player object; a missing key reads as 0.
	/// </summary>
	private static int ServerInt(TestGame game, string key)
	{
		return Json.GetInt(game.ServerAccount().Player, key, 0);
	}

	/// <summary>
	/// Casts whatever TestGame reports under that name, so a popup of the wrong type fails here
	/// with InvalidCastException rather than at a later member access.
	/// </summary>
	private static T Popup<T>(string name) where T : GUI3DPopup
	{
		return (T)TestGame.Popup(name);
	}

	// Taps the team screen's shop button, then the tab's toggle (the tabs are a toggle group).
	private static T OpenShopTab<T>(TestGame game, ShopScreenTabIndex index) where T : ShopTab
	{
		// The shop button is tapped only when the shop is not already up, so helpers can be called
		// back to back while the shop stays open, as the scroll summon test does with two summons
		// in a row.
		if (!ShopScreen.IsVisible())
			Gui<TeamScreen>("Team").shopButton.onClick.Invoke();
		game.Settle(5);
		ShopScreen shop = Popup<ShopScreen>(ShopScreen.POPUP_ID);
		// Clearing every other toggle first leaves the wanted tab as the only one on, whichever
		// tab the shop showed last.
		for (int i = 0; i < shop.shopTabs.Length; i++)
			if (i != (int)index)
				shop.shopTabs[i].toggle.isOn = false;
		shop.shopTabs[(int)index].toggle.isOn = true;
		// The tab array is indexed by the enum's integer value, so the cast assumes the tabs are
		// laid out in ShopScreenTabIndex order.
		return (T)shop.shopTabs[(int)index];
	}

	// Taps a summon offer of the shop's summon tab.
	private static void TapSummon(TestGame game, string scrollId)
	{
		ShopSummonTab tab = OpenShopTab<ShopSummonTab>(game, ShopScreenTabIndex.Summons);
		// Single throws when the offer is missing or listed twice, so a hidden offer also fails
		// the test.
		tab.summonScrollList.Items.Single(x => x.DataItem.Id == scrollId).button.onClick.Invoke();
	}

	// Taps through the prizes shown after a purchase: each reward screen plays out, then its data screen is closed.
	private static void CloseShownPrizes(TestGame game)
	{
		// The loop runs only while the manager reports prizes still showing; a purchase that gives
		// no prizes returns after these settle frames.
		game.Settle(5);
		while (ShowPrizesManager.Instance.IsShowPrizesInProgress)
		{
			// Each shown prize must reach a data screen; if none opens within RunUntil's wait, the
			// assert fails instead of looping forever.
			Assert.True(game.RunUntil(() => DataScreen() != null));
			DataScreen().closeButtons[0].onClick.Invoke();
			game.Settle(5);
		}
	}

	private static GenericDataScreen DataScreen()
	{
		// Prizes use one of these three popups depending on what they are; the first active one
		// wins, and null means no prize screen is open yet.
		foreach (string name in new[] { "HeroGenericPopUp", "PrizeGenericPopup", "RuneGenericPopUp" })
		{
			GUI3D gui = GUI3DManager.Instance.GetActiveGUI(name);
			if (gui != null)
				return gui.GetComponent<GenericDataScreen>();
		}
		return null;
	}

	// Waits for the summoned hero's screen after the cinematic and closes it; a summon is never a defence (the tower).
	private static HeroData FinishSummon(TestGame game)
	{
		Assert.True(game.RunUntil(() => GUI3DManager.Instance.IsActive("HeroGenericPopUp")));
		// The hero popup appears while the cinematic is still active; closing the hero screen must
		// also end the cinematic, which the check below confirms.
		Assert.True(GUI3DManager.Instance.IsActive("SummonCinematicScreen"));
		GenericHeroDataScreen heroScreen = Gui<GenericHeroDataScreen>("HeroGenericPopUp");
		heroScreen.closeButtons[0].onClick.Invoke();
		game.Settle(5);
		Assert.False(GUI3DManager.Instance.IsActive("SummonCinematicScreen"));
		// The newest hero is taken to be the last one in the squad list.
		Assert.False(GameData.Instance.PlayerData.SquadData.Heroes.Last().Parameters.IsDefense);
		return GameData.Instance.PlayerData.SquadData.Heroes.Last();
	}

	// One summon with a gold scroll, then back from the shop.
	private static void SummonAndGoBack(TestGame game)
	{
		TapSummon(game, "gold-scroll");
		FinishSummon(game);
		Popup<ShopScreen>(ShopScreen.POPUP_ID).backButton.onClick.Invoke();
		game.Settle(5);
	}

	private static int ServerScrolls(TestGame game)
	{
		// The ?? handles a player with no Scrolls array. The first common-scroll entry's Amount is
		// returned, and no entry counts as 0.
		foreach (JsonNode item in Json.GetArray(Json.GetObject(game.ServerAccount().Player, "inventory"), "Scrolls") ?? new JsonArray())
			if (Json.GetString((JsonObject)item, "Id", null) == "common-scroll")
				return Json.GetInt((JsonObject)item, "Amount", 0);
		return 0;
	}

	private static JsonObject Scrolls(int amount)
	{
		// Builds the inventory in the same shape ServerScrolls reads. For example, Scrolls(1)
		// gives the player one common scroll.
		return new JsonObject { ["Scrolls"] = new JsonArray(new JsonObject { ["Id"] = "common-scroll", ["Amount"] = amount }) };
	}

	// Taps a shop entry's row in one of the shop's item tabs, then Ok on the purchase confirmation.
	private static void BuyFromTab(TestGame game, ShopScreenTabIndex index, string entryId)
	{
		ShopTab tab = OpenShopTab<ShopTab>(game, index);
		// Each item tab keeps its rows in a differently named list. Any tab that is neither coins
		// nor energy is cast to the gems tab, and that cast throws for other tab types.
		GUI3DScrollListData<ShopItem, ShopEntry> list = tab is ShopCoinsTab ? ((ShopCoinsTab)tab).coinsScrollList
			: tab is ShopEnergyTab ? ((ShopEnergyTab)tab).energyScollList : (GUI3DScrollListData<ShopItem, ShopEntry>)((ShopGemsTab)tab).shopScrollList;
		ShopItem row = list.Items.Single(x => x.DataItem.Id == entryId);
		row.button.onClick.Invoke();
		game.Settle(5);
		// In-app rows skip the confirmation because the store purchase runs instead, so there is
		// no info popup to confirm and no prize display to tap through.
		if (!row.DataItem.IsIAP)
		{
			Popup<ShopItemInfoPopup>("ShopItemInfoPopup").OkButton.onClick.Invoke();
			CloseShownPrizes(game);
		}
	}

	private static void AssertSamePurse(TestGame game)
	{
		PlayerData player = GameData.Instance.PlayerData;
		// The client value is the expected one and the server's is the actual, so a failure shows
		// the server lagging or diverging.
		Assert.Equal(player.Gold, ServerInt(game, "gold"));
		Assert.Equal(player.Gems, ServerInt(game, "gems"));
		Assert.Equal(player.Inventory.GetScrollsAmount("common-scroll"), ServerScrolls(game));
		Assert.Equal(player.SquadData.Heroes.Count, game.ServerAccount().Heroes.Count);
	}

	private static int Now()
	{
		// Unix seconds, the form the tests write into server time fields such as
		// energySinglePlayerTime and LastFreeRollTime.
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	[Fact]
	public void SummonsAHeroForGoldThroughTheCinematic()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(settleFrames: 5);
			int gold = GameData.Instance.PlayerData.Gold;

			TapSummon(game, "gold-scroll");
			HeroData summoned = FinishSummon(game);

			PlayerData player = GameData.Instance.PlayerData;
			// The gold scroll costs 500 gold here.
			Assert.Equal(gold - 500, player.Gold);
			Assert.Equal(3, summoned.Id);
			Assert.Equal(1, player.Stats.HeroesSummonedCount);
			// The new hero has id 3, and the server's hero 3 carries the same avatar, so both
			// sides recorded the same summon.
			Assert.Equal(summoned.AvatarId, Json.GetString(game.ServerAccount().GetHero(3), "avatarId", null));
			AssertSamePurse(game);
			Assert.True(game.Exceptions.Count == 0, string.Join("\n", game.Exceptions));
		}
	}

	[Fact]
	public void AScrollSummonSpendsTheScrollAndTheFirstGemSummonIsOfferedOnce()
	{
		using (TestGame game = new TestGame())
		{
			// The lambda replaces the server player's inventory before login, leaving exactly one
			// common scroll to spend.
			game.StartPastTutorial(p => p["inventory"] = Scrolls(1), settleFrames: 5);
			PlayerData player = GameData.Instance.PlayerData;
			int gems = player.Gems;

			TapSummon(game, "common-scroll");
			FinishSummon(game);
			Assert.Equal(0, player.Inventory.GetScrollsAmount("common-scroll"));

			TapSummon(game, "first-gem-scroll");
			// The second summon shows its own hero alone, the first one's gone.
			Assert.True(game.RunUntil(() => GUI3DManager.Instance.IsActive("HeroGenericPopUp")));
			// Exactly one HeroView under the summon transform means the first summon's hero was
			// removed before the second was placed.
			Assert.Single(Gui<SummonCinematicScreen>("SummonCinematicScreen").summonTransform.GetComponentsInChildren<HeroView>());
			FinishSummon(game);
			// The first gem summon costs 20 gems.
			Assert.Equal(gems - 20, player.Gems);
			Assert.True(player.firstTimeGemScrollUsed);
			ShopSummonTab tab = OpenShopTab<ShopSummonTab>(game, ShopScreenTabIndex.Summons);
			// After its one use, the first gem summon is no longer listed; the three remaining
			// offers must appear in this order.
			Assert.Equal(new[] { "common-scroll", "gold-scroll", "gem-scroll" }, tab.summonScrollList.Items.Select(x => x.DataItem.Id));
			// Two starting heroes plus two summons make 4.
			Assert.Equal(4, player.SquadData.Heroes.Count);
			AssertSamePurse(game);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void AFullSquadIsRefusedAndOffersTheExpansion()
	{
		using (TestGame game = new TestGame())
		{
			// A barracks capacity of 2 with the two starting heroes makes the squad full, so the
			// summon is refused before anything is paid.
			game.StartPastTutorial(p => p["squadData"]["barracksCapacity"] = 2, settleFrames: 5);
			int gold = GameData.Instance.PlayerData.Gold;

			TapSummon(game, "gold-scroll");
			game.Settle(5);
			Popup<GUI3DPopup>("TeamIsFullPopup").OkButton.onClick.Invoke();
			game.Settle(5);

			Assert.True(GUI3DManager.Instance.IsActive("BuyExpansionPopup"));
			Assert.False(GUI3DManager.Instance.IsActive("SummonCinematicScreen"));
			Assert.Equal(gold, GameData.Instance.PlayerData.Gold);
			// The server also added no hero.
			Assert.Equal(2, game.ServerAccount().Heroes.Count);
			AssertSamePurse(game);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TooLittleGoldSendsThePlayerToTheGoldTab()
	{
		using (TestGame game = new TestGame())
		{
			// 100 gold is below the 500 summon price. The refusal shows GetCurrencyPopUp, whose
			// shop button must land on the gold tab.
			game.StartPastTutorial(p => p["gold"] = 100, settleFrames: 5);

			TapSummon(game, "gold-scroll");
			game.Settle(5);
			Popup<GetCurrencyPopup>("GetCurrencyPopUp").shopButton.onClick.Invoke();
			game.Settle(5);

			Assert.Equal(ShopScreenTabIndex.Gold, Popup<ShopScreen>(ShopScreen.POPUP_ID).GetCurrentTabIndex());
			Assert.Equal(100, GameData.Instance.PlayerData.Gold);
			Assert.Equal(2, GameData.Instance.PlayerData.SquadData.Heroes.Count);
			AssertSamePurse(game);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void BuysAScrollWithGoldAndGoldWithGemsAfterConfirming()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(settleFrames: 5);
			PlayerData player = GameData.Instance.PlayerData;
			int gold = player.Gold;
			int gems = player.Gems;

			// The scroll pack costs 300 gold and gives one common scroll.
			BuyFromTab(game, ShopScreenTabIndex.Gold, "scroll-pack");
			Assert.Equal(gold - 300, player.Gold);
			Assert.Equal(1, player.Inventory.GetScrollsAmount("common-scroll"));

			BuyFromTab(game, ShopScreenTabIndex.Gold, "gold-pack");
			// The gold pack costs 10 gems and adds 500 gold on top of the earlier purchase: gold -
			// 300 + 500.
			Assert.Equal(gold - 300 + 500, player.Gold);
			Assert.Equal(gems - 10, player.Gems);
			// Ok must also close the confirmation popup.
			Assert.False(GUI3DPopupManager.Instance.IsShowing("ShopItemInfoPopup"));
			AssertSamePurse(game);
			Assert.True(game.Exceptions.Count == 0, string.Join("\n", game.Exceptions));
		}
	}

	[Fact]
	public void RefillsTheEnergyForGemsOnlyWhenItIsNotFull()
	{
		using (TestGame game = new TestGame())
		{
			// Setting the energy time to now means no regeneration has accrued, so the client
			// reads exactly 3, as checked next.
			game.StartPastTutorial(p => { p["energySinglePlayer"] = 3; p["energySinglePlayerTime"] = Now(); }, settleFrames: 5);
			PlayerData player = GameData.Instance.PlayerData;
			int gems = player.Gems;
			Assert.Equal(3, player.GetSinglePlayerEnergy(GameServer.Instance.GetServerTimeNow()));

			BuyFromTab(game, ShopScreenTabIndex.Energy, "energy-refill");
			Assert.Equal(player.GetMaxEnergy(), player.GetSinglePlayerEnergy(GameServer.Instance.GetServerTimeNow()));
			// The server's energy must match the refilled maximum too, not only the client's.
			Assert.Equal(player.GetMaxEnergy(), (int)game.ServerPlayer()["energySinglePlayer"]);
			Assert.Equal(gems - 10, player.Gems);

			// With the energy full the row only refreshes: no confirmation, nothing paid.
			ShopEnergyTab tab = OpenShopTab<ShopEnergyTab>(game, ShopScreenTabIndex.Energy);
			// The row is tapped directly because BuyFromTab would wait for a confirmation that a
			// full energy bar never shows.
			tab.energyScollList.Items.Single(x => x.DataItem.Id == "energy-refill").button.onClick.Invoke();
			game.Settle(5);
			Assert.False(GUI3DPopupManager.Instance.IsShowing("ShopItemInfoPopup"));
			Assert.Equal(gems - 10, player.Gems);
			AssertSamePurse(game);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheFirstTimeOfferIsBoughtOnceThenTheSecondIsOffered()
	{
		using (TestGame game = new TestGame())
		{
			// The first-time offer timer started a minute before login, so the offer popup is up
			// once the game starts.
			game.StartPastTutorial(p => p["firstTimeOfferStartedTimer"] = Now() - 60, settleFrames: 5);
			game.DeclineSyncAccount();
			PlayerData player = GameData.Instance.PlayerData;
			int gold = player.Gold;
			int gems = player.Gems;

			SpecialOfferPopup offer = Popup<SpecialOfferPopup>(SpecialOfferPopup.POPUP_ID);
			offer.buyButton.onClick.Invoke();
			game.Settle(5);
			Popup<ShopItemInfoPopup>("ShopItemInfoPopup").OkButton.onClick.Invoke();
			CloseShownPrizes(game);

			Assert.False(GUI3DPopupManager.Instance.IsShowing(SpecialOfferPopup.POPUP_ID));
			Assert.True(player.firstTimeOfferBought);
			// The offer gives 1000 gold and two common scrolls for 30 gems.
			Assert.Equal(gold + 1000, player.Gold);
			Assert.Equal(gems - 30, player.Gems);
			Assert.Equal(2, player.Inventory.GetScrollsAmount("common-scroll"));
			Assert.True(Json.GetBool(game.ServerAccount().Player, "firstTimeOfferBought", false));
			AssertSamePurse(game);

			// A second later the second-time offer has its button on the team screen.
			game.RunUntil(() => false, 60);
			Assert.True(player.IsSecondTimeOfferAvailable);
			// Rebuilding the team screen makes its offer buttons reflect the new availability
			// before they are checked.
			TeamScreen.ForceRefresh();
			Assert.Contains(Gui<TeamScreen>("Team").offerButtonsContainer.GetComponentsInChildren<TeamOfferButton>(), x => x.secondTimeOfferContainer.activeSelf);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void AnInAppPurchaseIsRefusedUnpaidAndGivenOncePaid()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(settleFrames: 5);
			PlayerData player = GameData.Instance.PlayerData;
			int gems = player.Gems;

			// No successful purchase was queued, so the store refuses this one and neither side
			// gains gems.
			BuyFromTab(game, ShopScreenTabIndex.Gems, "gems-small");
			game.Settle(5);
			Assert.Equal(gems, player.Gems);
			Assert.Equal(gems, ServerInt(game, "gems"));

			// Only the next store purchase succeeds; gems-small then gives 100 gems.
			GoogleIAB.SucceedNextPurchase();
			BuyFromTab(game, ShopScreenTabIndex.Gems, "gems-small");
			game.Settle(5);
			Assert.Equal(gems + 100, player.Gems);
			Assert.False(IAPManager.Instance.HasPendingPurchases());
			AssertSamePurse(game);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void APaidPurchaseNotYetGivenIsGivenAtTheNextStart()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(settleFrames: 5);
			int gems = GameData.Instance.PlayerData.Gems;

			// Paid in the store while the game did not hear of it.
			GoogleIAB.SucceedNextPurchase();
			// The call goes straight to the store plugin with its product id. The game's purchase
			// flow never sees it, so only the next start can deliver it.
			GoogleIAB.purchaseProduct("gems.small");
			game.StartToMain();
			game.Settle(5);

			Assert.Equal(gems + 100, GameData.Instance.PlayerData.Gems);
			Assert.False(IAPManager.Instance.HasPendingPurchases());
			AssertSamePurse(game);

			// The purchase is given once: a later start finds nothing left to give.
			game.StartToMain();
			game.Settle(5);
			Assert.Equal(gems + 100, GameData.Instance.PlayerData.Gems);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void BuysThePackOfferFromItsTeamButtonOnce()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(settleFrames: 5);
			PlayerData player = GameData.Instance.PlayerData;
			int gold = player.Gold;
			int gems = player.Gems;

			// The pack offer is the one team button with its shop icon shown; Single fails if none
			// or several are.
			TeamOfferButton button = Gui<TeamScreen>("Team").offerButtonsContainer.GetComponentsInChildren<TeamOfferButton>().Single(x => x.shopIconContainer.activeSelf);
			button.button.onClick.Invoke();
			game.Settle(5);
			Assert.Equal("Starter pack", Popup<ShopPackOfferInfoPopup>(ShopPackOfferInfoPopup.POPUP_ID).PackOffer.EventTitle);
			Popup<ShopPackOfferInfoPopup>(ShopPackOfferInfoPopup.POPUP_ID).OkButton.onClick.Invoke();
			CloseShownPrizes(game);

			Assert.Equal(gold + 500, player.Gold);
			Assert.Equal(gems - 30, player.Gems);
			Assert.Equal(3, player.SquadData.Heroes.Count);
			AssertSamePurse(game);
			// Its one use is spent: the team screen has no button for it any more.
			Assert.DoesNotContain(Gui<TeamScreen>("Team").offerButtonsContainer.GetComponentsInChildren<TeamOfferButton>(), x => x.shopIconContainer.activeSelf);

			// Another offer in the same popup: its reused cells show the new prizes.
			ShopPackOfferInfoPopup.Show(PackOfferData.FromJson(MiniJSON.jsonDecode("{\"EventTitle\": \"Gold pack\", \"Prizes\": [{\"PrizeType\": 1, \"PrizeAmount\": 900}]}")));
			game.Settle();
			ShopPackOfferItem cell = Popup<ShopPackOfferInfoPopup>(ShopPackOfferInfoPopup.POPUP_ID).prizesScrollList.Items.Single();
			Assert.Equal("900", cell.GetComponentInChildren<ServerPrizeGUI>().amount.text);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheVaultScreenRollsFreeOnceADayThenAsksForItsPrice()
	{
		using (TestGame game = new TestGame())
		{
			// With 150 gold, the only roll the player can pay for is the free one.
			game.StartPastTutorial(p => p["gold"] = 150, settleFrames: 5);
			PlayerData player = GameData.Instance.PlayerData;
			int gems = player.Gems;
			Gui<TeamScreen>("Team").vaultButton.onClick.Invoke();
			game.Settle(5);
			VaultScreen vault = Gui<VaultScreen>("Vault");
			// The free roll is offered when the screen opens.
			Assert.True(vault.rollFreeContainer.activeSelf);

			vault.rollButton.onClick.Invoke();
			CloseShownPrizes(game);
			// One prize of each set: 300 gold or 10 gems, then a scroll or 100 gold.
			Assert.Equal(150 + (player.Gems == gems ? 300 : 0) + (player.Inventory.GetScrollsAmount("common-scroll") == 0 ? 100 : 0), player.Gold);
			// The free roll is spent, so the screen now shows the roll's cost.
			Assert.Equal(0, player.VaultProgress.GetFreeRollCount());
			Assert.True(vault.rollCostContainer.activeSelf);
			AssertSamePurse(game);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void WithTheFreeRollUsedTheVaultAsksForGoldItLacks()
	{
		using (TestGame game = new TestGame())
		{
			// Marks today's free roll as already used at the current time, so the roll now costs
			// more gold than the 150 held.
			game.StartPastTutorial(p => { p["gold"] = 150; p["vaultProgress"] = new JsonObject { ["LastFreeRollTime"] = Now(), ["RollsDoneToday"] = 1 }; }, settleFrames: 5);
			Gui<TeamScreen>("Team").vaultButton.onClick.Invoke();
			game.Settle(5);
			VaultScreen vault = Gui<VaultScreen>("Vault");
			Assert.True(vault.rollCostContainer.activeSelf);

			vault.rollButton.onClick.Invoke();
			game.Settle(5);

			Assert.True(GUI3DPopupManager.Instance.IsShowing("GetCurrencyPopUp"));
			Assert.Equal(150, GameData.Instance.PlayerData.Gold);
			AssertSamePurse(game);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void APaidVaultRollFromTheFeaturedTabIsConfirmedAndPaid()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(p => p["gold"] = 1000, settleFrames: 5);
			PlayerData player = GameData.Instance.PlayerData;
			int gems = player.Gems;

			ShopFeaturedTab tab = OpenShopTab<ShopFeaturedTab>(game, ShopScreenTabIndex.Featured);
			// The featured row that carries vault data is the vault roll.
			tab.featuredScrollList.Items.Single(x => x.DataItem.vaultData != null).button.onClick.Invoke();
			game.Settle(5);
			Popup<ShopVaultInfoPopup>("ShopGatchaInfoPopup").buyButton.onClick.Invoke();
			CloseShownPrizes(game);

			// The paid roll costs 200. For example, 300 gold and a scroll give 1000 - 200 + 300 +
			// 0 = 1100.
			int gold = 1000 - 200 + (player.Gems == gems ? 300 : 0) + (player.Inventory.GetScrollsAmount("common-scroll") == 0 ? 100 : 0);
			Assert.Equal(gold, player.Gold);
			// A paid roll leaves the day's free roll unused, so the count stays at 1.
			Assert.Equal(1, player.VaultProgress.GetFreeRollCount());
			AssertSamePurse(game);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheDayRewardOfALaterDayIsShownAndClaimed()
	{
		using (TestGame game = new TestGame())
		{
			// The first login gave the first day's reward; the next is due a day later.
			game.StartPastTutorial(p => p["dailyRewardData"]["lastRewardTime"] = Now() - 86400, settleFrames: 5);
			game.DeclineSyncAccount();
			PlayerData player = GameData.Instance.PlayerData;

			// The login moved the player to day index 1, and no reward list is pending on the
			// client because the reward came with the player data.
			Assert.Equal(1, GameData.Instance.DailyRewardDay);
			DailyRewardsScreen rewards = Popup<DailyRewardsScreen>("DailyRewards");
			Assert.Null(GameData.Instance.DailyRewards);
			rewards.CloseButton.onClick.Invoke();
			game.Settle(5);
			RewardsClaimed claimed = Popup<RewardsClaimed>("RewardsClaimPopUp");
			claimed.CloseButton.onClick.Invoke();
			game.Settle(5);

			// Day two's 5 gems were given with the login's player data.
			Assert.Equal(50 + 5, player.Gems);
			// The reward step moves on to 2.
			Assert.Equal(2, player.DailyRewardData.rewardStep);
			AssertSamePurse(game);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ADailyMissionStartsCountsASummonAndIsClaimed()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(settleFrames: 5);
			MissionEntry daily = MasterList<MissionMasterList, MissionEntry>.Instance.GetEntryById("daily-summon");
			// The daily mission starts some frames after login, so the test waits for it rather
			// than checking at once.
			Assert.True(game.RunUntil(() => daily.InProgress));
			Assert.False(daily.CanBeClaimed);

			SummonAndGoBack(game);
			Assert.True(daily.CanBeClaimed);
			int gold = GameData.Instance.PlayerData.Gold;

			Gui<TeamScreen>("Team").questButton.onClick.Invoke();
			game.Settle(5);
			MissionsScreen missions = Gui<MissionsScreen>("Missions");
			// Tapping a claimable mission's row claims it; the reward checked below is 200 gold.
			missions.missionsScrollList.Items.Single(x => x.DataItem == daily).button.onClick.Invoke();
			game.Settle(5);
			Popup<RewardsClaimed>("RewardsClaimPopUp").CloseButton.onClick.Invoke();
			game.Settle(5);

			Assert.True(daily.IsClaimed);
			Assert.Equal(gold + 200, GameData.Instance.PlayerData.Gold);
			AssertSamePurse(game);
			// Backing out of the missions screen must return to the team state.
			game.TapBack("Missions");
			Assert.Equal("Team", GUI3DManager.Instance.TransitionManager.CurrentState);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ClaimingAMissionStartsTheOneItUnlocksFromTheCurrentCount()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(settleFrames: 5);
			MissionEntry heroes = MasterList<MissionMasterList, MissionEntry>.Instance.GetEntryById("heroes-3");
			MissionEntry summons = MasterList<MissionMasterList, MissionEntry>.Instance.GetEntryById("summons-2");
			Assert.True(game.RunUntil(() => heroes.InProgress));
			Assert.False(summons.CanBeStarted);

			SummonAndGoBack(game);
			Gui<TeamScreen>("Team").questButton.onClick.Invoke();
			game.Settle(5);
			MissionsScreen missions = Gui<MissionsScreen>("Missions");
			// Switches the list from daily missions to the other missions, clearing the daily
			// toggle first.
			missions.toggleDaily.isOn = false;
			missions.toggleMission.isOn = true;
			missions.missionsScrollList.Items.Single(x => x.DataItem == heroes).button.onClick.Invoke();
			game.Settle(5);
			Popup<RewardsClaimed>("RewardsClaimPopUp").CloseButton.onClick.Invoke();
			game.Settle(5);

			// The summon made before it started does not count.
			Assert.True(summons.InProgress);
			// The mission starts from the current summon count of 1, so the earlier summon leaves
			// its progress at 0.
			Assert.Equal(0, summons.RequirementProgress);
			Assert.Equal(1, summons.StartingValue);
			// The server keeps the same starting value in the mission's entry under
			// missionsProgress.
			JsonNode serverStart = game.ServerAccount().Player["missionsProgress"]["Missions"].AsArray().Single(x => (string)x["MissionId"] == "summons-2")["StartingValue"];
			Assert.Equal(1, (int)serverStart);
			Assert.Contains(missions.missionsScrollList.Items, x => x.DataItem == summons);
			AssertSamePurse(game);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void AdsAreUnavailableForFreeEnergyAndTheOfferWall()
	{
		using (TestGame game = new TestGame())
		{
			game.StartPastTutorial(settleFrames: 5);
			PlayerData player = GameData.Instance.PlayerData;
			int energy = player.GetSinglePlayerEnergy(GameServer.Instance.GetServerTimeNow());
			// Waits up to 900 frames for the ad network to report itself available.
			Assert.True(game.RunUntil(() => AdNetworkManager.Instance.Available, 900));

			// The result screen's free energy button asks the ad network for a video (reached here by its call).
			bool? watched = null;
			AdNetworkManager.Instance.ShowVideoReward(x => watched = x);
			game.Settle(5);
			Assert.False(watched);
			Assert.False(GUI3DPopupManager.Instance.IsShowing("AdNetworkPopup"));

			ShopGemsTab gems = OpenShopTab<ShopGemsTab>(game, ShopScreenTabIndex.Gems);
			// The offer wall is the gems tab row flagged IsOfferWall.
			gems.shopScrollList.Items.Single(x => x.DataItem.IsOfferWall).button.onClick.Invoke();
			game.Settle(5);
			Assert.False(GUI3DPopupManager.Instance.IsShowing("AdNetworkOfferWallPopup"));

			// No ad ran, so the energy is unchanged.
			Assert.Equal(energy, player.GetSinglePlayerEnergy(GameServer.Instance.GetServerTimeNow()));
			AssertSamePurse(game);
			Assert.Empty(game.Exceptions);
		}
	}
}
