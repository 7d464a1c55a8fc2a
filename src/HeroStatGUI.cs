/*
 * Renders one hero stat row: a localized name, the stat's current value, an icon, and optionally
 * the change that a level, quality or awakening step would bring. Each part is filled only if its
 * widget is assigned. The static helpers map a HeroStat to an icon key, a display name and tooltip
 * text, and RuneStatGUI uses them as well. The tooltip button opens a TooltipScreen anchored to
 * the button itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HeroStatGUI : MonoBehaviour
{
    /// <summary>
    /// Which stat this row shows is set on the component, not passed to Show.
    /// </summary>
    public HeroStat stat;

    public Image statIcon;
	public GUI3DText statName;
	public GUI3DText statValue;
	public GUI3DText statDeltaValue;
	public Button tooltipButton;
	/// <summary>
	/// Assigned only when tooltipButton exists, which is also the only way ShowTooltip gets called.
	/// </summary>
	private RectTransform buttonRectTransform;
    public TooltipPosition tooltipPosition;
 
    public void Awake()
	{
		if (this.tooltipButton != null)
		{
			this.tooltipButton.onClick.AddListener(new UnityAction(this.ShowTooltip));

			this.buttonRectTransform = tooltipButton.GetComponent<RectTransform>();
		}
	}

	public void Show(HeroData hero, SquadData squad, int levelDelta = 0, int qualityDelta = 0, bool awakened = false)
	{
		if (this.statName)
		{
			this.statName.SetTags( GetStatName(this.stat) );
		}

		if (this.statValue)
		{
			string postfixTag;
			// Critical chance and critical damage get a percent sign; other stats get no suffix.
			if (this.stat == HeroStat.CriticalChance || this.stat == HeroStat.CriticalDamage)
			{
				postfixTag = "%";
			}
			else
			{
				postfixTag = string.Empty;
			}

			statValue.SetTags(GUI3DLocalization.Instance.FormatNumber (hero.GetHeroStat(this.stat, true, squad), GUI3DLocalizationNumberFormat.NumberNoDecimals) + postfixTag);
		}

		if (this.statIcon)
		{
			this.statIcon.sprite = MonoBehaviorSingleton<HeroStatIconFactory>.Instance.GetIcon (GetIconName(this.stat));
		}
		
		if (this.statDeltaValue)
		{
			// The delta is computed only when some change is requested; otherwise the delta widget
			// is hidden.
			if (levelDelta > 0 || qualityDelta > 0 || awakened)
			{
				int statValue = hero.GetHeroStat(this.stat, true, squad);
				// The second call applies the deltas, so the difference is what the change adds.
				// Example: 1200 now and 1350 after gives +150.
				int statDeltaValue = hero.GetHeroStat(this.stat, true, squad, levelDelta, qualityDelta, awakened);
				// If the change leaves the value equal, the delta widget is hidden, though its
				// text is still set below.
				this.statDeltaValue.gameObject.SetActive(statValue != statDeltaValue);

				string sign;
				// Zero and positive differences get a plus sign; negative ones get no added sign.
				if (statDeltaValue - statValue >= 0)
				{
					sign = "+";
				}
				else
				{
					sign = string.Empty;
				}

				string postfixTag;
				if (this.stat == HeroStat.CriticalChance || this.stat == HeroStat.CriticalDamage)
				{
					postfixTag = "%";
				}
				else
				{
					postfixTag = string.Empty;
				}

				this.statDeltaValue.SetTags(sign + GUI3DLocalization.Instance.FormatNumber (statDeltaValue-statValue, GUI3DLocalizationNumberFormat.NumberNoDecimals) + postfixTag);
			}
			else
			{
				this.statDeltaValue.gameObject.SetActive(false);
			}
		}
	}

    private void ShowTooltip()
	{
        TooltipScreen.Show(this.buttonRectTransform, this.tooltipPosition, Vector2.zero, GetStatTooltip(this.stat), GetStatName(this.stat));
	}

    public static string GetIconName(HeroStat stat)
    {
        switch (stat)
        {
            case HeroStat.Health:
                return "Health";
            case HeroStat.Damage:
                return "Damage";
            case HeroStat.Defense:
                return "Defense";
            case HeroStat.Speed:
                return "Speed";
            case HeroStat.CriticalChance:
                return "CriticalChance";
            case HeroStat.CriticalDamage:
                return "CriticalDamage";
            default:
                return "Unknown";
        }
    }

    /// <summary>
    /// Names come from the Hero localization table with English fallbacks; an unknown stat returns
    /// an unlocalized Unknown.
    /// </summary>
    public static string GetStatName(HeroStat stat)
    {
        switch (stat)
        {
            case HeroStat.Health:
                return GUI3DLocalization.Instance.GetText("Hero", "Health", "Health");
            case HeroStat.Damage:
                return GUI3DLocalization.Instance.GetText("Hero", "Damage", "Damage");
            case HeroStat.Defense:
                return GUI3DLocalization.Instance.GetText("Hero", "Defense", "Defense");
            case HeroStat.Speed:
                return GUI3DLocalization.Instance.GetText("Hero", "Speed", "Speed");
            case HeroStat.CriticalChance:
                return GUI3DLocalization.Instance.GetText("Hero", "CriticalChance", "Crit Rate");
            case HeroStat.CriticalDamage:
                return GUI3DLocalization.Instance.GetText("Hero", "CriticalDamage", "Critical");
            default:
                return "Unknown";
        }
    }

    /// <summary>
    /// Same mapping as GetStatName, but read from the Tooltip table.
    /// </summary>
    public static string GetStatTooltip(HeroStat stat)
    {
        switch (stat)
        {
            case HeroStat.Health:
                return GUI3DLocalization.Instance.GetText("Tooltip", "Health", "Health");
            case HeroStat.Damage:
                return GUI3DLocalization.Instance.GetText("Tooltip", "Damage", "Damage");
            case HeroStat.Defense:
                return GUI3DLocalization.Instance.GetText("Tooltip", "Defense", "Defense");
            case HeroStat.Speed:
                return GUI3DLocalization.Instance.GetText("Tooltip", "Speed", "Speed");
            case HeroStat.CriticalChance:
                return GUI3DLocalization.Instance.GetText("Tooltip", "CriticalChance", "Crit Rate");
            case HeroStat.CriticalDamage:
                return GUI3DLocalization.Instance.GetText("Tooltip", "CriticalDamage", "Critical");
            default:
                return "Unknown";
        }
    }
}
