/*
 * Builds a two-level index in OnInit, from single player id to event type to the matching entries
 * in Entries order. While building it, it checks each dialogue avatar id against AvatarMasterList
 * and logs any invalid one. The lookup returns the stored list itself, so changing it changes
 * later lookups, and it returns null when either key is missing.
 */
using System.Collections.Generic;
using UnityEngine;
public class SinglePlayerEventsMasterList : MasterList<SinglePlayerEventsMasterList, SinglePlayerEventEntry>
{
    private Dictionary<string, Dictionary<SinglePlayerEventType, List<SinglePlayerEventEntry>>> entriesBySinglePlayerIdAndEventType;

    public SinglePlayerEventsMasterList()
        : base("singlePlayerEvents")
    {
    }
	
    /// <summary>
    /// Both keys are checked before indexing, so a known player id with an unknown event type also
    /// gives null rather than throwing.
    /// </summary>
    public List<SinglePlayerEventEntry> GetEntriesBySinglePlayerIdAndEventType(string singlePlayerId, SinglePlayerEventType eventType)
    {
        if (entriesBySinglePlayerIdAndEventType.ContainsKey(singlePlayerId) && entriesBySinglePlayerIdAndEventType[singlePlayerId].ContainsKey(eventType))
        {
            return entriesBySinglePlayerIdAndEventType[singlePlayerId][eventType];
        }

        return null;
    }
	
    protected override void OnInit()
    {
        entriesBySinglePlayerIdAndEventType = new Dictionary<string, Dictionary<SinglePlayerEventType, List<SinglePlayerEventEntry>>>();
        foreach (SinglePlayerEventEntry entry in Entries)
        {
            if (!entriesBySinglePlayerIdAndEventType.ContainsKey(entry.SinglePlayerId))
            {
                entriesBySinglePlayerIdAndEventType.Add(entry.SinglePlayerId, new Dictionary<SinglePlayerEventType, List<SinglePlayerEventEntry>>());
            }

            if (!entriesBySinglePlayerIdAndEventType[entry.SinglePlayerId].ContainsKey(entry.EventType))
            {
                entriesBySinglePlayerIdAndEventType[entry.SinglePlayerId].Add(entry.EventType, new List<SinglePlayerEventEntry>());
            }

            entriesBySinglePlayerIdAndEventType[entry.SinglePlayerId][entry.EventType].Add(entry);
            
            // Check that avatar exists, if present
            if (!string.IsNullOrEmpty(entry.DialogueAvatarId) && AvatarMasterList.Instance.GetEntryById(entry.DialogueAvatarId) == null)
            {
                // A bad avatar id is only logged, and the entry stays indexed.
                Debug.LogError("Invalid avatar id " + entry.DialogueAvatarId + " in single player event " + entry.Id);
            }
        }
    }
}
