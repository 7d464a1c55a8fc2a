using UnityEngine;

/// <summary>
/// One star icon that switches between the normal and awakened sprites. Nothing changes when no
/// image is assigned.
/// </summary>
public class HeroGUIStar : MonoBehaviour {
	public UnityEngine.UI.Image image;
	public Sprite normalStar;
	public Sprite awakenedStar;
	
	public void Awake()
	{
		if (image)
		{
			image.sprite = normalStar;
		}
	}
	
	public void ShowStar(HeroGUIStarType type)
	{
		if (!image)
			return;
		
		switch(type)
		{
		case HeroGUIStarType.Normal:
			image.sprite = normalStar;
			break;
		case HeroGUIStarType.Awakened:
			image.sprite = awakenedStar;
			break;
		}
	} 
}
