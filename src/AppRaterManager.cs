/*
 * Decides when to ask the player to rate the app and handles the answer. Callers record two
 * conditions, an in-app purchase and a three-win arena streak, and both are persisted in player
 * prefs. The other conditions are read from squad and campaign progress each time CheckTriggers
 * runs. TryToShow opens the rating popup only while the prompt is still enabled and some trigger
 * bit is new since the last stored mask. A Yes or a No answer disables the prompt, and the
 * disabled state is persisted for later sessions.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppRaterManager : MonoBehaviorSingleton<AppRaterManager>
{
    
    /// <summary>
    /// These are the bits of the mask that CheckTriggers compares with the stored appRaterTriggers
    /// value; each condition owns one power of two.
    /// </summary>
    [System.Flags]
    enum TriggerTypes
    {
        InApp = 1,
        ArenaWins = 2,
        HeroStars = 4,
        HeroMaxLevel = 8,
        CompleteRuneSet = 16,
        CompleteFirstCampaign = 32
    }


    /// <summary>
    /// The counter is held only in memory, so both a loss and a restart set it back to zero; only
    /// reaching the streak is persisted.
    /// </summary>
    int ConsecutivesArenaWins;
    bool inAppBought;
    bool arenaStreakDone;
    bool hasToShowAppRater = true;

    protected override void Initialize()
    {
        // The values are stored as ints, and any nonzero value reads as true. The defaults leave
        // the prompt enabled and both recorded triggers off.
        hasToShowAppRater = (PlayerPrefsWrapper.GetInt("hasToShowAppRater", 1) == 0)? false : true;
        arenaStreakDone = (PlayerPrefsWrapper.GetInt("arenaStreakDone", 0) == 0) ? false : true;
        inAppBought = (PlayerPrefsWrapper.GetInt("inAppBought", 0) == 0) ? false : true;
    }

    public bool TryToShow()
    {
        if(hasToShowAppRater == false)
            return false;
        if(CheckTriggers() == false)
            return false;
        GUI3DPopupManager.Instance.ShowPopup("AppRaterPopup", OnPopupClose);
        return true;
    }

    public bool CheckTriggers()
    {
        int triggers = 0;

        if (inAppBought)
            triggers |= (int)TriggerTypes.InApp;
        if (arenaStreakDone)
            triggers |= (int)TriggerTypes.ArenaWins;

        List<HeroData> Heroes = GameData.Instance.PlayerData.SquadData.Heroes;

        // check amount of 3-stars heroes
        int minQualityStars = 5;
        // Counts heroes at Quality3 or above; five or more of them set the HeroStars bit.
        HeroQuality minStars = HeroQuality.Quality3;
        int amoutHeroesMinStars = 0;
        for (int i = 0; i < Heroes.Count; i++)
        {
            HeroData hero = Heroes[i];
            if (hero.Quality >= minStars)
                amoutHeroesMinStars++;
        }
        if (amoutHeroesMinStars >= minQualityStars)
            triggers |= (int)TriggerTypes.HeroStars;

        // check if any hero is at max level
        for (int i = 0; i < Heroes.Count; i++)
        {
            HeroData hero = Heroes[i];
            if(hero.IsMaxed)
            {
                triggers |= (int)TriggerTypes.HeroMaxLevel;
                break;
            }
        }

        //check if any rune set is completed  
        for (int i = 0; i < Heroes.Count; i++)
        {
            HeroData hero = Heroes[i];
            List<RuneSetEntry> sets = hero.GetActiveRuneSets(GameData.Instance.PlayerData.SquadData);
            if(sets!=null && sets.Count >=1)
            {
                triggers |= (int)TriggerTypes.CompleteRuneSet;
                break;
            }
        }

        //check if first campaign (1:1) is complete
        SinglePlayerEntry firstCampaignEntry = MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntryById("campaign1-7-Normal");
        // The bit is set only if the entry exists in the master list and the progress record marks
        // it won.
        if (firstCampaignEntry != null)
        {
            if(GameData.Instance.PlayerData.SinglePlayerProgress.GetWon("campaign1-7-Normal"))
            {
                triggers |= (int)TriggerTypes.CompleteFirstCampaign;
            }
        }

        // Returns true only when some bit is set now that was missing from the stored mask. For
        // example, stored 3 and current 7 give 7 & ~3 = 4, so 7 is saved and true is returned,
        // while a later call that again finds 7 returns false. Losing a bit never returns true and
        // leaves the stored mask as it is.
        int previousTriggers = PlayerPrefsWrapper.GetInt("appRaterTriggers", 0);
        if ((triggers & ~previousTriggers) != 0)
        {
            PlayerPrefsWrapper.SetInt("appRaterTriggers", triggers);
            PlayerPrefsWrapper.Save();
            return true;
        }

        return false;
    }

    public void UpdateArenaWins(bool won)
    {
        if (won)
            ConsecutivesArenaWins++;
        else
            ConsecutivesArenaWins = 0;

        // Three wins in a row persist the flag; later losses reset the counter but never clear
        // arenaStreakDone.
        if (ConsecutivesArenaWins >= 3)
        {
            arenaStreakDone = true;
            PlayerPrefsWrapper.SetInt("arenaStreakDone", 1);
            PlayerPrefsWrapper.Save();
        }
    }

    public void SetInAppPurchaseBought()
    {
        inAppBought = true;
        PlayerPrefsWrapper.SetInt("inAppBought", 1);
        PlayerPrefsWrapper.Save();
    }

    public void OnPopupClose(GUI3DPopup popup, PopupResult popupResult)
    {
        if (popupResult == PopupResult.Yes)
        {
            hasToShowAppRater = false;
            PlayerPrefsWrapper.SetInt("hasToShowAppRater", 0);
            PlayerPrefsWrapper.Save();
            MonoBehaviorSingleton<GamePlatform>.Instance.OpenRateMyApp();
        }
        else if (popupResult == PopupResult.No)
        {
            hasToShowAppRater = false;
            PlayerPrefsWrapper.SetInt("hasToShowAppRater", 0);
            PlayerPrefsWrapper.Save();
            // After a No, a confirmation popup offers the support-contact screen, and its answer
            // goes to OnHelpshiftPopup.
            GUI3DPopupManager.Instance.ShowPopup("ConfirmationPopup",
                                                GUI3DLocalization.Instance.GetText("ConfirmationPopup", "OFFER_HELPSHIFT"),
                                                null,
                                                null,
                                                OnHelpshiftPopup);
        }
    }

    public void OnHelpshiftPopup(GUI3DPopup popup, PopupResult popupResult)
    {
        if (popupResult == PopupResult.Yes)
        {
            MonoBehaviorSingleton<HelpshiftSDK>.Instance.ShowContactSupport();
        }
    }

}
