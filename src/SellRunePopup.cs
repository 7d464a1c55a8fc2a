/*
 * Confirmation popup for selling runes, showing how many are sold and their total sell price. Show
 * wraps the list in parameters and opens the popup by GUI_NAME. The close handler receives the
 * result, which RuneSellTab checks for Yes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SellRunePopupParameters : GUI3DPopupParameters
{
	public List<RuneData> runesToSell;
}

public class SellRunePopup : GUI3DPopup
{
	public GUI3DText descriptionText;
	public GUI3DText goldText;

	public static string GUI_NAME = "SellRunePopup";

	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{
		var parameterObj = (SellRunePopupParameters)parameters;
		int sum = 0;
		// Gives the same sum that RuneSellTab shows: prices of 100 and 250 give 350, and a count
		// of 2 goes to the description alongside it.
		for (int i = 0; i < parameterObj.runesToSell.Count; i++)
		{
			sum += parameterObj.runesToSell[i].SellPrice;
		}

		this.descriptionText.SetTags(parameterObj.runesToSell.Count, sum);
		this.goldText.SetTags(sum);
	}

	public static void Show(List<RuneData> runesToSell, OnPopupCloseHandler onPopupCloseHandler)
	{
		var parameters = new SellRunePopupParameters();
		// The caller's list is assigned without being copied here, so the popup reads the
		// runesToSell list itself.
		parameters.runesToSell = runesToSell;

		GUI3DPopupManager.Instance.ShowPopup(GUI_NAME, onPopupCloseHandler, parameters);
	}
}
