/*
 * Runs a reward-video popup: the first Update asks AdNetworkManager for a video and
 * OnRewardVideoReceived reacts to the answer. If UseFyberSDK is set, the manager plays the video
 * and OnRewardVideoShown closes with its result. If not, Update counts unscaled seconds on a
 * visible timer and reports success after five. Failed requests close with No.
 */
using UnityEngine;

public class AdNetworkPopup : GUI3DPopup
{
	//=================
	// Helper Types
	//=================
	private enum State
	{
		Init,
		WaitingVideo,
		ShowingVideo
	};

	//=================
	// Public Variables
	//=================
	public GameObject timerContainer;
	public GameObject loadingContainer;
	public GUI3DText timerText;

	//=================
	// Private Variables
	//=================
	private float time;
	/// <summary>
	/// Shared by Update and the callbacks; set to ShowingVideo only after a successful request.
	/// </summary>
	private State state;

	//=================
	// Methods
	//=================
	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{
		this.state = State.Init;
		this.timerContainer.SetActive(false);
		this.time = 0;
		this.timerText.SetTags(string.Empty);
		this.loadingContainer.SetActive(true);
	}

	public void Update()
	{
		switch (this.state)
		{
		case State.Init:
			this.state = State.WaitingVideo;
			MonoBehaviorSingleton<AdNetworkManager>.Instance.RequestRewardVideo(this.OnRewardVideoReceived);
			break;
		case State.WaitingVideo:
			break;
		case State.ShowingVideo:
			if (!MonoBehaviorSingleton<AdNetworkManager>.Instance.UseFyberSDK)
			{
				// Unscaled time keeps the count going even when Time.timeScale is zero.
				this.time += Time.unscaledDeltaTime;
				// The cast truncates, so 4.9 seconds shows as 4.
				this.timerText.SetTags(DateUtil.FormatTimeToSmallDHMS((int)this.time));
				// Strictly greater, so success fires on the first frame past five seconds, such as
				// at 5.02.
				if (this.time > 5)
				{
					this.OnRewardVideoShown(true);
				}
			}
			break;
		}
	}

	void OnRewardVideoReceived(bool res)
	{
		if (!this)
			return;
		
		if (res)
		{
			this.state = State.ShowingVideo;

			if (MonoBehaviorSingleton<AdNetworkManager>.Instance.UseFyberSDK)
			{
				MonoBehaviorSingleton<AdNetworkManager>.Instance.ShowLastRewardVideo(this.OnRewardVideoShown);
			}
			else
			{
				this.loadingContainer.SetActive(false);
				this.timerContainer.SetActive(true);
			}
		}
		else
		{
			this.Close(PopupResult.No, false);
		}
	}

	void OnRewardVideoShown(bool res)
	{
		if (!this)
			return;
		
		if (res)
		{
			this.Close(PopupResult.Yes, false);
		}
		else
		{
			this.Close(PopupResult.No, false);
		}
	}
}
