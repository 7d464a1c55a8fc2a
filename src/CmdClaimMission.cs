/*
 * Sends a "mission_claim" request. On an OK reply it turns each unlocked prize into a PrizeResult
 * via AddPrizeFromMission and reports the mission to GamePlatform as an achievement. The local
 * starting value is reset in the constructor, so it changes as soon as the command is built,
 * before the server answers.
 */
using System.Collections.Generic;

public class CmdClaimMission : GameServerCommand
{
    private MissionEntry mission;
    private int serverTime;

    public CmdClaimMission(MissionEntry mission, int serverTime) : base("mission_claim")
    {
        Parameters.Add("missionId", mission.Id);
        Parameters.Add("serverTime", serverTime);

        this.serverTime = serverTime;
        this.mission = mission;

        GameData.Instance.PlayerData.MissionsProgress.SetStartingValue(mission.Id, -1);

        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        // Stays empty when the reply has no usable "unlockedPrizes"; the achievement call below
        // still runs in that case.
        PrizeResult[] prizesWon = new PrizeResult[0];
        if (responseParameters.ContainsKey("unlockedPrizes"))
        {
            string unlockedPrizesJSon = (string)responseParameters["unlockedPrizes"];
            if (!string.IsNullOrEmpty(unlockedPrizesJSon))
            {
                object unlockedPrizesObject = MiniJSON.jsonDecode(unlockedPrizesJSon);
                List<PrizeData> datas = PrizeData.FromJsonArray(unlockedPrizesObject);
                if (datas != null)
                {
                    prizesWon = new PrizeResult[datas.Count];
                    for (int i = 0; i < datas.Count; i++)
                    {
                        // The results keep the order of the decoded list, one result per entry.
                        prizesWon[i] = GameData.Instance.PlayerData.AddPrizeFromMission(datas[i], serverTime);
                    }
                }
            }
        }
        MonoBehaviorSingleton<GamePlatform>.Instance.SetAchievementWon(mission);
        return prizesWon;
    }
}
