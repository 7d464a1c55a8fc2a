/*
 * Shows a list of prizes one screen at a time. ShowPrizes expands rune and hero prizes into one
 * entry per rune or hero, stores the completion callback, and starts ShowNextPrize. Each detail
 * screen's close callback calls ShowNextPrize again, which hides the reward screen and shows the
 * next entry, or calls the completion callback once the index passes the end. Update clears the
 * in-progress flag when GameServer reports an error.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShowPrizesManager : MonoBehaviorSingleton<ShowPrizesManager>
{
    /// <summary>
    /// Flattened queue built by ShowPrizes; showingPrizeIndex points at the next entry to show.
    /// </summary>
    List<PrizeData> prizesToShow = new List<PrizeData>();
    int showingPrizeIndex = 0;
    System.Action onShowPrizesComplete = null;

    bool showPrizesInProgress = false;
    public bool IsShowPrizesInProgress {
        get {
            return showPrizesInProgress;
        }
    }

    protected override void Initialize ()
    {
        base.Initialize();
    }

    public void ShowPrizes(List<PrizeData> prizes, System.Action onShowPrizesComplete) {
        // Check if prizes is empty
        if (prizes == null || prizes.Count == 0) {
            // On null or empty input the callback runs at once and the in-progress flag is left as
            // it was.
            if (onShowPrizesComplete != null) {
                onShowPrizesComplete();
            }
            return;
        }

        // A new call while prizes are showing replaces the stored callback and restarts the queue,
        // so the earlier callback is never called.
        this.onShowPrizesComplete = onShowPrizesComplete;
        showPrizesInProgress = true;

        // Create a entry for each prize
        prizesToShow.Clear();
        showingPrizeIndex = 0;
        for (int i = 0; i < prizes.Count; ++i) {
            PrizeData prize = prizes[i];

            // For example, one rune prize holding three runes becomes three entries, each with
            // Amount 1, the same PrizeId and type, and a one-element RunePrizes array.
            if (prize.PrizeType == PrizeType.Rune) {
                // Add a prize for each rune
                for (int j = 0; j < prize.RunePrizes.Length; ++j) {
                    PrizeData runePrize = new PrizeData();
                    runePrize.Amount = 1;
                    runePrize.PrizeId = prize.PrizeId;
                    runePrize.PrizeType = prize.PrizeType;
                    runePrize.RunePrizes = new RuneData[1];
                    runePrize.RunePrizes[0] = prize.RunePrizes[j];

                    prizesToShow.Add(runePrize);
                }
            }
            else if (prize.PrizeType == PrizeType.Hero) {
                // Add a prize for each hero
                for (int j = 0; j < prize.HeroPrizes.Length; ++j) {
                    PrizeData heroPrize = new PrizeData();
                    heroPrize.Amount = 1;
                    heroPrize.PrizeId = prize.PrizeId;
                    heroPrize.PrizeType = prize.PrizeType;
                    heroPrize.HeroPrizes = new HeroPrizeData[1];
                    heroPrize.HeroPrizes[0] = prize.HeroPrizes[j];

                    prizesToShow.Add(heroPrize);
                }
            }
            else {
                // Other prize types are queued as the same object.
                prizesToShow.Add(prize);
            }
        }

        ShowNextPrize();
    }
	
    void ShowNextPrize ()
    {
        RewardScreen.Hide();
        

        if (showingPrizeIndex >= prizesToShow.Count) {
            showPrizesInProgress = false;
            
            // If we reached our prize count finish
            if (onShowPrizesComplete != null) {
                // The callback is cleared before it runs, so it can start a new ShowPrizes without
                // that call's callback being wiped or the old one running twice.
                System.Action action = onShowPrizesComplete;

                onShowPrizesComplete = null;
                action();
            }

            return;
        }

        PrizeData prize = prizesToShow[showingPrizeIndex];
        // The index moves on before the screen opens, so its close callback continues with the
        // following entry.
        showingPrizeIndex++;

        RewardScreen.Show(() => ShowPrize(prize), true);
    }

    void ShowPrize(PrizeData prizeToShow)
    {
        GenericDataScreenParameters parameters = new GenericDataScreenParameters();
        parameters.mode = GenericDataScreenMode.Default;
        parameters.prize = prizeToShow;
        // Closing the detail screen chains to the next prize.
        parameters.onCloseCallback = () => ShowNextPrize();

        switch (prizeToShow.PrizeType) {
            case PrizeType.Rune:
                // Index 0 is always filled here because ShowPrizes gives each rune and hero entry
                // a one-element array.
                parameters.rune = prizeToShow.RunePrizes[0];
                GenericRuneDataScreen.Show(parameters);
                break;
            case PrizeType.Hero:
                // A HeroData is built from the prize fields only to fill the screen parameters.
                HeroData heroData = new HeroData(-1);
                HeroPrizeData heroPrize = prizeToShow.HeroPrizes[0];
                heroData.SetAvatarId(heroPrize.AvatarId);
                heroData.SetLevel(heroPrize.Level);
                heroData.SetQuality(heroPrize.Quality);
                heroData.SetShiny(heroPrize.Shiny);
                heroData.SetPersonality(heroPrize.Personality);
                parameters.hero = heroData;
                GenericHeroDataScreen.Show(parameters);
                break;
            default:
                parameters.prize = prizeToShow;
                GenericPrizeDataScreen.Show(parameters);
                break;
        }
    }

    public void HideRewardsScreen() {
        RewardScreen.Hide();
    }

    //----------------------------------------------------------------------
    void Update() {
        // In case there is an error while showing prizes, hide the rest
        if (showPrizesInProgress && MonoBehaviorSingleton<GameServer>.Instance.Error) {
            // Only the flag is cleared; the queue, index and completion callback stay as they are.
            showPrizesInProgress = false;
        }
    }
}
