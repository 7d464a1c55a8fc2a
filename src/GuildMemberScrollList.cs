/*
 * Scroll list of guild members that also carries a chat callback, handing it to each pooled row as
 * the row is filled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class GuildMemberScrollList : GUI3DScrollListData<GuildMemberListItem, GuildMemberData>
{ 
	protected Action<GuildMemberData> onChatClicked;

	protected override void InitItemFromPool (int n, GuildMemberListItem item)
	{
		item.Init(dataItems[n], onClicked, onChatClicked);
	}
 
	public void Init (List<GuildMemberData> dataItems, Action<GuildMemberData> onClicked, Action<GuildMemberData> onChatClicked)
	{
		// This is stored before the base Init, so rows filled through InitItemFromPool get the new
		// chat callback rather than an old one.
		this.onChatClicked = onChatClicked;
		Init (dataItems, onClicked);
	}
}
