/*
 * Shows one entry of the player's PvP battle history as a scroll list row, always describing the
 * other participant with a victory or defeat marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpBattleHistoryGUI : GUI3DScrollListItem<MultiplayerBattleData> {
    public GUI3DText enemyPlayerNameText;
    public GUI3DText enemyPlayerLevelText;
    public GUI3DText enemyPlayerHonorPointsText;
    public Image enemyPortraitImage;

    public GameObject victoryContainer;
    public GameObject defeatContainer;
    public GameObject defeatWithRevengeContainer;

    public Button revengeButton;

    public override void Awake() {
        base.Awake();

        revengeButton.onClick.AddListener(OnRevengeButtonClick);
    }

    protected override void OnInit() {
        // When the local player is recorded as the enemy squad, the row shows the player squad
        // instead and reads the result the other way round: victoryContainer is on when the result
        // is not PlayerWon.
        if (dataItem.enemySquadData.PlayerId == GameData.Instance.PlayerData.PlayerId) {
            enemyPlayerNameText.SetTags(dataItem.playerSquadData.Name);
            // Stored levels are shown plus one, so a stored 9 displays as 10.
            enemyPlayerLevelText.SetTags(dataItem.playerLevel + 1);
            enemyPlayerHonorPointsText.SetTags(dataItem.playerHonorPoints);
            enemyPortraitImage.sprite = PlayerPortraitFactory.Instance.GetIcon(dataItem.playerSquadData.PortraitId);
            victoryContainer.SetActive(dataItem.result.result != BattleResultDataType.PlayerWon);
            defeatWithRevengeContainer.SetActive(false);
            defeatContainer.SetActive(dataItem.result.result == BattleResultDataType.PlayerWon);
        } else {
            enemyPlayerNameText.SetTags(dataItem.EnemySquadData.Name);
            enemyPlayerLevelText.SetTags(dataItem.enemyLevel + 1);
            enemyPlayerHonorPointsText.SetTags(dataItem.enemyHonorPoints);
            enemyPortraitImage.sprite = PlayerPortraitFactory.Instance.GetIcon(dataItem.EnemySquadData.PortraitId);
            victoryContainer.SetActive(dataItem.result.result == BattleResultDataType.PlayerWon);
            defeatContainer.SetActive(dataItem.result.result != BattleResultDataType.PlayerWon);
            defeatWithRevengeContainer.SetActive(false);
            revengeButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hands this row's battle data to the list's click callback, if one is set.
    /// </summary>
    void OnRevengeButtonClick() {
        if (onClicked != null)
            onClicked(dataItem);
    }
}
