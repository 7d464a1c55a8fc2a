/*
 * Drives a popup that fetches an offer wall through the AdNetworkManager singleton, showing a
 * loading view until the request answers. The first Update starts the request; OnOfferWallReceived
 * then either hands display to the manager or swaps in the local placeholder container. The state
 * field is shared between Update and the callbacks. A failed request closes with No.
 */
using UnityEngine;

public class AdNetworkOfferWallPopup : GUI3DPopup
{
	//=================
	// Helper Types
	//=================
	private enum State
	{
		Init,
		WaitingOfferWall,
		ShowingOfferWall
	};

	//=================
	// Public Variables
	//=================
	public GameObject fakeOfferWallContainer;
	public GameObject loadingContainer;

	//=================
	// Private Variables
	//=================
	private State state;

	//=================
	// Methods
	//=================
	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{
		this.state = State.Init;
		this.fakeOfferWallContainer.SetActive(false);
		this.loadingContainer.SetActive(true);
	}

	public void Update()
	{
		switch (this.state)
		{
		case State.Init:
			// The state changes before the request is made, so later frames fall through and the
			// request is sent only once.
			this.state = State.WaitingOfferWall;
			MonoBehaviorSingleton<AdNetworkManager>.Instance.RequestOfferWall(this.OnOfferWallReceived);
			break;
		case State.WaitingOfferWall:
			break;
		case State.ShowingOfferWall:
			break;
		}
	}

	void OnOfferWallReceived(bool res)
	{
		// Unity's overloaded bool conversion is false once the popup is destroyed, so a late
		// callback does nothing.
		if (!this)
			return;
		
		if (res)
		{
			this.state = State.ShowingOfferWall;

			if (MonoBehaviorSingleton<AdNetworkManager>.Instance.UseFyberSDK)
			{
				MonoBehaviorSingleton<AdNetworkManager>.Instance.ShowLastOfferWall(this.OnOfferWallShown);
			}
			else
			{
				this.loadingContainer.SetActive(false);
				this.fakeOfferWallContainer.SetActive(true);
			}
		}
		else
		{
			this.Close(PopupResult.No, false);
		}
	}

	void OnOfferWallShown(bool res)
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
