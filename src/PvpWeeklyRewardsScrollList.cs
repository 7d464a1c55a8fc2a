/*
 * Scroll list of PvpWeeklyRewardGUI rows, one per PvpWeeklyPrizeEntry.
 */
using UnityEngine;

public class PvpWeeklyRewardsScrollList : GUI3DScrollListData<PvpWeeklyRewardGUI, PvpWeeklyPrizeEntry>
{
	
}
