// Stands in for the game server: friends (find a player, send a friend request, the answer to one) and the friend list at login.
using System;
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// A friend request waits in the asker's list and reaches the player asked as a FriendRequest
	/// notification; accepting it (notification_process) makes the two friends, and the asker is
	/// told with a FriendRequestAccept or FriendRequestReject notification.
	/// </summary>
	public static class FriendCommands
	{
		// PlayerNotificationType
		public const int FriendRequestNotification = 5;
		private const int FriendRequestAcceptNotification = 6;
		private const int FriendRequestRejectNotification = 7;

		// The stand-in's own: how many players a search lists.
		private const int FindSize = 20;

		public static void Register(CommandRegistry commands)
		{
			commands.Add("friend_find", FindFriends);
			commands.Add("friend_request", RequestFriend);
		}

		/// <summary>
		/// "friendList": the player's friends and the requests the player sent that still wait.
		/// </summary>
		public static void AddLoginData(CommandContext context)
		{
			FriendState friends = context.State.Friends;
			string playerId = context.Account.PlayerId;
			JsonArray friendList = new JsonArray();
			foreach (string friendId in friends.FriendsOf(playerId))
			{
				Account friend = context.State.FindAccount(friendId);
				if (friend != null)
					friendList.Add(FriendData(friend));
			}
			JsonArray requests = new JsonArray();
			friends.RequestsOf(playerId).RemoveAll(x => context.Now >= Json.GetInt(x, "expirationTime", 0));
			foreach (JsonObject request in friends.RequestsOf(playerId))
				requests.Add(request.DeepClone());

			JsonObject data = new JsonObject();
			data["friends"] = friendList;
			data["helps"] = new JsonArray();
			data["requests"] = requests;
			context.Reply["friendList"] = Json.Text(data);
		}

		/// <summary>
		/// "searchText" -> "data": the players whose squad name holds the text (any case), all of
		/// them for an empty text, less the player, the player's friends and the players already
		/// asked.
		/// </summary>
		private static void FindFriends(CommandContext context)
		{
			string searchText = context.GetString("searchText").Trim();
			string playerId = context.Account.PlayerId;
			FriendState friends = context.State.Friends;
			JsonArray found = new JsonArray();
			foreach (Account account in context.State.Accounts.Values)
			{
				if (found.Count == FindSize)
					break;
				if (account.PlayerId == playerId || friends.FriendsOf(playerId).Contains(account.PlayerId) || FindRequest(friends, playerId, account.PlayerId) != null)
					continue;
				if (account.Name.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
					found.Add(FriendData(account));
			}
			context.Reply["data"] = Json.Text(found);
		}

		/// <summary>
		/// "friendId" -> the request in "data" (FriendRequestData), waiting friendRequestExpirationTime
		/// seconds; refused for an unknown player, a friend, a player already asked, or when friends
		/// and requests reach maxFriends.
		/// </summary>
		private static void RequestFriend(CommandContext context)
		{
			string playerId = context.Account.PlayerId;
			string friendId = context.GetString("friendId");
			Account friend = context.State.FindAccount(friendId);
			FriendState friends = context.State.Friends;
			if (friend == null || friendId == playerId)
				CommandContext.Refuse("No such player: " + friendId);
			if (friends.FriendsOf(playerId).Contains(friendId) || FindRequest(friends, playerId, friendId) != null)
				CommandContext.Refuse("Already a friend or asked: " + friendId);
			if (friends.FriendsOf(playerId).Count + friends.RequestsOf(playerId).Count >= SquadCommands.Constant(context.Data, "maxFriends", 30))
				CommandContext.Refuse("Too many friends");

			int expirationTime = context.Now + SquadCommands.Constant(context.Data, "friendRequestExpirationTime", 5 * 24 * 3600);
			JsonObject request = new JsonObject();
			request["playerId"] = friendId;
			request["playerName"] = friend.Name;
			request["expirationTime"] = expirationTime;
			friends.RequestsOf(playerId).Add(request);

			JsonObject notification = NotificationCommands.Add(context.State, friendId, FriendRequestNotification, context.Now);
			notification["friend"] = FriendData(context.Account);
			notification["expirationTime"] = expirationTime;
			context.Reply["data"] = Json.Text(request);
		}

		/// <summary>
		/// The player answered the friend request of the notification's "friend": accepted, the two
		/// are friends. Either way the request is done with and its sender is told.
		/// </summary>
		public static void AnswerRequest(CommandContext context, JsonObject notification, bool accept)
		{
			string playerId = context.Account.PlayerId;
			string askerId = Json.GetString(Json.GetObject(notification, "friend"), "playerId", string.Empty);
			Account asker = context.State.FindAccount(askerId);
			FriendState friends = context.State.Friends;
			JsonObject request = FindRequest(friends, askerId, playerId);
			if (asker == null || request == null)
				return;
			friends.RequestsOf(askerId).Remove(request);
			if (accept)
			{
				if (!friends.FriendsOf(playerId).Contains(askerId))
					friends.FriendsOf(playerId).Add(askerId);
				if (!friends.FriendsOf(askerId).Contains(playerId))
					friends.FriendsOf(askerId).Add(playerId);
			}
			JsonObject answer = NotificationCommands.Add(context.State, askerId, accept ? FriendRequestAcceptNotification : FriendRequestRejectNotification, context.Now);
			answer["friend"] = FriendData(context.Account);
		}

		private static JsonObject FindRequest(FriendState friends, string fromId, string toId)
		{
			return friends.RequestsOf(fromId).Find(x => Json.GetString(x, "playerId", null) == toId);
		}

		/// <summary>
		/// The client's FriendData of a player: id, squad name, and the hero shown for the player
		/// (the squad's representative hero, else its first) with the runes it wears.
		/// </summary>
		private static JsonObject FriendData(Account account)
		{
			JsonObject friend = new JsonObject();
			friend["playerId"] = account.PlayerId;
			friend["name"] = account.Name;
			JsonObject hero = account.GetHero(Json.GetInt(account.Squad, "representativeHeroId", -1));
			if (hero == null && account.Heroes.Count > 0)
				hero = account.Heroes[0] as JsonObject;
			if (hero != null)
			{
				friend["hero"] = hero.DeepClone();
				friend["heroRunes"] = GuildCommands.EquippedRunes(account, hero);
			}
			return friend;
		}
	}
}
