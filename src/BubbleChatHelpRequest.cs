/*
 * Chat bubble for a guild help request, using messageId as the request id in the local player's
 * guild data. When the request has been answered, OnShow adds a summary of who helped whom and
 * with which hero. Otherwise it shows a help button, enabled only if the request exists, its
 * requester is still a guild member, and the local player may answer it now. OnRefreshTime
 * re-checks the request on every time refresh and can disable that button. Clicking the button
 * hands the bubble's player id to the container.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class BubbleChatHelpRequest : BubbleChat
{
	public Button helpButton;
	public GameObject helpButtonContainer;
	public GameObject helpFriendContainer;
	public GUI3DText helpFriendText;
	public HeroGUIContainer helpFriendHeroContainer;

	private HeroGUI helpFriendHeroGUI;

	public override void Awake()
	{
		base.Awake();
		helpButton.onClick.AddListener(OnHelpButtonClick);
	}

	protected override void OnShow()
	{
		base.OnShow();

		// Without guild data the request counts as missing, which leads to the help-button branch.
		GuildHelpRequestData helpRequestData = GameData.Instance.PlayerData.GuildData != null ? 
			GameData.Instance.PlayerData.GuildData.FindHelpRequestByRequestId(messageId) : null;

		if (helpRequestData != null && helpRequestData.IsResponded())
		{
			GuildHelpRequestResponseData helpResponseData = helpRequestData.response;

			helpButtonContainer.SetActive(false);
			helpFriendContainer.SetActive(true);

			string helper = GameData.Instance.PlayerData.GuildData.GetMemberNameByPlayerId(helpResponseData.playerId);
			string requester = GameData.Instance.PlayerData.GuildData.GetMemberNameByPlayerId(helpRequestData.playerId);

			int heroLevel;
			string heroName;

			// The hero name falls back from the localizable name to the avatar id when Parameters
			// is missing. With no hero at all, the level is 0, the name is "unknown" and the hero
			// container is hidden.
			if (helpResponseData.hero != null)
			{
				heroLevel = helpResponseData.hero.Level;
				if (helpResponseData.hero.Parameters != null)
				{
					heroName = helpResponseData.hero.Parameters.NameLocalizable;
				}
				else
				{
					heroName = helpResponseData.hero.AvatarId;
				}

				helpFriendHeroContainer.gameObject.SetActive(true);
				helpFriendHeroContainer.Init(helpResponseData.hero, null);
			}
			else
			{
				heroLevel = 0;
				heroName = "unknown";

				helpFriendHeroContainer.gameObject.SetActive(false);
			}

			// The helper and requester names come from guild member lookups by player id, filling
			// the four tags in the friend text.
			helpFriendText.SetTag("requesterName", 	requester);
			helpFriendText.SetTag("helperName", 	helper);
			helpFriendText.SetTag("heroLevel", 		heroLevel);
			helpFriendText.SetTag("heroName",		heroName);
		}
		else
		{
			helpButtonContainer.SetActive(true);
			helpFriendContainer.SetActive(false);

			// The button is interactable only when all three hold: the request was found, its
			// requester is still a guild member, and the local player can answer it at the current
			// server time.
			helpButton.interactable = 
				helpRequestData != null &&
					GameData.Instance.PlayerData.GuildData.GetMemberByPlayerId(helpRequestData.playerId) != null &&
					helpRequestData.CanBeRepondedByPlayer(GameData.Instance.PlayerData.PlayerId, 
						MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
		}
	}

	private void OnHelpButtonClick()
	{
		// After Clear the container is null, so a click then does nothing.
		if (chatContainer != null)
		{
			chatContainer.OnHelpButtonClicked(playerId);
		}
	}

	protected override void OnRefreshTime(int serverTimeNow)
	{
		base.OnRefreshTime(serverTimeNow);

		// this is not a field because it can be that the player left the guild while the GUI is still open
		if (helpButton.interactable && helpButton.gameObject.activeInHierarchy)
		{
			// Only an enabled, visible button is re-checked, so a refresh can switch it off but
			// never back on; only OnShow can enable it again.
			GuildHelpRequestData helpRequestData = GameData.Instance.PlayerData.GuildData != null ? 
				GameData.Instance.PlayerData.GuildData.FindHelpRequestByRequestId(messageId) : null;
			
			// Disables the button for the player's own requests, for missing requests, for
			// requesters who left the guild, and for requests already deletable at the current
			// server time.
			helpButton.interactable = playerId != GameData.Instance.PlayerData.PlayerId &&
					helpRequestData != null &&
						GameData.Instance.PlayerData.GuildData.GetMemberByPlayerId(helpRequestData.playerId) != null &&
						!helpRequestData.CanBeDeleted(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
		}
	}
}
