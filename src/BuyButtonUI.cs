/*
 * Switches a buy button's layout and price label to a single currency. An in-app price string
 * wins, then gems, then gold.
 */
using UnityEngine;

public class BuyButtonUI : MonoBehaviour 
{
	private const string BUY_BUTTON_LAYOUT_GOLD = "Gold";
	private const string BUY_BUTTON_LAYOUT_GEMS = "Gems";
	private const string BUY_BUTTON_LAYOUT_IN_APP = "InApp";

	public GUI3DText priceText;
	public GUI3DLayout layout;

	public void Awake()
	{
		if (!layout)
			Debug.LogError("Missing GUI3DLayout", this);
		if (!priceText)
			Debug.LogError("Missing PriceText", this);
	}

	public void Show(int priceGold, int priceGems)
	{
		// Passing null makes the in-app branch skip.
		Show(priceGold, priceGems, null);
	}

	public void Show(int priceGold, int priceGems, string inAppPrice)
	{
		// For example, (0, 50, null) loads the Gems layout showing 50. When both prices are zero
		// and there is no in-app string, nothing changes and the earlier layout stays.
		if (!string.IsNullOrEmpty(inAppPrice))
		{
			layout.LoadFromLayout(BUY_BUTTON_LAYOUT_IN_APP);
			priceText.SetTags(inAppPrice);
		}
		else if (priceGems > 0)
		{
			layout.LoadFromLayout(BUY_BUTTON_LAYOUT_GEMS);
			priceText.SetTags(priceGems);
		}
		else if (priceGold > 0)
		{
			layout.LoadFromLayout(BUY_BUTTON_LAYOUT_GOLD);
			priceText.SetTags(priceGold);
		}
	}
}
