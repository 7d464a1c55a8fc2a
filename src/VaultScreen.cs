using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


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

	/// <summary>The vault shown: the first active one, or null.</summary>
	private VaultData vault;

	/// <summary>Refresh the screen contents.</summary>
	private void Refresh() {
		int serverTime = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		vault = GameData.Instance.ActiveVaults == null ? null : System.Array.Find(GameData.Instance.ActiveVaults, x => x.IsActive(serverTime));
		bool freeRoll = GameData.Instance.PlayerData.VaultProgress.GetFreeRollCount() > 0;

		noVaultActiveContainer.SetActive(vault == null);
		rollFreeContainer.SetActive(vault != null && freeRoll);
		rollCostContainer.SetActive(vault != null && !freeRoll);
		if (vault != null) {
			rollCostText.SetTags(vault.RollCostGold > 0 ? vault.RollCostGold : vault.RollCostGems);
		}
		TutorialButton.SetButtonInteractable(rollButton, vault != null && vault.CanBeUsed(serverTime));

		// One prize button of the grid for each prize of the vault's sets; spare buttons are hidden.
		List<VaultPrizeData> prizes = new List<VaultPrizeData>();
		if (vault != null) {
			foreach (VaultSetData set in vault.Sets) {
				prizes.AddRange(set.Prizes);
			}
		}
		VaultPrizeButton[] prizeButtons = prizeButtonsGrid.GetComponentsInChildren<VaultPrizeButton>(true);
		for (int i = 0; i < prizeButtons.Length; i++) {
			prizeButtons[i].gameObject.SetActive(i < prizes.Count);
			if (i < prizes.Count) {
				prizeButtons[i].Init(prizes[i]);
			}
		}
	}
	
	/// <summary>Raised when the roll button has been clicked.</summary>
	private void OnRollButtonClick() {
		int serverTime = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		if (vault == null || !vault.CanBeUsed(serverTime)) {
			return;
		}

		// The day's free rolls go first; a paid roll needs its price.
		bool freeRoll = GameData.Instance.PlayerData.VaultProgress.GetFreeRollCount() > 0;
		if (!GameData.Instance.PlayerData.CanRollVault(new PriceData(vault.RollCostGold, vault.RollCostGems), freeRoll)) {
			if (vault.RollCostGems > 0) {
				GetCurrencyPopup.ShowForGems();
			} else {
				GetCurrencyPopup.ShowForGold();
			}
			return;
		}

		rollingBlocker.SetActive(true);
		MonoBehaviorSingleton<GameServer>.Instance.RollVault(vault, freeRoll, serverTime, OnRollResponse);
	}

	private void OnRollResponse(bool res, VaultPrizeResult prize) {
		rollingBlocker.SetActive(false);
		Refresh();
		if (res && prize != null) {
			MonoBehaviorSingleton<ShowPrizesManager>.Instance.ShowPrizes(new List<PrizeData>(prize.rollPrizesPerSet), null);
		}
	}

	public void OnDisable() {
	}
}
