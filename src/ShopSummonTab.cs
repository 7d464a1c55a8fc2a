/*
 * Shop tab that lists summon scroll entries, starts a hero summon when an entry is clicked, and
 * rebuilds the list after a successful summon.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopSummonTab : ShopTab
{
	public SummonScrollList summonScrollList;

	public bool IsSummoningComplete
	{
		// True only when the purchase manager is not busy and no summon cinematic is playing.
		get { return (!MonoBehaviorSingleton<PurchaseManager>.Instance.IsBusy && !MonoBehaviorSingleton<PurchaseManager>.Instance.IsSummonCinematicInProgress); }
	}

	protected override void OnInit()
	{

	}

	protected override void OnShow()
	{
		Refresh();
	}

	private void Refresh()
	{
		// Works on a copy, so the removals below leave the master list unchanged.
		List<SummonScrollsEntry> entries = new List<SummonScrollsEntry>(MasterList<SummonScrollsMasterList, SummonScrollsEntry>.Instance.Entries);

		// First, remove the either, first time or repeat summon entries.
		if (GameData.Instance.PlayerData.firstTimeGemScrollUsed == true)
		{
			int index = entries.FindIndex(x => x.Id == SummonScrollsEntry.FIRST_GEM_SUMMON_ID);
			if (index != -1) entries.RemoveAt(index);
		}
		else
		{
			int index = entries.FindIndex(x => x.Id == SummonScrollsEntry.GEM_SUMMON_ID);
			if (index != -1) entries.RemoveAt(index);
		}
		
		summonScrollList.Init(entries, OnSummonButtonClick);
		summonScrollList.ResetScroll();
	}

	void OnSummonButtonClick(SummonScrollsEntry entry)
	{
		MonoBehaviorSingleton<PurchaseManager>.Instance.SummonHero(entry, OnSummonHeroComplete, PurchaseOptions.Default);
	}

	private void OnSummonHeroComplete(bool res, SummonScrollsEntry scrollEntry, PrizeResult prize)
	{
		// On failure the list is left as it is.
		if (res == true)
		{
			Refresh();
		}
	}
}
