/*
 * Drives a horizontally scrolling strip of 3D hero previews with a matching row of pooled overlay
 * buttons, plus tiled foreground and background decoration. ShowHeroes sorts the list, places one
 * view per slot, reusing cached views where it can, and then builds the tiles. Each frame, Update
 * feeds touch, mouse or wheel input into a smoothed delta. UpdateScrollAnimation turns that delta
 * into a pixel offset, applies rubber-banding and either a timed ease to a target or a snap to the
 * nearest slot. UpdateVisibleItems then moves both scroll containers and shows, scales and fades
 * the views near the center. heroesViews and heroesButtons are parallel lists kept in the same
 * index order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class TeamHeroList : MonoBehaviour, IDragHandler
{
    /// <summary>
    /// Length in seconds of a scroll to a selected hero, timed with unscaled time so it also runs
    /// while the game is paused.
    /// </summary>
    public const float HERO_TARGET_ANIMATION_DURATION = 0.45f;
    private const string GUI_NAME = "Team";
    private const float MAX_DELTA = 200; // max scroll delta, to prevent unnatural speed with low fps
    private const float MAX_OVERSHOOT_DISTANCE = 50; // when we are out of bounds (overshoot), it should be pulled back by at most 50px.

    public GUI3DPanel panel;
    public Transform heroesContainer;
    public Transform heroesScrollContainer;
    public Transform heroesBackgroundScrollContainer;
    public Camera heroesContainerCamera;
    public GameObject heroButtonPrefab;
    public Transform heroesButtonContainer;
    public GameObject[] heroesForegroundPrefabs;
    public GameObject[] heroesBackgroundPrefabs;
    public float heroContainerWidth = 3.0f;
    public float heroesForegroundWidth = 27.5f;
    public float heroesBackgroundWidth = 96.8f;
    public RectTransform capacityButton;
    public RectTransform collectionButton;

    private Action<HeroView> heroClickedCallback;
    private List<HeroData> heroes = new List<HeroData>();
    private List<HeroView> heroesViews = new List<HeroView>();
    private List<TeamHeroButton> heroesButtons = new List<TeamHeroButton>();
    private List<GameObject> heroesForegrounds = new List<GameObject>();
    private List<GameObject> heroesBackgrounds = new List<GameObject>();
    private bool inputEnabled = true;
    /// <summary>
    /// Screen pixels per world unit along the container's x axis, measured each frame. Hero i sits
    /// at i * heroContainerWidth world units, which is i * heroContainerWidth * scrollOffsetScaleX
    /// pixels of scroll offset.
    /// </summary>
    private float scrollOffsetScaleX = 1f; // scroll offset to world scale

    // touch begin camera parameters
    private Rect containerScreenBounds;
    /// <summary>
    /// Recomputed each frame from the screen width. UpdateVisibleItems compares each hero's rounded
    /// distance from the center, in slots, against this value.
    /// </summary>
    private float maxVisibleHeroesRadius = 1.0f; // amount in either left/right directions of hero indexes.

    // hero scroll position
    float smoothDelta;
    float smoothDeltaVelocity;
    /// <summary>
    /// Offset in whole pixels, truncated from scrollOffsetRaw each animation step. This is the
    /// value that positions the containers.
    /// </summary>
    float scrollOffset; // this is clamped at bounds
    private float scrollOffsetRaw; // this can go beyond bounds
    /// <summary>
    /// Velocity state for the SmoothDamp that snaps scrollOffsetRaw to a slot center. It is zeroed
    /// whenever a jump or animation starts, so no stale momentum carries over.
    /// </summary>
    private float scrollOffsetClampedSmoothVelocity; // used only in case of clamping raw -> clamped
    /// <summary>
    /// While true, the eased animation owns scrollOffsetRaw and all user scroll input is ignored.
    /// It clears itself when scrollOffsetAnimationTime reaches the duration.
    /// </summary>
    private bool useScrollOffsetAnimatedTarget;
    private float scrollOffsetAnimationSource;
    private float scrollOffsetAnimatedTarget;
    private float scrollOffsetAnimationTime;
    private float scrollOffsetAnimationDuration;
    private HeroData lastSelectedHero;
    private bool showOnlySelected;

    // set hero camera position scroll position
    private bool smoothCameraPosition;
    private float smoothCameraPositionSource;
    private float smoothCameraPositionTarget;
    private float smoothCameraPositionTime;
    private float smoothCameraPositionDuration;

    /// <summary>
    /// Views parked by DestroyHeroes so ShowHeroes can reuse them instead of asking HeroFactory
    /// again. Views still left here after ShowHeroes are destroyed.
    /// </summary>
    private Dictionary<HeroData, HeroView> heroesViewsCache = new Dictionary<HeroData, HeroView>();

    public TeamScreenHeroesSorter heroesSorter;

    #region Properties

    public List<HeroView> HeroesViews
    {
        get
        {
            return heroesViews;
        }
    }

    public List<HeroData> Heroes
    {
        get
        {
            return heroes;
        }
    }

    public List<TeamHeroButton> HeroesButtons
    {
        get
        {
            return heroesButtons;
        }
    }

    public float ScrollOffset
    {
        get { return scrollOffset; }
        // Jumps straight to an offset. It drops all momentum and any running animation, and clamps
        // the value to the range from one slot before the first hero to one slot past the last.
        set
        {
            smoothDelta = 0;
            smoothDeltaVelocity = 0;
            scrollOffsetClampedSmoothVelocity = 0;
            scrollOffset = ClampScrollOffsetToVisible(value);
            scrollOffsetRaw = scrollOffset;
            useScrollOffsetAnimatedTarget = false;
        }
    }

    public bool InputEnabled
    {
        get { return inputEnabled; }
        set { inputEnabled = value; }
    }

    public bool ShowOnlySelectedHero
    {
        get { return showOnlySelected; }
        set
        {
            // Rebuilds visibility only on a real change, because the visible set depends on this
            // flag.
            if (showOnlySelected != value)
            {
                showOnlySelected = value;
                UpdateVisibleItems();
            }
        }
    }

    public bool IsScrolling
    {
        // True only while a touch or mouse drag has passed its 5-pixel start threshold. It is
        // false during an eased scroll animation.
        get { return InputEnabled && IsScrollingInput(); }
    }

    #endregion

    public void ClearHeroesCache()
    {
        // Destroys the cached GameObjects and empties the cache, so these views cannot be reused
        // afterwards.
        foreach (var view in heroesViewsCache.Values)
        {
            Destroy(view.gameObject);
        }
        heroesViewsCache.Clear();
    }

    /// <summary>
    /// Deactivates the decoration tiles so UpdateHeroesBackground can reactivate them, moves every
    /// current view into the cache, and returns the buttons to their pool. Dictionary.Add throws if
    /// a hero is already a cache key, so a hero may appear only once and the cache must not already
    /// hold it.
    /// </summary>
    public void DestroyHeroes(bool hideHeroesViews = true)
    {
        for (int i = 0; i < heroesForegrounds.Count; i++)
        {
            heroesForegrounds[i].SetActive(false);
        }
        for (int i = 0; i < heroesBackgrounds.Count; i++)
        {
            heroesBackgrounds[i].SetActive(false);
        }
        for (int i = 0; i < heroesViews.Count; i++)
        {
            heroesViewsCache.Add(heroesViews[i].Hero, heroesViews[i]);
            if (hideHeroesViews)
            {
                heroesViews[i].SetVisible(false);
            }
        }
        heroesViews.Clear();
        for (int i = 0; i < heroesButtons.Count; i++)
        {
            heroesButtons[i].GetComponent<PoolGameObject>().Return();
        }
        heroesButtons.Clear();
        heroes.Clear();
    }

    /// <summary>
    /// Default means reuse the saved sort type. The chosen type is written back to GameSettings and
    /// saved each call.
    /// </summary>
    public void ShowHeroes(List<HeroData> heroes, Action<HeroView> heroClickedCallback, SortingHeroesTypes sortType)
    {
        // Passing false keeps the views visible while they sit in the cache, so reused views do
        // not flicker off and back on.
        DestroyHeroes(false);

        if (sortType == SortingHeroesTypes.Default)
        {
            sortType = GameSettings.Instance.heroesSortingType;
        }
        GameSettings.Instance.heroesSortingType = sortType;
        GameSettings.Instance.SaveSettings();

        List<HeroData> sortedHeroes = HeroData.SortHeroes(heroes, sortType);

        this.heroClickedCallback = heroClickedCallback;
        this.heroes.AddRange(sortedHeroes);
        useScrollOffsetAnimatedTarget = false;
        bool selectedHeroIsInList = false;

        for (int i = 0; i < sortedHeroes.Count; i++)
        {
            HeroData hero = sortedHeroes[i];
            HeroView heroView;

            // A cached view is taken out of the cache so the ClearHeroesCache call below does not
            // destroy it.
            if (heroesViewsCache.ContainsKey(hero))
            {
                heroView = heroesViewsCache[hero];
                heroView.SetVisible(true);
                heroesViewsCache.Remove(hero);
            }
            else
            {
                heroView = HeroFactory.Instance.GetHeroPreview(hero);
            }

            // A hero without a view gets neither a view nor a button. Positions use the sorted
            // index i, so its slot stays empty.
            if (!heroView)
            {
                continue;
            }

            heroView.transform.SetParent(heroesScrollContainer.transform);
            // Views face the camera through a 180-degree turn about y and sit one
            // heroContainerWidth apart, starting at slot 0.
            heroView.transform.localRotation = Quaternion.Euler(0, 180, 0);
            heroView.transform.localScale = Vector3.one;
            heroView.transform.localPosition = Vector3.right * heroContainerWidth * i;
            heroView.SetLayer(LayerEnum.UI_3D);
            heroesViews.Add(heroView);

            // Buttons come from the pool named after the prefab and are bound to their view, so a
            // click reaches OnHeroButtonClick with that view.
            TeamHeroButton heroButton = PoolManager.Instance.GetPool(heroButtonPrefab.name).Retrieve().GetComponent<TeamHeroButton>();
            heroButton.transform.SetParent(heroesButtonContainer);
            heroButton.Init(heroView, heroesContainerCamera, OnHeroButtonClick);
            heroesButtons.Add(heroButton);

            if (lastSelectedHero == hero)
            {
                selectedHeroIsInList = true;
            }
        }

        // Anything still cached belongs to heroes that are not in the new list.
        ClearHeroesCache();

        UpdateVisibleItems();

        // The previous selection survives only if that hero is still present. If it is, the strip
        // jumps to it without animation.
        if (!selectedHeroIsInList)
        {
            lastSelectedHero = null;
        }
        if (lastSelectedHero != null)
        {
            ScrollToHero(lastSelectedHero, false);
        }

        UpdateHeroesBackground();
    }

    /// <summary>
    /// Tile counts cover the hero strip plus one extra slot. Example: 10 heroes with the default
    /// widths gives ceil(11*3/27.5)+1 = 3 foreground tiles and ceil(11*3/96.8)+2 = 3 background
    /// tiles. Existing tiles are reactivated first, and only the missing ones are instantiated,
    /// cycling through the prefab arrays. Tiles beyond the count stay inactive from DestroyHeroes.
    /// </summary>
    private void UpdateHeroesBackground()
    {
        int heroesForegroundCount = (Mathf.CeilToInt((heroesViews.Count + 1) * heroContainerWidth / heroesForegroundWidth)) + 1;
        for (int i = 0; i < heroesForegroundCount; i++)
        {
            if (i < heroesForegrounds.Count)
            {
                heroesForegrounds[i].SetActive(true);
                continue;
            }

            GameObject heroesForegroundPrefab = heroesForegroundPrefabs[i % heroesForegroundPrefabs.Length];
            GameObject newHeroesForeground = Instantiate(heroesForegroundPrefab);
            newHeroesForeground.transform.SetParent(heroesBackgroundScrollContainer.transform);
            newHeroesForeground.transform.localRotation = Quaternion.identity;
            newHeroesForeground.transform.localScale = Vector3.one;
            newHeroesForeground.transform.localPosition = new Vector3(i * heroesForegroundWidth, 0, 0);
            heroesForegrounds.Add(newHeroesForeground);
        }

        int heroesBackgroundCount = (Mathf.CeilToInt((heroesViews.Count + 1) * heroContainerWidth / heroesBackgroundWidth)) + 2;
        for (int i = 0; i < heroesBackgroundCount; i++)
        {
            if (i < heroesBackgrounds.Count)
            {
                heroesBackgrounds[i].SetActive(true);
                continue;
            }

            GameObject heroesBackgroundPrefab = heroesBackgroundPrefabs[i % heroesBackgroundPrefabs.Length];
            GameObject newHeroesBackground = Instantiate(heroesBackgroundPrefab);
            newHeroesBackground.transform.SetParent(heroesBackgroundScrollContainer.transform);
            newHeroesBackground.transform.localRotation = Quaternion.identity;
            newHeroesBackground.transform.localScale = Vector3.one;
            newHeroesBackground.transform.localPosition = new Vector3(i * heroesBackgroundWidth, 0, 0);
            heroesBackgrounds.Add(newHeroesBackground);
        }
    }

    /// <summary>
    /// Swaps in a fresh preview for every slot showing this hero. The new view takes the old view's
    /// position and sibling index, the old one is destroyed, and the button at the same index is
    /// rebound to the new view.
    /// </summary>
    public void RefreshHeroView(HeroData hero)
    {
        for (int i = 0; i < heroesViews.Count; i++)
        {
            if (heroesViews[i].Hero == hero)
            {
                HeroView heroView = HeroFactory.Instance.GetHeroPreview(hero);
                heroView.transform.SetParent(heroesScrollContainer.transform);
                heroView.transform.localRotation = Quaternion.Euler(0, 180, 0);
                heroView.transform.localScale = Vector3.one;
                heroView.transform.localPosition = Vector3.right * heroContainerWidth * i;
                LayerUtils.SetLayerRecursive(heroView.gameObject, LayerEnum.UI_3D);
                heroView.transform.SetSiblingIndex(heroesViews[i].transform.GetSiblingIndex());
                Destroy(heroesViews[i].gameObject);
                heroesViews[i] = heroView;
                heroesButtons[i].Init(heroView, heroesContainerCamera, OnHeroButtonClick);
            }
        }
    }

    public HeroView GetHeroView(HeroData hero)
    {
        for (int i = 0; i < heroesViews.Count; i++)
        {
            if (heroesViews[i].Hero == hero)
            {
                return heroesViews[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Scroll to given hero object
    /// </summary>
    public void ScrollToHero(HeroData hero, bool smooth = true)
    {
        HeroView heroView = GetHeroView(hero);
        if (heroView)
        {
            smoothDelta = 0;
            smoothDeltaVelocity = 0;
            scrollOffsetClampedSmoothVelocity = 0;
            if (smooth)
            {
                useScrollOffsetAnimatedTarget = true;
                scrollOffsetAnimationDuration = HERO_TARGET_ANIMATION_DURATION;
                scrollOffsetAnimationTime = 0;
                scrollOffsetAnimationSource = scrollOffsetRaw;
                scrollOffsetAnimatedTarget = heroView.transform.localPosition.x * scrollOffsetScaleX;
            }
            else
            {
                useScrollOffsetAnimatedTarget = false;
                scrollOffsetRaw = heroView.transform.localPosition.x * scrollOffsetScaleX;
                UpdateScrollAnimation();
            }
        }
    }

    /// <summary>
    /// Scrolls to the first hero in the hero list (first added to hero list)
    /// </summary>
    public void ScrollToFirstHero()
    {
        if (heroes == null || heroes.Count == 0)
        {
            return;
        }

        HeroView heroView = GetHeroView(heroes[0]);
        if (heroView)
        {
            smoothDelta = 0;
            smoothDeltaVelocity = 0;
            scrollOffsetClampedSmoothVelocity = 0;
            useScrollOffsetAnimatedTarget = false;
            scrollOffsetRaw = heroView.transform.localPosition.x * scrollOffsetScaleX;
            UpdateScrollAnimation();
        }
    }

    private void OnHeroButtonClick(HeroView heroView)
    {
        // Selection starts the scroll first, so the callback runs with the strip already heading
        // to the clicked hero.
        SelectHero(heroView);

        if (heroClickedCallback != null)
        {
            heroClickedCallback(heroView);
        }
    }

    /// <summary>
    /// Starts an eased scroll from the current raw offset to the view's slot and records its hero
    /// as selected. Unlike ScrollToHero, it does not check that the view belongs to this strip.
    /// </summary>
    public void SelectHero(HeroView heroView)
    {
        smoothDelta = 0;
        smoothDeltaVelocity = 0;
        scrollOffsetClampedSmoothVelocity = 0;
        useScrollOffsetAnimatedTarget = true;
        scrollOffsetAnimationDuration = HERO_TARGET_ANIMATION_DURATION;
        scrollOffsetAnimationTime = 0;
        scrollOffsetAnimationSource = scrollOffsetRaw;
        scrollOffsetAnimatedTarget = heroView.transform.localPosition.x * scrollOffsetScaleX;

        lastSelectedHero = heroView.Hero;
    }

    public void Update()
    {
        // Scrolling runs first, so the button positions below use this frame's container position.
        UpdateScroll();
        UpdateSmoothCameraPosition();
        UpdateCapacityButtonPosition();
        UpdateCollectionButtonPosition();
    }

    /// <summary>
    /// Projects the point one slot past the last hero through the hero camera into the parent
    /// RectTransform, then sets only the button's x. The maximum scroll offset is that same slot,
    /// so at the right end the button sits at the center.
    /// </summary>
    private void UpdateCapacityButtonPosition()
    {
        // Nothing is placed without a hero view. The button sits one slot past the last hero.
        if (heroesViews.Count == 0)
        {
            return;
        }
        HeroView lastHero = heroesViews[heroesViews.Count - 1];
        Camera parentCanvasCamera = MonoBehaviorSingleton<GUI3DManager>.Instance.GetParentCanvasCamera(capacityButton.gameObject);
        Vector3 position = lastHero.transform.position + Vector3.right * heroContainerWidth;
        Vector2 projectedPosition = heroesContainerCamera.WorldToScreenPoint(position);
        Vector2 localPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), projectedPosition, parentCanvasCamera, out localPosition);
        capacityButton.anchoredPosition = new Vector2(localPosition.x, 0);
    }

    /// <summary>
    /// Mirror of the capacity button. It uses the point one slot before the first hero, which
    /// matches the minimum scroll offset of -1 slot.
    /// </summary>
    private void UpdateCollectionButtonPosition()
    {
        if (heroesViews.Count == 0)
        {
            return;
        }
        HeroView firstHero = heroesViews[0];
        Camera parentCanvasCamera = MonoBehaviorSingleton<GUI3DManager>.Instance.GetParentCanvasCamera(collectionButton.gameObject);
        Vector3 position = firstHero.transform.position - Vector3.right * heroContainerWidth;
        Vector2 projectedPosition = heroesContainerCamera.WorldToScreenPoint(position);
        Vector2 localPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), projectedPosition, parentCanvasCamera, out localPosition);
        collectionButton.anchoredPosition = new Vector2(localPosition.x, 0);
    }

    /// <summary>
    /// Order matters here. Bounds and scale are measured before input and animation use them in the
    /// same frame.
    /// </summary>
    protected void UpdateScroll()
    {
        UpdateContainerScreenBounds();
        UpdateScrollInput();
        UpdateScrollAnimation();
    }

    private void UpdateContainerScreenBounds()
    {
        // Projecting the container origin and a point one world unit to its right gives the pixels
        // per unit. A zero result falls back to 1 so later divisions stay valid.
        Vector3 containerStart = heroesContainerCamera.WorldToScreenPoint(heroesContainer.position);
        Vector3 containerEnd = heroesContainerCamera.WorldToScreenPoint(heroesContainer.position + Vector3.right);
        scrollOffsetScaleX = containerEnd.x - containerStart.x;
        if (scrollOffsetScaleX == 0f)
        {
            scrollOffsetScaleX = 1f;
        }
        containerScreenBounds = new Rect(0, 0, Screen.width, Screen.height);
        // Half the screen width in slots, rounded up. Example: 1080 px wide, width 3 and scale 100
        // give ceil(1080/300*0.5) = 2, so heroes up to two slots from the center are shown.
        maxVisibleHeroesRadius = Mathf.Ceil(containerScreenBounds.width / (heroContainerWidth * scrollOffsetScaleX) * 0.5f);
    }

    private void UpdateScrollInput()
    {
        if (useScrollOffsetAnimatedTarget)
        {
            // ignore user input during animation
            return;
        }

        if (MonoBehaviorSingleton<TutorialManager>.Instance.IsActive)
        {
            // ignore user input during tutorial
            return;
        }

        if (MonoBehaviorSingleton<ShowPrizesManager>.Instance.IsShowPrizesInProgress)
        {
            return;
        }

        if (panel != null && (!panel.CheckEvents || panel.Gui3d == null || !panel.Gui3d.CheckEvents))
        {
            // if the panel or it's gui_3d cannot receive events (ex. because the screen is behind the map) then don't allow scrolling
            return;
        }

        // Touch handling also continues while a touch drag is active or pending, even after the
        // touch count drops to zero, so that UpdateScrollTouch can reset its state.
        if (Input.multiTouchEnabled && (Input.touchCount > 0 || scrollingTouch || startScrollingTouch))
        {
            UpdateScrollTouch();
        }
        else if (Input.mousePresent)
        {
            UpdateScrollMouse();
        }
    }

    private bool IsScrollingInput()
    {
        if (useScrollOffsetAnimatedTarget)
        {
            return false;
        }

        if (Input.multiTouchEnabled && (Input.touchCount > 0 || scrollingTouch || startScrollingTouch))
        {
            return IsScrollingTouch();
        }
        else if (Input.mousePresent)
        {
            return IsScrollingMouse();
        }

        return false;
    }

    /// <summary>
    /// Touch drag state machine: a touch that begins inside the bounds makes it pending. Moving
    /// more than 5 px from the start point makes it active. Losing that finger, a second touch, or
    /// the touch ending resets it.
    /// </summary>
    private bool startScrollingTouch = false, scrollingTouch = false;
    private int scrollingTouchFingerId;
    private Vector2 lastTouchPosition;
    private void UpdateScrollTouch()
    {
        int touchCount = Input.touchCount;
        Touch touch;
        if (touchCount >= 1)
        {
            touch = Input.GetTouch(0);
        }
        else
        {
            touch = new Touch();
        }

        // With input disabled, the frame is treated as having no touch, which ends any drag.
        if (!inputEnabled)
        {
            touchCount = 0;
            touch = new Touch();
        }

        if (scrollingTouch)
        {
            if (touchCount == 1 && touch.fingerId == scrollingTouchFingerId && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
            {
                Vector2 position = touch.position;
                // Dragging right lowers the offset, so content follows the finger. Dividing by the
                // container's lossy scale matches the units that Scroll clamps against.
                float deltaX = -(position - lastTouchPosition).x / heroesContainer.lossyScale.x;
                lastTouchPosition = position;

                if (deltaX != 0)
                {
                    Scroll(deltaX);
                }
            }
            else
            {
                startScrollingTouch = false;
                scrollingTouch = false;
            }
        }
        else if (startScrollingTouch)
        {
            if (touchCount == 1 && touch.fingerId == scrollingTouchFingerId)
            {
                // lastTouchPosition is not updated while pending, so the first active frame's
                // delta includes the whole threshold movement.
                if ((touch.position - lastTouchPosition).magnitude > 5f)
                {
                    // started scrolling
                    scrollingTouch = true;
                }
            }
            else
            {
                startScrollingTouch = false;
            }
        }
        else if (touchCount == 1 && touch.phase == TouchPhase.Began && containerScreenBounds.Contains(touch.position))
        {
            startScrollingTouch = true;
            scrollingTouchFingerId = touch.fingerId;
            lastTouchPosition = touch.position;
        }
    }

    private bool IsScrollingTouch()
    {
        return scrollingTouch;
    }

    private bool startScrollingMouse = false, scrollingMouse = false;
    private Vector3 lastMousePosition;
    private void UpdateScrollMouse()
    {
        // One wheel unit scrolls by one slot's worth of pixels. This runs separately from the drag
        // state below.
        if (inputEnabled && Input.GetAxis("Mouse ScrollWheel") != 0 && containerScreenBounds.Contains(Input.mousePosition))
        {
            Scroll(Input.GetAxis("Mouse ScrollWheel") * heroContainerWidth * scrollOffsetScaleX);
        }

        if (scrollingMouse)
        {
            if (inputEnabled && Input.GetMouseButton(0))
            {
                Vector3 position = Input.mousePosition;
                // Same sign and scale rule as the touch drag.
                float deltaX = -(position - lastMousePosition).x / heroesContainer.lossyScale.x;
                lastMousePosition = position;

                if (deltaX != 0)
                {
                    Scroll(deltaX);
                }
            }
            else
            {
                startScrollingMouse = false;
                scrollingMouse = false;
            }
        }
        else if (startScrollingMouse)
        {
            if (inputEnabled && Input.GetMouseButton(0))
            {
                if ((Input.mousePosition - lastMousePosition).magnitude > 5f)
                {
                    // started scrolling
                    scrollingMouse = true;
                }
            }
            else
            {
                startScrollingMouse = false;
            }
        }
        else if (inputEnabled && Input.GetMouseButtonDown(0) && containerScreenBounds.Contains(Input.mousePosition))
        {
            startScrollingMouse = true;
            lastMousePosition = Input.mousePosition;
        }
    }

    private bool IsScrollingMouse()
    {
        return scrollingMouse;
    }

    /// <summary>
    /// Clamps the input to MAX_DELTA over the lossy scale, then eases smoothDelta toward it over
    /// 0.05 s. A single large frame jump therefore cannot cause a sudden leap, and
    /// UpdateScrollAnimation later glides it back to zero.
    /// </summary>
    protected void Scroll(float delta)
    {
        Vector3 lossyScale = heroesContainer.lossyScale;
        float max = MAX_DELTA / lossyScale.x;
        smoothDelta = Mathf.SmoothDamp(smoothDelta, Mathf.Clamp(delta, -max, max), ref smoothDeltaVelocity, 0.05f, Mathf.Infinity, Time.unscaledDeltaTime);
    }

    private float ClampScrollOffsetToVisible(float val)
    {
        float maxOffset = GetMaxScrollOffset();
        float minOffset = GetMinScrollOffset();
        return Mathf.Clamp(val, minOffset, maxOffset);
    }

    private float GetMaxScrollOffset()
    {
        // One slot past the last hero, and never below 0 pixels, even with an empty list.
        return Mathf.Max(heroes.Count * heroContainerWidth * scrollOffsetScaleX, 0);
    }

    private float GetMinScrollOffset()
    {
        // One slot before the first hero, the collection button's slot.
        return -1f * heroContainerWidth * scrollOffsetScaleX;
    }

    /// <summary>
    /// One animation step. It decays the drag delta, applies it with rubber-band limits, then
    /// either advances an eased scroll or snaps to a slot. It finally stores the truncated offset
    /// and refreshes visibility. It runs each frame and is also called once for instant jumps.
    /// </summary>
    private void UpdateScrollAnimation()
    {
        // glide
        smoothDelta = Mathf.SmoothDamp(smoothDelta, 0, ref smoothDeltaVelocity, 0.15f, Mathf.Infinity, Time.unscaledDeltaTime);

        // rubberband
        Vector3 lossyScale = heroesContainer.lossyScale;
        float overshootMaxDistance = MAX_OVERSHOOT_DISTANCE / lossyScale.x;

        // Once past a bound, the per-frame delta is capped, and the raw offset may go at most
        // overshootMaxDistance beyond either bound. Example: lossy scale 1 allows 50 px.
        if (scrollOffsetRaw < GetMinScrollOffset() || scrollOffsetRaw > GetMaxScrollOffset())
        {
            smoothDelta = Mathf.Clamp(smoothDelta, -overshootMaxDistance, overshootMaxDistance);
        }

        scrollOffsetRaw = Mathf.Clamp(scrollOffsetRaw + smoothDelta, GetMinScrollOffset() - overshootMaxDistance, GetMaxScrollOffset() + overshootMaxDistance);

        // check for animation
        if (useScrollOffsetAnimatedTarget)
        {
            scrollOffsetAnimationTime += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(scrollOffsetAnimationTime / scrollOffsetAnimationDuration);
            // Ease-out quartic: halfway through the duration, t = 1 - 0.5^4 = 0.9375 of the
            // distance is already covered.
            t = 1f - Mathf.Pow(1f - t, 4);
            scrollOffsetRaw = Mathf.Lerp(scrollOffsetAnimationSource, scrollOffsetAnimatedTarget, t);
            if (scrollOffsetAnimationTime >= scrollOffsetAnimationDuration)
            {
                useScrollOffsetAnimatedTarget = false;
            }
        }
        // snap to center
        else if (!IsScrollingInput())
        {
            // The index bias follows the glide direction. With 300 px per slot and raw 1020 (index
            // 3.4), a forward glide gives ceil(3.15) = 4 and a backward glide gives floor(3.65) =
            // 3. At rest, the value is rounded to 3.
            float offset = Mathf.Clamp(scrollOffsetRaw, GetMinScrollOffset(), GetMaxScrollOffset());
            offset /= scrollOffsetScaleX * heroContainerWidth; // calculate index

            if (smoothDelta > 0)
            {
                offset = Mathf.Ceil(offset - 0.25f); // Spinny Wheel :D
            }
            else if (smoothDelta < 0)
            {
                offset = Mathf.Floor(offset + 0.25f); // Spinny Wheel :D
            }
            else
            {
                offset = Mathf.Round(offset);
            }
            // Index -1 and heroes.Count are valid snap targets, the button slots at each end. The
            // selected hero is clamped to a real index.
            offset = Mathf.Clamp(offset, -1, heroes.Count);

            if (heroes.Count > 0)
            {
                int heroIndex = Mathf.Clamp((int)offset, 0, heroes.Count - 1);
                lastSelectedHero = heroes[heroIndex];
            }

            offset *= scrollOffsetScaleX * heroContainerWidth; // set the offset at the closest center

            // Eases toward the chosen center over 0.05 s. Because it runs every idle frame, it
            // also pulls an overshoot back inside the bounds.
            scrollOffsetRaw = Mathf.SmoothDamp(scrollOffsetRaw, offset, ref scrollOffsetClampedSmoothVelocity, 0.05f, Mathf.Infinity, Time.unscaledDeltaTime);
        }

        // The cast truncates toward zero, so the applied offset is in whole pixels.
        scrollOffset = (int)scrollOffsetRaw;

        UpdateVisibleItems();
    }

    /// <summary>
    /// Moves both containers left by the offset in world units, so the hero at the offset's slot
    /// lands at the container origin. Per hero, heroOffsetPercent is its distance from there in
    /// slots.
    /// </summary>
    private void UpdateVisibleItems()
    {
        // update scroll offset
        float offset = -scrollOffset / scrollOffsetScaleX;
        heroesScrollContainer.localPosition = new Vector3(offset, 0, 0);
        heroesBackgroundScrollContainer.localPosition = new Vector3(offset, 0, 0);

        for (int i = 0; i < heroesViews.Count; i++)
        {
            Transform t = heroesViews[i].transform;
            float heroPos = t.localPosition.x;
            float heroOffsetPercent = Mathf.Abs((heroPos + offset) / heroContainerWidth);
            bool show = false;
            // Normally heroes within the radius are shown. With ShowOnlySelectedHero and a
            // selected hero, only that hero is shown.
            if (lastSelectedHero == null || ShowOnlySelectedHero == false)
            {
                show = Mathf.Round(heroOffsetPercent) <= maxVisibleHeroesRadius;
            }
            if (ShowOnlySelectedHero && heroesViews[i].Hero == lastSelectedHero)
            {
                show = true;
            }

            if (show)
            {
                // Toggles only on a state change, so the view and its button switch together.
                if (heroesViews[i].gameObject.activeSelf == false)
                {
                    heroesViews[i].SetVisible(true);
                    heroesButtons[i].gameObject.SetActive(true);
                }

                // Lerp clamps t to 0..1, so scale goes from 1.25 at the center to 1 at one slot
                // away. Info alpha fades from 1 to 0 over four slots.
                t.localScale = Vector3.one * Mathf.Lerp(1.25f, 1f, heroOffsetPercent);
                heroesButtons[i].transform.localScale = Vector3.one * Mathf.Lerp(1.25f, 1f, heroOffsetPercent);
                heroesButtons[i].SetInfoAlpha(Mathf.Lerp(1f, 0f, heroOffsetPercent * 0.25f));
            }
            else
            {
                if (heroesViews[i].gameObject.activeSelf == true)
                {
                    heroesViews[i].SetVisible(false);
                    heroesButtons[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Starts an eased move of the camera's local x over the given seconds. If the camera is
    /// already at x, nothing changes and any running move continues.
    /// </summary>
    public void SmoothCameraPositionTo(float x, float duration)
    {
        if (x != heroesContainerCamera.transform.localPosition.x)
        {
            smoothCameraPosition = true;
            smoothCameraPositionSource = heroesContainerCamera.transform.localPosition.x;
            smoothCameraPositionTarget = x;
            smoothCameraPositionTime = 0f;
            smoothCameraPositionDuration = duration;
        }
    }

    private void UpdateSmoothCameraPosition()
    {
        if (smoothCameraPosition)
        {
            smoothCameraPositionTime += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(smoothCameraPositionTime / smoothCameraPositionDuration);
            // Same ease-out quartic as the scroll animation, on unscaled time. A zero duration
            // finishes on the first frame.
            t = 1f - Mathf.Pow(1f - t, 4);
            SetCameraPosition(Mathf.Lerp(smoothCameraPositionSource, smoothCameraPositionTarget, t));
            if (smoothCameraPositionTime >= smoothCameraPositionDuration)
            {
                smoothCameraPosition = false;
            }
        }
    }

    public void SetCameraPosition(float x)
    {
        Vector3 pos = heroesContainerCamera.transform.localPosition;
        pos.x = x;
        heroesContainerCamera.transform.localPosition = pos;
    }

    #region IDragHandler implementation

    public void OnDrag(PointerEventData eventData)
    {
    }

    #endregion
}
