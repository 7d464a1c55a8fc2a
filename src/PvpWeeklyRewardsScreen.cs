/*
 * Screen listing the weekly PvP prize tiers from the master list, along with the player's honor
 * points and the remaining time of the active weekly data. Update refreshes the countdown text
 * once per real-time second.
 */
using UnityEngine;

public class PvpWeeklyRewardsScreen : GUI3DScreen
{
    public static string GUI_ID = "PvpWeeklyRewards";

    // GUI elements
    public PvpWeeklyRewardsScrollList weeklyRewardsScrollList;
    public GUI3DText rewardsTimerText;
    public GUI3DText honorPointsText;

    private float nextUpdateTime;

    // Gui3DScreen implementation - BEGIN
    protected override void OnGui3DInit()
    {
        honorPointsText.SetTags(GameData.Instance.PlayerData.HonorPoints);
        // Rows get no click handler.
        weeklyRewardsScrollList.Init(MasterList<PvpWeeklyPrizeMasterList, PvpWeeklyPrizeEntry>.Instance.Entries, null);

        UpdateRewardsTime();
    }

    public void Update()
    {
        // realtimeSinceStartup keeps the one-second refresh running even when the time scale is
        // changed or zero.
        if (Time.realtimeSinceStartup > nextUpdateTime)
        {
            UpdateRewardsTime();
        }
    }

    // Gui3DScreen implementation - END

    private void UpdateRewardsTime()
    {
        // With no active weekly data, the timer text is blanked.
        if (GameData.Instance.ActivePvpWeeklyData != null)
        {
            int seconds = GameData.Instance.ActivePvpWeeklyData.GetRemainingTime(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
            rewardsTimerText.SetTags(DateUtil.FormatTimeToDHMS(seconds));
        }
        else
        {
            rewardsTimerText.SetTags(string.Empty);
        }

        nextUpdateTime = Time.realtimeSinceStartup + 1;
    }
}
