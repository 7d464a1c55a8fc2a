/*
 * Shows a pack offer in a popup. Title, description, cost, remaining uses, icon, background and
 * prize list all come from the PackOfferData given at init, and a countdown of the offer's
 * remaining time is redrawn about once a second. Show builds the parameters and opens the popup by
 * POPUP_ID. OnGui3DInit fills the view and ends with UpdateTime, which draws the timer and sets
 * the deadline that Update checks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShopPackOfferInfoPopupParameters : GUI3DPopupParameters
{
    public PackOfferData packOffer;
}

public class ShopPackOfferInfoPopup : GUI3DPopupWithParameters<ShopPackOfferInfoPopupParameters>
{
    public const string POPUP_ID = "ShopPackOfferInfoPopup";

    // UI members
    public GUI3DText timerText;
    public GUI3DText title;
    public GUI3DText description;
    public Image shopIcon;
    public Image background;
    public ShopPackOfferScrollList prizesScrollList;
    public BuyButtonUI buyButtonUI;
    public TutorialButton buyButton;

    // Description text
    public GameObject availableContainer;
    public GUI3DText availableAmountText;

	// Data members
    private PackOfferData packOffer;
    /// <summary>
    /// Deadline for the next timer redraw, measured with Time.realtimeSinceStartup so the countdown
    /// keeps moving while time scale is zero.
    /// </summary>
    private float nextUpdateTime;

    public PackOfferData PackOffer { get { return packOffer; } }

    protected override void OnGui3DInit (ShopPackOfferInfoPopupParameters parameters)
    {
        this.packOffer = parameters.packOffer;

        // Items in the shop can be multiple kinds of prize [energy, resources, gold, items, ...] whereas packOffers always give the player an item

        // Title
        this.title.SetTags(packOffer.EventTitle);

        // Description
        this.description.SetTags(packOffer.EventDescription);

        // Buy button
        this.buyButtonUI.Show(this.packOffer.OfferCostGold, this.packOffer.OfferCostGems);
        // The button is interactable only if the offer can be used at the current server time.
        // This is checked once here and not again as the timer ticks.
        this.buyButton.ManuallyInteractable = packOffer.CanBeUsed(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());

        // Show the shop icon
        if (!string.IsNullOrEmpty(this.packOffer.EventShopIcon))
        {
            this.shopIcon.gameObject.SetActive(true);

			Sprite shopSprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(this.packOffer.EventShopIcon);
            if (shopSprite != null)
				this.shopIcon.sprite = shopSprite;
            else
                Debug.LogError("Missing shop icon " + this.packOffer.EventShopIcon);
        }
        else
        {
			this.shopIcon.gameObject.SetActive(false);
        }

        // Background
		Sprite backgroundSprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(this.packOffer.EventShopBackground);
        if (backgroundSprite != null)
			this.background.sprite = backgroundSprite;
        else
            Debug.LogError("Missing shop background " + this.packOffer.EventShopBackground);

        // A Limit of zero or less hides the remaining-uses row.
        if (packOffer.Limit > 0)
        {
            availableContainer.SetActive(true);
            availableAmountText.SetTags(packOffer.GetRemainingUses());
        }
        else
        {
            availableContainer.SetActive(false);
        }

        this.shopIcon.SetNativeSize();

		this.ShowPrizes();
        this.UpdateTime();
    }

    private void UpdateTime()
    {
        timerText.SetTags(DateUtil.FormatTimeToSmallDHMS(packOffer.GetRemainingTime(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow())));
        // Sets the next redraw one real second ahead. A late frame simply redraws on the first
        // Update past the deadline.
        nextUpdateTime = Time.realtimeSinceStartup + 1f;
    }

    public void Update()
    {
        if (Time.realtimeSinceStartup > nextUpdateTime)
        {
            this.UpdateTime();
        }
    }

    private void ShowPrizes()
    {
        // The prizes are copied into a new list before being handed to the scroll list.
        this.prizesScrollList.Init(new List<ServerPrizeData>(this.packOffer.Prizes), null);
    }

    public static void Show(PackOfferData packOffer, GUI3DPopup.OnPopupCloseHandler onClose = null)
    {
        ShopPackOfferInfoPopupParameters parameters = new ShopPackOfferInfoPopupParameters();
        parameters.packOffer = packOffer;
        GUI3DPopupManager.Instance.ShowPopup(POPUP_ID, onClose, parameters);
    }
}
