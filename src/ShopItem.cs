/*
 * Fills one shop scroll-list row from its ShopEntry, taking either an offer-wall path or a regular
 * purchasable path in OnInit. The regular path reads server time once to get costs and sale
 * percentages. It then picks the buy-button and main layouts, resolves the sprites, and works out
 * the amount shown from the entry's drop bag. Refresh updates the remaining-uses badge and whether
 * the buy button is interactable. UpdateTimer, driven by the per-frame Update, rewrites the sale
 * countdown about once a second while a limited-time sale is returned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : GUI3DScrollListItem<ShopEntry>
{
    /// <summary>
    /// Buy-button layout names for buyButtonLayout.LoadFromLayout, tried in the order in-app, gems,
    /// gold.
    /// </summary>
    private const string BUY_BUTTON_LAYOUT_GOLD = "Gold";
    private const string BUY_BUTTON_LAYOUT_GEMS = "Gems";
    private const string BUY_BUTTON_LAYOUT_IN_APP = "InApp";

    /// <summary>
    /// Main layout names; InitShopItem picks a sale layout from the price and amount percentages,
    /// falling back to Default.
    /// </summary>
    private const string MAIN_LAYOUT_DEFAULT = "Default";
    private const string MAIN_LAYOUT_SALE_DISCOUNT_GOLD = "SaleDiscountGold";
    private const string MAIN_LAYOUT_SALE_DISCOUNT_GEMS = "SaleDiscountGems";
    private const string MAIN_LAYOUT_SALE_EXTRA_AMOUNT = "SaleExtraAmount";

    public GUI3DText             nameText;
    public GUI3DText             priceText;
    public Image                 shopIcon;
    public Image                 background;
    public GUI3DText             amountText;
    public GameObject            amountContainer;
    public TutorialButton        buyButton;
    public GUI3DLayout           buyButtonLayout;

    public GUI3DLayout           mainLayout;

    public GUI3DText             saleNewValueText;

    public GameObject            availableContainer;
    public GUI3DText             availableText;
    public GUI3DText             saleTimeText;
    public GUI3DText             saleAmountText;        
    
    /// <summary>
    /// Realtime seconds after which Update rewrites the countdown; float.MaxValue stops the
    /// ticking.
    /// </summary>
    private float                nextUpdateTime;

    protected override void OnInit()
    {
        if (dataItem.IsOfferWall)
        {
            InitOfferWall();
        }
        else
        {
            InitShopItem();
        }
    }

    private void InitOfferWall()
    {
        nameText.SetTags(new GUI3DLocalizationTextProxy("Shop", "OFFER_WALL_NAME"));
        buyButtonLayout.LoadFromLayout(BUY_BUTTON_LAYOUT_IN_APP);
        priceText.SetTags(new GUI3DLocalizationTextProxy("Shop", "OFFER_WALL_AMOUNT_FREE"));
        shopIcon.sprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon("FreeCash_Placeholder");
        background.sprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon("BgCashPack");
        mainLayout.LoadFromLayout(MAIN_LAYOUT_DEFAULT);
        // Offer-wall rows show the fixed range 1 - 1000, formatted without decimals, instead of a
        // drop amount.
        amountText.SetTags(GUI3DLocalization.Instance.FormatNumber(1, GUI3DLocalizationNumberFormat.NumberNoDecimals) + " - "
                           + GUI3DLocalization.Instance.FormatNumber(1000, GUI3DLocalizationNumberFormat.NumberNoDecimals));
        shopIcon.SetNativeSize();

        Refresh();
    }

    private void InitShopItem()
    {
        nameText.SetTags(dataItem.NameLocalizable);

        var serverTime = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();

        // Costs are read here with false; the sale step reads them again with true for
        // saleNewValueText, so priceText and saleNewValueText can differ.
        int gems = dataItem.GetCostGems(serverTime, false);
        int gold = dataItem.GetCostGold(serverTime, false);
        int amountPercent = dataItem.GetAmountPercent(serverTime);
        int pricePercent = dataItem.GetPricePercent(serverTime);

        // In-app takes precedence over gems, and gems over gold; with none of them, the button
        // layout and price text are left as they were.
        if (dataItem.IsIAP)
        {
            buyButtonLayout.LoadFromLayout(BUY_BUTTON_LAYOUT_IN_APP);
            priceText.SetTags(dataItem.GetInAppPrice());
        }
        else if (gems > 0)
        {
            buyButtonLayout.LoadFromLayout(BUY_BUTTON_LAYOUT_GEMS);
            priceText.SetTags(gems);
        }
        else if (gold > 0)
        {
            buyButtonLayout.LoadFromLayout(BUY_BUTTON_LAYOUT_GOLD);
            priceText.SetTags(gold);
        }
        
        // A missing sprite only logs an error and keeps whatever sprite the Image already had.
        var icon = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(dataItem.Icon);
        if (icon != null)
        {
            shopIcon.sprite = icon;
        }
        else
        {
            Debug.LogError("Missing shop icon " + dataItem.Icon);
        }
        
        var bgIcon = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(dataItem.Background);
        if (bgIcon != null)
        {
            background.sprite = bgIcon;
        }
        else
        {
            Debug.LogError("Missing shop background " + dataItem.Background);
        }
        
        // Amount
        DropEntry[] drops = MasterList<DropsMasterList, DropEntry>.Instance.GetEntriesByBagId(dataItem.DropBagId);

        // Controls only whether the amount is shown, not which sale layout is loaded.
        bool itemHasSale = false;

        int amount = 0;
        ServerPrizeType type = ServerPrizeType.None;
        BoostEntry boostEntry = null;

        // Only a bag with exactly one drop yields an amount; an empty or multi-drop bag leaves
        // amount at 0 and hides the amount container.
        if (drops.Length == 1)
        {
            var drop = drops[0];
            if (drop.ServerPrize.PrizeType == ServerPrizeType.Gems
                || drop.ServerPrize.PrizeType == ServerPrizeType.Gold
                || drop.ServerPrize.PrizeType == ServerPrizeType.Energy
                || drop.ServerPrize.PrizeType == ServerPrizeType.MultiplayerEnergy
                || drop.ServerPrize.PrizeType == ServerPrizeType.XP
                || drop.ServerPrize.PrizeType == ServerPrizeType.RefillEnergy
                || drop.ServerPrize.PrizeType == ServerPrizeType.RefillMultiplayerEnergy)
            {
                itemHasSale = true;
                type = drop.ServerPrize.PrizeType;
            }
            else if (drop.ServerPrize.PrizeType == ServerPrizeType.Boost)
            {
                // A boost counts only when its id resolves, because its displayed amount is the
                // boost's duration.
                boostEntry = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(drop.ServerPrize.PrizeId);

                if (boostEntry != null)
                {
                    itemHasSale = true;
                    type = drop.ServerPrize.PrizeType;
                }
            }

            // Set for any prize type, but displayed only when itemHasSale is true.
            amount = drop.ServerPrize.PrizeAmount;
        }

        // Sale

        if (!dataItem.IsIAP && pricePercent != 100)
        {
            if (gems > 0)
            {
                mainLayout.LoadFromLayout(MAIN_LAYOUT_SALE_DISCOUNT_GEMS);
                saleNewValueText.SetTags(dataItem.GetCostGems(serverTime, true));
            }
            else
            {
                mainLayout.LoadFromLayout(MAIN_LAYOUT_SALE_DISCOUNT_GOLD);
                saleNewValueText.SetTags(dataItem.GetCostGold(serverTime, true));
            }
            // Integer division truncates: amount 15 with amountPercent 110 gives 1650 / 100 = 16.
            amount = (amount * amountPercent) / 100;

            saleAmountText.SetTags("-" + (100 - pricePercent) + "%");
        }
        else if (amountPercent != 100)
        {
            mainLayout.LoadFromLayout(MAIN_LAYOUT_SALE_EXTRA_AMOUNT);
            saleNewValueText.SetTags(amount * amountPercent / 100);

            saleAmountText.SetTags("+" + (amountPercent - 100) + "%");
        }
        else
        {
            mainLayout.LoadFromLayout(MAIN_LAYOUT_DEFAULT);
        }

        if (itemHasSale)
        {
            amountContainer.SetActive(true);
            amountText.gameObject.SetActive(true);
            // Boosts show their duration, refills show the localized maximum label, and other
            // prize types show the numeric amount.
            if (type == ServerPrizeType.Boost && boostEntry != null)
            {
                amountText.SetTags(DateUtil.FormatTimeToTinyDHMS(boostEntry.Duration));
            }
            else if (type == ServerPrizeType.RefillEnergy || type == ServerPrizeType.RefillMultiplayerEnergy)
            {
                amountText.SetTags(new GUI3DLocalizationTextProxy("Shop", "AMOUNT_MAX"));
            }
            else
            {
                amountText.SetTags(amount);
            }
        }
        else
        {
            amountContainer.SetActive(false);
            amountText.gameObject.SetActive(false);
        }

        buyButton.EventData = "ShopBuyButton-" + dataItem.Id;

        // Called after the sprite has been assigned, so the icon takes the new sprite's size.
        shopIcon.SetNativeSize();

        Refresh();
        UpdateTimer();
    }

    /// <summary>
    /// Re-reads server time on each call; offer-wall rows skip the sale badge and timer entirely.
    /// </summary>
    public void Refresh()
    {
        if (dataItem.IsOfferWall)
        {
            buyButton.ManuallyInteractable = true;
        }
        else
        {
            var data = dataItem.GetLimitedTimeSale(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
            // A sale with Limit 0 hides the remaining-uses badge, but UpdateTimer still shows its
            // countdown.
            if (data == null || data.Limit == 0)
            {
                availableContainer.SetActive(false);
            }
            else
            {
                availableContainer.SetActive(true);
                availableText.SetTags(data.GetRemainingUses());
            }

            // Interactability is recomputed on every Refresh rather than fixed at init.
            buyButton.ManuallyInteractable = dataItem.ValidateCanBePurchased();

            UpdateTimer();
        }
    }

    private void UpdateTimer()
    {
        var now = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
        var data = dataItem.GetLimitedTimeSale(now);
        if (data != null)
        {
            saleTimeText.SetTags(DateUtil.FormatTimeToSmallDHMS(data.GetRemainingTime(now)));
            // Schedules the next rewrite one real-time second ahead, independent of
            // Time.timeScale.
            nextUpdateTime = Time.realtimeSinceStartup + 1;
        }
        else
        {
            // With no sale, Update never calls UpdateTimer again until Refresh or init runs.
            nextUpdateTime = float.MaxValue;
        }
    }

    public void Update()
    {
        // Strict comparison, so float.MaxValue is never exceeded and the timer stays idle.
        if (Time.realtimeSinceStartup > nextUpdateTime)
        {
            UpdateTimer();
        }
    }
}
