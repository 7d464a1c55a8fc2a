/*
 * Panel listing one campaign's battles for one difficulty. Picking a battle hides the panel and
 * moves to party selection, and remembers the campaign so the owning screen's Refresh can reopen
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour
{
	public LevelSelectorScrollList scrollList;
	public Button closeButton;
	public GUI3DText campaignName;
	public GUI3DTransition transition;

	private bool showAgainOnRefresh;
	private CampaignEntry campaign;
	private SinglePlayerDifficulty difficulty;

	public void Awake() {
		this.closeButton.onClick.AddListener(OnCloseButtonClick);
	}

	public void Show(CampaignEntry campaign, SinglePlayerDifficulty difficulty, bool showTransition = true) {
		this.campaign = campaign;
		this.difficulty = difficulty;

		this.gameObject.SetActive(true);

		this.scrollList.ResetScroll();
		// Fills the list with the battles for this campaign id and difficulty.
		this.scrollList.Init( MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntriesByCampaignIdAndDifficulty(campaign.Id, difficulty), OnSinglePlayerButtonClicked );

		this.campaignName.SetTags(campaign.Name);

		if(showTransition) {
			this.transition.StartIntroTransition();
		}

		this.showAgainOnRefresh = false;
	}

	public void Refresh() {
		if(this.showAgainOnRefresh) {
			this.Show(this.campaign, this.difficulty);
		}
	}

	public void Hide(bool executeTransition = true) {
		if(executeTransition) {
			this.transition.StartOutroTransition();
		} else {
			this.gameObject.SetActive(false);
		}

		this.showAgainOnRefresh = false;
	}

	/// <summary>
	/// Reads activeSelf, so after an outro transition it stays true until the object is
	/// deactivated; Hide(false) deactivates it at once.
	/// </summary>
	public bool IsVisible {
		get {
			return this.gameObject.activeSelf;
		}
	}

	private void OnCloseButtonClick() {
		this.Hide();
	}

	private void OnSinglePlayerButtonClicked(SinglePlayerEntry singlePlayer) {
		// Hide clears showAgainOnRefresh, so the flag has to be set after it.
		this.Hide();
		this.showAgainOnRefresh = true;

		GUI3DManager.Instance.ExecuteTransition("GoPartySelector", new BattleConfigurationParameters(singlePlayer));
	}
}
