/*
 * Error screen that restarts the game logic, either as is or after wiping saved preferences and
 * login data. A static timestamp shared by every instance keeps restarts at least ten seconds
 * apart. Update keeps both buttons disabled until that time passes. A countdown tied to
 * GameLogic's login wait time also triggers the retry by itself when it reaches zero.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ServerErrorScreen : GUI3DScreen
{
	/// <summary>
	/// Static, so the ten-second wait still holds when the screen is shown again.
	/// </summary>
	private static float allowNextRetryAtTime;

	public Button button;
	public GUI3DText countdownRetryText;
	public GUI3DText normalErrorText;
	public GUI3DText noInternetErrorText;
	public Button clearUserDataAndRetryButton;

	/// <summary>
	/// Holds the last interactable state applied, so the buttons are only changed when that state
	/// flips.
	/// </summary>
	private bool buttonDisabled;
	/// <summary>
	/// Set by the first accepted retry and cleared only in OnGui3DInit, so each showing restarts at
	/// most once.
	/// </summary>
	private bool restarting;

	protected override void OnAwake()
	{
		button.onClick.AddListener(OnRetryButtonClick);
		if (clearUserDataAndRetryButton)
		{
			clearUserDataAndRetryButton.onClick.AddListener(OnClearUserDataAndRetryButtonClick);
		}
	}

	protected override void OnGui3DInit()
	{
		restarting = false;
		UpdateButton();
		UpdateCountdown();
		UpdateText();
	}

	private void OnRetryButtonClick()
	{
		if (Time.realtimeSinceStartup >= allowNextRetryAtTime &&
			!restarting)
		{
			restarting = true;
			allowNextRetryAtTime = Time.realtimeSinceStartup + 10f;
			MonoBehaviorSingleton<GameLogic>.Instance.Restart();
		}
	}

	private void OnClearUserDataAndRetryButtonClick()
	{
		if (Time.realtimeSinceStartup >= allowNextRetryAtTime &&
			!restarting)
		{
			restarting = true;
			allowNextRetryAtTime = Time.realtimeSinceStartup + 10f;
			// Preferences are wiped and saved before the login data is reset and the game
			// restarts.
			PlayerPrefsWrapper.DeleteAll();
			PlayerPrefsWrapper.Save();
			GameLoginData.Instance.Reset();
			MonoBehaviorSingleton<GameLogic>.Instance.Restart();
		}
	}


	public void Update()
	{
		UpdateButton();
		UpdateCountdown();
	}

	private void UpdateText()
	{
		if(normalErrorText && noInternetErrorText)
		{
			// Connectivity is checked once per init, not every frame.
			bool hasInternet = Application.internetReachability != NetworkReachability.NotReachable;
			normalErrorText.gameObject.SetActive(hasInternet);
			noInternetErrorText.gameObject.SetActive(!hasInternet);
		}
	}

	private void UpdateButton()
	{
		if (Time.realtimeSinceStartup >= allowNextRetryAtTime)
		{
			if (buttonDisabled)
			{
				buttonDisabled = false;
				button.interactable = true;
				if(clearUserDataAndRetryButton)
				{
					clearUserDataAndRetryButton.interactable = true;
				}
			}
		}
		else
		{
			if (!buttonDisabled)
			{
				buttonDisabled = true;
				button.interactable = false;
				if (clearUserDataAndRetryButton)
				{
					clearUserDataAndRetryButton.interactable = false;
				}
			}
		}
	}

	private void UpdateCountdown()
	{
		if (countdownRetryText)
		{
			// The cast truncates: with 4.7 s left the text shows 4, and a time already past turns
			// negative and is clamped to 0 below.
			int seconds = (int)(MonoBehaviorSingleton<GameLogic>.Instance.LoginFailedWaitingUntilTime - Time.realtimeSinceStartup);
			if (seconds < 0)
			{
				seconds = 0;
			}

			countdownRetryText.SetTags(DateUtil.FormatTimeToSmallDHMS(seconds));

			// Retries every frame while the countdown is at zero. The ten-second gate and the
			// restarting flag keep this to a single restart.
			if (seconds == 0)
			{
				OnRetryButtonClick();
			}
		}
	}
}
