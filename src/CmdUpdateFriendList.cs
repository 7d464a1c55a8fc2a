/*
 * Fetches the friend list and replaces the local one with the decoded copy, returning it. When
 * data is missing, empty or fails to decode, the local list is kept and null is returned.
 */
using System.Collections.Generic;

public class CmdUpdateFriendList : GameServerCommand
	{
		public CmdUpdateFriendList() : base("friend_update_list")
		{
		}

		protected override object OnResponseOk(Dictionary<string, object> responseParameters)
		{
			FriendListData friendList = null;
			if (responseParameters.ContainsKey("data"))
			{
				string responseFriendList = (string)responseParameters["data"];
				if (!string.IsNullOrEmpty(responseFriendList))
				{
					object responseFriendListJson = MiniJSON.jsonDecode(responseFriendList);
					friendList = FriendListData.FromJson(responseFriendListJson);
					if (friendList != null)
					{
						GameData.Instance.PlayerData.FriendListData = friendList;
					}
				}
			}
			return friendList;
		}
	}
