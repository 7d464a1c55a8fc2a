/*
 * Shows the special-dungeon button only when that feature is enabled. While the dungeon asset
 * bundle still needs downloading, a downloading indicator replaces the button and clicks are
 * ignored. Update re-checks the bundle each time the one-second timer runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonButton : MonoBehaviour
{
	private const string mapId = "dungeon";

	public Button button;
	public GameObject downloadingContainer;
	private bool hasToDownload = false;
	private CounterTimer timer = new CounterTimer(1.0f);

	public void Awake() {
		this.button.onClick.AddListener(this.OnButtonClick);
	}

	public void Init() {
		// When the feature is disabled, hasToDownload stays false, so Update never polls.
		if(GameData.Instance.PlayerData.IsSpecialDungeonEnabled) {
			this.RefreshDownloading();
		} else {
			button.gameObject.SetActive(false);
		}
	}

	private void OnButtonClick() {
		if(hasToDownload) {
			return;
		}

		GUI3DManager.Instance.ExecuteTransition("GoSpecialDungeons");
	}

	private void RefreshDownloading() {
		hasToDownload = AssetBundlesManager.Instance.HasToDownloadBundle(mapId);
		button.gameObject.SetActive(!hasToDownload);
		this.downloadingContainer.SetActive(hasToDownload);
	}

	public void Update() {
		if(hasToDownload && this.timer != null) {
			this.timer.Update(Time.unscaledDeltaTime);
			if(this.timer.Finished) {
				this.timer.Reset();
				this.RefreshDownloading();
			}
		}
	}
}
