/*
 * Tab that fills its scroll list with the player's current friends each time it is shown.
 */
using UnityEngine;

public class FriendListTab : FriendTab
{
	public FriendScrollList friendScrollList;

	protected override void OnShow()
	{
		friendScrollList.Init(GameData.Instance.PlayerData.FriendListData.Friends);
	}
}
