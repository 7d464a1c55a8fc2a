/*
 * Button for one skill. Show binds a SkillEntry and two callbacks, sets the icon, name and faction
 * background, clears the selection frame and activates the object. Clicks, and pointer-down events
 * when the assigned Button is a HoldButton, pass the bound skill to those callbacks. OnSelect and
 * OnDeselect only toggle the selection frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkillButton : MonoBehaviour
{
	public Image icon;
	public Image background;
	public Button button;
	public GUI3DText nameText;
	public GameObject frameSelected;

	SkillEntry skill;
	Action<SkillEntry> clickCallback;
	Action<SkillEntry> pointerDownCallback;

	public SkillEntry Skill {
		get {
			return skill;
		}
	}

	public void Awake()
	{
		if(button) button.onClick.AddListener(OnClick);

		// Pointer-down is wired only when the assigned Button is a HoldButton; otherwise
		// pointerDownCallback is never invoked.
		var holdButton = button as HoldButton;
		if(holdButton != null) holdButton.SetOnPointerDownCallback(OnPointerDown);
	}

	void OnClick()
	{
		// Hide sets the click callback to null, so clicks arriving after Hide are ignored.
		if(clickCallback != null) clickCallback(skill);
	}

	void OnPointerDown()
	{
		if(pointerDownCallback != null) pointerDownCallback(skill);
	}

	public void Show(SkillEntry skill, HeroData hero, Action<SkillEntry> clickCallback, Action<SkillEntry> pointerDownCallback)
	{
		this.skill = skill;
		this.clickCallback = clickCallback;
		this.pointerDownCallback = pointerDownCallback;

		if (icon)
			icon.sprite = MonoBehaviorSingleton<SkillIconFactory>.Instance.GetIcon(skill.Icon);

		if(nameText)
		{
			nameText.SetTags(new object[]{skill.NameLocalizable});
		}

		if(frameSelected)
		{
			// Each Show starts deselected; the caller marks the chosen button afterwards with
			// OnSelect.
			frameSelected.SetActive(false);
		}

		if (background) 
			background.sprite = MonoBehaviorSingleton<SkillIconFactory>.Instance.GetBackgroundForSkillByFaction(hero.FactionEntry.Id);

		gameObject.SetActive(true);
	}

	public void Hide()
	{
		skill = null;
		clickCallback = null;

		gameObject.SetActive(false);
	}

	public void OnSelect()
	{
		if (frameSelected)
		{
			frameSelected.SetActive(true);
		}
	}

	public void OnDeselect()
	{
		if (frameSelected)
		{
			frameSelected.SetActive(false);
		}
	}
}
