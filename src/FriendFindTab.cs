/*
 * Search tab that sends the trimmed name to the server and lists the matching players; clicking
 * one sends a friend request and drops that player from the list. The waitingServer flag, the
 * disabled find button and the processing indicator together mark a request in flight, and each
 * server callback resets them. The last search result is kept in findFriendsResult, so reopening
 * the tab shows it without searching again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class FriendFindTab : FriendTab
{
	public InputField friendNameText;
	public Button findButton;
	public FriendScrollList friendScrollList;
	public GameObject processing;

	private bool waitingServer = false;
	
	private SessionVariable<List<FriendData>> findFriendsResult = null;

	public override void Awake()
	{
		base.Awake();

		findButton.onClick.AddListener(OnFindButtonClick);

		processing.SetActive(false);
	}

	protected override void OnShow()
	{
		// With no stored result the field is cleared and a search runs with an empty name.
		if(!findFriendsResult.IsValid || findFriendsResult.Value == null)
		{
			friendNameText.text = string.Empty;
			friendScrollList.Hide();
			OnFindButtonClick();
		}
		else
		{
			friendScrollList.Init(findFriendsResult, OnFriendClick);
		}
	}

	private void OnFindButtonClick()
	{
		if(waitingServer)
		{
			return;
		}

		string name = friendNameText.text.Trim();

		waitingServer = true;
		findButton.interactable = false;
		friendScrollList.Hide();
		processing.SetActive(true);

		GameServer.Instance.FindFriends(name, OnFindFriendsResult);
	}

	private void OnFindFriendsResult(bool res, List<FriendData> friends)
	{
		waitingServer = false;
		findButton.interactable = true;
		processing.SetActive(false);

		if(res)
		{
			findFriendsResult = friends;

			// The result is stored even if the tab was hidden in the meantime, but the list is
			// rebuilt only while the tab is active.
			if(gameObject.activeInHierarchy)
			{
				friendScrollList.Init(findFriendsResult, OnFriendClick);
			}
		}
	}

	private void OnFriendClick(FriendData friend)
	{
		if(waitingServer)
		{
			return;
		}
		// Players the friend list data does not allow are ignored without feedback.
		if(GameData.Instance.PlayerData.FriendListData.CanRequestFriend(friend.playerId))
		{
			waitingServer = true;
			findButton.interactable = false;
			friendScrollList.Hide();
			processing.SetActive(true);
			GameServer.Instance.RequestFriend(friend.playerId, GameServer.Instance.GetServerTimeNow(), OnRequestFriendResult);
		}
	}

	private void OnRequestFriendResult(bool res, FriendRequestData request)
	{
		waitingServer = false;
		findButton.interactable = true;
		processing.SetActive(false);

		if(res)
		{
			if(request != null && findFriendsResult.IsValid)
			{
				// Removes every entry with the requested player's id, so that player no longer
				// appears in the shown results.
				findFriendsResult.Value.RemoveAll(x => x.playerId == request.playerId);
			}
			if(gameObject.activeInHierarchy)
			{
				friendScrollList.Init(findFriendsResult, OnFriendClick);
			}
		}
	}
}
