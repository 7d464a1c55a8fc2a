/*
 * Sends a "buy_from_market" request with the server time and the chosen market prize's Id, and
 * applies the purchase locally when the reply is OK. The constructor keeps the prize and time so
 * OnResponseOk can decode the returned prize, take the listed prize off the market if the price
 * can be removed, and add the won prize to the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class CmdBuyFromMarket : GameServerCommand
{
    private int serverTime;
    private MarketPrizeData marketPrize;

    public CmdBuyFromMarket(MarketPrizeData marketPrize, int serverTime) : base("buy_from_market")
    {
        Parameters.Add("serverTime", serverTime);
        Parameters.Add("marketPrizeId", marketPrize.Id);

        this.serverTime = serverTime;
        this.marketPrize = marketPrize;
        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        PrizeData wonPrize = null;
        if (responseParameters.ContainsKey("marketPrize"))
        {
            string marketPrizeJSon = (string)responseParameters["marketPrize"];

            if (!string.IsNullOrEmpty(marketPrizeJSon))
            {
                object marketPrizeObject = MiniJSON.jsonDecode(marketPrizeJSon);
                wonPrize = PrizeData.FromJson(marketPrizeObject);

                // The && stops early, so the price is removed only while the prize is still
                // listed; the decoded prize is returned either way.
                if (GameData.Instance.PlayerData.MarketData.HasPrize(marketPrize.Id) && GameData.Instance.PlayerData.RemovePrice(marketPrize.price))
                {
                    GameData.Instance.PlayerData.MarketData.RemovePrize(marketPrize.Id);
                    GameData.Instance.PlayerData.AddPrize(wonPrize, serverTime);
                }
            }
        }
        else
        {
            Debug.Log("response is null");
            return null;
        }
        return wonPrize;
    }
}
