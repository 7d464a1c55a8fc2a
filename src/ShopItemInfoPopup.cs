/*
 * Fills a shop item detail popup from a ShopEntry. It sets the cost layout and price, loads the
 * icon and background sprites, and builds an amount row and a localized title and description from
 * the entry's drop bag. ShowShopPopup wraps the entry in ShopItemInfoPopupParameters and asks
 * GUI3DPopupManager to open the popup, which then passes those parameters to OnPopupInit. One
 * server time reading is taken at the start and used for both the amount percentage and the costs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemInfoPopupParameters : GUI3DPopupParameters
{
	public ShopEntry entry;

	public ShopItemInfoPopupParameters(ShopEntry entry)
	{
		this.entry = entry;
	}
}

public class ShopItemInfoPopup : GUI3DPopup
{
	public GUI3DText description;
	public GUI3DLayout costLayout;
	public GUI3DText costText;
	public Image shopIcon;
	public Image background;
	public GUI3DText amountText;
	public GameObject amountContainer;
	protected override void OnPopupInit (GUI3DPopupParameters parameters)
	{
		// The cast requires ShopItemInfoPopupParameters; any other parameters object throws
		// InvalidCastException here.
		ShopItemInfoPopupParameters shopItemInfoPopupParameters = (ShopItemInfoPopupParameters) parameters;

        int serverTime = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
        int percent = shopItemInfoPopupParameters.entry.GetAmountPercent(serverTime);

		// In-app items show the store price. Otherwise gems take precedence over gold, and when
		// both costs are zero neither the layout nor the cost text is changed.
		if (shopItemInfoPopupParameters.entry.IsIAP)
		{
			costLayout.LoadFromLayout("InApp");
			costText.SetTags(shopItemInfoPopupParameters.entry.GetInAppPrice());
		}
		else
		{
			int gems = shopItemInfoPopupParameters.entry.GetCostGems(serverTime, true);
			int gold = shopItemInfoPopupParameters.entry.GetCostGold(serverTime, true);

			if (gems > 0)
			{
				costLayout.LoadFromLayout("Gems");
				costText.SetTags(gems);
			}
			else if (gold > 0)
			{
				costLayout.LoadFromLayout("Gold");
				costText.SetTags(gold);
			}
		}

		Sprite shopSprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(shopItemInfoPopupParameters.entry.Icon);
        if(shopSprite != null)
			shopIcon.sprite = shopSprite;
        else
            Debug.LogError("Missing shop icon " + shopItemInfoPopupParameters.entry.Icon);

		Sprite backgroundSprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(shopItemInfoPopupParameters.entry.Background);
        if (backgroundSprite != null)
			background.sprite = backgroundSprite;
        else
            Debug.LogError("Missing shop background " + shopItemInfoPopupParameters.entry.Background);

        // Resizes the icon Image to the sprite it now holds, which is still the previous sprite
        // when the lookup failed.
        shopIcon.SetNativeSize();

		// Get prize items
        DropEntry[] preciousPrizesData = MasterList<DropsMasterList, DropEntry>.Instance.GetEntriesByBagId(shopItemInfoPopupParameters.entry.DropBagId);

		// Only a bag with exactly one drop gets an amount. With zero or several drops, amount
		// stays 0 and isResource stays false, so the amount row is hidden.
		bool isResource = false;
		int amount = 0;
        ServerPrizeType prizeType = ServerPrizeType.None;
        ServerPrizeData preciousPrizeMetadata = null;

		// Hack for showing resets amount
        if (preciousPrizesData.Length == 1)
		{
            DropEntry preciousPrizeData = preciousPrizesData[0];

            if (preciousPrizeData.ServerPrize.PrizeType == ServerPrizeType.Gems || preciousPrizeData.ServerPrize.PrizeType == ServerPrizeType.Gold ||
                preciousPrizeData.ServerPrize.PrizeType == ServerPrizeType.Energy || preciousPrizeData.ServerPrize.PrizeType == ServerPrizeType.MultiplayerEnergy ||
                preciousPrizeData.ServerPrize.PrizeType == ServerPrizeType.RefillEnergy || preciousPrizeData.ServerPrize.PrizeType == ServerPrizeType.RefillMultiplayerEnergy ||
                preciousPrizeData.ServerPrize.PrizeType == ServerPrizeType.Boost)
			{
				isResource = true;

                prizeType = preciousPrizeData.ServerPrize.PrizeType;
                preciousPrizeMetadata = preciousPrizeData.ServerPrize;
			}

			// The amount is added whatever the prize type, so a single non-resource drop still
			// feeds the {0} in the name and description.
			amount += preciousPrizeData.ServerPrize.PrizeAmount;
		}

		// Show units as a percentage of original amount
		amount = amount * percent / 100;

		// The amount was just scaled with integer math. A 500 drop at 120 percent gives 600, and 7
		// at 150 percent gives 10 because 10.5 is truncated.
		if (isResource)
		{
            // Show energy and gold separately
			amountContainer.SetActive(true);

            // Refill prizes show the literal MAX, boosts show their formatted duration, and only
            // the other resource types show the scaled amount.
            if(prizeType == ServerPrizeType.RefillEnergy || prizeType == ServerPrizeType.RefillMultiplayerEnergy)
            {
				amountText.SetTags("MAX");
            }
            else if (prizeType == ServerPrizeType.Boost)
            {
                BoostEntry boostEntry = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(preciousPrizeMetadata.PrizeId);
                if (boostEntry != null)
                {
                    amountText.SetTags(DateUtil.FormatTimeToTinyDHMS(boostEntry.Duration));
                }
            }
            else
			    amountText.SetTags(amount);
		}
		else
		{
            // Don't show the amount
			amountContainer.SetActive(false);
		}

        // Non-boost items put the scaled amount, without decimals, in place of {0}; when there was
        // no single drop that number is 0.
        if (prizeType != ServerPrizeType.Boost)
        {
            description.SetTags(new GUI3DLocalizationReplaceTextProxy(shopItemInfoPopupParameters.entry.DescriptionLocalizable, "{0}", new GUI3DLocalizationNumberFormatProxy(amount, GUI3DLocalizationNumberFormat.NumberNoDecimals)));
            Title.SetTags(new GUI3DLocalizationReplaceTextProxy(shopItemInfoPopupParameters.entry.NameLocalizable, "{0}", new GUI3DLocalizationNumberFormatProxy(amount, GUI3DLocalizationNumberFormat.NumberNoDecimals)));
        }
        else
        {
            BoostEntry boostEntry = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(preciousPrizeMetadata.PrizeId);
            if (boostEntry != null)
            {
                // Uses integer division by 3600, so a Duration of 7200 gives 2 and 5400 gives 1;
                // the title gets no substitution.
                description.SetTags(new GUI3DLocalizationReplaceTextProxy(shopItemInfoPopupParameters.entry.DescriptionLocalizable, "{0}", boostEntry.Duration / 3600));
            }
            Title.SetTags(shopItemInfoPopupParameters.entry.NameLocalizable);
        }
	}

	public static void ShowShopPopup(ShopEntry entry, OnPopupCloseHandler onClose)
	{
		GUI3DPopupManager.Instance.ShowPopup("ShopItemInfoPopup", onClose, new ShopItemInfoPopupParameters(entry));
	}
}
