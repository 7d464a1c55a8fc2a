/*
 * Shows one offer entry with a countdown, in one of three modes set by whichever Init method ran
 * last: first-time offer, second-time offer or pack offer. Each Init sets the mode flags and
 * container visibility, then calls Refresh. Refresh reads the remaining time from player data or
 * from the pack offer and schedules the next Refresh one second later, which Update then runs. A
 * click opens the popup for the current mode, and a confirmed result refreshes the whole team
 * screen, which rebuilds these buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TeamOfferButton : MonoBehaviour
{
    public Button button;
    public GUI3DText timerText;
    public GameObject shopIconContainer;
    public Image shopIcon;
    public GameObject firstTimeOfferContainer;
    public GameObject secondTimeOfferContainer;

    /// <summary>
    /// Refresh sets this to the unscaled startup time plus one second, so the timer text is redrawn
    /// about once per second regardless of Time.timeScale; its initial 0 makes the first Update
    /// refresh.
    /// </summary>
    private float nextUpdateTime;
    /// <summary>
    /// When both mode flags are false the button is in pack mode, and packOffer must then be
    /// non-null because Refresh and OnButtonClicked use it directly.
    /// </summary>
    private bool firstTimeOffer;
    private bool secondTimeOffer;
    private PackOfferData packOffer;

    public void Awake()
    {
        button.onClick.AddListener(OnButtonClicked);
    }

    public void InitFirstTimeOffer()
    {
        // Clearing the pack offer keeps a pooled instance from carrying an earlier pack offer into
        // this mode.
        packOffer = null;
        firstTimeOffer = true;
        secondTimeOffer = false;
        firstTimeOfferContainer.SetActive(true);
        secondTimeOfferContainer.SetActive(false);
        shopIconContainer.SetActive(false);
        Refresh();
    }

    public void InitSecondTimeOffer()
    {
        packOffer = null;
        firstTimeOffer = false;
        secondTimeOffer = true;
        firstTimeOfferContainer.SetActive(false);
        secondTimeOfferContainer.SetActive(true);
        shopIconContainer.SetActive(false);
        Refresh();
    }

    public void InitPackOffer(PackOfferData packOffer)
    {
        this.packOffer = packOffer;
        firstTimeOffer = false;
        secondTimeOffer = false;
        firstTimeOfferContainer.SetActive(false);
        secondTimeOfferContainer.SetActive(false);
        shopIconContainer.SetActive(true);

        // With no icon name the image is hidden. With a name the factory cannot resolve, the image
        // stays active with whatever sprite it already had, and an error is logged.
        if (!string.IsNullOrEmpty(packOffer.EventShopIcon))
        {
            shopIcon.gameObject.SetActive(true);

            Sprite icon = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(packOffer.EventShopIcon);
            if (icon != null)
            {
                shopIcon.sprite = icon;
            }
            else
            {
                Debug.LogError("Missing shop icon " + packOffer.EventShopIcon);
            }
        }
        else
        {
            shopIcon.gameObject.SetActive(false);
        }

        Refresh();
    }

    private void Refresh()
    {
        int remainingTime;
        if (firstTimeOffer)
        {
            remainingTime = GameData.Instance.PlayerData.FirstTimeOfferRemainingTime;
        }
        else if (secondTimeOffer)
        {
            remainingTime = GameData.Instance.PlayerData.SecondTimeOfferRemainingTime;
        }
        else
        {
            int serverTimeNow = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
            // Pack mode measures against the server clock rather than local time.
            remainingTime = packOffer.GetRemainingTime(serverTimeNow);
        }

        timerText.SetTags(DateUtil.FormatTimeToSmallDHMS(remainingTime));

        // When time runs out, the team screen rebuilds its offer row: every button, this one
        // included, goes back to the pool and only offers still available get new buttons.
        if (remainingTime <= 0)
        {
            TeamScreen.Instance.UpdateOffers();
        }
        
        nextUpdateTime = Time.realtimeSinceStartup + 1;
    }
    public void Update()
    {
        // Comparing against the stored timestamp limits Refresh to about one call per second
        // instead of one per frame.
        if (Time.realtimeSinceStartup > nextUpdateTime)
        {
            Refresh();
        }
    }

    private void OnButtonClicked()
    {
        if (firstTimeOffer)
        {
            ShopEntry shopData = MasterList<ShopMasterList, ShopEntry>.Instance.GetEntryById(GameConstants.FirstTimeOfferShopId);
            // A missing shop entry makes the click do nothing.
            if (shopData == null)
            {
                return;
            }
            SpecialOfferPopup.Show(shopData, OnSpecialOfferPopupClosed);
        }
        else if (secondTimeOffer)
        {
            ShopEntry shopData = MasterList<ShopMasterList, ShopEntry>.Instance.GetEntryById(GameConstants.SecondTimeOfferShopId);
            if (shopData == null)
            {
                return;
            }
            SpecialOfferPopup.Show(shopData, OnSpecialOfferPopupClosed);
        }
        else
        {
            ShopPackOfferInfoPopup.Show(packOffer, OnShowShopPackOfferInfoPopupClosed);
        }
    }

    private void OnShowShopPackOfferInfoPopupClosed(GUI3DPopup popup, PopupResult result)
    {
        if (result == PopupResult.Yes)
        {
            // The offer to buy is read back from the closed popup, not from this button's field.
            MonoBehaviorSingleton<PurchaseManager>.Instance.BuyPackOffer(((ShopPackOfferInfoPopup) popup).PackOffer, OnBuyPackOfferComplete, PurchaseOptions.DefaultWithoutConfirmation);
        }
    }

    private void OnBuyPackOfferComplete(bool res, PackOfferData packOffer, List<PrizeResult> prizes)
    {
        if (res)
        {
            // A successful purchase refreshes the team screen so that offers and heroes reflect
            // it.
            TeamScreen.ForceRefresh();
        }
    }

    private void OnSpecialOfferPopupClosed(GUI3DPopup popup, PopupResult result)
    {
        if (result == PopupResult.Yes)
        {
            TeamScreen.ForceRefresh();
        }
    }
}
