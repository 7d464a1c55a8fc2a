/*
 * Scroll list binding private chat rows to chat data, with no added behaviour.
 */
using UnityEngine;


public class PrivateChatsScrollList : GUI3DScrollListData<PrivateChatListItem, PrivateChatData>
{
}
