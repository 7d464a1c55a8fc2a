/*
 * Sends a "refresh_market_with_gems" request and, on an OK reply, replaces the local market prizes
 * and expiration time the same way the free refresh does.
 */
using System;
using System.Collections.Generic;

public class CmdRefreshMarketWithGems : GameServerCommand
{
    public CmdRefreshMarketWithGems(int serverTime) : base("refresh_market_with_gems")
    {
        Parameters.Add("serverTime", serverTime);

        // Gems are taken locally when the command is built, before any reply and whether or not
        // the refresh then succeeds. If the player cannot pay a price of 0 and
        // MarketRefreshCostGems, nothing is deducted, but the request is still sent.
        if (GameData.Instance.PlayerData.ValidatePrice(new PriceData(0, GameConstants.MarketRefreshCostGems)))
        {
            GameData.Instance.PlayerData.RemoveGems(GameConstants.MarketRefreshCostGems);
        }
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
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
