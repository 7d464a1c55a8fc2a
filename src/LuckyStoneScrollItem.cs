/*
 * Fills one row of the lucky stone list with the stone's name, its icon and the amount the player
 * owns.
 */
using UnityEngine;
using UnityEngine.UI;

public class LuckyStoneScrollItem : GUI3DScrollListItem<LuckyStoneEntry>
{
	public GUI3DText nameText;
	public GUI3DText amountText;
	public Image icon;

	protected override void OnInit()
	{
		int luckyStoneAmount = GameData.Instance.PlayerData.Inventory.GetLuckyStonesAmount(dataItem.Id);
		amountText.SetTags(luckyStoneAmount);
		nameText.SetTags(dataItem.Name);

		Sprite icon = LuckyStonesIconFactory.Instance.GetIcon(dataItem.Icon);
		this.icon.sprite = icon;

		// Stones the player has none of stay listed but cannot be picked, because an amount of 0
		// disables the button.
		button.interactable = luckyStoneAmount > 0;
	}
}
