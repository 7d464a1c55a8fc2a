/*
 * Inventory sub-tab that lists runes and forwards a clicked rune to the parent tab's
 * SelectRuneFromInventory.
 */
using System.Collections.Generic;

public class RuneInventoryTab : RuneSubTab
{
	public RuneScrollList runeScrollList;

	protected override void OnInit()
	{
	}

	public override void RefreshRunes(List<RuneData> runes)
	{
		// An inactive tab skips rebuilding its list, so runes passed while it is hidden are not
		// shown.
		if (gameObject.activeInHierarchy)
		{
			runeScrollList.Init(runes, OnRuneClick);
		}
	}

	public void OnRuneClick(RuneData rune)
	{
		tabData.SelectRuneFromInventory(rune);
	}
}
