/*
 * Offers the player two ways to get more of a currency they ran short of: open the shop on that
 * currency's tab, or show an ad offer wall. The static ShowFor methods are the entry points; when
 * the shop is already showing the matching tab they show a plain message popup instead, otherwise
 * they open this popup with GetCurrencyPopupParameters. OnPopupInit maps the parameter type to a
 * layout name and to the shop tab that OnShopClick later opens. After the offer wall closes, a
 * forced notification cron update runs, and its callback accepts every active ad-network reward
 * notification in one server call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Notice that this popup is not in our stack rules...***
/// </summary>
public class GetCurrencyPopup : GUI3DPopup 
{
	public UnityEngine.UI.Button shopButton;
	public UnityEngine.UI.Button earnButton;

	public GUI3DLayout layout;
	/// <summary>
	/// Set only in OnPopupInit by an explicit cast, so the parameters passed to this popup must be
	/// GetCurrencyPopupParameters or the cast throws.
	/// </summary>
	GetCurrencyPopupParameters currencyPopUpParameters;

	/// <summary>
	/// Tab that OnShopClick opens. If the type matches no case in OnPopupInit, it keeps whatever
	/// value it held before.
	/// </summary>
	ShopScreenTabIndex shopScreenTabIndex;

	protected override void OnAwake()
	{
		shopButton.onClick.AddListener(OnShopClick);
		earnButton.onClick.AddListener(OnEarnClick);
	}

	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{
		currencyPopUpParameters = (GetCurrencyPopupParameters) parameters;

		// Each type picks a layout name and a shop tab; MultiplayerEnergy has its own layout but
		// shares the Energy tab.
		switch (currencyPopUpParameters.type)
		{
		case GetCurrencyPopupType.Gold:
			layout.LoadFromLayout("gold");
			shopScreenTabIndex = ShopScreenTabIndex.Gold;
			break;
		case GetCurrencyPopupType.Gems:
			layout.LoadFromLayout("gems");
			shopScreenTabIndex = ShopScreenTabIndex.Gems;
			break;
		case GetCurrencyPopupType.Energy:
			layout.LoadFromLayout("energy");
			shopScreenTabIndex = ShopScreenTabIndex.Energy;
			break;
		case GetCurrencyPopupType.MultiplayerEnergy:
			layout.LoadFromLayout("multiplayerEnergy");
			shopScreenTabIndex = ShopScreenTabIndex.Energy;
			break;
		}
	}
	
	/// <summary>
	/// Closes this popup first. If the shop is already showing, it only switches its tab; otherwise
	/// it opens the shop with exclusiveTab true, so ShopScreen.OnPopupInit leaves only this tab's
	/// toggle interactable.
	/// </summary>
	void OnShopClick()
	{
		Close(PopupResult.Yes, false);

		if (ShopScreen.IsVisible() == true) 
		{
			// The cast assumes that the popup showing under POPUP_ID is a ShopScreen.
			ShopScreen screen = (ShopScreen) GUI3DPopupManager.Instance.GetShowingPopup(ShopScreen.POPUP_ID);
			screen.OpenTab(shopScreenTabIndex);

			// Hack. We won't be able to show popup now, because popup is in close animation. 
			// Special deactivate will skip this case.
			MonoBehaviorSingleton<GUI3DManager>.Instance.DeactivateGUI("BuyExpansionPopup");
		}
		else
		{
			ShopScreen.Show(shopScreenTabIndex, null, true);
		}
	}

	/// <summary>
	/// The offer wall callback is static and reads no fields of this popup, which is already closed
	/// when the wall reports back.
	/// </summary>
	void OnEarnClick()
	{
		Close(PopupResult.Yes, false);
		MonoBehaviorSingleton<AdNetworkManager>.Instance.ShowOfferWall(OnOfferWallClosed);
	}

	private static void OnOfferWallClosed(bool res)
	{
		// Continues when the wall reports success, or in the Unity editor whatever res is.
		if (res || Application.isEditor)
		{
			if (MonoBehaviorSingleton<GameServer>.Instance.IsConnected)
			{
				// Reward notifications are accepted only in the callback, after the cron update
				// has finished.
				MonoBehaviorSingleton<CronManager>.Instance.ForceUpdateCron<UpdateNotificationsCron>(OnNotificationCronUpdated);
			}
		}
	}

	private static void OnNotificationCronUpdated()
	{
		// Connection is checked again because it can change between the cron request and this
		// callback.
		if (MonoBehaviorSingleton<GameServer>.Instance.IsConnected)
		{
			// FindAll returns a new list; when no reward notification is active it is empty and no
			// server call is made.
			List<PlayerNotificationData> notifications = GameData.Instance.ActivePlayerNotifications.FindAll(x => x.NotificationType == PlayerNotificationType.AdNetworkReward);

			if (notifications.Count > 0)
			{
				List<PlayerNotificationRequestData> requests = new List<PlayerNotificationRequestData>();
				foreach (PlayerNotificationData data in notifications)
				{
					// One ACCEPT request per notification, so three active reward notifications
					// become one ProcessNotifications call carrying three requests.
					requests.Add(new PlayerNotificationRequestData(data.Id, PlayerNotificationRequestType.ACCEPT));
				}

				// Uses the current server time as the processing time; the null argument means
				// this code does not handle the result.
				MonoBehaviorSingleton<GameServer>.Instance.ProcessNotifications(requests, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
		}
	}
	
	/// <summary>
	/// When the shop already shows the Gold tab, only a message with the coin title is shown and
	/// this method returns, so the shop is not offered again.
	/// </summary>
	public static void ShowForGold()
	{
		if (ShopScreen.IsVisible() == true)
		{
			ShopScreen screen = (ShopScreen) GUI3DPopupManager.Instance.GetShowingPopup(ShopScreen.POPUP_ID);
			if (screen.GetCurrentTabIndex() == ShopScreenTabIndex.Gold)
			{
				GUI3DPopupManager.Instance.ShowPopup("MessagePopup", 
				                                     new GUI3DLocalizationTextProxy("GetCurrencyPopUp", "TITLE_COINS").ToString(),
				                                     null,
				                                     null,
				                                     null,
				                                     null);
				return;
			}
		}

		GUI3DPopupManager.Instance.ShowPopup("GetCurrencyPopUp", 
		                                     GUI3DLocalization.Instance.GetText("GetCurrencyPopUp", "DESCRIPTION", "Would you like to get more?"),
		                                     GUI3DLocalization.Instance.GetText("GetCurrencyPopUp", "TITLE_COINS", "Not enough coins!"),
		                                     null,
		                                     null,
		                                     new GetCurrencyPopupParameters(GetCurrencyPopupType.Gold));
	}

	/// <summary>
	/// Same flow as ShowForGold, checked against the Gems tab and using the cash title.
	/// </summary>
	public static void ShowForGems()
	{
		if (ShopScreen.IsVisible() == true) 
		{
			ShopScreen screen = (ShopScreen) GUI3DPopupManager.Instance.GetShowingPopup(ShopScreen.POPUP_ID);
			if (screen.GetCurrentTabIndex() == ShopScreenTabIndex.Gems)
			{
				GUI3DPopupManager.Instance.ShowPopup("MessagePopup",
				                                     new GUI3DLocalizationTextProxy("GetCurrencyPopUp", "TITLE_CASH").ToString(),
				                                     null,
				                                     null,
				                                     null,
				                                     null);
				return;
			}
		}

		GUI3DPopupManager.Instance.ShowPopup("GetCurrencyPopUp", 
		                                     GUI3DLocalization.Instance.GetText("GetCurrencyPopUp", "DESCRIPTION", "Would you like to get more?"),
		                                     GUI3DLocalization.Instance.GetText("GetCurrencyPopUp", "TITLE_CASH", "Not enough credz!"),
		                                     null,
		                                     null,
		                                     new GetCurrencyPopupParameters(GetCurrencyPopupType.Gems));
	}

	/// <summary>
	/// Same flow as ShowForGold, checked against the Energy tab.
	/// </summary>
	public static void ShowForEnergy()
	{
		if (ShopScreen.IsVisible() == true) 
		{
			ShopScreen screen = (ShopScreen) GUI3DPopupManager.Instance.GetShowingPopup(ShopScreen.POPUP_ID);
			if (screen.GetCurrentTabIndex() == ShopScreenTabIndex.Energy)
			{
				GUI3DPopupManager.Instance.ShowPopup("MessagePopup", 
				                                     new GUI3DLocalizationTextProxy("GetCurrencyPopUp", "TITLE_ENERGY").ToString(),
				                                     null,
				                                     null,
				                                     null,
				                                     null);
				return;
			}
		}

		GUI3DPopupManager.Instance.ShowPopup("GetCurrencyPopUp", 
		                                     GUI3DLocalization.Instance.GetText("GetCurrencyPopUp", "DESCRIPTION", "Would you like to get more?"),
		                                     GUI3DLocalization.Instance.GetText("GetCurrencyPopUp", "TITLE_ENERGY", "Not enough batteries!"),
		                                     null,
		                                     null,
		                                     new GetCurrencyPopupParameters(GetCurrencyPopupType.Energy));
	}

	/// <summary>
	/// Checks the Energy tab, because OnPopupInit maps MultiplayerEnergy to that tab, but uses its
	/// own title key and popup type.
	/// </summary>
	public static void ShowForMultiplayerEnergy()
	{
		if (ShopScreen.IsVisible() == true) 
		{
			ShopScreen screen = (ShopScreen) GUI3DPopupManager.Instance.GetShowingPopup(ShopScreen.POPUP_ID);
			if (screen.GetCurrentTabIndex() == ShopScreenTabIndex.Energy)
			{
				GUI3DPopupManager.Instance.ShowPopup("MessagePopup", 
				                                     new GUI3DLocalizationTextProxy("GetCurrencyPopUp", "TITLE_MULTIPLAYER_ENERGY").ToString(),
				                                     null,
				                                     null,
				                                     null,
				                                     null);
				return;
			}
		}

		GUI3DPopupManager.Instance.ShowPopup("GetCurrencyPopUp", 
		                                     GUI3DLocalization.Instance.GetText("GetCurrencyPopUp", "DESCRIPTION", "Would you like to get more?"),
		                                     GUI3DLocalization.Instance.GetText("GetCurrencyPopUp", "TITLE_MULTIPLAYER_ENERGY", "Not enough batteries!"),
		                                     null,
		                                     null,
		                                     new GetCurrencyPopupParameters(GetCurrencyPopupType.MultiplayerEnergy));
	}
}
