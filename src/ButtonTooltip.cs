/*
 * Shows a localized tooltip next to the sibling button whenever it is clicked. Awake hooks the
 * click and logs an error for each text or title key that returns empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonTooltip : MonoBehaviour
{
	public string textXML = "Tooltip";
	public string textId;
	public string titleXML = "Tooltip";
	public string titleId;
	public Vector2 offset = Vector2.zero;

	public TooltipPosition tooltipPosition;

	RectTransform buttonTransform;

	public void Awake()
	{
		var button = gameObject.GetComponent<Button>();
		if (button)
		{
			button.onClick.AddListener(ShowTooltip);
			buttonTransform = button.GetComponent<RectTransform>();
		}

		// The empty fallback lets an empty result count as missing text. This check runs even when
		// no Button is present.
		if (GUI3DLocalization.Instance.GetText(textXML, textId, string.Empty) == string.Empty)
			Debug.LogError("Missing text in button tooltip " + textXML + "." + textId);
		if (GUI3DLocalization.Instance.GetText(titleXML, titleId, string.Empty) == string.Empty)
			Debug.LogError("Missing title in button tooltip " + titleXML + "." + titleId);
	}

	void ShowTooltip()
	{
		// The text and title are looked up again on each click rather than cached in Awake.
		TooltipScreen.Show(buttonTransform, tooltipPosition, offset, GUI3DLocalization.Instance.GetText(textXML, textId, string.Empty), GUI3DLocalization.Instance.GetText(titleXML, titleId, string.Empty), false);
	}
}
