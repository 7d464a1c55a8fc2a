/*
 * Shows one resource needed for promotion. It sets the icon, the player's owned amount against the
 * amount needed, and an "enough" or "notenough" layout. Pressing the hold button opens a tooltip
 * above the button. The tooltip shows the resource's localized location and name, keyed by the
 * upper-cased id of the entry stored by Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoteResourceGUI : MonoBehaviour
{
    public Image icon;
    public GUI3DText resourcesText;
    public GUI3DLayout enoughLayout;
	public HoldButton holdButton;

	private ResourceEntry entry;

	public void Awake()
	{
		holdButton.SetOnPointerDownCallback(OnButtonPointerDown);
	}

    public void Show(ResourceEntry entry, int resourceNeeded)
    {
        this.entry = entry;
        gameObject.SetActive(true);
        icon.sprite = MonoBehaviorSingleton<ResourcesIconFactory>.Instance.GetIcon(entry.Icon);
        int playerResources = GameData.Instance.PlayerData.Inventory.GetResourcesAmount(entry.Id);
        resourcesText.SetTags(playerResources, resourceNeeded);
        // Owning exactly the needed amount counts as enough.
        if (playerResources >= resourceNeeded)
        {
            enoughLayout.LoadFromLayout("enough");
        } else
        {
            enoughLayout.LoadFromLayout("notenough");
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

	/// <summary>
	/// The entry is set only by Show, so a press before any Show has no resource to describe.
	/// </summary>
	private void OnButtonPointerDown()
	{
		RectTransform viewportRect = holdButton.GetComponent<RectTransform>();

		TooltipScreen.Show(viewportRect, TooltipPosition.Above, Vector2.zero, new GUI3DLocalizationTextProxy("Prizes", entry.Id.ToUpper() + "_LOCATION").ToString(), new GUI3DLocalizationTextProxy("Prizes", entry.Id.ToUpper() + "_NAME").ToString());
	}
}
