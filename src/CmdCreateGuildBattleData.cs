/*
 * Requests a new guild war battle against an opponent and returns the decoded battle, or null. The
 * battle time is both sent and kept, so that one guild energy is charged against it only when a
 * battle decodes. The war base then syncs any war data in the same response.
 */
using System.Collections.Generic;

public class CmdCreateGuildBattleData : GuildWarCommand {
	private int battleTime;
	
	public CmdCreateGuildBattleData (string opponentId, List<HeroData> playerHeroes, FriendData friendHero, int battleTime) : base ("guild_war_battle_create") {
		this.battleTime = battleTime;
		Parameters.Add ("opponentId", opponentId);
		Parameters.Add ("battleTime", battleTime);
		// The chosen heroes travel as a single string of their ids joined with ';'.
		Parameters.Add ("playerHeroes", StringUtil.JoinIntArray (playerHeroes.ConvertAll <int> (delegate(HeroData x) {
			return x.Id;
		}), ";"));
		// With no friend hero, an empty string is sent instead of null.
		Parameters.Add ("friendHeroPlayerId", friendHero != null ? friendHero.playerId : string.Empty);

		registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
	}

	protected override object OnResponseWarCommandOk (Dictionary<string, object> responseParameters) {
		if (responseParameters.ContainsKey ("data")) {
			var strValue = (string)responseParameters ["data"];
			if (!string.IsNullOrEmpty (strValue)) {
				var obj = MiniJSON.jsonDecode (strValue);
				var battleData = SinglePlayerBattleData.FromJson (obj);
				if (battleData != null) {
					GameData.Instance.PlayerData.ConsumeGuildEnergy (1, battleTime);
				}
				return battleData;
			}
		}
		return null;
	}

}
