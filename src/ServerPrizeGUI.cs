/*
 * Shows one server prize as an icon and an amount. Rune and hero prizes also get quality stars or
 * a min–max quality range, and a tooltip is available on demand. Show first hides every optional
 * widget through SetOffHeroStuff, then branches on PrizeType. Runes use a set-specific rune icon
 * or the generic prize icon, heroes use a portrait texture that falls back to the icon, and other
 * types use the icon from ServerPrizeIconFactory. The tooltip button builds a body and a title
 * from the stored prize, and both must be non-empty for a tooltip to appear.
 */
using System;
using I2.Loc;
using UnityEngine;

public class ServerPrizeGUI : MonoBehaviour 
{
	public UnityEngine.UI.Image icon;
	public GUI3DText amount;
	public UnityEngine.UI.Button tooltipButton;
	public TooltipPosition tooltipPosition;
	/// <summary>
	/// Anchor for the tooltip; it stays null when no tooltipButton is assigned.
	/// </summary>
	private RectTransform buttonTransform;
	/// <summary>
	/// Set by Show and read by both tooltip builders, so the tooltip relies on Show having run.
	/// </summary>
	private ServerPrizeData serverPrize;

	public GameObject starsContainer;
	public GameObject starInterval;
	public GUI3DText qualityText;
	public GUI3DLayout gearsStarsLayout;
	public GUIStarsGroup heroStarsGroup;
	public UnityEngine.UI.RawImage heroPortrait;

	public void Awake()
	{
		if (tooltipButton != null)
		{
			tooltipButton.onClick.AddListener(ShowTooltip);
			buttonTransform = tooltipButton.GetComponent<RectTransform>();
		}

		// Starts with all quality and portrait widgets hidden, so nothing shows before the first
		// Show.
		SetOffHeroStuff();
	}

	public void Show(ServerPrizeData prizeData)
	{
		serverPrize = prizeData;
		// Resets before each Show, so widgets from an earlier prize type do not linger when the
		// component is reused.
		SetOffHeroStuff();

		// The whole image and quality branch is skipped when icon is unassigned; the amount below
		// is still set.
		if (icon != null)
		{
			if (prizeData.PrizeType == ServerPrizeType.Rune)
			{
				if(starsContainer) starsContainer.SetActive(true);
				ServerRunePrizeEntry rewardItem = prizeData.GetServerRunePrizeEntry();

				// Qualities are stored zero-based and shown one higher. A 0..0 range loads the
				// layout "1star", and a 2..4 range shows the text "3 - 5".
				int min = rewardItem.PrizeMinQuality + 1;
				int max = rewardItem.PrizeMaxQuality + 1;

				if (min == max)
				{
					if (gearsStarsLayout)
					{
						gearsStarsLayout.gameObject.SetActive(true);
						gearsStarsLayout.LoadFromLayout(min + "star");
					}
				}
				else
				{
					SetQualityText(min.ToString(), max.ToString());
				}

				// If more than one possible rune icon, replace the standard rune GUI with the "?" icon
				if(rewardItem.PossibleSets.Length == 1)
				{
					// With a single possible set, a random icon of that set is used; if the
					// factory returns no sprite, the generic prize icon is used instead.
					Sprite runeSprite = MonoBehaviorSingleton<RuneIconFactory>.Instance.GetRandomRuneIconForSet(rewardItem.PossibleSets[0]);                    
					if( runeSprite != null)
					{
						icon.gameObject.SetActive(true);
						icon.sprite = runeSprite;
					}
					else
					{
						SetIconImage(prizeData);
					}
				}
				else
				{
					SetIconImage(prizeData);
				}
			}
			else if (prizeData.PrizeType == ServerPrizeType.Hero)
			{
				if(starsContainer) starsContainer.SetActive(true);

				// Same one-higher quality display as runes, but an equal min and max fills the
				// hero stars group instead of a layout.
				int min = prizeData.GetServerHeroPrizeEntry().PrizeMinQuality + 1;
				int max = prizeData.GetServerHeroPrizeEntry().PrizeMaxQuality + 1;

				if (min == max)
				{
					if (heroStarsGroup)
					{
						heroStarsGroup.gameObject.SetActive(true);
						heroStarsGroup.Init(min, HeroGUIStarType.Normal);
					}
				}
				else
				{
					SetQualityText(min.ToString(), max.ToString());
				}

				if (heroPortrait)
				{
					SetHeroPortrait(prizeData);
					// SetHeroPortrait hides icon and shows the portrait. If no texture came back,
					// SetIconImage hides the portrait again and shows the generic icon. Without a
					// heroPortrait field, a hero prize leaves icon hidden.
					if (heroPortrait.texture == null)
					{
						SetIconImage(prizeData);
					}
				}
			}
			else
			{
				SetIconImage(prizeData);
			}	
		}
		if (amount != null)
		{
			// Refill prizes show the fixed text MAX, boosts show their duration formatted by
			// DateUtil, and every other type shows the raw PrizeAmount. A boost id with no entry
			// leaves the amount text untouched.
			if (serverPrize.PrizeType == ServerPrizeType.RefillEnergy
			    || serverPrize.PrizeType == ServerPrizeType.RefillMultiplayerEnergy)
				amount.SetTags(new object[]{ "MAX" });
			else if (serverPrize.PrizeType == ServerPrizeType.Boost)
			{
				BoostEntry boostEntry = MasterList<BoostMasterList,BoostEntry>.Instance.GetEntryById(prizeData.PrizeId);

				if (boostEntry != null)
					amount.SetTags(new object[]{DateUtil.FormatTimeToTinyDHMS(boostEntry.Duration)});
			}
			else
				amount.SetTags(new object[]{ serverPrize.PrizeAmount });
		}
	}

