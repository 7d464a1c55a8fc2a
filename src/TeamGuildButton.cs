/*
 * Keeps the guild button's sprite in line with whether the guild feature is enabled, checking on
 * enable and then once per second of unscaled time. A click opens the guild screen when the
 * feature is enabled and otherwise shows a requirements message.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamGuildButton : MonoBehaviour
{
	public Button button;
	
	private Sprite originalSprite;
	
	private bool featureEnabled = true;
	
	private CounterTimer timer = new CounterTimer(1.0f);

	public void Awake()
	{
		button.onClick.AddListener(OnButtonClick);
		originalSprite = button.image.sprite;
	}

	public void Update()
	{
		timer.Update(Time.unscaledDeltaTime);
		if (timer.Finished)
		{
			timer.Reset();
			CheckEnabled();
		}
	}

	private void CheckEnabled()
	{
		if (GameData.Instance.PlayerData == null)
		{
			return;
		}

		// featureEnabled tracks the displayed state, so the sprite changes only when the flag
		// flips. The original sprite saved in Awake is restored when the feature becomes enabled
		// again.
		if (featureEnabled)
		{
			if (GameData.Instance.PlayerData.IsGuildEnabled == false)
			{
				featureEnabled = false;
				button.image.sprite = button.spriteState.disabledSprite;
			}
		}
		else
		{
			if (GameData.Instance.PlayerData.IsGuildEnabled == true)
			{
				featureEnabled = true;
				button.image.sprite = originalSprite;
			}
		}
	}

	public void OnEnable()
	{
		CheckEnabled();
	}

	private void OnButtonClick()
	{
		if (GameData.Instance.PlayerData.IsGuildEnabled)
		{
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("goguild");
		}
		else
		{
			GUI3DPopupManager.Instance.ShowPopup
			(
				"MessagePopup", 
				GUI3DLocalization.Instance.GetText("MessagePopup", "GUILD_REQUIREMENTS", string.Empty)
			);
		}
	}
}
