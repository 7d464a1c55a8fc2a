/*
 * Text and an optional title are read from the localization file xmlName by id, with "!NO_TEXT!"
 * as the fallback. An empty titleId gives a null title, and a tooltip is always reported.
 */
using UnityEngine;

public class TooltipShowerStaticText : TooltipShowerText
{
	public string textId;
	public string titleId;
	public string xmlName = "Tooltips";

	#region Overrides

	protected override bool GetText(out string text, out string title)
	{
		text = GUI3DLocalization.Instance.GetText(xmlName, textId, "!NO_TEXT!");
		if (!string.IsNullOrEmpty(titleId))
		{
			title = GUI3DLocalization.Instance.GetText(xmlName, titleId, "!NO_TEXT!");
		}
		else
		{
			title = null;
		}

		return true;
	}

	#endregion
}
