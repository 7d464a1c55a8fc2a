using UnityEngine;

/// <summary>
/// Controller of a GUI. It listens to its GUI3D and calls the hooks the screens override:
/// OnAwake once, OnGui3DInit each time the GUI is shown, OnGui3DRefresh when it is shown again
/// while active, OnShowTransitionsEnd when the intro is over and OnAboutToBeHidden before it hides.
/// </summary>
[RequireComponent(typeof(GUI3D))]
public class GUI3DScreen : MonoBehaviour
{
	protected virtual void Awake()
	{
		GUI3D gui = GetComponent<GUI3D>();
		gui.InitEvent += OnInitEvent;
		gui.RefreshEvent += OnRefreshEvent;
		gui.ShowTransitionsEndEvent += OnShowTransitionsEnd;
		gui.AboutToBeHiddenEvent += OnAboutToBeHidden;
		OnAwake();
	}

	private void OnInitEvent(GUI3D gui, GUI3DScreenParameters parameters)
	{
		Init(parameters);
	}

	private void OnRefreshEvent(GUI3D gui)
	{
		OnGui3DRefresh();
	}

	/// <summary>Passes the parameters the GUI was shown with to the screen's init hook.</summary>
	internal virtual void Init(GUI3DScreenParameters parameters)
	{
		OnGui3DInit();
	}

	protected virtual void OnAwake()
	{
	}

	protected virtual void OnGui3DInit()
	{
	}

	protected virtual void OnGui3DRefresh()
	{
	}

	protected virtual void OnShowTransitionsEnd(bool refresh)
	{
	}

	protected virtual void OnAboutToBeHidden()
	{
	}
}
