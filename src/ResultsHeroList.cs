using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List used to show the heroes and their xp gained for the ResultScreen
/// </summary>
public class ResultsHeroList : GUI3DScrollListData<HeroProgressGUI, HeroData> {

    /// <summary>
    /// Animate each hero experience gain
    /// </summary>
    /// <param name="xpWon">Xp gain for each hero</param>
    public void Animate(UpdateBattleDataResultResponseWonHeroXp[] xpWon) {
        int itemsCount = GetItemsCount();
        for (int i = 0; i < itemsCount; ++i) {
            // Heroes with no entry in the list animate a gain of zero.
            int xpGained = 0;
            for (int j = 0; j < xpWon.Length; ++j) {
                if (xpWon[j].heroId == DataItems[i].Id) {
                    xpGained = xpWon[j].wonXp;
                }
            }
            Items[i].AnimateExperience(xpGained);
        }
    }

}
