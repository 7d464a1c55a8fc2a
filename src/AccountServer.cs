/*
 * Front end for the account server. Each public call builds a login or shard-list command, whose
 * constructor already starts the web request, and queues it. Update polls every queued command
 * until it reports done, then drops it. Login data is assembled from the game, platform and client
 * singletons, with the platform id and build type derived by the static helpers here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AccountServer : MonoBehaviorSingleton<AccountServer> {
    List<AccountCommand> commands = new List<AccountCommand>();

    /// <summary>
    /// Maps the build type to the string sent as clientBuildType. Dev and Sandbox both give dev,
    /// and any value without its own case, Production included, gives production.
    /// </summary>
    public static string GetClientBuildType() {
        switch (MonoBehaviorSingleton<BlackLordInfo>.Instance.GetBuildTypeSelector()) {
            case BlackLordInfo.BuildTypeSelector.QA: return "qa";
            case BlackLordInfo.BuildTypeSelector.Dev:
            case BlackLordInfo.BuildTypeSelector.Sandbox:
                return "dev";
            case BlackLordInfo.BuildTypeSelector.Loc: return "localization";
            default: return "production";
        }
    }

    public static string GetPlatformId() {

        string platformId;

        // The editor is checked first, so running in the editor reports the editor id whatever the
        // target platform. Anything unmatched falls back to the unknown id, which
        // PlatformType.isValid rejects.
        if (Application.isEditor) {
            platformId = PlatformType.PLATFORM_EDITOR;
        } else if (Application.platform == RuntimePlatform.Android) {
            platformId = PlatformType.PLATFORM_ANDROID;
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            platformId = PlatformType.PLATFORM_IOS;
        } else if (Application.isWebPlayer || Application.platform == RuntimePlatform.WebGLPlayer) {
            platformId = PlatformType.PLATFORM_WEB;
        } else {
            platformId = PlatformType.PLATFORM_UNKNOWN;
        }

        return platformId;
    }

    /// <summary>
    /// Fills a fresh AccountLoginData from the current game and platform login singletons and
    /// client info, then hands it to the queuing overload.
    /// </summary>
    public void LoginAccount(System.Action<bool, AccountLoginResponseData> responseCallback) {
        AccountLoginData accountLoginData = new AccountLoginData();
        accountLoginData.playerId = GameLoginData.Instance.GetAccountPlayerId();
        accountLoginData.token = GameLoginData.Instance.GetAccountToken();
        accountLoginData.accountAliasType = PlatformLoginData.Instance.GetAccountAliasType();
        accountLoginData.accountAliasId = PlatformLoginData.Instance.GetAccountAliasId();
        accountLoginData.accountAliasToken = PlatformLoginData.Instance.GetAccountAliasToken();
        accountLoginData.clientPlatformId = GetPlatformId();
        accountLoginData.clientVersion = VersionManager.GetClientVersion();
        accountLoginData.clientLanguage = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();
        accountLoginData.clientBuildType = GetClientBuildType();
        Debug.Log("Client language: " + accountLoginData.clientLanguage);

        LoginAccount(accountLoginData, responseCallback);
    }

    public void LoginAccount(AccountLoginData accountLoginData, System.Action<bool, AccountLoginResponseData> responseCallback) {
      commands.Add(new AccountLoginCommand(accountLoginData, responseCallback));
    }

    public void ListShards(System.Action<bool, SimpleShardData[]> responseCallback) {
      commands.Add(new AccountListShardsCommand(responseCallback));
    }

    public void Update () {
        // Walking backwards lets RemoveAt drop an entry without skipping the next one. A command
        // that finishes during its Update is removed on the following pass, not the same one.
        for (int i = commands.Count - 1; i >= 0; i--) {
            if (commands[i].IsDone) {
                commands.RemoveAt(i);
            } else {
                commands[i].Update();
            }
        }
	}
}
