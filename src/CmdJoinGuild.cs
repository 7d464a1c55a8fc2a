/*
 * Joins a guild by id and reports the outcome in a JoinGuildResponse: the join status every time,
 * and the guild when the server sends one. A decoded guild becomes the player's guild id and data,
 * and its join time is recorded from the server time given at construction. The guild chat channel
 * is joined when chat is connected.
 */
using System.Collections.Generic;

public class JoinGuildResponse
	{
		public GuildJoinStatus joinStatus;
		public GuildData guild;
	}

	public class CmdJoinGuild : GameServerCommand
	{
		/// <summary>
		/// Kept so the join time stored on success is the time that was sent with the request.
		/// </summary>
		private int joinGuildTime;

		public CmdJoinGuild(string guildId, int serverTime) : base("guild_join")
		{
			Parameters.Add("id", guildId);
			Parameters.Add("serverTime", serverTime);

			joinGuildTime = serverTime;
		}

		protected override object OnResponseOk(Dictionary<string, object> responseParameters)
		{
			JoinGuildResponse joinGuildResponse = new JoinGuildResponse();
			// joinStatus must be present in the response; it is converted to int and cast to
			// GuildJoinStatus.
			joinGuildResponse.joinStatus = (GuildJoinStatus)System.Convert.ToInt32(responseParameters["joinStatus"]);
			if (responseParameters.ContainsKey("data"))
			{
				string guildData = (string)responseParameters["data"];
				if (!string.IsNullOrEmpty(guildData))
				{
					object guildDataJsonValue = MiniJSON.jsonDecode(guildData);
					joinGuildResponse.guild = GuildData.FromJson(guildDataJsonValue);
					if (joinGuildResponse.guild != null)
					{
						GameData.Instance.PlayerData.SetGuildId(joinGuildResponse.guild.Id);
						GameData.Instance.PlayerData.GuildData = joinGuildResponse.guild;
						GameData.Instance.PlayerData.SetLastJoinGuildTime(joinGuildTime);

						if (MonoBehaviorSingleton<ChatClient>.Instance.Connected)
						{
							MonoBehaviorSingleton<ChatClient>.Instance.JoinGuild(joinGuildResponse.guild.Id);
						}
					}
				}
			}
			return joinGuildResponse;
		}
	}
