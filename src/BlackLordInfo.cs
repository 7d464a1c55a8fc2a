/*
 * Holds the build-type selection and the account server URLs, and picks the URL that the account
 * commands post to. Initialize keeps the object alive across scene loads.
 */
using UnityEngine;

public class BlackLordInfo : MonoBehaviorSingleton<BlackLordInfo>
{
    public bool showDebugMessages;

    public enum BuildTypeSelector
    {
        Production = 0,
        Dev = 1,
        QA = 2,
        Loc = 3,
        Sandbox = 4,
    }

    public BuildTypeSelector buildTypeSelector = BuildTypeSelector.Dev;

    public string accountServerProd = "https://account.example/account";
    public string accountServerDev = "https://account-dev.example/account";
    public string accountServerSandobx = "http://localhost:8889/account";

    protected override void Initialize()
    {
        DontDestroyOnLoad(this);
    }

    public BuildTypeSelector GetBuildTypeSelector() {
      // Returns Production, so GetAccountServerURL resolves to accountServerProd and
      // AccountServer.GetClientBuildType to production.
      return BuildTypeSelector.Production;
    }

    public string GetAccountServerURL() {

        // Dev, QA and Loc share the dev URL; Sandbox uses accountServerSandobx; Production and any
        // unlisted value use the production URL.
        switch (GetBuildTypeSelector()) {
            case BlackLordInfo.BuildTypeSelector.Dev:
            case BlackLordInfo.BuildTypeSelector.QA:
            case BlackLordInfo.BuildTypeSelector.Loc:
                return accountServerDev;

            case BlackLordInfo.BuildTypeSelector.Production:
                return accountServerProd;

            case BlackLordInfo.BuildTypeSelector.Sandbox:
                return accountServerSandobx;

            default:
                return accountServerProd;
        }
    }
}
