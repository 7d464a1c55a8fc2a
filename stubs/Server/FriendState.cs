// Stands in for the game server: what it keeps of the players' friends.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public class FriendState
	{
		/// <summary>
		/// Each player's friends, by player id.
		/// </summary>
		public readonly Dictionary<string, List<string>> Friends = new Dictionary<string, List<string>>();

		/// <summary>
		/// The friend requests each player sent and nobody answered yet (the client's
		/// FriendRequestData keys: playerId of the player asked, playerName, expirationTime).
		/// </summary>
		public readonly Dictionary<string, List<JsonObject>> Requests = new Dictionary<string, List<JsonObject>>();

		public List<string> FriendsOf(string playerId)
		{
			List<string> friends;
			if (!Friends.TryGetValue(playerId, out friends))
			{
				friends = new List<string>();
				Friends[playerId] = friends;
			}
			return friends;
		}

		public List<JsonObject> RequestsOf(string playerId)
		{
			List<JsonObject> requests;
			if (!Requests.TryGetValue(playerId, out requests))
			{
				requests = new List<JsonObject>();
				Requests[playerId] = requests;
			}
			return requests;
		}
	}
}
