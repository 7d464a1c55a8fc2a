/*
 * Keeps the chat's message bubbles in display order and reuses hidden bubbles of the same message
 * type instead of destroying them. AddMessage drops the oldest bubble once maxMessages is reached.
 * It then takes a spare bubble of the requested type, or instantiates that type's prefab, and
 * shows it last. Remove clears and hides a bubble and moves it from bubbles to spareBubbles.
 * Update refreshes every shown time once nextTimeRefresh passes, and each refresh sets the next
 * one a second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat's message bubbles, oldest first, one bubble prefab per message type. Bubbles taken out
/// are cleared and kept for reuse; past maxMessages the oldest goes. The times shown are refreshed
/// every second.
/// </summary>
public class BubblesChatContainer : MonoBehaviour
{
	public BubbleChat serverBubblePrefab;
	public BubbleChat mineBubblePrefab;
	public BubbleChat otherBubblePrefab;
	public BubbleChatHelpRequest helpRequestBubblePrefab;
	public Transform content;
	public BubbleChatActions actions;
	public int maxMessages = 50;

	private readonly List<BubbleChat> bubbles = new List<BubbleChat>();
	private readonly List<BubbleChat> spareBubbles = new List<BubbleChat>();
	private Action<string> onHelpPlayerClicked;
	private float nextTimeRefresh;

	/// <summary>onHelpPlayerClicked gets the player id of a help request whose help button is pressed.</summary>
	public void Init(Action<string> onHelpPlayerClicked)
	{
		this.onHelpPlayerClicked = onHelpPlayerClicked;
		// helpRequestBubblePrefab fits in this array, so BubbleChatHelpRequest derives from
		// BubbleChat; prefabs left unset fail Unity's null check and are skipped.
		foreach (BubbleChat prefab in new BubbleChat[] { serverBubblePrefab, mineBubblePrefab, otherBubblePrefab, helpRequestBubblePrefab })
		{
			if (prefab)
			{
				prefab.gameObject.SetActive(false);
			}
		}
	}

	public void AddMessage(int serverTime, string playerId, string playerName, string playerPortraitId, string message, BubbleChatMessageType messageType)
	{
		// Messages added through this overload all get messageId 0, so HasMessage and
		// RefreshMessage with id 0 match every such message of that type.
		AddMessage(serverTime, playerId, playerName, playerPortraitId, message, 0, messageType);
	}

	public void AddMessage(int serverTime, string playerId, string playerName, string playerPortraitId, string message, int messageId, BubbleChatMessageType messageType)
	{
		// With the default 50, the 51st message recycles the oldest bubble at index 0 first. The
		// Count check means a maxMessages of zero or less still keeps one bubble shown.
		if (bubbles.Count >= maxMessages && bubbles.Count > 0)
		{
			Remove(bubbles[0]);
		}
		BubbleChat bubble = TakeBubble(messageType);
		// A reused bubble may sit anywhere among its siblings, so moving it last keeps the newest
		// message at the end.
		bubble.transform.SetAsLastSibling();
		bubble.gameObject.SetActive(true);
		bubbles.Add(bubble);
		bubble.Show(this, messageId, messageType, serverTime, playerId, playerName, playerPortraitId, message);
		bubble.RefreshTime(ServerTimeNow());
	}

	public bool HasMessage(int messageId, BubbleChatMessageType messageType)
	{
		return bubbles.Exists(x => x.MessageId == messageId && x.MessageType == messageType);
	}

	public void RefreshMessage(int messageId, BubbleChatMessageType messageType)
	{
		foreach (BubbleChat bubble in bubbles.FindAll(x => x.MessageId == messageId && x.MessageType == messageType))
		{
			bubble.Refresh();
		}
	}

	public void RemoveMessages(string playerId, BubbleChatMessageType messageType)
	{
		// FindAll returns a separate list, so Remove can change bubbles while this loop runs.
		foreach (BubbleChat bubble in bubbles.FindAll(x => x.PlayerId == playerId && x.MessageType == messageType))
		{
			Remove(bubble);
		}
	}

	public void RefreshMessages()
	{
		foreach (BubbleChat bubble in new List<BubbleChat>(bubbles))
		{
			bubble.Refresh();
		}
		RefreshBubblesTime();
	}

	public void RefreshBubblesTime()
	{
		int now = ServerTimeNow();
		foreach (BubbleChat bubble in new List<BubbleChat>(bubbles))
		{
			bubble.RefreshTime(now);
		}
		// realtimeSinceStartup is not affected by Time.timeScale, so the times keep refreshing
		// while the game is paused.
		nextTimeRefresh = Time.realtimeSinceStartup + 1f;
	}

	public void ClearMessages()
	{
		foreach (BubbleChat bubble in new List<BubbleChat>(bubbles))
		{
			Remove(bubble);
		}
	}

	/// <summary>Opens the actions (private chat, profile) next to the bubble.</summary>
	public void ShowActions(BubbleChat bubble)
	{
		actions.Show(bubble);
	}

	public void OnHelpButtonClicked(string playerId)
	{
		if (onHelpPlayerClicked != null)
		{
			onHelpPlayerClicked(playerId);
		}
	}

	private void Update()
	{
		if (Time.realtimeSinceStartup >= nextTimeRefresh)
		{
			RefreshBubblesTime();
		}
	}

	private BubbleChat TakeBubble(BubbleChatMessageType messageType)
	{
		BubbleChat prefab = Prefab(messageType);
		// A spare must have the same type because each type is cloned from a different prefab.
		BubbleChat bubble = spareBubbles.Find(x => x.MessageType == messageType);
		if (bubble)
		{
			spareBubbles.Remove(bubble);
			return bubble;
		}
		// Without a content transform, bubbles go under this object. They start hidden until
		// AddMessage activates them.
		bubble = UnityEngine.Object.Instantiate(prefab, content ? content : transform);
		bubble.gameObject.SetActive(false);
		return bubble;
	}

	private void Remove(BubbleChat bubble)
	{
		bubbles.Remove(bubble);
		bubble.Clear();
		bubble.gameObject.SetActive(false);
		spareBubbles.Add(bubble);
	}

	private BubbleChat Prefab(BubbleChatMessageType messageType)
	{
		switch (messageType)
		{
		case BubbleChatMessageType.Server:
			return serverBubblePrefab;
		case BubbleChatMessageType.Mine:
			return mineBubblePrefab;
		case BubbleChatMessageType.HelpRequest:
			return helpRequestBubblePrefab;
		// Any type other than Server, Mine and HelpRequest uses the other-player prefab.
		default:
			return otherBubblePrefab;
		}
	}

	private static int ServerTimeNow()
	{
		return MonoBehaviorSingleton<ChatClient>.Instance.GetServerTimeNow();
	}
}
