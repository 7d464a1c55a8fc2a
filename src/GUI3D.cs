using System;
using UnityEngine;

/// <summary>
/// Root of every GUI (screen, popup or overlay). GUI3DManager shows and hides it by name; it raises
/// InitEvent when shown, RefreshEvent when shown again while active, and plays its root transition.
/// The end of the root transition's outro deactivates the GUI, whoever started it.
/// </summary>
public class GUI3D : MonoBehaviour
{
	public delegate void InitEventHandler(GUI3D gui, GUI3DScreenParameters parameters);
	public delegate void RefreshEventHandler(GUI3D gui);

	public event InitEventHandler InitEvent;
	public event RefreshEventHandler RefreshEvent;

	/// <summary>Raised when the intro has ended (false) or after a refresh (true).</summary>
	internal event Action<bool> ShowTransitionsEndEvent;
	/// <summary>Raised before the GUI starts hiding.</summary>
	internal event Action AboutToBeHiddenEvent;

	private GUI3DPanel[] panels;
	private bool checkEvents = true;
	private GUI3DTransition rootTransition;
	private bool hiding;
	private bool showing;
	private Action onShown;

	public GUI3DPanel[] Panels
	{
		get
		{
			if (panels == null)
			{
				panels = GetComponentsInChildren<GUI3DPanel>(true);
			}
			return panels;
		}
	}

	public bool CheckEvents
	{
		get { return checkEvents; }
	}

	public void SetCheckEvents(bool value)
	{
		checkEvents = value;
	}

	/// <summary>
	/// The transition on the GUI's root. A GUI built without one gets the plain transition, which
	/// shows and hides at once.
	/// </summary>
	internal GUI3DTransition RootTransition
	{
		get
		{
			if (!rootTransition)
			{
				rootTransition = GetComponent<GUI3DTransition>();
				if (!rootTransition)
				{
					rootTransition = gameObject.AddComponent<GUI3DTransition>();
				}
				rootTransition.TransitionEndEvent += OnRootTransitionEnd;
			}
			return rootTransition;
		}
	}

	internal bool IsTransitioning
	{
		get { return showing || hiding || (rootTransition && rootTransition.IsTransitioning()); }
	}

	/// <summary>Activates the GUI, raises InitEvent, then plays the intro (or ends it at once).</summary>
	internal void Show(GUI3DScreenParameters parameters, bool playIntro, Action onShown)
	{
		hiding = false;
		gameObject.SetActive(true);
		if (InitEvent != null)
		{
			InitEvent(this, parameters);
		}
		this.onShown = onShown;
		showing = true;
		GUI3DTransition transition = RootTransition;
		if (playIntro)
		{
			transition.StartIntroTransition(true);
		}
		else
		{
			transition.Halt(GUI3DTransition.States.Show);
			EndShow();
		}
	}

	/// <summary>The GUI was asked for again while active.</summary>
	internal void Refresh()
	{
		if (RefreshEvent != null)
		{
			RefreshEvent(this);
		}
		if (!showing && ShowTransitionsEndEvent != null)
		{
			ShowTransitionsEndEvent(true);
		}
	}

	/// <summary>Plays the outro; the GUI is deactivated when it ends (at once without outro).</summary>
	internal void Hide(bool playOutro)
	{
		showing = false;
		onShown = null;
		if (AboutToBeHiddenEvent != null)
		{
			AboutToBeHiddenEvent();
		}
		GUI3DTransition transition = RootTransition;
		hiding = true;
		if (playOutro && gameObject.activeInHierarchy && transition.CurrentState != GUI3DTransition.States.Hide)
		{
			transition.StartOutroTransition();
		}
		else
		{
			transition.Halt(GUI3DTransition.States.Hide);
			EndHide();
		}
	}

	private void OnRootTransitionEnd(GUI3DOnTransitionEndEvent e)
	{
		if (e.Target.CurrentState == GUI3DTransition.States.Hide)
		{
			if (hiding)
			{
				EndHide();
			}
			else
			{
				// An outro started by the GUI's own code (e.g. a screen's Hide): the GUI is closed.
				showing = false;
				GUI3DManager.Instance.OnGUIClosedByOutro(this);
			}
		}
		else if (showing)
		{
			EndShow();
		}
	}

	private void EndShow()
	{
		showing = false;
		if (ShowTransitionsEndEvent != null)
		{
			ShowTransitionsEndEvent(false);
		}
		Action callback = onShown;
		onShown = null;
		if (callback != null)
		{
			callback();
		}
	}

	private void EndHide()
	{
		hiding = false;
		gameObject.SetActive(false);
	}
}
