/*
 * Defines the cheat screen's mode lists and the callbacks for shard lists and shard switching. The
 * three spinner callbacks all do the same thing: they clear hideGui so the cheat GUI shows again,
 * and they unload unused assets. ReceivedShardsList keeps a result only while
 * shardListQueryInProgress is set, and it clears that flag. ReceivedSwitchShardResult stores the
 * outcome as text and clears switchingShard, which ends a switch that is in progress.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CheatsScreen
{
    /// <summary>
    /// Sets which page of the cheat menu is shown.
    /// </summary>
    private enum Mode
    {
        Main,
        MainPlayer,
        MainGuild,
        MainTestGUI,
        MainLocalization,
        TestMatch,
        EditBoosts,
        EditXpLevelGoldGemsHonorPointsEnergy,
        EditMines,
        EditResources,
        EditSquad,
        EditTrainingSquad,
        TestTutorial,
        EditFinishedTutorials,
        EditCampaignProgress,
        EditQuestProgress,
        EditMissionProgress,
        CrashGame,
        EditStats,
        EditGuild,
        EditGuildUpgrades,
        EditGuildWar,
        EditJoinGuildCooldownTime,
        EditFriends,
        EditDailyRewards,
        EditSummonScrolls,
        EditLuckyStones,
        EditRunes,
        EquipRunes,
        EditSkills,
        EditPvpMatchmakingPlayerId,
        MainResetOptions,
        DebugOptions,
        SwitchShard,
        BattleEditor,
        EditEditorAccount,
        AvatarTests
    }

    /// <summary>
    /// Selects an avatar stress test. None means no test is running.
    /// </summary>
    private enum TestingMode
    {
        None,
        AllAvatarsInBattle,
        AllAvatarsInstantiation
    }

    /// <summary>
    /// The spinner callbacks share one body: they show the GUI again and free assets loaded for the
    /// hidden state.
    /// </summary>
    private void DisableSpinner(GUI3DPopup spinner, PopupResult r)
    {
        hideGui = false;
        Resources.UnloadUnusedAssets();
    }

    private void SwitchShard(GUI3DPopup spinner, PopupResult r)
    {
        hideGui = false;
        Resources.UnloadUnusedAssets();
    }

    private void FailedToSwitchShard(GUI3DPopup spinner, PopupResult r)
    {
        hideGui = false;
        Resources.UnloadUnusedAssets();
    }

    private void ReceivedShardsList(bool res, SimpleShardData[] shards)
    {
        // A reply that arrives when no query is pending is ignored, so a late answer cannot
        // replace the current list.
        if (this.shardListQueryInProgress)
        {
            this.shardListQueryInProgress = false;
            if (res)
            {
                this.shardsList = shards;
            }
            else
            {
                // A failure gives an empty array instead of null, so code that reads shardsList
                // can still use its Length.
                this.shardsList = new SimpleShardData[0];
            }
        }
    }

    private void ReceivedSwitchShardResult(bool res, LoginStatus loginStatus)
    {
        if (res)
        {
            // On success, the name of the login status becomes the text shown to the user.
            this.switchingShardResult = loginStatus.ToString();
        }
        else
        {
            this.switchingShardResult = "Error";
        }
        this.switchingShard = false;
    }
}
