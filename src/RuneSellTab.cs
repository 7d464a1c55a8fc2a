/*
 * Sell sub-tab where runes are picked from the inventory list into runesToSell. That list drives
 * the selection frames on the inventory list, a second list with remove markers, the total gold
 * and whether the sell button is enabled. Selling asks for confirmation through SellRunePopup,
 * then sends the list to GameServer and asks the parent tab to reload the inventory.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RuneSellTab : RuneSubTab
{
	public RuneScrollList runeScrollList;
	public RuneScrollList runesToSellScrollList;
	public Button sellButton;
	public GUI3DText sellAmountText;

	/// <summary>
	/// Cleared whenever the tab is shown or hidden, so picks never carry over between visits.
	/// </summary>
	private List<RuneData> runesToSell = new List<RuneData>();

	protected override void OnInit()
	{
		sellAmountText.SetTags(0);
		sellButton.onClick.AddListener(OnSellButtonClick);
	}

	protected override void OnShow()
	{
		runesToSell.Clear();
		sellAmountText.SetTags(0);
	}

	protected override void OnHide()
	{
		runesToSell.Clear();
	}

	public override void RefreshRunes(List<RuneData> runes)
	{
		if (gameObject.activeInHierarchy)
		{
			runeScrollList.Init(runes , OnRuneClick);

			// Rebuilding the list resets every row's selection frame through RuneGUI.Init, so
			// picked runes are marked again afterwards.
			for (int i = 0; i < runes.Count; i++)
			{
				if (runesToSell.Contains(runes[i]))
				{
					RuneInventoryGUI item = runeScrollList.GetItemFromDataItem(runes[i]);
					if (item != null)
					{
						item.runeGUI.SetSelected(true);
					}
				}
			}
		}
	}

	public void OnRuneClick(RuneData rune)
	{
		if (rune == null)
		{
			return;
		}

		// Clicking a rune toggles it in or out of runesToSell.
		if (runesToSell.Contains(rune))
		{
			runesToSell.Remove(rune);
			RuneInventoryGUI item = runeScrollList.GetItemFromDataItem(rune);
			if (item != null)
			{
				item.runeGUI.SetSelected(false);
			}
		}
		else
		{
			runesToSell.Add(rune);
			RuneInventoryGUI item = runeScrollList.GetItemFromDataItem(rune);
			if (item != null)
			{
				item.runeGUI.SetSelected(true);
			}
		}

		RefreshRunesToSell();
	}

	public void RefreshRunesToSell()
	{
		// Rebuilt from scratch each time, then every row gets its remove marker, which
		// RuneInventoryGUI.OnInit turns off.
		runesToSellScrollList.Init(runesToSell, OnRuneToSellClick);

		for (int i = 0; i < runesToSellScrollList.Items.Count; i++)
		{
			runesToSellScrollList.Items[i].ShowRemoveImage(true);
		}

		int sum = 0;
		// Total of SellPrice over the picked runes; prices of 100 and 250 give 350.
		for (int i = 0; i < runesToSell.Count; i++)
		{
			sum += runesToSell[i].SellPrice;
		}

		sellAmountText.SetTags(sum);
	}

	public void OnRuneToSellClick(RuneData rune)
	{
		if (rune == null)
		{
			return;
		}

		// Removing a rune from the sell list also clears the frame on the matching inventory row.
		runesToSell.Remove(rune);

		RuneInventoryGUI item = runeScrollList.GetItemFromDataItem(rune);
		if (item != null)
		{
			item.runeGUI.SetSelected(false);
		}

		RefreshRunesToSell();
	}

	public void Update()
	{
		// Checked every frame: the button is enabled only while at least one rune is picked.
		sellButton.interactable = runesToSell.Count != 0;
	}

	void OnSellButtonClick()
	{
		SellRunePopup.Show(runesToSell, SellRunes);
	}

	void SellRunes(GUI3DPopup popup, PopupResult res)
	{
		// Only a Yes result sells; any other result leaves the picks as they are.
		if (res == PopupResult.Yes)
		{
			GameServer.Instance.SellRunes(runesToSell, null);
			runesToSell.Clear();
			RefreshRunesToSell();
			tabData.RefreshInventoryRunes();
		}
	}
}
