/*
 * Shows a vault offer popup from a VaultData. OnPopupInit sets the name, description, roll cost,
 * prize sets, icon, background and remaining uses. The buy button listener is attached once in
 * OnAwake and only closes the popup with PopupResult.Yes, so a press is reported as the popup
 * result rather than acted on here. ShowShopPopupVault wraps the vault in parameters and opens the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopVaultInfoPopupParameters : GUI3DPopupParameters
{
    public VaultData vault;

    public ShopVaultInfoPopupParameters(VaultData vault)
    {
        this.vault = vault;
    }
}

public class ShopVaultInfoPopup : GUI3DPopup
{
    const string BUY_BUTTON_LAYOUT_GOLD = "Gold";
    const string BUY_BUTTON_LAYOUT_GEMS = "Gems";

	// UI
    public GUI3DText nameText;
    public GUI3DText descriptionText;
    public Image shopIcon;
	public Image background;
    public BuyButtonUI buyButtonUI;
    public TutorialButton buyButton;
    public ShopVaultSetScrollList setsScrollList;

    // Description text
    public GameObject availableContainer;
    public GUI3DText availableAmountText;

	// Data
    private VaultData vault;

    protected override void OnAwake()
    {
        this.buyButton.onClick.AddListener(OnBuyButtonClicked);
    }

    protected override void OnPopupInit(GUI3DPopupParameters parameters)
    {
        // The cast requires ShopVaultInfoPopupParameters; other parameter types throw
        // InvalidCastException.
        ShopVaultInfoPopupParameters customParameters = (ShopVaultInfoPopupParameters)parameters;
        vault = customParameters.vault;

        // Name
        nameText.SetTags(vault.EventTitle);

        // Description
        this.descriptionText.SetTags(vault.EventDescription);

        // Buy button
        this.buyButtonUI.Show(this.vault.RollCostGold, this.vault.RollCostGems);
        // Interactability comes from CanBeUsed at the current server time and is not rechecked
        // while the popup stays open.
        this.buyButton.ManuallyInteractable = vault.CanBeUsed(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());

        // Prizes
        this.setsScrollList.Init(new List<VaultSetData>(this.vault.Sets), null);

        // Show the shop icon
        if (!string.IsNullOrEmpty(this.vault.EventShopIcon))
        {
            // The icon is shown only for a non-empty icon name, while the background below is
            // looked up either way.
            this.shopIcon.gameObject.SetActive(true);

			Sprite shopSprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(this.vault.EventShopIcon);

            if (shopSprite != null)
				this.shopIcon.sprite = shopSprite;
            else
                Debug.LogError("Missing shop icon " + this.vault.EventShopIcon);
        }
        else
        {
			this.shopIcon.gameObject.SetActive(false);
        }

        // Background
		Sprite backgroundSprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(this.vault.EventShopBackground);
        if (backgroundSprite != null)
			this.background.sprite = backgroundSprite;
        else
            Debug.LogError("Missing shop background " + this.vault.EventShopBackground);

        // Only a positive Limit shows the remaining-uses row.
        if (vault.Limit > 0)
        {
            availableContainer.SetActive(true);
            availableAmountText.SetTags(vault.GetRemainingUses());
        }
        else
        {
            availableContainer.SetActive(false);
        }

        this.shopIcon.SetNativeSize();
    }

    private void OnBuyButtonClicked()
    {
        this.Close(PopupResult.Yes, false);
    }

    public static void ShowShopPopupVault(VaultData vault, OnPopupCloseHandler onClose)
    {
        // The popup is requested under the id ShopGatchaInfoPopup, not under this class's name.
        GUI3DPopupManager.Instance.ShowPopup("ShopGatchaInfoPopup", onClose, new ShopVaultInfoPopupParameters(vault));
    }
}
