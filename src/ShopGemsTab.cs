/*
 * Gems shop tab that lists the gem entries plus an extra offer-wall entry. A click goes either to
 * the ad network's offer wall or to PurchaseManager. When the wall closes successfully, the tab
 * forces a notification cron update and then accepts every pending ad-network reward notification
 * in one server call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopGemsTab : ShopTab
{
	public ShopItemScrollList shopScrollList;
	/// <summary>
	/// Created once in Awake. Clicks are matched to it by reference, not by contents.
	/// </summary>
	private ShopEntry offerWallShopEntry;

	public override void Awake()
	{
		base.Awake();
		offerWallShopEntry = new ShopEntry();
		offerWallShopEntry.IsOfferWall = true;
	}

	protected override void OnShow()
	{
		var entriesToShow = MasterList<ShopMasterList, ShopEntry>.Instance.Entries.FindAll(shopEntry => shopEntry.ShowInShop && shopEntry.GetShopScreenTabIndex() == ShopScreenTabIndex.Gems);
		// The offer-wall entry is appended last, and only when the ad network isn't still
		// initializing.
		if (!MonoBehaviorSingleton<AdNetworkManager>.Instance.Initializing)
		{
			entriesToShow.Add(offerWallShopEntry);
		}
		shopScrollList.Init(entriesToShow, OnBuyButtonClicked);
		shopScrollList.ResetScroll();
	}

	private void OnBuyButtonClicked(ShopEntry entry)
	{
		if (entry == offerWallShopEntry)
		{
			MonoBehaviorSingleton<AdNetworkManager>.Instance.ShowOfferWall(OnOfferWallClosed);
		}
		else
		{
			if (!entry.ValidateCanBePurchased())
			{
				shopScrollList.GetItemFromDataItem(entry).Refresh();
				return;
			}
			MonoBehaviorSingleton<PurchaseManager>.Instance.BuyShopEntry(entry, OnBuyShopEntryComplete, PurchaseOptions.Default);
		}
	}

	private void OnBuyShopEntryComplete(bool res, ShopEntry shopEntry, List<PrizeResult> prizes)
	{
		if (res)
		{
			shopScrollList.Refresh();
		}
	}

	private static void OnOfferWallClosed(bool res)
	{
		// In the editor, the follow-up runs even when the wall reports failure.
		if (res || Application.isEditor)
		{
			// Connection is checked both before forcing the cron and again in its callback.
			if (MonoBehaviorSingleton<GameServer>.Instance.IsConnected)
			{
				MonoBehaviorSingleton<CronManager>.Instance.ForceUpdateCron<UpdateNotificationsCron>(OnNotificationCronUpdated);
			}
		}
	}

	private static void OnNotificationCronUpdated()
	{
		if (MonoBehaviorSingleton<GameServer>.Instance.IsConnected)
		{
			// Collects every AdNetworkReward notification and accepts them all in one
			// ProcessNotifications call. Nothing is sent when there are none.
			var adNotifications = GameData.Instance.ActivePlayerNotifications.FindAll(x => x.NotificationType == PlayerNotificationType.AdNetworkReward);
			if (adNotifications.Count > 0)
			{
				List<PlayerNotificationRequestData> notifications = new List<PlayerNotificationRequestData>();
				foreach (var playerNotificationData in adNotifications)
				{
					notifications.Add(new PlayerNotificationRequestData(playerNotificationData.Id, PlayerNotificationRequestType.ACCEPT));
				}

				MonoBehaviorSingleton<GameServer>.Instance.ProcessNotifications(notifications, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
		}
	}
}
