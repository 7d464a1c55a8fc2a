/*
 * Shop tab that lists the energy entries. A click validates the entry first, then buys it through
 * PurchaseManager, and the list is refreshed after a successful purchase.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopEnergyTab : ShopTab
{
	public ShopEnergyScrollList energyScollList;

	protected override void OnShow()
	{
		var entriesToShow = MasterList<ShopMasterList, ShopEntry>.Instance.Entries.FindAll(shopEntry => shopEntry.ShowInShop && shopEntry.GetShopScreenTabIndex() == ShopScreenTabIndex.Energy);
		energyScollList.Init(entriesToShow, OnBuyButtonClicked);
		energyScollList.ResetScroll();
	}

	private void OnBuyButtonClicked(ShopEntry entry)
	{
		if (!entry.ValidateCanBePurchased())
		{
			// A failed check only redraws that row, so it shows the entry's current state instead
			// of starting a purchase.
			energyScollList.GetItemFromDataItem(entry).Refresh();
			return;
		}
		MonoBehaviorSingleton<PurchaseManager>.Instance.BuyShopEntry(entry, OnBuyShopEntryComplete, PurchaseOptions.Default);
	}

	private void OnBuyShopEntryComplete(bool res, ShopEntry shopEntry, List<PrizeResult> prizes)
	{
		if (res)
		{
			energyScollList.Refresh();
		}
	}
}
