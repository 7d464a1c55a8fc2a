/*
 * Displays a level-up popup that sums up one or more level gains: the energy cap increase, the
 * total gem prizes and any newly unlocked features. The static ShowLevelUp overloads gather
 * PlayerLevelUpData from XP prizes and activate the screen through the GUI manager, which passes
 * the parameters to OnGui3DInit. A one-second unscaled timer blocks closing right after opening.
 * Each press of the close button first pages through a panel for each Guild, Pvp or SpecialDungeon
 * unlock, one panel per press. Only when none remain does it play the outro and fire the close
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Carries the close callback and the level-up entries from ShowLevelUp to OnGui3DInit.
/// </summary>
public class LevelUpScreenParameters : GUI3DScreenParameters
{
    public Action OnCloseCallback;
    public PlayerLevelUpData[] levelUps;
}

public class LevelUpScreen : GUI3DScreenWithParameters<LevelUpScreenParameters>
{
    public static string GUI_NAME = "LevelUpPopUp";

    public GameObject levelUpContainer;

    public GameObject gemsContainer;
    public GUI3DText gemsAmountText;

    public GUI3DText energyAmountText;

    public GUI3DText levelText;

    public GUI3DLayout energyLayout;

    public Button closeButton;

    public GameObject unlockedFeaturesContainer;
    public GUI3DLayout unlockedFeaturesLayout;
    public Button unlockedFeaturesButton;

    private GUI3DTransition transition;
    private Action OnCloseCallback;

    /// <summary>
    /// Non-null while the minimum display time is still running. Update clears it once it finishes,
    /// and OnCloseButton ignores presses until then.
    /// </summary>
    private CounterTimer timer;
    private float minDuration = 1.0f;

    /// <summary>
    /// Queue of the features unlocked across all shown levels. OnCloseButton consumes it from the
    /// front.
    /// </summary>
    private List<PlayerFeature> unlockedFeatures = new List<PlayerFeature>();

    protected override void OnAwake()
    {
        closeButton.onClick.AddListener(OnCloseButton);
        unlockedFeaturesButton.onClick.AddListener(OnCloseButton);
        transition = GetComponent<GUI3DTransition>();
    }

    protected override void OnGui3DInit(LevelUpScreenParameters parameters)
    {
        OnCloseCallback = parameters.OnCloseCallback;

        // The screen instance is reused, so panels and the feature queue left over from the
        // previous showing are reset here.
        unlockedFeatures.Clear();
        unlockedFeaturesContainer.SetActive(false);
        levelUpContainer.SetActive(true);
        closeButton.gameObject.SetActive(true);

        PlayerLevelUpData[] levelUps = parameters.levelUps;
        // levelUps must hold at least one entry. The first entry is taken as the first level
        // gained and the last entry as the final one. For entries at levels 5, 6 and 7, oldLevel
        // is 4, newlevel is 7 and the level label is given 8.
        int newlevel = levelUps[levelUps.Length - 1].level;
        int oldLevel = levelUps[0].level - 1;

        levelText.SetTags(newlevel + 1);

        var oldLevelEntry = MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(oldLevel);
        var newLevelEntry = MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(newlevel);

        // The gain is measured from the level before the first entry to the last entry. For
        // example, a max energy of 30 at level 4 and 36 at level 7 gives +6.
        int diffEnergy = newLevelEntry.MaxEnergy - oldLevelEntry.MaxEnergy;
        int diffEnergyMP = newLevelEntry.MaxMultiplayerEnergy - oldLevelEntry.MaxMultiplayerEnergy;

        // Only one kind of energy is shown. The single-player gain takes precedence, and the
        // multiplayer gain appears only when the single-player cap did not rise.
        if (diffEnergy > 0)
        {
            energyLayout.gameObject.SetActive(true);
            energyLayout.LoadFromLayout("singleplayer");
            energyAmountText.SetTags(diffEnergy);
        }
        else if (diffEnergyMP > 0)
        {
            energyLayout.gameObject.SetActive(true);
            energyLayout.LoadFromLayout("multiplayer");
            energyAmountText.SetTags(diffEnergyMP);
        }
        else
        {
            energyLayout.gameObject.SetActive(false);
        }

        int gems = 0;
        //for each level get all features unlocked and gems
        for (int i = 0; i < levelUps.Length; i++)
        {
            // Goes through the enum range AutoPlay..SpecialDungeon. A feature counts as new only if it is
            // unlocked at this level and was not at the level before.
            for (PlayerFeature playerFeat = PlayerFeature.AutoPlay; playerFeat <= PlayerFeature.SpecialDungeon; playerFeat++)
            {
                if (MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.IsFeatureUnlockedByLevel(playerFeat, levelUps[i].level) &&
                    !MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.IsFeatureUnlockedByLevel(playerFeat, levelUps[i].level - 1))
                {
                    unlockedFeatures.Add(playerFeat);
                }
            }

            // Only gem prizes are totalled here; other prize types in the level-up data are not
            // displayed by this screen.
            for (int p = 0; p < levelUps[i].prizes.Length; p++)
            {
                PrizeData prizeData = levelUps[i].prizes[p];
                if (prizeData.PrizeType == PrizeType.Gems)
                {
                    gems += prizeData.Amount;
                }
            }
        }
        if (gems > 0)
        {
            gemsContainer.SetActive(true);
            gemsAmountText.SetTags("+" + gems);
        }
        else
        {
            gemsContainer.SetActive(false);
        }

        // Restarted on every showing, so closing is blocked for minDuration seconds of unscaled
        // time each time the popup opens.
        timer = new CounterTimer(minDuration);

        MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PLAYER_LEVEL_UP);
    }

    public void Update()
    {
        if (timer != null)
        {
            // Unscaled time keeps the timer running even while the game's time scale is zero.
            timer.Update(Time.unscaledDeltaTime);
            if (timer.Finished)
            {
                timer = null;
            }
        }
    }

    private void OnCloseButton()
    {
        if (timer != null)
        {
            return;
        }

        // Features with no mapped layout are dropped. The loop continues until it finds a feature
        // with a layout or empties the queue.
        while (unlockedFeatures.Count > 0)
        {
            PlayerFeature playerFeature = unlockedFeatures[0];
            unlockedFeatures.RemoveAt(0);
            string layoutFromPlayerFeature = null;

            switch (playerFeature)
            {
                case PlayerFeature.Guild:
                    layoutFromPlayerFeature = "Guilds";
                    break;
                case PlayerFeature.Pvp:
                    layoutFromPlayerFeature = "Arena";
                    break;
                case PlayerFeature.SpecialDungeon:
                    layoutFromPlayerFeature = "Courtyard";
                    break;
            }

            // Shows the feature panel instead of closing and hides the close button.
            // unlockedFeaturesButton is wired to this same handler, so pressing it advances to the
            // next feature or closes the popup.
            if (layoutFromPlayerFeature != null)
            {
                levelUpContainer.SetActive(false);
                unlockedFeaturesContainer.SetActive(true);
                closeButton.gameObject.SetActive(false);
                unlockedFeaturesLayout.LoadFromLayout(layoutFromPlayerFeature);
                return;
            }
        }

        // Reached only when no mapped feature remains in the queue.
        transition.StartOutroTransition();
        if (OnCloseCallback != null)
        {
            OnCloseCallback();
        }
    }

    public static void ShowLevelUp(PlayerLevelUpData[] levelUps, Action onCloseCallback)
    {
        LevelUpScreenParameters parameters = new LevelUpScreenParameters();
        parameters.OnCloseCallback = onCloseCallback;
        parameters.levelUps = levelUps;

        MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME, parameters);
    }

    /// <summary>
    /// True if any XP prize carries at least one level-up. A null or empty level-up list does not
    /// count.
    /// </summary>
    public static bool NeedToShowLevelUp(PrizeResult[] prizes)
    {
        for (int i = 0; i < prizes.Length; i++)
        {
            if (prizes[i].prizeData.PrizeType == PrizeType.XP && prizes[i].prizeData.PlayerLevelUps != null && prizes[i].prizeData.PlayerLevelUps.Count > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same test as the PrizeResult overload, applied directly to PrizeData entries.
    /// </summary>
    public static bool NeedToShowLevelUp(PrizeData[] prizes)
    {
        for (int i = 0; i < prizes.Length; i++)
        {
            if (prizes[i].PrizeType == PrizeType.XP && prizes[i].PlayerLevelUps != null && prizes[i].PlayerLevelUps.Count > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Concatenates the level-ups from every qualifying XP prize in array order and opens one popup
    /// for all of them. Returns false, and shows nothing, when none are found.
    /// </summary>
    public static bool ShowLevelUp(PrizeData[] prizes, Action onCloseCallback)
    {
        List<PlayerLevelUpData> playerLevelUps = null;
        for (int i = 0; i < prizes.Length; i++)
        {
            if (prizes[i].PrizeType == PrizeType.XP && prizes[i].PlayerLevelUps != null && prizes[i].PlayerLevelUps.Count > 0)
            {
                if (playerLevelUps == null)
                {
                    playerLevelUps = new List<PlayerLevelUpData>();
                }

                playerLevelUps.AddRange(prizes[i].PlayerLevelUps);
            }
        }

        if (playerLevelUps != null)
        {
            ShowLevelUp(playerLevelUps.ToArray(), onCloseCallback);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same as the PrizeData overload, but reads each entry through its prizeData field.
    /// </summary>
    public static bool ShowLevelUp(PrizeResult[] prizes, Action onCloseCallback)
    {
        List<PlayerLevelUpData> playerLevelUps = null;
        for (int i = 0; i < prizes.Length; i++)
        {
            if (prizes[i].prizeData.PrizeType == PrizeType.XP && prizes[i].prizeData.PlayerLevelUps != null && prizes[i].prizeData.PlayerLevelUps.Count > 0)
            {
                if (playerLevelUps == null)
                {
                    playerLevelUps = new List<PlayerLevelUpData>();
                }

                playerLevelUps.AddRange(prizes[i].prizeData.PlayerLevelUps);
            }
        }

        if (playerLevelUps != null)
        {
            ShowLevelUp(playerLevelUps.ToArray(), onCloseCallback);
            return true;
        }
        return false;
    }

}
