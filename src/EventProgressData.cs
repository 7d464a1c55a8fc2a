/*
 * Counts how many times the player has acted in each limited event. Counters are kept as a list of
 * event id and count pairs, searched linearly. They are loaded from the ActionsByEventId array and
 * raised through UpdateActionLimit after an action. ValidateActionsLimit and
 * EventData.GetRemainingUses apply the same test against an event's Limit.
 */
using System.Collections;
using System.Collections.Generic;

public class EventProgressCounterData
{
    public int EventId;
    public int Counter;

    public static EventProgressCounterData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;
        return new EventProgressCounterData()
        {
            EventId = MiniJSONUtils.GetInt32(ht, "EventId", -1),
            Counter = MiniJSONUtils.GetInt32(ht, "Counter", 0),
        };
    }

    public static List<EventProgressCounterData> FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList)) return null;

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<EventProgressCounterData> dataList = new List<EventProgressCounterData>();
        for (int i = 0; i < jsonArray.Count; ++i)
        {
            EventProgressCounterData data = FromJson(jsonArray[i]);
            if (data != null)
                dataList.Add(data);
        }
        return dataList;
    }
}

public class EventProgressData
{
    private List<EventProgressCounterData> ActionsByEventId = new List<EventProgressCounterData>();

    public void Clear()
    {
        ActionsByEventId.Clear();
    }

    public int GetActionsCount(int eventId)
    {
        foreach (EventProgressCounterData progress in ActionsByEventId)
        {
            // The first entry with this id is used; an id with no entry counts as 0.
            if (progress.EventId == eventId)
                return progress.Counter;
        }
        return 0;
    }

    public void IncrementActionsCount(int eventId)
    {
        bool found = false;
        foreach (EventProgressCounterData progress in ActionsByEventId)
        {
            if (progress.EventId == eventId)
            {
                progress.Counter++;
                found = true;
                break;
            }
        }

        // The first action on an event creates its counter at 1.
        if (!found)
        {
            EventProgressCounterData data = new EventProgressCounterData();
            data.EventId = eventId;
            data.Counter = 1;
            ActionsByEventId.Add(data);
        }
    }

    public bool ValidateActionsLimit(EventData ev)
    {
        // With Limit 3, counts 0 to 2 pass and 3 fails; a Limit of 0 or less always passes.
        if (ev.Limit > 0)
            return GetActionsCount(ev.Id) < ev.Limit;
        return true;
    }

    public void UpdateActionLimit(EventData ev)
    {
        // Only limited events are counted, so unlimited events never get an entry.
        if (ev.Limit > 0)
            IncrementActionsCount(ev.Id);
    }

    public static EventProgressData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;

        EventProgressData result = new EventProgressData();
        // Replaces the default empty list with the parsed counters.
        result.ActionsByEventId = EventProgressCounterData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "ActionsByEventId", new ArrayList()));
        return result;
    }

}
