/*
 * Rune tab of the hero info screen: shows the hero's equipped rune slots with their active set
 * bonuses, and an inventory of unequipped runes filtered by slot and set dropdowns. Filter
 * changes, tab toggles and the rune detail screen's callbacks all end in RefreshInventoryRunes,
 * which pads the filtered list with empty entries and hands it to the sub-tab that is on. The
 * stored filter indices mirror the dropdown values, so a dropdown change only rebuilds when the
 * index really differs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class TeamHeroInfoRuneTab : TeamHeroInfoTab
{
	const int MIN_RUNES_INVENTORY_SLOTS = 20;

	public GameObject runeSlotsContainer;
	public RuneSlotGUI[] runeSlots;
	public GUI3DText[] runeSetsTexts;
	public Image[] runeSetsBackground;
	public GUI3DLayout runeSetsLayout;
	public Dropdown slotFilter;
	public Dropdown setFilter;

	public RuneSubTab[] tabs;

	private int slotFilterIndex;
	private int setFilterIndex;

	public GameObject runesFullIconNotification;
	public GameObject runesFullMessage;
	public GameObject runesFullTabIconNotification;

	protected override void OnInit()
	{
		runeSlotsContainer.SetActive(false);
		runesFullIconNotification.SetActive(false);
		runesFullMessage.SetActive(false);
		for (int i = 0; i < tabs.Length; i++)
		{
			tabs[i].toggle.onValueChanged.AddListener(OnTabToggleClicked);
			tabs[i].Init(this);
		}

		InitFilters();
	}

	private void OnTabToggleClicked(bool clicked)
	{
		// Off events are ignored; only a toggle turning on shows the matching sub-tabs and
		// refreshes.
		if (clicked)
		{
			// Show/hide tabs
			for (int i = 0; i < tabs.Length; i++)
			{
				if (tabs[i].toggle.isOn) tabs[i].Show();
				else tabs[i].Hide();
			}

			RefreshInventoryRunes();
		}
	}

	protected override void OnShow()
	{
		runeSlotsContainer.SetActive(true);		
		RefreshRuneSlots();

		// Reset filters
		slotFilterIndex = 0;
		setFilterIndex = 0;
		// The indices are zeroed first, so if setting these values fires the change callbacks they
		// find no difference and skip refreshing; the tab refresh below does it once.
		slotFilter.value = 0;
		setFilter.value = 0;

		// The first sub-tab is forced on and the handler is called directly, since setting isOn
		// raises no event when the toggle is already on.
		tabs[0].toggle.isOn = true;
		this.OnTabToggleClicked(true);
	}

	protected override void OnHide()
	{
		runeSlotsContainer.SetActive(false);		
	}

	public void InitFilters()
	{
		// Slot ------------
		Dropdown.OptionData allSlots = new Dropdown.OptionData();
		// Option 0 means no filter; options 1 to 6 map to slots 0 to 5, which GetRunesToShow
		// undoes by subtracting one. Set options follow the same offset against the master list.
		allSlots.text = GUI3DLocalization.Instance.GetText("TeamHeroInfo", "RUNE_FILTER_ALL_SLOTS");
		slotFilter.options.Add(allSlots);
		for (int i = 1; i <= 6; i++)
		{
			Dropdown.OptionData data = new Dropdown.OptionData();
			data.text = MonoBehaviorSingleton<RuneIconFactory>.Instance.GetSlotName(i-1).ToString();
			slotFilter.options.Add(data);
		}
		slotFilter.onValueChanged.AddListener(OnSlotFilterChange);

		// Set -----------
		List<RuneSetEntry> entries = MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries;
		Dropdown.OptionData allSets = new Dropdown.OptionData();
		allSets.text = GUI3DLocalization.Instance.GetText("TeamHeroInfo", "RUNE_FILTER_ALL_SETS");
		setFilter.options.Add(allSets);
		for (int i = 0; i < entries.Count; i++)
		{
			Dropdown.OptionData data = new Dropdown.OptionData();
			data.text = entries[i].GetName().ToString();
			setFilter.options.Add(data);
		}
		setFilter.onValueChanged.AddListener(OnSetFilterChange);
	}

	public void OnSlotFilterChange(int value)
	{
		if (value != slotFilterIndex)
		{
			slotFilterIndex = value;
			RefreshInventoryRunes();
		}
	}

	public void OnSetFilterChange(int value)
	{
		if (value != setFilterIndex)
		{
			setFilterIndex = value;
			RefreshInventoryRunes();
		}
	}

	public void RefreshRuneSlots()
	{
		for (int i = 0; i < runeSlots.Length; i++)
		{
			// Get slot
			RuneData currentRune = GameData.Instance.PlayerData.SquadData.GetRuneForHeroBySlot(hero, runeSlots[i].slot);
			runeSlots[i].Init(currentRune, SelectRuneSlot);
		}

		// Update active sets
		List<RuneSetEntry> activeSets = hero.GetActiveRuneSets(GameData.Instance.PlayerData.SquadData);
		// The set layout is picked by name from the count, e.g. two sets load Set_2_Active; the
		// text and background arrays need at least that many entries.
		if (activeSets == null || activeSets.Count == 0)
		{
			// No active sets
			runeSetsLayout.LoadFromLayout("No_Set_Active");
		}
		else
		{
			runeSetsLayout.LoadFromLayout("Set_" + activeSets.Count + "_Active");
			for (int i = 0; i < activeSets.Count; i++)
			{
				runeSetsTexts[i].SetTag("amount", activeSets[i].RequiredCount);
				runeSetsTexts[i].SetTag("description", new RuneSetDescriptionProxy(activeSets[i]));
				runeSetsBackground[i].color = MonoBehaviorSingleton<RuneIconFactory>.Instance.GetSetColor(activeSets[i].Id);
			}
		}
	}
		
	public void SelectRuneSlot(int slotClicked, RuneData runeInSlot)
	{
		// Nothing to show here
		if (runeInSlot == null) 
		{ 
			// An empty slot switches the slot filter to that slot (slot 0 becomes option 1), and
			// the dropdown's change callback then refreshes the inventory.
			slotFilter.value = slotClicked + 1;
			return;
		}

		// Show rune data screen
		GenericRuneDataScreen.ShowForInventory(hero, runeInSlot, RefreshRunes, RefreshRunes, OpenPowerupPopup);
	}

	private List<RuneData> GetRunesToShow()
	{
		List<RuneData> runesToShow = new List<RuneData>();

		// Only unequipped runes are kept, filtered by slot and, when a set is chosen, by set id;
		// with no rune list at all the result is empty.
		if (GameData.Instance.PlayerData.SquadData.Runes != null)
		{
        	int slot = slotFilterIndex - 1;
			bool showAll = slotFilterIndex == 0;

			string runeSet = string.Empty;
			if (setFilter.value != 0) runeSet = MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries[setFilterIndex - 1].Id;

			runesToShow = GameData.Instance.PlayerData.SquadData.Runes.FindAll(rune => !GameData.Instance.PlayerData.SquadData.IsRuneEquipped(rune) && 
														(showAll || (slot == rune.slot)) &&
														( (runeSet == string.Empty) || (runeSet == rune.runeSet)) );
		}
		return runesToShow;
	}

	public void CheckIfRunesMaxed()
	{
		// Uses the same filtered list as the inventory, so the tab badge follows the current
		// filters.
		this.runesFullTabIconNotification.SetActive(this.GetRunesToShow().Count >= GameConstants.MaxRunes);
	}

	public void RefreshInventoryRunes()
	{
		List<RuneData> runesToShow = GetRunesToShow();

		bool isRuneFull = (runesToShow.Count >= GameConstants.MaxRunes);
		runesFullMessage.SetActive(isRuneFull);
		runesFullIconNotification.SetActive(isRuneFull);
		runesFullTabIconNotification.SetActive(isRuneFull);

		// Fill slots, aways create a minumum of slots
		if (runesToShow.Count < MIN_RUNES_INVENTORY_SLOTS)
		{
			// E.g. 7 matching runes get 13 null entries, giving 20; nulls are empty entries that
			// SelectRuneFromInventory ignores.
			int slotsToFill = MIN_RUNES_INVENTORY_SLOTS - runesToShow.Count;
			for (int i = 0; i < slotsToFill; i++)
			{
				runesToShow.Add(null);
			}
		}

		// Extra slot for next level
		if (isRuneFull)
		{
			for (int i = 0; i < 5; i++)
			{
				runesToShow.Add(null);
			}
		}

		for (int i = 0; i < tabs.Length; i++)
		{
			// Only the sub-tab that is on gets the list; a hidden one refreshes when its toggle
			// turns on.
			if (tabs[i].toggle.isOn) tabs[i].RefreshRunes(runesToShow);
		}
	}

	public void SelectRuneFromInventory(RuneData rune)
	{
		if (rune == null) return;
		GenericRuneDataScreen.ShowForInventory(hero, rune, RefreshRunes, RefreshRunes, OpenPowerupPopup);
	}

	/// <summary>
	/// Serves as both callbacks of the rune data screen: redraws the equipped slots and set
	/// bonuses, then the inventory, then the parent screen's notification icons.
	/// </summary>
	public void RefreshRunes()
	{
		RefreshRuneSlots();
		RefreshInventoryRunes();
		this.infoScreen.UpdateNotificationIcons();
	}

	public void OpenPowerupPopup(RuneData rune)
	{
		// The rune reaches the upgrade screen through the parameters of the GoGearUpgrade
		// transition.
		RunePowerupParameters param = new RunePowerupParameters();
		param.rune = rune;
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoGearUpgrade", param);
	}
}
