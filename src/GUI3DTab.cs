/*
 * Base for a tab holding data of type T. Init stores the data and then calls OnInit. Show and Hide
 * switch the object and call OnShow or OnHide only when visibility changes.
 */
using UnityEngine.UI;
/// <summary>
/// Class for handling each tab.
/// </summary>
public class GUI3DTab<T> : UnityEngine.MonoBehaviour where T : class
{
	public Toggle toggle;

	protected T tabData;
	protected bool visible = false;

	public virtual void Awake()
	{

	}

	public void Show()
	{
		gameObject.SetActive(true);
		if (!visible)
		{
			visible = true;
			OnShow();
		}
	}

	public void Hide()
	{
		if (visible)
		{
			// OnHide runs while visible is still true, before the object is deactivated.
			OnHide();
			visible = false;
		}
		gameObject.SetActive(false);
	}

	public void Init(T tabData)
	{
		this.tabData = tabData;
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
