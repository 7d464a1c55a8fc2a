/*
 * Lists the player's active events and routes a tapped one to its destination. GetEventsToShow
 * gathers vaults, pack offers, generic events and dungeons that are active at the server's current
 * time, and the popup hands that list to its scroll list. A click closes the popup and remembers
 * the event. It then opens a shop info popup, whose result either buys the item or reopens this
 * popup, or moves to the campaign selector, the shop or an external URL.
 */
using System.Collections.Generic;

public class EventCenterPopup : GUI3DPopup
{
    public EventCenterScrollList eventsScrollList;

    private EventData selectedEventData;

    /// <summary>
    /// Builds a new list on every call, skipping any source collection that is null.
    /// </summary>
    public static List<EventData> GetEventsToShow()
    {
        // One server timestamp is taken up front, so every event is tested against the same
        // instant.
        int serverTime = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();

        var activeEventList = new List<EventData>();

        if (GameData.Instance.ActiveVaults != null)
        {
            foreach (VaultData data in GameData.Instance.ActiveVaults)
            {
                if (data.IsActive(serverTime))
                {
                    activeEventList.Add(data);
                }
            }
        }

        if (GameData.Instance.ActivePackOffersData != null)
        {
            foreach (PackOfferData data in GameData.Instance.ActivePackOffersData)
            {
                if (data.IsActive(serverTime))
                {
                    activeEventList.Add(data);
                }
            }
        }

        if (GameData.Instance.ActiveGenericEventsData != null)
        {
            foreach (GenericEventData data in GameData.Instance.ActiveGenericEventsData)
            {
                // Generic events also need their target to be available.
                if (data.IsActive(serverTime) && data.IsTargetAvailable())
                {
                    activeEventList.Add(data);
                }
            }
        }

        // Dungeons are listed only once the player has unlocked the special dungeon feature.
        if (GameData.Instance.PlayerData.IsFeatureUnlocked(PlayerFeature.SpecialDungeon))
        {
            if (GameData.Instance.ActiveDungeonsData != null)
            {
                foreach (DungeonData data in GameData.Instance.ActiveDungeonsData)
                {
                    if (data.IsActive(serverTime))
                    {
                        activeEventList.Add(data);
                    }
                }
            }
        }

        // Sorts by Id in descending order, so ids 5, 12, 8 end up as 12, 8, 5.
        activeEventList.Sort((x, y) => y.Id - x.Id);

        return activeEventList;
    }

    protected override void OnPopupInit(GUI3DPopupParameters parameters)
    {
        var eventsToShow = GetEventsToShow();

        // Each row's click comes back through OnEventClicked.
        eventsScrollList.Init(eventsToShow, OnEventClicked);
    }

    private void OnEventClicked(EventData eventData)
    {
        // Close it without showing the auto events
        Close(PopupResult.Yes, true);

        // Kept for the shop popup callbacks, which receive only the popup and its result.
        selectedEventData = eventData;

        if (eventData is VaultData)
        {
            ShopVaultInfoPopup.ShowShopPopupVault((VaultData)eventData, OnShowShopVaultInfoPopupClosed);
        }
        else if (eventData is PackOfferData)
        {
            ShopPackOfferInfoPopup.Show((PackOfferData)eventData, OnShowShopPackOfferInfoPopupClosed);
        }
        else if( eventData is GenericEventData)
        {
            GenericEventData expanderEvent = (GenericEventData)eventData;

            switch (expanderEvent.TargetType)
            {
                case GenericEventTargetType.Arena:
                    {
                        // Arena events open the campaign selector with the arena targeted.
                        CampaignSelectorScreenParameters parameters = new CampaignSelectorScreenParameters();
                        parameters.targetArena = true;
                        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoCampaignSelector", parameters);
                        break;

                    }
                case GenericEventTargetType.Shop:
                    {
                        // A shop event with a known entry opens the shop on that entry's tab,
                        // while a missing or unknown id opens the shop with null.
                        if(!string.IsNullOrEmpty(expanderEvent.TargetShopEntryId))
                        {
                            var shopEntry = MasterList<ShopMasterList, ShopEntry>.Instance.GetEntryById(expanderEvent.TargetShopEntryId);

                            if(shopEntry != null)
                            {
                                ShopScreen.Show(shopEntry.GetShopScreenTabIndex(), null, false);
                            }
                            else
                            {
                                ShopScreen.Show(null);
                            }
                        }
                        else
                        {
                            ShopScreen.Show(null);
                        }
                        break;
                    }
                case GenericEventTargetType.SinglePlayerMap:
                    {
                        var parameters = new CampaignSelectorScreenParameters();

                        // Without a target entry id, the campaign selector opens with no
                        // single-player target set.
                        if (!string.IsNullOrEmpty(expanderEvent.TargetSinglePlayerEntryId))
                        {
                            parameters.targetSinglePlayer = MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntryById(expanderEvent.TargetSinglePlayerEntryId);
                        }
                        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoCampaignSelector", parameters);

                        break;
                    }
                case GenericEventTargetType.URL:
                    {
                        // Trim just in case there are whitespaces
                        var url = expanderEvent.TargetUrl.Trim();
                        if(!string.IsNullOrEmpty(url))
                        {
							UnityEngine.Application.OpenURL(url);
                        }
                        break;
                    }
           }
        }
        else if (eventData is DungeonData)
        {
            // Dungeons go to the campaign selector with the dungeon set as its target.
            DungeonData dungeonData = (DungeonData)eventData;
            CampaignSelectorScreenParameters parameters = new CampaignSelectorScreenParameters();
            parameters.targetDungeon = dungeonData;
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoCampaignSelector", parameters);
        }
    }

    private void OnShowShopVaultInfoPopupClosed(GUI3DPopup popup, PopupResult result)
    {
        // Yes buys the remembered vault without a further confirmation, No reopens the event
        // center, and any other result does nothing.
        if (result == PopupResult.Yes)
        {
            MonoBehaviorSingleton<PurchaseManager>.Instance.RollVault((VaultData)selectedEventData, null, PurchaseOptions.DefaultWithoutConfirmation);
        }
        else if (result == PopupResult.No)
        {
            GUI3DPopupManager.Instance.ShowPopup("EventCenter");
        }
    }

    private void OnShowShopPackOfferInfoPopupClosed(GUI3DPopup popup, PopupResult result)
    {
        // Handles results the same way as the vault callback, but buys the remembered pack offer.
        if (result == PopupResult.Yes)
        {
            MonoBehaviorSingleton<PurchaseManager>.Instance.BuyPackOffer((PackOfferData)selectedEventData, null, PurchaseOptions.DefaultWithoutConfirmation);
        }
        else if (result == PopupResult.No)
        {
            GUI3DPopupManager.Instance.ShowPopup("EventCenter");
        }
    }
}
