/*
 * Fills a prize's icon and amount label from a PrizeData. Scrolls, lucky stones and resources look
 * up their master-list entry and take the icon from the matching factory. Any other type takes its
 * icon from the server prize icon factory. The label shows MAX for energy refills, the duration
 * for boosts, and the plain amount otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeGUI : MonoBehaviour
{
	public Image icon;

	public GUI3DText amount;

	public void Show(PrizeData prizeData)
	{
		Sprite prizeSprite;
		switch (prizeData.PrizeType)
		{
            case PrizeType.Scroll:
            {
                SummonScrollsEntry scrollsEntry = MasterList<SummonScrollsMasterList, SummonScrollsEntry>.Instance.GetEntryById(prizeData.PrizeId);
                prizeSprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(scrollsEntry.PrizeIcon);
                break;
            }

            case PrizeType.LuckyStone:
            {
                LuckyStoneEntry entry = MasterList<LuckyStonesMasterList, LuckyStoneEntry>.Instance.GetEntryById(prizeData.PrizeId);
                prizeSprite = MonoBehaviorSingleton<LuckyStonesIconFactory>.Instance.GetIcon(entry.Icon);
                break;
            }

            case PrizeType.Resource:
            {
                var entry = MasterList<ResourceMasterList, ResourceEntry>.Instance.GetEntryById(prizeData.PrizeId);
                prizeSprite = MonoBehaviorSingleton<ResourcesIconFactory>.Instance.GetIcon(entry.Icon);
                break;
            }

            default:
                // Other prize types are cast to ServerPrizeType, so their numeric value becomes
                // the server prize key.
                prizeSprite = MonoBehaviorSingleton<ServerPrizeIconFactory>.Instance.GetIcon((ServerPrizeType) prizeData.PrizeType);
                break;
		}

		// A missing sprite keeps the previous icon and logs an error.
		if (prizeSprite != null)
		{
			this.icon.sprite = prizeSprite;
		}
		else
		{
			Debug.LogError("Missing sprite for prize data");
		}

        if (prizeData.PrizeType == PrizeType.RefillEnergy || prizeData.PrizeType == PrizeType.RefillMultiplayerEnergy)
        {
            this.amount.SetTags("MAX");
        }
        else if (prizeData.PrizeType == PrizeType.Boost)
        {
            var entry = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(prizeData.PrizeId);
            // An unknown boost id leaves the amount text unchanged.
            if (entry != null)
            {
                this.amount.SetTags(DateUtil.FormatTimeToTinyDHMS(entry.Duration));
            }
        }
        else
        {
		    this.amount.SetTags(prizeData.Amount);
        }
	}
}
