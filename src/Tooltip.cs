/*
 * Places a tooltip panel by moving both of its anchors to one point in the parent's space and
 * zeroing its offset.
 */
using UnityEngine;

public class Tooltip : MonoBehaviour 
{
	private RectTransform rectTransform;

	public RectTransform tooltipArrow;
	public GUI3DText tooltipText;
	public GUI3DText tooltipTitle;

    public Rect Rect
    {
        get { return rectTransform.rect; }
    }
    
    public void Awake()
    {
		rectTransform = GetComponent<RectTransform>();
    }

	public void SetPosition(Vector2 pos, RectTransform parentTransform)
	{
		// The point is turned into fractions of the parent size, measured from its lower-left
		// corner; for example (300,200) in a 600x400 parent gives anchors (0.5,0.5).
		rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(pos.x / parentTransform.rect.width, pos.y / parentTransform.rect.height);
		rectTransform.anchoredPosition = Vector2.zero;
	}

	public void SetTexts(string text, string title)
    {
        tooltipText.SetTags(text);
        tooltipTitle.SetTags(title);
	}
}
