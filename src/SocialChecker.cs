using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Signs in to the platform game service and fans the result out to every waiting caller, about two
/// seconds after the service answers.
/// </summary>
public class SocialChecker : MonoBehaviorSingleton<SocialChecker> 
{
	private bool _authenticated = false;
	private bool _authenticating = false;
	private List<System.Action<bool>> _callbacks = new List<System.Action<bool>>();
    private SocialCallbackDispatcher dispatcher;
    private bool authenticateOnNextUpdate = false;
    private int authenticateOnNextUpdateFrameCounter = 0;

    public bool useSocial = false;
    private bool socialEnabled = false;
    private bool socialEnabledLoaded = false;
    public bool SocialEnabled {
        get {
            if (!socialEnabledLoaded) {
                socialEnabledLoaded = true;
                // Read lazily from PlayerPrefs on first access; any non-zero stored value means
                // enabled.
                socialEnabled = PlayerPrefsWrapper.GetInt("socialEnabled", 0) != 0 ? true : false;
            }
            return socialEnabled;
        }
        set {
            // Writes and saves only when the value actually changes.
            if (socialEnabled != value) {
                socialEnabled = value;
                socialEnabledLoaded = true;
                PlayerPrefsWrapper.SetInt("socialEnabled", socialEnabled ? 1 : 0);
                PlayerPrefsWrapper.Save();
            }
        }
    }

    private bool checkLogOut = false;
    private bool checkLogOutOnNextUpdate = false;
    private int checkLogOutOnNextUpdateFrameCounter = 0;

	public bool Authenticated {
        get {
            return _authenticated;
        }
    }

    public bool Authenticating {
        get {
            return _authenticating;
        }
    }
	
	protected override void Initialize () 
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = BlackLordInfo.Instance.GetBuildTypeSelector() != BlackLordInfo.BuildTypeSelector.Production;
        PlayGamesPlatform.Activate();
	}

    public void Start() {
        CheckAutoAuthenticate();
    }

    public void OnApplicationFocus(bool focus) {
        if (focus) {
            CheckAutoAuthenticate();
        }
    }

    /// <summary>
    /// After a pending log-out check, resuming runs the log-out check instead of auto sign-in.
    /// </summary>
    public void OnApplicationPause(bool pause) {
        if (!pause) {
            if (checkLogOut) {
                // Wait 2 frames before check, so the window and it's elements are
                // destroyed
                checkLogOut = false;
                checkLogOutOnNextUpdate = true;
                // Counted down in Update, which fires when it goes below 1, giving the two frames
                // of delay.
                checkLogOutOnNextUpdateFrameCounter = 2;
            }
            else {
                CheckAutoAuthenticate();
            }
        }
    }

    private void CheckAutoAuthenticate() {
        // Auto sign-in only runs on Android or iOS, with useSocial and the saved setting both on
        // and some network reachable.
        if (useSocial && SocialEnabled && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
            if (Application.internetReachability != NetworkReachability.NotReachable) {
                // If we can retrieve user on focus and we are logged out
                if (!Social.localUser.authenticated || !_authenticated) {
                    _authenticated = false;
                    authenticateOnNextUpdate = true;
                    authenticateOnNextUpdateFrameCounter = 2;
                }
            }
        }
    }

    public void Update() {
        if (checkLogOutOnNextUpdate) {
            // Post-decrement: a start of 2 fires on the third Update call.
            if (checkLogOutOnNextUpdateFrameCounter-- <= 0) {
                // Focus event is executed one frame before buttons are called
                checkLogOutOnNextUpdate = false;

                // We know we have internet, so we have to be already logged out
                if (!Social.localUser.authenticated) {
                    // The player logged out from the service window, so the saved setting is
                    // turned off and every pending sign-in is dropped.
                    SocialEnabled = false;
                    _authenticated = false;
                    authenticateOnNextUpdate = false;
                    checkLogOut = false;
                    _authenticating = false;
                }
            }
        }
        else if (authenticateOnNextUpdate) {
            if (authenticateOnNextUpdateFrameCounter-- <= 0) {
                // Focus event is executed one frame before buttons are called
                authenticateOnNextUpdate = false;
                Authenticate(null);
            }
        }
    }

    public void Authenticate(System.Action<bool> callback) {
        // Unity's overloaded bool is false once this component is destroyed.
        if (!this) {
            // Game is destroyed
            return;
        }

        // Create dispatcher if not already created by other SDKs
        if (dispatcher == null) {
            GameObject dispatcherObject = new GameObject("SocialCallbackDispatcher");
            DontDestroyOnLoad(dispatcherObject);
            dispatcher = dispatcherObject.AddComponent<SocialCallbackDispatcher>();
        }

        // While a sign-in is pending, callers queue and get the shared result; no second request
        // starts.
        if (_authenticating || authenticateOnNextUpdate) {
            // Add to callbacks
            if (callback != null) {
                _callbacks.Add(callback);
            }
        }
        else if (Authenticated) {
            if (callback != null) {
                callback(true);
            }
        }
        else {
            if (callback != null) {
                _callbacks.Add(callback);
            }

            _authenticating = true;
            // Already signed in at platform level: the result still goes through the dispatcher so
            // callbacks never run inside this call.
            if (Social.localUser.authenticated) {
                // Always execute this asynchronously
                dispatcher.Dispatch(true);
            }
            else {
                Social.localUser.Authenticate(OnAuth);
            }
        }
    }

    void OnAuth(bool result) {
        // Wait some frames before really reporting back result
        // This is to allow the initialization of other plugins
        dispatcher.Dispatch(result);
    }

    // Called from SocialCallbackDispatcher
    internal void ReallyDispatch(bool result) {
        _authenticating = false;
        _authenticated = result;

        // First make a copy of callbacks as more may be added during iteration
        List<System.Action<bool>> callbacksCopy = new List<System.Action<bool>>(_callbacks);
        _callbacks.Clear();

        for (int i = 0; i < callbacksCopy.Count; ++i) {
            callbacksCopy[i](result);
        }
    }

    public void ActivateCheckLogOut() {
        // If the check to log out is called while the game is focused, it will not detect that user is logged out
        // So, let's check log out after losing focus, and just before focusing the game
        checkLogOut = true;
    }
}
