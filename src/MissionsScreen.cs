/*
 * Runs the missions screen with two tabs, daily and other missions. Each tab lists in-progress
 * entries with the claimable ones first. A claim is sent to the game server behind a waiting
 * popup. On success the row is refreshed and a rewards popup appears, and when that popup closes
 * any newly unlocked missions are started on the server before the tab is rebuilt. Update rebuilds
 * the current tab when the daily start time in player data changes, and refreshes the daily
 * countdown once per second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionsScreen : GUI3DScreen
{
    private enum MissionScreenTab
    {
        Daily,
        Mission
    }

    /// <summary>
    /// Last daily start time seen by this screen. Update compares it with player data to detect a
    /// daily reset.
    /// </summary>
    private int currentDailyMissionStartTime = -1;

    public Toggle toggleDaily;
    public GameObject dailyNotificationContainer;
    public GUI3DText dailyNotificationCounter;

    public GUI3DText[] dailyMissionsTimeTexts;
    public GameObject noDailyAvailableContainer;

    public Toggle toggleMission;
    public GameObject missionNotificationContainer;
    public GUI3DText missionNotificationCounter;
    public GameObject noMissionsAvailableContainer;

    public MissionsScrollList missionsScrollList;

    private GUI3DPopup waitingServerPopup;

    /// <summary>
    /// The mission whose claim request is in flight. It is used to find that mission's row when the
    /// server answers.
    /// </summary>
    private MissionEntry claimingMission;

    /// <summary>
    /// Realtime second at which the countdown text is next refreshed.
    /// </summary>
    private float nextUpdateTime;

    private MissionScreenTab selectedTab;

    protected override void OnAwake()
    {
        toggleDaily.onValueChanged.AddListener(OnToggleDailyValueChanged);
        toggleMission.onValueChanged.AddListener(OnToggleMissionValueChanged);
    }

    protected override void OnGui3DInit()
    {
        // Setting isOn may also fire OnToggleDailyValueChanged. The explicit call builds the tab
        // even when the toggle was already on and so raises no event.
        toggleDaily.isOn = true;
        SetSelectedTab(MissionScreenTab.Daily);

        currentDailyMissionStartTime = GameData.Instance.PlayerData.DailyMissionsStartTime;
        UpdateDailyMissionsTime();
    }

    private void SetSelectedTab(MissionScreenTab tab)
    {
        selectedTab = tab;
        missionsScrollList.ResetScroll();

        noMissionsAvailableContainer.SetActive(false);
        noDailyAvailableContainer.SetActive(false);

        // Badges are recomputed for both tabs, and then the selected tab's badge is hidden, so
        // only the other tab shows a count.
        UpdateNofications();

        switch (tab)
        {
            case MissionScreenTab.Daily:
                ShowMissions(new List<MissionType>(new[] { MissionType.Daily }), noDailyAvailableContainer);
                dailyNotificationContainer.SetActive(false);
                break;
            case MissionScreenTab.Mission:
                ShowMissions(new List<MissionType>(new[] { MissionType.Normal, MissionType.NormalAbsolute, MissionType.Achievement }), noMissionsAvailableContainer);
                missionNotificationContainer.SetActive(false);
                break;
        }
    }

    private void OnToggleDailyValueChanged(bool value)
    {
        // Only the event for the toggle turning on selects a tab; turning off is ignored.
        if (value)
        {
            SetSelectedTab(MissionScreenTab.Daily);
        }
    }

    private void OnToggleMissionValueChanged(bool value)
    {
        if (value)
        {
            SetSelectedTab(MissionScreenTab.Mission);
        }
    }

    private void ShowMissions(List<MissionType> missionTypes, GameObject noAvailableContainer)
    {
        // Through InProgress, only missions in progress are listed. The empty placeholder is shown
        // when none match.
        var entries = MasterList<MissionMasterList, MissionEntry>.Instance.Entries.FindAll(x => missionTypes.Contains(x.MissionType) && x.InProgress);
        noAvailableContainer.SetActive(entries.Count == 0);
        missionsScrollList.Init(SoryListByMissionsDone(entries), OnMissionClicked);
    }

    private void OnMissionClicked(MissionEntry mission)
    {
        // Clicks on missions that cannot be claimed do nothing.
        if (mission.CanBeClaimed)
        {
            waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");
            claimingMission = mission;
            MonoBehaviorSingleton<GameServer>.Instance.ClaimMission(mission, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnMissionClaimed);
        }
    }

    private void OnMissionClaimed(bool res, PrizeResult[] prizes)
    {
        // The waiting popup is closed whether or not the claim succeeded.
        if (waitingServerPopup)
        {
            waitingServerPopup.Close(PopupResult.Cancel, true);
            waitingServerPopup = null;
        }

        // On failure nothing else happens, and the list is left as it is.
        if (res)
        {
            if (claimingMission != null)
            {
                MissionGUI missionGui = missionsScrollList.GetItemFromDataItem(claimingMission);
                if (missionGui)
                {
                    missionGui.Refresh();
                }
            }

            MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_CLAIM_MISSION);
            RewardsClaimed.ShowPopup(prizes, RewardsClaimedType.Normal, OnCloseRewardsClaimPopUp);
        }
    }

    private void OnCloseRewardsClaimPopUp(GUI3DPopup popup, PopupResult result)
    {
        // Each unlocked mission is started on the server, and only the last request gets a
        // callback, which closes the waiting popup and rebuilds the tab. With three unlocked
        // missions, the first two are sent with a null callback and the third with
        // OnLastMissionStarted.
        if (MasterList<MissionMasterList, MissionEntry>.Instance.GetUnlockedMissions(null).Count > 0)
        {
            waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");
            var unlockedMissions = MasterList<MissionMasterList, MissionEntry>.Instance.GetUnlockedMissions(null);
            for (int i = 0; i < unlockedMissions.Count; i++)
            {
                if (i == unlockedMissions.Count-1)
                {
                    MonoBehaviorSingleton<GameServer>.Instance.StartMission(unlockedMissions[i], MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnLastMissionStarted);
                }
                else
                {
                    MonoBehaviorSingleton<GameServer>.Instance.StartMission(unlockedMissions[i], MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
                }
            }
        }
        else
        {
            // With nothing to start, the current tab is rebuilt at once so the claimed mission's
            // position and the badges are updated.
            SetSelectedTab(selectedTab);
        }
    }

    private void OnLastMissionStarted(bool res)
    {
        if (waitingServerPopup)
        {
            waitingServerPopup.Close(PopupResult.Cancel, true);
            waitingServerPopup = null;
        }

        // If the last start fails, the popup still closes but the tab is not rebuilt.
        if (res)
        {
            SetSelectedTab(selectedTab);
        }
    }

    public void Update()
    {
        // A changed start time means the daily missions were reset, so the current tab is rebuilt.
        if (currentDailyMissionStartTime != GameData.Instance.PlayerData.DailyMissionsStartTime)
        {
            currentDailyMissionStartTime = GameData.Instance.PlayerData.DailyMissionsStartTime;
            SetSelectedTab(selectedTab);
        }
        if (Time.realtimeSinceStartup > nextUpdateTime)
        {
            UpdateDailyMissionsTime();
        } 
    }

    private void UpdateDailyMissionsTime()
    {
        // Remaining time is the start time plus one day minus server now. With a start of 1000, a
        // now of 50000 and SecondsInDay of 86400, this leaves 37400 seconds, shown in hours,
        // minutes and seconds. At zero or below, the localized REFRESHING text is shown instead.
        int timeToFinish = GameData.Instance.PlayerData.DailyMissionsStartTime + GameServerConstants.SecondsInDay - MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
        string timeString = string.Empty;
        if (timeToFinish > 0)
        {
            timeString = DateUtil.FormatTimeToHMS(timeToFinish);
        }
        else
        {
            timeString = GUI3DLocalization.Instance.GetText("MissionScreen", "REFRESHING", "REFRESHING");
        }

        for (int i = 0; i < dailyMissionsTimeTexts.Length; i++)
        {
            dailyMissionsTimeTexts[i].SetTags(timeString);
        }

        // Schedules the next refresh one realtime second later; Update compares against this
        // value.
        nextUpdateTime = Time.realtimeSinceStartup + 1;
    }

    void UpdateNofications()
    {
        int dailyCounter = MasterList<MissionMasterList, MissionEntry>.Instance.Entries.FindAll(x => x.CanBeClaimed && x.MissionType == MissionType.Daily).Count;
        int missionCounter = MasterList<MissionMasterList, MissionEntry>.Instance.Entries.FindAll(x => x.CanBeClaimed && x.MissionType != MissionType.Daily).Count;
        
        if (dailyCounter > 0)
        {
            dailyNotificationContainer.SetActive(true);
            // Counts from 1 to 9 are shown as a digit; 10 or more show "+".
            if (dailyCounter <= 9)
            {
                dailyNotificationCounter.SetTags(dailyCounter.ToString());
            }
            else 
            {
                dailyNotificationCounter.SetTags("+");
            }
        }
        else
        {
            dailyNotificationContainer.SetActive(false);
        }

        if (missionCounter > 0)
        {
            missionNotificationContainer.SetActive(true);
            if (missionCounter <= 9)
            {
                missionNotificationCounter.SetTags(missionCounter.ToString());
            }
            else
            {
                missionNotificationCounter.SetTags("+");
            }
        }
        else
        {
            missionNotificationContainer.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the claimable missions first and the rest after them, each group in its original
    /// order. The passed list loses its claimable entries as a side effect. For A (claimable), B
    /// and C (claimable), the result is A, C, B.
    /// </summary>
    private List<MissionEntry> SoryListByMissionsDone(List<MissionEntry> missions)
    {
        var newList = new List<MissionEntry>();
        int totalMissions = missions.Count;

        foreach (var mission in missions)
        {
            if (mission.CanBeClaimed)
            {
                newList.Add(mission);
            }
        }

        foreach (var mission in newList)
        {
            if (missions.Contains(mission))
            {
                missions.Remove(mission);
            }
        }

		if (newList.Count + missions.Count != totalMissions)
		{
			Debug.LogWarning("Error on sorting lists");
		}

        foreach (var mission in missions)
        {
            newList.Add(mission);
        }

        return newList;
    }
}
