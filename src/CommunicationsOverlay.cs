/*
 * Shows a message's sender, portrait and text only while the communications panel is closed, then
 * hides itself once showDuration has passed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the latest chat message for a few seconds while the communications panel is closed.
/// </summary>
public class CommunicationsOverlay : MonoBehaviour
{
	public GUI3DText playerNameText;
	public GUI3DText messageText;
	public Image playerPortraitImage;
	public float showDuration = 4f;

	private float hideTime;

	public void ShowMessage(int serverTime, string userId, string userName, string userPortrait, string message, ChatMessageType messageType)
	{
		if (CommunicationsScreen.IsMainContainerVisible())
		{
			return;
		}
		gameObject.SetActive(true);
		playerNameText.SetTags(userName);
		messageText.SetTags(message);
		playerPortraitImage.sprite = MonoBehaviorSingleton<PlayerPortraitFactory>.Instance.GetIcon(userPortrait);
		// Real time ignores the time scale, and each new message restarts the window: with the
		// default of 4, a message at 10.0 hides at 14.0.
		hideTime = Time.realtimeSinceStartup + showDuration;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (Time.realtimeSinceStartup >= hideTime)
		{
			Hide();
		}
	}
}
