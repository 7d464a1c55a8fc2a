/*
 * Wraps the Fyber SDK so game code can request and show rewarded videos and offer walls, and query
 * virtual currency, all through single-shot bool callbacks. Each request stores its callback and
 * raises a pending flag. The SDK events subscribed in OnEnable route by ad format to Dispatch
 * methods, and each of those clears the flag, nulls the stored callback and then invokes it. A
 * fetched ad stays cached until the matching ShowLast method consumes it, so Request must come
 * before Show. Off Android and iOS the SDK is skipped: the editor gets immediate success answers
 * and other platforms get false.
 */
using System;
using UnityEngine;
using FyberPlugin;

public class AdNetworkManager : MonoBehaviorSingleton<AdNetworkManager>
{
	/// <summary>
	/// Keys for extra request parameters; every SDK requester attaches the player id and the shard
	/// id under these names.
	/// </summary>
	const string PLAYER_ID_PARAMETER = "pub0";
	const string GAME_SHARD_ID_PARAMETER = "pub1";

	public bool showDebugMessages = true;

	/// <summary>
	/// Callbacks for the confirmation popups opened by ShowVideoReward and ShowOfferWall; each runs
	/// at most once and is then cleared by its Dispatch method.
	/// </summary>
	System.Action<bool> onVideoRewardClosed;
	System.Action<bool> onOfferWallClosed;

	/// <summary>
	/// Each flag and callback pair tracks one pending SDK operation; the flag feeds Busy and is
	/// reset by the matching Dispatch method before the callback runs.
	/// </summary>
	bool receivingVideoReward = false;
	System.Action<bool> onRewardVideoReceived;
	bool showingLastVideoReward = false;
	System.Action<bool> onLastRewardVideoShown;

	bool receivingOfferWall = false;
	System.Action<bool> onOfferWallReceived;
	bool showingLastOfferWall = false;
	System.Action<bool> onLastOfferWallShown;

	bool receivingVirtualCurrency = false;
	System.Action<bool> onVirtualCurrencyReceived;

	// Properties.
	public Settings FyberSettings { get { return fyberSettings; } }

	/// <summary>
	/// On device this is true only while a fetched video is cached and not yet shown; in the editor
	/// it is always true, and on other platforms it is always false.
	/// </summary>
	public bool RewardVideoAvailable
	{
		get
		{
			if ( UseFyberSDK )
				return lastRewardVideo != null;
			else
				return UnityEngine.Application.isEditor;
		}
	}

	public bool Initializing { get { return initializing; } }

	/// <summary>
	/// True while any SDK request or show is pending, or during the 15-second window after
	/// Initialize; while it is true, every public request and show method answers false at once.
	/// </summary>
	public bool Busy { get { return receivingVideoReward || showingLastVideoReward || receivingOfferWall || showingLastOfferWall || receivingVirtualCurrency || Initializing; } }

	Settings fyberSettings;
	Ad lastRewardVideo;
	Ad lastOfferWall;

	/// <summary>
	/// Opens the initialization window that Update closes after 15 unscaled seconds; on device it
	/// also starts the SDK with the platform's app id and security token and keeps the returned
	/// settings.
	/// </summary>
	protected override void Initialize()
	{
		initializing = true;
		initializingStartTime = Time.unscaledTime;

		if ( UseFyberSDK )
		{
			string appId = GetAppId();
			string securityToken = GetSecurityToken();
			fyberSettings = Fyber.With( appId ).WithSecurityToken( securityToken ).Start();
			fyberSettings.NotifyUserOnCompletion( false );
		}
	}

	/// <summary>
	/// Every public request and show method checks this gate first: the manager must be idle and
	/// running either in the editor or on Android or iOS.
	/// </summary>
	public bool Available
	{
		get
		{
			return !Busy && (UnityEngine.Application.isEditor || UseFyberSDK ); // Enable on Editor so we can check progress and particle sizes.
		}
	}

