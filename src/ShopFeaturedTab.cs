/*
 * Featured shop tab that gathers active vaults, active pack offers and shop entries on
 * limited-time sale into one list. Clicks are dispatched by content kind. Shop entries, vaults and
 * pack offers are checked before any purchase, and a failed check only redraws that row. A
 * successful purchase, summon or roll refreshes the whole list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopFeaturedTab : ShopTab
{
	public ShopFeaturedScrollList featuredScrollList;

	/// <summary>
	/// Static and reading only singletons, so it can be called without a tab instance.
	/// </summary>
	public static List<ShopFeaturedData> GetEntriesToShow()
	{
		// Server time is read once, so every activity and sale check uses the same moment.
		int serverTime = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		List<ShopFeaturedData> featuredEntriesToShow = new List<ShopFeaturedData>();

		// Either collection may be null, in which case that section is skipped.
		if(GameData.Instance.ActiveVaults != null)
		{
			foreach (var activeVault in GameData.Instance.ActiveVaults)
			{
				if (activeVault.IsActive(serverTime))
				{
					featuredEntriesToShow.Add(new ShopFeaturedData(activeVault));
				}
			}
		}

		if (GameData.Instance.ActivePackOffersData != null)
		{
			foreach (var activePackOffersData in GameData.Instance.ActivePackOffersData)
			{
				if (activePackOffersData.IsActive(serverTime))
				{
					featuredEntriesToShow.Add(new ShopFeaturedData(activePackOffersData));
				}
			}
		}

		var shopEntries = MasterList<ShopMasterList, ShopEntry>.Instance.Entries.FindAll(shopEntry => shopEntry.ShowInShop);
		// An entry counts as on sale when GetLimitedTimeSale returns non-null at serverTime.
		var saleEntries = shopEntries.FindAll(x => x.GetLimitedTimeSale(serverTime) != null);
		foreach (var entry in saleEntries)
		{
			featuredEntriesToShow.Add(new ShopFeaturedData(entry));
		}

		// The list holds vaults first, then pack offers, then sale entries, each in source order.
		// It may be empty.
		return featuredEntriesToShow;
	}

	protected override void OnShow()
	{
		var featuredEntriesToShow = GetEntriesToShow();
		featuredScrollList.Init(featuredEntriesToShow, OnEntryClicked);
		featuredScrollList.ResetScroll();
	}

	private void OnEntryClicked(ShopFeaturedData entry)
	{
		if (entry.shopEntry != null)
		{
			if (!entry.shopEntry.ValidateCanBePurchased())
			{
				featuredScrollList.GetItemFromDataItem(entry).Refresh();
				return;
			}
			MonoBehaviorSingleton<PurchaseManager>.Instance.BuyShopEntry(entry.shopEntry, OnBuyShopEntryComplete, PurchaseOptions.Default);
		}
		else if (entry.scrollEntry != null)
		{
			// Summons go straight to PurchaseManager with no local check.
			MonoBehaviorSingleton<PurchaseManager>.Instance.SummonHero(entry.scrollEntry, OnSummonHeroComplete, PurchaseOptions.Default);
		}
		else if (entry.vaultData != null)
		{
			// Server time is read again here, at click time, rather than reusing the time from
			// when the list was built.
			if (!entry.vaultData.CanBeUsed(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()))
			{
				featuredScrollList.GetItemFromDataItem(entry).Refresh();
				return;
			}
			MonoBehaviorSingleton<PurchaseManager>.Instance.RollVault(entry.vaultData, OnRollVaultComplete, PurchaseOptions.Default);
		}
		else if (entry.packOfferData != null)
		{
			if (!entry.packOfferData.CanBeUsed(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()))
			{
				featuredScrollList.GetItemFromDataItem(entry).Refresh();
				return;
			}
			MonoBehaviorSingleton<PurchaseManager>.Instance.BuyPackOffer(entry.packOfferData, OnBuyPackOfferComplete, PurchaseOptions.Default);
		}
	}

	private void OnBuyPackOfferComplete(bool res, PackOfferData packOffer, List<PrizeResult> prizes)
	{
		if (res)
		{
			featuredScrollList.Refresh();
		}
	}

	private void OnBuyShopEntryComplete(bool res, ShopEntry shopEntry, List<PrizeResult> prizes)
	{
		if (res)
		{
			featuredScrollList.Refresh();
		}
	}

	private void OnSummonHeroComplete(bool res, SummonScrollsEntry scrollEntry, PrizeResult prize)
	{
		if (res)
		{
			featuredScrollList.Refresh();
		}
	}

	private void OnRollVaultComplete(bool res, VaultData vault, VaultPrizeResult prize)
	{
		if (res)
		{
			featuredScrollList.Refresh();
		}
	}


}
