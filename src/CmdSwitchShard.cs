/*
 * Asks the server to move the account to another shard with "login_switch_shard" and returns the
 * reply's status.
 */
using System;
using System.Collections.Generic;

public class CmdSwitchShard : GameServerCommand
{
    private string newShardId;

    public CmdSwitchShard(string newShardId) : base("login_switch_shard")
    {
        Parameters.Add("shardId", newShardId);

        this.newShardId = newShardId;
        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        LoginStatus status = (LoginStatus)Convert.ToInt32(responseParameters["status"]);
        if (status == LoginStatus.Ok)
        {
            // Success is reported through GameServer.SetError with the Error type and a restart
            // message; no local shard data changes here.
            MonoBehaviorSingleton<GameServer>.Instance.SetError("Switched to shard " + newShardId + ", restarting game!", GameServerErrorType.Error);
        }
        return status;
    }
}
