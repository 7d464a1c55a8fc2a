/*
 * Displays one chat message bubble. Show stores the message fields passed in by the owning
 * BubblesChatContainer, then calls the overridable OnShow to fill in the name text, message text
 * and portrait. RefreshTime takes the current server time and shows how long ago the message was
 * sent. Clear blanks the texts and drops the container reference. Clicking the actions button asks
 * the container to show actions for this bubble, but only when the message came from another
 * player.
 */
using UnityEngine;
using UnityEngine.UI;

public class BubbleChat : MonoBehaviour
{
	public GUI3DText playerNameText;
	public Image playerPortraitImage;
	public GUI3DText messageText;
	public GUI3DText timeText;
	public Button actionsButton;
	public BubbleChatActionsShowOnSide showActionsOnSide;

	/// <summary>
	/// Owner passed to Show and set to null by Clear; subclasses test it for null before use.
	/// </summary>
	protected BubblesChatContainer chatContainer;
	protected int messageId;
	protected BubbleChatMessageType messageType;
	protected int serverTime;
	protected string playerId;
	protected string playerName;
	protected string playerPortraitId;
	protected string message;
	
	public string PlayerId {
		get { 
			return playerId;
		}
	}

	public string PlayerName {
		get { 
			return playerName;
		}
	}

	public string PlayerPortraitId {
		get { 
			return playerPortraitId;
		}
	}

	public BubbleChatMessageType MessageType {
		get { 
			return messageType;
		}
	}

	public int MessageId {
		get { 
			return messageId;
		}
	}

	public int ServerTime {
		get { 
			return serverTime;
		}
	}

	public virtual void Awake()
	{
		// The actions button is optional; a bubble without one never reaches OnActionsButtonClick.
		if(actionsButton) actionsButton.onClick.AddListener(OnActionsButtonClick);
	}
	
	public void Show(BubblesChatContainer chatContainer, int messageId, BubbleChatMessageType messageType, int serverTime, 
	                 string playerId, string playerName, string playerPortraitId, string message)
	{
		this.chatContainer = chatContainer;
		this.messageId = messageId;
		this.messageType = messageType;
		this.serverTime = serverTime;
		this.playerId = playerId;
		this.playerName = playerName;
		this.playerPortraitId = playerPortraitId;
		this.message = message;

		OnShow();
	}

	protected virtual void OnShow()
	{
		playerNameText.SetTags(new object[] { playerName });
		
		messageText.SetTags(new object[] { message });

		if(playerPortraitImage)
			playerPortraitImage.sprite = MonoBehaviorSingleton<PlayerPortraitFactory>.Instance.GetIcon(playerPortraitId);
	}

	public void Refresh()
	{
		OnShow();
	}

	public void RefreshTime(int serverTimeNow)
	{
		OnRefreshTime(serverTimeNow);
	}

	protected virtual void OnRefreshTime(int serverTimeNow)
	{
		if (timeText) 
			timeText.SetTags(new object[] { DateUtil.FormatTimeToSmallDHMS(serverTimeNow - serverTime) });
	}

	protected virtual void OnActionsButtonClick()
	{
		// Messages from the local player are ignored, so nobody is offered actions on themselves.
		if (playerId != GameData.Instance.PlayerData.PlayerId)
			chatContainer.ShowActions(this);
	}

	public virtual void Clear()
	{
		// Only the texts and the container are reset; ids, type and portrait id keep their values
		// until the next Show.
		message = null;
		playerName = null;

		messageText.SetTags(new object[] { string.Empty });
		playerNameText.SetTags(new object[] { string.Empty });
		if(timeText) timeText.SetTags(new object[] { string.Empty });

		chatContainer = null;
	}
}
