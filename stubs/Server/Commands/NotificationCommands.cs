// Stands in for the game server: the player's notifications, kept for the player they are for until processed.
using System.Text.Json.Nodes;

namespace StandInServer
{
	public static class NotificationCommands
	{
		// PlayerNotificationRequestType
		private const int Accept = 1;

		// PrizeType
		private const int PrizeGold = 1;
		private const int PrizeGems = 2;
		private const int PrizePvpCurrency = 10;

		public static void Register(CommandRegistry commands)
		{
			commands.Add("notification_update", UpdateNotifications);
			commands.Add("notification_process", ProcessNotifications);
		}

		/// <summary>
		/// A new notification for the player (the client's PlayerNotificationData keys; the caller
		/// adds the rest). A "bagId" key names the drop bag its prizes are drawn from when the
		/// player accepts it.
		/// </summary>
		public static JsonObject Add(ServerState state, string playerId, int notificationType, int creationTime)
		{
			JsonObject notification = new JsonObject();
			notification["id"] = state.NewNotificationId();
			notification["playerId"] = playerId;
			notification["notificationType"] = notificationType;
			notification["title"] = string.Empty;
			notification["notificationText"] = string.Empty;
			notification["prizes"] = new JsonArray();
			notification["creationTime"] = creationTime;
			notification["expirationTime"] = 0;
			state.Notifications.Add(notification);
			return notification;
		}

		/// <summary>
		/// The player's notifications, as the client reads a list of them.
		/// </summary>
		public static JsonArray PlayerNotifications(CommandContext context)
		{
			JsonArray notifications = new JsonArray();
			foreach (JsonObject notification in context.State.Notifications)
			{
				if (Json.GetString(notification, "playerId", null) == context.Account.PlayerId)
					notifications.Add(notification.DeepClone());
			}
			return notifications;
		}

		/// <summary>
		/// "notifications": the player's notifications (the client keeps those it has not got).
		/// </summary>
		private static void UpdateNotifications(CommandContext context)
		{
			context.Reply["notifications"] = Json.Text(PlayerNotifications(context));
		}

		/// <summary>
		/// "processRequestArray" ([{NotificationId, ProcessMode}]) -> "processResponseArray", one
		/// answer per notification of the player's: the notification is gone, and an accepted one
		/// gives the prizes drawn from its bag (gold, gems and PvP currency go to the player's purse).
		/// </summary>
		private static void ProcessNotifications(CommandContext context)
		{
			JsonArray responses = new JsonArray();
			JsonArray requests = Json.GetArray(context.Parameters, "processRequestArray") ?? new JsonArray();
			foreach (JsonNode request in requests)
			{
				string id = Json.GetString(request as JsonObject, "NotificationId", string.Empty);
				JsonObject notification = context.State.Notifications.Find(x => Json.GetString(x, "id", null) == id && Json.GetString(x, "playerId", null) == context.Account.PlayerId);
				if (notification == null)
					continue;
				context.State.Notifications.Remove(notification);

				bool accept = Json.GetInt(request as JsonObject, "ProcessMode", 0) == Accept;
				int notificationType = Json.GetInt(notification, "notificationType", 0);
				if (notificationType == FriendCommands.FriendRequestNotification)
					FriendCommands.AnswerRequest(context, notification, accept);
				JsonArray prizes = new JsonArray();
				if (accept)
				{
					prizes = new Rewards(context.Data, context.State.Random).DropBag(Json.GetString(notification, "bagId", string.Empty));
					foreach (JsonNode prize in prizes)
						AddToPurse(context.Account.Player, (JsonObject)prize);
				}
				JsonObject response = new JsonObject();
				response["id"] = id;
				response["prizesData"] = prizes;
				response["helpHeroAdded"] = accept && notificationType == GuildCommands.HelpResponseNotification && GuildCommands.TakeHelpHero(context, notification);
				responses.Add(response);
			}
			context.Reply["processResponseArray"] = Json.Text(responses);
		}

		private static void AddToPurse(JsonObject player, JsonObject prize)
		{
			string key;
			switch (Json.GetInt(prize, "PrizeType", 0))
			{
			case PrizeGold:
				key = "gold";
				break;
			case PrizeGems:
				key = "gems";
				break;
			case PrizePvpCurrency:
				key = "pvpCurrency";
				break;
			default:
				return;
			}
			player[key] = Json.GetInt(player, key, 0) + Json.GetInt(prize, "Amount", 0);
		}
	}
}
