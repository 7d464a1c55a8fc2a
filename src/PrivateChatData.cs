using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The private chat with one player: who it is, the messages both ways, and up to which server
/// time the local player has read. Stored in the chat history through MiniJSON hashtables.
/// </summary>
public class PrivateChatData
{
	public string playerId;
	public string playerName;
	public string playerPortraitId;

	private List<PrivateChatMessageData> messages = new List<PrivateChatMessageData>();
	public List<PrivateChatMessageData> Messages { get { return messages; } }
	private int lastReadServerTime;
	private bool dirty;

	public bool IsDirty
	{
		get { return dirty; }
	}

	public void ClearDirty()
	{
		dirty = false;
	}

	public void AddMessage(PrivateChatMessageData message)
	{
		messages.Add(message);
		dirty = true;
	}

	/// <summary>
	/// Everything received up to now counts as read.
	/// </summary>
	public void MarkAsRead()
	{
		lastReadServerTime = GetLastMessageServerTime();
		dirty = true;
	}

	/// <summary>
	/// Server time of the newest message, 0 with none.
	/// </summary>
	public int GetLastMessageServerTime()
	{
		int last = 0;
		for (int i = 0; i < messages.Count; ++i)
		{
			if (messages[i].serverTime > last)
			{
				last = messages[i].serverTime;
			}
		}
		return last;
	}

	/// <summary>
	/// Messages from the other player newer than the last read time.
	/// </summary>
	public int GetUnreadMessagesCount()
	{
		int count = 0;
		for (int i = 0; i < messages.Count; ++i)
		{
			if (messages[i].playerId == playerId && messages[i].serverTime > lastReadServerTime)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Returns null for anything that is not a Hashtable; missing keys give empty values.
	/// </summary>
	public static PrivateChatData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}

		Hashtable json = jsonObj as Hashtable;

		return new PrivateChatData()
		{
			playerId = MiniJSONUtils.GetString(json, "playerId", string.Empty),
			playerName = MiniJSONUtils.GetString(json, "playerName", string.Empty),
			playerPortraitId = MiniJSONUtils.GetString(json, "playerPortraitId", string.Empty),
			lastReadServerTime = MiniJSONUtils.GetInt32(json, "lastReadServerTime", 0),
			messages = PrivateChatMessageData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "messages", null)) ?? new List<PrivateChatMessageData>()
		};
	}

	public Hashtable ToJson()
	{
		Hashtable data = new Hashtable();

		MiniJSONUtils.SetString(data, "playerId", playerId);
		MiniJSONUtils.SetString(data, "playerName", playerName);
		MiniJSONUtils.SetString(data, "playerPortraitId", playerPortraitId);
		MiniJSONUtils.SetInt32(data, "lastReadServerTime", lastReadServerTime);
		MiniJSONUtils.SetArrayList(data, "messages", PrivateChatMessageData.ToJsonArray(messages));

		return data;
	}

	/// <summary>
	/// Null when the input is not an ArrayList; malformed entries are skipped.
	/// </summary>
	public static List<PrivateChatData> FromJsonArray(object jsonObj)
	{
		if (!(jsonObj is ArrayList))
		{
			return null;
		}

		ArrayList array = jsonObj as ArrayList;
		List<PrivateChatData> chats = new List<PrivateChatData>();
		for (int i = 0, count = array.Count; i < count; ++i)
		{
			PrivateChatData chat = FromJson(array[i]);
			if (chat != null)
			{
				chats.Add(chat);
			}
		}

		return chats;
	}

	public static ArrayList ToJsonArray(List<PrivateChatData> chats)
	{
		ArrayList data = new ArrayList();

		for (int i = 0, count = chats.Count; i < count; ++i)
		{
			data.Add(chats[i].ToJson());
		}

		return data;
	}
}
