/*
 * Renders one mission row in a scroll list: its name, its description, up to three reward icons
 * borrowed from a shared pool, and a claimed or locked overlay. Refresh rebuilds the row from
 * dataItem and can be called again after a claim. Pooled reward views are returned before new ones
 * are taken, and returned again when the row is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionGUI : GUI3DScrollListItem<MissionEntry>
{
    public Image icon;

    public GUI3DText nameText;
    public GUI3DText descriptionText;

    public GameObject blocker;

    public GameObject claimed;
    public GameObject locked;

    private ServerPrizeGUI[] prizeGUIs;

    public Transform itemsParent;
    public float itemsScale = .6f;
    private int MAX_REWARDS = 3;

    protected override void OnInit()
    {
        Refresh();
    }

    public void Refresh()
    {
        var prizes = MasterList<DropsMasterList, DropEntry>.Instance.GetEntriesByBagId(dataItem.DropBagId);

        // Returning the previous set first means repeated Refresh calls do not keep holding extra
        // pooled objects.
        MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(prizeGUIs);
        // The reward count is capped at MAX_REWARDS, so a bag with five drops shows only the first
        // three.
        prizeGUIs = MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.GetServerPrizeGUI(Mathf.Min(prizes.Length, MAX_REWARDS));
        
        for (int i = 0; i < prizeGUIs.Length; i++)
        {
            if (i == MAX_REWARDS)
            {
                break;
            }
            prizeGUIs[i].transform.SetParent(itemsParent, false);
            prizeGUIs[i].transform.localScale = Vector3.one * itemsScale;
            prizeGUIs[i].Show(prizes[i].ServerPrize);
            prizeGUIs[i].gameObject.SetActive(true);
        }
        button.interactable = dataItem.CanBeClaimed;
        
        nameText.SetTags(dataItem.NameLocalizable);
   
        // Missions that are no longer in progress are covered by the blocker, which shows either
        // claimed or locked. In-progress missions instead append their progress to the
        // description, for example " (4 / 10)".
        if (!dataItem.InProgress)
        {
            descriptionText.SetTags(dataItem.DescriptionLocalizable);
            blocker.SetActive(true);
            claimed.SetActive(dataItem.IsClaimed);
            locked.SetActive(!dataItem.IsClaimed);
        }
        else
        {
            descriptionText.SetTags(dataItem.DescriptionLocalizable.ToString() + " (" +dataItem.RequirementProgress+ " / " + dataItem.RequirementAmount + ")");
            blocker.SetActive(false);
        }
    }

    void OnDisable()
    {
        // The pool manager may no longer be available by the time the row is disabled, so
        // availability is checked before the objects are returned.
        if (MonoBehaviorSingleton<ServerPrizeGUIManager>.IsAvailable())
        {
            MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(prizeGUIs);
        }
        prizeGUIs = null;
    }
}
