/*
 * A single tooltip overlay reached through static Show and Hide, which act only after OnAwake has
 * stored the instance. Showing records the GUI of the current transition state and any current
 * popup, turns off their event checks, and activates this GUI. Hiding restores their saved
 * CheckEvents values and deactivates it. The screen holds two tooltip layouts, one for Below and
 * one for every other side. GetTooltipPosition computes the anchor point in the container's local
 * space, clamps it inside the container and shifts the arrow so it keeps pointing at the target.
 */
using UnityEngine;

public class TooltipScreen : GUI3DScreen
{
	public Tooltip tooltipAbove;
	public Tooltip tooltipBelow;
	public UnityEngine.UI.Button hideTooltipButton;

	private Tooltip currentTooltip;
    private GUI3D gui3dBelow;
    /// <summary>
    /// Saved so that hiding restores the earlier value instead of forcing it on.
    /// </summary>
    private bool gui3dBelowOldCheckEvent;
	private bool visible;
    private GUI3DPopup popupBelow;
    private bool popupBelowOldCheckEvent;
	private RectTransform tooltipContainerParent;
	private bool releaseToHide;

	private static TooltipScreen instance;

	public const string GUI_NAME = "Tooltip";

	protected override void OnAwake()
	{
		instance = this;
		hideTooltipButton.onClick.AddListener(OnButtonClick);
		currentTooltip = tooltipAbove;
		// Positions are computed in this parent's space; only tooltipAbove's parent is read.
		tooltipContainerParent = tooltipAbove.transform.parent.GetComponent<RectTransform>();
	}
	
	private void OnButtonClick()
	{
		Hide();
	}
	
	public void Update()
	{
		// The tooltip closes whenever the game server reports an error.
		if (MonoBehaviorSingleton<GameServer>.Instance.Error)
		{
			Hide();
		}

		// With releaseToHide set, any left-button release closes the tooltip.
		if (releaseToHide && Input.GetMouseButtonUp(0))
		{
			Hide();
		}
	}

	private void InternalShow(RectTransform parentContainer, TooltipPosition tooltipPosition, Vector2 offset)
	{
		// The GUIs below are captured only on the first show. A second Show while visible only
		// moves and retexts the tooltip, so the saved states are never overwritten with false.
		if (!visible)
		{
            gui3dBelow = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI(MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState);
            popupBelow = GUI3DPopupManager.Instance.CurrentPopup;

            if (gui3dBelow)
            {
                gui3dBelowOldCheckEvent = gui3dBelow.CheckEvents;
                gui3dBelow.SetCheckEvents(false);
            }

            if (popupBelow)
            {
                popupBelowOldCheckEvent = popupBelow.GUI3D.CheckEvents;
                popupBelow.GUI3D.SetCheckEvents(false);
            }

			MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME, false, refreshOnActivate: false);
			visible = true;
		}

		if (tooltipPosition == TooltipPosition.Below)
		{
			currentTooltip = tooltipBelow;
			tooltipBelow.gameObject.SetActive(true);
			tooltipAbove.gameObject.SetActive(false);
		}
		else
		{
			currentTooltip = tooltipAbove;
			tooltipBelow.gameObject.SetActive(false);
			tooltipAbove.gameObject.SetActive(true);
		}

