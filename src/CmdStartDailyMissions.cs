/*
 * Sends a "mission_start_daily_missions" request and copies the server's per-mission starting
 * values and the daily missions start time into local player data, returning the raw reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class CmdStartDailyMissions : GameServerCommand
{
    public CmdStartDailyMissions(int serverTime) : base("mission_start_daily_missions")
    {
        Parameters.Add("serverTime", serverTime);
        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        if (responseParameters.ContainsKey("startingValues"))
        {
            // Cast to ArrayList, so "startingValues" must decode to a JSON array.
            ArrayList startingValueDataArray = (ArrayList)MiniJSON.jsonDecode((string)responseParameters["startingValues"]);
            List<MissionProgressData> newValuesData = MissionProgressData.FromJsonArray(startingValueDataArray);
            
            // use new data
            for (int i = 0; i < newValuesData.Count; i++)
            {
                // Each returned entry overwrites the local starting value for its mission id.
                GameData.Instance.PlayerData.MissionsProgress.SetStartingValue(newValuesData[i].MissionId, newValuesData[i].StartingValue);
            }
        }

        // Handled independently of startingValues; either key may be missing without affecting the
        // other.
        if (responseParameters.ContainsKey("dailyMissionsStartTime"))
        {
            int dailyMissionsStartTime = Convert.ToInt32(responseParameters["dailyMissionsStartTime"]);
            GameData.Instance.PlayerData.SetDailyMissionsStartTime(dailyMissionsStartTime);
        }

        return responseParameters;
    }
}
