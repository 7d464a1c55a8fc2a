/*
 * Fills one row of the opponent list from a FindOpponentResultData. It shows the name, power
 * rating, honor points, rank and portrait, then the gold and honor points for defeating that
 * opponent. OnInit sets the labels and then calls UpdateRewards, which applies the same gold rule
 * as the find-opponent screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class FindOpponentResultButton : GUI3DScrollListItem<FindOpponentResultData> {
    public GUI3DText playerNameText;
    public GUI3DText playerPowerRatingText;
    public GUI3DText playerHonorPointsText;
    public GUI3DText playerLeaderboardPositionText;
    public Image playerPortraitImage;
    public GameObject wonGoldContainer;
    public GUI3DText wonGoldText;
    public GameObject wonHonorPointsContainer;
    public GUI3DText wonHonorPointsText;

    protected override void OnInit() {
        playerNameText.SetTags(dataItem.squad.Name);
        playerPowerRatingText.SetTags(dataItem.squad.GetPowerRating());
        playerHonorPointsText.SetTags(dataItem.honorPoints);
        // Leaderboard positions are zero-based, so position 0 is shown as 1 and any negative
        // position shows the UNKNOWN text.
        if (dataItem.leaderboardPosition >= 0) {
            playerLeaderboardPositionText.SetTags(dataItem.leaderboardPosition + 1);
        }
        else {
            playerLeaderboardPositionText.SetTags("UNKNOWN");
        }
        playerPortraitImage.sprite = MonoBehaviorSingleton<PlayerPortraitFactory>.Instance.GetIcon(dataItem.squad.PortraitId);

        UpdateRewards();
    }

    void UpdateRewards() {
        // Add bonus gold
        int gold = MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(dataItem.level).GoldOnDefeat;
        int bonusGold = 0;
        
        // Decrease reward if our PlayerData.HonorPoints is different from the opponent honor points.
        int multiplierMin = GameConstants.MultiplayerHonorPointsDifferenceToGold;
        // The bonus is a percentage of the honor point gap, truncated by integer division and
        // floored at zero, so a lower-rated opponent never reduces the base gold. Example with the
        // constant at 50: opponent 1200 and player 1000 give 200 * 50 / 100 = 100 bonus gold.
        bonusGold = (dataItem.honorPoints - GameData.Instance.PlayerData.HonorPoints)
            * multiplierMin / 100;
        if (bonusGold < 0)
        {
            bonusGold = 0;
        }

        int wonGold = gold + bonusGold;

        // Each reward block is hidden when its amount is not positive, though its text is still
        // set.
        wonGoldContainer.SetActive(wonGold > 0);
        wonGoldText.SetTags(wonGold);
        wonHonorPointsContainer.SetActive(dataItem.honorPointsDeltaOnDefeat > 0);
        wonHonorPointsText.SetTags(dataItem.honorPointsDeltaOnDefeat);
    }
}
