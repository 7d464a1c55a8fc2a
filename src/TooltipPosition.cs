/// <summary>Where a tooltip shows relative to the element it explains.</summary>
public enum TooltipPosition
{
	Above,
	Below,
	Left,
	Right
}
