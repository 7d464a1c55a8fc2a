/// <summary>
/// Sends the guild's new name, description, logo, country, mode as an integer and minimum power
/// rating. At construction it copies logo, country, mode and rating into the cached guild, which
/// must already exist.
/// </summary>
public class CmdUpdateGuild : GuildCommand {

	public CmdUpdateGuild (string name, string description, string logo, string country, GuildMode mode, long minimumPowerRating) : base ("guild_update") {
		
		Parameters.Add ("name", name);
		Parameters.Add ("description", description);
		Parameters.Add ("logo", logo);
		Parameters.Add ("country", country);
		Parameters.Add ("mode", (int)mode);
		Parameters.Add ("minimumPowerRating", minimumPowerRating);

		GameData.Instance.PlayerData.GuildData.Logo = logo;
		GameData.Instance.PlayerData.GuildData.Country = country;
		GameData.Instance.PlayerData.GuildData.Mode = mode;
		GameData.Instance.PlayerData.GuildData.MinimumPowerRating = minimumPowerRating;
	}
}
