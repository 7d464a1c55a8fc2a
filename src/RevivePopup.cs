using UnityEngine;
using UnityEngine.UI;

public class RevivePopup : GUI3DPopup {

    private const string LAYOUT_NORMAL = "Normal";
    private const string LAYOUT_AD = "Ad";

    public GUI3DLayout layout;
    public GUI3DText reviveCostText;
    public Button reviveGemsButton;
    public Button reviveAdButton;

    private BattleUserEventReviveType reviveType;

    /// <summary>
    /// Read by whoever handles the popup result, to tell a gem revive from an ad revive.
    /// </summary>
    public BattleUserEventReviveType ReviveType {
        get { return reviveType; }
    }

    protected override void OnAwake() {
        reviveGemsButton.onClick.AddListener(OnReviveGemsClick);
        reviveAdButton.onClick.AddListener(OnReviveAdClick);
    }

    protected override void OnPopupInit(GUI3DPopupParameters parameters) {
        reviveCostText.SetTags(GameConstants.ReviveCostGems);
        int serverTimeNow = GameServer.Instance.GetServerTimeNow();
        
        // The price is gems only, so the gem button is enabled only if the player can pay that
        // many gems.
        reviveGemsButton.interactable = GameData.Instance.PlayerData.ValidatePrice(new PriceData(0, GameConstants.ReviveCostGems));
        // The ad layout is used only when a rewarded video is ready and both the general and
        // revive ad allowances are unused for now.
        if (MonoBehaviorSingleton<AdNetworkManager>.Instance.RewardVideoAvailable &&
            MonoBehaviorSingleton<AdNetworkManager>.Instance.Available && GameData.Instance.PlayerData.AdNetworkData.CanUseReward(serverTimeNow) &&
            GameData.Instance.PlayerData.AdNetworkData.freeRevive.CanUse(serverTimeNow)) {
            layout.LoadFromLayout(LAYOUT_AD);
            reviveAdButton.interactable = true;
        }
        else {
            layout.LoadFromLayout(LAYOUT_NORMAL);
            reviveAdButton.interactable = false;
        }
    }

    /// <summary>
    /// Called when the player touchs the Revive button. 
    /// </summary>
    private void OnReviveGemsClick() {
        reviveType = BattleUserEventReviveType.ReviveNormal;
        Close(PopupResult.Yes, false);
    }

    /// <summary>
    /// Called when the player touchs the OnReviveAdClick button. 
    /// </summary>
    private void OnReviveAdClick() {
        // Disabled while the video plays so a second ad cannot be started; it is enabled again
        // whatever the result.
        reviveAdButton.interactable = false;
        MonoBehaviorSingleton<AdNetworkManager>.Instance.ShowVideoReward(OnAdClosed);
    }

    /// <summary>
    /// Called when the video has been finished and if it has been successful
    /// the revive is granted. 
    /// </summary>
    /// <param name="res">True if the video was watched successfully</param>
    private void OnAdClosed(bool res) {
        reviveAdButton.interactable = true;
        // A skipped or failed video leaves the popup open so the player can still pay with gems.
        if (res) {
            reviveType = BattleUserEventReviveType.ReviveAd;
            Close(PopupResult.Yes, false);
        }
    }
}
