/*
 * Drives the options tab. The volume sliders set and save effect and music volume, the mute
 * buttons switch a slider between 0 and 0.5, and the social area shows the platform buttons and
 * whether the account is linked. Authentication and linking are asynchronous: each request sets
 * waitingServer and opens a "WaitingServer" popup, and the response handler closes both. Linking
 * first validates with the server, then asks through one or two confirmation popups whether to
 * adopt the platform user name, then calls SyncAccount with the answer. When the screen is opened
 * with auto-login, OnShow starts this flow itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsOptionsTab : GameSettingsTab
{
	public Slider	fxVolumeSlider;
	public Slider 	musicVolumeSlider;
	public Button	muteFxButton;
	public Button	muteMusicButton;
	public GameObject mutedFxImage;
	public GameObject mutedMusicImage;
	public Button[] socialButton;
	public GameObject[] androidButtons;
	public GameObject[] iosButtons;
	public GameObject[] editorButtons;
	public GUI3DText socialText;
	public GUI3DText currentLanguageText;
	public Button	changeLanguageButton; 

	public Button    linkAcccountButton;
	public GameObject accountLinkedContainer;
	public GUI3DText   loggedInAsText;

	public GameObject notLoggedInContainer;

	private bool waitingServer;
	private GUI3DPopup waitingServerPopup;

	private ValidateSyncAccountResponseData syncToAccountData;

	protected override void OnInit()
	{
		muteFxButton.onClick.AddListener(OnFxMuteButton);
		muteMusicButton.onClick.AddListener(OnMusicMuteButton);

		// Listeners are added before the sliders are loaded below. If a stored volume differs from
		// a slider's value, the assignment fires the handler, which writes the volume back and
		// saves settings.
		fxVolumeSlider.onValueChanged.AddListener(OnFxVolumeChange);
		musicVolumeSlider.onValueChanged.AddListener(OnMusicVolumeChange);
		//
		// Set button value from stored value (loaded config params before)
		//
		fxVolumeSlider.value = SoundManager.Instance.FxVolume;
		musicVolumeSlider.value = SoundManager.Instance.MusicVolume;

		for (int i=0;i<socialButton.Length;i++)
		{
			socialButton[i].onClick.AddListener(OnSocialButtonClick);
		}
		linkAcccountButton.onClick.AddListener(OnLinkAccountButtonClick);

	}

	protected override void OnShow()
	{
		Update ();
		UpdateSocial ();

		if (tabData.AutoLoginAccount)
		{
			// Cleared first so auto-login runs once per opening of the screen.
			tabData.ClearAutoLoginAccount ();

			if(!SocialChecker.Instance.Authenticated)
			{
				// The editor skips real authentication and treats it as a success.
				if (Application.isEditor)
				{
					OnAutoLoginAuthenticated(true);
				}
				else
				{
					waitingServer = true;
					waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");
					SocialChecker.Instance.Authenticate(OnAutoLoginAuthenticated);
				}
			}
			else
			{
				OnLinkAccountButtonClick();
			}
		}
	}

	private void OnAutoLoginAuthenticated(bool res)
	{
		OnSocialAuthenticated(res);
		// The implicit bool of this is false once the tab object is destroyed, so a late callback
		// does not start linking.
		if (res && this)
		{
			OnLinkAccountButtonClick();
		}
	}

	private void UpdateSocial()
	{
		for (int i=0;i<iosButtons.Length;i++)
		{
			iosButtons[i].SetActive (Application.platform == RuntimePlatform.IPhonePlayer);
		}
		for (int i=0;i<androidButtons.Length;i++)
		{
			androidButtons[i].SetActive (Application.platform == RuntimePlatform.Android);
		}
		for (int i=0;i<editorButtons.Length;i++)
		{
			editorButtons[i].SetActive (Application.isEditor);
		}

		socialText.SetTags(PlatformLoginData.Instance.GetPlatformName() );

		bool synced = GameData.Instance.AccountLoginResponseData.synchronizedInCurrentPlatform;

		string accountAliasId = PlatformLoginData.Instance.GetAccountAliasId();
		string accountAliasName = PlatformLoginData.Instance.GetPlatformUserName();

		// A non-empty alias id counts as logged in. synchronizedInCurrentPlatform then decides
		// whether the link button or the linked marker is shown.
		if (!string.IsNullOrEmpty(accountAliasId))
		{
			notLoggedInContainer.SetActive(false);

			loggedInAsText.gameObject.SetActive(true);
			loggedInAsText.SetTags(accountAliasName);
			linkAcccountButton.gameObject.SetActive(!synced);
			accountLinkedContainer.SetActive(synced);
		}
		else
		{
			notLoggedInContainer.SetActive(true);

			loggedInAsText.gameObject.SetActive(false);
			linkAcccountButton.gameObject.SetActive(false);
			accountLinkedContainer.SetActive(false);
		}
	}

	private void OnFxMuteButton()
	{
		// Works through the slider so that its change handler updates and saves the volume. A
		// volume of 0.8 sets the slider to 0, and a volume of 0 sets it to 0.5.
		if (SoundManager.Instance.FxVolume != 0) 
		{
			fxVolumeSlider.value = 0f;		
		} 
		else 
		{
			fxVolumeSlider.value = 0.5f;
		}
	}

	private void OnMusicMuteButton()
	{
		if( SoundManager.Instance.MusicVolume != 0 )
		{
			musicVolumeSlider.value = 0f;		
		}
		else
		{
			musicVolumeSlider.value = 0.5f;
		}
	}
	
	private void OnFxVolumeChange(float volume)
	{
		SoundManager.Instance.FxVolume = volume;
		ConfigParams.Instance.SaveSettings();
	}

	private void OnMusicVolumeChange(float volume)
	{
		SoundManager.Instance.MusicVolume = volume;
		ConfigParams.Instance.SaveSettings();
	}

	/// <summary>
	/// Unity calls this each frame while the tab is active, and OnShow also calls it so the muted
	/// icons are right at once.
	/// </summary>
	private void Update()
	{
		mutedFxImage.SetActive(SoundManager.Instance.FxVolume == 0);
		mutedMusicImage.SetActive(SoundManager.Instance.MusicVolume == 0);
	}

	private void OnSocialButtonClick()
	{
		if (waitingServer)
		{
			return;
		}
		if( Application.isEditor )
		{
			Debug.Log("Social button clicked, but it does nothing in the editor");
			return;
		}
		if( !SocialChecker.Instance.Authenticated )
		{
			waitingServer = true;
			waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");
			SocialChecker.Instance.Authenticate(OnSocialAuthenticated);
		}
		else
		{
			// Already authenticated: opens the achievements UI and enables the log-out check.
			Social.ShowAchievementsUI();
			SocialChecker.Instance.ActivateCheckLogOut();
		}
	}

	private void OnSocialAuthenticated(bool res)
	{
		waitingServer = false;
		// The waiting popup is closed whether or not authentication succeeded.
		if (waitingServerPopup)
		{
			waitingServerPopup.Close(PopupResult.Cancel, true);
			waitingServerPopup = null;
		}
		if (res)
		{
			SocialChecker.Instance.SocialEnabled = true;
			GamePlatform.Instance.UpdateEverything();
			if (this)
			{
				UpdateSocial();
			}
		}
	}
	private void OnLinkAccountButtonClick()
	{
		if (waitingServer)
		{
			return;
		}
		waitingServer = true;
		waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");

		GameServer.Instance.ValidateSyncAccount( OnValidateSyncAccountResponse );
	}

	private void OnValidateSyncAccountResponse(bool res, ValidateSyncAccountResponseData response)
	{
		waitingServer = false;
		if (waitingServerPopup)
		{
			waitingServerPopup.Close(PopupResult.Cancel, true);
			waitingServerPopup = null;
		}

		// A failed call or a status other than Ok ends the flow once the popup is closed.
		if (res && response.status == SyncAccountResponseStatus.Ok )
		{
	   		syncToAccountData = response;

			if (!response.existingAccount)
			{
				// The waiting popup is raised again before the name question and stays up until
				// OnSyncAccountResponse closes it.
				waitingServer = true;
				waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup ("WaitingServer");

				//llama al servidor confirmando el cambio de nombre
				GUI3DPopupManager.Instance.ShowPopup(
					"ConfirmationPopup",
					GUI3DLocalization.Instance.GetText("ConfirmationPopup", "SYNC_NAME", string.Empty).Replace("{newName}", PlatformLoginData.Instance.GetPlatformUserName()) ,
					null,
					null,
					OnConfirmSyncNameChange);
			}
			else
			{
				// An existing account takes two warnings, first with true and then with false. Any
				// answer other than Yes ends the flow with no server call.
				ConfirmSyncExistingAccountPopup.Show( true, syncToAccountData, OnFirstConfirmPopupClosed );
			}
		}
	}

	private void OnFirstConfirmPopupClosed( GUI3DPopup popup, PopupResult result )
	{
		if( result == PopupResult.Yes )
		{
			ConfirmSyncExistingAccountPopup.Show( false, syncToAccountData, OnSecondConfirmPopupClosed );
		}
	}

	private void OnSecondConfirmPopupClosed( GUI3DPopup popup, PopupResult result )
	{
		if( result == PopupResult.Yes )
		{
			waitingServer = true;
			waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup ("WaitingServer");
	
			GUI3DPopupManager.Instance.ShowPopup(
				"ConfirmationPopup",
				GUI3DLocalization.Instance.GetText("ConfirmationPopup", "SYNC_NAME", string.Empty).Replace("{newName}", PlatformLoginData.Instance.GetPlatformUserName()) ,
				null,
				null,
				OnConfirmSyncNameChange);
		}
	}

	private void OnSyncAccountResponse( bool res, bool sync )
	{
		waitingServer = false;
		if (waitingServerPopup)
		{
			waitingServerPopup.Close(PopupResult.Cancel, true);
			waitingServerPopup = null;
		}
		if( res && sync )
		{
			UpdateSocial();
		}
	}

	/// <summary>
	/// Every answer still calls SyncAccount. Only Yes passes the platform user name; any other
	/// answer passes an empty name.
	/// </summary>
	private void OnConfirmSyncNameChange(GUI3DPopup popup, PopupResult res)
	{
		if (res == PopupResult.Yes)
		{
			GameServer.Instance.SyncAccount( PlatformLoginData.Instance.GetPlatformUserName(), OnSyncAccountResponse );
		}
		else
		{
			GameServer.Instance.SyncAccount( string.Empty, OnSyncAccountResponse );
		}
	}

	private void OnChangeLanguageButton()
	{
	}
}
