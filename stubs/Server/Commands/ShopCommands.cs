// Stands in for the game server: summons, shop and pack offer purchases, in-app purchases, vault rolls, ad energy and the daily reward.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// Each purchase is paid from the purse the server keeps (SquadCommands.Pay) and its prizes are
	/// drawn here and added to the player the server keeps, as the client adds them locally. The
	/// events on sale (vaults, pack offers) are the rows of the "vaults" and "packOffers" lists
	/// whose StartTime..EndTime holds the server's time.
	/// </summary>
	public static class ShopCommands
	{
		// ServerPrizeType
		private const int PrizeGold = 1;
		private const int PrizeGems = 2;
		private const int PrizeResource = 5;
		private const int PrizeHero = 6;
		private const int PrizeScroll = 9;
		private const int PrizePvpCurrency = 10;
		private const int PrizeRune = 11;
		private const int PrizeLuckyStone = 12;
		private const int PrizeRefillEnergy = 13;

		private const int SecondsInDay = 86400;
		// SummonScrollsEntry.FIRST_GEM_SUMMON_ID
		private const string FirstGemSummonId = "first-gem-scroll";
		// AdNetworkRewardData's least time between two uses of an ad reward.
		private const int AdMinTimeBetweenUses = 900;

		public static void Register(CommandRegistry commands)
		{
			commands.Add("summon_hero", SummonHero);
			commands.Add("shop_buy", BuyShop);
			commands.Add("shop_process_pending_purchases", ProcessPendingPurchases);
			commands.Add("pack_offer_buy", BuyPackOffer);
			commands.Add("vault_roll", RollVault);
			commands.Add("ad_claim_energy", ClaimAdEnergy);
		}

		/// <summary>
		/// The login's shop keys: the day's reward when it is due ("dailyRewards", "dailyRewardDay",
		/// already added to the player), "activeVaults" and "activePackOffers". Runs before the
		/// player's data is written to the reply.
		/// </summary>
		public static void AddLoginData(CommandContext context)
		{
			GiveDailyReward(context);
			context.Reply["activeVaults"] = Json.Text(ActiveEvents(context, "vaults"));
			context.Reply["activePackOffers"] = Json.Text(ActiveEvents(context, "packOffers"));
		}

		/// <summary>
		/// "scrollId" of a summonScrolls row, paid with its GoldSummonCost (else GemSummonCost) and,
		/// when NeedScroll, one scroll of that id; the first gem summon only once. "prize" is one
		/// hero drawn from its HeroPrizeId.
		/// </summary>
		private static void SummonHero(CommandContext context)
		{
			string scrollId = context.GetString("scrollId");
			JsonObject scroll = context.Data.GetRow("summonScrolls", scrollId);
			if (scroll == null)
				CommandContext.Refuse("Unknown summon scroll " + scrollId);
			JsonObject player = context.Account.Player;
			if (scrollId == FirstGemSummonId && Json.GetBool(player, "firstTimeGemScrollUsed", false))
				CommandContext.Refuse("The first gem summon is used");

			int gold = Json.GetInt(scroll, "GoldSummonCost", 0);
			SquadCommands.Pay(player, gold, gold > 0 ? 0 : Json.GetInt(scroll, "GemSummonCost", 0));
			if (Json.GetBool(scroll, "NeedScroll", true))
				SquadCommands.RemoveInventory(player, "Scrolls", scrollId, 1);
			if (scrollId == FirstGemSummonId)
				player["firstTimeGemScrollUsed"] = true;

			JsonObject prize = new JsonObject();
			prize["PrizeType"] = PrizeHero;
			prize["PrizeId"] = Json.GetString(scroll, "HeroPrizeId", string.Empty);
			prize["Amount"] = 1;
			Grant(context, prize);
			AddStat(player, "hh", 1);
			context.Reply["prize"] = Json.Text(prize);
		}

		/// <summary>
		/// "id" of an enabled shop row. An in-app purchase is paid in the store: "token" is the
		/// store's receipt, accepted once. Else it costs CostGems, or CostGold. "prize" is its
		/// DropBagId's prizes. The first- and second-time offers are sold once each.
		/// </summary>
		private static void BuyShop(CommandContext context)
		{
			JsonObject entry = ShopEntry(context, context.GetString("id"));
			string id = Json.GetString(entry, "Id", string.Empty);
			JsonObject player = context.Account.Player;
			bool firstOffer = id == Json.GetString(context.Data.GetRow("gameConstants", "firstTimeOfferShopId"), "Value", null);
			bool secondOffer = id == Json.GetString(context.Data.GetRow("gameConstants", "secondTimeOfferShopId"), "Value", null);
			if ((firstOffer && Json.GetBool(player, "firstTimeOfferBought", false)) || (secondOffer && Json.GetBool(player, "secondTimeOfferBought", false)))
				CommandContext.Refuse("The offer " + id + " is sold");

			if (Json.GetBool(entry, "IsIAP", false))
			{
				if (ShopIdOfPurchase(context, context.GetString("token"), id) != id)
					CommandContext.Refuse("No paid store purchase of " + id);
			}
			else
			{
				int gems = Json.GetInt(entry, "CostGems", 0);
				SquadCommands.Pay(player, gems > 0 ? 0 : Json.GetInt(entry, "CostGold", 0), gems);
			}
			if (firstOffer)
			{
				player["firstTimeOfferBought"] = true;
				player["secondTimeOfferStartedTimer"] = context.GetInt("serverTime", context.Now);
			}
			if (secondOffer)
				player["secondTimeOfferBought"] = true;
			context.Reply["prize"] = Json.Text(GrantDropBag(context, Json.GetString(entry, "DropBagId", string.Empty)));
		}

		/// <summary>
		/// "data": the store's receipts of purchases that were paid but not yet given. Each one not
		/// given before gives its shop entry's prizes: "processedPrizes" and the entries' ids in
		/// "processedShopEntriesIds" ("a;b").
		/// </summary>
		private static void ProcessPendingPurchases(CommandContext context)
		{
			JsonArray prizes = new JsonArray();
			List<string> shopIds = new List<string>();
			foreach (JsonNode receipt in Json.GetArray(context.Parameters, "data") ?? new JsonArray())
			{
				string text;
				JsonValue value = receipt as JsonValue;
				string shopId = value != null && value.TryGetValue(out text) ? ShopIdOfPurchase(context, text, null) : null;
				if (shopId == null)
					continue;
				foreach (JsonNode prize in GrantDropBag(context, Json.GetString(ShopEntry(context, shopId), "DropBagId", string.Empty)))
					prizes.Add(prize.DeepClone());
				shopIds.Add(shopId);
			}
			context.Reply["processedPrizes"] = Json.Text(prizes);
			context.Reply["processedShopEntriesIds"] = string.Join(";", shopIds);
		}

		/// <summary>
		/// "packOfferId" of a pack offer on sale, within its Limit of purchases; it costs
		/// OfferCostGems, or OfferCostGold. "prize" is its Prizes.
		/// </summary>
		private static void BuyPackOffer(CommandContext context)
		{
			JsonObject offer = EventOnSale(context, "packOffers", context.GetString("packOfferId"));
			int gems = Json.GetInt(offer, "OfferCostGems", 0);
			SquadCommands.Pay(context.Account.Player, gems > 0 ? 0 : Json.GetInt(offer, "OfferCostGold", 0), gems);
			JsonArray prizes = new JsonArray();
			foreach (JsonNode prize in Json.GetArray(offer, "Prizes") ?? new JsonArray())
				prizes.Add(Grant(context, Rewards.Prize(context.State.Random, (JsonObject)prize)));
			CountEventUse(context.Account.Player, offer);
			context.Reply["prize"] = Json.Text(prizes);
		}

		/// <summary>
		/// "vaultId" of a vault on sale, within its Limit of rolls: with "freeRoll" one of the
		/// day's dailyFreeVaultRolls, else it costs RollCostGold, or RollCostGems. One prize is
		/// drawn from each of its Sets: their Ids in "vaultPrizeIdsPerSet", the prizes in
		/// "rollPrizesPerSet".
		/// </summary>
		private static void RollVault(CommandContext context)
		{
			JsonObject vault = EventOnSale(context, "vaults", context.GetString("vaultId"));
			JsonObject player = context.Account.Player;
			if (context.GetBool("freeRoll"))
			{
				JsonObject progress = Json.GetObject(player, "vaultProgress") ?? new JsonObject();
				int dayStart = context.Now - context.Now % SecondsInDay;
				int rollsDone = Json.GetInt(progress, "LastFreeRollTime", 0) < dayStart ? 0 : Json.GetInt(progress, "RollsDoneToday", 0);
				if (rollsDone >= SquadCommands.Constant(context.Data, "dailyFreeVaultRolls", 1))
					CommandContext.Refuse("No free vault roll left today");
				progress["RollsDoneToday"] = rollsDone + 1;
				progress["LastFreeRollTime"] = context.GetInt("serverTime", context.Now);
				player["vaultProgress"] = progress;
			}
			else
			{
				int gold = Json.GetInt(vault, "RollCostGold", 0);
				SquadCommands.Pay(player, gold, gold > 0 ? 0 : Json.GetInt(vault, "RollCostGems", 0));
			}

			JsonArray prizeIds = new JsonArray();
			JsonArray prizes = new JsonArray();
			foreach (JsonNode set in Json.GetArray(vault, "Sets") ?? new JsonArray())
			{
				JsonArray setPrizes = Json.GetArray((JsonObject)set, "Prizes");
				if (setPrizes == null || setPrizes.Count == 0)
					continue;
				JsonObject drawn = (JsonObject)setPrizes[context.State.Random.Next(setPrizes.Count)];
				prizeIds.Add(Json.GetInt(drawn, "Id", 0));
				prizes.Add(Grant(context, Rewards.Prize(context.State.Random, Json.GetObject(drawn, "ServerPrize"))));
			}
			CountEventUse(player, vault);
			context.Reply["vaultPrizeIdsPerSet"] = Json.Text(prizeIds);
			context.Reply["rollPrizesPerSet"] = Json.Text(prizes);
		}

		/// <summary>
		/// The energy of a watched ad ("serverTime"); the client adds the energy. Refused sooner than
		/// the least time between two uses after the last one.
		/// </summary>
		private static void ClaimAdEnergy(CommandContext context)
		{
			JsonObject player = context.Account.Player;
			JsonObject ads = Json.GetObject(player, "adNetworkData") ?? new JsonObject();
			JsonObject freeEnergy = Json.GetObject(ads, "freeEnergy") ?? new JsonObject();
			int serverTime = context.GetInt("serverTime", context.Now);
			int lastUse = Json.GetInt(freeEnergy, "lastUseServerTime", 0);
			if (lastUse > 0 && serverTime - lastUse < AdMinTimeBetweenUses)
				CommandContext.Refuse("Free energy was claimed at " + lastUse);
			freeEnergy["lastUseServerTime"] = serverTime;
			freeEnergy["totalUses"] = Json.GetInt(freeEnergy, "totalUses", 0) + 1;
			ads["freeEnergy"] = freeEnergy;
			player["adNetworkData"] = ads;
		}

		/// <summary>
		/// Once a server day (the first login of the day), the next row of the dailyRewards list
		/// gives its DropBagId. The cycle starts again after its last row, or when
		/// dailyRewardsResetLimit days have passed since it started.
		/// </summary>
		private static void GiveDailyReward(CommandContext context)
		{
			JsonObject player = context.Account.Player;
			JsonObject reward = Json.GetObject(player, "dailyRewardData") ?? new JsonObject();
			int dayStart = context.Now - context.Now % SecondsInDay;
			List<JsonObject> days = new List<JsonObject>(context.Data.Rows("dailyRewards"));
			if (days.Count == 0 || Json.GetInt(reward, "lastRewardTime", 0) >= dayStart)
				return;

			int step = Json.GetInt(reward, "rewardStep", 0);
			int cycleStart = Json.GetInt(reward, "startedCycleTime", 0);
			if (cycleStart <= 0 || step >= days.Count || (context.Now - cycleStart) / SecondsInDay >= SquadCommands.Constant(context.Data, "dailyRewardsResetLimit", 30))
			{
				step = 0;
				cycleStart = dayStart;
			}
			JsonArray prizes = GrantDropBag(context, Json.GetString(days[step], "DropBagId", string.Empty));
			reward["rewardStep"] = step + 1;
			reward["lastRewardTime"] = context.Now;
			reward["startedCycleTime"] = cycleStart;
			player["dailyRewardData"] = reward;
			context.Reply["dailyRewards"] = Json.Text(prizes);
			context.Reply["dailyRewardDay"] = step;
		}

		private static JsonObject ShopEntry(CommandContext context, string id)
		{
			JsonObject entry = context.Data.GetRow("shop", id);
			if (entry == null || !Json.GetBool(entry, "Enabled", false))
				CommandContext.Refuse("No shop entry " + id + " on sale");
			return entry;
		}

		/// <summary>
		/// The shop entry a store receipt ({data, signature}, data holding the purchase's productId
		/// and purchaseToken) paid for: the shopMarket row with that MarketId. Null for a receipt
		/// that is not a purchase, not of shopId (when given) or was given before; else the receipt
		/// is marked as given.
		/// </summary>
		private static string ShopIdOfPurchase(CommandContext context, string receipt, string shopIdWanted)
		{
			JsonObject purchase = Json.Parse(Json.GetString(Json.Parse(receipt) as JsonObject, "data", string.Empty)) as JsonObject;
			string productId = Json.GetString(purchase, "productId", string.Empty);
			string purchaseToken = Json.GetString(purchase, "purchaseToken", string.Empty);
			string shopId = null;
			foreach (JsonObject market in context.Data.Rows("shopMarket"))
			{
				if (productId.Length > 0 && Json.GetString(market, "MarketId", null) == productId)
					shopId = Json.GetString(market, "ShopId", null);
			}
			if (shopId == null || purchaseToken.Length == 0 || (shopIdWanted != null && shopId != shopIdWanted))
				return null;

			JsonObject player = context.Account.Player;
			JsonArray given = Json.GetArray(player, "givenPurchaseTokens");
			if (given == null)
			{
				given = new JsonArray();
				player["givenPurchaseTokens"] = given;
			}
			foreach (JsonNode token in given)
			{
				if (token != null && token.GetValue<string>() == purchaseToken)
					return null;
			}
			given.Add(purchaseToken);
			return shopId;
		}

		/// <summary>
		/// The rows of an event list on sale at the server's time.
		/// </summary>
		private static JsonArray ActiveEvents(CommandContext context, string list)
		{
			JsonArray events = new JsonArray();
			foreach (JsonObject row in context.Data.Rows(list))
			{
				if (Json.GetInt(row, "StartTime", 0) <= context.Now && context.Now < Json.GetInt(row, "EndTime", 0))
					events.Add(row.DeepClone());
			}
			return events;
		}

		/// <summary>
		/// The event of that Id, on sale and with uses left for the player (EventProgressData).
		/// </summary>
		private static JsonObject EventOnSale(CommandContext context, string list, string id)
		{
			foreach (JsonNode row in ActiveEvents(context, list))
			{
				JsonObject ev = (JsonObject)row;
				if (Json.GetString(ev, "Id", null) != id)
					continue;
				int limit = Json.GetInt(ev, "Limit", 0);
				if (limit > 0 && Json.GetInt(EventCounter(context.Account.Player, Json.GetInt(ev, "Id", 0)), "Counter", 0) >= limit)
					CommandContext.Refuse("No uses left of event " + id);
				return ev;
			}
			CommandContext.Refuse("No event " + id + " on sale in " + list);
			return null;
		}

		/// <summary>
		/// Counts a use of an event with a Limit, as EventProgressData.UpdateActionLimit does.
		/// </summary>
		private static void CountEventUse(JsonObject player, JsonObject ev)
		{
			if (Json.GetInt(ev, "Limit", 0) > 0)
			{
				JsonObject counter = EventCounter(player, Json.GetInt(ev, "Id", 0));
				counter["Counter"] = Json.GetInt(counter, "Counter", 0) + 1;
			}
		}

		private static JsonObject EventCounter(JsonObject player, int eventId)
		{
			JsonObject progress = Json.GetObject(player, "eventProgressData");
			if (progress == null)
			{
				progress = new JsonObject();
				player["eventProgressData"] = progress;
			}
			JsonArray counters = Json.GetArray(progress, "ActionsByEventId");
			if (counters == null)
			{
				counters = new JsonArray();
				progress["ActionsByEventId"] = counters;
			}
			foreach (JsonNode node in counters)
			{
				if (Json.GetInt((JsonObject)node, "EventId", -1) == eventId)
					return (JsonObject)node;
			}
			JsonObject counter = new JsonObject { ["EventId"] = eventId, ["Counter"] = 0 };
			counters.Add(counter);
			return counter;
		}

		/// <summary>
		/// The prizes of every "drops" row of the bag, given to the player.
		/// </summary>
		public static JsonArray GrantDropBag(CommandContext context, string bagId, bool holdIfNoRoom = false)
		{
			JsonArray prizes = new JsonArray();
			foreach (JsonObject row in context.Data.Rows("drops"))
			{
				if (bagId.Length > 0 && Json.GetString(row, "BagId", null) == bagId)
					prizes.Add(Grant(context, Rewards.Prize(context.State.Random, row), holdIfNoRoom));
			}
			return prizes;
		}

		/// <summary>
		/// Gives a prize to the player the server keeps, as PlayerData.AddPrize does: currencies,
		/// inventory items, heroes and runes, drawn here (HeroPrizes or RunePrizes, Amount of them)
		/// from the serverHeroPrize or serverRunePrize row PrizeId, and the refill of single-player
		/// energy. Other energies and boosts are the client's own. A battle's heroes and runes that
		/// don't fit in the squad are held pending (holdIfNoRoom), as the client drops them.
		/// </summary>
		public static JsonObject Grant(CommandContext context, JsonObject prize, bool holdIfNoRoom = false)
		{
			JsonObject player = context.Account.Player;
			string id = Json.GetString(prize, "PrizeId", string.Empty);
			int amount = Json.GetInt(prize, "Amount", 0);
			switch (Json.GetInt(prize, "PrizeType", 0))
			{
			case PrizeGold:
				SquadCommands.AddGold(player, amount);
				break;
			case PrizeGems:
				player["gems"] = Json.GetInt(player, "gems", 0) + amount;
				break;
			case PrizePvpCurrency:
				player["pvpCurrency"] = Json.GetInt(player, "pvpCurrency", 0) + amount;
				break;
			case PrizeResource:
				SquadCommands.AddInventory(player, "Resources", id, amount);
				break;
			case PrizeScroll:
				SquadCommands.AddInventory(player, "Scrolls", id, amount);
				break;
			case PrizeLuckyStone:
				SquadCommands.AddInventory(player, "LuckyStones", id, amount);
				break;
			case PrizeRefillEnergy:
				SquadCommands.FillSinglePlayerEnergy(context.Data, player, context.GetInt("serverTime", context.Now));
				break;
			case PrizeHero:
			{
				JsonArray heroes = new JsonArray();
				for (int i = 0; i < System.Math.Max(amount, 1); i++)
					heroes.Add(DrawHero(context, id));
				prize["HeroPrizes"] = heroes;
				if (holdIfNoRoom && SquadCommands.HoldIfNoRoom(context, prize))
					break;
				foreach (JsonNode hero in heroes)
					SquadCommands.AddHero(context, (JsonObject)hero);
				break;
			}
			case PrizeRune:
			{
				JsonArray runes = new JsonArray();
				for (int i = 0; i < System.Math.Max(amount, 1); i++)
					runes.Add(DrawRune(context, id));
				prize["RunePrizes"] = runes;
				if (holdIfNoRoom && SquadCommands.HoldIfNoRoom(context, prize))
					break;
				foreach (JsonNode rune in runes)
				{
					SquadCommands.AddRune(context.Account.Squad, (JsonObject)rune.DeepClone());
					AddStat(player, "rr", 1);
				}
				break;
			}
			}
			return prize;
		}

		/// <summary>
		/// A hero (HeroPrizeData keys) of the row's AvatarId, or of any enabled avatar that is no
		/// boss, not awakened and no defence when it has none, with a level and a quality in the row's ranges
		/// and a personality of the personality list.
		/// </summary>
		private static JsonObject DrawHero(CommandContext context, string heroPrizeId)
		{
			JsonObject row = context.Data.GetRow("serverHeroPrize", heroPrizeId);
			if (row == null)
				CommandContext.Refuse("Unknown hero prize " + heroPrizeId);
			string avatarId = Json.GetString(row, "AvatarId", string.Empty);
			if (avatarId.Length == 0)
			{
				List<string> avatars = new List<string>();
				foreach (JsonObject avatar in context.Data.Rows("avatars"))
				{
					if (Json.GetBool(avatar, "Enabled", false) && !Json.GetBool(avatar, "IsBoss", false) && !Json.GetBool(avatar, "IsAwaken", false) && !Json.GetBool(avatar, "IsDefense", false))
						avatars.Add(Json.GetString(avatar, "Id", string.Empty));
				}
				if (avatars.Count == 0)
					CommandContext.Refuse("No avatar for hero prize " + heroPrizeId);
				avatarId = avatars[context.State.Random.Next(avatars.Count)];
			}
			List<int> personalities = new List<int>();
			foreach (JsonObject personality in context.Data.Rows("personality"))
				personalities.Add(Json.GetInt(personality, "HeroPersonality", 0));

			JsonObject hero = new JsonObject();
			hero["AvatarId"] = avatarId;
			hero["Quality"] = context.State.Random.Next(Json.GetInt(row, "PrizeMinQuality", 0), Json.GetInt(row, "PrizeMaxQuality", 0) + 1);
			hero["Level"] = context.State.Random.Next(Json.GetInt(row, "PrizeMinLevel", 0), Json.GetInt(row, "PrizeMaxLevel", 0) + 1);
			hero["Personality"] = personalities.Count > 0 ? personalities[context.State.Random.Next(personalities.Count)] : 0;
			hero["Shiny"] = false;
			return hero;
		}

		/// <summary>
		/// A rune of the serverRunePrize row: level 0, of one of its PossibleSets ("fury;guard"),
		/// with the main stat of a runeMainStats row of a quality in its range.
		/// </summary>
		private static JsonObject DrawRune(CommandContext context, string runePrizeId)
		{
			JsonObject row = context.Data.GetRow("serverRunePrize", runePrizeId);
			if (row == null)
				CommandContext.Refuse("Unknown rune prize " + runePrizeId);
			int quality = context.State.Random.Next(Json.GetInt(row, "PrizeMinQuality", 0), Json.GetInt(row, "PrizeMaxQuality", 0) + 1);
			List<JsonObject> mainStats = new List<JsonObject>();
			foreach (JsonObject mainStat in context.Data.Rows("runeMainStats"))
			{
				if (Json.GetInt(mainStat, "Quality", -1) == quality)
					mainStats.Add(mainStat);
			}
			string[] sets = Json.GetString(row, "PossibleSets", string.Empty).Split(';', System.StringSplitOptions.RemoveEmptyEntries);
			if (mainStats.Count == 0 || sets.Length == 0)
				CommandContext.Refuse("No rune for rune prize " + runePrizeId);
			return RuneCommands.CreateRune(mainStats[context.State.Random.Next(mainStats.Count)], sets[context.State.Random.Next(sets.Length)]);
		}

		/// <summary>
		/// Adds to one of the player's StatsData counters.
		/// </summary>
		public static void AddStat(JsonObject player, string key, int amount)
		{
			JsonObject stats = Json.GetObject(player, "stats");
			if (stats == null)
			{
				stats = new JsonObject();
				player["stats"] = stats;
			}
			stats[key] = Json.GetInt(stats, key, 0) + amount;
		}
	}
}
