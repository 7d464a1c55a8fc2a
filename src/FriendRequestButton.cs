/*
 * Scroll list row for a friend request. The base button is used to accept, and a separate reject
 * button passes this row's data to a callback stored by the three-argument Init.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class FriendRequestButton : GUI3DScrollListItem<FriendData>
{
	public GUI3DText friendName;
	public Button rejectButton;

	private Action<FriendData> onRejectClicked;

	public override void Awake()
	{
		base.Awake();
		rejectButton.onClick.AddListener(OnRejectButtonClick);
	}

	public void Init(FriendData dataItem, Action<FriendData> onClicked, Action<FriendData> onRejectClicked)
	{
		this.onRejectClicked = onRejectClicked;
		Init(dataItem, onClicked);
	}

	protected override void OnInit()
	{
		friendName.SetTags(dataItem.name);
		// Both buttons are enabled whenever any friend-request notification is active, not only
		// one for this row's player.
		if(GameData.Instance.ActivePlayerNotifications.Find(x => { return x.NotificationType == PlayerNotificationType.FriendRequest; }) != null)
		{
			rejectButton.interactable = true;
			button.interactable = true;
		}
		else
		{
			rejectButton.interactable = false;
			button.interactable = false;
		}
	}

	private void OnRejectButtonClick()
	{
		if(onRejectClicked != null)
		{
			onRejectClicked(dataItem);
		}
	}
}
