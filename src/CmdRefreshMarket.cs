/*
 * Sends a "refresh_market" request and, on an OK reply, replaces the local market prizes and their
 * expiration time with the server's.
 */
using System;
using System.Collections.Generic;

public class CmdRefreshMarket : GameServerCommand
{
    public CmdRefreshMarket(int serverTime) : base("refresh_market")
    {
        Parameters.Add("serverTime", serverTime);
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        // Both keys must be present for the refresh to apply; the bool result tells the caller
        // whether it did.
        if (responseParameters.ContainsKey("marketPrizes") && responseParameters.ContainsKey("expirationTime"))
        {
            string marketPrizesJSon = (string)responseParameters["marketPrizes"];
            object marketPrizesObject = MiniJSON.jsonDecode(marketPrizesJSon);
            List<MarketPrizeData> refreshedMarketPrizes = MarketPrizeData.FromJsonArray(marketPrizesObject);
            int expirationTime = Convert.ToInt32(responseParameters["expirationTime"]);

            GameData.Instance.PlayerData.MarketData.RefreshPrizes(refreshedMarketPrizes, expirationTime);
            return true;
        }
        return false;
    }
}
