/*
 * Scroll list type that pairs SummonShopItem views with SummonScrollsEntry data and adds no
 * members.
 */
using UnityEngine;

public class SummonScrollList : GUI3DScrollListData<SummonShopItem, SummonScrollsEntry> 
{

}
