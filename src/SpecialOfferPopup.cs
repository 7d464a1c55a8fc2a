/*
 * Shows a shop offer popup with its title, price and the prizes of its drop bag. For the first-
 * and second-time offers it also shows a countdown that is refreshed once per second. The buy
 * button starts a purchase through the purchase manager, and the popup closes with Yes only when
 * the purchase reports success.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferPopupParameters : GUI3DPopupParameters
{
	public ShopEntry shopEntry;
}

public class SpecialOfferPopup : GUI3DPopupWithParameters<SpecialOfferPopupParameters>
{
	public const string POPUP_ID = "SpecialOfferPopup";

	public GUI3DText timerText;
	public GUI3DText priceText;
	public GUI3DText title;
	public SpecialOfferPrizeGUI[] offerPrizes;
	public GameObject firstTimeOfferIcon;
	public GameObject secondTimeOfferIcon;

	public Button buyButton;

	ShopEntry entry;
	CounterTimer timer = null;

	protected override void OnAwake()
	{
		buyButton.onClick.AddListener(OnBuyButton);
	}

	protected override void OnGui3DInit(SpecialOfferPopupParameters parameters)
	{
		entry = parameters.shopEntry;

		//Title
		title.SetTags(entry.NameLocalizable);

		if (entry.IsIAP)
		{
			// In-app purchases show the store price. Otherwise gems are preferred over gold, and
			// when both costs are zero the price text is left unchanged.
			priceText.SetTags(entry.GetInAppPrice());
		}
		else
		{
			int costGems = entry.GetCostGems(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), true);
			int costGold = entry.GetCostGold(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), true);
			if (costGems > 0)
			{
				priceText.SetTags(costGems);
			}
			else if (costGold > 0)
			{
				priceText.SetTags(costGold);
			}
		}

		firstTimeOfferIcon.SetActive(entry.Id == GameConstants.FirstTimeOfferShopId);
		secondTimeOfferIcon.SetActive(entry.Id == GameConstants.SecondTimeOfferShopId);

		ShowPrizes();

		if (entry.Id == GameConstants.FirstTimeOfferShopId)
		{
			timerText.SetTags(DateUtil.FormatTimeToSmallDHMS(GameData.Instance.PlayerData.FirstTimeOfferRemainingTime));
		}
		else if (entry.Id == GameConstants.SecondTimeOfferShopId)
		{
			timerText.SetTags(DateUtil.FormatTimeToSmallDHMS(GameData.Instance.PlayerData.SecondTimeOfferRemainingTime));
		}

		// One second of unscaled time; Update resets it each time it finishes and rewrites the
		// countdown, so the text tracks the remaining time even when the game's time scale
		// changes.
		timer = new CounterTimer(1.0f);
	}

	public void Update()
	{
		timer.Update(Time.unscaledDeltaTime);
		if (timer.Finished)
		{
			timer.Reset();

			if (entry.Id == GameConstants.FirstTimeOfferShopId)
			{
				timerText.SetTags(DateUtil.FormatTimeToSmallDHMS(GameData.Instance.PlayerData.FirstTimeOfferRemainingTime));
			}
			else if (entry.Id == GameConstants.SecondTimeOfferShopId)
			{
				timerText.SetTags(DateUtil.FormatTimeToSmallDHMS(GameData.Instance.PlayerData.SecondTimeOfferRemainingTime));
			}
		}
	}

	private void ShowPrizes()
	{
		DropEntry[] entries = MasterList<DropsMasterList, DropEntry>.Instance.GetEntriesByBagId(entry.DropBagId);

		int index = 0;
		for (int i = 0; i < entries.Length; i++)
		{
			// Energy refill prizes get no slot; the other prizes fill offerPrizes from the start
			// without gaps.
			if (entries[i].ServerPrize.PrizeType == ServerPrizeType.RefillEnergy)
			{
				continue;
			}
			offerPrizes[index].gameObject.SetActive(true);
			offerPrizes[index].Show(entries[i].ServerPrize);
			index++;
		}

		// Slots past the last shown prize are hidden; for example, 3 prizes in 5 slots hides slots
		// 3 and 4.
		for (int i = index; i < offerPrizes.Length; i++)
		{
			offerPrizes[i].gameObject.SetActive(false);
		}
	}

	private void OnBuyButton()
	{
		// Once a timed offer's remaining time is zero or below, the buy button does nothing.
		if (entry.Id == GameConstants.FirstTimeOfferShopId && GameData.Instance.PlayerData.FirstTimeOfferRemainingTime <= 0)
			return;
		else if (entry.Id == GameConstants.SecondTimeOfferShopId && GameData.Instance.PlayerData.SecondTimeOfferRemainingTime <= 0)
			return;

		MonoBehaviorSingleton<PurchaseManager>.Instance.BuyShopEntry(entry, OnBuyShopEntryComplete, PurchaseOptions.Default);
	}

	private void OnBuyShopEntryComplete(bool res, ShopEntry shopEntry, List<PrizeResult> prizes)
	{
		if (res)
		{
			Close(PopupResult.Yes, false);
		}
	}

	public static void Show(ShopEntry shopEntry, GUI3DPopup.OnPopupCloseHandler onClose = null)
	{
		GUI3DPopupManager.Instance.ShowPopup(POPUP_ID, onClose, new SpecialOfferPopupParameters() { shopEntry = shopEntry });
	}
}
