/*
 * Tooltip text comes from a provider component, which is asked with the first button's
 * RectTransform. A missing provider only logs a warning in Awake, after which clicks show nothing.
 */
using UnityEngine;

public class TooltipShowerDynamicText : TooltipShowerText
{
	public TooltipDynamicTextProvider tooltipTextProvider;

	#region Overrides

	public override void Awake()
	{
		base.Awake();

		if (tooltipTextProvider == null)
		{
            Debug.LogWarning("Missing tooltip text provider", this);	
		}
	}

	protected override bool GetText(out string text, out string title)
	{
		if (tooltipTextProvider != null && buttons != null && buttons.Length > 0)
		{
			return tooltipTextProvider.GetTooltipText(buttons[0].GetComponent<RectTransform>(), out text, out title);
		}

		text = null;
		title = null;
		return false;
	}

	#endregion
}
