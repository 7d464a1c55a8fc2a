using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Campaign entry button. It is hidden when the first single-player map for the chosen difficulty
/// is locked, and replaced by a download indicator until that map's bundle is present.
/// </summary>
public class CampaignButton : MonoBehaviour {

	public string campaignEntryId;
	public GUI3DText runeSetText;
	
	public Button button;

	/// <summary>Active when we are downloading</summary>
	public GameObject downloadingContainer;

	private System.Action<CampaignEntry> buttonCallback;

	/// <summary>The timer used to update the container (we check if it has finished downloading).</summary>
	private CounterTimer timer;

	/// <summary>While we're loading the asset bundle we don't want the user to touch the button so it can open the campaing before it's downloaded</summary>
	private bool hasToDownload;

	private string mapId = string.Empty;
	
	public void Awake() {
		button.onClick.AddListener(OnButtonClick);
	}

	/// <summary>Init the campaign button.</summary>
	/// <param name="callback">Callback.</param>
	public void Init(System.Action<CampaignEntry> callback) {
		// A null callback is allowed. Clicks then do nothing.
		buttonCallback = callback;
		CampaignEntry campaignEntry = MasterList<CampaignMasterList, CampaignEntry>.Instance.GetEntryById( campaignEntryId );
		// The rune set label is only set when the campaign has a rune set that resolves. Otherwise
		// the text is left as it was.
		if (campaignEntry != null && !string.IsNullOrEmpty(campaignEntry.RuneSetId)) {
			RuneSetEntry entry = MasterList<RuneSetMasterList, RuneSetEntry>.Instance.GetEntryById( campaignEntry.RuneSetId );
			if (entry != null) {
				runeSetText.SetTags(entry.GetName());
			}
		}

		// Init must run before downloads are polled. Update does nothing while timer is null.
		timer = new CounterTimer(1f);
	}

	/// <summary>Updates the campaign which the difficulty has been selected..</summary>
	/// <param name="difficulty">Selected difficulty.</param>
	public void UpdateUnlocked(SinglePlayerDifficulty difficulty) {
		if (string.IsNullOrEmpty(campaignEntryId)) {
			// An empty id hides the whole object, not just the button.
			gameObject.SetActive(false);
			return;
		}

		CampaignEntry entry = MasterList<CampaignMasterList, CampaignEntry>.Instance.GetEntryById(campaignEntryId);
		if (entry == null ) {
			Debug.LogError("Invalid campaing entry " + campaignEntryId + " in CampaignButton");
			gameObject.SetActive(false);
			return;
		}
		
		List<SinglePlayerEntry> singles = MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntriesByCampaignIdAndDifficulty(campaignEntryId, difficulty);
		if (singles != null && singles.Count > 0) {
			// Only the first entry's map decides the download state and the lock.
			mapId = singles[0].MapId;
			if (singles[0].Unlocked) {
				RefreshDownloading();
			} else {
				// When locked, both the button and the indicator are hidden.
				button.gameObject.SetActive(false);
				downloadingContainer.SetActive(false);
			}
		} else {
			Debug.LogError("Invalid entries for campaign " + campaignEntryId + " in campaign button" );
			// The indicator is left as it was on this path.
			button.gameObject.SetActive(false);
		}
	}

	private void OnButtonClick() {
		if (hasToDownload) return;
		if	(buttonCallback != null) {
			// The entry is looked up again on each click, so the callback gets the current master
			// list entry.
			buttonCallback(MasterList<CampaignMasterList, CampaignEntry>.Instance.GetEntryById(campaignEntryId));
		}
	}

	private void RefreshDownloading() {
		hasToDownload = MonoBehaviorSingleton<AssetBundlesManager>.Instance.HasToDownloadBundle(mapId);
		button.gameObject.SetActive(!hasToDownload);
		downloadingContainer.SetActive(hasToDownload);
	}

	public void Update() {
		if (hasToDownload && timer != null) {
			timer.Update(Time.unscaledDeltaTime);
            // Rechecks once a second while downloading. When the bundle is present, hasToDownload
            // clears and polling stops.
            if (timer.Finished) {
                timer.Reset();
				RefreshDownloading();
            }
		}
	}
}
