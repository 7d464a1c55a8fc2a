/*
 * Shared base for reporting a finished battle. The constructor sends the result and the user
 * events as JSON strings with serverTime, and remembers the first revive event. The reply must
 * hold a non-empty response string that decodes to a non-null UpdateBattleDataResultResponse. In
 * that case OnResponseOk spends the ad revive if one was used and then applies the response to
 * player data.
 */
using System.Collections.Generic;

public class CmdUpdateBattleDataResult : GameServerCommand
{
    protected int serverTime;
    protected BattleData battleData;
    protected BattleUserEventData reviveEvent;

    public CmdUpdateBattleDataResult(BattleData battleData, int serverTime, string name)
        : base(name)
    {
        Parameters.Add("battleResult", MiniJSON.jsonEncode(battleData.result.ToJson()));
        Parameters.Add("battleUserEvents", MiniJSON.jsonEncode(BattleUserEventData.ToJsonArray(battleData.userEvents)));
        Parameters.Add("serverTime", serverTime);

        this.serverTime = serverTime;
        this.battleData = battleData;
        // List.Find returns the first Revive event or null, so only one revive is considered
        // however many occurred.
        this.reviveEvent = battleData.userEvents.Find(x => x.type == BattleUserEventType.Revive);

        this.registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        UpdateBattleDataResultResponse response = null;
        if (responseParameters.ContainsKey("response"))
        {
            string data = (string)responseParameters["response"];
            if (!string.IsNullOrEmpty(data))
            {
                object jsonNode = MiniJSON.jsonDecode(data);
                response = UpdateBattleDataResultResponse.FromJson(jsonNode);

                if (response != null)
                {
                    // Only a revive taken through an ad uses the free-revive allowance, charged at
                    // the report's serverTime.
                    if (this.reviveEvent != null && this.reviveEvent.reviveType == BattleUserEventReviveType.ReviveAd)
                    {
                        GameData.Instance.PlayerData.AdNetworkData.freeRevive.Use(this.serverTime);
                    }

                    GameData.Instance.PlayerData.UpdateFromBattleResultResponse(response, battleData, this.serverTime);
                }
            }
        }
        
        // The result is null when the response field is missing, empty or decodes to null; player
        // data is left untouched in that case.
        return response;
    }
}
