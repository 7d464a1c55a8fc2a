using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tab of the communications screen. OnAwake runs once when the screen sets its tabs up, OnShow
/// each time the tab is shown. The toggle, when the prefab has one, shows the tab.
/// </summary>
public abstract class CommunicationsTab : MonoBehaviour
{
	public Toggle toggle;

	protected CommunicationsScreen communicationsScreen;

	private bool set;

	internal void Setup(CommunicationsScreen screen)
	{
		if (set)
		{
			return;
		}
		set = true;
		communicationsScreen = screen;
		OnAwake();
	}

	internal void Show()
	{
		gameObject.SetActive(true);
		OnShow();
	}

	internal void Hide()
	{
		gameObject.SetActive(false);
	}

	protected abstract void OnAwake();

	protected abstract void OnShow();
}
