/*
 * Forwards each purchase to both the Facebook and Adjust reporters; a null product is ignored.
 */
using UnityEngine;

public class Analytics : MonoBehaviorSingleton<Analytics>
{
	public void TrackInAppPurchase(IAPProduct product)
	{
		if(product == null)
		{
			return;
		}
		
		FacebookSDK.Instance.TrackInAppPurchase(product);
		AdjustSDK.Instance.TrackInAppPurchase(product);
	}
}
