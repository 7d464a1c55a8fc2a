/*
 * A scroll list row for one event that expands and collapses. The open and close buttons start a
 * short height animation on the layout element, and Update advances it with unscaled time. When
 * the animation finishes, the row settles into the target state and swaps which button is visible.
 * While opening, it keeps asking the parent list to scroll to it. The remaining-time label
 * refreshes about once per real-time second, and the row's own click is ignored mid-animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventCenterEventItem : GUI3DScrollListItem<EventData>
{
    enum State
    {
        Open,
        Closed,

        Transitioning,
    }

    public float openHeight = 462.0f;
    public float closedHeight = 195.0f;

    public Button openButton;
    public Button closeButton;

    public GUI3DText titleText;
    public GUI3DText descriptionText;
    public Image icon;
    public GameObject[] backgrounds;

    public GUI3DText timeText;

    public LayoutElement layoutElement;

    /// <summary>
    /// Starts at zero, so the first Update always refreshes the timer text.
    /// </summary>
    private float nextUpdateTime;
    private State state;
    private State transitionTargetState;
    private float transitionDuration;
    private float transitionTime;
    private float transitionStartingHeight;
    private float transitionTargetHeight;

    public override void Awake()
    {
        base.Awake();

        openButton.onClick.AddListener(OnOpenButtonClick);
        closeButton.onClick.AddListener(OnCloseButtonClick);
    }

    protected override void OnInit()
    {
        Refresh();

        SwitchToState(State.Closed, false);
    }

    /// <summary>
    /// With transition false, the state and height apply at once. With true, the row enters
    /// Transitioning and records start and target heights for UpdateTransition to interpolate over
    /// 0.25 seconds.
    /// </summary>
    private void SwitchToState(State state, bool transition)
    {
        if (transition)
        {
            this.state = State.Transitioning;
            this.transitionTargetState = state;
            transitionDuration = 0.25f;
            transitionTime = 0.0f;
            // The animation starts from the current height, wherever the row stands.
            transitionStartingHeight = layoutElement.minHeight;
            transitionTargetHeight = transitionTargetState == State.Open ? openHeight : closedHeight;
        }
        else
        {
            this.state = state;
            switch (this.state)
            {
                case State.Open :
                    layoutElement.minHeight = openHeight;

                    openButton.gameObject.SetActive(false);
                    closeButton.gameObject.SetActive(true);

                    // Needed because parent transition may not end up scrolled exactly here because of rounding errors or position while scrolling happened in last transition frame
                    GetComponentInParent<EventCenterScrollList>().ScrollTo(this, true, 0.1f);
                    break;

                case State.Closed :
                    layoutElement.minHeight = closedHeight;

                    openButton.gameObject.SetActive(true);
                    closeButton.gameObject.SetActive(false);
                    break;
            }
        }
        
    }

    /// <summary>
    /// Fills the title, description, icon and background from the bound event data.
    /// </summary>
    private void Refresh()
    {
        titleText.SetTags(dataItem.EventTitle);
        descriptionText.SetTags(dataItem.EventDescription);

        // An empty icon name hides the icon. A name with no matching sprite keeps the icon
        // visible, with its old sprite, and logs an error.
        if(!string.IsNullOrEmpty(dataItem.EventShopIcon))
        {
            icon.gameObject.SetActive(true);

            var sprite = MonoBehaviorSingleton<ShopIconFactory>.Instance.GetIcon(dataItem.EventShopIcon);
            if(sprite != null)
            {
                icon.sprite = sprite;
            }
            else
            {
                Debug.LogError("Missing shop icon " + dataItem.EventShopIcon);
            }

        }
        else
        {
            icon.gameObject.SetActive(false);
        }

        icon.SetNativeSize();

        // Pick the default one as a backup
        GameObject newBackground = backgrounds[backgrounds.Length - 1];
        if(!string.IsNullOrEmpty(dataItem.EventCenterBackground))
        {
            // Override it if a background is specified for this event
            for(int i = 0 ; i<backgrounds.Length; i++)
            {
                // If several backgrounds share the name, the last match wins because the loop does
                // not stop early.
                if(backgrounds[i].name == dataItem.EventCenterBackground)
                {
                    newBackground = backgrounds[i];
                }
            }
        }

        // Disable all backgrounds but the one we selected
        for(int i = 0 ; i<backgrounds.Length; i++)
        {
            backgrounds[i].SetActive(backgrounds[i] == newBackground);
        }
    }

    private void RefreshTime()
    {
        timeText.SetTags(DateUtil.FormatTimeToSmallDHMS(dataItem.GetRemainingTime(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow())));
        nextUpdateTime = Time.realtimeSinceStartup + 1.0f;
    }

    private void UpdateTransition()
    {
        // Linear interpolation: going from closed 195 to open 462, at 0.125 of 0.25 seconds the
        // height is 328.5.
        layoutElement.minHeight = Mathf.Lerp(transitionStartingHeight, transitionTargetHeight, transitionTime / transitionDuration);

        // Needed because we can't scroll at the exact same time we change the size so we keep scrolling during the transition
        if (transitionTargetState == State.Open)
        {
            GetComponentInParent<EventCenterScrollList>().ScrollTo(this, true, transitionDuration);
        }
    }
    public void Update()
    {
        if(Time.realtimeSinceStartup > nextUpdateTime)
        {
            RefreshTime();
        }

        if (state == State.Transitioning)
        {
            // Unscaled delta time keeps the animation running whatever the time scale is.
            transitionTime += Time.unscaledDeltaTime;

            // Once elapsed time reaches the duration, the final state is applied directly,
            // snapping to the exact target height rather than the last interpolated value.
            if (transitionTime >= transitionDuration)
            {
                SwitchToState(transitionTargetState, false);
            }
            else
            {
                UpdateTransition();
            }
        }
    }

    private void OnOpenButtonClick()
    {
        // The open button acts only from the closed state, so clicking during an animation does
        // nothing.
        if (state == State.Closed)
        {
            SwitchToState(State.Open, true);
        }
    }

    private void OnCloseButtonClick()
    {
        if (state == State.Open)
        {
            SwitchToState(State.Closed, true);
        }
    }
    protected override void OnButtonClick()
    {
        // Blocks the base row click while the height is animating.
        if (state != State.Transitioning)
        {
            base.OnButtonClick();
        }
    }
}