	/// <summary>
	/// Used only when min and max quality differ; enables the interval widget and shows the range
	/// as "min - max".
	/// </summary>
	void SetQualityText(string min, string max)
	{
		if(starInterval) starInterval.SetActive(true);
		string qualityString = min + " - " + max;
		if (qualityText) qualityText.SetTags(new object[]{ qualityString });
	}

	/// <summary>
	/// Hides the hero portrait and shows the factory icon for the prize. It is the default path and
	/// also the fallback for rune and hero prizes.
	/// </summary>
	private void SetIconImage(ServerPrizeData prizeData)
	{
		if (heroPortrait) 
			heroPortrait.gameObject.SetActive(false); 

		icon.gameObject.SetActive(true);

		icon.sprite = MonoBehaviorSingleton<ServerPrizeIconFactory>.Instance.GetIcon(prizeData);
	}

	void SetHeroPortrait(ServerPrizeData prizeData)
	{
		icon.gameObject.SetActive(false);

		if (heroPortrait)
		{
			heroPortrait.gameObject.SetActive(true);

			heroPortrait.texture = MonoBehaviorSingleton<PortraitFactory>.Instance.GetPortraitForAvatar(
				prizeData.GetServerHeroPrizeEntry().AvatarId);
		}
	}

	/// <summary>
	/// Builds the localized tooltip body for the stored prize. Types with no case, and boosts other
	/// than ExperienceMultiplier, return an empty string, which suppresses the tooltip.
	/// </summary>
	private string GetTooltipText()
	{
		string text = string.Empty;

		switch (serverPrize.PrizeType)
		{
		case ServerPrizeType.Rune:
			// One possible set uses that set's tooltip text from RuneIconFactory; several sets use
			// the generic rune text.
			ServerRunePrizeEntry entry = serverPrize.GetServerRunePrizeEntry();

			if (entry.PossibleSets.Length == 1) 
			{
				text = MonoBehaviorSingleton<RuneIconFactory>.Instance.GetSetTooltipText(entry.PossibleSets[0]).ToString();
			} 
			else 
			{
				text = GUI3DLocalization.Instance.GetText("Tooltip", "RUNE_REWARD_TOOLTIP", string.Empty);
			}

			break;

		case ServerPrizeType.Scroll:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "SCROLL_REWARD_TOOLTIP", string.Empty);
			break;
		case ServerPrizeType.LuckyStone:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "LUCKY_STONE_REWARD_TOOLTIP", string.Empty);
			break;
		case ServerPrizeType.XP:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "XP_REWARD_TOOLTIP", string.Empty);
			break;
		case ServerPrizeType.Gold:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "GOLD_TOOLTIP", string.Empty);
			break;
		case ServerPrizeType.Gems:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "GEMS_TOOLTIP", string.Empty);
			break;
		case ServerPrizeType.Energy:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "ENERGY_TOOLTIP", string.Empty);
			break;
		case ServerPrizeType.MultiplayerEnergy:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "MP_ENERGY_TOOLTIP", string.Empty);
			break;
		case ServerPrizeType.Resource:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "PROMOTE_RESOURCES_REWARD_TOOLTIP", string.Empty);
			break;
		case ServerPrizeType.Hero:
			// Find the hero entry
			if (!string.IsNullOrEmpty(serverPrize.PrizeId))
			{
				// The lookup key is the avatar id up to its first '-' plus "_TOOLTIP", e.g.
				// "abc-x" becomes "abc_TOOLTIP". An id without '-' is used whole.
				ServerHeroPrizeEntry heroPrize = serverPrize.GetServerHeroPrizeEntry();

				if (heroPrize != null)
				{
					// Find the hero locTag

					string heroTag = heroPrize.AvatarId;

					// Split at first '-' (omit alpha)
					string parsedHeroTag = heroTag.Split('-')[0] + "_TOOLTIP";

					// Lookup
					text = GUI3DLocalization.Instance.GetText("Tooltip", parsedHeroTag, string.Empty);
				}
			}

			// Default to hero text
			if (string.IsNullOrEmpty(text))
			{
				// Reached when the prize id is empty, no hero entry exists, or the avatar-specific
				// key gives empty text.
				text = GUI3DLocalization.Instance.GetText("Tooltip", "HERO_TOOLTIP", string.Empty);
			}

			break;
		case ServerPrizeType.Boost:
			BoostEntry entryBoost = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(serverPrize.PrizeId);

			if (entryBoost != null && entryBoost.BoostType == BoostType.ExperienceMultiplier)
			{
				text = GUI3DLocalization.Instance.GetText("Prizes", "ExperienceMultiplier_DESCRIPTION", string.Empty);
				// Duration is divided by 3600 with integer division before it replaces {0}, so
				// 5400 becomes 1 and 7200 becomes 2.
				text = text.Replace("{0}", (entryBoost.Duration / 3600).ToString());
			}
			else if (entryBoost != null)
			{
				// Other boost types only log an error and keep the empty text, so no tooltip
				// appears for them.
				Debug.LogError("Description not implemented for boost type " + entryBoost.BoostType);
			}

			break;
		}

		return text;
	}

	/// <summary>
	/// Mirrors GetTooltipText using _TITLE keys. Unlike the body, every boost type gets a title,
	/// taken from its BoostType name plus _NAME in the Prizes table.
	/// </summary>
	private string GetTooltipTitle()
	{
		string text = string.Empty;
		
		switch (serverPrize.PrizeType)
		{
		case ServerPrizeType.Rune:
			ServerRunePrizeEntry entry = serverPrize.GetServerRunePrizeEntry();

			if (entry.PossibleSets.Length == 1) 
			{
				text = MonoBehaviorSingleton<RuneIconFactory>.Instance.GetSetTooltipTitle(entry.PossibleSets[0]).ToString();
			} 
			else 
			{
				text = GUI3DLocalization.Instance.GetText("Tooltip", "RUNE_REWARD_TITLE", string.Empty);
			}

			break;
		case ServerPrizeType.Scroll:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "SCROLL_REWARD_TITLE", string.Empty);
			break;
		case ServerPrizeType.LuckyStone:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "LUCKY_STONE_REWARD_TITLE", string.Empty);
			break;
		case ServerPrizeType.XP:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "XP_REWARD_TITLE", string.Empty);
			break;
		case ServerPrizeType.Gold:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "GOLD_TITLE", string.Empty);
			break;
		case ServerPrizeType.Gems:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "GEMS_TITLE", string.Empty);
			break;
		case ServerPrizeType.Energy:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "ENERGY_TITLE", string.Empty);
			break;
		case ServerPrizeType.MultiplayerEnergy:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "MP_ENERGY_TITLE", string.Empty);
			break;
		case ServerPrizeType.Resource:
			text = GUI3DLocalization.Instance.GetText("Tooltip", "PROMOTE_RESOURCES_REWARD_TITLE", string.Empty);
			break;
		case ServerPrizeType.Hero:
			// Find the hero entry
			if (!string.IsNullOrEmpty(serverPrize.PrizeId))
			{
				ServerHeroPrizeEntry heroPrize = serverPrize.GetServerHeroPrizeEntry();

				if (heroPrize != null)
				{
					// Find the hero locTag
					string heroTag = heroPrize.AvatarId;

					// Split at first '-' (omit alpha)
					string parsedHeroTag = heroTag.Split('-')[0] + "_TITLE";

					// Lookup localization
					text = GUI3DLocalization.Instance.GetText("Tooltip", parsedHeroTag, string.Empty);
				}
			}
			
			// Default to hero text
			if (string.IsNullOrEmpty(text))
			{
				text = GUI3DLocalization.Instance.GetText("Tooltip", "HERO_TITLE", string.Empty);
			}

			break;
		case ServerPrizeType.Boost:
			BoostEntry entryBoost = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(serverPrize.PrizeId);
			if (entryBoost != null)
				text = GUI3DLocalization.Instance.GetText("Prizes", entryBoost.BoostType.ToString() + "_NAME", string.Empty);
			break;	
		}		
		
		return text;
	}

	private void ShowTooltip()
	{
		string text = GetTooltipText();
		string title = GetTooltipTitle();
		
		// Both strings are rebuilt on each click; if either is empty, the tooltip is not shown at
		// all.
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(title))
			return;
		
		TooltipScreen.Show(buttonTransform, tooltipPosition, Vector2.zero, text, title, false);
	}

	/// <summary>
	/// Hides the icon, portrait, stars container, interval and stars layout, blanks the quality
	/// text and clears the hero stars. Show then enables only what the current prize needs; every
	/// widget is null-checked here.
	/// </summary>
	private void SetOffHeroStuff()
	{
		if (qualityText) 
			qualityText.SetTags(new object[] { string.Empty });

		if (heroPortrait) 
			heroPortrait.gameObject.SetActive(false); 

		if (icon) 
			icon.gameObject.SetActive(false);

		if (starsContainer) 
			starsContainer.SetActive(false);

		if (starInterval)
			starInterval.SetActive(false);

		if (gearsStarsLayout) 
			gearsStarsLayout.gameObject.SetActive(false);

		if (heroStarsGroup)
		{
			heroStarsGroup.gameObject.SetActive(false);
			heroStarsGroup.ClearStars();
		}
	}
}
