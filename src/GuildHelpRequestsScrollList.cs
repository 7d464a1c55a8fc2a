/*
 * Binds the generic scroll list to help-request rows and their data.
 */
using UnityEngine;

public class GuildHelpRequestsScrollList : GUI3DScrollListData<GuildHelpRequestListItem, GuildHelpRequestData>
{

}
