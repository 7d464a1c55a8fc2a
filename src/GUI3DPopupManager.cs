using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The popup stack. ShowPopup shows the popup GUI of that name over the others, gives it its text,
/// title, close handler and parameters, and puts it on top of the stack; CurrentPopup is the top.
/// </summary>
public class GUI3DPopupManager : MonoBehaviorSingleton<GUI3DPopupManager>
{
	private readonly List<PopupStackEntry> stack = new List<PopupStackEntry>();

	/// <summary>The popup on top, or null when none shows.</summary>
	public GUI3DPopup CurrentPopup
	{
		get
		{
			Clean();
			return stack.Count > 0 ? stack[stack.Count - 1].popup : null;
		}
	}

	public GUI3DPopup ShowPopup(string name, string text = null, string title = null, string extra = null, GUI3DPopup.OnPopupCloseHandler onClose = null, GUI3DPopupParameters parameters = null)
	{
		// A popup already showing is shown again on top, with what it is given now.
		int index = stack.FindIndex(x => x.name == name);
		if (index >= 0)
		{
			stack.RemoveAt(index);
		}
		GUI3DManager.Instance.ActivateGUI(name, true, true, false, null, null);
		GUI3D gui = GUI3DManager.Instance.GetActiveGUI(name);
		if (gui == null)
		{
			return null;
		}
		GUI3DPopup popup = gui.GetComponent<GUI3DPopup>();
		if (!popup)
		{
			popup = gui.gameObject.AddComponent<GUI3DPopup>();
		}
		popup.Setup(text, title, onClose);
		stack.Add(new PopupStackEntry(name, popup));
		popup.Init(parameters);
		return popup;
	}

	public GUI3DPopup ShowPopup(string name, GUI3DPopup.OnPopupCloseHandler onClose, GUI3DPopupParameters parameters = null)
	{
		return ShowPopup(name, null, null, null, onClose, parameters);
	}

	public GUI3DPopup ShowPopup(string name, GUI3DPopupParameters parameters)
	{
		return ShowPopup(name, null, null, null, null, parameters);
	}

	public bool IsShowing(string name)
	{
		return GetShowingPopup(name) != null;
	}

	public GUI3DPopup GetShowingPopup(string name)
	{
		Clean();
		PopupStackEntry entry = stack.Find(x => x.name == name);
		return entry.popup;
	}

	/// <summary>Takes the popup off the stack.</summary>
	internal void Remove(GUI3DPopup popup)
	{
		stack.RemoveAll(x => x.popup == popup);
	}

	/// <summary>The GUI was hidden other than by Close: a popup on the stack is closed with Cancel.</summary>
	internal void OnGUIDeactivated(string name)
	{
		PopupStackEntry entry = stack.Find(x => x.name == name);
		if (entry.popup)
		{
			entry.popup.Close(PopupResult.Cancel, true);
		}
	}

	/// <summary>Drops the entries of popups that no longer exist.</summary>
	private void Clean()
	{
		stack.RemoveAll(x => !x.popup);
	}
}
