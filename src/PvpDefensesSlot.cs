/*
 * One slot in the defense party. It switches between the layouts "addhero", "selecthero",
 * "selected" and "notavailable". Holding a hero spawns a 3D preview from HeroFactory, shows the
 * hero's power rating and picks a faction background. Each frame the preview is re-parented under
 * the container and the slot camera copies the hero's portrait camera transform. Button clicks go
 * to callbacks supplied by Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PvpDefensesSlot : MonoBehaviour
{
    [Serializable]
	public class PartyFactionBackground
    {
        public string factionId;
        public Sprite backgroundSprite;
    }
	
	public PartyFactionBackground[] factionsBackgrounds;
	
    public GUI3DLayout layout;
    public GUI3DText powerRatingText;
    
    public Image factionBackground;

    public Button addHeroButton;
    public Button portraitButton;
    public Button removeHeroButton;

    public GameObject heroViewContainer;
    public Transform heroCamera;

    Action<PvpDefensesSlot> addHeroCallback;
    Action<PvpDefensesSlot> removeHeroCallback;

    HeroData hero;
    public HeroData Hero
    {
        get { return hero; }
    }

    HeroView heroView;
    
    public void Awake()
	{
	    addHeroButton.onClick.AddListener(OnAddHeroButton);
	    removeHeroButton.onClick.AddListener(OnRemoveHeroButton);
	    portraitButton.onClick.AddListener(OnPortraitButton);
	}
    
    /// <summary>
    /// The button handlers call these callbacks directly, so Init must run before any click.
    /// </summary>
    public void Init(Action<PvpDefensesSlot> addHeroCallback, Action<PvpDefensesSlot> removeHeroCallback, bool available)
    {
        this.hero = null;
        this.addHeroCallback = addHeroCallback;
        this.removeHeroCallback = removeHeroCallback;

        SetAvailable(available);
    }
    
    /// <summary>
    /// With friendData the rating is computed from that data; otherwise it comes from the player's
    /// own squad.
    /// </summary>
    public void SetHero(HeroData hero, FriendData friendData = null)
    {
        this.hero = hero;

        // The old preview is destroyed before anything else, so passing null also removes the
        // model.
        if (heroView)
        {
            Destroy(heroView.gameObject);
            heroView = null;
        }

        if (hero != null)
        {
            if (friendData != null)
            {
                powerRatingText.SetTags(hero.GetPowerRating(friendData));
            }
            else
            {
                powerRatingText.SetTags(hero.GetPowerRating(GameData.Instance.PlayerData.SquadData));
            }

            layout.LoadFromLayout("selected");

            // The first background whose id matches wins; if none matches, the previous sprite
            // stays in place.
            for (int i = 0; i < factionsBackgrounds.Length; i++)
            {
                if (factionsBackgrounds[i].factionId == hero.FactionEntry.Id)
                {
                    factionBackground.sprite = factionsBackgrounds[i].backgroundSprite;
                    break;
                }
            }

            heroView = MonoBehaviorSingleton<HeroFactory>.Instance.GetHeroPreview(hero);
			// Moving the preview to the UI_3D layer lets it be drawn by the UI 3D camera.
			LayerUtils.SetLayerRecursive(heroView.gameObject, LayerEnum.UI_3D);

            UpdatePositions();
        }
        else
        {
            layout.LoadFromLayout("addhero");
        }
    }

    /// <summary>
    /// Called every frame from Update, so the preview stays under the container and the camera
    /// keeps following it.
    /// </summary>
    void UpdatePositions()
    {
        if (hero != null && heroView)
        {
            heroView.transform.SetParent(heroViewContainer.transform);
            heroView.transform.localRotation = Quaternion.Euler(0, 0, 0);
            heroView.transform.localScale = Vector3.one;
            heroView.transform.localPosition = Vector3.zero;

            // The camera moves only when the hero defines a portrait camera transform; otherwise
            // it keeps its last pose.
            if (heroView.Info.bigPortraitCameraTransform)
            {
                heroCamera.transform.localPosition = heroView.Info.bigPortraitCameraTransform.localPosition;
                heroCamera.transform.localRotation = heroView.Info.bigPortraitCameraTransform.localRotation;
            }
        }
    }

    public void Update()
    {
        UpdatePositions();
    }

    public void SetAvailable(bool available)
    {
        if (available)
        {
            layout.LoadFromLayout("addhero");
        }
        else
        {
            layout.LoadFromLayout("notavailable");
        }
    }

    public void OnAddHeroButton()
    {
        addHeroCallback(this);
        layout.LoadFromLayout("selecthero");
    }

    public void OnRemoveHeroButton()
    {
        removeHeroCallback(this);
        layout.LoadFromLayout("addhero");
    }

    public void OnPortraitButton()
    {
        // Only the stored hero is cleared; the preview stays until the next SetHero call. The
        // callback then opens hero selection for this slot.
        hero = null;
        addHeroCallback(this);
        layout.LoadFromLayout("selecthero");
    }

    public void DeselectSlot()
    {
        // Only a slot still waiting for a pick goes back to "addhero"; slots in other layouts are
        // left alone.
        if (layout.ActiveLayoutId == "selecthero")
            layout.LoadFromLayout("addhero");
        
    }
}
