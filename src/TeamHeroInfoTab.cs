/*
 * Base for the hero info tabs. Show stores the hero and screen, activates the object and calls
 * OnShow. Hide calls OnHide and clears the hero only if the tab was shown, then always deactivates
 * it. Subclasses override the empty hooks.
 */
using UnityEngine;

public class TeamHeroInfoTab : MonoBehaviour 
{
	public UnityEngine.UI.Toggle toggle;

	public HeroData Hero
	{
		get { return hero;	}
	}
	
	protected HeroData hero;
	protected TeamHeroInfoScreen infoScreen;
	protected bool visible;
	
	public virtual void Awake()
	{
	}
	
	public void Show(HeroData hero, TeamHeroInfoScreen infoScreen)
	{
		this.hero = hero;
		this.infoScreen = infoScreen;
		visible = true;
		
		gameObject.SetActive(true);
		
		OnShow();
	}
	
	public void Hide()
	{
		if (visible)
		{
			OnHide();
			visible = false;
			hero = null;
		}
		
		gameObject.SetActive(false);
	}
	
	public void Init()
	{
		OnInit();
	}
	
	protected virtual void OnShow()
	{
	}
	
	protected virtual void OnHide()
	{
	}
	
	protected virtual void OnInit()
	{
	}
}
