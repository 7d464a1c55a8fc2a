/*
 * Holds the local player's private chat history as a lazily created singleton. Init loads the
 * history from PlayerPrefs under a key built from the player id. Save writes it back only when
 * this object or any chat is dirty. GetOrCreateChatByPlayerId adds chats while keeping at most
 * MAX_CHATS. Init should run before Save so that the storage key uses the right player id.
 */
using System;
using System.Collections;
using System.Collections.Generic;


public class PrivateChatsData
{
	public const int MAX_CHATS = 100;

	private static PrivateChatsData instance;

    private string playerId;   
    private bool dirty;
    private List<PrivateChatData> chats = new List<PrivateChatData>();
	
	
	/// <summary>
	/// Private, so instances come only from Instance or from FromJson.
	/// </summary>
	private PrivateChatsData() {}

    public List<PrivateChatData> Chats
    {
        get { return chats; }
    }

	public static PrivateChatsData Instance
	{		
		get
		{
            if (instance == null)
            {
                instance = new PrivateChatsData();
            }
			return instance;
		}
	}

    public bool IsDirty
    {
        get { return dirty; }
    }

    public void Init(string playerId)
    {
        this.playerId = playerId;

        // Cleared first, so a failed or empty load leaves an empty history rather than the
        // previous player's chats.
        chats.Clear();

        try
        {
            string serializedChats = PlayerPrefsWrapper.GetString("ChatHistory-" + playerId, string.Empty);
            object jsonObj = MiniJSON.jsonDecode(serializedChats);

            PrivateChatsData privateChatsData = FromJson(jsonObj);

            // A decode result that is not a Hashtable, or has no chat array, keeps the empty list.
            if (privateChatsData != null && privateChatsData.chats != null)
            {
                chats = privateChatsData.chats;
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }

    public void Save()
    {
        try
        {
            // Skips writing when neither the container nor any chat has changed since the last
            // save.
            if (IsDirty || chats.Find(x => x.IsDirty) != null)
            {
                object jsonObj = ToJson();

                string serializedChats = MiniJSON.jsonEncode(jsonObj);
                PlayerPrefsWrapper.SetString("ChatHistory-" + playerId, serializedChats);
                PlayerPrefsWrapper.Save();

                // Flags are cleared only after a successful write, so if encoding or storing
                // throws they stay set and a later Save tries again.
                ClearDirty();
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }
    
    public List<PrivateChatData> GetChatsSortedByLastMessageTime()
    {
        List<PrivateChatData> sortedChats = new List<PrivateChatData>(chats);
        
        // Orders chats newest last message first, leaving the oldest chat at the end.
        sortedChats.Sort((x, y) => y.GetLastMessageServerTime() - x.GetLastMessageServerTime());

        return sortedChats;
    }

    public PrivateChatData GetChatByPlayerId(string playerId)
    {
        return chats.Find(x => x.playerId == playerId);
    }

    public PrivateChatData GetOrCreateChatByPlayerId(string playerId, string playerName, string playerPortraitId)
    {
        PrivateChatData chat = GetChatByPlayerId(playerId);

        if (chat == null)
        {
            chat = new PrivateChatData();
            chat.playerId = playerId;
            chat.playerName = playerName;
            chat.playerPortraitId = playerPortraitId;

            chats.Add(chat);

            // Adding the 101st chat removes the chat whose last message is oldest, bringing the
            // count back to 100.
            if (chats.Count > MAX_CHATS)
            {
                List<PrivateChatData> sortedChats = GetChatsSortedByLastMessageTime();
                chats.Remove(sortedChats[sortedChats.Count - 1]);
            }

            SetDirty();
        }


        return chat;
    }

    public void SetDirty(){dirty=true;}
    public void ClearDirty() 
    { 
        dirty=false;
        for (int i = 0; i < chats.Count; ++i)
        {
            chats[i].ClearDirty();
        }
    }

    public int GetUnreadMessagesCount()
    {
        int total = 0;
        for (int i = 0; i < chats.Count; ++i)
        {
            total += chats[i].GetUnreadMessagesCount();
        }
        return total;
    }

	public static PrivateChatsData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}

        Hashtable json = jsonObj as Hashtable;
		
		// playerId is read back as well, but Init keeps only the chats.
		return new PrivateChatsData()
		{
            playerId = MiniJSONUtils.GetString(json, "playerId", string.Empty),
            chats = PrivateChatData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "chats", null))
		};
	}

	public Hashtable ToJson()
	{
		Hashtable data = new Hashtable();
		
        MiniJSONUtils.SetString(data, "playerId", playerId);
        MiniJSONUtils.SetArrayList(data, "chats", PrivateChatData.ToJsonArray(chats));

		return data;
	}
}
