/*
 * Scroll list row for one vault set. It labels the set by position and shows up to MAX_REWARDS of
 * its prizes in pooled ServerPrizeGUI views, which it returns to the pool on re-init and on
 * disable.
 */
using UnityEngine;

public class ShopVaultSetItem : GUI3DScrollListItem<VaultSetData>
{
    public GUI3DText setNameText;

    private ServerPrizeGUI[] prizeGUIs;
    public Transform itemsParent;

    const int MAX_REWARDS = 3;

    protected override void OnInit()
    {
        // The label is one-based, so the set at index 0 shows 1.
        this.setNameText.SetTags(this.dataItem.index + 1);

        MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(this.prizeGUIs);
        // Views from the previous init are returned before new ones are fetched. A set with 5
        // prizes gets 3 views, and a set with 2 gets 2.
        this.prizeGUIs = MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.GetServerPrizeGUI(Mathf.Min(this.dataItem.Prizes.Length, MAX_REWARDS));

        for (int i = 0; i < this.prizeGUIs.Length; i++)
        {
            if (i == MAX_REWARDS)
            {
                break;
            }

            ServerPrizeData prizeData = this.dataItem.Prizes[i].ServerPrize;

            this.prizeGUIs[i].transform.SetParent(itemsParent, false);
            this.prizeGUIs[i].transform.localScale = Vector3.one;

            this.prizeGUIs[i].Show(prizeData);
            this.prizeGUIs[i].gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (MonoBehaviorSingleton<ServerPrizeGUIManager>.IsAvailable())
            MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(this.prizeGUIs);
        // Cleared so that a later init or disable does not return the same views twice.
        this.prizeGUIs = null;
    }
}
