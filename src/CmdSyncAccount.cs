/*
 * Links the platform account alias to the player with "login_sync_account", sending the alias
 * type, id and token with a player name, and returns whether the status was Ok. An Ok reply either
 * stores the existing account's id and token and raises a restart message, or marks the account as
 * synchronized on this platform.
 */
using System;
using System.Collections.Generic;

public class CmdSyncAccount : GameServerCommand
{
    public CmdSyncAccount(string playerName) : base("login_sync_account")
    {
        Parameters.Add("accountAliasType", PlatformLoginData.Instance.GetAccountAliasType());
        Parameters.Add("accountAliasId", PlatformLoginData.Instance.GetAccountAliasId());
        Parameters.Add("accountAliasToken", PlatformLoginData.Instance.GetAccountAliasToken());
        Parameters.Add("name", playerName);
        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;

        // The squad name changes locally before the server answers, and only for a non-empty name;
        // an empty name is still sent.
        if (!String.IsNullOrEmpty(playerName))
        {
            GameData.Instance.PlayerData.SquadData.Name = playerName;
        }
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        // All four keys are read before the status is checked, so each must be present even on a
        // failed sync.
        SyncAccountResponseStatus status = (SyncAccountResponseStatus)Convert.ToInt32(responseParameters["status"]);
        bool existingAccount = Convert.ToBoolean(responseParameters["existingAccount"]);
        string playerId = (string)responseParameters["playerId"];
        string playerToken = (string)responseParameters["playerToken"];
        if (status == SyncAccountResponseStatus.Ok)
        {
            if (existingAccount == true)
            {
                GameLoginData.Instance.SetAccountData(playerId, playerToken);                
                MonoBehaviorSingleton<GameServer>.Instance.SetError("Switched to account " + playerId + ", restarting game!", GameServerErrorType.Error);
            }
            else
            {
                GameData.Instance.AccountLoginResponseData.synchronizedInCurrentPlatform = true;
            }
        }
        return status == SyncAccountResponseStatus.Ok;
    }
}
