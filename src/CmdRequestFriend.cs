/*
 * Sends a friend request with the server time, and changes nothing locally until the response
 * arrives. When data is present and non-empty, it is decoded to a FriendRequestData, added to the
 * local request list and returned; otherwise null is returned.
 */
using System.Collections.Generic;

public class CmdRequestFriend : GameServerCommand
	{
		public CmdRequestFriend(string friendId, int serverTime) : base("friend_request")
		{
			Parameters.Add("friendId", friendId);
			Parameters.Add("serverTime", serverTime);
		}

		protected override object OnResponseOk(Dictionary<string, object> responseParameters)
		{
			FriendRequestData friendRequest = null;
			if (responseParameters.ContainsKey("data"))
			{
				string responseFriendRequest = (string)responseParameters["data"];
				if (!string.IsNullOrEmpty(responseFriendRequest))
				{
					object responseFriendRequestJson = MiniJSON.jsonDecode(responseFriendRequest);
					friendRequest = FriendRequestData.FromJson(responseFriendRequestJson);
					if (friendRequest != null)
					{
						GameData.Instance.PlayerData.FriendListData.Requests.Add(friendRequest);
					}
				}
			}
			return friendRequest;
		}
	}
