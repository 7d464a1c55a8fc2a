/*
 * Reports a finished guild war battle: its id, result and user events, the last two encoded as
 * JSON strings. Battle data and server time are kept so that a decoded reply, read from "response"
 * rather than "data", can be applied to player data. The war base syncs war data afterwards.
 */
using System.Collections.Generic;

public class CmdUpdateGuildBattleDataResult : GuildWarCommand {
	private GuildBattleData battleData;
	private int serverTime;
	
	public CmdUpdateGuildBattleDataResult (GuildBattleData battleData, int serverTime) : base ("guild_war_battle_update_result") {
		this.battleData = battleData;
		this.serverTime = serverTime;
		Parameters.Add ("battleId", battleData.battleId);
		Parameters.Add ("battleResult", MiniJSON.jsonEncode (battleData.result.ToJson ()));
		Parameters.Add ("battleUserEvents", MiniJSON.jsonEncode (BattleUserEventData.ToJsonArray (battleData.userEvents)));

		registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
	}

	protected override object OnResponseWarCommandOk (Dictionary<string, object> responseParameters) {
		UpdateBattleDataResultResponse response = null;
		if (responseParameters.ContainsKey ("response")) {
			var dataStr = (string)responseParameters ["response"];
			if (!string.IsNullOrEmpty (dataStr)) {
				var obj = MiniJSON.jsonDecode (dataStr);
				response = UpdateBattleDataResultResponse.FromJson (obj);
				if (response != null) {
					GameData.Instance.PlayerData.UpdateFromBattleResultResponse (response, battleData, serverTime);
				}
			}
		}
		// The result is null when "response" is missing, empty or undecodable, and player data is
		// then unchanged.
		return response;
	}

}
