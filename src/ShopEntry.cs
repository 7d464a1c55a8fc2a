/*
 * Holds one shop item's data, loaded from a JSON hashtable, and works out the prices shown for it.
 * Gold and gem costs are scaled by the first active limited-time sale that targets this entry's Id
 * and passes the player's action-limit check. Real-money prices come from the store's IAP product
 * on iOS and Android, or else from the platform market entry. The drop bag named by DropBagId
 * decides both whether the item can be bought and which shop tab it goes in. InitFromJson must run
 * first, since the other methods read the fields it sets.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShopEntry : MasterListEntry
{
	private string Name;
	private string Description;
	public bool Enabled;
	public string Icon;
	public string Background;
	private int CostGold;
	private int CostGems;
	public bool IsIAP;
	public string DropBagId;
	public bool SaleOnly;
	public bool ShowInShop;
	public bool IsOfferWall;

	public GUI3DLocalizationTextProxy NameLocalizable
	{
		get
		{
			// A new proxy is built on every read, so it reflects the Name and Id present at that
			// moment.
			return new GUI3DLocalizationTextProxy("Shop", Name, Id);
		}
	}

	public GUI3DLocalizationTextProxy DescriptionLocalizable
	{
		get
		{
			return new GUI3DLocalizationTextProxy("Shop", Description, Id);
		}
	}

	public ShopMarketEntry MarketEntry
	{
		get
		{
			// This is looked up again on each access, keyed by the current platform id and this
			// Id. It can be null when nothing matches, which is why callers check it.
			return MasterList<ShopMarketMasterList, ShopMarketEntry>.Instance.GetEntryByPlatformIdAndShopId(AccountServer.GetPlatformId(), Id);
		}
	}

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);
		// Missing keys take the given defaults, so an absent cost reads as 0, which the cost
		// getters treat as not charged in that currency.
		Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
		Description = MiniJSONUtils.GetString(ht, "Description", string.Empty);
		Enabled = MiniJSONUtils.GetBool(ht, "Enabled", false);
		Icon = MiniJSONUtils.GetString(ht, "Icon", string.Empty);
		Background = MiniJSONUtils.GetString(ht, "Background", string.Empty);
		CostGold = MiniJSONUtils.GetInt32(ht, "CostGold", 0);
		CostGems = MiniJSONUtils.GetInt32(ht, "CostGems", 0);
		IsIAP = MiniJSONUtils.GetBool(ht, "IsIAP", false);
		SaleOnly = MiniJSONUtils.GetBool(ht, "SaleOnly", false);
		DropBagId = MiniJSONUtils.GetString(ht, "DropBagId", string.Empty);
		ShowInShop = MiniJSONUtils.GetBool(ht, "ShowInShop", false);
	}

	public int GetPricePercent(int serverTime)
	{
		ActiveLimitedTimeSaleData limitedTimeSale = GetLimitedTimeSale(serverTime);
		if (limitedTimeSale != null)
		{
			// A 30 percent discount gives 70. A discount above 100 is clamped to 0 rather than
			// going negative.
			return Math.Max(100 - limitedTimeSale.PriceDiscountPercent, 0);
		}
		return 100;
	}

	public int GetAmountPercent(int serverTime)
	{
		ActiveLimitedTimeSaleData limitedTimeSale = GetLimitedTimeSale(serverTime);
		if (limitedTimeSale != null)
		{
			// An AmountIncreasePercent of 50 gives 150.
			return Math.Max(100 + limitedTimeSale.AmountIncreasePercent, 0);
		}
		return 100;
	}

	public ActiveLimitedTimeSaleData GetLimitedTimeSale(int serverTime)
	{
		for (int i = 0; i < GameData.Instance.ActiveLimitedTimeSales.Length; i++)
		{
			// Only the first sale that is active at serverTime and targets this Id is considered.
			// Later matches are ignored even when this one fails the limit check.
			if (GameData.Instance.ActiveLimitedTimeSales[i].IsActive(serverTime) && GameData.Instance.ActiveLimitedTimeSales[i].ShopEntryId == Id)
			{
				ActiveLimitedTimeSaleData result = GameData.Instance.ActiveLimitedTimeSales[i];
				// When the player's event progress rejects the sale, null is returned, so both
				// percents fall back to 100.
				if (!GameData.Instance.PlayerData.EventProgressData.ValidateActionsLimit(result))
				{
					result = null;
				}
				return result;
			}
		}
		return null;
	}

	public int GetCostGold(int serverTime, bool includeLimitedTimeSales = true)
	{
		if (CostGold > 0)
		{
			int pricePercent = ((!includeLimitedTimeSales) ? 100 : GetPricePercent(serverTime));
			// Integer math truncates: 25 gold at 70 percent gives 1750/100 = 17. The result is
			// clamped to at least 1, so a positive price never becomes free, even at a full
			// discount.
			return Math.Max(CostGold * pricePercent / 100, 1);
		}
		return 0;
	}

	public int GetCostGems(int serverTime, bool includeLimitedTimeSales = true)
	{
		if (CostGems > 0)
		{
			int pricePercent = ((!includeLimitedTimeSales) ? 100 : GetPricePercent(serverTime));
			return Math.Max(CostGems * pricePercent / 100, 1);
		}
		return 0;
	}

	public int GetCostMarket()
	{
		if (MarketEntry != null)
		{
			return MarketEntry.CostMarket;
		}
		return 0;
	}

	public string GetPlatformMarketId()
	{
		if (MarketEntry != null)
		{
			return MarketEntry.MarketId;
		}
		return string.Empty;
	}

	public string GetInAppPrice()
	{
		// On mobile the store's localized price is preferred. If no product is found, the code
		// falls through to the market data below.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			IAPProduct iAPProduct = MonoBehaviorSingleton<IAPManager>.Instance.GetIAPProduct(this);
			if (iAPProduct != null)
			{
				return FormatPrice(iAPProduct.localizedPrice, iAPProduct.priceCurrencyCode, iAPProduct.priceCurrencyCode);
			}
		}
		string platformMarketCostPreffix = GetPlatformMarketCostPreffix();
		string platformMarketCostSuffix = GetPlatformMarketCostSuffix();
		// CostMarket is stored in hundredths, formatted with the current culture. For example, 499
		// with the default "$" prefix and an empty suffix gives "$ 4.99".
		double marketPrice = GetCostMarket() / 100.0;
		return platformMarketCostPreffix + ((platformMarketCostPreffix != string.Empty) ? " " : string.Empty) + string.Format("{0:0.00}", marketPrice) + ((platformMarketCostSuffix != string.Empty) ? " " : string.Empty) + platformMarketCostSuffix;
	}

	public bool ValidateCanBePurchased()
	{
		DropEntry[] entriesByBagId = MasterList<DropsMasterList, DropEntry>.Instance.GetEntriesByBagId(DropBagId);
		int num = 0;
		DropEntry[] array = entriesByBagId;
		foreach (DropEntry dropEntry in array)
		{
			// A refill prize counts only while that energy is below its maximum, and any other
			// prize always counts. The item can be bought if at least one drop would have an
			// effect, so an empty bag gives false.
			switch (dropEntry.ServerPrize.PrizeType)
			{
			case ServerPrizeType.RefillEnergy:
				if (GameData.Instance.PlayerData.GetSinglePlayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) < GameData.Instance.PlayerData.GetMaxEnergy())
				{
					num++;
				}
				break;
			case ServerPrizeType.RefillMultiplayerEnergy:
				if (GameData.Instance.PlayerData.GetMultiplayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) < GameData.Instance.PlayerData.GetMaxMultiplayerEnergy())
				{
					num++;
				}
				break;
			default:
				num++;
				break;
			}
		}
		return num > 0;
	}

	private static string FormatPrice(string formattedPrice, string currencyCode, string currencySymbol)
	{
		string displayPrice = string.Empty;
		if (string.Equals(currencyCode, "USD", StringComparison.InvariantCultureIgnoreCase))
		{
			// Every dollar marker is stripped and "$ " is put in front. For example, "US$0.99"
			// becomes "0.99" and then "$ 0.99".
			string amount = formattedPrice.ToUpperInvariant().Replace("USD", string.Empty).Replace("US$", string.Empty)
				.Replace("$", string.Empty);
			if (!string.IsNullOrEmpty(currencySymbol))
			{
				amount = amount.Replace(currencySymbol.ToUpperInvariant(), string.Empty);
			}
			if (!string.IsNullOrEmpty(currencyCode))
			{
				amount = amount.Replace(currencyCode.ToUpperInvariant(), string.Empty);
			}
			displayPrice = "$ " + amount;
		}
		else if (!string.IsNullOrEmpty(currencySymbol) && (formattedPrice.StartsWith(currencySymbol) || formattedPrice.EndsWith(currencySymbol)))
		{
			try
			{
				// The symbol stays at the end where it was found, split from the amount by one
				// space, so "1,99€" becomes "1,99 €".
				if (formattedPrice.StartsWith(currencySymbol))
				{
					string amount = formattedPrice.Replace(currencySymbol, string.Empty);
					displayPrice = currencySymbol + " " + amount.Trim();
				}
				else
				{
					string amount = formattedPrice.Replace(currencySymbol, string.Empty);
					displayPrice = amount.Trim() + " " + currencySymbol;
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Price formatting error, using default formatted price. Error: " + ex.ToString());
				displayPrice = formattedPrice;
			}
		}
		else
		{
			// Prices in any other form are returned unchanged.
			displayPrice = formattedPrice;
		}
		return displayPrice;
	}

	public string GetPlatformMarketCostPreffix()
	{
		if (MarketEntry != null)
		{
			return MarketEntry.CostMarketPrefix;
		}
		// Without a market entry, the prefix defaults to "$" and the suffix to empty.
		return "$";
	}

	public string GetPlatformMarketCostSuffix()
	{
		if (MarketEntry != null)
		{
			return MarketEntry.CostMarketSuffix;
		}
		return string.Empty;
	}

	public ShopScreenTabIndex GetShopScreenTabIndex()
	{
		DropEntry[] entriesByBagId = MasterList<DropsMasterList, DropEntry>.Instance.GetEntriesByBagId(DropBagId);
		// Only a bag with exactly one drop is sorted by its prize type. Bags with several drops,
		// and a single drop of any unlisted type, go to the Gold tab.
		if (entriesByBagId.Length == 1)
		{
			switch (entriesByBagId[0].ServerPrize.PrizeType)
			{
			case ServerPrizeType.Gems:
				return ShopScreenTabIndex.Gems;
			case ServerPrizeType.Gold:
				return ShopScreenTabIndex.Gold;
			case ServerPrizeType.Boost:
			case ServerPrizeType.Energy:
			case ServerPrizeType.MultiplayerEnergy:
			case ServerPrizeType.RefillEnergy:
			case ServerPrizeType.RefillMultiplayerEnergy:
				return ShopScreenTabIndex.Energy;
			}
		}
		return ShopScreenTabIndex.Gold;
	}
}
