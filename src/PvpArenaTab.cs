/*
 * Base class for arena tabs. Show records the owning screen, activates the object and calls
 * OnShow. Hide calls OnHide only for a tab that was shown, but always deactivates it. Init
 * forwards to OnInit.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpArenaTab : MonoBehaviour
{
	public Toggle toggle;
	
	protected PvpArenaScreen screen;
	
	protected bool visible;
	
	public virtual void Awake()
	{
	}
	
	public void Show(PvpArenaScreen screen)
	{
		this.screen = screen;
		this.visible = true;
		gameObject.SetActive(true);
		OnShow();
	}
	
	public void Hide()
	{
		// Hide runs on every tab during each switch, so this flag stops OnHide from firing for
		// tabs that were never shown.
		if (visible)
		{
			OnHide();
    	    visible = false;
		}
		gameObject.SetActive(false);
	}
	
	public void Init()
	{
		OnInit();
	}
	
    protected virtual void OnShow() {}
	
	protected virtual void OnHide() {}
	
	protected virtual void OnInit() {}
}
