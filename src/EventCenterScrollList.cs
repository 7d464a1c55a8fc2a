/*
 * Scroll list binding event rows to event data, with no added behaviour.
 */
using UnityEngine;

public class EventCenterScrollList : GUI3DScrollListData<EventCenterEventItem, EventData>
{

}
