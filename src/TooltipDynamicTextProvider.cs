using UnityEngine;

public abstract class TooltipDynamicTextProvider : MonoBehaviour
{
	/// <summary>
	/// Provides a dynamic text for a tooltip (only if text is empty or null, then show is performed).
	/// </summary>
	/// <param name="title">The tooltip title.</param>
    /// <param name="parentContainer">The UI element container.</param>
	/// <param name="text">The tooltip text.</param>
	/// <returns>has tooltip</returns>
	public abstract bool GetTooltipText(RectTransform parentContainer, out string text, out string title);
}
