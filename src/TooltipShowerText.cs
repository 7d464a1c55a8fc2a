/// <summary>
/// On click, asks the subclass for text and shows the tooltip only when a tooltip is reported and
/// the text is not empty; releaseToHide stays false.
/// </summary>
public abstract class TooltipShowerText : TooltipShower
{
	#region Overrides

	protected override void OnButtonClick()
	{
		string text;
		string title;
		if (GetText(out text, out title) && !string.IsNullOrEmpty(text))
		{
            TooltipScreen.Show(parentContainer, position, positionOffset, text, title);
        }
	}

	#endregion

	protected abstract bool GetText(out string text, out string title);
}
