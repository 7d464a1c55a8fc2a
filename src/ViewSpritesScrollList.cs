/*
 * Scroll list that shows sprites through ViewSpriteItem rows and adds no behaviour.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ViewSpritesScrollList : GUI3DScrollListData<ViewSpriteItem, Sprite> {
}
