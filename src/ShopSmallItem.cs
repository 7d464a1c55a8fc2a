/*
 * Clickable shop entry that shows a market prize's gold price and description and passes clicks to
 * the callback given in Init. The click listener is added in OnEnable, and all listeners are
 * removed in OnDisable.
 */
using UnityEngine;

public class ShopSmallItem : MonoBehaviour 
{
	public GUI3DText prizeDescription;
	public GUI3DText prizeCost;

	private System.Action<ShopSmallItem> 		onButtonClick;
	public UnityEngine.UI.Button 				button;

	public UnityEngine.UI.Image shopIcon;

	MarketPrizeData marketPrize;
	public MarketPrizeData MarketPrize
	{
		get { return marketPrize; }
	}

	public void Init(MarketPrizeData prizeData, System.Action<ShopSmallItem> onClick)
	{
		onButtonClick = onClick;
		marketPrize = prizeData;
		prizeDescription.RefreshText();
		Refresh();
	}

	public void Refresh()
	{
		// Does nothing until Init has supplied a prize.
		if (MarketPrize != null)
		{
			prizeCost.SetTags(MarketPrize.price.Gold);
			prizeDescription.SetTags(MarketPrize.PrizeData.GetNiceDescription());
		}
	}
	
	void OnButtonClick()
	{
		if (onButtonClick != null)
			onButtonClick(this);
	}

	public void OnEnable()
	{
		button.enabled = true;
		button.onClick.AddListener(OnButtonClick);
	}

	public void OnDisable()
	{
		// Removes every listener on the button, not only OnButtonClick.
		button.onClick.RemoveAllListeners();
	}
}
