/*
 * Starts the Facebook SDK, signals app activation at start and on each resume, and logs in-app
 * purchases once initialized. Initialize, InitCallback and OnApplicationPause share the
 * initializing flag so only one FB.Init is pending at a time, while initialized gates
 * TrackInAppPurchase.
 */
using System.Collections.Generic;

using UnityEngine;
using Facebook.Unity;

public class FacebookSDK : MonoBehaviorSingleton<FacebookSDK>
{
	private bool initializing;

	private bool initialized;
	
	protected override void Initialize()
    {
		if (!FB.IsInitialized)
		{
			initializing = true;

	        // Initialize the Facebook SDK
	        FB.Init(InitCallback, OnHideUnity);
        }
        else
		{
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
			initialized = true;
        }
    }
	
    /// <summary>
    /// Runs after FB.Init; clearing initializing first lets a later resume retry FB.Init when this
    /// attempt failed.
    /// </summary>
    private void InitCallback ()
    {
		initializing = false;
        if (FB.IsInitialized) {
            // Signal an app activation App Event
            FB.ActivateApp();
			initialized = true;
        } else {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnApplicationPause (bool pauseStatus)
    {
        // A false pauseStatus means the app is resuming.
        if (!pauseStatus)
		{
            if (FB.IsInitialized)
			{
                FB.ActivateApp();
            }
            else if(!initializing)
			{
				initializing = true;
                //Handle FB.Init
                FB.Init( InitCallback, OnHideUnity);
            }
        }
    }

    private void OnHideUnity (bool isGameShown)
    {
    }

	public void TrackInAppPurchase(IAPProduct product)
	{
		// Not support in IAP for iOS for now
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return;
		}
		
		if(initialized == false)
		{
			return;
		}
		
		Dictionary<string, object> extraInfo = new Dictionary<string, object>();
		
		extraInfo["inapp_id"] = product.id;

		// The price is narrowed from double to float for this call, and the product id is sent as
		// the inapp_id parameter.
		FB.LogPurchase((float)product.priceAmount, product.priceCurrencyCode, extraInfo);
	}
}
