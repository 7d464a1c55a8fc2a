/*
 * Tab that lists pending friend requests from two sources: active friend-request notifications and
 * the player's own request list, leaving out expired entries from both. Accept and reject look up
 * the matching notification by player id and send it to the server. While a reply is pending,
 * clicks are ignored and the list stays hidden; a successful reply rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendRequestsTab : FriendTab
{
	public FriendRequestScrollList friendScrollList;
	public GameObject processing;
	
	private bool waitingServer = false;

	public override void Awake()
	{
		base.Awake();

		processing.SetActive(false);
	}

	protected override void OnShow()
	{
		RefreshList();
	}

	private void RefreshList()
	{
		List<FriendData> requests = new List<FriendData>();

		// A single timestamp is used for every expiry check in this pass.
		int now = GameServer.Instance.GetServerTimeNow();

		List<PlayerNotificationData> friendNotifications = GameData.Instance.ActivePlayerNotifications.FindAll(x => { return x.NotificationType == PlayerNotificationType.FriendRequest; });
		for(int i=0; i < friendNotifications.Count; ++i)
		{
			PlayerNotificationData notificationData = friendNotifications[i];
			if(!notificationData.IsExpired(now))
			{
				requests.Add(notificationData.Friend);
			}
		}

		// Entries from the request list carry only an id and a name, so rows built from them have
		// no hero data.
		for(int i=0; i < GameData.Instance.PlayerData.FriendListData.Requests.Count; ++i)
		{
			FriendRequestData request = GameData.Instance.PlayerData.FriendListData.Requests[i];
			if(!request.IsExpired(now))
			{
				FriendData friend = new FriendData();
				friend.playerId = request.playerId;
				friend.name = request.playerName;
				friend.hero = null;
				friend.heroRunes = null;
				requests.Add(friend);
			}
		}

		friendScrollList.Init(requests, OnFriendAcceptRequestClicked, OnFriendRejectRequestClicked);
	}

	private void OnFriendAcceptRequestClicked(FriendData friend)
	{
		if(waitingServer)
		{
			return;
		}

		PlayerNotificationData notification = GameData.Instance.ActivePlayerNotifications.Find(x => { return x.NotificationType == PlayerNotificationType.FriendRequest && x.Friend.playerId == friend.playerId; });
		// Rows that came from the request list have no matching notification, so clicking them
		// does nothing here.
		if(notification != null)
		{
			waitingServer = true;
			processing.SetActive(true);
			friendScrollList.Hide();
			GameServer.Instance.ProcessNotifications(notification, PlayerNotificationRequestType.ACCEPT, 
			                                         GameServer.Instance.GetServerTimeNow(), OnNotificationProcessed);
		}
	}

	private void OnFriendRejectRequestClicked(FriendData friend)
	{
		if(waitingServer)
		{
			return;
		}

		PlayerNotificationData notification = GameData.Instance.ActivePlayerNotifications.Find(x => { return x.NotificationType == PlayerNotificationType.FriendRequest && x.Friend.playerId == friend.playerId; });
		if(notification != null)
		{
			waitingServer = true;
			processing.SetActive(true);
			friendScrollList.Hide();
			GameServer.Instance.ProcessNotifications(notification, PlayerNotificationRequestType.REJECT, 
			                                         GameServer.Instance.GetServerTimeNow(), OnNotificationProcessed);
		}
	}

	private void OnNotificationProcessed(bool res, PlayerNotificationResponseData response)
	{
		waitingServer = false;
		processing.SetActive(false);

		// On failure the list stays hidden; it is rebuilt only on success and only while the tab
		// is active.
		if(res)
		{
			if(gameObject.activeInHierarchy)
			{
				RefreshList();
			}
		}
	}
}
