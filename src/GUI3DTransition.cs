using UnityEngine;

/// <summary>
/// Brings the object it sits on in (intro) or out (outro). This plain transition has nothing to
/// animate, so it ends as soon as it starts; subclasses animate in OnUpdate (driven by Update while
/// the transition runs) and call StopTransition when done. TransitionStartEvent and
/// TransitionEndEvent are raised in both cases. When an outro ends the object is deactivated, so
/// it stays visible until its outro is over.
/// </summary>
public class GUI3DTransition : MonoBehaviour
{
	public enum States
	{
		Hide,
		WaitingIntro,
		Intro,
		Show,
		WaitingOutro,
		Outro,
		Enter
	}

	public delegate void TransitionStartEventHandler(GUI3DOnTransitionStartEvent e);
	public delegate void TransitionEndEventHandler(GUI3DOnTransitionEndEvent e);

	public event TransitionStartEventHandler TransitionStartEvent;
	public event TransitionEndEventHandler TransitionEndEvent;

	/// <summary>Prefab setting: the intro starts from the hidden state each time the object is enabled.</summary>
	public bool introOnEnable;

	private bool transitioning;
	private bool endAtOnce;

	public States CurrentState { get; set; }

	protected virtual void Awake()
	{
	}

	private void OnEnable()
	{
		if (introOnEnable)
		{
			StartIntroTransition(true);
		}
	}

	protected virtual void OnDisable()
	{
		transitioning = false;
	}

	private void Update()
	{
		if (transitioning)
		{
			OnUpdate();
		}
	}

	/// <summary>Starts the intro unless the object is already showing or coming in.</summary>
	public void StartIntroTransition(bool fromHidden = false)
	{
		if (fromHidden)
		{
			Reset();
		}
		if (IsIntroState(CurrentState))
		{
			return;
		}
		StartTransition();
	}

	/// <summary>Starts the outro unless the object is already hidden or going out.</summary>
	public void StartOutroTransition()
	{
		if (!IsIntroState(CurrentState))
		{
			return;
		}
		StartTransition();
	}

	/// <summary>Goes the other way from the current state: intro when hidden, outro when shown.</summary>
	public void StartTransition()
	{
		transitioning = true;
		OnStartTransition();
		if (TransitionStartEvent != null)
		{
			TransitionStartEvent(new GUI3DOnTransitionStartEvent(this));
		}
		if (endAtOnce)
		{
			endAtOnce = false;
			StopTransition();
		}
	}

	/// <summary>Ends the running transition where it is and raises TransitionEndEvent.</summary>
	public void StopTransition()
	{
		if (!transitioning)
		{
			return;
		}
		transitioning = false;
		OnStopTransition();
		if (TransitionEndEvent != null)
		{
			TransitionEndEvent(new GUI3DOnTransitionEndEvent(this));
		}
		if (CurrentState == States.Hide && !transitioning)
		{
			gameObject.SetActive(false);
		}
	}

	public bool IsTransitioning()
	{
		return transitioning;
	}

	/// <summary>Back to hidden, without events.</summary>
	public void Reset()
	{
		Halt(States.Hide);
	}

	/// <summary>Stops without events and puts the object in the given resting state.</summary>
	internal virtual void Halt(States state)
	{
		transitioning = false;
		endAtOnce = false;
		CurrentState = state;
	}

	/// <summary>Runs while CurrentState still holds the state before the transition.</summary>
	protected virtual void OnStartTransition()
	{
		CurrentState = IsIntroState(CurrentState) ? States.Outro : States.Enter;
		endAtOnce = true;
	}

	protected virtual void OnStopTransition()
	{
		if (CurrentState == States.Enter || CurrentState == States.WaitingIntro || CurrentState == States.Intro)
		{
			CurrentState = States.Show;
		}
		else if (CurrentState == States.WaitingOutro || CurrentState == States.Outro)
		{
			CurrentState = States.Hide;
		}
	}

	protected virtual void OnUpdate()
	{
	}

	/// <summary>True for the states in which the object is shown or coming in.</summary>
	protected static bool IsIntroState(States state)
	{
		return state == States.Show || state == States.Intro || state == States.WaitingIntro || state == States.Enter;
	}
}
