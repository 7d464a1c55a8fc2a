/// <summary>
/// Sends a friend removal by id and removes that friend from the local list at once.
/// </summary>
public class CmdRemoveFriend : GameServerCommand
	{
		public CmdRemoveFriend(string friendId) : base("friend_remove")
		{
			Parameters.Add("friendId", friendId);
			GameData.Instance.PlayerData.FriendListData.RemoveFriend(friendId);
		}
	}
