/*
 * Shop row for one summon scrolls entry. It sets the localized name and subtitle, the price and
 * buy button layout, the icons, the hero star range and the buy button's event tag. Refresh runs
 * at the end of OnInit and again every frame from Update, keeping the owned scroll count and the
 * button's interactability in step with the inventory for entries that need scrolls.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SummonShopItem : GUI3DScrollListItem<SummonScrollsEntry>
{
    private const string BUY_BUTTON_LAYOUT_GOLD = "Gold";
    private const string BUY_BUTTON_LAYOUT_GEMS = "Gems";

	//UI
	public GUI3DText nameText;
	public GUI3DText description;
	public GUI3DText scrollsAmount;
	public GUI3DText price;
    public GUI3DText labelStars;
	public GameObject scrollContainer;
    public GUI3DLayout buyButtonLayout;

	public Image summonIcon;
	public Image scrollIcon;
    public TutorialButton buyButton;

    /// <summary>
    /// Last scroll count drawn, where -1 means none, so the next Refresh of a scroll entry always
    /// redraws.
    /// </summary>
    private int lastScrolls = -1;

    public override void Awake()
    {
        base.Awake();
    }

	protected override void OnInit ()
	{
        nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", dataItem.Id.ToUpper() + "_NAME", dataItem.Name));
        description.SetTags(new GUI3DLocalizationTextProxy("Prizes", dataItem.Id.ToUpper() + "_SUBTITLE"));
		// Gems take precedence over gold; with both at zero, the layout and price text stay as
		// they were.
		if(dataItem.price.Gems > 0)
		{
			buyButtonLayout.LoadFromLayout(BUY_BUTTON_LAYOUT_GEMS);
			price.SetTags(dataItem.price.Gems);
		}
		else if(dataItem.price.Gold > 0)
		{
			buyButtonLayout.LoadFromLayout(BUY_BUTTON_LAYOUT_GOLD);
			price.SetTags(dataItem.price.Gold);
		}
				
		Sprite summonSprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(dataItem.SummonIcon);
        if (summonSprite != null)
			summonIcon.sprite = summonSprite;
        else
            Debug.LogError("Missing shop icon " + dataItem.SummonIcon);

        Sprite scrollSprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(dataItem.ScrollIcon);
        if (scrollSprite != null)
			scrollIcon.sprite = scrollSprite;
        else
            Debug.LogError("Missing shop icon " + dataItem.ScrollIcon);

        if (dataItem.Id != SummonScrollsEntry.FIRST_GEM_SUMMON_ID)
        {
            // Get hero prize info and format a string defining the hero star range
            ServerHeroPrizeEntry heroPrizeInfo = MasterList<ServerHeroPrizeMasterList, ServerHeroPrizeEntry>.Instance.GetEntryById(dataItem.HeroPrizeId);
            // Qualities are zero-based, so a prize range of 2 to 4 is shown as "3 - 5".
            labelStars.SetTags((heroPrizeInfo.PrizeMinQuality + 1) + " - " + (heroPrizeInfo.PrizeMaxQuality + 1));
        }
        else
        {
            // Show 1st gem summon info on last shop item
            var entry = MasterList<SummonScrollsMasterList, SummonScrollsEntry>.Instance.GetEntryById(SummonScrollsEntry.GEM_SUMMON_ID);

            // The first gem summon row takes its star range, name and subtitle from the regular
            // gem summon entry, replacing the name and subtitle set above.
            ServerHeroPrizeEntry heroPrizeInfo = MasterList<ServerHeroPrizeMasterList, ServerHeroPrizeEntry>.Instance.GetEntryById(entry.HeroPrizeId);
            labelStars.SetTags((heroPrizeInfo.PrizeMinQuality + 1) + " - " + (heroPrizeInfo.PrizeMaxQuality + 1));

            // Show 1st gem summon name and subtitle
            nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", entry.Id.ToUpper() + "_NAME", entry.Name));
            description.SetTags(new GUI3DLocalizationTextProxy("Prizes", entry.Id.ToUpper() + "_SUBTITLE"));
        }

		Refresh();

        scrollContainer.SetActive(dataItem.NeedScroll);
        buyButton.EventData = "ShopBuyButton-" + dataItem.Id;
	}

	public void Refresh()
	{
		if (dataItem.NeedScroll)
		{
			int numScolls = GameData.Instance.PlayerData.Inventory.GetScrollsAmount(dataItem.Id);
			// Text and button change only when the count changes, which keeps the per-frame
			// Refresh light. A count of zero disables the buy button.
			if (lastScrolls != numScolls)
			{
				lastScrolls = numScolls;
				scrollsAmount.SetTags (numScolls, 1);
                buyButton.ManuallyInteractable = numScolls != 0;
			}
		}
		else
		{
            // Resetting the cache makes the count redraw if a later Refresh sees an entry that
            // needs scrolls.
            lastScrolls = -1;
            buyButton.ManuallyInteractable = true;
		}
	}

    public void Update()
    {
        Refresh();
    }
}
