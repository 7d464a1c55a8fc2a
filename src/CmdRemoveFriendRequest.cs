/// <summary>
/// Sends removal of a friend request by id and drops it from the local request list at once.
/// </summary>
public class CmdRemoveFriendRequest : GameServerCommand
	{
		public CmdRemoveFriendRequest(string friendId) : base("friend_request_remove")
		{
			Parameters.Add("friendId", friendId);
			GameData.Instance.PlayerData.FriendListData.RemoveRequest(friendId);
		}
	}
