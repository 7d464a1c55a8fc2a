/*
 * Fills the daily rewards popup. It takes the pending reward list from game data and draws one
 * pooled tile per configured day, each in a state derived from the current reward day. It also
 * shows how many days remain before the cycle resets. Pressing close plays a sound and opens the
 * rewards-claimed popup with the stored list; tiles go back to the pool on disable.
 */
using UnityEngine;

public class DailyRewardsScreen : GUI3DPopup
{
    public Transform itemsParent;

    public float itemsScale = 0.6f;

    public GUI3DText resetsTxt;

    DailyRewardsGUI[] prizeGUIs;

    PrizeData[] dailyRewards;

    protected override void OnAwake()
    {
        base.OnAwake();
        CloseButton.onClick.AddListener(OnRewardClaimed);
    }

    protected override void OnPopupInit(GUI3DPopupParameters parameters)
    {
        dailyRewards = GameData.Instance.DailyRewards;
        // The pending rewards are consumed here: they are cleared in game data and kept in
        // dailyRewards for OnRewardClaimed.
        GameData.Instance.DailyRewards = null;

        // Returns tiles from a previous showing before requesting a fresh set sized to the maximum
        // day count.
        MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(prizeGUIs);
        prizeGUIs = MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.GetRewardPrizeGUI(MasterList<DailyRewardsMasterList, DailyRewardEntry>.Instance.GetMaxDays());
        var allRewards = MasterList<DailyRewardsMasterList, DailyRewardEntry>.Instance.Entries;
        var curReward = GameData.Instance.DailyRewardDay;

        for (int i = 0; i < prizeGUIs.Length; ++i)
        {
            DailyRewardsGUI.RewardState state = DailyRewardsGUI.RewardState.Claimed;

            // Earlier days are claimed, the current one is claimable and later ones are blocked.
            // With curReward 2, indices 0 and 1 are claimed, 2 is the reward and 3 onward are
            // blocked, labelled days 1, 2, 3 and so on.
            if (i < curReward)
            {
                state = DailyRewardsGUI.RewardState.Claimed;
            }
            else if(i == curReward)
            {
                state = DailyRewardsGUI.RewardState.Reward;
            }
            else if (i > curReward)
			{
                state = DailyRewardsGUI.RewardState.Blocked;
            }

            var dropList = MasterList<DropsMasterList, DropEntry>.Instance.GetEntriesByBagId(allRewards[i].DropBagId);
            // Only the first drop of the day's bag is shown, and a day whose bag is empty leaves
            // its tile unparented and inactive.
            if (dropList.Length > 0)
            {
                prizeGUIs[i].transform.SetParent(itemsParent, false);
                prizeGUIs[i].transform.localScale = Vector3.one * itemsScale;
                prizeGUIs[i].Show(dropList[0].ServerPrize, state, i+1);
                prizeGUIs[i].gameObject.SetActive(true);
            }
        }

        // Counts whole days through integer division, so 200000 seconds gives 2 and the label
        // shows the reset limit minus 2.
        int daysPlayed = (MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() - GameData.Instance.PlayerData.DailyRewardData.startedCycleTime) / GameServerConstants.SecondsInDay;
        resetsTxt.SetTags(GameConstants.DailyRewardsResetLimit-daysPlayed);
    }

    void OnDisable()
    {
        if (MonoBehaviorSingleton<ServerPrizeGUIManager>.IsAvailable())
        {
            MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(prizeGUIs);
        }
        prizeGUIs = null;
    }

    void OnRewardClaimed()
    {
        MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdGame>(SndIdGame.SND_REWARD2);

        RewardsClaimed.ShowPopup(dailyRewards, RewardsClaimedType.Normal, CloseRewardsScreen);
    }

    private void CloseRewardsScreen(GUI3DPopup popup, PopupResult result)
    {
    }
}
