/// <summary>
/// Creates a guild. The constructor sends the guild settings, with the mode as an int, plus the
/// server time, and calls PlayerData.CreateGuild at once; after the response it joins guild chat
/// and returns the local guild data.
/// </summary>
public class CmdCreateGuild : GuildCommand
	{
		public CmdCreateGuild(string name, string description, string logo, string country, GuildMode mode, long minimumPowerRating, int serverTime) : base("guild_create")
		{
			Parameters.Add("name", name);
			Parameters.Add("description", description);
			Parameters.Add("logo", logo);
			Parameters.Add("country", country);
			Parameters.Add("mode", (int)mode);
			Parameters.Add("minimumPowerRating", minimumPowerRating);
			Parameters.Add("serverTime", serverTime);
			GameData.Instance.PlayerData.CreateGuild();
		}

		protected override object OnPostResponseGuildCommandOk(object response)
		{
			// Joins the guild channel only when chat is connected and guild data exists.
			if (MonoBehaviorSingleton<ChatClient>.Instance.Connected)
			{
				if (GameData.Instance.PlayerData.GuildData != null)
				{
					MonoBehaviorSingleton<ChatClient>.Instance.JoinGuild(GameData.Instance.PlayerData.GuildData.Id);
				}
			}
			return GameData.Instance.PlayerData.GuildData;
		}
	}
