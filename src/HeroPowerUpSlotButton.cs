/*
 * Shows one slot of the power-up panel. An empty slot shows the "add hero" text and a row of
 * pooled star icons. A filled slot shows a HeroGUI, created on first use, with its remove image
 * on. The slot's own button and the HeroGUI's click both pass the slot's hero to the callback
 * given to Init. OnDisable resets the slot to empty and keeps its star count and callback, so it
 * clears pooled slots and is also called directly to empty one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class HeroPowerUpSlotButton : MonoBehaviour
{
    public HeroGUI heroGUIPrefab;
    public GUI3DText addHeroText;
    public Button button;
    public Transform heroGUIContainer;
    public RectTransform starsContainer;
    public GameObject starPrefab;
    public GUI3DLayout layout;

	private HeroGUI heroGUI;
    private HeroData hero;
    private Action<HeroData> onClicked;
    private int stars;

    private List<PoolGameObject> starsGUI = new List<PoolGameObject>();

    public HeroData Hero { get { return hero; } }
    public int Stars { get { return stars; } }

    public void Awake()
    {
        button.onClick.AddListener(OnButtonClicked);
    }

    public void Init(HeroData hero, int stars, Action<HeroData> onClicked)
    {
        this.hero = hero;
        this.stars = stars;
        this.onClicked = onClicked;

        if (hero == null)
        {
            if (heroGUI)
            {
                heroGUI.gameObject.SetActive(false);
            }

            addHeroText.gameObject.SetActive(true);
            starsContainer.gameObject.SetActive(true);

            // Stars are rebuilt only when the count changes. All held stars go back to the pool,
            // then `stars` new ones come from the pool named after the prefab. With stars 0 the
            // row is simply emptied.
            if (starsGUI.Count != stars)
            {
                for (int i = 0; i < starsGUI.Count; i++)
                {
                    starsGUI[i].Return();
                }

                starsGUI.Clear();

                for (int i = 0; i < stars; i++)
                {
                    PoolGameObject starGUI = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(starPrefab.gameObject.name).Retrieve();
                    starGUI.transform.SetParent(starsContainer);
                    starGUI.transform.localScale = Vector3.one;
                    starsGUI.Add(starGUI);
                }
            }
            button.gameObject.SetActive(true);
            // Zero stars means a plain power-up slot, and any star count selects the rank-up
            // layout.
            if (stars == 0)
            {
                layout.LoadFromLayout("Default");
            } else
            {
                layout.LoadFromLayout("Rankup");                
            }
        } else
        {
            addHeroText.gameObject.SetActive(false);
            starsContainer.gameObject.SetActive(false);
            // The slot button hides while a hero fills the slot, so clicks then arrive through the
            // HeroGUI instead.
            button.gameObject.SetActive(false);

            // The HeroGUI is made once per slot and reused by later Init calls. Centred anchors
            // and pivot with a zero position put it in the middle of the container.
            if (!heroGUI)
            {
                heroGUI = Instantiate(heroGUIPrefab.gameObject).GetComponent<HeroGUI>();
                heroGUI.transform.SetParent(heroGUIContainer);
                heroGUI.transform.localRotation = Quaternion.identity;
                heroGUI.transform.localScale = Vector3.one;
                heroGUI.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
                heroGUI.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
                heroGUI.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
                heroGUI.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
            heroGUI.gameObject.SetActive(true);
            heroGUI.Init(hero, OnHeroGUIButtonClicked);
            heroGUI.removeImage.gameObject.SetActive(true);
        }
    }

    private void OnHeroGUIButtonClicked(HeroData hero)
    {
        if (onClicked != null)
        {
            onClicked(hero);
        }
    }

    private void OnButtonClicked()
    {
        if (onClicked != null)
        {
            onClicked(hero);
        }
    }

    /// <summary>
    /// This is public because the tab calls it to empty a slot. It also runs when the object is
    /// disabled.
    /// </summary>
    public void OnDisable()
    {
        Init(null, stars, onClicked);
    }
}
