/*
 * A slot button for picking a hero to power up: an empty slot shows a select button and prompt,
 * and a filled slot shows the hero through a pooled HeroGUI. Both the select button and the hero
 * display report clicks by passing the whole button, so the caller can read Slot and Hero from it.
 * Disabling the button clears the hero but keeps the slot and the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HeroPowerupSelectHeroButton : MonoBehaviour
{
	public GUI3DText selectHeroText;
	public Button button;
	public Transform heroGUIContainer;

	HeroGUI heroGUI;

	HeroData hero;
	public HeroData Hero	{ get { return hero; } }
	Action<HeroPowerupSelectHeroButton> onClicked;

	int slot;
	public int Slot { get { return slot; } }

	public void Awake()
	{
		button.onClick.AddListener(OnButtonClicked);
	}

	public void Init(HeroData hero, int slot, Action<HeroPowerupSelectHeroButton> onClicked)
	{
		this.hero = hero;
		this.slot = slot;
		this.onClicked = onClicked;

		// For an empty slot the HeroGUI is hidden but kept, so a later filled slot reuses it
		// rather than taking another from the pool.
		if(hero == null)
		{
			if(heroGUI)
				heroGUI.gameObject.SetActive(false);

			button.gameObject.SetActive(true);
			selectHeroText.gameObject.SetActive(true);
		}
		else
		{
			button.gameObject.SetActive(false);
			selectHeroText.gameObject.SetActive(false);

			if(!heroGUI)
			{
				// A HeroGUI is taken from the pool only the first time a hero is shown, then
				// parented to the container and centred there with anchors, pivot and position all
				// at the middle.
				heroGUI = MonoBehaviorSingleton<PoolManager>.Instance.GetPool("HeroGUI").Retrieve().GetComponent<HeroGUI>();
				heroGUI.transform.SetParent(heroGUIContainer);
				heroGUI.transform.localRotation = Quaternion.identity;
				heroGUI.transform.localScale = Vector3.one;
				heroGUI.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
				heroGUI.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
				heroGUI.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
				heroGUI.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			}
			
			heroGUI.gameObject.SetActive(true);
			heroGUI.Init(hero, OnHeroGUIButtonClicked);
		}
	}

	void OnHeroGUIButtonClicked(HeroData hero)
	{
		if(onClicked != null)
			onClicked(this);
	}

	void OnButtonClicked()
	{
		if(onClicked != null)
			onClicked(this);
	}

	public void OnDisable()
	{
		// This resets the button to its empty state and keeps the same slot and callback.
		Init(null, slot, onClicked);
	}
}