	/// <summary>
	/// The SDK path runs only on Android and iOS players; everywhere else the methods fall back to
	/// editor stubs or to plain failure.
	/// </summary>
	public bool UseFyberSDK { get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; } }

	public void OnEnable()
	{
		if ( UseFyberSDK )
		{
			FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;

			// These SDK events drive every Dispatch method; without the subscriptions a pending
			// request would never clear its flag, and Busy would stay true.
			FyberCallback.AdAvailable += new Action<Ad>( OnAdAvailable );
			FyberCallback.AdNotAvailable += new Action<AdFormat>( OnAdNotAvailable );
			FyberCallback.RequestFail += new Action<RequestError>( OnRequestFail );
			FyberCallback.AdStarted += new Action<Ad>( OnAdStarted );
			FyberCallback.AdFinished += new Action<AdResult>( OnAdFinished );
			FyberCallback.VirtualCurrencySuccess += new Action<VirtualCurrencyResponse>( OnVirtualCurrencyResponse );
			FyberCallback.VirtualCurrencyError += new Action<VirtualCurrencyErrorResponse>( OnVirtualCurrencyErrorResponse );
		}
	}

	public void OnDisable()
	{
		if ( UseFyberSDK )
		{
			FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;

			// Removing a newly built delegate works because delegates to the same method on the
			// same instance compare equal.
			FyberCallback.AdAvailable -= new Action<Ad>( OnAdAvailable );
			FyberCallback.AdNotAvailable -= new Action<AdFormat>( OnAdNotAvailable );
			FyberCallback.RequestFail -= new Action<RequestError>( OnRequestFail );
			FyberCallback.AdStarted -= new Action<Ad>( OnAdStarted );
			FyberCallback.AdFinished -= new Action<AdResult>( OnAdFinished );
			FyberCallback.VirtualCurrencySuccess -= new Action<VirtualCurrencyResponse>( OnVirtualCurrencyResponse );
			FyberCallback.VirtualCurrencyError -= new Action<VirtualCurrencyErrorResponse>( OnVirtualCurrencyErrorResponse );
		}
	}

	/**
	 * Called when an exception happens natively at the SDK.
	 *
	 * @method name="OnNativeExceptionReceivedFromSDK"
	 * @param message required="true" The message of the thrown exception.
	 * @return The Void result.
	 */
	private void OnNativeExceptionReceivedFromSDK( string message )
	{
		Debug.LogError( "AdNetworkManager.OnNativeExceptionReceivedFromSDK(): " + message );
	}

	/**
	 * Called when an ad is available.
	 *
	 * @param ad
	 */
	private void OnAdAvailable( Ad ad )
	{
		if ( showDebugMessages )
			Debug.Log( "AdNetworkManager.OnAdAvailable(): " + ad.AdFormat );

		// Caches the ad by format, so the Request methods can answer true from the cache and the
		// ShowLast methods can start it; other formats are only logged.
		switch ( ad.AdFormat )
		{
		case AdFormat.REWARDED_VIDEO:
			lastRewardVideo = ad;
			DispatchOnRewardVideoReceived( true );
			break;
		case AdFormat.OFFER_WALL:
			lastOfferWall = ad;
			DispatchOnOfferWallReceived( true );
			break;
		}
	}

	/**
	 * Called when no ad is available.
	 *
	 * @param adFormat
	 */
	private void OnAdNotAvailable( AdFormat adFormat )
	{
		if ( showDebugMessages )
			Debug.Log( "AdNetworkManager.OnAdNotAvailable(): " + adFormat );

		switch ( adFormat )
		{
		case AdFormat.REWARDED_VIDEO:
			DispatchOnRewardVideoReceived( false );
			break;
		case AdFormat.OFFER_WALL:
			DispatchOnOfferWallReceived( false );
			break;
		}
	}

	/**
	 * Called when a requester failed to get an ad.
	 *
	 * @param error
	 */
	private void OnRequestFail( RequestError error )
	{
		Debug.LogError( "AdNetworkManager.OnRequestFail(): " + error.Description );

		// A request error carries no format, so all three pending request callbacks are failed and
		// their flags cleared; any callback that is not pending is null and is skipped.
		DispatchOnRewardVideoReceived( false );
		DispatchOnOfferWallReceived( false );
		DispatchOnVirtualCurrencyReceived( false );
	}

	/**
	 * Called when an ad is about to be presented to the user.
	 *
	 * @param ad
	 */
	private void OnAdStarted( Ad ad )
	{
		if ( showDebugMessages )
			Debug.Log( "AdNetworkManager.OnAdStarted(): " + ad.AdFormat );

		switch ( ad.AdFormat )
		{
		case AdFormat.REWARDED_VIDEO:
			break;
		case AdFormat.OFFER_WALL:
			break;
		}
	}

	/**
	 * Called when an ad was finished and closed. Applies to Browser ads, Rewarded Videos and Offer Walls.
	 *
	 * @param result
	 */
	private void OnAdFinished( AdResult result )
	{
		if ( showDebugMessages )
			Debug.Log( "AdNetworkManager.OnAdFinished() status: " + result.Status + " message: " + result.Message );

		switch ( result.AdFormat )
		{
		case AdFormat.REWARDED_VIDEO:
			// A rewarded video counts as shown only if the status is OK and the message is
			// CLOSE_FINISHED; for example, status OK with any other message reports false.
			DispatchOnLastRewardVideoShown( result.Status == AdStatus.OK && result.Message == "CLOSE_FINISHED" );
			break;

		case AdFormat.OFFER_WALL:
			// An offer wall needs only an OK status to report true.
			DispatchOnLastOfferWallShown( result.Status == AdStatus.OK );
			break;
		}
	}

	/**
	 * Called when the virtual currency transaction response is successful and
	 * the coins amount is greater than 0.
	 *
	 * @param response
	 */
	private void OnVirtualCurrencyResponse( VirtualCurrencyResponse response )
	{
		if ( showDebugMessages )
			Debug.Log( "AdNetworkManager.OnVirtualCurrencyResponse()  Delta of coins: " + response.DeltaOfCoins + " Transaction ID: " + response.LatestTransactionId + " Curreny ID: " + response.CurrencyId + " Currency Name: " + response.CurrencyName );

		// Any successful response reports true; the coin delta is only logged.
		DispatchOnVirtualCurrencyReceived( true );
	}

	/**
	 * Called when the virtual currency transaction response status code is
	 * unsuccessful.
	 *
	 * @param vcsError
	 */
	public void OnVirtualCurrencyErrorResponse( VirtualCurrencyErrorResponse vcsError )
	{
		if ( showDebugMessages )
			Debug.LogError( string.Format( "AdNetworkManager.OnVirtualCurrencyErrorResponse() Error Type: {0}\nError Code: {1}\nError Message: {2}", vcsError.Type, vcsError.Code, vcsError.Message ) );

		DispatchOnVirtualCurrencyReceived( false );
	}

	/// <summary>
	/// Answers true at once when a video is cached. Otherwise, on device, it stores the callback
	/// and sends an asynchronous request that is answered through OnAdAvailable, OnAdNotAvailable
	/// or OnRequestFail. Only one callback slot exists, but Busy rejects a second request until the
	/// first one resolves.
	/// </summary>
	public void RequestRewardVideo( Action<bool> onRewardVideoReceived )
	{
		if ( !Available )
		{
			if ( onRewardVideoReceived != null )
			{
				onRewardVideoReceived( false );
			}
			return;
		}

		if ( lastRewardVideo != null )
		{
			if ( onRewardVideoReceived != null )
			{
				onRewardVideoReceived( true );
			}
		}
		else if ( UseFyberSDK )
		{
			this.onRewardVideoReceived = onRewardVideoReceived;
			receivingVideoReward = true;
			// Reads the player id and shard id from GameData, so that data must exist before this
			// call.
			RewardedVideoRequester.Create().NotifyUserOnCompletion( false )
				.AddParameter( PLAYER_ID_PARAMETER, GameData.Instance.PlayerData.PlayerId )
				.AddParameter( GAME_SHARD_ID_PARAMETER, GameData.Instance.AccountLoginResponseData.shardId ).Request();
		}
		else if ( UnityEngine.Application.isEditor )
		{
			if ( onRewardVideoReceived != null )
			{
				onRewardVideoReceived( true );
			}
		}
		else if ( onRewardVideoReceived != null )
		{
			onRewardVideoReceived( false );
		}
	}

	/// <summary>
	/// Consumes the cached video and starts it; the result comes back later through OnAdFinished.
	/// Without a prior successful RequestRewardVideo, the device path logs an error and reports
	/// false.
	/// </summary>
	public void ShowLastRewardVideo( Action<bool> onLastRewardVideoShown )
	{
		if ( !Available )
		{
			if ( onLastRewardVideoShown != null )
			{
				onLastRewardVideoShown( false );
			}
			return;
		}

		if ( UseFyberSDK )
		{
			if ( lastRewardVideo != null )
			{
				showingLastVideoReward = true;
				this.onLastRewardVideoShown = onLastRewardVideoShown;
				// Clearing the cache before Start makes RewardVideoAvailable false and forces a
				// later RequestRewardVideo to fetch a fresh ad instead of reusing this one.
				Ad current = lastRewardVideo;
				lastRewardVideo = null;
				current.Start();
			}
			else
			{
				Debug.LogError( "AdNetworkManager.ShowLastRewardVideo(): No video to show!, don't forget to call RequestRewardVideo()" );

				if ( onLastRewardVideoShown != null )
				{
					onLastRewardVideoShown( false );
				}
			}
		}
		else if ( UnityEngine.Application.isEditor )
		{
			if ( onLastRewardVideoShown != null )
			{
				onLastRewardVideoShown( true );
			}
		}
		else if ( onLastRewardVideoShown != null )
		{
			onLastRewardVideoShown( false );
		}
	}


	/// <summary>
	/// Follows the same flow as RequestRewardVideo, for offer walls, with answers routed through
	/// DispatchOnOfferWallReceived.
	/// </summary>
	public void RequestOfferWall( Action<bool> onOfferWallReceived )
	{
		if ( !Available )
		{
			if ( onOfferWallReceived != null )
			{
				onOfferWallReceived( false );
			}
			return;
		}

		if ( lastOfferWall != null )
		{
			if ( onOfferWallReceived != null )
			{
				onOfferWallReceived( true );
			}
		}
		else if ( UseFyberSDK )
		{
			this.onOfferWallReceived = onOfferWallReceived;
			receivingOfferWall = true;
			OfferWallRequester.Create()
				.AddParameter( PLAYER_ID_PARAMETER, GameData.Instance.PlayerData.PlayerId )
				.AddParameter( GAME_SHARD_ID_PARAMETER, GameData.Instance.AccountLoginResponseData.shardId ).Request();
		}
		else if ( UnityEngine.Application.isEditor )
		{
			if ( onOfferWallReceived != null )
			{
				onOfferWallReceived( true );
			}
		}
		else if ( onOfferWallReceived != null )
		{
			onOfferWallReceived( false );
		}
	}

	/// <summary>
	/// Follows the same consume-then-start flow as ShowLastRewardVideo; completion arrives through
	/// OnAdFinished with the OFFER_WALL format.
	/// </summary>
	public void ShowLastOfferWall( Action<bool> onLastOfferWallShown )
	{
		if ( !Available )
		{
			if ( onLastOfferWallShown != null )
			{
				onLastOfferWallShown( false );
			}
			return;
		}

		if ( UseFyberSDK )
		{
			if ( lastOfferWall != null )
			{
				showingLastOfferWall = true;
				this.onLastOfferWallShown = onLastOfferWallShown;
				Ad current = lastOfferWall;
				lastOfferWall = null;
				current.Start();
			}
			else
			{
				Debug.LogError( "AdNetworkManager.ShowLastOfferWall(): No offer wall to show!, don't forget to call RequestOfferWall()" );

				if ( onLastOfferWallShown != null )
				{
					onLastOfferWallShown( false );
				}
			}
		}
		else if ( UnityEngine.Application.isEditor )
		{
			if ( onLastOfferWallShown != null )
			{
				onLastOfferWallShown( true );
			}
		}
		else if ( onLastOfferWallShown != null )
		{
			onLastOfferWallShown( false );
		}
	}

	/// <summary>
	/// Nothing is cached here: on device every call sends a fresh request, answered by
	/// OnVirtualCurrencyResponse, OnVirtualCurrencyErrorResponse or OnRequestFail.
	/// </summary>
	public void RequestVirtualCurrency( Action<bool> onVirtualCurrencyReceived )
	{
		if ( !Available )
		{
			if ( onVirtualCurrencyReceived != null )
			{
				onVirtualCurrencyReceived( false );
			}
			return;
		}

		if ( UseFyberSDK )
		{
			this.onVirtualCurrencyReceived = onVirtualCurrencyReceived;
			receivingVirtualCurrency = true;
			VirtualCurrencyRequester.Create().NotifyUserOnReward( false )
				.AddParameter( PLAYER_ID_PARAMETER, GameData.Instance.PlayerData.PlayerId )
				.AddParameter( GAME_SHARD_ID_PARAMETER, GameData.Instance.AccountLoginResponseData.shardId ).Request();
		}
		else if ( UnityEngine.Application.isEditor )
		{
			if ( onVirtualCurrencyReceived != null )
			{
				onVirtualCurrencyReceived( true );
			}
		}
		else if ( onVirtualCurrencyReceived != null )
		{
			onVirtualCurrencyReceived( false );
		}
	}

	/// <summary>
	/// Every Dispatch method copies its callback and nulls the field before invoking it. The
	/// callback therefore runs once, and if it starts a new operation, the newly stored callback is
	/// not wiped afterwards.
	/// </summary>
	void DispatchOnVideoRewardClosed( bool res )
	{
		if ( onVideoRewardClosed != null )
		{
			System.Action<bool> current = onVideoRewardClosed;
			onVideoRewardClosed = null;
			current( res );
		}
	}

	void DispatchOnLastRewardVideoShown( bool res )
	{
		// The flag is cleared before the callback runs, so this show no longer counts toward Busy
		// if the callback immediately requests the next ad.
		showingLastVideoReward = false;

		if ( onLastRewardVideoShown != null )
		{
			System.Action<bool> current = onLastRewardVideoShown;
			onLastRewardVideoShown = null;
			current( res );
		}
	}

	void DispatchOnRewardVideoReceived( bool res )
	{
		// The flag is cleared even when no callback is stored, so a failure that arrives with
		// nothing pending still leaves the manager idle.
		receivingVideoReward = false;
		if ( onRewardVideoReceived != null )
		{
			System.Action<bool> current = onRewardVideoReceived;
			onRewardVideoReceived = null;
			current( res );
		}
	}

	void DispatchOnOfferWallClosed( bool res )
	{
		if ( onOfferWallClosed != null )
		{
			System.Action<bool> current = onOfferWallClosed;
			onOfferWallClosed = null;
			current( res );
		}
	}

	void DispatchOnLastOfferWallShown( bool res )
	{
		showingLastOfferWall = false;

		if ( onLastOfferWallShown != null )
		{
			System.Action<bool> current = onLastOfferWallShown;
			onLastOfferWallShown = null;
			current( res );
		}
	}

	void DispatchOnOfferWallReceived( bool res )
	{
		receivingOfferWall = false;
		if ( onOfferWallReceived != null )
		{
			System.Action<bool> current = onOfferWallReceived;
			onOfferWallReceived = null;
			current( res );
		}
	}

	void DispatchOnVirtualCurrencyReceived( bool res )
	{
		receivingVirtualCurrency = false;
		if ( onVirtualCurrencyReceived != null )
		{
			System.Action<bool> current = onVirtualCurrencyReceived;
			onVirtualCurrencyReceived = null;
			current( res );
		}
	}

	/// <summary>
	/// Plays no ad itself: it opens a confirmation popup and reports true only when the user
	/// answers Yes. It sets no pending flag, so Busy stays false while the popup is open.
	/// </summary>
	public void ShowVideoReward( Action<bool> onVideoRewardClosed )
	{
		if ( !Available )
		{
			if ( onVideoRewardClosed != null )
			{
				onVideoRewardClosed( false );
			}
			return;
		}

		this.onVideoRewardClosed = onVideoRewardClosed;

		GUI3DPopupManager.Instance.ShowPopup( "AdNetworkPopup", OnAdNetworkPopupClosed );
	}

	private void OnAdNetworkPopupClosed( GUI3DPopup popup, PopupResult res )
	{
		// Any popup result other than Yes reports false.
		if ( (int)res == (int)PopupResult.Yes )
		{
			DispatchOnVideoRewardClosed( true );
		}
		else
		{
			DispatchOnVideoRewardClosed( false );
		}
	}

	/// <summary>
	/// The offer wall counterpart of ShowVideoReward, resolved through
	/// OnAdNetworkOfferWallPopupClosed.
	/// </summary>
	public void ShowOfferWall( Action<bool> onOfferWallClosed )
	{
		if ( !Available )
		{
			if ( onOfferWallClosed != null )
			{
				onOfferWallClosed( false );
			}
			return;
		}

		this.onOfferWallClosed = onOfferWallClosed;

		GUI3DPopupManager.Instance.ShowPopup( "AdNetworkOfferWallPopup", OnAdNetworkOfferWallPopupClosed );
	}

	private void OnAdNetworkOfferWallPopupClosed( GUI3DPopup popup, PopupResult res )
	{
		if ( (int)res == (int)PopupResult.Yes )
		{
			DispatchOnOfferWallClosed( true );
		}
		else
		{
			DispatchOnOfferWallClosed( false );
		}
	}

	/// <summary>
	/// Pausing and resuming act only on device; elsewhere both methods do nothing.
	/// </summary>
	public void PauseCacheDownloads()
	{
		if ( UseFyberSDK )
		{
			CacheManager.PauseDownloads();
		}
	}

	public void ResumeCacheDownloads()
	{
		if ( UseFyberSDK )
		{
			CacheManager.ResumeDownloads();
		}
	}

	/// <summary>
	/// initializing is set only in Initialize and cleared only by Update; unscaled time keeps the
	/// timeout running even when timeScale is zero.
	/// </summary>
	bool initializing;
	float initializingStartTime;

	public void Update()
	{
		// For example, calling Initialize at 3.2 seconds of unscaled time keeps the manager Busy
		// until the first frame at or after 18.2 seconds.
		if ( initializing && Time.unscaledTime >= initializingStartTime + 15f )
		{
			initializing = false;
		}
	}

	//This method retrieves the current application id depending on the current platform.
	private static String GetAppId()
	{
		// Initialize calls this only when UseFyberSDK holds, so the default branch is not reached
		// from there.
		switch ( Application.platform )
		{
		case RuntimePlatform.Android:
			return "YOUR_ANDROID_APP_ID"; // AppId for Android.
		case RuntimePlatform.IPhonePlayer:
			return "YOUR_IOS_APP_ID"; // AppId for iOS.
		default:
			return string.Empty;
		}
	}
	//This method retrieves the current application security token depending on the current platform.

	private static String GetSecurityToken()
	{
		// Paired with GetAppId; Initialize passes the result to WithSecurityToken right after the
		// app id.
		switch ( Application.platform )
		{
		case RuntimePlatform.Android:
			return "YOUR_ANDROID_SECURITY_TOKEN"; // SecurityToken for Android.
		case RuntimePlatform.IPhonePlayer:
			return "YOUR_IOS_SECURITY_TOKEN"; // SecurityToken for iOS.
		default:
			return string.Empty;
		}
	}
}
