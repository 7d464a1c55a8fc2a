/*
 * Scroll list type that pairs ShopItem views with ShopEntry data and adds no members.
 */
using UnityEngine;

public class ShopItemScrollList : GUI3DScrollListData<ShopItem, ShopEntry> 
{

}
