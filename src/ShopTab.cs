/*
 * Base class for a shop page switched by ShopScreen; subclasses put their own behaviour in OnInit,
 * OnShow and OnHide.
 */
using UnityEngine;

public class ShopTab : MonoBehaviour 
{
	public UnityEngine.UI.Toggle toggle;
	protected ShopScreen shopScreen;
	protected bool visible;

	public virtual void Awake () 
	{
	
	}

	public void Show(ShopScreen shopScreen)
	{
		this.shopScreen = shopScreen;
		visible = true;
		gameObject.SetActive(true);
		OnShow();
	}

	public void Hide()
	{
		// OnHide runs only for a tab that was shown, but the object is deactivated in every case.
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

	protected virtual void OnShow() { }
	protected virtual void OnHide() { }
	protected virtual void OnInit() { }
}