		// Runs after the chosen tooltip is activated and set as current, because
		// GetTooltipPosition reads currentTooltip's size and arrow.
		Vector2 pos = GetTooltipPosition(parentContainer, tooltipPosition, offset);
		currentTooltip.SetPosition(pos, tooltipContainerParent);
	}

	private void InternalShow(RectTransform parentContainer, TooltipPosition tooltipPosition, Vector2 offset, string text, string title, bool releaseToHide)
	{
		InternalShow(parentContainer, tooltipPosition, offset);
		currentTooltip.SetTexts(text, title);
        this.releaseToHide = releaseToHide;
	}

	private Vector2 GetTooltipPosition(RectTransform parentContainer, TooltipPosition tooltipPosition, Vector2 offset)
	{
		// The target's world corners are converted into a rect local to the tooltip container.
		Rect localRect = GUI3DRectUtils.WorldRectToLocalRect(tooltipContainerParent, GUI3DRectUtils.GetWorldCornersRect(parentContainer));
		Vector2 pos = Vector2.zero;
		switch (tooltipPosition)
		{
			case TooltipPosition.Above:
				pos = new Vector2(localRect.center.x, localRect.yMax);
				break;
			case TooltipPosition.Below:
				pos = new Vector2(localRect.center.x, localRect.yMin);
				break;
			// Any other TooltipPosition value anchors at the target's center.
			default:
				pos = localRect.center;
				break;
			case TooltipPosition.Right:
				pos = new Vector2(localRect.xMax, localRect.center.y);
				break;
			case TooltipPosition.Left:
				pos = new Vector2(localRect.xMin, localRect.center.y);
				break;
		}
		pos += offset;

		float parentWidth = tooltipContainerParent.rect.width;
		float parentHeight = tooltipContainerParent.rect.height;

		Rect tooltipRect = currentTooltip.Rect;
		// Example: parent width 800, tooltip width 200, pos.x 750. Since 750+100=850 is past 800,
		// the arrow moves 50 to the right and pos.x becomes 700, so the arrow still points at the
		// target.
		if (pos.x + tooltipRect.width / 2 > parentWidth)
		{
			currentTooltip.tooltipArrow.anchoredPosition = new Vector2(pos.x + tooltipRect.width / 2 - parentWidth, currentTooltip.tooltipArrow.anchoredPosition.y);
			pos.x = parentWidth - tooltipRect.width / 2;
		}
		else if (pos.x - tooltipRect.width / 2 < 0)
		{
			currentTooltip.tooltipArrow.anchoredPosition = new Vector2(pos.x - tooltipRect.width / 2, currentTooltip.tooltipArrow.anchoredPosition.y);
			pos.x = tooltipRect.width / 2;
		}
		else
		{
			currentTooltip.tooltipArrow.anchoredPosition = new Vector2(0, currentTooltip.tooltipArrow.anchoredPosition.y);
		}

		// A Below tooltip hangs down from pos, so its full height must fit above y=0; for example,
		// height 100 and pos.y 40 give pos.y 100. The other layouts extend upward from pos.
		if (tooltipPosition == TooltipPosition.Below)
		{			
			if (pos.y > parentHeight)
			{
				pos.y = parentHeight;
			}
			else if (pos.y - tooltipRect.height < 0)
			{
				pos.y = tooltipRect.height;
			}
		}
		else
		{
			if (pos.y + tooltipRect.height > parentHeight)
			{
				pos.y = parentHeight - tooltipRect.height;
			}
			else if (pos.y < 0)
			{
				pos.y = 0;
			}
		}

		return pos;
	}

	private void InternalHide()
	{
		if (visible)
		{
            if (gui3dBelow)
            {
                gui3dBelow.SetCheckEvents(gui3dBelowOldCheckEvent);
                gui3dBelow = null;
            }
            
            if (popupBelow)
            {
                popupBelow.GUI3D.SetCheckEvents(popupBelowOldCheckEvent);
                popupBelow = null;
            }

			MonoBehaviorSingleton<GUI3DManager>.Instance.DeactivateGUI(GUI_NAME);
			visible = false;
		}
	}

	public static void Hide()
	{
		// Both static entry points do nothing when no instance has woken yet.
		if (instance != null)
			instance.InternalHide();
	}

	public static void Show(RectTransform parentContainer, TooltipPosition tooltipPosition, Vector2 offset, string text, string title, bool releaseToHide = false)
	{
		if (instance != null)
			instance.InternalShow(parentContainer, tooltipPosition, offset, text, title, releaseToHide);
	}
}
