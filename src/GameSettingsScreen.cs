/*
 * Hosts the settings popup with its tabs, a player id label, Helpshift notification badges and a
 * hidden debug area. The static Show builds the parameters and opens the popup through the popup
 * manager. On init, the parameters choose the starting tab and set the auto-login request, which
 * the Options tab reads and then clears. Tab switching follows the toggles, with each tab shown or
 * hidden to match its own toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsScreenParameters : GUI3DPopupParameters
{
	public bool autoLoginAccount;
}

public class GameSettingsScreen : GUI3DPopupWithParameters<GameSettingsScreenParameters>
{
	public static string GUI_NAME = "GameSettings";

	/// <summary>
	/// The order must match the tabs array, because a value is cast to an index into it.
	/// </summary>
	enum Tabs
	{
		Profile,
		Servers,
		Options,
		Help,
	}
	
	//
	// Layout
	//
	public Button closeButton;
	public GameSettingsTab[] tabs;
	public Button debugButton;
	public GameObject debugContainer;
	
	//
	// Layout wiring
	//
	public GUI3DText playerIdText;


	public NotificationIconGUI[] helpshiftNotificationsCountGUI;
	
	//
	// Variables
	//
	int debugClicks = 0;
	private bool autoLoginAccount;

	public bool AutoLoginAccount {
		get { return autoLoginAccount; }
	}

	
	
	protected override void OnAwake ()
	{
		closeButton.onClick.AddListener(OnCloseButtonClick);
		debugButton.onClick.AddListener(OnDebugButtonClick);
		
		for (int i = 0; i < tabs.Length; i++)
		{
			tabs[i].toggle.onValueChanged.AddListener(OnTabToggleClicked);
			tabs[i].Init(this);
		}
	}
	
	void OnTabToggleClicked(bool clicked)
	{ 	// Forces refresh tabs when toggle has been pressed.
		// ToggleGroup calls the method twice 
		// (disable the previous tab toggle and then enable the new one),
		// so we can force the tab change with one single call.
		// https://community.unity.com/unity-ui-72/toggle-group-has-two-active-toggles-when-switching-between-toggl-425897
		// and https://forum.unity.com/threads/toggle-group-has-two-active-toggles-when-switching-between-togglers.440262/
		if (clicked)
		{
			for (int i = 0; i < tabs.Length; i++)
			{
				if (tabs[i].toggle.isOn)
				{
					tabs[i].Show();
				}
				else
				{
					tabs[i].Hide();
				}
			}
		}
	}
	
	protected override void OnGui3DInit (GameSettingsScreenParameters parameters)
	{
		// Stored before any tab is shown, because showing the Options tab reads it through
		// AutoLoginAccount.
		autoLoginAccount = parameters.autoLoginAccount;
		int tabIndex = 0;
		if (parameters.autoLoginAccount)
		{
			tabIndex = (int) Tabs.Options;
		}
		
		for (int i = 0; i < tabs.Length; i++) 
		{
			tabs [i].toggle.isOn = i == tabIndex;
		}
		// Called directly so the tabs are shown and hidden even when setting isOn raised no change
		// event.
		OnTabToggleClicked(true);

		debugContainer.SetActive(false);
		playerIdText.SetTags( GameData.Instance.PlayerData.PlayerId );

		UpdateHelpshiftNotificationsCount();
	}

	void UpdateHelpshiftNotificationsCount()
	{
		HelpshiftSDK.Instance.UpdateNotificationsCount();

		if (helpshiftNotificationsCountGUI != null) 
		{
			for (int i=0;i<helpshiftNotificationsCountGUI.Length;i++)
			{
				helpshiftNotificationsCountGUI [i].Show (HelpshiftSDK.Instance.NotificationsCount);
			}
		}
	}
	
	void OnCloseButtonClick()
	{
		Close(PopupResult.No, false);
	}
	
	void OnDebugButtonClick()
	{
		// Only the tenth click reveals the area. The count is not reset when the popup opens
		// again.
		debugClicks++;
		if (debugClicks == 10)
		{
			debugContainer.SetActive(true);
		}
	}

	public void ClearAutoLoginAccount()
	{
		autoLoginAccount = false;
	}

	public void Update()
	{
		// Repeats the badge update every frame so that a count which changes after init is shown.
		if (helpshiftNotificationsCountGUI != null) 
		{
			for (int i=0;i<helpshiftNotificationsCountGUI.Length;i++)
			{
				helpshiftNotificationsCountGUI [i].Show (HelpshiftSDK.Instance.NotificationsCount);
			}
		}
	}

	//Metodo estatico para mostrar esta pantalla
	public static void Show( bool autoLoginAccount = false )
	{
		GameSettingsScreenParameters parameters = new GameSettingsScreenParameters();
		parameters.autoLoginAccount = autoLoginAccount;
		GUI3DPopupManager.Instance.ShowPopup ( GUI_NAME, parameters );
	}
}
