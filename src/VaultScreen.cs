using UnityEngine;
using UnityEngine.UI;


public class VaultScreen : GUI3DScreenWithBackButton {

	/// <summary>The roll button.</summary>
	public Button rollButton;
	/// <summary>Active while we have a free roll.</summary>
	public GameObject rollFreeContainer;
	/// <summary>Active when we don't have a free roll.</summary>
	public GameObject rollCostContainer;
	/// <summary>The text with the cost of the rol.</summary>
	public GUI3DText rollCostText;

	/// <summary>The roll blocker container.</summary>
	public GameObject rollingBlocker;

	/// <summary>The Uuity 4.6 UI grid layout group.</summary>
	public GridLayoutGroup prizeButtonsGrid;

	public GameObject noVaultActiveContainer;

	/// <summary>
	/// The listener is added once in Awake, so re-showing the screen does not add duplicate roll
	/// handlers.
	/// </summary>
	protected override void OnAwake() {
		base.OnAwake();

		rollButton.onClick.AddListener(OnRollButtonClick);
	}

	protected override void OnGui3DInit() {
		Refresh();
		// Each init starts with the roll blocker hidden, so an interrupted roll cannot leave input
		// blocked.
		rollingBlocker.gameObject.SetActive(false);
	}

	/// <summary>Refresh the screen contents.</summary>
	private void Refresh() {

	}
	
	/// <summary>Raised when the roll button has been clicked.</summary>
	private void OnRollButtonClick() {

	}

	private void OnRollResponse(bool res, VaultPrizeResult prize) {

	}

	public void OnDisable() {
	}
}
