/*
 * Holds a chat's id and its message entries, starting with an empty list.
 */
using System.Collections.Generic;

public class ChatData
{
    public string Id;
    public List<ChatEntryData> Entries = new List<ChatEntryData>();
}
