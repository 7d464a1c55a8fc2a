/*
 * Groups four ad reward trackers, for revive, energy, gems and gold, and each one counts its own
 * uses. FromJson reads each tracker from a sub-object of the same name, and Clear resets all four.
 */
using System.Collections;

public class AdNetworkData
{
    public AdNetworkRewardData freeRevive = new AdNetworkRewardData();
    public AdNetworkRewardData freeEnergy = new AdNetworkRewardData();
    public AdNetworkRewardData freeGems = new AdNetworkRewardData();
    public AdNetworkRewardData freeGold = new AdNetworkRewardData();

    public bool CanUseReward(int serverTime)
    {
        return true;
    }

    #region JSON

    public static AdNetworkData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable ht = (Hashtable)jsonObj;

        // A missing sub-object is replaced by an empty one, so that tracker parses with every
        // counter at 0 instead of being null.
        return new AdNetworkData
        {
            freeRevive = AdNetworkRewardData.FromJson(MiniJSONUtils.GetJson(ht, "freeRevive", new Hashtable())),
            freeEnergy = AdNetworkRewardData.FromJson(MiniJSONUtils.GetJson(ht, "freeEnergy", new Hashtable())),
            freeGems = AdNetworkRewardData.FromJson(MiniJSONUtils.GetJson(ht, "freeGems", new Hashtable())),
            freeGold = AdNetworkRewardData.FromJson(MiniJSONUtils.GetJson(ht, "freeGold", new Hashtable())),
        };
    }

    #endregion

    public void Clear()
    {
        freeRevive.Clear();
        freeEnergy.Clear();
        freeGems.Clear();
        freeGold.Clear();
    }
}
