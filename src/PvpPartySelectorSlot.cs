/*
 * One party slot that shows a hero as a 3D preview over a faction background. The owning screen
 * calls Init once with add and remove callbacks and the background table, then SetHero to fill or
 * empty the slot. Add and remove clicks go back through those callbacks, and the info button opens
 * the hero data screen. While a hero is shown, Update re-places the preview every frame from the
 * model's portrait camera transform.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PvpPartySelectorSlot : MonoBehaviour
{
	public Renderer factionBackgroundRenderer;
    public Button addHeroButton;
    public Button removeHeroButton;
    public Button heroInfoButton;
    public GameObject heroViewContainer;

	private Action<PvpPartySelectorSlot> addHeroCallback;
    private Action<PvpPartySelectorSlot> removeHeroCallback;
	private HeroData hero;
	private HeroView heroView;
	private PvpFindOpponentScreen.PvpPartyFactionBackground[] factionsBackgrounds;

	public HeroData Hero
	{
		get
		{
			return hero;
		}
	}


    /// <summary>
    /// Each button is optional; a missing one is simply not wired.
    /// </summary>
    public void Awake()
    {
        if (addHeroButton)
        {
            addHeroButton.onClick.AddListener(OnAddHeroButton);
        }

        if (removeHeroButton)
        {
            removeHeroButton.onClick.AddListener(OnRemoveHeroButton);
        }

        if (heroInfoButton)
        {
            heroInfoButton.onClick.AddListener(OnHeroInfoButton);
        }
    }

	/// <summary>
	/// Resets to the empty state: add button shown, remove button hidden and the material tagged
	/// "disabled" applied.
	/// </summary>
	public void Init(Action<PvpPartySelectorSlot> addHeroCallback, Action<PvpPartySelectorSlot> removeHeroCallback,
        PvpFindOpponentScreen.PvpPartyFactionBackground[] factionsBackgrounds)
	{
        hero = null;
		this.addHeroCallback = addHeroCallback;
        this.removeHeroCallback = removeHeroCallback;
		this.factionsBackgrounds = factionsBackgrounds;
        // Buttons are toggled only when both exist.
        if (addHeroButton && removeHeroButton) {
            addHeroButton.gameObject.SetActive(true);
            removeHeroButton.gameObject.SetActive(false);
        }
		
		for (int i = 0; i < factionsBackgrounds.Length; i++)
		{
			if (factionsBackgrounds[i].factionId == "disabled")
			{
				factionBackgroundRenderer.sharedMaterial = factionsBackgrounds[i].backgroundMaterial;
				break;
			}
		}
	}

	public void SetHero(HeroData hero, FriendData friendData = null)
	{
		this.hero = hero;
		
		// The previous preview is destroyed first, so a slot never holds two hero views.
		if (heroView)
		{
			Destroy(heroView.gameObject);
			heroView = null;
		}
		
		if (hero != null)
		{
            if (addHeroButton && removeHeroButton) {
                addHeroButton.gameObject.SetActive(false);
                removeHeroButton.gameObject.SetActive(true);
            }

			// Uses the background whose id matches the hero's faction; with no match, the previous
			// material stays.
			for (int i = 0; i < factionsBackgrounds.Length; i++)
			{
				if (factionsBackgrounds[i].factionId == hero.FactionEntry.Id)
				{
					factionBackgroundRenderer.sharedMaterial = factionsBackgrounds[i].backgroundMaterial;
					break;
				}
			}

			heroView = MonoBehaviorSingleton<HeroFactory>.Instance.GetHeroPreview(hero);
			// Moves the preview and all its children onto the UI_3D layer.
			LayerUtils.SetLayerRecursive(heroView.gameObject, LayerEnum.UI_3D);

            UpdatePositions();
		}
		else
		{
			if (addHeroButton && removeHeroButton) {
                addHeroButton.gameObject.SetActive(true);
                removeHeroButton.gameObject.SetActive(false);
            }

            for (int i = 0; i < factionsBackgrounds.Length; i++) {
                if (factionsBackgrounds[i].factionId == "disabled") {
                    factionBackgroundRenderer.sharedMaterial = factionsBackgrounds[i].backgroundMaterial;
                    break;
                }
            }
		}
	}

    /// <summary>
    /// Places the preview under the container with its transform reset. When the model has a
    /// portrait camera transform, the preview is set to the inverse of that camera: position
    /// negated, raised by 1.75 and flattened to z 0, rotation inverted and turned 180 degrees about
    /// up. Example: a camera local position of (0.2, 1.5, 3) gives (-0.2, 0.25, 0).
    /// </summary>
    void UpdatePositions()
    {
        if (hero != null && heroView)
		{
			heroView.transform.SetParent(heroViewContainer.transform);
            
			heroView.transform.localRotation = Quaternion.Euler(0, 0, 0);
			heroView.transform.localScale = Vector3.one;
			heroView.transform.localPosition = Vector3.zero;

			// Adjust position with custom dynamic rotation - to handle animations.
			if (heroView.Info.bigPortraitCameraTransform)
			{
				Vector3 position = heroView.Info.bigPortraitCameraTransform.localPosition;
				Quaternion rotation = heroView.Info.bigPortraitCameraTransform.localRotation;
				rotation = Quaternion.Inverse(rotation) * Quaternion.Euler(Vector3.up * 180);

				position = -position;
                position.y += 1.75f;
                position.z = 0;
				heroView.transform.localPosition = position;
				heroView.transform.localRotation = rotation;
			}	
		}   
    }

    /// <summary>
    /// Runs every frame because the camera transform can move while the model animates.
    /// </summary>
    public void Update()
    {
        UpdatePositions();
    }

	/// <summary>
	/// Opponent slots get null callbacks, so clicks there do nothing.
	/// </summary>
	void OnAddHeroButton()
	{
		if (addHeroCallback != null)
		{
			addHeroCallback(this);
		}
	}
    
    void OnRemoveHeroButton()
    {
        if (removeHeroCallback != null) {
            removeHeroCallback(this);
        }
    }

    void OnHeroInfoButton()
    {
        if (hero != null) {
            GenericDataScreenParameters parameters = new GenericDataScreenParameters();
            parameters.hero = hero;
            parameters.mode = GenericDataScreenMode.Default;
            GenericHeroDataScreen.Show(parameters);
        }
    }

	public void DeselectSlot()
	{

	}
}
