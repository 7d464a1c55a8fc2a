/*
 * Starts the Adjust SDK with an environment and log level chosen by build type, and reports in-app
 * purchases to it as revenue events. Initialize must run, setting the initialized flag, before
 * TrackInAppPurchase sends anything, and each method picks its token by runtime platform.
 */
using UnityEngine;
using com.adjust.sdk;

public class AdjustSDK : MonoBehaviorSingleton<AdjustSDK>
{
	/// <summary>
	/// Public so it can be set from the Unity inspector; it is read only inside Initialize, so
	/// later changes have no effect.
	/// </summary>
	public bool useEventBuffering = false;
	
	private bool initialized;
	
	protected override void Initialize()
	{
		string appToken = GetAppToken();
		AdjustEnvironment environment;
		AdjustLogLevel logLevel;
		
	    // Production builds use the Production environment with Info logging; every other build
	    // type goes to Sandbox with Verbose logging.
	    if (BlackLordInfo.Instance.GetBuildTypeSelector() == BlackLordInfo.BuildTypeSelector.Production)
		{
	        environment = AdjustEnvironment.Production;
			logLevel = AdjustLogLevel.Info;
	    }
		else
		{
	       	environment = AdjustEnvironment.Sandbox;
			logLevel = AdjustLogLevel.Verbose;
	    }
		
	    AdjustConfig config = new AdjustConfig(appToken, environment);
        config.setLogLevel(logLevel);
		config.setEventBufferingEnabled(useEventBuffering);
        Adjust.start(config);
        initialized = true;
	}
	
	/// <summary>
	/// Android and iPhone each get their own token, and any other platform, the editor included,
	/// gets string.Empty.
	/// </summary>
	private string GetAppToken()
	{
		string ret = string.Empty;
		
		if(Application.platform == RuntimePlatform.Android)
		{
			ret = "YOUR_ADJUST_ANDROID_APP_TOKEN";
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			ret = "YOUR_ADJUST_IOS_APP_TOKEN";
		}
		
		return ret;
	}
	 
	private string GetInAppEventToken()
	{
		string ret = string.Empty;
		
		if(Application.platform == RuntimePlatform.Android)
		{
			ret = "YOUR_ADJUST_ANDROID_IAP_EVENT_TOKEN";
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			ret = "YOUR_ADJUST_IOS_IAP_EVENT_TOKEN";
		}
		
		return ret;
	}
	
	public void TrackInAppPurchase(IAPProduct product)
	{
		// Purchases made before Initialize has run are dropped, not queued.
		if(initialized == false)
		{
			return;
		}
		
        AdjustEvent evt = new AdjustEvent(GetInAppEventToken());
        evt.setRevenue(product.priceAmount, product.priceCurrencyCode);
        Adjust.trackEvent(evt);
	}
}
