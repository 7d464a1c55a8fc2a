/*
 * Starts the mission on the client as soon as the command is built, then sends "mission_start"
 * with its id and the server time. The reply is only checked against the starting value the client
 * recorded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CmdStartMission : GameServerCommand
{
    private MissionEntry mission;
    private int startingValue;

    public CmdStartMission(MissionEntry mission, int serverTime) : base("mission_start")
    {
        Parameters.Add("missionId", mission.Id);
        Parameters.Add("serverTime", serverTime);

        this.mission = mission;

        mission.Start();
        // Read after Start, so it captures the value Start produced.
        this.startingValue = mission.StartingValue;

        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        if (responseParameters.ContainsKey("startingValue"))
        {
            int serverStartingValue = Convert.ToInt32(responseParameters["startingValue"]);
            // A mismatch is only logged; the client's starting value is kept.
            if (serverStartingValue != this.startingValue)
            {
                Debug.LogError(string.Format("CmdStartMission: Inconsistent mission startingValue. MissionId: {0} client: {1} server: {2}",
                                             mission.Id, this.startingValue, serverStartingValue));
            }
        }
        return responseParameters;
    }
}
