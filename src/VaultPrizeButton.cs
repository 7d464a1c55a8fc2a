using UnityEngine;

public class VaultPrizeButton : MonoBehaviour {

	/// <summary>The description label.</summary>
	public GUI3DText prizeDescription;
	
	/// <summary>The callback to be executed when the button is clicked.</summary>
	private System.Action<PrizeData> onButtonClick;

	private VaultPrizeData prizeData;

	/// <summary>Init this instance.</summary>
	/// <param name="prizeData">The VaultPrizeData object.</param>
	public void Init(VaultPrizeData prizeData) {
		this.prizeData = prizeData;
		// The text is refreshed before Refresh sets the tags for the new prize.
		prizeDescription.RefreshText();
		Refresh();
	}
	
	/// <summary>Refresh this instance.</summary>
	public void Refresh() {
		string prizeName = string.Empty;
		// A prize id, when present, is shown after its type, e.g. "Type: id". Otherwise only the
		// type is shown.
		if (!string.IsNullOrEmpty(prizeData.ServerPrize.PrizeId)) {
			prizeName += prizeData.ServerPrize.PrizeType + ": " + prizeData.ServerPrize.PrizeId;
		} else {
			prizeName += prizeData.ServerPrize.PrizeType.ToString();
		}

		// The amount line appears only for more than one, so a single prize shows no "x1".
		if (prizeData.ServerPrize.PrizeAmount > 1) {
			prizeName += "\nx" + prizeData.ServerPrize.PrizeAmount;
		}
		
        prizeDescription.SetTags(prizeName);
	}
}
