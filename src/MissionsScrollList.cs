/*
 * Binds MissionGUI rows to MissionEntry data through the generic scroll list, adding no behavior
 * of its own.
 */
using UnityEngine;

public class MissionsScrollList : GUI3DScrollListData<MissionGUI, MissionEntry>
{
}
