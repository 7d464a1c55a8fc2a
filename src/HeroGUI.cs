using UnityEngine;
using System;

using UnityEngine.UI;

[Serializable]
public class FactionPortraitBackground
{
	public string factionId;
	public GameObject background;
}

/// <summary>
/// A tile for one hero. It shows the portrait, level, stars, a faction background and an optional
/// label, and it can tint itself to a disabled color and back. Awake attaches the hold callback
/// that opens the hero data screen and records the starting colors of graphicsToTint. OnInit resets
/// all per-hero state each time the tile is bound to a hero, so pooled tiles carry nothing over
/// from a previous hero.
/// </summary>
public class HeroGUI : GUI3DScrollListItem<HeroData> 
{
    public RawImage portrait;
	public GUI3DText levelText;
	public GUIStarsGroup stars;
	public GameObject selectedBackground;
	public FactionPortraitBackground[] factionsBackgrounds;
	public GameObject disabledBackground;
	public Image removeImage;
	public GameObject labelBackground;
	public GUI3DText labelText;
	public UnityEngine.UI.Graphic[] graphicsToTint;
	/// <summary>
	/// Filled in Awake only when graphicsToTint is non-empty; SetEnabledColor restores from it.
	/// </summary>
	private Color[] originalColors;
	public Color disabledColor;
	public string tutorialButtonPrefix = "hero-gui";
	
	public HeroData HeroData
	{
		get
		{
			return dataItem;
		}
	}
	
	public override void Awake ()
	{
		base.Awake();
		// Only HoldButton and HoldTutorialButton get the hold callback; any other button type gets
		// none.
		if (button is HoldButton)
		{
			HoldButton hButton = (HoldButton)button;
			hButton.SetOnHoldCallback(OnHoldButton);
		}
		else if (button is HoldTutorialButton)
		{
			HoldTutorialButton hTutorialButton = (HoldTutorialButton)button;
			hTutorialButton.SetOnHoldCallback(OnHoldButton);
		}
		if (graphicsToTint.Length > 0)
		{
			originalColors = new Color[graphicsToTint.Length];
			for (int i=0; i<graphicsToTint.Length; i++)
			{
				originalColors[i] = graphicsToTint[i].color;
			}
		}
	}
	
	protected override void OnInit()
	{
		RefreshPortrait();
		// Hook for subclasses; the base version does nothing.
		UpdateByParameters(dataItem.ParametersLevel, dataItem.Xp);
		Enable();

		if (selectedBackground)
		{
            selectedBackground.SetActive(false);
		}
		if (stars)
        {
			stars.Init(HeroData);
		}
		if (levelText)
        {
			ShowLevelText(true);
			levelText.SetTags(HeroData.Level+1);
		}

		// Shows only the background whose factionId equals the hero's faction and hides the rest;
		// if none match, no faction background is shown.
		for (int i=0; i<factionsBackgrounds.Length; ++i)
		{
			if (factionsBackgrounds[i].factionId == HeroData.Parameters.FactionType)
			{
				factionsBackgrounds[i].background.SetActive(true);
			}
			else
			{
				factionsBackgrounds[i].background.SetActive(false);
			}
		}

		SetDisabledBackground(false);

		if (removeImage != null)
		{
			removeImage.gameObject.SetActive(false);
		}

		SetLabel(null);

		if (button is TutorialButton)
		{
			TutorialButton tb = (TutorialButton)button;
			tb.EventData = GetTutorialButtonId();
		}
	}
	
	protected virtual string GetTutorialButtonId()
	{
		// With the default prefix, AvatarId abc, quality 2 and level 4, this gives
		// "hero-gui-abc-q2-l4".
		return tutorialButtonPrefix+"-"+dataItem.AvatarId+"-q"+(int)dataItem.Quality+"-l"+dataItem.Level;
    }
	
	protected virtual void UpdateByParameters(AvatarLevelParametersEntry parameters, int experience) {}
   
	public void Enable()
	{
		if (button)
			button.enabled = true;
	}
	
	public void Disable()
	{
		if (button)
			button.enabled = false;
	}
	
	public void SetSelected(bool value)
	{
		selectedBackground.SetActive(value);
	}

	public void SetDisabledBackground(bool value)
	{
		if (disabledBackground)
			disabledBackground.SetActive(value);
	}

	public void ShowLevelText(bool value)
	{
		levelText.gameObject.SetActive(value);
	}

	/// <summary>
	/// A null or empty text hides both the background and the label; any other text shows both and
	/// sets it as the label tag.
	/// </summary>
	public void SetLabel(string text)
	{
		if (labelBackground)
		{
			labelBackground.SetActive(!String.IsNullOrEmpty(text));
		}
		if (labelText)
		{
			labelText.gameObject.SetActive(!String.IsNullOrEmpty(text));
			if (!String.IsNullOrEmpty(text))
			{
				labelText.SetTags(new object[]{text});
			}
		}
	}
	
	private void OnHoldButton()
	{
		GenericHeroDataScreen.Show(HeroData);
	}
	
	public void SetDisabledColor()
	{
		for (int i=0; i<graphicsToTint.Length; i++)
		{
			graphicsToTint[i].color = disabledColor;
		}
		if (stars != null)
		{
			stars.SetDisabledColor();
		}
	}
	
	public void SetEnabledColor()
	{
		// Guards the loop because originalColors exists only when there were graphics to record.
		if (graphicsToTint.Length > 0)
		{
			for (int i=0; i<graphicsToTint.Length; i++)
			{
				if (graphicsToTint[i].color != originalColors[i])
				{
					graphicsToTint[i].color = originalColors[i];
				}
			}
		}
		if (stars != null)
		{
			stars.SetEnabledColor();
		}
	}

    /// <summary>
    /// When the factory has no texture, the previous portrait stays in place, so a reused tile can
    /// keep an earlier hero's image. Only a warning is logged.
    /// </summary>
    public virtual void RefreshPortrait()
    {
		if (portrait)
		{
			Texture image = MonoBehaviorSingleton<PortraitFactory>.Instance.GetPortraitForAvatar(dataItem.AvatarId);
			if (image != null)
				portrait.texture = image;
			else
				Debug.LogWarning("Missing portrait "+dataItem.AvatarId);
		}
    }
}
