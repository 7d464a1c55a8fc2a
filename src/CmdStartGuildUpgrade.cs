/*
 * Starts a guild upgrade and reports whether the server bought it. A missing "bought" flag counts
 * as false, and only a true flag starts the upgrade in player data, using the kept entry and
 * server time.
 */
using System.Collections.Generic;

public class CmdStartGuildUpgrade : GuildCommand {
	private GuildUpgradeEntry upgradeEntry;
	private int serverTime;
	
	public CmdStartGuildUpgrade (GuildUpgradeEntry upgradeEntry, int serverTime) : base ("guild_upgrade_start") {
		Parameters.Add ("id", upgradeEntry.Id);
		Parameters.Add ("serverTime", serverTime);
		this.upgradeEntry = upgradeEntry;
		this.serverTime = serverTime;

		registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
	}

	protected override object OnResponseGuildCommandOk (Dictionary<string, object> responseParameters) {
		bool bought = false;
		if (responseParameters.ContainsKey ("bought")) {
			bought = (bool)responseParameters ["bought"];
		}

		// Update guild.
		if (bought) {
			GameData.Instance.PlayerData.StartGuildUpgrade (upgradeEntry, serverTime);
		}

		// The result is returned as a boxed bool.
		return bought;
	}
}
