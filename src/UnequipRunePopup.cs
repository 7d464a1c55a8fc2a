/*
 * Popup showing a rune's unequip price, passed in through UnequipRunePopupParameters.
 */
using UnityEngine;

public class UnequipRunePopupParameters : GUI3DPopupParameters
{
	public RuneData rune;
}

public class UnequipRunePopup : GUI3DPopup
{
	public GUI3DText costText;

	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{
		UnequipRunePopupParameters param = parameters as UnequipRunePopupParameters;
		// Parameters of any other type leave the text unchanged.
		if (param == null) return;
		this.costText.SetTags(param.rune.UnequipPrice);
	}
}
