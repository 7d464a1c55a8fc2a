/*
 * Scroll list of friend requests. It keeps a reject callback next to the base accept callback and
 * gives both to each pooled row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FriendRequestScrollList : GUI3DScrollListData<FriendRequestButton, FriendData>
{
	private Action<FriendData> onRejectClicked;

	public void Init(List<FriendData> dataItems, Action<FriendData> onAcceptClicked, Action<FriendData> onRejectClicked)
	{
		// Set before the base Init call so that rows built from the data receive it.
		this.onRejectClicked = onRejectClicked;
		Init(dataItems, onAcceptClicked);
	}

	protected override void InitItemFromPool(int n, FriendRequestButton item)
	{
		item.Init(dataItems[n], onClicked, onRejectClicked);
	}
}
