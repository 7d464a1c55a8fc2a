// Stands in for the game server: what it keeps of the guilds (the guilds themselves and the answers to join requests).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public class GuildState
	{
		/// <summary>
		/// Every guild by id, with the client's GuildData keys; a member's name and portrait are
		/// taken from the player's squad each time the guild is sent.
		/// </summary>
		public readonly Dictionary<string, JsonObject> Guilds = new Dictionary<string, JsonObject>();

		/// <summary>
		/// The answer to a player's last join request ({joinGuildRequestStatus,
		/// joinGuildRequestStatusGuildId}), kept until the player reads it.
		/// </summary>
		public readonly Dictionary<string, JsonObject> JoinAnswers = new Dictionary<string, JsonObject>();

		private int nextGuildNumber = 1;

		public string NewGuildId()
		{
			return "g" + (nextGuildNumber++);
		}
	}
}
