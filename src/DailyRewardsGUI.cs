/*
 * Draws one day's tile in the daily rewards strip. It shows the prize through the base prize view
 * and labels the day, then overlays a claimed or blocked cover whose layout depends on the prize
 * type. Both covers are hidden first, so a reused tile given a new state never keeps an old
 * overlay.
 */
using UnityEngine;

public class DailyRewardsGUI : ServerPrizeGUI
{
    public enum RewardState
    {
        Claimed = 0,
        Reward,
        Blocked,
    }

    public GUI3DText dayTxt;

    public GameObject blockerGO;

    public GameObject claimedGO;
    public GUI3DLayout claimedBlockerLayout;
    public GUI3DLayout blockedLayout;

    public void Show(ServerPrizeData data, RewardState state, int dayNum)
    {
        Show(data);

        dayTxt.SetTags(dayNum);
        blockerGO.SetActive(false);
        claimedGO.SetActive(false);

        if (state == RewardState.Claimed)
        {
            // Hero and rune prizes use the "Stars" layout variant, and every other prize type uses
            // "NoStars".
            if (data.PrizeType == ServerPrizeType.Hero || data.PrizeType == ServerPrizeType.Rune)
            {
                claimedBlockerLayout.LoadFromLayout("Stars");
            }
            else
            {
                claimedBlockerLayout.LoadFromLayout("NoStars");
            }
            claimedGO.SetActive(true);
        }
        else if (state == RewardState.Blocked)
        {
            if (data.PrizeType == ServerPrizeType.Hero || data.PrizeType == ServerPrizeType.Rune)
            {
                blockedLayout.LoadFromLayout("Stars");
            }
            else
            {
                blockedLayout.LoadFromLayout("NoStars");
            }
            blockerGO.SetActive(true);
        }
    }
}
