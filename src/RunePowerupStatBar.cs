/*
 * One row on the powerup screen showing a rune stat's name, icon, current value and value after
 * the next level. RunePowerupScreen picks one of the Show methods for each bar. Each method
 * switches on or off every child it uses, because bars are reused and an earlier call may have
 * hidden them.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunePowerupStatBar : MonoBehaviour
{
	public GUI3DText statNameText;
	public GUI3DText statCurrentValueText;
	public GUI3DText statAfterValueText;
	public GameObject newStatText;
	public GameObject upgradeArrow;
	public Image statIcon;

	/// <summary>
	/// The main stat shows real values for the current and the next level, both taken from
	/// GetValue.
	/// </summary>
	public void ShowMainStat(RuneData rune)
	{
		gameObject.SetActive(true);

		statNameText.gameObject.SetActive(true);
		statCurrentValueText.gameObject.SetActive(true);
		statAfterValueText.gameObject.SetActive(true);
		upgradeArrow.gameObject.SetActive(false);
		newStatText.SetActive(false);

		RuneStat mainStat = rune.MainStat;
		HeroStat stat = AttributeMasterList.GetHeroStatFromAttributeId(mainStat.StatId);
		int currentValue = mainStat.GetValue(rune.level);

		statNameText.SetTags(HeroStatGUI.GetStatName(stat));
		// A percent stat with value 12 is written "+12 %"; other stats get no suffix.
		if (mainStat.ModifierType == RuneStatModifierType.Percent ||
			stat == HeroStat.CriticalChance ||
			stat == HeroStat.CriticalDamage)
		{
			statCurrentValueText.SetTags("+" + currentValue + " %");
		}
		else
		{
			statCurrentValueText.SetTags("+" + currentValue);
		}

		// Below max level the next value is shown with the arrow; at max level the next column
		// shows "-".
		if (!rune.IsMaxLevel)
		{
			upgradeArrow.gameObject.SetActive(true);

			int nextLevelValue = mainStat.GetValue(rune.level + 1);
			if (mainStat.ModifierType == RuneStatModifierType.Percent ||
				stat == HeroStat.CriticalChance ||
				stat == HeroStat.CriticalDamage)
			{
				statAfterValueText.SetTags("+ " + nextLevelValue + " %");
			}
			else
			{
				statAfterValueText.SetTags("+ " + nextLevelValue);
			}
		}
		else
		{
			upgradeArrow.gameObject.SetActive(false);
			statAfterValueText.SetTags("-");
		}

		// statIcon is optional on the prefab.
		if (statIcon)
		{
			statIcon.gameObject.SetActive(true);
			statIcon.sprite = HeroStatIconFactory.Instance.GetIcon(HeroStatGUI.GetIconName(stat));
		}
	}

	/// <summary>
	/// Secondary stats show GetValue(0) as their current value. willUpgrade only chooses between
	/// "?" with the arrow and "-" for the next column, since no next value is computed here.
	/// </summary>
	public void ShowSecondaryStat(RuneStat runeStat, bool willUpgrade)
	{
		gameObject.SetActive(true);

		statNameText.gameObject.SetActive(true);
		statCurrentValueText.gameObject.SetActive(true);
		statAfterValueText.gameObject.SetActive(true);
		newStatText.SetActive(false);

		HeroStat stat = AttributeMasterList.GetHeroStatFromAttributeId(runeStat.StatId);

		statNameText.SetTags(HeroStatGUI.GetStatName(stat));

		string currentValue = string.Empty;
		if (runeStat.ModifierType == RuneStatModifierType.Percent ||
			stat == HeroStat.CriticalChance ||
			stat == HeroStat.CriticalDamage)
		{
			currentValue = "+" + runeStat.GetValue(0) + " %";
		}
		else
		{
			currentValue = "+" + runeStat.GetValue(0);
		}

		statCurrentValueText.SetTags(currentValue);
	
		if (willUpgrade)
		{
			upgradeArrow.gameObject.SetActive(true);
			statAfterValueText.SetTags("?");
		}
		else
		{
			upgradeArrow.gameObject.SetActive(false);
			statAfterValueText.SetTags("-");
		}

		if (statIcon)
		{
			statIcon.gameObject.SetActive(true);
			statIcon.sprite = HeroStatIconFactory.Instance.GetIcon(HeroStatGUI.GetIconName(stat));
		}
	}

	/// <summary>
	/// Hides every text and the icon and shows only the new stat label, for the slot where the next
	/// level adds a stat.
	/// </summary>
	public void ShowAsNewStat()
	{
		gameObject.SetActive(true);

		statNameText.gameObject.SetActive(false);
		statCurrentValueText.gameObject.SetActive(false);
		statAfterValueText.gameObject.SetActive(false);
		upgradeArrow.gameObject.SetActive(false);
		// Like the other Show methods, this one checks statIcon for null first.
		if (statIcon)
			statIcon.gameObject.SetActive(false);
		newStatText.SetActive(true);
	}

	/// <summary>
	/// Hides the whole row; any Show method activates it again.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
