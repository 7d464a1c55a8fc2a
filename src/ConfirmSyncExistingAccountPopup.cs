/*
 * Shows a confirmation popup with the name and level of an existing account the player may switch
 * to. The static Show picks one of two popup ids by whether this is the first or second
 * confirmation, and OnPopupInit reads the passed account data into whichever text fields are
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmSyncExistingAccountPopupParameters : GUI3DPopupParameters
{
	public ValidateSyncAccountResponseData existingAccountData;
}

public class ConfirmSyncExistingAccountPopup : GUI3DPopup
{
	public GUI3DText playerNameText;
	public GUI3DText playerLevelText;

	ValidateSyncAccountResponseData existingAccountData;

	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{
		existingAccountData = ((ConfirmSyncExistingAccountPopupParameters)parameters).existingAccountData;

		if (playerNameText)
		{
			playerNameText.SetTags(existingAccountData.playerName);
		}
		if (playerLevelText)
		{
			// The level is shown one higher than the stored value, so a stored 0 displays as 1.
			playerLevelText.SetTags(existingAccountData.playerLevel + 1);
		}
	}

	public static GUI3DPopup Show(bool firstConfirmation, ValidateSyncAccountResponseData syncToAccountData, GUI3DPopup.OnPopupCloseHandler onClose)
	{
		return GUI3DPopupManager.Instance.ShowPopup((firstConfirmation ? "ConfirmSwitchExistingAccountFirst" : "ConfirmSwitchExistingAccountSecond"), onClose, new ConfirmSyncExistingAccountPopupParameters { existingAccountData = syncToAccountData });
	}
}
