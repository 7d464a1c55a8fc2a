/*
 * Controls one party slot that holds at most one hero, switching its GUI3DLayout between the
 * 'addhero', 'selected', 'selecthero' and 'notavailable' layouts. Its buttons only forward to
 * callbacks given by Init, leaving the choice of hero to the owning screen, which then calls
 * SetHero. While a hero is set, a 3D preview is kept under heroViewContainer and repositioned
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PartySelectorSlot : MonoBehaviour {

    [Serializable]
    public class PartyFactionBackground {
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

    private Action<PartySelectorSlot> addHeroCallback = null;
    private Action<PartySelectorSlot> removeHeroCallback = null;
    private HeroData hero;
    private HeroView heroView;

    public HeroData Hero {
        get {
            return this.hero;
        }
    }

    #region Initialization / Override

    public void Awake() {
        if (addHeroButton)
            addHeroButton.onClick.AddListener(OnAddHeroButton);
        if (removeHeroButton)
            removeHeroButton.onClick.AddListener(OnRemoveHeroButton);
        if (portraitButton)
            portraitButton.onClick.AddListener(OnPortraitButton);
    }

    #endregion

    #region External Functions

    /// <summary>
    /// Forgets the hero and replaces the callbacks; unavailable slots get the 'notavailable'
    /// layout.
    /// </summary>
    public void Init(Action<PartySelectorSlot> addHeroCallback, Action<PartySelectorSlot> removeHeroCallback, bool available) {
        this.hero = null;
        this.addHeroCallback = addHeroCallback;
        this.removeHeroCallback = removeHeroCallback;
        SetAvailable(available);
    }

    /// <summary>
    /// Always destroys the previous preview first, so a slot never holds two. When friendData is
    /// given, it is used instead of the player's squad data to compute the power rating. The
    /// background uses the first entry whose factionId equals the hero's faction, or the 'disabled'
    /// entry when the slot is emptied; without a match the sprite is left unchanged.
    /// </summary>
    public void SetHero(HeroData hero, FriendData friendData = null) {
        this.hero = hero;

        if (heroView) {
            GameObject.Destroy(heroView.gameObject);
            heroView = null;
        }

        if (hero != null) {
            if (friendData != null) {
                powerRatingText.SetTags(hero.GetPowerRating(friendData));
            } else {
                powerRatingText.SetTags(hero.GetPowerRating(GameData.Instance.PlayerData.SquadData));
            }
            layout.LoadFromLayout("selected");
            for (int i = 0; i < factionsBackgrounds.Length; i++) {
                if (factionsBackgrounds[i].factionId == hero.FactionEntry.Id) {
                    factionBackground.sprite = factionsBackgrounds[i].backgroundSprite;
                    break;
                }
            }

            heroView = HeroFactory.Instance.GetHeroPreview(hero);
            heroView.gameObject.SetLayerRecursive(LayerEnum.UI_3D);
            UpdatePositions();
        } else {
            layout.LoadFromLayout("addhero");
            for (int i = 0; i < factionsBackgrounds.Length; i++) {
                if (factionsBackgrounds[i].factionId == "disabled") {
                    factionBackground.sprite = factionsBackgrounds[i].backgroundSprite;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Re-parents the preview and resets it to the container's origin, then copies the hero's
    /// big-portrait camera pose onto heroCamera when both exist.
    /// </summary>
    private void UpdatePositions() {
        // Hero 3D view
        if (hero != null && heroView) {
            heroView.transform.SetParent(heroViewContainer.transform);
            heroView.transform.localRotation = Quaternion.Euler(0, 0, 0);
            heroView.transform.localScale = Vector3.one;
            heroView.transform.localPosition = Vector3.zero;

            if (heroView.Info.bigPortraitCameraTransform && heroCamera) {
                heroCamera.transform.localPosition = heroView.Info.bigPortraitCameraTransform.localPosition;
                heroCamera.transform.localRotation = heroView.Info.bigPortraitCameraTransform.localRotation;
            }
        }
    }

    /// <summary>
    /// Runs every frame so the preview keeps that placement.
    /// </summary>
    public void Update() {
        UpdatePositions();
    }

    private void SetAvailable(bool available) {
        if (available) {
            layout.LoadFromLayout("addhero");
        } else {
            layout.LoadFromLayout("notavailable");
        }
    }

    #endregion

    #region Internal events

    /// <summary>
    /// The layout changes after the callback, so the screen can reset a previously selected slot
    /// first. Without callbacks the button does nothing.
    /// </summary>
    private void OnAddHeroButton() {
        if (addHeroCallback != null) {
            addHeroCallback(this);
            layout.LoadFromLayout("selecthero");
        }
    }

    private void OnRemoveHeroButton() {
        if (removeHeroCallback != null) {
            removeHeroCallback(this);
            layout.LoadFromLayout("addhero");
        }
    }

    /// <summary>
    /// Clearing the field without destroying the preview lets the screen's GetSelectedHeroes leave
    /// this hero out, so it appears again in the candidate list.
    /// </summary>
    private void OnPortraitButton() {
        if (addHeroCallback != null) {
            this.hero = null; // Hack. Hero is removed above, but the portrait is still there
            addHeroCallback(this);
            layout.LoadFromLayout("selecthero");
        }
    }

    #endregion

    /// <summary>
    /// We deselect the slot from outside
    /// </summary>
    public void DeselectSlot() {
        // Only a slot waiting for a hero is reset; slots showing a hero or marked unavailable keep
        // their layout.
        if (layout.ActiveLayoutId == "selecthero")
            layout.LoadFromLayout("addhero");
    }
}
