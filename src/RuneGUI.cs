/*
 * Draws a single rune: its slot icon, a set background that differs between inventory and equipped
 * views, a star row from its quality, and the main stat icon and value. Update redraws the value
 * whenever the rune's level changes, so views showing a rune that is being powered up follow the
 * new level without being initialised again.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuneGUI : MonoBehaviour
{
	public Image runeIcon;
	public Image runeBackground;
	public Image selectedFrame;
	public RuneData rune;
	public GUI3DLayout starLayout;
	public Image mainStatIcon;
	public GUI3DText mainStatText;

	private int lastLevel = -1;

	public void Init(RuneData rune, bool isFromInventory = false)
	{
		this.rune = rune;

		this.runeIcon.sprite = RuneIconFactory.Instance.GetIcon(rune.slot);
		this.runeBackground.sprite = isFromInventory ? 
			RuneIconFactory.Instance.GetInventoryBackground(rune.SetParameters.Id) :
			RuneIconFactory.Instance.GetEquippedBackground(rune.SetParameters.Id);
		// Quality is zero-based: quality 2 loads the layout named "3star".
		this.starLayout.LoadFromLayout((this.rune.quality + 1) + "star");

		HeroStat stat = AttributeMasterList.GetHeroStatFromAttributeId(this.rune.MainStat.StatId);
		this.mainStatIcon.sprite = HeroStatIconFactory.Instance.GetIcon(HeroStatGUI.GetIconName(stat));

		Refresh();

		// Recorded after Refresh so the next Update sees no change and does not redraw again.
		this.lastLevel = rune.level;

		// Init always clears the selection frame, so callers that mark a rune as selected must do
		// it after Init.
		SetSelected(false);
	}

	public void Update()
	{
		if(this.rune == null)
		{
			return;
		}

		if(this.lastLevel != rune.level)
		{
			Refresh();
			this.lastLevel = rune.level;
		}
	}

	public void Refresh()
	{
		RuneStat mainStat = rune.MainStat;
		HeroStat stat = AttributeMasterList.GetHeroStatFromAttributeId(mainStat.StatId);

		string tmpSuffix;
		// Percent modifiers and the two critical stats get a "%" suffix, so a CriticalChance value
		// is shown as "+", the formatted number, then "%".
		if (mainStat.ModifierType == RuneStatModifierType.Percent ||
			stat == HeroStat.CriticalChance ||
			stat == HeroStat.CriticalDamage)
		{
			tmpSuffix = "%";
		}
		else
		{
			tmpSuffix = string.Empty;
		}

		this.mainStatText.SetTags("+" + GUI3DLocalization.Instance.FormatNumber(mainStat.GetValue(rune.level), GUI3DLocalizationNumberFormat.NumberNoDecimals) + tmpSuffix);
	}

	public void SetSelected(bool value)
	{
		if (selectedFrame != null)
		{
			selectedFrame.gameObject.SetActive(value);
		}
	}
}
