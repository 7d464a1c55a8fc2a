/*
 * Base class for the friend screen tabs. Show records the owning screen, activates the object and
 * calls OnShow. Hide calls OnHide only if the tab was shown, then deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendTab : MonoBehaviour
{
	public Toggle toggle;
	protected FriendScreen friendScreen;

	protected bool visible = false;

	public virtual void Awake()
	{

	}

	public void Show(FriendScreen friendScreen)
	{
		this.friendScreen = friendScreen;

		visible = true;
		gameObject.SetActive(true);
		OnShow();
	}

	public void Hide()
	{
		// The visible flag keeps OnHide from running for a tab that was never shown.
		if(visible)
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
