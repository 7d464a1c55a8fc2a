/*
 * Base for components that open a tooltip on click. Awake falls back to a Button on the same
 * object when none are assigned, hooks every button to OnButtonClick and defaults parentContainer
 * to its own RectTransform. It logs an error when buttons or the container are still missing.
 * Subclasses decide what the click shows.
 */
using UnityEngine;

public abstract class TooltipShower : MonoBehaviour 
{
    public UnityEngine.UI.Button[] buttons;
    public RectTransform parentContainer;
    public TooltipPosition position;
    public Vector2 positionOffset;

    public virtual void Awake()
    {
        if (buttons == null || buttons.Length == 0)
        {
            UnityEngine.UI.Button singleButton = GetComponent<UnityEngine.UI.Button>();
            if (singleButton)
            {
                buttons = new UnityEngine.UI.Button[1];
                buttons[0] = singleButton;
            }
        }

        if (buttons != null && buttons.Length > 0)
		{
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].onClick.AddListener(OnButtonClick);
            }
		}
		else
		{
            Debug.LogError("Missing button!!", this);
		}

		if (!parentContainer)
		{
			parentContainer = GetComponent<RectTransform>();
		}
		
		if (!parentContainer)
		{
			Debug.LogError("Missing parentContainer!!", this);
		}
	}

	protected abstract void OnButtonClick();
}
