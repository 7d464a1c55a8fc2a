/*
 * Scroll list row for a rune in the inventory, or an empty placeholder when its data item is null.
 * Rows with a tutorial button also get an id built from the rune, so tutorial steps can target a
 * specific rune.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuneInventoryGUI : GUI3DScrollListItem<RuneData>
{
	public RuneGUI runeGUI;
	public GameObject emptyContainer;
	public Image removeImage;
	public GUI3DText amountText;
	private TutorialButton tutorialButton;

	public override void Awake()
	{
		base.Awake();

		// Only rows whose button is a TutorialButton get tutorial ids; other rows skip that step
		// in OnInit.
		if (button is TutorialButton)
		{
			this.tutorialButton = (TutorialButton)button;
		}
	}

	protected override void OnInit()
	{
		if (dataItem == null)
		{
			this.runeGUI.gameObject.SetActive(false);
			this.emptyContainer.gameObject.SetActive(true);
			this.amountText.gameObject.SetActive(false);
		}
		else
		{
			this.emptyContainer.gameObject.SetActive(false);
			this.runeGUI.gameObject.SetActive(true);
			// Passing true selects the inventory background in RuneGUI.
			this.runeGUI.Init(dataItem, true);
			this.amountText.gameObject.SetActive(true);
		}

		if (this.tutorialButton != null)
		{
			this.tutorialButton.EventData = GetTutorialButtonId();
		}

		// The remove marker is reset on every init; RuneSellTab turns it back on for the sell
		// list.
		this.removeImage.gameObject.SetActive(false);
	}

	public void ShowRemoveImage(bool value)
	{
		this.removeImage.gameObject.SetActive(value);
	}

	protected virtual string GetTutorialButtonId()
	{
		if (dataItem == null)
		{
			return string.Empty;
		}

		// Slot 2, quality 1, level 5 gives "inventory-rune-s2-q1-l5"; empty rows get an empty id.
		return "inventory-rune-s" + dataItem.slot + "-q" + dataItem.quality + "-l" + dataItem.level;
	}
}
