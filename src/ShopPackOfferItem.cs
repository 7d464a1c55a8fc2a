/*
 * Scroll list row that shows one ServerPrizeData by hosting a prize view from
 * ServerPrizeGUIManager; ShopPackOfferScrollList binds these rows to prize data.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPackOfferItem : GUI3DScrollListItem<ServerPrizeData>
{
    ServerPrizeGUI prizeGUI;

    protected override void OnInit()
    {
        // The prize view is fetched once per item; each init shows the item's new data.
        if (prizeGUI == null)
            prizeGUI = MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.GetServerPrizeGUI();
        if (prizeGUI != null)
        {
            if (dataItem != null)
            {
                // Reparents without keeping world position, then centres the anchors and zeroes
                // the local position so the view sits in the middle of the row. A null data item
                // hides the view instead.
                prizeGUI.transform.SetParent(this.transform, false);
                prizeGUI.transform.localScale = Vector3.one;

                RectTransform rect = (RectTransform)prizeGUI.transform.GetComponent<RectTransform>();
                rect.anchorMax = rect.anchorMin = Vector3.one * 0.5f;
                prizeGUI.transform.localPosition = Vector3.zero;

                prizeGUI.Show(dataItem);
                prizeGUI.gameObject.SetActive(true);
            }
            else
            {
                prizeGUI.gameObject.SetActive(false);
            }
        }
    }
}

public class ShopPackOfferScrollList : GUI3DScrollListData<ShopPackOfferItem, ServerPrizeData> 
{
    
}
