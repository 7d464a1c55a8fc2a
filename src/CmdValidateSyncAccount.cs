/*
 * Asks the server with "login_validate_sync_account" whether the platform account alias already
 * belongs to an account, and returns the answer as a ValidateSyncAccountResponseData without
 * changing local state. The alias type, id and token come from PlatformLoginData. The player
 * summary fields are read only when the server says the account exists.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the validation reply. shardId and the player fields are set only when existingAccount is
/// true; otherwise they keep their defaults of null or 0.
/// </summary>
public class ValidateSyncAccountResponseData
{
    public SyncAccountResponseStatus status;
    public bool existingAccount;
    public string shardId;
    public string playerId;
    public string playerName;
    public string playerPortraitId;
    public int playerLevel;
    public int playerGems;
    public int playerGold;
}

public class CmdValidateSyncAccount : GameServerCommand
{
    public CmdValidateSyncAccount() : base("login_validate_sync_account")
    {
        Parameters.Add("accountAliasType", PlatformLoginData.Instance.GetAccountAliasType());
        Parameters.Add("accountAliasId", PlatformLoginData.Instance.GetAccountAliasId());
        Parameters.Add("accountAliasToken", PlatformLoginData.Instance.GetAccountAliasToken());
        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        ValidateSyncAccountResponseData data = new ValidateSyncAccountResponseData();
        // status and existingAccount are read unconditionally, so both keys must be present.
        data.status = (SyncAccountResponseStatus)Convert.ToInt32(responseParameters["status"]);
        data.existingAccount = Convert.ToBoolean(responseParameters["existingAccount"]);
        if (data.existingAccount == true)
        {
            data.shardId = (string)responseParameters["shardId"];
            data.playerId = (string)responseParameters["playerId"];
            data.playerName = (string)responseParameters["playerName"];
            data.playerPortraitId = (string)responseParameters["playerPortraitId"];
            data.playerLevel = Convert.ToInt32(responseParameters["playerLevel"]);
            data.playerGems = Convert.ToInt32(responseParameters["playerGems"]);
            data.playerGold = Convert.ToInt32(responseParameters["playerGold"]);
        }
        // Returned whatever the status is; the caller reads status itself.
        return data;
    }
}
