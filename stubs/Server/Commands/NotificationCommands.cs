// Stands in for the game server: the player's notifications (none are made yet: gifts, friend requests and the
// like would be kept for the player they are for).
using System.Text.Json.Nodes;

namespace StandInServer
{
	public static class NotificationCommands
	{
		public static void Register(CommandRegistry commands)
		{
			commands.Add("notification_update", UpdateNotifications);
			commands.Add("notification_process", ProcessNotifications);
		}

		/// <summary>
		/// "notifications": the player's new notifications.
		/// </summary>
		private static void UpdateNotifications(CommandContext context)
		{
			context.Reply["notifications"] = "[]";
		}

		/// <summary>
		/// "processRequestArray" ([{NotificationId, ProcessMode}]) -> "processResponseArray", one
		/// answer per request; the notifications carry nothing to hand out.
		/// </summary>
		private static void ProcessNotifications(CommandContext context)
		{
			JsonArray responses = new JsonArray();
			JsonArray requests = Json.GetArray(context.Parameters, "processRequestArray") ?? new JsonArray();
			foreach (JsonNode request in requests)
			{
				JsonObject response = new JsonObject();
				response["id"] = Json.GetString(request as JsonObject, "NotificationId", string.Empty);
				response["prizesData"] = new JsonArray();
				responses.Add(response);
			}
			context.Reply["processResponseArray"] = Json.Text(responses);
		}
	}
}
