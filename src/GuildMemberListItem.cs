/*
 * Shows one guild member as a row in a scroll list and passes chat clicks back to whoever set up
 * the list. The list calls the three-argument Init, which stores the chat callback before the base
 * Init runs, so the callback is in place when OnInit fills the texts. The chat button is shown
 * only when the local player is in a guild and the row belongs to someone else.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GuildMemberListItem : GUI3DScrollListItem<GuildMemberData>
{
	public GUI3DText nameText;
	public GUI3DText typeText;
	public GUI3DText positionText;
	public GUI3DText powerRatingText;
	public GUI3DText heroesSharedText;
	public GUI3DText heroesReceivedText;
	public Button chatButton;

	Action<GuildMemberData> onChatClicked;

	public override void Awake ()
	{
		base.Awake ();

		// The listener is added once, in Awake, so a row reused from a pool keeps that one
		// listener and only the stored callback changes between uses.
		chatButton.onClick.AddListener(OnChatButtonClick);
	}

	public void Init (GuildMemberData dataItem, Action<GuildMemberData> onClicked, Action<GuildMemberData> onChatClicked)
	{
		this.onChatClicked = onChatClicked;
		Init (dataItem, onClicked);
	}

	protected override void OnInit ()
	{
		nameText.SetTags(dataItem.Name);
		typeText.SetTags(dataItem.MemberType.ToString());
		// Position is shown one higher than stored, so a stored 0 appears as 1.
		positionText.SetTags(dataItem.Position + 1);
		powerRatingText.SetTags(dataItem.PowerRating);	
		heroesSharedText.SetTags(dataItem.HeroesShared);
		heroesReceivedText.SetTags(dataItem.HeroesReceived);

		// This hides the chat button on the player's own row, and on every row when the player has
		// no guild.
		if(GameData.Instance.PlayerData.GuildData != null && dataItem.PlayerId != GameData.Instance.PlayerData.PlayerId)
		{
			chatButton.gameObject.SetActive(true);
		}
		else
		{
			chatButton.gameObject.SetActive(false);
		}
	}

	void OnChatButtonClick()
	{
		if(onChatClicked != null)
			onChatClicked(dataItem);
	}
}
