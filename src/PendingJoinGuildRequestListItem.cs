/*
 * One row in the list of join requests, showing the player's name, power rating, message and
 * portrait, with accept and reject buttons. The three-argument Init stores both callbacks and
 * passes null as the row's own click callback, so only these two buttons report actions.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PendingJoinGuildRequestListItem : GUI3DScrollListItem<PendingJoinGuildRequestData>
{
    public GUI3DText nameText;
    public GUI3DText powerRatingText;
    public GUI3DText messageText;
    public Image portraitImage;
    public Button acceptButton;
    public Button rejectButton;

	Action<PendingJoinGuildRequestData> onAcceptClicked;
	Action<PendingJoinGuildRequestData> onRejectClicked;

	public override void Awake ()
    {
        base.Awake();
        acceptButton.onClick.AddListener(OnAcceptButtonClicked);
        rejectButton.onClick.AddListener(OnRejectButtonClicked);
    }

	public void Init (PendingJoinGuildRequestData dataItem, Action<PendingJoinGuildRequestData> onAcceptClicked, Action<PendingJoinGuildRequestData> onRejectClicked)
	{
		this.onAcceptClicked = onAcceptClicked;
		this.onRejectClicked = onRejectClicked;
		// No base click callback is given, so clicking the row itself reports nothing.
		Init(dataItem, null);
	}

	protected override void OnInit ()
    {
        nameText.SetTags(dataItem.playerName);
        powerRatingText.SetTags(dataItem.playerPowerRating);
        messageText.SetTags(dataItem.message);
        PlayerPortraitEntry playerPortraitEntry = MasterList<PlayerPortraitsMasterList, PlayerPortraitEntry>.Instance.GetEntryById(dataItem.playerPortraitId);
        // The portrait is set only when the portrait id is found in the master list.
        if (playerPortraitEntry != null)
        {
            portraitImage.sprite = MonoBehaviorSingleton<PlayerPortraitFactory>.Instance.GetIcon(playerPortraitEntry.Icon);
        }
    }

    void OnAcceptButtonClicked()
    {
		onAcceptClicked(dataItem);
    }

    void OnRejectButtonClicked()
    {
		onRejectClicked(dataItem);
    }
}
