/*
 * Searches players by text and returns the matches as a FriendData list, which is empty when data
 * is missing, empty or not a JSON array.
 */
using System.Collections.Generic;

public class CmdFindFriends : GuildCommand
	{
		public CmdFindFriends(string searchText) : base("friend_find")
		{
			Parameters.Add("searchText", searchText);
		}

		protected override object OnResponseGuildCommandOk(Dictionary<string, object> responseParameters)
		{
			List<FriendData> result = new List<FriendData>();
			if (responseParameters.ContainsKey("data"))
			{
				string responseFriends = (string)responseParameters["data"];
				if (!string.IsNullOrEmpty(responseFriends))
				{
					object responseFriendsJson = MiniJSON.jsonDecode(responseFriends);
					// Any decode result that is not an array is ignored, so the list stays empty.
					if (responseFriendsJson is System.Collections.ArrayList)
					{
						result.AddRange(FriendData.FromJsonArray(responseFriendsJson));
					}
				}
			}
			return result;
		}
	}
