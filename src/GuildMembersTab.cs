/*
 * Guild tab that lists the guild's members, keeps an online-member count up to date and lets the
 * guild owner kick members. Clicking another member's row selects that member; the owner then gets
 * an action panel placed over the row, and anyone else goes straight to the profile handler. A
 * kick runs as a confirm popup, then a server call behind a waiting blocker, then a rebuild of the
 * list on success. While the call is pending, waitingServer makes the kick and profile buttons do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildMembersTab : GuildScreenTab
{
	public GUI3DText onlineMembersText;
	public GuildMemberScrollList guildMembersScrollList;
	public RectTransform actionsContainer;
	public Button kickButton;
	public Button profileButton;
	public Button hideActionsButton;


	GuildMemberData selectedGuildMember;
	bool waitingServer;
	/// <summary>
	/// This holds the real time, in seconds since startup, at which the online count is next
	/// refreshed.
	/// </summary>
	float nextUpdateTime;

	protected override void OnAwake ()
	{
		kickButton.onClick.AddListener(OnKickButtonClick);
		profileButton.onClick.AddListener(OnProfileButtonClick);
		hideActionsButton.onClick.AddListener(OnHideActionsButtonClick);
	}

	protected override void OnShow()
	{
		guildMembersScrollList.Init(GameData.Instance.PlayerData.GuildData.Members, OnGuildMemberClicked, OnGuildMemberChatClicked);

		UpdateOnlineMembers();

		hideActionsButton.gameObject.SetActive(true);
		actionsContainer.gameObject.SetActive(false);
	}

	void OnGuildMemberClicked(GuildMemberData guildMember)
	{
		var playerData = GameData.Instance.PlayerData;
		GuildData guildData = playerData.GuildData;
		// Clicks on the player's own row, or made when the player has no guild, are ignored.
		if(guildData != null && guildMember.PlayerId != playerData.PlayerId)
		{
			selectedGuildMember = guildMember;
			if(guildData.IsOwner(playerData.PlayerId))
			{
				var guildMemberListItem = guildMembersScrollList.GetItemFromDataItem(guildMember);
				// The row's world position goes to screen space through its canvas camera and then
				// into the local space of the panel's parent. This lets anchoredPosition place the
				// panel over the clicked row.
				var canvasCamera = MonoBehaviorSingleton<GUI3DManager>.Instance.GetParentCanvasCamera(guildMemberListItem.gameObject);
				var wp = guildMemberListItem.transform.position;
				var guiPos = (Vector2)canvasCamera.WorldToScreenPoint(wp);
				Vector2 localpoint;
				if(RectTransformUtility.ScreenPointToLocalPointInRectangle(actionsContainer.transform.parent.GetComponent<RectTransform>(), guiPos,
				                                                           canvasCamera, out localpoint))
				{
					actionsContainer.gameObject.SetActive(true);
					actionsContainer.anchoredPosition = new Vector2(localpoint.x, localpoint.y);
				}
			}
			else
			{
				OnProfileButtonClick();
			}
		}
	}

	void OnGuildMemberChatClicked(GuildMemberData guildMember)
	{
		GUI3DScreenSingleton<CommunicationsScreen>.Instance.ShowPrivateChat(guildMember.PlayerId, guildMember.Name, guildMember.PortraitId);
	}

	void OnKickButtonClick()
	{
		if(waitingServer)
			return;

		actionsContainer.gameObject.SetActive(false);

		// The member's name goes to the popup, and the answer arrives in OnKickPopupClosed.
		GUI3DPopupManager.Instance.ShowPopup("KickGuildMemberPopup", selectedGuildMember.Name, null, null, OnKickPopupClosed);
	}

	void OnKickPopupClosed(GUI3DPopup popup, PopupResult result)
	{
		if(result == PopupResult.Yes)
		{
			waitingServer = true;
			guildScreen.ShowWaitingBlocker();
			// The member chosen in OnGuildMemberClicked is the one kicked. The blocker and the
			// flag stay set until OnKickFromGuildComplete runs.
			MonoBehaviorSingleton<GameServer>.Instance.KickFromGuild(selectedGuildMember.PlayerId, OnKickFromGuildComplete);
		}
	}

	void OnKickFromGuildComplete(bool res)
	{
		waitingServer = false;
		guildScreen.HideWaitingBlocker();

		// The list is rebuilt from local guild data only on success; on failure the rows stay as
		// they were.
		if(res)
			guildMembersScrollList.Init(GameData.Instance.PlayerData.GuildData.Members, OnGuildMemberClicked, OnGuildMemberChatClicked);
	}

	void OnProfileButtonClick()
	{
		if(waitingServer)
			return;
		actionsContainer.gameObject.SetActive(false);
	}

	void OnHideActionsButtonClick()
	{
		actionsContainer.gameObject.SetActive(false);
	}

	public void Update()
	{
		if(Time.realtimeSinceStartup > nextUpdateTime)
			UpdateOnlineMembers();
	}

	void UpdateOnlineMembers()
	{
		// The count of online guild users is capped at the member count, so the text never shows
		// more members online than there are in the guild.
		int onlineQuantity = Mathf.Min(MonoBehaviorSingleton<ChatClient>.Instance.GuildUsersOnlineIds.Count, GameData.Instance.PlayerData.GuildData.Members.Count);
		onlineMembersText.SetTags(onlineQuantity, GameData.Instance.PlayerData.GuildData.Members.Count);
		// With this 2-second gap, Update refreshes the count about every two real-time seconds,
		// whatever the time scale.
		nextUpdateTime = Time.realtimeSinceStartup + 2;
	}
}
