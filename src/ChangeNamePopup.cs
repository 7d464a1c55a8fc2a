/*
 * Lets the player rename their squad, paying with either one change-name token or gems. Every
 * frame, Update compares the input field with the stored squad name and enables the buttons only
 * when the two differ. A click opens a confirmation popup, and its Yes callback sends the rename
 * request to the server and closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChangeNamePopup : GUI3DPopup 
{
	public static string GUI_NAME = "ChangeNamePopup";

	public InputField nameField;
	public Button useButton;
	public Button buyButton;

	public GUI3DText tokensAmountText;
	public GUI3DText gemsCostText;

	protected override void OnAwake()
	{
		useButton.onClick.AddListener(OnUseButton);
		buyButton.onClick.AddListener(OnBuyButton);
	}

	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{
		tokensAmountText.SetTags(GameData.Instance.PlayerData.Inventory.GetResourcesAmount("changeNameToken"));
		gemsCostText.SetTags(GameConstants.changeNameGemsCost);

		nameField.text = GameData.Instance.PlayerData.SquadData.Name;
	}

	public void Update()
	{
		// An unchanged name disables both buttons and shows the field's text dimmed and italic.
		bool noNameChange = nameField.text == GameData.Instance.PlayerData.SquadData.Name;

		// The token path also needs at least one token in the inventory; the gem price is checked
		// only on click, in OnBuyButton.
		useButton.interactable = GameData.Instance.PlayerData.Inventory.HasResources("changeNameToken", 1) && !noNameChange;
		buyButton.interactable = !noNameChange;

		Color color = nameField.textComponent.color;
		// Alpha is 0.5 while the name matches the current one and full opacity once it has been
		// edited.
		color.a = noNameChange? 0.5f : 1f;
		nameField.textComponent.fontStyle = noNameChange ? FontStyle.Italic : FontStyle.Normal;
		nameField.textComponent.color = color;
	}

	private void OnUseButton()
	{
		string confirmMessage = GUI3DLocalization.Instance.GetText("ConfirmationPopup", "CHANGE_NAME");
		confirmMessage = confirmMessage.Replace("{newName}", nameField.text);
		GUI3DPopupManager.Instance.ShowPopup("ConfirmationPopup", confirmMessage, null, null, ConfirmChangeNameWithToken);
	}

	private void OnBuyButton()
	{
		// A failed price check opens the gem purchase popup instead of the confirmation, so no
		// rename is sent.
		if(!GameData.Instance.PlayerData.ValidatePrice(new PriceData(0, GameConstants.changeNameGemsCost)))
		{
			GetCurrencyPopup.ShowForGems();
		}
		else
		{
			string confirmMessage = GUI3DLocalization.Instance.GetText("ConfirmationPopup", "CHANGE_NAME");
			confirmMessage = confirmMessage.Replace("{newName}", nameField.text);
			GUI3DPopupManager.Instance.ShowPopup("ConfirmationPopup", confirmMessage, null, null, ConfirmChangeNameWithGems);
		}
	}

	private void ConfirmChangeNameWithGems(GUI3DPopup popup, PopupResult res)
	{
		if(res == PopupResult.Yes)
		{
			ChangeName(true);
			// The popup closes right after the request is sent, without waiting for the server's
			// reply.
			Close(PopupResult.Yes, false);
		}
	}

	private void ConfirmChangeNameWithToken(GUI3DPopup popup, PopupResult res)
	{
		if(res == PopupResult.Yes)
		{
			ChangeName(false);
			Close(PopupResult.Yes, false);
		}
	}

	private void ChangeName(bool useGems)
	{
		GameServer.Instance.ChangeSquadName(nameField.text, useGems);
	}
}
