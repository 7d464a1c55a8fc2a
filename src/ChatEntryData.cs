/*
 * Represents one chat message, parsed from JSON: its sequence number, creation time, sender id,
 * message type and text. FromJson returns null for anything but a JSON object and defaults missing
 * keys to 0 or empty. FromJsonArray returns null for non-array input and otherwise keeps only the
 * elements that parsed.
 */
using System.Collections;
using System.Collections.Generic;

public class ChatEntryData
{
    public int Sequence;
    public int CreationTime;
    public string PlayerId;
    public ChatEntryMessageType MessageType;
    public string MessageText;

    public static ChatEntryData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable ht = (Hashtable)jsonObj;

        // The message type is read as an integer and cast, so a missing key gives the enum value
        // 0.
        return new ChatEntryData
        {
            Sequence = MiniJSONUtils.GetInt32(ht, "Sequence", 0),
            CreationTime = MiniJSONUtils.GetInt32(ht, "CreationTime", 0),
            PlayerId = MiniJSONUtils.GetString(ht, "PlayerId", string.Empty),
            MessageType = (ChatEntryMessageType)MiniJSONUtils.GetInt32(ht, "MessageType", 0),
            MessageText = MiniJSONUtils.GetString(ht, "MessageText", string.Empty),
        };
    }

    public static List<ChatEntryData> FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList))
            return null;

        ArrayList jsonArray = (ArrayList)jsonObj;

        List<ChatEntryData> list = new List<ChatEntryData>();
        for (int i = 0; i < jsonArray.Count; i++)
        {
            ChatEntryData entryData = FromJson(jsonArray[i]);
            if (entryData != null)
            {
                list.Add(entryData);
            }
        }

        return list;
    }
}
