/*
 * Shows one rune stat as a row, reusing HeroStatGUI's names and icons. The rune's attribute id is
 * mapped to a HeroStat, and the value is taken at the rune's current level. GenericRuneDataScreen
 * calls Show for rows that have a stat and Hide for the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuneStatGUI : MonoBehaviour
{
	public Image statIcon;
	public GUI3DText statName;
	public GUI3DText statValue;

	public void Show(RuneStat runeStat, RuneData rune)
	{
		this.gameObject.SetActive(true);
		HeroStat heroStat = AttributeMasterList.GetHeroStatFromAttributeId(runeStat.StatId);
		if (this.statName)
		{
			this.statName.SetTags(HeroStatGUI.GetStatName(heroStat));
		}

		if (this.statValue)
		{
			string postfixTag;
			// Percent modifiers and the two critical stats get a percent sign; every value gets a
			// leading plus.
			if (runeStat.ModifierType == RuneStatModifierType.Percent || heroStat == HeroStat.CriticalChance || heroStat == HeroStat.CriticalDamage)
			{
				postfixTag = "%";
			}
			else
			{
				postfixTag = string.Empty;
			}

			this.statValue.SetTags("+ " + GUI3DLocalization.Instance.FormatNumber(runeStat.GetValue(rune.level), GUI3DLocalizationNumberFormat.NumberNoDecimals) + postfixTag);
		}

		if (this.statIcon)
		{
			this.statIcon.sprite = MonoBehaviorSingleton<HeroStatIconFactory>.Instance.GetIcon(HeroStatGUI.GetIconName(heroStat));
		}
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
