/*
 * Wraps a single Helpshift support SDK instance for the game: Initialize installs and registers
 * it, and the public methods open the FAQ or conversation screens and push the player's identifier
 * and metadata. Every path that touches the SDK first checks Application.isEditor, because in the
 * editor Initialize returns early and never creates it. The cached notification count is seeded
 * during install. After that it changes only when one of the two string handlers at the bottom
 * parses a value.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Helpshift;

public class HelpshiftSDK : MonoBehaviorSingleton<HelpshiftSDK>
{
	/// <summary>
	/// Stays null in the editor, so any new method that uses it needs the same isEditor guard as
	/// the existing ones.
	/// </summary>
	private Helpshift.HelpshiftSdk help;
	private int notificationsCount;

	public int NotificationsCount { get { return notificationsCount; } }

	protected override void Initialize ()
	{
		if (Application.isEditor)
		{
			Debug.LogWarning ("Helpshift not used in the editor");
			return;
		}
		help = Helpshift.HelpshiftSdk.getInstance ();

		HelpshiftConfig config = HelpshiftConfig.Instance;
		Dictionary<string, object> installConfigValue = config.getInstallConfig ();

		// Strips the credential keys and the default callback object name from the shared config.
		// Credentials are passed to install as explicit arguments instead. The name is removed
		// before Add because Add throws on a duplicate key.
		installConfigValue.Remove ("__hs__apiKey");
		installConfigValue.Remove ("__hs__domainName");
		installConfigValue.Remove ("__hs__appId");
		installConfigValue.Remove ("unityGameObject"); //不用官方默认值
		installConfigValue.Add ("unityGameObject", gameObject.name);

		// Both the platform getters return string.Empty on any platform other than Android or iOS.
		help.install (GetApiKey (), GetDomainName (), GetAppId (), installConfigValue);
		help.registerDelegates ();
		notificationsCount = help.getNotificationCount (false);
	}

    //替换为自己游戏的appID，appkey, domainName
	private string GetApiKey ()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return "YOUR_HELPSHIFT_API_KEY";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return "YOUR_HELPSHIFT_API_KEY";
		}

		return string.Empty;
	}

	private string GetDomainName ()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return "support.helpshift.example";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return "support.helpshift.example";
		}

		return string.Empty;
	}

	private string GetAppId ()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return "YOUR_HELPSHIFT_ANDROID_APP_ID";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return "YOUR_HELPSHIFT_IOS_APP_ID";
		}

		return string.Empty;
	}

	public void UpdateUserIdentifier ()
	{
		if (Application.isEditor) return;
		help.setUserIdentifier (GameData.Instance.PlayerData.PlayerId);
	}

	public void UpdateMetadata ()
	{
		// The dictionary is built even in the editor; only the updateMetaData call is skipped
		// there.
		Dictionary<string, object> customMetas = new Dictionary<string, object> ();
		customMetas.Add ("user-level", GameData.Instance.PlayerData.Level); //角色等级  
		customMetas.Add ("hs-tags", new string[0]);
		if (Application.isEditor) return;
		help.updateMetaData (customMetas);
	}
    /// <summary>
    /// 常见问题
    /// </summary>
	public void ShowFAQs ()
	{
		if (Application.isEditor)
		{
			Debug.LogWarning ("Helpshift not used in the editor");
			return;
		}
		help.showFAQs ();
	}
    /// <summary>
    /// 联系客服  
    /// </summary>
	public void ShowContactSupport ()
	{
		if (Application.isEditor)
		{ 
			Debug.LogWarning ("Helpshift not used in the editor");
			return;
		}
		help.showConversation ();
	}

	public void UpdateNotificationsCount ()
	{
		if (Application.isEditor)
		{
			Debug.LogWarning ("Helpshift not used in the editor");
			return;
		}
		// The returned value is discarded here. The cached count is updated only through the
		// handlers below.
		help.getNotificationCount (true);
	}

	public void didReceiveNotificationCount (string count)
	{
		Debug.Log ("Notification async count : " + count);
		try
		{
			// For example, "3" gives 3. A non-numeric string throws FormatException, which is
			// logged, and the previous count is kept.
			notificationsCount = Convert.ToInt32 (count);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
		}
	}

	public void didReceiveInAppNotificationCount (string count)
	{
		Debug.Log ("In-app Notification count : " + count);
		try
		{
			notificationsCount = Convert.ToInt32 (count);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
		}
	}
}
