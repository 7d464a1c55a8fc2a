/*
 * Sends a "pack_offer_buy" request for one pack offer. On an OK reply it passes the decoded
 * prizes, with the stored offer and server time, to PlayerData.BuyPackOffer and returns that
 * method's list of PrizeResult.
 */
using System.Collections.Generic;

public class CmdBuyPackOffer : GameServerCommand
{
    private PackOfferData packOffer;
    private int serverTime;

    public CmdBuyPackOffer(PackOfferData packOffer, int serverTime) : base("pack_offer_buy")
    {
        Parameters.Add("packOfferId", packOffer.Id);
        Parameters.Add("serverTime", serverTime);
        this.packOffer = packOffer;
        this.serverTime = serverTime;
        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        // Stays an empty array when "prize" is absent or empty, so BuyPackOffer still runs, with
        // zero prizes.
        PrizeData[] prizes = new PrizeData[0];

        if (responseParameters.ContainsKey("prize"))
        {
            string prizeJSon = (string)responseParameters["prize"];
            if (!string.IsNullOrEmpty(prizeJSon))
            {
                object prizeObject = MiniJSON.jsonDecode(prizeJSon);
                prizes = PrizeData.FromJsonArray(prizeObject).ToArray();
            }
        }

        List<PrizeResult> success = GameData.Instance.PlayerData.BuyPackOffer(packOffer, serverTime, prizes);
        return success;
    }
}
