/*
 * Hides the arena button unless multiplayer is enabled. Otherwise, after Init, the button gives
 * way to the downloading container while the arena map bundle still has to download. Update then
 * rechecks once per second of unscaled time until no download remains.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaButton : MonoBehaviour {

	private const string mapId = "arena";

	public Button button;

	public GameObject downloadingContainer;
	private bool hasToDownload;
	
	private CounterTimer timer = new CounterTimer(1f);

	public void Awake() {
		button.onClick.AddListener(OnButtonClick);
	}

	public void Init() {
		if (GameData.Instance.PlayerData.IsMultiplayerEnabled) {
			RefreshDownloading();
		} else {
			button.gameObject.SetActive(false);
		}
	}

	private void OnButtonClick() {
		// Clicks made while the bundle is pending are dropped, so the arena transition waits for
		// the download.
		if (hasToDownload) return;
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoPvpArena", null, false, null);
	}

	private void RefreshDownloading() {
		hasToDownload = MonoBehaviorSingleton<AssetBundlesManager>.Instance.HasToDownloadBundle(mapId);
		button.gameObject.SetActive(!hasToDownload);
		downloadingContainer.SetActive(hasToDownload);
	}

	public void Update() {
		if (hasToDownload && timer != null) {
			timer.Update(Time.unscaledDeltaTime);
            if (timer.Finished) {
                timer.Reset();
				RefreshDownloading();
            }
		}
	}
}
