/*
 * One row of the weekly PvP reward list, showing the one-based leaderboard position or position
 * range of a PvpWeeklyPrizeEntry and up to three prize views for its drop bag. The prize views
 * come from the ServerPrizeGUIManager pool and go back to it when the row is re-initialised or
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpWeeklyRewardGUI : GUI3DScrollListItem<PvpWeeklyPrizeEntry>
{
    public GameObject positionSimpleContainer;
    public GUI3DText positionSimpleText;

    public GameObject positionRangeContainer;
    public GUI3DText positionRangeText;

    private int MAX_REWARDS = 3;

    private ServerPrizeGUI[] prizeGUIs;

    public Transform itemsParent;
    public float itemsScale;

    protected override void OnInit()
    {
        // Position
        if (dataItem.MinPosition == dataItem.MaxPosition)
        {
            // Positions are zero-based: min and max 0 show 1, while min 3 and max 9 show the range
            // 4 to 10.
            positionSimpleContainer.SetActive(true);
            positionRangeContainer.SetActive(false);
            positionSimpleText.SetTags(dataItem.MinPosition + 1);
        }
        else
        {
            positionSimpleContainer.SetActive(false);
            positionRangeContainer.SetActive(true);
            positionRangeText.SetTags(dataItem.MinPosition + 1, dataItem.MaxPosition + 1);
        }

        // Reward
        DropEntry[] rewards = MasterList<DropsMasterList, DropEntry>.Instance.GetEntriesByBagId(dataItem.DropBagId);

        // Views from any earlier init are returned first, so re-initialising a row does not keep
        // old views out of the pool.
        MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(prizeGUIs);
        // At most MAX_REWARDS drops are shown; extra entries in the bag are ignored.
        prizeGUIs = MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.GetServerPrizeGUI(Mathf.Min(rewards.Length, MAX_REWARDS));
        for (int i = 0; i < prizeGUIs.Length; i++)
        {
            if (i == MAX_REWARDS)
            {
                break;
            }

            prizeGUIs[i].transform.SetParent(itemsParent, false);
            prizeGUIs[i].transform.localScale = Vector3.one * itemsScale;
            prizeGUIs[i].Show(rewards[i].ServerPrize);
            prizeGUIs[i].gameObject.SetActive(true);
        }
    }
    
	private void OnDisable()
	{
        // The manager may already be gone when this runs, in which case the return is skipped; the
        // array is cleared either way.
        if (MonoBehaviorSingleton<ServerPrizeGUIManager>.IsAvailable())
        {
            MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(prizeGUIs);
        }

        prizeGUIs = null;
    }
}
