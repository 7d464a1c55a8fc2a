/*
 * One private chat message with its sender and server timestamp, convertible to and from the
 * Hashtable and ArrayList shapes MiniJSON uses. FromJsonArray and ToJsonArray apply the
 * single-message conversions element by element.
 */
using System.Collections;
using System.Collections.Generic;


public class PrivateChatMessageData
{		
    public int serverTime;
    public string playerId;
    public string playerName;
    public string playerPortraitId;
    public string message;

	
	/// <summary>
	/// Parameterless constructor used by the object initializer in FromJson.
	/// </summary>
	public PrivateChatMessageData() {}
	
	public PrivateChatMessageData(int serverTime, string playerId, string playerName, string playerPortraitId, string message)
	{
		this.serverTime = serverTime;
		this.playerId = playerId;
		this.playerName = playerName;
		this.playerPortraitId = playerPortraitId;
		this.message = message;
	}
	
	/// <summary>
	/// Returns null when the input is not a Hashtable. Missing keys fall back to 0 for the time and
	/// to empty strings for the text fields.
	/// </summary>
	public static PrivateChatMessageData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}

		Hashtable json = jsonObj as Hashtable;
		
		return new PrivateChatMessageData()
		{
			serverTime = MiniJSONUtils.GetInt32(json, "serverTime", 0),
			playerId = MiniJSONUtils.GetString(json, "playerId", string.Empty),
			playerName = MiniJSONUtils.GetString(json, "playerName", string.Empty),
			playerPortraitId = MiniJSONUtils.GetString(json, "playerPortraitId", string.Empty),
			message = MiniJSONUtils.GetString(json, "message", string.Empty),
		};
	}

	public Hashtable ToJson()
	{
		Hashtable data = new Hashtable();
		
		MiniJSONUtils.SetInt32(data, "serverTime", serverTime);
		MiniJSONUtils.SetString(data, "playerId", playerId);
		MiniJSONUtils.SetString(data, "playerName", playerName);
		MiniJSONUtils.SetString(data, "playerPortraitId", playerPortraitId);
		MiniJSONUtils.SetString(data, "message", message);
		
		return data;
	}

	/// <summary>
	/// Returns null when the input is not an ArrayList. Elements that are not Hashtables are
	/// dropped, so the result can be shorter than the input.
	/// </summary>
	public static List<PrivateChatMessageData> FromJsonArray(object jsonObj)
	{
		if (!(jsonObj is ArrayList))
		{
			return null;
		}

		ArrayList array = jsonObj as ArrayList;
		List<PrivateChatMessageData> privateChatMessages = new List<PrivateChatMessageData>();
		for (int i = 0, count = array.Count; i < count; ++i)
		{
			PrivateChatMessageData chatMessage = PrivateChatMessageData.FromJson(array[i]);
			if (chatMessage != null)
			{
				privateChatMessages.Add(chatMessage);
			}
		}
			
		return privateChatMessages;
	}

	public static ArrayList ToJsonArray(List<PrivateChatMessageData> array)
	{
		ArrayList data = new ArrayList();
		
		// Serializes every element, so the list must be non-null and hold no null entries.
		for (int i = 0, count = array.Count; i < count; ++i)
		{
			data.Add(array[i].ToJson());
		}
		
		return data;
	}
}
