/*
 * Scroll list of join requests that holds the accept and reject callbacks and gives them to each
 * pooled row as it is filled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PendingJoinGuildRequestScrollList : GUI3DScrollListData<PendingJoinGuildRequestListItem, PendingJoinGuildRequestData>
{
	protected Action<PendingJoinGuildRequestData> onAcceptClicked;
	protected Action<PendingJoinGuildRequestData> onRejectClicked;
	
	protected override void InitItemFromPool (int n, PendingJoinGuildRequestListItem item)
	{
		item.Init(dataItems[n], onAcceptClicked, onRejectClicked);
	}
	 
	public void Init (List<PendingJoinGuildRequestData> dataItems, Action<PendingJoinGuildRequestData> onAcceptClicked, Action<PendingJoinGuildRequestData> onRejectClicked)
	{
		this.onAcceptClicked = onAcceptClicked;
		this.onRejectClicked = onRejectClicked;
		// The callbacks are stored before the base Init fills rows through InitItemFromPool. Null
		// is passed for the shared click callback because rows report only accept and reject.
		Init (dataItems, null);
	}
}
